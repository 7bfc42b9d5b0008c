using UnityEngine;

/// <summary>
/// 캐릭터 방어중 상태입니다.
/// </summary>
public class NsCharacterDefenseState : NsObjectBaseState<NsCharacterObject>
{
    public NsCharacterDefenseState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    /// <summary>
    /// 진입했을 때 호출됩니다.
    /// </summary>
    public override bool Enter(object data)
    {
        //방어중 애니메이션으로...
        if (!_owner.aniManager.SetAnimation(AnimationIndex.Defend, false))
        {
            //방어중 애니메이션이 없는 경우 아이들로 전이..
            _owner.stateManager.ChangeState(GameObjectState.IDLE);
        }

        // The defend effect is shown only for the player's own character.
        if (_owner.isMycharacter)
        {
            NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(12, _owner);
        }

        return true;
    }

    /// <summary>
    /// 상태를 빠져나갈 때 호출됩니다.
    /// </summary>
    public override void Exit()
    {

    }

    /// <summary>
    /// 업데이트 호출됩니다.
    /// </summary>
    public override void Update()
    {

    }
}

using UnityEngine;

/// <summary>
/// 캐릭터 회피 상태입니다.
/// </summary>
public class NsCharacterEvadeState : NsObjectBaseState<NsCharacterObject>
{
    public NsCharacterEvadeState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    /// <summary>
    /// 진입했을 때 호출됩니다.
    /// </summary>
    public override bool Enter(object data)
    {
        // 회피 진입
        if (!_owner.aniManager.SetAnimation(AnimationIndex.Evade, false))
        {
            //회피중 애니메이션이 없는 경우 아이들로 전이..
            _owner.stateManager.ChangeState(GameObjectState.IDLE);
        }

        // Only the player's own character gets the evade effect.
        if (_owner.isMycharacter)
        {
            NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(18, _owner);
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

    /// <summary>
    /// 태그 이벤트 시 호출됩니다.
    /// </summary>
    public override void OnTagEvent(NsTagEventInfo tagEvent)
    {
        // Evade ends when its animation ends; without that tag the character stays in evade.
        switch (tagEvent.tagParameter)
        {
            case AnimationTag.aniEnd:
                _owner.stateManager.ChangeState(GameObjectState.IDLE);
                break;
        }
    }
}

/*
 * Brings a character back to life. Enter calls the owner's OnRespawn. For the player's own
 * character, it turns off the grayscale post effect and launches effect 8. Other characters get
 * effect 6, but only when quality is not low. The Spawn clip plays if present, and its aniEnd tag
 * moves the character to IDLE.
 */
using UnityEngine;

/// <summary>
/// 캐릭터 리스폰 상태입니다.
/// </summary>
public sealed class NsCharacterRespawnState : NsObjectBaseState<NsCharacterObject>
{
    public NsCharacterRespawnState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    /// <summary>
    /// 진입했을 때 호출됩니다.
    /// </summary>
    public override bool Enter(object data)
    {
        _owner.OnRespawn();

        if (_owner.isMycharacter)
        {
            // Grayscale is switched off here, so the player's own screen leaves its gray look on
            // respawn.
            NsSingletonManaged<NsPostEffectManager>.instance.SetActive(NsPostEffectType.GrayScale, false);

            NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(8, _owner);
        }
        else
        {
            if (NsSingletonManaged<NsMyInfo>.instance.isLowQuality == false)
            {
                NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(6, _owner);
            }
        }

        if (_owner.aniManager.IsExist(AnimationIndex.Spawn))
        {
            _owner.aniManager.SetAnimation(AnimationIndex.Spawn, false);
        }
        else
        {
            // Without a Spawn clip, this nested ChangeState makes IDLE current. The outer
            // ChangeState only reassigns _currState when Enter fails, so IDLE stays current after
            // this returns true.
            _owner.stateManager.ChangeState(GameObjectState.IDLE);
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
        switch (tagEvent.tagParameter)
        {
            case AnimationTag.aniEnd:
                _owner.stateManager.ChangeState(GameObjectState.IDLE);
                break;
        }
    }
}

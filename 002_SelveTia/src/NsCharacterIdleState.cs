using UnityEngine;

/// <summary>
/// 캐릭터 대기 상태입니다.
/// </summary>
public sealed class NsCharacterIdleState : NsObjectBaseState<NsCharacterObject>
{
    public NsCharacterIdleState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    /// <summary>
    /// 진입했을 때 호출됩니다.
    /// </summary>
    public override bool Enter(object data)
    {
        // Idle clears both the target-position move and the direction move, so no leftover move
        // resumes.
        _owner.isMovable = false;
        _owner.aniManager.SetAnimation(AnimationIndex.Idle, false);
        _owner.CancelTargetPos();
        _owner.CancelDirMove();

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

using UnityEngine;

/// <summary>
/// 캐릭터 스턴 상태입니다.
/// </summary>
public class NsCharacterStunState : NsObjectBaseState<NsCharacterObject>
{
    public NsCharacterStunState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    /// <summary>
    /// 진입했을 때 호출됩니다.
    /// </summary>
    public override bool Enter(object data)
    {
        // Stun keeps any direction move, unlike idle, which also calls CancelDirMove.
        _owner.isMovable = false;
        _owner.aniManager.SetAnimation(AnimationIndex.Idle, false);
        _owner.CancelTargetPos();

        return true;
    }
}

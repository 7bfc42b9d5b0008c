using UnityEngine;

/// 충돌목록 리스트용 데이타 구조체
public struct NsTriggerTartgetInfo
{
    /// 충돌 대상
    public NsBaseObject target;

    /// <summary>
    /// Collision phase for this target, such as OnEnter or OnLeave.
    /// </summary>
    public CollilsionState status;

    /// 대상 오브젝트 ID
    public int targetID;

    /// 트리거 ID
    public uint triggerID;

    /// <summary>
    /// Overwrites all four fields at once, so reused slots carry nothing over from an earlier
    /// target.
    /// </summary>
    public void Set(NsBaseObject target, CollilsionState status, int targetID, uint triggerID)
    {
        this.target     = target;
        this.status     = status;
        this.targetID   = targetID;
        this.triggerID  = triggerID;
    }
}

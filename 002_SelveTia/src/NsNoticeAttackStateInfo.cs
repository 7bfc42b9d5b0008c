// The warning animation an NPC plays before its attack.
public struct NsNoticeAttackStateInfo
{
    public AnimationIndex noticeIndex;
}

using UnityEngine;

/// <summary>
/// 캐릭터 공격 알림 상태입니다.
/// </summary>
public sealed class NsCharacterNoticeAttackState : NsObjectBaseState<NsCharacterObject>
{
    public NsCharacterNoticeAttackState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    /// <summary>
    /// 진입했을 때 호출됩니다.
    /// </summary>
    public override bool Enter(object data)
    {
        // Needs the notice info; returning false makes the manager keep the previous state.
        if (null == data)
        {
            return false;
        }

        NsNoticeAttackStateInfo noticeInfo = (NsNoticeAttackStateInfo)data;
        _owner.aniManager.SetAnimation(noticeInfo.noticeIndex, false);

        //이동불가능하게만 처리하고, 다음 공격상태스킬로 변경되는 부분은 paternNotify에서 전환함
        _owner.isMovable = false;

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

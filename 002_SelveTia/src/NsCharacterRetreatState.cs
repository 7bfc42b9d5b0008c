/*
 * Moves a character backward by the distance in an NsRetreatStateInfo, in one of two modes. In
 * teleport mode, a coroutine waits for the retreat clip, jumps the character back, optionally
 * plays an end clip and then goes to IDLE. In walking mode, the character moves along its reversed
 * view direction, and Update goes to IDLE once the covered distance reaches the target. Exit kills
 * the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 캐릭터 후퇴 상태입니다.
/// </summary>
public sealed class NsCharacterRetreatState : NsObjectBaseState<NsCharacterObject>
{
    public NsCharacterRetreatState(NsCharacterObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    /// <summary>
    /// Set on each successful Enter and read by Update and the coroutine. Enter rejects null data,
    /// so the state is never current without it.
    /// </summary>
    private NsRetreatStateInfo _currentInfo = null;
    /// <summary>
    /// Start point for measuring the distance walked; it is used only in walking mode.
    /// </summary>
    private Vector3 _initialPosition;
    IEnumerator<float> _coroutineTeleport;

    /// <summary>
    /// 진입했을 때 호출됩니다.
    /// </summary>
    public override bool Enter(object data)
    {
        if (null == data)
        {
            return false;
        }

        _currentInfo = (NsRetreatStateInfo)data;

        //후퇴 애니메이션.
        _owner.aniManager.SetAnimation(_currentInfo.animation, _currentInfo.isPlayAnimationBackward);

        //조건에 따라 방향을 설정함
        if (_currentInfo.isTeleport)
        {
            // Pending movement is cancelled so that nothing moves the character while it waits to
            // teleport.
            _owner.CancelTargetPos();
            _owner.CancelDirMove();
            _coroutineTeleport = NsCoroutine.RunCoroutine(CoroutineTeleport());
        }
        else
        {
            _initialPosition = _owner.position;
            _owner.isMovable = true;
            _owner.SetTargetDirMove(-_owner.viewDir, false);
        }
        
        return true;
    }

    /// <summary>
    /// 상태를 빠져나갈 때 호출됩니다.
    /// </summary>
    public override void Exit()
    {
        // A state change before the coroutine finishes stops it, so the teleport and the final
        // IDLE change are skipped.
        NsCoroutine.KillCoroutine(_coroutineTeleport);
    }

    /// <summary>
    /// 업데이트 호출됩니다.
    /// </summary>
    public override void Update()
    {
        if (_currentInfo.isTeleport == false)
        {
            //이미 이동한 거리가 dist 보다 크면
            float dist = (_owner.position - _initialPosition).sqrMagnitude;
            // Squared lengths avoid a square root. For example, a distance of 3 triggers once the
            // squared offset reaches 9.
            if (dist >= (_currentInfo.distance * _currentInfo.distance))
            {
                _owner.stateManager.ChangeState(GameObjectState.IDLE);
            }
        }
    }

    IEnumerator<float> CoroutineTeleport()
    {
        // The length is read right after Enter set the retreat clip, so the wait matches that
        // clip.
        yield return NsCoroutine.WaitForSeconds(_owner.aniManager.GetAnimationLength());

        Vector3 pos = _owner.position;
        // The teleport moves backward from the facing direction by distance.
        pos -= _owner.viewDir.normalized * _currentInfo.distance;
        owner.SetTeleportPosition(pos);

        if (_currentInfo.animationTeleportEnd != AnimationIndex.None)
        {
            //텔레포트 종료 인덱스가 있는 경우..
            _owner.aniManager.SetAnimation(_currentInfo.animationTeleportEnd, false);
            yield return NsCoroutine.WaitForSeconds(_owner.aniManager.GetAnimationLength());
        }

        _owner.stateManager.ChangeState(GameObjectState.IDLE);
    }
}

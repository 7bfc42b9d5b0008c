/*
 * Holds one character's state machine. Awake creates 13 states bound to the character object on
 * the same GameObject and starts in IDLE. Update forwards each frame to the current state, and
 * OnTagEvent forwards animation tags to it. ChangeState exits the current state, enters the new
 * one with optional data, and reinstates the previous state if Enter returns false. Deactive jumps
 * back to IDLE without calling Exit or Enter.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 캐릭터의 상태를 관리합니다.
/// </summary>
public class NsCharacterStateManager : MonoBehaviour
{
    /// <summary>
    /// 캐릭터의 상태 맵
    /// </summary>
    private List<NsObjectBaseState<NsCharacterObject>> _stateList;

    /// <summary>
    /// 현재 상태
    /// </summary>
    private NsObjectBaseState<NsCharacterObject> _currState = null;

    /// <summary>
    /// 현재 상태
    /// </summary>
    public NsObjectBaseState<NsCharacterObject> currState
    {
        get { return _currState; }
    }

    void Awake()
    {
        var owner = gameObject.GetComponent<NsCharacterObject>();
        // Without the component, no states are created, and _currState stays null, so Update does
        // nothing.
        if (null == owner)
        {
            NsLog.Error("Cannot Get NsCharacterObject Component.");
            return;
        }

       _stateList = new List<NsObjectBaseState<NsCharacterObject>>();
      _stateList.Add(new NsCharacterIdleState(owner, GameObjectState.IDLE));
      _stateList.Add(new NsCharacterAttackState(owner, GameObjectState.ATTACK));
        _stateList.Add(new NsCharacterMoveState(owner, GameObjectState.MOVE));
        _stateList.Add(new NsCharacterDeadState(owner, GameObjectState.DEAD));
        _stateList.Add(new NsCharacterRespawnState(owner, GameObjectState.RESPAWN));
        _stateList.Add(new NsCharacterStunState(owner, GameObjectState.STUN));
        _stateList.Add(new NsCharacterDamagedState(owner, GameObjectState.DAMAGED));
        _stateList.Add(new NsCharacterDefenseState(owner, GameObjectState.DEFENSE));
        _stateList.Add(new NsCharacterDefenseBounceState(owner, GameObjectState.DEFENSEBOUNCE));
        _stateList.Add(new NsCharacterNoticeAttackState(owner, GameObjectState.NOTICEATTACK));
        _stateList.Add(new NsCharacterEvadeState(owner, GameObjectState.EVADE));
        _stateList.Add(new NsCharacterRetreatState(owner, GameObjectState.RETREAT));
        _stateList.Add(new NsCharacterTauntState(owner, GameObjectState.TAUNT));

          // IDLE is made current without calling its Enter, so no idle animation is started here.
          _currState = GetState(GameObjectState.IDLE);
    }

    void Update()
    {
        if (null == _currState)
        {
            return;
        }

        _currState.Update();
    }

    public bool ChangeState(GameObjectState state, object data = null)
    {
        var prevState = _currState;
        // Exit runs before the new state is looked up, so a refused entry leaves the previous
        // state already exited.
        prevState.Exit();

        _currState = GetState(state);
        bool result = _currState.Enter(data);

        if (result == false)
        {
            NsLog.Warning("failed to change state : {0} to {1}", prevState.ToString(), state.ToString());

            //진입 실패했으면 원래의 스테이트로 되돌린다.
            _currState = prevState;
            return false;
        }
        else
        {
            NsLog.Log("ChangeState [{0}] {1} to {2}", _currState.owner.name, prevState.ToString(), state.ToString());
        }

        return true;
    }

    public void OnTagEvent(GameObject owner, NsTagEventInfo tagEvent)
    {
        _currState.OnTagEvent(tagEvent);
    }

    private NsObjectBaseState<NsCharacterObject> GetState(GameObjectState stateIndex)
    {
        // This is a linear search that returns the first state with a matching type, or null when
        // no state has it.
        return _stateList.Find((state) => 
        {
            return stateIndex == state.stateType;
        });
    }

    public GameObjectState GetCurrStateType()
    {
        if (_currState == null)
        {
            return GameObjectState.NONE;
        }

        return _currState.stateType;
    }

    public void Deactive()
    {
        // Skips Exit on the current state and Enter on IDLE, so neither runs.
        _currState = GetState(GameObjectState.IDLE);
    }
}

/*
 * Holds a world object's state machine, with six states keyed by type in a dictionary. Awake
 * builds the map. Start makes IDLE current and registers OnTagEvent with the object's animation
 * manager. Update and tag events go to the current state. ChangeState exits the previous state if
 * there is one, enters the new state, and reinstates the previous state when entry fails.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsWorldObjectStateManager : MonoBehaviour {

    /// <summary>
    /// Keys are unique, so Add throws if one state type were added twice.
    /// </summary>
    private Dictionary<GameObjectState, NsObjectBaseState<NsWorldObject>> _stateMap;
    private NsObjectBaseState<NsWorldObject> _currState = null;
	
	void Awake ()
    {
        var owner = gameObject.GetComponent<NsWorldObject>();
        if (null == owner)
        {
            NsLog.Error("Cannot Get NsWorldObject Component.");
            return;
        }

        _stateMap = new Dictionary<GameObjectState, NsObjectBaseState<NsWorldObject>>();
        _stateMap.Add(GameObjectState.IDLE, new NsWorldObjectIdleState(owner, GameObjectState.IDLE));
        _stateMap.Add(GameObjectState.DEAD, new NsWorldObjectDeadState(owner, GameObjectState.DEAD));
        _stateMap.Add(GameObjectState.RESPAWN, new NsWorldObjectRespawnState(owner, GameObjectState.RESPAWN));
        _stateMap.Add(GameObjectState.DROP, new NsWorldObjectDropState(owner, GameObjectState.DROP));
        _stateMap.Add(GameObjectState.ATTACHING, new NsWorldObjectAttachingState(owner, GameObjectState.ATTACHING));
        _stateMap.Add(GameObjectState.PUT_DOWN, new NsWorldobjectPutDownState(owner, GameObjectState.PUT_DOWN));
    }

    void Start()
    {
        // Done in Start rather than Awake, after the map is built. IDLE's Enter is not called
        // here.
        _currState = GetState(GameObjectState.IDLE);

        var currState = _currState.owner;
        // The owner is reached through the state object, which holds it by weak reference.
        currState.aniManager.RegisterListener(OnTagEvent);
    }

    void Update()
    {
        if (_currState == null)
        {
            return;
        }

        _currState.Update();
    }

    public bool ChangeState(GameObjectState state, object data)
    {
        var prevState = _currState;

        // The null check lets the first change work even if Start has not run yet.
        if (prevState != null)
        {
            prevState.Exit();
        }
        
        _currState = GetState(state);

        bool result = _currState.Enter(data);
        if (!result)
        {
            _currState = prevState;
            return false;
        }

        return true;
    }

    public void OnTagEvent(GameObject owner, NsTagEventInfo tagEvent)
    {
        _currState.OnTagEvent(tagEvent);
    }

    private NsObjectBaseState<NsWorldObject> GetState(GameObjectState stateIndex)
    {
        NsObjectBaseState<NsWorldObject> outState = null;
        // A missing key is logged and gives null rather than throwing.
        if (_stateMap.TryGetValue(stateIndex, out outState))
        {
            return outState;
        }

        NsLog.Error("Cannot Find GameObjectState. index: {0}", stateIndex);
        return null;
    }

    public GameObjectState GetCurrStateType()
    {
        if (_currState == null)
        {
            NsLog.Error("CurrState is null");
            // NONE is returned before Start or after a failed Awake.
            return GameObjectState.NONE;
        }

        return _currState.stateType;
    }
}

/*
 * Countdown for one object inside a collision trigger. It keeps the object's target info, adds
 * Time.deltaTime on each Update, and reports true once the elapsed time reaches the check time. It
 * keeps reporting true on every later call until SetCheckTime or OnDamaged restarts the count.
 */
using UnityEngine;

public class NsTriggerActiveTimer
{
    /// <summary>
    /// NsTriggerTartgetInfo is a value type, so Initialize edits this field in place while the
    /// targetInfo property hands out a copy.
    /// </summary>
    NsTriggerTartgetInfo _targetInfo;
    float _currTime;
    float _checkTime;
    bool _isMovable;

    public NsTriggerActiveTimer()
    {
        _currTime = 0.0f;
        _checkTime = 0.0f;
    }

    public NsTriggerTartgetInfo targetInfo
    {
        get { return _targetInfo; }
    }

    public int targetId
    {
        get { return _targetInfo.targetID; }
    }

    public float currTime
    {
        get { return _currTime; }
    }

    public float checkTime
    {
        get { return _checkTime; }
    }

    public void Initialize(NsBaseObject target, int targetId, CollilsionState status, bool isMovable, uint triggerId)
    {
    	_targetInfo.target = target;
    	_targetInfo.status = status;
    	_targetInfo.targetID = targetId;
        _targetInfo.triggerID = triggerId;
        _isMovable = isMovable;
    }

    public bool Update()
    {
        _currTime += Time.deltaTime;
        // For a non-movable trigger the count restarts on any frame where a character target is
        // not IDLE; with checkTime 2, the timer fires only after 2 seconds of unbroken IDLE.
        if (!_isMovable)
        {
            CheckState();
        }

        if (_checkTime <= _currTime)
        {
            return true;
        }
        return false;
    }

    public void OnDamaged()
    {
        _currTime = 0.0f;
    }

    void CheckState()
    {
        if (GameObjectType.Character == _targetInfo.target.gameObjectType && _targetInfo.target is NsCharacterObject)
        {                    
            NsCharacterObject character = _targetInfo.target as NsCharacterObject;
    		bool isIdle = GameObjectState.IDLE == character.stateManager.GetCurrStateType();
            if(false == isIdle)
            {            
                _currTime = 0.0f;
            }
        }
    }

    public void SetCheckTime(float time)
    {
        _checkTime = time;
        _currTime = 0.0f;
    }
}

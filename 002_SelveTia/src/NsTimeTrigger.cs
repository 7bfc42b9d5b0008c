/*
 * Fires its actions for the owner after a delay, and only when the game is offline. StartTrigger
 * launches the effect and arms the countdown with activeTime, and Update adds Time.deltaTime until
 * that time is reached. ActiveTrigger then runs each action and rearms with repeatTime when it is
 * nonzero; otherwise the trigger stays active and Update stops. OnEvent fires at once, whatever
 * the status.
 */
using UnityEngine;

public sealed class NsTimeTrigger : NsBaseTrigger
{    
    // Variable
    float _checkTime;
    float _currTime;
	
    public NsTimeTrigger(uint id): base(id)
	{
		_triggerType = TriggerType.Time;
    }
	
	public float activeTime { get; set; }
    public float repeatTime { get; set; }

    public override void InitScriptInfo(NsTriggerInfo info)
    {
        base.InitScriptInfo(info);

        NsTimeTriggerInfo timeInfo = info as NsTimeTriggerInfo;
        activeTime = timeInfo.activeTime;
        repeatTime = timeInfo.repeatTime;
    }

    public override void Update()
	{
		if (NsSingletonBehaviour<NsMainScript>.instance._isOnline)
		{
			return;
		}
		
		if (isActive)
		{
			return;
		}
		
		_currTime += Time.deltaTime;
				
		// Both times start at zero, so the first offline Update fires unless StartTrigger has
		// armed the countdown.
		if (_checkTime <= _currTime)
		{
			ActiveTrigger();
		}
	}
	
	public override void StartTrigger()
	{
        base.StartTrigger();

        SetCheckTime(activeTime);
    }

    public override void ActiveTrigger()
	{
		base.ActiveTrigger();
		
		for (int i = 0 ; i < _actionList.Count ; i++)
		{
			_actionList[i].DoAction(owner);
        }

        if (repeatTime != 0.0f)
        {
            SetCheckTime(repeatTime);
            _isActive = false;
        }
    }

    void SetCheckTime(float time)
    {
        _checkTime = time;
        _currTime = 0.0f;
    }
	
	public override void OnEvent(NsBaseObject target, CollilsionState status)
	{
		ActiveTrigger();
	}
}

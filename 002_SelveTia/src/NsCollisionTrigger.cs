/*
 * Runs its actions for objects that stay inside a collider. On enter, OnEvent starts a per-target
 * NsTriggerActiveTimer set to holdingTime. Update advances each timer, and when one expires it
 * fires every action with that target's info, then either rearms the timer with repeatTime or
 * drops it. On leave the actions fire at once with an OnLeave status and the target's timer is
 * removed; OnDamage restarts a target's countdown, IngameExit drops it without firing, and OnDead
 * forwards to the actions.
 */
using UnityEngine;
using System.Collections.Generic;


public class NsCollisionTrigger : NsBaseTrigger
{	
	List<NsTriggerActiveTimer> _targetList;

	public NsCollisionTrigger(uint id): base(id)
	{
		_triggerType = TriggerType.Collision;
		isMovable = true;
		_targetList = new List<NsTriggerActiveTimer>();
	}
	
	public float holdingTime { get; set; }
	public float repeatTime { get; set; }
	public bool isMovable { get; set; }
	
	public override void InitScriptInfo(NsTriggerInfo info)
	{
		base.InitScriptInfo(info);
		
		NsColTriggerInfo colInfo = info as NsColTriggerInfo;
		holdingTime = colInfo.holdingTime;
		repeatTime = colInfo.repeatTime;
		isMovable = colInfo.isMovable;
	}
	
	public override void Update()
	{
		if (isActive)
		{
			// A firing with isRepeat false and repeatTime zero leaves the flag set, so later calls
			// stop here. The check is made once per call, so other timers that expire in the same
			// pass still fire.
			return;
		}
		
	    int i = 0;
		while (i < _targetList.Count)
		{
			NsTriggerActiveTimer targetInfo = _targetList[i];
			ActionUpdate(targetInfo);
			
			if (targetInfo.Update())
			{	
    			//Action Do
    			bool result = ActiveTrigger(targetInfo);
   				if (result == false)
    			{
    				// i is not advanced after a removal because the next timer shifts into slot i.
    				_targetList.Remove(targetInfo);
    			}
    			else
    			{
    				i++;
    			}	
			}
			else
			{
				i++;
			}
		}
	}
	
	void ActionUpdate(NsTriggerActiveTimer targetInfo)
	{
		for (int i = 0 ; i < _actionList.Count ; i++)
		{
			_actionList[i].Update(targetInfo);
		}
	}

    public bool ActiveTrigger(NsTriggerActiveTimer targetInfo)
	{
		base.ActiveTrigger();
		
		DoAction(targetInfo.targetInfo);
		
	    if (isRepeat)
		{
			_isActive = false;
		}
				
		// A nonzero repeatTime restarts the countdown and keeps the target listed; zero returns
		// false, so Update removes the timer.
		if (repeatTime != 0.0f)
		{
			_isActive = false;
			targetInfo.SetCheckTime(repeatTime);
			return true;
		}
		return false;
	}
	
	public override void OnEvent(NsBaseObject target, CollilsionState status)
	{
		if (status == CollilsionState.OnEnter)
		{
			// Each OnEnter adds a new timer even for a target already listed, while leave, damage
			// and exit handle only the first timer that matches the id.
			NsTriggerActiveTimer targetInfo = new NsTriggerActiveTimer();
			targetInfo.Initialize(target, target.gameID, status, isMovable, _triggerID);
			targetInfo.SetCheckTime(holdingTime);
			_targetList.Add(targetInfo);
		}
		else if (status == CollilsionState.OnLeave)
		{
            NsTriggerTartgetInfo targetInfo = new NsTriggerTartgetInfo();
            targetInfo.Set(target, status, target.gameID, triggerID);            
			DoAction(targetInfo);
			
			NsTriggerActiveTimer collTargetInfo = _targetList.Find(
                (NsTriggerActiveTimer timer) =>
                {
                    return timer.targetId == target.gameID;
                });
			if (collTargetInfo != null)
			{				
				_targetList.Remove(collTargetInfo);
			}
		}
	}
	
	void DoAction(NsTriggerTartgetInfo targetInfo)
	{
		for (int i = 0 ; i < _actionList.Count ; i++)
		{
			_actionList[i].DoAction(owner, targetInfo);
		}		
	}

    public void OnDamage(int victimId)
    {
        NsTriggerActiveTimer victimTimer = _targetList.Find(
            (NsTriggerActiveTimer timer) =>
            {
                return timer.targetId == victimId;
            });
        if (null != victimTimer)
        {
            victimTimer.OnDamaged();
        }
    }

	public void IngameExit(int exitId)
	{        
		NsTriggerActiveTimer targetInfo = _targetList.Find(
            (NsTriggerActiveTimer timer) =>
            {
                return timer.targetId == exitId;
            });
		if(null != targetInfo)
		{
			_targetList.Remove(targetInfo);
		}
	}

    public void OnDead(NsBaseObject deadObject)
    {
        for (int i = 0; i < _actionList.Count; i++)
        {
            _actionList[i].OnDead(deadObject);
        }
    }
}

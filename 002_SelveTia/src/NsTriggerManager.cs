/*
 * Singleton holding every live trigger built from a map script, along with the pool their IDs come
 * from. CreateTrigger turns each NsTriggerInfo into a trigger through NsTriggerFactory, passes it
 * its script info and actions, and stores it. SetOwner then binds the triggers listed in a spawn
 * point's _triggerIDLink to the spawned object. Update and StartTrigger fan out to every trigger,
 * while collision, death, damage and ingame-exit events go only to matching triggers. Reset
 * returns the pool and empties both lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NsTriggerManager : NsSingletonManaged<NsTriggerManager>
{
    private NsIdPool32                      _triggerIDPool;
    private List<NsBaseTrigger>             _triggerList;
    private List<NsBaseObject>              _collTargetList;

    /// <summary>
    /// 충돌 타겟 목록 (for IngameState exit)
    /// </summary>
    public List<NsBaseObject> collTargetList { get { return _collTargetList; } }

    public NsTriggerManager()
    {
        // The pool is bounded by 2000 and 2999, the range used for IDs that are not taken from the
        // script.
        _triggerIDPool  = new NsIdPool32(2000, 2999 );
        _triggerList    = new List<NsBaseTrigger>();
        _collTargetList = new List<NsBaseObject>();
    }

    public void Reset()
    {
        _triggerIDPool.Reset();
        _triggerList.Clear();
        _collTargetList.Clear();
    }

    public void Update()
    {
        // The count is taken once, so a trigger added during this pass is first updated on the
        // next call.
        int             triggerListCount    = _triggerList.Count;
        int             index               =    0;
        NsBaseTrigger   trigger             = null;

        for (index = 0; index < triggerListCount; ++index)
        {
            trigger = _triggerList[index];
            trigger.Update();
        }
    }

    public void StartTrigger()
    {
        int             triggerListCount    = _triggerList.Count;
        int             index               =    0;
        NsBaseTrigger   trigger             = null;

        for (index = 0; index < triggerListCount; ++index)
        {
            trigger = _triggerList[index];
            trigger.StartTrigger();
        }
    }

    public uint AllocTriggerID()
    {
        return _triggerIDPool.Allocate();
    }

    public void SetAllocatedTriggerID(uint id)
    {
        _triggerIDPool.SetAllocateId(id);
    }

    /// CreateTrigger
    public void CreateTrigger(NsMapScript mapScript)
    {
        if (null == mapScript)
        {
            NsLog.Error("[CreateTrigger] mapScript is null");
            return ;
        }

        for (int index = 0; index < mapScript.triggerList.Count; ++index)
        {
            NsTriggerInfo       triggerInfo = mapScript.triggerList[index];
            // The script's triggerID passes through: a nonzero value is reserved in the pool, and
            // 0 gets a fresh ID.
            NsBaseTrigger       newTrigger  = NsTriggerFactory.CreateTrigger(triggerInfo.triggerType, triggerInfo.triggerID);

            // Script info is applied before any action is added.
            newTrigger.InitScriptInfo(triggerInfo);

            for (int j = 0; j < triggerInfo.actionList.Count; ++j)
            {
                NsActionInfo        actionInfo  = triggerInfo.actionList[j];
                NsBaseTriggerAction action      = NsTriggerFactory.CreateTriggerAction(actionInfo.actionType);
                action.InitScriptInfo(actionInfo);

                newTrigger.AddAction(action);
            }

            _triggerList.Add(newTrigger);
        }
    }
    /// SetOwner
    public void SetOwner(uint genPointID, NsBaseObject ownerObject, NsBasePointInfo genPointInfo)
    {
        // Each linked ID is looked up. IDs with no trigger are skipped after GetTriggerByID logs
        // an error. The spawn point's team goes to the trigger together with the owner.
        for (int index = 0; index < genPointInfo._triggerIDLink.Count; ++index)
        {
            uint            triggerID   = genPointInfo._triggerIDLink[index];
            NsBaseTrigger   trigger     = GetTriggerByID(triggerID);

            if (null != trigger)
            {
                trigger.SetOwner(genPointID, ownerObject, genPointInfo._teamType);
            }
        }
    }

    /// <summary>
    /// Linear scan by triggerID that logs an error on a miss, so probing for an absent ID always
    /// produces a log line.
    /// </summary>
    public NsBaseTrigger GetTriggerByID(uint triggerID)
    {
        for (int index = 0; index < _triggerList.Count; ++index)
        {
            if (triggerID == _triggerList[index].triggerID) return _triggerList[index];
        }

        NsLog.Error("Cannot find trigger. id: {0}", triggerID);
        return null;
    }

    public void RemoveTrigger(NsBaseTrigger trigger)
    {
        // The ID goes back to the pool before the trigger leaves the list.
        _triggerIDPool.Release(trigger.triggerID);
        _triggerList.Remove(trigger);
    }

    public void RemoveTriggerByIndex(int index)
    {
        // Indices at or past Count are ignored.
        if (index >= _triggerList.Count) { return; }

        RemoveTrigger(_triggerList[index]);
    }

    public void RemoveTriggerByID(uint triggerID)
    {
        NsBaseTrigger trigger = GetTriggerByID(triggerID);

        if (null != trigger) { RemoveTrigger(trigger); }
    }

    /// <summary>
    /// A trigger receives the event only if it is inactive, its colliderID equals the given ID, and
    /// its team is None or equals the target's team. A Red trigger ignores a Blue target, while a
    /// None trigger accepts both.
    /// </summary>
    public void OnEvent(uint colliderID, NsBaseObject target, CollilsionState action)
    {
        NsBaseTrigger currentTrigger = null;

        for (int index = 0; index < _triggerList.Count; ++index)
        {
            currentTrigger = _triggerList[index];

            /// 이미 활성 상태일 때
            if (true == currentTrigger.isActive) continue;

            /// 동일한 ColliderID가 아닐 때
            if (colliderID != currentTrigger.colliderID) continue;

            TeamType teamType = currentTrigger.teamType;

            if (TeamType.None != teamType && teamType != target.teamType) continue;

            currentTrigger.OnEvent(target, action);
        }
    }

    public void OnEventCollisionEnter(uint genPointID, Collider coll)
    {
        // Colliders whose GameObject has no NsBaseObject component raise no event.
        NsBaseObject callTarget = coll.gameObject.GetComponent<NsBaseObject>();
        if( null != callTarget )
        {
            this.OnEvent(genPointID, callTarget, CollilsionState.OnEnter);
        }
    }

    public void OnEventCollisionExit(uint genPointID, Collider coll)
    {
        NsBaseObject callTarget = coll.gameObject.GetComponent<NsBaseObject>();
        if (null != callTarget)
        {
            this.OnEvent(genPointID, callTarget, CollilsionState.OnLeave);
        }
    }

    /// <summary>
    /// Matches on genPointID, not triggerID, and returns the action list of the first matching
    /// trigger, or null when none matches.
    /// </summary>
    public List<NsBaseTriggerAction> GetTriggerActions( uint genPointID)
    {
        for (int index = 0; index < _triggerList.Count; ++index)
        {
            NsBaseTrigger trigger = _triggerList[index];

            if (genPointID == trigger.genPointID) return trigger.actionList;
        }

        return null;
    }

    public void OnDead(NsBaseObject deadObject)
    {
        for (int index = 0; index < _triggerList.Count; ++index)
        {
            NsBaseTrigger trigger = _triggerList[index];

            // Only collision triggers are notified. The as-cast relies on a Collision type always
            // being created as NsCollisionTrigger by the factory.
            if( trigger.triggerType != TriggerType.Collision ) continue;

            NsCollisionTrigger collTrigger = trigger as NsCollisionTrigger;

            collTrigger.OnDead(deadObject);
        }
    }

	public void OnDamage( int victimId )
	{
		for ( int index = 0; index < _triggerList.Count; ++index )
		{
			NsBaseTrigger trigger = _triggerList[index];

			if(trigger.triggerType != TriggerType.Collision) continue;
			
			NsCollisionTrigger collTrigger = trigger as NsCollisionTrigger;
            // Movable collision triggers do not receive damage notices.
            if(collTrigger.isMovable == false)
			    collTrigger.OnDamage(victimId);
		}
	}

    public void IngameExit( int victimId )
    {
        for (int index = 0; index < _triggerList.Count; ++index)
        {
            NsBaseTrigger trigger = _triggerList[index];

            if ( trigger.triggerType != TriggerType.Collision) continue;

            NsCollisionTrigger collTrigger = trigger as NsCollisionTrigger;
            // Uses the same collision-only filter as OnDead, without the movable check.
            collTrigger.IngameExit(victimId);
        }
    }
}

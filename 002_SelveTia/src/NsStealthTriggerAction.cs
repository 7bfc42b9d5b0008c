/*
 * Tracks objects inside stealth zones and decides which of them the local player can see. Entering
 * or leaving registers the zone id on the object and updates a list taken from
 * NsTriggerManager.collTargetList. Visibility is then recomputed as isStealthVision, followed by
 * UpdateTransparency. An object in a zone is seen when an object on the local character's team
 * shares that zone, and on exit the local character is always visible.
 */
using System.Collections.Generic;

public class NsStealthTriggerAction : NsBaseTriggerAction {
    /// <summary>
    /// Weak, so the action does not keep the manager's list alive; targetList returns null once the
    /// list is gone.
    /// </summary>
    private System.WeakReference targetListRef;

    public NsStealthTriggerAction()
    {
        _actionType = TriggerActionType.Stealth;

        targetListRef = new System.WeakReference(NsSingletonManaged<NsTriggerManager>.instance.collTargetList);
    }

    private List<NsBaseObject> targetList
    {
        get { return targetListRef == null ? null : targetListRef.Target as List<NsBaseObject>; }
    }

    public override void ActiveAction(NsBaseObject owner, NsTriggerTartgetInfo collisionInfo)
    {
        base.ActiveAction(owner, collisionInfo);

        NsBaseObject target = collisionInfo.target;
        switch (collisionInfo.status)
        {
            case CollilsionState.OnEnter:
                // The zone is registered before CheckStealthEnter and removed before
                // CheckStealthExit, so the object's own zone list already reflects the change when
                // visibility is recomputed.
                target.SetTriggerZone(TriggerActionType.Stealth, (int)collisionInfo.triggerID);
                targetList.Add(target);
                CheckStealthEnter(target, (int)collisionInfo.triggerID);
                break;
            case CollilsionState.OnLeave:
                targetList.Remove(target);
                target.RemoveTriggerZone((int)collisionInfo.triggerID);
                CheckStealthExit(target, (int)collisionInfo.triggerID);
                break;
        }
    }

    public override void OnDead(NsBaseObject deadObject)
    {
        if (!targetList.Contains(deadObject))
        {
            return;
        }
        // Removes every entry with the dead object's gameID, so duplicates added by repeated
        // enters are removed as well.
        targetList.RemoveAll(
            (NsBaseObject target) =>
            {
                return target.gameID == deadObject.gameID;
            });
        deadObject.UpdateTransparency();
    }

    void CheckStealthEnter(NsBaseObject collObj, int triggerID)
    {
        bool isStealthVision = false;
        NsCharacterObject myChar = NsSingletonManaged<NsMyInfo>.instance.characterObject;
        // Any listed object on the local team that reports this zone id makes the result true;
        // with none, the result stays false.
        NsBaseObject friendlyTarget = targetList.Find
            ((NsBaseObject target) =>
            {
                return target.teamType == myChar.teamType && target.IsExistTriggerID(triggerID);
            });
        if (null != friendlyTarget)
        {
            isStealthVision = true;
        }

        // When a friendly object enters, every listed object in this zone takes the new result, so
        // enemies in the zone become visible when the result is true.
        if (myChar.teamType == collObj.teamType)
        {
            for (int i = 0; i < targetList.Count; i++)
            {
                if (targetList[i].IsExistTriggerID(triggerID))
                {
                    targetList[i].isStealthVision = isStealthVision;
                    targetList[i].UpdateTransparency();
                }
            }
        }

        collObj.isStealthVision = isStealthVision;
        collObj.UpdateTransparency();
    }

    void CheckStealthExit(NsBaseObject collObj, int triggerID)
    {
        bool isStealthVision = true;
        NsCharacterObject myChar = NsSingletonManaged<NsMyInfo>.instance.characterObject;
        // The leaving object has already been removed from the list, so only the remaining objects
        // are counted.
        List<NsBaseObject> friendlyTargets = targetList.FindAll((NsBaseObject target) =>
        {
            return myChar.teamType == target.teamType;
        });
        List<NsBaseObject> enemyTargets = targetList.FindAll((NsBaseObject target) =>
        {
            return myChar.teamType != target.teamType;
        });

        // An enemy loses vision for each of its zones that holds no friendly object; one such zone
        // is enough, even if another of its zones has an ally.
        for (int i = 0; i < enemyTargets.Count; i++)
        {
            NsBaseObject enemyTarget = enemyTargets[i];
            for (int j = 0; j < enemyTarget.triggerZoneList.Count; j++)
            {
                int enemyTriggerID = enemyTarget.triggerZoneList[j].triggerID;
                NsBaseObject friendlyTarget = friendlyTargets.Find((NsBaseObject target) =>
                {
                    return target.IsExistTriggerID(enemyTriggerID);
                });
                if (null == friendlyTarget)
                {
                    enemyTarget.isStealthVision = false;
                    enemyTarget.UpdateTransparency();
                }
            }
        }

        // An enemy still inside stealth zones stays visible only if every one of those zones has a
        // friendly object; a friendly leaver keeps the starting value of true.
        if (myChar.teamType != collObj.teamType)
        {
            if (collObj.IsInStealthZone())
            {
                for (int i = 0; i < collObj.triggerZoneList.Count; i++)
                {
                    int collTriggerID = collObj.triggerZoneList[i].triggerID;
                    NsBaseObject friendlyTarget = friendlyTargets.Find((NsBaseObject target) =>
                    {
                        return target.IsExistTriggerID(collTriggerID);
                    });
                    if (null == friendlyTarget)
                    {
                        isStealthVision = false;
                    }
                }
            }
        }

        // The local character's own object is always visible to itself, whatever the zone checks
        // gave.
        if (NsSingletonManaged<NsMyInfo>.instance.IsMyCharacter(collObj.gameID))
        {
            isStealthVision = true;
        }

        collObj.isStealthVision = isStealthVision;
        collObj.UpdateTransparency();
    }

    public override void Reset()
    {
        // Clears the list object itself, so every action that holds the same list sees it empty.
        targetList.Clear();
    }
}

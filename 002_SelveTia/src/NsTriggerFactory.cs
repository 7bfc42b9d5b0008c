/*
 * Static factory that turns trigger and action type values into concrete trigger and action
 * objects.
 */
using UnityEngine;

/// NsTriggerFactory
public class NsTriggerFactory
{
    /// NsBaseTrigger 생성
    public static NsBaseTrigger CreateTrigger(TriggerType type, uint triggerID = 0)
    {
        // An ID of 0 asks the trigger manager's pool for a fresh one; any other ID is registered
        // with the pool as already allocated, so script-defined IDs are kept.
        if (triggerID == 0) triggerID = NsSingletonManaged<NsTriggerManager>.instance.AllocTriggerID();
        else NsSingletonManaged<NsTriggerManager>.instance.SetAllocatedTriggerID(triggerID);

        NsBaseTrigger newTrigger = null;

        switch (type) 
        {
            case TriggerType.Time:      newTrigger = new NsTimeTrigger(triggerID);          break;
            case TriggerType.Collision: newTrigger = new NsCollisionTrigger(triggerID);     break;

            // Any type other than Time or Collision logs an error and returns null.
            default:
                {
                    string errorMessage = string.Format("Cannot create trigger. type: {0}", type.ToString());
                    NsLog.Error(errorMessage);
                }
                break;
        }

        return newTrigger;
    }

    /// NsBaseTriggerAction 생성
    public static NsBaseTriggerAction CreateTriggerAction(TriggerActionType type)
    {
        // Five action types are recognised here; any other type logs an error and returns null.
        NsBaseTriggerAction newAction = null;

        switch (type)
        {
            case TriggerActionType.Animation:       newAction = new NsAnimationTriggerAction();     break;
            case TriggerActionType.TriggerSpawn:    newAction = new NsSpawnTriggerAction();         break;
            case TriggerActionType.Stealth:         newAction = new NsStealthTriggerAction();       break;
            case TriggerActionType.Buff:            newAction = new NsBuffTriggerAction();          break;
            case TriggerActionType.AddPoint:        newAction = new NsAddPointTriggerAction();      break;

            default:
                {
                    string errorMessage = string.Format("Cannot create triggerAction. type: {0}", type.ToString());
                    NsLog.Error(errorMessage);
                }
                break;
        }

        return newAction;
    }
}

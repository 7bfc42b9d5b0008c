/*
 * Holds a trigger action type and trigger ID, readable from outside and set together only through
 * Set.
 */
using UnityEngine;

public class NsTriggerZoneInfo
{
    private TriggerActionType _type;
    private int _triggerID;

    public TriggerActionType type
    {
        get { return _type; }
    }

    public int triggerID
    {
        get { return _triggerID; }
    }

    public void Set( TriggerActionType type, int triggerId)
    {
        _type = type;
        _triggerID = triggerId;
    }
}

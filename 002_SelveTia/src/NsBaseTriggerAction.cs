/*
 * Base for trigger actions. InitScriptInfo takes the target type from script data, and DoAction
 * uses that type to route each firing to one of two virtual ActiveAction overloads that subclasses
 * fill in.
 */
using UnityEngine;

public class NsBaseTriggerAction
{
    protected TriggerActionType _actionType;
    protected TriggerActionTargetType _actionTargetType;

    public NsBaseTriggerAction()
    {
        _actionType = TriggerActionType.None;
        // The default target is the owner; InitScriptInfo replaces it with info.actionTargetType.
        _actionTargetType = TriggerActionTargetType.TriggerOwner;
    }

    public TriggerActionType actionType
    {
        get { return _actionType; }
    }

    public TriggerActionTargetType actionTargetType
    {
        get { return _actionTargetType; }
    }

    public virtual void InitScriptInfo(NsActionInfo info)
    {
        _actionTargetType = info.actionTargetType;
    }

    public virtual void Update(NsTriggerActiveTimer collTargetInfo)
    {

    }

    public virtual void Reset()
    {

    }

    public virtual void ActiveAction(NsBaseObject target)
    {

    }

    public virtual void ActiveAction(NsBaseObject owner, NsTriggerTartgetInfo targetInfo)
    {

    }

    /// <summary>
    /// NsTriggerTartgetInfo is a value type, and its empty value is the default, so callers that
    /// fire for the owner alone pass none. Target types other than the two cases below do nothing.
    /// </summary>
    public void DoAction(NsBaseObject owner, NsTriggerTartgetInfo collisionInfo = new NsTriggerTartgetInfo())
    {
        switch (_actionTargetType)
        {
            case TriggerActionTargetType.CollidedObjects:
                ActiveAction(owner, collisionInfo);
                break;
            case TriggerActionTargetType.TriggerOwner:
                ActiveAction(owner);
                break;
        }
    }

    public virtual void OnDead(NsBaseObject deadObject)
    {

    }
}

/*
 * A spawn action that, when fired for the trigger owner, activates the GameObject carrying the
 * owner's NsCollider; the collided-object path does nothing beyond the base. The repeated spawn
 * type is copied from an NsSpawnActionInfo and exposed read-only.
 */
using UnityEngine;


public sealed class NsSpawnTriggerAction : NsBaseTriggerAction
{
    RepeatedSpawnType _repeatedSpawnType;

    public NsSpawnTriggerAction()
    {
		_actionType = TriggerActionType.TriggerSpawn;
    }

    public RepeatedSpawnType repeatedSpawnType
    {
        get { return _repeatedSpawnType; }
    }

    public override void InitScriptInfo(NsActionInfo info)
    {
        base.InitScriptInfo(info);

        NsSpawnActionInfo spawnInfo = info as NsSpawnActionInfo;
        _repeatedSpawnType = spawnInfo.repeatedSpawnType;
    }

    public override void ActiveAction(NsBaseObject target)
    {
        base.ActiveAction(target);

        // GetComponent looks only on the target's own GameObject, not on its children.
        NsCollider collider = target.GetComponent<NsCollider>();
        if (null != collider)
        {
            collider.gameObject.SetActive(true);
        }
    }

    public override void ActiveAction(NsBaseObject owner, NsTriggerTartgetInfo collisionInfo)
    {        
        base.ActiveAction(owner, collisionInfo);
    }
}

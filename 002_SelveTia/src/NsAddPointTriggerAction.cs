/*
 * Builds an add-point action aimed at collided objects and copies its animation index and point
 * object index from an NsAddPointActionInfo. One helper tests whether a character has collected a
 * world object with a matching property index, resolving each collected id through the client
 * object manager. The other plays an animation on the first model animation manager found under a
 * target.
 */
using UnityEngine;
using System.Collections.Generic;

public class NsAddPointTriggerAction : NsBaseTriggerAction
{
    public AnimationIndex animationIndex;
    public int pointWorldObjectIndex;

    public NsAddPointTriggerAction()
    {
        _actionType = TriggerActionType.AddPoint;
        // InitScriptInfo in the base class overwrites this target type with the one in the info.
        _actionTargetType = TriggerActionTargetType.CollidedObjects;
    }

    public override void InitScriptInfo(NsActionInfo info)
    {
        base.InitScriptInfo(info);

        // info must be an NsAddPointActionInfo; the as-cast yields null otherwise and the next
        // read throws.
        NsAddPointActionInfo pointInfo = info as NsAddPointActionInfo;
        animationIndex = pointInfo.animationIndex;
        pointWorldObjectIndex = pointInfo.pointWorldObjectIndex;
    }

    private bool IsPointObjectExist(ref NsCharacterObject target, int pointObjectIndex)
    {
        List<int> collectedWorldObjectList = target.collectedWorldObjectList;
        for (int i=0; i<collectedWorldObjectList.Count; ++i)
        {
            NsWorldObject worldObject = NsSingletonManaged<NsClientObjectManager>.instance.FindWorldObject(collectedWorldObjectList[i]);
            // Ids that no longer resolve to a world object are skipped, so the search goes on to
            // the next id.
            if (null != worldObject && pointObjectIndex == worldObject.property.index)
            {
                return true;
            }
        }
        return false;
    }

    public override void Update(NsTriggerActiveTimer collTargetInfo)
    {

    }

    public override void ActiveAction(NsBaseObject owner, NsTriggerTartgetInfo collisionInfo)
    {
        base.ActiveAction(owner, collisionInfo);
    }

    private void SetAnimation(NsBaseObject target, AnimationIndex aniIndex)
    {
        NsModelAnimationManager modelAnimationMgr = target.GetComponentInChildren<NsModelAnimationManager>();
        if (null != modelAnimationMgr)
        {
            modelAnimationMgr.SetAnimation(aniIndex, 0.2f, false);
        }
    }
}

/*
 * Plays a configured animation when the action fires. The one-argument ActiveAction animates the
 * trigger owner and the two-argument one animates the collided target, and both go through
 * SetAnimation.
 */
using UnityEngine;

public sealed class NsAnimationTriggerAction : NsBaseTriggerAction
{
    public AnimationIndex index;

    public NsAnimationTriggerAction()
    {
        _actionType = TriggerActionType.Animation;
    }

    public override void InitScriptInfo(NsActionInfo info)
    {
        base.InitScriptInfo(info);

        NsAnimationActionInfo animInfo = info as NsAnimationActionInfo;
        index = animInfo.index;
    }

    public override void ActiveAction(NsBaseObject target)
    {
        base.ActiveAction(target);

        SetAnimation(target);
    }

    public override void ActiveAction(NsBaseObject owner, NsTriggerTartgetInfo collisionInfo)
    {
        base.ActiveAction(owner, collisionInfo);

        SetAnimation(collisionInfo.target);
    }

    private void SetAnimation(NsBaseObject target)
    {
        // GetComponentInChildren searches the target and its descendants; a target without a model
        // animation manager is left untouched.
        NsModelAnimationManager modelAnimationMgr = target.GetComponentInChildren<NsModelAnimationManager>();
        if (null != modelAnimationMgr)
        {
            modelAnimationMgr.SetAnimation(index, 0.2f, false);
        }
    }
}

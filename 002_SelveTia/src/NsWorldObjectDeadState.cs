/*
 * Handles a world object's removal. Enter plays a picked or die clip, hides the object if that
 * fails, turns off collision and may launch an effect. The aniEnd tag hides it.
 */
using UnityEngine;

public class NsWorldObjectDeadState : NsObjectBaseState<NsWorldObject>
{
    public NsWorldObjectDeadState(NsWorldObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    public override bool Enter(object data)
    {
        if (_owner.aniManager.SetAnimation(AnimationIndex.picked, AnimationIndex.Die) == false)
        {
            _owner.SetActiveRender(false);
        }

        _owner.SetEnableCollision(false);

        // A value of -1 means no collision effect is configured.
        if (_owner.property.effectCollision != -1)
        {
            NsSingletonBehaviour<NsEffectManager>.instance.LaunchEffect(_owner.property.effectCollision, _owner);
        }

        return true;
    }

    public override void Exit()
    {

    }

    public override void Update()
    {

    }

    public override void OnTagEvent(NsTagEventInfo tagEvent)
    {
        if (tagEvent.tagParameter == AnimationTag.aniEnd)
        {
            _owner.SetActiveRender(false);
        }
    }
}

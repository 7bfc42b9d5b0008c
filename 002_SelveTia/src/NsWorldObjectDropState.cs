/*
 * Shows a dropped world object again. Enter plays the drop clip, turns on rendering and the drop
 * effects, enables its debug collider entry and refreshes transparency.
 */
using UnityEngine;

public class NsWorldObjectDropState : NsObjectBaseState<NsWorldObject>
{
    public NsWorldObjectDropState(NsWorldObject owner, GameObjectState type) :
        base(owner, type)
    {
    }

    public override bool Enter(object data)
    {
        _owner.aniManager.SetAnimation(AnimationIndex.drop, false);
        _owner.SetActiveRender(true);
        _owner.SetDropFX();
        NsSingletonManaged<NsDebugInfoManager>.instance.SetEnable(_owner.debugColliderId, true);
        _owner.UpdateTransparency();
        return true;
    }

    public override void Exit()
    {

    }

    public override void Update()
    {

    }
}

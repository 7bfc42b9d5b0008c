/*
 * The world object's resting state, which only starts the Idle clip on entry.
 */
using UnityEngine;

public class NsWorldObjectIdleState : NsObjectBaseState<NsWorldObject>
{
    public NsWorldObjectIdleState(NsWorldObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    public override bool Enter(object data)
    {
        _owner.aniManager.SetAnimation(AnimationIndex.Idle, false);
        return true;
    }

    public override void Exit()
    {

    }

    public override void Update()
    {

    }
}

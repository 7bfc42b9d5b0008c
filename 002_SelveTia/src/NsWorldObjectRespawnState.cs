/*
 * Respawns a world object by calling the owner's OnRespawn on entry.
 */
using UnityEngine;

public class NsWorldObjectRespawnState : NsObjectBaseState<NsWorldObject>
{
    public NsWorldObjectRespawnState(NsWorldObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    public override bool Enter(object data)
    {
        _owner.OnRespawn();
        return true;
    }

    public override void Exit()
    {

    }

    public override void Update()
    {

    }
}

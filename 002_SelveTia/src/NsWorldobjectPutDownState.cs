/*
 * Releases a world object from the character carrying it. Enter removes the object's id from that
 * character's collected list and fails if no owner is set. Exit clears the owner.
 */
using UnityEngine;

public class NsWorldobjectPutDownState : NsObjectBaseState<NsWorldObject>
{
    public NsWorldobjectPutDownState(NsWorldObject owner, GameObjectState type)
        : base(owner, type)
    {
    }

    public override bool Enter(object data)
    {
        // The owner must still be set here, since Exit is where it is cleared.
        NsCharacterObject owner = _owner.GetOwner<NsCharacterObject>();
        if (null == owner)
        {
            NsLog.Error("[NsWorldobjectPutDownState] Find Not WO Owner!, worldObjectID : {0}", _owner.gameID);
            return false;
        }

        //소유하던 오브젝트의 정보를 삭제한다
        owner.RemoveCollectedWorldObject(_owner.gameID);
        return true;
    }

    public override void Exit()
    {
        _owner.SetOwner(null);
    }

    public override void Update()
    {

    }
}

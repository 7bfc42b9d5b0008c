/*
 * Attaches a world object to the character whose id is passed in. Enter plays the attaching clip,
 * turns off the collider and resolves the character. It then sets that character as owner and
 * attach target. Exit unparents the object.
 */
using UnityEngine;

public class NsWorldObjectAttachingState : NsObjectBaseState<NsWorldObject>
{
    public NsWorldObjectAttachingState(NsWorldObject owner, GameObjectState type)
        : base(owner, type) { }

    public override bool Enter(object data)
    {
        _owner.aniManager.SetAnimation(AnimationIndex.attaching, false);
        //attach 되었다면 충돌판정을 가질 필요는 없을 것 같음
        _owner.GetComponent<Collider>().enabled = false;

        // The id is parsed from the data's text; for example, a boxed 42 gives "42" and then 42.
        int ownerId = int.Parse(data.ToString());

        NsCharacterObject owner = NsSingletonManaged<NsClientObjectManager>.instance.FindCharacterData(ownerId);
        if (null == owner)
        {
            NsLog.Error("[NsWorldObjectAttachingState] - Cannot Find Character data. ownerId : {0}", ownerId);
            // The clip and the disabled collider from above remain when entry is refused.
            return false;
        }

        _owner.SetOwner(owner);
        _owner.SetAttach(owner);

        return true;
    }

    public override void Exit()
    {
        _owner.transform.SetParent(null);
    }

    public override void Update()
    {
    }
}

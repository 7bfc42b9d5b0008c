/*
 * Turns off character collision while the buff is active and turns it back on when the buff ends.
 * Owners that are not characters get only the base effect handling.
 */
using UnityEngine;

public class NsDisableCollisionBuff : NsBuff {
    public NsDisableCollisionBuff()
        : base()
    {
        buffType = BuffType.DisableCollision;
    }

    public override void StartBuff(NsBaseObject target, NsBuffScript info, int groupIndex, int groupBuffIndex, int effect)
    {
        base.StartBuff(target, info, groupIndex, groupBuffIndex, effect);

        if (_owner is NsCharacterObject)
        {
            NsCharacterObject character = _owner as NsCharacterObject;
            character.SetEnableCharacterCollision(false);
        }
    }

    public override void EndBuff()
    {
        base.EndBuff();

        // Collision is set back on regardless of its state before the buff started.
        if (_owner is NsCharacterObject)
        {
            NsCharacterObject character = _owner as NsCharacterObject;
            character.SetEnableCharacterCollision(true);
        }
    }
}

/*
 * Shows the invincible effect on a character's model for the buff's lifetime. The flag is set on
 * start and cleared on end.
 */
using UnityEngine;

public class NsInvincibleBuff : NsBuff {
    public NsInvincibleBuff()
        : base()
    {
        buffType = BuffType.Invincible;
    }

    public override void StartBuff(NsBaseObject target, NsBuffScript info, int groupIndex, int groupBuffIndex, int effect)
    {
        base.StartBuff(target, info, groupIndex, groupBuffIndex, effect);

        if (_owner is NsCharacterObject)
        {
            NsCharacterObject character = _owner as NsCharacterObject;
            character.modelManager.SetInvincibleFx(true);
        }
    }

    public override void EndBuff()
    {
        base.EndBuff();

        // If the weak owner reference has been collected, _owner is null and nothing is cleared.
        if (_owner is NsCharacterObject)
        {
            NsCharacterObject character = _owner as NsCharacterObject;
            character.modelManager.SetInvincibleFx(false);
        }
    }
}

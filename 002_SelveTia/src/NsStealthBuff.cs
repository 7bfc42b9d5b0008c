/*
 * Sets a character's stealth flag and refreshes its transparency when the buff starts. When the
 * buff ends it clears the flag and refreshes again. Owners that are not characters get only the
 * base effect handling.
 */
using UnityEngine;

public class NsStealthBuff : NsBuff {
	public NsStealthBuff()
		: base()
	{
		buffType = BuffType.Stealth;
	}

	public override void StartBuff(NsBaseObject target, NsBuffScript info
	                               , int groupIndex, int groupBuffIndex, int effect) {
		base.StartBuff(target, info, groupIndex, groupBuffIndex, effect);

		if (_owner is NsCharacterObject) {
			NsCharacterObject character = _owner as NsCharacterObject;
			character.isStealthBuff = true;
			character.UpdateTransparency();
		}
	}

	public override void EndBuff () {
		base.EndBuff();

		if (_owner is NsCharacterObject) {
			NsCharacterObject character = _owner as NsCharacterObject;
			character.isStealthBuff = false;
			character.UpdateTransparency();
		}
	}
}

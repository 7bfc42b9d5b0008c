/*
 * Attack-speed buff with no behavior of its own: starting and ending run only NsBuff's effect
 * launch and removal.
 */
using UnityEngine;

public class NsAttackSpeedBuff : NsBuff {
	public NsAttackSpeedBuff()
		: base()
	{
		buffType = BuffType.AttackSpeed;
	}

	public override void StartBuff(NsBaseObject target, NsBuffScript info
	                               , int groupIndex, int groupBuffIndex, int effect) {
		base.StartBuff(target, info, groupIndex, groupBuffIndex, effect);
	}

	public override void EndBuff () {
		base.EndBuff();
	}
}

/*
 * Life-point buff with no behavior of its own: start and end run only NsBuff's effect handling.
 */
using UnityEngine;

public class NsLifePointBuff : NsBuff {
	public NsLifePointBuff()
		: base()
	{
		buffType = BuffType.LifePoint;
	}

	public override void StartBuff(NsBaseObject target, NsBuffScript info
	                               , int groupIndex, int groupBuffIndex, int effect) {
		base.StartBuff(target, info, groupIndex, groupBuffIndex, effect);
	}

	public override void EndBuff () {
		base.EndBuff();
	}
}

/*
 * Pool factory that builds the concrete buff class for the BuffType stored in the pool's data. An
 * unknown type logs an error and returns null.
 */
using UnityEngine;

public class NsBuffPool : NsObjectPool<NsBuff> {

	protected override NsBuff Create() {
		// _data holds the BuffType that NsBuffPoolManager passed to Initialize. It is read back
		// through an int cast.
		BuffType buffType = (BuffType)((int)_data);
		NsBuff buff = null;

		switch (buffType) {
		case BuffType.Transform:
			buff = new NsTransformBuff();
			break;
		case BuffType.Stun:
			buff = new NsStunBuff();
			break;
        case BuffType.DisableCollision:
            buff = new NsDisableCollisionBuff();
            break;
		case BuffType.Invincible:
			buff = new NsInvincibleBuff();
			break;
		case BuffType.ChangeStatus:
			buff = new NsChangeStatusBuff();
			break;
		case BuffType.Damage:
			buff = new NsDamageBuff();
			break;
		case BuffType.Stealth:
			buff = new NsStealthBuff();
			break;
		case BuffType.LifePoint:
			buff = new NsLifePointBuff();
			break;
		case BuffType.AttackSpeed:
			buff = new NsAttackSpeedBuff();
			break;
		default:
			NsLog.Error("Fail to create buff. type: {0}", buffType);
			break;
		}

		return buff;
	}
}

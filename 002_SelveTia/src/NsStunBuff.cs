/*
 * Stun buff that switches a character owner into the STUN state as soon as it starts, but only
 * when not online. When online it does only the base effect handling, and ending it adds nothing
 * beyond the base.
 */
using UnityEngine;

public class NsStunBuff : NsBuff {
	public NsStunBuff()
		: base()
	{
		buffType = BuffType.Stun;
	}

	public override void StartBuff(NsBaseObject target, NsBuffScript info
	                               , int groupIndex, int groupBuffIndex, int effect) {
		base.StartBuff(target, info, groupIndex, groupBuffIndex, effect);

        // NOTE 일단 여기 들어오면 멈추는 것
        if (!NsSingletonBehaviour<NsMainScript>.instance._isOnline)
        {
            if (_owner is NsCharacterObject)
            {
                NsCharacterObject character = _owner as NsCharacterObject;
                character.stateManager.ChangeState(GameObjectState.STUN, null);
            }
        }
	}

	public override void EndBuff () {
		base.EndBuff();

        if (!NsSingletonBehaviour<NsMainScript>.instance._isOnline)
        {
        }
	}
}

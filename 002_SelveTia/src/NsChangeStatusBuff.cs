/*
 * Buff that adds a status value to a character when it starts. When it ends, it subtracts the same
 * value unless the script marks the change permanent. The play scene is told after each change.
 */
using UnityEngine;

public class NsChangeStatusBuff : NsBuff {
	private NsChangeStatusBuffScript _script = null;

	public NsChangeStatusBuff()
		: base()
	{
		buffType = BuffType.ChangeStatus;
	}

	public override void StartBuff(NsBaseObject target, NsBuffScript info
	                               , int groupIndex, int groupBuffIndex, int effect) {
		base.StartBuff(target, info, groupIndex, groupBuffIndex, effect);

		// info must be an NsChangeStatusBuffScript, because EndBuff also reads _script.
		_script = info as NsChangeStatusBuffScript;

		// 상태 변경
		if (_owner is NsCharacterObject) {
			NsCharacterObject character = _owner as NsCharacterObject;

			character.AddStatusValue(_script.statusType, _script.value);

			NsPlayScene scene = NsSingletonBehaviour<NsSceneManager>.instance.curScene as NsPlayScene;
			scene.OnCharacterStatusChanged(character, _script.statusType, _script.value);
		}
	}

	public override void EndBuff () {
		base.EndBuff();

		// A permanent change stays after the buff expires. For example, a +5 applied at start is
		// never taken back.
		if (false == _script.isPermanent) {
			if (_owner is NsCharacterObject) {
				NsCharacterObject character = _owner as NsCharacterObject;

				character.AddStatusValue(_script.statusType, -_script.value);

				NsPlayScene scene = NsSingletonBehaviour<NsSceneManager>.instance.curScene as NsPlayScene;
				scene.OnCharacterStatusChanged(character, _script.statusType, -_script.value);
			}
		}
	}
}

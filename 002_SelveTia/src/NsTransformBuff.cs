/*
 * Turns a character into the script's character index when the buff starts. When it ends, it calls
 * TransformCharacter with the character's own property index to turn it back.
 */
using UnityEngine;

public class NsTransformBuff : NsBuff {
	public NsTransformBuff()
		: base()
	{
		buffType = BuffType.Transform;
	}

	public override void StartBuff(NsBaseObject target, NsBuffScript info
	                               , int groupIndex, int groupBuffIndex, int effect) {
		base.StartBuff(target, info, groupIndex, groupBuffIndex, effect);

		NsTransformBuffScript script = info as NsTransformBuffScript;

		if (_owner is NsCharacterObject) {
			NsCharacterObject character = _owner as NsCharacterObject;
			// The second argument is false here and true when reverting in EndBuff.
			character.TransformCharacter(script.characterIndex, false);
		}
	}

	public override void EndBuff () {
		base.EndBuff();

		if (_owner is NsCharacterObject) {
			NsCharacterObject character = _owner as NsCharacterObject;
			// 현재 캐릭터 번호로 TransformCharacter 함수를 호출하면 변경된다.
			character.TransformCharacter(character.property.index, true);
		}
	}
}

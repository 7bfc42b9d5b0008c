/*
 * Holds the AI while the owner is in the DAMAGED state. It returns 0 as soon as any other state is
 * current.
 */
using UnityEngine;

[System.Serializable]
public class FFAiFunc_DamageSimple : FFAiFunctor
{
	// 생성자
	public FFAiFunc_DamageSimple ()
	{
	}
	
	// 함수
	public override int Process ( NsCharacterObject owner, NsCharacterObject player )
	{
		if ( owner.stateManager.GetCurrStateType() != GameObjectState.DAMAGED )
			return 0;
			
		return PROCESS_RETURN_STATE_NONE;
	}
}

/*
 * Does nothing on entry and returns 3 from the very first Process call.
 */
using UnityEngine;

[System.Serializable]
public class FFAiFunc_NoticePlayerSimple : FFAiFunctor
{
	// 생성자
	public FFAiFunc_NoticePlayerSimple ()
	{
	}
	
	// 함수
	public override void OnEnter ( NsCharacterObject owner, NsCharacterObject player )
	{
	}
	
	public override int Process ( NsCharacterObject owner, NsCharacterObject player )
	{
		return 3;
	}
}

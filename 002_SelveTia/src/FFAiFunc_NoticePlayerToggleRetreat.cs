/*
 * Alternates between returning 3 and 7. The first entry keeps 3, and each later entry flips the
 * choice.
 */
using UnityEngine;

[System.Serializable]
public class FFAiFunc_NoticePlayerToggleRetreat : FFAiFunctor
{
	/// <summary>
	/// Both flags live on the instance, so the toggle carries over between entries.
	/// </summary>
	private bool _isRetreat = false;
	private bool _isFirst = true;
	// 생성자
	public FFAiFunc_NoticePlayerToggleRetreat ()
	{
	}
	
	// 함수
	public override void OnEnter ( NsCharacterObject owner, NsCharacterObject player )
	{
		if(!_isFirst) //True면 후퇴
			_isRetreat = !_isRetreat;
		else
			_isFirst = false;
	}
	
	public override int Process ( NsCharacterObject owner, NsCharacterObject player )
	{
		return _isRetreat?7:3; //retreat, surround
	}
}

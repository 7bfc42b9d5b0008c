/*
 * Stretches a three-part arrow area marker (tail, body, head) to a requested length along local z,
 * taking each piece's localScale.y as its length. Initialize must succeed first, because it caches
 * the head and tail lengths that SetLength uses.
 */
using UnityEngine;

public class NsSkillAreaArrow : NsBaseSkillArea
{

	[SerializeField]
	GameObject		_head;

	[SerializeField]
	GameObject		_tail;



	float _headLength;
	float _tailLength;

	//------------------------------------------------------------------
	public NsSkillAreaArrow()
	{
		_areaType = NsSkillAreaType.Arrow;
	}

	//------------------------------------------------------------------
	public override bool	Initialize()
	{
		if(null == _head || null == _body || null == _tail)
		{
			enabled = false;
			NsLog.Warning("필수 변수가 셋팅되지 않음. 비활성화 됨");
			return false;
		}

		_headLength = _head.transform.localScale.y;
		_tailLength = _tail.transform.localScale.y;

		// 뒤를 기본위치로 만들어준다.
		Vector3 tailPos = _tail.transform.localPosition;
		// Centring the tail at half its length makes it span z 0 to _tailLength, so the body and
		// head are placed after it.
		tailPos.z = _tailLength * 0.5f;
		_tail.transform.localPosition = tailPos;

		
		return true;
	}

	//------------------------------------------------------------------
	public override void	SetLength(float length)
	{		
		// Example: head length 2, tail length 1 and length 5 give a body of 3 centred at z 2.5 and
		// a head centred at z 5, so the arrow ends at z 6. A length below 2 becomes 3, and exactly
		// 2 gives a zero-length body.
		if(length < _headLength)
		{
			length = _headLength + 1.0f;
		}

		float bodyLength = length - _headLength;
		//-----------------------------------------
		// 바디 길이 셋팅 및 중심점 셋팅
		Vector3 bodyScale = _body.transform.localScale;
		bodyScale.y = bodyLength;
		_body.transform.localScale = bodyScale;

		Vector3 bodyPos = _body.transform.localPosition;
		bodyPos.z = bodyLength * 0.5f + _tailLength;
		_body.transform.localPosition = bodyPos;

		//-----------------------------------------
		// 헤드 위치 설정
		Vector3 headPos = _head.transform.localPosition;
		
		headPos.z = bodyLength + _headLength * 0.5f + _tailLength;
		_head.transform.localPosition = headPos;
	}
}

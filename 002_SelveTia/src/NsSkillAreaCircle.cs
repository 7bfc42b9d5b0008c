/*
 * Scales a circular area marker's body to the requested length on x and z and keeps its y scale;
 * Initialize disables the component and returns false when the body is unassigned.
 */
using UnityEngine;

public class NsSkillAreaCircle : NsBaseSkillArea {

	

	//------------------------------------------------------------------
	public NsSkillAreaCircle()
	{
		_areaType = NsSkillAreaType.Circle;
	}

	//------------------------------------------------------------------
	public override bool	Initialize()
	{
		if(null == _body)
		{
			enabled = false;
			NsLog.Warning("필수 변수가 셋팅되지 않음. 비활성화 됨");
			return false;
		}

		return true;
	}

	//------------------------------------------------------------------
	public override void	SetLength(float length)
	{
		Vector3 bodyScale = _body.transform.localScale;
		bodyScale.Set(length, bodyScale.y, length);
		_body.transform.localScale = bodyScale;
	}
}

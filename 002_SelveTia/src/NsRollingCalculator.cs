using UnityEngine;

/// <summary>
/// Rolling에 대한 Quaternion을 구하기 위한 유틸
/// </summary>
public class NsRollingCalculator
{
	private float _anglePerSec; 
	private float _accumAngle;
	private Vector3 _rollingAxis;

	//true의 경우에만 Update가 동작한다.
	private bool _isEnabled;

	public NsRollingCalculator()
	{
		_isEnabled = false;
	}

	public bool isEnabled { get { return _isEnabled; } }

	public void Disable()
	{
		_isEnabled = false;
	}

	/// <summary>
	/// anglePerSec is in degrees. The accumulated angle restarts at 0 on every call.
	/// </summary>
	public void SetEnable(float anglePerSec, Vector3 axis)
	{
		_isEnabled = true;
		_anglePerSec = anglePerSec;
		_accumAngle = 0.0f;
		_rollingAxis = axis;
	}

	public Quaternion Update()
	{
		// 누적된 회전의 양을 구한다.
		_accumAngle += _anglePerSec * Time.deltaTime;

		// Quaternion을 각도로 계산해서 준다.
		return Quaternion.AngleAxis(_accumAngle, _rollingAxis);
	}
}

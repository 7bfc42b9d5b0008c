using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parabolic Motion을 계산하는 유틸, 점프에 대한 계산 유틸입니다.
/// </summary>
public class NsParabolicMotionCalculator
{
	//-- setting Info
	private Vector3 _startPos;
	private Vector3 _velocity;
	private float _gravityY;

	//-- temp
	private float _accumTime;
	private float _timeToGoalPos;
	private float _timeToMaxY;
	private Vector3 _currentPos;

	//-- etc
	private bool _isArrivalMaxTime = false;
	private float _accelation = 0.0f;	// 가속도
	private Vector3 _accumAccelation = Vector3.zero;
	private Vector3 _dir;
	private bool _isStopWhenArrival;

	public float accumTime { get { return _accumTime; } }
	public Vector3 currentPos { get { return _currentPos; } }
	public bool isArrivalMaxTime { get { return _isArrivalMaxTime; } }

	/// <param name="accel">가속도</param>
	public void Initialize(Vector3 startPos, Vector3 destPos, float maxY, float timeToMaxY, float accel, bool isStopWhenArrival = true)
	{
		_accumTime = 0.0f;
		
		_startPos = startPos;
		_timeToMaxY = timeToMaxY;
		_accelation = accel;

		_isArrivalMaxTime = false;
		_accumAccelation = Vector3.zero;
		_dir = (destPos - startPos).normalized;
		_isStopWhenArrival = isStopWhenArrival;

		// 목표점에 도달하는 시간을 구하는 조건:
		// Initial Velocity와 반대 방향으로 Gravity가 작용해야한다. (내릴 때는 Gravity와 Velocity가 방향이 동일해짐으로 의미가 없다.)
		// MaxY까지의 거리와 MaxY에 도달하는 시간을 이용하여 gravity를 구한다.
		float h = maxY - _startPos.y;
		// From h = ½·g·t². For example, h 4 and t 0.5 give g 32, and the next line gives
		// velocity.y 16.
		_gravityY = (2.0f * h) / (_timeToMaxY * _timeToMaxY);

		// velocity.y를 이용하여 maxY에 도달하는 시간을 구한다.
		_velocity.y = Mathf.Sqrt(2.0f * _gravityY * h);

		// Goal Pos에 도달하는 시간을 구한다. - "2차 방정식의 근의 공식"
		float deltaH = destPos.y - _startPos.y;
		// A destination at the start height lands at twice the rise time, by symmetry.
		if (NsMath.Approximately(0.0f, deltaH, float.Epsilon))
		{
			_timeToGoalPos = _timeToMaxY * 2.0f;
		}
		else
		{
			// Solves vy·t - ½·g·t² = deltaH multiplied by 2. The +D root is the later, descending
			// crossing. With g 32, vy 16 and deltaH -5, the result is t = (32 + 48) / 64 = 1.25.
			float a = _gravityY;	// 고정
			float b = -2.0f * _velocity.y;
			float c = 2.0f * deltaH;
			float D = (b * b) - (4.0f * a * c);
			if (NsMath.Approximately(D, 0.0f, float.Epsilon))
			{
				D = 0.0f;
			}
			else
			{
				D = Mathf.Sqrt(D);
			}
			_timeToGoalPos = (-b + D) / (2.0f * a);
		}

		// x,z축의 velocity를 구한다.
		_velocity.x = -(_startPos.x - destPos.x) / _timeToGoalPos;
		// Constant horizontal speed that, with accel 0, reaches destPos x/z exactly at
		// _timeToGoalPos.
		_velocity.z = -(_startPos.z - destPos.z) / _timeToGoalPos;

		// gravity방향에따라 부호를 바꾼다.
		_gravityY *= -1.0f;
	}

	public void Update(float deltaTime)
	{
		_accumTime += deltaTime;

		// Arrival
		if (_accumTime >= _timeToGoalPos)
		{
			_isArrivalMaxTime = true;
			if (_isStopWhenArrival)
			{
				// Clamped so the position holds at the destination instead of continuing the arc.
				_accumTime = _timeToGoalPos;
			}
		}

		_accumAccelation += _dir * _accelation * deltaTime;
		_velocity.x += _accumAccelation.x * Time.timeScale;
		_velocity.z += _accumAccelation.z * Time.timeScale;

		// Position is recomputed from the start each frame, using the current velocity times the
		// whole elapsed time.
		float x = _startPos.x + (_velocity.x * _accumTime);
		float y = _startPos.y + NsMath.CalcHemisphereMoveValue(_velocity.y, _gravityY, _accumTime);
		float z = _startPos.z + (_velocity.z * _accumTime);

		_currentPos.Set(x, y, z);
	}

	public Vector3 GetDeltaPosition(Vector3 targetCurrentPos)
	{
		return _currentPos - targetCurrentPos;
	}

	/// <summary>
	/// 포물선 운동에 대한 점을 구한다. - 특정 시간 간격으로 점을 찍는다.
	/// </summary>
	/// <param name="fixedDeltaTime"> 주어졌던 물리 업데이트되는 시간 </param>
	/// <param name="pointInterval"> 점간의 간격 </param>
	public Vector3[] GetPointListToTarget(float fixedDeltaTime, int pointInterval)
	{
		// fixedDeltaTime must be positive or the loop never ends. A point is taken every
		// pointInterval + 1 steps, starting at the first step rather than t = 0. For example,
		// interval 2 gives steps 1, 4, 7. The final point may lie past the destination.
		int point = 0;
		float accumTime = 0.0f;
		List<Vector3> list = new List<Vector3>();
		while(true)
		{
			accumTime += fixedDeltaTime;
			if (0 == point)
			{
				point = pointInterval;

				float x = _startPos.x + (_velocity.x * accumTime);
				float y = _startPos.y + NsMath.CalcHemisphereMoveValue(_velocity.y, _gravityY, accumTime);
				float z = _startPos.z + (_velocity.z * accumTime);

				list.Add(new Vector3(x, y, z));
			}
			else
			{
				--point;
			}

			if (accumTime > _timeToGoalPos)
			{
				break;
			}
		}
		return list.ToArray();
	}
}

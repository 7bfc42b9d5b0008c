/*
 * Simulates a vertical bounce at one spot by running the parabolic calculator from a position back
 * to itself. Each time an arc lands, it restarts with maxY and the rise time halved, until maxY
 * falls below 1.
 */
using UnityEngine;


/// <summary>
/// Y축에 대한 Bounds를 계산하는 유틸
/// </summary>
public class NsYBoundsCalculator
{
	NsParabolicMotionCalculator _move = new NsParabolicMotionCalculator();
	
	private Vector3 _pos;
	private float _maxY;
	private float _timeToMaxY;
	private bool _isPlay = false;

	public bool isPlay { get { return _isPlay; } }
	public Vector3 currentPos { get { return _move.currentPos; } }

	public void Initialize(Vector3 pos, float maxY, float timeToMaxY)
	{
		_isPlay = true;

		_pos = pos;
		_maxY = maxY;
		_timeToMaxY = timeToMaxY;

		_move.Initialize(_pos, _pos, maxY, timeToMaxY, 0.0f, true);
	}

	public void Update(float deltaTime)
	{
		if (_move.isArrivalMaxTime)
		{
			// maxY is the absolute peak Y passed to the calculator; for example, maxY 4 runs arcs
			// peaking at 4, 2, 1 and 0.5, and stops when the 0.5 arc lands.
			if (1.0f > _maxY)
			{
				_isPlay = false;
				NsLog.Log("bound end - {0}", currentPos.ToString("F4"));
			}
			else
			{
				// Re-initializing from the stored start position makes every bounce begin where
				// the first one did.
				Initialize(_pos, _maxY * 0.5f, _timeToMaxY * 0.5f);
			}
		}
		else
		{
			// No movement happens in the call that detects arrival, so the next arc starts moving
			// on the following call.
			_move.Update(deltaTime);
		}
	}
}

/*
 * Draws editor gizmos that preview a projectile's path. UpdateData turns projectile info and
 * script data into start, end and optional apex points, and switches drawing on. OnDrawGizmos then
 * draws the points and either a curve sampled from NsParabolicMotionCalculator or a straight line
 * with markers spaced by speed. Awake sets the colours and the default guide term of 10.
 */
using UnityEngine;

public class NsProjectileToolHelper : MonoBehaviour
{
	public PointObject		_start;
	public PointObject		_end;
	public PointObject		_middle;
	
	private float _time;
	private bool _isEffectCurve;

	private float _speed;
	/// <summary>
	/// In straight mode this is the number of fixed-time steps between markers; curve mode passes
	/// it to the curve calculator.
	/// </summary>
	private int _guideTerm;
	private NsParabolicMotionCalculator _curveCalculator = new NsParabolicMotionCalculator();
	private bool _isActive;

	public int guideTerm
	{
		set { _guideTerm = value; }
		get { return _guideTerm; }
	}
	
	public struct PointObject
	{
		public Vector3	position;
		public Color	color;
		public bool		isHide;

		public void Reset() {
			position	= Vector3.zero;
			color		= Color.white;
			isHide		= false;
		}
	}
	
	void Awake()
	{
		_start = new PointObject();
		_start.Reset();
		
		_end = new PointObject();
		_end.Reset();

		_middle = new PointObject();
		_middle.Reset();

		_start.color = Color.yellow;
		_end.color = Color.green;
		_middle.color = Color.white;

		_time = 0;
		_speed = 0;
		_guideTerm = 10;
	}
	
	void OnDrawGizmos()
	{
		// Nothing is drawn until UpdateData has run at least once.
		if( !_isActive ) 
			return;

		DrawPoint(ref _start);
		DrawPoint(ref _end);
		DrawPoint(ref _middle);

		Gizmos.color = Color.white;
		if( true == _isEffectCurve )
		{
			Vector3[] _points = _curveCalculator.GetPointListToTarget( Time.fixedDeltaTime, _guideTerm );

			// Fewer than two samples cannot form a segment, so a straight start-to-end line is
			// drawn instead.
			if( 2 > _points.Length  )
			{
				Gizmos.DrawLine( _start.position, _end.position );
			}
			else 
			{
				// Joins consecutive samples and marks each one except the last; the last sample is
				// then joined to the end point.
				for( int i = 0; i < _points.Length - 1; ++i )
				{
					Gizmos.DrawLine( _points[i], _points[i+1] );
					Gizmos.DrawWireSphere( _points[i], 0.1f );
				}
				/* 고정점 */
				Gizmos.DrawLine( _points[_points.Length - 1], _end.position );
				Gizmos.DrawWireSphere( _end.position, 0.1f );
			}

		} 
		else 
		{
			/* 고정점 */
			Gizmos.DrawLine( _start.position, _end.position );

			/* 이동점 */
			if( 0 == _speed ) 
				return;

			// Spacing is the distance covered in guideTerm fixed steps. For example, 0.02 s × 10 ×
			// speed 5 = 1 unit, so a 4-unit path gets markers at 0, 1, 2 and 3. The zero-speed
			// return above stops this loop from stepping by zero.
			float divideDistance = Time.fixedDeltaTime * _guideTerm * _speed;
			float maxLength = Vector3.Distance( _start.position, _end.position );
			float currLength = 0;
			Vector3 forward = ( _end.position - _start.position ).normalized;
			Vector3 currPos = _start.position;
			
			while( maxLength > currLength ) {
				Gizmos.DrawWireSphere( currPos, 0.1f ); 
				currPos += forward * divideDistance;
				currLength += divideDistance;
			}
		}
	}
	
	public void UpdateData(NsProjectileInfo info, NsProjectileScript script)
	{
		_isActive = true;
		_speed = script.speed;
		// offsetRot turns both the offset position and the forward direction, so the end point
		// lies script.range ahead of the start along the rotated forward.
		Quaternion rotation = Quaternion.Euler( info.offsetRot );
		_start.position = rotation * info.offsetPos;
		_end.position = _start.position + rotation * Vector3.forward * script.range;
		_middle.isHide = true;

		_isEffectCurve = false;
		// Only PointAfterEffect draws a curve. The apex sits above the midpoint at an absolute
		// height of curveHeight, and the calculator receives half of delayTime, so delayTime 2
		// passes 1.
		if( ProjectileControllType.PointAfterEffect == script.controllType ) {
			_isEffectCurve = true;
			_middle.isHide = false;
			Vector3 tempPos = _start.position + rotation * (Vector3.forward * script.range * 0.5f);
			tempPos.y = script.curveHeight;
			_middle.position = tempPos;

			_time = script.delayTime;

			_curveCalculator.Initialize( _start.position, _end.position, _middle.position.y, _time * 0.5f, 0f, true );
		}
	}
	
	/// <summary>
	/// Hidden points are skipped; outside curve mode this hides the apex.
	/// </summary>
	void DrawPoint( ref PointObject point ) {
		if( point.isHide )
			return ;
		Gizmos.color = point.color;
		Gizmos.DrawSphere( point.position, 0.2f ); 
	}
}

using UnityEngine;
using DG.Tweening;
using MovementEffects;
using System;
using System.Collections.Generic;

/// <summary>
/// 주인공을 투영하는 카메라
/// </summary>
[RequireComponent(typeof(NsDrawDebugCollider))]
public class NsCamera : MonoBehaviour
{
    /// <summary>
    /// Tolerance in world units. Distance smoothing stops once the camera is this close to the
    /// requested distance.
    /// </summary>
    private const float _epsilonValue = 0.01f;

    //카메라 컴포넌트
    protected Camera     _camera;
    private float		 _distance;

	/// <summary>
	/// distance 범위 설정 유무
	/// </summary>
	public bool			 _isLimitDistance;
	/// <summary>
	/// 최소거리
	/// </summary>
	public float		 _minDistance;
	/// <summary>
	/// 최대 거리
	/// </summary>
	public float		 _maxDistance;
	/// <summary>
	/// 줌인/아웃 속도
	/// </summary>
	public float		 _mouseWheelSpeed;

	/// <summary>
	/// 타겟 전환 속도
	/// </summary>
	public float         _targetChangeSpeed;

    public Vector3       _lookAtOffsetPosition;

	private bool		 _isLerping;

	private Vector3      _lookAtPoint;

	/// <summary>
	/// 클로즈업을 위한 변수
	/// </summary>
	private Vector3      _closeupPosition;

	/// <summary>
	/// distance 기준의 클로즈업을 위한 변수
	/// </summary>
	private bool         _isEnableDistanceSmooth;
	private float        _currentDistanceSmooth;
	private float        _originalTargetDistance;
	private Vector3		_autoCloseupPosition;
	private Vector3		_oldAutoCloseupPosition;

	private Vector3       _shakePosition;
	private NsShakeManager _shakeManager = null;

	private NsCameraControll _cameraControll;

	private WeakReference		_targetRef = null;

    #region QuaterView Zoom Effect
    private Tween _slowRotationTween = null;
    #endregion

    #region Property

	/// <summary>
	/// 카메라 컴포넌트
	/// </summary>
	public Camera unityCamera
	{
		get{ return _camera; }
	}

	/// <summary>
	/// target 오브젝트
	/// </summary>
	public GameObject target
	{
		get{ return (null == _targetRef || !_targetRef.IsAlive) ? null : (GameObject)_targetRef.Target; }
	}

	/// <summary>
	/// target 오브젝트의 위치
	/// </summary>
	public Vector3 targetPosition
	{
		// Returns zero when no target is set or the target has been collected. A destroyed Unity
		// object that is still referenced still passes IsAlive.
		get{ return (null == _targetRef || !_targetRef.IsAlive) ? Vector3.zero : target.transform.position;  }
	}

	/// <summary>
	/// 카메라 제어 타입
	/// </summary>
	public CameraControllType cameraControllType
	{
		get{ return (null == _cameraControll)? CameraControllType.FollowTarget : _cameraControll.GetControllType(); }
	}

	/// <summary>
	/// 카메라의 위치
	/// </summary>
	public Vector3 position
	{
		get{ return transform.position; }
		set{ transform.position = value; }
	}

	/// <summary>
	/// 카메라의 회전값
	/// </summary>
	public Vector3 rotation
	{
		get{ return transform.rotation.eulerAngles; }
	}

	public float distance
	{
		get { return _distance; }
	}

	/// <summary>
	/// 바라보는 중심점
	/// </summary>
	public Vector3 lookAtPoint
	{
		get{ return _lookAtPoint; }
		set{ _lookAtPoint = value; }
	}

	/// <summary>
	/// 최종 바라보는 중심점
	/// </summary>
	public Vector3 finalLookAtPoint
	{
		get{ return _lookAtPoint + _lookAtOffsetPosition; }
	}

	/// <summary>
	/// 카메라가 특정위치로 이동 중 여부
	/// </summary>
	public bool isLerping
	{
		get{ return _isLerping; }
		set{ this._isLerping = value;}
	}

	/// <summary>
	/// 입력 제어 여부
	/// </summary>
	public bool isEnableInput
	{
		get;
		set;
	}

	private Vector3 correctedTargetPosition
	{
		get
		{
			var t = targetPosition;
			// The smoothing and close-up distances are measured to a point 7 units along -x from
			// the target, not to the target itself.
			t.x -= 7.0f;

			return t;
		}
	}

	#endregion

	#region  Frame Logic

    private void Awake( )
    {
		_shakePosition = new Vector3();
		_shakeManager = new NsShakeManager( );

		_camera = gameObject.GetComponent< Camera >( );
		// The depth texture is requested here. Other camera modes may already have been set, so
		// the flag is OR-ed in rather than assigned.
		_camera.depthTextureMode |= DepthTextureMode.Depth;
        isEnableInput = true;
		_isLerping = false;
		_isLimitDistance = true;
		_lookAtPoint = Vector3.zero;
		_isEnableDistanceSmooth = false;
		// A controller must exist before the first Update, because Update calls it without a null
		// check.
		SetCameraControllType( CameraControllType.FollowTarget );
	}

	public void Initilize( )
	{
		LoadData( );
	}

    private void OnDestroy()
    {
        DisableSlowRotationEffect();

        NsCoroutine.KillCoroutine(_coroutineShake);
    }

    /// <summary>
    /// 매 프레임 실행
    /// </summary> 
    private void Update( )
	{
		_cameraControll.Update();
		// Offsets are added after the controller has placed the camera. Each of them has to be
		// rebuilt every frame, or it would pile up on the camera position.
		transform.position += _shakePosition + _closeupPosition + _autoCloseupPosition;
		UpdateDistanceSmooth();
	}

	#endregion

	protected void LoadData( )
	{
		NsCameraScript script = null;

		//현재 맵에 해당하는 카메라 스크립트
		NsMapScript mapScript = NsSingletonManaged<NsScriptManager>.instance.GetMapScriptByID( NsSingletonManaged< NsRoomManager >.instance.mapID );

		if( null != mapScript )
		{
			script = NsSingletonManaged<NsScriptManager>.instance.GetCameraScript( mapScript.sceneName );

			if( null == script )
			{
				script = NsSingletonManaged<NsScriptManager>.instance.GetCameraScript( "default" );
			}
		}

		if( null != script )
		{
			SetCameraProperty( script );
		}
		else
		{
			NsLog.Log( "Cannot Find Camera Script." );
		}
	}

    /// <summary>
	/// 카메라 정보 세팅
	/// </summary>
	/// <param name="script">Script.</param>
	public void SetCameraProperty( NsCameraScript script )
    {
		_minDistance        = script.zoomMin;
		_maxDistance        = script.zoomMax;
		_mouseWheelSpeed    = script.mouseWheelSpeed;
		_targetChangeSpeed  = script.targetChangeSpd;
        _lookAtOffsetPosition = script.lookAtOffsetPosition;

		SetCameraControllType( script.controlType );

		transform.rotation  = Quaternion.Euler( script.rotate );
        _distance           = script.dist ;
    }

	/// <summary>
	/// smooth distance 설정 해제
	/// </summary>
	public void DisableDistanceSmooth( )
	{
		_isEnableDistanceSmooth = false;
		_autoCloseupPosition = Vector3.zero;
	}

	/// <summary>
	/// smooth distance 설정
	/// </summary>
	/// <param name="rate">Rate.</param>
	public void SetDistanceSmooth( float rate )
	{
		_isEnableDistanceSmooth = true;
		// The rate scales the distance captured in SetTarget. For example, an original distance of
		// 10 with rate 0.5 gives a goal of 5.
		float dt = _originalTargetDistance * rate;

		if( NsMath.Approximately( _currentDistanceSmooth, dt, float.Epsilon ) ){ return; }

		_currentDistanceSmooth = dt;
	}

	/// <summary>
	/// target의 정면에 distance smooth 실행
	/// </summary>
	private void UpdateDistanceSmooth( )
	{
		if( false == _isEnableDistanceSmooth ){ return; }

		// 현재 distance 계산
		Vector3 dir = correctedTargetPosition - transform.position;
		Vector3 dirNormal = dir.normalized;
		float currDistance = dir.magnitude;

		
		// Smoothing switches itself off once the goal is reached, but the offset built up so far
		// is kept.
		if( NsMath.Approximately( currDistance, _currentDistanceSmooth, _epsilonValue ) )
		{
			_isEnableDistanceSmooth = false;

			return;
		}

		float lerpValue = 0.0f;
		
		// The step speed runs from 30 when far from the goal down to 0.1 near it. For example, a
		// current distance of 20 with a goal of 10 gives a ratio of 0.5 and a speed of about 15
		// units per second.
		if( currDistance > _currentDistanceSmooth )
		{
			lerpValue = Mathf.Lerp( 30.0f, 0.1f, _currentDistanceSmooth / currDistance );
		}
		else
		{
			lerpValue = Mathf.Lerp( 30.0f, 0.1f, currDistance / _currentDistanceSmooth );
			// When the camera is too close, it is pushed away from the target instead.
			dirNormal *= -1.0f;
		}

		_autoCloseupPosition += dirNormal * lerpValue * Time.deltaTime;
	}

	/// <summary>
	/// 줌인을 위한 함수
	/// </summary>
	/// <param name="length">Length.</param>
	public void SetCloseUp( float length, float time )
	{
		// distance smooth 이펙트 제거
		_isEnableDistanceSmooth = false;


		Sequence sequence = DOTween.Sequence();
		var tDist = (correctedTargetPosition - transform.position).magnitude;

		// 자동으로 보정된 거리만큼 length를 추가해준다 ( 보스카메라 용 )
		length -= (_originalTargetDistance - tDist);
		length = length < 0.0f ? 0.0f : length;

		Tweener t1 = DOTween.To( () => { return _closeupPosition; }, x => _closeupPosition = x, ( targetPosition - transform.position ).normalized * length, time );
		sequence.Append( t1 );

		// The close-up zooms in, holds for GlobalStiffTime, then returns to zero over the same
		// time.
		Tweener t2 = DOTween.To( () => { return _closeupPosition; }, x => _closeupPosition = x, Vector3.zero, time );
		t2.SetDelay( NsDefine.GlobalStiffTime );
		sequence.Append( t2 );

		// Runs on unscaled time, so the close-up still plays while the game is paused or slowed.
		sequence.SetUpdate( true );
	}

	/// <summary>
	/// 카메라 흔들림을 갱신한다
	/// </summary>
	/// <param name="shakeIndex">Shake index.</param>
	public void UpdateShake( int shakeIndex )
	{
        NsCameraShakeScript script = NsSingletonManaged<NsScriptManager>.instance.GetCameraShakeScript( shakeIndex );

		if( null == script ){ return; }

		Vector3 direction = Vector3.up;

		switch( script.shakeDir )
        {
		case NsShakeDir.UP:

            // The upward shake is a DOTween punch and bypasses the shake manager. It is not
            // blocked by an active shake.
            Tween shakeTween = DOTween.Punch( () => { return _shakePosition; }, x => _shakePosition = x, Vector3.up, script.maxTime, (int)script.velocity, 1.0f );
            shakeTween.SetUpdate( true );
			return;


		case NsShakeDir.RIGHT:
            direction = Vector3.right;
			break;


		case NsShakeDir.TARGET:
            direction = (transform.position - targetPosition).normalized;
			break;
		}

		// A new directional shake is ignored while one is still running.
		if( _shakeManager.isShaking ){ return; }

		_shakeManager.Initialize( script.length, script.velocity, script.maxTime, direction );

		_coroutineShake = NsCoroutine.RunCoroutine( CoroutineUpdateShake( script.startTime ) );
	}

	IEnumerator< float > _coroutineShake = null;

	IEnumerator< float > CoroutineUpdateShake( float startTime )
    {
		yield return NsCoroutine.WaitForSeconds( startTime );

		while( _shakeManager.isShaking )
        {
			_shakeManager.Update( Time.deltaTime );
			// Shake offsets accumulate each frame until the manager stops, then they are reset to
			// zero.
			_shakePosition += _shakeManager.currentPos;

			yield return 0.0f;
		}

		_shakePosition = Vector3.zero;
	}

	/// <summary>
	/// 카운트롤 타입을 설정
	/// </summary>
	/// <param name="controllType">Controll type.</param>
	public void SetCameraControllType( CameraControllType controllType )
	{
		// Every call replaces the controller with a fresh instance and calls Start on it. If the
		// type is unknown, the factory returns null and the call to Start throws.
		_cameraControll = NsCameraControllFactory.CreateControll( controllType, this );
        _cameraControll.Start();
	}

	#region Camera Controll

	/// <summary>
	/// target 추적 관련 카메라 연산
	/// </summary>
	public void ProcessTargetFollow( )
	{
		// distance를 보정해준다.
		if( 0.0f > _distance )
		{
			_distance = 0.0f;
		}

		// Places the camera at the given distance behind the look-at point, along the camera's own
		// forward axis.
		Vector3 position = -(Vector3.forward * _distance);
		position = transform.rotation * position;
		
		// 카메라가 lookat 포인트를 향하도록 이동
		position += finalLookAtPoint;
		
		transform.position = position;
	}

	/// <summary>
	/// 줌인, 줌 아웃
	/// </summary>
	public void ProcessZoom( )
	{
		float rotate = Input.GetAxis( "mouse_wheel" );

		if( 0.0f == rotate ) { return; }

		// Wheel-up (a positive axis value) shortens the distance, which zooms in.
		float newDistance = _distance + ( rotate * _mouseWheelSpeed * -1 );
		
		
		if( _isLimitDistance )
		{
			if( newDistance < _minDistance )
			{
				newDistance = _minDistance;
			}
			else if( newDistance > _maxDistance )
			{
				newDistance = _maxDistance;
			}
		}

		// 카메라의 줌 인 아웃
		ChangeDistance( newDistance );
	}

	/// <summary>
	/// 대상을 gameObject로 설정
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="isLerp">If set to <c>true</c> is lerp.</param>
	public void SetTarget( GameObject target, bool isLerp = true )
	{
		_targetRef = null;
		_targetRef = new WeakReference( target );
        _isLerping = isLerp;

		if( false == isLerp )
		{
			// Without lerp, the view snaps straight to the target. With lerp, the controller is
			// left to move the look-at point.
			_lookAtPoint = target.transform.position;
		}

		ProcessTargetFollow( );

		// initilaize smooth variables
		Vector3 dir = correctedTargetPosition - transform.position;
		// The smoothing baseline is captured after repositioning, so it reflects the camera's new
		// distance from the target.
		_originalTargetDistance = dir.magnitude;
		_currentDistanceSmooth = _originalTargetDistance;
	}

	/// <summary>
	/// 줌을 조작해니다.
	/// </summary>
	/// <param name="dist">Dist.</param>
	public void ChangeDistance( float dist )
	{
		if( _distance == dist ){ return; }
		
		// Moves the camera along its view direction by the change in distance. This keeps the
		// camera position consistent with the new distance without recomputing it from the look-at
		// point.
		transform.position = transform.position - _camera.transform.forward * ( dist - _distance  );
		_distance = dist;
	}

	#endregion

	#region Perform
	
	/// <summary>
	/// 보스 커맨드 모드 에 필요한 카메라
    /// </summary>
	public void EnableBossCommandModeCamera( )
	{
		NsCameraScript script = NsSingletonManaged<NsScriptManager>.instance.GetCameraScript( "bossCommand2" );
		SetCameraProperty( script );

		_shakePosition = Vector3.zero;
		_closeupPosition = Vector3.zero;
		// The auto-smoothing offset is saved so that DisableBossCommandModeCamera can restore it
		// after the boss view.
		_oldAutoCloseupPosition = _autoCloseupPosition;
		_autoCloseupPosition = Vector3.zero;
	}

	/// <summary>
	/// 보스 커맨드 모드에 필요한 카메라 종료
	/// </summary>
	public void DisableBossCommandModeCamera( )
	{
		_autoCloseupPosition = _oldAutoCloseupPosition;
        // Reloading the map's camera script restores the zoom limits, rotation and distance that
        // the boss script overrode.
        LoadData();
	}

    public void EnableSlowRotationEffect()
    {
        // 완전 주의 태그 카메라 회전값 기본 값 세팅
        Quaternion newRot = Quaternion.AngleAxis(40f, Vector3.up);
        // The tween is kept so that it can be killed on disable or destroy.
        _slowRotationTween = transform.DORotateQuaternion(newRot, 0.50f);
    } 
    
    public void DisableSlowRotationEffect()
    {
        if (_slowRotationTween == null)
            return;

        _slowRotationTween.Kill();
        _slowRotationTween = null;
    }
    #endregion
}

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Ns camera manager.
/// </summary>
public class NsCameraManager : NsSingletonBehaviour< NsCameraManager >
{
	private List< NsCamera > _cameraList; //SceneBundle의 CameraScript리스트(SceneManager Load할때 자동으로 추가 됨)

	/// <summary>
	/// 현재 카메라 이름
	/// </summary>
	private string _currCameraName;

	/// <summary>
	/// 카메라가 주시하는 오브젝트
	/// </summary>
	private WeakReference _target;


    NsCamera _currCamera;

	/// <summary>
	/// Initializes a new instance of the <see cref="NsCameraManager"/> class.
	/// </summary>
	public NsCameraManager( )
	{
		_cameraList = new List< NsCamera >( );
	}
	
	#region Property

	/// <summary>
	/// Gets the camera list.
	/// </summary>
	/// <value>The camera list.</value>
	public List< NsCamera > cameraList
	{
		get{ return _cameraList; }
	}

	/// <summary>
	/// Gets the name of the curr camera.
	/// </summary>
	/// <value>The name of the curr camera.</value>
	public string currCameraName
	{
		get{ return _currCameraName; }
	}

	/// <summary>
	/// 카메라가 보는 대상
	/// </summary>
	/// <value>The target.</value>
	public GameObject target
	{
		get
		{
			if( null == _target )
			{
				return null;
			}

			return _target.Target as GameObject;
		}

		set{ _target = new WeakReference( value ); }
	}

	/// <summary>
	/// 현재 카메라
	/// </summary>
	/// <value>The curr camera.</value>
	public NsCamera currCamera
	{
        get { return _currCamera; }
		set
        {
            // The previous camera is deactivated before the new one is activated, so only one
            // managed camera is active at a time.
            if (_currCamera)
            {
                _currCamera.gameObject.SetActive(false);
            }

            _currCamera = value;
            _currCamera.gameObject.SetActive(true);

        }
    }
	
	#endregion

    void OnLevelWasLoaded( )
    {
    }
    
    public void OnSceneLoadComplete()
    {
        Initialize();
    }

    /// <summary>
    /// 로비 나갈때 NsCamera 제거 안하면 로비 카메라가 안바껴서 추가했습니다.
    /// </summary>
    public void RemoveUsedCamera()
    {
        var cameraArray = (UnityEngine.Object.FindObjectsOfType(typeof(Camera)) as Camera[]);

        for (int i = 0; i < cameraArray.Length; ++i)
        {
            // This runs immediately, so the NsCamera components are gone before the next scene's
            // cameras get set up.
            UnityEngine.Object.DestroyImmediate(cameraArray[i].GetComponent<NsCamera>());
        }

        _cameraList.Clear();

        _currCameraName = null;

        _currCamera = null;
    }

    /// <summary>
    /// Initialize the instance.
    /// </summary>
    public void Initialize()
    {
        _cameraList.Clear();

        _currCameraName = null;

        _currCamera = null;

        Camera[] cameraArray = ( UnityEngine.Object.FindObjectsOfType( typeof( Camera ) ) as Camera[] );

        if( 0 >= cameraArray.Length ) 
        {
            NsLog.Warning("cameraList.Length is 0");
            return;
        }

		Camera main = Camera.main;

        if ( null == main )
		{
            return;
        }

        for( int i = 0; i < cameraArray.Length; ++i )
        {
            Camera c = cameraArray[i];
         
			// Only the main camera is registered. It is deactivated here and then switched back on
			// by ChangeCamera through currCamera.
			if( c != main ){ continue; }

			NsCamera nsCamera = c.GetComponent< NsCamera >( );

			if( null == nsCamera )
			{
				nsCamera = c.gameObject.AddComponent< NsCamera >( );
			}

			AddCamera( nsCamera );

			c.gameObject.SetActive( false );
        }

		// The name is cleared just above, so this change is never skipped as a duplicate.
		ChangeCamera( main.name );
	}

	/// <summary>
	/// 새로운 카메라를 추가
	/// </summary>
	/// <param name="camera">Camera.</param>
	public void AddCamera( NsCamera camera )
	{
		if( true == _cameraList.Contains( camera ) )
        {
            NsLog.Log("Already Added, name : {0}", camera.name);
            return;
        }

		_cameraList.Add( camera );
	}

	/// <summary>
	/// 카메라 제거
	/// </summary>
	/// <param name="camera">Camera.</param>
	public void RemoveCamera( NsCamera camera )
	{
		// Cameras are tracked by name, so two cameras with the same name would be treated as one.
		if( camera.name == _currCameraName )
		{
			_currCameraName = string.Empty;
		}

		_cameraList.Remove( camera );
	}

	/// <summary>
	/// 메인 카메라 전환
	/// </summary>
	/// <param name="name">Name.</param>
	public void ChangeCamera( string name )
	{
        if( name == _currCameraName ) { return; }
        
        NsCamera	camera = _cameraList.Find( ( info ) => { return info.name == name; } );
		
		if( null == camera )
		{
			NsLog.Log( "ChangeCamera is null, name : {0}", name );
			return;
		}

		camera.Initilize( );

		_currCameraName = name;

        currCamera = camera;

        // Reapplies the stored target to the new camera so that following continues after the
        // switch.
        if ( null != target )
		{
			ChangeTarget( target, true );
		}
	}

	/// <summary>
	/// 카메라 주시 대상을 변경한다
	/// </summary>
	/// <param name="newTarget">New target.</param>
	public void ChangeTarget( GameObject newTarget, bool isLerp = true )
	{
		_currCamera.SetTarget( newTarget, isLerp );

		target = newTarget; // 몬스터, 또는 파티원이 공격 당했을 때 타겟과 카메라 타겟이 달라지는 부분이 있어서 _camera의 타겟을 별도로 저장함
	}

	/// <summary>
	/// 카메라 흔들림
	/// </summary>
	/// <param name="index">Index.</param>
	public void UpdateShake( int index )
	{
		_currCamera.UpdateShake( index );
	}
}

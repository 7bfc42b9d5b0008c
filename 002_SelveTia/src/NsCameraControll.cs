using UnityEngine;
using System;

/// <summary>
/// 카메라 제어권
/// 제어권에 따라 매 프레임 카메라가 움직입니다.
/// </summary>
public class NsCameraControll
{
	private CameraControllType _controllType;
	/// <summary>
	/// A weak reference, so that a controller does not keep a destroyed camera alive.
	/// </summary>
	private WeakReference _cameraRef;

	/// <summary>
	/// Initializes a new instance of the <see cref="NsCameraControll"/> class.
	/// </summary>
	/// <param name="controllType">Controll type.</param>
	public NsCameraControll( CameraControllType controllType )
	{
		_controllType = controllType;
	}

	#region Property

	/// <summary>
	/// The camera.
	/// </summary>
	protected NsCamera camera
    {
        get{ return ( null == _cameraRef )? null : _cameraRef.Target as NsCamera; }
	}
	
	#endregion
	
	#region Function
	/// <summary>
	/// 카메라 제어 타입을 반환한다.
	/// </summary>
	public CameraControllType GetControllType( )            { return _controllType; }

	/// <summary>
	/// cCamera 설정.
	/// </summary>
	/// <param name="inCamera">In camera.</param>
	public void	 		  SetCamera( NsCamera inCamera )    { this._cameraRef = new WeakReference( inCamera ); }
	#endregion
	
	#region Virtual

	/// <summary>
	/// 대상에 Controll을 갖는다.
	/// </summary>
	public virtual void	  Start( )							{ }

	/// <summary>
	/// 매 프레임 실행 된다.
	/// </summary>
	public virtual void	  Update( )							{ }

	/// <summary>
	/// 입력 처리를 한다.
	/// </summary>
	protected virtual void    ProcessInput( )					{ }
	
	#endregion
}

public class NsCameraControllFactory
{
	#region Function
	/// <summary>
	/// 카메라 콘트롤 생성기
	/// </summary>
	/// <returns>The controll.</returns>
	/// <param name="controllType">Controll type.</param>
    public static NsCameraControll CreateControll( CameraControllType controllType, NsCamera camera )
    {
        NsCameraControll newControll = null;

		switch( controllType )
		{
		case CameraControllType.FollowTarget:
			// New control types must be added here. Any other type logs an error and returns null.
			newControll = new NsCamCtrlFollowTarget( controllType );
			break;
		case CameraControllType.SceneView:
			newControll = new NsCamCtrlSceneView( controllType );
			break;
		default:
            NsLog.Error("Invalid CameraControllType. type: {0}", controllType);
			return null;
		}

		newControll.SetCamera( camera );
		return newControll;
	}
	#endregion
}

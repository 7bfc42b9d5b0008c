/*
 * Base for each scene's UI: Awake registers the instance with NsGUIManager, finds the "UI Root"
 * object and works out the UI-space screen size, and Start runs messages queued for the scene,
 * then clears the lock. Subclasses call base.Awake before using _uiRoot or the screen size. The UI
 * lock is a flag that subclasses set and check themselves.
 */
using UnityEngine;

public class NsSceneUI : MonoBehaviour
{
	bool _isLockedUI;

	public SceneType targetScene { get; protected set; }
	public bool UILock
	{
		get
		{
			return _isLockedUI;
		}
	}

	protected UIRoot _uiRoot;
	protected Camera _uiCamera;
	protected int _uiScreenWidth;
	protected int _uiScreenHeight;
	protected float _screenRatio;

	public UIRoot uiRoot
	{
		get
		{
			return _uiRoot;
		}
	}

	public Camera uiCamera
	{
		get
		{
			return _uiCamera;
		}
	}

	public int uiScreenWidth
	{
		get
		{
			return _uiScreenWidth;
		}
	}

	public int uiScreenHeight
	{
		get
		{
			return _uiScreenHeight;
		}
	}

	public float screenRatio
	{
		get
		{
			return _screenRatio;
		}
	}

	protected virtual void Awake()
	{
		NsGUIManager.instance.sceneUI = this;

		_uiRoot = GameObject.Find("UI Root").GetComponent<UIRoot>();
		_uiCamera = _uiRoot.GetComponentInChildren<Camera>();

		// Converts pixels to UI units, e.g. activeHeight 720, Screen.height 1440 and a scale of 1
		// give 0.5, so a 2560-pixel-wide screen becomes 1280 units.
		_screenRatio = (float)_uiRoot.activeHeight / (float)Screen.height * 1f / NsDefine.scaleUIByResolution;
		_uiScreenWidth = Mathf.CeilToInt(Screen.width * _screenRatio);
		_uiScreenHeight = Mathf.CeilToInt(Screen.height * _screenRatio);

		_uiCamera.transform.localScale = new Vector3(NsDefine.scaleUIByResolution, NsDefine.scaleUIByResolution, 1f);
	}

	protected virtual void Start()
	{
		// Queued messages run before the lock is cleared, so each OnMsg override sees the scene
		// still locked.
		ExecuteReservedUIMsg();
		ClearUILock();
	}

	protected virtual void Update()
	{

	}

	public virtual void OnMsg(UIMsg msg, params object[] param)
	{

	}

	protected void SetUILock()
	{
		_isLockedUI = true;
	}

	protected void ClearUILock()
	{
		_isLockedUI = false;
	}

	/// <summary>
	/// 등록된 메시지들을 실행하고 비운다.
	/// </summary>
	protected void ExecuteReservedUIMsg()
	{
		foreach (ReservedUIMsg reserved in NsGUIManager.instance.reservedUIMsgList)
		{
			NsLog.Log("UIMsg 수행함>>{0}\n curr:{1}", reserved.msg.ToString(), NsSceneManager.instance.currSceneIndex.ToString());
			this.OnMsg(reserved.msg, reserved.param);
		}

		// Cleared after the loop so each message runs once and the list is not changed while it is
		// being iterated.
		NsGUIManager.instance.reservedUIMsgList.Clear();
	}

	/// <summary>
	/// 현재 UI 클릭했는지? - UI는 현재 실행중인 씬만 존재
	/// </summary>
	/// <returns>The ui clicked.</returns>
	public bool IsTouchedUI()
	{
		// A touch counts as UI only if it presses something other than the root object itself.
		for (int i = 0; i < UICamera.activeTouches.Count; ++i)
		{
			if (null != UICamera.activeTouches[i].pressed
			&& uiRoot.gameObject != UICamera.activeTouches[i].pressed)
			{
				return true;
			}
		}

		return false;
	}
}

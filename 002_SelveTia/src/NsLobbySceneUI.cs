/*
 * A lobby scene UI that tags itself with SceneType.LobbyScene so that NsGUIManager.SendMsg can
 * match messages to it. Every message it receives is ignored.
 */
using UnityEngine;

public class NsLobbySceneUI : NsSceneUI
{
    //--------------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		// The tag is set after base.Awake, so it is in place by the time messages are compared
		// against targetScene.
		targetScene = SceneType.LobbyScene;
	}

	//--------------------------------------------------------------------------------
	protected override void Start()
	{
		base.Start();
	}
    void OnDestory()
    {

    }
    //--------------------------------------------------------------------------------
    public override void OnMsg(UIMsg msg, params object[] param)
	{
	}
}

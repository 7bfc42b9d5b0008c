/*
 * Keeps a weak handle to the currently loaded scene UI and routes UI messages to it. The setter
 * stores the UI, and the typed accessors and isLoaded flags cast from that single handle. SendMsg
 * delivers a message at once when the target scene matches the loaded UI. If the target is instead
 * the scene the loading manager has reserved, it queues the message in a list that
 * reservedUIMsgList exposes and that is not emptied here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Pairs a message with the argument array it was sent with, so that it can be delivered unchanged
/// later.
/// </summary>
public class ReservedUIMsg
{
    public UIMsg            msg;
    public object[]         param;
}

public class NsGUIManager : NsSingletonManaged<NsGUIManager>
{
    /// <summary>
    /// Holding the scene UI weakly lets it be garbage collected without this singleton keeping it
    /// alive; the getter then yields null.
    /// </summary>
    System.WeakReference    _sceneUI = null;

    // 보내야 할 UI 메시지를 예약 했다가 보낸다
    List<ReservedUIMsg>     _reservedUIMsgList = new List<ReservedUIMsg>();

    //--------------------------------------------------------------------------------
    public NsSceneUI sceneUI
    {
        get
        {
            // This covers only the case where the setter was never called; a set-but-collected
            // target also returns null through the cast below.
            if (null == _sceneUI)
                return null;
            return _sceneUI.Target as NsSceneUI;
        }
        set { _sceneUI = new System.WeakReference(value); }
    }

    //--------------------------------------------------------------------------------
    public NsIntroSceneUI introSceneUI
    {
        // Each typed accessor returns null when the loaded UI is of another type, and the isLoaded
        // flags below rely on that.
        get { return sceneUI as NsIntroSceneUI; }
    }

    //--------------------------------------------------------------------------------
    public NsLobbySceneUI lobbySceneUI
    {
        get { return sceneUI as NsLobbySceneUI; }
    }

    //--------------------------------------------------------------------------------
    public NsWaitRoomSceneUI waitRoomSceneUI
    {
        get { return sceneUI as NsWaitRoomSceneUI; }
    }

    //--------------------------------------------------------------------------------
    public NsPlaySceneUI playSceneUI
    {
        get { return sceneUI as NsPlaySceneUI; }
    }

    //--------------------------------------------------------------------------------
    public bool isLoadedUI
    {
        get { return null != sceneUI; }
    }

    //--------------------------------------------------------------------------------
    public bool isLoadedWaitRoomUI
    {
        get { return null != waitRoomSceneUI; }
    }

    //--------------------------------------------------------------------------------
    public bool isLoadedPlayUI
    {
        get { return null != playSceneUI; }
    }

    //--------------------------------------------------------------------------------
    public List<ReservedUIMsg> reservedUIMsgList
    {
        get { return _reservedUIMsgList; }
    }

    //--------------------------------------------------------------------------------
    public void Initialize()
    {

    }

    //--------------------------------------------------------------------------------
    public bool SendMsg(SceneType targetScene, UIMsg msg, params object[] param)
    {
        bool result = false;
        // Tool mode reports success without delivering anything. A missing scene UI logs an error
        // and returns false. SceneType.None means the message goes to whatever UI is loaded. A
        // target scene that matches neither the loaded UI nor the reserved scene is dropped
        // silently and returns false.
        if (NsMainScript.instance._isTool)
            result = true;
        else if (null == sceneUI)
        {
            NsLog.Error("sceneUI is Null : {0}", msg.ToString());
        }
        else if (SceneType.None == targetScene)
        {
            sceneUI.OnMsg(msg, param);
            result = true;
        }
        else if (SceneType.None != targetScene)
        {
            if (sceneUI.targetScene == targetScene)
            {
                sceneUI.OnMsg(msg, param);
                result = true;
            }
            else if (targetScene == NsLoadingManager.instance.ReservedScene)
            {
                // The message is queued for the scene being loaded rather than lost; returning
                // true tells the caller it was accepted.
                ReservedUIMsg resvMsg = new ReservedUIMsg();
                resvMsg.msg = msg;
                resvMsg.param = param;
                _reservedUIMsgList.Add(resvMsg);
                NsLog.Log("UIMsg 예약함>>{0}\n curr:{1} target:{2}", msg.ToString(), NsSceneManager.instance.currSceneIndex.ToString(), targetScene.ToString());
                result = true;
            }
        }

        // This runs after every branch, so tool mode with no scene UI still logs this warning even
        // though it returns true.
        if (null == sceneUI)
        {
            NsLog.Warning("SendMsg 처리 실패함 : {0}", msg.ToString());
        }

        return result;
    }
}

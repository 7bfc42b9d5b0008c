/*
 * Scene UI for the wait room that sets targetScene after the base Awake; Start and OnMsg add no
 * behaviour of their own.
 */
using System.Collections.Concurrent;
using UnityEngine;

public class NsWaitRoomSceneUI : NsSceneUI
{
    override protected void Awake()
    {
        base.Awake();
        targetScene = SceneType.WaitRoomScene;

    }
    override protected void Start()
    {
        base.Start();

    }
    /// <summary>
    /// Ignores every message.
    /// </summary>
    override public void OnMsg(UIMsg msg, params object[] param) { }

    //-----------------------------------------------------------------------
}

/*
 * Routes input to one handler per scene, chosen each frame by the current scene index from the
 * scene manager. A small key-event holder sits alongside it and keeps a current and a previous key
 * state.
 */
using UnityEngine;

public class NsGameInputManager : NsSingletonManaged<NsGameInputManager>
{
    #region Variables
    NsInputHandler[] _sceneHanlderList = new NsInputHandler[(int)SceneType.MaxScene]; 

    /// <summary>
    /// Only the main, lobby and play scenes get handlers. Handlers are initialised through the base
    /// type with no setting, so their mappings use the fallback options.
    /// </summary>
    public NsGameInputManager()
    {
        _sceneHanlderList[(int)SceneType.MainScene] = new NsOutgameInputHandler();
        _sceneHanlderList[(int)SceneType.LobbyScene] = new NsOutgameInputHandler();
        _sceneHanlderList[(int)SceneType.PlayScene] = new NsIngameInputHandler();

        for(int i=0; i<_sceneHanlderList.Length; i++)
        {
            var handler = _sceneHanlderList[i];
            if (handler == null)
                continue;
            handler.Initialize();
        }
    }

    public void Destroy()
    {
    }
    #endregion

    #region Main
    public void Update()
    {
        // Scenes without a handler are skipped, so input does nothing there.
        var sceneCurrIndex = (int)NsSingletonBehaviour<NsSceneManager>.instance.currSceneIndex;
        var handler = _sceneHanlderList[sceneCurrIndex];
        if (handler != null)
            handler.Update();
    }

    public void Reset(int sceneIndex)
    {
        var handler = _sceneHanlderList[sceneIndex];
        if (handler != null)
            handler.Reset();
    }

    public void ResetCurrentScene()
    {
        Reset((int)NsSingletonBehaviour<NsSceneManager>.instance.currSceneIndex);
    }
    #endregion
}

public class NsInputEventPacketSender : NsSingletonManaged<NsInputEventPacketSender>
{
    private NsKeyEvent _currKeyEvent = new NsKeyEvent();
    private NsKeyEvent _preKeyEvent = new NsKeyEvent();

    public void AddKey(KeyDefine key, Vector3 attackPos = new Vector3())
    {
        _currKeyEvent.AddKey(key, attackPos);
    }

    public void ReleaseKey(KeyDefine key)
    {
        _currKeyEvent.ReleaseKey(key);
    }

    public bool IsHoldingDownKey(KeyDefine key)
    {
        return _currKeyEvent.IsHoldingDownKey(key);
    }

    /// <summary>
    /// The current event's now-key state is cleared before it is copied, so the previous event
    /// holds the cleared state.
    /// </summary>
    public void Update()
    {
        //KeyEvent가 변경되었으면 이전 상태를 갱신한다.
        if (_currKeyEvent != _preKeyEvent)
        {
            _currKeyEvent.ResetNowKey();
            _preKeyEvent.Set(_currKeyEvent);
        }
    }

    public void SetPosition(Vector3 pos)
    {
        _currKeyEvent.position = pos;
    }
}

/*
 * Creates one scene component for each SceneType on this GameObject at Awake and switches between
 * them. ChangeScene exits and disables the current scene, runs a full garbage collection, stops
 * all audio, then enables and enters the new scene and resets input for its index. The current and
 * previous indexes start at the enum's zero value, so the first ChangeScene to another type calls
 * OnExit on the scene at index 0.
 */
using UnityEngine;
using Ninja_OK_Protocols;
using System;

public class NsSceneManager : NsSingletonBehaviour<NsSceneManager>
{
    SceneType _currSceneIndex;
    SceneType _prevSceneIndex;

    NsBaseGameScene[] _gameScenes;

    public SceneType currSceneIndex
    {
        get { return _currSceneIndex; }
    }
    public SceneType prevSceneIndex
    {
        get { return _prevSceneIndex; }
    }

    public NsBaseGameScene curScene
    {
        get { return _gameScenes[(int)_currSceneIndex]; }
    }
    public NsBaseGameScene prevScene
    {
        get { return _gameScenes[(int)_prevSceneIndex]; }
    }

    void Awake()
    {
        // Sized by MaxScene, so the SceneType values used as indexes must run from 0 up to
        // MaxScene.
        _gameScenes = new NsBaseGameScene[(int)SceneType.MaxScene];

        _gameScenes[(int)SceneType.MainScene] = gameObject.AddComponent<NsMainScene>();
        _gameScenes[(int)SceneType.LoginScene] = gameObject.AddComponent<NsLoginScene>();
        _gameScenes[(int)SceneType.LoadingScene] = gameObject.AddComponent<NsLoadingScene>();
        _gameScenes[(int)SceneType.IntroScene] = gameObject.AddComponent<NsIntroScene>();
        _gameScenes[(int)SceneType.WaitRoomScene] = gameObject.AddComponent<NsWaitRoomScene>();
        _gameScenes[(int)SceneType.PlayScene] = gameObject.AddComponent<NsPlayScene>();
        _gameScenes[(int)SceneType.ResultScene] = gameObject.AddComponent<NsResultScene>();
        _gameScenes[(int)SceneType.LobbyScene] = gameObject.AddComponent<NsLobbyScene>();
        _gameScenes[(int)SceneType.RankScene] = gameObject.AddComponent<NsRankScene>();
        _gameScenes[(int)SceneType.LogoScene] = gameObject.AddComponent<NsLogoScene>();


        var values = Enum.GetValues(typeof(SceneType));
        foreach (SceneType value in values)
        {
            // Stops at MaxScene, which works because Enum.GetValues returns values in ascending
            // order.
            if (  value == SceneType.MaxScene)
            {
                break;
            }

            // 위에서 create 하지 않은 것들은 empty scene으로 대체. 
            if (null == _gameScenes[(int)value])
            {
                _gameScenes[(int)value] = gameObject.AddComponent<NsEmptyScene>();
            }


            // Every scene starts disabled, including the one at index 0 that is current by
            // default; only ChangeScene enables a scene.
            _gameScenes[(int)value].enabled = false;
        }

    }

    void Update()
    {

    }

    public void ChangeScene(SceneType newType)
    {
        // Changing to the current scene does nothing, so its OnEnter does not run again.
        if (_currSceneIndex == newType)
        {
            return;
        }

        _gameScenes[(int)_currSceneIndex].OnExit();
        _gameScenes[(int)_currSceneIndex].enabled = false;
        
        // Blocks until collection and pending finalizers are done, between the old scene's exit
        // and the new scene's enter.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();

        NsSingletonBehaviour<NsAudioManager>.instance.StopAll();

        // The previous index is saved before the current index is overwritten, so prevScene refers
        // to the scene just left.
        _prevSceneIndex = _currSceneIndex;
        _currSceneIndex = newType;

        _gameScenes[(int)_currSceneIndex].enabled = true;
        _gameScenes[(int)_currSceneIndex].OnEnter();

        // Input is reset after OnEnter, so the reset for the new index comes after anything
        // OnEnter sets up.
        NsSingletonManaged<NsGameInputManager>.instance.Reset((int)_currSceneIndex);

        NsLog.Log(_currSceneIndex.ToString() + " OnEnter");
    }
}

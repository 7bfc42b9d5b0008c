/*
 * Boots and runs the game's persistent root object. Awake keeps a single NsMainScript, sets the
 * frame rate and UI scale, creates the pool node and the first set of managers, and starts
 * Facebook and Android locale loading. The locale callback picks the language and starts the
 * Google Play Games connection; on success a token is fetched and used to log in to PlayFab. A
 * successful login fills player info from the payload, runs the one-time second setup stage, and
 * then either asks for a client update or loads achievements, ads and a saved quest. While
 * running, the object measures frame rate and, around app pause, schedules and cancels a
 * stamina-full local notification, and the file ends with two generic singleton bases.
 */
using DG.Tweening;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using System;
using UnityEngine;

/// <summary>
/// Lives on a GameObject kept across scenes; its _isInitialized flag, set once after the first
/// successful login, gates the pause handling.
/// </summary>
public class NsMainScript : NsSingletonBehaviour<NsMainScript>
{
    /// <summary>
    /// Each value except None and MaxType indexes _hierarchyNodes; MaxType is the count, so with
    /// only Pool (0) the array has one slot, and a new node type must go before MaxType.
    /// </summary>
    public enum HierarchyNodeType
    {
        None = -1,
        Pool,
        MaxType
    };

    [HideInInspector]
    public bool _isOnline;
    public bool _isTool;

    [SerializeField] private bool _isPlayScene;

    // server ip
    public string _gameServerIp = "10.1.16.50";
    public int _gameServerPort = 9101;
    public string _logServerIp = "10.1.16.50";
    public string _logServerId = "projectN";
    public string _logServerPass = "FTP_PASSWORD";
    public string _logServerPath = "test";

    private bool _isInitialized;

    /// <summary>
    /// _accumDeltaTime sums per-frame rates (timeScale / deltaTime), not times; Update divides it
    /// by _frames every half second to get _currentFps.
    /// </summary>
    private float _accumDeltaTime;
    private int _frames;
    private float _fpsUpdateTime;
    private float _currentFps;
    /// <summary>
    /// _numFpsChecks counts the half-second samples folded into _averageFps; _isCheckAverageFps
    /// turns off once it reaches uint.MaxValue.
    /// </summary>
    private uint _numFpsChecks;
    private float _accumFps;
    private float _averageFps;
    private float _averageFrameTime;
    private bool _isCheckAverageFps = true;
    public float currentFps { get { return _currentFps; } }
    public float averageFps { get { return _averageFps; } }
    public float averageFrameTime { get { return _averageFrameTime; } }

    /// <summary>
    /// Time.realtimeSinceStartup at the last pause, read on resume to credit stamina for the time
    /// away.
    /// </summary>
    private float _onPauseTime = 0f;

    private string _currentLocalPushJson;

    /// <summary>
    /// Reset to false in Awake; when true, OnGUI draws a small label in the bottom-right corner.
    /// </summary>
    public static bool _isUsingAssetBundle = false;

    private NsLogFileManager _logFileManager;
    private NsSceneManager _sceneManager;
    private NsGameInputManager _inputManager;
    private NsInputEventPacketSender _inputEventPacketSender;
    private NsFtpUploader _ftpUploader;
    NsRoomManager _roomManager;

    /// <summary>
    /// One persistent GameObject per HierarchyNodeType, built in CreateHierarchyNode and fetched
    /// with GetHierarchyNode.
    /// </summary>
    private GameObject[] _hierarchyNodes;

    /// <summary>
    /// First setup stage; the later steps are chained through callbacks, starting with the locale
    /// load at the end.
    /// </summary>
    void Awake()
    {
        // Singleton
        if (null != NsSingletonBehaviour<NsMainScript>.instance && this != NsSingletonBehaviour<NsMainScript>.instance)
        {
            // Removes only this duplicate component, not its GameObject; the early return also
            // leaves _logFileManager null, so this copy's OnDestroy closes nothing.
            Destroy(this);
            return;
        }

        // scaleup화면이 있기 때문에 비율만큼 줄여서 출력해야 한다
        float idealResolutionWidth = 1.7777778f;
        // Worked example: 1920x1080 gives 1.7777778 and a UI scale of 1, while 1024x768 gives
        // 1.3333 and a scale of 0.75.
        float adjustResolutionSize = (float)Screen.width / (float)Screen.height;
        NsDefine.scaleUIByResolution = adjustResolutionSize / idealResolutionWidth;
        Application.targetFrameRate = NsDefine.TargetFrame;
        // FrameTime is the target duration of one frame and later serves as the floor for
        // _averageFrameTime in Update.
        NsDefine.FrameTime = 1f / NsDefine.TargetFrame;

        NsMainScript mainScript = NsMainScript.instance;
        NsGlobalScreenUI globalUI = NsGlobalScreenUI.instance;

        _isOnline = false;
        _isUsingAssetBundle = false;

        CreateHierarchyNode();
        // For classes built on NsSingletonManaged, instance stays null until CreateInstance has
        // run, so the instance reads below must stay after this call.
        CreateManagerBeforeLoad();

        _logFileManager = NsLogFileManager.instance;
        _sceneManager = NsSceneManager.instance;
        _ftpUploader = NsFtpUploader.instance;
        _roomManager = NsRoomManager.instance;
        _inputEventPacketSender = NsInputEventPacketSender.instance;

        this.gameObject.AddComponent<NsCoroutine>();

        // Set here, before the locale callback at the end of Awake assigns Localization.language.
        Localization.loadFunction = LoadLocalizationFile;

        // Recycling on, safe mode on, only errors logged, with room pre-sized for 30 tweens and 10
        // sequences; defaultAutoKill then makes tweens kill themselves when they complete.
        DOTween.Init(/* Recycling */true, /* Create safe instance*/true, LogBehaviour.ErrorsOnly).SetCapacity(/* tweenCapacity*/30,/* sequenceCapacity */10);
        DOTween.defaultAutoKill = true;

        SPFacebook.OnInitCompleteAction += OnFacebookInit;
        // The handler is subscribed before Init so a completion raised during Init is not missed.
        SPFacebook.Instance.Init();

        // Startup continues in OnLocaleInfoLoaded, which unsubscribes itself and calls
        // GotoNextScene.
        AndroidNativeUtility.LocaleInfoLoaded += OnLocaleInfoLoaded;
        AndroidNativeUtility.Instance.LoadLocaleInfo();
    }

    #region Facebook
    void OnFacebookInit()
    {
        Debug.Log("FB init finished");
    }
    #endregion

    private void InitializeForGameStepFinish()
    {
        // Guard so InitializeFinish runs once, even though OnSuccessPlayfabLogin can be reached
        // again after a retry; the flag also enables the stamina handling in OnApplicationPause.
        if (_isInitialized == true)
            return;

        _isInitialized = true;

        InitializeFinish();
    }

    public void GotoNextScene()
    {
        // Android 초기화. 초기화 실패시 종료.
        AndroidManager.instance.Initialize(OnConnectionGPGS);
        // The scene load is reserved right after starting the Play Games connection and does not
        // wait for OnConnectionGPGS.
        NsLoadingManager.instance.ReserveSceneLoad(SceneType.LogoScene);
    }

    /// <summary>
    /// Second setup stage: managers from CreateManagerAfterLoad are initialized here, and
    /// NsScriptManager.Load runs before NsContinuousQuestManager.Initialize, which takes the loaded
    /// conQuestScript.
    /// </summary>
    public void InitializeFinish()
    {
        // managers
        CreateManagerAfterLoad();

        _inputManager = NsGameInputManager.instance;
        NsDebugInfoManager.instance.Initialize();

        NsScriptManager.instance.Load();
        NsShaderLibrary.instance.Initialize();
        NsMaintainResources.instance.Initialize();
        NsGUIManager.instance.Initialize();

        NsContinuousQuestManager.instance.Initialize(NsScriptManager.instance.conQuestScript);

        // Tuning values from NsPlayConstant are copied into NsDefine statics; only the x component
        // of each NPC start position is changed.
        NsDefine.GlobalStiffTime = NsPlayConstant.instance.globalHitStiffTime;
        NsDefine.GlobalStiffTimeScale = NsPlayConstant.instance.globalHitStiffTimeScale;
        NsDefine.NpcInitialPosition.x = NsPlayConstant.instance.npcInitialPosXFromPlayer;
        NsDefine.NpcInitialPositionInFever.x = NsPlayConstant.instance.npcInitialPosXFromPlayerInFever;

        AdsManager.instance.Initialize();
    }

    /// <summary>
    /// Every call returns the bytes of the same localization asset, loaded without caching,
    /// whatever path is passed; if the load returns null, reading bytes throws.
    /// </summary>
    public byte[] LoadLocalizationFile(string path)
    {
        TextAsset assets = NsResourceManager.LoadNotCaching<TextAsset>("Script/Lang/Localization", NsBundleInfo.Script);
        return assets.bytes;
    }

    /// <summary>
    /// Time.deltaTime already includes timeScale, so timeScale / deltaTime equals 1 divided by the
    /// real frame time. Example at a steady 60 fps: each frame adds 60, so after 30 frames the sum
    /// is 1800 and _currentFps is 60.
    /// </summary>
    void Update()
    {
        _accumDeltaTime += Time.timeScale / Time.deltaTime;
        ++_frames;
        _fpsUpdateTime += Time.deltaTime;

        // _fpsUpdateTime adds scaled time, so at timeScale 0.5 a sample takes one real second, and
        // at timeScale 0 no sample is taken.
        if (_fpsUpdateTime >= 0.5f)
        {
            _currentFps = _accumDeltaTime / (float)_frames;

            _fpsUpdateTime = 0;
            _accumDeltaTime = 0;
            _frames = 0;

            // NaN or infinite samples, such as those from a zero deltaTime, are left out of the
            // average.
            if (_isCheckAverageFps && !float.IsNaN(_currentFps) && !float.IsInfinity(_currentFps))
            {
                _accumFps += _currentFps;
                // Running mean of all samples: samples of 60, 50 and 55 give an _averageFps of 55.
                _averageFps = _accumFps / (float)(++_numFpsChecks);
                _averageFrameTime = 1.0f / _averageFps;
                // Clamped so the average frame time is never shorter than the target; with a
                // FrameTime of 1/60, an average of 75 fps would give 0.0133 s, which is raised to
                // 0.0167 s.
                if (_averageFrameTime < NsDefine.FrameTime)
                    _averageFrameTime = NsDefine.FrameTime;
                // overflow 된것은 따로 처리해주자.
                if (_numFpsChecks == uint.MaxValue)
                    _isCheckAverageFps = false;
            }
        }
    }

    void OnApplicationQuit()
    {
        // Logout is attempted before the managers are torn down in Destroy.
        if (AndroidManager.instance != null)
            AndroidManager.instance.Logout();

        // Calls the parameterless public Destroy below, not Unity's Object.Destroy.
        Destroy();
    }

    void OnDestroy()
    {
        if (_logFileManager != null)
            _logFileManager.Close();
    }

    /// <summary>
    /// Tears down each manager that exists; unloading unused resources comes last, after the other
    /// managers' Destroy calls.
    /// </summary>
    public void Destroy()
    {
        if (NsMaintainResources.instance != null)
            NsMaintainResources.instance.Destroy();

        if (NsGameInputManager.instance != null)
            NsGameInputManager.instance.Destroy();

        if (NsBillboardUIManager.instance != null)
            NsBillboardUIManager.instance.Destroy();

        if (NsEffectManager.instance != null)
            NsEffectManager.instance.Destroy();

        if (NsClientObjectManager.instance != null)
            NsClientObjectManager.instance.Destroy();

        if (NsShaderLibrary.instance != null)
            NsShaderLibrary.instance.Destroy();

        if (NsPostEffectManager.instance != null)
            NsPostEffectManager.instance.Destroy();

        if (NsResourceManager.instance != null)
            NsResourceManager.instance.UnloadUnused();
    }

    void CreateHierarchyNode()
    {
        // MaxType is 1, so the array holds only the pool node; None (-1) has no slot, and passing
        // it to GetHierarchyNode throws IndexOutOfRangeException.
        _hierarchyNodes = new GameObject[(int)HierarchyNodeType.MaxType];

        for (int i = 0; i < (int)HierarchyNodeType.MaxType; ++i)
        {
            _hierarchyNodes[i] = new GameObject();
            // Nodes survive scene loads, and so do objects parented under them.
            DontDestroyOnLoad(_hierarchyNodes[i]);
        }

        _hierarchyNodes[(int)HierarchyNodeType.Pool].name = "PoolNode";
    }

    public GameObject GetHierarchyNode(HierarchyNodeType type)
    {
        return _hierarchyNodes[(int)type];
    }

    /// <summary>
    /// Order matters: NsSkillActionManager is the only one initialized here, while
    /// NsDebugInfoManager, NsScriptManager, NsGUIManager and NsContinuousQuestManager are set up
    /// later in InitializeFinish.
    /// </summary>
    public static void CreateManagerBeforeLoad()
    {
        NsLogFileManager.CreateInstance();
        NsClientObjectManager.CreateInstance();

        NsInputManagerBindKeyCode.CreateInstance();
        NsLoadingManager.CreateInstance();
        NsInputEventPacketSender.CreateInstance();
        NsFtpUploader.CreateInstance();
        NsTriggerManager.CreateInstance();

        NsMyInfo.CreateInstance();
        NsRoomManager.CreateInstance();

        NsBillboardUIManager.CreateInstance();
        NsGUIManager.CreateInstance();
        NsScriptManager.CreateInstance();
        NsPlayConstant.CreateInstance();

        NsSkillActionManager.CreateInstance();
        NsSkillActionManager.instance.Initialize();

        NsGameSaveData.CreateInstance();
        NsGameInputManager.CreateInstance();
        NsDebugInfoManager.CreateInstance();
        NsGpgAchievementChecker.CreateInstance();

        NsContinuousQuestManager.CreateInstance();
    }

    /// <summary>
    /// Managers needed only after login; InitializeFinish calls this before reading NsShaderLibrary
    /// and NsMaintainResources.
    /// </summary>
    public static void CreateManagerAfterLoad()
    {
        NsMaintainResources.CreateInstance();
        NsSkillAreaManager.CreateInstance();

        NsShaderLibrary.CreateInstance();
        NsPostEffectManager.CreateInstance();
        NsScoreManager.CreateInstance();
    }

    /// <summary>
    /// Each goes through DestroySingleton, which does nothing when that singleton was never
    /// created.
    /// </summary>
    public static void DestroyManagers()
    {
        NsCameraManager.DestroySingleton();
        NsSceneLoader.DestroySingleton();
        NsAudioManager.DestroySingleton();
        NsResourceManager.DestroySingleton();
    }

    void OnGUI()
    {
        if (_isUsingAssetBundle == true)
        {
            GUI.Label(new Rect(Screen.width - 125, Screen.height - 50, 125, 20), "AssetBundle version");
        }
    }

    /// <summary>
    /// Fits the camera viewport to the ideal aspect and needs a Camera on this GameObject. A
    /// narrower screen with scale 0.75 gets height 0.75 and y 0.125, with bands at the top and
    /// bottom. A wider screen with scale 1.2 gets width 0.8333 and x 0.0833, with bands at the
    /// sides.
    /// </summary>
    void AdjustCameraAspect()
    {
        float idealResolutionWidth = 1.7777778f;
        float adjustResolutionSize = (float)Screen.width / (float)Screen.height;
        float scaleUpByResolution = adjustResolutionSize / idealResolutionWidth;

        Camera targetCamera = this.GetComponent<Camera>();

        if (scaleUpByResolution < 1.0f)
        {
            Rect rect = targetCamera.rect;
            rect.width = 1.0f;
            rect.height = scaleUpByResolution;
            rect.x = 0;
            rect.y = (1.0f - scaleUpByResolution) / 2.0f;
            targetCamera.rect = rect;
        }
        else
        {
            float reverseScale = 1.0f / scaleUpByResolution;
            Rect rect = targetCamera.rect;
            rect.width = reverseScale;
            rect.height = 1.0f;
            rect.x = (1.0f - reverseScale) / 2.0f;
            rect.y = 0;
            targetCamera.rect = rect;
        }
    }

    #region play anything
    /// <summary>
    /// Callback from AndroidManager.Initialize. On success it starts the PlayFab login chain, sets
    /// up in-app billing and listens for a launch notification id. On failure each known code shows
    /// a one-button dialog, and any other code offers a retry.
    /// </summary>
    void OnConnectionGPGS(GooglePlayConnectionResult result)
    {
        if (result == null)
        {
            NsLog.Error("gpgs result is null");
            Application.Quit();
            return;
        }

        NsLog.Log("GPGS connected!");

        if (result.IsSuccess == true)
        {
            // The token load and the PlayFab login start here only when no token is stored yet.
            if (AndroidManager.instance.GetToken().Length == 0)
                AndroidManager.instance.LoadToken((string tokenResult) =>
                {
                    NsPlayfabManager.instance.LoginAndroid(tokenResult, OnSuccessPlayfabLogin, OnFailedPlayfabLogin);
                }
                );
            // Called with no callback, whether or not the token branch ran.
            AndroidManager.instance.InappInit(null);

            SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.OnNotificationIdLoaded += OnLocalPushIdLoaded;
            SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.LocadAppLaunchNotificationId();
        }
        else
        {
            switch (result.code)
            {
                // A disabled or invalid service ends the app after the dialog; a missing or
                // outdated service sends the user to the store page instead.
                case GP_ConnectionResultCode.SERVICE_DISABLED:
                    NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("ErrorGPGDisabled"), DislogBoxType.OneButton, delegate
                    {
                        Application.Quit();
                    });
                    break;
                case GP_ConnectionResultCode.SERVICE_INVALID:
                    NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("ErrorGPGInvaild"), DislogBoxType.OneButton, delegate
                    {
                        Application.Quit();
                    });
                    break;
                case GP_ConnectionResultCode.SERVICE_MISSING:
                    NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("ErrorGPGMissing"), DislogBoxType.OneButton, delegate
                    {
                        Application.OpenURL("market://details?id=com.google.android.play.games");
                    });
                    break;
                case GP_ConnectionResultCode.SERVICE_VERSION_UPDATE_REQUIRED:
                    NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("ErrorGPGNeedUpdate"), DislogBoxType.OneButton, delegate
                    {
                        Application.OpenURL("market://details?id=com.google.android.play.games");
                    });
                    break;
                default:
                    {
                        // The message is the localized retry text, a newline, then [code:X] with
                        // the enum name of the code.
                        string msg = string.Format("{0}\n[code:{1}]", Localization.Get("AskRetryGPGSConnect"), result.code.ToString());
                        // Yes retries the Play Games login and re-inits billing if it is not
                        // connected; No shows a final dialog that quits.
                        NsGlobalScreenUI.instance.ShowDialogBox(msg, DislogBoxType.TwoButton, delegate
                        {
                            AndroidManager.instance.Login();
                            if (AndroidManager.instance.IsInappConnected() == false)
                                AndroidManager.instance.InappInit(null);
                        }, delegate
                        {
                            NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("CannotConnectGPGS"), DislogBoxType.OneButton, delegate
                            {
                                Application.Quit();
                            });
                        });
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// A stored language wins. Otherwise the device language is used if it is ko, en or ja, and en
    /// if not, and the choice is saved so later launches skip detection. Example: a de device with
    /// no saved language gets en.
    /// </summary>
    void OnLocaleInfoLoaded(AN_Locale locale)
    {
        NsGameSaveData.NsDetailUnsafe save = NsGameSaveData.instance.LoadSaveDataUnsafe();
        if (string.IsNullOrEmpty(save.language) == true)
        {
            string localeResult = locale.LanguageCode;
            if (localeResult != "ko" && localeResult != "en" && localeResult != "ja")
            {
                localeResult = "en";
            }
            Localization.language = localeResult;
            save.language = localeResult;
            NsGameSaveData.instance.WriteSaveDataUnsafe(save);
        }
        else
        {
            Localization.language = save.language;
        }

        // Unsubscribed before GotoNextScene so a later locale event does not start the connection
        // again.
        AndroidNativeUtility.LocaleInfoLoaded -= OnLocaleInfoLoaded;
        GotoNextScene();
    }

    /// <summary>
    /// Three errors end the app after a dialog. ServiceUnavailable retries at once with the stored
    /// token and no dialog, and each repeated failure comes back here. Any other error asks the
    /// user to retry or quit.
    /// </summary>
    void OnFailedPlayfabLogin(PlayFabErrorCode error)
    {
        switch (error)
        {
            case PlayFabErrorCode.AccountBanned:
                NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("LoginErrorBannedUser"), DislogBoxType.OneButton, delegate
                {
                    Application.Quit();
                });
                break;
            case PlayFabErrorCode.InvalidGoogleToken:
                NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("LoginErrorInvalidGoogleToken"), DislogBoxType.OneButton, delegate
                {
                    Application.Quit();
                });
                break;
            case PlayFabErrorCode.InvalidParams:
                NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("LoginErrorInvalidParams"), DislogBoxType.OneButton, delegate
                {
                    Application.Quit();
                });
                break;
            case PlayFabErrorCode.ServiceUnavailable:
                NsPlayfabManager.instance.LoginAndroid(AndroidManager.instance.GetToken(), OnSuccessPlayfabLogin, OnFailedPlayfabLogin);
                NsLog.Log("==> Retry NsPlayfabManager.instance.LoginAndroid, PlayFabErrorCode.ServiceUnavailable");
                break;
            default:
                NsLog.Log("FailedPlayfabLogin :" + error.ToString());
                NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("CannotConnectPlayfab"), DislogBoxType.TwoButton,
                    delegate
                    {
                        NsPlayfabManager.instance.LoginAndroid(AndroidManager.instance.GetToken(), OnSuccessPlayfabLogin, OnFailedPlayfabLogin);
                    },
                    delegate
                    {
                        NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("CompletelyFailedConnection"), DislogBoxType.OneButton,
                            delegate
                            {
                                Application.Quit();
                            });
                    });
                break;
        }
    }

    /// <summary>
    /// Applies the login payload in order: nickname, Facebook link, stamina (PP), license key,
    /// server-closed flag, server game version, coupon, gold (GM), jewels (JW), stored user data
    /// and device info. It then finishes initialization and chooses between the update prompt and
    /// normal startup.
    /// </summary>
    void OnSuccessPlayfabLogin(LoginResult result)
    {
        NsGlobalScreenUI.instance.CloseDialogbox();
        // A newly created account keeps whatever nickname NsMyInfo already has.
        if (!result.NewlyCreated)
            NsMyInfo.instance.nickName = result.InfoResultPayload.AccountInfo.TitleInfo.DisplayName;
        if (result.InfoResultPayload.AccountInfo.FacebookInfo != null)
        {
            NsPlayfabManager.instance.facebookId = result.InfoResultPayload.AccountInfo.FacebookInfo.FacebookId;
            NsPlayfabManager.instance.facebookName = result.InfoResultPayload.AccountInfo.FacebookInfo.FullName;
        }
        int ppNum = 0;
        if (result.InfoResultPayload.UserVirtualCurrency.TryGetValue("PP", out ppNum) == true)
        {
            // Recharge time stays 0 when PP has no recharge entry.
            int rechargeTime = 0;
            VirtualCurrencyRechargeTime vcrt;
            if (result.InfoResultPayload.UserVirtualCurrencyRechargeTimes.TryGetValue("PP", out vcrt) == true)
            {
                rechargeTime = vcrt.SecondsToRecharge;
            }
            NsPlayPowerManager.instance.SetInfo(ppNum, rechargeTime);
        }

        string gameVersion = string.Empty;

        string licenseValue;
        if (result.InfoResultPayload.TitleData.TryGetValue("License", out licenseValue) == true)
        {
            NsSecurity.SetKey(licenseValue);
        }

        bool isBlockServer = false;
        string strIsBlock;
        if (result.InfoResultPayload.TitleData.TryGetValue("IsServerClosed", out strIsBlock) == true)
        {
            // Only a value parsing to 1 closes the server. The dialog quits on confirm, but this
            // method keeps running, and the flag only suppresses the update prompt further down.
            isBlockServer = (1 == NsStringUtil.ToInt(strIsBlock, 0));
            if (isBlockServer)
            {
                NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("PlayfabClosed"), DislogBoxType.OneButton, delegate
                {
                    Application.Quit();
                }, null, false);
            }
        }

        // When the key is missing, gameVersion comes back null and the error is logged; the later
        // comparison passes 0 as ToInt's fallback.
        if (result.InfoResultPayload.TitleData.TryGetValue("GameVersion", out gameVersion) == false)
        {
            NsLog.Error("cannot find server gameversion");
        }

        string localPushCoupon;
        if (result.InfoResultPayload.TitleData.TryGetValue("LocalPushCoupon", out localPushCoupon) == true)
        {
            NsMyInfo.instance.localPushCoupon = localPushCoupon;
        }

        int currency = 0;
        if (result.InfoResultPayload.UserVirtualCurrency.TryGetValue("GM", out currency) == true)
        {
            NsMyInfo.instance.money = currency;
        }

        int jewel = 0;
        if (result.InfoResultPayload.UserVirtualCurrency.TryGetValue("JW", out jewel) == true)
        {
            NsMyInfo.instance.jewel = jewel;
        }

        // The value is the device model, a spaced slash, then the OS string. It is sent only when
        // no stored deviceInfo exists or the stored one differs, so an unchanged device causes no
        // write.
        string deviceInfo = string.Format("{0} / {1}", SystemInfo.deviceModel, SystemInfo.operatingSystem);
        bool sendDeviceInfo = true;
        if (result.InfoResultPayload.UserData != null && result.InfoResultPayload.UserData.Count != 0)
        {
            UserDataRecord record = null;

            if (result.InfoResultPayload.UserData.TryGetValue("statusLevels", out record) == true && record.Value != null)
            {
                // Each stored value is a string turned into an array by NsStringUtil.ToArray
                // before it reaches NsMyInfo.
                NsMyInfo.instance.SetStatusLevels(NsStringUtil.ToArray(record.Value));
            }

            if (result.InfoResultPayload.UserData.TryGetValue("purchasedSkills", out record) == true && record.Value != null)
            {
                NsMyInfo.instance.SetSkills(NsStringUtil.ToArray(record.Value));
            }

            if (result.InfoResultPayload.UserData.TryGetValue("gameStatus", out record) == true && record.Value != null)
            {
                NsMyInfo.instance.SetGameStatus(NsStringUtil.ToArray(record.Value));
            }

            if (result.InfoResultPayload.UserData.TryGetValue("deviceInfo", out record) == true)
            {
                sendDeviceInfo = !record.Value.Equals(deviceInfo);
            }
        }
        if (sendDeviceInfo == true)
            NsPlayfabManager.instance.SendUserData("deviceInfo", deviceInfo);

        // Runs after all payload fields are applied and before the one-time initialization.
        NsMyInfo.instance.VerifyUserData();

        // Runs before the branch below, so the scripts used by GetQuestScript and the achievement
        // checker are loaded by then.
        InitializeForGameStepFinish();

        // Example: a server GameVersion of 12 against a ClientVersion of 11 shows the update
        // dialog and skips achievements, ads and quest restore.
        if (isBlockServer == false && (NsStringUtil.ToInt(gameVersion, 0) > NsPlayConstant.instance.ClientVersion))
        {
            string marketUrl = "market://details?id=com.example.cks";
            NsGlobalScreenUI.instance.ShowDialogBox(Localization.Get("NotifyClientNewVersion"), DislogBoxType.OneButton, delegate
            {
                Application.OpenURL(marketUrl);
            }, null, false);
        }
        else
        {
            GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;
            GooglePlayManager.Instance.LoadAchievements();

            // A stored status of 0 means the banner has not been removed, so AdMob is initialized
            // and the banner created.
            if (NsMyInfo.instance.GetGameStatus(GameStatusType.IsBannerRemoved) == 0)
            {
                AndroidManager.instance.InitAdmob();
                AndroidManager.instance.CreateAdmobBanner();
            }

            // 이어서 하기
            #region continuous quest
            var save = NsGameSaveData.instance.LoadSaveData();
            // A questIndex of -1 marks no saved quest, and an index without a script is ignored;
            // saved progress goes to both the quest manager and NsMyInfo's accumulated count.
            if (save.questIndex != -1)
            {
                var script = NsScriptManager.instance.GetQuestScript(save.questIndex);
                if (script != null)
                {
                    NsContinuousQuestManager.instance.SetQuest(script, save.numQuestProgress);
                    NsMyInfo.instance.numQuestAccumProgress = save.numQuestProgress;
                }
            }
            #endregion
        }
    }

    public void OnCommonApplicationPause(bool pauseStatus)
    {
    }

    /// <summary>
    /// Achievements are handed to NsGpgAchievementChecker only on success; a failure is only
    /// logged.
    /// </summary>
    void OnAchievementsLoaded(GooglePlayResult result)
    {
        if (result.IsSucceeded == true)
        {
            NsGpgAchievementChecker.instance.Initialize(GooglePlayManager.Instance.Achievements, NsScriptManager.instance.achievementScript);
        }
        else
        {
            NsLog.Log("failed to load google play Achievements");
        }
    }

    /// <summary>
    /// Both directions act only after initialization, so a pause before login records no time.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus) //pause
        {
            if (_isInitialized)
            {
                _onPauseTime = Time.realtimeSinceStartup;

                if (NsMyInfo.instance.isNotificationPush == true)
                {
                    // A reminder is scheduled only when stamina is below the maximum of 10. For
                    // example, 7 left with 120 s charging gives 2 * 600 + 120 = 1320 s until full.
                    if (NsPlayPowerManager.instance.numBase < 10)
                    {
                        const int maxShoes = 10;
                        int consumed = maxShoes - NsPlayPowerManager.instance.numBase;
                        const int generationIntervalSec = 600;
                        int totalFillUpSec = (consumed - 1) * generationIntervalSec + NsPlayPowerManager.instance.chargingTime;
                        var msg = new AndroidNotificationBuilder(
                            (int)LocalPushType.NotifyPlayPowerFull,
                            Localization.Get("CounterKnights"),
                            Localization.Get("LocalPushFullShoes"),
                            totalFillUpSec);
                        AndroidNotificationManager.Instance.ScheduleLocalNotification(msg);
                    }
                }
            }
        }
        else //come back
        {
            if (_isInitialized)
            {
                // Example: paused at 100.0 s and resumed at 195.7 s gives 95.7, truncated to 95
                // seconds. If no pause was recorded, _onPauseTime is still 0 and the whole time
                // since startup is counted.
                float elapsedTime = Time.realtimeSinceStartup - _onPauseTime;
                NsPlayPowerManager.instance.UpdateNumByTime((int)elapsedTime);

                if (null != NsGUIManager.instance.introSceneUI)
                {
                    NsGUIManager.instance.introSceneUI.RefreshPlayPowerInfo();
                }

                // Cancels the stamina-full reminder scheduled on pause, now that stamina has been
                // recalculated.
                AndroidNotificationManager.Instance.CancelLocalNotification((int)LocalPushType.NotifyPlayPowerFull, true);
            }
        }
    }

    /// <summary>
    /// Apart from the log, neither known id triggers any action.
    /// </summary>
    void OnLocalPushIdLoaded(int notificationid)
    {
        NsLog.Log("App was laucnhed with notification id: {0}", notificationid);

        switch (notificationid)
        {
            case (int)LocalPushType.NotifyPlayPowerFull:
                {
                }
                break;
            case (int)LocalPushType.NotifyCoupon:
                {
                }
                break;
        }
    }

    #endregion
}

/// <summary>
/// Lazy MonoBehaviour singleton: the first read finds an existing T in the scene or creates a
/// GameObject named after T, and marks it DontDestroyOnLoad.
/// </summary>
public class NsSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    protected NsSingletonBehaviour() { }

    public static T instance
    {
        get
        {
            if (null == _instance)
            {
                // FindObjectOfType skips inactive objects, so an inactive T leads to a new one
                // being created.
                _instance = FindObjectOfType(typeof(T)) as T;
                if (null == _instance)
                {
                    _instance = new GameObject { name = typeof(T).ToString() }.AddComponent<T>();
                }
                // Applied on each fresh resolve; it keeps the component's whole GameObject across
                // scene loads.
                DontDestroyOnLoad(_instance);
            }

            return _instance;
        }
        private set { }
    }

    /// <summary>
    /// DestroyImmediate removes the GameObject at once; Unity's overloaded null check then treats
    /// _instance as null, so the next instance read finds or builds another.
    /// </summary>
    public static void DestroySingleton()
    {
        if (null == _instance)
            return;
        DestroyImmediate(_instance.gameObject);
    }
}

/// <summary>
/// Plain-class singleton with no lazy creation: instance is null until CreateInstance runs, and
/// repeated CreateInstance calls return the first object.
/// </summary>
public class NsSingletonManaged<T> where T : class, new()
{
    private static T _instance;

    protected NsSingletonManaged() { }

    public static T instance
    {
        get
        {
            return _instance;
        }
        private set { }
    }

    public static T CreateInstance()
    {
        if (_instance == null)
            _instance = new T();
        return _instance;
    }
}

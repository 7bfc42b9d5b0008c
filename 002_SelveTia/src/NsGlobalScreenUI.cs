/*
 * Builds a screen overlay that persists across scenes on its own UI camera, holding the fade
 * texture, the loading screen, the horizontal screen-switch wipe, a touch ripple, a modal dialog
 * box with a loading indicator, and a paged tutorial panel. Awake creates the root and camera,
 * loads each prefab through LoadNAttach, which leaves it inactive, and sizes the full-screen
 * pieces to the computed UI screen size. The public methods then switch these pieces on and
 * animate them with DOTween or NsCoroutine. The dialog and the tutorial keep their callbacks and
 * current state in fields between the show call and the button handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using SelveTia;

public class NsGlobalScreenUI : NsSingletonBehaviour<NsGlobalScreenUI>
{
    // UI Root
    private UIRoot _uiRoot;

    // ScreenEffect
    private UITexture _fadeTexture;
    /// <summary>
    /// These hold the screen size in UI units, computed once in Awake and used by every full-screen
    /// texture and by the wipe's travel limits.
    /// </summary>
    private int _uiScreenWidth;
    private int _uiScreenHeight;

    // Loading Screen
    private GameObject _loadingScreen;
    private UIProgressBar _loadingProgress;

    // ScreenSwitch Effect
    private GameObject _stageSwitchEffect;

    // Touch Effect
    private UIPanel _touchReact;
    /// <summary>
    /// The running fade tween, kept so that a new touch can cut it short before it restarts.
    /// </summary>
    private Tween _touchTween;

    // Dialogbox
    private UIPanel _dialogBox;
    private NsUIButton _dialogBoxOkButton;
    private NsUIButton _dialogBoxCancelButton;
    private NsUIButton _dialogBoxSingleOkButton;
    /// <summary>
    /// These are stored by ShowDialogBox and read by the click handlers. Each new dialog replaces
    /// them.
    /// </summary>
    private Action _onClickedOk;
    private Action _onClickedCancel;
    /// <summary>
    /// The looping colour pulse that is used only for dialogs without buttons. It is null when no
    /// pulse is running.
    /// </summary>
    private Sequence _dialogLabelTween;
    private UIPanel _dialogBoxLoading;
    /// <summary>
    /// The label's font size from the prefab, which ClearDialogboxFontSize restores after
    /// SetDialogboxFontSize changes it.
    /// </summary>
    private int _dialogBoxOriginalFontSize;
    private bool _isCloseDialogBoxWhenButtonClicked;
    public bool isCloseDialogBoxWhenButtonClicked { get { return _isCloseDialogBoxWhenButtonClicked; } }

    // Tutorial
    private GameObject _tutorialInfo;
    /// <summary>
    /// Its integer value selects the child named "Page&lt;n&gt;", so the enum order must match the
    /// page object names.
    /// </summary>
    private TutorialUIPage _currentTutorialPage;
    private UIButton _tutorialNextButton;
    private UIButton _tutorialPrevButton;
    private Action _onTutorialClosed;

    //--------------------------------------------------------------------------------
    void Awake()
    {
        GameObject gobj = base.gameObject;
        // The overlay and its camera sit on the UI layer, which is the only layer the camera below
        // renders.
        gobj.layer = (int)NsUnityLayer.LayerUI;

        // The root scales to a 720-unit reference height on mobile, fitting height rather than
        // width.
        _uiRoot = gobj.AddComponent<UIRoot>();
        _uiRoot.scalingStyle = UIRoot.Scaling.ConstrainedOnMobiles;
        _uiRoot.manualHeight = 720;
        _uiRoot.fitHeight = true;
        _uiRoot.manualWidth = 1280;
        _uiRoot.fitWidth = false;

        // Depth 100 lifts this root panel's content above lower-depth panels.
        UIPanel panel = gobj.AddComponent<UIPanel>();
        panel.depth = 100;

        // UI Camera
        GameObject cameraObj = new GameObject("Camera");
        cameraObj.layer = (int)NsUnityLayer.LayerUI;
        Camera camera = cameraObj.AddComponent<Camera>();
        // The camera clears only depth, so this overlay draws on top of whatever the scene cameras
        // already rendered.
        camera.clearFlags = CameraClearFlags.Depth;
        camera.cullingMask = (int)NsUnityLayer.LayerMaskUI;
        camera.orthographic = true;
        camera.orthographicSize = 1.0f;
        camera.nearClipPlane = -10f;
        camera.farClipPlane = 10f;
        camera.depth = 0f;
        cameraObj.transform.SetParent(gobj.transform);
        cameraObj.transform.localScale = new Vector3(NsDefine.scaleUIByResolution, NsDefine.scaleUIByResolution, 1.0f);

        // Fade textrue
        GameObject fadeTexture = LoadNAttach("FadeTexturePrefab", cameraObj);
        _fadeTexture = fadeTexture.GetComponent<UITexture>();

        // Loading screen
        _loadingScreen = LoadNAttach("LoadingScreenPrefab", cameraObj);
        _loadingProgress = _loadingScreen.GetComponentInChildren<UIProgressBar>(true);

        // Screen switch
        _stageSwitchEffect = LoadNAttach("ScreenSwitchTexturePrefab", cameraObj);

        // touch react
        _touchReact = LoadNAttach("TouchReactSpritePrefab", cameraObj).GetComponent<UIPanel>();

        // dialogbox
        _dialogBox = LoadNAttach("DialogBoxUIPrefab", cameraObj).GetComponent<UIPanel>();
        _dialogBoxLoading = LoadNAttach("DialogBoxLoadingUIPrefab", cameraObj).GetComponent<UIPanel>();

        // tutorial
        _tutorialInfo = LoadNAttach("TutorialInfoPanelPrefab", cameraObj);

        // Get UI screen resolution
        float ratio = (float)_uiRoot.activeHeight / (float)Screen.height * 1f / NsDefine.scaleUIByResolution;
        // The ratio turns pixels into UI units. For example, with activeHeight 720, a 1920x1080
        // screen and scaleUIByResolution 1, the ratio is 720/1080 ≈ 0.667, which gives a width of
        // ceil(1280) = 1280 and a height of 720.
        _uiScreenWidth = Mathf.CeilToInt(Screen.width * ratio);
        _uiScreenHeight = Mathf.CeilToInt(Screen.height * ratio);

        // fade texture
        _fadeTexture.width = _uiScreenWidth;
        _fadeTexture.height = _uiScreenHeight;
        _fadeTexture.depth = 110;

        // switch screen
        UITexture texture = _stageSwitchEffect.transform.FindUI<UITexture>("Mid");
        _fadeTexture.depth = 110;
        texture.width = _uiScreenWidth;
        texture.height = _uiScreenHeight;

        texture = _stageSwitchEffect.transform.FindUI<UITexture>("GradiantToRight");
        _fadeTexture.depth = 110;
        texture.height = _uiScreenHeight;
        // The right gradient is placed just past the right edge of the Mid texture: half the
        // screen width plus half its own width.
        texture.transform.SetLocalPositionX((_uiScreenWidth * 0.5f) + (texture.width * 0.5f));

        texture = _stageSwitchEffect.transform.FindUI<UITexture>("GradiantToLeft");
        _fadeTexture.depth = 110;
        texture.height = _uiScreenHeight;
        // The left gradient mirrors the right one on the far side of the Mid texture.
        texture.transform.SetLocalPositionX(-(_uiScreenWidth * 0.5f) - (texture.width * 0.5f));

        // dialog box
        _dialogBox.gameObject.SetActive(true);
        // The dialog box is switched on while its background is sized and switched off again
        // further down.
        texture = _dialogBox.transform.FindUI<UITexture>("back");
        texture.width = _uiScreenWidth;
        texture.height = _uiScreenHeight;

        // tutorial box
        texture = _tutorialInfo.transform.FindUI<UITexture>("back");
        texture.width = _uiScreenWidth;
        texture.height = _uiScreenHeight;

        _dialogBox.gameObject.SetActive(false);
        _dialogBoxOkButton = _dialogBox.transform.FindUI<NsUIButton>("OkButton");
        // The two-button OK and the single OK share one handler, so both run the same callback.
        EventDelegate.Set(_dialogBoxOkButton.onClick, () => { OnClickedOkDialogBox(); });
        _dialogBoxCancelButton = _dialogBox.transform.FindUI<NsUIButton>("CancelButton");
        EventDelegate.Set(_dialogBoxCancelButton.onClick, () => { OnClickedCancelDialogBox(); });
        _dialogBoxSingleOkButton = _dialogBox.transform.FindUI<NsUIButton>("OkSingleButton");
        EventDelegate.Set(_dialogBoxSingleOkButton.onClick, () => { OnClickedOkDialogBox(); });
        _dialogLabelTween = null;

        UILabel contentLabel = _dialogBox.transform.FindUI<UILabel>("ContentLabel");
        // The font size is captured here, before any caller can change it.
        _dialogBoxOriginalFontSize = contentLabel.fontSize;

        _dialogBoxLoading.gameObject.SetActive(false);

        _tutorialInfo.SetActive(false);
        _currentTutorialPage = TutorialUIPage.Page0_Basic;
        // Every child named Page0, Page1, … is hidden, and the loop stops at the first missing
        // index, so the page numbers must have no gaps.
        for(int i = 0;; ++i)
        {
            Transform t = FFUtil.GetTransformByName(_tutorialInfo.transform, "Page" + i.ToString());
            if (null == t)
                break;
            t.gameObject.SetActive(false);
        }
        
        _tutorialNextButton = _tutorialInfo.transform.FindUI<NsUIButton>("NextButton");
        EventDelegate.Set(_tutorialNextButton.onClick, () => { OnClickedNextTutorial(); });
        _tutorialPrevButton = _tutorialInfo.transform.FindUI<NsUIButton>("PrevButton");
        EventDelegate.Set(_tutorialPrevButton.onClick, () => { OnClickedPrevTutorial(); });
        UIButton tutorialOkButton = _tutorialInfo.transform.FindUI<NsUIButton>("CloseButton");
        EventDelegate.Set(tutorialOkButton.onClick, () => { OnClickedCloseTutorial(); });
    }

    //--------------------------------------------------------------------------------
    GameObject LoadNAttach(string filename, GameObject parent)
    {
        // Each prefab is loaded from Prefab/UI without caching, cloned, and parented under the UI
        // camera with its scale reset to one.
        GameObject source = NsResourceManager.LoadNotCaching<GameObject>("Prefab/UI/" + filename, NsBundleInfo.PrefabUI);
        source = GameObject.Instantiate<GameObject>(source);
        source.transform.SetParent(parent.transform);
        source.transform.localScale = Vector3.one;

        // Every attached piece starts inactive, and the caller or a later show method decides when
        // it appears.
        source.SetActive(false);
        return source;
    }

    //--------------------------------------------------------------------------------
    public void SetFadeIn(float time = 0.5f)
    {
        // A fade-in goes from opaque to transparent. The texture stays active afterwards until
        // DisableFadeTexture is called.
        _fadeTexture.gameObject.SetActive(true);

        // A time of zero or less skips the tween and applies the end alpha at once.
        if (0f >= time)
        {
            _fadeTexture.alpha = 0f;
        }
        else
        {
            _fadeTexture.alpha = 1f;
            // SetUpdate(true) makes the fade run independently of Time.timeScale, so it still
            // plays while the game is paused.
            DOTween.ToAlpha(() => _fadeTexture.color, color => _fadeTexture.color = color, 0f, time).SetUpdate(true);
        }
    }

    //--------------------------------------------------------------------------------
    public void SetFadeOut(float time = 0.5f)
    {
        _fadeTexture.gameObject.SetActive(true);

        if (0f >= time)
        {
            _fadeTexture.alpha = 1f;
        }
        else
        {
            _fadeTexture.alpha = 0f;
            // This mirrors SetFadeIn: alpha goes from 0 to 1 over the given time, and the texture
            // ends fully covering the screen.
            DOTween.ToAlpha(() => _fadeTexture.color, color => _fadeTexture.color = color, 1f, time).SetUpdate(true);
        }
    }

    //--------------------------------------------------------------------------------
    public void DisableFadeTexture()
    {
        _fadeTexture.gameObject.SetActive(false);
    }

    //--------------------------------------------------------------------------------
    public void EnableLoadingScreen(bool isEnable)
    {
        _loadingScreen.SetActive(isEnable);
    }

    //--------------------------------------------------------------------------------
    public void SetLoadingProgress(float value)
    {
        _loadingProgress.value = value;
    }

    //--------------------------------------------------------------------------------
    public void DisableHorizonTexture()
    {
        _stageSwitchEffect.SetActive(false);
    }

    //--------------------------------------------------------------------------------
    public void SetHorizonTextureOutEffect()
    {
        // The wipe starts centred on the screen, covering it, and then slides off to the right.
        _stageSwitchEffect.SetActive(true);
        _stageSwitchEffect.transform.SetLocalPositionX(0f);

        NsCoroutine.RunCoroutine(UpdateHorizonTextureMoveOutFromScreen());
    }

    //--------------------------------------------------------------------------------
    IEnumerator<float> UpdateHorizonTextureMoveOutFromScreen()
    {
        while (true)
        {
            // The speed is 1000 UI units per second of Time.deltaTime.
            float move = 1000f * Time.deltaTime;
            _stageSwitchEffect.transform.AddLocalPositionX(move);

            Vector3 pos = _stageSwitchEffect.transform.localPosition;
            // The wipe stops once it is one and a half screen widths right of centre. With a width
            // of 1280 that is x ≥ 1920, about 1.9 s of movement, and the effect is then hidden.
            if (pos.x >= _uiScreenWidth + (_uiScreenWidth * 0.5f))
            {
                _stageSwitchEffect.SetActive(false);
                break;
            }
            yield return 0f;
        }
    }

    //--------------------------------------------------------------------------------
    public void SetHorizonScreenInEffect()
    {
        _stageSwitchEffect.SetActive(true);
        // The wipe starts one and a half screen widths left of centre, off screen, and slides
        // right until it covers the screen.
        _stageSwitchEffect.transform.SetLocalPositionX(-_uiScreenWidth - (_uiScreenWidth * 0.5f));

        NsCoroutine.RunCoroutine(UpdateHorizonTextureMoveToRight());
    }

    //--------------------------------------------------------------------------------
    IEnumerator<float> UpdateHorizonTextureMoveToRight()
    {
        while (true)
        {
            float move = 1000f * Time.deltaTime;
            _stageSwitchEffect.transform.AddLocalPositionX(move);

            Vector3 pos = _stageSwitchEffect.transform.localPosition;
            if (pos.x >= 0f)
            {
                // The position is snapped to exactly zero because the last step usually
                // overshoots, and the effect stays visible afterwards.
                _stageSwitchEffect.transform.localPosition = Vector3.zero;
                break;
            }
            yield return 0f;
        }
    }

    //--------------------------------------------------------------------------------
    public void ShowTouchReact()
    {
        // The ripple is placed at the last world position that the UI camera recorded for a touch.
        Vector2 touchPosition = UICamera.lastWorldPosition;
        _touchReact.transform.position = new Vector3(touchPosition.x, touchPosition.y, 0f);

        // A ripple still fading is killed, so a rapid second tap restarts the effect instead of
        // being hidden by the old tween's completion.
        if (null != _touchTween && _touchTween.IsPlaying())
            _touchTween.Kill();

        _touchReact.gameObject.SetActive(true);
        _touchReact.alpha = 1f;
        // The ripple stays fully visible for 0.3 s and then fades to zero over 0.2 s, after which
        // it is hidden and the handle cleared.
        _touchTween = DOTween.To(() => _touchReact.alpha, x => _touchReact.alpha = x, 0f, 0.2f)
            .OnComplete(() =>
            {
                _touchReact.gameObject.SetActive(false);
                _touchTween = null;
            })
            .SetDelay(0.3f)
            .SetAutoKill()
            .SetUpdate(true);
    }

    //--------------------------------------------------------------------------------
    public bool IsOpenedDialogBox()
    {
        return _dialogBox.gameObject.activeSelf;
    }

    //--------------------------------------------------------------------------------
    public void ShowLoadingIndicator(bool isEnable)
    {
        _dialogBoxLoading.gameObject.SetActive(isEnable);
    }

    //--------------------------------------------------------------------------------
    public void ShowDialogBox(string content, 
        DislogBoxType type, 
        Action onOk = null, 
        Action onCancel = null, 
        bool isCloseWhenButtonClicked = true)
    {
        // A null content returns without opening anything or changing the stored callbacks.
        if (null == content)
            return;

        // Any scale tween still running is completed first, so a pending close finishes before this dialog opens.
        _dialogBox.transform.DOKill(true);

        _dialogBox.gameObject.SetActive(true);

        // The box grows from zero to full scale over 0.2 s.
        _dialogBox.transform.localScale = Vector3.zero;
        _dialogBox.transform.DOScale(1.0f, 0.2f).SetEase(Ease.InBounce).SetUpdate(true);
            
        UILabel contentLabel = _dialogBox.transform.FindUI<UILabel>("ContentLabel");
        contentLabel.text = content;

        // A dialog without buttons pulses its text to gray and back, a full cycle every second and
        // looping forever, until KillDialogboxContentTween stops it.
        if (DislogBoxType.NoButton == type)
        {
            Color color = contentLabel.color;

            _dialogLabelTween = DOTween.Sequence();
            _dialogLabelTween.Append(DOTween.To(() => contentLabel.color, x => contentLabel.color = x, Color.gray, 0.5f));
            _dialogLabelTween.Append(DOTween.To(() => contentLabel.color, x => contentLabel.color = x, color, 0.5f));
            _dialogLabelTween.SetLoops(-1);
            _dialogLabelTween.SetUpdate(true);
        }
        else
        {
            KillDialogboxContentTween();
        }

        // The buttons are re-enabled because the click handlers disable them while a close
        // animation runs.
        SetEnableDialogBoxButtons(true);
        SetActiveDialogBoxButtons(type);

        _onClickedOk = onOk;
        _onClickedCancel = onCancel;

        // When this is false, the buttons only run their callbacks and the caller must close the
        // dialog itself through CloseDialogbox.
        _isCloseDialogBoxWhenButtonClicked = isCloseWhenButtonClicked;
    }
        
	//--------------------------------------------------------------------------------
    void SetActiveDialogBoxButtons(DislogBoxType type)
    {
        // Only the three listed types change the buttons; any other value leaves them as the
        // previous dialog left them.
        switch(type)
        {
        case DislogBoxType.OneButton:
            _dialogBoxOkButton.gameObject.SetActive(false);
            _dialogBoxCancelButton.gameObject.SetActive(false);
            _dialogBoxSingleOkButton.gameObject.SetActive(true);
            break;
        case DislogBoxType.TwoButton:
            _dialogBoxOkButton.gameObject.SetActive(true);
            _dialogBoxCancelButton.gameObject.SetActive(true);
            _dialogBoxSingleOkButton.gameObject.SetActive(false);
            break;
        case DislogBoxType.NoButton:
            _dialogBoxOkButton.gameObject.SetActive(false);
            _dialogBoxCancelButton.gameObject.SetActive(false);
            _dialogBoxSingleOkButton.gameObject.SetActive(false);
            break;
        default:
            break;
        }
    }

	//--------------------------------------------------------------------------------
	void SetEnableDialogBoxButtons(bool isEnable)
	{
		_dialogBoxOkButton.isEnabled = isEnable;
		_dialogBoxCancelButton.isEnabled = isEnable;
		_dialogBoxSingleOkButton.isEnabled = isEnable;
	}

	//--------------------------------------------------------------------------------
	void OnClickedOkDialogBox()
	{
        // Without auto-close, the callback runs immediately and the dialog, with its buttons,
        // stays up.
        if (false == _isCloseDialogBoxWhenButtonClicked)
        {
            if (null != _onClickedOk)
                _onClickedOk();
            return;
        }

		// The buttons are disabled so that further clicks during the 0.2 s shrink cannot run the
		// callback twice.
		SetEnableDialogBoxButtons(false);
        CloseDialogbox(_onClickedOk);
	}

	//--------------------------------------------------------------------------------
	void OnClickedCancelDialogBox()
	{
        if (false == _isCloseDialogBoxWhenButtonClicked)
        {
            if (null != _onClickedCancel)
                _onClickedCancel();
            return;
        }

		SetEnableDialogBoxButtons(false);
        CloseDialogbox(_onClickedCancel);
	}

    //--------------------------------------------------------------------------------
    public void CloseDialogbox(Action action = null)
    {
        // An already hidden dialog returns at once, and the given action is then never invoked.
        if (false == _dialogBox.gameObject.activeSelf)
            return;

        _dialogBox.transform.DOScale(0f, 0.2f).SetEase(Ease.InBounce).SetUpdate(true)
            .OnComplete(() =>
            {
                // The box is hidden before the callback runs, so the callback sees
                // IsOpenedDialogBox as false and may open a new dialog.
                _dialogBox.gameObject.SetActive(false);
                if(null != action)
                {
                    action();
                }
                KillDialogboxContentTween();
            });
    }

    //--------------------------------------------------------------------------------
    public void SetDialogboxFontSize(int size)
    {
        UILabel contentLabel = _dialogBox.transform.FindUI<UILabel>("ContentLabel");
        contentLabel.fontSize = size;
    }

    //--------------------------------------------------------------------------------
    public void ClearDialogboxFontSize()
    {
        UILabel contentLabel = _dialogBox.transform.FindUI<UILabel>("ContentLabel");
        contentLabel.fontSize = _dialogBoxOriginalFontSize;
    }

    //--------------------------------------------------------------------------------
    void KillDialogboxContentTween()
    {
        if (null != _dialogLabelTween)
        {
            // Kill(true) completes the colour sequence before it is discarded.
            _dialogLabelTween.Kill(true);
            _dialogLabelTween = null;
        }
    }

    //--------------------------------------------------------------------------------
    public void ShowTutorialPanel(TutorialUIPage page)
    {
        // The requested page is shown directly, so any earlier page must already be hidden.
        _tutorialInfo.SetActive(true);
        _currentTutorialPage = page;
        SetEnableTutorialCurrentPage(true);
        UpdateTutorialCurrentPage(page);
    }

    //--------------------------------------------------------------------------------
    public void SetTutorialClosedAction(Action action)
    {
        _onTutorialClosed = action;
    }

    //--------------------------------------------------------------------------------
    void UpdateTutorialCurrentPage(TutorialUIPage page)
    {
        // In the play scene, some pages hide their navigation buttons so that only a subset can be
        // browsed.
        bool isPlayScene = SceneType.PlayScene == NsSceneManager.instance.currSceneIndex;

        // Outside the play scene, Page0 offers only Next, Page6 only Prev, and every page in
        // between offers both. In the play scene, Page1 to Page3 form a chain, while Page0, Page4
        // and Page5 show no navigation at all.
        switch(page) 
        {
        case TutorialUIPage.Page0_Basic:
            _tutorialPrevButton.gameObject.SetActive(false);
            _tutorialNextButton.gameObject.SetActive(false == isPlayScene);
            break;
        case TutorialUIPage.Page1_Fail:
            _tutorialPrevButton.gameObject.SetActive(false == isPlayScene);
            _tutorialNextButton.gameObject.SetActive(true);
            break;
        case TutorialUIPage.Page2_Timing:
            _tutorialPrevButton.gameObject.SetActive(true);
            _tutorialNextButton.gameObject.SetActive(true);
            break;
        case TutorialUIPage.Page3_Crazy:
            _tutorialPrevButton.gameObject.SetActive(true);
            _tutorialNextButton.gameObject.SetActive(false == isPlayScene);
            break;
        case TutorialUIPage.Page4_Fever:
            _tutorialPrevButton.gameObject.SetActive(false == isPlayScene);
            _tutorialNextButton.gameObject.SetActive(false == isPlayScene);
            break;
        case TutorialUIPage.Page5_Boss:
            _tutorialPrevButton.gameObject.SetActive(false == isPlayScene);
            _tutorialNextButton.gameObject.SetActive(false == isPlayScene);
            break;
        case TutorialUIPage.Page6_Quest:
            _tutorialPrevButton.gameObject.SetActive(true);
            _tutorialNextButton.gameObject.SetActive(false);
            break;
        }
    }

    //--------------------------------------------------------------------------------
    void OnClickedNextTutorial()
    {
        // The current page is hidden before the index moves, because SetEnableTutorialCurrentPage
        // always acts on the current index.
        SetEnableTutorialCurrentPage(false);
        _currentTutorialPage++;
        SetEnableTutorialCurrentPage(true);
        UpdateTutorialCurrentPage(_currentTutorialPage);
    }

    //--------------------------------------------------------------------------------
    void OnClickedPrevTutorial()
    {
        SetEnableTutorialCurrentPage(false);
        _currentTutorialPage--;
        SetEnableTutorialCurrentPage(true);
        UpdateTutorialCurrentPage(_currentTutorialPage);
    }

    //--------------------------------------------------------------------------------
    void OnClickedCloseTutorial()
    {
        SetEnableTutorialCurrentPage(false);
        _tutorialInfo.SetActive(false);

        // The closed action is not cleared, so it runs again on every later close until it is
        // replaced.
        if(null != _onTutorialClosed)
        {
            _onTutorialClosed();
        }
    }

    //--------------------------------------------------------------------------------
    void SetEnableTutorialCurrentPage(bool enable)
    {
        // The page object is looked up by name on each call, using the enum's integer value as the
        // suffix.
        GameObject page = FFUtil.GetTransformByName(_tutorialInfo.transform, "Page" + ((int)_currentTutorialPage).ToString()).gameObject;
        page.SetActive(enable);
    }

    //--------------------------------------------------------------------------------
    public bool IsOpenedTutorialPanel()
    {
        return _tutorialInfo.activeSelf;
    }

    //--------------------------------------------------------------------------------
    public void CloseTutorialPanel()
    {
        OnClickedCloseTutorial();
    }

    //--------------------------------------------------------------------------------
    public void RefreshLocaleTutorialPanel(string languageCode)
    {
        // The pages are walked the same way as in Awake, up to the first missing index.
        for (int pageIndex = 0;; ++pageIndex)
        {
            Transform pageTransform = FFUtil.GetTransformByName(_tutorialInfo.transform, "Page" + pageIndex.ToString());
            if (null == pageTransform)
                break;

            for (int i = 0; i < pageTransform.childCount; ++i)
            {
                Transform target = pageTransform.GetChild(i);
                // Any child whose name contains "Image" is hidden first, including the default
                // "Image" and every language variant.
                if(target.name.Contains("Image"))
                {
                    target.gameObject.SetActive(false);
                }
            }

            Transform image = pageTransform.FindChild("Image_" + languageCode);
            if (null != image)
            {
                image.gameObject.SetActive(true);
            }

            Transform defaultImage = pageTransform.FindChild("Image");
            // The default image appears only when no "Image_" variant matches the code. For
            // example, with code "ko", Image_ko is shown and Image stays hidden.
            defaultImage.gameObject.SetActive(null == image);
        }
    }
}

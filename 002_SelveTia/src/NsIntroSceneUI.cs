/*
 * Drives the intro scene's NGUI interface: Awake looks up its widgets by name, stretches the
 * overlay backgrounds, hides the panels, loads save data and builds the upgrade, skill, setting,
 * nickname, language and quest views. The cash store is built later, once the server time arrives.
 * Purchases, upgrades, skill buys, quest rewards, coupons and stage starts go through
 * NsPlayfabManager requests, and their callbacks copy the server's returned balances into NsMyInfo
 * or NsPlayPowerManager before refreshing labels. Many handlers check the base class UILock first,
 * set it before an animation or request, and clear it in the completion callback. Opened overlays
 * are kept on the _openedUI stack so Update's Escape handling can close the topmost one.
 */
using UnityEngine;
using System.Collections;
using PlayFab.ClientModels;
using System.Collections.Generic;
using PlayFab;
using DG.Tweening;
using SelveTia;
using DateTime = System.DateTime;
using System;

/// <summary>
/// Extends NsSceneUI, which supplies _uiRoot, the UI screen size fields, targetScene and the UI
/// lock used throughout; Awake and Start call the base versions first.
/// </summary>
public class NsIntroSceneUI : NsSceneUI
{
    /// <summary>
    /// Supplies the language rows (sprite, label, code) in the order the list is built, so grid
    /// child i matches data[i]; OnOkLanguageSelectClicked relies on that to turn the selected index
    /// back into a code.
    /// </summary>
    private NsLanguageUIGroup _languageInfo = new NsLanguageUIGroup();

    private NsUIButton _startButton;
    private NsUIButton _settingButton;
    private NsUIButton _storeButton;
    private NsUIButton _upgradeButton;
    private NsUIButton _skillButton;

    private GameObject _upgradeStorePanel;
    private UIScrollView _upgradeStoreScrollView;
    private UIGrid _upgradeStoreGrid;

    private GameObject _skillStorePanel;
    private UIScrollView _skillStoreScrollView;
    private UIGrid _skillStoreGrid;

    private UILabel _myMoneyLabel;
    private UILabel _myJewelLabel;

    /// <summary>
    /// The slide-in panel now shown (settings, upgrade, skill or cash store);
    /// OpenCloseEffectCurrentPanel animates it and sets it back to null when a close animation
    /// finishes, and OnCloseClicked does nothing while it is null.
    /// </summary>
    private GameObject _currentActivePanel;
    private GameObject _skillStoreSelectedRoot;

    private GameObject _settingPanel;
    private GameObject _playPowerInfo;
    private UILabel _numPlayPowerLabel;
    private UILabel _chargingTimePlayPowerLabel;

    /// <summary>
    /// Holds the running slide tween so a new open or close can kill it first; it is reset to null
    /// when the tween completes.
    /// </summary>
    private Tween _panelTween;

    /// <summary>
    /// Handle of the one-second play power ticker; null means no ticker is running, which
    /// RefreshPlayPowerInfo checks so it does not start a second one.
    /// </summary>
    private IEnumerator<float> _coroutinePlayPowerTime;


    private GameObject _askNicknameScreen;
    private UIInput _nickNameInput;

    private GameObject _cashStorePanel;
    private UIScrollView _cashStoreScrollView;
    private UIGrid _cashStoreGrid;
    /// <summary>
    /// Maps each cash store row to the script it was built from, so RefreshCashStoreAllItems can
    /// re-localize rows after a language change; rows missing from the map are skipped there.
    /// </summary>
    private Dictionary<GameObject, NsCashStoreItemsScript> _cashStoreItemScripts = new Dictionary<GameObject, NsCashStoreItemsScript>();

    private GameObject _inputCouponScreen;
    private UIInput _couponInput;

    private UITexture _logoTexture;

    /// <summary>
    /// Overlays in the order they opened; Update's Escape handling closes the top entry, so each
    /// close path must pop what its open path pushed.
    /// </summary>
    private Stack<GameObject> _openedUI;

    /// <summary>
    /// World Y of the upgrade panel captured in Awake; used as the resting height for all slide-in
    /// panels, which move between it and world Y 2.0.
    /// </summary>
    private float _panelsOriginYPos;

    private NsUIButton _addJewelButton;
    private NsUIButton _addMoenyButton;
    private NsUIButton _addPlayPowerButton;

    private GameObject _creditPanel;

    private UIPanel _continuousQuestPanel;
    private NsUIButton _continuousQuestSmallButton;
    /// <summary>
    /// Resting local position of the quest panel; the panel slides between this point and the same
    /// point mirrored on X.
    /// </summary>
    private Vector3    _continuousQuestPanelOringinPos;

    private UIPanel _questCompletionPanel;

    /// <summary>
    /// True when Awake found no current quest; it turns on the new-quest marker and makes the first
    /// open of the quest panel show the quest tutorial page, after which it is cleared.
    /// </summary>
    private bool _isFirstMetQuest;

    private UIPanel _languageSelectPanel;
    private UIScrollView _languageSelectScrollView;
    private UIGrid _languageSelectGrid;
    /// <summary>
    /// Index into _languageInfo.data of the highlighted language; the click handler stores the grid
    /// child index here.
    /// </summary>
    private int _selectedLanguageCode;

    private UIPanel _stageSelectPanel;
    /// <summary>
    /// Stage number chosen on the stage select panel, starting at 1; the index passed to the stage
    /// loader is this minus one.
    /// </summary>
    private int _selectedStage;

    protected override void Awake()
    {
        // Base Awake runs first because the lookups below walk _uiRoot and the overlay sizing
        // reads the UI screen size fields.
        base.Awake();

        targetScene = SceneType.IntroScene;
        _currentActivePanel = null;
        _panelTween = null;

        _coroutinePlayPowerTime = null;
        _openedUI = new Stack<GameObject>();

        // FFNGUIUtil.FindUI and FFUtil.GetTransformByName search by child name, so these names
        // must match the UI prefab hierarchy.
        _startButton = FFNGUIUtil.FindUI<NsUIButton>(_uiRoot.transform, "PlayButton");
        _settingButton = FFNGUIUtil.FindUI<NsUIButton>(_uiRoot.transform, "SettingButton");
        _storeButton = FFNGUIUtil.FindUI<NsUIButton>(_uiRoot.transform, "StoreButton");
        _upgradeButton = FFNGUIUtil.FindUI<NsUIButton>(_uiRoot.transform, "UpgradeButton");
        _skillButton = FFNGUIUtil.FindUI<NsUIButton>(_uiRoot.transform, "SkillButton");

        _upgradeStorePanel = FFUtil.GetTransformByName(_uiRoot.transform, "UpgradePanel").gameObject;

        _skillStorePanel = FFUtil.GetTransformByName(_uiRoot.transform, "SkillPanel").gameObject;
        _skillStoreSelectedRoot = FFUtil.GetTransformByName(_skillStorePanel.transform, "SelectedSkill").gameObject;

        _playPowerInfo = FFUtil.GetTransformByName(_uiRoot.transform, "PlayPowerInfo").gameObject;
        _addPlayPowerButton = FFNGUIUtil.FindUI<NsUIButton>(_playPowerInfo.transform, "AddButton");
        _numPlayPowerLabel = FFNGUIUtil.FindUI<UILabel>(_playPowerInfo.transform, "NumLabel");
        _chargingTimePlayPowerLabel = FFNGUIUtil.FindUI<UILabel>(_playPowerInfo.transform, "ChargingTimeLabel");

        // The local is reused below for the JewelInfo group; both groups have children named Label
        // and AddButton.
        var myMoney = FFUtil.GetTransformByName(_uiRoot.transform,  "MoneyInfo").gameObject;
        _myMoneyLabel = FFNGUIUtil.FindUI<UILabel>(myMoney.transform, "Label");
        _addMoenyButton = FFNGUIUtil.FindUI<NsUIButton>(myMoney.transform, "AddButton");

        myMoney = FFUtil.GetTransformByName(_uiRoot.transform,  "JewelInfo").gameObject;
        _addJewelButton = FFNGUIUtil.FindUI<NsUIButton>(myMoney.transform, "AddButton");
        _myJewelLabel = FFNGUIUtil.FindUI<UILabel>(myMoney.transform, "Label");

        _settingPanel = FFUtil.GetTransformByName(_uiRoot.transform, "SettingPanel").gameObject;

        _askNicknameScreen = FFUtil.GetTransformByName(_uiRoot.transform, "AskNicknamePanel").gameObject;
        _nickNameInput = FFNGUIUtil.FindUI<UIInput>(_askNicknameScreen.transform, "NameLabel");

        _cashStorePanel = FFUtil.GetTransformByName(_uiRoot.transform, "StorePanel").gameObject;

        _inputCouponScreen = FFUtil.GetTransformByName(_uiRoot.transform, "InputCouponPanel").gameObject;
        _couponInput = FFNGUIUtil.FindUI<UIInput>(_inputCouponScreen.transform, "NameLabel");

        var versionLabel = FFNGUIUtil.FindUI<UILabel>(_uiRoot.transform, "VersionLabel");
        versionLabel.text = string.Format("Version : {0}", NsPlayConstant.instance.ClientVersion);

        _logoTexture = FFNGUIUtil.FindUI<UITexture>(_uiRoot.transform, "LogoTexture");

        _creditPanel = FFUtil.GetTransformByName(_uiRoot.transform, "CreditPanel").gameObject;

        _continuousQuestPanel       = FFNGUIUtil.FindUI<UIPanel>(_uiRoot.transform, "QuestPanel");
        _continuousQuestSmallButton = FFNGUIUtil.FindUI<NsUIButton>(_uiRoot.transform, "QuestSmallButton");
        // Captured before the panel is hidden so both quest slide tweens have a fixed target.
        _continuousQuestPanelOringinPos = _continuousQuestPanel.transform.localPosition;

        _questCompletionPanel = FFNGUIUtil.FindUI<UIPanel>(_uiRoot.transform, "QuestCompletion");

        _languageSelectPanel = FFNGUIUtil.FindUI<UIPanel>(_uiRoot.transform, "LangSelectPanel");
        _stageSelectPanel   = FFNGUIUtil.FindUI<UIPanel>(_uiRoot.transform, "StageSelectPanel");

        {
            // Each overlay is activated just long enough to find its full-screen back texture and
            // stretch it to the UI screen size, so its dimmed background covers the whole screen;
            // all of them are hidden again below.
            _inputCouponScreen.SetActive(true);
            var couponBack = FFNGUIUtil.FindUI<UITexture>(_inputCouponScreen.transform, "back");
            couponBack.width = _uiScreenWidth;
            couponBack.height = _uiScreenHeight;

            _askNicknameScreen.SetActive(true);
            var asknickBack = FFNGUIUtil.FindUI<UITexture>(_askNicknameScreen.transform, "back");
            asknickBack.width = _uiScreenWidth;
            asknickBack.height = _uiScreenHeight;

            _creditPanel.SetActive(true);
            var creditBack = FFNGUIUtil.FindUI<UITexture>(_creditPanel.transform, "back");
            creditBack.width = _uiScreenWidth;
            creditBack.height = _uiScreenHeight;

            _questCompletionPanel.gameObject.SetActive(true);
            var comBack = FFNGUIUtil.FindUI<UITexture>(_questCompletionPanel.transform, "back");
            comBack.width = _uiScreenWidth;
            comBack.height = _uiScreenHeight;

            _languageSelectPanel.gameObject.SetActive(true);
            var languageBack = FFNGUIUtil.FindUI<UITexture>(_languageSelectPanel.transform, "back");
            languageBack.width = _uiScreenWidth;
            languageBack.height = _uiScreenHeight;
        }

        // Read while the upgrade panel is still active and at its layout position, before any
        // tween moves it.
        _panelsOriginYPos = _upgradeStorePanel.transform.position.y;
        _upgradeStorePanel.SetActive(false);
        _skillStorePanel.SetActive(false);
        _settingPanel.SetActive(false);
        _askNicknameScreen.SetActive(false);
        _cashStorePanel.SetActive(false);
        _inputCouponScreen.SetActive(false);
        _creditPanel.SetActive(false);
        _continuousQuestPanel.gameObject.SetActive(false);
        // The small quest button stays visible while the full quest panel starts hidden.
        _continuousQuestSmallButton.gameObject.SetActive(true);
        _questCompletionPanel.gameObject.SetActive(false);
        _languageSelectPanel.gameObject.SetActive(false);
        _stageSelectPanel.gameObject.SetActive(false);


        // The Debug object is hidden at start.
        var playerDebugSelect = FFUtil.GetTransformByName(_uiRoot.transform, "Debug").gameObject;
        playerDebugSelect.SetActive(false);


        // One save record is loaded here, shared by the initializers and written back near the end
        // of Awake, so changes they make to it, such as clearing an invalid equipped skill or the
        // rate prompt flag, are stored by that write.
        var saveData = NsGameSaveData.instance.LoadSaveData();

        RefreshMyWealthInfo();
        InitializeUpgradeStorePanel();
        InitializeSkillStorePanel(saveData);
        InitializeSettingPanel(saveData);
        IntiailizeAskNickname();
        InitializeLanguageSelectPanel();

        RefreshPlayPowerInfo();

        // The cash store is built in the server-time callback because its ad rows need server time
        // for their cooldowns; until that callback runs the cash store grid is empty.
        NsPlayfabManager.instance.RequestServerTime((DateTime time) =>
            {
                InitializeCashStorePanel(saveData, time);
            });

        // The rate prompt appears only while the save flag is set and after more than 900 seconds
        // (15 minutes) of real time since startup; clearing the flag makes it a one-time prompt,
        // stored by the write below. Only the confirm action is given, which opens the store page.
        if (saveData._isAskRate == true && Time.realtimeSinceStartup > 900)
        {
            saveData._isAskRate = false;
            NsGlobalScreenUI.instance.ShowDialogBox(
                Localization.Get("AskRate"),
                DislogBoxType.TwoButton,
                () =>
                {
                    Application.OpenURL("market://details?id=com.example.game");
                });
        }

        // With no current quest, SelectQuestAndUpdateUIPanel below picks one, so the quest is read
        // again afterwards before its index is saved; otherwise the quest read here is used.
        var quest = NsContinuousQuestManager.instance.currentQuestInfo;

        _isFirstMetQuest = (null == quest);
        SetEnableNotifyNewQuest(_isFirstMetQuest);

        SelectQuestAndUpdateUIPanel();

        if (_isFirstMetQuest)
        {
            quest = NsContinuousQuestManager.instance.currentQuestInfo;
        }

        // Saves the current quest index and its progress count so quest state survives a restart.
        saveData.questIndex = quest.index;
        saveData.numQuestProgress = NsContinuousQuestManager.instance.numProgress;
        NsGameSaveData.instance.WriteSaveData(saveData);

        // The language code lives in the record from LoadSaveDataUnsafe, which is separate from
        // the one loaded above.
        var saveDataUnsafe = NsGameSaveData.instance.LoadSaveDataUnsafe();
        NsGlobalScreenUI.instance.RefreshLocaleTutorialPanel(saveDataUnsafe.language);
    }

    /// <summary>
    /// Converts the saved language code to an index through _languageInfo.Get and adds one row per
    /// language entry in data order, which fixes the index-to-row mapping used by the click
    /// handlers.
    /// </summary>
    private void InitializeLanguageSelectPanel()
    {
        var saveData = NsGameSaveData.instance.LoadSaveDataUnsafe();
        _selectedLanguageCode = _languageInfo.Get(saveData.language);

        _languageSelectScrollView = _languageSelectPanel.GetComponentInChildren<UIScrollView>(true);
        _languageSelectGrid = FFNGUIUtil.FindUI<UIGrid>(_languageSelectPanel.transform, "Grid");

        for (int i = 0; i < _languageInfo.data.Length; i++)
        {
            var data = _languageInfo.data[i];
            AddLanguageScrollItem(data.spriteName, data.labelText, data.code);
        }
    }

    /// <summary>
    /// Creates one language row, binds its click to OnLanguageSelectClicked with this row and code,
    /// and fills the flag sprite and label; the selection mark starts hidden and is set when the
    /// panel opens.
    /// </summary>
    private GameObject AddLanguageScrollItem(string langSprite, string langTxt, string languageCode)
    {
        GameObject addedObject = AddScrollviewItem(_languageSelectGrid, _languageSelectScrollView, "LanguageScrollItemPrefab");

        // The click lambda captures this local copy of the code.
        var temp = languageCode;
        UIButton selectButton = addedObject.GetComponent<UIButton>();
        EventDelegate.Set(selectButton.onClick, () =>
            {
                OnLanguageSelectClicked(addedObject, temp);
            });

        /* 스크롤 아이템 정보 갱신 */
        UISprite sprite = FFNGUIUtil.FindUI<UISprite>(addedObject.transform, "Sprite");
        sprite.spriteName = langSprite;

        UILabel label = FFNGUIUtil.FindUI<UILabel>(addedObject.transform, "Label");
        label.text = langTxt;

        UISprite selectionSprite  = FFNGUIUtil.FindUI<UISprite>(addedObject.transform, "SelectedSprite");
        selectionSprite.enabled = false;

        return addedObject;
    }

    /// <summary>
    /// Shows the selection mark only on the clicked row and stores that row's grid index rather
    /// than the code; clicking the third row sets _selectedLanguageCode to 2. A row that is not a
    /// grid child leaves the index unchanged.
    /// </summary>
    private void OnLanguageSelectClicked(GameObject selected, string languageCode)
    {
        var toggles = _languageSelectGrid.GetChildList();

        for (int i = 0; i < toggles.Count; i++)
        {
            var selectionSprite = FFNGUIUtil.FindUI<UISprite>(toggles[i], "SelectedSprite");
            selectionSprite.enabled = (toggles[i].gameObject == selected);

            if (toggles[i].gameObject == selected)
            {
                _selectedLanguageCode = i;
            }
        }
    }

    /// <summary>
    /// Applies the highlighted language: sets Localization.language, refreshes the texts this class
    /// writes itself through Localization.Get (skill, upgrade and cash rows and the quest text)
    /// plus the tutorial panel, then saves the code in the LoadSaveDataUnsafe record that Awake and
    /// InitializeLanguageSelectPanel read it from.
    /// </summary>
    public void OnOkLanguageSelectClicked()
    {
        _languageSelectPanel.gameObject.SetActive(false);

        var newLangCode = _languageInfo.data[_selectedLanguageCode].code;
        Localization.language = newLangCode;

        // Read only to refresh the skill and cash rows; this record is not written back here.
        var saveData = NsGameSaveData.instance.LoadSaveData();

        RefreshSkillStoreAllItems(saveData);
        RefreshUpgradeStoreAllItems(NsMyInfo.instance.statusLevels);
        RefreshCashStoreAllItems(saveData);
        RefreshQuestPanel();
        NsGlobalScreenUI.instance.RefreshLocaleTutorialPanel(newLangCode);

        var saveDataUnsafe = NsGameSaveData.instance.LoadSaveDataUnsafe();
        saveDataUnsafe.language = newLangCode;
        NsGameSaveData.instance.WriteSaveDataUnsafe(saveDataUnsafe);
    }


    /// <summary>
    /// Shows exactly one of the small button's two icons: ESprite when the quest is completed,
    /// QSprite otherwise.
    /// </summary>
    private void SetSmallQuestButton(bool isCompleted)
    {
        var com = FFNGUIUtil.FindUI<UISprite>(_continuousQuestSmallButton.transform, "ESprite");
        com.gameObject.SetActive(isCompleted);

        var que = FFNGUIUtil.FindUI<UISprite>(_continuousQuestSmallButton.transform, "QSprite");
        que.gameObject.SetActive(!isCompleted);
    }

    /// <summary>
    /// Opens the quest panel by sliding it from the mirrored X to its origin over 0.3 seconds, for
    /// example from -300 to 300 when the origin x is 300; the lock is held until the slide ends and
    /// the small button stays disabled until the panel closes.
    /// </summary>
    public void OnSmallQuestClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();

        if (_isFirstMetQuest)
        {
            _isFirstMetQuest = false;
            NsGlobalScreenUI.instance.ShowTutorialPanel(TutorialUIPage.Page6_Quest);
        }

        _continuousQuestSmallButton.isEnabled = false;
        _continuousQuestPanel.gameObject.SetActive(true);
        // The panel is placed at the mirrored X before the tween starts, so each open slides in
        // from the same side.
        _continuousQuestPanel.transform.SetLocalPositionX(-_continuousQuestPanelOringinPos.x);

        var panelTween = DOTween.To(() => _continuousQuestPanel.transform.localPosition,
                                    x => _continuousQuestPanel.transform.localPosition = x,
                                    _continuousQuestPanelOringinPos, 0.3f);
        panelTween.OnComplete(() =>
        {
            ClearUILock();
        });
    }

    /// <summary>
    /// Slides the panel back to the mirrored X over 0.3 seconds, then hides it, re-enables the
    /// small button and releases the lock; the new-quest markers are cleared right away, before the
    /// slide ends.
    /// </summary>
    public void OnContinuousQuestPanelCloseClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();

        var destPos = _continuousQuestPanelOringinPos;
        destPos.x = -destPos.x;

        var panelTween = DOTween.To(() => _continuousQuestPanel.transform.localPosition,
                                    x => _continuousQuestPanel.transform.localPosition = x,
                                    destPos, 0.3f);
        panelTween.OnComplete(() =>
        {
            ClearUILock();
            _continuousQuestPanel.gameObject.SetActive(false);
            _continuousQuestSmallButton.isEnabled = true;
        });

        SetEnableNotifyNewQuest(false);
    }

    /// <summary>
    /// Asks the quest manager to select the current quest and fills the quest panel from it; the
    /// completion state drives the ESprite/QSprite pair, the complete button, the clear mark and
    /// the small button. A quest of type None returns early and leaves the panel and small button
    /// as they were.
    /// </summary>
    private void SelectQuestAndUpdateUIPanel()
    {
        var quest = NsContinuousQuestManager.instance.SelectQuest();
        if (quest.type == ContinuousQuestType.None)
        {
            return;
        }

        var isCompleted = NsContinuousQuestManager.instance.CheckCurrent();
        var com = FFNGUIUtil.FindUI<UISprite>(_continuousQuestPanel.transform, "ESprite");
        com.gameObject.SetActive(isCompleted);

        var que = FFNGUIUtil.FindUI<UISprite>(_continuousQuestPanel.transform, "QSprite");
        que.gameObject.SetActive(!isCompleted);

        var diffSpirte = FFNGUIUtil.FindUI<UISprite>(_continuousQuestPanel.transform, "DiffcultySprite");
        // Difficulty 1 to 3 maps to star_1 through star_3; any other value keeps whatever sprite
        // was set before.
        if (1 <= quest.difficulty && 3 >= quest.difficulty)
        {
            diffSpirte.spriteName = string.Format("star_{0}", quest.difficulty);
        }

        var contentLabel = FFNGUIUtil.FindUI<UILabel>(_continuousQuestPanel.transform, "ContentLabel");
        contentLabel.text = NsContinuousQuestManager.instance.MakeContentString();

        var rewardTypeSprite = FFNGUIUtil.FindUI<UISprite>(_continuousQuestPanel.transform, "RewardTypeSprite");
        rewardTypeSprite.spriteName = GetQuestRewardSpriteName(quest.rewardType);

        var rewardAmountLabel = FFNGUIUtil.FindUI<UILabel>(_continuousQuestPanel.transform, "RewardAmountLabel");
        rewardAmountLabel.text = quest.amountReward.ToString();

        var completeButton = FFNGUIUtil.FindUI<NsUIButton>(_continuousQuestPanel.transform, "CompleteButton");
        completeButton.isEnabled = isCompleted;

        var clearSprite = FFNGUIUtil.FindUI<UISprite>(_continuousQuestPanel.transform, "ClearSprite");
        clearSprite.gameObject.SetActive(isCompleted);

        SetSmallQuestButton(isCompleted);
    }

    /// <summary>
    /// Rebuilds only the content text, which is what a language change affects; the other quest
    /// widgets keep their state.
    /// </summary>
    private void RefreshQuestPanel()
    {
        var contentLabel = FFNGUIUtil.FindUI<UILabel>(_continuousQuestPanel.transform, "ContentLabel");
        contentLabel.text = NsContinuousQuestManager.instance.MakeContentString();
    }

    /// <summary>
    /// Shows or hides the NewSprite marker on the quest panel and the small quest button together.
    /// </summary>
    public void SetEnableNotifyNewQuest(bool enable)
    {
        var newSprite = FFNGUIUtil.FindUI<UISprite>(_continuousQuestPanel.transform, "NewSprite");
        newSprite.gameObject.SetActive(enable);

        newSprite = FFNGUIUtil.FindUI<UISprite>(_continuousQuestSmallButton.transform, "NewSprite");
        newSprite.gameObject.SetActive(enable);
    }


    /// <summary>
    /// Asks for confirmation while holding the lock, and both dialog buttons clear it. Confirming
    /// completes the quest with the skip flag, selects and shows the next one with the new marker,
    /// and clears the accumulated info in NsMyInfo; no reward is requested.
    /// </summary>
    public void OnSkipQuestButtonClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();

        NsGlobalScreenUI.instance.ShowDialogBox(
            Localization.Get("AskSkipQuest"),
            DislogBoxType.TwoButton,
            () =>
            {
                ClearUILock();

                NsContinuousQuestManager.instance.Completed(true);
                SelectQuestAndUpdateUIPanel();

                SetEnableNotifyNewQuest(true);

                NsMyInfo.instance.ClearAccumInfo();
            },
            () =>
            {
                ClearUILock();
            });
    }

    /// <summary>
    /// Grants the current quest's reward: the reward type picks a virtual currency code (Coin gives
    /// GM, Jewel gives JW, PlayPower gives PP) and the amount is added on the server.
    /// </summary>
    public void OnQuestCompletionButtonClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();

        var questInfo = NsContinuousQuestManager.instance.currentQuestInfo;
        string rewardCurrency = string.Empty;
        switch (questInfo.rewardType)
        {
            case QuestRewardType.Coin:
                rewardCurrency = "GM";
                break;
            case QuestRewardType.Jewel:
                rewardCurrency = "JW";
                break;
            case QuestRewardType.PlayPower:
                rewardCurrency = "PP";
                break;
        }

        // With a currency code, all state changes wait for the server callback: it stores the new
        // balance, shows the effect, completes the quest, selects the next one and saves its index
        // with progress reset to 0. A reward type with no code only shows the effect.
        if (string.IsNullOrEmpty(rewardCurrency) == false)
        {
            NsGlobalScreenUI.instance.ShowLoadingIndicator(true);
            NsPlayfabManager.instance.RequestAddVirtualCurrency(
                rewardCurrency,
                questInfo.amountReward,
                (ModifyUserVirtualCurrencyResult result) =>
            {
                ClearUILock();
                NsGlobalScreenUI.instance.ShowLoadingIndicator(false);

                EnableQuestCompletionEffect(questInfo);

                switch (questInfo.rewardType)
                {
                    case QuestRewardType.Coin:
                        // result.Balance is the total after the add, so it replaces the local
                        // value instead of being added to it.
                        NsMyInfo.instance.money = result.Balance;
                        RefreshMyWealthInfo();
                        break;
                    case QuestRewardType.Jewel:
                        NsMyInfo.instance.jewel = result.Balance;
                        RefreshMyWealthInfo();
                        break;
                    case QuestRewardType.PlayPower:
                        // The new play power total is stored with a recharge time of 0.
                        NsPlayPowerManager.instance.SetInfo(result.Balance, 0);
                        RefreshPlayPowerInfo();
                        break;
                }

                NsContinuousQuestManager.instance.Completed(false);
                // The next quest is selected here so its index can be saved, but the quest panel
                // is refreshed only when the completion overlay closes.
                var nextQuest = NsContinuousQuestManager.instance.SelectQuest();

                var saveData = NsGameSaveData.instance.LoadSaveData();
                saveData.questIndex = nextQuest.index;
                saveData.numQuestProgress = 0;
                NsGameSaveData.instance.WriteSaveData(saveData);

                NsMyInfo.instance.ClearAccumInfo();
            });
        }
        else
        {
            ClearUILock();

            EnableQuestCompletionEffect(questInfo);
        }
    }

    /// <summary>
    /// Shows the completion overlay at full alpha with the reward icon and an "x amount" text (an
    /// amount of 50 gives "x 50"), plays the chime and pushes the overlay so Escape or its close
    /// button can dismiss it.
    /// </summary>
    private void EnableQuestCompletionEffect(NsContinuousQuestScript questInfo)
    {
        _questCompletionPanel.alpha = 1f;
        _questCompletionPanel.gameObject.SetActive(true);

        var rewardSprite = FFNGUIUtil.FindUI<UISprite>(_questCompletionPanel.transform, "RewardSprite");
        rewardSprite.spriteName = GetQuestRewardSpriteName(questInfo.rewardType);

        var rewardAmount = FFNGUIUtil.FindUI<UILabel>(_questCompletionPanel.transform, "RewardAmountLabel");
        rewardAmount.text = string.Format("x {0}", questInfo.amountReward);

        NsAudioManager.instance.PlaySFX("Sound/MagicChime", 1f);

        PushOpenedUI(_questCompletionPanel.gameObject);
    }

    /// <summary>
    /// Pops the overlay from the stack at once, fades its alpha to 0 over 0.3 seconds, then hides
    /// it, refreshes the quest panel from the newly selected quest and turns on the new markers.
    /// </summary>
    public void OnCloseQuestCompletionPanelClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();

        PopOpenedUI();

        DOTween.To(() => _questCompletionPanel.alpha,
            x => _questCompletionPanel.alpha = x, 0, 0.3f).OnComplete(() =>
        {
            ClearUILock();

            _questCompletionPanel.gameObject.SetActive(false);
            SelectQuestAndUpdateUIPanel();

            SetEnableNotifyNewQuest(true);
        });
    }

    /// <summary>
    /// Maps a reward type to its sprite name; types outside the three cases give an empty string.
    /// </summary>
    private string GetQuestRewardSpriteName(QuestRewardType type)
    {
        string spriteString = string.Empty;

        switch (type)
        {
            case QuestRewardType.Coin:
                spriteString = "icon_score_coin";
                break;
            case QuestRewardType.Jewel:
                spriteString = "item_icon_gem";
                break;
            case QuestRewardType.PlayPower:
                spriteString = "PlayPower";
                break;
        }

        return spriteString;
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Starts the logo fully transparent and fades it to opaque over 5 seconds.
    /// </summary>
    public void OnSceneEnter()
    {
        _logoTexture.alpha = 0f;
        DG.Tweening.DOTween.ToAlpha(() => _logoTexture.color,
                                        x => _logoTexture.color = x, 1f, 5f);
    }

    /// <summary>
    /// Stops the play power ticker so it no longer writes to this object's labels after it is
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        NsCoroutine.KillCoroutine(_coroutinePlayPowerTime);
        _coroutinePlayPowerTime = null;
    }

    /// <summary>
    /// Shows the nickname screen when the player has no nickname or one shorter than 3 characters,
    /// loading the slang list first because OnNicknameSubmitClicked checks names against it.
    /// </summary>
    private void IntiailizeAskNickname()
    {
        //AskNicknamePanel
        if (NsMyInfo.instance.nickName == null
            || NsMyInfo.instance.nickName.Length < 3)
        {
            NsScriptManager.instance.LoadSlangScript();
            _askNicknameScreen.SetActive(true);
        }
    }

    /// <summary>
    /// Validates a nickname, showing a dialog on the first failure: empty text or a length outside
    /// 3 to 10 gives the length message, and any character outside the allowed sets gives the
    /// special-character message. For example "ab" fails on length, while "Neo_1" passes length and
    /// fails at the underscore.
    /// </summary>
    private bool CheckChar(string check)
    {
        if (check == string.Empty)
        {
            NsGlobalScreenUI.instance.ShowDialogBox(
                Localization.Get("WrongNicknameLength"),
                DislogBoxType.OneButton, null);
            return false;
        }

        if (check.Equals(null) || check.Length.Equals(0))
        {
            NsGlobalScreenUI.instance.ShowDialogBox(
                Localization.Get("WrongNicknameLength"),
                DislogBoxType.OneButton, null);
            return false;
        }

        if (check.Length < 3 || check.Length > 10)
        {
            NsGlobalScreenUI.instance.ShowDialogBox(
                Localization.Get("WrongNicknameLength"),
                DislogBoxType.OneButton, null);
            return false;
        }

        // Each UTF-16 code unit must be an ASCII digit or letter or fall in one of the listed
        // hexadecimal ranges, so spaces and punctuation are rejected; a character outside the
        // Basic Multilingual Plane arrives as two surrogate units, which no range covers.
        for (int i = 0; i < check.Length; i++)
        {
            char checkChar = check[i];

            if ((checkChar >= 0xAC00 && checkChar <= 0xD7AF)
                || (checkChar >= 0x3130 && checkChar <= 0x318F)
                || (checkChar >= 0x1100 && checkChar <= 0x11FF)
                || (checkChar >= '0' && checkChar <= '9')
                || (checkChar >= 'A' && checkChar <= 'Z')
                || (checkChar >= 'a' && checkChar <= 'z')
                || (checkChar >= 0x3040 && checkChar <= 0x309F)
                || (checkChar >= 0x30A0 && checkChar <= 0x30FF)
                || (checkChar >= 0x3300 && checkChar <= 0x33FF)
                || (checkChar >= 0x3400 && checkChar <= 0x4DBF)
                || (checkChar >= 0x4E00 && checkChar <= 0x9FFF)
                || (checkChar >= 0xF900 && checkChar <= 0xFAFF))
            {

            }
            else
            {
                NsGlobalScreenUI.instance.ShowDialogBox(
                    Localization.Get("WrongNicknameSpecial"),
                    DislogBoxType.OneButton, null);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Submits the typed name after CheckChar and the slang check pass; on success the name
    /// returned by the callback is stored and the screen hidden. The failure callback shows the
    /// already-exists message and the screen stays open for another try.
    /// </summary>
    public void OnNicknameSubmitClicked()
    {
        if (false == CheckChar(_nickNameInput.label.text))
        {
            return;
        }
        else
        {
            if (NsScriptManager.instance.slangScript.IsExist(_nickNameInput.label.text) == true)
            {
                NsGlobalScreenUI.instance.ShowDialogBox(
                    Localization.Get("SlangNickname"),
                DislogBoxType.OneButton, null);
                return;
            }
        }

        NsGlobalScreenUI.instance.ShowLoadingIndicator(true);
        NsPlayfabManager.instance.RequestUpdateUserDisplayName(
            _nickNameInput.label.text,
            (string name) =>
        {
            NsGlobalScreenUI.instance.ShowLoadingIndicator(false);
            NsMyInfo.instance.nickName = name;
            _askNicknameScreen.SetActive(false);

            NsGlobalScreenUI.instance.ShowDialogBox(
                Localization.Get("RegistryOk"),
                DislogBoxType.OneButton, null);
        },
        () =>
        {
            NsGlobalScreenUI.instance.ShowLoadingIndicator(false);
            NsGlobalScreenUI.instance.ShowDialogBox(
                Localization.Get("NicknameAlreadyExist"),
                DislogBoxType.OneButton, null);
        });
    }

    /// <summary>
    /// Updates the count and timer labels now, then keeps the one-second ticker running only while
    /// play power is below max: it starts one if none is running and kills it once max is reached.
    /// </summary>
    public void RefreshPlayPowerInfo()
    {
        SetNumPlayPower(NsPlayPowerManager.instance.numAll);
        SetPlayPowerTime(NsPlayPowerManager.instance.chargingTime, NsPlayPowerManager.instance.isMaxCharged);

        if (NsPlayPowerManager.instance.isMaxCharged == false)
        {
            if (_coroutinePlayPowerTime == null)
            {
                _coroutinePlayPowerTime = NsCoroutine.RunCoroutine(CoroutinePlayPowerTime());
            }
        }
        else
        {
            NsCoroutine.KillCoroutine(_coroutinePlayPowerTime);
            _coroutinePlayPowerTime = null;
        }
    }

    /// <summary>
    /// Formats seconds as minutes:seconds without zero padding, so 605 gives "10:5"; a full charge
    /// shows "Max".
    /// </summary>
    private void SetPlayPowerTime(int seconds, bool isMax)
    {
        _chargingTimePlayPowerLabel.text = (isMax) ? "Max" : string.Format("{0}:{1}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// The denominator is the literal 10, so 7 shows "7/10".
    /// </summary>
    private void SetNumPlayPower(int num)
    {
        _numPlayPowerLabel.text = string.Format("{0}/{1}",
                                                num, 10);
    }

    /// <summary>
    /// Refreshes the labels every second of unscaled time, so it keeps ticking when Time.timeScale
    /// changes; once the count reaches 10 it clears its own handle and ends, which lets
    /// RefreshPlayPowerInfo start a new one later.
    /// </summary>
    private IEnumerator<float> CoroutinePlayPowerTime()
    {
        while (true)
        {
            yield return NsCoroutine.WaitForSecondsUnscaled(1.0f);

            SetNumPlayPower(NsPlayPowerManager.instance.numAll);
            SetPlayPowerTime(NsPlayPowerManager.instance.chargingTime, NsPlayPowerManager.instance.isMaxCharged);

            if (NsPlayPowerManager.instance.numAll >= 10)
            {
                _coroutinePlayPowerTime = null;
                break;
            }
        }
    }

    /// <summary>
    /// Builds one upgrade row per upgradeStoreScript entry in list order, so grid child i matches
    /// entry i in RefreshUpgradeStoreAllItems; each buy button is bound to its own row's script
    /// through the local copy, and an empty icon name falls back to icon_attack.
    /// </summary>
    protected void InitializeUpgradeStorePanel()
    {
        _upgradeStoreScrollView = _upgradeStorePanel.GetComponentInChildren<UIScrollView>(true);
        _upgradeStoreGrid = FFNGUIUtil.FindUI<UIGrid>(_upgradeStorePanel.transform, "Grid");

        int[] myStatusLevels = NsMyInfo.instance.statusLevels;
        var upgradeStoreScript = NsScriptManager.instance.upgradeStoreScript;
        foreach (var itemTemp in upgradeStoreScript)
        {
            var tempScriptTemp = itemTemp;
            var addedObject = AddScrollviewItem(_upgradeStoreGrid, _upgradeStoreScrollView, "UpgradeScrollItemPrefab");

            UIButton buyButton = FFNGUIUtil.FindUI<UIButton>(addedObject.transform, "BuyUpgradeButton");
            EventDelegate.Set(buyButton.onClick, () =>
            {
                OnUpgradeBuyClicked(addedObject, tempScriptTemp);
            });

            UISprite icon = FFNGUIUtil.FindUI<UISprite>(addedObject.transform, "Icon");
            icon.spriteName = (tempScriptTemp.icon.Length > 0) ? tempScriptTemp.icon : "icon_attack";

            RefreshUpgradeStoreItem(myStatusLevels, addedObject, tempScriptTemp);
        }
    }

    /// <summary>
    /// Sets up the equipped-skill slot from saveData, then adds one row per skill store entry in
    /// list order so grid index matches script index.
    /// </summary>
    private void InitializeSkillStorePanel(NsGameSaveData.NsDetail saveData)
    {
        var slot = FFUtil.GetTransformByName(_skillStoreSelectedRoot.transform, "SelectedSlot").gameObject;
        var disabled = FFUtil.GetTransformByName(_skillStoreSelectedRoot.transform, "DisabledSprite").gameObject;
        var unequipToggle = FFNGUIUtil.FindUI<UIToggle>(_skillStoreSelectedRoot.transform, "Toggle");

        bool isEquipSlotEnable = false;
        // An equipped index the player does not own is cleared in saveData and logged, and the
        // write at the end of Awake stores that; an owned one fills the slot and hides its
        // separator line.
        if (saveData.equippedSkill != -1)
        {
            if (!NsMyInfo.instance.HasSkill(saveData.equippedSkill))
            {
                saveData.ClearEquippedSkill();

                // 정상일 수 없는 상태
                NsLog.Error("error - saveData.HasSkill(saveData.equippedSkill)");
            }
            else
            {
                isEquipSlotEnable = true;
                var equippedSkillStore = NsScriptManager.instance.GetSkillStoreScript(saveData.equippedSkill);
                SetSkillSlotInfo(saveData, slot, equippedSkillStore);

                var separate = FFNGUIUtil.FindUI<UISprite>(slot.transform, "SeparateLineSprite");
                separate.gameObject.SetActive(false);
            }
        }
        // Runs in both cases so the slot, its disabled sprite and the toggle match
        // isEquipSlotEnable.
        ChangeSelectedSkillSlot(slot, disabled, unequipToggle, isEquipSlotEnable);



        _skillStoreScrollView = _skillStorePanel.GetComponentInChildren<UIScrollView>(true);
        _skillStoreGrid = FFNGUIUtil.FindUI<UIGrid>(_skillStorePanel.transform, "Grid");

        var skillStoreScript = NsScriptManager.instance.skillStoreScript;

        for (int i = 0; i < skillStoreScript.Count; i++)
        {
            NsSkillStoreItemsScript scriptTemp = skillStoreScript[i];
            GameObject addedObject = AddScrollviewItem(_skillStoreGrid, _skillStoreScrollView, "SkillScrollItemPrefab");
            SetSkillSlotInfo(saveData, addedObject, scriptTemp);
        }
    }

	/// <summary>
	/// Passed to the scene's reconnect request: fetches the server time again, closes the reconnect
	/// dialog and retries building the cash store.
	/// </summary>
	void OnReconnectedToInapp()
	{
		NsPlayfabManager.instance.RequestServerTime((time) => {

			NsGlobalScreenUI.instance.CloseDialogbox();

			var saveData = NsGameSaveData.instance.LoadSaveData();
			InitializeCashStorePanel(saveData, time);
		});
	}

    /// <summary>
    /// When in-app billing is not connected, shows a dialog with no buttons and asks the scene to
    /// reconnect, returning before any row is added; OnReconnectedToInapp then calls this method
    /// again.
    /// </summary>
    private void InitializeCashStorePanel(NsGameSaveData.NsDetail saveData, DateTime serverTime)
    {
        // 현재 접속 끊김 상태
        if(AndroidManager.instance.IsInappConnected() == false)
        {
			NsGlobalScreenUI.instance.ShowDialogBox(
                Localization.Get("ReconnectInApp"),
                DislogBoxType.NoButton);

            var scene = (NsIntroScene)NsSceneManager.instance.curScene;
			scene.ReconnectToInapp(OnReconnectedToInapp);

            return;
        }

        // Rows are added in three passes and that order is the display order: ad reward items,
        // then products from the billing inventory, then the remaining script items such as the
        // jewel conversions.
        _cashStoreScrollView = _cashStorePanel.GetComponentInChildren<UIScrollView>(true);
        _cashStoreGrid = FFNGUIUtil.FindUI<UIGrid>(_cashStorePanel.transform, "Grid");


        for (int i = 0; i < NsScriptManager.instance.cashStoreScript.Count; i++)
        {
            NsCashStoreItemsScript script = NsScriptManager.instance.cashStoreScript[i];
            // The first pass takes only the two ad reward types.
            if (script.type != CashStoreType.AdToPlayPower
                && script.type != CashStoreType.AdToGameMoney)
            {
                continue;
            }

            GameObject addedObject = AddScrollviewItem(_cashStoreGrid, _cashStoreScrollView, "StoreScrollItemPrefab");
            _cashStoreItemScripts[addedObject] = script;

            var expText = FFNGUIUtil.FindUI<UILabel>(addedObject.transform, "ExplanationLabel");
            expText.text = string.Format(Localization.Get(script.explanationStringKey), script.numAquire);
            // A non-empty bonusString appends a colored tag using NGUI color markup; bonusString
            // "20" adds "( +20% Bonus! )".
            if (script.bonusString.Length > 0)
            {
                expText.text += string.Format(" [c][FF00B8FF]( +{0}% Bonus! )[-][/c]", (script.bonusString));
            }

            var icon = FFNGUIUtil.FindUI<UISprite>(addedObject.transform, "Icon");
            icon.spriteName = (script.icon.Length > 0) ? script.icon : "icon_attack";

            UIButton buyButton = FFNGUIUtil.FindUI<UIButton>(addedObject.transform, "BuyUpgradeButton");
            EventDelegate.Set(buyButton.onClick, () =>
            {
                OnCashItemBuyClicked(addedObject, script.type, script.productId);
            });

            RefreshCashStoreItem(addedObject, script, saveData, serverTime);
        }

        // Each inventory product must have a cash store script with the same SKU; an unknown SKU
        // shows an error dialog and returns from the whole method, so the third pass is skipped as
        // well.
        var products = AndroidInAppPurchaseManager.Client.Inventory.Products;

        for (int i = 0; i < products.Count; i++)
        {
            GoogleProductTemplate p = products[i];
            NsCashStoreItemsScript script = NsScriptManager.instance.GetCashStoreScript(p.SKU);
            if (script == null)
            {
                NsGlobalScreenUI.instance.ShowDialogBox(
                    Localization.Get("ErrorCashInfo"),
                    DislogBoxType.OneButton, null);

                NsLog.Error("InitializeCashStorePanel - not exist product id : {0}", p.SKU);

                return;
            }

            // The banner removal product is left out once the player already has it.
            if (script.type == CashStoreType.RemoveBannerAd
                && NsMyInfo.instance.GetGameStatus(GameStatusType.IsBannerRemoved) == 1)
            {
                continue;
            }


            GameObject addedObject = AddScrollviewItem(_cashStoreGrid, _cashStoreScrollView, "StoreScrollItemPrefab");
            _cashStoreItemScripts[addedObject] = script;

            var expText = FFNGUIUtil.FindUI<UILabel>(addedObject.transform, "ExplanationLabel");
            expText.text = string.Format(Localization.Get(script.explanationStringKey), script.numAquire);

            if (script.bonusString.Length > 0)
            {
                expText.text += string.Format(" [c][FF00B8FF]( +{0}% Bonus! )[-][/c]", (script.bonusString));
            }

            var icon = FFNGUIUtil.FindUI<UISprite>(addedObject.transform, "Icon");
            icon.spriteName = (script.icon.Length > 0) ? script.icon : "icon_attack";

            UIButton buyButton = FFNGUIUtil.FindUI<UIButton>(addedObject.transform, "BuyUpgradeButton");
            EventDelegate.Set(buyButton.onClick, () =>
            {
                OnCashItemBuyClicked(addedObject, script.type, script.productId);
            });

            // Store products show the store's localized price string instead of a currency icon,
            // so the icon is hidden and the label shifted 10 units left; RefreshCashStoreItem is
            // not called for these rows.
            var priceTypeSprite = FFNGUIUtil.FindUI<UISprite>(buyButton.transform, "PriceTypeSprite");
            priceTypeSprite.gameObject.SetActive(false);
            var priceText = FFNGUIUtil.FindUI<UILabel>(buyButton.transform, "PriceLabel");
            priceText.text = p.LocalizedPrice;
            priceText.transform.AddLocalPositionX(-10);
        }


        for (int i = 0; i < NsScriptManager.instance.cashStoreScript.Count; i++)
        {
            NsCashStoreItemsScript script = NsScriptManager.instance.cashStoreScript[i];
            // Skips MaxNum, the store-sold types (Jewel, RemoveBannerAd) and the ad types already
            // added, leaving the items paid for with in-game currency.
            if (script.type == CashStoreType.MaxNum
                || script.type == CashStoreType.Jewel
                || script.type == CashStoreType.RemoveBannerAd
                || script.type == CashStoreType.AdToPlayPower
                || script.type == CashStoreType.AdToGameMoney)
            {
                continue;
            }

            GameObject addedObject = AddScrollviewItem(_cashStoreGrid, _cashStoreScrollView, "StoreScrollItemPrefab");
            _cashStoreItemScripts[addedObject] = script;

            var expText = FFNGUIUtil.FindUI<UILabel>(addedObject.transform, "ExplanationLabel");
            expText.text = string.Format(Localization.Get(script.explanationStringKey), script.numAquire);

            if (script.bonusString.Length > 0)
            {
                expText.text += string.Format(" [c][FF00B8FF]( +{0}% Bonus! )[-][/c]", (script.bonusString));
            }

            var icon = FFNGUIUtil.FindUI<UISprite>(addedObject.transform, "Icon");
            icon.spriteName = (script.icon.Length > 0) ? script.icon : "icon_attack";

            UIButton buyButton = FFNGUIUtil.FindUI<UIButton>(addedObject.transform, "BuyUpgradeButton");
            EventDelegate.Set(buyButton.onClick, () =>
            {
                OnCashItemBuyClicked(addedObject, script.type, script.productId);
            });

            RefreshCashStoreItem(addedObject, script, saveData, serverTime);
        }
    }

    /// <summary>
    /// Sets the toggles from saveData and applies the saved settings at once: SFX and BGM volume to
    /// 1 or 0, the quality level, the low-quality flag (quality index 0) and the push notification
    /// state.
    /// </summary>
    private void InitializeSettingPanel(NsGameSaveData.NsDetail saveData)
    {
        var soundToggle = FFNGUIUtil.FindUI<UIToggle>(_settingPanel.transform, "SoundToggle");
        soundToggle.value = saveData._isHearSound;

        var bgmToggle = FFNGUIUtil.FindUI<UIToggle>(_settingPanel.transform, "BgmToggle");
        bgmToggle.value = saveData._isHearBgm;

        var lowSpecToggle = FFNGUIUtil.FindUI<UIToggle>(_settingPanel.transform, "LowSpecToggle");
        lowSpecToggle.value = (saveData.qualityIndex == 0);

        var pushNotification = FFNGUIUtil.FindUI<UIToggle>(_settingPanel.transform, "PushNotifyToggle");
        pushNotification.value = saveData._isNotificationPush;

        NsAudioManager.instance.SetVolumeByType(NsAudioType.SFX, (saveData._isHearSound) ? 1.0f : 0);
        NsAudioManager.instance.SetVolumeByType(NsAudioType.BGM, (saveData._isHearBgm) ? 1.0f : 0);
        QualitySettings.SetQualityLevel(saveData.qualityIndex);
        NsMyInfo.instance.isLowQuality = (saveData.qualityIndex == 0);
        NsMyInfo.instance.isNotificationPush = saveData._isNotificationPush;

        NsPlayfabManager.instance.SetEnableGCM(saveData._isNotificationPush);
    }

    /// <summary>
    /// Fills a skill row or the equipped slot: refreshes its state as a list row, binds its button
    /// to OnSkillBuyClicked with this item, and takes the icon from the skill script with
    /// icon_attack as fallback.
    /// </summary>
    private void SetSkillSlotInfo(NsGameSaveData.NsDetail saveData, GameObject slotObject, NsSkillStoreItemsScript itemScript)
    {
        RefreshSkillStoreItem(saveData, slotObject, itemScript, false);

        var buyButton = FFNGUIUtil.FindUI<UIButton>(slotObject.transform, "BuyUpgradeButton");
        EventDelegate.Set(buyButton.onClick, () =>
        {
            OnSkillBuyClicked(slotObject, itemScript);
        });

        var icon = FFNGUIUtil.FindUI<UISprite>(slotObject.transform, "Icon");
        var skill = NsScriptManager.instance.GetSkillScript(itemScript.skillIndex);
        icon.spriteName = (skill.iconFileName.Length > 0) ? skill.iconFileName : "icon_attack";
    }

    /// <summary>
    /// Loads the prefab from Prefab/UI without caching, instantiates it under the grid through
    /// NGUITools.AddChild and points its UIDragScrollView at the scroll view so dragging a row
    /// scrolls the list; the prefab must carry that component.
    /// </summary>
    private GameObject AddScrollviewItem(UIGrid parentGrid, UIScrollView parentScrollView, string prefabName)
    {
        GameObject item = NsResourceManager.LoadNotCaching<GameObject>(
            "Prefab/UI/" + prefabName, NsBundleInfo.PrefabUI);

        item = NGUITools.AddChild(parentGrid.gameObject, item);
        var dragScroll = item.GetComponent<UIDragScrollView>();
        dragScroll.scrollView = parentScrollView;

        return item;
    }


    //
    // Intro 씬 버튼 이벤트
    //
    public void OnPlayClicked()
    {
        // Opens stage select directly, without checking the UI lock.
        OpenStageSelectUI();
    }

    /// <summary>
    /// Locks input and disables the background buttons, fills the ID and nickname labels, then
    /// slides the settings panel in; the lock clears when the slide ends and the background buttons
    /// return only when the panel closes.
    /// </summary>
    public void OnSettingClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();
        SetEnableBgButtons(false);

        _settingPanel.SetActive(true);

        UILabel title = FFNGUIUtil.FindUI<UILabel>(_settingPanel.transform, "PlayfabIdLabel");
        // Shows the PlayFab ID when connected, otherwise "Failed to connect".
        title.text = (NsPlayfabManager.instance.isConntected) ? string.Format("Game ID : {0}", NsPlayfabManager.instance.playFabId) : "Failed to connect";

        var nicknameLabel = FFNGUIUtil.FindUI<UILabel>(_settingPanel.transform, "NickNameLabel");
        nicknameLabel.text = NsMyInfo.instance.nickName;
        OnPanelOpenClicked(_settingPanel, () => { });
    }

    /// <summary>
    /// Shows the list from its top with scrolling off while the panel slides in, so it cannot be
    /// dragged mid-animation; repositionNow asks the grid to lay out its rows again, and the
    /// completion callback turns scrolling back on.
    /// </summary>
    public void OnCashStoreClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();
        SetEnableBgButtons(false);

        _cashStorePanel.SetActive(true);

        // Reset, Enable it later.
        _cashStoreScrollView.ResetPosition();
        _cashStoreScrollView.enabled = false;
        _cashStoreGrid.repositionNow = true;

        OnPanelOpenClicked(_cashStorePanel, () =>
            {
                _cashStoreScrollView.enabled = true;
            });
    }

    /// <summary>
    /// Same open sequence as the cash store, for the upgrade panel.
    /// </summary>
    public void OnUpgradeClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();
        SetEnableBgButtons(false);

        _upgradeStorePanel.SetActive(true);

        // Reset, Enable it later.
        _upgradeStoreScrollView.ResetPosition();
        _upgradeStoreScrollView.enabled = false;
        _upgradeStoreGrid.repositionNow = true;

        OnPanelOpenClicked(_upgradeStorePanel, () =>
        {
            _upgradeStoreScrollView.enabled = true;
        });
    }

    /// <summary>
    /// Same open sequence as the upgrade panel, except the scroll position is not reset, so the
    /// skill list keeps where it was scrolled.
    /// </summary>
    public void OnSkillClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();
        SetEnableBgButtons(false);

        _skillStorePanel.SetActive(true);

        // Reset, Enable it later.
        _skillStoreScrollView.enabled = false;
        _skillStoreGrid.repositionNow = true;

        OnPanelOpenClicked(_skillStorePanel, () =>
        {
            _skillStoreScrollView.enabled = true;
        });
    }

    /// <summary>
    /// Tapping the equipped slot's toggle unequips: clears the skill in saveData, switches the slot
    /// to its disabled look, refreshes the skill rows and saves. The toggle is set back to false in
    /// every case, including when nothing was equipped.
    /// </summary>
    public void OnSkillSelectedSlotToggleClicked()
    {
        UIToggle toggle = FFNGUIUtil.FindUI<UIToggle>(_skillStoreSelectedRoot.transform, "Toggle");

        var saveData = NsGameSaveData.instance.LoadSaveData();

        if (saveData.equippedSkill != -1)
        {
            saveData.ClearEquippedSkill();

            var equippedSlot = FFUtil.GetTransformByName(_skillStoreSelectedRoot.transform, "SelectedSlot").gameObject;
            var unequip = FFUtil.GetTransformByName(_skillStoreSelectedRoot.transform, "DisabledSprite").gameObject;
            ChangeSelectedSkillSlot(equippedSlot, unequip, toggle, false);

            RefreshSkillStoreAllItems(saveData);

            NsGameSaveData.instance.WriteSaveData(saveData);
        }

        toggle.value = false;
    }

    /// <summary>
    /// Makes target the current panel, pushes it on the open stack and plays the open slide;
    /// onComplete runs after the slide ends.
    /// </summary>
    private void OnPanelOpenClicked(GameObject target, System.Action onComplete)
    {
        _currentActivePanel = target;
        PushOpenedUI(_currentActivePanel);
        OpenCloseEffectCurrentPanel(true, onComplete);
    }

    /// <summary>
    /// Pops the stack, which expects the current panel on top, and slides the panel out; the
    /// background buttons come back once it is hidden.
    /// </summary>
    public void OnCloseClicked()
    {
        if (null == _currentActivePanel)
        {
            return;
        }
        PopOpenedUI();
        OpenCloseEffectCurrentPanel(false, () =>
        {
            SetEnableBgButtons(true);
        });
    }

    /// <summary>
    /// Killing an unfinished slide does not run its OnComplete, so the new tween's completion does
    /// the cleanup and releases the lock instead.
    /// </summary>
    private void OpenCloseEffectCurrentPanel(bool isOpen, System.Action onComplete = null)
    {
        if (_panelTween != null)
        {
            _panelTween.Kill();
            _panelTween = null;
        }

        // Opening starts at world Y 2.0 and bounces down to _panelsOriginYPos in 0.5 seconds;
        // closing snaps to Y 0 and eases up to 2.0. After a close the panel is put back at its
        // origin height, hidden and _currentActivePanel cleared, ready for the next open.
        _currentActivePanel.transform.SetPositionY((isOpen) ? 2.0f : 0);
        _panelTween = _currentActivePanel.transform.DOMoveY(
            (isOpen) ? _panelsOriginYPos : 2.0f, 0.5f);
        _panelTween.SetEase((isOpen) ? Ease.OutBounce : Ease.OutCubic);
        _panelTween.OnComplete(() =>
            {
                if (!isOpen)
                {
                    _currentActivePanel.transform.SetPositionY(_panelsOriginYPos);
                    _currentActivePanel.SetActive(false);
                    _currentActivePanel = null;
                }

                if (onComplete != null)
                {
                    onComplete();
                }

                _panelTween = null;

                ClearUILock();
            });

        NsAudioManager.instance.PlaySFX((isOpen) ? "Sound/Panel_open" : "Sound/Panel_close", 1.0f);
    }

    /// <summary>
    /// Turns a currency code into its localized name for messages; codes other than JW, GM and PP
    /// give an empty string.
    /// </summary>
    private string ConvertCurrencyType(string type)
    {
        if (type == "JW")
        {
            return Localization.Get("Jewel");
        }
        else if (type == "GM")
        {
            return Localization.Get("GameMoney");
        }
        else if (type == "PP")
        {
            return Localization.Get("PlayPower");
        }

        return string.Empty;
    }


    /// <summary>
    /// Dispatches a cash store click by item type; each case clears the lock itself, either right
    /// away or in its request callbacks.
    /// </summary>
    public void OnCashItemBuyClicked(GameObject scrollViewItem, CashStoreType type, string productId)
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();


        switch (type)
        {
            case CashStoreType.RemoveBannerAd:
                {
                    // In the Windows editor the store purchase is not attempted; the lock is
                    // released and nothing else happens.
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                    {
						ClearUILock();
                        break;
                    }

                    if (NsMyInfo.instance.GetGameStatus(GameStatusType.IsBannerRemoved) == 1)
                    {
                        NsGlobalScreenUI.instance.ShowDialogBox(
                            Localization.Get("ErrorCannotBuyAnymore"),
                            DislogBoxType.OneButton, null);

                        ClearUILock();
                        break;
                    }

                    var scene = (NsIntroScene)NsSceneManager.instance.curScene;
                    // RequestPurchase takes a success and a failure callback; on success the
                    // banner flag is set to 1, the whole gameStatus array is sent to PlayFab as
                    // user data and the AdMob banner removed.
                    scene.RequestPurchase(productId,
                        () =>
                        {
                            ClearUILock();

                            NsMyInfo.instance.SetGameStatus(GameStatusType.IsBannerRemoved, 1);

                            NsPlayfabManager.instance.SendUserData("gameStatus", NsStringUtil.FromArray(NsMyInfo.instance.gameStatus));

                            AndroidManager.instance.RemoveAdmobBanner();
                        },
                        () =>
                        {
                            ClearUILock();
                        }
                    );
                }
                break;

            case CashStoreType.Jewel:
                {
					if (Application.platform == RuntimePlatform.WindowsEditor)
					{
						ClearUILock();
						break;
					}

                    var scene = (NsIntroScene)NsSceneManager.instance.curScene;
                    scene.RequestPurchase(productId,
                        () =>
                        {
                            ClearUILock();

                            // A successful jewel purchase also removes the banner when it was not
                            // already removed.
                            if (NsMyInfo.instance.GetGameStatus(GameStatusType.IsBannerRemoved) == 0)
                            {
                                NsMyInfo.instance.SetGameStatus(GameStatusType.IsBannerRemoved, 1);
                                NsPlayfabManager.instance.SendUserData("gameStatus", NsStringUtil.FromArray(NsMyInfo.instance.gameStatus));

                                AndroidManager.instance.RemoveAdmobBanner();
                            }
                        },
                        () =>
                        {
                            ClearUILock();
                        }
                    );
                }
                break;

            case CashStoreType.JewelToGameMoney:
                {
                    // The callback gets the new jewel and game money balances from the trade and
                    // copies them into NsMyInfo.
                    ProcessJewelToOtherCurrency(productId, "GM",
                        (int numFrom, int numTo) =>
                        {
                            NsMyInfo.instance.jewel = numFrom;
                            NsMyInfo.instance.money = numTo;
                            RefreshMyWealthInfo();
                        }
                    );
                }
                break;

            case CashStoreType.JewelToPlayPower:
                {
                    // Here the second balance is the new play power total, stored with a recharge
                    // time of 0 before both displays refresh.
                    ProcessJewelToOtherCurrency(productId, "PP",
                        (int numFrom, int numTo) =>
                        {
                            NsMyInfo.instance.jewel = numFrom;
                            NsPlayPowerManager.instance.SetInfo(numTo, 0);
                            RefreshMyWealthInfo();
                            RefreshPlayPowerInfo();
                        }
                    );
                }
                break;

            case CashStoreType.AdToGameMoney:
                {
                    // saveData is loaded before the ad flow and captured by the callback, which
                    // stores the server time as the new watch time, writes it and refreshes the
                    // row so its cooldown countdown starts.
                    var saveData = NsGameSaveData.instance.LoadSaveData();
                    ProcessRewardAds(scrollViewItem, productId, "GM",
                                                        saveData.watchedTimeAdsGM,
                                                        (int numReward, DateTime refreshTime) =>
                                                        {
                                                            NsMyInfo.instance.money = numReward;
                                                            RefreshMyWealthInfo();

                                                            saveData.UpdateGMAdTime(refreshTime);
                                                            NsGameSaveData.instance.WriteSaveData(saveData);

                                                            RefreshCashStoreItem(scrollViewItem, NsScriptManager.instance.GetCashStoreScript(productId), saveData, refreshTime);
                                                        });
                }
                break;

            case CashStoreType.AdToPlayPower:
                {
                    var saveData = NsGameSaveData.instance.LoadSaveData();
                    ProcessRewardAds(scrollViewItem, productId, "PP",
                                                        saveData.watchedTimeAdsPP,
                                                        (int numReward, DateTime refreshTime) =>
                                                        {
                                                            NsPlayPowerManager.instance.SetInfo(numReward, 0);
                                                            RefreshPlayPowerInfo();

                                                            saveData.UpdatePPAdTime(refreshTime);
                                                            NsGameSaveData.instance.WriteSaveData(saveData);

                                                            RefreshCashStoreItem(scrollViewItem, NsScriptManager.instance.GetCashStoreScript(productId), saveData, refreshTime);
                                                        });
                }
                break;
        }
    }

    /// <summary>
    /// Trades jewels for another virtual currency at the script's rate: price jewels for numAquire
    /// of toVC. The cash store script is reloaded before the lookup.
    /// </summary>
    private void ProcessJewelToOtherCurrency(string productId, string toVC, System.Action<int, int> onSuccess)
    {
        NsScriptManager.instance.LoadCashStoreScript();
        var script = NsScriptManager.instance.GetCashStoreScript(productId);

        // A local balance check rejects early without a request; 30 jewels against a price of 50
        // shows the not-enough message and releases the lock.
        if (NsMyInfo.instance.jewel < script.price)
        {
            string text = string.Format(Localization.Get("NotEnough"), ConvertCurrencyType("JW"));
            NsGlobalScreenUI.instance.ShowDialogBox(
                text,
                DislogBoxType.OneButton, null);
            ClearUILock();
            return;
        }

        NsGlobalScreenUI.instance.ShowLoadingIndicator(true);
        // The server decides the trade; isAvailable false means it refused, shown with the same
        // not-enough message, and only success calls onSuccess with the new balances.
        NsPlayfabManager.instance.RequestTradeVirtualCurrency(
            "JW",
            script.price,
            toVC,
            script.numAquire,
            (isAvailable, numModifiedFrom, numModifiedTo) =>
        {
            NsGlobalScreenUI.instance.ShowLoadingIndicator(false);
            ClearUILock();

            if (isAvailable == true)
            {
                NsGlobalScreenUI.instance.ShowDialogBox(
                    Localization.Get("PurchaseComplete"),
                    DislogBoxType.OneButton, null);

                onSuccess(numModifiedFrom, numModifiedTo);
            }
            else
            {
                string text = string.Format(Localization.Get("NotEnough"), ConvertCurrencyType("JW"));
                NsGlobalScreenUI.instance.ShowDialogBox(
                    text,
                    DislogBoxType.OneButton, null);
            }
        });
    }

    /// <summary>
    /// Runs a rewarded ad in stages: a check of the row's price label, a cooldown check against
    /// server time, the ad, then the currency grant. The lock and loading indicator are released on
    /// the cooldown path and after the grant.
    /// </summary>
    private void ProcessRewardAds(GameObject scrollViewItem, string productId, string vcReward, DateTime lastWatchedTime,
                                                System.Action<int, DateTime> onRewarded)
    {
        var priceText = FFNGUIUtil.FindUI<UILabel>(scrollViewItem.transform, "PriceLabel");
        // While a countdown runs the label shows minutes:seconds instead of the localized ViewAds
        // text, so any other text means the cooldown is still on.
        if(priceText.text != Localization.Get("ViewAds"))
        {
            NsGlobalScreenUI.instance.ShowDialogBox(
                                Localization.Get("WatchAdCooltime"),
                DislogBoxType.OneButton, null);

            ClearUILock();
            return;
        }

        NsGlobalScreenUI.instance.ShowLoadingIndicator(true);
        NsPlayfabManager.instance.RequestServerTime((dateTime) =>
        {
            var currentSaveData = NsGameSaveData.instance.LoadSaveData();
            var adTimeSpan = new System.TimeSpan(0, NsPlayConstant.instance.AdRewardRefreshTime, 0);
            // The last watch time is re-read from freshly loaded save data for the currency being
            // rewarded.
            var lastTime = (vcReward == "GM") ? currentSaveData.watchedTimeAdsGM : currentSaveData.watchedTimeAdsPP;

            // The ad is still cooling down while the refresh period minus the time since the last
            // watch is positive; with a 30-minute period and a watch 12 minutes ago, 18 minutes
            // remain and the ad is refused.
            if (System.TimeSpan.Zero < (adTimeSpan - (dateTime - lastTime)))
            {
                ClearUILock();
                NsGlobalScreenUI.instance.ShowLoadingIndicator(false);
                NsGlobalScreenUI.instance.ShowDialogBox(
                                    Localization.Get("WatchAdCooltime"),
                        DislogBoxType.OneButton, null);
                return;
            }

            // The grant runs in the ad callback: the script is reloaded, numAquire is added, and
            // onRewarded gets the new balance with the server time fetched above, not the time the
            // ad ended.
            AdsManager.instance.AdvertisingShow(()=> {
                NsScriptManager.instance.LoadCashStoreScript();
                var script = NsScriptManager.instance.GetCashStoreScript(productId);

                NsPlayfabManager.instance.RequestAddVirtualCurrency(
                    vcReward, /* vc code */
                    script.numAquire, /* amount */
                    (result) =>
                    {
                        ClearUILock();
                        NsGlobalScreenUI.instance.ShowLoadingIndicator(false);

                        NsGlobalScreenUI.instance.ShowDialogBox(
                                        Localization.Get("GiveReward"),
                            DislogBoxType.OneButton, null);

                        onRewarded(result.Balance, dateTime);
                    });
                });
        });
    }

    /// <summary>
    /// Buys the next level of one status. It refuses before locking when the next level is past the
    /// end of the status list or when NsMyInfo.UseMoney returns false; otherwise it subtracts that
    /// level's cost on the server.
    /// </summary>
    public void OnUpgradeBuyClicked(GameObject scrollViewItem, NsUpgradeStoreItemsScript itemScript)
    {
        if (UILock == true)
        {
            return;
        }

        // Levels index the status list, so the price is the cost at index curLevel + 1; at level 2
        // the cost of entry 3 is charged.
        int curLevel = NsMyInfo.instance.statusLevels[(int)itemScript.type];
        int nextLevel = curLevel + 1;
        if (IsStatusReachMaxLevel(itemScript.type, nextLevel) == true)
        {
            NsGlobalScreenUI.instance.ShowDialogBox(
                Localization.Get("ReachedMaxLevel"),
                DislogBoxType.OneButton, null);
            return;
        }

        var price = GetUpgradeStorePrice(itemScript.type, nextLevel);
        if (NsMyInfo.instance.UseMoney((int)price) == false)
        {
            NsGlobalScreenUI.instance.ShowDialogBox(
                Localization.Get("NotEnoughMoney"),
                DislogBoxType.OneButton, null);
            return;
        }

        SetUILock();
        NsGlobalScreenUI.instance.ShowLoadingIndicator(true);

        NsPlayfabManager.instance.RequestSubVirtualCurrency(
            "GM",
            (int)price,
            (check, modifiedMoney, _) =>
            {
                ClearUILock();
                NsGlobalScreenUI.instance.ShowLoadingIndicator(false);

                // On success the level is raised, money set from the server's balance, the upgrade
                // rows refreshed and a 0.2-second fade in and out played on this row's
                // LevelUpSprite; the new levels array is then sent to PlayFab.
                if (check == true)
                {
                    var levels = NsMyInfo.instance.AddStatusLevel(itemScript.type);

                    NsMyInfo.instance.money = modifiedMoney;

                    RefreshUpgradeStoreAllItems(levels);
                    RefreshMyWealthInfo();

                    var levelupEffect = FFNGUIUtil.FindUI<UISprite>(scrollViewItem.transform, "LevelUpSprite");
                    levelupEffect.alpha = 0;

                    Sequence sequence = DOTween.Sequence();
                    sequence.Append(DOTween.To(() => levelupEffect.alpha,
                        x => levelupEffect.alpha = x, 1, 0.2f));
                    sequence.Append(DOTween.To(() => levelupEffect.alpha,
                        x => levelupEffect.alpha = x, 0, 0.2f));
                    sequence.SetAutoKill(true);

                    NsAudioManager.instance.PlaySFX("Sound/LevelUp", 1.0f);
                    NsAudioManager.instance.PlaySFX("Sound/UseMoney", 1.0f);

                    NsPlayfabManager.instance.SendUserData("statusLevels", NsStringUtil.FromArray(NsMyInfo.instance.statusLevels));
                }
                else
                {
                    NsGlobalScreenUI.instance.ShowDialogBox(
                        Localization.Get("NotEnoughMoney"),
                        DislogBoxType.OneButton, null);
                }
            },
            () =>
            {
                // A failed request only releases the lock and the loading indicator.
                ClearUILock();
                NsGlobalScreenUI.instance.ShowLoadingIndicator(false);
            });
    }

    /// <summary>
    /// One button per skill row serves three actions, checked in this order: unequip if this skill
    /// is equipped, equip if it is owned, otherwise buy it.
    /// </summary>
    public void OnSkillBuyClicked(GameObject scrollViewItem, NsSkillStoreItemsScript itemScript)
    {
        if (UILock == true)
        {
            return;
        }

        bool needToRefreshData = false;
        var saveData = NsGameSaveData.instance.LoadSaveData();

        if (saveData.equippedSkill == itemScript.skillIndex)
        {
            // 장착 해제
            ChangeSelectedSkillSlot(false);


            saveData.ClearEquippedSkill();

            NsAudioManager.instance.PlaySFX("Sound/Panel_close", 1.0f);

            needToRefreshData = true;
        }
        else if (NsMyInfo.instance.HasSkill(itemScript.skillIndex))
        {
            // 장착만 수행
            saveData.SetEquippedSkill(itemScript.skillIndex);
            ChangeSelectedSkillSlot(true);

            var equippedSlot = FFUtil.GetTransformByName(_skillStoreSelectedRoot.transform, "SelectedSlot").gameObject;
            SetSkillSlotInfo(saveData, equippedSlot, itemScript);

            NsAudioManager.instance.PlaySFX("Sound/EquipSkill", 1.0f);

            needToRefreshData = true;
        }
        else
        {
            // Buying stops before any request when UseMoney returns false. On server success the
            // skill is added, money set from the returned balance, rows refreshed, saveData
            // written and the purchased skill list sent to PlayFab; buying does not equip the
            // skill.
            if (NsMyInfo.instance.UseMoney((int)itemScript.price) == false)
            {
                NsGlobalScreenUI.instance.ShowDialogBox(
                    Localization.Get("NotEnoughMoney"),
                    DislogBoxType.OneButton, null);
                return;
            }

            SetUILock();
            NsGlobalScreenUI.instance.ShowLoadingIndicator(true);

            /// 구매 처리
            NsPlayfabManager.instance.RequestSubVirtualCurrency(
                "GM",
                (int)itemScript.price,
                (check, modifiedMoney, _) =>
                {
                    ClearUILock();
                    NsGlobalScreenUI.instance.ShowLoadingIndicator(false);

                    if (check == false)
                    {
                        NsGlobalScreenUI.instance.ShowDialogBox(
                            Localization.Get("NotEnoughMoney"),
                            DislogBoxType.OneButton, null);
                        return;
                    }

                    NsMyInfo.instance.AddNewSkill(itemScript.skillIndex);
                    NsMyInfo.instance.money = modifiedMoney;

                    RefreshSkillStoreAllItems(saveData);
                    RefreshMyWealthInfo();

                    NsGameSaveData.instance.WriteSaveData(saveData);

                    NsPlayfabManager.instance.SendUserData("purchasedSkills", NsStringUtil.FromArray(NsMyInfo.instance.purchasedSkills));

                    NsAudioManager.instance.PlaySFX("Sound/LevelUp", 1.0f);
                    NsAudioManager.instance.PlaySFX("Sound/UseMoney", 1.0f);
                },
                () =>
                {
                    ClearUILock();
                    NsGlobalScreenUI.instance.ShowLoadingIndicator(false);
                });
        }

        // Equip and unequip change only local state, so they refresh rows and write saveData at
        // once; the buy path does this in its callback instead.
        if (needToRefreshData == true)
        {
            RefreshSkillStoreAllItems(saveData);
            RefreshMyWealthInfo();

            NsGameSaveData.instance.WriteSaveData(saveData);
        }
    }

    /// <summary>
    /// Refreshes the rows in grid order, pairing grid child i with skillStoreScript[i], which holds
    /// because rows were added in that order; a row counts as the equipped slot only if it is the
    /// SelectedSlot object itself.
    /// </summary>
    private void RefreshSkillStoreAllItems(NsGameSaveData.NsDetail saveData)
    {
        var equippedSlot = FFUtil.GetTransformByName(_skillStoreSelectedRoot.transform, "SelectedSlot").gameObject;

        var skillStoreScript = NsScriptManager.instance.skillStoreScript;
        var toggles = _skillStoreGrid.GetChildList();

        for (int i = 0; i < toggles.Count; i++)
        {
            RefreshSkillStoreItem(saveData, toggles[i].gameObject, skillStoreScript[i], toggles[i].gameObject == equippedSlot);
        }
    }

    /// <summary>
    /// Looks up the slot, its disabled sprite and the toggle, then applies the equip state to them.
    /// </summary>
    private void ChangeSelectedSkillSlot(bool isEquip)
    {
        var equippedSlot = FFUtil.GetTransformByName(_skillStoreSelectedRoot.transform, "SelectedSlot").gameObject;
        var unequip = FFUtil.GetTransformByName(_skillStoreSelectedRoot.transform, "DisabledSprite").gameObject;
        var toggle = FFNGUIUtil.FindUI<UIToggle>(_skillStoreSelectedRoot.transform, "Toggle");

        ChangeSelectedSkillSlot(equippedSlot, unequip, toggle, isEquip);
    }

    /// <summary>
    /// Shows either the equipped slot or its disabled sprite and sets the toggle to match;
    /// equipping also pops the slot from scale 0.5 to 0.8 over 0.5 seconds with a bounce.
    /// </summary>
    private void ChangeSelectedSkillSlot(GameObject selectedSkillSlot, GameObject disabled, UIToggle unequipToggle, bool isEquip)
    {
        selectedSkillSlot.SetActive(isEquip);
        disabled.SetActive(!isEquip);
        unequipToggle.value = isEquip;

        if (isEquip)
        {
            selectedSkillSlot.transform.SetLocalScale(0.5f);

            var tween = selectedSkillSlot.transform.DOScale(0.8f, 0.5f);
            tween.SetEase(Ease.OutBounce);
            tween.SetAutoKill(true);
        }

    }

    /// <summary>
    /// Returns the cost stored at index level of the status list, or 0 when the type has no list or
    /// the level is past its end; with 11 entries, level 11 gives 0.
    /// </summary>
    private int GetUpgradeStorePrice(StatusUpgradeType type, int level)
    {
        List<NsUpgradableStatus> scripts = GetStatusList(type);
        if (scripts == null)
        {
            return 0;
        }

        if (scripts.Count <= level)
        {
            return 0;
        }

        return (int)scripts[level].cost;
    }

    /// <summary>
    /// A level counts as max when it is not a valid index of the status list; with 11 entries
    /// (levels 0 to 10), level 11 counts as max. A type with no list counts as max too, so it can
    /// never be bought.
    /// </summary>
    private bool IsStatusReachMaxLevel(StatusUpgradeType type, int level)
    {
        List<NsUpgradableStatus> scripts = GetStatusList(type);
        if (scripts == null)
        {
            return true;
        }

        if (scripts.Count <= level)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Returns the status value at index level, or 0 for a type with no list or a level past its
    /// end.
    /// </summary>
    private float GetStatus(StatusUpgradeType type, int level)
    {
        List<NsUpgradableStatus> scripts = GetStatusList(type);
        if (scripts == null)
        {
            return 0.0f;
        }

        if (scripts.Count <= level)
        {
            return 0.0f;
        }

        return scripts[level].status;
    }

    /// <summary>
    /// Builds "(label +N%)" for Evade, Money and OpportunityAttack and "(label +N)" for FeverTime,
    /// Hp and CrazyComboTime, truncating the value to an integer so 12.7 shows 12; other types give
    /// "missing".
    /// </summary>
    private string GetStatusString(StatusUpgradeType type, int level)
    {
        string name = Localization.Get("UpgradeDescAdd");

        float val = GetStatus(type, level);
        switch (type)
        {
            case StatusUpgradeType.Evade:
                {
                    return string.Format("({0} +{1}%)", name, (int)val);
                }
            case StatusUpgradeType.FeverTime:
                {
                    return string.Format("({0} +{1})", name, (int)val);
                }

            case StatusUpgradeType.Hp:
                {
                    return string.Format("({0} +{1})", name, (int)val);
                }

            case StatusUpgradeType.Money:
                {
                    return string.Format("({0} +{1}%)", name, (int)val);
                }

            case StatusUpgradeType.OpportunityAttack:
                {
                    return string.Format("({0} +{1}%)", name, (int)val);
                }

            case StatusUpgradeType.CrazyComboTime:
                {
                    return string.Format("({0} +{1})", name, (int)val);
                }
        }

        return "missing";
    }

    /// <summary>
    /// Maps an upgrade type to its per-level list in the player status script, which is loaded on
    /// each call; other types give null, which the price, max and status helpers each handle.
    /// </summary>
    private List<NsUpgradableStatus> GetStatusList(StatusUpgradeType type)
    {
        NsPlayerStatusScript script = NsScriptManager.instance.LoadStatusScript();

        switch (type)
        {
            case StatusUpgradeType.Evade:
                {
                    return script.evasion;
                }
            case StatusUpgradeType.FeverTime:
                {
                    return script.feverTime;
                }

            case StatusUpgradeType.Hp:
                {
                    return script.hp;
                }

            case StatusUpgradeType.Money:
                {
                    return script.money;
                }

            case StatusUpgradeType.OpportunityAttack:
                {
                    return script.opportunityAttack;
                }

            case StatusUpgradeType.CrazyComboTime:
                {
                    return script.crazyComboTime;
                }
        }

        return null;
    }

    /// <summary>
    /// Re-localizes each tracked cash row's description and refreshes its price area, passing
    /// DateTime.MaxValue as the time, a marker that tells RefreshCashStoreItem not to recompute ad
    /// cooldowns.
    /// </summary>
    private void RefreshCashStoreAllItems(NsGameSaveData.NsDetail saveData)
    {
        var toggles = _cashStoreGrid.GetChildList();

        for (int i = 0; i < toggles.Count; i++)
        {
            NsCashStoreItemsScript script;
            if (!_cashStoreItemScripts.TryGetValue(toggles[i].gameObject, out script))
            {
                continue;
            }

            var expText = FFNGUIUtil.FindUI<UILabel>(toggles[i], "ExplanationLabel");
            expText.text = string.Format(Localization.Get(script.explanationStringKey), script.numAquire);

            if (script.bonusString.Length > 0)
            {
                expText.text += string.Format(" [c][FF00B8FF]( +{0}% Bonus! )[-][/c]", (script.bonusString));
            }

            RefreshCashStoreItem(toggles[i].gameObject, script, saveData, DateTime.MaxValue);
        }

    }

    /// <summary>
    /// Sets a row's price area by type: jewel conversions show the gem icon and the price, ad items
    /// show the view icon and either ViewAds or a live countdown; MaxNum and types without a case
    /// are left as they are.
    /// </summary>
    private void RefreshCashStoreItem(GameObject scrollViewItem, NsCashStoreItemsScript itemScript, NsGameSaveData.NsDetail saveData,
                                                                DateTime currentTime)
    {
        if (itemScript.type == CashStoreType.MaxNum)
        {
            return;
        }

        var button = FFNGUIUtil.FindUI<UIButton>(scrollViewItem.transform, "BuyUpgradeButton");
        // Stores the button's real default color so ResetDefaultColor can restore it after the
        // button has been tinted with its disabled color.
        button.CacheDefaultColor();

        var priceTypeSprite = FFNGUIUtil.FindUI<UISprite>(button.transform, "PriceTypeSprite");
        var priceText = FFNGUIUtil.FindUI<UILabel>(button.transform, "PriceLabel");

        var cycleTimeSpan = new System.TimeSpan(0, NsPlayConstant.instance.AdRewardRefreshTime, 0);

        switch (itemScript.type)
        {
            case CashStoreType.JewelToGameMoney:
                {
                    priceTypeSprite.spriteName = "item_icon_gem";
                    priceText.text = itemScript.price.ToString();
                }
                break;

            case CashStoreType.JewelToPlayPower:
                {
                    priceTypeSprite.spriteName = "item_icon_gem";
                    priceText.text = itemScript.price.ToString();
                }
                break;

            case CashStoreType.AdToGameMoney:
                {
                    // With the MaxValue marker only a button not tinted as disabled, meaning no
                    // countdown is running, gets its label re-localized, so a running countdown is
                    // left alone.
                    if (currentTime == DateTime.MaxValue)
                    {
                        if (button.defaultColor != button.disabledColor)
                        {
                            priceText.text = Localization.Get("ViewAds");
                        }
                    }
                    else
                    {
                        priceTypeSprite.spriteName = "btn_motion_view";
                        // Remaining cooldown is the refresh period minus the time since the last
                        // watch; a 30-minute period and a watch 40 minutes ago gives -10 minutes,
                        // so the ad is offered again. A positive remainder starts a countdown
                        // coroutine and tints the button disabled.
                        var leftTimeSpan = cycleTimeSpan - (currentTime - saveData.watchedTimeAdsGM);
                        if (leftTimeSpan < System.TimeSpan.Zero)
                        {
                            priceText.text = Localization.Get("ViewAds");
                            button.ResetDefaultColor();
                        }
                        else
                        {
                            NsCoroutine.RunCoroutine(CoroutineUpdateAdsTime(button, priceText, (int)leftTimeSpan.TotalSeconds));
                            button.defaultColor = button.disabledColor;
                        }
                    }
                }
                break;

            case CashStoreType.AdToPlayPower:
                {
                    if (currentTime == DateTime.MaxValue)
                    {
                        if (button.defaultColor != button.disabledColor)
                        {
                            priceText.text = Localization.Get("ViewAds");
                        }
                    }
                    else
                    {
                        priceTypeSprite.spriteName = "btn_motion_view";
                        // Same calculation as the game money ad, using the play power watch time.
                        var leftTimeSpan = cycleTimeSpan - (currentTime - saveData.watchedTimeAdsPP);
                        if (leftTimeSpan < System.TimeSpan.Zero)
                        {
                            priceText.text = Localization.Get("ViewAds");
                            button.ResetDefaultColor();
                        }
                        else
                        {
                            NsCoroutine.RunCoroutine(CoroutineUpdateAdsTime(button, priceText, (int)leftTimeSpan.TotalSeconds));
                            button.defaultColor = button.disabledColor;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Counts leftSeconds down once per second of scaled time, writing minutes:seconds without zero
    /// padding (125 shows "2:5"), and once the count has gone below zero restores the ViewAds text
    /// and the button color. No handle is kept, so it runs until it ends by itself.
    /// </summary>
    private IEnumerator<float> CoroutineUpdateAdsTime(UIButton targetButton, UILabel targetLabel, int leftSeconds)
    {
        while (true)
        {
            int min = leftSeconds / 60;
            int sec = leftSeconds % 60;
            targetLabel.text = string.Format("{0}:{1}", min, sec);

            yield return NsCoroutine.WaitForSeconds(1.0f);
            if (leftSeconds < 0)
            {
                targetLabel.text = Localization.Get("ViewAds");
                targetButton.ResetDefaultColor();
                yield break;
            }

            --leftSeconds;
        }
    }

    /// <summary>
    /// Pairs grid child i with upgradeStoreScript[i], matching the order the rows were built in.
    /// </summary>
    private void RefreshUpgradeStoreAllItems(int[] statusLevels)
    {
        var upgradeStoreScript = NsScriptManager.instance.upgradeStoreScript;

        var toggles = _upgradeStoreGrid.GetChildList();
        for (int i = 0; i < toggles.Count; i++)
        {
            RefreshUpgradeStoreItem(statusLevels, toggles[i].gameObject, upgradeStoreScript[i]);
        }
    }

    /// <summary>
    /// Shows one upgrade row for the current level. With 11 entries maxLevel is 10; at level 4 the
    /// label reads "Level 4 / 10", the bar tweens to 0.4 over 1 second and the price is entry 5's
    /// cost. At level 10 the next level is out of range, so the row shows "Level Max " and "Max".
    /// </summary>
    private void RefreshUpgradeStoreItem(int[] statusLevels, GameObject scrollViewItem, NsUpgradeStoreItemsScript itemScript)
    {
        var prevLevel = statusLevels[(int)itemScript.type];
        var nextLevel = prevLevel + 1;
        var maxLevel = GetStatusList(itemScript.type).Count - 1;
        var price = GetUpgradeStorePrice(itemScript.type, nextLevel);

        var button = FFNGUIUtil.FindUI<UIButton>(scrollViewItem.transform, "BuyUpgradeButton");
        var isAlreadyMax = IsStatusReachMaxLevel(itemScript.type, nextLevel);

        button.CacheDefaultColor();
        // The button is only tinted, not disabled, so clicks still reach OnUpgradeBuyClicked,
        // which repeats the max and money checks.
        if (NsMyInfo.instance.money < price || isAlreadyMax)
        {
            button.defaultColor = button.disabledColor;
        }
        else
        {
            button.ResetDefaultColor();
        }

        var expText = FFNGUIUtil.FindUI<UILabel>(scrollViewItem.transform, "ExplanationLabel");
        // The description is formatted with the value of the current level.
        expText.text = string.Format(Localization.Get(itemScript.explanationStringKey), GetStatus(itemScript.type, prevLevel));

        var currentLevelExp = FFNGUIUtil.FindUI<UILabel>(scrollViewItem.transform, "CurrnetLevelLabel");
        if (isAlreadyMax)
        {
            currentLevelExp.text = "Level Max ";
        }
        else
        {
            currentLevelExp.text = string.Format("Level {0} / {1}", prevLevel, maxLevel);
        }

        var progressbar = FFNGUIUtil.FindUI<UIProgressBar>(scrollViewItem.transform, "LevelProgressBar");
        DOTween.To(() => progressbar.value,
                                         x => progressbar.value = x, 1f * prevLevel / maxLevel, 1);

        currentLevelExp = FFNGUIUtil.FindUI<UILabel>(scrollViewItem.transform, "PriceLabel");
        currentLevelExp.text = (isAlreadyMax) ? "Max" : price.ToString();
    }

    /// <summary>
    /// Sets one skill row's texts, button and mastery bar from ownership and equip state; a row
    /// whose skill script is missing is left unchanged.
    /// </summary>
    private void RefreshSkillStoreItem(NsGameSaveData.NsDetail saveData, GameObject scrollViewItem, NsSkillStoreItemsScript itemScript, bool isEquippedSlot)
    {
        bool visibleSkillEquip = true;

        var targetSkill = NsScriptManager.instance.GetSkillScript(itemScript.skillIndex);
        if (targetSkill == null)
        {
            return;
        }

        var button = FFNGUIUtil.FindUI<UIButton>(scrollViewItem.transform, "BuyUpgradeButton");
        var priceLabel = FFNGUIUtil.FindUI<UILabel>(button.transform, "PriceLabel");
        var priceNGUILocalize = priceLabel.gameObject.GetComponent<UILocalize>();

        var levelBar = FFNGUIUtil.FindUI<UIProgressBar>(scrollViewItem.transform, "LevelProgressBar");
        var currentLevelExp = FFNGUIUtil.FindUI<UILabel>(levelBar.transform, "CurrnetLevelLabel");
        var labelNGUILocalize = currentLevelExp.gameObject.GetComponent<UILocalize>();

        var expText = FFNGUIUtil.FindUI<UILabel>(scrollViewItem.transform, "ExplanationLabel");
        var expTextNGUILocalize = expText.gameObject.GetComponent<UILocalize>();

        // The description is reloaded only when its localization key changes.
        if (expTextNGUILocalize.key != targetSkill.descStringKey)
        {
            expTextNGUILocalize.key = targetSkill.descStringKey;
            expText.text = Localization.Get(expTextNGUILocalize.key);
        }

        bool isEquipSkill = (itemScript.skillIndex == saveData.equippedSkill);
        bool hasSkill = NsMyInfo.instance.HasSkill(itemScript.skillIndex);

        // Equipped: the price label reads Unequip when isEquippedSlot is true and EquippedSkill
        // otherwise, and the button is enabled only when isEquippedSlot is true, since
        // visibleSkillEquip is true.
        if (isEquipSkill)
        {
            priceNGUILocalize.enabled = true;
            priceNGUILocalize.key = (isEquippedSlot) ? "Unequip" : "EquippedSkill";
            labelNGUILocalize.key = "Mastered";
            priceLabel.text = Localization.Get(priceNGUILocalize.key);
            currentLevelExp.text = Localization.Get(labelNGUILocalize.key);
            button.isEnabled = (visibleSkillEquip == isEquippedSlot);

            // The bar animates from 0 to 1 over a second only when not already full, so later
            // refreshes do not replay it.
            if (levelBar.value != 1)
            {
                levelBar.value = 0;

                DOTween.To(() => levelBar.value,
                                                 x => levelBar.value = x, 1f, 1);
            }
        }
        else if (hasSkill)
        {
            priceNGUILocalize.enabled = true;
            priceNGUILocalize.key = "EquipSkill";
            labelNGUILocalize.key = "Mastered";
            priceLabel.text = Localization.Get(priceNGUILocalize.key);
            currentLevelExp.text = Localization.Get(labelNGUILocalize.key);
            button.isEnabled = true;

            if (levelBar.value != 1)
            {
                levelBar.value = 0;

                DOTween.To(() => levelBar.value,
                                                 x => levelBar.value = x, 1f, 1);
            }
        }
        else
        {
            // Not owned: the UILocalize is disabled so the numeric price is not replaced by
            // localized text, the button is tinted by affordability and the bar and level text
            // cleared.
            priceNGUILocalize.enabled = false;
            priceLabel.text = itemScript.price.ToString();
            button.CacheDefaultColor();
            if (NsMyInfo.instance.money >= itemScript.price)
            {
                button.ResetDefaultColor();
            }
            else
            {
                button.defaultColor = button.disabledColor;
            }

            levelBar.value = 0;
            currentLevelExp.text = string.Empty;
            labelNGUILocalize.key = string.Empty;
        }
    }

    /// <summary>
    /// Money is formatted with F0, so it shows no decimal places.
    /// </summary>
    public void RefreshMyWealthInfo()
    {
        _myMoneyLabel.text = NsMyInfo.instance.money.ToString("F0");
        _myJewelLabel.text = NsMyInfo.instance.jewel.ToString();
    }

    /// <summary>
    /// Enables or disables the eight main-screen buttons together while a slide panel is open.
    /// </summary>
    private void SetEnableBgButtons(bool value)
    {
        _startButton.isEnabled = value;
        _settingButton.isEnabled = value;
        _storeButton.isEnabled = value;
        _upgradeButton.isEnabled = value;
        _skillButton.isEnabled = value;
        _addPlayPowerButton.isEnabled = value;
        _addMoenyButton.isEnabled = value;
        _addJewelButton.isEnabled = value;
    }


    /// <summary>
    /// Escape goes to the first open layer: a dialog (closed only when it allows closing by
    /// button), then the tutorial panel, then the top of _openedUI. An empty stack offers to quit,
    /// the current slide panel and the credit panel close through their own animated handlers, and
    /// other overlays, such as the coupon screen and quest completion panel, are popped and hidden
    /// at once. The language and stage select panels are never pushed, so Escape does not close
    /// them.
    /// </summary>
    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (NsGlobalScreenUI.instance.IsOpenedDialogBox())
            {
                if (NsGlobalScreenUI.instance.isCloseDialogBoxWhenButtonClicked == true)
                {
                    NsGlobalScreenUI.instance.CloseDialogbox();
                }
            }
            else if (NsGlobalScreenUI.instance.IsOpenedTutorialPanel())
            {
                NsGlobalScreenUI.instance.CloseTutorialPanel();
            }
            else
            {
                var topUI = GetTopUI();

                if (null == topUI)
                {
                    NsGlobalScreenUI.instance.ShowDialogBox(
                                        Localization.Get("AskQuitApp"),
                        DislogBoxType.TwoButton,
                        OnApplicationQuitClicked);
                }
                else if (topUI == _currentActivePanel)
                {
                    OnCloseClicked();
                }
                else if (topUI == _creditPanel)
                {
                    OnCloseCreditClicked();
                }
                else
                {
                    PopOpenedUI();
                    topUI.SetActive(false);
                }
            }
        }
    }

    public void OnApplicationQuitClicked()
    {
        Application.Quit();
    }

    /// <summary>
    /// Flips the saved flag rather than reading the toggle's value, writes it and sets SFX volume
    /// to 1 or 0.
    /// </summary>
    public void OnToggleSound()
    {
        var saveData = NsGameSaveData.instance.LoadSaveData();
        saveData._isHearSound = !saveData._isHearSound;
        NsGameSaveData.instance.WriteSaveData(saveData);

        NsAudioManager.instance.SetVolumeByType(NsAudioType.SFX, (saveData._isHearSound) ? 1.0f : 0);
    }

    /// <summary>
    /// Same flip, write and apply as the sound toggle, for background music.
    /// </summary>
    public void OnToggleBGM()
    {
        var saveData = NsGameSaveData.instance.LoadSaveData();
        saveData._isHearBgm = !saveData._isHearBgm;
        NsGameSaveData.instance.WriteSaveData(saveData);

        NsAudioManager.instance.SetVolumeByType(NsAudioType.BGM, (saveData._isHearBgm) ? 1.0f : 0);
    }

    /// <summary>
    /// Switches the quality index between 0 and 2, saves and applies it, and tells the intro scene
    /// whether quality is now low, which is index 0.
    /// </summary>
    public void OnToggleLowEnd()
    {
        var saveData = NsGameSaveData.instance.LoadSaveData();
        if (saveData.qualityIndex == 0)
        {
            saveData.qualityIndex = 2;
        }
        else
        {
            saveData.qualityIndex = 0;
        }

        NsGameSaveData.instance.WriteSaveData(saveData);

        QualitySettings.SetQualityLevel(saveData.qualityIndex);
        NsMyInfo.instance.isLowQuality = (saveData.qualityIndex == 0);

        var curScene = (NsIntroScene)NsSceneManager.instance.curScene;
        curScene.SetQuality(NsMyInfo.instance.isLowQuality);
    }

    /// <summary>
    /// Flips the saved push flag, mirrors it into NsMyInfo and enables or disables GCM through
    /// PlayFab to match.
    /// </summary>
    public void OnTogglePushNotification()
    {
        var saveData = NsGameSaveData.instance.LoadSaveData();
        saveData._isNotificationPush = !saveData._isNotificationPush;
        NsGameSaveData.instance.WriteSaveData(saveData);

        NsMyInfo.instance.isNotificationPush = saveData._isNotificationPush;

        NsPlayfabManager.instance.SetEnableGCM(saveData._isNotificationPush);
    }

    public void OnDeveloperFacebookClicked()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }

    /// <summary>
    /// Opens the coupon screen with empty text and pushes it so Escape can close it.
    /// </summary>
    public void OnInputCouponClicked()
    {
        _inputCouponScreen.SetActive(true);
        _couponInput.label.text = string.Empty;
        PushOpenedUI(_inputCouponScreen);
    }

    /// <summary>
    /// Ignores empty input, then asks the server to redeem the code. The callback's vcCode and
    /// balance are the currency and its new total, and a null code or a balance of 0 means nothing
    /// was redeemed. A known code updates that currency, closes the screen and shows the reward
    /// dialog; an unknown one shows the not-exist message and keeps the screen open.
    /// </summary>
    public void OnInputCouponSubmit()
    {
        if (UILock == true)
        {
            return;
        }

        if (_couponInput.label.text.Length == 0)
        {
            return;
        }
        SetUILock();

        NsGlobalScreenUI.instance.ShowLoadingIndicator(true);
        NsPlayfabManager.instance.RequestCustomCoupon(_couponInput.label.text,
                                            (string vcCode, int balance) =>
                                            {
                                                ClearUILock();
                                                NsGlobalScreenUI.instance.ShowLoadingIndicator(false);

                                                // As a result of a coupon.... Prize Virtual-Currency & Amount
                                                if (null == vcCode || 0 == balance)
                                                {
                                                    NsGlobalScreenUI.instance.ShowDialogBox(
                                                        Localization.Get("NotExistCoupon"), DislogBoxType.OneButton, null);
                                                }
                                                else
                                                {
                                                    bool isCloseSuccess = true;

                                                    if (vcCode == "JW")
                                                    {
                                                        NsMyInfo.instance.jewel = balance;
                                                        RefreshMyWealthInfo();
                                                    }
                                                    else if (vcCode == "GM")
                                                    {
                                                        NsMyInfo.instance.money = balance;
                                                        RefreshMyWealthInfo();
                                                    }
                                                    else if (vcCode == "PP")
                                                    {
                                                        NsPlayPowerManager.instance.SetInfo(balance, 0);
                                                        RefreshPlayPowerInfo();
                                                    }
                                                    else
                                                    {
                                                        isCloseSuccess = false;
                                                        NsGlobalScreenUI.instance.ShowDialogBox(
                                                            Localization.Get("NotExistCoupon"), DislogBoxType.OneButton, null);
                                                    }

                                                    if (isCloseSuccess == true)
                                                    {
                                                        PopOpenedUI();
                                                        _inputCouponScreen.SetActive(false);

                                                        NsGlobalScreenUI.instance.ShowDialogBox(
                                                            Localization.Get("GiveReward"), DislogBoxType.OneButton, null);
                                                    }
                                                }
                                            },
                                            () =>
                                            {
                                                ClearUILock();
                                                NsGlobalScreenUI.instance.ShowLoadingIndicator(false);
                                            });
    }

    /// <summary>
    /// Pops and hides the coupon screen without a request.
    /// </summary>
    public void OnInputCouponCancel()
    {
        PopOpenedUI();
        _inputCouponScreen.SetActive(false);
    }

    /// <summary>
    /// Locks input and reserves the rank scene load; the lock is not cleared here because the scene
    /// is being left.
    /// </summary>
    public void OnGotoRankingClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();

        NsLoadingManager.instance.ReserveSceneLoad(SceneType.RankScene);
    }

    /// <summary>
    /// The three quick-buy buttons all open the same cash store panel.
    /// </summary>
    public void OnQuickBuyJewelClicked()
    {
        OnCashStoreClicked();
    }

    public void OnQuickBuyGameMoneyClicked()
    {
        OnCashStoreClicked();
    }

    public void OnQuickBuyPlayPowerClicked()
    {
        OnCashStoreClicked();
    }

    /// <summary>
    /// Opens the Google Play achievements UI.
    /// </summary>
    public void OnShowAchievementClicked()
    {
        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
    }

    /// <summary>
    /// Fades the credits from 0 to 1 over 0.5 seconds; the panel is activated and pushed right
    /// away, and the lock clears when the fade ends.
    /// </summary>
    public void OnOpenCreditClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();

        var panel = _creditPanel.GetComponent<UIPanel>();
        panel.alpha = 0.0f;
        DOTween.To(() => panel.alpha,
            x => panel.alpha = x, 1.0f, 0.5f).OnComplete(() =>
            {
                ClearUILock();
            });

        _creditPanel.SetActive(true);
        PushOpenedUI(_creditPanel);
    }

    /// <summary>
    /// Pops at once, fades the credits to 0 over 0.5 seconds, then deactivates the panel and
    /// releases the lock.
    /// </summary>
    public void OnCloseCreditClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();

        var panel = _creditPanel.GetComponent<UIPanel>();
        panel.alpha = 1.0f;
        DOTween.To(() => panel.alpha,
            x => panel.alpha = x, 0.0f, 0.5f).OnComplete(() =>
            {
                _creditPanel.SetActive(false);
                ClearUILock();
            });

        PopOpenedUI();
    }

    /// <summary>
    /// Checks the lock without setting it, then shows the tutorial from its basic page.
    /// </summary>
    public void OnOpenHowtoplayClicked()
    {
        if (UILock == true)
        {
            return;
        }

        NsGlobalScreenUI.instance.ShowTutorialPanel(TutorialUIPage.Page0_Basic);
    }


    /// <summary>
    /// Copies the PlayFab ID through Android's ClipboardManager over JNI, posting the work to the
    /// activity's UI thread with runOnUiThread; the confirmation dialog is shown right away, before
    /// the posted runnable runs.
    /// </summary>
    public void OnCopyPlayfabIdToClipboardClicked()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            AndroidJavaObject clipboard = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
            AndroidJavaClass clip = new AndroidJavaClass("android.content.ClipData");
            AndroidJavaObject data = clip.CallStatic<AndroidJavaObject>("newPlainText", "label", NsPlayfabManager.instance.playFabId);
            clipboard.Call("setPrimaryClip", data);
        }));

        NsGlobalScreenUI.instance.ShowDialogBox(
            Localization.Get("CopiedIdToClipboard"),
            DislogBoxType.OneButton);
    }


    /// <summary>
    /// Records an overlay as the topmost one for Escape handling.
    /// </summary>
    private void PushOpenedUI(GameObject target)
    {
        _openedUI.Push(target);
    }

    /// <summary>
    /// Returns the topmost overlay, or null when nothing is open, which Update treats as the quit
    /// case.
    /// </summary>
    private GameObject GetTopUI()
    {
        if (_openedUI.Count > 0)
        {
            return _openedUI.Peek();
        }

        return null;
    }

    /// <summary>
    /// Stack&lt;T&gt;.Pop throws InvalidOperationException on an empty stack, so each call must
    /// follow a matching push.
    /// </summary>
    private void PopOpenedUI()
    {
        _openedUI.Pop();
    }

    /// <summary>
    /// Shows the language list from its top and highlights the row whose index equals
    /// _selectedLanguageCode.
    /// </summary>
    public void OnSelectLanguageOpenClicked()
    {
        _languageSelectPanel.gameObject.SetActive(true);

        // Reset, Enable it later.
        _languageSelectScrollView.ResetPosition();
        _languageSelectScrollView.enabled = false;
        _languageSelectGrid.repositionNow = true;

        var childList = _languageSelectGrid.GetChildList();
        for (int i = 0; i < childList.Count; i++)
        {
            var child = childList[i];
            var slctSpr = FFNGUIUtil.FindUI<UISprite>(child, "SelectedSprite");
            slctSpr.enabled = (_selectedLanguageCode == i);
        }
    }

    /// <summary>
    /// Resets the choice to stage 1 and walks the panel's children named 1, 2, 3 and onward until a
    /// name is missing, setting each stage's lock state and price. Stage n is unlocked when n is at
    /// most BestClearedStage; with 3 cleared, stages 1 to 3 are white and clickable and stage 4
    /// onward gray and locked.
    /// </summary>
    public void OpenStageSelectUI()
    {
        bool EnableInteract = true;
        _selectedStage = 1;

        _stageSelectPanel.gameObject.SetActive(true);

        var costToJump = NsPlayConstant.instance.MinCostJumpStage;
        var bestClearedStage = NsMyInfo.instance.GetGameStatus(GameStatusType.BestClearedStage);

        // 스테이지 버튼 초기화
        int iteratorIndex = 0;
        while (true)
        {
            var stageSelectChild = FFUtil.GetTransformByName(_stageSelectPanel.transform, (iteratorIndex + 1).ToString());
            if (null == stageSelectChild)
            {
                break;
            }

            var thisTime = (iteratorIndex + 1) <= bestClearedStage;

            var buyTexture = FFNGUIUtil.FindUI<UITexture>(stageSelectChild, "Texture");
            buyTexture.color = (thisTime) ? Color.white : Color.gray;

            var buyButton = FFNGUIUtil.FindUI<UIButton>(stageSelectChild, "Texture");
            // EnableInteract is true, so the button is enabled exactly when the stage is unlocked.
            buyButton.isEnabled = (EnableInteract == thisTime);

            var lockSprite = FFNGUIUtil.FindUI<UISprite>(stageSelectChild, "LockSprite");
            lockSprite.gameObject.SetActive(!thisTime);

            var priceBoard = FFUtil.GetTransformByName(stageSelectChild, "Price").gameObject;
            // Stage 1 has no price board; stage n shows (n - 1) times MinCostJumpStage, so stage 3
            // shows 1000 at a cost of 500.
            priceBoard.gameObject.SetActive(iteratorIndex > 0);

            if (iteratorIndex > 0)
            {
                var priceLabel = FFNGUIUtil.FindUI<UILabel>(stageSelectChild, "PriceLabel");
                priceLabel.text = (iteratorIndex * costToJump).ToString();
            }
            else
            {
                // The selection marker starts on stage 1, matching _selectedStage.
                var selectedInteract = FFNGUIUtil.FindUI<UISprite>(_stageSelectPanel.transform, "SelectedSprite");
                selectedInteract.transform.SetPositionX(stageSelectChild.transform.position.x);
            }

            ++iteratorIndex;
        }
    }

    /// <summary>
    /// UIButton.current is the button NGUI is dispatching the click for; its parent's name is the
    /// stage number, parsed with 0 as the fallback, and the marker moves to that stage's X.
    /// </summary>
    public void OnStageSelectClicked()
    {
        var button = UIButton.current;
        var label = button.transform.parent.gameObject;

        _selectedStage = NsStringUtil.ToInt(label.name, 0);

        UISprite selectedInteract = FFNGUIUtil.FindUI<UISprite>(_stageSelectPanel.transform, "SelectedSprite");
        selectedInteract.transform.SetPositionX(label.transform.position.x);
    }

    /// <summary>
    /// Starting past stage 1 first pays the jump cost in game money, so stage 4 at a cost of 500
    /// takes 1500, and only after the server confirms does it go on to CheckAndPlaygame. The lock
    /// is released on refusal or request failure but kept on success, carrying into the play power
    /// step.
    /// </summary>
    public void OnPlayGameAtStageSelectClicked()
    {
        if (UILock == true)
        {
            return;
        }
        SetUILock();

        // 1스테이지 이상일 경우 차감 프로세스 진행
        if (_selectedStage > 1)
        {
            NsGlobalScreenUI.instance.ShowLoadingIndicator(true);
            var payMoney = NsPlayConstant.instance.MinCostJumpStage * (_selectedStage - 1);
            NsPlayfabManager.instance.RequestSubVirtualCurrency("GM",
                payMoney, (isAvailable, numModified, rechargeTime) =>
                {
                    NsGlobalScreenUI.instance.ShowLoadingIndicator(false);

                    if (isAvailable == false)
                    {
                        NsGlobalScreenUI.instance.ShowDialogBox(
                            Localization.Get("NotEnoughMoney"), DislogBoxType.OneButton, null);

                        // 돈이 부족합니다.
                        ClearUILock();
                        return;
                    }

                    // 돈 차감 처리 완료
                    NsMyInfo.instance.money = numModified;
                    RefreshMyWealthInfo();

                    CheckAndPlaygame();
                },
                () =>
                {
                    ClearUILock();
                    NsGlobalScreenUI.instance.ShowLoadingIndicator(false);
                });
        }
        else
        {
            CheckAndPlaygame();
        }
    }

    /// <summary>
    /// Takes NumUsePlayPowerAtOnce play power on the server. If refused, the jump cost paid for
    /// this stage is added back as game money; on success the stage loads.
    /// </summary>
    private void CheckAndPlaygame()
    {
        NsGlobalScreenUI.instance.ShowLoadingIndicator(true);
        // 스태미나 요구 처리
        NsPlayfabManager.instance.RequestSubVirtualCurrency(
            "PP",
            NsPlayConstant.instance.NumUsePlayPowerAtOnce,
            (bool isAvailable, int numModified, int rechargeTime) =>
        {
            NsGlobalScreenUI.instance.ShowLoadingIndicator(false);

            if (isAvailable == false)
            {
                NsGlobalScreenUI.instance.ShowDialogBox(
                    Localization.Get("NotEnoughPlayPower"), DislogBoxType.OneButton, null);

                ClearUILock();

                if (_selectedStage > 1)
                {
                    NsPlayfabManager.instance.RequestAddVirtualCurrency("GM",
                        NsPlayConstant.instance.MinCostJumpStage * (_selectedStage - 1),
                        (ModifyUserVirtualCurrencyResult result) =>
                        {
                            NsMyInfo.instance.money = result.Balance;
                            RefreshMyWealthInfo();
                        });
                }
            }
            else
            {
                // When the remaining play power is exactly 9, the recharge time is set to 600
                // seconds (10 minutes) before being stored.
                if (numModified == 9)
                {
                    rechargeTime = 10 * 60;
                }
                NsPlayPowerManager.instance.SetInfo(numModified, rechargeTime);
                SetNumPlayPower(NsPlayPowerManager.instance.numAll);

                // UI stage numbers start at 1 while the stored stage and the loader take a
                // zero-based index, so stage 1 loads index 0.
                NsMyInfo.instance.currentStage = _selectedStage - 1;
                NsLoadingManager.instance.LoadPlayStage(_selectedStage - 1);
            }
        },
        () =>
        {
            // A failed request only releases the lock and the loading indicator.
            ClearUILock();
            NsGlobalScreenUI.instance.ShowLoadingIndicator(false);
        });
    }

    public void OnCancelAtStageSelectClicked()
    {
        // Hides the panel; _selectedStage is reset the next time the panel opens.
        _stageSelectPanel.gameObject.SetActive(false);
    }
}

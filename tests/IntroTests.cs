using System.Collections.Generic;
using PlayFab;
using UnityEngine;
using Xunit;

// The intro screen's jobs, driven through the Player's loop and the screen's buttons.
public class IntroTests
{
    /// <summary>
    /// Set anew by each Intro call and read by that test's checks.
    /// </summary>
    static PlayFabAccount _account;

    // Logo to intro. The stand-in server's account is made as soon as the Google token is known, before
    // the login reads it, so the login finds the test's money, jewels and play power.
    static void Intro(int money = 0, int jewel = 0, int pp = 10, string name = "Tester", int[] status = null, params string[] products)
    {
        GameRun.Start();
        // Polls frame by frame for up to 30 s (1800 frames) until GooglePlayManager holds a
        // non-empty auth token.
        GameRun.WaitUntil(() => GooglePlayManager.Instance.loadedAuthToken.Length > 0, 30);
        _account = PlayFabStandIn.CreateAccount(GooglePlayManager.Instance.loadedAuthToken);
        _account.DisplayName = name;
        _account.SetCurrency("GM", money);
        _account.SetCurrency("JW", jewel);
        _account.SetCurrency("PP", pp);
        // With no status given, the account gets no gameStatus entry.
        if (status != null)
            _account.Data["gameStatus"] = NsStringUtil.FromArray(status);
        // Each SKU becomes a billing product at a fixed price; CashRow later places these rows
        // after the ads and before the trades.
        foreach (string sku in products)
            AndroidInAppPurchaseManager.Client.Inventory.Products.Add(new GoogleProductTemplate { SKU = sku, LocalizedPrice = "$0.99" });
        // Up to 60 s until the intro UI exists and the intro scene is current.
        GameRun.WaitUntil(() => NsGUIManager.instance.introSceneUI != null && NsSceneManager.instance.curScene is NsIntroScene, 60);
        GameRun.Do("wait 1");
    }

    static UILabel Label(string path)
    {
        // FindActive gives null for a path with no active object (the tests assert on that). A
        // missing path here therefore throws NullReferenceException rather than failing an
        // assertion.
        return Player.FindActive(path).GetComponent<UILabel>();
    }

    // The text of the open dialog box (the global screen's, not the quest panel's ContentLabel).
    static string Dialog()
    {
        if (!NsGlobalScreenUI.instance.IsOpenedDialogBox())
            return null;
        // FindObjectsOfType order decides which label is tried first, so the result relies on only
        // one matching label being active.
        foreach (UILabel l in Object.FindObjectsOfType<UILabel>())
        {
            if (l.name == "ContentLabel" && l.gameObject.activeInHierarchy && l.GetComponentInParent<NsSceneUI>() == null)
                return l.text;
        }
        return null;
    }

    static void CloseDialog()
    {
        // Escape, then half a second to settle; a dialog that ignores Escape fails the Null check.
        GameRun.Do("key Escape", "wait 0.5");
        Assert.Null(Dialog());
    }

    // One row of a store's list, clicked like the named buttons (the rows share their names).
    static GameObject Row(string panel, int index)
    {
        return Player.FindActive(panel + "/ScrollView/Grid").GetComponent<UIGrid>().GetChildList()[index].gameObject;
    }

    static void ClickRow(string panel, int index, string button = "BuyUpgradeButton")
    {
        // OnClick goes straight to the button under the row, because a path click cannot tell rows
        // apart. The wait that follows gives the game time to act before the caller checks.
        UICamera.Notify(Row(panel, index).transform.Find(button).gameObject, "OnClick", null);
        GameRun.Do("wait 0.5");
    }

    [Fact]
    public void UpgradeStoreRaisesAStatusForMoneyAndRefusesWhenShort()
    {
        // With 150 money the first upgrade is paid and the second is refused, so the tables must
        // price the next level above 150 minus the first price.
        Intro(money: 150);
        GameRun.Do("click UpgradeButton", "wait 1");
        NsUpgradeStoreItemsScript item = NsScriptManager.instance.upgradeStoreScript[0];
        int level = NsMyInfo.instance.statusLevels[(int)item.type];
        // The price is read from the row's own label, so the test follows whatever the tables
        // charge.
        int price = int.Parse(Row("UpgradePanel", 0).transform.Find("BuyUpgradeButton/PriceLabel").GetComponent<UILabel>().text);

        ClickRow("UpgradePanel", 0);
        // One purchase raises the level by one and takes the price from the game's money, the
        // server's GM, the money label and the server's statusLevels entry alike.
        Assert.Equal(level + 1, NsMyInfo.instance.statusLevels[(int)item.type]);
        Assert.Equal(150 - price, NsMyInfo.instance.money);
        Assert.Equal(150 - price, _account.GetCurrency("GM"));
        Assert.Equal((150 - price).ToString(), Label("MoneyInfo/Label").text);
        Assert.Equal(NsStringUtil.FromArray(NsMyInfo.instance.statusLevels), _account.Data["statusLevels"]);

        ClickRow("UpgradePanel", 0);
        // The refused click changes neither the level nor the server's money.
        Assert.Equal(Localization.Get("NotEnoughMoney"), Dialog());
        Assert.Equal(level + 1, NsMyInfo.instance.statusLevels[(int)item.type]);
        Assert.Equal(150 - price, _account.GetCurrency("GM"));
    }

    // A payment that the server fails (here a lost session) frees the screen again.
    [Fact]
    public void AFailedUpgradePaymentUnlocksTheScreen()
    {
        Intro(money: 150);
        GameRun.Do("click UpgradeButton", "wait 1");
        // The reset comes after the upgrade panel is open, so only the payment itself meets the
        // emptied server.
        PlayFabStandIn.Reset();
        ClickRow("UpgradePanel", 0);
        // UILock must be false again once the payment has failed.
        Assert.False(NsGUIManager.instance.introSceneUI.UILock);
    }

    [Fact]
    public void SkillStoreSellsAndEquipsASkillAndRefusesWhenShort()
    {
        // 400 money pays skill 0; the test relies on skill 1 costing more than what is left.
        Intro(money: 400);
        GameRun.Do("click SkillButton", "wait 1");
        List<NsSkillStoreItemsScript> skills = NsScriptManager.instance.skillStoreScript;

        ClickRow("SkillPanel", 0);
        Assert.True(NsMyInfo.instance.HasSkill(skills[0].skillIndex));
        Assert.Equal(400 - (int)skills[0].price, _account.GetCurrency("GM"));
        Assert.Equal(NsStringUtil.FromArray(NsMyInfo.instance.purchasedSkills), _account.Data["purchasedSkills"]);
        // Once the skill is owned, the row's price label reads the localized EquipSkill text, and
        // a second click on the row equips instead of buying.
        Assert.Equal(Localization.Get("EquipSkill"), Row("SkillPanel", 0).transform.Find("BuyUpgradeButton/PriceLabel").GetComponent<UILabel>().text);

        ClickRow("SkillPanel", 0);
        // The equipped skill goes into the local save data, and the selected slot appears in the
        // panel.
        Assert.Equal(skills[0].skillIndex, NsGameSaveData.instance.LoadSaveData().equippedSkill);
        Assert.NotNull(Player.FindActive("SkillPanel/SelectedSkill/SelectedSlot"));

        ClickRow("SkillPanel", 1);
        Assert.Equal(Localization.Get("NotEnoughMoney"), Dialog());
        Assert.False(NsMyInfo.instance.HasSkill(skills[1].skillIndex));
        Assert.Equal(400 - (int)skills[0].price, _account.GetCurrency("GM"));
    }

    [Fact]
    public void StageSelectStartsAStagePayingPlayPowerAndTheJumpsMoney()
    {
        // With these status values stage 2 is open at 100 and stage 3 is locked, as the first
        // checks show.
        Intro(money: 150, status: new[] { (int)TutorialStep.End, 0, 1, 2, 0 });
        GameRun.Do("click PlayButton", "wait 0.5");
        Assert.Equal("100", Label("StageSelectPanel/2/Price/PriceLabel").text);
        Assert.Null(Player.FindActive("StageSelectPanel/2/LockSprite"));
        Assert.NotNull(Player.FindActive("StageSelectPanel/3/LockSprite"));
        GameRun.Do("click StageSelectPanel/2/Texture", "click StageSelectPanel/PlayGameButton", "wait 0.5");
        // Starting stage 2 costs its 100 money (150 → 50) and one play power (10 → 9) on the
        // server and in the manager, and currentStage is set to 1.
        Assert.Equal(50, _account.GetCurrency("GM"));
        Assert.Equal(9, _account.GetCurrency("PP"));
        Assert.Equal(9, NsPlayPowerManager.instance.numAll);
        Assert.Equal(1, NsMyInfo.instance.currentStage);
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsPlayScene, 20);
    }

    // A bought stage that then lacks play power does not start, and the jump's money comes back.
    [Fact]
    public void AStageJumpRefusedForPlayPowerGivesItsMoneyBack()
    {
        Intro(money: 150, pp: 0, status: new[] { (int)TutorialStep.End, 0, 1, 2, 0 });
        // The stage is bought with 0 play power; after the refusal both copies of the money must
        // be back at 150, not 50.
        GameRun.Do("click PlayButton", "wait 0.5", "click StageSelectPanel/2/Texture", "click StageSelectPanel/PlayGameButton", "wait 0.5");
        Assert.Equal(Localization.Get("NotEnoughPlayPower"), Dialog());
        Assert.Equal(150, _account.GetCurrency("GM"));
        Assert.Equal(150, NsMyInfo.instance.money);
    }

    [Fact]
    public void StageSelectRefusedWithNoPlayPowerWhichRechargesOverTime()
    {
        Intro(pp: 0);
        // PlayGameButton is pressed without picking a stage, and the lack of play power alone
        // refuses it.
        GameRun.Do("click PlayButton", "wait 0.5", "click StageSelectPanel/PlayGameButton", "wait 0.5");
        Assert.Equal(Localization.Get("NotEnoughPlayPower"), Dialog());
        Assert.True(NsSceneManager.instance.curScene is NsIntroScene);
        Assert.Equal("0/10", Label("PlayPowerInfo/NumLabel").text);

        // More than 590 s left on the timer and a wait of at most 640 s (38400 frames) for the
        // first point bound one point's recharge to between those two times.
        Assert.True(NsPlayPowerManager.instance.chargingTime > 590);
        GameRun.WaitUntil(() => NsPlayPowerManager.instance.numAll == 1, 640);
        // The label is read only after a further 1.1 s, not in the frame the count changed.
        GameRun.Do("wait 1.1");
        Assert.Equal("1/10", Label("PlayPowerInfo/NumLabel").text);
    }

    [Fact]
    public void NicknameRefusesASlangWordAndSavesAGoodOne()
    {
        // A null name leaves the account without a display name, and the nickname panel opens.
        Intro(name: null);
        Assert.NotNull(Player.FindActive("AskNicknamePanel"));
        // The slang word is refused with a dialog and no name reaches the server; the dialog must
        // be closed before the second try.
        GameRun.Do("type AskNicknamePanel/NameLabel idiot", "click AskNicknamePanel/SubmitButton", "wait 0.5");
        Assert.Equal(Localization.Get("SlangNickname"), Dialog());
        Assert.Null(_account.DisplayName);
        CloseDialog();

        GameRun.Do("type AskNicknamePanel/NameLabel Knight7", "click AskNicknamePanel/SubmitButton", "wait 0.5");
        // A good name is saved on the server and in the game, and the panel closes.
        Assert.Equal("Knight7", _account.DisplayName);
        Assert.Equal("Knight7", NsMyInfo.instance.nickName);
        Assert.Null(Player.FindActive("AskNicknamePanel"));
    }

    [Fact]
    public void UnknownCouponIsRefused()
    {
        Intro();
        // The coupon panel is reached through the settings panel. An unknown code is refused, no
        // jewels are given, and the panel stays open.
        GameRun.Do("click SettingButton", "wait 1", "click SettingPanel/CouponButton",
            "type InputCouponPanel/NameLabel NOSUCHCODE", "click InputCouponPanel/SubmitButton", "wait 0.5");
        Assert.Equal(Localization.Get("NotExistCoupon"), Dialog());
        Assert.Equal(0, _account.GetCurrency("JW"));
        Assert.NotNull(Player.FindActive("InputCouponPanel"));
    }

    [Fact]
    public void SettingsAreSavedAndTheLanguageIsChanged()
    {
        Intro();
        // Save data is read before the toggles so that each setting can be compared with its
        // flipped value.
        NsGameSaveData.NsDetail before = NsGameSaveData.instance.LoadSaveData();
        GameRun.Do("click SkillButton", "wait 1");
        // The skill's text (UILocalize, key SkillWhirlwind) is shown in English before the language is changed.
        Assert.Equal("Whirlwind: strikes all around", Row("SkillPanel", 0).transform.Find("ExplanationLabel").GetComponent<UILabel>().text);
        GameRun.Do("click SkillPanel/CloseButton", "wait 1", "click SettingButton", "wait 1");
        Assert.Equal("Tester", Label("SettingPanel/NickNameLabel").text);
        Assert.Equal("Game ID : " + _account.PlayFabId, Label("SettingPanel/PlayfabIdLabel").text);
        // Each toggle click flips one saved setting. LowSpecToggle moves qualityIndex between 0
        // and a non-zero value, and the circle shadow object is present exactly when it is 0.
        GameRun.Do("click SoundToggle", "click BgmToggle", "click PushNotifyToggle", "click LowSpecToggle");
        NsGameSaveData.NsDetail after = NsGameSaveData.instance.LoadSaveData();
        Assert.Equal(!before._isHearSound, after._isHearSound);
        Assert.Equal(!before._isHearBgm, after._isHearBgm);
        Assert.Equal(!before._isNotificationPush, after._isNotificationPush);
        Assert.NotEqual(before.qualityIndex == 0, after.qualityIndex == 0);
        Assert.Equal(after.qualityIndex == 0, Player.FindActive("circleShadowPrefab") != null);

        GameRun.Do("click LanguageButton", "wait 0.2");
        // Taken as the first row of the language grid; the later ko checks confirm it. A click
        // marks its SelectedSprite at once, before OK applies the choice.
        GameObject korean = Player.FindActive("LangSelectPanel/ScrollView/Grid").GetComponent<UIGrid>().GetChildList()[0].gameObject;
        UICamera.Notify(korean, "OnClick", null);
        Assert.True(korean.transform.Find("SelectedSprite").GetComponent<UISprite>().enabled);
        GameRun.Do("click LangSelectPanel/OkButton", "wait 0.2");
        Assert.Null(Player.FindActive("LangSelectPanel"));
        // OK closes the panel, switches Localization to ko and stores it in the save data.
        Assert.Equal("ko", Localization.language);
        Assert.Equal("ko", NsGameSaveData.instance.LoadSaveDataUnsafe().language);
        // Reopening the skill panel shows the same row's text now in Korean.
        GameRun.Do("click SettingPanel/CloseButton", "wait 1", "click SkillButton", "wait 1");
        Assert.Equal("회오리 베기: 주위의 적을 모두 공격", Row("SkillPanel", 0).transform.Find("ExplanationLabel").GetComponent<UILabel>().text);
    }

    // The cash store's row of a table entry: rewarded ads first, then the billing products, then the trades.
    static int CashRow(CashStoreType type)
    {
        List<NsCashStoreItemsScript> table = NsScriptManager.instance.cashStoreScript;
        List<string> rows = new List<string>();
        foreach (NsCashStoreItemsScript s in table)
            if (s.type == CashStoreType.AdToPlayPower || s.type == CashStoreType.AdToGameMoney)
                rows.Add(s.productId);
        foreach (GoogleProductTemplate p in AndroidInAppPurchaseManager.Client.Inventory.Products)
            rows.Add(p.SKU);
        foreach (NsCashStoreItemsScript s in table)
            if (s.type == CashStoreType.JewelToGameMoney || s.type == CashStoreType.JewelToPlayPower)
                rows.Add(s.productId);
        return rows.IndexOf(table.Find(s => s.type == type).productId);
    }

    static NsCashStoreItemsScript Cash(CashStoreType type)
    {
        // The first table entry of the type, or null when there is none.
        return NsScriptManager.instance.cashStoreScript.Find(s => s.type == type);
    }

    [Fact]
    public void CashStoreJewelsUnpaidTradesAndAds()
    {
        // 100 jewels and two billing products. The product purchase is not paid, so it fails and
        // the jewels stay at 100.
        Intro(jewel: 100, products: new[] { "jewel_10", "remove_banner" });
        GameRun.Do("click StoreButton", "wait 1");

        ClickRow("StorePanel", CashRow(CashStoreType.Jewel));
        Assert.Equal(Localization.Get("ErrorPurchase"), Dialog());
        Assert.Equal(100, _account.GetCurrency("JW"));
        CloseDialog();

        // The trade spends its jewel price and gives its money amount to a player who had none, so
        // the server's money and the label both equal numAquire.
        NsCashStoreItemsScript trade = Cash(CashStoreType.JewelToGameMoney);
        ClickRow("StorePanel", CashRow(CashStoreType.JewelToGameMoney));
        Assert.Equal(Localization.Get("PurchaseComplete"), Dialog());
        Assert.Equal(100 - trade.price, _account.GetCurrency("JW"));
        Assert.Equal(trade.numAquire, _account.GetCurrency("GM"));
        Assert.Equal(trade.numAquire.ToString(), Label("MoneyInfo/Label").text);
        CloseDialog();

        // The rewarded ad adds its amount on top; viewing again at once is refused by the cooldown
        // and pays nothing.
        NsCashStoreItemsScript ad = Cash(CashStoreType.AdToGameMoney);
        ClickRow("StorePanel", CashRow(CashStoreType.AdToGameMoney));
        Assert.Equal(Localization.Get("GiveReward"), Dialog());
        Assert.Equal(trade.numAquire + ad.numAquire, _account.GetCurrency("GM"));
        CloseDialog();
        ClickRow("StorePanel", CashRow(CashStoreType.AdToGameMoney));
        Assert.Equal(Localization.Get("WatchAdCooltime"), Dialog());
        Assert.Equal(trade.numAquire + ad.numAquire, _account.GetCurrency("GM"));
        CloseDialog();

        // Once payments succeed, buying the banner removal sets IsBannerRemoved, saves gameStatus
        // on the server and leaves no purchase in the inventory.
        AndroidInAppPurchaseManager.TestSetPaid(true);
        ClickRow("StorePanel", CashRow(CashStoreType.RemoveBannerAd));
        GameRun.Do("wait 0.5");
        Assert.Equal(1, NsMyInfo.instance.GetGameStatus(GameStatusType.IsBannerRemoved));
        Assert.Equal(NsStringUtil.FromArray(NsMyInfo.instance.gameStatus), _account.Data["gameStatus"]);
        Assert.Empty(AndroidInAppPurchaseManager.Client.Inventory.Purchases);
    }

    [Fact]
    public void EscapeClosesTheOpenedPanelsInTurnThenAsksToQuit()
    {
        Intro();
        // The credit panel is opened from inside the settings panel, so Escape closes the two in
        // reverse order.
        GameRun.Do("click SettingButton", "wait 1", "click CreditButton", "wait 0.6");
        Assert.NotNull(Player.FindActive("CreditPanel"));
        GameRun.Do("key Escape", "wait 0.6");
        Assert.Null(Player.FindActive("CreditPanel"));
        Assert.NotNull(Player.FindActive("SettingPanel"));
        GameRun.Do("key Escape", "wait 0.6");
        Assert.Null(Player.FindActive("SettingPanel"));
        // With no panel left, Escape asks to quit, and closing that dialog with Escape must not
        // request a quit.
        GameRun.Do("key Escape", "wait 0.3");
        Assert.Equal(Localization.Get("AskQuitApp"), Dialog());
        CloseDialog();
        Assert.False(EngineHost.QuitRequested);
    }

    [Fact]
    public void TutorialPagesAchievementsAndRanking()
    {
        Intro();
        // The how-to-play tutorial moves page by page with NextButton. Escape closes it, and a
        // second Escape closes the settings panel beneath.
        GameRun.Do("click SettingButton", "wait 1", "click HowToPlayButton", "wait 0.3");
        Assert.True(NsGlobalScreenUI.instance.IsOpenedTutorialPanel());
        Assert.NotNull(Player.FindActive("Page0"));
        GameRun.Do("click NextButton", "wait 0.3");
        Assert.Null(Player.FindActive("Page0"));
        Assert.NotNull(Player.FindActive("Page1"));
        GameRun.Do("key Escape", "wait 0.3");
        Assert.False(NsGlobalScreenUI.instance.IsOpenedTutorialPanel());
        GameRun.Do("key Escape", "wait 0.6");

        int shown = GooglePlayManager.Instance.AchievementsUIShownCount;
        GameRun.Do("click AchievementButton");
        Assert.Equal(shown + 1, GooglePlayManager.Instance.AchievementsUIShownCount);

        GameRun.Do("click RankingButton");
        GameRun.WaitUntil(() => NsGUIManager.instance.sceneUI is NsRankSceneUI, 10);
    }

    [Fact]
    public void ContinuousQuestIsSelectedAndSkipped()
    {
        Intro();
        // A quest is already chosen at intro, and its index is in the local save data.
        NsContinuousQuestScript quest = NsContinuousQuestManager.instance.currentQuestInfo;
        Assert.NotNull(quest);
        Assert.Equal(quest.index, NsGameSaveData.instance.LoadSaveData().questIndex);
        // Opening the quest panel also shows the tutorial panel, which Escape closes before the
        // content label is compared.
        GameRun.Do("click QuestSmallButton", "wait 0.5");
        Assert.True(NsGlobalScreenUI.instance.IsOpenedTutorialPanel());
        GameRun.Do("key Escape", "wait 0.2");
        Assert.Equal(NsContinuousQuestManager.instance.MakeContentString(), Label("QuestPanel/ContentLabel").text);

        // Skipping asks first; after OK a new quest of difficulty 1 is current.
        GameRun.Do("click QuestPanel/SkipButton", "wait 0.3");
        Assert.Equal(Localization.Get("AskSkipQuest"), Dialog());
        GameRun.Do("click OkButton", "wait 0.5");
        Assert.NotNull(NsContinuousQuestManager.instance.currentQuestInfo);
        Assert.Equal(1, NsContinuousQuestManager.instance.currentQuestInfo.difficulty);
    }

    [Fact]
    public void ContinuousQuestProgressedByPlayIsCompletedWithItsReward()
    {
        // With these status values the current quest is a play quest, completed during the stage
        // that follows.
        Intro(status: new[] { (int)TutorialStep.End, 0, 1, 0, 0 });
        NsContinuousQuestScript quest = NsContinuousQuestManager.instance.currentQuestInfo;
        Assert.Equal(ContinuousQuestType.QuestPlay, quest.type);
        GameRun.Do("click PlayButton", "wait 0.5", "click StageSelectPanel/PlayGameButton");
        GameRun.WaitUntil(() => NsContinuousQuestManager.instance.isCurrentCompleted, 30);
        // The play is left through stop, quit and confirm. Back at the intro, the quest panel's
        // complete button must be enabled.
        GameRun.Do("click StopButton", "wait 0.5", "click QuitButton", "wait 0.5", "click OkButton");
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsIntroScene && NsGUIManager.instance.introSceneUI != null, 30);
        GameRun.Do("wait 1", "click QuestSmallButton", "wait 0.5");
        Assert.True(Player.FindActive("QuestPanel/CompleteButton").GetComponent<UIButton>().isEnabled);

        // Completing pays the reward to a player with no money, so the server, the game and the "x
        // " label all show the reward amount. The next quest has difficulty 2, and its index is
        // saved.
        GameRun.Do("click QuestPanel/CompleteButton", "wait 0.5");
        Assert.Equal(quest.amountReward, _account.GetCurrency("GM"));
        Assert.Equal(quest.amountReward, NsMyInfo.instance.money);
        Assert.Equal("x " + quest.amountReward, Label("QuestCompletion/RewardAmountLabel").text);
        Assert.Equal(2, NsContinuousQuestManager.instance.currentQuestInfo.difficulty);
        Assert.Equal(NsContinuousQuestManager.instance.currentQuestInfo.index, NsGameSaveData.instance.LoadSaveData().questIndex);
    }
}

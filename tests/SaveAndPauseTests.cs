/*
 * Drives the local save, the pause notice and the achievements as the running game reaches them.
 * Saves are read back through FFUtil.LoadBinaryFormat under two keys, one holding DES-encrypted
 * XML and one plain XML that keeps the language. One test writes an older-version save by hand
 * into a fresh data folder and loads it directly. The pause test sends OnApplicationPause to every
 * object and watches the scheduled-notification list. The achievement tests check
 * GooglePlayManager's list after a game over and after direct calls to NsGpgAchievementChecker.
 */
using PlayFab;
using System.Text;
using SelveTia;
using UnityEngine;
using Xunit;

// The local save (NsGameSaveData), the refill notice on pause (NsMainScript.OnApplicationPause) and the
// achievements (NsGpgAchievementChecker), each as the game reaches them from its start.
public class SaveAndPauseTests
{
    /// <summary>
    /// The two save keys: Safe is read here with decryption, Unsafe as plain bytes.
    /// </summary>
    const string Safe = "ff_ck_SaveData_1", Unsafe = "ff_ck_SaveData_1_unsafe";

    /// <summary>
    /// Waits until the intro is current and its PlayButton is active, then two more seconds, so the
    /// intro has time to settle before clicks.
    /// </summary>
    static void ToIntro()
    {
        GameRun.WaitUntil(() => NsSingletonBehaviour<NsSceneManager>.instance.currSceneIndex == SceneType.IntroScene
            && Player.FindActive("PlayButton") != null, 30);
        GameRun.Do("wait 2");
    }

    static string Xml(string key, bool encrypted)
    {
        // Decrypts only when asked, then reads the bytes as UTF-8 XML text.
        byte[] bytes = (byte[])FFUtil.LoadBinaryFormat(key);
        return Encoding.UTF8.GetString(encrypted ? NsSecurity.DecryptDES(bytes) : bytes);
    }

    [Fact]
    public void SettingsAreSavedEncryptedAndTheLanguagePlainAndTheIntroReadsThemBack()
    {
        GameRun.Start();
        ToIntro();
        // The raw Safe bytes contain no "ROOT" tag, which shows the settings are stored encrypted;
        // only after decryption is the XML readable.
        Assert.DoesNotContain("ROOT", Encoding.UTF8.GetString((byte[])FFUtil.LoadBinaryFormat(Safe)));
        Assert.Contains("Version=\"8\"", Xml(Safe, true));
        Assert.Contains("Language=\"en\"", Xml(Unsafe, false));

        GameRun.Do("click SettingButton", "wait 1");
        Assert.True(Player.FindActive("SoundToggle").GetComponent<UIToggle>().value);
        GameRun.Do("click SoundToggle", "click LanguageButton", "wait 1");
        Transform grid = Player.FindActive("LangSelectPanel/ScrollView/Grid").transform;
        // Clicks the first language in the list, the one the next lines expect to set "ko".
        UICamera.Notify(grid.GetChild(0).gameObject, "OnClick", null);
        GameRun.Do("click LangSelectPanel/OkButton");
        Assert.Equal("ko", Localization.language);
        Assert.Contains("Language=\"ko\"", Xml(Unsafe, false));

        // The intro built anew (there and back from the rank screen) reads both saves again.
        GameRun.Do("click SettingPanel/CloseButton", "wait 1", "click RankingButton", "wait 3", "click ExitButton");
        // The intro built anew reads both saves again: sound stays off, and the first language
        // stays the one marked selected.
        ToIntro();
        GameRun.Do("click SettingButton", "wait 1", "click LanguageButton", "wait 1");
        Assert.False(Player.FindActive("SoundToggle").GetComponent<UIToggle>().value);
        grid = Player.FindActive("LangSelectPanel/ScrollView/Grid").transform;
        Assert.True(grid.GetChild(0).FindUI<UISprite>("SelectedSprite").enabled);
        Assert.False(grid.GetChild(1).FindUI<UISprite>("SelectedSprite").enabled);
    }

    [Fact]
    public void AnOlderSaveReadsOnlyItsOwnFieldsAndTheOldStoreIsDropped()
    {
        // A reset engine and a new temporary data folder mean no earlier save exists; the key
        // comes from GameRun.Licence so the encrypted save can be written and then read.
        EngineHost.Reset();
        EngineHost.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rank-save-" + System.Guid.NewGuid().ToString("N"));
        NsSecurity.SetKey(GameRun.Licence);
        FFUtil.SaveBinaryFormat("SaveData", new byte[] { 1 });
        FFUtil.SaveBinaryFormat(Safe, NsSecurity.EncryptDES(Encoding.UTF8.GetBytes(
            "<ROOT Version=\"7\" Sound=\"False\" BGM=\"True\" QualityIndex=\"0\" PushNotify=\"False\" AskRate=\"False\" QuestIndex=\"4\"><UsedCoupon Index0=\"C1\" /></ROOT>")));
        // The load finds the old "SaveData" store, which the next line checks is deleted, and
        // reads the version-7 XML.
        NsGameSaveData.NsDetail save = new NsGameSaveData().LoadSaveData();
        Assert.False(FFUtil.IsExistPlayerPrefs("SaveData"));
        Assert.False(save._isHearSound);
        Assert.Equal(0, save.qualityIndex);
        Assert.False(save._isNotificationPush);
        Assert.False(save._isAskRate);
        // QuestIndex="4" is in the saved XML, yet the field stays -1 because a version-7 save is
        // not read for it; UsedCoupon is still read.
        Assert.Equal(-1, save.questIndex);
        Assert.Equal(new[] { "C1" }, save.usedCoupon);
    }

    [Fact]
    public void PauseBelowTenPlayPowerSchedulesTheRefillNoticeAndReturnCancelsIt()
    {
        GameRun.Start();
        ToIntro();
        // A live reference to the notification list, so the later checks see what each pause and
        // resume adds or removes.
        var scheduled = AndroidNotificationManager.Instance.Scheduled;
        EngineHost.SendToAll("OnApplicationPause", true);
        // At the intro no notice is scheduled, while the next lines schedule one once a started
        // stage has used play power.
        Assert.Empty(scheduled);
        EngineHost.SendToAll("OnApplicationPause", false);

        // A stage started costs one play power: 9 left, the next in 600 s.
        GameRun.Do("click PlayButton", "wait 1", "click PlayGameButton");
        GameRun.WaitUntil(() => NsPlayPowerManager.instance.numBase == 9, 5);
        EngineHost.SendToAll("OnApplicationPause", true);
        // Exactly one notice, with the play-power-full id, due after the manager's remaining
        // charging time; the resume on the next line cancels it.
        AndroidNotificationBuilder notice = Assert.Single(scheduled);
        Assert.Equal((int)LocalPushType.NotifyPlayPowerFull, notice.Id);
        Assert.Equal(NsPlayPowerManager.instance.chargingTime, notice.Time);
        EngineHost.SendToAll("OnApplicationPause", false);
        Assert.Empty(scheduled);
    }

    // Stage 1 played without a tap: the goblins' hits end the player's life, the game-over achievement unlocks.
    [Fact]
    public void AGameOverUnlocksItsAchievement()
    {
        GameRun.Start();
        GameRun.WaitUntil(() => GooglePlayManager.Instance.loadedAuthToken.Length > 0, 30);
        // The account is made between sign-in and login so the login reads it; with the tutorial
        // step at End, the stage starts without the tutorial.
        PlayFabStandIn.CreateAccount(GooglePlayManager.Instance.loadedAuthToken).Data["gameStatus"] =
            NsStringUtil.FromArray(new[] { (int)TutorialStep.End, 0, 1, 0, 0 });
        ToIntro();
        GameRun.Do("click PlayButton", "wait 0.5", "click StageSelectPanel/PlayGameButton");
        GameRun.WaitUntil(() => NsMyInfo.instance.characterObject != null && NsMyInfo.instance.characterObject.IsDead(), 60);
        // A short wait lets the unlock reach the achievement list before it is read.
        GameRun.Do("wait 0.1");
        GPAchievement unlocked = Assert.Single(GooglePlayManager.Instance.Achievements, a => a.State == GPAchievementState.STATE_UNLOCKED);
        Assert.Equal("achievement_game_over", unlocked.Id);
    }

    // The goal rule, on the checker the game set up from the table: a combo below the goal unlocks nothing.
    [Fact]
    public void AnAchievementUnlocksOnceItsGoalIsReached()
    {
        GameRun.Start();
        ToIntro();
        var achievements = GooglePlayManager.Instance.Achievements;
        // A combo of 2 unlocks nothing; a combo of 4 unlocks achievement_combo_3 and no other.
        NsGpgAchievementChecker.instance.Check(GpgAchievementType.Combo, 2);
        GameRun.Do("wait 0.1");
        Assert.DoesNotContain(achievements, a => a.State == GPAchievementState.STATE_UNLOCKED);
        NsGpgAchievementChecker.instance.Check(GpgAchievementType.Combo, 4);
        GameRun.Do("wait 0.1");
        GPAchievement unlocked = Assert.Single(achievements, a => a.State == GPAchievementState.STATE_UNLOCKED);
        Assert.Equal("achievement_combo_3", unlocked.Id);
    }
}

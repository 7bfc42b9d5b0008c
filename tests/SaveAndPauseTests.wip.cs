using System.Text;
using SelveTia;
using UnityEngine;
using Xunit;

// The local save (NsGameSaveData), the refill notice on pause (NsMainScript.OnApplicationPause) and the
// achievements (NsGpgAchievementChecker), each as the game reaches them from its start.
public class SaveAndPauseTests
{
    const string Safe = "ff_ck_SaveData_1", Unsafe = "ff_ck_SaveData_1_unsafe";

    static void ToIntro()
    {
        GameRun.WaitUntil(() => NsSingletonBehaviour<NsSceneManager>.instance.currSceneIndex == SceneType.IntroScene
            && Player.FindActive("PlayButton") != null, 30);
        GameRun.Do("wait 2");
    }

    static string Xml(string key, bool encrypted)
    {
        byte[] bytes = (byte[])FFUtil.LoadBinaryFormat(key);
        return Encoding.UTF8.GetString(encrypted ? NsSecurity.DecryptDES(bytes) : bytes);
    }

    [Fact]
    public void SettingsAreSavedEncryptedAndTheLanguagePlainAndBothComeBackOnTheNextStart()
    {
        GameRun.Start();
        ToIntro();
        Assert.DoesNotContain("ROOT", Encoding.UTF8.GetString((byte[])FFUtil.LoadBinaryFormat(Safe)));
        Assert.Contains("Version=\"8\"", Xml(Safe, true));
        Assert.Contains("Language=\"en\"", Xml(Unsafe, false));

        GameRun.Do("click SettingButton", "wait 1", "click SoundToggle", "click LanguageButton", "wait 1");
        Transform grid = Player.FindActive("LangSelectPanel/ScrollView/Grid").transform;
        UICamera.Notify(grid.GetChild(0).gameObject, "OnClick", null);
        GameRun.Do("click LangSelectPanel/OkButton");
        Assert.Equal("ko", Localization.language);
        Assert.Contains("Language=\"ko\"", Xml(Unsafe, false));

        // The next start on the same device: GameRun.Start's first frame reads no save, so the
        // data folder can be put back before the game looks at it.
        string device = EngineHost.PersistentDataPath;
        GameRun.Start();
        EngineHost.PersistentDataPath = device;
        ToIntro();
        Assert.Equal("ko", Localization.language);
        Assert.False(NsGameSaveData.instance.LoadSaveData()._isHearSound);
    }

    [Fact]
    public void PauseBelowTenPlayPowerSchedulesTheRefillNoticeAndReturnCancelsIt()
    {
        GameRun.Start();
        ToIntro();
        var scheduled = AndroidNotificationManager.Instance.Scheduled;
        EngineHost.SendToAll("OnApplicationPause", true);
        Assert.Empty(scheduled);
        EngineHost.SendToAll("OnApplicationPause", false);

        // A stage started costs one play power: 9 left, the next in 600 s.
        GameRun.Do("click PlayButton", "wait 1", "click PlayGameButton");
        GameRun.WaitUntil(() => NsPlayPowerManager.instance.numBase == 9, 5);
        EngineHost.SendToAll("OnApplicationPause", true);
        AndroidNotificationBuilder notice = Assert.Single(scheduled);
        Assert.Equal((int)LocalPushType.NotifyPlayPowerFull, notice.Id);
        Assert.Equal(NsPlayPowerManager.instance.chargingTime, notice.Time);
        EngineHost.SendToAll("OnApplicationPause", false);
        Assert.Empty(scheduled);
    }

    [Fact]
    public void AnAchievementUnlocksOnceItsGoalIsReached()
    {
        GameRun.Start();
        ToIntro();
        var achievements = GooglePlayManager.Instance.Achievements;
        NsGpgAchievementChecker.instance.Check(GpgAchievementType.Combo, 2);
        GameRun.Do("wait 0.1");
        Assert.DoesNotContain(achievements, a => a.State == GPAchievementState.STATE_UNLOCKED);
        NsGpgAchievementChecker.instance.Check(GpgAchievementType.Combo, 4);
        GameRun.Do("wait 0.1");
        GPAchievement unlocked = Assert.Single(achievements, a => a.State == GPAchievementState.STATE_UNLOCKED);
        Assert.Equal("achievement_combo_3", unlocked.Id);
    }
}

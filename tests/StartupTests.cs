/*
 * Runs the licensed start and checks that, while still on the logo scene, the tables are loaded,
 * the security key is set and the login's currencies and constants have reached the game before
 * the intro follows.
 */
using System.Reflection;
using PlayFab;
using UnityEngine;
using Xunit;

public class StartupTests
{
    /// <summary>
    /// Reads NsSecurity's private static _key by reflection; a non-null value shows the licence key
    /// was set.
    /// </summary>
    static byte[] Key() => (byte[])typeof(NsSecurity).GetField("_key", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    // Awake, the locale, sign-in, the server's login with the licence, the tables, InitializeFinish, logo to intro.
    [Fact]
    public void BehindTheLicenceTheGameStartsUp()
    {
        GameRun.Start();
        GameRun.WaitUntil(() => NsScriptManager.instance.IsAlreadyLoaded(), 10f);
        Assert.Equal(SceneType.LogoScene, NsSceneManager.instance.currSceneIndex);

        Assert.Equal("en", Localization.language);
        Assert.NotNull(Key());
        Assert.Equal("Klaizard", NsScriptManager.instance.GetCharacterScript(10).name);
        Assert.Equal(PlayFabStandIn.CurrentAccount.GetCurrency("GM"), NsMyInfo.instance.money);
        Assert.Equal(PlayFabStandIn.CurrentAccount.GetCurrency("JW"), NsMyInfo.instance.jewel);
        Assert.Equal(PlayFabStandIn.CurrentAccount.GetCurrency("PP"), NsPlayPowerManager.instance.numBase);
        Assert.NotNull(NsScoreManager.instance);
        // The play constant's hit-stiff time has been copied into NsDefine during start-up.
        Assert.Equal(NsPlayConstant.instance.globalHitStiffTime, NsDefine.GlobalStiffTime);

        GameRun.WaitUntil(() => NsSceneManager.instance.currSceneIndex == SceneType.IntroScene, 10f);
    }
}

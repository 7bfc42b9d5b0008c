using PlayFab;
using UnityEngine;
using Xunit;

// The start-up login on the PlayFab stand-in (billing and ads are tried through the store screen in IntroTests).
public class ServiceTests
{
    // The start, up to the moment the login request is on its way to the stand-in server.
    static string StartUntilLoginSent()
    {
        GameRun.Start();
        GameRun.WaitUntil(() => PlayFabStandIn.PendingReplies > 0 && GooglePlayManager.Instance.loadedAuthToken.Length > 0, 5f);
        return GooglePlayManager.Instance.loadedAuthToken;
    }

    static void LoggedIn()
    {
        GameRun.WaitUntil(() => PlayFabClientAPI.IsClientLoggedIn() && PlayFabStandIn.PendingReplies == 0, 5f);
    }

    [Fact]
    public void StartUpLoginHandsTheServersPayloadToTheGame()
    {
        string token = StartUntilLoginSent();
        PlayFabAccount account = PlayFabStandIn.CreateAccount(token);   // a returning player
        account.DisplayName = "Knight";
        account.SetCurrency("GM", 1200);
        account.SetCurrency("JW", 30);
        account.SetCurrency("PP", 4);
        PlayFabStandIn.SetTitleData("LocalPushCoupon", "WELCOME");
        LoggedIn();

        Assert.Equal("Knight", NsMyInfo.instance.nickName);
        Assert.Equal(1200, NsMyInfo.instance.money);
        Assert.Equal(30, NsMyInfo.instance.jewel);
        Assert.Equal("WELCOME", NsMyInfo.instance.localPushCoupon);
        Assert.Equal(4, NsPlayPowerManager.instance.numBase);
        Assert.InRange(NsPlayPowerManager.instance.chargingTime, 590, 600);
        Assert.Equal(account.Data["deviceInfo"], SystemInfo.deviceModel + " / " + SystemInfo.operatingSystem);
    }
}

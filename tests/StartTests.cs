using System.IO;
using System.Reflection;
using PlayFab;
using UnityEngine;
using Xunit;

public class StartTests
{
    // The README's start: the logo flow signs in and logs in to the stand-in server, which serves
    // no licence, so the tables stay closed.
    [Fact]
    public void TheReadmeStartLogsInAndStaysBehindTheLicence()
    {
        GameRun.Fresh();
        StringWriter output = new StringWriter();
        Player.Run(new StringReader("wait 5\nscreen\nquit\n"), output, new string[0], 3600);

        Assert.Contains("--- screen: ", output.ToString());
        Assert.True(NsPlayfabManager.instance.isConntected);
        Assert.Single(PlayFabStandIn.Accounts);
        Assert.Null(typeof(NsSecurity).GetField("_key", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        Assert.False(NsScriptManager.instance.IsAlreadyLoaded());
        Assert.Null(NsScoreManager.instance);
    }

    // Without the network permissions the logo asks first in the global dialog box; its OK button,
    // clicked by name, requests them and the flow goes on to the login.
    [Fact]
    public void ThePermissionDialogsOkRequestsThemAndTheLoginFollows()
    {
        GameRun.Fresh();
        Player.Start(new string[0]);
        PermissionsManager.TestSetGranted(AN_Permission.INTERNET, false);
        StringWriter output = new StringWriter();
        Player.Execute("wait 2", output);
        Player.Execute("screen", output);

        Assert.Contains("--- screen: LogoScene ---", output.ToString());
        Assert.Contains("/DialogBoxUIPrefab(Clone)/ContentLabel: " + Localization.Get("InfoPermission"), output.ToString());
        Assert.Contains("/DialogBoxUIPrefab(Clone)/OkSingleButton", output.ToString());
        Assert.Null(PlayFabStandIn.CurrentAccount);

        Player.Execute("click OkSingleButton", output);
        Player.Execute("wait 1", output);

        Assert.False(NsGlobalScreenUI.instance.IsOpenedDialogBox());
        Assert.True(PermissionsManager.IsPermissionGranted(AN_Permission.INTERNET));
        Assert.NotNull(PlayFabStandIn.CurrentAccount);
    }
}

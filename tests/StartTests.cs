using System;
using System.IO;
using System.Reflection;
using PlayFab;
using UnityEngine;
using Xunit;

public class StartTests
{
    // As a new process: the last game gone, no key, no game managers, a fresh stand-in server and data folder.
    static void Fresh()
    {
        EngineHost.Reset();
        typeof(NsSecurity).GetField("_key", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        foreach (Type t in typeof(NsScriptManager).Assembly.GetTypes())
        {
            Type b = t.BaseType;
            if (b != null && b.IsGenericType && b.GetGenericTypeDefinition() == typeof(NsSingletonManaged<>))
                b.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        PlayFabStandIn.Reset();
        if (Path.GetFileName(EngineHost.PersistentDataPath).StartsWith("start-") && Directory.Exists(EngineHost.PersistentDataPath))
            Directory.Delete(EngineHost.PersistentDataPath, true);
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
    }

    // The README's start: the logo flow signs in and logs in to the stand-in server, which serves
    // no licence, so the tables stay closed.
    [Fact]
    public void TheReadmeStartLogsInAndStaysBehindTheLicence()
    {
        Fresh();
        StringWriter output = new StringWriter();
        Player.Run(new StringReader("wait 5\nscreen\nquit\n"), output, new string[0], 3600);

        Assert.Contains("--- screen: ", output.ToString());
        Assert.True(NsPlayfabManager.instance.isConntected);
        Assert.Single(PlayFabStandIn.Accounts);
        Assert.Null(typeof(NsSecurity).GetField("_key", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        Assert.False(NsScriptManager.instance.IsAlreadyLoaded());
    }

    // Without the network permissions the logo asks first in the global dialog box; its OK button,
    // clicked by name, requests them and the flow goes on to the login.
    [Fact]
    public void ThePermissionDialogsOkRequestsThemAndTheLoginFollows()
    {
        Fresh();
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

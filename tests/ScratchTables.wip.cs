using System;
using System.IO;
using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

public class ScratchTables
{
    [Fact]
    public void Trace()
    {
        var w = new StreamWriter("/tmp/tables-trace.txt") { AutoFlush = true };
        Console.SetOut(w);
        GameRun.Start();
        for (int i = 0; i < 12; i++)
        {
            w.WriteLine("t=" + i + " scene=" + (NsSceneManager.instance != null ? NsSceneManager.instance.currSceneIndex.ToString() : "-") + " acct=" + (PlayFabStandIn.CurrentAccount != null) + " loaded=" + (NsScriptManager.instance != null && NsScriptManager.instance.IsAlreadyLoaded()) + " lang=" + Localization.language);
            EngineHost.Run(1f);
        }
        Player.PrintScreen(w);
        w.Close();
    }
}

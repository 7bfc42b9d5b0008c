using System;
using UnityEngine;
using Xunit;
public class ScratchUnitTests
{
    [Fact]
    public void Scratch()
    {
        var w = new System.IO.StreamWriter("/tmp/unit-scratch.txt"); w.AutoFlush = true; Console.SetOut(w);
        GameRun.Start();
        for (int i = 0; i < 200; i++)
        {
            EngineHost.Step();
            Console.WriteLine("frame " + EngineHost.Frame + " tok " + GooglePlayManager.Instance.loadedAuthToken + " pend " + PlayFab.PlayFabStandIn.PendingReplies + " conn " + GooglePlayConnection.Instance.IsConnected + " login " + PlayFab.PlayFabClientAPI.IsClientLoggedIn());
        }
    }
}

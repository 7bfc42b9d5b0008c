using System;
using PlayFab;
using UnityEngine;
using Xunit;

// The play scene's jobs (issue 8): the scene flow into play and out, a played stage, fever, the boss command,
// the player's death, continue and game over, through the Player's loop and the screens' buttons.
public class PlayTests
{
    static PlayFabAccount _account;

    static NsPlayScene Scene => NsSceneManager.instance.curScene as NsPlayScene;

    // Logo, intro, the stage select's play button, loading, play. The account is made before the login reads it:
    // the tutorial already played, so the stage begins at once.
    static void Play(int money = 0)
    {
        GameRun.Start();
        GameRun.WaitUntil(() => GooglePlayManager.Instance.loadedAuthToken.Length > 0, 30);
        _account = PlayFabStandIn.CreateAccount(GooglePlayManager.Instance.loadedAuthToken);
        _account.DisplayName = "Tester";
        _account.SetCurrency("GM", money);
        _account.Data["gameStatus"] = NsStringUtil.FromArray(new[] { (int)TutorialStep.End, 0, 1, 0, 0 });
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsIntroScene && NsGUIManager.instance.introSceneUI != null, 60);
        GameRun.Do("wait 1", "click PlayButton", "wait 0.5", "click StageSelectPanel/PlayGameButton");
        GameRun.WaitUntil(() => Scene != null, 20);
    }

    [Fact]
    public void Scratch()
    {
        var w = new System.IO.StreamWriter("/tmp/play-out.txt") { AutoFlush = true };
        Console.SetOut(w);
        try
        {
            Play();
            for (int i = 0; i < 12; i++)
            {
                NsNPCObject npc = null;
                GameRun.WaitUntil(() => { foreach (NsCharacterObject o in NsClientObjectManager.instance.characterList) if (o is NsNPCObject n && n.stateManager.GetCurrStateType() == GameObjectState.ATTACK && n.aniManager.GetTime() > 0.8f) { npc = n; return true; } return false; }, 30);
                GameRun.Do("tap", "wait 0.5");
                string c = "";
                foreach (NsCharacterObject o in NsClientObjectManager.instance.characterList)
                    c += string.Format(" [{0} {1} {2} hp={3} pos={4} ani={5:F2}]", o.name, o.stateManager.GetCurrStateType(), o is NsNPCObject n && n.aimanager != null ? "ai" : "", o.GetStatusValue(StatusType.HP), o.position, o.aniManager.GetTime());
                Console.WriteLine("t={0:F1} score={1} combo={2} money={3}{4}", Time.time, NsScoreManager.instance.score, NsScoreManager.instance.combo, NsScoreManager.instance.money, c);
            }
        }
        finally { GameRun.Do("screen"); w.Flush(); }
    }
}

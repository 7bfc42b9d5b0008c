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
        Play();
        GameRun.Do("wait 20", "screen");
    }
}

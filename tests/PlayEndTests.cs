using UnityEngine;
using Xunit;
using static PlayRun;

// The ends of a stage's play, on the branches the played-stage tests (PlayTests) leave:
// a Perfect kill's share of the fever gauge, the chargers left at fever's end and the last stage's all clear,
// a boss command failed by a tap outside its window and a tap after its last window, and the dead menu's
// refused money continue and its exit to game over, which keeps a better earlier score on the leaderboard.
public class PlayEndTests
{
    static int NumAlive()
    {
        return NsClientObjectManager.instance.characterList.FindAll(o => o is NsNPCObject && !o.IsDead()).Count;
    }

    // A tap in the window's last frames (the Perfect row, critical) starts a crazy combo; the kill then fills the
    // fever gauge by one and a half of a plain kill's share (FeverComboScore 20 of 100 points).
    [Fact]
    public void APerfectKillFillsTheFeverGaugeByOneAndAHalfShares()
    {
        Play(cleared: 1);
        NsNPCObject goblin = AttackAt(1.4f);
        GameRun.Do("tap");
        Assert.Equal(1, Score.crazyCombo);
        GameRun.WaitUntil(() => goblin.IsDead(), 3);
        Assert.Equal(0.3f, Score.feverGaugeRate, 3);
        Assert.Equal(1, Score.maxCrazyCombo);
        Assert.False(Hero.isFeverMode);
    }

    // Stage 2 (the last, bought from the stage select): five kills start fever; with no tap the chargers pile up, and
    // at fever's end the game puts them down unpaid (no money, no score); the wave goes on to the stage's end, and with
    // no next map the game is all cleared: the score is saved to the leaderboard and the rank screen follows.
    [Fact]
    public void FeverEndPutsItsChargersDownUnpaidAndTheLastStageIsAllCleared()
    {
        Play(money: 100, stage: 2, cleared: 2);
        for (int i = 0; i < 5; i++)
        {
            NsNPCObject goblin = AttackAt(1.0f);
            GameRun.Do("tap");
            GameRun.WaitUntil(() => goblin.IsDead(), 3);
        }
        Assert.True(Hero.isFeverMode);
        float money = Score.money;
        int score = Score.score, chargers = 0;
        GameRun.WaitUntil(() => { chargers = System.Math.Max(chargers, NumAlive()); return !Hero.isFeverMode; }, 15);
        Assert.True(chargers > 1);
        Assert.Equal(0, NumAlive());
        Assert.Equal(money, Score.money);
        Assert.Equal(score, Score.score);

        GameRun.WaitUntil(() => Shown("StageResult"), 5);
        GameRun.WaitUntil(() => Shown("AllClearTextLabel"), 10);
        Assert.Equal(1, NsMyInfo.instance.GetGameStatus(GameStatusType.IsAllCleared));
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsRankScene, 15);
        Assert.Equal(score, Account.Statistics[NsPlayfabDefine.StatScore]);
        Assert.Equal((int)money, Account.GetCurrency("GM"));
    }

    // Kills the stage's goblins with taps in their windows, then hits the boss until the hit that would kill it opens
    // the command bar for input.
    static NsNPCObject BossCommand()
    {
        while (!Scene.isCurrentBoss)
        {
            AttackAt(1.0f);
            GameRun.Do("tap", "wait 0.5");
        }
        NsNPCObject boss;
        do
        {
            boss = AttackAt(1.0f);
            GameRun.Do("tap", "wait 0.5");
        } while (!Scene.isBossCommandMode);
        GameRun.WaitUntil(() => Scene.isBossCommandModeUserInput, 5);
        return boss;
    }

    // The boss command: a tap before the first window fails it at once: the bar's first mark turns red, time runs
    // at full speed again, the boss fights on, and its death pays the stage's clear score but no command score.
    [Fact]
    public void BossCommandTappedOutsideItsWindowFailsAndPaysNoCommandScore()
    {
        Play(cleared: 1);
        NsNPCObject boss = BossCommand();
        Assert.True(NsGUIManager.instance.playSceneUI.GetCurrentBossCommandTime() < NsScriptManager.instance.GetBossCommandScript(0).timesInfo[0].beginTime);

        GameRun.Do("tap");
        Assert.True(Scene.isFailedToBossCommand);
        Assert.False(Scene.isBossCommandMode);
        Assert.Equal(Color.red, Player.FindActive("BossCommand/timing0").GetComponent<UISprite>().color);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, Score.combo);

        AttackAt(1.0f);
        GameRun.Do("tap");
        GameRun.WaitUntil(() => boss.IsDead(), 3);
        GameRun.WaitUntil(() => Shown("StageResult"), 10);
        Assert.Equal("0", Text("BossCmdScoreLabel"));
        Assert.Equal((NsPlayConstant.instance.StageClearScore * boss.property.difficulty).ToString(), Text("StageClearScoreLabel"));
    }

    // A tap after the last window is judged, while the success is shown, judges nothing (no read past the windows'
    // list, no exception in the play scene's Update) and the command stays a success.
    [Fact]
    public void BossCommandIgnoresATapAfterItsLastWindow()
    {
        Play(cleared: 1);
        BossCommand();
        foreach (NsBossCommandScript.NsTimeSet t in NsScriptManager.instance.GetBossCommandScript(0).timesInfo)
        {
            GameRun.WaitUntil(() => NsGUIManager.instance.playSceneUI.GetCurrentBossCommandTime() >= (t.beginTime + t.endTime) / 2, 10);
            GameRun.Do("tap");
        }
        System.IO.TextWriter console = System.Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        GameRun.Do("wait 0.1", "tap");
        System.Console.SetOut(console);
        Assert.True(Scene.isBossCommandModeUserInput);
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.False(Scene.isFailedToBossCommand);
    }

    // Dead with no money: the money continue is refused (nothing charged, the dead menu stays); its game-over button
    // ends the game: the leaderboard keeps the account's better earlier score and gets the missing max combo, the
    // stage's money is paid in, and the rank screen follows.
    [Fact]
    public void DeadMenuRefusesAContinueWhenShortAndItsExitKeepsABetterScore()
    {
        Play(cleared: 1, bestScore: 99999);
        NsNPCObject goblin = AttackAt(1.0f);
        GameRun.Do("tap");
        GameRun.WaitUntil(() => goblin.IsDead(), 3);
        GameRun.WaitUntil(() => Hero.IsDead(), 60);
        GameRun.WaitUntil(() => Shown("DeadUI"), 5);
        Assert.Equal("x " + NsPlayConstant.instance.CoinPriceContinue, Text("ContinuePriceLabel"));

        GameRun.Do("click ContinueMoneyButton", "wait 0.5");
        Assert.True(NsGlobalScreenUI.instance.IsOpenedDialogBox());
        Assert.True(Shown("DeadUI"));
        Assert.Equal(0, Account.GetCurrency("GM"));
        GameRun.Do("key Escape", "wait 0.5", "click GameOverButton");
        Assert.False(Shown("Continue"));
        GameRun.WaitUntil(() => Shown("ScoreResult"), 3);
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsRankScene, 15);
        Assert.Equal(99999, Account.Statistics[NsPlayfabDefine.StatScore]);
        Assert.Equal(1, Account.Statistics["Combo"]);
        Assert.Equal(10, Account.GetCurrency("GM"));
        Assert.Equal(10, NsMyInfo.instance.money);
    }
}

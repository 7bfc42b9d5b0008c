using PlayFab;
using UnityEngine;
using Xunit;

// The ends of a stage's play (issue 8, last bullet), on the branches the played-stage tests (PlayTests) leave:
// a Perfect kill's share of the fever gauge, a boss command failed by a tap outside its window, and the dead
// menu's refused money continue and its exit to game over, which keeps a better earlier score on the leaderboard.
public class PlayEndTests
{
    static PlayFabAccount _account;

    static NsPlayScene Scene => NsSceneManager.instance.curScene as NsPlayScene;
    static NsCharacterObject Hero => NsMyInfo.instance.characterObject;
    static NsScoreManager Score => NsScoreManager.instance;

    // Logo, intro, the stage select's play button, loading, play; the tutorial already played.
    static void Play(int money = 0, int bestScore = 0)
    {
        GameRun.Start();
        GameRun.WaitUntil(() => GooglePlayManager.Instance.loadedAuthToken.Length > 0, 30);
        _account = PlayFabStandIn.CreateAccount(GooglePlayManager.Instance.loadedAuthToken);
        _account.DisplayName = "Tester";
        _account.SetCurrency("GM", money);
        if (bestScore > 0)
            _account.Statistics[NsPlayfabDefine.StatScore] = bestScore;
        _account.Data["gameStatus"] = NsStringUtil.FromArray(new[] { (int)TutorialStep.End, 0, 1, 0, 0 });
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsIntroScene && NsGUIManager.instance.introSceneUI != null, 60);
        GameRun.Do("wait 1", "click PlayButton", "wait 0.5", "click StageSelectPanel/PlayGameButton");
        GameRun.WaitUntil(() => Scene != null, 20);
    }

    static NsNPCObject Npc()
    {
        foreach (NsCharacterObject o in NsClientObjectManager.instance.characterList)
            if (o is NsNPCObject n && !n.IsDead())
                return n;
        return null;
    }

    // The NPC's next attack at the given animation time (Attack: TimingEasyBegin 0.5, the Perfect frames from 1.3, attack 1.5).
    static NsNPCObject AttackAt(float time)
    {
        NsNPCObject npc = null;
        GameRun.WaitUntil(() => (npc = Npc()) == null || npc.stateManager.GetCurrStateType() != GameObjectState.ATTACK, 30);
        GameRun.WaitUntil(() => (npc = Npc()) != null && npc.stateManager.GetCurrStateType() == GameObjectState.ATTACK
            && npc.aniManager.GetTime() >= time, 30);
        return npc;
    }

    static bool Shown(string name) => Player.FindActive(name) != null;

    static string Text(string name) => Player.FindActive(name).GetComponent<UILabel>().text;

    // A tap in the window's last frames (the Perfect row, critical) starts a crazy combo; the kill then fills the
    // fever gauge by one and a half of a plain kill's share (FeverComboScore 20 of 100 points).
    [Fact]
    public void APerfectKillFillsTheFeverGaugeByOneAndAHalfShares()
    {
        Play();
        NsNPCObject goblin = AttackAt(1.4f);
        GameRun.Do("tap");
        Assert.Equal(1, Score.crazyCombo);
        GameRun.WaitUntil(() => goblin.IsDead(), 3);
        Assert.Equal(0.3f, Score.feverGaugeRate, 3);
        Assert.Equal(1, Score.maxCrazyCombo);
        Assert.False(Hero.isFeverMode);
    }

    // The boss command: a tap before the first window fails it at once: the bar's first mark turns red, time runs
    // at full speed again, the boss fights on, and its death pays the stage's clear score but no command score.
    [Fact]
    public void BossCommandTappedOutsideItsWindowFailsAndPaysNoCommandScore()
    {
        Play();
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

    // Dead with no money: the money continue is refused (nothing charged, the dead menu stays); its game-over button
    // ends the game: the leaderboard keeps the account's better earlier score and gets the missing max combo, the
    // stage's money is paid in, and the rank screen follows.
    [Fact]
    public void DeadMenuRefusesAContinueWhenShortAndItsExitKeepsABetterScore()
    {
        Play(bestScore: 99999);
        NsNPCObject goblin = AttackAt(1.0f);
        GameRun.Do("tap");
        GameRun.WaitUntil(() => goblin.IsDead(), 3);
        GameRun.WaitUntil(() => Hero.IsDead(), 60);
        GameRun.WaitUntil(() => Shown("DeadUI"), 5);
        Assert.Equal("x " + NsPlayConstant.instance.CoinPriceContinue, Text("ContinuePriceLabel"));

        GameRun.Do("click ContinueMoneyButton", "wait 0.5");
        Assert.True(NsGlobalScreenUI.instance.IsOpenedDialogBox());
        Assert.True(Shown("DeadUI"));
        Assert.Equal(0, _account.GetCurrency("GM"));
        GameRun.Do("key Escape", "wait 0.5", "click GameOverButton");
        Assert.False(Shown("Continue"));
        GameRun.WaitUntil(() => Shown("ScoreResult"), 3);
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsRankScene, 15);
        Assert.Equal(99999, _account.Statistics[NsPlayfabDefine.StatScore]);
        Assert.Equal(1, _account.Statistics["Combo"]);
        Assert.Equal(10, _account.GetCurrency("GM"));
        Assert.Equal(10, NsMyInfo.instance.money);
    }
}

using UnityEngine;
using Xunit;
using static PlayRun;

// The play scene's jobs: the scene flow into play and out, a played stage (waves, timing taps, the hit,
// score, death, stage clear), fever, the boss command, the player's death with continue and game over.
public class PlayTests
{
    // Logo, intro, loading, play: the map scene and the game mode's UI scene are loaded, the player (character 10)
    // stands under the main camera; the pause menu's quit, confirmed in the dialog box, loads the intro again.
    [Fact]
    public void SceneFlowEntersPlayAndLeavesByThePauseMenu()
    {
        Play();
        Assert.Equal(SceneType.LoadingScene, NsSceneManager.instance.prevSceneIndex);
        Assert.NotNull(GameObject.Find("PlaySceneScript").GetComponent<FFNpcSpawnManager>());
        Assert.NotNull(NsGUIManager.instance.playSceneUI);
        Assert.Equal("Main Camera", NsCameraManager.instance.currCamera.name);
        Assert.Equal(10, Hero.property.index);
        Assert.Equal("FieldMap", NsRoomManager.instance.currMapScript.sceneName);

        GameRun.Do("wait 3", "click StopButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("PauseUI"));
        GameRun.Do("click QuitButton", "click OkButton");
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsIntroScene, 10);
        Assert.Equal(1f, Time.timeScale);
    }

    // The play scene's tutorial handler leaves with it: after a play, closing the intro's how-to-play panel keeps
    // the intro, the tutorial step and the time scale as they were.
    [Fact]
    public void TutorialClosedOnTheIntroAfterAPlayRunsNoPlayHandler()
    {
        Play(tutorial: TutorialStep.FeverMode);
        GameRun.Do("wait 3", "click StopButton", "click QuitButton", "click OkButton");
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsIntroScene && NsGUIManager.instance.introSceneUI != null, 20);
        GameRun.Do("wait 1", "click SettingButton", "wait 1", "click HowToPlayButton", "wait 0.3", "click CloseButton", "wait 1");
        Assert.True(NsSceneManager.instance.curScene is NsIntroScene);
        Assert.Equal((int)TutorialStep.FeverMode, NsMyInfo.instance.GetGameStatus(GameStatusType.IsPlayedTutorial));
        Assert.Equal(1f, Time.timeScale);
    }

    // Stage 1: a goblin wave twice, then the boss. A tap before the attack's timing window is TooEarly and a missed
    // window is TooLate: both let the hit land on the player and break the combo. A tap inside it succeeds: the
    // player strikes, the goblin dies, score, combo and money are counted. The boss ends the stage: the next stage loads.
    [Fact]
    public void PlayedStageJudgesTapsAndClearsToTheNextStage()
    {
        Play();
        NsNPCObject goblin = AttackAt(0.2f);
        Assert.Equal("Goblin", goblin.property.name);
        GameRun.Do("tap");
        Assert.True(Shown("TooEarlyLabel"));
        GameRun.WaitUntil(() => Hero.GetStatusValue(StatusType.HP) == 4, 5);

        AttackAt(1.0f);
        Assert.True(Scene.IsExistTiming());
        Assert.True(Shown("TimingNoticeSprite"));
        GameRun.Do("tap", "wait 0.1");
        Assert.Equal(GameObjectState.ATTACK, Hero.stateManager.GetCurrStateType());
        GameRun.WaitUntil(() => goblin.IsDead(), 3);
        Assert.Equal(1, Score.combo);
        Assert.True(Score.score > 0);
        Assert.Equal(10f, Score.money);
        GameRun.WaitUntil(() => Player.FindActive("ScoreLabel").GetComponent<UILabel>().text == Score.score.ToString(), 3);

        goblin = AttackAt(1.6f);
        GameRun.WaitUntil(() => Shown("TooLateAttackLabel"), 2);
        Assert.Equal(0, Score.combo);
        Assert.Equal(3f, Hero.GetStatusValue(StatusType.HP));
        AttackAt(1.0f);
        GameRun.Do("tap");
        GameRun.WaitUntil(() => goblin.IsDead(), 3);
        Assert.Equal(20f, Score.money);

        NsNPCObject boss = HitBossToItsCommand();
        GameRun.WaitUntil(() => !Scene.isBossCommandMode, 10);
        Assert.True(Scene.isFailedToBossCommand);
        AttackAt(1.0f);
        GameRun.Do("tap");
        int score = Score.score;
        GameRun.WaitUntil(() => boss.IsDead(), 3);
        Assert.Equal(score + NsPlayConstant.instance.StageClearScore * boss.property.difficulty, Score.score);
        GameRun.WaitUntil(() => Shown("StageResult"), 10);
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsLoadingScene, 15);
        GameRun.WaitUntil(() => Scene != null && Npc() != null, 30);
        Assert.Equal(1, NsMyInfo.instance.currentStage);
        Assert.Equal(1, NsMyInfo.instance.GetGameStatus(GameStatusType.BestClearedStage));
    }

    // Fever: stage 2, bought from the stage select, sends goblins one by one; each kill fills the fever gauge and
    // the fifth starts fever mode: the player runs, goblins charge in and any tap strikes, each kill scoring; when
    // the player's fever time is over the mode ends and the gauge is empty.
    [Fact]
    public void FeverModeFollowsAFullGaugeAndEndsAfterItsTime()
    {
        Play(money: 100, stage: 2, cleared: 2);
        Assert.Equal(1, NsMyInfo.instance.currentStage);
        Assert.Equal(0, Account.GetCurrency("GM"));
        for (int i = 0; i < 5; i++)
        {
            Assert.False(Hero.isFeverMode);
            NsNPCObject goblin = AttackAt(1.0f);
            GameRun.Do("tap");
            GameRun.WaitUntil(() => goblin.IsDead(), 3);
            Assert.Equal((i + 1) * 0.2f, Score.feverGaugeRate, 3);
        }
        Assert.True(Hero.isFeverMode);
        GameRun.WaitUntil(() => Shown("FeverModeEffect") && Npc() != null, 5);
        int score = Score.score;
        for (int i = 0; i < 8; i++)
            GameRun.Do("tap", "wait 0.4");
        Assert.True(Score.score > score);
        GameRun.WaitUntil(() => !Hero.isFeverMode, 15);
        Assert.Equal(0f, Score.feverGaugeRate);
    }

    // The boss command: the hit that would kill the boss slows time and opens the command bar; a tap inside each of
    // the stage's windows succeeds, the player finishes the boss, which pays the command's and the stage's scores.
    [Fact]
    public void BossCommandTappedInItsWindowsFinishesTheBoss()
    {
        Play();
        NsNPCObject boss = HitBossToItsCommand();
        GameRun.WaitUntil(() => Scene.isBossCommandModeUserInput, 5);
        Assert.True(Time.timeScale < 1f);
        Assert.True(Shown("BossCommand"));
        foreach (NsBossCommandScript.NsTimeSet t in NsScriptManager.instance.GetBossCommandScript(0).timesInfo)
        {
            GameRun.WaitUntil(() => NsGUIManager.instance.playSceneUI.GetCurrentBossCommandTime() >= (t.beginTime + t.endTime) / 2, 10);
            GameRun.Do("tap");
        }
        int before = Score.score;
        GameRun.WaitUntil(() => boss.IsDead(), 10);
        Assert.False(Scene.isFailedToBossCommand);
        Assert.Equal(before + (NsPlayConstant.instance.BossCommandSuccessScore + NsPlayConstant.instance.StageClearScore) * boss.property.difficulty, Score.score);
    }

    // The player's death: the dead menu offers a continue. With no ad ready the ad continue revives at once; the
    // next one is paid with money on the server; with none left the game is over: the score goes to the
    // leaderboard, the result shows, the rank screen follows, and its exit button leads back to the intro.
    [Fact]
    public void DeathContinuesWithAnAdAndWithMoneyThenGameOverGoesToTheRankScreen()
    {
        Play(money: 150);
        NsNPCObject goblin = AttackAt(1.0f);
        GameRun.Do("tap");
        GameRun.WaitUntil(() => goblin.IsDead(), 3);
        int score = Score.score;
        int money = (int)Score.money;

        Die();
        GameRun.Do("click ContinueAdsButton", "wait 3");
        Assert.False(Shown("DeadUI"));
        Assert.Equal(GameObjectState.IDLE, Hero.stateManager.GetCurrStateType());

        Die();
        GameRun.Do("click ContinueMoneyButton");
        GameRun.WaitUntil(() => !Shown("DeadUI"), 2);
        Assert.Equal(150 - NsPlayConstant.instance.CoinPriceContinue, Account.GetCurrency("GM"));
        Assert.Equal(Account.GetCurrency("GM"), NsMyInfo.instance.money);
        GameRun.WaitUntil(() => !Hero.IsDead(), 3);

        Die();
        Assert.False(Shown("Continue"));
        GameRun.WaitUntil(() => Shown("ScoreResult"), 3);
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsRankScene, 15);
        Assert.Equal(score, Account.Statistics[NsPlayfabDefine.StatScore]);
        Assert.Equal(50 + money, Account.GetCurrency("GM"));
        GameRun.Do("wait 2", "click ExitButton");
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsIntroScene, 10);
    }

    // Lets the NPCs' hits land until the player dies and the dead menu shows.
    static void Die()
    {
        GameRun.WaitUntil(() => Hero.IsDead(), 60);
        GameRun.WaitUntil(() => Shown("DeadUI"), 5);
    }

    // Kills the stage's goblins with taps in their windows, then hits the boss (hp 3) until the hit that would
    // kill it starts the boss command.
    static NsNPCObject HitBossToItsCommand()
    {
        NsNPCObject boss;
        while (!Scene.isCurrentBoss)
        {
            AttackAt(1.0f);
            GameRun.Do("tap", "wait 0.5");
        }
        do
        {
            boss = AttackAt(1.0f);
            GameRun.Do("tap", "wait 0.5");
        } while (!Scene.isBossCommandMode);
        Assert.Equal("Ogre", boss.property.name);
        Assert.Equal(0.1f, boss.GetStatusValue(StatusType.HP));
        return boss;
    }
}

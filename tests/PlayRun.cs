using PlayFab;
using UnityEngine;

// The way into play that the play tests share: logo, intro, the stage select's play button (stage 1, or a later
// one bought with money), loading, play. The account is made before the login reads it, the tutorial played
// (or up to the given step) so the stage begins at once.
static class PlayRun
{
    public static PlayFabAccount Account;

    public static NsPlayScene Scene => NsSceneManager.instance.curScene as NsPlayScene;
    public static NsCharacterObject Hero => NsMyInfo.instance.characterObject;
    public static NsScoreManager Score => NsScoreManager.instance;

    public static void Play(int money = 0, int stage = 1, int cleared = 0, int bestScore = 0, TutorialStep tutorial = TutorialStep.End)
    {
        GameRun.Start();
        GameRun.WaitUntil(() => GooglePlayManager.Instance.loadedAuthToken.Length > 0, 30);
        Account = PlayFabStandIn.CreateAccount(GooglePlayManager.Instance.loadedAuthToken);
        Account.DisplayName = "Tester";
        Account.SetCurrency("GM", money);
        if (bestScore > 0)
            Account.Statistics[NsPlayfabDefine.StatScore] = bestScore;
        Account.Data["gameStatus"] = NsStringUtil.FromArray(new[] { (int)tutorial, 0, 1, cleared, 0 });
        GameRun.WaitUntil(() => NsSceneManager.instance.curScene is NsIntroScene && NsGUIManager.instance.introSceneUI != null, 60);
        GameRun.Do("wait 1", "click PlayButton", "wait 0.5");
        if (stage > 1)
            GameRun.Do("click StageSelectPanel/" + stage + "/Texture");
        GameRun.Do("click StageSelectPanel/PlayGameButton");
        GameRun.WaitUntil(() => Scene != null, 20);
    }

    // The NPC now on stage, alive.
    public static NsNPCObject Npc()
    {
        foreach (NsCharacterObject o in NsClientObjectManager.instance.characterList)
            if (o is NsNPCObject n && !n.IsDead())
                return n;
        return null;
    }

    // Waits for the NPC's next attack animation to reach the given time (Attack: TimingEasyBegin 0.5, the Perfect
    // frames from 1.3, attack 1.5).
    public static NsNPCObject AttackAt(float time)
    {
        NsNPCObject npc = null;
        GameRun.WaitUntil(() => (npc = Npc()) == null || npc.stateManager.GetCurrStateType() != GameObjectState.ATTACK, 30);
        GameRun.WaitUntil(() => (npc = Npc()) != null && npc.stateManager.GetCurrStateType() == GameObjectState.ATTACK
            && npc.aniManager.GetTime() >= time, 30);
        return npc;
    }

    public static bool Shown(string name) => Player.FindActive(name) != null;

    public static string Text(string name) => Player.FindActive(name).GetComponent<UILabel>().text;
}

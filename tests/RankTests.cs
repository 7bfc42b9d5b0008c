/*
 * Checks the rank screen against accounts made on PlayFabStandIn before the intro's ranking button
 * is clicked. ToRankScreen seeds four other players, then gives the logged-in account the name
 * "Me" and a score of 650, so the player lands between Gamma and Delta. One test reads the
 * all-players board and leaves by the Exit button. The other switches to the Facebook tab, checks
 * the friends board and the one-time posting reward, comes back to the all-players tab and leaves
 * with the back key.
 */
using PlayFab;
using UnityEngine;
using Xunit;

// The rank screen (NsRankSceneUI) reached from the intro's ranking button, on the stand-in server's "Score" board.
public class RankTests
{
    /// <summary>
    /// Seeds a board entry under its own login token "token-" plus the name, with the "Score"
    /// statistic the board is read from; callers here drop the returned account.
    /// </summary>
    static PlayFabAccount Other(string name, int score)
    {
        PlayFabAccount a = PlayFabStandIn.CreateAccount("token-" + name);
        a.DisplayName = name;
        a.Statistics["Score"] = score;
        return a;
    }

    /// <summary>
    /// Reads the label text at a scene path; if nothing active is found there, the call throws and
    /// the test fails.
    /// </summary>
    static string Text(string path)
    {
        return Player.FindActive(path).GetComponent<UILabel>().text;
    }

    static SceneType Scene()
    {
        return NsSingletonBehaviour<NsSceneManager>.instance.currSceneIndex;
    }

    // The game up to the rank screen with its lists received; the player's own score is 650.
    static void ToRankScreen()
    {
        GameRun.Start();
        // The other players exist before the intro and before the ranking request, so the board
        // built on the click includes them.
        Other("Alpha", 900);
        Other("Beta", 800);
        Other("Gamma", 700);
        Other("Delta", 600);
        GameRun.WaitUntil(() => Scene() == SceneType.IntroScene && Player.FindActive("RankingButton") != null, 30);
        GameRun.Do("wait 2");
        // Set after the wait, on the account the login made: 650 sits below Alpha 900, Beta 800
        // and Gamma 700 and above Delta 600, so the player is 4th.
        PlayFabStandIn.CurrentAccount.DisplayName = "Me";
        PlayFabStandIn.CurrentAccount.Statistics["Score"] = 650;
        GameRun.Do("click RankingButton");
        GameRun.WaitUntil(() => Scene() == SceneType.RankScene && Player.FindActive("MyRank") != null, 10);
    }

    [Fact]
    public void TopListOwnRankAndExitToIntro()
    {
        ToRankScreen();
        Assert.Equal("Alpha", Text("TopRank/RankInfo0/NameLabel"));
        Assert.Equal("900", Text("TopRank/RankInfo0/ScoreLabel"));
        Assert.Equal("Gamma", Text("TopRank/RankInfo2/NameLabel"));
        // The top three fill the TopRank slots, so the scroll grid starts at the 4th place: "Me"
        // at 650, then Delta at 600, two rows in all.
        Transform grid = Player.FindActive("ScrollView/Grid").transform;
        Assert.Equal(2, grid.childCount);
        Assert.Equal("4", grid.GetChild(0).Find("RankLabel").GetComponent<UILabel>().text);
        Assert.Equal("Me", grid.GetChild(0).Find("NameLabel").GetComponent<UILabel>().text);
        Assert.Equal("Delta", grid.GetChild(1).Find("NameLabel").GetComponent<UILabel>().text);
        Assert.Equal("4", Text("MyRank/RankLabel"));
        Assert.Equal("650", Text("MyRank/ScoreLabel"));

        GameRun.Do("click ExitButton");
        GameRun.WaitUntil(() => Scene() == SceneType.IntroScene && Player.FindActive("RankingButton") != null, 10);
    }

    [Fact]
    public void FacebookTabLinksShowsFriendsBoardAndRewardsThePostOnce()
    {
        ToRankScreen();
        GameRun.Do("click FacebookRankButton");
        GameRun.WaitUntil(() => Player.FindActive("MyRank/FacebookImgTexture") != null, 10);
        Assert.True(SPFacebook.Instance.IsLoggedIn);
        Assert.NotNull(PlayFabStandIn.CurrentAccount.FacebookId);
        Assert.Equal(SPFacebook.Instance.userInfo.Id, NsPlayfabManager.instance.facebookId);
        // No friends: the board holds the player alone, first.
        Assert.Equal("Me", Text("TopRank/RankInfo0/NameLabel"));
        Assert.Equal("", Text("TopRank/RankInfo1/NameLabel"));
        Assert.Equal("1", Text("MyRank/RankLabel"));
        Assert.NotNull(Player.FindActive("FacebookPostingButton/Bonus"));

        // The first post pays 50 of the "JW" currency on the server and in NsMyInfo, removes the
        // Bonus mark and sets the IsRewardedFbPosting status to 1.
        GameRun.Do("click FacebookPostingButton", "wait 1");
        Assert.Equal(50, PlayFabStandIn.CurrentAccount.GetCurrency("JW"));
        Assert.Equal(50, NsMyInfo.instance.jewel);
        Assert.Null(Player.FindActive("FacebookPostingButton/Bonus"));
        Assert.Equal(1, NsMyInfo.instance.GetGameStatus(GameStatusType.IsRewardedFbPosting));

        // A second post leaves the balance at 50: the reward is paid only once.
        GameRun.Do("click FacebookPostingButton", "wait 1");
        Assert.Equal(50, PlayFabStandIn.CurrentAccount.GetCurrency("JW"));

        // Back on the all-players tab the cached board comes back without a new request.
        GameRun.Do("click AllRankButton");
        Assert.Equal("Alpha", Text("TopRank/RankInfo0/NameLabel"));
        Assert.Null(Player.FindActive("FacebookPostingButton"));

        // The back key leaves like the Exit button.
        GameRun.Do("key Escape");
        GameRun.WaitUntil(() => Scene() == SceneType.IntroScene && Player.FindActive("RankingButton") != null, 10);
    }
}

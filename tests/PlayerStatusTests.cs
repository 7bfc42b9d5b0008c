using Xunit;

public class PlayerStatusTests
{
    [Fact]
    public void LevelPastTheTableGivesNoStep()
    {
        NsPlayerStatusScript script = new NsPlayerStatusScript();
        script.hp.Add(new NsUpgradableStatus { status = 100f, cost = 10 });
        Assert.Equal(100f, script.GetHp(0).status);
        Assert.Null(script.GetHp(1));
    }
}

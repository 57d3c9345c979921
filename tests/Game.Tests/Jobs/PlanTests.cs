using UnityEngine;
using Xunit;
using static GameSession;

// The plans and charge rewards: the benefits button's buttons open the seven-day window
// (SevenDayPanel, shown when the server says so: custom 451 i:0), the plans (PlanPanel, unlocked at
// the role's level) and the charge rewards (RewardChargePanel, shown while the server's charge
// activity runs: the list answer custom 205 i:0 i:4 makes the client ask for the activity, custom
// 107 i:1, whose end time the answer custom 205 i:1 gives); the throne welfare's prompt button,
// shown when the server says so (custom 433 i:14 i:1), opens KingWelfarePrompt, which asks for the
// welfare (custom 232 i:16), shows the answer's count and share (custom 433 i:13) and claims it
// (custom 232 i:18).
[Collection("Game")]
public class PlanTests
{
    const string Btn = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/";
    const string Group = Btn + "ChildBtnPanel/BtnGroup/";

    readonly GameSession game;

    public PlanTests(GameSession game)
    {
        this.game = game;
    }

    /// <summary>Slides out the benefits button's buttons and touches one; its window opens and
    /// closes with its close button.</summary>
    void OpenAndClose(string button, string view)
    {
        game.CloseMenu();
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
        game.Click(Group + button);
        Assert.True(game.Until(() => GameSession.Shown(view), 300), view + " opens");
        game.Click(view + "/close");
        Assert.True(game.Until(() => GameObject.Find(view) == null && GameSession.Shown("PlayerMainViewPanel"), 100), view + " closes");
    }

    [Fact]
    public void TheSevenDaysButtonShowsWhenTheServerSaysAndOpensItsWindow()
    {
        Assert.False(GameSession.Shown(Group + "SevenDay"));
        game.Server("custom 451 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Group + "SevenDay"), 100));
        OpenAndClose("SevenDay", "SevenDayPanel");
    }

    [Fact]
    public void ThePlansButtonOpensThePlans()
    {
        OpenAndClose("serverActivity", "PlanPanel");
    }

    [Fact]
    public void TheChargeRewardsButtonShowsWhileTheActivityRuns()
    {
        game.Server("custom 205 i:0 i:4 i:1 i:601");
        Assert.NotNull(game.ServerSaid("custom 107 i:1 i:601", 100));
        game.Server("custom 205 i:1 i:601 i:4 i:0 i:4 i:0 i:1 s:charge s: i:2026 i:1 i:1 i:0 i:0 i:2099 i:12 i:31 i:23 i:59");
        Assert.True(game.Until(() => GameSession.Shown(Group + "RewardCharge"), 100), "the button shows");
        OpenAndClose("RewardCharge", "RewardChargePanel");
        game.Server("custom 205 i:0 i:4 i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Group + "RewardCharge"), 100), "the button goes");
    }

    [Fact]
    public void TheThroneWelfareShowsItsShareAndIsClaimed()
    {
        const string Prompt = "PlayerMainViewPanel/FunctionPromptUnit/kingWelfare";
        game.Server("custom 433 i:14 i:1");
        Assert.True(game.Until(() => GameSession.Shown(Prompt), 100), "the prompt button shows");
        game.Click(Prompt);
        Assert.True(game.Until(() => GameSession.Shown("KingWelfarePrompt"), 300));
        Assert.NotNull(game.ServerSaid("custom 232 i:16", 100));
        game.Server("custom 433 i:13 i:5 f:12.5");
        Assert.True(game.Until(() => Text("KingWelfarePrompt/Count") == "5", 100));
        Assert.Equal("12.5%", Text("KingWelfarePrompt/StateCount"));

        game.Click("KingWelfarePrompt/Button");
        Assert.NotNull(game.ServerSaid("custom 232 i:18", 100));
        Assert.True(game.Until(() => GameObject.Find("KingWelfarePrompt") == null, 100));
        game.Server("custom 433 i:14 i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Prompt), 100), "the prompt button goes");
    }
}

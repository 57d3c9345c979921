using System;
using UnityEngine;
using Xunit;
using static GameSession;

// The plans and charge rewards: the benefits button's buttons open the seven-day window
// (SevenDayPanel, shown when the server says so: custom 451 i:0; it asks for the role's creation
// time, custom 251 i:1, whose answer custom 451 i:1 puts it on the role's day of the SevenLogin,
// SevenPay and SevenGift tables), the plans (PlanPanel, unlocked at the role's level: it asks for
// the recoverable days, custom 270 i:1, lists the answer custom 469 and recovers a day through
// GetRecoupPanel, custom 270 i:1 with the day and the way, closed by custom 439 i:2 i:0) and the
// charge rewards (RewardChargePanel, shown while the server's charge activity runs: the list
// answer custom 205 i:0 i:4 makes the client ask for the activity, custom 107 i:1, whose end time
// the answer custom 205 i:1 gives; the window asks again, lists the rewards, custom 205 i:2, and
// claims one, custom 107 i:3, as dynamic_act_award_record allows); the throne welfare's prompt
// button, shown when the server says so (custom 433 i:14 i:1), opens KingWelfarePrompt, which asks
// for the welfare (custom 232 i:16), shows the answer's count and share (custom 433 i:13) and
// claims it (custom 232 i:18).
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

    /// <summary>Slides out the benefits button's buttons and touches one; its window opens.</summary>
    void Open(string button, string view)
    {
        game.CloseMenu();
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
        game.Click(Group + button);
        Assert.True(game.Until(() => GameSession.Shown(view), 300), view + " opens");
    }

    /// <summary>The window closes with its close button.</summary>
    void Close(string view)
    {
        game.Click(view + "/close");
        Assert.True(game.Until(() => GameObject.Find(view) == null && GameSession.Shown("PlayerMainViewPanel"), 100), view + " closes");
    }

    [Fact]
    public void TheSevenDaysButtonShowsWhenTheServerSaysAndOpensItsWindow()
    {
        const string Seven = "SevenDayPanel/";
        Assert.False(GameSession.Shown(Group + "SevenDay"));
        game.Server("custom 451 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Group + "SevenDay"), 100));
        Open("SevenDay", "SevenDayPanel");
        Assert.NotNull(game.ServerSaid("custom 251 i:1", 100));
        // A role made two days ago is on the third day (SevenLogin, SevenPay, SevenGift), five of
        // the seven days left; the role's seven_days_award_record has no row for it: nothing to claim.
        game.Server("custom 451 i:1 l:" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 2 * 86400 - 60));
        Assert.True(game.Until(() => TextOrNull(Seven + "LastDays") == "5", 100), "the third day shows");
        Assert.Contains("小还丹", Text(Seven + "Login/name1"));
        Assert.Equal("10", Text(Seven + "Login/item1/Num"));
        Assert.Equal("0/200", Text(Seven + "Recharge/Recharge"));
        Assert.Equal("50", Text(Seven + "Gift/Discount"));
        Assert.False(GameObject.Find(Seven + "Login/Button").GetComponent<UIButton>().isEnabled);
        game.Click(Seven + "Days/7");
        Assert.Equal("200", Text(Seven + "Gift/Discount"));
        Assert.Equal("800", Text(Seven + "Gift/Original"));
        // The first day's login award is claimable in the record: its claim is sent and the
        // server's answer marks it claimed.
        game.Click(Seven + "Days/1");
        game.Click(Seven + "Login/Button");
        Assert.NotNull(game.ServerSaid("custom 251 i:0 i:0 i:1", 100));
        game.Server("recset seven_days_award_record 0 2 i:2");
        game.Server("custom 451 i:2 i:0 i:1 i:0");
        Assert.True(game.Until(() => Text(Seven + "Login/Button/Label") == "已领取", 100), "the award is claimed");
        game.Server("recset seven_days_award_record 0 2 i:3");
        Close("SevenDayPanel");
    }

    [Fact]
    public void ThePlansListTheRecoverableDaysAndOneIsRecovered()
    {
        Open("serverActivity", "PlanPanel");
        Assert.NotNull(game.ServerSaid("custom 270 i:1", 100));
        // Day 1 can be recovered (state 3) for 100 ingots, day 2 no more.
        game.Server("custom 469 i:2 i:1 i:3 i:100 l:5000 l:3000 i:0 i:0 i:0 i:2 i:2 i:200 l:8000 l:0 i:10 i:0 i:0");
        Assert.True(game.Until(() => TextOrNull("PlanPanel/Grid/1/Day") == "2", 100), "the days show");
        Assert.Equal("5,000", Text("PlanPanel/Grid/0/Exp"));
        Assert.Equal("100", Text("PlanPanel/Grid/0/Cost"));
        Assert.False(GameObject.Find("PlanPanel/Grid/1/FreeBtn").GetComponent<UIButton>().isEnabled);
        game.Click("PlanPanel/Grid/0/FreeBtn");
        Assert.True(game.Until(() => GameSession.Shown("GetRecoupPanel"), 300), "the day's recovery opens");
        Assert.Equal("可找回：2,500", Text("GetRecoupPanel/GetRecScroll/Grid/0/Label"));
        game.Click("GetRecoupPanel/GetBtn");
        Assert.NotNull(game.ServerSaid("custom 270 i:1 i:1 i:0", 100));
        game.Server("custom 439 i:2 i:0");
        Assert.True(game.Until(() => GameObject.Find("GetRecoupPanel") == null, 100), "the recovery closes");
        Close("PlanPanel");
    }

    [Fact]
    public void TheChargeRewardsButtonShowsWhileTheActivityRunsAndItsRewardIsClaimed()
    {
        const string State = "custom 205 i:1 i:501 i:4 i:0 i:4 i:0 i:1 s:<China>首充大礼</China> s: i:2026 i:1 i:1 i:0 i:0 i:2099 i:12 i:31 i:23 i:59";
        const string Row = "RewardChargePanel/Grid/0/";
        game.Server("custom 205 i:0 i:4 i:1 i:501");
        Assert.NotNull(game.ServerSaid("custom 107 i:1 i:501", 100));
        game.Server(State);
        Assert.True(game.Until(() => GameSession.Shown(Group + "RewardCharge"), 100), "the button shows");
        // The window asks for the charge activity, its state and its rewards; the role's
        // dynamic_act_award_record (501/1) makes the first one claimable.
        Open("RewardCharge", "RewardChargePanel");
        Assert.NotNull(game.ServerSaid("custom 107 i:0 i:4", 100));
        game.Server("custom 205 i:0 i:4 i:1 i:501 w:x i:4 i:30");
        game.Server(State);
        Assert.NotNull(game.ServerSaid("custom 107 i:2 i:501", 100));
        game.Server("custom 205 i:2 i:501 i:2 i:1 s:<China>充值6元</China> i:6 i:6 s:Item10001:5,Jewel10001:1 s:0 i:2 s:<China>充值100元</China> i:6 i:100 s:Jewel10002:2 s:0");
        Assert.True(game.Until(() => TextOrNull(Row + "Condition") == "充值6元", 100), "the rewards show");
        Assert.Equal("首充大礼", Text("RewardChargePanel/Name"));
        Assert.Equal("5", Text(Row + "Items/0/Num"));
        Assert.Equal("6/100", Text("RewardChargePanel/Grid/1/Progress"));
        Assert.False(GameObject.Find("RewardChargePanel/Grid/1/Button").GetComponent<UIButton>().isEnabled);
        game.Click(Row + "Button");
        Assert.NotNull(game.ServerSaid("custom 107 i:3 i:501 i:1", 100));
        game.Server("recset dynamic_act_award_record 0 2 i:2");
        Assert.True(game.Until(() => Text(Row + "Button/Label") == "已领取", 100), "the reward is claimed");
        game.Server("recset dynamic_act_award_record 0 2 i:3");
        Close("RewardChargePanel");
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

using System;
using UnityEngine;
using Xunit;
using static GameSession;

// The awards job: the main screen's benefits button slides out its buttons, whose award button
// opens the award screen (AwardPanel). It asks the server for its activities (custom 107 i:0 i:1),
// whose answer (custom 205, 0) lists the three fixed tabs, and opens on the sign-in tab, which asks
// for the month's sign-in state (custom 550 i:0). The answer (custom 1100, 0: days signed, today)
// shows the days of this month's sign-in table (signin.xml, by the game clock, which the server's
// time sets: custom 1003) with the signed ones marked and today framed; touching a later day shows
// its gifts (SignTipPanel), and the one-touch sign-in sends custom 550 i:1, whose answer marks
// today signed. The level tab lists the role's level awards (festival_sub_rec, action_award.xml),
// and claiming one sends custom 216 i:0 with its type and index.
[Collection("Game")]
public class AwardTests
{
    const string Btn = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/";
    const string Days = "AwardPanel/SignInUI/Panel/Grid/";

    readonly GameSession game;

    public AwardTests(GameSession game)
    {
        this.game = game;
    }

    void OpenAwards()
    {
        game.CloseMenu();
        // The benefits button slides its buttons out over a second; a touch elsewhere slides them
        // back in.
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
        Assert.True(GameSession.Shown(Btn + "ChildBtnPanel/BtnGroup/RewardButton"));
        game.Click(Btn + "ChildBtnPanel/BtnGroup/RewardButton");
        Assert.True(game.Until(() => GameSession.Shown("AwardPanel"), 300), "the award screen opens");
        Assert.NotNull(game.ServerSaid("custom 107 i:0 i:1", 100));
        game.Server("custom 205 i:0 i:1 i:0");
        Assert.True(game.Until(() => GameSession.Shown("AwardPanel/VIPView/Grid/2"), 100));
        Assert.Equal("签到礼", Text("AwardPanel/VIPView/Grid/0/Label"));
        Assert.Equal("等级奖励", Text("AwardPanel/VIPView/Grid/2/Label"));
    }

    void CloseAwards()
    {
        game.Click("AwardPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("AwardPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void TheMonthsDaysShowAndSigningInMarksToday()
    {
        // The game's clock at 15 January 2015, noon UTC, as the server tells it.
        game.Server("custom 1003 l:1421323200000 l:1421323200 l:0");
        game.Frames(5);
        OpenAwards();
        Assert.NotNull(game.ServerSaid("custom 550 i:0", 100));
        game.Server("custom 1100 i:0 i:1 i:2");
        Assert.True(game.Until(() => GameSession.Shown("AwardPanel/SignInUI"), 100), "the sign-in tab shows");
        Assert.Equal("本月已签到1天", Text("AwardPanel/SignInUI/Signed"));
        Assert.Equal("3日", Text(Days + "2/Count"));
        Assert.True(GameSession.Shown(Days + "0/Signed"));
        Assert.True(GameSession.Shown(Days + "1/Frame"));
        Assert.False(GameSession.Shown(Days + "1/Signed"));
        Assert.Equal("2", Text(Days + "1/Icon/Num"));

        game.Click(Days + "2");
        Assert.True(game.Until(() => GameSession.Shown("SignTipPanel"), 100), "the day's gifts show");
        Assert.Equal("第3天的签到奖励", Text("SignTipPanel/ItemsDisplay/SignDesc"));
        Assert.Equal("VIP2可领双倍", Text("SignTipPanel/ItemsDisplay/VIPDesc"));
        Assert.Equal("红宝石", Text("SignTipPanel/ItemsDisplay/0/Name"));
        Assert.Equal("3", Text("SignTipPanel/ItemsDisplay/1/Icon/Num"));
        game.Click("SignTipPanel/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("SignTipPanel") == null, 100));

        game.Click("AwardPanel/SignInUI/Title/FastSign");
        Assert.NotNull(game.ServerSaid("custom 550 i:1", 100));
        game.Server("custom 1100 i:1 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Days + "1/Signed"), 100), "today is signed");
        Assert.Equal("本月已签到2天", Text("AwardPanel/SignInUI/Signed"));
        Assert.False(GameObject.Find("AwardPanel/SignInUI/Title/FastSign").GetComponent<UIButton>().isEnabled);
        CloseAwards();

        DateTimeOffset now = DateTimeOffset.UtcNow;
        game.Server("custom 1003 l:" + now.ToUnixTimeMilliseconds() + " l:" + now.ToUnixTimeSeconds() + " l:" + (long)TimeZoneInfo.Local.BaseUtcOffset.TotalSeconds);
        game.Frames(5);
    }

    [Fact]
    public void ADaySignedTodayShowsSignedAndOffersNoSignIn()
    {
        // The game's clock at 15 January 2015, noon UTC; two days signed and today is the second.
        game.Server("custom 1003 l:1421323200000 l:1421323200 l:0");
        game.Frames(5);
        OpenAwards();
        Assert.NotNull(game.ServerSaid("custom 550 i:0", 100));
        game.Server("custom 1100 i:0 i:2 i:2");
        Assert.True(game.Until(() => GameSession.Shown("AwardPanel/SignInUI"), 100), "the sign-in tab shows");
        Assert.Equal("本月已签到2天", Text("AwardPanel/SignInUI/Signed"));
        Assert.True(GameSession.Shown(Days + "1/Signed"));
        Assert.False(GameSession.Shown(Days + "1/Frame"));
        Assert.False(GameObject.Find("AwardPanel/SignInUI/Title/FastSign").GetComponent<UIButton>().isEnabled);
        CloseAwards();

        DateTimeOffset now = DateTimeOffset.UtcNow;
        game.Server("custom 1003 l:" + now.ToUnixTimeMilliseconds() + " l:" + now.ToUnixTimeSeconds() + " l:" + (long)TimeZoneInfo.Local.BaseUtcOffset.TotalSeconds);
        game.Frames(5);
    }

    [Fact]
    public void ALevelAwardIsListedAndClaimed()
    {
        const string Row = "AwardPanel/LoginAndLevelUI/Grid/0/";
        OpenAwards();
        Assert.NotNull(game.ServerSaid("custom 550 i:0", 100));
        game.Server("custom 1100 i:0 i:0 i:0");
        Assert.True(game.Until(() => GameSession.Shown("AwardPanel/SignInUI"), 100));
        game.Click("AwardPanel/VIPView/Grid/2");
        Assert.True(game.Until(() => GameSession.Shown(Row + "Desc"), 100), "the level awards show");
        Assert.Equal("角色等级达到10级", Text(Row + "Desc"));
        Assert.Equal("领取", Text(Row + "State"));
        Assert.Equal("小还丹", Text(Row + "Item0/Name"));
        Assert.Equal("5", Text(Row + "Item0/Icon/Num"));
        Assert.False(GameSession.Shown(Row + "Item1"));

        game.Click(Row + "Button");
        Assert.NotNull(game.ServerSaid("custom 216 i:0 i:2 i:1", 100));
        game.Server("custom 415 i:0 i:2 i:1 i:1");
        game.Server("recset festival_sub_rec 0 3 i:2");
        Assert.True(game.Until(() => GameSession.Shown(Row + "Received"), 100), "the award is claimed");
        Assert.Equal("已领取", Text(Row + "State"));
        CloseAwards();
    }

    [Fact]
    public void ARankActivityShowsTheOwnRankAndItsCountdown()
    {
        const string Panel = "AwardPanel/ActiviStatePanel/";
        OpenAwards();
        Assert.NotNull(game.ServerSaid("custom 550 i:0", 100));
        game.Server("custom 1100 i:0 i:0 i:0");
        game.Server("custom 205 i:0 i:1 i:1 i:7 w:冲级榜 i:2 i:0");
        Assert.True(game.Until(() => GameSession.Shown("AwardPanel/VIPView/Grid/3"), 100));
        game.Click("AwardPanel/VIPView/Grid/3");
        Assert.NotNull(game.ServerSaid("custom 107 i:1 i:7", 100));
        // A rank activity (base type 2) that ended in 2015: no time is left.
        game.Server("custom 205 i:1 i:7 i:2 i:0 i:0 i:0 i:0 s:Rank s: i:2014 i:1 i:1 i:0 i:0 i:2015 i:1 i:1 i:0 i:0 w:@ i:0");
        Assert.NotNull(game.ServerSaid("custom 107 i:5 i:7", 100));
        game.Server("custom 205 i:5 i:7 i:3");
        Assert.True(game.Until(() => Text(Panel + "ActiviStateType2/SelfRank") == "3", 100), "the own rank shows");
        Assert.Equal("Rank将在00:00后开启", Text(Panel + "Title/CountDown"));
        CloseAwards();
    }
}

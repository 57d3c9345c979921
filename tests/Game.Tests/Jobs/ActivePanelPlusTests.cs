using UnityEngine;
using Xunit;
using static GameSession;

// The operated activities job: the benefits button's ActivePoint opens ActivePanelPlus, which asks
// for the activity list (custom 107 ACT_GET_INFO 7), asks for the first listed activity's details
// and then its rewards (ACT_UPDATE_ACTIVITY_INFO, ACT_GET_REWARD_INFO), lists the rewards with
// their state from the role's dynamic_act_award_record (501/1: can be claimed) and claims one
// (ACT_PICK_ITEM).
[Collection("Game")]
public class ActivePanelPlusTests
{
    const string Btn = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/";
    const string Row = "ActivePanelPlus/ActiviStateType6/ExchangeView/Grid/0/";

    readonly GameSession game;

    public ActivePanelPlusTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void ActivePointListsTheServersActivitiesAndClaimsAReward()
    {
        game.CloseMenu();
        game.Click(Btn + "BenefitsButton");
        game.Click(Btn + "ChildBtnPanel/BtnGroup/ActivePoint");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanelPlus"), 300), "the screen opens");
        Assert.NotNull(game.ServerSaid("custom 107 i:0 i:7", 100));

        game.Server("custom 205 i:0 i:0 i:1 i:501 w:兑换有礼 i:0 i:62");
        Assert.NotNull(game.ServerSaid("custom 107 i:1 i:501", 100));
        Assert.Equal("兑换有礼", Text("ActivePanelPlus/VIPView/Grid/0/Label"));
        game.Server("custom 205 i:1 i:501 i:0 i:62 i:0 i:0 i:1 s:兑换 s:0 i:2026 i:12 i:1 i:0 i:0 i:2026 i:12 i:31 i:23 i:59 w: i:0");
        Assert.NotNull(game.ServerSaid("custom 107 i:2 i:501", 100));
        Assert.Equal("活动时间 2026年12月1日0:00 至 2026年12月31日23:59", Text("ActivePanelPlus/back/Label3"));
        game.Server("custom 205 i:2 i:501 i:1 i:1 s:灵石兑换 i:0 i:0 s: s: i:10 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Row + "Name"), 100), "the rewards show");
        Assert.Equal("灵石兑换", Text(Row + "Name"));
        Assert.Equal("领取", Text(Row + "BuyBtn/Label"));

        game.Click(Row + "BuyBtn");
        Assert.NotNull(game.ServerSaid("custom 107 i:3 i:501 i:1", 100));
        game.Click("ActivePanelPlus/sure");
        Assert.True(game.Until(() => GameObject.Find("ActivePanelPlus") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the screen closes");
    }
}

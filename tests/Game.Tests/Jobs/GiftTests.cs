using UnityEngine;
using Xunit;
using static GameSession;

// The guild gift job: the server's gift notice (custom 458 i:6 i:1) shows the gift button among the
// main screen's prompts; it opens GiftPanel on the received tab, which lists the role's received
// gifts (guild_receive_record_rec: Aria's 500 ingots, to answer). Thanks go straight to the server
// (custom 258 i:4 with the name); the answer opens GiftSendPanel, whose offers are red while the
// role's copper (10000) is short of them, and the chosen one goes to the server (custom 258 i:3,
// name, copper, amount).
[Collection("Game")]
public class GiftTests
{
    const string Row = "GiftPanel/ScrollView/Grid/0/";

    readonly GameSession game;

    public GiftTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void AReceivedGiftIsThankedAndAnswered()
    {
        game.Server("custom 458 i:6 i:1");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel/FunctionPromptUnit/gift"), 100), "the gift prompt shows");
        game.Click("PlayerMainViewPanel/FunctionPromptUnit/gift");
        Assert.True(game.Until(() => GameSession.Shown(Row + "message"), 100), "the gift screen lists the received gifts");
        Assert.Equal("Aria送给你500元宝", Text(Row + "message"));
        Assert.Equal("回礼", Text(Row + "leftBtn/Label"));
        Assert.Equal("道谢", Text(Row + "rightBtn/Label"));

        game.Click(Row + "rightBtn");
        Assert.NotNull(game.ServerSaid("custom 258 i:4 s:Aria", 100));

        game.Click(Row + "leftBtn");
        Assert.True(game.Until(() => GameSession.Shown("GiftSendPanel"), 60), "the answer screen opens");
        Assert.Equal("10000铜钱", Text("GiftSendPanel/firstView/leftLabel2"));
        Assert.Contains("[-]", Text("GiftSendPanel/firstView/leftLabel3"));
        game.Click("GiftSendPanel/firstView/tongQianBtn2");
        Assert.NotNull(game.ServerSaid("custom 258 i:3 s:Aria i:0 l:10000", 100));
        Assert.True(game.Until(() => GameObject.Find("GiftSendPanel") == null, 60), "the answer screen closes");

        game.Click("GiftPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("GiftPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 60), "the gift screen closes");
        game.Server("custom 458 i:6 i:0");
        Assert.True(game.Until(() => !GameSession.Shown("PlayerMainViewPanel/FunctionPromptUnit/gift"), 100));
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The red pack jobs. The shop's red pack button opens RedPackPanel to send: the kinds of
// red_packet_type priced by count (10 small ones, 100 ingots); a kind the role's ingots (500)
// can't pay offers the shop, one it can is sent on OK (custom 239 i:0: kind, count, wish). Its
// history link asks the server (custom 239 i:2), whose answer (custom 438 i:2) opens
// RedPackHistoryPanel; a touched pack asks to grab it (custom 239 i:1 ...), the server's answer
// (custom 438 i:1) opens the grab view, whose button shows the amount, and the amount's status link
// (custom 239 i:3 with the pack) opens RedPackStatusPanel with the server's list (custom 438 i:3).
[Collection("Game")]
public class RedPackTests
{
    const string Main = "PlayerMainViewPanel/CharacterUnit/";
    const string Send = "RedPackPanel/SendPart/";

    readonly GameSession game;

    public RedPackTests(GameSession game)
    {
        this.game = game;
    }

    void OpenSend()
    {
        game.Click("ShopUIPanel/buttongroup/Planel/Table/redpackBtn");
        Assert.True(game.Until(() => GameSession.Shown(Send + "goldCount"), 100), "the red pack opens to send");
    }

    [Fact]
    public void ARedPackIsSentAndAnotherGrabbed()
    {
        game.CloseMenu();
        game.Click(Main + "Enable/FunctionBtn/view/Btn/FirstBuy");
        Assert.True(game.Until(() => GameSession.Shown("ShopUIMain"), 300));
        game.Click("ShopUIMain/FunBtn1");
        Assert.True(game.Until(() => GameSession.Shown("ShopUIPanel"), 300));
        OpenSend();
        Assert.Equal("小红包", Text(Send + "DropDownMenu/curItemName"));
        Assert.Equal("100", Text(Send + "goldCount"));

        game.Click(Send + "DropDownMenu/spreadBtn");
        game.Frames(15);
        game.Click(Send + "DropDownMenu/dropDownPanel/objectParent/largePack");
        Assert.Equal("大红包", Text(Send + "DropDownMenu/curItemName"));
        Assert.Equal("1000", Text(Send + "goldCount"));
        game.Click("RedPackPanel/ConfirmBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "too few ingots: the shop is offered");
        Assert.Equal("元宝不足，是否前往商城购买？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/cancel");

        game.Click(Send + "DropDownMenu/spreadBtn");
        game.Frames(15);
        game.Click(Send + "DropDownMenu/dropDownPanel/objectParent/smallPack");
        Assert.Equal("100", Text(Send + "goldCount"));
        game.Click("RedPackPanel/ConfirmBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "the sending is asked");
        Assert.Equal("发出10个小红包，共花费100元宝？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 239 i:0 i:0 i:10 w:恭喜发财，大吉大利", 100));
        Assert.True(game.Until(() => GameObject.Find("RedPackPanel") == null, 60), "the red pack closes");

        OpenSend();
        game.Click(Send + "linkHistory");
        Assert.NotNull(game.ServerSaid("custom 239 i:2", 100));
        game.Server("custom 438 i:2 s:t i:1 i:1 w:Aria i:1 i:0 l:1420070400 i:3 i:10 w:好运 s:rp1");
        Assert.True(game.Until(() => GameSession.Shown("RedPackHistoryPanel/scrollView/grid/0"), 100), "the packs' history opens");
        Assert.StartsWith("Aria", Text("RedPackHistoryPanel/scrollView/grid/0/nameAndNation"));
        Assert.Equal("7/10", Text("RedPackHistoryPanel/scrollView/grid/0/count"));
        game.Click("RedPackHistoryPanel/scrollView/grid/0");
        Assert.NotNull(game.ServerSaid("custom 239 i:1 w:Aria i:1 i:0 l:1420070400 s:rp1", 100));

        game.Server("custom 438 i:1 i:1 w:Aria i:88 w:好运 s:rp1");
        Assert.True(game.Until(() => GameSession.Shown("RedPackPanel/GrabPart/senderName"), 100), "the grab view opens");
        Assert.Equal("Aria的红包", Text("RedPackPanel/GrabPart/senderName"));
        game.Click("RedPackPanel/ConfirmBtn");
        Assert.True(game.Until(() => GameSession.Shown("RedPackPanel/RecvPart/goldCount"), 60), "the amount shows");
        Assert.Equal("88", Text("RedPackPanel/RecvPart/goldCount"));
        Assert.Equal("好运", Text("RedPackPanel/RecvPart/recvMsg"));
        game.Click("RedPackPanel/RecvPart/linkStatus");
        Assert.NotNull(game.ServerSaid("custom 239 i:3 s:rp1", 100));
        game.Server("custom 438 i:3 s:t i:1 i:1 w:Brandt i:1 i:20 l:1420070400");
        Assert.True(game.Until(() => GameSession.Shown("RedPackStatusPanel/scrollView/grid/0"), 100), "the pack's status opens");
        Assert.Equal("抢到20元宝", Text("RedPackStatusPanel/scrollView/grid/0/money"));

        game.Click("RedPackStatusPanel/UIFrame/CloseButton");
        game.Click("RedPackPanel/ConfirmBtn");
        game.Click("RedPackHistoryPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("RedPackStatusPanel") && GameObject.Find("RedPackPanel") == null && !GameSession.Shown("RedPackHistoryPanel"), 60), "the red packs close");
        game.Click("ShopUIPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("ShopUIPanel") && GameSession.Shown("PlayerMainViewPanel"), 300));
    }
}

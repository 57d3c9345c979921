using UnityEngine;
using Xunit;
using static GameSession;

// The flower jobs. Sending: a friend's action card (FriendsPanel) asks the server whether flowers
// may be sent (custom 318 i:3); its answer (custom 618 i:1, the friend's flowers this
// week) opens FlowerSendPanel with the three offers of GameConfig (FlowerSpend_*). An offer the
// role's ingots (500) can't pay asks to go to the shop; one it can pay opens SendFlowerPromptPanel,
// whose OK sends the flowers (custom 318 i:1, offer, name); the server's 619 closes the screen.
// The rank award: the flower boards of RankPanel ask for the role's week count (custom 318 i:2 i:3)
// and show it; their award button opens FlowerRankAwardPanel on the board's page, with the board's
// rank rewards (send_flower_rank_reward, get_flower_rank_reward).
[Collection("Game")]
public class FlowerTests
{
    const string Send = "FlowerSendPanel/";

    readonly GameSession game;

    public FlowerTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void FlowersGoToAFriendFromTheFriendsCard()
    {
        game.Server("prop PlayerFlower l:3");
        game.MenuButton("Friend");
        Assert.True(game.Until(() => GameSession.Shown("FriendsPanel/RightPart/DragPanel/UIGird/0"), 300), "the friends screen opens");
        game.Click("FriendsPanel/RightPart/DragPanel/UIGird/0/BtnAction");
        Assert.True(game.Until(() => GameSession.Shown("SystemBtnList/Main"), 300), "the action card opens");
        GameObject flowers = null;
        foreach (UIButton button in GameObject.Find("SystemBtnList/Main/Grid").GetComponentsInChildren<UIButton>())
        {
            if (button.GetComponentInChildren<UILabel>().text == "送花")
            {
                flowers = button.gameObject;
            }
        }
        Assert.True(UICamera.Click(flowers), "click send flowers");
        Assert.NotNull(game.ServerSaid("custom 318 i:3", 100));

        game.Server("custom 618 i:1 i:5");
        Assert.True(game.Until(() => GameSession.Shown("FlowerSendPanel"), 100), "the flower screen opens");
        Assert.Equal("Aria", Text(Send + "upInfo/roleNode/Name"));
        Assert.Equal("本周收花：5", Text(Send + "upInfo/weekReceiveData"));
        Assert.Equal("拥有鲜花：3", Text(Send + "upInfo/FlowerCount"));
        Assert.Contains("999", Text(Send + "downInfo/sendNode3/GameObject/Number"));

        game.Click(Send + "downInfo/sendNode3");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "too few ingots: the shop is offered");
        Assert.Equal("元宝不足，是否前往商城购买？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/cancel");
        Assert.True(game.Until(() => !GameSession.Shown("SystemPrompt"), 60));

        game.Click(Send + "downInfo/sendNode1");
        Assert.True(game.Until(() => GameSession.Shown("SendFlowerPromptPanel"), 60), "the send prompt opens");
        Assert.Equal("花费20元宝购买1朵鲜花送给Aria？", Text("SendFlowerPromptPanel/content"));
        Assert.Equal("拥有鲜花3朵，足够赠送", Text("SendFlowerPromptPanel/Countdown"));
        game.Click("SendFlowerPromptPanel/Sure");
        Assert.NotNull(game.ServerSaid("custom 318 i:1 i:1 w:Aria", 100));
        Assert.True(game.Until(() => !GameSession.Shown("SendFlowerPromptPanel"), 60));

        game.Server("custom 619");
        Assert.True(game.Until(() => !GameSession.Shown("FlowerSendPanel"), 100), "the sent flowers close the screen");

        game.Click("FriendsPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("FriendsPanel") == null, 100), "the friends screen closes");
        game.CloseMenu();
    }

    [Fact]
    public void TheFlowerBoardsShowTheWeekAndTheirAward()
    {
        game.MenuButton("List");
        Assert.True(game.Until(() => GameSession.Shown("RankPanel"), 300));
        game.Click("RankPanel/TabScrollView/VerticalTab/tab8");
        Assert.NotNull(game.ServerSaid("custom 318 i:2 i:3", 100));
        game.Server("custom 618 i:3 i:7");
        Assert.True(game.Until(() => Text("RankPanel/Top/sendFlower") == "本周送花：7", 100), "the week's flowers show");

        game.Click("RankPanel/FlowerBtn");
        Assert.True(game.Until(() => GameSession.Shown("FlowerRankAwardPanel/Send"), 100), "the send board's award opens");
        Assert.False(GameSession.Shown("FlowerRankAwardPanel/Get"));
        const string Rows = "FlowerRankAwardPanel/scrollView/grid/";
        Assert.Equal("paiming1", GameObject.Find(Rows + "0/paiming").GetComponent<UISprite>().spriteName);
        Assert.Equal("5", Text(Rows + "0/reward2/Num"));
        Assert.Equal("2-10", Text(Rows + "1/rank"));
        game.Click("FlowerRankAwardPanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("FlowerRankAwardPanel"), 100));

        // The receive board's award: its own rewards.
        game.Click("RankPanel/TabScrollView/VerticalTab/tab9");
        Assert.NotNull(game.ServerSaid("custom 318 i:2 i:2", 100));
        game.Click("RankPanel/FlowerBtn");
        Assert.True(game.Until(() => GameSession.Shown("FlowerRankAwardPanel/Get"), 100), "the receive board's award opens");
        Assert.Equal("3", Text(Rows + "1/reward1/Num"));
        game.Click("FlowerRankAwardPanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("FlowerRankAwardPanel"), 100));

        game.Click("RankPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("RankPanel"), 300));
        game.CloseMenu();
    }
}

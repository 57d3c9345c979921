using UnityEngine;
using Xunit;
using static GameSession;

// Coming back and offline: the server's come-back message (custom 475 i:1) opens ComeBackPanel with
// the role's friends (friend_rec), a touched friend is asked back (custom 202 i:17 with the name)
// and the server's success (custom 475 i:2) closes it; the offline reward message (custom 410)
// opens OfflineRewardPanel with its experience, money and items, who killed the role and whom it
// killed; the compensation's prompt button, shown when the server says so (custom 439 i:0 i:1),
// opens OfflineRecoupPanel, which asks for the list (custom 240) and shows the answer (custom 439
// i:1: type, times, experience, money, ...); a row's free or paid recovery opens GetRecoupPanel
// with half or all of it, whose get button claims it (custom 241 with the type and the way) unless
// the ingots don't cover the price, and the server's success (custom 439 i:2 i:0) closes both and
// the prompt button.
[Collection("Game")]
public class ComeBackTests
{
    const string Off = "PlayerMainViewPanel/FunctionPromptUnit/off";
    const string Row = "OfflineRecoupPanel/RecoupScroll/Grid/0/";

    readonly GameSession game;

    public ComeBackTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void AFriendIsAskedBack()
    {
        const string Friend = "ComeBackPanel/TopPanel/UIScrollView/UIGrid/0/";
        game.Server("custom 475 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ComeBackPanel"), 300));
        Assert.True(game.Until(() => GameSession.Shown(Friend + "Name"), 100));
        Assert.Equal("Aria", Text(Friend + "Name"));
        Assert.Equal("术士", Text(Friend + "Job"));
        Assert.Equal("好友数量：1", Text("ComeBackPanel/DownPanel/FriendOnlineCount"));
        game.Click(Friend + "CallBtn");
        Assert.NotNull(game.ServerSaid("custom 202 i:17 w:Aria", 100));
        game.Server("custom 475 i:2");
        Assert.True(game.Until(() => GameObject.Find("ComeBackPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void TheOfflineRewardShowsWhatWasGotAndWhoFought()
    {
        // Experience, money, two items (a sword of quality 3 before five pills), killed twice by
        // Wolf, who took a pill, and Bandit killed four times.
        game.Server("custom 410 i:1500 i:300 i:2 s:Item10001 i:5 s:Equip10001 i:3 i:1 w:Wolf i:2 i:1 s:Item10001 i:1 i:1 w:Bandit i:4");
        Assert.True(game.Until(() => GameSession.Shown("OfflineRewardPanel/Reward/Grid/1"), 300));
        Assert.Equal("1500", Text("OfflineRewardPanel/Exp"));
        Assert.Equal("300", Text("OfflineRewardPanel/Money"));
        Assert.Equal("quality3", GameObject.Find("OfflineRewardPanel/Reward/Grid/0/Quality").GetComponent<UISprite>().spriteName);
        Assert.Equal("5", Text("OfflineRewardPanel/Reward/Grid/1/Num"));
        Assert.Equal("Wolf", Text("OfflineRewardPanel/Killed/Grid/0/Name"));
        Assert.Equal("2", Text("OfflineRewardPanel/Killed/Grid/0/Count"));
        Assert.True(GameSession.Shown("OfflineRewardPanel/Killed/Grid/0/Items/0/Tex"));
        Assert.Equal("Bandit", Text("OfflineRewardPanel/Kill/Grid/0/Name"));
        Assert.Equal("4", Text("OfflineRewardPanel/Kill/Grid/0/Count"));
        game.Click("OfflineRewardPanel/close");
        Assert.True(game.Until(() => GameObject.Find("OfflineRewardPanel") == null, 100));
    }

    /// <summary>The prompt button and the compensation list of one battle missed three times.</summary>
    void OpenRecoup()
    {
        game.Server("custom 439 i:0 i:1");
        Assert.True(game.Until(() => GameSession.Shown(Off), 100), "the prompt button shows");
        game.Click(Off);
        Assert.True(game.Until(() => GameSession.Shown("OfflineRecoupPanel"), 300));
        Assert.NotNull(game.ServerSaid("custom 240", 100));
        game.Server("custom 439 i:1 i:1 i:2 i:3 l:1000 l:2000 i:0 i:0 i:0 i:1000");
        Assert.True(game.Until(() => GameSession.Shown(Row + "TypeName"), 100));
        Assert.Equal("战场", Text(Row + "TypeName"));
        Assert.Equal("3", Text(Row + "Times"));
        Assert.Equal(" x  1,000", Text(Row + "AwardNum1"));
        Assert.Equal(" x  2,000", Text(Row + "AwardNum2"));
    }

    [Fact]
    public void AMissedBattleIsRecoveredForFree()
    {
        OpenRecoup();
        game.Click(Row + "FreeBtn");
        Assert.True(game.Until(() => GameSession.Shown("GetRecoupPanel"), 300));
        Assert.Equal("免费找回", Text("GetRecoupPanel/Title"));
        Assert.Equal("可找回：500", Text("GetRecoupPanel/GetRecScroll/Grid/0/Label"));
        Assert.Equal("可找回：1,000", Text("GetRecoupPanel/GetRecScroll/Grid/1/Label"));

        game.Click("GetRecoupPanel/GetBtn");
        Assert.NotNull(game.ServerSaid("custom 241 i:2 i:0", 100));
        game.Server("custom 439 i:2 i:0");
        Assert.True(game.Until(() => GameObject.Find("GetRecoupPanel") == null && GameObject.Find("OfflineRecoupPanel") == null, 100));
        Assert.True(game.Until(() => !GameSession.Shown(Off) && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void ShortOfIngotsThePaidRecoveryOffersATopUpAndSendsNothing()
    {
        OpenRecoup();
        game.Click(Row + "BuyBtn");
        Assert.True(game.Until(() => GameSession.Shown("GetRecoupPanel"), 300));
        Assert.Equal("元宝找回", Text("GetRecoupPanel/Title"));
        Assert.Equal("1000", Text("GetRecoupPanel/Bg/Cost/Costmoney"));
        Assert.Equal("可找回：1,000", Text("GetRecoupPanel/GetRecScroll/Grid/0/Label"));

        game.Click("GetRecoupPanel/GetBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 100));
        Assert.Equal("元宝不足，是否前往商城购买？", Text("SystemPrompt/content"));
        Assert.Null(game.ServerSaid("custom 241", 30));
        game.Click("SystemPrompt/cancel");
        game.Click("GetRecoupPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("GetRecoupPanel") == null, 100));
        Assert.True(GameSession.Shown("OfflineRecoupPanel"));
        game.Click("OfflineRecoupPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("OfflineRecoupPanel") == null, 100));
        game.Server("custom 439 i:0 i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Off) && GameSession.Shown("PlayerMainViewPanel"), 100));
    }
}

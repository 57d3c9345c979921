using System;
using UnityEngine;
using Xunit;
using static GameSession;

// The limited gift pack job: the server's state of a gift pack activity (custom 205 i:1 with kind
// 6, ending later) shows the benefits' limited gift button, which opens LimitGiftBagPanel; it asks
// for the gift packs (custom 107 i:0 i:6), the server's list asks for each pack's state and reward
// (custom 107 i:1 / i:2), and the featured pack shows its name, its items (Item10001 x5) and its
// price before and after (648, the pay rule's 6); buying asks first, then goes to the server's pay
// request (custom 111, gift, the pack, 1). The button's TimerLabel counts down to the pack's end.
[Collection("Game")]
public class LimitGiftBagTests
{
    const string Btn = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/";
    const string Left = "LimitGiftBagPanel/Container/LeftParent/";
    // The pack ends at the start of the day after tomorrow (the machine's time zone, as the reader).
    static readonly DateTime End = DateTime.Now.Date.AddDays(2);
    static readonly string State = "custom 205 i:1 i:600 i:6 i:0 i:6 i:0 i:1 s:限时礼包 s:x i:2026 i:12 i:1 i:0 i:0 i:"
        + End.Year + " i:" + End.Month + " i:" + End.Day + " i:0 i:0";

    readonly GameSession game;

    public LimitGiftBagTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheLimitedGiftPackShowsItsOfferAndIsBought()
    {
        game.Server(State);
        game.Frames(5);
        game.CloseMenu();
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
        Assert.True(GameSession.Shown(Btn + "ChildBtnPanel/BtnGroup/LimitGiftBag"), "the limited gift button shows");
        // Its time left, hours:minutes:seconds, within seconds of the pack's end.
        string[] left = Text(Btn + "ChildBtnPanel/BtnGroup/LimitGiftBag/TimerLabel").Split(':');
        Assert.Equal(3, left.Length);
        double seconds = int.Parse(left[0]) * 3600 + int.Parse(left[1]) * 60 + int.Parse(left[2]);
        Assert.InRange((End.ToUniversalTime() - DateTime.UtcNow).TotalSeconds - seconds, -10, 10);
        game.Click(Btn + "ChildBtnPanel/BtnGroup/LimitGiftBag");
        Assert.True(game.Until(() => GameSession.Shown("LimitGiftBagPanel"), 100), "the limited gift opens");
        Assert.NotNull(game.ServerSaid("custom 107 i:0 i:6", 100));

        game.Server("custom 205 i:0 i:6 i:1 i:600 w:限时礼包 i:6 i:0");
        Assert.NotNull(game.ServerSaid("custom 107 i:2 i:600", 100));
        game.Server("custom 205 i:2 i:600 i:1 i:1 s:a i:648 i:0 s:Item10001:5 s:10000");
        game.Server(State);
        Assert.True(game.Until(() => Text(Left + "name") == "限时礼包", 100), "the featured pack shows");
        Assert.Equal("648", Text(Left + "Btn/money1"));
        Assert.Equal("6", Text(Left + "Btn/money2"));
        Assert.Equal("5", Text(Left + "RewardView/Grid/0/GameSlot/stackNumber"));

        game.Click(Left + "Btn");
        Assert.True(GameSession.Shown("LimitGiftBagPanel/Container/BuyPanel"), "the purchase is asked");
        Assert.Equal("购买限时礼包？", Text("LimitGiftBagPanel/Container/BuyPanel/Desc"));
        game.Click("LimitGiftBagPanel/Container/BuyPanel/SureBtn");
        Assert.NotNull(game.ServerSaid("custom 111 i:1 i:600 i:1", 100));
        Assert.False(GameSession.Shown("LimitGiftBagPanel/Container/BuyPanel"));

        game.Click("LimitGiftBagPanel/back/closeBtn");
        Assert.True(game.Until(() => GameObject.Find("LimitGiftBagPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the limited gift closes");
        // The benefits button slides its buttons back in.
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
    }

    [Fact]
    public void TheFeaturedPackShowsWhenItsRewardComesAfterItsTiming()
    {
        game.Server(State);
        game.Frames(5);
        game.CloseMenu();
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
        game.Click(Btn + "ChildBtnPanel/BtnGroup/LimitGiftBag");
        Assert.True(game.Until(() => GameSession.Shown("LimitGiftBagPanel"), 100), "the limited gift opens");
        Assert.NotNull(game.ServerSaid("custom 107 i:0 i:6", 100));

        // The only pack's timing answers first, its reward after it.
        game.Server("custom 205 i:0 i:6 i:1 i:600 w:限时礼包 i:6 i:0");
        Assert.NotNull(game.ServerSaid("custom 107 i:2 i:600", 100));
        game.Server(State);
        game.Frames(10);
        game.Server("custom 205 i:2 i:600 i:1 i:1 s:a i:648 i:0 s:Item10001:5 s:10000");
        Assert.True(game.Until(() => Text(Left + "name") == "限时礼包", 100), "the featured pack shows");
        Assert.Equal("648", Text(Left + "Btn/money1"));
        Assert.Equal("5", Text(Left + "RewardView/Grid/0/GameSlot/stackNumber"));

        game.Click("LimitGiftBagPanel/back/closeBtn");
        Assert.True(game.Until(() => GameObject.Find("LimitGiftBagPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the limited gift closes");
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The activity shop: the main screen's shop button (unlocked at the role's level) opens ShopPanel,
// which shows the role's money and asks for both challenges' state (custom 271 i:1, rare 0 and
// legendary 1); the answers (custom 470 i:1) show the gifts held. Adding a legendary challenge
// prices it (280 ingots) and the challenge button sends it (custom 271 i:2 i:1 with the count);
// five of them (at a tenth off, 1260) are more than the role's 500 ingots, and the button offers a
// top-up instead; rare challenges (100,000 copper each) past the role's copper are not sent. The
// preview button lists the prizes of Figuresign.xml for the role's job (LotteryPreview). The server's buy prompt (custom 1903: type, price, bought, most) opens
// SystemShopPrompt, whose sure button sends the purchase (custom 1003 with the type and the rest).
// The server's first-login message (custom 1106, 1: open) opens ShopRightMain for a role that has
// paid before (PayAlready): the next VIP level's gifts (the shop's VIP pack, vip_item.xml), perks
// and worth, and the top-up it still needs (vip_rule.xml); its back button asks for the gift bag
// offer (custom 107 i:0 i:6).
[Collection("Game")]
public class ActivityShopTests
{
    const string Btn = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/";
    const string Meet = "ShopPanel/UIRaid/MeetUI/";
    const string Legend = Meet + "Immortal/Immortal1/";

    readonly GameSession game;

    public ActivityShopTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheShopPricesAndSendsAChallengeAndPreviewsThePrizes()
    {
        game.CloseMenu();
        game.Click(Btn + "ShopButton");
        Assert.True(game.Until(() => GameSession.Shown("ShopPanel"), 300), "the shop opens");
        Assert.NotNull(game.ServerSaid("custom 271 i:1 i:0", 100));
        Assert.NotNull(game.ServerSaid("custom 271 i:1 i:1", 100));
        Assert.Equal("500", Text(Meet + "Money/Gold2/Number"));
        game.Server("custom 470 i:1 i:0 i:0 i:2");
        Assert.True(game.Until(() => GameObject.Find(Meet + "Immortal/Immortal0/PresentList/Monster1").GetComponent<UISprite>().spriteName == "zi", 100));
        Assert.Equal("kulouhui1", GameObject.Find(Meet + "Immortal/Immortal0/PresentList/Monster2").GetComponent<UISprite>().spriteName);

        game.Click(Legend + "AddBtn");
        Assert.Equal("1", Text(Legend + "MonsterNum"));
        Assert.Equal("280", Text(Legend + "Gold/GoldCost"));
        game.Click(Legend + "ChallengeBtn");
        Assert.NotNull(game.ServerSaid("custom 271 i:2 i:1 i:1", 100));

        game.Click(Legend + "AddBtn");
        game.Click(Legend + "AddBtn");
        Assert.Equal("5", Text(Legend + "MonsterNum"));
        Assert.Equal("1260", Text(Legend + "Gold/GoldCost"));
        game.Click(Legend + "ChallengeBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 100), "a top-up is offered");
        Assert.Equal("元宝不足，是否前往商城购买？", Text("SystemPrompt/content"));
        Assert.Null(game.ServerSaid("custom 271 i:2", 30));
        game.Click("SystemPrompt/cancel");

        // Five rare challenges, two of them the gifts held, cost 300,000 copper, more than the
        // role's 10,000: nothing is sent.
        game.Click(Meet + "Immortal/Immortal0/AddBtn");
        game.Click(Meet + "Immortal/Immortal0/AddBtn");
        Assert.Equal("300,000", Text(Meet + "Immortal/Immortal0/Gold/GoldCost"));
        game.Click(Meet + "Immortal/Immortal0/ChallengeBtn");
        Assert.Null(game.ServerSaid("custom 271 i:2", 30));

        game.Click("ShopPanel/UIFrame/PreviewButton");
        Assert.True(game.Until(() => GameSession.Shown("LotteryPreview/ItemsDisplay/Panel/Grid/1"), 300), "the prizes show");
        Assert.Equal("小还丹", Text("LotteryPreview/ItemsDisplay/Panel/Grid/0/Name"));
        Assert.Equal("红宝石", Text("LotteryPreview/ItemsDisplay/Panel/Grid/1/Name"));
        Assert.Equal("2", Text("LotteryPreview/ItemsDisplay/Panel/Grid/1/Icon/Num"));
        Assert.False(GameSession.Shown("LotteryPreview/ItemsDisplay/Panel/Grid/2"));
        game.Click("LotteryPreview/UIFrame/closeBtn");
        Assert.True(game.Until(() => GameObject.Find("LotteryPreview") == null, 100));

        game.Click("ShopPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("ShopPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the shop closes");
    }

    [Fact]
    public void TheServersBuyPromptSendsThePurchase()
    {
        game.Server("custom 1903 i:4 i:50 i:1 i:3 i:7");
        Assert.True(game.Until(() => GameSession.Shown("SystemShopPrompt"), 300));
        Assert.Equal("花费50元宝购买一次战役次数", Text("SystemShopPrompt/labTitle"));
        Assert.Equal("今日已购买1次", Text("SystemShopPrompt/labNum"));
        Assert.Equal("VIP0每日可购买3次", Text("SystemShopPrompt/labVip"));
        game.Click("SystemShopPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 1003 i:4 i:7", 100));
        Assert.True(game.Until(() => GameObject.Find("SystemShopPrompt") == null, 100));
    }

    [Fact]
    public void AFirstLoginAfterPayingShowsTheNextVipLevel()
    {
        game.Server("prop PayAlready i:1");
        game.Frames(5);
        game.Server("custom 1106 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ShopRightMain"), 300), "the VIP screen opens");
        Assert.True(game.Until(() => GameSession.Shown("ShopRightMain/RewardView/Grid/1"), 100), "the gifts show");
        Assert.Equal("3", Text("ShopRightMain/RewardView/Grid/0/GameSlot/Num"));
        Assert.Equal("60", Text("ShopRightMain/moneyCost"));
        Assert.Equal("每日多领一次体力", Text("ShopRightMain/GameObject/Label0"));
        Assert.False(GameSession.Shown("ShopRightMain/GameObject/Label2"));
        Assert.Equal("zdl9zdl8", Text("ShopRightMain/price"));

        game.Click("ShopRightMain/backbtn");
        Assert.NotNull(game.ServerSaid("custom 107 i:0 i:6", 100));
        Assert.True(game.Until(() => GameObject.Find("ShopRightMain") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the VIP screen closes");
        game.Server("prop PayAlready i:0");
        Assert.True(game.Until(() => GameSession.Shown(Btn + "FirstBuy"), 100));
    }

    [Fact]
    public void ARareChallengeOnAGiftHeldIsSentAndItsCountGoesBackToNone()
    {
        const string Rare = Meet + "Immortal/Immortal0/";
        game.CloseMenu();
        game.Click(Btn + "ShopButton");
        Assert.True(game.Until(() => GameSession.Shown("ShopPanel"), 300), "the shop opens");
        game.Server("custom 470 i:1 i:0 i:0 i:2");
        Assert.True(game.Until(() => GameObject.Find(Rare + "PresentList/Monster1").GetComponent<UISprite>().spriteName == "zi", 100));

        game.Click(Rare + "AddBtn");
        Assert.Equal("1", Text(Rare + "MonsterNum"));
        Assert.Equal("0", Text(Rare + "Gold/GoldCost"));
        game.Click(Rare + "ChallengeBtn");
        Assert.NotNull(game.ServerSaid("custom 271 i:2 i:0 i:1", 100));
        Assert.Equal("0", Text(Rare + "MonsterNum"));

        game.Click("ShopPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("ShopPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the shop closes");
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The shop job: the main screen's first-purchase button opens ShopUIMain, its shop button the shop
// (ShopUIPanel) with the lists of shop_item_full.xml; the first item tab lists item 1 at its first
// price (PriceRule "10,20"), its buy button opens the quantity panel (MulityShopUsePanel), and
// confirming sends the shop's buy request (custom 1002, Shop.PayWay.Ingot, the item, the count)
// when the role's ingots (capital_rec's CapitalSilver row) cover the cost. The shop's VIP button
// opens the VIP perks pane, whose potion line names the potion skill's level (HPSkill.xml's row for
// the level of skill 10999 in the server's skill view); the potion button takes that row's sprites.
[Collection("Game")]
public class ShopTests
{
    const string Main = "PlayerMainViewPanel/CharacterUnit/";
    const string Row = "ShopUIPanel/ViewPanel/ItemView/Grid/0/";

    readonly GameSession game;

    public ShopTests(GameSession game)
    {
        this.game = game;
    }

    /// <summary>From the main screen to the quantity panel of the first item.</summary>
    void OpenFirstItem()
    {
        game.CloseMenu();
        game.Click(Main + "Enable/FunctionBtn/view/Btn/FirstBuy");
        Assert.True(game.Until(() => GameSession.Shown("ShopUIMain"), 300));
        game.Click("ShopUIMain/FunBtn1");
        Assert.True(game.Until(() => GameSession.Shown("ShopUIPanel"), 300));
        game.Click("ShopUIPanel/buttongroup/Planel/Table/FunBtn2");
        Assert.Equal("10", Text(Row + "Price"));
        game.Click(Row + "BuyBtn");
        Assert.True(game.Until(() => GameSession.Shown("MulityShopUsePanel"), 300));
        Assert.Equal("10", Text("MulityShopUsePanel/Input2/Number"));
    }

    void CloseShop()
    {
        game.Click("ShopUIPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("ShopUIPanel") && GameSession.Shown("PlayerMainViewPanel"), 300));
    }

    [Fact]
    public void AnItemIsListedWithItsPriceAndBuyingItSendsTheRequest()
    {
        OpenFirstItem();
        game.Click("MulityShopUsePanel/sure");
        Assert.NotNull(game.ServerSaid("custom 1002 i:5 s:1 i:1", 300));
        Assert.False(GameSession.Shown("MulityShopUsePanel"));
        CloseShop();
    }

    [Fact]
    public void AtOneTheMinusKeepsTheCountAndTheBuyIsSent()
    {
        OpenFirstItem();
        Assert.Equal("1", Text("MulityShopUsePanel/Input/Number"));
        game.Click("MulityShopUsePanel/Input/Minus");
        Assert.Equal("1", Text("MulityShopUsePanel/Input/Number"));
        game.Click("MulityShopUsePanel/sure");
        Assert.NotNull(game.ServerSaid("custom 1002 i:5 s:1 i:1", 300));
        Assert.False(GameSession.Shown("MulityShopUsePanel"));
        CloseShop();
    }

    [Fact]
    public void TheVipPaneShowsThePotionSkillsLevel()
    {
        const string Pane = "ShopUIPanel/UIFrameRight/";
        game.CloseMenu();
        game.Click(Main + "Enable/FunctionBtn/view/Btn/FirstBuy");
        Assert.True(game.Until(() => GameSession.Shown("ShopUIMain"), 300));
        game.Click("ShopUIMain/FunBtn1");
        Assert.True(game.Until(() => GameSession.Shown("ShopUIPanel"), 300));
        try
        {
            game.Click("ShopUIPanel/VIPBtn");
            Assert.True(GameSession.Shown(Pane + "VipHP"));
            Assert.Equal("当前血脉技能：普通血瓶", Text(Pane + "VipHP/VipVaule1"));
            game.Click("ShopUIPanel/VIPBtn");
            Assert.False(GameSession.Shown(Pane + "VipHP"));

            // The server raises the potion skill to level 2: the pane and the potion button show it.
            game.Server("viewprop 7 4 Level i:2");
            Assert.True(game.Until(() => Sprite("PlayerMainViewPanel/SkillControlPanel/offset/BloodPack") == "hpskill_2", 100), "the level's bottle");
            Assert.Equal("hpskill_mask_2", Sprite("PlayerMainViewPanel/SkillControlPanel/offset/BloodPack/UIMask"));
            game.Click("ShopUIPanel/VIPBtn");
            Assert.Equal("当前血脉技能：中级血瓶", Text(Pane + "VipHP/VipVaule1"));
            Assert.Equal("初级血脉丹：提升血脉技能等级", Text(Pane + "VipHP/VipVaule2"));
            game.Click(Pane + "CloseButton");
            Assert.False(GameSession.Shown(Pane + "VipHP"));
        }
        finally
        {
            game.Server("viewprop 7 4 Level i:0");
            Assert.True(game.Until(() => SkillData.currentData.GetBloodSkill().lv == 0, 100), "back to level 0");
            CloseShop();
        }
    }

    [Fact]
    public void ShortOfIngotsTheBuyOffersATopUpAndSendsNothing()
    {
        game.Server("recset capital_rec 1 2 l:5");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().MIngot == 5, 300));
        OpenFirstItem();
        game.Click("MulityShopUsePanel/sure");
        Assert.True(GameSession.Shown("SystemPrompt"));
        Assert.Null(game.ServerSaid("custom 1002 i:5", 60));
        game.Click("SystemPrompt/cancel");
        game.Click("MulityShopUsePanel/cancel");
        CloseShop();
        game.Server("recset capital_rec 1 2 l:500");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().MIngot == 500, 300));
    }
}

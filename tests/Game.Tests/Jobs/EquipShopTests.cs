using UnityEngine;
using Xunit;
using static GameSession;

// The equipment shop (EquipmenetShopPanel, from the smelting screen's shop button): the smelting
// shop's goods from the server (custom 105 asks, custom 204 answers) bought, and the arena tab
// refused below its unlock level; the exchange shop's exchanges (ItemExchange), the bag's pieces
// picked in their numbers (MulityItemExchangeUsePanel) and exchanged (custom 317).
[Collection("Game")]
public class EquipShopTests
{
    readonly GameSession game;

    public EquipShopTests(GameSession game)
    {
        this.game = game;
    }

    const string Shop = "EquipmenetShopPanel/";

    void OpenShop()
    {
        game.MenuButton("Forge");
        Assert.True(game.Until(() => GameSession.Shown("EquipmenetMain"), 60));
        game.Click("EquipmenetMain/SureCreate2");
        Assert.True(game.Until(() => GameSession.Shown("EquipmenetShopPanel"), 60));
    }

    void CloseShop()
    {
        game.Click(Shop + "BG/CloseButton");
        Assert.False(GameSession.Shown("EquipmenetShopPanel"));
        game.Click("EquipmenetMain/CloseButton");
        Assert.False(GameSession.Shown("EquipmenetMain"));
        game.CloseMenu();
    }

    // The smelting shop asks for its goods (custom 105: 3 retrieve, shop 1) and shows the server's
    // (custom 204: 2 retrieve, shop 1, two goods with their prices and discounts) beside the role's
    // smelting points; a touched good opens its buy frame, whose buy sends custom 105 (2 buy, shop
    // 1, the good's index), and the server's bought answer marks the good.
    [Fact]
    public void TheSmeltingShopBuysAGoodTheServerOffers()
    {
        OpenShop();
        Assert.NotNull(game.ServerSaid("custom 105 i:3 i:1", 60));
        Assert.Equal("熔炼商店", Text(Shop + "Title"));

        game.Server("custom 204 i:2 i:1 i:0 i:0 i:0 i:2 i:0 s:Equip10005 i:4 i:1 i:500 i:0 f:100 i:0 i:0 i:1 s:Item10001 i:1 i:5 i:50 i:0 f:80 i:0 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Shop + "RoleView/Grid/1"), 60));
        Assert.Equal("300", Text(Shop + "smatBack/Smatvaule"));
        Assert.Equal("[FFC926]玄铁剑[-]", Text(Shop + "RoleView/Grid/0/Name"));
        Assert.Equal("500", Text(Shop + "RoleView/Grid/0/Price"));
        Assert.False(GameSession.Shown(Shop + "RoleView/Grid/0/Discount"));
        Assert.Equal("40", Text(Shop + "RoleView/Grid/1/Price"));
        Assert.Equal("8折", Text(Shop + "RoleView/Grid/1/Discount/labDiscount"));

        game.Click(Shop + "RoleView/Grid/1");
        Assert.True(GameSession.Shown(Shop + "BuyPanel"));
        Assert.Equal("恢复少量生命。", Text(Shop + "BuyPanel/content"));
        Assert.Equal("无", Text(Shop + "BuyPanel/NeedLevel"));
        game.Click(Shop + "BuyPanel/btnBuy");
        Assert.NotNull(game.ServerSaid("custom 105 i:2 i:1 i:1", 60));
        Assert.False(GameSession.Shown(Shop + "BuyPanel"));
        game.Server("custom 204 i:1 i:1 i:1 s:Item10001");
        Assert.True(game.Until(() => GameSession.Shown(Shop + "RoleView/Grid/1/Bought"), 60));
        Assert.False(GameSession.Shown(Shop + "RoleView/Grid/0/Bought"));

        // Below the arena's unlock level (GuideLevel 21, level 10) its tab is refused, and the
        // smelting shop stays.
        game.Server("prop Level i:9");
        Assert.True(game.Until(() => ObjectManager.mRole.mLevel == 9, 100));
        game.Click(Shop + "LeftPanel/Group/AthleticsButton");
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "该商店尚未解锁，提升角色等级后开启", 60), "the arena tab is refused");
        Assert.Equal("熔炼商店", Text(Shop + "Title"));
        game.Server("prop Level i:30");
        Assert.True(game.Until(() => ObjectManager.mRole.mLevel == 30, 100));

        CloseShop();
    }

    // The exchange shop's button asks for its exchanges (custom 105: 3, shop 6); the server's
    // answer names ItemExchange's rows. The red gems' exchange lists the bag's red gems; a touched
    // gem asks how many (MulityItemExchangeUsePanel, at most the two the exchange takes), the
    // picked gems fill the exchange, and its button sends custom 317 (3 pick, exchange 2, its
    // place 1, the gems' id, item and count).
    [Fact]
    public void TheExchangeShopTradesTheGemsPickedFromTheBag()
    {
        OpenShop();
        game.Click(Shop + "LeftPanel/Group/ExchangeButton");
        Assert.NotNull(game.ServerSaid("custom 105 i:3 i:6", 60));
        game.Server("custom 204 i:2 i:6 i:0 i:0 i:0 i:2 i:0 i:0 i:1 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:1 i:2 i:0 i:0 i:0 i:0 i:0 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Shop + "ExchangeView/Grid/1"), 60));
        Assert.Equal("精钢剑", Text(Shop + "ExchangeView/Grid/0/Introduce"));
        Assert.Equal("材料兑换", Text(Shop + "ExchangeView/Grid/0/Cost"));
        Assert.Equal("紫宝石", Text(Shop + "ExchangeView/Grid/1/Introduce"));
        Assert.Equal("2颗红宝石换一颗紫宝石", Text(Shop + "ExchangeView/Grid/1/Cost"));

        game.Click(Shop + "ExchangeView/Grid/1/Button2");
        const string Pick = Shop + "ExchangeType2BuyPlane/";
        Assert.True(GameSession.Shown(Pick + "Pack/ContainerPanel/Grid/0"));
        Assert.Equal("[26C9FF]红宝石[-]", Text(Pick + "Pack/ContainerPanel/Grid/0/Name"));
        game.Click(Pick + "Pack/ContainerPanel/Grid/0/icon");
        Assert.True(game.Until(() => GameSession.Shown("MulityItemExchangeUsePanel"), 60));
        Assert.Equal("1", Text("MulityItemExchangeUsePanel/Input/Number"));
        game.Click("MulityItemExchangeUsePanel/Input/Plus2");
        Assert.Equal("2", Text("MulityItemExchangeUsePanel/Input/Number"));
        game.Click("MulityItemExchangeUsePanel/sure");
        Assert.False(GameSession.Shown("MulityItemExchangeUsePanel"));
        Assert.Equal("2/2", Text(Pick + "count"));
        Assert.True(GameSession.Shown(Pick + "Pack2/ContainerPanel/Grid/0"));

        game.Click(Pick + "ButtonOK");
        Assert.NotNull(game.ServerSaid("custom 317 i:3 i:2 i:1 s:500-2 s:Jewel10001 i:2", 60));
        Assert.False(GameSession.Shown(Shop + "ExchangeType2BuyPlane"));

        CloseShop();
    }
}

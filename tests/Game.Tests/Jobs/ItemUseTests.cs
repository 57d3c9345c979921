using UnityEngine;
using Xunit;
using static GameSession;

// Using items: the buttons of an item's tip (ItemTipPanel, from the character screen's bag) open
// the multiple use (MulityUsePanel), the merge (MergeItemPanel) and the gem upgrade
// (GemUpgradePanel); the server's quick use offer (FastUseItemPanel), the temporary bag
// (TempPackPanel) of the main screen, the shop's gift packs (PackageGiftPanel) and the league
// war's rewards (CommItemPanel).
[Collection("Game")]
public class ItemUseTests
{
    const string Pack = "CharacterPanel/SubUI/Pack/";
    readonly GameSession game;

    public ItemUseTests(GameSession game)
    {
        this.game = game;
    }

    void OpenPack()
    {
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60));
        game.Click("CharacterPanel/Tags/Pack/Button");
    }

    void ClosePack()
    {
        game.Click("CharacterPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("CharacterPanel"));
        game.CloseMenu();
    }

    // A stack of 8 purses comes into the item box (view 17); its tip's multiple use button opens
    // MulityUsePanel on the whole stack, one less is chosen, and the use sends custom 302 (7 use,
    // the purse's id, the count, its view).
    [Fact]
    public void TheMultipleUseButtonUsesTheChosenCountOfAStack()
    {
        game.Server("viewadd 17 2 502-2 Config=s:Item10002 Script=s:ToolItem UniqueID=s:502-2 Amount=i:8 ColorLevel=i:1");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Item10002") == 8, 60));
        OpenPack();
        game.Click(Pack + "ContainerPanel/Grid/1");
        Assert.Equal("[80FF00]铜钱袋[-]", Text("ItemTipPanel/UIFrame/Name"));
        Assert.Equal("多功能使用", Text("ItemTipPanel/Buttons/muse/Label"));

        game.Click("ItemTipPanel/Buttons/muse");
        Assert.False(GameSession.Shown("ItemTipPanel"));
        Assert.True(GameSession.Shown("MulityUsePanel"));
        Assert.Equal("8", Text("MulityUsePanel/Item/Number"));
        Assert.Equal("8", Text("MulityUsePanel/Input/Number"));
        game.Click("MulityUsePanel/Input/Minus");
        Assert.Equal("7", Text("MulityUsePanel/Input/Number"));
        game.Click("MulityUsePanel/sure");
        Assert.NotNull(game.ServerSaid("custom 302 i:7 s:502-2 i:7 i:17", 60));
        Assert.False(GameSession.Shown("MulityUsePanel"));

        ClosePack();
        game.Server("viewremove 17 2");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Item10002") == 0, 60));
    }

    // The bag's three rubies: their tip's combine button opens GemUpgradePanel on the ruby and
    // the gem it becomes (Jewel) with their stats (JewelBasePack), the three rubies it takes and
    // its copper; combining sends custom 304 (5 combine in the bag, the rubies' id, 3 used).
    [Fact]
    public void TheCombineButtonUpgradesTheBagsRubies()
    {
        OpenPack();
        game.Click(Pack + "Tags/PowerBox");
        game.Click(Pack + "ContainerPanel/Grid/1");
        Assert.Equal("合成", Text("ItemTipPanel/Buttons/combine/Label"));
        game.Click("ItemTipPanel/Buttons/combine");
        Assert.False(GameSession.Shown("ItemTipPanel"));
        const string Gem = "GemUpgradePanel/";
        Assert.True(GameSession.Shown("GemUpgradePanel"));
        Assert.Equal("[26C9FF]红宝石[-]", Text(Gem + "PreparePart/propLabel/itemName"));
        Assert.Equal("最小攻击+30", Text(Gem + "PreparePart/propLabel/itemProp"));
        Assert.Equal("[FF26FF]紫宝石[-]", Text(Gem + "FinalPart/propLabel/itemName"));
        Assert.Equal("最小攻击+80", Text(Gem + "FinalPart/propLabel/itemProp"));
        Assert.Equal("[FFFFFF]3/3", Text(Gem + "RequirePart/Gem/gemCostLabel"));
        Assert.Equal("[FFFFFF]10000/1000", Text(Gem + "RequirePart/Coin/coinCostLabel"));

        game.Click(Gem + "compoundBtn");
        Assert.NotNull(game.ServerSaid("custom 304 i:5 s:500-2 i:3", 60));
        game.Click(Gem + "UIFrame/CloseButton");
        Assert.False(GameSession.Shown("GemUpgradePanel"));
        ClosePack();
    }

    // Quick use: the server offers the item box's pill (custom 607: 2 quick use, its config, its
    // id, one of it); FastUseItemPanel shows it and its use button sends custom 302 (6 use, the
    // pill's id, one, the item box) and the offer goes.
    [Fact]
    public void TheServersQuickUseOfferUsesThePill()
    {
        game.Server("custom 607 i:2 s:Item10001 s:502-1 i:1");
        Assert.True(game.Until(() => GameSession.Shown("FastUseItemPanel"), 60));
        Assert.Equal("[80FF00]小还丹[-]", Text("FastUseItemPanel/FastEquipView/offset/name"));
        Assert.Equal("使用", Text("FastUseItemPanel/FastEquipView/offset/equipBtn/name"));

        game.Click("FastUseItemPanel/FastEquipView/offset/equipBtn");
        Assert.NotNull(game.ServerSaid("custom 302 i:6 s:502-1 i:1 i:17", 60));
        Assert.False(GameSession.Shown("FastUseItemPanel"));
    }

    // The temporary bag (view 13): an item coming into it shows the main screen's temporary bag
    // icon, which opens TempPackPanel with the item and the bag's count; receiving sends custom
    // 207 (5 receive all), and the bag emptied by the server closes the screen and the icon.
    [Fact]
    public void TheTemporaryBagShowsItsItemAndReceivesIt()
    {
        const string Icon = "PlayerMainViewPanel/Pack/TempPack";
        game.Server("viewadd 13 1 130-1 Config=s:Item10001 Script=s:ConsumeItem UniqueID=s:130-1 Amount=i:2 ColorLevel=i:1");
        Assert.True(game.Until(() => GameSession.Shown(Icon), 60));
        game.Click(Icon);
        Assert.True(GameSession.Shown("TempPackPanel"));
        Assert.Equal("1", Text("TempPackPanel/UIFrame/Amount/CAmount"));
        Assert.Equal("10", Text("TempPackPanel/UIFrame/Amount/AAmount"));
        Assert.Equal("2", Text("TempPackPanel/ItemsDisplay/Grid/0/Icon/Number"));

        game.Click("TempPackPanel/UIFrame/ReceieveButton");
        Assert.NotNull(game.ServerSaid("custom 207 i:5", 60));
        game.Server("viewremove 13 1");
        Assert.True(game.Until(() => !GameSession.Shown("TempPackPanel") && !GameSession.Shown(Icon), 60));
    }

    // Gift packs: the shop's first item tab lists the packs the server offers (custom 1902: 1
    // the pack list) before its items; a touch on a pack's picture opens PackageGiftPanel with
    // the items it holds.
    [Fact]
    public void AGiftPackOfTheShopShowsTheItemsItHolds()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/FirstBuy");
        Assert.True(game.Until(() => GameSession.Shown("ShopUIMain"), 300));
        game.Click("ShopUIMain/FunBtn1");
        Assert.True(game.Until(() => GameSession.Shown("ShopUIPanel"), 300));
        game.Click("ShopUIPanel/buttongroup/Planel/Table/FunBtn2");
        game.Server("custom 1902 i:1 i:1 s:Gift1 w:新手礼包 i:1 i:100 w:新手的礼包 i:3 w:Item10001:2,Jewel10001:1 s:0 s:0 i:0");
        const string Row = "ShopUIPanel/ViewPanel/ItemView/Grid/0/";
        Assert.True(game.Until(() => Text(Row + "Name") == "新手礼包", 60));
        Assert.Equal("100", Text(Row + "Price"));

        game.Click(Row + "GameSlot");
        Assert.True(GameSession.Shown("PackageGiftPanel"));
        Assert.Equal("礼包内容", Text("PackageGiftPanel/Bg/back4/Label"));
        Assert.Equal("[80FF00]小还丹[-]", Text("PackageGiftPanel/ScrollView/Grid/0/Name"));
        Assert.Equal("[26C9FF]红宝石[-]", Text("PackageGiftPanel/ScrollView/Grid/1/Name"));
        game.Click("PackageGiftPanel/closeBtn");
        Assert.False(GameSession.Shown("PackageGiftPanel"));

        game.Click("ShopUIPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("ShopUIPanel") && GameSession.Shown("PlayerMainViewPanel"), 300));
    }

    // The statue's rewards: the server's message of the league war (custom 2015: 17 the rewards
    // shown, "id:count" pairs) opens CommItemPanel with each item and its count; a touch on an
    // item opens its tip.
    [Fact]
    public void TheLeagueWarsRewardsShowEachItemAndItsTip()
    {
        game.Server("custom 2015 i:17 w:Item10001:2,Jewel10001:1");
        Assert.True(game.Until(() => GameSession.Shown("CommItemPanel"), 60));
        Assert.Equal("雕像奖励", Text("CommItemPanel/TileName"));
        Assert.Equal("2", Text("CommItemPanel/Grid/0/Count"));
        Assert.Equal("1", Text("CommItemPanel/Grid/1/Count"));

        game.Click("CommItemPanel/Grid/0/Icon");
        Assert.Equal("[80FF00]小还丹[-]", Text("ItemTipPanel/UIFrame/Name"));
        game.Click("ItemTipPanel/UIFrame/CloseButton");
        game.Click("CommItemPanel/Sprite");
        Assert.False(GameSession.Shown("CommItemPanel"));
    }

    // Ten sword pieces come into the item box; their tip's combine button opens MergeItemPanel
    // with the pieces against the five one sword takes (PartItemClient) and its copper; one more
    // sword is chosen and the merge sends custom 302 (8 merge, the pieces' id, 2, the item box).
    [Fact]
    public void TheCombineButtonMergesPiecesIntoASword()
    {
        game.Server("viewadd 17 2 502-3 Config=s:Part10001 Script=s:Material UniqueID=s:502-3 Amount=i:10 ColorLevel=i:1");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Part10001") == 10, 60));
        OpenPack();
        game.Click(Pack + "ContainerPanel/Grid/1");
        game.Click("ItemTipPanel/Buttons/combine");
        Assert.False(GameSession.Shown("ItemTipPanel"));
        const string Merge = "MergeItemPanel/controll/";
        Assert.True(GameSession.Shown("MergeItemPanel"));
        Assert.Equal("10/5", Text(Merge + "labNum"));
        Assert.Equal("1", Text(Merge + "labValue"));
        Assert.Equal("花费200铜钱", Text(Merge + "labMoney"));
        game.Click(Merge + "addBtn");
        Assert.Equal("2", Text(Merge + "labValue"));
        Assert.Equal("花费400铜钱", Text(Merge + "labMoney"));

        game.Click(Merge + "sure");
        Assert.NotNull(game.ServerSaid("custom 302 i:8 s:502-3 i:2 i:17", 60));
        Assert.False(GameSession.Shown("MergeItemPanel"));
        ClosePack();
        game.Server("viewremove 17 2");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Part10001") == 0, 60));
    }

    // A ruby set in the worn sword (EquStrengthenRec's first gem column): the strengthen screen's
    // gem tab, the set gem's upgrade button opens GemUpgradePanel on the sword's gem (the bag's
    // three rubies and the set one), whose combine sends custom 304 (4 combine on the equipment,
    // the sword, its gem slot). A failed merge (custom 304 i:4 i:2) leaves the set ruby as it was,
    // so the screen offers the ruby's merge again; a merged purple gem (custom 304 i:4 i:1), the
    // top grade, shows as the gem now set with its copper.
    [Fact]
    public void TheSwordsGemUpgradeFollowsTheMergesResult()
    {
        game.Server("recset EquStrengthenRec 0 4 s:Jewel10001");
        game.Frames(10);
        game.MenuButton("Strengthen");
        Assert.True(game.Until(() => GameSession.Shown("StrengthenPanel"), 60));
        game.Click("StrengthenPanel/Tags/Gems");
        game.Click("StrengthenPanel/GemMount/GemSlotsPanel/gemSlot1");
        Assert.Equal("升级", Text("StrengthenPanel/GemMount/ActionPanel/FunBtn_1/Label"));
        game.Click("StrengthenPanel/GemMount/ActionPanel/FunBtn_1");
        const string Gem = "GemUpgradePanel/";
        Assert.True(game.Until(() => GameSession.Shown("GemUpgradePanel"), 60));
        Assert.Equal("[26C9FF]红宝石[-]", Text(Gem + "PreparePart/propLabel/itemName"));
        Assert.Equal("[FFFFFF]4/3", Text(Gem + "RequirePart/Gem/gemCostLabel"));

        game.Click(Gem + "compoundBtn");
        Assert.NotNull(game.ServerSaid("custom 304 i:4 i:1 i:1", 60));
        game.Server("custom 304 i:4 i:2");
        // The result shows after 2.5 s and the screen is drawn again 4.5 s later.
        game.Frames(225);
        Assert.Equal("[26C9FF]红宝石[-]", Text(Gem + "PreparePart/propLabel/itemName"));
        Assert.Equal("[FF26FF]紫宝石[-]", Text(Gem + "FinalPart/propLabel/itemName"));
        Assert.Equal("[FFFFFF]4/3", Text(Gem + "RequirePart/Gem/gemCostLabel"));
        Assert.Equal("[FFFFFF]10000/1000", Text(Gem + "RequirePart/Coin/coinCostLabel"));

        game.Click(Gem + "compoundBtn");
        Assert.NotNull(game.ServerSaid("custom 304 i:4 i:1 i:1", 60));
        game.Server("recset EquStrengthenRec 0 4 s:Jewel10002");
        game.Server("viewprop 18 2 Amount i:1");
        game.Server("custom 304 i:4 i:1");
        Assert.True(game.Until(() => Text(Gem + "RequirePart/Coin/coinCostLabel") == "[FFFFFF]10000/2000", 300), "the purple gem's merge is drawn");
        Assert.Equal("[FF26FF]紫宝石[-]", Text(Gem + "PreparePart/propLabel/itemName"));
        Assert.Equal("[FF0000]1[FFFFFF]/3", Text(Gem + "RequirePart/Gem/gemCostLabel"));

        game.Click(Gem + "UIFrame/CloseButton");
        Assert.False(GameSession.Shown("GemUpgradePanel"));
        game.Click("StrengthenPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("StrengthenPanel"));
        game.CloseMenu();
        game.Server("recset EquStrengthenRec 0 4 s:");
        game.Server("viewprop 18 2 Amount i:3");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Jewel10001") == 3, 60));
    }
}

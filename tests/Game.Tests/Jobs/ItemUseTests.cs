using UnityEngine;
using Xunit;

// Using items from the bag: the buttons of an item's tip (ItemTipPanel, from the character
// screen's bag) open the multiple use (MulityUsePanel) and the gem upgrade (GemUpgradePanel).
[Collection("Game")]
public class ItemUseTests
{
    const string Pack = "CharacterPanel/SubUI/Pack/";
    readonly GameSession game;

    public ItemUseTests(GameSession game)
    {
        this.game = game;
    }

    static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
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
        Assert.Equal("[80FF00]铜钱袋[-]", Label("ItemTipPanel/UIFrame/Name"));
        Assert.Equal("多功能使用", Label("ItemTipPanel/Buttons/muse/Label"));

        game.Click("ItemTipPanel/Buttons/muse");
        Assert.False(GameSession.Shown("ItemTipPanel"));
        Assert.True(GameSession.Shown("MulityUsePanel"));
        Assert.Equal("8", Label("MulityUsePanel/Item/Number"));
        Assert.Equal("8", Label("MulityUsePanel/Input/Number"));
        game.Click("MulityUsePanel/Input/Minus");
        Assert.Equal("7", Label("MulityUsePanel/Input/Number"));
        game.Click("MulityUsePanel/sure");
        Assert.NotNull(game.ServerSaid("custom 302 i:7 s:502-2 i:7 i:17", 60));
        Assert.False(GameSession.Shown("MulityUsePanel"));

        ClosePack();
        game.Server("viewdel 17 2");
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
        Assert.Equal("合成", Label("ItemTipPanel/Buttons/combine/Label"));
        game.Click("ItemTipPanel/Buttons/combine");
        Assert.False(GameSession.Shown("ItemTipPanel"));
        const string Gem = "GemUpgradePanel/";
        Assert.True(GameSession.Shown("GemUpgradePanel"));
        Assert.Equal("[26C9FF]红宝石[-]", Label(Gem + "PreparePart/propLabel/itemName"));
        Assert.Equal("最小攻击+30", Label(Gem + "PreparePart/propLabel/itemProp"));
        Assert.Equal("[FF26FF]紫宝石[-]", Label(Gem + "FinalPart/propLabel/itemName"));
        Assert.Equal("最小攻击+80", Label(Gem + "FinalPart/propLabel/itemProp"));
        Assert.Equal("[FFFFFF]3/3", Label(Gem + "RequirePart/Gem/gemCostLabel"));
        Assert.Equal("[FFFFFF]10000/1000", Label(Gem + "RequirePart/Coin/coinCostLabel"));

        game.Click(Gem + "compoundBtn");
        Assert.NotNull(game.ServerSaid("custom 304 i:5 s:500-2 i:3", 60));
        game.Click(Gem + "UIFrame/CloseButton");
        Assert.False(GameSession.Shown("GemUpgradePanel"));
        ClosePack();
    }
}

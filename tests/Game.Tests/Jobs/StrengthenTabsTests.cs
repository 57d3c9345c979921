using UnityEngine;
using Xunit;

// The other tabs of the strengthen screen (StrengthenPanel), opened by the Strengthen button of the
// main screen's function menu, each on the worn sword (view 1, slot 1): its values from the
// server's records and the tab's tables, and the request its button sends.
[Collection("Game")]
public class StrengthenTabsTests
{
    readonly GameSession game;

    public StrengthenTabsTests(GameSession game)
    {
        this.game = game;
    }

    static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    void Open(string tab)
    {
        game.MenuButton("Strengthen");
        Assert.True(game.Until(() => GameSession.Shown("StrengthenPanel"), 60));
        game.Click("StrengthenPanel/Tags/" + tab);
    }

    void Close()
    {
        game.Click("StrengthenPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("StrengthenPanel"));
        game.CloseMenu();
    }

    // Gems: the sword's five slots (EquStrengthenRec's gem columns) and the bag's gems (view 18);
    // the first gem of the bag is chosen, with its stats (JewelBasePack) and mounting cost, and
    // the mount button sends custom 304 (1 mount, the gem's bag slot, the sword's slot, the first
    // empty gem slot).
    [Fact]
    public void TheGemTabMountsTheBagsGemOnTheSword()
    {
        Open("Gems");
        const string Gem = "StrengthenPanel/GemMount/";
        Assert.True(GameSession.Shown(Gem + "GemSlotsPanel"));
        Assert.Equal("[26C9FF]青铜剑[-]", Label(Gem + "GemSlotsPanel/EquipName"));
        Assert.Equal("红宝石 最小攻击+30 ", Label(Gem + "ActionPanel/InfoLabel/PropLabel"));
        Assert.Equal("镶嵌", Label(Gem + "ActionPanel/FunBtn_2/Label"));
        Assert.Equal("花费：500", Label(Gem + "ActionPanel/CostLabel/coinNum"));

        game.Click(Gem + "ActionPanel/FunBtn_2");
        Assert.NotNull(game.ServerSaid("custom 304 i:1 i:2 i:1 i:1", 60));
        Close();
    }
}

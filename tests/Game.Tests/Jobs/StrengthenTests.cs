using UnityEngine;
using Xunit;
using static GameSession;

// The strengthen job: the Strengthen button of the main screen's function menu opens
// StrengthenPanel on its strengthen tab with the worn equipment (view 1: the sword in slot 1). The
// chosen piece shows its strengthen level (the server's EquStrengthenRec), the next level, its
// properties now and at the next level, and the cost of the next level (equip_strengthen) against
// the role's copper, also for a row the server adds later; the strengthen button sends custom 301
// (type 0, slot), and too little copper (at +6, past the first rows) is said on screen and sends
// nothing.
[Collection("Game")]
public class StrengthenTests
{
    const string Page = "StrengthenPanel/StrengthenInfo/Page1/";
    readonly GameSession game;

    public StrengthenTests(GameSession game)
    {
        this.game = game;
    }

    void Open()
    {
        game.MenuButton("Strengthen");
        Assert.True(game.Until(() => GameSession.Shown("StrengthenPanel"), 60));
        game.Click("StrengthenPanel/CharacterProp/item1");
        Assert.Equal("[26C9FF]青铜剑[-]", Text(Page + "Labels/itemName"));
    }

    void Close()
    {
        game.Click("StrengthenPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("StrengthenPanel"));
        game.CloseMenu();
    }

    [Fact]
    public void TheStrengthenButtonShowsTheSwordsLevelAndCostAndSendsTheRequest()
    {
        Open();
        Assert.Equal("+3", Text(Page + "Labels/strengthenLabelObj/strengthenLvNum"));
        Assert.Equal("+4", Text(Page + "Labels/strengthenLabelObj/strengthenLvToNum"));
        Assert.Equal("[FFFFFF]10000/4000", Text(Page + "Cost/costNum"));
        // The sword's first property now and at the next level: its base (EquipBasePack) with
        // what +3 and +4 add (EquipStrengthenPack); the role's name beside the equipment.
        Assert.Equal("最小攻击：", Text(Page + "Labels/propSlots/prop_1/propLabel"));
        Assert.Equal("84", Text(Page + "Labels/propSlots/prop_1/propNum"));
        Assert.Equal("92", Text(Page + "Labels/propSlots/prop_1/propAddNum"));
        Assert.Equal("Hero", Text("StrengthenPanel/CharacterProp/Title/playerName"));

        game.Click(Page + "StrengthenBtn");
        Assert.NotNull(game.ServerSaid("custom 301 i:0 i:1", 60));

        // The server's answer: the slot's new level, and the cost of the one after it.
        game.Server("recset EquStrengthenRec 0 1 i:4");
        Assert.True(game.Until(() => Text(Page + "Labels/strengthenLabelObj/strengthenLvNum") == "+4", 60));
        Assert.Equal("[FFFFFF]10000/5000", Text(Page + "Cost/costNum"));
        Assert.Equal("92", Text(Page + "Labels/propSlots/prop_1/propNum"));
        Assert.Equal("100", Text(Page + "Labels/propSlots/prop_1/propAddNum"));
        game.Server("recset EquStrengthenRec 0 1 i:3");
        Assert.True(game.Until(() => Text(Page + "Labels/strengthenLabelObj/strengthenLvNum") == "+3", 60));

        // A row the server adds later (the necklace in slot 2) is read too.
        game.Server("recadd EquStrengthenRec i:2 i:2 s: i:0 s: s: s: s: s: i:0");
        Assert.True(game.Until(() =>
        {
            game.Click("StrengthenPanel/CharacterProp/item2");
            return Text(Page + "Labels/strengthenLabelObj/strengthenLvNum") == "+2";
        }, 30));
        game.Server("recset EquStrengthenRec 1 1 i:0");
        game.Server("recdel EquStrengthenRec 1");
        game.Frames(5);

        Close();
    }

    [Fact]
    public void TooLittleCopperIsSaidAndNothingIsSent()
    {
        // At +6 the next level costs 7000 (equip_strengthen), more than the 5000 held.
        game.Server("recset EquStrengthenRec 0 1 i:6");
        game.Server("recset capital_rec 0 2 l:5000");
        game.Frames(5);
        Open();
        Assert.Equal("+6", Text(Page + "Labels/strengthenLabelObj/strengthenLvNum"));
        Assert.True(game.Until(() => Text(Page + "Cost/costNum") == "[FF0000]5000[FFFFFF]/7000", 60));

        game.Click(Page + "StrengthenBtn");
        Assert.True(game.Until(() => GameSession.LabelShows("SystemText", "铜钱不足"), 30));
        Assert.Null(game.ServerSaid("custom 301", 30));

        game.Server("recset capital_rec 0 2 l:10000");
        Assert.True(game.Until(() => Text(Page + "Cost/costNum") == "[FFFFFF]10000/7000", 60));
        game.Server("recset EquStrengthenRec 0 1 i:3");
        game.Frames(5);
        Close();
    }
}

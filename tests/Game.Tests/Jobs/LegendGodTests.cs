using System.Linq;
using UnityEngine;
using Xunit;
using static GameSession;

// The legend gods job. The function menu's shape change button opens the legend god screen
// (LegendGodPanel): the god list (legendGodBaseInfo) with the role's god from the server's view 22
// ("God10001" at level 3) selected, its name, level and fight value; its change button sends it to
// fight (custom 324 i:1 with its id). The main screen's legend god frame (LeftTab/LegendGodFrame, shown once the
// shape change function is open) opens the legend god fight screen (LegendGodFightPanel) with the
// role's gods (the server's view 22: "God10001", ready), whose button sends one to fight (custom 324
// i:1 with its id) and hides the screen. The god's property grids show its level's package by
// GameConfig's LegendGod_BasePropName (godpropdefined); below LegendGod_Extract_LevelLimit (3) the
// extraction tab shows only its tip (at level 2), from it the tab opens, shows its cost
// (LegendGod_Extract_Consume) and asks for the god's extracted properties (custom 321 i:13 with its
// id, 0 to look); without the extraction currency (capital_rec, currency 11) it offers no extract
// button but the refining pack, which lists the item box's refinable items in 25 cells beside the
// 15 cells of the smelt. The server's look (custom 621 i:13, a sort flag, six
// property indexes of legend_god_quenching_basepack with their levels, six of the last extraction)
// lists the feed part's properties (legend_god_extract, legend_god_quenching_base_pack: its value a
// level); the extract button asks for an extraction (custom 321 i:11 with its id) and the server's
// six properties (custom 621 i:11) show in the extraction's slots. The formation button asks for
// the god's formation (custom 321 i:9 with its id); the server's answer (custom 621 i:9) shows the
// six slots, each locked below the god's level it opens at (legend_god_matrix_lock), and a god
// offered while no slot is open at the god's level is refused with its text, no request sent.
[Collection("Game")]
public class LegendGodTests
{
    const string Row = "LegendGodFightPanel/LeftPart/FightList/UIGrid/0/";
    const string Slots = "LegendGodPanel/ModelMatrixNode/headNode/";

    readonly GameSession game;

    public LegendGodTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheLegendGodScreenShowsTheRolesGodAndSendsItToFight()
    {
        game.MenuButton("Change");
        Assert.True(game.Until(() => GameSession.Shown("LegendGodPanel"), 100), "the legend god screen opens");
        Assert.Equal("[FFC926]杨戬[-]", Text("LegendGodPanel/GodHeadNode/firstHeadNode/Grid/0/Name"));
        Assert.Equal("Lv.3", Text("LegendGodPanel/PropNode/firstNode/firstPropNode/lvNode/lv"));
        Assert.Equal("g8g0g0", Text("LegendGodPanel/PropNode/firstNode/firstPropNode/lvNode/BattlePower"));
        Assert.True(GameSession.Shown("LegendGodPanel/ModelInfo/ChangeNode/Change"), "the change button shows");
        game.Click("LegendGodPanel/ModelInfo/ChangeNode/Change");
        Assert.NotNull(game.ServerSaid("custom 324 i:1 s:God10001", 100));

        const string Prop = "LegendGodPanel/PropNode/firstNode/";
        const string Extract = Prop + "firstExtractNode/ExtractInfo/";
        const string Feed = Prop + "firstExtractNode/FeedInfo/ScrollView/basePropNode/Grid/";
        Assert.Equal("最小攻击:", Text(Prop + "firstPropNode/ScrollView/basePropNode/Grid/0/Name"));
        Assert.Equal("[FF8000]45[-]", Text(Prop + "firstPropNode/ScrollView/basePropNode/Grid/0/Value"));
        game.Server("viewprop 22 1 Level i:2");
        Assert.True(game.Until(() => Text(Prop + "firstPropNode/lvNode/lv") == "Lv.2", 100), "the god is at level 2");
        // One row a property (MinAttack, MaxAttack, HPAdd), drawn anew with level 2's package (102).
        Assert.Equal(3, GameObject.Find(Prop + "firstPropNode/ScrollView/basePropNode/Grid").GetComponent<UIGrid>().GetActiveItems().Count);
        Assert.Equal("[FF8000]30[-]", Text(Prop + "firstPropNode/ScrollView/basePropNode/Grid/0/Value"));
        game.Click(Prop + "tagsNode/extractbtn");
        Assert.True(GameSession.Shown(Prop + "firstExtractNode/NotOpenTip"), "the tab's tip shows");
        Assert.False(GameSession.Shown(Prop + "firstExtractNode/AutoExtract") || GameSession.Shown(Prop + "firstExtractNode/Customized"), "no extraction window below level 3");
        game.Server("viewprop 22 1 Level i:3");
        game.Click(Prop + "tagsNode/propbtn");
        Assert.True(game.Until(() => Text(Prop + "firstPropNode/lvNode/lv") == "Lv.3", 100), "the god is back at level 3");
        game.Frames(6); // the tab takes no second touch within 0.2 s
        game.Click(Prop + "tagsNode/extractbtn");
        Assert.NotNull(game.ServerSaid("custom 321 i:13 s:God10001 i:0", 100));
        Assert.False(GameSession.Shown(Prop + "firstExtractNode/NotOpenTip"));
        Assert.Equal("10/[ff0000]0[-]", Text(Extract + "extractConsume/Label"));
        Assert.False(GameSession.Shown(Extract + "btnExtract"), "no extraction without its currency");
        // Its get button instead opens the refining pack: the item box's refinable fragment
        // (ItemClient's mCuiLianPrice) in the first of 25 cells, and the 15 empty smelt cells.
        game.Server("viewadd 17 2 502-3 Config=s:Part10001 Script=s:Material UniqueID=s:502-3 Amount=i:10 ColorLevel=i:1");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Part10001") == 10, 60));
        game.Click(Extract + "btnGetExtractValue");
        const string Pack = "LegendGodPanel/PackNode/";
        Assert.Equal(25, GameObject.Find(Pack + "right/ContainerPanel/Grid").GetComponent<UIGrid>().GetActiveItems().Count);
        Assert.Equal("10", Text(Pack + "right/ContainerPanel/Grid/0/Count"));
        Assert.Equal("quality1", Sprite(Pack + "right/ContainerPanel/Grid/0/Quality"));
        Assert.Equal(15, GameObject.Find(Pack + "left/ContainerPanel/Grid").GetComponent<UIGrid>().GetActiveItems().Count);
        game.Click("LegendGodPanel/ClosePackBtn");
        game.Server("viewremove 17 2");
        game.Server("recadd capital_rec s:CapitalLegendGodExtract i:11 l:50");
        game.Server("custom 621 i:13 i:0 i:1 i:15 i:2 i:8 i:3 i:20 i:4 i:1 i:1 i:3 i:2 i:5 i:1 i:0 i:2 i:0 i:3 i:0 i:4 i:0 i:1 i:0 i:2 i:0");
        Assert.True(game.Until(() => TextOrNull(Feed + "0/Value") == "[35D700]+15[-]", 100), "the feed part lists the god's extracted properties");
        Assert.Equal("最小攻击", Text(Feed + "0/Name"));
        Assert.Equal("10/[FFFFFF]50[-]", Text(Extract + "extractConsume/Label"));
        // The answer goes with the touch: the code shows it a second later, when it stops the
        // images' scroll (a swap of the scroll due in that same frame would still run).
        game.Server("custom 621 i:11 i:4 i:3 i:2 i:1 i:2 i:3");
        game.Click(Extract + "btnExtract");
        Assert.NotNull(game.ServerSaid("custom 321 i:11 s:God10001", 100));
        Assert.True(game.Until(() => string.Join(" ", new[] { "1/0", "1/1", "1/2", "2/3", "2/4", "2/5" }.Select(g => Sprite(Extract + "Props/group" + g + "/sp")))
            == "extract_DefendAdd extract_HPAdd extract_MaxAttack extract_MinAttack extract_MaxAttack extract_HPAdd", 100), "the extracted properties show");
        game.Server("recdel capital_rec 3");
        game.Click("LegendGodPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("LegendGodPanel") == null, 100), "the legend god screen closes");
        game.CloseMenu();
    }

    [Fact]
    public void AFormationSlotAboveTheGodsLevelIsRefused()
    {
        game.Server("viewprop 22 1 Level i:1");
        try
        {
            game.MenuButton("Change");
            Assert.True(game.Until(() => GameSession.Shown("LegendGodPanel"), 100), "the legend god screen opens");
            game.Click("LegendGodPanel/ModelInfo/EnterMatrix");
            Assert.NotNull(game.ServerSaid("custom 321 i:9 s:God10001", 100));
            game.Server("custom 621 i:9 i:0");
            Assert.True(game.Until(() => TextOrNull(Slots + "itemHeadNode1/lb") == "2级解锁", 100), "the formation shows its locked slots");
            Assert.Equal("10级解锁", Text(Slots + "itemHeadNode6/lb"));
            game.Click("LegendGodPanel/GodHeadNode/secondHeadNode/Grid/0");
            game.Click("LegendGodPanel/GodTipsInfoNode/UpBtn");
            Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "尚未开放挂载位置", 60), "no slot opens at level 1");
            Assert.Null(game.ServerSaid("custom 321 i:5", 10));
            game.Click("LegendGodPanel/CloseBtn");
            Assert.True(game.Until(() => GameObject.Find("LegendGodPanel") == null, 100), "the legend god screen closes");
            game.CloseMenu();
        }
        finally
        {
            game.Server("viewprop 22 1 Level i:3");
        }
    }

    [Fact]
    public void TheLegendGodFrameSendsAGodToFight()
    {
        Assert.True(GameSession.Shown("PlayerMainViewPanel/LeftTab/LegendGodFrame"), "the legend god frame shows");
        game.Click("PlayerMainViewPanel/LeftTab/LegendGodFrame");
        Assert.True(game.Until(() => GameSession.Shown("LegendGodFightPanel"), 100), "the legend god fight screen opens");
        Assert.Equal("待命", Text(Row + "State"));
        Assert.Equal("出战", Text(Row + "OpeButton/Label"));
        game.Click(Row + "OpeButton");
        Assert.NotNull(game.ServerSaid("custom 324 i:1 s:God10001", 100));
        Assert.True(game.Until(() => !GameSession.Shown("LegendGodFightPanel"), 100), "the legend god fight screen closes");
    }

    [Fact]
    public void AnExtractionTakesNoSecondTouchUntilItsResultShows()
    {
        const string Prop = "LegendGodPanel/PropNode/firstNode/";
        const string Extract = Prop + "firstExtractNode/ExtractInfo/";
        game.Server("recadd capital_rec s:CapitalLegendGodExtract i:11 l:50");
        try
        {
            game.MenuButton("Change");
            Assert.True(game.Until(() => GameSession.Shown("LegendGodPanel"), 100), "the legend god screen opens");
            game.Frames(6);
            game.Click(Prop + "tagsNode/extractbtn");
            Assert.NotNull(game.ServerSaid("custom 321 i:13 s:God10001 i:0", 100));
            game.Server("custom 621 i:13 i:0 i:1 i:15 i:2 i:8 i:3 i:20 i:4 i:1 i:1 i:3 i:2 i:5 i:1 i:0 i:2 i:0 i:3 i:0 i:4 i:0 i:1 i:0 i:2 i:0");
            Assert.True(game.Until(() => GameSession.Shown(Extract + "btnExtract") && GameObject.Find(Extract + "btnExtract").GetComponent<UIButton>().isEnabled, 100), "the extract button can be touched");
            game.Server("custom 621 i:11 i:4 i:3 i:2 i:1 i:2 i:3");
            game.Click(Extract + "btnExtract");
            Assert.NotNull(game.ServerSaid("custom 321 i:11 s:God10001", 100));
            // While the images scroll, the button takes no second touch and no second extraction
            // is asked for; it takes touches again once the result shows.
            Assert.False(UICamera.Click(GameObject.Find(Extract + "btnExtract")), "the extract button takes no touch");
            Assert.Null(game.ServerSaid("custom 321 i:11", 10));
            Assert.True(game.Until(() => Sprite(Extract + "Props/group1/0/sp") == "extract_DefendAdd", 100), "the extracted properties show");
            Assert.True(game.Until(() => GameObject.Find(Extract + "btnExtract").GetComponent<UIButton>().isEnabled, 60), "the extract button can be touched again");
            game.Click("LegendGodPanel/CloseBtn");
            Assert.True(game.Until(() => GameObject.Find("LegendGodPanel") == null, 100), "the legend god screen closes");
            game.CloseMenu();
        }
        finally
        {
            game.Server("recdel capital_rec 3");
        }
    }
}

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
// GameConfig's LegendGod_BasePropName (godpropdefined); from LegendGod_Extract_LevelLimit (3) the
// extraction tab opens, shows its cost (LegendGod_Extract_Consume) and asks for the god's extracted
// properties (custom 321 i:13 with its id, 0 to look).
[Collection("Game")]
public class LegendGodTests
{
    const string Row = "LegendGodFightPanel/LeftPart/FightList/UIGrid/0/";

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
        Assert.Equal("最小攻击:", Text(Prop + "firstPropNode/ScrollView/basePropNode/Grid/0/Name"));
        Assert.Equal("[FF8000]45[-]", Text(Prop + "firstPropNode/ScrollView/basePropNode/Grid/0/Value"));
        game.Click(Prop + "tagsNode/extractbtn");
        Assert.NotNull(game.ServerSaid("custom 321 i:13 s:God10001 i:0", 100));
        Assert.False(GameSession.Shown(Prop + "firstExtractNode/NotOpenTip"));
        Assert.Equal("10/[ff0000]0[-]", Text(Prop + "firstExtractNode/ExtractInfo/extractConsume/Label"));
        game.Click("LegendGodPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("LegendGodPanel") == null, 100), "the legend god screen closes");
        game.CloseMenu();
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
}

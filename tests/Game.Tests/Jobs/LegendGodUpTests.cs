using UnityEngine;
using Xunit;
using static GameSession;

// The legend god activation job: on the legend god screen (LegendGodPanel) a god the role hasn't
// got ("God10002", 5 of Item10001 to activate, the bag's 5) shows the activate button, which opens
// the activation screen (LegendGodUpPanel) with the item and the bag's count against the need; its
// button asks the server to activate the god (custom 321 i:1 with its id) and the server's answer
// (custom 621 i:1 with the god) closes it. The step tab (legend_god_order) shows the role's god's
// step and bond; its bond button opens the same screen, which asks to raise the bond (custom 321
// i:4), and once the server fills the bond, to break to the next step (custom 321 i:3); a raised
// step shows its bond need and its properties.
[Collection("Game")]
public class LegendGodUpTests
{
    const string Up = "LegendGodUpPanel/LevelUp/";
    const string Step = "LegendGodPanel/PropNode/firstNode/firstMatrixNode/";

    readonly GameSession game;

    public LegendGodUpTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void AGodTheRoleHasNotGotIsActivated()
    {
        game.MenuButton("Change");
        Assert.True(game.Until(() => GameSession.Shown("LegendGodPanel"), 100), "the legend god screen opens");
        Assert.Equal("[FF26FF]哪吒[-]", Text("LegendGodPanel/GodHeadNode/firstHeadNode/Grid/1/Name"));
        game.Click("LegendGodPanel/GodHeadNode/firstHeadNode/Grid/1");
        Assert.True(game.Until(() => GameSession.Shown("LegendGodPanel/ModelInfo/ActiveNode/Activate"), 100), "the activate button shows");
        game.Click("LegendGodPanel/ModelInfo/ActiveNode/Activate");
        Assert.True(game.Until(() => GameSession.Shown("LegendGodUpPanel"), 100), "the activation screen opens");
        Assert.Equal("激活", Text(Up + "Title"));
        Assert.Equal("激活", Text(Up + "OperaPart/LevelUpBtn/Label"));
        Assert.Contains("5/5", Text(Up + "OperaPart/Solt/name"));
        game.Click(Up + "OperaPart/LevelUpBtn");
        Assert.NotNull(game.ServerSaid("custom 321 i:1 s:God10002", 100));
        game.Server("custom 621 i:1 s:God10002");
        Assert.True(game.Until(() => GameObject.Find("LegendGodUpPanel") == null, 100), "the activation screen closes");

        game.Click("LegendGodPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("LegendGodPanel") == null, 100), "the legend god screen closes");
        game.CloseMenu();
    }

    [Fact]
    public void TheStepTabRaisesTheGodsBondAndStep()
    {
        game.MenuButton("Change");
        Assert.True(game.Until(() => GameSession.Shown("LegendGodPanel"), 100), "the legend god screen opens");
        game.Click("LegendGodPanel/PropNode/firstNode/tagsNode/godMatrixlbtn");
        Assert.Equal("零阶", Text(Step + "lvNode/stepLv"));
        Assert.Equal("0/5", Text(Step + "lvNode/Slider/hasNeedItem"));
        game.Click(Step + "lvNode/btnRelateUp");
        Assert.True(game.Until(() => GameSession.Shown("LegendGodUpPanel"), 100), "the bond screen opens");
        Assert.Equal("提升羁绊", Text(Up + "Title"));
        game.Click(Up + "OperaPart/LevelUpBtn");
        Assert.NotNull(game.ServerSaid("custom 321 i:4 s:God10001", 100));

        // The bond full (5), the screen turns to the break: 2 of the bag's 5 items.
        game.Server("viewprop 22 1 Privity i:5");
        Assert.True(game.Until(() => Text(Up + "Title") == "进阶", 100), "the break shows");
        Assert.Contains("5/2", Text(Up + "OperaPart/Solt/name"));
        game.Frames(15); // the button's half-second cool-down
        game.Click(Up + "OperaPart/LevelUpBtn");
        Assert.NotNull(game.ServerSaid("custom 321 i:3 s:God10001", 100));

        game.Server("viewprop 22 1 Order i:6");
        game.Server("viewprop 22 1 Privity i:0");
        Assert.True(game.Until(() => Text(Step + "lvNode/stepLv") == "六阶"
            && Text(Step + "lvNode/Slider/hasNeedItem") == "0/35", 100), "step 6 shows");
        Assert.Equal("防御:120", Text(Step + "ScrollView/basePropNode/Grid/0/Label"));

        game.Server("viewprop 22 1 Order i:0");
        Assert.True(game.Until(() => Text(Step + "lvNode/stepLv") == "零阶", 100));
        game.Click("LegendGodUpPanel/nodeLvStep/close1");
        Assert.True(game.Until(() => GameObject.Find("LegendGodUpPanel") == null, 100), "the bond screen closes");
        game.Click("LegendGodPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("LegendGodPanel") == null, 100), "the legend god screen closes");
        game.CloseMenu();
    }
}

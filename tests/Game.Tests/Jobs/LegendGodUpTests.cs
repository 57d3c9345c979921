using UnityEngine;
using Xunit;
using static GameSession;

// The legend god activation job: on the legend god screen (LegendGodPanel) a god the role hasn't
// got ("God10002", 5 of Item10001 to activate, the bag's 5) shows the activate button, which opens
// the activation screen (LegendGodUpPanel) with the item and the bag's count against the need; its
// button asks the server to activate the god (custom 321 i:1 with its id) and the server's answer
// (custom 621 i:1 with the god) closes it.
[Collection("Game")]
public class LegendGodUpTests
{
    const string Up = "LegendGodUpPanel/LevelUp/";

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
}

using UnityEngine;
using Xunit;
using static GameSession;

// The fireworks job: the server's fireworks state (custom 460 i:0, state 2) shows the fireworks
// prompt on the main screen for a role of level 20 or more; it asks the server (custom 261 i:0),
// whose answer (custom 460 i:1 with the nation's total) opens FireworksPanel, which asks for the
// total itself (custom 261 i:2) and shows it. Away from the capital its button offers the way there
// (custom 261 i:1 i:0 on OK); once the fireworks are known, the server's fireworks in the capital
// (area 3) away from it ask the same (custom 261 i:1 i:1 on OK). A turn-in's result (custom 460 i:2: experience, copper, prop, then
// item counts) opens PaidFireworksPanel.
[Collection("Game")]
public class FireworksTests
{
    readonly GameSession game;

    public FireworksTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheFireworksPromptOpensTheNationsFireworksAndATurnInShowsItsReward()
    {
        game.Server("custom 460 i:0 i:0 i:2");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel/FunctionPromptUnit/fireworks"), 100), "the fireworks prompt shows");
        game.Click("PlayerMainViewPanel/FunctionPromptUnit/fireworks");
        Assert.NotNull(game.ServerSaid("custom 261 i:0", 100));

        game.Server("custom 460 i:1 l:1234");
        Assert.True(game.Until(() => GameSession.Shown("FireworksPanel"), 100), "the fireworks screen opens");
        Assert.NotNull(game.ServerSaid("custom 261 i:2", 100));
        Assert.Equal("本国已燃放烟花：1234", Text("FireworksPanel/BG/back5/Label1"));

        game.Click("FireworksPanel/BG/Button");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "the way to the capital is offered");
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 261 i:1 i:0", 100));
        game.Click("FireworksPanel/close");
        Assert.True(game.Until(() => GameObject.Find("FireworksPanel") == null, 60), "the fireworks screen closes");

        game.Server("custom 460 i:2 l:5000 l:300 s: i:0 s:Item3850001 i:2");
        Assert.True(game.Until(() => GameSession.Shown("PaidFireworksPanel"), 100), "the turn-in's reward shows");
        Assert.Equal("经验：5000         铜钱：300", Text("PaidFireworksPanel/BG/Label4"));
        Assert.Equal("*2", Text("PaidFireworksPanel/ActivityThings/Label1/Label2"));
        Assert.Equal("*0", Text("PaidFireworksPanel/ActivityThings/Label3/Label4"));
        game.Click("PaidFireworksPanel/BG/Button");
        Assert.True(game.Until(() => GameObject.Find("PaidFireworksPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 60), "the reward closes");
    }

    [Fact]
    public void TheFireworksInTheCapitalAskTheWayThereAwayFromIt()
    {
        // The first state registers the fireworks' messages; the second, in the first scene
        // (not the capital), asks the way there.
        game.Server("custom 460 i:0 i:0 i:3");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel/FunctionPromptUnit/fireworks"), 100), "the fireworks prompt shows");
        game.Server("custom 460 i:0 i:0 i:3");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 100), "the way to the capital is offered");
        Assert.Equal("烟花在本国王城燃放，是否前往王城？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 261 i:1 i:1", 100));
        Assert.True(game.Until(() => !GameSession.Shown("SystemPrompt"), 60), "the prompt closes");
    }
}

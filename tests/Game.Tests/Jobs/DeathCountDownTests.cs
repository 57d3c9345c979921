using UnityEngine;
using Xunit;
using static GameSession;

// The death countdowns, which share one layout (CrossServerFightDeadCountPanel). A death in the
// treasure match (custom 2014 sub-message 0, with CVCWarReviveTime seconds; or custom 461
// sub-message 14 with the server's milliseconds) counts down in MapMatchDeathCountDown, which
// closes at zero; a death in the cross-server team room (custom 2010 sub-message 0) counts down in
// TeamDeathCountDown, which asks to revive (custom 1112 i:2) at zero and closes. In the
// cross-server fight's scene the window's dead count (custom 2003 sub 9, seconds) opens
// CrossServerFightDeadCountPanel without its back, which hides at its end.
[Collection("Game")]
public class DeathCountDownTests
{
    const string Panel = "CrossServerFightDeadCountPanel";
    const string Count = Panel + "/effect/Label";

    readonly GameSession game;

    public DeathCountDownTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheMatchsAndTheTeamsDeathsCountDownToTheRevive()
    {
        game.Server("custom 2014 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Panel), 100), "the match's death countdown opens");
        Assert.True(GameSession.Shown(Panel + "/back"));
        Assert.True(game.Until(() => TextOrNull(Count) == "2", 100), "it counts the revive time down");
        // the server's own time, in milliseconds, starts it again
        game.Server("custom 461 i:14 i:5000");
        Assert.True(game.Until(() => TextOrNull(Count) == "4", 100), "the server's time restarts it");
        Assert.True(game.Until(() => GameObject.Find(Panel) == null, 200), "it closes at zero");

        game.Server("custom 2010 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Panel), 100), "the team's death countdown opens");
        Assert.True(game.Until(() => TextOrNull(Count) == "1", 100), "it counts down");
        Assert.NotNull(game.ServerSaid("custom 1112 i:2", 100));
        Assert.True(game.Until(() => GameObject.Find(Panel) == null, 30), "it closes with the revive");
    }

    [Fact]
    public void TheFightsDeathCountsDown()
    {
        game.CloseMenu();
        game.Server("scene 1009 10 10 SceneFuncType=s:BattleWarScene");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown("CrossServerFightWindowPanel"), 300), "the fight's window shows");
            game.Server("custom 2003 i:9 l:3");
            Assert.True(game.Until(() => GameSession.Shown(Panel), 100), "the fight's death countdown opens");
            Assert.False(GameSession.Shown(Panel + "/back"));
            Assert.True(game.Until(() => TextOrNull(Count) == "1", 100), "it counts down");
            Assert.True(game.Until(() => !GameSession.Shown(Panel), 100), "it hides at its end");
        }
        finally
        {
            game.Server("scene 1001 10 10");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null, 300);
        }
        ChallengeTests.ReenterAsHero(game);
        Assert.Null(GameObject.Find("CrossServerFightWindowPanel"));
    }
}

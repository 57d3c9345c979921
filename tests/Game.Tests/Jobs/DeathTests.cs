using UnityEngine;
using Xunit;
using static GameSession;

// The death job. The server's death message (custom 419: the revive choices, the time, the killer)
// opens the death prompt (DeadPromptPanel) with who slew the role, the choices' words, their
// buttons and the countdown; the revive button asks to revive (custom 211 1) and the server's
// answer (420 1) closes it. The server's revive countdown (2022 2) opens DeadCountDownPanel, which
// counts down and closes itself.
[Collection("Game")]
public class DeathTests
{
    readonly GameSession game;

    public DeathTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheDeathMessageOpensThePromptWhoseButtonAsksToRevive()
    {
        game.Server("prop Dead i:1");
        game.Server("custom 419 s:1,3 l:1420070400 i:1 s:mon_wolf l:10 l:0 i:0 l:0");
        Assert.True(game.Until(() => GameSession.Shown("DeadPromptPanel/nearly"), 30), "the death prompt opens");
        Assert.EndsWith("被灰狼击杀。", Text("DeadPromptPanel/killedContent"));
        Assert.Equal("就近复活：在最近的安全地点复活。\n回城复活：在本国主城复活。\n", Text("DeadPromptPanel/content"));
        Assert.True(GameSession.Shown("DeadPromptPanel/quit"));
        Assert.False(GameSession.Shown("DeadPromptPanel/place"));
        Assert.True(game.Until(() => Text("DeadPromptPanel/Countdown").EndsWith("秒后回城复活"), 40), "the countdown runs");

        game.Click("DeadPromptPanel/nearly");
        Assert.NotNull(game.ServerSaid("custom 211 i:1", 30));
        game.Server("prop Dead i:0");
        game.Server("custom 420 i:1");
        Assert.True(game.Until(() => !GameSession.Shown("DeadPromptPanel"), 30), "the revive closes the prompt");
        Assert.False(ObjectManager.mRole.Dead);

        game.Server("custom 2022 i:2 i:2");
        Assert.True(game.Until(() => GameSession.Shown("DeadCountDownPanel/Label") && Text("DeadCountDownPanel/Label") == "CD1", 40), "the revive countdown counts");
        Assert.True(game.Until(() => !GameSession.Shown("DeadCountDownPanel"), 40), "the countdown closes at its end");
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The limited pets' scene: in a scene of the pet limit kind (SceneFuncType PetLimitScene) the main
// screen shows the time a pet may be carried there (LimitPetTimePanel: heXieLimitPet_MaxTime, 30
// minutes), counting down each second. Nothing in the program closes it.
[Collection("Game")]
public class LimitPetTimeTests
{
    readonly GameSession game;

    public LimitPetTimeTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void InThePetLimitSceneTheCarryingTimeCountsDown()
    {
        const string Time = "LimitPetTimePanel/TimeLeft/alonetime";
        game.CloseMenu();
        game.Server("scene 1006 10 10 SceneFuncType=s:PetLimitScene");
        Assert.True(game.Until(() => GameSession.Shown(Time), 300), "the carrying time shows");
        Assert.Matches("^00:29:5[0-9]$", Text(Time));
        string first = Text(Time);
        Assert.True(game.Until(() => Text(Time) != first, 60), "the time counts down");

        // Nothing in the program closes the time panel (it is not closed on a scene change).
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameSession.Shown("PlayerMainViewPanel"), 300), "back in the first scene");
    }
}

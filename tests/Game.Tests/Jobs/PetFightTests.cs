using UnityEngine;
using Xunit;
using static GameSession;

// The pets-in-fight job: the main screen's pet frame (LeftTab/PetFrame, shown once the pets' fight
// function is open) opens the pet fight screen (PetFightPanel) with the role's pets: "Pet10001"
// ready, whose button sends it to fight (custom 233 i:7 with its unique id); the server's answer
// (its Work property 1) shows it fighting, with the rest button. A second touch on the frame hides
// the screen; the server then rests the pet again.
[Collection("Game")]
public class PetFightTests
{
    const string Row = "PetFightPanel/LeftPart/FightList/UIGrid/0/";

    readonly GameSession game;

    public PetFightTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void ThePetFrameShowsThePetsAndSendsOneToFight()
    {
        Assert.True(GameSession.Shown("PlayerMainViewPanel/LeftTab/PetFrame"), "the pet frame shows");
        game.Click("PlayerMainViewPanel/LeftTab/PetFrame");
        Assert.True(game.Until(() => GameSession.Shown("PetFightPanel"), 100), "the pet fight screen opens");
        Assert.Equal("待命", Text(Row + "State"));
        Assert.Equal("出战", Text(Row + "OpeButton/Label"));
        game.Click(Row + "OpeButton");
        Assert.NotNull(game.ServerSaid("custom 233 i:7 s:800-1", 100));
        game.Server("viewprop 12 1 Work i:1");
        Assert.True(game.Until(() => Text(Row + "State") == "出战中", 100), "the pet shows fighting");
        Assert.Equal("休息", Text(Row + "OpeButton/Label"));
        game.Click("PlayerMainViewPanel/LeftTab/PetFrame");
        Assert.True(game.Until(() => !GameSession.Shown("PetFightPanel"), 100), "the pet fight screen closes");
        game.Server("viewprop 12 1 Work i:0");
        game.Frames(10);
    }
}

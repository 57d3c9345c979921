using UnityEngine;
using Xunit;
using static GameSession;

// The pet activation, rebirth and looks job, on the pet screen (PetPanel): a pet the role has not
// got ("Pet10002") shows the bag's count of its item against the 10 needed (too few, its activate
// button shows the ways to get more: SettingsSubScreenTests); the server's activation answer (custom 434 i:1) opens the activation screen
// (PetActivatePanel) with that pet's name and fight values, which a touch on its backdrop closes.
// A pet the server raises to the rebirth condition (level 60, 5 stars, step 5) gets the rebirth
// button: the rebirth screen (PetRelifePanel) shows it before and after and asks the server for the
// rebirth for 100 ingots (custom 273 i:0); reborn (RebirthType 1), it gets the looks button: the
// looks screen (PetChangeModelPanel) asks for the full-star look for 200 ingots (custom 273 i:5 with
// its index 2) and closes when the server changes it. The server then puts the pet back.
[Collection("Game")]
public class PetActivateTests
{
    const string Grid = "PetPanel/Main/LeftPart/Tab/UIGrid/";
    const string Mid = "PetPanel/Main/MainPart/";

    readonly GameSession game;

    public PetActivateTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void APetIsActivatedRebornAndGivenANewLook()
    {
        game.MenuButton("Pet");
        Assert.True(game.Until(() => GameSession.Shown("PetPanel"), 300), "the pet screen opens");
        game.Click(Grid + "1");
        Assert.Contains("5/10", Text(Mid + "ActivateConsume"));
        game.Server("custom 434 i:1");
        Assert.True(game.Until(() => GameSession.Shown("PetActivatePanel"), 100), "the activation screen opens");
        Assert.Contains("火麒麟", Text("PetActivatePanel/LeftPart/PetNameLabel"));
        Assert.Equal("攻击+0", Text("PetActivatePanel/RightPart/AtkPropLabel"));
        game.Click("PetActivatePanel/Bg");
        Assert.True(game.Until(() => GameObject.Find("PetActivatePanel") == null, 100), "the activation screen closes");

        game.Click(Grid + "0");
        game.Server("viewprop 12 1 Level i:60");
        game.Server("viewprop 12 1 StarLevel i:5");
        game.Server("viewprop 12 1 StepLevel i:5");
        Assert.True(game.Until(() => GameSession.Shown(Mid + "ReLifeBtn"), 100), "the rebirth button shows");
        game.Click(Mid + "ReLifeBtn");
        Assert.True(game.Until(() => GameSession.Shown("PetRelifePanel"), 100), "the rebirth screen opens");
        Assert.Equal("转生前", Text("PetRelifePanel/LeftModelNode/lbTitle"));
        Assert.Contains("灵狐", Text("PetRelifePanel/LeftModelNode/petName"));
        Assert.Equal("[80FF00]灵狐[-]转生需要100元宝", Text("PetRelifePanel/lbRelife"));
        game.Click("PetRelifePanel/reLifeBtn");
        Assert.Equal("花费100元宝让宠物转生？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 273 i:0 s:800-1", 100));
        game.Server("viewprop 12 1 RebirthType i:1");
        Assert.True(game.Until(() => GameSession.Shown(Mid + "ModelChange"), 100), "the looks button shows");
        game.Click(Mid + "ModelChange");
        Assert.True(game.Until(() => GameSession.Shown("PetChangeModelPanel"), 100), "the looks screen opens");
        Assert.Equal("更换需要200元宝", Text("PetChangeModelPanel/ModelNode/MidNode/Model/lb/consumelb"));
        game.Click("PetChangeModelPanel/backNode/BlackSprite/MidClick");
        game.Click("PetChangeModelPanel/backNode/ActivateBtn");
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 273 i:5 s:800-1 i:2", 100));
        game.Server("viewprop 12 1 ChangeSurfaceIndex i:2");
        Assert.True(game.Until(() => GameObject.Find("PetChangeModelPanel") == null, 100), "the looks screen closes");
        game.Server("viewprop 12 1 RebirthType i:0");
        game.Server("viewprop 12 1 ChangeSurfaceIndex i:0");
        game.Server("viewprop 12 1 Level i:12");
        game.Server("viewprop 12 1 StarLevel i:1");
        game.Server("viewprop 12 1 StepLevel i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Mid + "ReLifeBtn"), 100), "the rebirth button hides");

        game.Click("PetPanel/Main/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetPanel") == null, 100), "the pet screen closes");
        game.CloseMenu();
    }
}

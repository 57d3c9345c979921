using UnityEngine;
using Xunit;
using static GameSession;

// The WanLing job: on the pet screen (PetPanel) the WanLing button opens the WanLing screen
// (WanLingPetViewPanel): the tabs of the pet groups (pet_group), the three pets of the first with
// their names, the bonus tiers, and a request for the chests' state (custom 233 i:26 with the tab
// and the rebirth flag). The server's chest state (custom 434 i:26) makes the first chest
// claimable: it opens the chest screen (WanLingAwardPanel) with its items, whose button asks for
// it (custom 233 i:13 with the tab and the chest's stars) and closes on the server's grant (custom
// 434 i:27). A pet's up button opens the training screen (PetTrainPanel) on that pet.
[Collection("Game")]
public class WanLingTests
{
    const string View = "WanLingPetViewPanel/";

    readonly GameSession game;

    public WanLingTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheWanLingScreenShowsTheGroupsPetsAndClaimsAChest()
    {
        game.MenuButton("Pet");
        Assert.True(game.Until(() => GameSession.Shown("PetPanel"), 300), "the pet screen opens");
        game.Click("PetPanel/Main/LeftPart/WanLingBtn");
        Assert.True(game.Until(() => GameSession.Shown("WanLingPetViewPanel"), 100), "the WanLing screen opens");
        Assert.NotNull(game.ServerSaid("custom 233 i:26 i:1 i:0", 100));
        Assert.Equal("灵兽图一", Text(View + "wanlingPropView/tabGrid/0/Label"));
        Assert.Contains("灵狐", Text(View + "ModelInfo0/petName"));
        Assert.Contains("火麒麟", Text(View + "ModelInfo1/petName"));
        Assert.Equal("[777777]<敏捷+10>[-]", Text(View + "StepUpInfo/step_1_pow"));
        game.Server("custom 434 i:26 i:3 i:2 i:6 i:0 i:9 i:0");
        game.Frames(10);
        game.Click(View + "Award/upBtn");
        Assert.True(game.Until(() => GameSession.Shown("WanLingAwardPanel"), 100), "the chest screen opens");
        Assert.Equal("小还丹", Text("WanLingAwardPanel/RoleView/Grid/0/Name"));
        Assert.Equal("领取", Text("WanLingAwardPanel/sure/Label"));
        game.Click("WanLingAwardPanel/sure");
        Assert.NotNull(game.ServerSaid("custom 233 i:13 i:1 i:3 i:0", 100));
        game.Server("custom 434 i:27 i:3 i:0");
        Assert.True(game.Until(() => GameObject.Find("WanLingAwardPanel") == null, 100), "the chest screen closes");
        game.Click(View + "upBtn0");
        Assert.True(game.Until(() => GameSession.Shown("PetTrainPanel"), 100), "the training screen opens");
        Assert.Contains("灵狐", Text("PetTrainPanel/LeftPart/Up/PetNameLabel"));
        game.Click("PetTrainPanel/Statics/ButtonClose");
        Assert.True(game.Until(() => GameObject.Find("PetTrainPanel") == null, 100), "the training screen closes");

        game.Click(View + "CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("WanLingPetViewPanel") == null, 100), "the WanLing screen closes");
        game.Click("PetPanel/Main/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetPanel") == null, 100), "the pet screen closes");
        game.CloseMenu();
    }
}

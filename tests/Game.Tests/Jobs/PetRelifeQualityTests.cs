using UnityEngine;
using Xunit;
using static GameSession;

// A reborn pet's growth qualities: the reborn pet (RebirthType 1) on the training screen
// (PetTrainPanel) shows its refine button, which opens the refine part (PetRefineryPanel, whose
// touches PetTrainPanel hands on); its preview button opens every growth quality
// (PetRelifeAllQualityPanel, pet_rebirth_quality): each one's name and range in its colour, the last
// one's top cut to a whole number, and its gems; it closes.
[Collection("Game")]
public class PetRelifeQualityTests
{
    const string Grid = "PetRelifeAllQualityPanel/BackFrame/ScrollView/Grid/";

    readonly GameSession game;

    public PetRelifeQualityTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void ARebornPetsQualitiesArePreviewed()
    {
        game.Server("viewprop 12 1 RebirthType i:1");
        game.MenuButton("Pet");
        Assert.True(game.Until(() => GameSession.Shown("PetPanel"), 300), "the pet screen opens");
        game.Click("PetPanel/Main/MainPart/TrainBtn");
        Assert.True(game.Until(() => GameSession.Shown("PetTrainPanel/LeftPart/Up/lianHuaBtn"), 100), "the refine button shows");
        game.Click("PetTrainPanel/LeftPart/Up/lianHuaBtn");
        Assert.True(game.Until(() => GameSession.Shown("PetTrainPanel/PetRefineryPanel/GrowUpValue/PreviewBtn"), 100), "the refine part shows");
        game.Click("PetTrainPanel/PetRefineryPanel/GrowUpValue/PreviewBtn");
        Assert.True(game.Until(() => GameSession.Shown("PetRelifeAllQualityPanel"), 100), "the qualities open");
        Assert.Equal(LabelTool.GreenString("良品：成长0～1.5"), Text(Grid + "0/Label"));
        Assert.Equal(LabelTool.BlueString("极品：成长1.5～3"), Text(Grid + "1/Label"));
        Assert.Equal("diamond_quality_2", GameObject.Find(Grid + "1/Diamond5").GetComponent<UISprite>().spriteName);
        game.Click("PetRelifeAllQualityPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("PetRelifeAllQualityPanel") == null, 100), "the qualities close");

        game.Click("PetTrainPanel/Statics/ButtonClose");
        Assert.True(game.Until(() => GameObject.Find("PetTrainPanel") == null && GameSession.Shown("PetPanel/Main"), 100), "the training screen closes");
        game.Click("PetPanel/Main/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetPanel") == null, 100), "the pet screen closes");
        game.CloseMenu();
        game.Server("viewprop 12 1 RebirthType i:0");
        game.Frames(10);
    }
}

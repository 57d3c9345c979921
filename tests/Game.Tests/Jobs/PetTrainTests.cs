using UnityEngine;
using Xunit;
using static GameSession;

// The pet training job: on the pet screen (PetPanel) the train button opens the training screen
// (PetTrainPanel) with the selected pet (the server's "Pet10001" at level 12, 5 of the level's item
// in the bag, 2 needed); its level-up button opens PetUpPanel, whose button asks the server to
// raise the pet one level (custom 233 i:1 with its unique id); the close buttons go back to the pet
// screen.
[Collection("Game")]
public class PetTrainTests
{
    const string Train = "PetTrainPanel/";

    readonly GameSession game;

    public PetTrainTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheTrainButtonShowsThePetAndAsksToRaiseItsLevel()
    {
        game.MenuButton("Pet");
        Assert.True(game.Until(() => GameSession.Shown("PetPanel"), 300), "the pet screen opens");
        game.Click("PetPanel/Main/MainPart/TrainBtn");
        Assert.True(game.Until(() => GameSession.Shown("PetTrainPanel"), 100), "the training screen opens");
        Assert.False(GameSession.Shown("PetPanel/Main"));
        Assert.Contains("灵狐", Text(Train + "LeftPart/Up/PetNameLabel"));
        Assert.Equal("5/2", Text(Train + "LeftPart/Up/percentNode/lbPercent"));
        Assert.Equal("升级（20级可升阶）", Text(Train + "LeftPart/Down/LevelUp/Title"));
        Assert.Equal("2星开启", Text(Train + "LeftPart/Skills/oldSkill/Skill1/OpenLabel"));

        game.Click(Train + "LeftPart/Up/percentNode/LevelUpBtn");
        Assert.True(game.Until(() => GameSession.Shown("PetUpPanel/LevelUp"), 100), "the level-up screen opens");
        Assert.Contains("小还丹", Text("PetUpPanel/LevelUp/OperaPart/Solt/name"));
        Assert.Contains("5/2", Text("PetUpPanel/LevelUp/OperaPart/Solt/name"));
        game.Click("PetUpPanel/LevelUp/OperaPart/LevelUpBtn");
        Assert.NotNull(game.ServerSaid("custom 233 i:1 s:800-1 i:0", 100));
        game.Click("PetUpPanel/nodeLvStep/close1");
        Assert.True(game.Until(() => GameObject.Find("PetUpPanel") == null, 100), "the level-up screen closes");

        game.Click(Train + "Statics/ButtonClose");
        Assert.True(game.Until(() => GameObject.Find("PetTrainPanel") == null && GameSession.Shown("PetPanel/Main"), 100), "the training screen closes");
        game.Click("PetPanel/Main/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetPanel") == null, 100), "the pet screen closes");
        game.CloseMenu();
    }
}

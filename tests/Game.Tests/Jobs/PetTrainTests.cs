using UnityEngine;
using Xunit;
using static GameSession;

// The pet training job: on the pet screen (PetPanel) the train button opens the training screen
// (PetTrainPanel) with the selected pet (the server's "Pet10001" at level 12, 5 of the level's item
// in the bag, 2 needed); its level-up button opens PetUpPanel, whose button asks the server to
// raise the pet one level (custom 233 i:1 with its unique id); the close buttons go back to the pet
// screen. A second pet the server gives, a reborn fire qilin ("Pet10002", RebirthType 1), shows its
// reborn model (pet_star's redmodel); its training screen opens with its skill part, and so its
// level-up buttons, hidden until a skill is touched, and closes back to the pet screen and that
// model. The server then takes the pet back; the client keeps a pet it was given (PetInfoVo.Clone
// marks it activated and nothing unmarks it), so the test puts its pet table entry back as the
// start made it.
[Collection("Game")]
public class PetTrainTests
{
    const string Train = "PetTrainPanel/";
    const string Model = "PetPanel/Main/MainPart/Model/";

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

        game.Server("viewadd 12 2 800-2 Config=s:Pet10002 UniqueID=s:800-2 Name=w:Pet10002 Level=i:12 StarLevel=i:1 StepLevel=i:0 Work=i:0 WorkCD=l:0 RebirthType=i:1");
        Assert.NotNull(game.ServerSaid("custom 233 i:4 s:800-2", 100));
        game.Click("PetPanel/Main/LeftPart/Tab/UIGrid/1");
        Assert.True(game.Until(() => GameSession.Shown(Model + "pet_2_red"), 100), "the reborn pet's model shows");
        game.Click("PetPanel/Main/MainPart/TrainBtn");
        Assert.True(game.Until(() => GameSession.Shown("PetTrainPanel"), 100), "its training screen opens");
        Assert.Contains("火麒麟", Text(Train + "LeftPart/Up/PetNameLabel"));
        Assert.False(GameSession.Shown(Train + "SkillPart/SlillUpBtn"));
        game.Click(Train + "Statics/ButtonClose");
        Assert.True(game.Until(() => GameObject.Find("PetTrainPanel") == null && GameSession.Shown(Model + "pet_2_red"), 100), "its training screen closes back to the pet screen");
        game.Click("PetPanel/Main/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetPanel") == null, 100), "the pet screen closes");
        game.CloseMenu();
        game.Server("viewremove 12 2");
        game.Frames(10);
        Instance.Get<PetDataManager>().petConfigDic["Pet10002"] = new PetInfoVo(PetConfigManager.GetPetBaseInfoById("Pet10002"));
    }
}

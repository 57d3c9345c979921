using UnityEngine;
using Xunit;
using static GameSession;

// The mount job: the main screen's Mount button opens the mount screen (MountsPanel), which lists
// the mounts of the ride table with the role's (the server's ride view 11: "Ride10001" at level 5,
// ridden) and shows the selected one's fight value and its level's properties from the ride
// attribute packs; at a level whose row asks a higher step (ride_level_config's LimitStep, level 6)
// the step-up shows with the next step's properties; its rest button asks the server to rest it (custom 221 i:1 with its view index).
[Collection("Game")]
public class MountTests
{

    readonly GameSession game;

    public MountTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheMountScreenShowsTheRolesMount()
    {
        game.MenuButton("Mount");
        Assert.True(game.Until(() => GameSession.Shown("MountsPanel"), 300), "the mount screen opens");
        Assert.Contains("踏雪", Text("MountsPanel/LeftPart/Tab/UIGrid/0/Name"));
        Assert.Equal("lv5", Text("MountsPanel/LeftPart/Tab/UIGrid/0/Level/LevelLabel"));
        Assert.Equal("zdl5zdl5zdl0", Text("MountsPanel/MainPart/FightValue/FightValueLabel"));
        Assert.Contains("500", Text("MountsPanel/NewRightPart/SubUI/HorseInfoPanel/ThisLevelProps/LevelInfo"));
        const string Info = "MountsPanel/NewRightPart/SubUI/HorseInfoPanel/";
        game.Server("viewprop 11 1 RideLevel i:6");
        Assert.True(game.Until(() => GameSession.Shown(Info + "HasRidePart/StepUp/StepUpBtn"), 100), "the step-up shows");
        Assert.Equal("下一阶属性", Text(Info + "HasRidePart/NextLevelProps/NextLevelProp"));
        game.Server("viewprop 11 1 RideLevel i:5");
        Assert.True(game.Until(() => !GameSession.Shown(Info + "HasRidePart/StepUp/StepUpBtn"), 100));

        game.Click("MountsPanel/MainPart/RestBtn");
        Assert.NotNull(game.ServerSaid("custom 221 i:1 i:1", 100));

        game.Click("MountsPanel/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("MountsPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the mount screen closes");
        game.CloseMenu();
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The monster challenge job: in the challenge's scene (SceneFuncType TreasureScene) the main screen
// shows ChallengePanel with its clock and the kills the server counts (custom 470 sub 3: bosses,
// monsters, their totals); its quit button asks to leave (custom 271 i:3). The challenge's end
// (470 sub 2: kills, time, rewards) shows ChallengeOverPanel in its place, whose close button tells
// the server (custom 271 i:4). Nothing closes the result (a default screen that hides the main
// screen), so the test leaves it as the settings' role button does: through the role screen, back
// into the game as Hero.
[Collection("Game")]
public class ChallengeTests
{
    const string Over = "ChallengeOverPanel/finish/general/";

    readonly GameSession game;

    public ChallengeTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheChallengeCountsKillsAndEndsWithItsResult()
    {
        game.CloseMenu();
        game.Server("scene 1006 10 10 SceneFuncType=s:TreasureScene");
        Assert.True(game.Until(() => GameSession.Shown("ChallengePanel"), 300), "the challenge's panel shows");
        Assert.True(game.Until(() => Text("ChallengePanel/Time/alonetime") == "00:01", 60), "the clock runs");
        game.Server("custom 470 i:3 i:1 i:12 i:2 i:30");
        Assert.True(game.Until(() => Text("ChallengePanel/Normal/Number") == "12/30", 100), "the kills show");
        Assert.Equal("1/2", Text("ChallengePanel/Boss/Number"));
        game.Click("ChallengePanel/quit");
        Assert.NotNull(game.ServerSaid("custom 271 i:3", 100));

        // bosses, monsters, seconds, the rewards' length, the rewards
        game.Server("custom 470 i:2 i:2 i:30 i:125 i:2 s:Item10001 i:3");
        Assert.True(game.Until(() => GameSession.Shown("ChallengeOverPanel"), 100), "the result shows");
        Assert.True(game.Until(() => GameObject.Find("ChallengePanel") == null, 30), "in the challenge panel's place");
        Assert.Equal("02:05", Text(Over + "Sprite0/labTime"));
        Assert.Equal("2", Text(Over + "Sprite1/labGNum"));
        Assert.Equal("30", Text(Over + "Sprite2/labNum"));
        Assert.Equal("击杀小怪", Text(Over + "Sprite2/Label"));
        Assert.True(game.Until(() => GameSession.Shown("ChallengeOverPanel/box/EquipPanel/grid/0"), 200), "the reward shows");
        game.Click("ChallengeOverPanel/close");
        Assert.NotNull(game.ServerSaid("custom 271 i:4", 100));

        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null, 300), "back in the first scene");
        ReenterAsHero(game);
        Assert.Null(GameObject.Find("ChallengeOverPanel"));
    }

    /// <summary>
    /// The settings' role button, then Hero again from the role screen: the way out of the screens
    /// that nothing closes (the role screen destroys every screen).
    /// </summary>
    public static void ReenterAsHero(GameSession game)
    {
        const string Roles = "ChooseRolePanel/LeftPanel/RoleView/Grid/";
        game.MenuButton("Set");
        Assert.True(game.Until(() => GameSession.Shown("SystemSettingPanel"), 300));
        game.Click("SystemSettingPanel/BtnPanel/ScrollView/RoleBtn");
        Assert.True(game.Until(() => GameSession.Shown(Roles + "0"), 600), "the role screen opens");
        game.Frames(100);
        for (int i = 0; GameObject.Find(Roles + i) != null; i++)
        {
            if (Text(Roles + i + "/Name") == "Hero")
            {
                game.Click(Roles + i);
            }
        }
        game.Frames(100);
        game.Click("ChooseRolePanel/RightPanel/EnterGame");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel") && ObjectManager.mRole != null && ObjectManager.mRole.Name == "Hero", 900), "back in the game as Hero");
        game.Frames(30);
    }
}

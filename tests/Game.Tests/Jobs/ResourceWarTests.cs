using UnityEngine;
using Xunit;
using static GameSession;

// The resource war jobs. The activity screen's crystal war (daily_activity type 54) opens
// CrossResourceWarFightPanel, which asks for the war's state (custom 1129 i:1) and shows the server's
// answer (custom 2017 sub 1: ores, places, progress, loot, the war's time, kills, power); its enter
// button asks to join (custom 1129 i:2). In the war's scene (SceneFuncType ExploitWarScene) the main
// screen shows CrossResourceWarMainPanel with the room's progress (custom 2018 sub 6: carried ores,
// exploits, players, time) and a revival's countdown (sub 1); its quit asks and leaves (custom 1130
// i:4). The war's result (sub 3: ores, ranks, both lists) shows CrossResourceWarOverPanel, whose
// close leaves at once (custom 1130 i:6). Nothing closes the war's panels: the test leaves them
// through the role screen.
[Collection("Game")]
public class ResourceWarTests
{
    const string Main = "CrossResourceWarFightPanel/MainPanel/";

    readonly GameSession game;

    public ResourceWarTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheCrystalWarShowsItsStateAndJoins()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:54 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel/activityContail/scrollView/grid/0/enter54"), 100), "the crystal war is listed");
        game.Click("ActivePanel/activityContail/scrollView/grid/0/enter54");
        Assert.True(game.Until(() => GameSession.Shown("CrossResourceWarFightPanel"), 300), "the crystal war opens");
        Assert.NotNull(game.ServerSaid("custom 1129 i:1", 100));

        // 2 of 10 places taken, no progress of 100, 5000 looted, on for an hour, 4 and 1 kills
        game.Server("custom 2017 i:1 i:2 i:10 i:0 i:100 l:5000 i:1 i:3600 i:4 i:1 i:1200");
        Assert.True(game.Until(() => Text(Main + "Left/lblOreCount") == "5000", 100), "the war's state shows");
        Assert.Equal("剩余矿位：8/10", Text(Main + "Left/lblSurplusNumber"));
        Assert.Equal("进行中", Text(Main + "Mid/lblEndTime"));
        Assert.Equal("剩余01:00:00", Text(Main + "Mid/lblShowEndTime"));
        Assert.Equal("4", Text(Main + "Left/lblLootCount"));
        Assert.Equal("能量一层", Text("CrossResourceWarFightPanel/ExploitsPanel/controll/level/lbl"));
        game.Click(Main + "Mid/MatchBtn");
        Assert.NotNull(game.ServerSaid("custom 1129 i:2", 100));

        game.Click("CrossResourceWarFightPanel/Bg/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("CrossResourceWarFightPanel") && GameSession.Shown("ActivePanel"), 100), "the crystal war closes back to the activities");
        game.Click("ActivePanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("ActivePanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void TheWarsSceneShowsItsProgressAndResult()
    {
        const string Panel = "CrossResourceWarMainPanel/";
        const string Over = "CrossResourceWarOverPanel/";
        game.CloseMenu();
        game.Server("scene 1011 10 10 SceneFuncType=s:ExploitWarScene");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown(Panel + "Anchor/Root/panel/Progress"), 300), "the war's panel shows its progress");
            // carried ores at most 20, exploits 30 of 100, 25 players, 600 seconds
            game.Server("custom 2018 i:6 i:20 i:30 i:100 i:25 i:600");
            Assert.True(game.Until(() => Text(Panel + "AnchorRight/TimeLeft/lblonline") == "25", 100), "the room's progress shows");
            Assert.Equal("携带矿石：0/20", Text(Panel + "Anchor/Root/panel/Progress/lblPickUpMax"));
            Assert.Equal("战功：30/100", Text(Panel + "Anchor/Root/panel/Progress/lblExploitMax"));
            Assert.True(game.Until(() => Text(Panel + "AnchorRight/TimeLeft/lblTime") == "09:59", 60), "the war's time runs");
            game.Server("custom 2018 i:1 i:5");
            Assert.True(game.Until(() => GameSession.Shown("CountDownPanel"), 100), "the revival is counted down");

            game.Click(Panel + "AnchorRight/quit");
            Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "leaving is asked");
            Assert.Equal("确定离开资源战场吗？", Text("SystemPrompt/content"));
            game.Click("SystemPrompt/sure");
            Assert.NotNull(game.ServerSaid("custom 1130 i:4", 100));

            game.Server("custom 2018 i:3 i:12 i:2 i:5 i:1 w:Ace i:30 i:1 w:Hero i:8");
            Assert.True(game.Until(() => GameSession.Shown(Over + "blueMember/bluegrid/0"), 100), "the war's result shows");
            Assert.Equal("采集矿石12个", Text(Over + "lblOreCount"));
            Assert.Equal("2", Text(Over + "lbllootrankid"));
            Assert.Equal("Ace", Text(Over + "redMember/redgrid/0/name"));
            Assert.Equal("30", Text(Over + "redMember/redgrid/0/score"));
            Assert.Equal("Hero", Text(Over + "blueMember/bluegrid/0/name"));
            game.Click(Over + "close");
            Assert.NotNull(game.ServerSaid("custom 1130 i:6", 100));
        }
        finally
        {
            game.Server("scene 1001 10 10");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null, 300);
        }
        ChallengeTests.ReenterAsHero(game);
        Assert.Null(GameObject.Find("CrossResourceWarOverPanel"));
        Assert.Null(GameObject.Find("CrossResourceWarMainPanel"));
    }
}

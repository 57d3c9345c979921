using UnityEngine;
using Xunit;
using static GameSession;

// The arena jobs. The activity screen's arena (daily_activity type 19) opens AthleticsPanel, which
// asks for the role's standing and three rivals (custom 901 i:1, i:3) and shows the server's answers
// (custom 1801 sub 1: used and fixed challenges, rank, best rank, courage, the record and an award;
// sub 3: the rivals): the record's title (GameConfig's Athletics*Record), and an award opens
// AthieticsCongratulationsPanel. A rival ranked above the role is challenged (custom 901 i:4 with
// the name); the rank button lists the record's board (AthieticsRankPanel, custom 101 of board type
// 20), the award button the rank rewards of rank_reward (AthieticsAwardPanel). In the arena's scene
// (SceneFuncType ArenaScene) the main screen shows AthieticsWindowPanel: the server's countdown
// (1801 sub 6, AthieticsCountDownPanel), the fight's clock (sub 7), whose quit button asks to
// leave (custom 901 i:9), and the result (sub 8, AthieticsResultPanel). Nothing closes the window
// and the result: the test leaves them through the role screen.
[Collection("Game")]
public class AthleticsTests
{
    const string Rival = "AthleticsPanel/ScrollView/UIGrid/0/";

    readonly GameSession game;

    public AthleticsTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheArenaShowsTheRolesStandingRivalsBoardAndRewards()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:19 i:0 i:5 i:5 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel/activityContail/scrollView/grid/0/enter19"), 100), "the arena is listed");
        game.Click("ActivePanel/activityContail/scrollView/grid/0/enter19");
        Assert.True(game.Until(() => GameSession.Shown("AthleticsPanel"), 300), "the arena opens");
        Assert.NotNull(game.ServerSaid("custom 901 i:1", 100));
        Assert.NotNull(game.ServerSaid("custom 901 i:3", 100));

        // used and fixed challenges, rank, best rank, courage, record, award
        game.Server("custom 1801 i:1 i:2 i:5 i:8 i:12 l:300 s:arena_low_rank s:arena_middle_rank");
        Assert.True(game.Until(() => GameSession.Shown("AthieticsCongratulationsPanel"), 100), "the award is congratulated");
        Assert.Equal("初级竞技场", Text("AthleticsPanel/UIFrame/Title"));
        Assert.Equal("8", Text("AthleticsPanel/Controll/rankValue"));
        Assert.Equal("300", Text("AthleticsPanel/Controll/goulValue"));
        Assert.Equal("3", Text("AthleticsPanel/Controll/numValue"));
        game.Click("AthieticsCongratulationsPanel/back");
        Assert.True(game.Until(() => !GameSession.Shown("AthieticsCongratulationsPanel"), 100), "the congratulation closes");

        // one rival of 14 fields: rank, uid, account, name, job, sex, nation, power, level, state, looks
        game.Server("custom 1801 i:3 i:1 i:14 i:5 s:u5 s:acc5 w:Rival i:1 i:1 i:2 i:9000 i:33 i:0 s: s: s: s:role_1");
        Assert.True(game.Until(() => GameSession.Shown(Rival + "challengeBtn"), 100), "the rival shows");
        Assert.Equal("Rival", Text(Rival + "name"));
        Assert.Equal("5", Text(Rival + "rank"));
        Assert.Equal("33", Text(Rival + "level"));
        game.Click(Rival + "challengeBtn");
        Assert.NotNull(game.ServerSaid("custom 901 i:4 w:Rival", 100));

        game.Click("AthleticsPanel/Controll/rankBtn");
        Assert.True(game.Until(() => GameSession.Shown("AthieticsRankPanel"), 100), "the board opens");
        Assert.NotNull(game.ServerSaid("custom 101 i:1 i:20 s:arena_low_rank i:1 i:10", 100));
        game.Server("custom 201 i:1 i:20 s:arena_low_rank i:1 i:0 i:1 i:10 i:1 i:1 w:Champion i:1 i:1 i:2 i:9900 s:acc1 i:50 i:0");
        Assert.True(game.Until(() => GameSession.Shown("AthieticsRankPanel/Controll/scrollView/grid/0"), 100), "the board lists the record's roles");
        Assert.Equal("Champion", Text("AthieticsRankPanel/Controll/scrollView/grid/0/name"));
        Assert.Equal("50级", Text("AthieticsRankPanel/Controll/scrollView/grid/0/level"));
        Assert.Equal("paiming1", GameObject.Find("AthieticsRankPanel/Controll/scrollView/grid/0/rankSprite").GetComponent<UISprite>().spriteName);
        game.Click("AthieticsRankPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("AthieticsRankPanel"), 100));

        game.Click("AthleticsPanel/Controll/awardBtn");
        Assert.True(game.Until(() => GameSession.Shown("AthieticsAwardPanel/Controll/scrollView/grid/1"), 100), "the rewards open");
        Assert.Equal("paiming1", GameObject.Find("AthieticsAwardPanel/Controll/scrollView/grid/0/rankImg").GetComponent<UISprite>().spriteName);
        Assert.Equal("第4至10名", Text("AthieticsAwardPanel/Controll/scrollView/grid/1/title"));
        Assert.True(GameSession.Shown("AthieticsAwardPanel/Controll/scrollView/grid/0/award2"));
        Assert.False(GameSession.Shown("AthieticsAwardPanel/Controll/scrollView/grid/0/award3"));
        game.Click("AthieticsAwardPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("AthieticsAwardPanel"), 100));

        game.Click("AthleticsPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("AthleticsPanel") && GameSession.Shown("ActivePanel"), 100), "the arena closes back to the activities");
        game.Click("ActivePanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("ActivePanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void InTheArenaTheCountdownFightAndResultShow()
    {
        const string Win = "AthieticsResultPanel/offset/win/";
        game.CloseMenu();
        game.Server("scene 1005 10 10 SceneFuncType=s:ArenaScene");
        try
        {
            Assert.True(game.Until(() => GameObject.Find("AthieticsWindowPanel") != null, 300), "the arena's window stands");
            game.Server("custom 1801 i:6 i:3");
            Assert.True(game.Until(() => GameSession.Shown("AthieticsCountDownPanel"), 100), "the countdown shows");
            Assert.True(game.Until(() => Text("AthieticsCountDownPanel/Icon") == "2", 60), "the countdown counts");
            Assert.True(game.Until(() => !GameSession.Shown("AthieticsCountDownPanel"), 150), "the countdown runs out");

            game.Server("custom 1801 i:7 i:120");
            Assert.True(game.Until(() => GameSession.Shown("AthieticsWindowPanel/offset/time"), 100), "the fight's clock shows");
            Assert.True(game.Until(() => Text("AthieticsWindowPanel/offset/time") == "00:01:59", 60), "the clock runs");
            game.Click("AthieticsWindowPanel/offset/quit");
            Assert.NotNull(game.ServerSaid("custom 901 i:9", 100));

            // won; points, rewards, items, the role's and the rival's ranks, the breakthrough's reward
            game.Server("custom 1801 i:8 i:0 i:0 i:20 s:CapitalCopper:500,CapitalBattleSoul:30 s:Item10001:2 i:0 i:3 i:5 s:CapitalSilver:10");
            Assert.True(game.Until(() => GameSession.Shown(Win + "EquipPanel/grid/0"), 100), "the win shows");
            Assert.False(GameSession.Shown("AthieticsWindowPanel/offset"));
            Assert.Equal("20", Text(Win + "goulValue"));
            Assert.Equal("500", Text(Win + "moneyValue"));
            Assert.Equal("30", Text(Win + "soulValue"));
            Assert.Equal("排名：3", Text(Win + "labRank"));
            Assert.True(GameSession.Shown(Win + "Sign"));
            Assert.Equal("10", Text(Win + "Breakthrough/goldValue"));
        }
        finally
        {
            game.Server("scene 1001 10 10");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameSession.Shown("PlayerMainViewPanel"), 300);
        }
        // Nothing closes the arena's window and its result.
        Assert.True(GameSession.Shown("AthieticsResultPanel"));
        ChallengeTests.ReenterAsHero(game);
        Assert.Null(GameObject.Find("AthieticsResultPanel"));
        Assert.Null(GameObject.Find("AthieticsWindowPanel"));
    }
}

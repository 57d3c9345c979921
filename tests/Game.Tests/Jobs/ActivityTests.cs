using UnityEngine;
using Xunit;
using static GameSession;

// The activities: the main screen's activity button opens ActivityPanel with the main activities of
// Activity.xml (a level lock shown for those above the role's level) and asks the server for the
// activities' counts (custom 230 i:0), whose answer (custom 431 i:0 ...) marks the ones that can be
// done; the national activities open their category (ActivitySubPanel), whose fire opens its
// prompt (ActivityPrompt, a window that replaces the activity screens) with its count, which asks
// for the fire's state (custom 801 i:16 i:6), and the prompt's sure button takes the task (custom
// 801 i:1 i:6); the escort opens its prompt too (custom 801 i:16 i:9), which closes back to the
// main screen. The team dungeons' category lists them with their levels, and the first opens the
// team dungeon screen (CreateTeamPanel, custom 402 i:8 with its team item). The treasure hunt's
// countdown (custom 461 i:2 with the seconds left, while the role hunts: DigTreasureState) shows
// ActivityCountDown, whose quit button asks before it stops the next hunt (custom 262 i:11 i:0),
// and the hunt's end (custom 461 i:8) closes it.
[Collection("Game")]
public class ActivityTests
{
    const string Grid = "ActivityPanel/ScrollView/UIGrid/";
    const string Sub = "ActivitySubPanel/Controll/ScrollView/UIGrid/";

    readonly GameSession game;

    public ActivityTests(GameSession game)
    {
        this.game = game;
    }

    void OpenActivities()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/ActivityButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivityPanel"), 300), "the activities open");
        Assert.NotNull(game.ServerSaid("custom 230 i:0", 100));
    }

    [Fact]
    public void TheActivitiesListEnterPromptsAndTakeATask()
    {
        OpenActivities();
        Assert.Equal("国家活动", Text(Grid + "0/Name"));
        Assert.Equal("运镖", Text(Grid + "1/Name"));
        Assert.Equal("40级开放", Text(Grid + "2/Level"));
        Assert.False(GameSession.Shown(Grid + "1/Level"));
        Assert.False(GameSession.Shown(Grid + "2/Line"));

        game.Server("custom 431 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:2 i:3 i:100 i:1 i:2 i:50 i:0 i:0 i:0 i:0 i:0 i:0"
            + " i:0 i:0 i:0 i:0 i:1 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:0 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Grid + "2/Line"), 100), "the counts arrive");
        Assert.True(GameSession.Shown(Grid + "1/Line"));

        game.Click(Grid + "0");
        Assert.True(game.Until(() => GameSession.Shown("ActivitySubPanel"), 300), "the category opens");
        Assert.Equal("国家活动", Text("ActivitySubPanel/UIFrame/back4/title"));
        Assert.Equal("救火", Text(Sub + "0/Name"));
        // The nation war's choice opens with the war (custom 431's start and end): closed, its time.
        Assert.Equal("逐鹿国战", Text(Sub + "1/Name"));
        Assert.Equal("国战开启时开放", Text(Sub + "1/Time"));
        game.Click(Sub + "0");
        Assert.True(game.Until(() => GameSession.Shown("ActivityPrompt"), 300), "the fire's prompt opens");
        Assert.Equal("扑灭城中的大火即可领取奖励", Text("ActivityPrompt/content"));
        Assert.Equal("今日次数：2/3", Text("ActivityPrompt/Sprite/labNum"));
        Assert.NotNull(game.ServerSaid("custom 801 i:16 i:6", 100));
        game.Click("ActivityPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 801 i:1 i:6", 100));
        Assert.True(game.Until(() => GameObject.Find("ActivityPrompt") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the prompt closes");

        OpenActivities();
        game.Click(Grid + "1");
        Assert.True(game.Until(() => GameSession.Shown("ActivityPrompt"), 300), "the escort's prompt opens");
        Assert.Equal("护送镖车到达目的地即可领取奖励", Text("ActivityPrompt/content"));
        Assert.Equal("今日次数：1/2", Text("ActivityPrompt/Sprite/labNum"));
        Assert.NotNull(game.ServerSaid("custom 801 i:16 i:9", 100));
        game.Click("ActivityPrompt/close");
        Assert.True(game.Until(() => GameObject.Find("ActivityPrompt") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the prompt closes");

        // The team dungeons' category: the first opens its team item's screen (GameConfig's
        // TeamItemId), the second waits for level 50.
        OpenActivities();
        Assert.Equal("天界试炼", Text(Grid + "8/Name"));
        game.Click(Grid + "6");
        Assert.True(game.Until(() => Text("ActivitySubPanel/UIFrame/back4/title") == "组队副本", 300), "the team dungeons open");
        Assert.Equal("50级开放", Text(Sub + "1/Time"));
        game.Click(Sub + "0");
        Assert.True(game.Until(() => GameSession.Shown("CreateTeamPanel"), 100), "the team dungeon's screen opens");
        Assert.NotNull(game.ServerSaid("custom 402 i:8 i:2 s:Team10001", 100));
        game.Click("CreateTeamPanel/Close");
        Assert.True(game.Until(() => !GameSession.Shown("CreateTeamPanel") && GameSession.Shown("PlayerMainViewPanel"), 100), "the team dungeon's screen closes");
    }

    [Fact]
    public void TheTreasureHuntCountsDownAndItsQuitStopsTheNextHunt()
    {
        const string Offset = "ActivityCountDown/offset/";
        game.Server("prop DigTreasureState i:1");
        game.Frames(5);
        game.Server("custom 461 i:2 i:5");
        Assert.True(game.Until(() => GameSession.Shown("ActivityCountDown"), 300), "the countdown shows");
        Assert.Equal("正在自动寻宝", Text(Offset + "lblActivityDes"));
        Assert.Equal("寻宝剩余时间", Text(Offset + "lblLeftTimeDes"));
        Assert.True(game.Until(() => Text(Offset + "lblLeftTime") == "[FF0000]00:00:04[-]", 100), "it counts down");

        game.Click(Offset + "btnQuit");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 100));
        Assert.Equal("确定不再自动进入下一个藏宝地吗？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 262 i:11 i:0", 100));

        game.Server("custom 461 i:8");
        Assert.True(game.Until(() => GameObject.Find("ActivityCountDown") == null, 100), "the countdown closes");
        game.Server("prop DigTreasureState i:0");
    }
}

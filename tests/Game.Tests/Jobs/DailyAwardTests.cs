/*
 * One test walks the activity screen end to end through the shared session: it opens the screen
 * from the main view, feeds it server messages, reads the panels' labels and closes it again. Each
 * server message is followed by a wait on the panel it should change, so the checks never race the
 * screen's handling of that message.
 */
using UnityEngine;
using Xunit;
using static GameSession;

// The daily activities' awards: on the activity screen (ActivePanel), touching an activity's
// rewards shows them (DailyActivityAwardPanel, from the awardthing of daily_activity); the server's
// chest states (custom 427 i:1 "points:state") light a chest whose points are reached, and touching
// it shows its rewards (DailyAwardResPanel, daily_award.xml), its copper first (CapitalCopper), whose claim sends the points (custom
// 228 i:1) and opens the activity screen anew.
[Collection("Game")]
public class DailyAwardTests
{
    /// <summary>
    /// The first row of the activity grid; its reward slots are named good0, good1 and so on.
    /// </summary>
    const string Row = "ActivePanel/activityContail/scrollView/grid/0/";
    /// <summary>
    /// The first chest, whose light child shows only once its points are reached.
    /// </summary>
    const string Chest = "ActivePanel/activityContail/controll/level1";

    readonly GameSession game;

    public DailyAwardTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void AnActivitysRewardsShowAndAReachedChestIsClaimed()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        // Opening the screen asks the server for the chest states.
        Assert.NotNull(game.ServerSaid("custom 228 i:2", 100));
        // Activity 14 lists two rewards, so good0 and good1 show and good2 stays hidden.
        game.Server("custom 427 i:3 i:14 i:0 i:3 i:3 i:1");
        Assert.True(game.Until(() => GameSession.Shown(Row + "good1"), 100), "the activity's rewards show");
        Assert.False(GameSession.Shown(Row + "good2"));

        game.Click(Row + "good0");
        Assert.True(game.Until(() => GameSession.Shown("DailyActivityAwardPanel/back3/ScrollView/UIGrid/1"), 300), "its rewards open");
        Assert.Equal("赠送礼物的奖励", Text("DailyActivityAwardPanel/title/Label"));
        Assert.Equal("[80FF00]小还丹[-]", Text("DailyActivityAwardPanel/back3/ScrollView/UIGrid/0/Name"));
        Assert.Equal("[26C9FF]红宝石[-]", Text("DailyActivityAwardPanel/back3/ScrollView/UIGrid/1/Name"));
        game.Click("DailyActivityAwardPanel/sure");
        Assert.True(game.Until(() => GameObject.Find("DailyActivityAwardPanel") == null, 100));

        // A chest at 20 points in state 1 is the one under level1, so it lights.
        game.Server("custom 427 i:1 s:20:1");
        Assert.True(game.Until(() => GameSession.Shown(Chest + "/light"), 100), "the chest lights");
        game.Click(Chest);
        Assert.True(game.Until(() => GameSession.Shown("DailyAwardResPanel"), 300), "the chest's rewards open");
        Assert.Equal("活跃度达到20可领取", Text("DailyAwardResPanel/back3/Label"));
        Assert.Equal("[80FF00]铜钱[-]", Text("DailyAwardResPanel/back3/itemPanel/Grid/0/Name"));
        Assert.Equal("1000", Text("DailyAwardResPanel/back3/itemPanel/Grid/0/Count"));
        Assert.Equal("[80FF00]小还丹[-]", Text("DailyAwardResPanel/back3/itemPanel/Grid/1/Name"));
        Assert.Equal("2", Text("DailyAwardResPanel/back3/itemPanel/Grid/1/Count"));
        Assert.Equal("领取", Text("DailyAwardResPanel/sure/Label"));
        game.Click("DailyAwardResPanel/sure");
        // The claim sends the chest's points, here 20.
        Assert.NotNull(game.ServerSaid("custom 228 i:1 i:20", 100));
        Assert.True(game.Until(() => GameObject.Find("DailyAwardResPanel") == null, 100));
        // The claim reopens the activity screen, so the chest states are asked for a second time.
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens anew");
        Assert.NotNull(game.ServerSaid("custom 228 i:2", 100));

        // Closing the screen leaves only the main view.
        game.Click("ActivePanel/close");
        Assert.True(game.Until(() => GameObject.Find("ActivePanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100));
    }
}

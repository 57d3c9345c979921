using UnityEngine;
using Xunit;
using static GameSession;

// The camp war jobs. The activity screen's camp war (daily_activity type 30) opens CVCWarEnter with
// the role's tickets (CVC_SurplusTicket); it asks for the war's state (custom 1105 i:1), its match
// button signs up with one ticket (custom 1105 i:2 i:1) and the server's phase (custom 2005 i:1)
// turns it into "matching"; on the main screen the phase shows the match prompt (cvcMate, which
// opens CVCWarEnter) and, once matched (2), the entry prompt (cvcEnter, which enters with one
// ticket: custom 1105 i:5 i:1). An ally's call (custom 2005 i:2) opens CVCWarHelpPrompt, whose answer
// is sent with the room and team (custom 1105 i:4). In the camp war's scene (SceneMode 21) the main
// screen shows the fight panel (CVCWarFight), which asks for the room (custom 1106 i:1) and shows
// the server's answer (custom 2006 i:1): time, headcounts, points and the bosses' states.
[Collection("Game")]
public class CampWarTests
{
    readonly GameSession game;

    public CampWarTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheCampWarIsJoinedFromTheActivities()
    {
        const string Enter = "CVCWarEnter/UIControl/";
        game.Server("prop CVC_SurplusTicket i:2");
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:30 i:0 i:1 i:1 i:1");
        const string Row = "ActivePanel/activityContail/scrollView/grid/0/enter30";
        Assert.True(game.Until(() => GameSession.Shown(Row), 100), "the camp war is listed");
        game.Click(Row);
        Assert.True(game.Until(() => GameSession.Shown("CVCWarEnter"), 100), "the camp war's entry opens");
        Assert.NotNull(game.ServerSaid("custom 1105 i:1", 100));
        Assert.Equal("剩余次数：2", Text(Enter + "lblChances"));

        game.Click(Enter + "aloneBtn");
        Assert.NotNull(game.ServerSaid("custom 1105 i:2 i:1", 100));
        // MEMBER_PHASE: signed up, 30 seconds
        game.Server("custom 2005 i:1 i:1 i:30");
        Assert.True(game.Until(() => GameObject.Find(Enter + "aloneBtn/Icon").GetComponent<UISprite>().spriteName == "pipeizhong", 100), "matching");
        Assert.True(GameSession.Shown(Enter + "aloneBtn/labTime"));
        // no phase: the main screen's match prompt goes too
        game.Server("custom 2005 i:1 i:0 i:0");
        Assert.True(game.Until(() => GameObject.Find(Enter + "aloneBtn/Icon").GetComponent<UISprite>().spriteName == "gerenpipei", 100));

        game.Click(Enter + "offset/btnClose");
        Assert.True(game.Until(() => !GameSession.Shown("CVCWarEnter") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void TheMainScreensPromptsFollowThePhase()
    {
        const string Bar = "PlayerMainViewPanel/FunctionPromptUnit/";
        // MEMBER_PHASE: signed up, 40 seconds
        game.Server("custom 2005 i:1 i:1 i:40");
        Assert.True(game.Until(() => GameSession.Shown(Bar + "cvcMate/time"), 100), "the match prompt counts down");
        Assert.False(GameSession.Shown(Bar + "cvcEnter"));
        game.Click(Bar + "cvcMate");
        Assert.True(game.Until(() => GameSession.Shown("CVCWarEnter"), 100), "the camp war's entry opens");
        game.Click("CVCWarEnter/UIControl/offset/btnClose");
        Assert.True(game.Until(() => !GameSession.Shown("CVCWarEnter") && GameSession.Shown("PlayerMainViewPanel"), 100));

        // matched: the entry prompt takes the match prompt's place and enters with one ticket
        game.Server("custom 2005 i:1 i:2 i:40");
        Assert.True(game.Until(() => GameSession.Shown(Bar + "cvcEnter") && !GameSession.Shown(Bar + "cvcMate"), 100), "the entry prompt shows");
        game.Click(Bar + "cvcEnter");
        Assert.NotNull(game.ServerSaid("custom 1105 i:5 i:1", 100));

        game.Server("custom 2005 i:1 i:0 i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Bar + "cvcEnter") && !GameSession.Shown(Bar + "cvcMate"), 100), "no phase, no prompt");
    }

    [Fact]
    public void AnAllysCallIsAnswered()
    {
        const string Help = "CVCWarHelpPrompt/UIControl/";
        // MEMBER_HELP: team, room
        game.Server("custom 2005 i:2 i:2 i:7");
        Assert.True(game.Until(() => GameSession.Shown(Help + "btnSure"), 100), "the call shows");
        Assert.Equal("势力战求援", Text(Help + "lblTitle"));
        game.Click(Help + "btnSure");
        // tickets, room, team
        Assert.NotNull(game.ServerSaid("custom 1105 i:4 i:1 i:7 i:2", 100));
        game.Click(Help + "btnCancel");
        Assert.True(game.Until(() => !GameSession.Shown("CVCWarHelpPrompt"), 100));
    }

    [Fact]
    public void TheCampWarsSceneShowsTheFight()
    {
        const string Top = "CVCWarFight/UIControl/Top/";
        game.Server("scene 1003 10 10 SceneMode=i:21 SceneFuncType=s:CVCWarScene");
        Assert.True(game.Until(() => GameSession.Shown("CVCWarFight"), 300), "the fight panel opens");
        Assert.NotNull(game.ServerSaid("custom 1106 i:1", 100));
        // ROOM_STATE: seconds left, red and blue headcounts and points, the bosses' states, room
        game.Server("custom 2006 i:1 i:600 i:12 i:9 i:40 i:35 i:1 i:2 i:5");
        Assert.True(game.Until(() => Text(Top + "lblRedTeamPoints") == "40", 100), "the room shows");
        Assert.Equal("35", Text(Top + "lblBlueTeamPoints"));
        Assert.Equal("12/50", Text(Top + "lblRedMemerCount"));
        // The battle's clock (minutes:seconds) counts down from the ten minutes.
        Assert.True(game.Until(() => Text(Top + "lblTimeCountDown") == "09:59", 60), "the clock runs");
        Assert.False(GameSession.Shown(Top + "redTeamHead/sprtDead"));
        Assert.True(GameSession.Shown(Top + "blueTeamHead/sprtDead"));

        game.Server("scene 1001 10 10 SceneMode=i:0 SceneFuncType=s:");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && GameSession.Shown("PlayerMainViewPanel"), 300), "back in the first scene");
    }
}

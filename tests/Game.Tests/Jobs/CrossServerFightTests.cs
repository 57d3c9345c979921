using UnityEngine;
using Xunit;
using static GameSession;

// The cross-server fight jobs. The activity screen's cross-server fight (daily_activity type 27)
// opens CrossServerFightMainPanel, which asks for the sign-up state and the role's team (custom
// 1101 i:2, 1131 i:1): the solo button signs up for the first field of CrossServerFight (custom 1101
// i:0 i:1), shows the match's time when the server accepts (custom 2002 sub 0) and cancels (custom
// 1101 i:3, 2002 sub 2); a team costs CrossServerFightCreatTeamCost ingots, which the role lacks
// until the server gives them: then its name and chosen badge and border are sent (custom 1131 i:2);
// with a team (custom 2019 sub 1) an empty place calls for a member, whose name typed is searched
// for (custom 1131 i:8), until the team is left (sub 6). In
// the fight's scene (SceneFuncType BattleWarScene) the main screen shows CrossServerFightWindowPanel,
// which counts the start down (custom 2003 sub 5 state 0, CrossServerFightCountPanel), runs the
// fight's clock (state 1), shows the role's kills (sub 2) and counts the server's buffs down (sub 8:
// DaYanWuRoomBuffer's type 1 over the role's head, type 2 at its place; a time of 0 ends one); the
// fight's end (sub 4) shows both teams in CrossServerFightOverPanel, which leaves (custom 1102 i:3)
// and closes when its time has run out. In the treasure match's scene (DigTreasureWarScene)
// MapMatchCrossServerPanel shows the time the server gives (custom 2014 sub 3), and its quit asks
// and stops the next entry (custom 1110 i:5).
// Nothing closes the scenes' panels: the test leaves them through the role screen.
[Collection("Game")]
public class CrossServerFightTests
{
    const string Control = "CrossServerFightMainPanel/Control/";

    readonly GameSession game;

    public CrossServerFightTests(GameSession game)
    {
        this.game = game;
    }

    /// <summary>The count-down of the cross-server fight's buff id, or null.</summary>
    static string BuffTime(string id)
    {
        BaseHead head = HeadManager.GetHeadName(id);
        return head != null && head.gameObject != null && head.gameObject.activeInHierarchy ? head.gameObject.GetComponent<UILabel>().text : null;
    }

    [Fact]
    public void TheFightSignsUpAndATeamWantsIngots()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:27 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel/activityContail/scrollView/grid/0/enter27"), 100), "the fight is listed");
        game.Click("ActivePanel/activityContail/scrollView/grid/0/enter27");
        Assert.True(game.Until(() => GameSession.Shown("CrossServerFightMainPanel"), 300), "the fight opens");
        Assert.NotNull(game.ServerSaid("custom 1131 i:1 i:0", 100));
        Assert.NotNull(game.ServerSaid("custom 1101 i:2", 100));

        game.Frames(35);
        game.Click(Control + "objAlongPanel/root/aloneBtn");
        Assert.NotNull(game.ServerSaid("custom 1101 i:0 i:1", 100));
        // solo, a minute to the match
        game.Server("custom 2002 i:0 i:0 l:60000");
        Assert.True(game.Until(() => Sprite(Control + "objAlongPanel/root/aloneBtn/Icon") == "pipeizhong", 100), "the match is on");
        game.Frames(35);
        game.Click(Control + "objAlongPanel/root/aloneBtn");
        Assert.NotNull(game.ServerSaid("custom 1101 i:3", 100));
        game.Server("custom 2002 i:2 i:0");
        Assert.True(game.Until(() => Sprite(Control + "objAlongPanel/root/aloneBtn/Icon") == "gerenpipei", 100), "the match is off");

        game.Click(Control + "CreateBtn");
        Assert.True(GameSession.Shown(Control + "CreatPanel"), "the team's creation opens");
        Assert.Equal("1000", Text(Control + "CreatPanel/moneyBack/Moneyvaule"));
        // the icon choice lists CrossServerFightCreatIcon's badges and borders
        game.Click(Control + "CreatPanel/Icon");
        Assert.True(GameSession.Shown(Control + "CreatPanel/IconPanel/Badge/UIGrid/2"), "the badges are listed");
        game.Click(Control + "CreatPanel/IconPanel/Badge/UIGrid/2");
        game.Click(Control + "CreatPanel/IconPanel/Border/UIGrid/1");
        Assert.True(GameSession.Shown(Control + "CreatPanel/IconPanel/Border/UIGrid/1/Select"), "the border is chosen");
        game.Click(Control + "CreatPanel/Icon");
        game.Click(Control + "CreatPanel/SureBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "元宝不足", 60), "the team wants ingots");
        // with the ingots the team is asked for with its name and the chosen icons
        game.Server("recset capital_rec 1 2 l:5000");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().MIngot == 5000, 300));
        GameObject.Find(Control + "CreatPanel/NameInput").GetComponent<UIInput>().value = "Dragons";
        game.Click(Control + "CreatPanel/SureBtn");
        Assert.NotNull(game.ServerSaid("custom 1131 i:2 i:0 w:Dragons s:badge3,border2", 100));
        game.Server("recset capital_rec 1 2 l:500");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().MIngot == 500, 300));
        game.Click(Control + "CreatPanel/CloseButton");
        Assert.False(GameSession.Shown(Control + "CreatPanel"));

        // the role's team (a captain in place 1); place 2's add calls for a member by name
        game.Server("custom 2019 i:1 w:Dragons s:badge3,border2 s:7-1 i:1 s:Hero i:1 i:1 i:1 i:1 i:1 s:");
        Assert.True(game.Until(() => GameSession.Shown(Control + "TeamPanel/TeamList/2/sprAdd"), 100), "the team shows");
        game.Click(Control + "TeamPanel/TeamList/2/sprAdd");
        GameObject.Find(Control + "CallForTeamPanel/NameInput").GetComponent<UIInput>().value = "Yara";
        game.Click(Control + "CallForTeamPanel/btnSearch");
        Assert.NotNull(game.ServerSaid("custom 1131 i:8 i:0 w:Yara", 100));
        // leaving the team closes the call and brings the create button back
        game.Server("custom 2019 i:6");
        Assert.True(game.Until(() => GameSession.Shown(Control + "CreateBtn") && !GameSession.Shown(Control + "CallForTeamPanel"), 100));

        game.Click("CrossServerFightMainPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("CrossServerFightMainPanel") && GameSession.Shown("ActivePanel"), 100), "the fight closes back to the activities");
        game.Click("ActivePanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("ActivePanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void TheFightsAndTheTreasureMatchsScenesShowTheirPanels()
    {
        const string Window = "CrossServerFightWindowPanel/";
        game.CloseMenu();
        game.Server("scene 1009 10 10 SceneFuncType=s:BattleWarScene");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown("CrossServerFightWindowPanel"), 300), "the fight's window shows");
            Assert.NotNull(game.ServerSaid("custom 1102 i:4", 100));
            // preparing, 5 seconds
            game.Server("custom 2003 i:5 i:0 l:5000");
            Assert.True(game.Until(() => GameSession.Shown("CrossServerFightCountPanel"), 100), "the start is counted down");
            Assert.True(game.Until(() => Text("CrossServerFightCountPanel/effect/Label") == "4", 60), "it counts");
            game.Server("custom 2003 i:5 i:1 l:300000");
            Assert.True(game.Until(() => GameObject.Find("CrossServerFightCountPanel") == null, 100), "the fight starts");
            Assert.True(game.Until(() => Text(Window + "offset_center/offset/back/labTime") == "04:59", 60), "the fight's clock runs");
            game.Server("custom 2003 i:2 i:4 i:2");
            Assert.True(game.Until(() => Text(Window + "offset_left/offset/labKill") == "4", 100), "the role's kills show");
            Assert.Equal("2", Text(Window + "offset_left/offset/labDead"));
            // the window's info (sub 0: the role's camp, its camp's score, the other camp's, kills,
            // deaths) shows each camp's score on that camp's side
            game.Server("custom 2003 i:0 i:2 i:10 i:7 i:4 i:2");
            Assert.True(game.Until(() => Text(Window + "offset_center/offset/back/icon/labScore_right") == "10/2", 100), "camp 2's score shows on the right");
            Assert.Equal("7/2", Text(Window + "offset_center/offset/back/icon/labScore_left"));
            game.Server("custom 2003 i:0 i:1 i:10 i:7 i:4 i:2");
            Assert.True(game.Until(() => Text(Window + "offset_center/offset/back/icon/labScore_left") == "10/2", 100), "camp 1's score shows on the left");
            Assert.Equal("7/2", Text(Window + "offset_center/offset/back/icon/labScore_right"));

            // a buff on the role for 30 seconds, and one at its place on the field for 90
            game.Server("custom 2003 i:8 i:1 l:30");
            game.Server("custom 2003 i:8 i:2 l:90");
            Assert.True(game.Until(() => BuffTime("1") == "00:29", 100), "the role's buff counts down");
            Assert.True(game.Until(() => BuffTime("2") == "01:28", 100), "the field's buff counts down");
            Assert.Equal(GameObject.Find("PlayerHeadPanel/TextContent").transform.position, HeadManager.GetHeadName("1").postion3D);
            Assert.Equal(new Vector3(10, 0, 14), HeadManager.GetHeadName("2").postion3D);
            game.Server("custom 2003 i:8 i:1 l:0");
            game.Server("custom 2003 i:8 i:2 l:0");
            Assert.True(game.Until(() => !HeadManager.Contains("1") && !HeadManager.Contains("2"), 30), "the buffs end");

            // both teams' names, icons and servers, the winning camp, 3 s to leave, each team's members
            game.Server("custom 2003 i:4 w:Dragons w:Tigers s: s: i:1 i:2 i:1 i:3000 i:1 w:Hero i:1 i:1 i:4 i:30 i:1 w:Rival i:1 i:1 i:2 i:20");
            Assert.True(game.Until(() => GameSession.Shown("CrossServerFightOverPanel/TeamInfo/Red/Member/1"), 100), "the fight's end shows");
            Assert.True(GameSession.Shown("CrossServerFightOverPanel/win"));
            Assert.Equal("Hero", Text("CrossServerFightOverPanel/TeamInfo/Blue/Member/1/lblName"));
            Assert.Equal("积分30 击杀4", Text("CrossServerFightOverPanel/TeamInfo/Blue/Member/1/lblInfo"));
            Assert.Equal("Rival", Text("CrossServerFightOverPanel/TeamInfo/Red/Member/1/lblName"));
            Assert.StartsWith("Dragons(", Text("CrossServerFightOverPanel/TeamInfo/Blue/lblTeamName"));
            Assert.True(game.Until(() => Text("CrossServerFightOverPanel/LeaveBtn") == "2秒后离开", 60), "the time to leave runs");
            game.Click("CrossServerFightOverPanel/LeaveBtn");
            Assert.NotNull(game.ServerSaid("custom 1102 i:3", 100));
            Assert.True(game.Until(() => !GameSession.Shown("CrossServerFightOverPanel"), 150), "the end closes when its time has run out");

            game.Server("scene 1010 10 10 SceneFuncType=s:DigTreasureWarScene");
            Assert.True(game.Until(() => GameSession.Shown("MapMatchCrossServerPanel"), 300), "the treasure match's panel shows");
            game.Server("custom 2014 i:3 i:0 l:300000 i:0 i:0 i:0");
            Assert.True(game.Until(() => Text("MapMatchCrossServerPanel/TimeLeft/alonetime") == "04:59", 100), "the match's time runs");
            game.Click("MapMatchCrossServerPanel/quit");
            Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "quitting is asked");
            Assert.Equal("确定不再自动进入下一个藏宝地吗？", Text("SystemPrompt/content"));
            game.Click("SystemPrompt/sure");
            // the room's state made the dig a cross-server one
            Assert.NotNull(game.ServerSaid("custom 1110 i:5 i:0", 100));
        }
        finally
        {
            game.Server("scene 1001 10 10");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null, 300);
        }
        ChallengeTests.ReenterAsHero(game);
        Assert.Null(GameObject.Find("CrossServerFightWindowPanel"));
        Assert.Null(GameObject.Find("MapMatchCrossServerPanel"));
    }

    // The server's opening of the entry (custom 2002 sub 1: solo, its time in milliseconds) counts
    // the solo button down in seconds and asks whether to enter; a team name typed and cleared
    // again is refused as no name, and nothing is sent.
    [Fact]
    public void TheEntryCountsDownInSecondsAndAClearedTeamNameIsRefused()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:27 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel/activityContail/scrollView/grid/0/enter27"), 100), "the fight is listed");
        game.Click("ActivePanel/activityContail/scrollView/grid/0/enter27");
        Assert.True(game.Until(() => GameSession.Shown("CrossServerFightMainPanel"), 300), "the fight opens");
        game.Frames(35);

        // solo, three seconds to enter
        game.Server("custom 2002 i:1 i:0 l:3000");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 100), "entering is asked");
        Assert.Equal("跨服战即将开始，是否立即进入？", Text("SystemPrompt/content"));
        Assert.Equal("jinru", Sprite(Control + "objAlongPanel/root/aloneBtn/Icon"));
        Assert.True(game.Until(() => Text(Control + "objAlongPanel/root/aloneBtn/labTime") == "匹配中 00:02", 45), "the entry counts down in seconds");
        game.Click("SystemPrompt/cancel");
        Assert.True(game.Until(() => Sprite(Control + "objAlongPanel/root/aloneBtn/Icon") == "gerenpipei", 150), "the entry's time runs out");

        game.Server("recset capital_rec 1 2 l:5000");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().MIngot == 5000, 300));
        game.Click(Control + "CreateBtn");
        UIInput name = GameObject.Find(Control + "CreatPanel/NameInput").GetComponent<UIInput>();
        name.value = "Dragons";
        name.value = "";
        game.Click(Control + "CreatPanel/SureBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "请输入队伍名称", 60), "the cleared name is refused");
        Assert.Null(game.ServerSaid("custom 1131 i:2", 30));
        game.Server("recset capital_rec 1 2 l:500");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().MIngot == 500, 300));
        game.Click(Control + "CreatPanel/CloseButton");

        game.Click("CrossServerFightMainPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("CrossServerFightMainPanel") && GameSession.Shown("ActivePanel"), 100), "the fight closes back to the activities");
        game.Click("ActivePanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("ActivePanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }
}

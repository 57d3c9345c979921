using UnityEngine;
using Xunit;
using static GameSession;

// The nation war jobs. The activity screen's nation war (daily_activity type 57) opens
// NWarSelectNationPanel, whose flag counts follow the server's pillar information (custom 407,
// SC_NATION_BATTLE_RESOURSE_INFO) and whose enter button asks to join (custom 208 i:3); when the
// server has announced a cross-server war (custom 437, the nation war's flag) it opens
// CWarSelectNationPanel instead, which asks for the two sides (custom 1125 i:2, 1126 i:1), shows the
// server's answer (custom 2012 i:1) and enters with the chosen buff (custom 1125 i:1). The server's
// messages open the rest: a kill streak (the property ContinueKillNum) NWLianZPanel, a transfer
// (custom 1407) NWTranslatePanel and its answer (custom 705), the war's settlement (custom 407 i:9)
// NWarEffectPromptPanel's leave prompt and NWarFinishPanel with the role's figures and awards, and
// a kill (custom 1201, SC_GUIDE_BATTLE_kill_tips) NationWarPromptText. In the war's scene the
// main screen's war map places the officials the server names (custom 407 i:21), a touch on a
// pillar's name walks the role to its flag (custom 407 i:12), and the king's order goes out
// (custom 1126 i:6, custom 15 i:4) and stays in the order history. There the main screen's
// cross-war button (CRoleObject sets its IsCrossWar on entry) opens CWarSelectNationPanel.
[Collection("Game")]
public class NationWarTests
{
    const string Activities = "ActivePanel/activityContail/scrollView/grid/";

    readonly GameSession game;

    public NationWarTests(GameSession game)
    {
        this.game = game;
    }

    /// <summary>Opens the activity screen with the nation war listed and touches its enter button.</summary>
    void EnterTheNationWarActivity()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:57 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown(Activities + "0/enter57"), 100), "the nation war is listed");
        game.Click(Activities + "0/enter57");
    }

    [Fact]
    public void TheNationWarIsEnteredFromTheActivities()
    {
        const string Select = "NWarSelectNationPanel/";
        EnterTheNationWarActivity();
        Assert.True(game.Until(() => GameSession.Shown(Select + "component/EnterButton"), 100), "the war's entry opens");
        Assert.Equal("5", Text(Select + "min/defendFlagCount"));
        // SC_NATION_BATTLE_RESOURSE_INFO: attackers' and defenders' flags; per pillar type, hp, max hp, ...
        game.Server("custom 407 i:12 i:2 i:3 i:1 i:40 i:100 i:0 i:0 i:0");
        Assert.True(game.Until(() => Text(Select + "min/attackFlagCount") == "2", 100));
        Assert.Equal("3", Text(Select + "min/defendFlagCount"));
        Assert.Equal(0.4f, GameObject.Find(Select + "min/flagPer").GetComponent<UISlider>().value, 3);

        game.Click(Select + "component/EnterButton");
        // NationBattleCommand_GoIn with the defending nation (none announced)
        Assert.NotNull(game.ServerSaid("custom 208 i:3 i:-1", 100));
        Assert.True(game.Until(() => !GameSession.Shown("NWarSelectNationPanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void ACrossServerWarShowsBothSides()
    {
        const string Team = "CWarSelectNationPanel/team/";
        // SC_WORLD_BOSS_ACTIVE_CURR_TYPE: the nation war, cross-server
        game.Server("custom 437 i:4 i:5 i:1");
        game.Frames(10);
        EnterTheNationWarActivity();
        Assert.True(game.Until(() => GameSession.Shown("CWarSelectNationPanel"), 100), "the cross-server entry opens");
        Assert.NotNull(game.ServerSaid("custom 1125 i:2", 100));
        Assert.NotNull(game.ServerSaid("custom 1126 i:1", 100));
        // camp; per side server, points, big wins, wins, draws, losses, big losses
        game.Server("custom 2012 i:1 i:1 i:1 i:120 i:2 i:1 i:1 i:0 i:0 i:2 i:90 i:0 i:1 i:0 i:2 i:1");
        Assert.True(game.Until(() => Text(Team + "defend/point") == "积分：120", 100), "the sides show");
        Assert.Equal("胜率：75%", Text(Team + "defend/winrate"));
        Assert.Equal("大败：1", Text(Team + "attack/biglose"));

        game.Click("CWarSelectNationPanel/component/attackBuff");
        Assert.True(GameSession.Shown("CWarSelectNationPanel/component/attackStd"));
        game.Click("CWarSelectNationPanel/component/EnterButton");
        // the attack buff
        Assert.NotNull(game.ServerSaid("custom 1125 i:1 i:1", 100));
        Assert.True(game.Until(() => !GameSession.Shown("CWarSelectNationPanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
        game.Server("custom 437 i:4 i:5 i:0");
        game.Frames(10);
    }

    [Fact]
    public void TheServersWarMessagesShowTheirScreens()
    {
        game.Server("prop ContinueKillNum i:3");
        Assert.True(game.Until(() => GameSession.Shown("NWLianZPanel/root/offset/NumLabel"), 100), "the kill streak shows");
        Assert.Equal("}3", GameObject.Find("NWLianZPanel/root/offset/NumLabel").GetComponent<UINumLabel>().text);
        game.Server("prop ContinueKillNum i:0");
        Assert.True(game.Until(() => !GameSession.Shown("NWLianZPanel"), 100), "the kill streak ends");

        game.Server("custom 1201 i:4 i:1 w:Ann i:2 i:0");
        Assert.True(game.Until(() => GameSession.LabelShows("NationWarPromptText", "青龙国的Ann击败了白虎国的Ann"), 100), "the kill is told");

        // milliseconds until the transfer
        game.Server("custom 1407 i:9000");
        Assert.True(game.Until(() => GameSession.Shown("NWTranslatePanel"), 100), "the transfer asks");
        Assert.Equal("9秒后将传送至国战战场，是否前往？", Text("NWTranslatePanel/content"));
        game.Click("NWTranslatePanel/sure");
        Assert.NotNull(game.ServerSaid("custom 705 i:1", 100));
        Assert.True(game.Until(() => !GameSession.Shown("NWTranslatePanel"), 100));
    }

    [Fact]
    public void AKillToldLateInTheBannersTimeGetsItsOwnTime()
    {
        game.Server("custom 1201 i:4 i:1 w:Ann i:2 i:0");
        Assert.True(game.Until(() => GameSession.LabelShows("NationWarPromptText", "青龙国的Ann击败了白虎国的Ann"), 100), "the kill is told");
        // the banner shows for 0.4 s and 3 s more; a second kill comes in its last 0.4 s
        game.Frames(90);
        game.Server("custom 1201 i:4 i:2 w:Bo i:1 i:0");
        Assert.True(game.Until(() => GameSession.LabelShows("NationWarPromptText", "白虎国的Bo击败了青龙国的Bo"), 10), "the second kill is told");
        game.Frames(30);
        Assert.True(GameSession.LabelShows("NationWarPromptText", "白虎国的Bo击败了青龙国的Bo"), "the second kill stays told");
        Assert.True(game.Until(() => !GameSession.LabelShows("NationWarPromptText", "白虎国的Bo击败了青龙国的Bo"), 150), "its banner goes");
    }

    [Fact]
    public void TheWarsSettlementShowsTheRolesFiguresAndAwards()
    {
        const string Finish = "NWarFinishPanel/";
        // SC_NATION_BATTLE_PLAYER_ACCOUNT_INFO: kills, deaths, crystals, total, grade, copper, exp,
        // merit, nation, result, kill state, kill merit, items
        game.Server("custom 407 i:9 i:12 i:3 i:4 i:40 i:2 i:500 i:800 i:60 i:1 i:1 i:0 i:0 s:Item10001:2");
        Assert.True(game.Until(() => GameSession.Shown(Finish + "bigWin"), 100), "the settlement shows");
        Assert.True(GameSession.Shown("NWarEffectPromptPanel/leavePrompt"));
        // Its parts come one after another, the awards last.
        Assert.True(game.Until(() => GameSession.Shown(Finish + "box/EquipPanel/grid/3"), 300), "the four awards show");
        Assert.Equal("12", Text(Finish + "Unit2/killsCount"));
        Assert.Equal("3", Text(Finish + "Unit3/deadCount"));
        Assert.Equal("4", Text(Finish + "Unit4/contribCount"));
        Assert.Equal("yi", GameObject.Find(Finish + "evaluation").GetComponent<UISprite>().spriteName);

        // A touch closes it once the last award's effect has played.
        Assert.True(game.Until(() => !GameSession.Shown(Finish + "box/EquipPanel/grid/effect"), 100));
        game.Click(Finish + "back2");
        Assert.True(game.Until(() => !GameSession.Shown("NWarFinishPanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void TheWarMapShowsTheOfficials()
    {
        const string Officials = "PlayerMainViewPanel/MapUnit/NationMap/offest/officialObject/";
        game.Server("scene 1004 10 10 SceneMode=i:14 SceneFuncType=s:NationBattleScene");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel/MapUnit/NationMap/offest/officialObject"), 300), "the war map shows");
        // SC_NATION_BATTLE_LOOKUP_OFFICIAL_POS_INFO: a value the map passes over, then per official
        // its type (5 the king, 1 tu), x and y
        game.Server("custom 407 i:21 i:2 i:5 i:10 i:-20 i:1 i:30 i:40");
        Assert.True(game.Until(() => GameSession.Shown(Officials + "king"), 100), "the king shows");
        Assert.Equal(new Vector3(10, -20, 0), GameObject.Find(Officials + "king").transform.localPosition);
        Assert.True(GameSession.Shown(Officials + "tu"));
        Assert.False(GameSession.Shown(Officials + "ma"));

        // The king (NationPost 5) writes the order on the order tab; it goes to the war room and the
        // push module, and the pushed orders (SC_GUIDE_BATTLE_king_speek: nation, order) stay in
        // the history one under another.
        const string Order = "PlayerMainViewPanel/LeftTab/fightRoot/NationWarFightOrder/";
        game.Server("prop NationPost i:5");
        game.Click("PlayerMainViewPanel/LeftTab/fightRoot/fightTab/tab2");
        Assert.True(game.Until(() => GameSession.Shown(Order + "king/send"), 100), "the king's order shows");
        GameObject.Find(Order + "king/Input").GetComponent<UIInput>().value = "守住城门";
        game.Click(Order + "king/send");
        Assert.NotNull(game.ServerSaid("custom 1126 i:6 w:守住城门", 100));
        Assert.NotNull(game.ServerSaid("custom 15 i:4 w:守住城门", 100));
        game.Server("custom 25 i:3 w:青龙国 w:守住城门");
        game.Server("custom 25 i:3 w:青龙国 w:全军出击");
        Assert.True(game.Until(() => Text(Order + "ScrollView/table/Content").EndsWith("青龙国下令：守住城门\n青龙国下令：全军出击\n"), 100), "the history keeps both orders");
        game.Server("prop NationPost i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Order + "king"), 100), "the order is the king's alone");

        game.LeaveWarScene();
    }

    [Fact]
    public void ATouchOnAPillarsNameWalksToItsFlag()
    {
        const string Pillars = "PlayerMainViewPanel/MapUnit/NationMap/offest/";
        game.Server("scene 1004 10 10 SceneMode=i:14 SceneFuncType=s:NationBattleScene");
        Assert.True(game.Until(() => GameSession.Shown(Pillars + "mainUnit/main") && ObjectManager.mRole != null && ObjectManager.mRole.mDynamicUnit != null, 300), "the war map shows");
        // SC_NATION_BATTLE_RESOURSE_INFO: the attackers' and defenders' flags, then per flag its
        // number, hp, max hp, x, z, can't-attack and camp
        game.Server("custom 407 i:12 i:2 i:3 i:6 l:80 l:100 f:16 f:10 i:0 i:2 i:3 l:100 l:100 f:4 f:20 i:0 i:1"
            + " i:5 l:50 l:100 f:10 f:16 i:0 i:2 i:2 l:100 l:100 f:10 f:22 i:0 i:1 i:4 l:30 l:100 f:16 f:20 i:0 i:2");
        Assert.True(game.Until(() => Mathf.Abs(GameObject.Find(Pillars + "mainUnit/mainSlider").GetComponent<UISlider>().value - 0.8f) < 0.001f, 100), "the flags' hp show");

        // A finger lands on a collider: each pillar's name carries it.
        Assert.NotNull(GameObject.Find(Pillars + "mainUnit/main").GetComponent<BoxCollider>());
        game.Click(Pillars + "mainUnit/main");
        Assert.NotNull(game.ServerSaid("custom 801 i:21 i:1", 10));
        Assert.True(game.Until(() => Vector3.Distance(ObjectManager.mRole.Position, new Vector3(16, ObjectManager.mRole.Position.y, 10)) < 1.5f, 150), "the role walks to the main flag");
        game.LeaveWarScene();
    }

    [Fact]
    public void TheCrossWarButtonOpensTheCrossWarsEntryInTheWarsScene()
    {
        const string Button = "PlayerMainViewPanel/AloneCrossWarButton";
        // SC_WORLD_BOSS_ACTIVE_CURR_TYPE: the nation war, cross-server
        game.Server("custom 437 i:4 i:5 i:1");
        game.Server("scene 1004 10 10 SceneMode=i:14 SceneFuncType=s:NationBattleScene");
        Assert.NotNull(game.ServerSaid("custom 1126 i:3", 300));
        Assert.True(game.Until(() => GameSession.Shown(Button), 10), "the cross-war button shows");
        game.Click(Button);
        Assert.True(game.Until(() => GameSession.Shown("CWarSelectNationPanel"), 100), "the cross-server entry opens");
        Assert.NotNull(game.ServerSaid("custom 1126 i:1", 100));
        game.Click("CWarSelectNationPanel/BG/BtnClose");
        Assert.True(game.Until(() => !GameSession.Shown("CWarSelectNationPanel"), 100));

        game.LeaveWarScene();
        Assert.False(GameSession.Shown(Button), "no cross-war button outside the war's scene");
        game.Server("custom 437 i:4 i:5 i:0");
        game.Frames(10);
    }
}

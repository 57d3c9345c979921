using UnityEngine;
using Xunit;
using static GameSession;

// The guild cross war. The league's state from the server (custom 2015 sub-message 2) shows the
// main screen's war button to a role in a guild, which opens the war screen (GuildCrossPanel) on
// its match tab: it asks for the league (custom 1127 i:1 and i:15) and shows the round (the
// activity screen's war row, type 28, opens it too, and its close goes back there); the
// honours button opens the guild halos (GuildHaloPanel, rows of GloryAuraConfig). Its grouping tab
// (GuildAllocate) asks for the members (custom 1127 i:4) and lists the server's reserve (custom 2015
// sub-message 4); while the line-up is open (state 6) the leader and the deputy (guild positions
// up to gvg_battle_const_config's LockAdjustPos) take the lock (custom 1127 i:6 i:1) and the call
// button opens the call list (GuildFriendListPanel: custom 1127 i:10, the members of sub-message
// 10 by fight value), whose confirm sends the chosen (custom 1127 i:11) and closes. In the war's
// scene (SceneFuncType GuildWarScene) the fight view (CrossGuildFightPanel) stands with its minimap
// (CrossMapContainers, the scene's CrossMapConfig row): it asks for the fight (custom 1104 i:2) and
// shows the role's kills (custom 2004 sub-message 6), both sides' turrets (28), the players (4) and
// the buildings (2, at their GVG_building places), an attacked building's marker (5: UI_battle_fight
// on the foe's, UI_battle_defense on the role's side's) and a building's attack prompt (17);
// a touch on the map opens the big map (CrossGuildMapPanel) with the same marks and a taken
// power-up's respawn time (sub-message 10). The boss's
// birth (custom 2004 sub-message 3) shows its notice (CrossBossPromptPanel), and the war's
// statistics (sub-message 9) show the result (CrossGuildOverPanel: both sides, the win), whose
// close tells the server the war is over (custom 1104 i:5) and which the server closes (sub-message
// 19). The guild screen's activity tab (ActivityContainer) lists today's activities of Guild.xml and
// asks for the boss dungeon (custom 278 i:0); the server's running dungeon (custom 477 sub-message 0)
// shows its progress and reward button, which opens the rewards of each difficulty
// (GuidBattleAwardPanel, guild_pve_boss_award).
[Collection("Game")]
public class GuildCrossTests
{
    const string Button = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/GVGButton";
    const string Match = "GuildCrossPanel/Containers/MatchInfoPart/";

    readonly GameSession game;

    public GuildCrossTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheWarButtonOpensTheLeagueAndItsHalos()
    {
        game.Server("prop GuildName w:Dragons");
        try
        {
            Assert.True(game.Until(() => ObjectManager.mRole.GuildName == "Dragons", 100), "the role joins the guild");
            game.Server("custom 2015 i:2 i:3 i:1 i:600 i:0");
            Assert.True(game.Until(() => GameSession.Shown(Button), 100), "the war button shows");
            game.Click(Button);
            Assert.True(game.Until(() => GameSession.Shown("GuildCrossPanel"), 100), "the war screen opens");
            Assert.NotNull(game.ServerSaid("custom 1127 i:1", 100));
            Assert.NotNull(game.ServerSaid("custom 1127 i:15", 100));
            Assert.True(GameSession.Shown(Match + "Progress"));
            Assert.Equal("第1轮", TextOrNull("GuildCrossPanel/UIFrame/Wheel"));

            game.Click(Match + "RightPart/RulePart/HonorBtn");
            Assert.True(game.Until(() => GameSession.Shown("GuildHaloPanel"), 100), "the halos open");
            Assert.Equal("战意", TextOrNull("GuildHaloPanel/RightPart/DragPanel/UIGird/0/Name1"));
            Assert.Equal("坚壁", TextOrNull("GuildHaloPanel/RightPart/DragPanel/UIGird/0/Name2"));
            Assert.Equal("军团光环", TextOrNull("GuildHaloPanel/RightPart/DragPanel/UIGird/0/Title"));
            game.Click("GuildHaloPanel/UIFrame/CloseButton");
            Assert.True(game.Until(() => !GameSession.Shown("GuildHaloPanel"), 100), "the halos close");

            game.Click("GuildCrossPanel/UIFrame/CloseButton");
            Assert.True(game.Until(() => GameObject.Find("GuildCrossPanel") == null, 100), "the war screen closes");
        }
        finally
        {
            game.Server("custom 2015 i:2 i:0 i:0 i:0 i:0");
            game.Server("prop GuildName w:");
            game.Until(() => ObjectManager.mRole.GuildName == "" && !GameSession.Shown(Button), 100);
        }
    }

    [Fact]
    public void TheGroupingTabListsTheMembersAndCallsFriends()
    {
        const string Group = "GuildCrossPanel/Containers/GroupPart/";
        const string Friends = "GuildFriendListPanel/RightPart/DragPanel/UIGird/";
        game.Server("prop GuildName w:Dragons");
        game.Server("prop GuildPosition i:1");
        try
        {
            Assert.True(game.Until(() => ObjectManager.mRole.GuildName == "Dragons" && ObjectManager.mRole.miGuildPosition == 1, 100), "the role joins the guild as its deputy");
            game.Server("custom 2015 i:2 i:3 i:6 i:600 i:0");
            Assert.True(game.Until(() => GameSession.Shown(Button), 100), "the war button shows");
            game.Click(Button);
            Assert.True(game.Until(() => GameSession.Shown("GuildCrossPanel"), 100), "the war screen opens");
            game.Click("GuildCrossPanel/Tabs/GroupTab");
            Assert.True(game.Until(() => GameSession.Shown(Group + "Members"), 100), "the grouping tab shows");
            Assert.NotNull(game.ServerSaid("custom 1127 i:4", 100));
            // The lock holder, the reserve (name, job, sex, level, fight value) and the fighters.
            game.Server("custom 2015 i:4 w: i:1 s:Ann i:1 i:1 i:40 i:5000 i:0");
            Assert.True(game.Until(() => TextOrNull(Group + "Groups/UIScrollview/Grid/0/Name") == "Ann", 100), "the reserve shows");
            Assert.Equal("预备成员：1人", TextOrNull(Group + "Groups/PreMemberList"));
            Assert.Equal("参战成员：0/20", TextOrNull(Group + "Members/JoinMemberList"));
            game.Click(Group + "LockPart");
            Assert.NotNull(game.ServerSaid("custom 1127 i:6 i:1", 100));

            game.Click(Group + "CallBtn");
            Assert.True(game.Until(() => GameSession.Shown("GuildFriendListPanel"), 100), "the call list opens");
            Assert.NotNull(game.ServerSaid("custom 1127 i:10", 100));
            // Members: name, job, sex, level, guild position, fight value; the strongest first.
            game.Server("custom 2015 i:10 i:2 w:Bob i:1 i:1 i:40 i:3 i:3000 w:Cat i:2 i:2 i:45 i:1 i:8000");
            Assert.True(game.Until(() => TextOrNull(Friends + "0/Name") == "Cat", 100), "the members show");
            Assert.Equal("战力：8000", TextOrNull(Friends + "0/Battle"));
            Assert.Equal("Bob", TextOrNull(Friends + "1/Name"));
            game.Click(Friends + "0");
            Assert.True(GameSession.Shown(Friends + "0/Lock"));
            game.Click("GuildFriendListPanel/UIFrame/BtnPartner");
            Assert.NotNull(game.ServerSaid("custom 1127 i:11 i:1 w:Cat", 100));
            Assert.True(game.Until(() => !GameSession.Shown("GuildFriendListPanel"), 100), "the call list closes");

            game.Click("GuildCrossPanel/UIFrame/CloseButton");
            Assert.True(game.Until(() => GameObject.Find("GuildCrossPanel") == null, 100), "the war screen closes");
        }
        finally
        {
            game.Server("custom 2015 i:2 i:0 i:0 i:0 i:0");
            game.Server("prop GuildName w:");
            game.Server("prop GuildPosition i:0");
            game.Until(() => ObjectManager.mRole.GuildName == "" && ObjectManager.mRole.miGuildPosition == 0 && !GameSession.Shown(Button), 100);
        }
    }

    [Fact]
    public void TheGuildsBossDungeonRowShowsItsRewards()
    {
        const string Row = "GuildInfoPanel/ActivityContainer/ScrollView/Grid/0/";
        const string Award = "GuidBattleAwardPanel/award/Grid/0/";
        game.Server("prop GuildName w:Dragons");
        try
        {
            Assert.True(game.Until(() => ObjectManager.mRole.GuildName == "Dragons", 100), "the role joins the guild");
            game.MenuButton("Guid");
            Assert.True(game.Until(() => GameSession.Shown("GuildInfoPanel"), 300), "the guild screen opens");
            game.Server("custom 403 i:6 w:Dragons w:Hero i:3 i:12 i:30 i:300 i:1200 w:Welcome i:50 i:100 i:0 i:0 i:1 w:Fight");
            Assert.True(game.Until(() => TextOrNull("GuildInfoPanel/infoContainer/labname") == "Dragons", 300), "the guild's name shows");

            game.Click("GuildInfoPanel/tab/tab4");
            Assert.True(game.Until(() => TextOrNull(Row + "Title") == "军团副本", 100), "the activity tab lists today's dungeon");
            Assert.NotNull(game.ServerSaid("custom 278 i:0", 100));
            Assert.False(GameSession.Shown(Row + "btnAward"));
            // The dungeon: entries left, running, difficulty, bosses beaten of all.
            game.Server("custom 477 i:0 i:2 i:1 i:1 i:4 i:10");
            Assert.True(game.Until(() => GameSession.Shown(Row + "btnAward"), 100), "the running dungeon shows its reward button");
            Assert.Equal("进度：4/10", TextOrNull(Row + "Progress"));
            Assert.Equal("推荐战力：20000", TextOrNull(Row + "Notice"));

            game.Click(Row + "btnAward");
            Assert.True(game.Until(() => GameSession.Shown("GuidBattleAwardPanel"), 100), "the rewards open");
            Assert.Equal("难度一", TextOrNull("GuidBattleAwardPanel/diff/Grid/0/Label"));
            Assert.True(GameSession.Shown("GuidBattleAwardPanel/diff/Grid/0/Select"));
            Assert.Equal("魔将", TextOrNull(Award + "BossName"));
            Assert.Equal("2", TextOrNull(Award + "Grid/0/Count"));
            game.Click("GuidBattleAwardPanel/UIFrame/CloseButton");
            Assert.True(game.Until(() => GameObject.Find("GuidBattleAwardPanel") == null, 100), "the rewards close");

            game.Server("custom 477 i:0 i:0 i:0 i:0 i:0 i:0");
            Assert.True(game.Until(() => !GameSession.Shown(Row + "btnAward"), 100), "the dungeon stops");
            game.Click("GuildInfoPanel/back/closeBtn");
            Assert.True(game.Until(() => !GameSession.Shown("GuildInfoPanel"), 100), "the guild screen closes");
        }
        finally
        {
            game.Server("prop GuildName w:");
            game.Until(() => ObjectManager.mRole.GuildName == "", 100);
            game.CloseMenu();
        }
    }

    [Fact]
    public void TheActivityScreensWarRowOpensTheWar()
    {
        const string Row = "ActivePanel/activityContail/scrollView/grid/0/";
        game.CloseMenu();
        game.Server("prop GuildName w:Dragons");
        try
        {
            Assert.True(game.Until(() => ObjectManager.mRole.GuildName == "Dragons", 100), "the role joins the guild");
            game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
            Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
            game.Server("custom 427 i:3 i:28 i:0 i:1 i:1 i:1");
            Assert.True(game.Until(() => GameSession.Shown(Row + "enter28"), 100), "the war's row shows");
            Assert.Contains("公会争霸", TextOrNull(Row + "title"));
            game.Click(Row + "enter28");
            Assert.True(game.Until(() => GameSession.Shown("GuildCrossPanel"), 300), "the war screen opens");
            Assert.NotNull(game.ServerSaid("custom 1127 i:1", 100));

            game.Click("GuildCrossPanel/UIFrame/CloseButton");
            Assert.True(game.Until(() => GameObject.Find("GuildCrossPanel") == null && GameSession.Shown("ActivePanel"), 300), "back on the activity screen");
            game.Click("ActivePanel/close");
            Assert.True(game.Until(() => !GameSession.Shown("ActivePanel") && GameSession.Shown("PlayerMainViewPanel"), 300), "the activity screen closes");
        }
        finally
        {
            game.Server("prop GuildName w:");
            game.Until(() => ObjectManager.mRole.GuildName == "", 100);
        }
    }

    [Fact]
    public void TheWarsSceneShowsTheMinimapTheBossNoticeAndTheResult()
    {
        const string Over = "CrossGuildOverPanel/";
        const string Map = "CrossGuildFightPanel/MapFrame/offest/";
        game.Server("scene 2005 10 10 SceneFuncType=s:GuildWarScene");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown("CrossGuildFightPanel"), 200), "the fight view stands in the war's scene");
            Assert.True(GameSession.Shown(Map + "map"), "its minimap shows");
            Assert.NotNull(game.ServerSaid("custom 1104 i:2", 100));
            // The role's kills and deaths; both sides' turrets (camp, blue now and full, red now and full).
            game.Server("custom 2004 i:6 i:3 i:1");
            game.Server("custom 2004 i:28 i:0 l:3000 l:12000 i:0 l:6000 l:12000");
            Assert.True(game.Until(() => TextOrNull(Map + "person_kill") == "3", 100), "the kills show");
            Assert.Equal("1", TextOrNull(Map + "person_killed"));
            Assert.Equal("3000", TextOrNull(Map + "TurretTotalHP/Blue/hp"));
            Assert.Equal(0.25f, GameObject.Find(Map + "TurretTotalHP/Blue").GetComponent<UISlider>().value, 3);
            Assert.Equal("6000", TextOrNull(Map + "TurretTotalHP/Red/hp"));
            // A player at 10, 10 (dead 0, camp 1; x and z in tenths).
            game.Server("custom 2004 i:4 s:Ann i:1 i:6553700");
            Assert.True(game.Until(() => GameSession.Shown(Map + "data/clone(Clone)"), 100), "the player's mark shows");
            // Buildings (type, ID, dead, camp in one int): the role's turret 3 and the foe's turret 9, at
            // their GVG_building places; the server says the foe's one is attacked, then the role's one.
            game.Server("custom 2004 i:2 i:33751041 i:34144258");
            Assert.True(game.Until(() => Mark(Map + "data", "fulltower_diff_small") != null, 100), "the foe's turret shows");
            Assert.Equal(new Vector3(70, 50, 0), Mark(Map + "data", "fulltower_diff_small").localPosition);
            Assert.Equal(new Vector3(-70, 50, 0), Mark(Map + "data", "fulltower_same_small").localPosition);
            game.Server("custom 2004 i:5 s:BUILDING-9");
            Assert.True(game.Until(() => GameSession.Shown(Map + "data/UI_battle_fight(Clone)"), 100), "the attack marker shows");
            Assert.Equal(new Vector3(70, 50, 0), GameObject.Find(Map + "data/UI_battle_fight(Clone)").transform.localPosition);
            game.Server("custom 2004 i:17 i:3");
            Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "西营炮塔一正在遭受攻击！", 100), "the building's prompt shows");

            game.Click(Map + "map");
            Assert.True(game.Until(() => GameSession.Shown("CrossGuildMapPanel"), 100), "the big map opens");
            Assert.True(GameSession.Shown("CrossGuildMapPanel/offest/data/clone(Clone)"), "the player's mark shows on the big map");
            Assert.Equal(new Vector3(-210, 150, 0), Mark("CrossGuildMapPanel/offest/data", "fulltower_same_big").localPosition);
            game.Server("custom 2004 i:5 s:BUILDING-3");
            Assert.True(game.Until(() => GameSession.Shown("CrossGuildMapPanel/offest/data/UI_battle_defense(Clone)"), 100), "the defence marker shows");
            Assert.Equal(new Vector3(-210, 150, 0), GameObject.Find("CrossGuildMapPanel/offest/data/UI_battle_defense(Clone)").transform.localPosition);
            // A live power-up (its npc_client config, ID 1 and dead 0 in one int) at its GVG_buff place.
            game.Server("custom 2004 i:10 s:gvg_buff_1 i:65536 i:0");
            Assert.True(game.Until(() => Mark("CrossGuildMapPanel/offest/data", "buff") != null, 100), "the power-up shows");
            // Taken (dead 1), it comes back in 479 s: its label counts down in minutes and seconds.
            game.Server("custom 2004 i:10 s:gvg_buff_1 i:65537 i:479");
            Assert.True(game.Until(() => !string.IsNullOrEmpty(TextOrNull("CrossGuildMapPanel/offest/data/time(Clone)")), 60), "its respawn time shows");
            Assert.Matches("^07:5[0-9]$", TextOrNull("CrossGuildMapPanel/offest/data/time(Clone)"));
            game.Click("CrossGuildMapPanel/closed");
            Assert.True(game.Until(() => !GameSession.Shown("CrossGuildMapPanel"), 100), "the big map closes");

            game.Server("custom 2004 i:3");
            Assert.True(game.Until(() => GameSession.Shown("CrossBossPromptPanel"), 100), "the boss's notice shows");
            game.Click("CrossBossPromptPanel/close");
            Assert.True(game.Until(() => !GameSession.Shown("CrossBossPromptPanel"), 100), "the boss's notice closes");

            // Sides: camp, result, bases and turrets in one int; name, kills, deaths, score, turret HP.
            game.Server("custom 2004 i:9 i:0 i:2 i:66051 w:Dragons i:10 i:4 i:300 l:3000 l:12000 i:16974080 w:Owls i:4 i:10 i:100 l:0 l:12000 i:1 w:Hero i:0 i:5 i:1 i:20");
            Assert.True(game.Until(() => GameSession.Shown("CrossGuildOverPanel"), 100), "the result shows");
            Assert.True(GameSession.Shown(Over + "win"));
            Assert.Equal("剩余据点2 剩余炮塔3", GameObject.Find(Over + "bluelabel").GetComponent<UILabel>().text);
            Assert.Equal("我方：Dragons", GameObject.Find(Over + "blueMember/bluegrid/0/Name").GetComponent<UILabel>().text);
            Assert.Equal("敌方：Owls", GameObject.Find(Over + "redMember/redgrid/0/Name").GetComponent<UILabel>().text);
            Assert.Equal("[00FF00]Hero[-]", GameObject.Find(Over + "blueMember/bluegrid/1/Name").GetComponent<UILabel>().text);
            game.Click(Over + "close");
            Assert.NotNull(game.ServerSaid("custom 1104 i:5", 100));
            game.Server("custom 2004 i:19");
            Assert.True(game.Until(() => GameObject.Find("CrossGuildOverPanel") == null, 100), "the server closes the result");
        }
        finally
        {
            game.Server("scene 1001 10 10 SceneFuncType=s:");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null, 200);
        }
    }

    // The shown mark with the sprite under the map's data, or null.
    static Transform Mark(string data, string sprite)
    {
        Transform root = GameObject.Find(data).transform;
        for (int i = 0; i < root.childCount; i++)
        {
            UISprite mark = root.GetChild(i).GetComponent<UISprite>();
            if (mark != null && mark.gameObject.activeSelf && mark.spriteName == sprite)
            {
                return mark.transform;
            }
        }
        return null;
    }

    // Watching a league match: the server's watch mode (custom 2016 sub-message 4 with 1) opens
    // CrossLeagueWatchMatchPanel, which asks for the match (custom 1128 i:1 and i:2) and shows the
    // spectators (sub-message 8), both guilds' counts (1), their members (2) and a death's revive
    // time (6); a member's portrait asks to follow them (custom 1128 i:4 with the name) and the
    // quit button leaves the watch (custom 1128 i:7). Out of watch mode, the war's fight view
    // takes its place; nothing closes that view, so this test runs after the war's scene test (xunit
    // orders a class's tests by their ids' hashes), which needs the view closed.
    [Fact]
    public void TheWatchModeShowsTheLeagueMatch()
    {
        const string Watch = "CrossLeagueWatchMatchPanel/";
        game.Server("custom 2016 i:4 i:1");
        try
        {
            Assert.True(game.Until(() => GameSession.Shown("CrossLeagueWatchMatchPanel"), 100), "the watch screen opens");
            Assert.NotNull(game.ServerSaid("custom 1128 i:1", 100));
            Assert.NotNull(game.ServerSaid("custom 1128 i:2", 100));
            game.Server("custom 2016 i:8 i:37");
            // Each guild: name, server, kills, turrets, bosses, camp.
            game.Server("custom 2016 i:1 s:Dragons i:1 i:12 i:3 i:1 i:1 s:Owls i:2 i:7 i:2 i:0 i:2");
            // Each side's members: name, sex, job, full and current HP.
            game.Server("custom 2016 i:2 i:2 s:1_1_Ann i:1 i:1 i:1000 i:800 s:Bob i:2 i:3 i:1000 i:1000 i:1 s:Cat i:2 i:2 i:1000 i:0");
            Assert.True(game.Until(() => TextOrNull(Watch + "RightPart/UIScrollView/UIGrid/0/Name") == "[00FFFF]Cat[-]", 100), "the members show");
            Assert.Equal("37", Text(Watch + "BottomPart/MapFrame/offest/lblWatchCount"));
            Assert.Equal("gzr_1gzr_2", Text(Watch + "TopPart/Left/KillNum/Label"));
            Assert.Equal("gzb_2", Text(Watch + "TopPart/Right/TowerNum/Label"));
            Assert.Equal("[ff0000]Ann[-]", Text(Watch + "LeftPart/UIScrollView/UIGrid/0/Name"));
            Assert.Equal(0.8f, GameObject.Find(Watch + "LeftPart/UIScrollView/UIGrid/0/Hp").GetComponent<UISlider>().value, 3);
            // A health update (5) whose first record has no name: the next record still reads right.
            game.Server("custom 2016 i:5 i:2 s: i:0 i:0 s:1_1_Ann i:1000 i:500");
            Assert.True(game.Until(() => GameObject.Find(Watch + "LeftPart/UIScrollView/UIGrid/0/Hp").GetComponent<UISlider>().value == 0.5f, 100), "the health update shows");
            game.Server("custom 2016 i:6 s:Bob i:10");
            Assert.True(game.Until(() => TextOrNull(Watch + "LeftPart/UIScrollView/UIGrid/1/ReliveTime") == "10", 100), "the dead member's revive time shows");

            game.Click(Watch + "LeftPart/UIScrollView/UIGrid/0/Icon");
            Assert.NotNull(game.ServerSaid("custom 1128 i:4 w:1_1_Ann", 100));
            game.Click(Watch + "TopPart/QuitBtn");
            Assert.NotNull(game.ServerSaid("custom 1128 i:7", 100));

            game.Server("custom 2016 i:4 i:0");
            game.Server("scene 2005 10 10 SceneFuncType=s:GuildWarScene");
            Assert.True(game.Until(() => GameSession.Shown("CrossGuildFightPanel") && GameObject.Find("CrossLeagueWatchMatchPanel") == null, 200), "the fight view takes the watch screen's place");
        }
        finally
        {
            game.Server("custom 2016 i:4 i:0");
            game.Server("scene 1001 10 10 SceneFuncType=s:");
            game.Until(() => GameSceneManager.sceneID == 1001 && GameSession.Shown("PlayerMainViewPanel"), 200);
        }
    }
}

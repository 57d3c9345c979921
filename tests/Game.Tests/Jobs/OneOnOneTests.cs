using UnityEngine;
using Xunit;
using static GameSession;

// The one-on-one jobs. The activity screen's peak showdown (daily_activity type 52) opens
// OneOnOneFightPanel, which asks for the role's state and last pets (custom 1107 i:0, i:6) and the
// server's board of scores (custom 101 of type 21, player_svs_exp_list): the board's rows, the role's
// wins (100% with none) and the server's room state (custom 2007 sub 0: wins to the next rank). The
// match button signs up with the chosen pets (custom 1107 i:1), shows the match's time when the
// server accepts (2007 sub 1) and cancels (custom 1107 i:2, 2007 sub 2). The help button shows the
// game's help (OneOnOneHelpPanel, GuideHelp), a rank's badge its daily award (OneOnOneAwardResPanel),
// the rank button the board (OneOnOneCrossServerFightRankPanel: its cross-server tab from the global
// rank service's data with the role's place, then its home-server tab) and the pet slot the role's
// pets (OneOnOnePetChoosePanel), whose choice shows in the slot.
[Collection("Game")]
public class OneOnOneTests
{
    const string Fight = "OneOnOneFightPanel/MainPanel/";

    readonly GameSession game;

    public OneOnOneTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheShowdownSignsUpAndShowsItsBoardHelpAwardsAndPets()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:52 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel/activityContail/scrollView/grid/0/enter52"), 100), "the showdown is listed");
        game.Click("ActivePanel/activityContail/scrollView/grid/0/enter52");
        Assert.True(game.Until(() => GameSession.Shown("OneOnOneFightPanel"), 300), "the showdown opens");
        Assert.NotNull(game.ServerSaid("custom 1107 i:0", 100));
        Assert.NotNull(game.ServerSaid("custom 101 i:1 i:21 s:player_svs_exp_list i:1 i:10", 100));
        Assert.NotNull(game.ServerSaid("custom 1107 i:6", 100));
        Assert.Equal("100%", Text(Fight + "Mid/lblShowWinRate"));

        // per row: id, uin, uid, name, score, sex, level, job, nation
        game.Server("custom 201 i:1 i:21 s:player_svs_exp_list i:1 i:0 i:1 i:9 i:0 i:0 s:u7 w:Ace i:1500 i:1 i:60 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown(Fight + "Right/Panel/Grid/0"), 100), "the board shows");
        Assert.Equal("Ace", Text(Fight + "Right/Panel/Grid/0/name"));
        Assert.Equal("1500", Text(Fight + "Right/Panel/Grid/0/value"));
        Assert.Equal("paiming1", GameObject.Find(Fight + "Right/Panel/Grid/0/indexSprite").GetComponent<UISprite>().spriteName);
        // not signed up; wins 3 of the 5 to the next rank, no king, the first win done
        game.Server("custom 2007 i:0 i:0 i:0 l:0 i:3 i:5 i:0 i:1");
        Assert.True(game.Until(() => Text(Fight + "Mid/lblShowAward") == "2/5", 100), "the room state shows");
        Assert.False(GameSession.Shown(Fight + "Mid/DoubleScoreTips"));

        game.Click(Fight + "Mid/MatchBtn");
        Assert.NotNull(game.ServerSaid("custom 1107 i:1 s: s:", 100));
        game.Server("custom 2007 i:1 l:90000");
        Assert.True(game.Until(() => GameObject.Find(Fight + "Mid/MatchBtn/Icon").GetComponent<UISprite>().spriteName == "pipeizhong", 100), "the match is on");
        Assert.True(game.Until(() => Text(Fight + "Mid/MatchBtn/labTime").StartsWith("匹配中 01:"), 60), "the match's time runs");
        game.Frames(15);
        game.Click(Fight + "Mid/MatchBtn");
        Assert.NotNull(game.ServerSaid("custom 1107 i:2", 100));
        game.Server("custom 2007 i:2");
        Assert.True(game.Until(() => GameObject.Find(Fight + "Mid/MatchBtn/Icon").GetComponent<UISprite>().spriteName == "gerenpipei", 100), "the match is off");

        game.Click(Fight + "Left/helpBtn");
        Assert.True(game.Until(() => GameSession.Shown("OneOnOneHelpPanel"), 100), "the help opens");
        Assert.StartsWith("与其他服务器的玩家一对一对决", Text("OneOnOneHelpPanel/panel/content"));
        game.Click("OneOnOneHelpPanel/closeBtn");
        Assert.True(game.Until(() => GameObject.Find("OneOnOneHelpPanel") == null, 100));

        game.Click("OneOnOneFightPanel/ExploitsPanel/controll/level1");
        Assert.True(game.Until(() => GameSession.Shown("OneOnOneAwardResPanel"), 100), "the rank's award opens");
        Assert.Equal("青铜段位每日奖励：铜币1000", Text("OneOnOneAwardResPanel/back3/Label"));
        game.Click("OneOnOneAwardResPanel/sure");
        Assert.True(game.Until(() => GameObject.Find("OneOnOneAwardResPanel") == null, 100));

        game.Click(Fight + "Mid/rankBtn");
        Assert.True(game.Until(() => GameSession.Shown("OneOnOneCrossServerFightRankPanel"), 100), "the board opens");
        Assert.NotNull(game.ServerSaid("custom 1107 i:7", 100));
        // the cross-server tab first: the global rank service's board (globalrank.json) and the
        // role's place on it
        Assert.NotNull(game.ServerSaid("global rank /global_player_svs_rank/ i:0 i:5 s:global_player_svs_rank i:1 i:10 -> i:1 i:4", 100));
        Assert.True(game.Until(() => GameSession.Shown("OneOnOneCrossServerFightRankPanel/Controll/scrollView/grid/3"), 100), "the cross-server board shows");
        Assert.Equal("Blade", Text("OneOnOneCrossServerFightRankPanel/Controll/scrollView/grid/0/name"));
        Assert.Equal("积分：2600", Text("OneOnOneCrossServerFightRankPanel/Controll/scrollView/grid/0/score"));
        Assert.Equal("Local", Text("OneOnOneCrossServerFightRankPanel/Controll/scrollView/grid/0/server"));
        Assert.Equal("Hero", Text("OneOnOneCrossServerFightRankPanel/Controll/scrollView/grid/2/name"));
        Assert.True(game.Until(() => Text("OneOnOneCrossServerFightRankPanel/Controll/labRanking") == TextManager.GetString("UIBattlefield042", 3), 100), "the role's place shows");
        game.Click("OneOnOneCrossServerFightRankPanel/Controll/RadioButton/local");
        Assert.NotNull(game.ServerSaid("custom 101 i:1 i:21 s:player_svs_exp_list i:1 i:10", 100));
        game.Server("custom 201 i:1 i:21 s:player_svs_exp_list i:1 i:0 i:1 i:9 i:0 i:0 s:u7 w:Ace i:1500 i:1 i:60 i:1 i:1");
        Assert.True(game.Until(() => TextOrNull("OneOnOneCrossServerFightRankPanel/Controll/scrollView/grid/0/name") == "Ace", 100), "the home server's board shows");
        Assert.Equal("Ace", Text("OneOnOneCrossServerFightRankPanel/Controll/scrollView/grid/0/name"));
        Assert.Equal("积分：1500", Text("OneOnOneCrossServerFightRankPanel/Controll/scrollView/grid/0/score"));
        Assert.Equal("60级", Text("OneOnOneCrossServerFightRankPanel/Controll/scrollView/grid/0/levelText"));
        game.Click("OneOnOneCrossServerFightRankPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("OneOnOneCrossServerFightRankPanel"), 100));

        game.Click(Fight + "Left/PetChoose/PetChoose1");
        Assert.True(game.Until(() => GameSession.Shown("OneOnOnePetChoosePanel/Main/FightList/UIGrid/0"), 100), "the role's pets are listed");
        Assert.Equal("选择出战宠物", Text("OneOnOnePetChoosePanel/Main/TitleLabel"));
        Assert.Equal("选择", Text("OneOnOnePetChoosePanel/Main/FightList/UIGrid/0/select/Label"));
        game.Click("OneOnOnePetChoosePanel/Main/FightList/UIGrid/0/select");
        Assert.True(game.Until(() => GameObject.Find("OneOnOnePetChoosePanel") == null, 100), "the choice closes the list");
        Assert.StartsWith("touxiangdi", GameObject.Find(Fight + "Left/PetChoose/PetChoose1/Quality").GetComponent<UISprite>().spriteName);

        game.Click("OneOnOneFightPanel/Bg/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("OneOnOneFightPanel") && GameSession.Shown("ActivePanel"), 100), "the showdown closes back to the activities");
        game.Click("ActivePanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("ActivePanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void TheBattlegroundShowsTheFightAndItsAccount()
    {
        const string Account = "OneOnOneAccountPanel/Account/";
        game.CloseMenu();
        game.Server("scene 1008 10 10 SceneFuncType=s:SVSWarScene");
        try
        {
            Assert.True(game.Until(() => GameObject.Find("OneOnOneBattlegroundPanel") != null, 300), "the battleground stands");
            // preparing: 3 seconds, not unequipped
            game.Server("custom 2008 i:0 i:0 i:3000 i:0");
            Assert.True(game.Until(() => GameSession.Shown("CountDownPanel"), 100), "the start is counted down");
            Assert.False(GameSession.Shown("OneOnOneBattlegroundPanel/Player"));
            Assert.True(game.Until(() => GameSession.Shown("OneOnOneBattlegroundPanel/Player"), 150), "the fight starts");
            Assert.Equal("青铜一星", Text("OneOnOneBattlegroundPanel/Player/lblLevel"));

            game.Server(string.Format("add 100-9 {0} {1} Type=i:2 Name=w:Rival Level=i:40 HP=l:800 MaxHP=l:1000 Resource=s:role_1 Config=s:role_1 Nation=i:2",
                ObjectManager.mRole.Position.x + 3, ObjectManager.mRole.Position.z));
            game.Server("custom 2008 i:2 o:100-9 i:150 s: s: i:0");
            Assert.True(game.Until(() => GameSession.Shown("OneOnOneBattlegroundPanel/Enemy") && Text("OneOnOneBattlegroundPanel/Enemy/Prop/PlayerName") == "Rival", 100), "the rival shows");
            Assert.Equal("800 / 1000", Text("OneOnOneBattlegroundPanel/Enemy/Prop/Hp/label"));
            game.Server("custom 2008 i:0 i:1 i:120000 i:0");
            Assert.True(game.Until(() => Text("OneOnOneBattlegroundPanel/Time/lblTimeCountDown") == "01:59", 60), "the fight's time runs");
            game.Server("custom 2008 i:4 i:300 i:100");
            Assert.True(game.Until(() => Text("OneOnOneBattlegroundPanel/DamagePercentageSlider/lblMyDamage") == "75%", 100), "the damage shows");
            Assert.Equal("25%", Text("OneOnOneBattlegroundPanel/DamagePercentageSlider/lblEnemyDamage"));

            // camp 1 won, 10 s to leave; both roles (name, uid, looks, level, sex, job, power, camp,
            // score, awards, king); the damage
            game.Server("custom 2008 i:1 i:1 i:10000 i:0 i:2 s:Hero s:10001 s:role_1 s: s: s: i:30 i:1 i:1 i:1200 i:1 i:90 s:SVSExp:20 i:0"
                + " s:Rival s:u9 s:role_1 s: s: s: i:40 i:1 i:1 i:1300 i:2 i:150 s:SVSExp:-20 i:0 i:300 i:100");
            Assert.True(game.Until(() => GameSession.Shown("OneOnOneAccountPanel"), 100), "the account shows");
            Assert.Equal("Hero", Text(Account + "Player/Name"));
            Assert.Equal("20", Text(Account + "Player/AddScore"));
            Assert.Equal("Rival", Text(Account + "Enemy/Name"));
            Assert.Equal("30", Text("OneOnOneAccountPanel/Palyer/levValue"));
            Assert.True(game.Until(() => Text(Account + "Player/CurrentScore") == "110", 150), "the score counts up");
            Assert.True(game.Until(() => GameSession.Shown("oneonone_Upgrade"), 200), "the new rank shows");
            Assert.Equal("青铜二星", Text("oneonone_Upgrade/Stage"));
            Assert.True(GameSession.Shown(Account + "lblExitTime"));
            game.Click(Account + "lblExitTime");
            Assert.NotNull(game.ServerSaid("custom 1108 i:1", 100));
        }
        finally
        {
            game.Server("remove 100-9");
            game.Server("scene 1001 10 10");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null, 300);
        }
        // Nothing closes the battleground and the account (the fight's server is left by a new entry).
        ChallengeTests.ReenterAsHero(game);
        Assert.Null(GameObject.Find("OneOnOneAccountPanel"));
    }
}

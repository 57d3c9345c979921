using UnityEngine;
using Xunit;
using static GameSession;

// The small events. In the capital (scene 2) the server's start of the monkey game (custom 460
// sub 3: how many monkeys of each kind) opens the game (CutMonkeysPanel), which asks to start
// (custom 261 4); the monkeys run across, a hit one is told to the server (custom 261 5 kind) and
// counts; the game's end (sub 4) shows the result (CutMonkeysFinishPanel: score, hits of the
// monkeys, experience, money, the prize), whose button closes it. In the year boss's scene
// (YearBossScene) the main screen shows the damage ranks (NianShouRankPanel), which asks for them
// (custom 238 5) and shows the server's ranks (custom 437 sub 5) and the bought boosts (sub 6: the
// layers, the bonus, the next price); a boost on its cooldown is refused, the other is bought
// (custom 238 4 type); the list folds away and back. Nothing closes the ranks on leaving the scene.
// The character screen's rank page opens the rank's salary (FengLuAwardPanel: the rewards of
// public_office_rewards for the role's rank, 3 here), whose claim is sent (custom 224 4) and which the
// server's claimed mark (PublicOfficeEveryDayAward 1) closes; the rankings' nation guard board
// shows its award button, which opens the guard award (GuardRankAwardPanel: the rank rewards of
// nation_guard_rank_reward for the role's level, a row a rank range). The server's treasure
// map (custom 461 sub 0: a piece of TreasurySeeking_ItemId and who laid it) opens the map
// (TreasurySeekingPanel): the team's members, the map's rewards of TreasurySeekingCfg, the laid
// pieces (a member's piece: sub 1); the role's own piece can be taken back (custom 262 3 slot;
// the server's sub 3 empties the slot), the map is put together (custom 262 2), the team is talked
// to (custom 201 5 0 text); a member who is not the captain gets the auto seeking notice
// (AutoSeekingPrompt) a second after the server's hunt position (sub 13), and the role hunts on its
// own (HangUpPropmtPanel); the hunt's end (sub 8) closes them and stops the hunt.
[Collection("Game")]
public class EventsTests
{
    readonly GameSession game;

    public EventsTests(GameSession game)
    {
        this.game = game;
    }

    static bool Says(string text)
    {
        return GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == text;
    }

    void BackHome()
    {
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameSession.Shown("PlayerMainViewPanel"), 300), "back in the first scene");
    }

    [Fact]
    public void TheMonkeyGameCountsHitsAndShowsItsResult()
    {
        const string Finish = "CutMonkeysFinishPanel/BG/";
        game.CloseMenu();
        game.Server("scene 2 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 2 && ObjectManager.mRole != null, 300), "in the capital");
        game.Server("custom 460 i:3 i:1 i:3 i:2 i:3 i:3 i:3");
        Assert.True(game.Until(() => GameSession.Shown("CutMonkeysPanel"), 100), "the game opens");
        Assert.NotNull(game.ServerSaid("custom 261 i:4", 100));
        Assert.Equal("0", Text("CutMonkeysPanel/BG/score/label1"));
        Assert.True(game.Until(() => GameSession.Shown("CutMonkeysPanel/houzai(Clone)"), 100), "a monkey runs");
        game.Click("CutMonkeysPanel/houzai(Clone)");
        Assert.NotNull(game.ServerSaid("custom 261 i:5 i:1", 100));
        Assert.Equal("1", Text("CutMonkeysPanel/BG/houzai/label2"));
        Assert.Equal("1", Text("CutMonkeysPanel/BG/score/label1"));
        game.Click("CutMonkeysPanel/close");
        Assert.True(game.Until(() => GameObject.Find("CutMonkeysPanel") == null, 100), "the game closes");

        game.Server("custom 460 i:4 l:3000 l:500 s:Item10001 i:2 i:12 i:1 i:2 i:2 i:1 i:3 i:0");
        Assert.True(game.Until(() => GameSession.Shown("CutMonkeysFinishPanel"), 100), "the result shows");
        Assert.Equal("12", Text(Finish + "score/label1"));
        Assert.Equal("2/3", Text(Finish + "houzai/label2"));
        Assert.Equal("0/3", Text(Finish + "houwang/label4"));
        Assert.Equal("3000", Text(Finish + "award/exp/Label"));
        Assert.Equal("500", Text(Finish + "award/money/Label"));
        Assert.Equal("2", Text(Finish + "thing/Solt/Num"));
        game.Click(Finish + "Button");
        Assert.True(game.Until(() => GameObject.Find("CutMonkeysFinishPanel") == null, 100), "the result closes");
        BackHome();
    }

    [Fact]
    public void TheYearBossShowsTheDamageRanksAndBuysABoost()
    {
        const string Grid = "NianShouRankPanel/anchor/offset/show/scrollView/grid/";
        const string Bottom = "NianShouRankPanel/bottom/offset/";
        game.CloseMenu();
        game.Server("scene 2010 10 10 SceneFuncType=s:YearBossScene");
        Assert.True(game.Until(() => GameSession.Shown("NianShouRankPanel"), 300), "the ranks show");
        Assert.NotNull(game.ServerSaid("custom 238 i:5", 100));
        Assert.Equal("100", Text(Bottom + "trap1/money"));
        game.Server("custom 437 i:5 s:3-15000 i:1 w:Ann l:20000 i:2 w:Bob l:18000");
        Assert.True(game.Until(() => GameSession.Shown(Grid + "2"), 100), "the server's ranks show");
        Assert.Equal("1. Ann", Text(Grid + "0/level"));
        Assert.Equal("伤害20000", Text(Grid + "0/hurt"));
        Assert.Equal("[00FF00]3. Hero[-]", Text(Grid + "2/level"));

        game.Server("custom 437 i:6 i:2 i:1 l:30000 l:0");
        Assert.True(game.Until(() => Text(Bottom + "labTotalInfo") == "伤害加成9%", 100), "the boosts show");
        Assert.Equal("2", Text(Bottom + "trap1/lablayer"));
        Assert.Equal("300", Text(Bottom + "trap1/money"));
        Assert.Equal("100", Text(Bottom + "trap2/money"));
        game.Click(Bottom + "trap1");
        Assert.True(game.Until(() => Says("鼓舞还在冷却中"), 60), "the boost is cooling down");
        game.Click(Bottom + "trap2");
        Assert.NotNull(game.ServerSaid("custom 238 i:4 i:2", 100));

        game.Click("NianShouRankPanel/anchor/offset/show/BG/CloseButton");
        Assert.False(GameSession.Shown("NianShouRankPanel/anchor/offset/show"));
        game.Click("NianShouRankPanel/anchor/offset/hide/left");
        Assert.True(GameSession.Shown(Grid + "0"));
        BackHome();
    }

    [Fact]
    public void TheRanksSalaryIsClaimedAndTheGuardBoardShowsItsAward()
    {
        const string FengLu = "FengLuAwardPanel/";
        game.Server("prop PublicOfficeCurrentLevel i:3");
        game.Server("prop PublicOfficeEveryDayAward i:0");
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60), "the character screen opens");
        game.Click("CharacterPanel/Tags/Rank/Button");
        game.Click("CharacterPanel/SubUI/Rank/FengLu");
        Assert.True(game.Until(() => GameSession.Shown(FengLu + "RoleView/Grid/1"), 100), "the salary opens");
        Assert.Equal("4", Text(FengLu + "RoleView/Grid/0/Num"));
        Assert.Equal("领取", Text(FengLu + "sure/Label"));
        game.Click(FengLu + "sure");
        Assert.NotNull(game.ServerSaid("custom 224 i:4", 100));
        game.Server("prop PublicOfficeEveryDayAward i:1");
        Assert.True(game.Until(() => GameObject.Find("FengLuAwardPanel") == null, 100), "the claimed salary closes");
        if (GameSession.Shown("CharacterPanel"))
        {
            game.Click("CharacterPanel/UIFrame/CloseButton");
        }
        Assert.True(game.Until(() => !GameSession.Shown("CharacterPanel"), 100));
        game.Server("prop PublicOfficeCurrentLevel i:0");

        game.MenuButton("List");
        Assert.True(game.Until(() => GameSession.Shown("RankPanel"), 300));
        Assert.False(GameSession.Shown("RankPanel/AwardBtn"));
        game.Click("RankPanel/TabScrollView/VerticalTab/tab6");
        Assert.True(game.Until(() => GameSession.Shown("RankPanel/AwardBtn"), 100), "the guard board shows its award button");
        game.Click("RankPanel/AwardBtn");
        Assert.True(game.Until(() => GameSession.Shown("GuardRankAwardPanel"), 100), "the guard award opens");
        Assert.NotNull(game.ServerSaid("s:nation_guard_rank", 100));
        const string Awards = "GuardRankAwardPanel/scrollView/grid/";
        Assert.True(game.Until(() => GameSession.Shown(Awards + "1"), 100), "the guard board's rewards show");
        Assert.Equal("5000", Text(Awards + "0/reward1/Num"));
        Assert.Equal("4-20", Text(Awards + "1/rank"));
        Assert.Null(GameObject.Find(Awards + "2"));
        game.Click("GuardRankAwardPanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("GuardRankAwardPanel"), 100));
        game.Click("RankPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("RankPanel"), 300));
        game.CloseMenu();
    }

    [Fact]
    public void TheTreasureMapShowsTheTeamsPiecesAndTheAutoSeekingNotice()
    {
        const string Ui = "TreasurySeekingPanel/UI/";
        const string Aria = "s:20001 w:Aria i:28 i:1 i:2 i:2 i:900 i:0 i:1 i:1001 f:12 f:10 i:800 w: i:900 i:0 i:0 i:0 i:1";
        const string Hero = "s:10001 w:Hero i:30 i:1 i:1 i:1 i:1200 i:0 i:0 i:1001 f:10 f:10 i:1000 w: i:1000 i:0 i:0 i:0 i:1";
        game.CloseMenu();
        game.Server("recadd team_rec " + Aria);
        game.Server("recadd team_rec " + Hero);
        game.Frames(10);
        game.Server("custom 461 i:0 s:Treasure10001 s:Aria");
        Assert.True(game.Until(() => GameSession.Shown("TreasurySeekingPanel"), 300), "the treasure map opens");
        Assert.Equal("Aria", Text(Ui + "spriteTeam/member1/Label"));
        Assert.Equal("Hero", Text(Ui + "spriteTeam/member2/Label"));
        Assert.True(GameSession.Shown(Ui + "spriteOperatorGroup/btnAdd1/texture"), "the captain's piece lies");
        Assert.True(GameSession.Shown(Ui + "RewardScrollView/UIGrid/1"), "the map's rewards show");
        Assert.True(GameSession.Shown(Ui + "RewardScrollViewCaptain/UIGrid/0"));

        game.Server("custom 461 i:1 s:Treasure10002 w:Hero");
        Assert.True(game.Until(() => GameSession.Shown(Ui + "spriteOperatorGroup/btnAdd2/texture"), 100), "the role's piece lies");
        game.Click(Ui + "spriteOperatorGroup/btnAdd2");
        game.Click(Ui + "spriteOperatorGroup/btnRemove2");
        Assert.NotNull(game.ServerSaid("custom 262 i:3 i:2", 100));
        game.Server("custom 461 i:3 i:2 i:0");
        Assert.True(game.Until(() => !GameSession.Shown(Ui + "spriteOperatorGroup/btnAdd2/texture"), 100), "the piece is taken back");
        game.Click(Ui + "spriteOperatorGroup/btnCombine");
        Assert.NotNull(game.ServerSaid("custom 262 i:2", 100));
        GameObject.Find(Ui + "controlInput/inputMsg").GetComponent<UIInput>().value = "hi";
        game.Click(Ui + "controlInput/btnSendMsg");
        Assert.NotNull(game.ServerSaid("custom 201 i:5 i:0 w:hi", 100));

        game.Server("custom 461 i:13 f:12 f:14");
        Assert.True(game.Until(() => GameSession.Shown("AutoSeekingPrompt"), 100), "the auto seeking notice shows");
        Assert.True(GameSession.Shown("HangUpPropmtPanel"), "the role hunts on its own");
        game.Server("custom 461 i:8");
        Assert.True(game.Until(() => GameObject.Find("TreasurySeekingPanel") == null && GameObject.Find("AutoSeekingPrompt") == null
            && GameObject.Find("HangUpPropmtPanel") == null, 100), "the hunt's end closes them and the hunt on its own");
        game.Server("recclear team_rec");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void TheTreasureMapsFindInfoAgainListsTheCaptainsRewardOnce()
    {
        const string Ui = "TreasurySeekingPanel/UI/";
        game.CloseMenu();
        // The server's find info (custom 461 sub 4) with no piece laid yet opens the map with its
        // rewards; the same info again fills the reward grids anew.
        game.Server("custom 461 i:4 s:");
        Assert.True(game.Until(() => GameSession.Shown(Ui + "RewardScrollViewCaptain/UIGrid/0"), 300), "the map opens with the captain's reward");
        game.Server("custom 461 i:4 s:");
        game.Frames(10);
        Assert.True(GameSession.Shown(Ui + "RewardScrollView/UIGrid/1"), "the members' rewards show");
        Assert.False(GameSession.Shown(Ui + "RewardScrollViewCaptain/UIGrid/1"), "the captain's reward shows once");
        game.Server("custom 461 i:8");
        Assert.True(game.Until(() => GameObject.Find("TreasurySeekingPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100));
    }
}

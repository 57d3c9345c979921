using UnityEngine;
using Xunit;
using static GameSession;

// The bosses' jobs. The activity screen's outside boss row (type 50) opens the outside bosses
// (OutSideBossPanel): the boss scenes and the role's nation's scenes of OutsideBoss, highest level
// first, the first one's bosses with their level and rewards, paged by the arrows; a scene above
// the role's level can't be gone to. Its close goes back to the activity screen. A boss's drop
// opens its lottery (custom 446 sub 2, BossLotteryPanel): the team and round, the prize; the roll
// is sent (custom 246 0 1) and the server's number shows, then the lottery closes. The world boss's
// end (custom 437 sub 1) shows its result (WorldBossAccountPanel): the killer, the rewards and the
// damage ranks with the role's own, which a touch closes after five seconds.
[Collection("Game")]
public class BossTests
{
    const string Grid = "OutSideBossPanel/Bg/MapBg/MapScroll/Grid/";

    readonly GameSession game;

    public BossTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheOutsideBossesListTheScenesTheirBossesAndRewards()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:50 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel/activityContail/scrollView/grid/0/enter50"), 100), "the boss row shows");
        game.Click("ActivePanel/activityContail/scrollView/grid/0/enter50");
        Assert.True(game.Until(() => GameSession.Shown("OutSideBossPanel"), 300), "the bosses open");

        Assert.Equal("牛魔山", Text(Grid + "0/Name"));
        Assert.Equal("40级", Text(Grid + "0/Level"));
        Assert.Equal("青云谷", Text(Grid + "1/Name"));
        // each row counts its scene's bosses (OutsideBoss's BossId)
        Assert.Equal("首领2只", Text(Grid + "0/Num"));
        Assert.Equal("首领1只", Text(Grid + "1/Num"));
        Assert.False(GameSession.Shown(Grid + "2"));
        Assert.Equal("牛魔王(45级)", Text("OutSideBossPanel/Bg/BossBg/NameBg/BossName"));
        Assert.Equal("击杀可得：红宝石、小还丹", Text("OutSideBossPanel/Bg/RewardBg/panel/content"));
        Assert.False(GameSession.Shown("OutSideBossPanel/Bg/BossBg/LeftBtn"));
        game.Click("OutSideBossPanel/Bg/BossBg/RightBtn");
        Assert.Equal("虎王(42级)", Text("OutSideBossPanel/Bg/BossBg/NameBg/BossName"));
        Assert.False(GameSession.Shown("OutSideBossPanel/Bg/BossBg/RightBtn"));
        Assert.True(GameSession.Shown("OutSideBossPanel/Bg/BossBg/LeftBtn"));

        game.Click(Grid + "1/ItemBg");
        Assert.Equal("狼王(25级)", Text("OutSideBossPanel/Bg/BossBg/NameBg/BossName"));
        game.Click(Grid + "0/GoBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "需要达到40级才能前往", 60), "the scene's level is too high");

        game.Click("OutSideBossPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("OutSideBossPanel") == null && GameSession.Shown("ActivePanel"), 300), "back to the activity screen");
        game.Click("ActivePanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("ActivePanel") && GameSession.Shown("PlayerMainViewPanel"), 300));
    }

    [Fact]
    public void ABossesLotteryRollsAndTheWorldBossesResultShows()
    {
        game.CloseMenu();
        game.Server("custom 446 i:2 i:3 s:Item10001:2 i:10 i:1");
        Assert.True(game.Until(() => GameSession.Shown("BossLotteryPanel"), 100), "the lottery opens");
        Assert.Equal("第3队的战利品", Text("BossLotteryPanel/Round1"));
        Assert.Equal("第1轮", Text("BossLotteryPanel/Round2"));
        Assert.Equal("小还丹", Text("BossLotteryPanel/ItemIcon/Name"));
        game.Click("BossLotteryPanel/LotteryButton");
        Assert.NotNull(game.ServerSaid("custom 246 i:0 i:1", 100));
        game.Server("custom 446 i:0 i:57");
        Assert.True(game.Until(() => GameSession.Shown("BossLotteryPanel/Result"), 100), "the roll shows");
        Assert.Equal("57", Text("BossLotteryPanel/Result"));
        Assert.False(GameSession.Shown("BossLotteryPanel/LotteryButton"));
        Assert.True(game.Until(() => !GameSession.Shown("BossLotteryPanel"), 120), "the lottery closes");

        game.Server("custom 437 i:1 w:Ann s:3-15000 s:Item10001:2 s:Jewel10001:1 w:Ann i:20000 w:Bob i:18000");
        Assert.True(game.Until(() => GameSession.Shown("WorldBossAccountPanel"), 100), "the result shows");
        Assert.Equal("Ann击杀了首领", Text("WorldBossAccountPanel/Killer"));
        string ranks = Text("WorldBossAccountPanel/RankList/RankObj");
        Assert.Contains("第1名 Ann", ranks);
        Assert.Contains("第2名 Bob", ranks);
        Assert.Contains("我：第3名 Hero", ranks);
        Assert.Equal("2", GameObject.Find("WorldBossAccountPanel/NormalAward").transform.GetChild(0).Find("Num").GetComponent<UILabel>().text);
        Assert.Equal(1, GameObject.Find("WorldBossAccountPanel/RankAward").transform.childCount - 1);
        game.Click("WorldBossAccountPanel");
        Assert.True(GameSession.Shown("WorldBossAccountPanel"), "a touch before five seconds does nothing");
        game.Frames(150);
        game.Click("WorldBossAccountPanel");
        Assert.True(game.Until(() => !GameSession.Shown("WorldBossAccountPanel") && GameSession.Shown("PlayerMainViewPanel"), 100), "the result closes");
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The year boss's end. The server's boss activity (custom 437 sub 0) names the year boss (type 2);
// in its scene (YearBossScene) the main screen shows the damage ranks (NianShouRankPanel), and the
// end (sub 1) closes them and shows the result (NianShouOverPanel): the killer, the rewards and the
// damage ranks with the role's own, which a touch closes after five seconds. The test names the
// world boss again (type 1, scene 0, as at the start) before it leaves.
[Collection("Game")]
public class YearBossOverTests
{
    readonly GameSession game;

    public YearBossOverTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheYearBossesEndClosesTheRanksAndShowsTheResult()
    {
        game.CloseMenu();
        game.Server("custom 437 i:0 i:2010 s:10,10 i:0 i:2");
        game.Server("scene 2010 10 10 SceneFuncType=s:YearBossScene");
        Assert.True(game.Until(() => GameSession.Shown("NianShouRankPanel"), 300), "the ranks show");
        Assert.NotNull(game.ServerSaid("custom 238 i:5", 100));

        game.Server("custom 437 i:1 w:Ann s:3-15000 s:Item10001:2 s:Jewel10001:1 w:Ann i:20000 w:Bob i:18000");
        Assert.True(game.Until(() => GameSession.Shown("NianShouOverPanel"), 100), "the result shows");
        Assert.Null(GameObject.Find("NianShouRankPanel"));
        Assert.Null(GameObject.Find("WorldBossAccountPanel"));
        Assert.Equal("Ann击杀了年兽", Text("NianShouOverPanel/Killer"));
        Assert.False(GameSession.Shown("NianShouOverPanel/RankAward/prompt"));
        string ranks = Text("NianShouOverPanel/RankList/RankObj");
        Assert.Contains("第1名 Ann", ranks);
        Assert.Contains("第2名 Bob", ranks);
        Assert.Contains("我：第3名 Hero", ranks);
        Assert.Equal("2", GameObject.Find("NianShouOverPanel/NormalAward").transform.GetChild(0).Find("Num").GetComponent<UILabel>().text);
        Assert.Equal(1, GameObject.Find("NianShouOverPanel/RankAward").transform.childCount - 1);
        game.Click("NianShouOverPanel");
        Assert.True(GameSession.Shown("NianShouOverPanel"), "a touch before five seconds does nothing");
        game.Frames(150);
        game.Click("NianShouOverPanel");
        Assert.True(game.Until(() => !GameSession.Shown("NianShouOverPanel") && GameSession.Shown("PlayerMainViewPanel"), 100), "the result closes");

        game.Server("custom 437 i:0 i:0 s: i:0 i:1");
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameSession.Shown("PlayerMainViewPanel")
            && WorldBossManager.isWorldBossOrNianShou == WorldBossManager.ActivityType.WORLDBOSS, 300), "back in the first scene");
    }
}

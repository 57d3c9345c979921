using UnityEngine;
using Xunit;

// The achievement job: the main screen's achievement button (in the function menu the head opens)
// opens AchievementPanel on its first category, which asks the server for its list (custom 242:
// list 1, category 1); the server's answer (custom 440: list 1, packs, then each achievement: id,
// category, progress, goal, state, award) fills the list with the names and descriptions of the
// text tables and the first award of achievement_award.
[Collection("Game")]
public class AchievementTests
{
    const string Rows = "AchievementPanel/Controll/scrollView/grid/";

    readonly GameSession game;

    public AchievementTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheListShowsTheServersAchievements()
    {
        game.MenuButton("Achievement");
        Assert.True(game.Until(() => GameSession.Shown("AchievementPanel"), 300));
        Assert.NotNull(game.ServerSaid("custom 242 i:1 i:1", 300));

        game.Server("custom 440 i:1 i:0 i:1 i:1 i:1 s:101 i:1 i:3 i:10 i:1 s:1");
        Assert.True(game.Until(() => GameSession.Shown(Rows + "0"), 300));
        Assert.Equal("初出茅庐", GameObject.Find(Rows + "0/name").GetComponent<UILabel>().text);
        Assert.Equal("3/10", GameObject.Find(Rows + "0/progressValue").GetComponent<UILabel>().text);
        Assert.Equal("2", GameObject.Find(Rows + "0/reward/num").GetComponent<UILabel>().text);

        game.Click("AchievementPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("AchievementPanel"), 300));
        game.CloseMenu();
    }
}

using UnityEngine;
using Xunit;

// The world tower job: the activity screen's tower row (type 24) opens the tower (WorldTowerPanel),
// which asks for the role's floors (custom 260 i:1) and shows the server's answer (custom 459 sub 1:
// floor 7, best 12); its reward button lists the rewards of the five floors from 6 that WorldTower
// holds (WorldTowerDicPanel), and the challenge button asks to enter the tower (custom 260 i:2 i:0)
// and closes the tower screen.
[Collection("Game")]
public class WorldTowerTests
{
    const string Dic = "WorldTowerDicPanel/black/rewardScroll/Grid/";

    readonly GameSession game;

    public WorldTowerTests(GameSession game)
    {
        this.game = game;
    }

    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void TheTowerShowsTheRolesFloorsTheirRewardsAndEntersTheChallenge()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:24 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel/activityContail/scrollView/grid/0/enter24"), 100), "the tower row shows");
        game.Click("ActivePanel/activityContail/scrollView/grid/0/enter24");
        Assert.True(game.Until(() => GameSession.Shown("WorldTowerPanel"), 300), "the tower opens");
        Assert.NotNull(game.ServerSaid("custom 260 i:1", 100));

        game.Server("custom 459 i:1 i:7 i:12");
        Assert.True(game.Until(() => Text("WorldTowerPanel/curLevel") == "7", 100), "the floors show");
        Assert.Equal("12", Text("WorldTowerPanel/maxLevel"));

        game.Click("WorldTowerPanel/rewardBtn");
        Assert.True(game.Until(() => GameSession.Shown("WorldTowerDicPanel"), 300), "the rewards open");
        Assert.Equal("6", GameObject.Find(Dic + "0/level/num1").GetComponent<UISprite>().spriteName);
        Assert.Equal("7", Text(Dic + "0/reward1/Num"));
        Assert.False(GameSession.Shown(Dic + "0/reward2"));
        Assert.Null(GameObject.Find(Dic + "1"));
        game.Click("WorldTowerDicPanel/close");
        Assert.True(game.Until(() => GameObject.Find("WorldTowerDicPanel") == null, 100));

        game.Click("WorldTowerPanel/challengeBtn");
        Assert.NotNull(game.ServerSaid("custom 260 i:2 i:0", 100));
        Assert.True(game.Until(() => GameObject.Find("WorldTowerPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the tower closes");
    }
}

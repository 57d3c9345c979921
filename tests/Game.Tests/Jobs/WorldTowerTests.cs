using UnityEngine;
using Xunit;
using static GameSession;

// The world tower job: the activity screen's tower row (type 24) opens the tower (WorldTowerPanel),
// which asks for the role's floors (custom 260 i:1) and shows the server's answer (custom 459 sub 1:
// floor 7, best 12); its reward button lists the rewards of the five floors from 6 (WorldTower, to
// the tower's 100 floors; WorldTowerDicPanel), and the challenge button asks to enter the tower (custom 260 i:2 i:0)
// and closes the tower screen. In the tower's scene (SceneFuncType TowerScene) the main screen shows
// the tower's time panel (WorldTowerTimePanel) with the floor and the time the server gives (459
// sub 5); a won floor opens the result (WorldTowerOverPanel, sub 3) with its reward, whose return
// button asks to leave (custom 260 i:5); a floor's reward notice (sub 4) opens
// WorldTowerRewardPanel with the floor and its reward (WorldTowerAuto).
[Collection("Game")]
public class WorldTowerTests
{
    const string Dic = "WorldTowerDicPanel/black/rewardScroll/Grid/";

    readonly GameSession game;

    public WorldTowerTests(GameSession game)
    {
        this.game = game;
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
        Assert.Equal("11", Text(Dic + "4/reward1/Num"));
        Assert.Null(GameObject.Find(Dic + "5"));
        game.Click("WorldTowerDicPanel/close");
        Assert.True(game.Until(() => GameObject.Find("WorldTowerDicPanel") == null, 100));

        game.Click("WorldTowerPanel/challengeBtn");
        Assert.NotNull(game.ServerSaid("custom 260 i:2 i:0", 100));
        Assert.True(game.Until(() => GameObject.Find("WorldTowerPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the tower closes");
    }

    [Fact]
    public void InTheTowerTheFloorTimeAndResultShow()
    {
        game.CloseMenu();
        game.Server("scene 1003 10 10 SceneFuncType=s:TowerScene");
        Assert.True(game.Until(() => GameSession.Shown("WorldTowerTimePanel"), 300), "the tower's time panel shows");
        game.Server("custom 459 i:5 i:65000 i:3");
        Assert.True(game.Until(() => Text("WorldTowerTimePanel/back/level") == "第3层", 100), "the floor shows");
        Assert.True(game.Until(() => Text("WorldTowerTimePanel/TimeLeft/alonetime") != "", 60), "the time shows");

        game.Server("custom 459 i:3 i:1 s:Item10001 i:2");
        Assert.True(game.Until(() => GameSession.Shown("WorldTowerOverPanel"), 100), "the result shows");
        Assert.Equal("2", Text("WorldTowerOverPanel/Bg/ScrollBg/reward1/Num"));
        Assert.False(GameSession.Shown("WorldTowerOverPanel/Bg/ScrollBg/reward2"));
        game.Click("WorldTowerOverPanel/Bg/ScrollBg/returnBtn");
        Assert.NotNull(game.ServerSaid("custom 260 i:5", 100));
        Assert.True(game.Until(() => GameObject.Find("WorldTowerOverPanel") == null, 100), "the result closes");

        game.Server("custom 459 i:4 i:9");
        Assert.True(game.Until(() => GameSession.Shown("WorldTowerRewardPanel"), 100), "the reward notice shows");
        Assert.Equal("第9层", Text("WorldTowerRewardPanel/level"));
        Assert.Equal("9", Text("WorldTowerRewardPanel/reward1/Num"));
        Assert.Equal("2", Text("WorldTowerRewardPanel/reward2/Num"));
        Assert.False(GameSession.Shown("WorldTowerRewardPanel/reward3"));
        game.Click("WorldTowerRewardPanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("WorldTowerRewardPanel"), 100));

        // Nothing in the program closes the tower's time panel (it is not closed on a scene change).
        game.Server("scene 1001 10 10 SceneFuncType=s:");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameSession.Shown("PlayerMainViewPanel"), 300), "back in the first scene");
    }
}

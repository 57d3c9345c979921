using UnityEngine;
using Xunit;
using static GameSession;

// The tower defence job. In the guild's defence scene (SceneFuncType GuildDefendScene) the main
// screen shows the defence (TowerDefensePanel), which asks for the defence, the role's gold and
// wood and the traps' cooldowns (custom 234 5, 6, 9) and shows the answers (custom 435 sub 0: the
// crystal's life, the round, the enemies; sub 2: gold and wood); a trap is put down (custom 234 8
// trap); the build view shows the wood and a tower spot's choice, whose tower sends the build
// (custom 234 4 spot tower, the costs of guild_defend_tower_rec); the quit asks first and sends the
// quit (custom 234 2). The defence's end (sub 1) shows its result (TowerDefenseFinishPanel: won,
// the guild's level and experience, the members, the rewards), whose leave button sends the quit.
// Nothing in the program closes the defence panel on leaving its scene.
[Collection("Game")]
public class TowerDefenseTests
{
    const string Build = "TowerDefensePanel/BuildView/";
    const string Finish = "TowerDefenseFinishPanel/";

    readonly GameSession game;

    public TowerDefenseTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheDefenceShowsItsStateBuildsATowerAndEnds()
    {
        game.CloseMenu();
        game.Server("scene 1004 10 10 SceneFuncType=s:GuildDefendScene");
        Assert.True(game.Until(() => GameSession.Shown("TowerDefensePanel"), 300), "the defence shows");
        Assert.NotNull(game.ServerSaid("custom 234 i:5", 100));
        Assert.NotNull(game.ServerSaid("custom 234 i:6", 100));
        Assert.NotNull(game.ServerSaid("custom 234 i:9", 100));
        game.Server("custom 435 i:0 i:800 i:1000 i:2 i:10 i:12 l:0 i:0");
        game.Server("custom 435 i:2 i:500 i:30");
        Assert.True(game.Until(() => Text("TowerDefensePanel/bottom/money") == "500", 100), "the state shows");
        Assert.Equal("2/10", Text("TowerDefensePanel/top/round"));
        Assert.Equal("12", Text("TowerDefensePanel/top/npcCount"));
        Assert.Equal(0.8f, GameObject.Find("TowerDefensePanel/top/blood").GetComponent<UISlider>().value, 3);

        game.Click("TowerDefensePanel/bottom/trap1/icon");
        Assert.NotNull(game.ServerSaid("custom 234 i:8 i:206", 100));

        game.Click("TowerDefensePanel/bottom/buildBtn");
        Assert.True(GameSession.Shown(Build), "the build view opens");
        Assert.Equal("30", Text(Build + "woods"));
        Assert.Equal("100", Text(Build + "tower1/UnMax/wood"));
        game.Click(Build + "mapTower1");
        Assert.True(GameSession.Shown(Build + "mapTower1/selected"));
        game.Click(Build + "tower1");
        Assert.NotNull(game.ServerSaid("custom 234 i:4 i:0 i:2", 100));
        game.Click(Build + "closeBtn");
        Assert.False(GameSession.Shown(Build));

        game.Click("TowerDefensePanel/top/QuitBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 100), "quitting is asked");
        Assert.Equal("确定退出保卫战吗？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 234 i:2", 100));

        game.Server("custom 435 i:1 i:1 i:3 i:100 i:50 i:1 w:Ann i:1 i:1 i:30 i:1200 i:8 i:1 s:Item10001 i:2");
        Assert.True(game.Until(() => GameSession.Shown(Finish + "win"), 100), "the result shows");
        Assert.False(GameSession.Shown(Finish + "lose"));
        Assert.True(game.Until(() => GameSession.Shown(Finish + "LeaveBtn"), 150), "the members, rewards and leave show");
        Assert.Equal("Lv 3", Text(Finish + "Exp/lv"));
        Assert.Equal("Ann", Text(Finish + "memberContent/grid/0/name"));
        Assert.Equal("1200", Text(Finish + "memberContent/grid/0/fight"));
        Assert.Equal("2", GameObject.Find(Finish + "item(Clone)/Num").GetComponent<UILabel>().text);
        game.Click(Finish + "LeaveBtn");
        Assert.NotNull(game.ServerSaid("custom 234 i:2", 100));
        Assert.True(game.Until(() => !GameSession.Shown("TowerDefenseFinishPanel"), 100), "the result closes");

        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameSession.Shown("PlayerMainViewPanel"), 300), "back in the first scene");
    }

    [Fact]
    public void ASecondEndOnTheResultShowsOnlyItsOwnRewards()
    {
        game.CloseMenu();
        game.Server("scene 1004 10 10 SceneFuncType=s:GuildDefendScene");
        Assert.True(game.Until(() => GameSession.Shown("TowerDefensePanel"), 300), "the defence shows");
        game.Server("custom 435 i:1 i:1 i:3 i:100 i:50 i:1 w:Ann i:1 i:1 i:30 i:1200 i:8 i:1 s:Item10001 i:2");
        Assert.True(game.Until(() => GameSession.Shown(Finish + "LeaveBtn"), 150), "the first result shows");

        game.Server("custom 435 i:1 i:0 i:3 i:100 i:50 i:1 w:Ann i:1 i:1 i:30 i:1200 i:8 i:1 s:Item10001 i:5");
        Assert.True(game.Until(() => GameSession.Shown(Finish + "lose"), 100), "the second result replaces it");
        Assert.True(game.Until(() => GameSession.Shown(Finish + "LeaveBtn"), 150), "its rewards and leave show");
        Assert.Equal("5", Text(Finish + "item(Clone)/Num"));
        Transform rewards = GameObject.Find(Finish + "item(Clone)").transform.parent;
        int shown = 0;
        for (int i = 0; i < rewards.childCount; i++)
        {
            if (rewards.GetChild(i).name == "item(Clone)")
            {
                shown++;
            }
        }
        Assert.Equal(1, shown);
        game.Click(Finish + "LeaveBtn");
        Assert.True(game.Until(() => !GameSession.Shown("TowerDefenseFinishPanel"), 100), "the result closes");

        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameSession.Shown("PlayerMainViewPanel"), 300), "back in the first scene");
    }
}

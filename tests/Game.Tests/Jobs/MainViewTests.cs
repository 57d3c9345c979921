using UnityEngine;
using Xunit;
using static GameSession;

// The main screen job: entering the game opens the main screen (PlayerMainViewPanel) over the
// scene, and its role part (CharacterUnit) shows the role's name and level from the server's
// properties and follows a level the server changes. The role screen is closed on the way in.
// The server's nation war schedule (custom 407 i:1) shows the war's button with the time to its
// start, and its close takes the button away.
[Collection("Game")]
public class MainViewTests
{
    const string Role = "PlayerMainViewPanel/CharacterUnit/";
    readonly GameSession game;

    public MainViewTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheMainScreenShowsTheRoleAndFollowsItsLevel()
    {
        Assert.Null(GameObject.Find("ChooseRolePanel"));
        Assert.Equal("Hero", Text(Role + "Enable/hp/role/PlayerName"));
        Assert.Equal("30", Text(Role + "Icon/role/Level"));

        game.Server("prop Level i:31");
        Assert.True(game.Until(() => Text(Role + "Icon/role/Level") == "31", 150));

        game.Server("prop Level i:30");
        Assert.True(game.Until(() => Text(Role + "Icon/role/Level") == "30", 150));
    }

    [Fact]
    public void TheNationWarsButtonCountsDownToItsStart()
    {
        const string War = Role + "Enable/FunctionBtn/view/Btn/WarButton";
        // SC_NATION_BATTLE_START: the defending nation, the state (2 alert), the start and end
        // (seconds of the day), not cross-server.
        int now = GameDefine.GetLocalTotleSecond();
        game.Server("custom 407 i:1 i:2 i:2 i:" + (now + 600) + " i:" + (now + 4200) + " i:0");
        Assert.True(game.Until(() => GameSession.Shown(War), 100), "the nation war's button shows");
        Assert.Equal("guozhan", GameObject.Find(War).GetComponent<UISprite>().spriteName);
        string label = null;
        Assert.True(game.Until(() => (label = TextOrNull(War + "/Label")) != null && label.StartsWith("国战将在"), 60), "its countdown shows");
        Assert.Matches("^国战将在(10:00|09:5[0-9])后开始$", label);

        // Closed (state 0), with no defending nation again.
        game.Server("custom 407 i:1 i:-1 i:0 i:0 i:0 i:0");
        Assert.True(game.Until(() => !GameSession.Shown(War), 100), "the button goes with the war");
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The main screen job: entering the game opens the main screen (PlayerMainViewPanel) over the
// scene, and its role part (CharacterUnit) shows the role's name and level from the server's
// properties and follows a level the server changes. The role screen is closed on the way in.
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
}

using UnityEngine;
using Xunit;
using static GameSession;

// The manor jobs. When the manor war starts (custom 472 sub-message 2) a role in a guild of the
// level the activity table (Guild) asks sees the manor war button on the main screen, which opens
// the manor choice (ManorChoosePanel): it asks for the manors (custom 274 i:8) and switches the
// nation shown. In the manor war scene (SceneFuncType GuildResWarScene) the points screen
// (ManorPointPanel) shows the guilds' points the server sends (custom 472 sub-message 0) and counts
// the role's death down (Dead 1, CVCWarDeathCountDown), and the
// war's end (sub-message 1) shows the result (ManorWarOverPanel), whose close sends the leave
// (custom 274 i:4); nothing in the program closes the result, which stays after the scene.
[Collection("Game")]
public class ManorTests
{
    const string Points = "ManorPointPanel/Scroll View/back/";

    readonly GameSession game;

    public ManorTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheManorWarIsChosenFoughtAndEnded()
    {
        const string Button = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/ManorWarButton";
        game.Server("prop GuildName w:Dragons");
        game.Server("prop GuildLevel i:3");
        try
        {
            Assert.True(game.Until(() => ObjectManager.mRole.GuildName == "Dragons" && ObjectManager.mRole.GuildLevel == 3, 100), "the role is in a guild");
            game.Server("custom 472 i:2");
            Assert.True(game.Until(() => GameSession.Shown(Button), 100), "the manor war button shows");
            game.Click(Button);
            Assert.True(game.Until(() => GameSession.Shown("ManorChoosePanel"), 100), "the manor choice opens");
            Assert.NotNull(game.ServerSaid("custom 274 i:8", 100));
            Assert.Equal("选择要争夺的庄园", TextOrNull("ManorChoosePanel/Backpanel/infoPanel/info"));
            Assert.Equal("btn_queding_up", GameObject.Find("ManorChoosePanel/MapPanel/QiBtn").GetComponent<UISprite>().spriteName);
            game.Click("ManorChoosePanel/MapPanel/ChuBtn");
            Assert.Equal("btn_queding_up", GameObject.Find("ManorChoosePanel/MapPanel/ChuBtn").GetComponent<UISprite>().spriteName);
            Assert.Equal("btn_queding_shixiao", GameObject.Find("ManorChoosePanel/MapPanel/QiBtn").GetComponent<UISprite>().spriteName);
            game.Click("ManorChoosePanel/Framepanel/CloseButton");
            Assert.True(game.Until(() => GameObject.Find("ManorChoosePanel") == null, 100), "the manor choice closes");

            game.Server("scene 2004 10 10 SceneFuncType=s:GuildResWarScene");
            Assert.True(game.Until(() => GameSession.Shown("ManorPointPanel"), 200), "the points screen opens in the manor war");
            game.Server("custom 472 i:0 i:2 s:Owls i:1 i:100 s:Dragons i:1 i:300");
            Assert.True(game.Until(() => TextOrNull(Points + "Guild0/GuildName") != "", 100), "the guilds' points show");
            Assert.Contains("Dragons", TextOrNull(Points + "Guild0/GuildName"));
            Assert.Contains("300", TextOrNull(Points + "Guild0/GuildPoint"));
            Assert.Contains("Owls", TextOrNull(Points + "Guild1/GuildName"));
            // The role's death counts down (CVCWarDeathCountDown, on the shared countdown layout)
            // until it lives again.
            game.Server("prop Dead i:1");
            Assert.True(game.Until(() => GameSession.Shown("CrossServerFightDeadCountPanel"), 100), "the role's death counts down");
            game.Server("prop Dead i:0");
            Assert.True(game.Until(() => GameObject.Find("CrossServerFightDeadCountPanel") == null, 60), "it ends when the role lives");

            game.Server("custom 472 i:1 s:Dragons i:2004 i:500 i:60");
            Assert.True(game.Until(() => GameSession.Shown("ManorWarOverPanel"), 100), "the war's result shows");
            Assert.Equal("Dragons", TextOrNull("ManorWarOverPanel/finish/general/GuildName"));
            Assert.Equal("500", TextOrNull("ManorWarOverPanel/finish/general/Exp/labNum"));
            Assert.Equal("60", TextOrNull("ManorWarOverPanel/finish/general/GX/labNum"));
            game.Click("ManorWarOverPanel/close");
            Assert.NotNull(game.ServerSaid("custom 274 i:4", 100));
        }
        finally
        {
            game.Server("prop Dead i:0");
            game.Server("custom 472 i:3");
            game.Server("scene 1001 10 10 SceneFuncType=s:");
            game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && !GameSession.Shown("ManorPointPanel"), 200);
            game.Server("prop GuildName w:");
            game.Server("prop GuildLevel i:0");
            game.Until(() => ObjectManager.mRole.GuildName == "", 100);
        }
        Assert.False(GameSession.Shown(Button));
    }
}

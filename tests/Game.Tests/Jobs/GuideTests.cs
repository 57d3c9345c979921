using UnityEngine;
using Xunit;

// The guide job. The server's guide step of the role (its GuideStep property "1,1") starts the
// beginner's guide (Guide.xml): the guide screen (GuideViewPanel) lays its mask over the button the
// step points at, the portrait; a touch on that button moves on, and at the step's end the client
// tells the server (custom 504 1) and the guide screen closes.
[Collection("Game")]
public class GuideTests
{
    readonly GameSession game;

    public GuideTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheFirstGuideStepMasksThePortraitAndItsTouchMovesOn()
    {
        game.CloseMenu();
        game.Server("prop GuideStep s:1,1");
        Assert.True(game.Until(() => GameSession.Shown("GuideViewPanel/mask"), 60), "the guide lays its mask");
        UISprite mask = GameObject.Find("GuideViewPanel/mask").GetComponent<UISprite>();
        Assert.Equal(1, mask.MaskCount);
        Assert.NotEqual(GuideManager.Vector4NULL, mask.CustomValue1);
        Assert.True(GuideManager.Guiding);

        game.Click("PlayerMainViewPanel/CharacterUnit/Icon/role/Head");
        Assert.NotNull(game.ServerSaid("custom 504 i:1", 30));
        Assert.True(game.Until(() => !GameSession.Shown("GuideViewPanel"), 30), "the guide closes");
        Assert.False(GuideManager.Guiding);

        game.Server("prop GuideStep s:0,0");
        game.Frames(15);
        game.CloseMenu();
    }
}

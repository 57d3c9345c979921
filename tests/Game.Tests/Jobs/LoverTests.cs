using UnityEngine;
using Xunit;
using static GameSession;

// The lovers' jobs. The function menu's Lover button opens LoversPanel, which asks the server for
// the couple (custom 264 i:9) and shows the role's partner, intimacy level and progress from the
// role's Lover* properties and lover_level_rule; the upgrade needs the server's level first
// (custom 464 i:10: the couple's models and the level), then asks (custom 264 i:3); the gift
// button takes the couple's gift (custom 264 i:5). A wedding's stage (custom 464 i:7) shows the red
// pack icon, which opens LoverRedPack for a guest: an empty amount is refused, an amount goes to
// the server (custom 264 i:7). The server's greeting (custom 30) and parade gift (custom 1 i:15)
// show their panels, which close by themselves or on OK. The matchmaker's icon (CanDrink 5) wants a
// team of two of both sexes, then opens LoverPrompt, whose chosen wedding goes to the server
// (custom 264 i:0, partner, kind) on OK.
[Collection("Game")]
public class LoverTests
{
    const string Panel = "LoversPanel/Controll/";

    readonly GameSession game;

    public LoverTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheLoversScreenShowsTheCoupleAndAsksForTheUpgrade()
    {
        game.Server("prop LoverName w:Aria");
        game.Server("prop LoverLevel i:1");
        game.Server("prop LoverValue i:150");
        game.Server("prop LoverBuffTime i:600");
        game.MenuButton("Lover");
        Assert.True(game.Until(() => GameSession.Shown("LoversPanel"), 300), "the lovers screen opens");
        Assert.NotNull(game.ServerSaid("custom 264 i:9", 100));
        Assert.Equal("Aria", Text(Panel + "labName"));
        Assert.Equal("情投意合", Text(Panel + "labLevel"));
        Assert.Equal("150/100", Text(Panel + "Exp/exp"));
        Assert.Equal("祝福剩余10分钟", Text(Panel + "labTime"));
        Assert.True(GameSession.Shown(Panel + "btnUpgrade"));
        Assert.False(GameSession.Shown("LoversPanel/UIFrame/LabNothing"));

        game.Click(Panel + "btnUpgrade");
        Assert.False(GameSession.Shown("SystemPrompt"), "no upgrade before the server's level");
        game.Server("custom 464 i:10 s: s: s: s: i:2");
        game.Frames(10);
        game.Click(Panel + "btnUpgrade");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "the upgrade is asked");
        Assert.Equal("提升亲密度到2级？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 264 i:3", 100));

        game.Click(Panel + "btnGet");
        Assert.NotNull(game.ServerSaid("custom 264 i:5", 100));

        game.Click("LoversPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("LoversPanel") && GameSession.Shown("PlayerMainViewPanel"), 100), "the lovers screen closes");
        game.CloseMenu();
        game.Server("prop LoverName w:");
    }

    [Fact]
    public void AWeddingsGuestSendsARedPackAndTheServersGreetingsShow()
    {
        game.Server("custom 464 i:7 i:1 s:Brandt s:Aria");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel/TaskUnit/useItem"), 100), "the red pack icon shows");
        game.Click("PlayerMainViewPanel/TaskUnit/useItem");
        Assert.True(game.Until(() => GameSession.Shown("LoverRedPack"), 60), "the red pack opens");
        Assert.Equal("新郎：Aria", Text("LoverRedPack/MaleName"));
        Assert.Equal("新娘：Brandt", Text("LoverRedPack/FemaleName"));
        game.Click("LoverRedPack/sure");
        Assert.True(GameSession.Shown("LoverRedPack"), "no amount, no red pack");
        GameObject.Find("LoverRedPack/Input").GetComponent<UIInput>().value = "520";
        game.Click("LoverRedPack/sure");
        Assert.NotNull(game.ServerSaid("custom 264 i:7 i:520", 100));
        Assert.True(game.Until(() => !GameSession.Shown("LoverRedPack"), 60), "the red pack closes");
        game.Server("custom 464 i:7 i:0 s:Brandt s:Aria");
        Assert.True(game.Until(() => !GameSession.Shown("PlayerMainViewPanel/TaskUnit/useItem"), 100), "the wedding is over");

        game.Server("custom 30 s:wedding_rite_1");
        Assert.True(game.Until(() => GameSession.Shown("LoversGreetingPanel/Controller/FirstGroup"), 100), "the greeting shows");
        Assert.True(game.Until(() => GameObject.Find("LoversGreetingPanel") == null, 150), "the greeting goes by itself");

        game.Server("custom 1 i:15 s:lover_parade_gift s:Item10001:2");
        Assert.True(game.Until(() => GameSession.Shown("LoversParadeGiftBagPanel/Controller/GiftBagPanel/Grid/0"), 100), "the parade gift shows");
        Assert.Equal("巡游期间获得礼包", Text("LoversParadeGiftBagPanel/Controller/LabelText"));
        Assert.Equal("2", Text("LoversParadeGiftBagPanel/Controller/GiftBagPanel/Grid/0/stackNumber"));
        game.Click("LoversParadeGiftBagPanel/Controller/OKBtn");
        Assert.True(game.Until(() => GameObject.Find("LoversParadeGiftBagPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 60), "the parade gift closes");
    }

    [Fact]
    public void ATeamOfTwoAsksForAWedding()
    {
        game.Server("prop CanDrink i:5");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel/TaskUnit/useItem"), 100), "the matchmaker's icon shows");
        game.Click("PlayerMainViewPanel/TaskUnit/useItem");
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "需要与一位异性组成两人队伍", 60), "no team, no wedding");

        game.Server("recadd team_rec s:10001 w:Hero i:30 i:1 i:1 i:1 i:1200 i:0 i:1 i:1001 f:10 f:10 i:1000 w: i:1000 i:0 i:0 i:0 i:1");
        game.Server("recadd team_rec s:20001 w:Aria i:28 i:1 i:2 i:2 i:900 i:0 i:0 i:1001 f:12 f:10 i:800 w: i:900 i:0 i:0 i:0 i:1");
        game.Frames(10);
        game.Click("PlayerMainViewPanel/TaskUnit/useItem");
        Assert.True(game.Until(() => GameSession.Shown("LoverPrompt"), 60), "the wedding prompt opens");
        Assert.Equal("Hero", Text("LoverPrompt/maleName"));
        Assert.Equal("Aria", Text("LoverPrompt/ladyName"));
        game.Click("LoverPrompt/SelectedButton");
        game.Click("LoverPrompt/child/btns/Advanced");
        Assert.Equal("高级婚礼", Text("LoverPrompt/SelectedButton/Label"));
        game.Click("LoverPrompt/sure");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt") && !GameSession.Shown("LoverPrompt"), 60), "the wedding is asked");
        Assert.Equal("举办高级婚礼？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 264 i:0 w:Aria i:1", 100));

        game.Server("recclear team_rec");
        game.Server("prop CanDrink i:0");
        Assert.True(game.Until(() => !GameSession.Shown("PlayerMainViewPanel/TaskUnit/useItem"), 100));
    }
}

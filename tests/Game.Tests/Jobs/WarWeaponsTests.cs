using UnityEngine;
using Xunit;

// The war weapon's panel. The king's translate skill (9100101, an OfficialSkill) in the shortcut
// record's official slot (row 7) puts it on the main screen's official skill button; a touch on it
// opens the war weapon's panel (WarWeaponsPanel) instead of casting at the server, and the panel's
// close button closes it.
[Collection("Game")]
public class WarWeaponsTests
{
    const string Button = "PlayerMainViewPanel/SkillControlPanel/offset/attackBtn8";

    readonly GameSession game;

    public WarWeaponsTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheKingsTranslateSkillOpensTheWarWeaponsPanel()
    {
        game.Server("recset ShortCut 7 0 s:9100101");
        Assert.True(game.Until(() => SkillData.GetShortCutSkill(7) == "9100101" && GameSession.Shown(Button), 60), "the skill is on its button");
        game.Click(Button);
        Assert.True(game.Until(() => GameSession.Shown("WarWeaponsPanel"), 60), "the war weapon's panel opens");
        Assert.Null(game.ServerSaid("custom 701 s:9100101", 5));

        game.Click("WarWeaponsPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("WarWeaponsPanel") == null, 30), "the panel closes");
        game.Server("recset ShortCut 7 0 s:");
        Assert.True(game.Until(() => SkillData.GetShortCutSkill(7) == "" && !GameSession.Shown(Button), 60), "the button goes again");
    }
}

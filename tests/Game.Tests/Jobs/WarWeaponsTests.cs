using UnityEngine;
using Xunit;

// The war weapon's panel. The king's translate skill (9100101, an OfficialSkill) in the shortcut
// record's official slot (row 7) puts it on the main screen's official skill button; a touch on it
// opens the war weapon's panel (WarWeaponsPanel) instead of casting at the server, with what the
// weapon does; its close button closes it, its use button casts the skill (custom 701) and closes it.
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
        Assert.Equal(TextManager.GetString("ui_war_weapons_1"), GameSession.Text("WarWeaponsPanel/Content"));
        Assert.Equal("", GameSession.Text("WarWeaponsPanel/CD"));

        game.Click("WarWeaponsPanel/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("WarWeaponsPanel") == null, 30), "the panel closes");
        Assert.Null(game.ServerSaid("custom 701 s:9100101", 5));

        // Its use button casts the skill at the role's place and closes the panel.
        game.Click(Button);
        Assert.True(game.Until(() => GameSession.Shown("WarWeaponsPanel"), 60), "the war weapon's panel opens again");
        game.Click("WarWeaponsPanel/UseBtn");
        Assert.NotNull(game.ServerSaid("custom 701 s:9100101", 60));
        Assert.True(game.Until(() => GameObject.Find("WarWeaponsPanel") == null, 30), "the panel closes");
        game.Server("recset ShortCut 7 0 s:");
        Assert.True(game.Until(() => SkillData.GetShortCutSkill(7) == "" && !GameSession.Shown(Button), 60), "the button goes again");
    }
}

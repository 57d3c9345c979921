using UnityEngine;
using Xunit;
using static GameSession;

// The skill job: the main screen's skill button (in the head's function menu) opens the skill
// screen (SkillPanel). It lists the four techniques of the role's job (SkillInfo.xml) with the
// levels of the server's CittaRecord and shows the first technique's skill; a touched technique
// shows its skill; a technique the role has not learned can't be touched; the close button closes
// the screen.
[Collection("Game")]
public class SkillTests
{
    const string Left = "SkillPanel/initiative/left/";
    const string Skill = "SkillPanel/initiative/right/skill/name";

    readonly GameSession game;

    public SkillTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheSkillButtonListsTheRolesSkillsAndShowsATouchedOne()
    {
        game.MenuButton("Spell");
        Assert.True(game.Until(() => GameSession.Shown("SkillPanel"), 100));

        Assert.Equal("Iron Wind Art", Text(Left + "Skill1/name"));
        Assert.Equal("Lv 12", Text(Left + "Skill1/Lv"));
        Assert.Equal("Lv 8", Text(Left + "Skill2/Lv"));
        Assert.Equal("Thunder Step Art", Text(Left + "Skill4/name"));
        Assert.Equal("Cleaving Wind", Text(Skill));

        game.Click(Left + "Skill2");
        Assert.Equal("Tidal Slash", Text(Skill));
        Assert.False(UICamera.Click(GameObject.Find(Left + "Skill4")));
        Assert.Equal("Tidal Slash", Text(Skill));

        game.Click("SkillPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("SkillPanel"), 100));
        game.CloseMenu();
    }
}

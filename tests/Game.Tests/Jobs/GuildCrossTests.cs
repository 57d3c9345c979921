using UnityEngine;
using Xunit;

// The guild cross war. The league's state from the server (custom 2015 sub-message 2) shows the
// main screen's war button to a role in a guild, which opens the war screen (GuildCrossPanel) on
// its match tab: it asks for the league (custom 1127 i:1 and i:15) and shows the round; the
// honours button opens the guild halos (GuildHaloPanel, rows of GloryAuraConfig).
[Collection("Game")]
public class GuildCrossTests
{
    const string Button = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/GVGButton";
    const string Match = "GuildCrossPanel/Containers/MatchInfoPart/";

    readonly GameSession game;

    public GuildCrossTests(GameSession game)
    {
        this.game = game;
    }

    static string Text(string path)
    {
        GameObject go = GameObject.Find(path);
        return go != null ? go.GetComponent<UILabel>().text : null;
    }

    [Fact]
    public void TheWarButtonOpensTheLeagueAndItsHalos()
    {
        game.Server("prop GuildName w:Dragons");
        try
        {
            Assert.True(game.Until(() => ObjectManager.mRole.GuildName == "Dragons", 100), "the role joins the guild");
            game.Server("custom 2015 i:2 i:3 i:1 i:600 i:0");
            Assert.True(game.Until(() => GameSession.Shown(Button), 100), "the war button shows");
            game.Click(Button);
            Assert.True(game.Until(() => GameSession.Shown("GuildCrossPanel"), 100), "the war screen opens");
            Assert.NotNull(game.ServerSaid("custom 1127 i:1", 100));
            Assert.NotNull(game.ServerSaid("custom 1127 i:15", 100));
            Assert.True(GameSession.Shown(Match + "Progress"));
            Assert.Equal("第1轮", Text("GuildCrossPanel/UIFrame/Wheel"));

            game.Click(Match + "RightPart/RulePart/HonorBtn");
            Assert.True(game.Until(() => GameSession.Shown("GuildHaloPanel"), 100), "the halos open");
            Assert.Equal("战意", Text("GuildHaloPanel/RightPart/DragPanel/UIGird/0/Name1"));
            Assert.Equal("坚壁", Text("GuildHaloPanel/RightPart/DragPanel/UIGird/0/Name2"));
            Assert.Equal("军团光环", Text("GuildHaloPanel/RightPart/DragPanel/UIGird/0/Title"));
            game.Click("GuildHaloPanel/UIFrame/CloseButton");
            Assert.True(game.Until(() => !GameSession.Shown("GuildHaloPanel"), 100), "the halos close");

            game.Click("GuildCrossPanel/UIFrame/CloseButton");
            Assert.True(game.Until(() => GameObject.Find("GuildCrossPanel") == null, 100), "the war screen closes");
        }
        finally
        {
            game.Server("custom 2015 i:2 i:0 i:0 i:0 i:0");
            game.Server("prop GuildName w:");
            game.Until(() => ObjectManager.mRole.GuildName == "" && !GameSession.Shown(Button), 100);
        }
    }
}

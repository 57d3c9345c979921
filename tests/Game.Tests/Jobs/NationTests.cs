using UnityEngine;
using Xunit;
using static GameSession;

// The nation job: the main screen's nation button (in the head's function menu) opens the nation
// screen (NationInfoPanel) on its tasks tab, which asks the server for the nation tasks' counts;
// the information tab shows the role's nation (1) and asks for the nation's camp state, whose
// answer (custom 1107: state 0, own strength in percent, ...) shows as the two camps' shares; the
// close button closes the screen.
[Collection("Game")]
public class NationTests
{
    const string Info = "NationInfoPanel/FunctionPanels/InfoPanel/";

    readonly GameSession game;

    public NationTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheNationButtonShowsTheRolesNationAndTheServersAnswer()
    {
        game.MenuButton("Nation");
        Assert.True(game.Until(() => GameSession.Shown("NationInfoPanel/FunctionPanels/taskPanel"), 100));
        // CLIENT_CUSTOMMSG_QUEST_MSG, the nation tasks' counts
        Assert.NotNull(game.ServerSaid("custom 801 i:23", 100));

        game.Click("NationInfoPanel/VerticalTab/tab1");
        Assert.True(GameSession.Shown(Info + "nation"));
        Assert.Equal("nation1", GameObject.Find(Info + "nation").GetComponent<UISprite>().spriteName);
        // CLIENT_CUSTOMSG_CHANGE_NATION, the camp state
        Assert.NotNull(game.ServerSaid("custom 557 i:0", 100));
        game.Server("custom 1107 i:0 i:62 i:24 i:3 i:10 l:3600 i:0 s:");
        Assert.True(game.Until(() => GameSession.Shown(Info + "ChangeCamp/qi"), 100));
        Assert.Equal("62%", Text(Info + "ChangeCamp/qi/myLbl"));
        Assert.Equal("38%", Text(Info + "ChangeCamp/qi/otherLbl"));
        Assert.False(GameSession.Shown(Info + "ChangeCamp/chu"));

        game.Click("NationInfoPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("NationInfoPanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
        game.CloseMenu();
    }
}

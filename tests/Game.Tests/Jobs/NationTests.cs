using UnityEngine;
using Xunit;
using static GameSession;

// The nation job: the main screen's nation button (in the head's function menu) opens the nation
// screen (NationInfoPanel) on its tasks tab, which asks the server for the nation tasks' counts;
// the information tab shows the role's nation (1) and asks for the nation's camp state, whose
// answer (custom 1107: state 0, own strength in percent, ...) shows as the two camps' shares; the
// nation war tab asks for the war history (the rank board nation_battle_result_list, custom 101)
// and lists the server's answer (custom 201) a row a war, with its date, the host's banner and the
// result from the role's side, under the win rate; the close button closes the screen.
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

        const string Wars = "NationInfoPanel/FunctionPanels/NationWarPanel/RankBoard/";
        game.Click("NationInfoPanel/VerticalTab/tab2");
        Assert.NotNull(game.ServerSaid("custom 101 i:1 i:0 s:nation_battle_result_list i:1 i:20", 100));
        // three rows of six columns: two passed over, the time, the host nation, its result (1 a
        // big win ... 5 a big loss), the other nation
        game.Server("custom 201 i:1 i:0 s:nation_battle_result_list i:20 i:0 i:3 i:6"
            + " i:1 i:1 l:1420070400 i:1 i:1 i:2 i:2 i:2 l:1420675200 i:2 i:1 i:1 i:3 i:3 l:1421280000 i:1 i:4 i:2");
        Assert.True(game.Until(() => GameSession.Shown(Wars + "Data/ScrollView/Grid/2"), 100), "the wars are listed");
        Assert.Equal("33%", Text(Wars + "odd"));
        Assert.Equal("2015-01-01", Text(Wars + "Data/ScrollView/Grid/0/time"));
        Assert.Equal("qi", Sprite(Wars + "Data/ScrollView/Grid/0/side"));
        Assert.Equal("xinxi_dasheng", Sprite(Wars + "Data/ScrollView/Grid/0/result"));
        // the other nation's big win is the role's big loss
        Assert.Equal("chu", Sprite(Wars + "Data/ScrollView/Grid/1/side"));
        Assert.Equal("xinxi_dabai", Sprite(Wars + "Data/ScrollView/Grid/1/result"));
        Assert.Equal("2015-01-15", Text(Wars + "Data/ScrollView/Grid/2/time"));
        Assert.Equal("xinxi_xibai", Sprite(Wars + "Data/ScrollView/Grid/2/result"));

        game.Click("NationInfoPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("NationInfoPanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
        game.CloseMenu();
    }
}

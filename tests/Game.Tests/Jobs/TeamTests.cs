using UnityEngine;
using Xunit;
using static GameSession;

// The team jobs. A team item of the bag (view 20: "Team10001", item type 376) is used from its tip
// and opens the team dungeon screen (CreateTeamPanel), which asks the server for its counts (custom
// 402 i:8) and shows the answer (custom 447, sub-message 8). Its invite button creates the team
// (custom 215 i:1) and calls for members in the chat; the team record (team_rec) the server fills
// shows the leader and the members; the apply button lists the players who asked to help (custom
// 215 i:9, answer custom 449 sub-message 9) and answers them. Leaving keeps the screen on the main
// screen's prompt strip (the "leader" button), which opens it again. The main screen's team tab
// opens the team screen (TeamPanel) with the members as the team record holds them.
[Collection("Game")]
public class TeamTests
{
    const string Create = "CreateTeamPanel/";
    const string Hero = "s:10001 w:Hero i:30 i:1 i:1 i:1 i:1200 i:0 i:1 i:1001 f:10 f:10 i:1000 w: i:1000 i:0 i:0 i:0 i:1";
    const string Aria = "s:20001 w:Aria i:28 i:1 i:2 i:2 i:900 i:0 i:0 i:1001 f:12 f:10 i:800 w: i:900 i:0 i:0 i:0 i:1";

    readonly GameSession game;

    public TeamTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void ATeamItemCreatesATeamInvitesAndLeaves()
    {
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60), "the character screen opens");
        game.Click("CharacterPanel/Tags/Pack/Button");
        game.Click("CharacterPanel/SubUI/Pack/Tags/ChipBox");
        game.Click("CharacterPanel/SubUI/Pack/ContainerPanel/Grid/0");
        Assert.True(game.Until(() => GameSession.Shown("ItemTipPanel/Buttons/use"), 60), "the team item's tip offers to use it");
        game.Click("ItemTipPanel/Buttons/use");
        Assert.True(game.Until(() => GameSession.Shown("CreateTeamPanel"), 100), "the team dungeon screen opens");
        Assert.False(GameSession.Shown("CharacterPanel"));
        Assert.NotNull(game.ServerSaid("custom 402 i:8 i:2 s:Team10001", 100));
        Assert.Equal("30", TextOrNull(Create + "Tip/TextBg/LevelD"));
        game.Server("custom 447 i:8 i:0 i:3 i:5 i:0 i:0 i:1");
        Assert.True(game.Until(() => TextOrNull(Create + "Tip/TextBg/WeekD") == "3/5", 100), "the server's counts show");

        // Invite: no team yet, so the team is created first; then the call in the chat.
        game.Click(Create + "Team/sendMsg");
        Assert.NotNull(game.ServerSaid("custom 215 i:1", 100));
        Assert.NotNull(game.ServerSaid("custom 201 i:1 i:0 w:", 100));
        game.Server("recadd team_rec " + Hero);
        game.Server("recadd team_rec " + Aria);
        Assert.True(game.Until(() => GameSession.Shown(Create + "Team/Member1/Pic1"), 100), "the member shows");
        Assert.True(GameSession.Shown(Create + "Team/Leader/Pic"));
        Assert.False(GameSession.Shown(Create + "Team/Member2/Pic2"));

        // The players who asked to help.
        game.Click(Create + "Team/Apply");
        Assert.True(game.Until(() => GameSession.Shown("TeamAssistPanel"), 100), "the help list opens");
        Assert.NotNull(game.ServerSaid("custom 215 i:9 i:1", 100));
        game.Server("custom 449 i:9 i:3 s:Bob i:3 i:1500");
        Assert.True(game.Until(() => TextOrNull("TeamAssistPanel/AssistScroll/Grid/0/Name") == "Bob", 100), "Bob asks to help");
        Assert.Equal("1500", TextOrNull("TeamAssistPanel/AssistScroll/Grid/0/Ability"));
        game.Click("TeamAssistPanel/AssistScroll/Grid/0/YesBtn");
        Assert.NotNull(game.ServerSaid("custom 214 i:1 w:Bob i:1", 100));
        Assert.True(game.Until(() => !GameSession.Shown("TeamAssistPanel"), 100), "the help list closes with its last row");

        // Leaving keeps the screen on the prompt strip, which opens it again.
        game.Click(Create + "Leave");
        Assert.True(game.Until(() => !GameSession.Shown("CreateTeamPanel"), 100), "the team dungeon screen closes");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel/FunctionPromptUnit/leader"), 100), "the leader prompt shows");
        game.Click("PlayerMainViewPanel/FunctionPromptUnit/leader");
        Assert.True(game.Until(() => GameSession.Shown("CreateTeamPanel"), 100), "the leader prompt opens the screen again");
        Assert.False(GameSession.Shown("PlayerMainViewPanel/FunctionPromptUnit/leader"));

        // The team breaks up.
        game.Server("recclear team_rec");
        Assert.NotNull(game.ServerSaid("custom 215 i:8 i:1", 100));
        game.Click(Create + "Close");
        Assert.True(game.Until(() => !GameSession.Shown("CreateTeamPanel"), 100), "the team dungeon screen closes");
        game.CloseMenu();
    }

    [Fact]
    public void TheTeamScreenShowsTheTeamRecord()
    {
        const string Tab = "PlayerMainViewPanel/LeftTab/view/root/";
        const string Rows = "TeamPanel/DragPanel/UIGird/";
        game.Click(Tab + "tab/tab2");
        Assert.True(GameSession.Shown(Tab + "team/btnCreateControl"));
        game.Click(Tab + "team/btnCreateControl");
        Assert.True(game.Until(() => GameSession.Shown("TeamPanel"), 100), "the team screen opens");
        // No team: the role's own row, which offers to create one.
        Assert.StartsWith("Hero", TextOrNull(Rows + "0/Name"));
        Assert.False(GameSession.Shown(Rows + "1"));
        game.Click(Rows + "0/Create");
        Assert.NotNull(game.ServerSaid("custom 215 i:1", 100));

        game.Server("recadd team_rec " + Aria);
        game.Server("recadd team_rec " + Hero);
        Assert.True(game.Until(() => GameSession.Shown(Rows + "1"), 100), "the team's two members show");
        Assert.StartsWith("Hero", TextOrNull(Rows + "0/Name"));
        Assert.StartsWith("Aria", TextOrNull(Rows + "1/Name"));
        Assert.True(GameSession.Shown(Rows + "0/Captain"));
        Assert.False(GameSession.Shown(Rows + "1/Captain"));
        Assert.False(GameSession.Shown(Rows + "0/Create"));
        Assert.Equal("Aria", TextOrNull(Tab + "team/List/Item(Clone)/Name"));

        game.Click(Rows + "0/Leave");
        Assert.NotNull(game.ServerSaid("custom 215 i:4", 100));
        game.Server("recclear team_rec");
        Assert.True(game.Until(() => !GameSession.Shown(Rows + "1"), 100), "the team is gone");

        game.Click("TeamPanel/back/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("TeamPanel"), 100), "the team screen closes");
        game.Click(Tab + "tab/tab1");
    }
}

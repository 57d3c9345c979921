using UnityEngine;
using Xunit;

// The ranking job: the main screen's rank button (in the function menu the head opens) opens
// RankPanel on its first board (RankInfo.xml: level_rank), which asks the server for the board's
// first page (custom 101: query 1, type 21, board, start, count); the server's answer (custom 201:
// type, board, length, rows and columns, then each row: place, place, name, job, sex, nation,
// level, online) fills the list. Another board's tab (tab2: fight_rank) asks for that board's
// first page and its rows take the list's place, and so does going back (tab1).
[Collection("Game")]
public class RankTests
{
    const string Rows = "RankPanel/scrollView/grid/";

    readonly GameSession game;

    public RankTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheBoardListsTheServersRows()
    {
        game.MenuButton("List");
        Assert.True(game.Until(() => GameSession.Shown("RankPanel"), 300));
        Assert.NotNull(game.ServerSaid("custom 101 i:1 i:21 s:level_rank i:1 i:10", 300));

        game.Server("custom 201 i:1 i:21 s:level_rank i:100 i:0 i:2 i:8"
            + " i:1 i:1 w:Rival i:1 i:1 i:1 i:45 i:1 i:2 i:2 w:Second i:2 i:0 i:2 i:44 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Rows + "1"), 300));
        Assert.Equal("Rival", GameObject.Find(Rows + "0/name").GetComponent<UILabel>().text);
        Assert.Equal("Lv 45", GameObject.Find(Rows + "0/level").GetComponent<UILabel>().text);
        Assert.Equal("Second", GameObject.Find(Rows + "1/name").GetComponent<UILabel>().text);

        game.Click("RankPanel/TabScrollView/VerticalTab/tab2");
        Assert.NotNull(game.ServerSaid("custom 101 i:1 i:21 s:fight_rank i:1 i:10", 300));
        game.Server("custom 201 i:1 i:21 s:fight_rank i:100 i:0 i:1 i:8 i:1 i:1 w:Strong i:1 i:1 i:1 i:98765 i:1");
        Assert.True(game.Until(() => GameSession.TextOrNull(Rows + "0/name") == "Strong", 300), "the fight board's row is listed");
        Assert.Equal("98765", GameSession.Text(Rows + "0/level"));
        Assert.False(GameSession.Shown(Rows + "1"));

        game.Click("RankPanel/TabScrollView/VerticalTab/tab1");
        Assert.NotNull(game.ServerSaid("custom 101 i:1 i:21 s:level_rank i:1 i:10", 300));
        game.Server("custom 201 i:1 i:21 s:level_rank i:100 i:0 i:2 i:8"
            + " i:1 i:1 w:Climber i:3 i:0 i:3 i:52 i:1 i:2 i:2 w:Rival i:1 i:1 i:1 i:46 i:1");
        Assert.True(game.Until(() => GameSession.TextOrNull(Rows + "1/name") == "Rival", 300), "the level board's rows are listed again");
        Assert.Equal("Climber", GameSession.Text(Rows + "0/name"));
        Assert.Equal("Lv 52", GameSession.Text(Rows + "0/level"));

        game.Click("RankPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("RankPanel"), 300));
        game.CloseMenu();
    }

    // The open board's tab touched again before its page comes keeps the board waiting for it.
    [Fact]
    public void TheOpenBoardsTabTouchedAgainStillListsItsPage()
    {
        game.MenuButton("List");
        Assert.True(game.Until(() => GameSession.Shown("RankPanel"), 300));
        Assert.NotNull(game.ServerSaid("custom 101 i:1 i:21 s:level_rank i:1 i:10", 300));
        game.Click("RankPanel/TabScrollView/VerticalTab/tab1");

        game.Server("custom 201 i:1 i:21 s:level_rank i:100 i:0 i:1 i:8 i:1 i:1 w:Rival i:1 i:1 i:1 i:45 i:1");
        Assert.True(game.Until(() => GameSession.TextOrNull(Rows + "0/name") == "Rival", 300), "the board's row is listed");
        Assert.Equal("Lv 45", GameSession.Text(Rows + "0/level"));

        game.Click("RankPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("RankPanel"), 300));
        game.CloseMenu();
    }
}

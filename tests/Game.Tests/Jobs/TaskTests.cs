using UnityEngine;
using Xunit;
using static GameSession;

// The task job: the main screen's task button (in the head's function menu) opens the task screen
// (TaskPanel). It lists the role's tasks of the server's QuestRecord by their group (main, branch)
// with their titles from the quest table and shows the main task's details; a touched task shows
// its own; the close button closes the screen.
[Collection("Game")]
public class TaskTests
{
    const string Table = "TaskPanel/SubPanel/Table/";

    readonly GameSession game;

    public TaskTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheTaskButtonListsTheRolesTasksAndShowsATouchedOne()
    {
        game.MenuButton("Task");
        Assert.True(game.Until(() => GameSession.Shown(Table + "Branch/tween/item(Clone)"), 100));

        Assert.Equal("拜见长老", Text(Table + "Main/tween/item(Clone)/label"));
        Assert.Equal("遗失的货物", Text(Table + "Branch/tween/item(Clone)/label"));
        Assert.Equal("拜见长老", Text("TaskPanel/main/taskTitle"));

        game.Click(Table + "Branch/tween/item(Clone)");
        Assert.Equal("遗失的货物", Text("TaskPanel/main/taskTitle"));
        Assert.StartsWith("一位商人在路上丢了货物", Text("TaskPanel/main/info"));

        game.Click("TaskPanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("TaskPanel"), 100));
        game.CloseMenu();
    }
}

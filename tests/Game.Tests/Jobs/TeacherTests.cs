using UnityEngine;
using Xunit;
using static GameSession;

// The teacher and pupil jobs, for a role that is a teacher (MasterAprtc 2). The server's prompts
// (custom 465) show the main screen's teacher buttons: the applications' one (465 i:2 i:0) opens
// TeacherPupilPopPanel, which asks for the applications (custom 265 i:7), lists the server's
// answer and sends an acceptance (custom 265 i:2, uid, 0); the server's reply closes it. The
// entrusted tasks' one (465 i:8 i:0) opens TeacherSyncTask, which asks for them (custom 265 i:11)
// and accepts one (custom 265 i:10, uid). On the friends screen's teacher tab the teacher's pupils
// come from the server (custom 265 i:5, answered by 465 i:3); a pupil's button opens
// TeacherReleaseTask: too few ingots offer the shop, copper releases the task (custom 265 i:8,
// uid, 0) and the server's reply closes it and marks the task released.
[Collection("Game")]
public class TeacherTests
{
    const string Pop = "TeacherPupilPopPanel/ScrollView/UIGrid/0/";
    const string Pupil = "FriendsPanel/RightPart/TeacherPupilView/normal/Teacher/Item1/";

    readonly GameSession game;

    public TeacherTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheTeachersPromptsAcceptAnApplicationAndAnEntrustedTask()
    {
        game.Server("prop MasterAprtc i:2");
        game.Server("custom 465 i:2 i:0");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel/FunctionPromptUnit/teacher"), 100), "the applications' prompt shows");
        game.Click("PlayerMainViewPanel/FunctionPromptUnit/teacher");
        Assert.True(game.Until(() => GameSession.Shown("TeacherPupilPopPanel"), 60), "the applications open");
        Assert.Equal("收徒申请", Text("TeacherPupilPopPanel/title"));
        Assert.NotNull(game.ServerSaid("custom 265 i:7", 100));
        game.Server("custom 465 i:2 i:1 s:30002 w:Dara i:15 i:1 i:2 i:2 i:300 w:");
        Assert.True(game.Until(() => GameSession.Shown(Pop + "name"), 100), "the applications are listed");
        Assert.Equal("Dara", Text(Pop + "name"));
        Assert.Equal("Lv 15", Text(Pop + "lv"));
        game.Click(Pop + "agree");
        Assert.NotNull(game.ServerSaid("custom 265 i:2 s:30002 i:0", 100));
        game.Server("custom 465 i:5 i:0 s:30002 i:0");
        Assert.True(game.Until(() => !GameSession.Shown("TeacherPupilPopPanel"), 100), "the applications close");

        game.Server("custom 465 i:8 i:0");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel/FunctionPromptUnit/teacherpupilTask"), 100), "the tasks' prompt shows");
        game.Click("PlayerMainViewPanel/FunctionPromptUnit/teacherpupilTask");
        Assert.True(game.Until(() => GameSession.Shown("TeacherSyncTask"), 60), "the entrusted tasks open");
        Assert.NotNull(game.ServerSaid("custom 265 i:11", 100));
        game.Server("custom 465 i:8 i:1 s:40001 w:Cody");
        Assert.True(game.Until(() => GameSession.Shown("TeacherSyncTask/ScrollView/UIGrid/0/name"), 100), "the entrusted tasks are listed");
        Assert.Equal("Cody托付给你一个师徒任务", Text("TeacherSyncTask/ScrollView/UIGrid/0/name"));
        game.Click("TeacherSyncTask/ScrollView/UIGrid/0/accept");
        Assert.NotNull(game.ServerSaid("custom 265 i:10 s:40001", 100));
        game.Server("custom 465 i:9 i:0 i:0 s:40001");
        Assert.True(game.Until(() => !GameSession.Shown("TeacherSyncTask"), 100), "the last task taken closes the list");
        game.Server("custom 465 i:8 i:2");
        Assert.True(game.Until(() => !GameSession.Shown("PlayerMainViewPanel/FunctionPromptUnit/teacherpupilTask"), 100));
        game.Server("prop MasterAprtc i:0");
    }

    [Fact]
    public void ATeacherReleasesATaskToAPupil()
    {
        game.Server("prop MasterAprtc i:2");
        game.MenuButton("Friend");
        Assert.True(game.Until(() => GameSession.Shown("FriendsPanel/LeftPart/ScrollView/UIGird/1"), 300), "the friends screen opens");
        game.Click("FriendsPanel/LeftPart/ScrollView/UIGird/1");
        Assert.NotNull(game.ServerSaid("custom 265 i:5", 100));
        game.Server("custom 465 i:3 s:30001 w:Cody i:22 i:1 i:1 i:1 i:500 s: l:0 i:0 i:0 i:0");
        Assert.True(game.Until(() => Text(Pupil + "normal/name") == "Cody", 100), "the pupil shows");
        Assert.Equal("Lv.22", Text(Pupil + "normal/Lv"));
        Assert.Equal("发布任务", Text(Pupil + "issue/Label"));

        game.Click(Pupil + "issue");
        Assert.True(game.Until(() => GameSession.Shown("TeacherReleaseTask"), 60), "the release opens");
        Assert.Equal("20000", Text("TeacherReleaseTask/Item1/cost"));
        Assert.Equal("1000", Text("TeacherReleaseTask/Item2/cost"));
        game.Click("TeacherReleaseTask/Item2/Release");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 60), "too few ingots: the shop is offered");
        game.Click("SystemPrompt/cancel");
        game.Click("TeacherReleaseTask/Item1/Release");
        Assert.NotNull(game.ServerSaid("custom 265 i:8 s:30001 i:0", 100));
        game.Server("custom 465 i:6 i:1 s:30001");
        Assert.True(game.Until(() => !GameSession.Shown("TeacherReleaseTask"), 100), "the release closes");
        Assert.False(GameObject.Find(Pupil + "issue").GetComponent<UIButton>().isEnabled, "the task is released");

        game.Click("FriendsPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("FriendsPanel") == null, 100), "the friends screen closes");
        game.CloseMenu();
        game.Server("prop MasterAprtc i:0");
    }
}

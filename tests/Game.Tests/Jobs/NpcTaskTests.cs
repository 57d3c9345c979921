using UnityEngine;
using Xunit;
using static GameSession;

// The NPC and task dialogue job. The server puts an NPC in the player's view (add, with the
// Script and Config of its NPC table row): it becomes a unit of the scene with its model. A branch
// task that asks to answer that NPC (criteria 27, its link naming the scene, the place and the NPC)
// shows on the main screen's task tracker; a touch on it walks the role to the NPC over the walk
// grid (custom 801 21 1), tells the server it arrived (801 17) and opens the task dialogue
// (TaskDialoguePanel): the NPC's and the role's sentences, moved on by touches; the last one
// closes it and hands the talk in (801 13 task npc).
// A battle task opens the battle task strip (TaskBattlePanel) when the role enters a scene (the
// server's scene switch), and the server's award message shows the reward popup
// (TaskFinishPropsPanel), which a touch closes.
[Collection("Game")]
public class NpcTaskTests
{
    const string Tracker = "PlayerMainViewPanel/LeftTab/view/root/taskRoot/otherTaskRoot/taskScrollView/taskTable";
    const string Dialogue = "TaskDialoguePanel/Bottom/BottomContent";

    readonly GameSession game;

    public NpcTaskTests(GameSession game)
    {
        this.game = game;
    }

    /// <summary>The tracker's row whose text starts so, or null.</summary>
    static GameObject TrackerRow(string text)
    {
        Transform table = GameObject.Find(Tracker).transform;
        for (int i = 0; i < table.childCount; i++)
        {
            Transform row = table.GetChild(i);
            if (row.gameObject.activeSelf && row.Find("content").GetComponent<UILabel>().text.StartsWith(text))
            {
                return row.gameObject;
            }
        }
        return null;
    }

    [Fact]
    public void ATouchOnTheTaskTrackerWalksToTheNpcAndTheDialogueHandsTheTalkIn()
    {
        game.Server("add 300-1 14 10 Type=i:4 Name=w:Elder Config=s:npc_elder Script=s:FunctionNpc Resource=s:Prefabs/Map/NPC/npc_elder Level=i:50");
        game.Server("recadd QuestRecord i:300102 i:1 s: s: i:0 i:0 i:1 i:0 i:0 i:0 s:");
        Assert.True(game.Until(() => TrackerRow("回答") != null, 100), "the task shows on the tracker");
        CNpcObject npc = ObjectManager.FindObject(SysUtils.ObjectID.FromString("300-1")) as CNpcObject;
        Assert.Equal("npc_elder", npc.mNpcInfo.strID);
        Assert.True(game.Until(() => npc.FBX != null, 30), "the NPC's model stands in the scene");

        Assert.True(UICamera.Click(TrackerRow("回答")));
        Assert.NotNull(game.ServerSaid("custom 801 i:21 i:1", 30));
        Assert.NotNull(game.ServerSaid("custom 801 i:17 i:300102", 150));
        Assert.True(game.Until(() => GameSession.Shown(Dialogue) && Text(Dialogue + "/nameLabel") != "", 30), "the dialogue opens");
        Assert.True(Vector3.Distance(ObjectManager.mRole.Position, new Vector3(14, 0, 10)) <= TaskLogic.FINDDISTANCE);
        Assert.Equal("罗文长老:", Text(Dialogue + "/nameLabel"));
        Assert.Equal("你终于来了，Hero。愿意帮帮我们的村子吗？", Text(Dialogue + "/dialogueLabel"));

        game.Click(Dialogue);
        Assert.Equal("Hero:", Text(Dialogue + "/nameLabel"));
        Assert.Equal("我愿意，长老。请告诉我该做什么。", Text(Dialogue + "/dialogueLabel"));
        game.Click(Dialogue);
        Assert.NotNull(game.ServerSaid("custom 801 i:13 i:300102 s:npc_elder", 30));
        Assert.True(game.Until(() => GameObject.Find("TaskDialoguePanel") == null, 30), "the dialogue closes");

        game.Server("recdel QuestRecord 2");
        game.Server("remove 300-1");
        Assert.True(game.Until(() => ObjectManager.FindObject(npc.mstrIdent) == null, 30), "the NPC leaves the view");
    }

    [Fact]
    public void ABattleTaskShowsItsStripInTheSceneAndTheAwardItsReward()
    {
        game.Server("recadd QuestRecord i:500101 i:1 s:3 s:10 i:0 i:0 i:1 i:0 i:0 i:0 s:");
        game.Server("scene 1002 20 20");
        Assert.True(game.Until(() => GameSession.Shown("TaskBattlePanel/offset/black"), 100), "the battle task strip opens");
        Assert.Equal("击退盗匪 3/10", Text("TaskBattlePanel/offset/black/Info"));

        game.Server("custom 1601 i:1 s:award_500101 f:0 f:0");
        Assert.True(game.Until(() => GameSession.Shown("TaskFinishPropsPanel"), 30), "the reward shows");
        Assert.Equal("500", Text("TaskFinishPropsPanel/taskFinish/Item0/name"));
        Assert.Equal("200", Text("TaskFinishPropsPanel/taskFinish/Item1/name"));
        Assert.False(GameSession.Shown("TaskFinishPropsPanel/taskFinish/Item2"));
        game.Click("TaskFinishPropsPanel/taskFinish");
        Assert.True(game.Until(() => !GameSession.Shown("TaskFinishPropsPanel"), 30), "the reward closes");

        game.Server("recdel QuestRecord 2");
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameObject.Find("TaskBattlePanel") == null, 100), "back in the first scene, without the strip");
    }
}

using UnityEngine;
using Xunit;

// The scrolling notice job. In a scene whose kind has broadcast orders (AutoBroadcastInfo: the
// beast fight, SceneFuncType YearBossScene) the order panel (AutoBroadcastPanel) opens on entering;
// its button lists the orders and a touched order is sent (custom 114 1 index). The server's
// broadcast of an order (215 1 name guild-level index) runs across the screen (FlowScreenPanel)
// from right to left. The server's second exclusive broadcast (system info 11: a text key and its
// values) lights its effect (SoulEffect2) over the broadcast bar and runs its text.
[Collection("Game")]
public class NoticeTests
{
    const string Orders = "AutoBroadcastPanel/offest/node/";

    readonly GameSession game;

    public NoticeTests(GameSession game)
    {
        this.game = game;
    }

    /// <summary>The running notice line showing text, or null.</summary>
    static Transform Notice(string text)
    {
        GameObject panel = GameObject.Find("FlowScreenPanel");
        if (panel == null)
        {
            return null;
        }
        foreach (FlowItem item in panel.GetComponentsInChildren<FlowItem>())
        {
            if (item.transform.Find("Label/textLabel").GetComponent<UILabel>().text == text)
            {
                return item.transform;
            }
        }
        return null;
    }

    [Fact]
    public void AnOrderIsSentAndTheServersBroadcastRunsAcrossTheScreen()
    {
        game.Server("scene 1002 20 20 SceneFuncType=s:YearBossScene");
        Assert.True(game.Until(() => GameSession.Shown(Orders + "OrderButton"), 60), "the order panel opens in the scene");
        game.Click(Orders + "OrderButton");
        Assert.True(GameSession.Shown(Orders + "gridNode/scrollView/grid/1"), "the orders show");
        Assert.Equal("回防大本营！", GameObject.Find(Orders + "gridNode/scrollView/grid/1/Label").GetComponent<UILabel>().text);
        game.Click(Orders + "gridNode/scrollView/grid/1");
        Assert.NotNull(game.ServerSaid("custom 114 i:1 i:1", 10));
        Assert.True(game.Until(() => !GameSession.Shown(Orders + "gridNode"), 10), "the orders close");

        game.Server("custom 215 i:1 w:Raven i:3 i:1");
        Assert.True(game.Until(() => Notice("[Raven]:回防大本营！") != null, 40), "the broadcast runs on the screen");
        float x = Notice("[Raven]:回防大本营！").localPosition.x;
        game.Frames(10);
        Assert.True(Notice("[Raven]:回防大本营！").localPosition.x < x, "it runs to the left");

        game.Server("scene 1001 10 10 SceneFuncType=s:");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && NationData.GetSceneMode() == SceneMode.Normal && ObjectManager.mRole != null, 100), "back in the first scene");
    }

    [Fact]
    public void TheSecondExclusiveBroadcastRunsItsTextUnderItsEffect()
    {
        game.Server("custom 1 i:11 s:sys_spec_broad_2 w:Aria w:跨服竞技");
        Assert.True(game.Until(() => GameSession.LabelShows("SystemText/Broadcast", "恭喜Aria在跨服竞技中一举夺魁！  "), 60), "the broadcast's text runs");
        Assert.True(GameSession.Shown("SystemText/Broadcast/SoulEffect2(Clone)"), "under its effect");
        Assert.True(GameSession.Shown("SystemText/Broadcast/BBack"), "on its bar");
    }
}

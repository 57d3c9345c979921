using UnityEngine;
using Xunit;

// The chat job: the chat button of the main screen (ChatUnit) opens the chat screen (ChatPanel);
// a typed line goes to the server as the chat message (201: channel, 0, text), and a chat line
// the server sends (2: channel, kind, text, name, guild, stream, country title, VIP, time, and for
// a whisper, world or all-camp line the nation) shows on the chat screen, with the speaker's VIP
// badge, and on the main screen; a whisper names the sender's nation, and one typed without a
// name asks for it; with a horn (Item3420001) in the bag, the all-server horn's line goes out (201
// channel 12).
[Collection("Game")]
public class ChatTests
{
    const string Panel = "ChatPanel/component/";
    readonly GameSession game;

    public ChatTests(GameSession game)
    {
        this.game = game;
    }

    // Whether a shown line under the object at path reads text.
    static bool ShowsLine(string path, string text)
    {
        GameObject go = GameObject.Find(path);
        if (go == null)
        {
            return false;
        }
        foreach (SymbolLabel label in go.GetComponentsInChildren<SymbolLabel>())
        {
            if (label.gameObject.activeInHierarchy && label.text == text)
            {
                return true;
            }
        }
        return false;
    }

    [Fact]
    public void ALineTypedGoesToTheServerAndALineFromItShows()
    {
        game.Click("PlayerMainViewPanel/ChatUnit/chatbutton");
        Assert.True(game.Until(() => GameSession.Shown("ChatPanel"), 60));

        GameObject.Find(Panel + "BottomLeft/offset/Input").GetComponent<UIInput>().value = "hello world";
        game.Click(Panel + "BottomRight/offset/SendButton");
        Assert.NotNull(game.ServerSaid("custom 201 i:8 i:0 w:hello world", 150));

        // a world line: the badge shows the slot after the country title
        game.Server("custom 2 i:2 i:0 w:greetings w:Aria w:Qin s: i:1 i:3 l:0 i:1");
        Assert.True(game.Until(() => ShowsLine(Panel + "ChatScrollView/Grid", "greetings"), 150));
        Assert.Contains(GameObject.Find(Panel + "ChatScrollView/Grid").GetComponentsInChildren<UINumLabel>(),
            l => l.name == "LabVip" && l.gameObject.activeInHierarchy && l.text == "vip3");

        // a whisper without a name asks for one
        game.Click(Panel + "Group/Whisper");
        GameObject.Find(Panel + "BottomLeft/offset/Input").GetComponent<UIInput>().value = "psst";
        game.Click(Panel + "BottomRight/offset/SendButton");
        Assert.True(game.Until(() => ShowsLine(Panel + "ChatScrollView/Grid", "请先输入私聊对象的名字"), 60));

        // the all-server horn, with a horn in the bag: a line within ChatServerInputLimit goes out
        game.Server("viewadd 18 6 500-6 Config=s:Item3420001 Script=s:ConsumeItem UniqueID=s:500-6 Amount=i:1");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Item3420001") == 1, 100), "a horn in the bag");
        game.Click(Panel + "Group/AllServerHorn");
        GameObject.Find(Panel + "BottomLeft/offset/Input").GetComponent<UIInput>().value = "hear ye all";
        game.Click(Panel + "BottomRight/offset/SendButton");
        Assert.NotNull(game.ServerSaid("custom 201 i:12 i:0 w:hear ye all", 150));
        game.Server("viewremove 18 6");

        game.Click(Panel + "CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("ChatPanel"), 60));
        Assert.True(game.Until(() => ShowsLine("PlayerMainViewPanel/ChatUnit/ScrollView/Grid", "greetings"), 60));

        // a whisper names the sender's nation from the last slot (2), whatever the slot before the time
        game.Server("custom 2 i:0 i:0 w:hi w:Yara w: s: i:0 i:52 l:0 i:2");
        Assert.True(game.Until(() => System.Array.Exists(GameObject.Find("PlayerMainViewPanel/ChatUnit/ScrollView/Grid").GetComponentsInChildren<UILabel>(),
            l => l.name == "LabelName" && l.gameObject.activeInHierarchy && l.text == "[[url=0,Yara]Yara[/url]]（白虎国）"), 150));
    }
}

using UnityEngine;
using Xunit;

// The cross-server chat job. The chat screen's horn (ChatPanel's laba) opens ChatPromptText: a
// blank line is not sent and the dialog stays; a line in the chosen colour goes to the server as
// the horn message (custom 201 i:6 i:0 with the coloured text) and the dialog closes. In a
// cross-server scene (SceneMode 18) the main screen's chat gives way to CrossChatMainPanel, which
// shows the camps' lines (custom 2 with channel 10); its chat button opens CrossChatPanel, which
// lists them and sends a typed line on the camps' channel (custom 201 i:10 i:0 with the text); its
// voice button needs the voice service, which this build leaves off. Leaving the scene takes the
// cross chat away.
[Collection("Game")]
public class CrossChatTests
{
    readonly GameSession game;

    public CrossChatTests(GameSession game)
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
    public void ACrossServerSceneChatsOnTheCampsChannel()
    {
        game.Server("scene 1001 10 10 SceneMode=i:18");
        Assert.True(game.Until(() => GameSession.Shown("CrossChatMainPanel/ChatUnit/chatbutton"), 150), "the cross chat takes the main screen's place");
        game.Server("custom 2 i:10 i:0 w:charge w:Aria w:Qin s: i:1 i:20 l:0 i:0");
        Assert.True(game.Until(() => ShowsLine("CrossChatMainPanel/ChatUnit/ScrollView/Grid", "charge"), 100), "a camp's line shows");

        game.Click("CrossChatMainPanel/ChatUnit/chatbutton");
        Assert.True(game.Until(() => GameSession.Shown("CrossChatPanel"), 60), "the cross chat screen opens");
        Assert.True(game.Until(() => ShowsLine("CrossChatPanel/component/ChatScrollView/Grid", "charge"), 60), "it lists the camp's line");
        GameObject.Find("CrossChatPanel/component/BottomLeft/offset/Input").GetComponent<UIInput>().value = "hold the bridge";
        game.Click("CrossChatPanel/component/BottomRight/offset/SendButton");
        Assert.NotNull(game.ServerSaid("custom 201 i:10 i:0 w:hold the bridge", 100));
        Assert.True(UICamera.Press(GameObject.Find("CrossChatPanel/component/BottomRight/VoiceNode/Speech"), true));
        game.Frames(2);
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && GameObject.Find("SystemText/normalText").GetComponent<UILabel>().text == "语音功能未开启", 60), "no voice service");
        UICamera.Press(GameObject.Find("CrossChatPanel/component/BottomRight/VoiceNode/Speech"), false);
        game.Click("CrossChatPanel/component/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("CrossChatPanel"), 60), "the cross chat screen closes");

        game.Server("scene 1001 10 10 SceneMode=i:0");
        Assert.True(game.Until(() => GameObject.Find("CrossChatMainPanel") == null && GameSession.Shown("PlayerMainViewPanel/ChatUnit/chatbutton"), 150), "back to the main screen's chat");
    }

    [Fact]
    public void TheHornSendsAColouredLine()
    {
        game.Click("PlayerMainViewPanel/ChatUnit/chatbutton");
        Assert.True(game.Until(() => GameSession.Shown("ChatPanel"), 60));
        game.Click("ChatPanel/component/laba");
        Assert.True(game.Until(() => GameSession.Shown("ChatPromptText"), 60), "the horn dialog opens");

        game.Click("ChatPromptText/Sprite/Send");
        Assert.True(GameSession.Shown("ChatPromptText"), "a blank line is not sent");

        game.Click("ChatPromptText/Sprite/blue");
        GameObject.Find("ChatPromptText/Sprite/content").GetComponent<SymbolInput>().value = "hear ye";
        game.Click("ChatPromptText/Sprite/Send");
        Assert.NotNull(game.ServerSaid("custom 201 i:6 i:0 w:[4AA5FF]hear ye[-]", 100));
        Assert.True(game.Until(() => !GameSession.Shown("ChatPromptText"), 60), "the horn dialog closes");

        game.Click("ChatPanel/component/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("ChatPanel"), 60));
    }
}

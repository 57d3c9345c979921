using UnityEngine;
using Xunit;

// The cross-server chat job. The chat screen's horn (ChatPanel's laba) opens ChatPromptText: a
// blank line is not sent and the dialog stays; a line in the chosen colour goes to the server as
// the horn message (custom 201 i:6 i:0 with the coloured text) and the dialog closes.
[Collection("Game")]
public class CrossChatTests
{
    readonly GameSession game;

    public CrossChatTests(GameSession game)
    {
        this.game = game;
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

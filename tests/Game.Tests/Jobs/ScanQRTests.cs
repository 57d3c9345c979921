using UnityEngine;
using Xunit;

// The QR codes: the server's free-shop message (custom 474) shows the QR button among the benefits
// button's buttons (0), and answers the button's request (custom 276 i:1 i:1) with the window to
// open and its picture's address (1: 1 ScanQRPanel, 2 ScanQRGetAwardPanel).
[Collection("Game")]
public class ScanQRTests
{
    const string Btn = "PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/";

    readonly GameSession game;

    public ScanQRTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheQRButtonAsksForTheCodeAndItsWindowsOpen()
    {
        game.CloseMenu();
        game.Server("custom 474 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Btn + "ChildBtnPanel/BtnGroup/ScanQRCode"), 100), "the QR button shows");
        game.Click(Btn + "BenefitsButton");
        game.Frames(35);
        game.Click(Btn + "ChildBtnPanel/BtnGroup/ScanQRCode");
        Assert.NotNull(game.ServerSaid("custom 276 i:1 i:1", 100));

        game.Server("custom 474 i:1 i:1 s:qr.png");
        Assert.True(game.Until(() => GameSession.Shown("ScanQRPanel/QRCode"), 300), "the code's window opens");
        game.Click("ScanQRPanel/close");
        Assert.True(game.Until(() => GameObject.Find("ScanQRPanel") == null, 100));

        game.Server("custom 474 i:1 i:2 s:award.png");
        Assert.True(game.Until(() => GameSession.Shown("ScanQRGetAwardPanel/QRCode"), 300), "the award's window opens");
        game.Click("ScanQRGetAwardPanel/close");
        Assert.True(game.Until(() => GameObject.Find("ScanQRGetAwardPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100));
    }
}

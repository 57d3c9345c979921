using UnityEngine;
using Xunit;
using static GameSession;

// The mail job: the mail screen asks the server for the mail count and the first page of mails
// (custom 204), the server answers on custom 448 with two mails, the list shows them, and a touched
// mail's read request is answered with its text, which the screen shows.
[Collection("Game")]
public class MailTests
{
    readonly GameSession game;

    public MailTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheMailScreenListsMailsAndShowsATouchedOne()
    {
        game.MenuButton("Post");
        Assert.NotNull(game.ServerSaid("custom 204 i:2 i:1 i:10", 300));
        game.Server("custom 448 i:1 i:2 i:2");
        game.Server("custom 448 i:2 i:2 i:7 s:m1 s:System l:1420070400 s:Welcome i:0 i:0 i:0 s:m2 s:System l:1420156800 s:Reward i:0 i:0 i:0");
        Assert.True(game.Until(() => TextOrNull("MailPanel/MailsList/Panel/Grid/1/Title") == "Reward", 300), "the mails are listed");
        Assert.Equal("Welcome", TextOrNull("MailPanel/MailsList/Panel/Grid/0/Title"));

        game.Click("MailPanel/MailsList/Panel/Grid/1");
        Assert.NotNull(game.ServerSaid("custom 204 i:7 s:m2", 100));
        game.Server("custom 448 i:7 i:1 s:m2 s:System l:0 l:1420156800 i:0 s:Reward s:Thanks_for_playing! s: s: i:1 i:0");
        Assert.True(game.Until(() => TextOrNull("MailPanel/MailInfo/Text") == "Thanks_for_playing!", 300), "the mail's text is shown");
        Assert.True(GameSession.Shown("MailPanel/MailInfo"));

        game.Click("MailPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("MailPanel") == null, 100), "the mail screen closes");
        game.CloseMenu();
    }

    // Deleting the open mail (custom 204 i:3, answered on custom 448 i:3 with the mail and flag 1)
    // takes its row out, tells so and opens the next mail, now the first row.
    [Fact]
    public void DeletingTheOpenMailShowsTheNextOne()
    {
        game.MenuButton("Post");
        Assert.NotNull(game.ServerSaid("custom 204 i:2 i:1 i:10", 300));
        game.Server("custom 448 i:1 i:3 i:3");
        game.Server("custom 448 i:2 i:3 i:7 s:d1 s:System l:1420070400 s:Old_news i:1 i:0 i:0"
            + " s:d2 s:System l:1420156800 s:Fresh_news i:0 i:0 i:0 s:d3 s:System l:1420243200 s:Last_news i:0 i:0 i:0");
        Assert.NotNull(game.ServerSaid("custom 204 i:7 s:d1", 300));
        game.Server("custom 448 i:7 i:1 s:d1 s:System l:0 l:1420070400 i:0 s:Old_news s:Read_and_done. s: s: i:1 i:0");
        Assert.True(game.Until(() => TextOrNull("MailPanel/MailInfo/Text") == "Read_and_done.", 300), "the first mail is open");

        game.Click("MailPanel/MailInfo/DeleteButton");
        Assert.NotNull(game.ServerSaid("custom 204 i:3 s:d1", 100));
        game.Server("custom 448 i:3 s:d1 i:1");
        Assert.True(game.Until(() => Shown("SystemText/normalText") && Text("SystemText/normalText") == "邮件已删除", 300), "the deletion is told");
        Assert.NotNull(game.ServerSaid("custom 204 i:7 s:d2", 100));
        game.Server("custom 448 i:7 i:1 s:d2 s:System l:0 l:1420156800 i:0 s:Fresh_news s:Next_one_here. s: s: i:1 i:0");
        Assert.True(game.Until(() => TextOrNull("MailPanel/MailInfo/Text") == "Next_one_here.", 300), "the next mail is open");
        Assert.Equal("Fresh_news", TextOrNull("MailPanel/MailInfo/Title"));
        Assert.Equal("Fresh_news", TextOrNull("MailPanel/MailsList/Panel/Grid/0/Title"));
        Assert.Equal("Last_news", TextOrNull("MailPanel/MailsList/Panel/Grid/1/Title"));
        Assert.False(Shown("MailPanel/MailsList/Panel/Grid/2"));

        game.Click("MailPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("MailPanel") == null, 100), "the mail screen closes");
        game.CloseMenu();
    }

    // A mail's attachments: the read answer's capital and items (custom 448 sub-message 7) draw a
    // row each in the attachment strip, and a touched row opens its item's tip; an equipment's
    // (its number the quality) shows its power from its properties (equ_battle_ability).
    [Fact]
    public void AMailsAttachmentsAreDrawnAndATouchedOneShowsItsTip()
    {
        const string Strip = "MailPanel/MailInfo/Attachments/ItemPanel/Container/Grid/";
        game.MenuButton("Post");
        Assert.NotNull(game.ServerSaid("custom 204 i:2 i:1 i:10", 300));
        game.Server("custom 448 i:1 i:1 i:1");
        game.Server("custom 448 i:2 i:1 i:7 s:m3 s:System l:1420243200 s:Gifts i:0 i:1 i:0");
        Assert.NotNull(game.ServerSaid("custom 204 i:7 s:m3", 300));
        game.Server("custom 448 i:7 i:1 s:m3 s:System l:0 l:1420243200 i:0 s:Gifts s:Three_gifts s:CapitalCopper:100 s:Item10001:2,Equip10001:2 i:1 i:0");
        Assert.True(game.Until(() => GameSession.Shown(Strip + "2"), 300), "the attachments are drawn");
        Assert.Null(GameObject.Find(Strip + "3"));
        Assert.Equal("100", Text(Strip + "0/Icon/Count"));
        Assert.Equal("2", Text(Strip + "1/Icon/Count"));

        game.Click(Strip + "1");
        Assert.Equal("[80FF00]小还丹[-]", Text("ItemTipPanel/UIFrame/Name"));
        game.Click("ItemTipPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("ItemTipPanel"));

        const string Tip = "EquipmentTipsPanel/TipPanelObj/";
        game.Click(Strip + "2");
        Assert.Equal("[26C9FF]青铜剑[-]", Text(Tip + "Content/LabelItemName"));
        Assert.Equal("zdl3zdl0zdl0", Text(Tip + "Content/LabelBattlePointValue"));
        game.Click(Tip + "CloseBtn");
        Assert.False(GameSession.Shown("EquipmentTipsPanel"));

        game.Click("MailPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("MailPanel") == null, 100), "the mail screen closes");
        game.CloseMenu();
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The guild duties. On the guild screen of a role in a guild, the donate button opens the donation
// screen (GuildDonatePanel): it asks for the guild info and the donation log (custom 203 i:7, i:23),
// lists the donations of its table (GuildDonate) and sends the one touched (custom 203 i:14 with
// its id); the server's answer (custom 403 sub-message 14) shows the new experience and closes the
// donations. With an impeachment running (custom 403 sub-message 26, state 1) the impeach button
// opens the impeachment screen (GuildImpeachPanel), which asks for its progress (custom 203 i:28),
// shows it (sub-message 34) and sends the vote (custom 203 i:30); the vote's success (sub-message
// 38) closes it. A call to the guild's war (custom 462 i:4) shows the guild help prompt on the
// main screen, which opens GuildJionFightPanel; its answer goes to the server (custom 1127 i:12).
// A guild gift link in the chat opens the guild gifts (GuildItemsPanel), which asks for the list
// (custom 254 i:0), shows it (custom 453) and claims the gift touched (custom 254 i:1 with its id).
[Collection("Game")]
public class GuildDutyTests
{
    const string Donate = "GuildDonatePanel/";
    const string Impeach = "GuildImpeachPanel/ImpeachData/";
    const string Info = "custom 403 i:6 w:Dragons w:Hero i:3 i:12 i:30 i:300 i:1200 w:Welcome i:50 i:100 i:0 i:0 i:1 w:Fight";

    readonly GameSession game;

    public GuildDutyTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void AGuildMemberDonatesAndVotesOnTheImpeachment()
    {
        game.Server("prop GuildName w:Dragons");
        try
        {
            Assert.True(game.Until(() => ObjectManager.mRole.GuildName == "Dragons", 100), "the role joins the guild");
            game.MenuButton("Guid");
            Assert.True(game.Until(() => GameSession.Shown("GuildInfoPanel"), 300), "the guild screen opens");
            Assert.NotNull(game.ServerSaid("custom 203 i:26", 100));
            game.Server(Info);
            game.Server("custom 403 i:26 i:1 i:3");
            Assert.True(game.Until(() => TextOrNull("GuildInfoPanel/infoContainer/labname") == "Dragons", 300), "the guild's name shows");

            game.Click("GuildInfoPanel/infoContainer/donate");
            Assert.True(game.Until(() => GameSession.Shown("GuildDonatePanel"), 100), "the donation screen opens");
            Assert.False(GameSession.Shown("GuildInfoPanel"));
            Assert.NotNull(game.ServerSaid("custom 203 i:23", 100));
            game.Server("custom 403 i:23 i:1 i:4 l:1577836800 w:Aria,1000");
            game.Server(Info);
            Assert.True(game.Until(() => TextOrNull(Donate + "center/exp") == "300/1200", 100), "the guild's experience shows");
            Assert.Contains("Aria", TextOrNull(Donate + "up/donateDesc"));
            Assert.Equal("捐献1000铜钱", TextOrNull(Donate + "down/ScrollView/Grid/0/Cost"));
            game.Click(Donate + "down/ScrollView/Grid/0/Donate");
            Assert.NotNull(game.ServerSaid("custom 203 i:14 i:1", 100));
            game.Server("custom 403 i:14 i:1 i:3 i:320 i:1200 i:60 i:100");
            Assert.True(game.Until(() => TextOrNull(Donate + "center/exp") == "320/1200", 100), "the donation shows");
            Assert.False(GameObject.Find(Donate + "down/ScrollView/Grid/1/Donate").GetComponent<UIButton>().isEnabled);
            game.Click(Donate + "back/closeBtn");
            Assert.True(game.Until(() => GameSession.Shown("GuildInfoPanel") && !GameSession.Shown("GuildDonatePanel"), 100), "back to the guild screen");
            Assert.NotNull(game.ServerSaid("custom 203 i:26", 100));
            game.Server("custom 403 i:26 i:1 i:3");
            game.Server(Info.Replace("i:12 i:30", "i:13 i:30"));
            Assert.True(game.Until(() => TextOrNull("GuildInfoPanel/infoContainer/memberlab") == "13/30", 300), "the guild shows again");

            game.Click("GuildInfoPanel/infoContainer/Impeach");
            Assert.True(game.Until(() => GameSession.Shown("GuildImpeachPanel"), 100), "the impeachment screen opens");
            Assert.NotNull(game.ServerSaid("custom 203 i:28", 100));
            game.Server("custom 403 i:34 w:Bob w:Ann i:5 i:3600 i:20 i:0");
            Assert.True(game.Until(() => GameSession.Shown(Impeach + "responseBtn"), 100), "the impeachment shows");
            Assert.Equal("Bob", TextOrNull(Impeach + "initiatorLbl"));
            Assert.Equal("5/20", TextOrNull(Impeach + "responseNumLbl"));
            game.Click(Impeach + "responseBtn");
            Assert.NotNull(game.ServerSaid("custom 203 i:30", 100));
            game.Server("custom 403 i:38");
            Assert.True(game.Until(() => !GameSession.Shown("GuildImpeachPanel"), 100), "the vote closes the impeachment screen");

            game.Click("GuildInfoPanel/back/closeBtn");
            Assert.True(game.Until(() => !GameSession.Shown("GuildInfoPanel"), 100), "the guild screen closes");
        }
        finally
        {
            game.Server("prop GuildName w:");
            game.Until(() => ObjectManager.mRole.GuildName == "", 100);
            game.CloseMenu();
        }
    }

    [Fact]
    public void TheGuildsCallForHelpIsAnswered()
    {
        const string Prompt = "PlayerMainViewPanel/FunctionPromptUnit/guildHelp";
        game.Server("custom 462 i:4");
        Assert.True(game.Until(() => GameSession.Shown(Prompt), 100), "the guild help prompt shows");
        game.Click(Prompt);
        Assert.True(game.Until(() => GameSession.Shown("GuildJionFightPanel"), 100), "the call for help opens");
        Assert.False(GameSession.Shown(Prompt));
        game.Click("GuildJionFightPanel/OK");
        Assert.NotNull(game.ServerSaid("custom 1127 i:12 i:1", 100));
        Assert.True(game.Until(() => !GameSession.Shown("GuildJionFightPanel"), 100), "the call for help closes");
    }

    [Fact]
    public void AGuildGiftLinkInTheChatOpensTheGuildGifts()
    {
        const string Rows = "GuildItemsPanel/RoleView/Grid/";
        game.Click("PlayerMainViewPanel/ChatUnit/chatbutton");
        Assert.True(game.Until(() => GameSession.Shown("ChatPanel"), 60), "the chat opens");
        game.Server("custom 2 i:2 i:0 w:[[url=6,0,0]军团礼物[/url]]Aria为军团成员发放了礼物 w:Aria w:Qin s: i:1 i:20 l:0 i:0");
        GameObject line = null;
        Assert.True(game.Until(() => (line = ChatLine("军团礼物")) != null, 150), "the gift's line shows");
        // A finger on the line's first words, the link.
        UILabel text = line.GetComponent<ChatItem>().LabelText.labelText;
        Vector4 box = text.drawingDimensions;
        RaycastHit hit = new RaycastHit();
        hit.point = text.transform.TransformPoint(new Vector3(box.x + 30, box.w - 4, 0));
        Assert.True(UICamera.Press(line, true));
        UICamera.lastHit = hit;
        Assert.True(UICamera.Press(line, false));
        Assert.True(game.Until(() => GameSession.Shown("GuildItemsPanel"), 100), "the guild gifts open");
        Assert.NotNull(game.ServerSaid("custom 254 i:0", 100));
        game.Server("custom 453 i:0 i:1 i:7 w:Aria s:Item10001,2 i:3 i:0");
        Assert.True(game.Until(() => TextOrNull(Rows + "0/State") == "可领取", 100), "the gift shows");
        game.Click(Rows + "0");
        Assert.NotNull(game.ServerSaid("custom 254 i:1 i:7", 100));
        game.Server("custom 453 i:1 i:1 i:7 s:Item10001,2");
        Assert.True(game.Until(() => TextOrNull(Rows + "0/State") == "已领取", 100), "the gift is claimed");
        game.Click("GuildItemsPanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("GuildItemsPanel"), 100), "the guild gifts close");
        // The gifts took the chat's place.
        Assert.False(GameSession.Shown("ChatPanel"));
    }

    // The shown line of the chat screen whose text holds text.
    static GameObject ChatLine(string text)
    {
        GameObject grid = GameObject.Find("ChatPanel/component/ChatScrollView/Grid");
        foreach (ChatItem item in grid.GetComponentsInChildren<ChatItem>())
        {
            if (item.gameObject.activeInHierarchy && item.LabelText.text.Contains(text))
            {
                return item.gameObject;
            }
        }
        return null;
    }
}

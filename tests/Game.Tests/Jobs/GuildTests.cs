using UnityEngine;
using Xunit;
using static GameSession;

// The guild job: the main screen's Guild button opens the guild list for a role without a guild
// (GuildName empty). The list asks the server for page 0 (custom 203, sub-message 1), shows the
// rows of the virtual table "GuildList" the server answers (custom 3), and a row's apply button
// sends the application (custom 203, sub-message 3, with the name); the server's answer (custom
// 403, SC_GUILD_APPLY_RESULT) turns the button into "cancel". With a GuildName the same button
// opens the guild's own screen, which shows the guild info the server answers (SC_GUILD_GUILD_INFO),
// its log button the guild's log the server answers (SC_GUILD_LOG), and its shop tab the guild
// shop's list (SC_GUILD_SHOP_LIST), whose exchange view buys (custom 203, sub-message 18); its
// members' and applicants' tabs list the answers, and an applicant is agreed to (sub-message 5).
[Collection("Game")]
public class GuildTests
{
    readonly GameSession game;

    public GuildTests(GameSession game)
    {
        this.game = game;
    }
    const string Rows = "GuildListPanel/ScrollView/UIGrid/";
    const string Log = "GuildInfoPanel/infoContainer/GuildLog/ScrollView/Grid/";
    const string Shop = "GuildInfoPanel/shopContainer/ScrollView/Grid/";
    const string Exchange = "GuildInfoPanel/shopContainer/ExChangeView/";
    const string Members = "GuildInfoPanel/MemberContainer/ScrollView/Grid/";
    const string Applicants = "GuildInfoPanel/AgreeContainer/ScrollView/Grid/";

    void TouchGuildButton()
    {
        game.MenuButton("Guid");
    }

    [Fact]
    public void TheGuildListShowsTheServersGuildsAndApplies()
    {
        TouchGuildButton();
        Assert.True(game.Until(() => GameSession.Shown("GuildListPanel"), 300), "the guild list opens");
        Assert.NotNull(game.ServerSaid("custom 203 i:1 i:0", 100));
        // Rows: rank, name, level, captain, captain level, max members, members, applied, declaration.
        game.Server("custom 3 s:GuildList i:2 i:1 w:Dragons i:3 w:Bob i:40 i:30 i:12 i:0 w:Fight i:5 w:Owls i:1 w:Ann i:20 i:30 i:3 i:0 w:");
        Assert.True(game.Until(() => TextOrNull(Rows + "1/Name") != null, 300), "the list shows two guilds");
        Assert.Equal("Dragons  Lv.3", TextOrNull(Rows + "0/Name"));
        Assert.Equal("12/30", TextOrNull(Rows + "0/Num"));
        Assert.Equal("<5", TextOrNull(Rows + "1/RankNum"));

        game.Click(Rows + "0/Apply");
        Assert.NotNull(game.ServerSaid("custom 203 i:3 w:Dragons", 100));
        game.Server("custom 403 i:2 i:1 w:Dragons");
        Assert.True(game.Until(() => TextOrNull(Rows + "0/Apply/Label") == TextManager.GetUIString("UI20309"), 300), "the apply button offers to cancel");

        game.Click("GuildListPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("GuildListPanel"), 100), "the guild list closes");
        game.CloseMenu();
    }

    [Fact]
    public void ARoleInAGuildSeesItsGuildsInfo()
    {
        game.Server("prop GuildName w:Dragons");
        try
        {
            Assert.True(game.Until(() => ObjectManager.mRole.GuildName == "Dragons", 100), "the role joins the guild");
            TouchGuildButton();
            Assert.True(game.Until(() => GameSession.Shown("GuildInfoPanel"), 300), "the guild screen opens");
            Assert.NotNull(game.ServerSaid("custom 203 i:7", 100));
            // Name, captain, level, members, max members, exp, max exp, notice, contribution, max
            // contribution, applicants, own position, rank, declaration.
            game.Server("custom 403 i:6 w:Dragons w:Hero i:3 i:12 i:30 i:300 i:1200 w:Welcome i:50 i:100 i:0 i:0 i:1 w:Fight");
            Assert.True(game.Until(() => TextOrNull("GuildInfoPanel/infoContainer/labname") == "Dragons", 300), "the guild's name shows");
            Assert.Equal("12/30", TextOrNull("GuildInfoPanel/infoContainer/memberlab"));

            // The log asks for its first page (custom 203 i:22 i:-1) and lists the answer's entries
            // (SC_GUILD_LOG: page, count, then type, time and text each): a join and a promotion.
            game.Click("GuildInfoPanel/infoContainer/log");
            Assert.NotNull(game.ServerSaid("custom 203 i:22 i:-1", 100));
            game.Server("custom 403 i:22 i:0 i:2 i:1 l:1765000000 w:Aria i:9 l:1765003600 w:Aria,2");
            Assert.True(game.Until(() => TextOrNull(Log + "1/Label") != null, 100), "the log lists two entries");
            Assert.EndsWith(" Aria加入了军团", Text(Log + "0/Label"));
            Assert.EndsWith(" Aria升为长老", Text(Log + "1/Label"));
            game.Click("GuildInfoPanel/infoContainer/GuildLog/BG/ClosedBtn");
            Assert.False(GameSession.Shown("GuildInfoPanel/infoContainer/GuildLog"));

            // The shop tab asks for the list (custom 203 i:17) and shows the answer (SC_GUILD_SHOP_LIST:
            // count, then index, item, cost, bought, left and unlock level each); a row above the
            // guild's level 3 shows its lock. Two of 20 are bought from 50 contribution (a third
            // would cost too much), and the answer (SC_GUILD_BUY_ITEM_RESULT) leaves 10.
            game.Click("GuildInfoPanel/tab/tab3");
            Assert.NotNull(game.ServerSaid("custom 203 i:17", 100));
            game.Server("custom 403 i:17 i:2 i:0 s:Item10001 i:20 i:0 i:5 i:1 i:1 s:Item10001 i:30 i:0 i:3 i:9");
            Assert.True(game.Until(() => TextOrNull(Shop + "1/Lock") != null, 100), "the shop lists two rows");
            Assert.Equal("5", Text(Shop + "0/LimitNum"));
            Assert.Equal("军团9级解锁", Text(Shop + "1/Lock"));
            Assert.False(GameSession.Shown(Shop + "1/ExchangeBtn"));
            game.Click(Shop + "0/ExchangeBtn");
            game.Click(Exchange + "addBtn");
            game.Click(Exchange + "addBtn");
            Assert.Equal("40", Text(Exchange + "costNum"));
            game.Click(Exchange + "okBtn");
            Assert.NotNull(game.ServerSaid("custom 203 i:18 i:0 i:2", 100));
            game.Server("custom 403 i:18 i:1 i:0 s:Item10001 i:2 i:3 i:10");
            Assert.True(game.Until(() => Text(Shop + "0/LimitNum") == "3", 100), "the row shows what is left");
            Assert.Equal("10", Text("GuildInfoPanel/shopContainer/num"));

            // The members tab (custom 203 i:8) lists the answer's page (SC_GUILD_MEMBER_LIST), the
            // applicants' tab (custom 203 i:9) its applicants (SC_GUILD_APPLY_LIST), one agreed to.
            game.Click("GuildInfoPanel/tab/tab2");
            Assert.NotNull(game.ServerSaid("custom 203 i:8", 100));
            game.Server("custom 403 i:7 i:1 i:0 i:1 i:2 w:Aria i:2 i:28 i:2 i:20 i:100 i:700 i:0 i:50");
            Assert.True(game.Until(() => TextOrNull(Members + "0/Name") == LabelTool.BlueString("Aria"), 100), "the members show");
            Assert.Equal("20/100", Text(Members + "0/Contribution"));
            game.Click("GuildInfoPanel/tab/tab5");
            Assert.NotNull(game.ServerSaid("custom 203 i:9", 100));
            game.Server("custom 403 i:8 i:1 w:Dara i:1 i:20 i:1 i:300");
            Assert.True(game.Until(() => TextOrNull(Applicants + "0/Name") == "Dara", 100), "the applicants show");
            // A button ignores touches for 10 s from its last (at first, from the game's start).
            game.Until(() => Time.realtimeSinceStartup >= 10, 300);
            game.Click(Applicants + "0/AgreeBtn");
            Assert.NotNull(game.ServerSaid("custom 203 i:5 w:Dara", 100));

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
}

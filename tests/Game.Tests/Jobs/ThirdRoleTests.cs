/*
 * Each test drives the client through the shared GameSession in the same way. It clicks or opens a
 * screen, waits with Until for the UI to react, checks the request the client sent with
 * ServerSaid, and then feeds the server's answer with Server. All tests in the "Game" collection
 * share one session, so each test ends by closing what it opened or removing what it added. That
 * leaves the main screen, the target and the role's buffs as they were for the next test.
 */
using UnityEngine;
using Xunit;
using static GameSession;

// Another role's view: on the nation war kill board of RankPanel (custom 201 answers its page), a
// row's look button opens ThirdRoleViewPanel, whose tabs ask the server for that role (custom 14
// i:9 with the name), its pets (i:10) and its mounts (i:11); the answers (custom 24: kind, chunks,
// chunk, then the data) show the role's name, level, HP and worn weapon, the pets of pet_main with
// the role's level and the mounts of ride with theirs. A guild boss the server puts in view (a
// GuildTeamBoss of the NPC table, guild_building_devil_config's boss) and makes the target
// (LastObject) lists the buffs of its buff_list_rec on a touch of the target frame's buffs, which
// opens the list only while the role holds a buff of its own.
[Collection("Game")]
public class ThirdRoleTests
{
    /// <summary>
    /// Path prefix for the labels of the role page of ThirdRoleViewPanel.
    /// </summary>
    const string Role = "ThirdRoleViewPanel/OtherRoleInfoPanel/RoleInfo/";

    readonly GameSession game;

    public ThirdRoleTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void ARankedRoleShowsItsEquipmentPetsAndMounts()
    {
        game.MenuButton("List");
        // The rank screen gets a longer wait than the other screens here.
        Assert.True(game.Until(() => GameSession.Shown("RankPanel"), 300));
        game.Click("RankPanel/TabScrollView/VerticalTab/tab4");
        Assert.NotNull(game.ServerSaid("nationwar_kill_rank", 100));
        // The answer carries one row, the role Rival at level 45, whose look button the next steps
        // use.
        game.Server("custom 201 i:1 i:21 s:nationwar_kill_rank i:100 i:0 i:1 i:8 i:1 i:1 w:Rival i:1 i:1 i:1 i:45 i:1");
        Assert.True(game.Until(() => GameSession.Shown("RankPanel/scrollView/grid/0/look"), 300), "the board lists Rival");

        game.Click("RankPanel/scrollView/grid/0/look");
        Assert.True(game.Until(() => GameSession.Shown("ThirdRoleViewPanel"), 100), "the role's view opens");
        Assert.NotNull(game.ServerSaid("custom 14 i:9 w:Rival", 100));
        // Until the role's answer arrives, the view has no role data to show.
        game.Server("custom 24 i:9 i:1 i:0 i:0 i:0 i:0 i:5 i:2 s:Name w:Rival s:Level i:45 s:Job i:1 s:HP i:800 s:MaxHP i:1000"
            + " i:0 i:1 i:12 s:Equip10002 i:0 i:3 i:500 i:0 s: i:0 i:0 i:0 i:5 s: s: i:0 i:0 i:5");
        // Both conditions are needed: the name label can be shown before the answer fills it with
        // "Rival".
        Assert.True(game.Until(() => GameSession.Shown(Role + "Name") && Text(Role + "Name") == "Rival", 100), "the role shows");
        Assert.Equal("LV.45", Text(Role + "Level"));
        Assert.Equal("800/1000", Text("ThirdRoleViewPanel/OtherRoleInfoPanel/Attribution/Bars/HPBar/Value"));
        Assert.Equal("Lv.30", Text(Role + "Equipments/Slot0/StrLv/Label"));

        game.Click("ThirdRoleViewPanel/tab/tab2");
        Assert.NotNull(game.ServerSaid("custom 14 i:10 w:Rival", 100));
        game.Server("custom 24 i:10 i:1 i:0 i:0 i:0 i:0 i:0 i:0 s:Pet10002 i:15 i:1 i:0 i:0 i:0 f:0 i:1 i:0 i:0 i:0 i:0 i:0 s:");
        const string Pets = "ThirdRoleViewPanel/PetPanel/Main/LeftPart/Tab/UIGrid/";
        Assert.True(game.Until(() => GameSession.Shown(Pets + "0/Level"), 100), "the owned pet shows");
        Assert.Contains("火麒麟", Text(Pets + "0/Name"));
        // The raw text of UINumLabel is compared, not a rendered string.
        Assert.Equal("lv1lv5", GameObject.Find(Pets + "0/Level/LevelLabel").GetComponent<UINumLabel>().text);

        game.Click("ThirdRoleViewPanel/tab/tab3");
        Assert.NotNull(game.ServerSaid("custom 14 i:11 w:Rival", 100));
        game.Server("custom 24 i:11 i:1 i:0 i:0 i:0 i:0 i:0 i:13 s:Ride10001 i:0 i:0 i:7 i:1 i:0 i:1 i:2 i:0 i:0 i:0 s: s:");
        const string Mounts = "ThirdRoleViewPanel/MountsPanel/LeftPart/Tab/UIGrid/";
        Assert.True(game.Until(() => GameSession.Shown(Mounts + "0/Level"), 100), "the mount shows");
        Assert.Equal("lv7", GameObject.Find(Mounts + "0/Level/LevelLabel").GetComponent<UINumLabel>().text);

        // Screens close in reverse order, rank screen last, so the menu is left as MenuButton
        // found it.
        game.Click("ThirdRoleViewPanel/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("ThirdRoleViewPanel"), 100), "the role's view closes");
        game.Click("RankPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("RankPanel"), 300));
        game.CloseMenu();
    }

    [Fact]
    public void ATouchOnAGuildBosssBuffsListsTheBosssBuffs()
    {
        const string Npc = "PlayerMainViewPanel/ThirdRoleUnit/Npc";
        const string Rows = "BuffIntroductionPanel/offset/AssistScroll/Grid/";
        // The boss is placed two units from the role so that it is in view; only x and z go into
        // the message.
        Vector3 at = ObjectManager.mRole.Position + new Vector3(2, 0, 0);
        // Both boss buffs get the server's current ticks as their add time and 600000 as their
        // life time.
        long now = GameDefine.ServerNowTicks();
        game.Server(string.Format("add 300-12 {0} {1} Type=i:4 Config=s:boss_wolfking Script=s:GuildTeamBoss HP=l:5000 MaxHP=l:5000 Level=i:25"
            + " @buff_list_rec 4 i:1 s:buff_rage l:{2} i:600000 i:2 s:buff_stoneskin l:{2} i:600000", at.x, at.z, now));
        // Gives the role a buff of its own, without which the touch on the target's buffs would
        // open no list.
        game.Server("viewadd 8 1 900-1 Config=s:buff_bless LifeTime=i:600000 AddTime=l:1");
        game.Server("prop LastObject o:300-12");
        // Waiting for the role's buff count of 1 makes sure the touch comes after the buff is
        // applied.
        Assert.True(game.Until(() => GameSession.Shown(Npc) && Instance.Get<BufferManager>().roleBufferList.Count == 1, 30), "the boss is the target and the role has its buff");
        Assert.Equal("[FF2F1E]狼王[-]", Text(Npc + "/Name"));

        game.Click(Npc + "/BuffMenuClick");
        // No wait: the list is expected the moment the touch is handled.
        Assert.True(GameSession.Shown(Rows + "1"), "the boss's buffs are listed");
        Assert.Equal("狂怒", Text(Rows + "0/Name"));
        Assert.Equal("石肤", Text(Rows + "1/Name"));
        // Exactly two rows, one for each buff of the boss's buff_list_rec.
        Assert.False(GameSession.Shown(Rows + "2"));

        // A second touch on the same spot closes the list.
        game.Click(Npc + "/BuffMenuClick");
        Assert.True(game.Until(() => GameObject.Find("BuffIntroductionPanel") == null, 10), "the list closes");
        // The target is cleared before the boss is removed. The wait below then checks that the
        // frame, the object and the role's buff are all gone before the next test.
        game.Server("prop LastObject o:0-0");
        game.Server("remove 300-12");
        game.Server("viewremove 8 1");
        Assert.True(game.Until(() => !GameSession.Shown(Npc) && ObjectManager.FindObject(SysUtils.ObjectID.FromString("300-12")) == null
            && Instance.Get<BufferManager>().roleBufferList.Count == 0, 30), "the boss, the frame and the role's buff go");
    }

    [Fact]
    public void ABosssLinkedHpShowsAgainOnceItRises()
    {
        const string Gemini = "PlayerMainViewPanel/ThirdRoleUnit/Npc/GeminiNpc";
        const string Linked = Gemini + "/GeminiHp/HP";
        Vector3 at = ObjectManager.mRole.Position + new Vector3(2, 0, 0);
        // The linked form is switched on with a linked HP of 0 out of 400.
        game.Server(string.Format("add 300-13 {0} {1} Type=i:4 Config=s:boss_wolfking Script=s:GuildTeamBoss HP=l:5000 MaxHP=l:5000 Level=i:25"
            + " ShowLinkHP=i:1 LinkHP=l:0 LinkMaxHP=l:400", at.x, at.z));
        game.Server("prop LastObject o:300-13");
        Assert.True(game.Until(() => GameSession.Shown(Gemini), 30), "the boss is the target with its linked form");
        // At 0 the linked HP bar stays hidden even though the linked form shows.
        Assert.False(GameSession.Shown(Linked), "no linked HP while it is 0");

        // A later change to the single property LinkHP is enough to show the bar, with 300/400 as
        // its text.
        game.Server("objprop 300-13 LinkHP l:300");
        Assert.True(game.Until(() => GameSession.Shown(Linked) && Text(Linked) == "300/400", 30), "the linked HP shows once it rises");

        // Cleanup follows the same order as in the buff test: target first, then the object.
        game.Server("prop LastObject o:0-0");
        game.Server("remove 300-13");
        Assert.True(game.Until(() => !GameSession.Shown("PlayerMainViewPanel/ThirdRoleUnit/Npc")
            && ObjectManager.FindObject(SysUtils.ObjectID.FromString("300-13")) == null, 30), "the boss and the frame go");
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The prompts the server opens: a finished achievement (system info 8) shows its name
// (AchievementMainPrompt) until its tween ends; new items (custom 607, 1) list the items
// (NewItemsPrompt); the anti-addiction notice (custom 32, 2: seconds online) tells the time online
// (SystemIndulgePromptPanel); a claimed achievement award (custom 440, 2) shows its items one by
// one (AchievementPrompt); and the main screen's award icon, shown while the role has pending
// gifts (eai_gift_rec), lists them (SpecialItemsPrompt), and claiming one after the confirmation
// sends its id (custom 552 i:0) and waits for the server's answer (custom 1102). The main screen's
// prompt bar shows the buttons the server opens: the black store's (custom 207) opens the black
// store (custom 105 i:3 i:5) and goes; the treasure team's (custom 461 i:5) asks to dig (custom
// 262 i:4). The server's glory level-up on the role (custom 10 with the role, Glory_Level_Up, the
// level reached and the one before) tells the HP, attack and defence gained (glory_level_prop).
[Collection("Game")]
public class PromptTests
{
    readonly GameSession game;

    public PromptTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void AFinishedAchievementIsAnnouncedUntilItsTweenEnds()
    {
        game.Server("custom 1 i:8 s: s:101");
        Assert.True(game.Until(() => GameSession.Shown("AchievementMainPrompt"), 300));
        Assert.Equal("初出茅庐", Text("AchievementMainPrompt/offset/Contain/Title"));
        Assert.True(game.Until(() => GameObject.Find("AchievementMainPrompt") == null, 150), "the prompt closes");
    }

    /// <summary>Whether one of the tips' lines (SystemText's Forge) reads text.</summary>
    static bool TipShows(string text)
    {
        return GameSession.LabelShows("SystemText/Forge", text);
    }

    [Fact]
    public void AGloryLevelUpTellsTheHpAttackAndDefenceGained()
    {
        string role = ObjectManager.mRole.mstrIdent.ToString();
        // glory level 3 over level 2
        game.Server("custom 10 o:" + role + " s:Glory_Level_Up s:3 s:2");
        Assert.True(game.Until(() => TipShows("[35D700]生命  +  140[-]") && TipShows("[35D700]攻击  +  28[-]") && TipShows("[35D700]防御  +  14[-]"), 60), "the gains show");
        // the first level, with none before, tells its whole values
        game.Server("custom 10 o:" + role + " s:Glory_Level_Up s:1");
        Assert.True(game.Until(() => TipShows("[35D700]生命  +  100[-]") && TipShows("[35D700]攻击  +  20[-]") && TipShows("[35D700]防御  +  10[-]"), 60), "the first level's values show");
    }

    [Fact]
    public void NewItemsAreListedAndTheSureButtonCloses()
    {
        game.Server("custom 607 i:1 i:1 s:Item10001 s:900-9 i:3 i:0 s:Box10001 i:1");
        Assert.True(game.Until(() => GameSession.Shown("NewItemsPrompt"), 300));
        Assert.Equal("3", Text("NewItemsPrompt/RoleView/Grid/0/num"));
        Assert.False(GameSession.Shown("NewItemsPrompt/open"));
        game.Click("NewItemsPrompt/sure");
        Assert.True(game.Until(() => GameObject.Find("NewItemsPrompt") == null, 100));
    }

    [Fact]
    public void TheTimeOnlineIsToldAndTheNoticeCloses()
    {
        game.Server("custom 32 i:2 i:5430");
        Assert.True(game.Until(() => GameSession.Shown("SystemIndulgePromptPanel"), 300));
        Assert.Equal("您已在线1小时30分钟，请注意休息", Text("SystemIndulgePromptPanel/content"));
        Assert.Equal("提示", Text("SystemIndulgePromptPanel/back4/title"));
        game.Click("SystemIndulgePromptPanel/sure");
        Assert.True(game.Until(() => GameObject.Find("SystemIndulgePromptPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void AClaimedAchievementAwardShowsItsItems()
    {
        const string Rows = "AchievementPanel/Controll/scrollView/grid/";
        game.MenuButton("Achievement");
        Assert.True(game.Until(() => GameSession.Shown("AchievementPanel"), 300));
        game.Server("custom 440 i:1 i:0 i:1 i:1 i:1 s:101 i:1 i:10 i:10 i:2 s:1");
        Assert.True(game.Until(() => GameSession.Shown(Rows + "0"), 300));
        game.Click(Rows + "0/getBtn");
        Assert.NotNull(game.ServerSaid("custom 242 i:2 s:101", 100));

        game.Server("custom 440 i:2 i:0 s: s:Item10001:2");
        Assert.True(game.Until(() => GameSession.Shown("AchievementPrompt"), 300));
        Assert.Equal("2", Text("AchievementPrompt/Sprite/Solt0/num"));
        Assert.True(game.Until(() => GameObject.Find("AchievementPrompt") == null, 100), "the prompt closes");

        game.Click("AchievementPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("AchievementPanel"), 300));
        game.CloseMenu();
    }

    [Fact]
    public void APendingGiftIsListedAndClaimed()
    {
        const string Row = "SpecialItemsPrompt/RoleView/Grid/0/";
        // The gift button shows when the role enters a scene with gifts in the record
        // (TempPackContainer.Init); after a role's re-entry the rows may come after it, so the test
        // enters the scene anew.
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSession.Shown("PlayerMainViewPanel/Pack/AwardPack"), 200));
        game.Click("PlayerMainViewPanel/Pack/AwardPack");
        Assert.True(game.Until(() => GameSession.Shown("SpecialItemsPrompt"), 300));
        Assert.Equal("小还丹", Text(Row + "name"));
        Assert.Equal("2", Text(Row + "icon/num"));

        game.Click(Row + "getBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 100));
        Assert.Equal("确定领取这件物品吗？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 552 i:0 i:7", 100));
        Assert.True(game.Until(() => GameSession.Shown("SpecialItemsWaitPanel"), 100));

        game.Server("recdel eai_gift_rec 0");
        game.Server("custom 1102 i:0");
        Assert.True(game.Until(() => GameObject.Find("SpecialItemsWaitPanel") == null, 100), "the wait ends");
        Assert.False(GameSession.Shown(Row));
        Assert.False(GameSession.Shown("PlayerMainViewPanel/Pack/AwardPack"));
        game.Click("SpecialItemsPrompt/close");
        Assert.True(game.Until(() => GameObject.Find("SpecialItemsPrompt") == null, 100));
    }

    [Fact]
    public void ThePromptBarsBlackStoreAndTreasureTeamSendTheirRequests()
    {
        const string Bar = "PlayerMainViewPanel/FunctionPromptUnit/";
        game.Server("custom 207");
        Assert.True(game.Until(() => GameSession.Shown(Bar + "blackstore"), 100), "the black store's prompt shows");
        game.Click(Bar + "blackstore");
        Assert.True(game.Until(() => GameSession.Shown("EquipmenetShopPanel"), 100));
        Assert.NotNull(game.ServerSaid("custom 105 i:3 i:5", 100));
        Assert.Equal("黑市", Text("EquipmenetShopPanel/Title"));
        Assert.False(GameSession.Shown(Bar + "blackstore"));
        game.Click("EquipmenetShopPanel/BG/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("EquipmenetShopPanel"), 100));

        game.Server("custom 461 i:5");
        Assert.True(game.Until(() => GameSession.Shown(Bar + "treasurySeeking"), 100), "the treasure team's prompt shows");
        game.Click(Bar + "treasurySeeking");
        Assert.NotNull(game.ServerSaid("custom 262 i:4", 100));
        // the treasure hunt's end takes the prompt away
        game.Server("custom 461 i:8");
        Assert.True(game.Until(() => !GameSession.Shown(Bar + "treasurySeeking"), 100));
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The settings' sub-screens and the small screens the others open. The settings' language button
// opens SelectLanguagePanel with the languages of Local/Config/Language (those whose data ships),
// the current one checked; touching it asks nothing. A screen's help button
// opens HelpPanel with its GuideHelp text. A pet without its activation items offers the ways to
// get them (LinkTipPanel, from the Link table), whose touched way opens its screen and closes the
// pet screen. The server's revive countdown (custom 2011, R2C_NVNWAR_WAIT_FOR_REVIVE) shows
// CountDownPanel, which closes itself at zero. A message of the GM service (the server's gmcc)
// opens GMCCPanel with the topics it names; a touched topic is sent to the GM (custom 2) and the
// GM's answers show as the conversation's bubbles. In a scene whose mode AutoBroadcastInfo lists
// (the nation war's, 14) the main screen shows AutoBroadcastPanel, whose orders are sent (custom
// 114 i:1 with the order's index).
[Collection("Game")]
public class SettingsSubScreenTests
{
    readonly GameSession game;

    public SettingsSubScreenTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheLanguageButtonOffersTheShippedLanguages()
    {
        const string Rows = "SelectLanguagePanel/scrollView/grid/";
        game.MenuButton("Set");
        Assert.True(game.Until(() => GameSession.Shown("SystemSettingPanel"), 300));
        game.Click("SystemSettingPanel/BtnPanel/ScrollView/GiftBtn");
        Assert.True(game.Until(() => GameSession.Shown(Rows + "0"), 100), "the languages show");
        Assert.Null(GameObject.Find("SystemSettingPanel"));
        Assert.Equal("简体中文", Text(Rows + "0/Label"));
        Assert.True(GameObject.Find(Rows + "0/Toggle").GetComponent<UIToggle>().value);
        // Only the languages whose data ships are offered; the one in use asks nothing.
        Assert.Null(GameObject.Find(Rows + "1"));
        game.Click(Rows + "0");
        Assert.False(GameSession.Shown("SystemPrompt"));
        Assert.Equal("China", PlayerPrefs.GetString("GameLanguage", "China"));

        // The language screen took the settings' place: closing it goes back to the main screen.
        game.Click("SelectLanguagePanel/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("SelectLanguagePanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
        game.CloseMenu();
    }

    [Fact]
    public void AHelpButtonShowsItsText()
    {
        game.MenuButton("Nation");
        Assert.True(game.Until(() => GameSession.Shown("NationInfoPanel"), 100));
        game.Click("NationInfoPanel/VerticalTab/tab1");
        game.Click("NationInfoPanel/FunctionPanels/InfoPanel/help");
        Assert.True(game.Until(() => GameSession.Shown("HelpPanel"), 100), "the help opens");
        Assert.Equal("国家说明", Text("HelpPanel/back4/title"));
        Assert.Equal("国家由国王治理，国民可参与选举、国战与国家活动。", Text("HelpPanel/panel/content"));

        game.Click("HelpPanel/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("HelpPanel"), 100));
        game.Click("NationInfoPanel/back/closeBtn");
        Assert.True(game.Until(() => !GameSession.Shown("NationInfoPanel"), 100));
        game.CloseMenu();
    }

    [Fact]
    public void TheWaysToGetAnItemOpenTheirScreen()
    {
        const string Ways = "LinkTipPanel/BgFrame/MainPart/LinkScrollView/UIGrid/";
        game.MenuButton("Pet");
        Assert.True(game.Until(() => GameSession.Shown("PetPanel"), 300));
        // The second pet is not owned, and the bag holds too few of its activation items.
        game.Click("PetPanel/Main/LeftPart/Tab/UIGrid/1");
        game.Click("PetPanel/Main/MainPart/ActivateBtn");
        Assert.True(game.Until(() => GameSession.Shown("LinkTipPanel"), 100), "the ways show");
        Assert.Equal("获取途径", Text("LinkTipPanel/BgFrame/MainPart/TitleLabel"));
        Assert.Equal("商城购买", Text(Ways + "0/Des"));
        Assert.Equal("", Text(Ways + "0/DesON"));
        Assert.Equal("击败世界首领", Text(Ways + "1/Des"));
        Assert.Equal("60级开启", Text(Ways + "1/DesON"));

        game.Click(Ways + "0");
        Assert.True(game.Until(() => GameSession.Shown("ShopUIPanel") && !GameSession.Shown("LinkTipPanel"), 300), "the shop opens");
        Assert.False(GameSession.Shown("PetPanel"));
        game.Click("ShopUIPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("ShopUIPanel") && GameSession.Shown("PlayerMainViewPanel"), 300));
        game.CloseMenu();
    }

    [Fact]
    public void TheReviveCountdownCountsToZero()
    {
        game.Server("custom 2011 i:9 i:2");
        Assert.True(game.Until(() => GameSession.Shown("CountDownPanel"), 100), "the countdown shows");
        Assert.Equal("CD2", GameObject.Find("CountDownPanel/Num").GetComponent<UINumLabel>().text);
        Assert.True(game.Until(() => !GameSession.Shown("CountDownPanel"), 120), "the countdown closes at zero");
    }

    [Fact]
    public void TheGMServiceTalksWithThePlayer()
    {
        const string Start = "GMCCPanel/UIRaid/StartUI/";
        game.Server("gmcc GMCC_MSG GM #EXTE#regardRes#1#游戏问题;充值问题;漏洞反馈;投诉#满意;一般;不满意");
        Assert.True(game.Until(() => GameSession.Shown(Start + "GameButton"), 100), "the GM service opens");
        Assert.Equal("游戏问题", Text(Start + "GameButton/Label"));
        Assert.Equal("投诉", Text(Start + "ComplainButton/Label"));

        game.Click(Start + "GameButton");
        Assert.NotNull(game.ServerSaid("custom 2 i:0 w:#EXTE#con#游戏问题", 100));
        Assert.True(GameSession.Shown("GMCCPanel/UIRaid/ConversationUI"));
        game.Server("gmcc GMCC_MSG Ann 请描述你遇到的问题");
        Transform table = GameObject.Find("GMCCPanel/UIRaid/ConversationUI/SavedConversation/Table").transform;
        Assert.True(game.Until(() => table.childCount == 3, 100), "the GM's answer shows");
        UIGridItem bubble = table.GetChild(2).GetComponent<UIGridItem>();
        Assert.Equal("[GM] Ann", ((UILabel)bubble.mScripts[0]).text);
        Assert.Equal("请描述你遇到的问题", ((UILabel)bubble.mScripts[2]).text);

        // The close button goes back to the topics first, then closes.
        game.Click("GMCCPanel/UIFrame/CloseButton");
        Assert.True(GameSession.Shown(Start + "GameButton"));
        game.Click("GMCCPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("GMCCPanel") && GameSession.Shown("PlayerMainViewPanel"), 100));
    }

    [Fact]
    public void TheWarsOrdersAreBroadcast()
    {
        const string Node = "AutoBroadcastPanel/offest/node/";
        game.Server("scene 1004 10 10 SceneMode=i:14 SceneFuncType=s:NationBattleScene");
        Assert.True(game.Until(() => GameSession.Shown(Node + "OrderButton"), 300), "the orders' button shows");
        game.Click(Node + "OrderButton");
        Assert.True(GameSession.Shown(Node + "gridNode/scrollView/grid/2"), "the orders show");
        Assert.Equal("全军进攻！", Text(Node + "gridNode/scrollView/grid/0/Label"));

        game.Click(Node + "gridNode/scrollView/grid/1");
        Assert.NotNull(game.ServerSaid("custom 114 i:1 i:1", 100));
        Assert.True(game.Until(() => !GameSession.Shown(Node + "gridNode"), 30), "the orders close");

        game.LeaveWarScene();
    }
}

using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameSession;

// The runes of the wing screen: its rune tab's preview button opens TotalRunePanel, which lists
// the runes of the role's job (FuwenMain) by quality, each quality under its title; a rune opens
// its tip (RuneTipsPanel); the rune bag tab shows the bag's runes, and a gold one's tip breaks it
// down (custom 312 i:16); a worn rune's tip opens its strengthening (RuneStrengthenPanel) and its
// ruming (RuneRuMingPanel), and both the wing screen and the ruming screen show the ruming suit.
[Collection("Game")]
public class WingRuneTests
{
    readonly GameSession game;

    public WingRuneTests(GameSession game)
    {
        this.game = game;
    }

    /// <summary>The function buttons of the rune tip, by their words.</summary>
    static List<GameObject> TipButtons()
    {
        List<GameObject> buttons = new List<GameObject>();
        foreach (Transform child in GameObject.Find("RuneTipsPanel/BgFrame/ObjParent").transform)
        {
            if (child.name == "TabBtn" && child.gameObject.activeInHierarchy)
            {
                buttons.Add(child.gameObject);
            }
        }
        return buttons;
    }

    void Touch(GameObject button)
    {
        Assert.True(UICamera.Click(button));
        game.Frames(2);
    }

    static string ButtonText(GameObject button)
    {
        return button.transform.Find("Label").GetComponent<UILabel>().text;
    }

    [Fact]
    public void TheRunePreviewListsTheJobsRunesByQuality()
    {
        game.MenuButton("Wing");
        Assert.True(game.Until(() => GameSession.Shown("WingPanel"), 100));
        game.Click("WingPanel/Tabs/RuneTab");
        game.Click("WingPanel/LeftPart/RuneInfo/PreviewBtn");
        Assert.True(GameSession.Shown("TotalRunePanel"));
        const string Table = "TotalRunePanel/BackFrame/ScrollView/QualityTable/";
        Assert.True(game.Until(() => GameSession.Shown(Table + "4/ItemTable/000") && Text(Table + "4/Title") == "紫色符文", 30));
        Assert.Equal("蓝色符文", Text(Table + "3/Title"));
        Assert.True(GameSession.Shown(Table + "3/ItemTable/000"));
        // The other job's rune of quality 4 is not listed.
        Assert.Null(GameObject.Find(Table + "4/ItemTable/001"));

        // A rune of the preview opens its tip (RuneTipsPanel) to look at: its name and the job
        // that wears it.
        game.Click(Table + "3/ItemTable/000");
        Assert.True(GameSession.Shown("RuneTipsPanel"));
        Assert.Equal("[FF26FF]力量符文[-]", Text("RuneTipsPanel/BgFrame/RuneName"));
        Assert.Equal(LabelTool.GreenString(TextManager.GetString("Job1")), Text("RuneTipsPanel/BgFrame/JobLabel"));
        game.Click("RuneTipsPanel/BgFrame/CloseButton");
        Assert.False(GameSession.Shown("RuneTipsPanel"));

        game.Click("TotalRunePanel/Close");
        Assert.False(GameSession.Shown("TotalRunePanel"));

        // The rune bag tab: the bag's runes (Script Fuwen), padded to 25 cells; a rune the server
        // adds shows with its quality and its random property's mark (fuwen_proptery_pack 6121),
        // and opens its tip; taken away, its cell is blank again.
        game.Click("WingPanel/SubTabs/BagTab");
        const string Bag = "WingPanel/Containers/RuneBagExecutor/BagView/Grid/";
        Assert.True(GameSession.Shown(Bag + "24"));
        Assert.Equal(" ", Sprite(Bag + "0/Quality"));
        Assert.Equal("全部套装", Text("WingPanel/Containers/RuneBagExecutor/SiftSuitBtn/Label"));
        game.Server("viewadd 19 3 511-1 Config=s:Fuwen10002 Script=s:Fuwen UniqueID=s:511-1 Amount=i:1 ColorLevel=i:4 BasePackage=i:5000 RandomPackage=i:6121");
        Assert.True(game.Until(() => Sprite(Bag + "0/Quality") == "quality4", 60));
        Assert.Equal("生", Text(Bag + "0/RuneModifyProp/Label"));
        game.Click(Bag + "0");
        Assert.True(GameSession.Shown("RuneTipsPanel"));
        Assert.Equal(LabelTool.Quality("敏捷符文", 4), Text("RuneTipsPanel/BgFrame/RuneName"));
        game.Click("RuneTipsPanel/BgFrame/CloseButton");
        Assert.False(GameSession.Shown("RuneTipsPanel"));
        game.Server("viewremove 19 3");
        Assert.True(game.Until(() => Sprite(Bag + "0/Quality") == " ", 60));

        // A gold rune of the bag (quality 6) offers 分解: its tip shows what breaking two down gives
        // (FuwenMain's Decompose, 5 小还丹 and 2 洗练石 each) beside their icons, and 分解 asks with
        // the yield; confirmed, it sends custom 312 (16, the rune's unique id).
        game.Server("viewadd 19 3 511-2 Config=s:Fuwen10002 Script=s:Fuwen UniqueID=s:511-2 Amount=i:2 ColorLevel=i:6 BasePackage=i:5000 RandomPackage=i:0");
        Assert.True(game.Until(() => Sprite(Bag + "0/Quality") == "quality6", 60));
        game.Click(Bag + "0");
        Assert.Equal("分解获得：10", Text("RuneTipsPanel/BgFrame/Price/PriceLabel"));
        Assert.True(GameSession.Shown("RuneTipsPanel/BgFrame/Price/Decompose"));
        Assert.Equal("4", Text("RuneTipsPanel/BgFrame/Price/PriceLabel(Clone)"));
        List<GameObject> buttons = TipButtons();
        Assert.Equal(new[] { "穿戴", "展示", "分解" }, buttons.ConvertAll(ButtonText));
        Touch(buttons[2]);
        Assert.Equal("分解可获得10个[url=12,Item10001,,小还丹][80FF00][u]小还丹[/u][-][/url],4个[url=12,Item2030001,,洗练石][26C9FF][u]洗练石[/u][-][/url]，是否分解？",
            Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 312 i:16 s:511-2", 60));
        game.Server("viewremove 19 3");
        Assert.True(game.Until(() => Sprite(Bag + "0/Quality") == " ", 60));
        game.Click("WingPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("WingPanel"));
        game.CloseMenu();
    }

    // A worn gold rune (the wing box's place 2, view 15; its strength in wing_system_rec): its slot
    // of the wing's rune tab opens its tip (RuneTipsPanel, worn mode) with its stats at its level
    // (fuwen_proptery_pack), its ruming stats and the worn rune's buttons. Strengthen opens
    // RuneStrengthenPanel with the rune's level, experience and stats now and next (FuwenLevel):
    // strengthening sends custom 312 (1, the place) and the server's answer (613) shows the new
    // level; a next level above the wing's strength level sends nothing. Ruming opens
    // RuneRuMingPanel on that rune with its ruming grade and stat and what a roll takes
    // (RuneRumingConsume): rolling sends custom 312 (17 ruming, the place); the server's better roll
    // (custom 312, 17) is offered to be saved, the screen stays open until it is, saving sends
    // custom 312 (18, the place) and the server's answer (custom 312, 18) offers the next roll; too
    // little copper for it is said and nothing is sent.
    [Fact]
    public void AWornRunesTipOpensItsStrengtheningAndRuming()
    {
        game.Server("viewadd 15 2 510-2 Config=s:Fuwen10002 ColorLevel=i:6 UniqueID=s:510-2 BasePackage=i:5000 RandomPackage=i:0 BattleAbility=i:120 BaptisePackId=i:51013 BaptiseType=i:3");
        game.Server("recadd wing_system_rec i:0 i:0");
        game.Server("recadd wing_system_rec i:5 i:0");
        Assert.True(game.Until(() => Instance.Get<WingDataManager>().GetRuneObjInfoByIndex(2) != null
            && Instance.Get<WingDataManager>().GetRuneRecordByIndex(2) != null, 60));
        game.MenuButton("Wing");
        Assert.True(game.Until(() => GameSession.Shown("WingPanel"), 100));
        game.Click("WingPanel/Tabs/RuneTab");
        // The ruming suit beside the rune tab: the worn runes' ruming properties (51013).
        const string Suit = "WingPanel/Containers/RunePropExecutor/RuMingProp";
        Assert.True(game.Until(() => !GameSession.Shown(Suit), 30));
        game.Click("WingPanel/Containers/RunePropExecutor/btnRuMingSuit");
        Assert.Equal("最小攻击+40", Text(Suit + "/Table/TPRoot/Prop/RuneProp/Prop1"));
        Assert.False(GameSession.Shown(Suit + "/Table/TPRoot/Prop/RuneProp/HasNoneProp"));
        game.Click("WingPanel/Containers/RunePropExecutor/btnRuMingSuit");
        Assert.True(game.Until(() => !GameSession.Shown(Suit), 30));
        const string Slot = "WingPanel/LeftPart/RuneInfo/SlotItems/SlotItem1";
        game.Click(Slot);
        Assert.True(GameSession.Shown("RuneTipsPanel"));
        Assert.Equal("敏捷符文", Text("RuneTipsPanel/BgFrame/RuneName"));
        Assert.Equal("最大攻击+150", Text("RuneTipsPanel/BgFrame/PropTable/BasePropLabel/Prop1"));
        // Its suit's two-piece effect at the suit level of its strength (FuwenSoul, FuwenSoulLevel),
        // greyed while one piece is worn.
        Assert.Equal(WingTool.GetUnEquipRuneColor("生命+200"), Text("RuneTipsPanel/BgFrame/PropTable/SuitPropLabel/SuitInfo/SuitEffect/SuitEffect"));
        List<GameObject> buttons = TipButtons();
        Assert.Equal(new[] { "强化等级", "入命", "卸下符文", "展示" }, buttons.ConvertAll(ButtonText));

        Touch(buttons[0]);
        Assert.False(GameSession.Shown("RuneTipsPanel"));
        Assert.True(GameSession.Shown("RuneStrengthenPanel"));
        Assert.Equal("+5", Text("RuneStrengthenPanel/Level"));
        Assert.Equal("0/600", Text("RuneStrengthenPanel/Exp"));
        Assert.Equal("最大攻击+150", Text("RuneStrengthenPanel/CurProps/Prop1"));
        Assert.Equal("最大攻击+160", Text("RuneStrengthenPanel/NextProps/Prop1"));
        game.Click("RuneStrengthenPanel/StrengthenBtn");
        Assert.NotNull(game.ServerSaid("custom 312 i:1 i:2", 60));
        game.Server("recset wing_system_rec 2 0 i:6");
        game.Server("custom 613 i:1 i:0");
        Assert.True(game.Until(() => Text("RuneStrengthenPanel/Level") == "+6", 60));
        Assert.Equal("最大攻击+170", Text("RuneStrengthenPanel/NextProps/Prop1"));
        // The next level asks for a wing strength level (4) above the role's (3): nothing is sent.
        Assert.Equal(LabelTool.RedString("+4"), Text("RuneStrengthenPanel/NeedWingLevel"));
        game.Click("RuneStrengthenPanel/StrengthenBtn");
        Assert.Null(game.ServerSaid("custom 312 i:1", 30));
        game.Click("RuneStrengthenPanel/close");
        Assert.False(GameSession.Shown("RuneStrengthenPanel"));

        game.Click(Slot);
        Touch(TipButtons()[1]);
        const string Ruming = "RuneRuMingPanel/RightPart/Ruming/";
        Assert.True(GameSession.Shown("RuneRuMingPanel"));
        Assert.Equal(LabelTool.Quality("·三阶", 3), Text("RuneRuMingPanel/GridRuneInfo/UIGrid/0/lblQuality"));
        Assert.Equal(LabelTool.Quality("天枢位·三阶", 3), Text(Ruming + "lblName"));
        Assert.Equal(LabelTool.Quality("最小攻击+40", 3), Text(Ruming + "lblProp"));
        Assert.Equal("[FFFFFF]5[-]/1", Text(Ruming + "Consumes/lblItemCount"));
        Assert.Equal("[FFFFFF]10,000[-]/2,000", Text(Ruming + "Consumes/lblCopperCount"));
        game.Click("RuneRuMingPanel/RightPart/BtnSuit");
        Assert.Equal("最小攻击+40", Text("RuneRuMingPanel/RightPart/RuMingSuit/Table/TPRoot/Prop/RuneProp/Prop1"));
        game.Click("RuneRuMingPanel/RightPart/BtnSuit");
        Assert.True(game.Until(() => !GameSession.Shown("RuneRuMingPanel/RightPart/RuMingSuit"), 30));
        game.Click(Ruming + "BtnRuMing");
        Assert.NotNull(game.ServerSaid("custom 312 i:17 i:2", 60));

        game.Server("custom 312 i:17 i:1 i:4 i:51024 i:2");
        Assert.True(game.Until(() => GameSession.Shown(Ruming + "BtnSaveRuMing"), 200));
        Assert.Equal(LabelTool.Quality("天枢位·四阶", 4), Text(Ruming + "lblName"));
        Assert.Equal(LabelTool.Quality("最小攻击+80", 4), Text(Ruming + "lblProp"));
        Assert.False(GameSession.Shown(Ruming + "BtnRuMing"));
        game.Click("RuneRuMingPanel/RightPart/BtnClose");
        Assert.True(GameSession.Shown("RuneRuMingPanel"));
        game.Click(Ruming + "BtnSaveRuMing");
        Assert.NotNull(game.ServerSaid("custom 312 i:18 i:2", 60));
        game.Server("custom 312 i:18");
        Assert.True(game.Until(() => GameSession.Shown(Ruming + "BtnRuMing"), 60));
        Assert.False(GameSession.Shown(Ruming + "BtnSaveRuMing"));

        // Too little copper for the next roll is said, and nothing is sent.
        game.Server("recset capital_rec 0 2 l:100");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyType.MONEY_MONEY) == 100, 60));
        game.Click(Ruming + "BtnRuMing");
        Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "铜钱不足", 30));
        Assert.Null(game.ServerSaid("custom 312 i:17", 30));
        game.Server("recset capital_rec 0 2 l:10000");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyType.MONEY_MONEY) == 10000, 60));
        game.Click("RuneRuMingPanel/RightPart/BtnClose");
        Assert.False(GameSession.Shown("RuneRuMingPanel"));

        game.Click("WingPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("WingPanel"));
        game.CloseMenu();
        game.Server("viewremove 15 2");
        game.Server("recdel wing_system_rec 2");
        game.Server("recdel wing_system_rec 1");
        Assert.True(game.Until(() => Instance.Get<WingDataManager>().GetRuneObjInfoByIndex(2) == null
            && Instance.Get<WingDataManager>().GetRuneRecordByIndex(1) == null, 60));
    }
}

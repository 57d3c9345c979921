using UnityEngine;
using Xunit;

// The other tabs of the strengthen screen (StrengthenPanel), opened by the Strengthen button of the
// main screen's function menu, each on the worn sword (view 1, slot 1): its values from the
// server's records and the tab's tables, and the request its button sends.
[Collection("Game")]
public class StrengthenTabsTests
{
    readonly GameSession game;

    public StrengthenTabsTests(GameSession game)
    {
        this.game = game;
    }

    static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    void Open(string tab)
    {
        game.MenuButton("Strengthen");
        Assert.True(game.Until(() => GameSession.Shown("StrengthenPanel"), 60));
        game.Click("StrengthenPanel/Tags/" + tab);
    }

    void Close()
    {
        game.Click("StrengthenPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("StrengthenPanel"));
        game.CloseMenu();
    }

    // Gems: the sword's five slots (EquStrengthenRec's gem columns) and the bag's gems (view 18);
    // the first gem of the bag is chosen, with its stats (JewelBasePack) and mounting cost, and
    // the mount button sends custom 304 (1 mount, the gem's bag slot, the sword's slot, the first
    // empty gem slot).
    [Fact]
    public void TheGemTabMountsTheBagsGemOnTheSword()
    {
        Open("Gems");
        const string Gem = "StrengthenPanel/GemMount/";
        Assert.True(GameSession.Shown(Gem + "GemSlotsPanel"));
        Assert.Equal("[26C9FF]青铜剑[-]", Label(Gem + "GemSlotsPanel/EquipName"));
        Assert.Equal("红宝石 最小攻击+30 ", Label(Gem + "ActionPanel/InfoLabel/PropLabel"));
        Assert.Equal("镶嵌", Label(Gem + "ActionPanel/FunBtn_2/Label"));
        Assert.Equal("花费：500", Label(Gem + "ActionPanel/CostLabel/coinNum"));

        game.Click(Gem + "ActionPanel/FunBtn_2");
        Assert.NotNull(game.ServerSaid("custom 304 i:1 i:2 i:1 i:1", 60));
        Close();
    }

    // Casting: the worn necklace (slot 2, orange) and the piece it casts into (equip_forging), the
    // pills and smelting points it takes against those in the bag and capital_rec; the cast
    // button sends custom 308 (1 cast, the necklace's slot). The sword (blue) can't be cast.
    [Fact]
    public void TheCastTabCastsTheWornNecklace()
    {
        Open("Cast");
        const string Cast = "StrengthenPanel/CastMount/";
        Assert.True(GameSession.Shown(Cast + "CanNotCastPart"));
        game.Click("StrengthenPanel/CharacterProp/item2");
        Assert.True(GameSession.Shown(Cast + "CanCastPart"));
        Assert.Equal("[FFC926]玄铁项链[-]", Label(Cast + "CanCastPart/OriginalEquip/EquipName"));
        Assert.Equal("[FFC926]赤炎项链[-]", Label(Cast + "CanCastPart/OutEquip/EquipName"));
        Assert.Equal("5/2", Label(Cast + "CanCastPart/ItemConsume/ConsumeLabel"));
        Assert.Equal("300/100", Label(Cast + "CanCastPart/CorpperConsume/ConsumeLabel"));
        Assert.Equal("成功率：50%", Label(Cast + "CanCastPart/LuckyLabel"));

        game.Click(Cast + "CanCastPart/CastBtn");
        Assert.NotNull(game.ServerSaid("custom 308 i:1 i:2", 60));
        Close();
    }

    // Refining: the tab picks the first piece that can be refined, the orange necklace (slot 2),
    // with its name and strengthen level; the refine button sends custom 309 (1 the higher grade,
    // the necklace's slot).
    [Fact]
    public void TheRefineTabRefinesTheWornNecklace()
    {
        Open("Refine");
        const string Refine = "StrengthenPanel/RefineMount/CanRefinetPart/";
        Assert.True(GameSession.Shown(Refine));
        Assert.Equal("[FFC926]玄铁项链[-]", Label(Refine + "OriginalEquip/Labels/itemName2"));

        game.Click(Refine + "RefineBtn");
        Assert.NotNull(game.ServerSaid("custom 309 i:1 i:2", 60));
        Close();
    }

    // Souls: a wolf soul comes into the bag (view 18); the soul tab shows it for the sword with
    // its stats (SoulBasePack), and mounting it asks for the fee (Soul_charge) and sends custom
    // 305 (1 mount, the soul's bag slot, the sword's slot).
    [Fact]
    public void TheSoulTabMountsTheBagsSoulOnTheSword()
    {
        game.Server("viewadd 18 3 500-3 Config=s:Soul10001 Script=s:Soul UniqueID=s:500-3 Amount=i:1 ColorLevel=i:2");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Soul10001") == 1, 60));
        Open("Soul");
        const string Soul = "StrengthenPanel/SoulMount/";
        Assert.Equal("[FFFFFF]狼魂:[-][FDC726][最大攻击+40]", Label(Soul + "SoulBtnPanel/InfoLabel/PropLabel"));
        Assert.Equal("挂载", Label(Soul + "SoulBtnPanel/FunBtn/Label"));

        game.Click(Soul + "SoulBtnPanel/FunBtn");
        Assert.Equal("挂载需要花费1000铜钱，是否挂载？", Label("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 305 i:1 i:3 i:1", 60));
        Close();
        game.Server("viewremove 18 3");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Soul10001") == 0, 60));
    }

    // Inscriptions: the tab asks the server for its setup (custom 325 i:8) and shows the role's
    // soul crystals (capital_rec, currency 13) and its empty inscription bag.
    [Fact]
    public void TheInscriptionTabShowsTheSoulCrystalsAndAsksForItsSetup()
    {
        game.Server("recadd capital_rec s:CapitalInscriptionValue i:13 l:250");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().MSoulCrystal == 250, 60));
        Open("Inscription");
        const string Inscription = "StrengthenPanel/InscriptionParent/";
        Assert.NotNull(game.ServerSaid("custom 325 i:8", 60));
        Assert.Equal("250", Label(Inscription + "SoulCrystalParent/SoulCrystal/Num"));
        Assert.StartsWith("0/", Label(Inscription + "BottomParent/num"));
        Assert.False(GameSession.Shown("StrengthenPanel/CharacterProp/item1"));
        Close();
        game.Server("recdel capital_rec 3");
    }

    // Feeding souls: with a wolf soul mounted on the sword (EquStrengthenRec's soul column) and
    // two in the bag, the soul tab's slot offers to devour; MainDevourPanel shows the mounted
    // soul and the one it grows into (Soul, SoulBasePack) with its progress, the auto choice
    // picks the bag's souls with their copper, and devouring sends custom 305 (3 devour, the
    // sword's slot, the souls' id and count).
    [Fact]
    public void TheSoulTabFeedsTheBagsSoulsToTheMountedSoul()
    {
        game.Server("viewadd 18 3 500-3 Config=s:Soul10001 Script=s:Soul UniqueID=s:500-3 Amount=i:2 ColorLevel=i:2");
        game.Server("recset EquStrengthenRec 0 2 s:Soul10001");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Soul10001") == 2
            && Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(1) == "Soul10001", 60));
        Open("Soul");
        const string Soul = "StrengthenPanel/SoulMount/";
        game.Click(Soul + "SoulSlotsPanel/soulSlot");
        Assert.Equal("吞噬", Label(Soul + "SoulBtnPanel/FunBtn/Label"));
        game.Click(Soul + "SoulBtnPanel/FunBtn");

        const string Devour = "MainDevourPanel/DevourPanel/";
        Assert.True(GameSession.Shown("MainDevourPanel"));
        Assert.Equal("狼魂", Label(Devour + "Slots/mainSlotItem/Name"));
        Assert.Equal("最大攻击+40", Label(Devour + "Slots/mainSlotItem/Prop"));
        Assert.Equal("狼王魂", Label(Devour + "Slots/mainSlotItem2/Name"));
        Assert.Equal("最大攻击+90", Label(Devour + "Slots/mainSlotItem2/Prop"));
        Assert.Equal("0 / 2", Label(Devour + "ExpBar/LabelExp"));
        game.Click(Devour + "filterBtn");
        Assert.Equal("10000/500", Label(Devour + "cost"));
        game.Click(Devour + "devourBtn");
        Assert.NotNull(game.ServerSaid("custom 305 i:3 i:1 s:500-3 i:2", 60));

        game.Click("MainDevourPanel/UIFrame/closeBtn");
        Assert.False(GameSession.Shown("MainDevourPanel"));
        Close();
        game.Server("recset EquStrengthenRec 0 2 s:");
        game.Server("viewremove 18 3");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Soul10001") == 0, 60));
    }

    // Breaking inscriptions down: the tab's soul crystal button opens InscriptionSoulCrystalPanel
    // with the role's crystals; breaking down with nothing chosen sends nothing; its automatic
    // toggle opens InscriptionAutoDecomposePanel, where the main inscriptions are chosen and
    // confirming sends custom 325 (7 automatic break down, 1 the main ones).
    [Fact]
    public void TheSoulCrystalsScreenSetsTheAutomaticBreakDown()
    {
        game.Server("recadd capital_rec s:CapitalInscriptionValue i:13 l:250");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().MSoulCrystal == 250, 60));
        Open("Inscription");
        game.Click("StrengthenPanel/InscriptionParent/SoulCrystalParent/OKBtn");
        const string Crystal = "InscriptionSoulCrystalPanel/";
        Assert.True(GameSession.Shown("InscriptionSoulCrystalPanel"));
        Assert.Equal("250", Label(Crystal + "SoulCrystalData/lbl1"));
        game.Click(Crystal + "BottomParent/DecomposeBtn");
        Assert.Null(game.ServerSaid("custom 325 i:5", 30));

        game.Click(Crystal + "BottomParent/AutoDecomposeToggle");
        Assert.True(GameSession.Shown("InscriptionAutoDecomposePanel"));
        game.Click("InscriptionAutoDecomposePanel/AutoDecomposeDesc/Toggle1");
        game.Click("InscriptionAutoDecomposePanel/AutoDecomposeDesc/SureBtn");
        Assert.NotNull(game.ServerSaid("custom 325 i:7 i:1", 60));
        Assert.False(GameSession.Shown("InscriptionAutoDecomposePanel"));
        game.Click(Crystal + "UIFrame/closeBtn");
        Assert.False(GameSession.Shown("InscriptionSoulCrystalPanel"));
        Close();
        game.Server("recdel capital_rec 3");
    }

    // Inscription suits: the tab's suit button opens InscriptionSuitPanel on the base level, each
    // family's 2, 4 and 6 piece stats from its pack (inscription_suit, Inscription_pack).
    [Fact]
    public void TheSuitButtonShowsEachFamilysSuitStats()
    {
        Open("Inscription");
        game.Click("StrengthenPanel/InscriptionParent/BottomParent/Btn");
        const string Suit = "InscriptionSuitPanel/container/";
        Assert.True(GameSession.Shown("InscriptionSuitPanel"));
        Assert.Equal("2件+0  最大攻击+5%", Label(Suit + "hundun/desc1"));
        Assert.Equal("6件+0  最大攻击+15%", Label(Suit + "hundun/desc3"));
        Assert.Equal("4件+0  最大攻击+10%", Label(Suit + "taowu/desc2"));
        Assert.True(GameSession.Shown(Suit + "RightBtn"));
        Assert.False(GameSession.Shown(Suit + "LeftBtn"));
        game.Click("InscriptionSuitPanel/Bg/closeBtn");
        Assert.False(GameSession.Shown("InscriptionSuitPanel"));
        Close();
    }
}

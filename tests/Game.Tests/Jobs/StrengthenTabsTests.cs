using UnityEngine;
using Xunit;
using static GameSession;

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
        Assert.Equal("[26C9FF]青铜剑[-]", Text(Gem + "GemSlotsPanel/EquipName"));
        Assert.Equal("红宝石 最小攻击+30 ", Text(Gem + "ActionPanel/InfoLabel/PropLabel"));
        Assert.Equal("镶嵌", Text(Gem + "ActionPanel/FunBtn_2/Label"));
        Assert.Equal("花费：500", Text(Gem + "ActionPanel/CostLabel/coinNum"));

        game.Click(Gem + "ActionPanel/FunBtn_2");
        Assert.NotNull(game.ServerSaid("custom 304 i:1 i:2 i:1 i:1", 60));
        Close();
    }

    // Casting: the worn necklace (slot 2, orange) and the piece it casts into (equip_forging), the
    // pills and smelting points it takes against those in the bag and capital_rec; the cast
    // button sends custom 308 (1 cast, the necklace's slot). The sword (blue) can't be cast. Cast
    // red (quality 6) at star 1, the necklace's star-up shows the next star's cost (redequip_star:
    // pills against the bag, blood soul against capital_rec) and its red stats now and next
    // (redequip_star_pack, RedPackage and RedPackage+1); without blood soul it is refused and
    // sends nothing.
    [Fact]
    public void TheCastTabCastsTheWornNecklace()
    {
        Open("Cast");
        const string Cast = "StrengthenPanel/CastMount/";
        Assert.True(GameSession.Shown(Cast + "CanNotCastPart"));
        game.Click("StrengthenPanel/CharacterProp/item2");
        Assert.True(GameSession.Shown(Cast + "CanCastPart"));
        Assert.Equal("[FFC926]玄铁项链[-]", Text(Cast + "CanCastPart/OriginalEquip/EquipName"));
        Assert.Equal("[FFC926]赤炎项链[-]", Text(Cast + "CanCastPart/OutEquip/EquipName"));
        Assert.Equal("5/2", Text(Cast + "CanCastPart/ItemConsume/ConsumeLabel"));
        Assert.Equal("300/100", Text(Cast + "CanCastPart/CorpperConsume/ConsumeLabel"));
        Assert.Equal("成功率：50%", Text(Cast + "CanCastPart/LuckyLabel"));

        game.Click(Cast + "CanCastPart/CastBtn");
        Assert.NotNull(game.ServerSaid("custom 308 i:1 i:2", 60));

        const string Red = Cast + "CanCastRedtPart/RedCastPart/";
        game.Server("viewprop 1 2 ColorLevel i:6");
        game.Server("viewprop 1 2 RedPackage i:6001");
        game.Server("viewprop 1 2 StarLevel i:1");
        try
        {
            Assert.True(game.Until(() =>
            {
                game.Click("StrengthenPanel/CharacterProp/item2");
                return GameSession.Shown(Red + "RaiseBtn");
            }, 60), "the red necklace's star-up shows");
            Assert.Equal("5/4", Text(Red + "ItemConsume/ConsumeLabel"));
            Assert.Equal("[ff0000]0[-]/200", Text(Red + "CorpperConsume/ConsumeLabel"));
            Assert.Equal("最大攻击[ff0000]  +50[-]", Text(Red + "OriginalEquip/BasePropTitle/PropLabel1"));
            Assert.Equal("最大攻击[ff0000]  +100[-]", Text(Red + "OutEquip/BasePropTitle/PropLabel1"));
            game.Click(Red + "RaiseBtn");
            Assert.True(game.Until(() => GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == "血魂不足", 30), "too little blood soul is said");
            Assert.Null(game.ServerSaid("custom 308 i:2", 10));
            Close();
        }
        finally
        {
            game.Server("viewprop 1 2 ColorLevel i:4");
            game.Server("viewprop 1 2 RedPackage i:0");
            game.Server("viewprop 1 2 StarLevel i:0");
            game.Until(() => Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(2).quality == 4, 60);
        }
    }

    // Refining: the tab picks the first piece that can be refined, the orange necklace (slot 2),
    // with its name; the day's first refine (the role's BaptiseNum 0 of RefineMax 10) costs 1000
    // copper and a refine stone, or 10 ingots (equip_senior_baptise_add_consume_config,
    // equip_extreme_baptise_add_consume_config). Without the stone the refine button says so, shows
    // where to get it and sends nothing; with one in the item box it sends custom 309 (1 the higher
    // grade, the necklace's slot). A refined row the server adds (EquBaptiseRec: the slot, four
    // values, four locks) shows its values, coloured by their share of the property's top
    // (equip_baptise_growth_range_config: 35 of 250 life is blue); at VIP 2 (RefineVipForLock) a
    // line's lock sends custom 311 (grade, slot, line, 1), and the server's locked line doubles
    // the costs (RefineConsumeRateByLock).
    [Fact]
    public void TheRefineTabRefinesTheWornNecklace()
    {
        const string Refine = "StrengthenPanel/RefineMount/CanRefinetPart/";
        game.Server("prop VipLevel i:2");
        Assert.True(game.Until(() => ObjectManager.mRole.VipLevel == 2, 60));
        try
        {
            Open("Refine");
            Assert.True(GameSession.Shown(Refine));
            Assert.Equal("[FFC926]玄铁项链[-]", Text(Refine + "OriginalEquip/Labels/itemName2"));
            Assert.Equal("0/10", Text(Refine + "lbtimes"));
            Assert.Equal("x1000", Text(Refine + "Consume2/cost1"));
            Assert.Equal("[ff0000]x1[-]", Text(Refine + "Consume3/cost1"));
            Assert.Equal("x10", Text(Refine + "Consume4/cost1"));
            game.Click(Refine + "RefineBtn");
            Assert.Equal("洗练石不足", TextOrNull("SystemText/normalText"));
            Assert.Equal("商城购买", TextOrNull("LinkTipPanel/BgFrame/MainPart/LinkScrollView/UIGrid/0/Des"));
            Assert.Null(game.ServerSaid("custom 309", 10));
            game.Click("LinkTipPanel/BlackBg");

            game.Server("viewadd 17 2 502-2 Config=s:Item2030001 Script=s:ConsumeItem UniqueID=s:502-2 Amount=i:2 ColorLevel=i:2");
            Assert.True(game.Until(() => Text(Refine + "Consume3/cost1") == "x1", 60));
            game.Click(Refine + "RefineBtn");
            Assert.NotNull(game.ServerSaid("custom 309 i:1 i:2", 60));

            game.Server("recadd EquBaptiseRec i:2 i:35 i:20 i:12 i:8 i:0 i:0 i:0 i:0");
            Assert.True(game.Until(() => Text(Refine + "OriginalEquip/Labels/propSlots/prop_1/propNum") == "[1189E1]+35[-]", 60));
            game.Click(Refine + "lock1");
            Assert.NotNull(game.ServerSaid("custom 311 i:1 i:2 i:1 i:1", 60));
            game.Server("recset EquBaptiseRec 0 5 i:1");
            Assert.True(game.Until(() => Sprite(Refine + "lock1") == "suo1", 60));
            Assert.Equal("x2000", Text(Refine + "Consume2/cost1"));
            Assert.Equal("x2", Text(Refine + "Consume3/cost1"));
            Assert.Equal("x20", Text(Refine + "Consume4/cost1"));
            Close();
        }
        finally
        {
            game.Server("recclear EquBaptiseRec");
            game.Server("viewremove 17 2");
            game.Server("prop VipLevel i:0");
            game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Item2030001") == 0
                && ObjectManager.mRole.VipLevel == 0 && Instance.Get<RefineApplyRecord>().Data.Count == 0, 60);
        }
    }

    /// <summary>Gives the role the model of a job's first role (role_1 job 1, role_5 job 3) and
    /// enters the scene again, where the client takes the role's job anew.</summary>
    void AsJob(int job)
    {
        game.Server("prop Resource s:role_" + (job * 2 - 1));
        object before = ObjectManager.mRole;
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => ObjectManager.mRole != null && ObjectManager.mRole != before && ObjectManager.mRole.job == job
            && GameSession.Shown("PlayerMainViewPanel"), 300), "the role enters again");
    }

    // Refining for a job that is not physical (job 3): its lines come from
    // equip_baptise_fashu_propname_config, the sword's third its main attribute 智力. The sword made
    // orange is the first piece the tab picks. A refined row colours each value by its share of
    // the property's top (equip_baptise_growth_range_config): 240 of 250 attack red, 20 blue.
    [Fact]
    public void AMagicJobsRefineTabNamesItsLinesAndColoursTheirValues()
    {
        const string Lines = "StrengthenPanel/RefineMount/CanRefinetPart/OriginalEquip/Labels/";
        game.Server("viewprop 1 1 ColorLevel i:4");
        try
        {
            AsJob(3);
            Open("Refine");
            Assert.Equal("[FFC926]青铜剑[-]", Text(Lines + "itemName2"));
            Assert.Equal("[FF8000]最小攻击[-]", Text(Lines + "propSlots/prop_1/propLabel"));
            Assert.Equal("[FF8000]智力[-]", Text(Lines + "propSlots/prop_3/propLabel"));
            Assert.Equal("[FF8000]敏捷[-]", Text(Lines + "propSlots/prop_4/propLabel"));

            game.Server("recadd EquBaptiseRec i:1 i:240 i:20 i:12 i:8 i:0 i:0 i:0 i:0");
            Assert.True(game.Until(() => Text(Lines + "propSlots/prop_1/propNum") == "[ff0000]+240[-]", 60), "a value near its top is red");
            Assert.Equal("[1189E1]+20[-]", Text(Lines + "propSlots/prop_2/propNum"));
            Close();
        }
        finally
        {
            game.Server("recclear EquBaptiseRec");
            game.Server("viewprop 1 1 ColorLevel i:2");
            AsJob(1);
            game.Until(() => Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(1).quality == 2
                && Instance.Get<RefineApplyRecord>().Data.Count == 0, 60);
        }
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
        Assert.Equal("[FFFFFF]狼魂:[-][FDC726][最大攻击+40]", Text(Soul + "SoulBtnPanel/InfoLabel/PropLabel"));
        Assert.Equal("挂载", Text(Soul + "SoulBtnPanel/FunBtn/Label"));

        game.Click(Soul + "SoulBtnPanel/FunBtn");
        Assert.Equal("挂载需要花费1000铜钱，是否挂载？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 305 i:1 i:3 i:1", 60));
        Close();
        game.Server("viewremove 18 3");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Soul10001") == 0, 60));
    }

    // Inscriptions: the tab asks the server for its setup (custom 325 i:8) and shows the role's
    // soul crystals (capital_rec, currency 13) and its inscription bag's count (view 25). An empty
    // slot touched tells what its part's inscription gives (slots in InscriptionDataManager's
    // part order: 5 the cloak, 8 the belt).
    [Fact]
    public void TheInscriptionTabShowsTheSoulCrystalsAndAsksForItsSetup()
    {
        game.Server("recadd capital_rec s:CapitalInscriptionValue i:13 l:250");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().MSoulCrystal == 250, 60));
        Open("Inscription");
        const string Inscription = "StrengthenPanel/InscriptionParent/";
        Assert.NotNull(game.ServerSaid("custom 325 i:8", 60));
        Assert.Equal("250", Text(Inscription + "SoulCrystalParent/SoulCrystal/Num"));
        Assert.Equal("2/50", Text(Inscription + "BottomParent/num"));
        Assert.False(GameSession.Shown("StrengthenPanel/CharacterProp/item1"));
        game.Click(Inscription + "Slots/item5");
        Assert.Equal("披风铭文：增加韧性", Text(Inscription + "BottomParent/desc"));
        game.Click(Inscription + "Slots/item8");
        Assert.Equal("腰带铭文：增加生命", Text(Inscription + "BottomParent/desc"));
        Close();
        game.Server("recdel capital_rec 3");
    }

    // Feeding souls: with a wolf soul mounted on the sword (EquStrengthenRec's soul column) and
    // two in the bag, the soul tab's slot offers to devour; MainDevourPanel shows the mounted
    // soul and the one it grows into (Soul, SoulBasePack) with its progress, the auto choice
    // picks the bag's souls with their copper, and devouring sends custom 305 (3 devour, the
    // sword's slot, the souls' id and count); the server's new count (EquStrengthenRec's column
    // 3) redraws the progress with the picked slots emptied.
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
        Assert.Equal("吞噬", Text(Soul + "SoulBtnPanel/FunBtn/Label"));
        game.Click(Soul + "SoulBtnPanel/FunBtn");

        const string Devour = "MainDevourPanel/DevourPanel/";
        Assert.True(GameSession.Shown("MainDevourPanel"));
        Assert.Equal("狼魂", Text(Devour + "Slots/mainSlotItem/Name"));
        Assert.Equal("最大攻击+40", Text(Devour + "Slots/mainSlotItem/Prop"));
        Assert.Equal("狼王魂", Text(Devour + "Slots/mainSlotItem2/Name"));
        Assert.Equal("最大攻击+90", Text(Devour + "Slots/mainSlotItem2/Prop"));
        Assert.Equal("0 / 2", Text(Devour + "ExpBar/LabelExp"));
        game.Click(Devour + "filterBtn");
        Assert.Equal("10000/500", Text(Devour + "cost"));
        game.Click(Devour + "devourBtn");
        Assert.NotNull(game.ServerSaid("custom 305 i:3 i:1 s:500-3 i:2", 60));
        // the server's new count redraws the bar and empties the picked slots
        game.Server("recset EquStrengthenRec 0 3 i:1");
        Assert.True(game.Until(() => Text(Devour + "ExpBar/LabelExp") == "1 / 2", 60), "the count shows");
        Assert.Equal("+ 1", Sprite(Devour + "Slots/selectSlotItem1/Quality"));

        game.Click("MainDevourPanel/UIFrame/closeBtn");
        Assert.False(GameSession.Shown("MainDevourPanel"));
        Close();
        game.Server("recset EquStrengthenRec 0 2 s:");
        game.Server("recset EquStrengthenRec 0 3 i:0");
        game.Server("viewremove 18 3");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Soul10001") == 0, 60));
    }

    // Recasting a four-stage soul: a class 4 soul at level 35 (Soul) on the sword opens the soul
    // tab's recast part, which asks for the soul's packs (custom 305 i:9) and shows the cost
    // (GameConfig's FourStageSoul_Recast_Consume: Item10001 against the bag, copper against
    // capital_rec). The server's answer (custom 604 i:7, the slot, five packs) shows the packs
    // held (SoulSkill_base_pack, SoulExtra_base_pack); recast (custom 305 i:7) and its answer show
    // the extra property before and after, and save sends custom 305 i:8. Short of copper, the
    // recast shows where to get it and sends nothing.
    [Fact]
    public void TheSoulTabRecastsTheFourStageSoul()
    {
        game.Server("recset EquStrengthenRec 0 2 s:Soul40001");
        Assert.True(game.Until(() => Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(1) == "Soul40001", 60));
        const string Four = "StrengthenPanel/SoulMount/FourStageSoulPanel/";
        try
        {
            Open("Soul");
            Assert.NotNull(game.ServerSaid("custom 305 i:9 i:1", 60));
            Assert.Equal("[FFFFFF]麒麟魂:[-][FDC726][最大攻击+400]", Text(Four + "EquipLvl"));
            Assert.Equal("5/1", Text(Four + "Consume/Item1/lblCount"));
            Assert.Equal("10,000/2,000", Text(Four + "Consume/Item2/lblCount"));
            game.Server("custom 604 i:7 i:1 i:101 i:102 i:0 i:0 i:302");
            Assert.True(game.Until(() => Text(Four + "RecastData/Item5/lblDesc1") == "[80FF00]最大攻击+200（2/5）[-]", 60));
            Assert.Equal("[FFFFFF]裂风斩等级+1[-]", Text(Four + "RecastData/Item1/lblDesc1"));
            Assert.Equal("[777777]磐石护体等级+1[-]", Text(Four + "RecastData/Item3/lblDesc1"));

            game.Click(Four + "BtnRecast");
            Assert.NotNull(game.ServerSaid("custom 305 i:7 i:1", 60));
            game.Server("custom 604 i:7 i:1 i:101 i:103 i:104 i:0 i:305");
            Assert.True(game.Until(() => GameSession.Shown(Four + "BtnSave"), 60));
            Assert.Equal("[FFC926]最大攻击+500（5/5）[-]", Text(Four + "RecastData/Item5/lblDesc2"));
            game.Click(Four + "BtnSave");
            Assert.NotNull(game.ServerSaid("custom 305 i:8 i:1", 60));

            game.Server("recset capital_rec 0 2 l:1000");
            Assert.True(game.Until(() => Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyData.CapitalType.CAPITAL_COPPER) == 1000, 60));
            game.Click(Four + "BtnRecast");
            Assert.True(game.Until(() => GameSession.Shown("LinkTipPanel"), 60), "where to get copper shows");
            Assert.Null(game.ServerSaid("custom 305 i:7", 10));
            game.Click("LinkTipPanel/BlackBg");
            Close();
        }
        finally
        {
            game.Server("recset capital_rec 0 2 l:10000");
            game.Server("recset EquStrengthenRec 0 2 s:");
            game.Until(() => Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(1) == ""
                && Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyData.CapitalType.CAPITAL_COPPER) == 10000, 60);
        }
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
        Assert.Equal("250", Text(Crystal + "SoulCrystalData/lbl1"));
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
        Assert.Equal("2件+0  最大攻击+5%", Text(Suit + "hundun/desc1"));
        Assert.Equal("6件+0  最大攻击+15%", Text(Suit + "hundun/desc3"));
        Assert.Equal("4件+0  最大攻击+10%", Text(Suit + "taowu/desc2"));
        Assert.True(GameSession.Shown(Suit + "RightBtn"));
        Assert.False(GameSession.Shown(Suit + "LeftBtn"));
        game.Click("InscriptionSuitPanel/Bg/closeBtn");
        Assert.False(GameSession.Shown("InscriptionSuitPanel"));
        Close();
    }

    // Inscriptions' tips and strengthening: the role wears a chaos inscription +3 (view 24) and
    // has two in the bag (view 25). The bag's chaos inscription of the same part opens its tip
    // (InscriptionTipPanel) beside the worn one's (InscriptionTipLittlePanel), each with its
    // main stat grown by its level and its extra stats (sub_prop_pack_rec, Inscription_pack,
    // add_grow_pack). Its strengthen button opens InscriptionStrengPanel: the bag's other
    // inscription is fed to it (strength_config: its experience and copper) and strengthening
    // sends custom 325 (2 strengthen, bag 25, its id, bag 25, one, the fed one's id); the
    // server's answer (custom 624, 0) is taken. Pouring soul crystals (InscriptionSoulCrystalHandlePanel)
    // fills the level: the crystals and copper (open_suit_consume) it takes, and custom 325
    // (6 pour, bag 25, its id, the crystals).
    [Fact]
    public void AnInscriptionsTipStrengthensItWithTheBagsOther()
    {
        game.Server("recadd capital_rec s:CapitalInscriptionValue i:13 l:250");
        Assert.True(game.Until(() => Instance.Get<MoneyData>().MSoulCrystal == 250, 60));
        Open("Inscription");
        const string Bag = "StrengthenPanel/InscriptionParent/ContainerPanel/Grid/";
        game.Click(Bag + "1");
        Assert.True(GameSession.Shown("InscriptionTipPanel"));
        Assert.True(GameSession.Shown("InscriptionTipLittlePanel"));
        Assert.Equal("混沌铭文  +0", Text("InscriptionTipPanel/name"));
        Assert.Equal("部位：武器", Text("InscriptionTipPanel/desc1"));
        Assert.Equal("最大攻击", Text("InscriptionTipPanel/PropTable/BasePropLabel/name"));
        Assert.Equal("+100", Text("InscriptionTipPanel/PropTable/BasePropLabel/Prop1"));
        Assert.Equal("防御", Text("InscriptionTipPanel/PropTable/RandomPropLabel/name2"));
        Assert.Equal("+30", Text("InscriptionTipPanel/PropTable/RandomPropLabel/Prop2"));
        Assert.Equal("铭刻", Text("InscriptionTipPanel/Buttons/Button1/Label"));
        Assert.Equal("2件+0 最大攻击+5%", Text("InscriptionTipPanel/PropTable/SuitPropLabel/Prop1"));
        Assert.Equal("混沌铭文·刃  +3", Text("InscriptionTipLittlePanel/name"));
        Assert.Equal("+130", Text("InscriptionTipLittlePanel/PropTable/BasePropLabel/Prop1"));
        Assert.Equal("最小攻击", Text("InscriptionTipLittlePanel/PropTable/RandomPropLabel/name1"));
        Assert.Equal("+65", Text("InscriptionTipLittlePanel/PropTable/RandomPropLabel/Prop1"));
        Assert.Equal("卸下", Text("InscriptionTipLittlePanel/Buttons/Button1/Label"));

        game.Click("InscriptionTipPanel/Buttons/Button2");
        const string Streng = "InscriptionStrengPanel/";
        Assert.True(GameSession.Shown("InscriptionStrengPanel"));
        Assert.False(GameSession.Shown("InscriptionTipPanel"));
        Assert.False(GameSession.Shown("InscriptionTipLittlePanel"));
        Assert.Equal("0", Text(Streng + "lbl1"));
        Assert.Equal("20/200", Text(Streng + "Progress/Label"));
        Assert.Equal("+100", Text(Streng + "Labels/baseValProp1"));
        // Strengthening with nothing fed says so and sends nothing.
        game.Click(Streng + "bottomParent/StrengthBtn");
        Assert.Null(game.ServerSaid("custom 325 i:2", 10));

        game.Click(Streng + "ContainerPanel/Grid/0/quan");
        Assert.Equal("120/200", Text(Streng + "Progress/Label"));
        Assert.Equal("400", Text(Streng + "bottomParent/cost"));
        Assert.True(GameSession.Shown("InscriptionTipLittlePanel"));
        Assert.False(GameSession.Shown("InscriptionTipLittlePanel/Buttons/Button1"));
        Assert.Equal("穷奇铭文  +1", Text("InscriptionTipLittlePanel/name"));
        game.Click(Streng + "bottomParent/StrengthBtn");
        Assert.False(GameSession.Shown("InscriptionTipLittlePanel"));
        Assert.NotNull(game.ServerSaid("custom 325 i:2 i:25 s:512-1 i:25 i:1 s:512-2", 60));
        game.Server("custom 624 i:0 i:0 i:120");
        Assert.True(game.Until(() => !GameSession.Shown(Streng + "bottomParent/cost"), 60));
        Assert.Equal("120/200", Text(Streng + "Progress/Label"));

        game.Click(Streng + "bottomParent/UseBtn");
        const string Pour = "InscriptionSoulCrystalHandlePanel/SoulCrystalData/";
        Assert.True(GameSession.Shown("InscriptionSoulCrystalHandlePanel"));
        Assert.Equal("250/180", Text(Pour + "lbl1"));
        Assert.Equal("10000/3600", Text(Pour + "lbl2"));
        game.Click(Pour + "SureBtn");
        Assert.NotNull(game.ServerSaid("custom 325 i:6 i:25 s:512-1 i:180", 60));
        game.Click("InscriptionSoulCrystalHandlePanel/UIFrame/closeBtn");
        Assert.False(GameSession.Shown("InscriptionSoulCrystalHandlePanel"));
        game.Click(Streng + "UIFrame/closeBtn");
        Assert.False(GameSession.Shown("InscriptionStrengPanel"));
        Close();
        game.Server("recdel capital_rec 3");
    }

    // A four-stage soul's panel goes when a piece without a soul is chosen: with the four-stage
    // soul on the sword, the soul tab's necklace (slot 2) shows the soul slot and pack panels.
    [Fact]
    public void TheFourStageSoulsPanelGoesWhenAPieceWithoutASoulIsChosen()
    {
        game.Server("recset EquStrengthenRec 0 2 s:Soul40001");
        Assert.True(game.Until(() => Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(1) == "Soul40001", 60));
        const string Soul = "StrengthenPanel/SoulMount/";
        try
        {
            Open("Soul");
            Assert.NotNull(game.ServerSaid("custom 305 i:9 i:1", 60));
            Assert.True(GameSession.Shown(Soul + "FourStageSoulPanel"));
            game.Click("StrengthenPanel/CharacterProp/item2");
            Assert.False(GameSession.Shown(Soul + "FourStageSoulPanel"));
            Assert.True(GameSession.Shown(Soul + "SoulSlotsPanel"));
            Close();
        }
        finally
        {
            game.Server("recset EquStrengthenRec 0 2 s:");
            game.Until(() => Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(1) == "", 60);
        }
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The mounts' sub-screens job, from the mount screen (MountsPanel). Its training tab lists the
// mount's qualities with its stars lit and their stars' properties (ride_star_pack), and shows, at
// star 0, the next star's cost (ride_star: one of the role's five 小还丹; the second mount's too)
// and asks to train (custom 221 i:7 with its view index). The server rests the role's mount
// (RideActived 0), which shows the degenerate button: the degenerate screen (TuiHuaRidePanel) shows
// the items and ingots the mount's levels give back and takes it back to its first level for them
// (custom 221 i:5 with its view index). The blood button opens the blood screen (MountsBloodPanel)
// with the five bloods (ride_xuemai_main); a blood the server adds (blood_system_rec) opens its
// training part, with its stars and experience (ride_equip_color), whose button asks to raise it
// (custom 320 i:1 with the blood and one stone); its soul stone's switch and upgrade buttons open
// the stone setting (custom 316 i:1) and the stone upgrade (custom 316 i:3); its suit button lists
// the soul stone suits (suit_skill) with their skills. The role's second mount, the ancestor dragon
// (infused, RideInjectionState 1), has the infuse button: the infuse screen (InfuseSoulPanel) asks
// for its state (custom 221 i:11), shows the server's (custom 421 i:8: 30 of 100, 2 hours) and
// infuses (custom 221 i:10). The server then rides the first mount again.
[Collection("Game")]
public class MountTrainTests
{
    const string Main = "MountsPanel/MainPart/";
    const string Blood = "MountsBloodPanel/TrainPanel/QualityUpExecutor/Bloods/Grid/BloodItem_1/Stars/";

    readonly GameSession game;

    public MountTrainTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheMountScreenDegeneratesTrainsBloodAndInfusesAMount()
    {
        game.MenuButton("Mount");
        Assert.True(game.Until(() => GameSession.Shown("MountsPanel"), 300), "the mount screen opens");
        const string Train = "MountsPanel/NewRightPart/SubUI/TrainPanel/Open/UpStar/";
        game.Click("MountsPanel/NewRightPart/Tabs/TabTrain");
        Assert.Equal("[80FF00]小还丹[-]", Text(Train + "Solt/ItemName"));
        Assert.Equal("5/1", Text(Train + "Solt/stackNumber"));
        game.Click(Train + "TrainBtn");
        Assert.NotNull(game.ServerSaid("custom 221 i:7 i:1", 100));
        // the star list: a row a quality (ride_star's top, 2), the current one's stars lit to the
        // mount's star; the slider at quality 1 of 2
        const string Stars = "MountsPanel/NewRightPart/SubUI/TrainPanel/Open/StarInfo/";
        Assert.Equal(0f, GameObject.Find(Stars + "Slider").GetComponent<UISlider>().value);
        game.Server("viewprop 11 1 RideStar i:3");
        Assert.True(game.Until(() => Sprite(Stars + "UIScrollView/UIGrid/0/Stars/Star_2") == "xingji1", 100), "three stars lit");
        Assert.Equal("xingji2", Sprite(Stars + "UIScrollView/UIGrid/0/Stars/Star_3"));
        Assert.Equal("第一阶", Text(Stars + "UIScrollView/UIGrid/0/Quality"));
        // its star package's properties (ride_star_pack), and the next quality's gain over star 5
        Assert.Equal("生命   +400\n防御   +40", Text(Stars + "UIScrollView/UIGrid/0/Props"));
        Assert.Equal("生命   +200\n防御   +20", Text(Stars + "UIScrollView/UIGrid/1/Props"));
        game.Server("viewprop 11 1 RideStar i:0");
        game.Click("MountsPanel/NewRightPart/Tabs/TabInfo");
        game.Server("viewprop 11 1 RideActived i:0");
        Assert.True(game.Until(() => GameSession.Shown(Main + "DegenerateBtn"), 100), "the degenerate button shows");
        game.Click(Main + "DegenerateBtn");
        Assert.True(game.Until(() => GameSession.Shown("TuiHuaRidePanel"), 100), "the degenerate screen opens");
        Assert.Equal("x16", Text("TuiHuaRidePanel/GameObject (1)/Item0/nums"));
        Assert.Equal("小还丹", Text("TuiHuaRidePanel/GameObject (1)/Item0/name"));
        Assert.Equal("[FFFFFF]x60[-]", Text("TuiHuaRidePanel/GameObject/rightYuanBaoNums"));
        game.Click("TuiHuaRidePanel/GameObject/sure (1)");
        Assert.Equal("花费60元宝把坐骑退回初始状态？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 221 i:5 i:1 i:2", 100));
        game.Click("TuiHuaRidePanel/close");
        Assert.True(game.Until(() => GameObject.Find("TuiHuaRidePanel") == null, 100), "the degenerate screen closes");

        game.Click(Main + "BloodBtn");
        Assert.True(game.Until(() => GameSession.Shown("MountsBloodPanel"), 100), "the blood screen opens");
        Assert.Equal("青龙血脉", Text("MountsBloodPanel/LeftPart/BloodInfo/SlotItems/SlotItem1/BloodName"));
        Assert.False(GameSession.Shown("MountsBloodPanel/TrainPanel"));
        // the first blood comes as the record's second row (read from nRow for nRows rows)
        game.Server("recadd blood_system_rec i:3 i:1 i:0 i:40 i:2");
        game.Server("recadd blood_system_rec i:1 i:1 i:2 i:150 i:1");
        game.Frames(10);
        game.Click("MountsBloodPanel/LeftPart/BloodInfo/SlotItems/SlotItem1");
        Assert.True(GameSession.Shown("MountsBloodPanel/TrainPanel"), "the blood's training part shows");
        Assert.Equal("青龙血脉", Text("MountsBloodPanel/TrainPanel/QualityUpExecutor/Title"));
        // its third star of four (ride_equip_color) lit, and the experience that star takes
        Assert.Equal(Color.white, GameObject.Find(Blood + "Star_2").GetComponent<UISprite>().color);
        Assert.Equal(Color.black, GameObject.Find(Blood + "Star_3").GetComponent<UISprite>().color);
        Assert.Equal("150/300", Text("MountsBloodPanel/TrainPanel/QualityUpExecutor/Panel/StrengthBtn/ExpLabel"));
        game.Click("MountsBloodPanel/TrainPanel/QualityUpExecutor/Panel/StrengthBtn");
        Assert.NotNull(game.ServerSaid("custom 320 i:1 i:1 i:0", 100));

        // A soul stone in the item box (WSMain): the stone switch lists it and sets it in the
        // blood (custom 316 i:1 with its bag index and the blood); set (view 21), the stone
        // upgrade feeds it the bag's stone (ws_item_exp: 40 and 50 of 100) and asks (custom 316 i:3);
        // the server's answer (custom 616 i:3) shows the upgrade's success.
        const string Stones = "MountsBloodPanel/TrainPanel/QualityUpExecutor/Panel/";
        game.Server("viewadd 17 3 600-1 Config=s:WraithStone10001 Script=s:Wraithstone UniqueID=s:600-1 Amount=i:1 WSLevel=i:1 WSExp=l:20");
        game.Frames(10);
        game.Click(Stones + "StoneItem/SwitchBtn");
        Assert.Equal("[FF26FF]赤炎魂石 Lv.1[-]", Text(Stones + "SoulStoneAttach/PanelSelect/ScrollViewPackItem/Grid/0/name"));
        game.Click(Stones + "SoulStoneAttach/PanelSelect/ScrollViewPackItem/Grid/0/Icon");
        Assert.NotNull(game.ServerSaid("custom 316 i:1 i:3 i:1", 100));
        game.Click(Stones + "SoulStoneAttach/UIFrame/Bg");
        Assert.False(GameSession.Shown(Stones + "SoulStoneAttach"));
        game.Server("viewadd 21 1 601-1 Config=s:WraithStone10001 WSLevel=i:1 WSExp=l:40");
        Assert.True(game.Until(() => Text(Stones + "StoneItem/Solt/ItemName") == "[FF26FF]赤炎魂石[-]", 100), "the set stone shows");
        game.Click(Stones + "StoneItem/UpBtn");
        Assert.Equal("40/100", Text(Stones + "SoulStoneUpgrade/SoulStone/Progress/Label"));
        game.Click(Stones + "SoulStoneUpgrade/PanelSelect/ScrollViewPackItem/Grid/0");
        Assert.Equal("90/100", Text(Stones + "SoulStoneUpgrade/SoulStone/Progress/Label"));
        game.Click(Stones + "SoulStoneUpgrade/SoulStone/BtnStrength");
        Assert.NotNull(game.ServerSaid("custom 316 i:3 i:1 i:3 i:17 i:1", 100));
        game.Server("custom 616 i:3");
        Assert.True(game.Until(() => GameObject.Find("MountsBloodPanel/TrainPanel/EffectsPanel/NormalLabel(Clone)/StrengthenLabel")?.GetComponent<UISprite>().spriteName == "shengjichenggong", 100), "the upgrade's answer shows");
        game.Click(Stones + "SoulStoneUpgrade/UIFrame/Bg");
        // the raised stone (Lv.2) redraws the property part's stone list; a blood with no stone
        // shows only 未镶嵌魂石
        const string Row = "MountsBloodPanel/Containers/PropExecutor/PropPanel/Table/StonePart/Grid/";
        game.Server("viewprop 21 1 WSLevel i:2");
        Assert.True(game.Until(() => Text(Row + "0/Name") == "[FF26FF]赤炎魂石 Lv.2[-]", 100), "the raised stone shows");
        Assert.Equal("[777777]未镶嵌魂石[-]", Text(Row + "4/SoulStone/ItemName"));
        Assert.Equal("", Text(Row + "4/Name") + Text(Row + "4/Props"));
        game.Click("MountsBloodPanel/TrainPanel/UIFrame/CloseButton");
        // the suit button: the soul stone suits of the role's job (suit_skill), each with its
        // stones; the set stone's suit lit, its skill at the lowest set stone's level (SkillDescPack
        // 2101_2); touched again, the page slides away. With the stone taken out, its stone is grey
        // and its skill's first level is previewed in grey.
        const string SuitBtn = "MountsBloodPanel/Containers/PropExecutor/BtnSoulStoneSuit";
        const string Suit = "MountsBloodPanel/Containers/PropExecutor/SoulStoneSuit";
        game.Click(SuitBtn);
        Assert.Equal("[FF26FF]赤炎魂石 Lv.2[-]", Text(Suit + "/Grid/0/Stone1"));
        Assert.Equal("[FFFFFF]赤炎之魂 2级[-]", Text(Suit + "/Grid/0/SkillName"));
        Assert.Equal("[FFFFFF]赤炎魂石相合，生命上限提高[ff0000]100[-]点。[-]", Text(Suit + "/Grid/0/SkillDes"));
        game.Click(SuitBtn);
        Assert.True(game.Until(() => !GameSession.Shown(Suit), 30), "the suit page slides away");
        game.Server("viewremove 21 1");
        Assert.True(game.Until(() => Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(1) == null, 100), "the stone is taken out");
        game.Click(SuitBtn);
        Assert.Equal("[777777]赤炎魂石[-]", Text(Suit + "/Grid/0/Stone1"));
        Assert.Equal("[777777]赤炎之魂 1级[-]", Text(Suit + "/Grid/0/SkillName"));
        game.Click(SuitBtn);
        Assert.True(game.Until(() => !GameSession.Shown(Suit), 30), "the suit page slides away");
        game.Server("viewremove 17 3");
        game.Server("recdel blood_system_rec 0");
        game.Server("recdel blood_system_rec 0");
        game.Click("MountsBloodPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("MountsBloodPanel") == null, 100), "the blood screen closes");

        game.Click("MountsPanel/LeftPart/Tab/UIGrid/1");
        Assert.True(game.Until(() => GameSession.Shown(Main + "InfuseSoulBtn"), 100), "the infuse button shows");
        game.Click(Main + "InfuseSoulBtn");
        Assert.True(game.Until(() => GameSession.Shown("InfuseSoulPanel"), 100), "the infuse screen opens");
        Assert.NotNull(game.ServerSaid("custom 221 i:11 s:Ride2210001", 100));
        game.Server("custom 421 i:8 i:30 i:7200");
        Assert.True(game.Until(() => Text("InfuseSoulPanel/Controller/Progress/Label") == "30/100", 100), "the infused amount shows");
        Assert.Equal("注灵剩余2小时", Text("InfuseSoulPanel/Controller/LabelDesc"));
        Assert.Equal("5", Text("InfuseSoulPanel/Controller/Slot/Label"));
        game.Click("InfuseSoulPanel/Controller/OKBtn");
        Assert.NotNull(game.ServerSaid("custom 221 i:10 s:Ride2210001", 100));
        game.Click("InfuseSoulPanel/Bg/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("InfuseSoulPanel") == null, 100), "the infuse screen closes");
        // its training (open from the mount's level 5, HorseTrainLimitLevel) shows the cost at star 0
        game.Server("viewprop 11 2 RideLevel i:5");
        game.Click("MountsPanel/NewRightPart/Tabs/TabTrain");
        Assert.True(game.Until(() => TextOrNull(Train + "Solt/stackNumber") == "5/1", 100), "the second mount's training cost shows");
        game.Server("viewprop 11 2 RideLevel i:1");
        game.Click("MountsPanel/LeftPart/Tab/UIGrid/0");

        game.Server("viewprop 11 1 RideActived i:1");
        Assert.True(game.Until(() => GameSession.Shown(Main + "RestBtn"), 100), "the mount is ridden again");
        game.Click("MountsPanel/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("MountsPanel") == null, 100), "the mount screen closes");
        game.CloseMenu();
    }
}

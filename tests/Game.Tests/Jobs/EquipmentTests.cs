using UnityEngine;
using Xunit;
using static GameSession;

// The equipment jobs: smelting (EquipmenetMain, from the Forge button of the main screen's
// function menu) with the choice of the bag's equipment (ChooseEquipmentPanel).
[Collection("Game")]
public class EquipmentTests
{
    readonly GameSession game;

    public EquipmentTests(GameSession game)
    {
        this.game = game;
    }

    // The smelting screen shows the role's smelting points (capital_rec); a slot opens the choice
    // of the bag's equipment, the chosen sword fills the first slot, and smelting it (a piece of
    // the role's level, so the screen asks first) sends custom 303 (1 smelt, the sword's id). The
    // choice walks the whole bag: a piece in a slot past the bag's item count is offered too.
    [Fact]
    public void TheForgeIconSmeltsTheChosenSwordOfTheBag()
    {
        game.Server("viewadd 18 5 500-5 Config=s:Equip10002 Script=s:Equipment UniqueID=s:500-5 Amount=i:1 ColorLevel=i:4 BattleAbility=i:100");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Equip10002") == 2, 60));
        game.MenuButton("Forge");
        Assert.True(game.Until(() => GameSession.Shown("EquipmenetMain"), 60));
        Assert.Equal("300", Text("EquipmenetMain/SoulVaule/vaule"));

        game.Click("EquipmenetMain/BtnList/btn0");
        Assert.True(game.Until(() => GameSession.Shown("ChooseEquipmentPanel"), 60));
        Assert.Equal("[FF26FF]精钢剑[-]", Text("ChooseEquipmentPanel/EquipView/Grid/0/Content/Name"));
        Assert.Equal("[FFC926]精钢剑[-]", Text("ChooseEquipmentPanel/EquipView/Grid/1/Content/Name"));
        game.Click("ChooseEquipmentPanel/EquipView/Grid/0");
        Assert.True(GameSession.Shown("ChooseEquipmentPanel/EquipView/Grid/0/Content/Choice/checkBox_top"));
        game.Click("ChooseEquipmentPanel/SureBtn");
        Assert.False(GameSession.Shown("ChooseEquipmentPanel"));
        Assert.Equal("Lv.30", Text("EquipmenetMain/BtnList/btn0/labelLv"));

        game.Click("EquipmenetMain/SureCreate1");
        Assert.Equal("融炼等级不低于自己的装备，确定融炼吗？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 303 i:1 s:500-1", 60));

        game.Click("EquipmenetMain/CloseButton");
        Assert.False(GameSession.Shown("EquipmenetMain"));
        game.CloseMenu();
        game.Server("viewremove 18 5");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Equip10002") == 1, 60));
    }

    // The power check: the button of the character screen's attributes opens CheckAblityPanel in
    // its place, which asks the server (custom 507); the server's answer (custom 1004: the role's,
    // the mount's, the skills', the rank's, the gems' and the souls' power) fills a row for each
    // unlocked function, against its standard and full marks (PowerTest).
    [Fact]
    public void ThePowerCheckShowsEachFunctionsPowerAgainstItsMarks()
    {
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60));
        game.Click("CharacterPanel/Tags/Info/Button");
        game.Click("CharacterPanel/SubUI/Attribution/StrengtnAblity");
        Assert.False(GameSession.Shown("CharacterPanel"));
        Assert.True(GameSession.Shown("CheckAblityPanel"));
        Assert.NotNull(game.ServerSaid("custom 507", 60));

        game.Server("custom 1004 i:1200 i:300 i:400 i:0 i:600 i:700");
        Assert.True(game.Until(() => GameSession.Shown("CheckAblityPanel/AblityScroll/Grid/0"), 60));
        const string Row = "CheckAblityPanel/AblityScroll/Grid/";
        Assert.Equal("装备", Text(Row + "0/Type"));
        Assert.Equal("2000", Text(Row + "0/Standard"));
        Assert.Equal("1200/5000", Text(Row + "0/Full"));
        Assert.Equal("宝石镶嵌", Text(Row + "1/Type"));
        Assert.Equal("600/1000", Text(Row + "1/Full"));
        Assert.Equal("器魂", Text(Row + "2/Type"));
        Assert.Equal("坐骑", Text(Row + "4/Type"));

        game.Click("CheckAblityPanel/CloseBtn");
        Assert.False(GameSession.Shown("CheckAblityPanel"));
        game.CloseMenu();
    }

    // Quick equipping: a sword stronger than the worn one comes into the bag (view 18, slot 3) and
    // FastEquipPanel offers it; its button sends the container request (custom 3: 5 wear, from the
    // bag's slot 3 to the role's slot 1) and the offer goes.
    [Fact]
    public void ABetterSwordComingIntoTheBagIsOfferedAndWorn()
    {
        game.Server("viewadd 18 3 500-4 Config=s:Equip10005 Script=s:Equipment UniqueID=s:500-4 Amount=i:1 ColorLevel=i:4 BattleAbility=i:900");
        Assert.True(game.Until(() => GameSession.Shown("FastEquipPanel/FastEquipView") && Text("FastEquipPanel/FastEquipView/offset/name") == "[FFC926]玄铁剑[-]", 60));
        Assert.Equal("装备", Text("FastEquipPanel/FastEquipView/offset/equipBtn/name"));

        game.Click("FastEquipPanel/FastEquipView/offset/equipBtn");
        Assert.NotNull(game.ServerSaid("custom 3 i:5 i:18 i:3 i:1 i:1", 60));
        // The offers queued behind it (a soul that came into the bag before) are closed.
        for (int i = 0; i < 5 && GameSession.Shown("FastEquipPanel/FastEquipView"); i++)
        {
            Assert.NotEqual("[FFC926]玄铁剑[-]", Text("FastEquipPanel/FastEquipView/offset/name"));
            game.Click("FastEquipPanel/FastEquipView/offset/fast_closedBtn");
        }
        Assert.False(GameSession.Shown("FastEquipPanel/FastEquipView"));
        game.Server("viewremove 18 3");
        Assert.True(game.Until(() => PackageDataManager.Instance.GetItemCountByItemId("Equip10005") == 0, 60));
    }
}

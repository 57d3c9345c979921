using UnityEngine;
using Xunit;
using static GameSession;

// The character job: the role button of the main screen's function menu opens the character
// screen (CharacterPanel) with the role's name from the server's properties, the equipment it
// wears (view 1) and its bag tab: the item box (view 17) and the bag (view 18) of the server's
// data. A touch on an item opens its tip (EquipmentTipsPanel for equipment, else ItemTipPanel);
// the title tab lists the titles (custom 553); the close buttons close the tip and the screen.
[Collection("Game")]
public class CharacterTests
{
    const string Panel = "CharacterPanel/";
    const string EquipTip = "EquipmentTipsPanel/TipPanelObj/";
    readonly GameSession game;

    public CharacterTests(GameSession game)
    {
        this.game = game;
    }

    void Open()
    {
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60));
    }

    void Close()
    {
        game.Click(Panel + "UIFrame/CloseButton");
        Assert.False(GameSession.Shown("CharacterPanel"));
        game.CloseMenu();
    }

    [Fact]
    public void TheRoleButtonShowsTheRoleItsEquipmentAndItsBag()
    {
        Open();
        Assert.Equal("Hero", Text(Panel + "RoleInfo/Name"));

        // The worn sword (view 1, slot 1).
        game.Click(Panel + "RoleInfo/Equipments/Slot1");
        Assert.Equal("[26C9FF]青铜剑[-]", Text(EquipTip + "Content/LabelItemName"));
        game.Click(EquipTip + "CloseBtn");
        Assert.False(GameSession.Shown("EquipmentTipsPanel"));

        // The bag (view 18): a sword and a jewel; the sword's tip.
        game.Click(Panel + "Tags/Pack/Button");
        game.Click(Panel + "SubUI/Pack/Tags/PowerBox");
        Assert.Equal("2", Text(Panel + "SubUI/Pack/Amount/Label0"));
        game.Click(Panel + "SubUI/Pack/ContainerPanel/Grid/0");
        Assert.Equal("[FF26FF]精钢剑[-]", Text(EquipTip + "Content/LabelItemName"));
        game.Click(EquipTip + "CloseBtn");
        Assert.False(GameSession.Shown("EquipmentTipsPanel"));

        // The title tab asks for the titles and lists those of Designation (none earned: greyed);
        // its chooser asks to show the rank's title.
        game.Click(Panel + "Tags/Designation/Button");
        Assert.NotNull(game.ServerSaid("custom 553 i:4", 30));
        Assert.Equal("chenghao101", GameObject.Find(Panel + "SubUI/Designation/bg1/listView/Grid/0/Icon").GetComponent<UISprite>().spriteName);
        game.Click(Panel + "SubUI/Designation/bg2/choose");
        game.Click(Panel + "SubUI/Designation/bg2/choose/child/btns/rank");
        Assert.NotNull(game.ServerSaid("custom 553 i:3 i:1", 30));

        Close();
    }

    [Fact]
    public void AnItemOfTheItemBoxShowsItsTipWithItsButtons()
    {
        Open();
        // The pack tab opens on the item box (view 17): one stack of pills.
        game.Click(Panel + "Tags/Pack/Button");
        Assert.Equal("1", Text(Panel + "SubUI/Pack/Amount/Label0"));
        game.Click(Panel + "SubUI/Pack/ContainerPanel/Grid/0");
        Assert.Equal("[80FF00]小还丹[-]", Text("ItemTipPanel/UIFrame/Name"));
        Assert.Equal("使用", Text("ItemTipPanel/Buttons/use/Label"));
        Assert.Equal("出售", Text("ItemTipPanel/Buttons/sell/Label"));
        game.Click("ItemTipPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("ItemTipPanel"));

        Close();
    }
}

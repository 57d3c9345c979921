using UnityEngine;
using Xunit;
using static GameSession;

// The character job: the role button of the main screen's function menu opens the character
// screen (CharacterPanel) with the role's name from the server's properties, the equipment it
// wears (view 1) and its bag tab: the item box (view 17) and the bag (view 18) of the server's
// data. A touch on an item opens its tip (EquipmentTipsPanel for equipment, else ItemTipPanel);
// the title tab lists the titles (custom 553), an earned one (title_rec) is worn and the worn one
// is listed once, first, and taken off; the close buttons close the tip and the screen.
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

        // The title tab asks for the titles and lists those of Designation, the earned 101
        // (title_rec) first and wearable; the worn one (CurTitle) comes first, once, to take off.
        // Its chooser asks to show the rank's title.
        const string Titles = Panel + "SubUI/Designation/";
        game.Click(Panel + "Tags/Designation/Button");
        Assert.NotNull(game.ServerSaid("custom 553 i:4", 30));
        Assert.Equal("chenghao101", GameObject.Find(Titles + "bg1/listView/Grid/0/Icon").GetComponent<UISprite>().spriteName);
        game.Click(Titles + "bg2/PutOn");
        Assert.NotNull(game.ServerSaid("custom 553 i:1 i:101", 30));
        game.Server("prop CurTitle i:302");
        Assert.True(game.Until(() => Text(Titles + "bg2/PutOn/Label") == "卸下", 60));
        UISprite[] icons = GameObject.Find(Titles + "bg1/listView/Grid").GetComponentsInChildren<UISprite>();
        Assert.Single(icons, i => i.name == "Icon" && i.gameObject.activeInHierarchy && i.spriteName == "chenghao302");
        game.Click(Titles + "bg2/PutOn");
        Assert.NotNull(game.ServerSaid("custom 553 i:2 i:302", 30));
        game.Server("prop CurTitle i:0");
        Assert.True(game.Until(() => Text(Titles + "bg2/PutOn/Label") == "佩戴称号", 60));
        game.Click(Titles + "bg2/choose");
        game.Click(Titles + "bg2/choose/child/btns/rank");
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

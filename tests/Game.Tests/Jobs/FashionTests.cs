using UnityEngine;
using Xunit;
using static GameSession;

// The character screen's fashion tab: the server's fashions (custom 424, mode 6) in its weapon and
// cloth bags (Fashion), and a touched fashion's tip (ClothTipPanel).
[Collection("Game")]
public class FashionTests
{
    readonly GameSession game;

    public FashionTests(GameSession game)
    {
        this.game = game;
    }

    // The fashion tab asks for the role's fashions (custom 225 i:6); the server's answer (the plain
    // looks, none worn or locked, two owned) fills the weapon bag and the cloth bag in their
    // quality's colours, the role's model standing beside them; a touched weapon fashion opens its
    // tip with its name and stats (fashion_base_pack, its phantom pack's beside), whose dress
    // button (nothing worn: mode 1) asks for it (custom 225 i:2), and the server's answer (424
    // mode 2) closes the tip and dresses the model anew (Fashion's models); the bag's
    // phantom page and its weapon phantom swap (custom 225 i:13); then the appearance button's
    // collection bonuses and the looks screen's save (custom 225 i:1 i:4); the tab again, and its
    // lock.
    [Fact]
    public void TheFashionTabShowsTheOwnedFashionsAndATouchedOnesTip()
    {
        const string Panel = "CharacterPanel/";
        const string Bag = Panel + "SubUI/Cloth/bag/right/";
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60));
        game.Click(Panel + "Tags/Cloth/Button");
        Assert.NotNull(game.ServerSaid("custom 225 i:6", 60));
        game.Server("custom 424 i:6 s:weapon_10001_1 s:cloth_1 i:0 s: s: s: s: i:2 s:Fashion10001 s:Fashion20001");
        Assert.True(game.Until(() => GameSession.Shown(Bag + "weapon/Sprite/listView/Grid/0"), 60));
        Assert.Equal("[FF26FF]流光剑[-]", Text(Bag + "weapon/Sprite/listView/Grid/0/Name"));
        Assert.Equal("[26C9FF]云纹袍[-]", Text(Bag + "cloth/Sprite/listView/Grid/0/Name"));
        Assert.True(game.Until(() => GameSession.Shown(Panel + "RoleInfo/Model/Role"), 30));

        game.Click(Bag + "weapon/Sprite/listView/Grid/0/Icon");
        Assert.True(game.Until(() => GameSession.Shown("ClothTipPanel"), 60));
        Assert.Equal("流光剑", Text("ClothTipPanel/name"));
        Assert.Equal("[FFC300]攻击[-]    [00FF00]+60[-][777777]幻化属性：+20[-]", Text("ClothTipPanel/Props/Prop1"));
        Assert.False(GameSession.Shown("ClothTipPanel/Left"));
        Assert.Equal("穿戴", Text("ClothTipPanel/btn/Label"));
        game.Click("ClothTipPanel/btn");
        Assert.NotNull(game.ServerSaid("custom 225 i:2 s:Fashion10001", 60));
        game.Server("custom 424 i:2 i:1 s:Fashion10001");
        Assert.True(game.Until(() => !GameSession.Shown("ClothTipPanel"), 60));
        Assert.True(game.Until(() => GameSession.Shown(Panel + "RoleInfo/Model/Role"), 30));

        // The phantom page (FashionPhantom) asks for the phantoms' state and opens with its unlock
        // window closed; the state (424 mode 12: place 1's unlocked phantoms and the worn one) opens
        // the weapon rows. Place 1's chooser names the unlock box beside the fashion and can't
        // choose the worn phantom; the second one chosen is asked for (custom 225 i:13) and the
        // answer (424 mode 13) puts it on the row. Place 2's locked phantom opens the unlock window.
        const string Phantom = Panel + "SubUI/Cloth/phantom/right/";
        const string Choose = Phantom + "effectChoose/";
        game.Click(Panel + "SubUI/Cloth/bag/btnOpenCombine");
        Assert.NotNull(game.ServerSaid("custom 225 i:12", 60));
        Assert.True(GameSession.Shown(Phantom + "weapon"));
        Assert.False(GameSession.Shown(Phantom + "unLockEffect"));
        game.Server("custom 424 i:12 l:0 l:0 i:1 i:1 s:Fashion10001,Fashion10003 s:Fashion10001");
        Assert.True(game.Until(() => GameSession.Shown(Phantom + "weapon/Sprite/listView/Grid/0"), 60));
        game.Click(Phantom + "weapon/Sprite/listView/Grid/0/Icon");
        Assert.Equal("使用幻光宝箱或流光剑解锁", Text(Choose + "lblUnLockCondition"));
        Assert.False(GameObject.Find(Choose + "btnChoose").GetComponent<UIButton>().isEnabled);
        game.Click(Choose + "listView/Grid/1");
        Assert.Equal("青冥剑影  青冥剑幻化", Text(Choose + "lblEffectName"));
        game.Click(Choose + "btnChoose");
        Assert.NotNull(game.ServerSaid("custom 225 i:13 s:Weapon i:1 s:Fashion10003", 60));
        game.Server("custom 424 i:13 i:1 s:Weapon i:1 s:Fashion10003");
        Assert.True(game.Until(() => !GameSession.Shown(Choose), 60));
        Assert.Equal("青冥剑影", Text(Phantom + "weapon/Sprite/listView/Grid/0/DescAdd"));
        game.Click(Phantom + "weapon/Sprite/listView/Grid/1/Icon");
        game.Click(Choose + "btnUnlock");
        Assert.Equal("幻光宝箱", Text(Phantom + "unLockEffect/listView/Grid/0/Name"));
        Assert.Equal("赤霄剑", Text(Phantom + "unLockEffect/listView/Grid/1/Name"));
        game.Click(Phantom + "unLockEffect/btnClose");
        game.Click(Choose + "btnClose");
        game.Click(Panel + "SubUI/Cloth/phantom/left/btnReturn");

        // The collection bonuses (one weapon fashion owned: the first weapon bonus not reached),
        // closed by a touch.
        game.Click(Panel + "RoleInfo/btnAppearanceProp");
        Transform bonuses = GameObject.Find(Panel + "RoleInfo/SoulDescriptionPanel/Panel/Container").transform;
        Assert.Equal("[777777]收集2件武器外观[-] [777777]攻击+100[-]", bonuses.GetChild(2).GetComponent<UILabel>().text);
        game.Click(Panel + "RoleInfo/SoulDescriptionPanel");
        Assert.True(game.Until(() => !GameSession.Shown(Panel + "RoleInfo/SoulDescriptionPanel"), 30));

        // The looks (CharacterAppearance): the swords owned by level, then the fashions; an owned
        // weapon and cloth look chosen and saved send their models.
        const string Looks = Panel + "SubUI/Cloth/dic/";
        game.Click(Panel + "SubUI/Cloth/bag/left/dic");
        Assert.Equal("流光剑", Text(Looks + "weapon/Sprite/listView/Grid/3/Name"));
        Assert.Equal("quality0", GameObject.Find(Looks + "weapon/Sprite/listView/Grid/4/Border").GetComponent<UISprite>().spriteName);
        game.Click(Looks + "weapon/Sprite/listView/Grid/3");
        game.Click(Looks + "cloth/Sprite/listView/Grid/0");
        game.Click(Looks + "btnSave");
        Assert.NotNull(game.ServerSaid("custom 225 i:1 i:4 s:fashion_10001_1 s:fashion_20001_1", 60));

        // The tab opened again with a second weapon fashion owned and the pair worn: the stronger
        // one leads the bag until the lock (confirmed: custom 225 i:5 i:1) is answered (424 mode
        // 5), which marks the lock's label and puts the locked pair first.
        game.Click(Panel + "Tags/Info/Button");
        game.Click(Panel + "Tags/Cloth/Button");
        Assert.NotNull(game.ServerSaid("custom 225 i:6", 60));
        game.Server("custom 424 i:6 s:weapon_10001_1 s:cloth_1 i:0 s: s: s:Fashion10001 s:Fashion20001 i:3 s:Fashion10001 s:Fashion10002 s:Fashion20001");
        Assert.True(game.Until(() => GameSession.Shown(Bag + "weapon/Sprite/listView/Grid/1"), 60));
        Assert.Equal("[FFC926]赤霄剑[-]", Text(Bag + "weapon/Sprite/listView/Grid/0/Name"));
        Assert.Equal("未锁定", Text(Panel + "SubUI/Cloth/bag/left/lock/Label"));
        game.Click(Panel + "SubUI/Cloth/bag/left/lock");
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 225 i:5 i:1", 60));
        game.Server("custom 424 i:5 i:1 i:1");
        Assert.True(game.Until(() => Text(Panel + "SubUI/Cloth/bag/left/lock/Label") == "已锁定", 60));
        Assert.Equal("[FF26FF]流光剑[-]", Text(Bag + "weapon/Sprite/listView/Grid/0/Name"));
        Assert.Equal("[26C9FF]云纹袍[-]", Text(Bag + "cloth/Sprite/listView/Grid/0/Name"));

        game.Click(Panel + "Tags/Info/Button");
        game.Click(Panel + "UIFrame/CloseButton");
        Assert.False(GameSession.Shown("CharacterPanel"));
        game.CloseMenu();
    }

    // The appearance button touched again while its collection bonuses show builds them anew
    // in the place of the old rows, and leaves them shown.
    [Fact]
    public void TheAppearanceButtonTouchedAgainShowsTheBonusesOnce()
    {
        const string Panel = "CharacterPanel/";
        const string Bonuses = Panel + "RoleInfo/SoulDescriptionPanel";
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60));
        game.Click(Panel + "Tags/Cloth/Button");
        Assert.NotNull(game.ServerSaid("custom 225 i:6", 60));
        game.Server("custom 424 i:6 s:weapon_10001_1 s:cloth_1 i:0 s: s: s: s: i:2 s:Fashion10001 s:Fashion20001");
        Assert.True(game.Until(() => GameSession.Shown(Panel + "SubUI/Cloth/bag/right/weapon/Sprite/listView/Grid/0"), 60));

        game.Click(Panel + "RoleInfo/btnAppearanceProp");
        int rows = GameObject.Find(Bonuses + "/Panel/Container").transform.childCount;
        game.Click(Panel + "RoleInfo/btnAppearanceProp");
        game.Frames(30);
        Assert.True(GameSession.Shown(Bonuses), "the bonuses stay shown");
        Transform bonuses = GameObject.Find(Bonuses + "/Panel/Container").transform;
        Assert.Equal(rows, bonuses.childCount);
        Assert.Equal("[777777]收集2件武器外观[-] [777777]攻击+100[-]", bonuses.GetChild(2).GetComponent<UILabel>().text);
        game.Click(Bonuses);
        Assert.True(game.Until(() => !GameSession.Shown(Bonuses), 30));

        game.Click(Panel + "Tags/Info/Button");
        game.Click(Panel + "UIFrame/CloseButton");
        Assert.False(GameSession.Shown("CharacterPanel"));
        game.CloseMenu();
    }
}

using UnityEngine;
using Xunit;
using static GameSession;

// The magic weapon job: with a magic weapon worn (the server's equipment view 1, slot 11) the
// character screen (CharacterPanel) has the magic weapon tab (MagicWeaponPanel in SubUI/FaBao): it
// asks the server for the weapon's holes (custom 322 i:3) and totals their stars' properties from
// the answer (custom 622 i:3), and shows its cloud, level and the items of the next level from the
// role's TalismanCloud, TalismanLevel and talisman_level. Its level-up
// button opens MagicUpPanel, whose button asks for one level (custom 322 i:1 i:1); its preview
// button opens MagicWeaponPreview with the job's weapons (talisman_skill).
[Collection("Game")]
public class MagicWeaponTests
{
    const string FaBao = "CharacterPanel/SubUI/FaBao/";

    readonly GameSession game;

    public MagicWeaponTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheMagicWeaponTabShowsTheWeaponAndAsksToRaiseIt()
    {
        game.MenuButton("Role");
        Assert.True(game.Until(() => GameSession.Shown("CharacterPanel"), 60));
        Assert.True(GameSession.Shown("CharacterPanel/Tags/FaBao/Button"), "the magic weapon tab shows");
        game.Click("CharacterPanel/Tags/FaBao/Button");
        Assert.True(GameSession.Shown("CharacterPanel/SubUI/FaBao"), "the magic weapon tab opens");
        Assert.NotNull(game.ServerSaid("custom 322 i:3", 100));
        // The holes' answer (custom 622 i:3: hole, stars, success each): hole 1 at two stars adds
        // its package's life to the job's hole totals (FaBaoPanel_AllHoleProp_job1).
        game.Server("custom 622 i:3 i:1 i:2 i:5000");
        Assert.True(game.Until(() => TextOrNull(FaBao + "RightPartNode/FaBaoInfoNode/baGuaPropNode/ScrollView/Grid/0/Value") == LabelTool.GreenString("+100"), 100), "the holes' life shows");
        Assert.Equal("一重天", Text(FaBao + "LeftPartNode/fabaoInfoNode/chongTianLv"));
        Assert.Equal("lv2", Text(FaBao + "LeftPartNode/fabaoInfoNode/LvSprite/lvLabel"));
        Assert.Equal("5/2", Text(FaBao + "LeftPartNode/percentNode/lbItem"));
        game.Click(FaBao + "LeftPartNode/percentNode/LevelUpBtn");
        Assert.True(game.Until(() => GameSession.Shown("MagicUpPanel"), 100), "the level-up screen opens");
        game.Click("MagicUpPanel/LevelUp/LevelUpBtn");
        Assert.Equal("5/2", Text("MagicUpPanel/Solt/name"));
        Assert.NotNull(game.ServerSaid("custom 322 i:1 i:1", 100));
        game.Click("MagicUpPanel/close");
        Assert.True(game.Until(() => GameObject.Find("MagicUpPanel") == null, 100), "the level-up screen closes");
        game.Click(FaBao + "LeftPartNode/PreviewBtn");
        Assert.True(game.Until(() => GameSession.Shown("MagicWeaponPreview"), 100), "the preview opens");
        Assert.Equal("乾坤八卦镜", Text("MagicWeaponPreview/Controller/ParentPart(Clone)/Name"));
        game.Click("MagicWeaponPreview/Bg/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("MagicWeaponPreview") == null, 100), "the preview closes");
        game.Click("CharacterPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("CharacterPanel"));
        game.CloseMenu();
    }
}

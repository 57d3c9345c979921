using UnityEngine;
using Xunit;
using static GameSession;

// The pet job: the main screen's Pet button opens the pet screen (PetPanel), which lists the pets of
// the pet table (pet_main) with the role's own first (the server's pet view 12: "Pet10001" at
// level 12) and shows the selected pet's details: an owned pet's fight value from its level's fight
// pack, an unowned one's activation cost. Selecting an owned pet asks the server for its details
// (custom 233 i:4 with its unique id). Its right part shows the pet's skills from the pet skill view
// (14) against the pet's skill list: a learned one's level (a level above the first, from its
// pet_skill row), an unlearned one grey without level, and a touched one's tip (its name and, when
// locked, the star level that opens it).
[Collection("Game")]
public class PetTests
{
    const string Grid = "PetPanel/Main/LeftPart/Tab/UIGrid/";
    const string Mid = "PetPanel/Main/MainPart/";
    const string Skills = "PetPanel/Main/RightPart/PetInfoTipsPanel/skillpart/Skills_old/";

    readonly GameSession game;

    public PetTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void ThePetScreenListsThePetsAndShowsATouchedOne()
    {
        game.Server("viewadd 14 1 803-1 Config=s:PetSkill1 Level=i:1");
        game.Server("viewadd 14 2 803-2 Config=s:PetSkill2 Level=i:3");
        game.Frames(10);
        game.MenuButton("Pet");
        Assert.True(game.Until(() => GameSession.Shown("PetPanel"), 300), "the pet screen opens");
        Assert.NotNull(game.ServerSaid("custom 233 i:4 s:800-1", 100));
        Assert.Contains("灵狐", Text(Grid + "0/Name"));
        Assert.Equal("lv1lv2", Text(Grid + "0/Level/LevelLabel"));
        Assert.Contains("火麒麟", Text(Grid + "1/Name"));
        Assert.False(GameSession.Shown(Grid + "1/Level"));

        game.Click(Grid + "1");
        Assert.True(GameSession.Shown(Mid + "ActivateBtn"));
        Assert.False(GameSession.Shown(Mid + "FightValue"));

        game.Click(Grid + "0");
        Assert.NotNull(game.ServerSaid("custom 233 i:4 s:800-1", 100));
        Assert.True(GameSession.Shown(Grid + "0/Select"));
        Assert.Contains("灵狐", Text(Grid + "0/Name"));
        Assert.True(GameSession.Shown(Mid + "FightValue"));
        Assert.Equal("zdl3zdl8zdl0", Text(Mid + "FightValue/FightValueLabel"));
        Assert.Equal("Lv.3/5", Text(Skills + "Skill1/stackNumber"));
        Assert.False(GameSession.Shown(Skills + "Skill2/stackNumber"));
        game.Click(Skills + "Skill3");
        Assert.Equal("[ffd400]破军[-]\n[ff0000][ff0000]4星开启[-][-]\n", Text(Skills + "lbOldIconTips"));

        game.Click("PetPanel/Main/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("PetPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the pet screen closes");
        game.CloseMenu();
        game.Server("viewremove 14 1");
        game.Server("viewremove 14 2");
        game.Frames(10);
    }
}

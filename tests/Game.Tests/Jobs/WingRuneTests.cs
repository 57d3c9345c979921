using UnityEngine;
using Xunit;

// The runes of the wing screen: its rune tab's preview button opens TotalRunePanel, which lists
// the runes of the role's job (FuwenMain) by quality, each quality under its title; a rune opens
// its tip (RuneTipsPanel).
[Collection("Game")]
public class WingRuneTests
{
    readonly GameSession game;

    public WingRuneTests(GameSession game)
    {
        this.game = game;
    }

    static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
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
        Assert.True(game.Until(() => GameSession.Shown(Table + "4/ItemTable/000") && Label(Table + "4/Title") == "紫色符文", 30));
        Assert.Equal("蓝色符文", Label(Table + "3/Title"));
        Assert.True(GameSession.Shown(Table + "3/ItemTable/000"));
        // The other job's rune of quality 4 is not listed.
        Assert.Null(GameObject.Find(Table + "4/ItemTable/001"));

        // A rune of the preview opens its tip (RuneTipsPanel) to look at: its name and the job
        // that wears it.
        game.Click(Table + "3/ItemTable/000");
        Assert.True(GameSession.Shown("RuneTipsPanel"));
        Assert.Equal("[FF26FF]力量符文[-]", Label("RuneTipsPanel/BgFrame/RuneName"));
        Assert.Equal(LabelTool.GreenString(TextManager.GetString("Job1")), Label("RuneTipsPanel/BgFrame/JobLabel"));
        game.Click("RuneTipsPanel/BgFrame/CloseButton");
        Assert.False(GameSession.Shown("RuneTipsPanel"));

        game.Click("TotalRunePanel/Close");
        Assert.False(GameSession.Shown("TotalRunePanel"));
        game.Click("WingPanel/UIFrame/CloseButton");
        Assert.False(GameSession.Shown("WingPanel"));
        game.CloseMenu();
    }
}

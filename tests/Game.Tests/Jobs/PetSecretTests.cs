using UnityEngine;
using Xunit;
using static GameSession;

// The pet secret realm's jobs. The activity screen's realm row (type 4) opens the realm's lobby
// (PetSecretMainUI): its description, the level range of the role's map (30-79 at level 30), the
// role's fatigue (FatigueValue), the second map chosen; a reward sprite opens its preview
// (PetSecretAwardPreviewUI: PetSecretAwardPreview's title and items, those counted 0 left out), a
// touched map is chosen, the buy button asks for fatigue (custom 218 2 4) and the entry asks to
// enter the chosen map (custom 1133 2 map); the big prize's start (custom 2021 sub 3) shows the
// maps' corner marks. Its close goes back to the activity screen. In the realm's scene
// (SceneFuncType CSSWarScene) the main screen shows the scene's panel (PetSecretSceneUI), which
// asks for the boss and the role (custom 1134 1, 1134 3) and shows the fatigue and the boss's state
// (custom 2022 sub 3); its quit asks first and sends the leave (custom 1134 2). The server's tally
// (custom 2021 sub 2: scores and rewards) opens the result (PetSecretClosingAccountUI), which its
// button closes.
[Collection("Game")]
public class PetSecretTests
{
    const string Main = "PetSecretMainUI/Containers/";
    const string Result = "PetSecretClosingAccountUI/Controller/";

    readonly GameSession game;

    public PetSecretTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void TheLobbyShowsFatigueMapsAndRewardsAndEntersTheChosenMap()
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:4 i:0 i:1 i:1 i:1");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel/activityContail/scrollView/grid/0/enter4"), 100), "the realm's row shows");
        game.Click("ActivePanel/activityContail/scrollView/grid/0/enter4");
        Assert.True(game.Until(() => GameSession.Shown("PetSecretMainUI"), 300), "the lobby opens");
        Assert.Equal("当前地图适合30-79级", Text(Main + "MidPart/MapLevelDesc"));
        Assert.StartsWith("在灵兽秘境中", Text(Main + "RightPart/Panel/DiscLabel"));
        Assert.NotNull(GameObject.Find(Main + "MidPart/Map2/SelectedFrame"));
        Assert.True(GameObject.Find(Main + "RightPart/EntryBtn").GetComponent<UIButton>().isEnabled);
        game.Server("prop FatigueValue i:25");
        Assert.True(game.Until(() => Text(Main + "RightPart/tiredValueSpr/value") == "zdl2zdl5", 100), "the fatigue shows");

        game.Click(Main + "LeftPart/award1");
        Assert.True(game.Until(() => GameSession.Shown("PetSecretAwardPreviewUI"), 300), "the preview opens");
        Assert.Equal("城主战排名奖励", Text("PetSecretAwardPreviewUI/Container/title/Label"));
        Assert.Equal("小还丹", Text("PetSecretAwardPreviewUI/Container/ScrollView/Grid/0/Name"));
        Assert.Null(GameObject.Find("PetSecretAwardPreviewUI/Container/ScrollView/Grid/1"));
        game.Click("PetSecretAwardPreviewUI/Container/sureBtn");
        Assert.True(game.Until(() => GameObject.Find("PetSecretAwardPreviewUI") == null, 100), "the preview closes");

        game.Click(Main + "MidPart/Map1/Tex");
        Assert.NotNull(GameObject.Find(Main + "MidPart/Map1/SelectedFrame"));
        game.Click(Main + "RightPart/BuyBtn");
        Assert.NotNull(game.ServerSaid("custom 218 i:2 i:4", 100));
        game.Click(Main + "RightPart/EntryBtn");
        Assert.NotNull(game.ServerSaid("custom 1133 i:2 i:1", 100));
        game.Server("custom 2021 i:3");
        Assert.True(game.Until(() => GameSession.Shown(Main + "MidPart/Map2/CornerMarkParent"), 100), "the corner marks show");

        game.Server("prop FatigueValue i:0");
        game.Click("PetSecretMainUI/UIFrame/CloseBtn");
        Assert.True(game.Until(() => GameObject.Find("PetSecretMainUI") == null && GameSession.Shown("ActivePanel"), 300), "back to the activity screen");
        game.Click("ActivePanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("ActivePanel") && GameSession.Shown("PlayerMainViewPanel"), 300));
    }

    [Fact]
    public void InTheRealmTheFatigueBossQuitAndTallyShow()
    {
        const string Scene = "PetSecretSceneUI/offset/Container/";
        game.CloseMenu();
        game.Server("prop FatigueValue i:25");
        game.Server("scene 2401 10 10 SceneFuncType=s:CSSWarScene");
        Assert.True(game.Until(() => GameSession.Shown("PetSecretSceneUI"), 300), "the realm's panel shows");
        Assert.NotNull(game.ServerSaid("custom 1134 i:1", 100));
        Assert.NotNull(game.ServerSaid("custom 1134 i:3", 100));
        Assert.True(game.Until(() => Text(Scene + "tiredValue") == "疲劳值：25", 100), "the fatigue shows");
        game.Server("custom 2022 i:3 i:1");
        Assert.True(game.Until(() => GameObject.Find(Scene + "bossAppear").GetComponent<UISprite>().spriteName == "boss4", 100), "the boss shows");

        game.Click(Scene + "quitBtn");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 100), "leaving is asked");
        Assert.Equal("确定离开灵兽秘境吗？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 1134 i:2", 100));

        game.Server("custom 2021 i:2 i:4 i:120 s:Item10001:2,Jewel10001:0 i:30 s:");
        Assert.True(game.Until(() => GameSession.Shown("PetSecretClosingAccountUI"), 100), "the tally shows");
        Assert.Equal("击杀积分：120", Text(Result + "First/lbl1"));
        Assert.Equal("采集积分：30", Text(Result + "Second/lbl2"));
        Assert.Equal("2", Text(Result + "First/AwardsPanel1/Grid/0/stackNumber"));
        Assert.Null(GameObject.Find(Result + "First/AwardsPanel1/Grid/1"));
        Assert.Equal("剩余疲劳值：25", Text("PetSecretClosingAccountUI/Bg/remainTiredVal"));
        game.Click(Result + "OKBtn");
        Assert.True(game.Until(() => GameObject.Find("PetSecretClosingAccountUI") == null, 100), "the tally closes");

        // Nothing in the program closes the realm's panel (it is not closed on a scene change).
        game.Server("prop FatigueValue i:0");
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameSession.Shown("PlayerMainViewPanel"), 300), "back in the first scene");
    }

    // A tally row whose rewards all count 0 holds no entry; the rows after it still show.
    [Fact]
    public void ATallyRowWithNoRewardLeavesTheNextRowsShown()
    {
        game.CloseMenu();
        game.Server("custom 2021 i:2 i:4 i:120 s:Jewel10001:0 i:30 s:");
        Assert.True(game.Until(() => GameSession.Shown("PetSecretClosingAccountUI"), 100), "the tally shows");
        Assert.Equal("采集积分：30", Text(Result + "Second/lbl2"));
        game.Click(Result + "OKBtn");
        Assert.True(game.Until(() => GameObject.Find("PetSecretClosingAccountUI") == null, 100), "the tally closes");
    }
}

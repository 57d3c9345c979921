using UnityEngine;
using Xunit;
using static GameSession;

// The secret realm's jobs. The activity screen's secret row (type 3) opens the secrets' map
// (SecretMapPanel), which asks for the open scenes (custom 218 1 1); the answer (custom 418 sub 1)
// colours each area of GameConfig's ShowMapSecret levels by the highest open scene, the elite tab
// needs level 60, and a touch on an area of the map opens its secrets (SecretScreenEnterPanel:
// npc_scene's solo secrets of the area's levels), which asks for the week's counts (custom 218 1 1)
// and shows the answer (custom 218 sub 1): the scenes with their stars, the highest open one
// chosen, its rewards and the count left; the enter button asks to enter the chosen one (custom
// 218 3 1 scene). Their close buttons go back to the map and the activity screen. The activity
// screen's treasure house row (type 11) opens the award secrets (SecretAwardEnterPanel) in the same
// way; their sweep (custom 218 6 scene) shows the server's sweep (SecretRaidsPanel: the rewards and
// counts), whose start sends the sweep again; the add button buys a count (custom 218 2 2). The
// activities' pet secret (Activity.xml 3) opens the pet secrets (SecretPetEnterPanel: only the
// role's nation's), with the time left, the enter request (custom 218 3 4 scene) and the time
// bought (custom 218 2 4). In a secret's scene (SceneFuncType SecretScene, npc_scene's solo secret
// 1101) the main screen shows the secret's panel (SecretPanel), which asks for the scene's state
// (custom 218 7) and shows the answer (custom 418 sub 7: the limits, the time left, the stars); an
// elite's birth (sub 8) shows its notice (SecretMonsterPanel) and the boss count; the quit asks
// first and sends the quit (custom 218 16); the end's countdown (sub 15) counts down
// (SecretCountDownPanel); the result (sub 12) shows the score and rewards (SecretOverPanel), whose
// close asks to leave (custom 218 4) and which the server's answer (sub 218) closes; leaving the
// scene closes the secret's panel. In an award secret's scene (ItemSecretScene, 1201) it also asks
// for the award's state (custom 218 11 2), shows the treasure house's counts (sub 11) and its result
// (sub 17, SecretAwardOverPanel).
[Collection("Game")]
public class SecretTests
{
    const string Map = "SecretMapPanel/MapTexture/";
    const string Screen = "SecretScreenEnterPanel/";

    readonly GameSession game;

    public SecretTests(GameSession game)
    {
        this.game = game;
    }

    static bool Says(string text)
    {
        return GameSession.Shown("SystemText/normalText") && Text("SystemText/normalText") == text;
    }

    void OpenActivity(int type)
    {
        game.CloseMenu();
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/DailyButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "the activity screen opens");
        game.Server("custom 427 i:3 i:" + type + " i:0 i:1 i:1 i:1");
        string enter = "ActivePanel/activityContail/scrollView/grid/0/enter" + type;
        Assert.True(game.Until(() => GameSession.Shown(enter), 100), "the row shows");
        game.Click(enter);
    }

    void CloseActivity()
    {
        Assert.True(game.Until(() => GameSession.Shown("ActivePanel"), 300), "back to the activity screen");
        game.Click("ActivePanel/close");
        Assert.True(game.Until(() => !GameSession.Shown("ActivePanel") && GameSession.Shown("PlayerMainViewPanel"), 300));
    }

    [Fact]
    public void TheMapShowsTheOpenAreasAndAnAreasSecretsAreEntered()
    {
        OpenActivity(3);
        Assert.True(game.Until(() => GameSession.Shown("SecretMapPanel"), 300), "the map opens");
        Assert.NotNull(game.ServerSaid("custom 218 i:1 i:1", 100));
        game.Server("custom 418 i:1 i:0 i:0 s:1101:1,1102:0 i:0");
        Assert.True(game.Until(() => Text(Map + "btn30/title") == "[00FF00]太白山巅[-]", 100), "the areas show");
        Assert.Equal("[00FF00]30-39级[-]", Text(Map + "btn30/level"));
        Assert.Equal("[FFFF00]苦水戈壁[-]", Text(Map + "btn15/title"));
        game.Click("SecretMapPanel/UIFrame/EliteBtn");
        Assert.True(game.Until(() => Says("精英秘境60级开放"), 60), "the elite secrets need level 60");

        game.Click("SecretMapPanel/MapTexture");
        Assert.True(game.Until(() => GameSession.Shown(Screen), 300), "the area's secrets open");
        Assert.NotNull(game.ServerSaid("custom 218 i:1 i:1", 100));
        game.Server("custom 218 i:1 i:3 i:5 s:1101:2,1102:0 s: s:1101");
        Assert.True(game.Until(() => GameSession.Shown(Screen + "ScrollView/UIGrid/1102"), 100), "the secrets show");
        Assert.Equal("寒冰窟", Text(Screen + "ScrollView/UIGrid/1102/labName"));
        Assert.Equal("35-39级", Text(Screen + "ScrollView/UIGrid/1102/labStatus"));
        Assert.True(GameSession.Shown(Screen + "ScrollView/UIGrid/1101/stars/star1"));
        Assert.False(GameSession.Shown(Screen + "ScrollView/UIGrid/1101/stars/star2"));
        Assert.Equal("可得小还丹", Text(Screen + "Controll/labInfo"));
        Assert.Equal("剩余次数：3/5", Text(Screen + "Controll/labNum"));
        Assert.Equal("尚未通关", Text(Screen + "Controll/labThrough"));
        Assert.False(GameObject.Find(Screen + "Controll/raids").GetComponent<UIButton>().isEnabled);

        game.Click(Screen + "ScrollView/UIGrid/1101/background");
        Assert.Equal("可得小还丹、红宝石", Text(Screen + "Controll/labInfo"));
        Assert.False(GameSession.Shown(Screen + "Controll/labThrough"));
        Assert.True(GameObject.Find(Screen + "Controll/raids").GetComponent<UIButton>().isEnabled);
        game.Click(Screen + "Controll/enter");
        Assert.NotNull(game.ServerSaid("custom 218 i:3 i:1 i:1101", 100));

        game.Click(Screen + "Controll/close");
        Assert.True(game.Until(() => GameObject.Find("SecretScreenEnterPanel") == null || !GameSession.Shown(Screen), 300), "the secrets close");
        Assert.True(game.Until(() => GameSession.Shown("SecretMapPanel"), 300), "back to the map");
        game.Click("SecretMapPanel/UIFrame/CloseButton");
        CloseActivity();
    }

    [Fact]
    public void TheAwardSecretsSweepAndThePetSecretsEnter()
    {
        const string Award = "SecretAwardEnterPanel/";
        const string Raids = "SecretRaidsPanel/Controll/";
        OpenActivity(11);
        Assert.True(game.Until(() => GameSession.Shown(Award), 300), "the award secrets open");
        Assert.NotNull(game.ServerSaid("custom 218 i:1 i:2", 100));
        game.Server("custom 218 i:1 i:1 i:2 s:1201:0 s: s:1201");
        Assert.True(game.Until(() => GameSession.Shown(Award + "ScrollView/UIGrid/1201"), 100), "the secrets show");
        Assert.Equal("藏宝阁", Text(Award + "ScrollView/UIGrid/1201/labName"));
        Assert.Equal("可得大量铜钱", Text(Award + "Controll/labInfo"));
        Assert.Equal("剩余次数：1/2", Text(Award + "Controll/labNum"));
        game.Click(Award + "Controll/raids");
        Assert.NotNull(game.ServerSaid("custom 218 i:6 i:1201", 100));
        game.Server("custom 218 i:6 i:1201 l:5000 l:3000 i:0 i:2 i:2 s:Item10001 i:2");
        Assert.True(game.Until(() => GameSession.Shown("SecretRaidsPanel"), 300), "the sweep shows");
        Assert.Equal("5000", Text(Raids + "LabMoney"));
        Assert.Equal("3000", Text(Raids + "labExp"));
        Assert.Equal("剩余次数：0/2", Text(Raids + "labNum"));
        Assert.Equal("2", Text(Raids + "ScrollView/UIGrid/0/Num"));
        Assert.Equal("剩余次数：0/2", Text(Award + "Controll/labNum"));
        game.Click(Raids + "BtnStart");
        Assert.NotNull(game.ServerSaid("custom 218 i:6 i:1201", 100));
        game.Click(Raids + "closedBtn");
        Assert.True(game.Until(() => !GameSession.Shown("SecretRaidsPanel"), 100), "the sweep closes");
        game.Click(Award + "Controll/addNum");
        Assert.NotNull(game.ServerSaid("custom 218 i:2 i:2", 100));
        game.Server("custom 218 i:2 i:2 i:1");
        Assert.True(game.Until(() => Text(Award + "Controll/labNum") == "剩余次数：1/2", 100), "a count is bought");
        game.Click(Award + "Controll/enter");
        Assert.NotNull(game.ServerSaid("custom 218 i:3 i:2 i:1201", 100));
        game.Click(Award + "Controll/close");
        CloseActivity();

        const string Pet = "SecretPetEnterPanel/";
        game.Click("PlayerMainViewPanel/CharacterUnit/Enable/FunctionBtn/view/Btn/ActivityButton");
        Assert.True(game.Until(() => GameSession.Shown("ActivityPanel/ScrollView/UIGrid/3"), 300), "the activities open");
        game.Click("ActivityPanel/ScrollView/UIGrid/3");
        Assert.True(game.Until(() => GameSession.Shown(Pet), 300), "the pet secrets open");
        Assert.NotNull(game.ServerSaid("custom 218 i:1 i:4", 100));
        game.Server("custom 218 i:1 i:3600 i:0 s:1301:0");
        Assert.True(game.Until(() => GameSession.Shown(Pet + "ScrollView/UIGrid/1301"), 100), "the nation's pet secrets show");
        Assert.Null(GameObject.Find(Pet + "ScrollView/UIGrid/1302"));
        Assert.Equal("可得灵兽经验", Text(Pet + "Controll/labInfo"));
        Assert.Equal("剩余时间：01:00:00", Text(Pet + "Controll/labNum"));
        game.Click(Pet + "Controll/addNum");
        Assert.NotNull(game.ServerSaid("custom 218 i:2 i:4", 100));
        game.Server("custom 218 i:2 i:4 i:7200");
        Assert.True(game.Until(() => Text(Pet + "Controll/labNum") == "剩余时间：02:00:00", 100), "time is bought");
        game.Click(Pet + "Controll/enter");
        Assert.NotNull(game.ServerSaid("custom 218 i:3 i:4 i:1301", 100));
        game.Click(Pet + "Controll/close");
        Assert.True(game.Until(() => GameSession.Shown("ActivityPanel"), 300), "back to the activities");
        game.Click("ActivityPanel/UIFrame/CloseButton");
        Assert.True(game.Until(() => !GameSession.Shown("ActivityPanel") && GameSession.Shown("PlayerMainViewPanel"), 300));
    }

    [Fact]
    public void InASecretsSceneItsStateEliteQuitAndResultShow()
    {
        const string Open = "SecretPanel/offset/Open/";
        const string Over = "SecretOverPanel/win/general/";
        game.CloseMenu();
        game.Server("scene 1101 10 10 SceneFuncType=s:SecretScene");
        Assert.True(game.Until(() => GameSession.Shown("SecretPanel"), 300), "the secret's panel shows");
        Assert.NotNull(game.ServerSaid("custom 218 i:7", 100));
        game.Server("custom 418 i:7 i:1 i:200 i:0 i:500 i:0 i:580");
        Assert.True(game.Until(() => GameSession.Shown(Open + "GNum"), 100), "the state shows");
        Assert.Equal("200/500", Text(Open + "GNum"));
        Assert.True(game.Until(() => Text(Open + "alonetime") == "00:09:39", 60), "the time counts down");
        Assert.True(GameSession.Shown(Open + "stars/star0"));

        game.Server("custom 418 i:8 i:1 i:0 f:12 f:14");
        Assert.True(game.Until(() => GameSession.Shown("SecretMonsterPanel"), 100), "the elite's notice shows");
        Assert.Equal("0/1", Text(Open + "labBoss"));
        Assert.False(GameSession.Shown(Open + "GNum"));
        Assert.True(game.Until(() => !GameSession.Shown("SecretMonsterPanel"), 100), "the notice closes");

        game.Click("SecretPanel/offset/quit");
        Assert.True(game.Until(() => GameSession.Shown("SystemPrompt"), 100), "quitting is asked");
        Assert.Equal("现在退出将不能获得通关奖励，确定退出吗？", Text("SystemPrompt/content"));
        game.Click("SystemPrompt/sure");
        Assert.NotNull(game.ServerSaid("custom 218 i:16", 100));

        game.Server("custom 418 i:15 i:1 i:3");
        Assert.True(game.Until(() => GameSession.Shown("SecretCountDownPanel"), 100), "the end counts down");
        Assert.True(game.Until(() => Text("SecretCountDownPanel/label") == "2", 60));
        Assert.True(game.Until(() => !GameSession.Shown("SecretCountDownPanel"), 100), "the countdown ends");

        game.Server("custom 418 i:12 i:1 i:3 i:8 i:0 i:5 i:10 i:300 i:120 l:2000 l:3000 i:2 s:Item10001 i:2");
        Assert.True(game.Until(() => GameSession.Shown("SecretOverPanel/win"), 100), "the result shows");
        Assert.Equal("8", Text(Over + "Sprite2/labNum"));
        Assert.Equal("5/10", Text(Over + "Sprite1/labGNum"));
        Assert.Equal("00:05:00", Text(Over + "Sprite0/labTime"));
        Assert.Equal("2000", Text("SecretOverPanel/win/value/labMoney"));
        Assert.True(game.Until(() => GameSession.Shown(Over + "star2") && GameSession.Shown("SecretOverPanel/box/EquipPanel/grid/0"), 150), "the stars and rewards show");
        Assert.Equal("2", Text("SecretOverPanel/box/EquipPanel/grid/0/Num"));
        game.Click("SecretOverPanel/close");
        Assert.NotNull(game.ServerSaid("custom 218 i:4", 100));
        game.Server("custom 418 i:218");
        Assert.True(game.Until(() => GameObject.Find("SecretOverPanel") == null, 100), "the result closes");

        game.Server("scene 1201 10 10 SceneFuncType=s:ItemSecretScene");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1201 && GameSession.Shown("SecretPanel"), 300), "the award secret's panel shows");
        Assert.NotNull(game.ServerSaid("custom 218 i:11 i:2", 100));
        game.Server("custom 418 i:11 i:2 i:3 i:2 i:5 i:3 i:2 i:5 i:600");
        Assert.True(game.Until(() => GameSession.Shown("SecretPanel/offset/CangBinFrame"), 100), "the treasure house's counts show");
        Assert.Equal("三星3/3", Text("SecretPanel/offset/CangBinFrame/Enum"));
        Assert.Equal("首领2/2", Text("SecretPanel/offset/CangBinFrame/BossNum"));
        Assert.Equal("宝箱5/5", Text("SecretPanel/offset/CangBinFrame/BoxNum"));
        game.Server("custom 418 i:17 i:1 i:2 i:600 i:300 i:3 i:3 i:2 i:5 i:2 s:Item10001 i:2");
        Assert.True(game.Until(() => GameSession.Shown("SecretAwardOverPanel/CangBinWin"), 100), "the award's result shows");
        Assert.Equal("3/3", Text("SecretAwardOverPanel/CangBinWin/general/Sprite2/labNum"));
        Assert.Equal("600/300", Text("SecretAwardOverPanel/CangBinWin/general/Sprite0/labTime"));
        game.Click("SecretAwardOverPanel/close");
        Assert.NotNull(game.ServerSaid("custom 218 i:4", 100));
        game.Server("custom 418 i:218");
        Assert.True(game.Until(() => GameObject.Find("SecretAwardOverPanel") == null, 100), "the award's result closes");

        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && GameObject.Find("SecretPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 300), "leaving closes the secret's panel");
    }

    [Fact]
    public void WithNoSceneOpenEveryAreaOfTheMapShowsLocked()
    {
        OpenActivity(3);
        Assert.True(game.Until(() => GameSession.Shown("SecretMapPanel"), 300), "the map opens");
        Assert.NotNull(game.ServerSaid("custom 218 i:1 i:1", 100));
        game.Server("custom 418 i:1 i:0 i:0 s: i:0");
        Assert.True(game.Until(() => Text(Map + "btn30/title") == "[808080]太白山巅[-]", 100), "the areas show locked");
        Assert.Equal("[808080]苦水戈壁[-]", Text(Map + "btn15/title"));
        game.Click("SecretMapPanel/UIFrame/CloseButton");
        CloseActivity();
    }
}

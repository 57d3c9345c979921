using UnityEngine;
using Xunit;
using static GameSession;

// The walking job. A drag on the joystick (VCAnalogJoystickBase "stick" of the UI root) walks the
// role and the client sends its moves (move 1 ..., then move 0 when let go). The minimap's map
// button opens the world map (WorldMapPanel) of the scene; a touch on the map walks the role to
// that place over the scene's walk grid (StreamingAssets/Scene/1001.bytes: a wall along z 15 from
// x 0 to 24, which the way goes round). In the capital (scene 2, nation 1 in NationScene) the map's
// button goes up to the nation map, its regions lit where the server names them visited (custom
// 430), and on up to the world map (NationBound). A task in another scene walks the role to the
// door of the scene (CrossSceneInfo), the server switches the scene there, and the role walks on to
// the task's NPC in the new scene. The minimap's enemy button, shown by the server's enemy search
// (custom 450), opens the enemy's whereabouts (SearchEnemyPanel). In the guild's station (scene
// 3001, a split line whose map its ProtoSceneID names) the minimap's coordinates follow the walk.
[Collection("Game")]
public class WalkTests
{
    const string Map = "PlayerMainViewPanel/MapUnit/MapControl/MiniMap/offset/";
    const string Tracker = "PlayerMainViewPanel/LeftTab/view/root/taskRoot/otherTaskRoot/taskScrollView/taskTable";

    readonly GameSession game;

    public WalkTests(GameSession game)
    {
        this.game = game;
    }

    static float Distance(float x, float z)
    {
        Vector3 p = ObjectManager.mRole.Position;
        return new Vector2(p.x - x, p.z - z).magnitude;
    }

    /// <summary>Back in the first scene at the role's place there.</summary>
    void BackHome()
    {
        game.Server("scene 1001 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 1001 && ObjectManager.mRole != null && ObjectManager.mRole.mDynamicUnit != null && Distance(10, 10) < 0.1f, 100), "back in the first scene");
    }

    [Fact]
    public void TheJoystickWalksTheRoleAndTheMovesAreSent()
    {
        GameObject stick = GameObject.Find("UIRoot/Joystick");
        Vector3 from = ObjectManager.mRole.Position;
        Assert.True(UICamera.Drag(stick, new Vector2(100, 0)));
        Assert.True(game.Until(() => ObjectManager.mRole.Position.x > from.x + 1, 30), "the role walks the stick's way");
        Assert.NotNull(game.ServerSaid("move 1 ", 10));
        Assert.True(UICamera.Press(stick, false));
        Assert.NotNull(game.ServerSaid("move 0 ", 10));
        Vector3 stop = ObjectManager.mRole.Position;
        game.Frames(10);
        Assert.True(Vector3.Distance(stop, ObjectManager.mRole.Position) < 0.5f, "the role stops when let go");
        Assert.Equal(from.z, ObjectManager.mRole.Position.z, 1);

        game.Server("scene 3001 10 10 ProtoSceneID=i:3001");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 3001 && TextOrNull(Map + "mapNameLabel") == "军团驻地" && TextOrNull(Map + "coordinateLabel") == "10,10", 100), "the station's minimap");
        stick = GameObject.Find("UIRoot/Joystick");
        Assert.True(UICamera.Drag(stick, new Vector2(100, 0)));
        Assert.True(game.Until(() => ObjectManager.mRole.Position.x > 12, 30), "the role walks in the station");
        Assert.True(UICamera.Press(stick, false));
        Vector3 at = ObjectManager.mRole.Position;
        Assert.True(game.Until(() => Text(Map + "coordinateLabel") == (int)at.x + "," + (int)at.z, 10), "the minimap follows the role");
        BackHome();
    }

    [Fact]
    public void ATouchOnTheWorldMapWalksTheRoleRoundTheWall()
    {
        BackHome();
        game.Click(Map + "mapButton");
        Assert.True(game.Until(() => GameSession.Shown("WorldMapPanel/MapPanel/MapTexture"), 30), "the world map opens");
        Assert.Equal("新手训练场", Text("WorldMapPanel/Framepanel/Title"));

        // The map's middle is the scene's (20, 20), past the wall from (10, 10).
        game.Click("WorldMapPanel/MapPanel/MapTexture");
        Assert.NotNull(game.ServerSaid("custom 801 i:21 i:1", 10));
        float farthest = 0;
        Assert.True(game.Until(() =>
        {
            farthest = Mathf.Max(farthest, ObjectManager.mRole.Position.x);
            return Distance(20, 20) <= 2;
        }, 250), "the role reaches the place");
        Assert.True(farthest > 24, "the way went round the wall's end");
        Assert.NotNull(game.ServerSaid("custom 801 i:21 i:0", 30));

        game.Click("WorldMapPanel/Framepanel/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("WorldMapPanel") == null, 10), "the world map closes");

        game.Server("scene 2 10 10");
        Assert.True(game.Until(() => GameSceneManager.sceneID == 2 && ObjectManager.mRole != null && ObjectManager.mRole.mDynamicUnit != null, 100), "in the capital");
        game.Click(Map + "mapButton");
        Assert.True(game.Until(() => TextOrNull("WorldMapPanel/Framepanel/SwitchButton/Button_2/Label") == "国家地图", 30), "the capital's map opens");
        Assert.NotNull(game.ServerSaid("custom 229 i:0 i:1", 10));
        game.Server("custom 430 i:0 i:2");
        Assert.True(game.Until(() => MapZoomer.s_worldMapPanel.VisitedScenes != null, 30), "the visited scenes come");
        game.Click("WorldMapPanel/Framepanel/SwitchButton/Button_2");
        Assert.True(game.Until(() => Text("WorldMapPanel/Framepanel/Title") == "青龙国", 10), "the nation map opens");
        Assert.Equal("region_2", Sprite("WorldMapPanel/MapPanel/秦国王城"));
        Assert.Equal("世界地图", Text("WorldMapPanel/Framepanel/SwitchButton/Button_2/Label"));
        game.Click("WorldMapPanel/Framepanel/SwitchButton/Button_2");
        Assert.True(game.Until(() => Text("WorldMapPanel/Framepanel/Title") == "世界地图", 10), "the world map opens");
        Assert.Equal("nation_1", Sprite("WorldMapPanel/MapPanel/青龙国"));
        game.Click("WorldMapPanel/Framepanel/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("WorldMapPanel") == null, 10), "the world map closes");
        BackHome();
    }

    [Fact]
    public void ATaskInAnotherSceneWalksThroughItsDoorAndOnAfterTheSwitch()
    {
        BackHome();
        game.Server("recadd QuestRecord i:300103 i:1 s: s: i:0 i:0 i:1 i:0 i:0 i:0 s:");
        GameObject row = null;
        Assert.True(game.Until(() =>
        {
            Transform table = GameObject.Find(Tracker).transform;
            for (int i = 0; i < table.childCount; i++)
            {
                Transform r = table.GetChild(i);
                if (r.gameObject.activeSelf && r.Find("content").GetComponent<UILabel>().text.StartsWith("到[url=1002"))
                {
                    row = r.gameObject;
                }
            }
            return row != null;
        }, 30), "the task shows on the tracker");

        Assert.True(UICamera.Click(row));
        Assert.True(game.Until(() => Distance(12, 5) < 0.5f, 100), "the role walks to the scene's door");
        Assert.NotNull(game.ServerSaid("custom 801 i:21 i:0", 10));
        game.Server("scene 1002 20 20");
        game.Server("add 300-1 24 20 Type=i:4 Name=w:Elder Config=s:npc_elder Script=s:FunctionNpc Resource=s:Prefabs/Map/NPC/npc_elder Level=i:50");
        Assert.NotNull(game.ServerSaid("custom 801 i:17 i:300103", 100));
        Assert.Equal(1002, GameSceneManager.sceneID);
        Assert.True(Distance(24, 20) <= TaskLogic.FINDDISTANCE);
        Assert.True(game.Until(() => GameSession.Shown("TaskDialoguePanel/Bottom/BottomContent") && Text("TaskDialoguePanel/Bottom/BottomContent/nameLabel") != "", 30), "the dialogue opens");

        game.Click("TaskDialoguePanel/Bottom/BottomContent");
        game.Click("TaskDialoguePanel/Bottom/BottomContent");
        Assert.NotNull(game.ServerSaid("custom 801 i:13 i:300103 s:npc_elder", 30));
        Assert.True(game.Until(() => GameObject.Find("TaskDialoguePanel") == null, 30), "the dialogue closes");
        game.Server("recdel QuestRecord 2");
        BackHome();
    }

    [Fact]
    public void TheMinimapsEnemyButtonShowsTheSearchedEnemy()
    {
        game.Server("custom 450 i:0 s:searchenemy_found w:Raven i:1001");
        Assert.True(game.Until(() => GameSession.Shown(Map + "wang"), 30), "the enemy button shows");
        game.Click(Map + "wang");
        Assert.True(GameSession.Shown("SearchEnemyPanel/offset/back"), "the enemy's whereabouts open");
        Assert.Equal("你的仇人Raven出现在新手训练场。", Text("SearchEnemyPanel/offset/back/info"));

        game.Server("custom 450 i:2 i:60 i:0");
        Assert.True(game.Until(() => Text("SearchEnemyPanel/offset/back/time") == "00:00:59", 60), "the search's time counts down");

        game.Server("custom 450 i:1");
        Assert.True(game.Until(() => GameObject.Find("SearchEnemyPanel") == null && !GameSession.Shown(Map + "wang"), 30), "the search ends");
    }

    [Fact]
    public void TheWorldMapShowsTheServersCartOnceWhenItsPlaceComesAgain()
    {
        BackHome();
        game.Click(Map + "mapButton");
        Assert.True(game.Until(() => GameSession.Shown("WorldMapPanel/MapPanel/MapTexture"), 30), "the world map opens");
        // The manor war's carts (custom 472 CHARIOTINFO 11, sub 2): one moving cart of another
        // guild at (10, 10), none standing; the same answer again redraws the map.
        System.Func<int> carts = () => System.Array.FindAll(GameObject.Find("WorldMapPanel/MapPanel").GetComponentsInChildren<UISprite>(),
            s => s.spriteName == "hong" && s.gameObject.activeInHierarchy).Length;
        game.Server("custom 472 i:11 i:2 i:3 w:Clan i:6553700 i:1 i:0");
        Assert.True(game.Until(() => carts() == 1, 30), "the cart shows");
        game.Server("custom 472 i:11 i:2 i:3 w:Clan i:6553700 i:1 i:0");
        game.Frames(10);
        Assert.Equal(1, carts());
        game.Click("WorldMapPanel/Framepanel/CloseButton");
        Assert.True(game.Until(() => GameObject.Find("WorldMapPanel") == null, 10), "the world map closes");
    }
}

using System;
using UnityEngine;
using ZenvaLor.Interface;

/// <summary>
/// The scene the player is in. The server's on_entry_scene names the scene object; its
/// properties (ID, Resource, Nation, SceneMode, SceneFuncType) and its row of the scene config
/// (by Resource: scene type, music, walk grid) set the fields here; the scene's walk grid is read
/// from its data file (StreamingAssets/Scene/Resource.bytes). on_exit_scene clears them.
/// mSceneChanged is called on both.
/// </summary>
public class GameSceneManager
{
    /// <summary>
    /// Scene types of the scene config.
    /// </summary>
    const string STATION_SCENE = "StationScene";
    const string GUIDE_SCENE = "GuideScene";
    const string PK_SCENE = "PKScene";
    const string COLLIDE_SCENE = "CollideScene";

    /// <summary>
    /// Scenes below this id are the nations' open country.
    /// </summary>
    const int OUTSIDE_SCENE_MAX = 300;

    public static UserDelegate mSceneChanged = new UserDelegate();

    /// <summary>
    /// The loaded scene, and the server's object of the scene.
    /// </summary>
    public static GameScene scene;
    public static IGameScene mScene;

    public static int sceneID;
    public static string mstrSceneID = string.Empty;
    public static SceneMode mode = SceneMode.Normal;
    public static string sceneFuncType = string.Empty;
    public static string strSceneType = string.Empty;
    public static int mintRegionID;

    /// <summary>
    /// The nation the scene belongs to (0: none); miNation is the same number.
    /// </summary>
    public static int iNation;
    public static int miNation;
    public static int qiStationId = 2001;
    public static int chuStationId = 2002;

    public static bool bStationScene;
    public static bool bGuideScene;
    public static bool bInPKScene;
    public static bool bSceneInOutside;

    public static bool mbSceneLoaded;
    public static float mfSceneProgress;

    /// <summary>
    /// The scene's walk grid: its corner, its cell size, its columns (iGWC) and rows (iGHC).
    /// </summary>
    public static Vector3 GSP = Vector3.zero;
    public static float fGridSize = 1f;
    public static int iGWC;
    public static int iGHC;

    static string mstrBgMusic = string.Empty;

    /// <summary>
    /// args: the scene object, the player object.
    /// </summary>
    public static void on_entry_scene(VarList args)
    {
        mbSceneLoaded = false;
        mfSceneProgress = 0f;

        Game game = Instance.Get<Game>();
        mScene = game != null && game.mGameClient != null ? game.mGameClient.GetScene() : null;

        string strId = string.Empty;
        string strResource = string.Empty;
        int iMode = (int)SceneMode.Normal;
        string strFunc = string.Empty;
        int nation = 0;
        if (mScene != null)
        {
            mScene.QueryPropString("ID", ref strId);
            mScene.QueryPropString("Resource", ref strResource);
            mScene.QueryPropInt("Nation", ref nation);
            mScene.QueryPropInt("SceneMode", ref iMode);
            mScene.QueryPropString("SceneFuncType", ref strFunc);
        }
        mstrSceneID = strId;
        sceneID = UtilTools.IntParse(strId, 0);
        mintRegionID = sceneID;
        mode = (SceneMode)iMode;
        sceneFuncType = strFunc;
        iNation = nation;
        miNation = nation;

        SceneConfigInfo info = SceneConfigManager.GetCameraInfo(string.IsNullOrEmpty(strResource) ? strId : strResource);
        strSceneType = info != null ? info.strSceneType : string.Empty;
        mstrBgMusic = info != null ? info.strBgMusic : string.Empty;
        GSP = info != null ? UtilTools.ParseVector3(info.GSP) : Vector3.zero;
        iGWC = info != null ? info.iGWC : 0;
        iGHC = info != null ? info.iGHC : 0;

        bStationScene = strSceneType == STATION_SCENE;
        bGuideScene = strSceneType == GUIDE_SCENE;
        bInPKScene = strSceneType == PK_SCENE;
        bSceneInOutside = GetSceneInOutside(sceneID);
        ItemPickUp.SetPickupDistance(sceneID);

        // Nothing else makes the scene the objects are placed in.
        if (GameScene.mainScene == null)
        {
            new GameScene(true);
        }
        scene = GameScene.mainScene;
        // The walk grid of the scene's data file, as the scene loader reads it (a scene without
        // one is open ground).
        LibLoader.AppDataLoader loader = new LibLoader.AppDataLoader();
        loader.asset = new Asset();
        loader.asset.assetPath = UtilTools.StringBuilder(Application.streamingAssetsPath, "/Scene/", string.IsNullOrEmpty(strResource) ? strId : strResource, ".bytes");
        scene.mapPath = loader.scene.mapPath;
        // The bags (views 17-20) and the worn equipment (view 1) listen for the views the server
        // sends after the scene; both only register, so a second entry changes nothing.
        PackageDataManager.Instance.Init();
        Instance.Get<RoleEquipmentInfo>().Init();
        mfSceneProgress = 1f;
        mbSceneLoaded = true;
        LogSystem.LogWarning("GameSceneManager enter scene ", mstrSceneID, " ", strSceneType, " ", mode);

        mSceneChanged.ExecuteCalls(sceneID);
        // The player's role may be waiting for the scene to be ready.
        if (ObjectManager.mRole != null)
        {
            ObjectManager.mRole.CheckClientIsReady();
        }
    }

    public static void on_exit_scene(VarList args)
    {
        mbSceneLoaded = false;
        mfSceneProgress = 0f;
        mScene = null;
        mSceneChanged.ExecuteCalls(sceneID);
    }

    /// <summary>
    /// Plays the scene's music when music is on; bRestart starts it again even if it plays.
    /// </summary>
    public static void PlayBgSound(bool bRestart)
    {
        if (!SystemSetting.Music || string.IsNullOrEmpty(mstrBgMusic))
        {
            return;
        }
        SoundControl control = Instance.Get<SoundControl>();
        if (control == null)
        {
            return;
        }
        if (bRestart)
        {
            control.StopMusicBack();
        }
        control.PlayMusicBg(mstrBgMusic);
    }

    /// <summary>
    /// The cross-server battle scenes.
    /// </summary>
    public static bool IsCrossScene()
    {
        return mode == SceneMode.CrossFight || mode == SceneMode.CrossGuild || mode == SceneMode.CVCWar
            || mode == SceneMode.MapMath || mode == SceneMode.CrossResourceWar || mode == SceneMode.CSSWarScene;
    }

    /// <summary>
    /// Scenes where moving objects block each other.
    /// </summary>
    public static bool IsCollideScene()
    {
        return strSceneType == COLLIDE_SCENE;
    }

    /// <summary>
    /// True while the player is in no server scene.
    /// </summary>
    public static bool IsOfflineScene()
    {
        return mScene == null;
    }

    /// <summary>
    /// True for the nations' open country.
    /// </summary>
    public static bool GetSceneInOutside(int iSceneId)
    {
        return iSceneId > 0 && iSceneId < OUTSIDE_SCENE_MAX;
    }
}

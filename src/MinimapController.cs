/*
 * Drives a circular minimap that scrolls a region texture under a fixed player icon and places
 * icons for nearby players, NPCs, fixed special points and timed marks around it. InitController
 * finds the UI children and makes sure both the map and fog textures have mask materials, loading
 * them asynchronously when missing. Only then does InitSecondStage load the region material, set
 * up optional fog of war and call OnStart, after which inited is true and the static instance is
 * published. The owner then calls Update each frame: it scrolls the texture when the role's
 * truncated position changes, rebuilds the unit list every 20 calls and ages timed marks. The
 * static entry points act only on an initialised, active instance, and OnDispose destroys every
 * created icon and clears that instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Collections;
using ZenvaLor.Interface;
using SysUtils;
using ObjectID = SysUtils.ObjectID;

/// <summary>
/// A plain class rather than a component, so nothing here runs by itself: the owner has to call
/// InitController, then Update on every frame, and finally OnDispose.
/// </summary>
public class MinimapController
{
    /// <summary>
    /// 玩家位置
    /// </summary>
    private const int unitsPosUpdateFrame = 20;
    /// <summary>
    /// NPC，boss等刷新时间
    /// </summary>
    private const int unitsRefreshFrame = 20;
    

    #region instance
    /// <summary>
    /// Set only at the end of a successful second init stage and cleared in OnDispose; the static
    /// methods do nothing while it is null, not inited or inactive.
    /// </summary>
    private static MinimapController _instance;
    #endregion

    #region UI

    private Transform m_mapObj;
    /// <summary>
    /// Side length, in region texture texels, of the square window shown in the minimap; the
    /// default 100 is replaced by the region's viewSize when a map property exists.
    /// </summary>
    private int mapSize = 100;
    private UIPanel m_mapUipanel;
    private UITexture m_mapUITexture;
    private UITexture m_fogUITexture;
    private Material m_mapMat;
    private Material m_fogMat;
    /// <summary>
    /// True only when the fog texture is shown instead of the plain map; SetMapOffset and ReDrawFog
    /// touch the fog material and explore control only while it is set.
    /// </summary>
    private bool isFogOn;
    private ExploreControl m_exploreControl;

    private Transform m_mapTrans;
    private UISprite m_playerIcon;
    private UILabel m_mapName;
    private UISprite mapNameBack;
    private UISprite m_wangIcon;
    private UILabel m_mapCoordinateLabel;
    private GameObject unitSpritePrefab;

    
    /// <summary>
    /// Region data supplies the title, texture path, camera rotation and special points;
    /// InitController returns early when it is null.
    /// </summary>
    private SceneIDComparisionData m_regionData;
    /// <summary>
    /// UI units per world unit, used to place icons relative to the player icon; OnStart recomputes
    /// it as mapRingDiameter / (mapSize * mapToRealScale), where mapToRealScale is world units per
    /// texel.
    /// </summary>
    private float distanceScale = 3.0f;
    /// <summary>
    /// Diameter of the minimap ring in UI units; it fixes both distanceScale and the visibility
    /// radius in CheckInDistance.
    /// </summary>
    private readonly int mapRingDiameter = 196;
    /// <summary>
    /// 地图缩放参数
    /// </summary>
    private float mapToRealScale = 1f;
    public bool inited = false;
    /// <summary>
    /// Role position on the XZ plane truncated to whole units, with z stored in y; Update compares
    /// against it so the map only scrolls when a whole unit is crossed, and every icon offset is
    /// measured from it.
    /// </summary>
    private Vector2 rolePreviousPos = Vector2.zero;
    /// <summary>
    /// Texel offset of the scene origin within the region texture, taken from the map property.
    /// </summary>
    private Vector2 sceneOffset = Vector2.zero;

    /// <summary>
    /// Scratch vectors reused in Update for the icon rotation and the truncated position, so no new
    /// vectors are built per frame.
    /// </summary>
    private Vector3 mvecMini = Vector3.zero;
    private Vector2 mvecPos = Vector2.zero;

    /// <summary>
    /// Pixel size of the region texture, set when it loads; SetMapOffset divides by these, which is
    /// why OnStart runs only after they are assigned.
    /// </summary>
    private int mapWidth;
    private int mapHeight;
    /// <summary>
    /// Icons for live units, keyed by object ident; each entry pairs the icon with the scene object
    /// it follows, and GenerateUnits keeps it in step with the scene.
    /// </summary>
    private DictionaryEx<ObjectID, UnitInfo> unitsForDisplay;
    /// <summary>
    /// Special point icons keyed by their own GameObject, each mapped to a fixed world position.
    /// </summary>
    private DictionaryEx<GameObject, Vector3> unitsForMark;
    /// <summary>
    /// Marks with a remaining lifetime; Update removes and pools each one when its lifetime runs
    /// out.
    /// </summary>
    private List<TimeDelayMark> unitsOfTimeDelay;
    /// <summary>
    /// Pool of hidden icons from removed units or expired marks; CreativeUnitSprite takes from it
    /// before instantiating a new one, and OnDispose destroys what is left.
    /// </summary>
    private Queue<GameObject> mqueueDiscardedSprites;

    private GameObject m_mapButton;
    #endregion

    #region teamInfo
    private TeamMemRecord teamMemRecord;
    #endregion

    #region event
    /// <summary>
    /// Signature of the handler the Active setter calls with the new visibility.
    /// </summary>
    public delegate void OnActive(bool flag);
    /// <summary>
    /// Visibility flag; Update does nothing while it is false, and the static entry points check it
    /// through Active.
    /// </summary>
    private bool isActive;
    public OnActive onActiveHandle;
    #endregion
    #region Params

    private int unitsPosUpdateCounter = 0;
    private int unitsRefreshCounter = 0;
    /// <summary>
    /// Scratch 2D vector for a unit's XZ position; subtracting rolePreviousPos yields a Vector2
    /// that converts to a Vector3 with z = 0, which keeps icons in the UI plane.
    /// </summary>
    private Vector2 vec2unitPos = Vector3.zero;
    #endregion

    private CRoleObject mRole;
    /// <summary>
    /// Static, so the SearchEnemy data outlives any single controller; it sets the m_wangIcon
    /// visibility at init and the special sprite in SetUnitSprite.
    /// </summary>
    private static SearchEnemy m_enemyData;
    #region ActiveUnits

    /// <summary>
    /// Scratch dictionary refilled on every SceneActiveUnits read and returned by reference, so a
    /// caller cannot keep its contents past the next read.
    /// </summary>
    private DictionaryEx<ObjectID, CGameObject> activeUnits = new DictionaryEx<ObjectID, CGameObject>(ObjectID.objectIDComparer);
    /// <summary>
    /// Reused buffers for the diff in GenerateUnits, cleared at the start of each call.
    /// </summary>
    private List<ObjectID> removeList = new List<ObjectID>();
    private List<ObjectID> addList = new List<ObjectID>();
    #endregion
    /// <summary>
    /// Pairs a displayed icon with the scene object it tracks; being a struct, every read from
    /// unitsForDisplay is a copy.
    /// </summary>
    struct UnitInfo
    {
        public GameObject go;
        public CGameObject cgo;
    }

    /// <summary>
    /// An icon plus the mark data that holds its world position, sprite, remaining lifetime and
    /// optional destroy callback.
    /// </summary>
    struct TimeDelayMark
    {
        public GameObject go;
        public LifeTimeMapMark markData;
    }

    /// <summary>
    /// 控制器初始化之前调用InitController
    /// </summary>
    public MinimapController()
    {
    }

    /// <summary>
    /// The finalizer runs only at garbage collection and just drops references; destroying the
    /// icons is left to OnDispose.
    /// </summary>
    ~MinimapController()
    {
        m_mapObj = null;
        m_mapUipanel = null;
        m_mapUITexture = null;
        m_fogUITexture = null;
        m_mapMat = null;
        m_fogMat = null;
        m_mapTrans = null;
        m_playerIcon = null;
        m_mapName = null;
        mapNameBack = null;
        m_wangIcon = null;
        m_mapCoordinateLabel = null;
        unitSpritePrefab = null;
        m_mapButton = null;
    }

    /// <summary>
    /// 脚本初始化，
    /// </summary>
    /// <param name="mapObj">MiniMap对象，默认情况下位于MissionCanvas/Left_TopAchor/MiniMap</param>
    /// <param name="regionData">地图信息</param>
    public void InitController(Transform mapObj, SceneIDComparisionData regionData)
    {
        // Cleared first so Update and the static methods stay off until the second stage
        // completes, also when an existing controller is initialised again.
        inited = false;
        m_mapObj = mapObj;
        m_regionData = regionData;
        mRole = ObjectManager.mRole;

        // With no root, region data or role the controller stays uninitialised and nothing else
        // runs.
        if (m_mapObj == null || m_regionData == null || mRole == null)
        {
            return;
        }

        if (InitComponent())
        {
            // Both load callbacks capture loadIndex and maxLoadCount; maxLoadCount counts textures
            // lacking a material, and whichever callback raises loadIndex to it starts
            // InitSecondStage. Example: both missing gives 2, so only the second finished load
            // starts it. If an asset is null or a shader is not found, that callback returns
            // without counting and the second stage does not start.
            int loadIndex = 0;
            int maxLoadCount = 0;
            // An existing material is cached directly and needs no load.
            if (m_mapUITexture.material == null)
            {
                maxLoadCount++;
            }
            else
            {
                m_mapMat = m_mapUITexture.material;
            }


            if (m_fogUITexture.material == null)
            {
                maxLoadCount++;
            }
            else
            {
                m_fogMat = m_fogUITexture.material;
            }


            // The map texture gets a new material on the "Transparent/Mask" shader with the loaded
            // texture bound to _Mask, and that material is cached as m_mapMat.
            if (m_mapUITexture.material == null)
            {
                ResourceManager.LoadAsset("Textures/Shader/alphaback", delegate(VarStore store)
                {
                    if (store[0] == null)
                    {
                        return;
                    }

                    Texture tex = store[0] as Texture;
                    //load shader
                    Shader shaderMask = Shader.Find("Transparent/Mask");
                    if (shaderMask != null)
                    {
                        Material mat = new Material(shaderMask);
                        mat.SetTexture("_Mask", tex);
                        m_mapUITexture.material = mat;
                        //cache material
                        m_mapMat = m_mapUITexture.material;
                        loadIndex++;
                        if (loadIndex == maxLoadCount)
                        {
                            InitSecondStage();
                        }
                    }
                    // The asset store is released once its texture is bound to the material.
                    ResourceManager.UnloadAsset(store);
                }, null);
            }
            // The fog texture gets the same mask texture on the "Custom/FogMask" shader; that
            // material later also receives the _FOW_Tex exploration texture.
            if (m_fogUITexture.material == null)
            {
                ResourceManager.LoadAsset("Textures/Shader/alphaback", delegate(VarStore store)
                {
                    if (store[0] == null)
                    {
                        return;
                    }

                    Texture tex = store[0] as Texture;
                    //load shader
                    Shader shaderMask = Shader.Find("Custom/FogMask");
                    if (shaderMask != null)
                    {
                        Material mat = new Material(shaderMask);
                        mat.SetTexture("_Mask", tex);
                        m_fogUITexture.material = mat;
                        //cache material
                        m_fogMat = m_fogUITexture.material;
                        loadIndex++;
                        if (loadIndex == maxLoadCount)
                        {
                            InitSecondStage();
                        }
                    }
                    ResourceManager.UnloadAsset(store);
                }, null);
            }

            // Both materials already exist, so the second stage starts at once without waiting.
            if (maxLoadCount == 0)
            {
                InitSecondStage();
            }                   
        }
    }

    /// <summary>
    /// Second stage: sets the title, then loads the region material asynchronously; everything that
    /// needs the texture size runs inside that callback.
    /// </summary>
    private void InitSecondStage()
    {
        if (m_regionData == null)
        {
            LogSystem.Log("mapinfo is not find: ", GameSceneManager.mintRegionID);
            return;
        }

        int mapNameLenGame = 0;

        // Three title forms: manor war prefixes the nation of the proto scene; a nation outside 1
        // to 5 or a region id above 500 shows the region name alone; otherwise the current nation
        // is prefixed unless the scene is a mid scene.
        if (GameSceneManager.mode == SceneMode.ManorWar)
        {
            int sceneid = -1;
            GameSceneManager.mScene.QueryPropInt("ProtoSceneID", ref sceneid);
            int nationid = MapConfigManager.QueryNationIdBySceneId(sceneid);
            string nationname = NationData.GetNationName(nationid);
            string cityname = UtilTools.StringBuilder(nationname, " • ", TextManager.GetString(m_regionData.regionMapName));
            m_mapName.text = cityname;
            // The counted length feeds the background width below. Example: a 10 character title
            // counts as 8, giving a width of 8 * 24 + 30 = 222.
            mapNameLenGame = cityname.Length - 2;
        }
        else if (GameSceneManager.miNation > 5 || GameSceneManager.miNation < 1 || GameSceneManager.mintRegionID > 500)  //新手村或地下大厅
        {
            mapNameLenGame = TextManager.GetString(m_regionData.regionMapName).Length;
            m_mapName.text = TextManager.GetString(m_regionData.regionMapName);
        }
        else
        {
            string nationname = NationData.GetNationName(GameSceneManager.miNation);
            //新大礼堂和花恋谷没有国家前缀
            string mapregionname = string.Empty;
            if (!MapConfigManager.IsMidScene(GameSceneManager.sceneID))
            {
                mapregionname = UtilTools.StringBuilder(nationname, " • ", TextManager.GetString(m_regionData.regionMapName));
            }
            else
            {
                mapregionname = TextManager.GetString(m_regionData.regionMapName);
            }
            m_mapName.text = mapregionname;
            mapNameLenGame = mapregionname.Length - 2;
        }

        if (mapNameBack != null)
        {
            // Width grows by 24 per counted character plus a fixed 30; without a background sprite
            // the title is set but nothing is resized.
            mapNameBack.width = mapNameLenGame * 24 + 30;
        }       

        //cache current region materiel
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.MapTexPath, "Regionmap/", m_regionData.regionId), delegate(VarStore store)
        {
            // The material path is the texture root plus "Regionmap/" plus the region id; a null
            // asset leaves the controller uninitialised.
            if (store[0] == null)
            {
                return;
            }

            // Without a map property the defaults stay: zero offset, scale 1 and a 100 texel
            // window.
            MapProperty info = MapManager.GetMapProperty(m_regionData.regionId);
            if (info != null)
            {
                sceneOffset.x = info.offsetX;
                sceneOffset.y = info.offsetY;
                mapToRealScale = info.scaleToReal;
                mapSize = info.viewSize;
            }
            Material regionMapMat = store[0] as Material;

            if (regionMapMat == null || regionMapMat.mainTexture == null)
            {
                return;
            }

            
            this.m_mapMat.mainTexture = regionMapMat.mainTexture;
            this.mapWidth = regionMapMat.mainTexture.width;
            this.mapHeight = regionMapMat.mainTexture.height;
            // The texture scale makes the UI show mapSize texels on each axis: mapSize 100 on a
            // 1024 wide texture gives 100 / 1024 ≈ 0.098.
            var scale = new Vector2();
            scale.x = (float)mapSize / mapWidth;
            scale.y = (float)mapSize / mapHeight;
            this.m_mapMat.mainTextureScale = scale;
            #region FogOfWar

            // Fog of war is set up only for the OPEN secret sub type; otherwise the plain map
            // texture is shown and the fog texture hidden.
            if (SecretManager.GetCurSecretSubType == SecretManager.SubType.OPEN)
            {
                isFogOn = true;
                // World-space corner of the area the texture covers: half the texture size
                // (integer division, so 1025 gives 512) plus the scene offset, negated and scaled
                // to world units. Example: 1024 texels, zero offset and scale 2 give -1024 on x
                // and z and an area 2048 units wide.
                Vector3 pos = Vector3.zero;
                pos.x = -mapWidth / 2 - sceneOffset.x;
                pos.y = 0;
                pos.z = -mapHeight / 2 - sceneOffset.y;
                Vector3 mapPos = pos * mapToRealScale;
                float areaWidth = mapWidth * mapToRealScale;
                int w = (int)areaWidth;
                float areaHeight = mapHeight * mapToRealScale;
                int h = (int)areaHeight;

                this.m_exploreControl = m_fogUITexture.GetComponent<ExploreControl>();
                // ExploreControl is added on first use with explored and unexplored colours; an
                // existing one keeps the colours it already has.
                if (m_exploreControl == null)
                {
                    m_exploreControl = m_fogUITexture.gameObject.AddComponent<ExploreControl>();
                    m_exploreControl.mcExploreColor = new Color(0x4d / 255f, 0x4d / 255f, 0x4d / 255f, 0f);
                    m_exploreControl.mcUnExploreColor = new Color(0x15 / 255f, 0x14 / 255f, 0x14 / 255f, 1f);
                }

                // The explore area is configured with the corner and size above, ReDrawFog is
                // registered as its callback, and the role is entered at its exact current
                // position.
                m_exploreControl.OnEnterExploreScene(mapPos, w, h, 10f);
                m_exploreControl.RegistCallback(ReDrawFog);
                m_exploreControl.OnRoleEnter(RolePosition);

                // The fog material shows the same region texture at the same scale, so both layers
                // line up when SetMapOffset moves their offsets together.
                m_fogMat.mainTexture = regionMapMat.mainTexture;
                m_fogMat.SetTexture("_FOW_Tex", m_exploreControl.mTexture);
                scale = new Vector2();
                scale.x = (float)mapSize / mapWidth;
                scale.y = (float)mapSize / mapHeight;
                m_fogMat.mainTextureScale = scale;
                m_mapUITexture.gameObject.SetActive(false);
                m_fogUITexture.gameObject.SetActive(true);
            }
            else
            {
                isFogOn = false;
                m_mapUITexture.gameObject.SetActive(true);
                m_fogUITexture.gameObject.SetActive(false);
            }
            #endregion
            // OnStart runs before inited is set, so Update cannot run against collections that are
            // not yet built; _instance is published last.
            OnStart();
            isActive = true;
            inited = true;

            //static reference point
            _instance = this;
            ResourceManager.UnloadAsset(store);
           
        }, null);
    }

    /// <summary>
    /// Builds fresh collections, centres the map on the role, derives distanceScale, creates the
    /// special point icons and registers for team changes.
    /// </summary>
    private void OnStart()
    {
        unitsForDisplay = new DictionaryEx<ObjectID, UnitInfo>(ObjectID.objectIDComparer);
        unitsForDisplay.Clear();
        unitsForMark = new DictionaryEx<GameObject, Vector3>();
        unitsForMark.Clear();

        unitsOfTimeDelay = new List<TimeDelayMark>();
        unitsOfTimeDelay.Clear();

        mqueueDiscardedSprites = new Queue<GameObject>();
        mqueueDiscardedSprites.Clear();



        // Without a role transform the map centres on the world origin.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mVisualTrans != null)
        {
            Vector3 curPos = ObjectManager.mRole.mVisualTrans.position;
            // Truncation matches the integer comparison in Update, so the first frame does not
            // trigger an extra scroll.
            rolePreviousPos = new Vector2((int)curPos.x, (int)curPos.z);
        }
        else
        {
            rolePreviousPos = Vector3.zero;
        }

        SetMapOffset(rolePreviousPos);

        m_mapCoordinateLabel.text = UtilTools.StringBuilder(rolePreviousPos.x,",",rolePreviousPos.y);

        // Example: mapSize 100 and mapToRealScale 2 show 200 world units across the 196 unit ring,
        // giving 0.98 UI units per world unit.
        distanceScale = mapRingDiameter / (mapSize * mapToRealScale);


        #region setData

        #region special points
        // Special points are created hidden and become visible on the first
        // UpdateDisPlayUnitsPosition call that finds them in range.
        GenerateSpecialPoints();
        #endregion
        #endregion

        #region registCallback
        // Team changes re-sprite friendly players; OnDispose removes this registration.
        TeamRecord.RegistCallback(OnTeamInfoChanged);
        #endregion
    }



    /// <summary>
    /// 记录预制组件
    /// </summary>
    bool InitComponent()
    {
        // Optional children are skipped when missing, but the frame, unitSprite and mapButton
        // children are dereferenced directly, so a missing one throws; the exception is logged and
        // false is returned, which stops InitController.
        bool ready = false;
        try
        {
            Transform t = null;
            t = GetChild("offset/frame/mapTexture");
            if (t != null)
            {
                m_mapUITexture = t.GetComponent<UITexture>();
            }
             t = GetChild("offset/frame/fogTexture");
             if (t != null)
             {
                 m_fogUITexture = t.GetComponent<UITexture>();
             }

            t = GetChild("offset/frame/playerIcon"); //fake role pos
            if (t != null)
            {
                m_playerIcon = t.GetComponent<UISprite>();
            }

            t = GetChild("offset/mapNameLabel");
            if (t != null)
            {
                m_mapName = t.GetComponent<UILabel>();
            }

            t = GetChild("offset/mapNameBack");
            if (t != null)
            {
                mapNameBack = t.GetComponent<UISprite>();
            }

            t = GetChild("offset/coordinateLabel");
            if (t != null)
            {
                m_mapCoordinateLabel = t.GetComponent<UILabel>();
            }

            m_mapTrans = GetChild("offset/frame");
            m_mapUipanel = m_mapTrans.GetComponent<UIPanel>();

            if (m_regionData != null)
            {
                // Rotates the frame around Z by the region's configured camera rotation; a missing
                // config entry throws and fails initialisation.
                SceneConfigInfo configInfo = SceneConfigManager.GetCameraInfo(m_regionData.regionId);
                m_mapTrans.transform.localRotation = Quaternion.Euler(0, 0, configInfo.fRotate);
            }

            //search
            m_wangIcon = IView.GetChild<UISprite>("offset/wang",m_mapObj.gameObject);
            if (m_wangIcon != null)
            {
                // The m_wangIcon starts visible only when SearchEnemy data is already held in the
                // static field.
                m_wangIcon.gameObject.SetActive(m_enemyData != null);
            }

            t = GetChild("offset/frame/unitSprite");
            unitSpritePrefab = t.gameObject;

            t = GetChild("offset/mapButton");
            m_mapButton = t.gameObject;

            ready = true;
        }
        catch(System.Exception err)
        {
            ready = false;
            LogSystem.LogError(err.ToString());
        }
        return ready;
    }
    #region 自动更新
    /// <summary>
    /// Called once per frame by the owner; returns at once until the controller is initialised and
    /// active.
    /// </summary>
    public void Update()
    {
        if (!inited || (!isActive))
        {
            return;
        }

        #region 地点标记和时限倒计时标记移动
        if (ObjectManager.mRole != null && ObjectManager.mRole.mVisualTrans != null)
        {
            unitsPosUpdateCounter++;
            unitsRefreshCounter++;
            Vector3 curPos = ObjectManager.mRole.mVisualTrans.position;

            // The player icon stays put and only rotates, by the negative of the role's Y angle on
            // the UI Z axis; a yaw of 90 becomes -90.
            mvecMini.x = mvecMini.y = 0f;
            mvecMini.z = -ObjectManager.mRole.mVisualTrans.localEulerAngles.y;
            m_playerIcon.transform.localEulerAngles = mvecMini;

            // Changes count only at whole units: moving from 10.2 to 10.9 does nothing, 10.9 to
            // 11.1 scrolls. A move repositions every icon at once and restarts the periodic
            // reposition count.
            if ((int)curPos.x != rolePreviousPos.x || (int)curPos.z != rolePreviousPos.y)
            {
                mvecPos.x = (int)curPos.x;
                mvecPos.y = (int)curPos.z;
                rolePreviousPos = mvecPos;

                SetMapOffset(rolePreviousPos);

                m_mapCoordinateLabel.text = UtilTools.StringBuilder( rolePreviousPos.x,",",rolePreviousPos.y);
                unitsPosUpdateCounter = 0;
                UpdateDisPlayUnitsPosition();
            }

            // Every unitsRefreshFrame (20) calls the displayed set is rebuilt from the scene, so
            // new units appear and vanished ones are pooled within 20 calls.
            if (unitsRefreshCounter >= unitsRefreshFrame)
            {
                unitsRefreshCounter = 0;
                GenerateUnits(SceneActiveUnits);
            }

            // While the role stands still, icons are still repositioned every unitsPosUpdateFrame
            // (20) calls so moving units are tracked.
            if (unitsPosUpdateCounter >= unitsPosUpdateFrame)
            {
                unitsPosUpdateCounter = 0;
                UpdateDisPlayUnitsPosition();
            }
        }

        //倒计时标记
        if (unitsOfTimeDelay != null && unitsOfTimeDelay.Count > 0)
        {
            // Each call takes a fixed 0.02 from a mark's lifetime whatever the frame time, so a
            // lifetime of 1 lasts 50 calls. mark is a copy of the struct, yet the change persists
            // because markData is an object reference shared with the list entry.
            for (int i = 0; i < unitsOfTimeDelay.Count; i++)
            {
                TimeDelayMark mark = unitsOfTimeDelay[i];
                mark.markData.lifeTime -= 0.02f;
                if (mark.markData.lifeTime <= 0)
                {
                    // Removing at i and stepping i back keeps the following mark from being
                    // skipped; the expired icon is hidden and pooled before its onDestroy callback
                    // runs.
                    unitsOfTimeDelay.RemoveAt(i);
                    i--;
                    GameObject go = mark.go;
                    go.SetActive(false);
                    mqueueDiscardedSprites.Enqueue(go);

                    if (mark.markData.onDestroy != null)
                    {
                        mark.markData.onDestroy();
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// World position of the role's visual, or the origin when there is none; the explore control
    /// is fed from it.
    /// </summary>
    private Vector3 RolePosition
    {
        get
        {
            if (ObjectManager.mRole != null && ObjectManager.mRole.mVisualTrans != null)
            {
                return ObjectManager.mRole.mVisualTrans.position;
            }
            return Vector3.zero;
        }
    }

    /// <summary>
    /// 刷新角色，NPC Boss 等所在地图上的位置，玩家位置为中心点；判断并把超出地图外的点去掉
    /// </summary>
    private void UpdateDisPlayUnitsPosition()
    {

        // Each icon goes to player icon position + (unit XZ - rolePreviousPos) * distanceScale and
        // is hidden beyond the CheckInDistance radius. Example: at distanceScale 0.98 a unit 50
        // units east sits 49 UI units right of the player icon. Units whose visual transform is
        // gone are hidden but stay listed until the next GenerateUnits.
        for (int i = 0; i < unitsForDisplay.Count; i++)
        {
            ObjectID key = unitsForDisplay.GetKey(i);
            if (key.IsNull())
            {
                continue;
            }

            UnitInfo unitInfo = unitsForDisplay[key];
            if (unitInfo.cgo.mVisualTrans == null)
            {
                unitInfo.go.SetActive(false);
                continue;
            }
            Vector3 point = unitInfo.cgo.mVisualTrans.position;
            vec2unitPos.x = point.x;
            vec2unitPos.y = point.z;
            Vector3 deltaDistance = vec2unitPos - rolePreviousPos;

            Transform trans = unitInfo.go.transform;

            Vector3 newPos = m_playerIcon.transform.localPosition + deltaDistance * distanceScale;
            if (CheckInDistance(newPos, m_playerIcon.transform.localPosition))
            {
                trans.gameObject.SetActive(true);
                trans.localPosition = newPos;
            }
            else
            {
                trans.gameObject.SetActive(false);
            }

        }

        //update static makrs
        for (int i = 0; i < unitsForMark.Count; i++)
        {
            // Special points use the same formula from their fixed world positions; a destroyed
            // key compares equal to null in Unity and is skipped, and active state is set only
            // when it differs.
            GameObject infoKey = unitsForMark.GetKey(i);
            if (infoKey != null)
            {
                Vector3 pos = unitsForMark[infoKey];
                vec2unitPos.x = pos.x;
                vec2unitPos.y = pos.z;
                Vector3 deltaDistance = vec2unitPos - rolePreviousPos;

                Vector3 newPos = m_playerIcon.transform.localPosition + deltaDistance * distanceScale;
                if (CheckInDistance(newPos, m_playerIcon.transform.localPosition))
                {
                    if (!infoKey.activeInHierarchy)
                    {
                        infoKey.SetActive(true);
                    }
                    infoKey.transform.localPosition = newPos;
                }
                else
                {
                    if (infoKey.activeInHierarchy)
                    {
                        infoKey.SetActive(false);
                    }
                }
            }
        }

        //更新时限性的标记
        for (int i = 0; i < unitsOfTimeDelay.Count; i++)
        {
            // Timed marks use their stored world position; this loop is also where a new mark
            // first gets placed and shown.
            Vector3 pos = unitsOfTimeDelay[i].markData.position;
            GameObject go = unitsOfTimeDelay[i].go;
            vec2unitPos.x = pos.x;
            vec2unitPos.y = pos.z;
            Vector3 deltaDistance = vec2unitPos - rolePreviousPos;

            Vector3 newPos = m_playerIcon.transform.localPosition + deltaDistance * distanceScale;
            if (CheckInDistance(newPos, m_playerIcon.transform.localPosition))
            {
                if (!go.activeInHierarchy)
                {
                    go.SetActive(true);
                }
                go.transform.localPosition = newPos;
            }
            else
            {
                if (go.activeInHierarchy)
                {
                    go.SetActive(false);
                }
            }
        }
    }





    /// <summary>
    /// 获取地图节点引用
    /// </summary>
    Transform GetChild(string childPath)
    {
        // Returns null when the root is missing or the path does not exist, so each caller has to
        // check the result.
        Transform trans = null;
        if (m_mapObj != null)
        {
            trans = m_mapObj.FindChild(childPath);
        }
        return trans;
    }

    /// <summary>
    /// Callback from the explore control; rebinds its exploration texture to the fog material,
    /// looking the control up again when the field is empty.
    /// </summary>
    private void ReDrawFog(Texture2D tex)
    {
        if (!isFogOn)
        {
            return;
        }
        if (m_exploreControl == null)
        {
            m_exploreControl = m_fogUITexture.GetComponent<ExploreControl>();
        }

        m_fogMat.SetTexture("_FOW_Tex", m_exploreControl.mTexture);
    }

    /// <summary>
    /// Converts the role's world XZ to texels, adds the scene offset and half the texture, then
    /// subtracts half the window so the role sits in the window's centre; dividing by the texture
    /// size gives the UV offset. Example: 1024 texture, mapSize 100, scale 1, zero offset, role at
    /// origin: 0 + 512 - 50 = 462 texels, UV ≈ 0.451, showing texels 462 to 562 centred on 512.
    /// </summary>
    void SetMapOffset(Vector2 rolePos)
    {
        var halfMap = Vector2.zero;
        halfMap.x = mapWidth / 2f;
        halfMap.y = mapHeight / 2f;

        var tempCenter = Vector2.zero;
        tempCenter.x = mapSize / 2f;
        tempCenter.y = mapSize / 2f;

        var offset = rolePos / mapToRealScale + sceneOffset + halfMap - tempCenter;
        var uvTemp = Vector2.zero;
        uvTemp.x = offset.x / mapWidth;
        uvTemp.y = offset.y / mapHeight;

        m_mapMat.mainTextureOffset = uvTemp;

        // The fog layer gets the same UV offset, and the explore control is told the role's exact
        // position rather than the truncated one.
        if (isFogOn)
        {
            m_exploreControl.OnRoleMove(RolePosition);
            var uvTemp1 = Vector2.zero;
            uvTemp1.x = offset.x / mapWidth;
            uvTemp1.y = offset.y / mapHeight;
            m_fogMat.mainTextureOffset = uvTemp1;
        }

        // Refresh makes the panel redraw with the new texture offsets.
        m_mapUipanel.Refresh();
    }

    /// <summary>
    /// Write-only; sets the panel's draw depth once the frame panel has been found and is ignored
    /// before that.
    /// </summary>
    public int MapDepth
    {
        set
        {
            if (m_mapUipanel != null)
            {
                m_mapUipanel.depth = value;
            }
        }
    }

    /// <summary>
    /// 检查是否在显示范围区域
    /// </summary>
    /// <param name="unitPos">被检查的坐标</param>
    /// <param name="targetPos">原点坐标</param>
    /// <returns></returns>
    private bool CheckInDistance(Vector3 unitPos, Vector3 targetPos)
    {
        // Compares the squared distance on X and Y (Z ignored) with 196 * 196 / 9, which integer
        // division makes 4268, so the radius is about 65.3 UI units, a third of the ring diameter.
        // Example at distanceScale 0.98: 60 world units map to 58.8, 3457 ≤ 4268, shown; 70 map to
        // 68.6, 4706 > 4268, hidden.
        float deltaX = unitPos.x - targetPos.x;
        float deltaY = unitPos.y - targetPos.y;

        float tempPow = deltaX * deltaX + deltaY * deltaY;
            if (tempPow > (mapRingDiameter * mapRingDiameter / 9))
            {
                return false;
            }
        return true;
    }

    /// <summary>
    /// 获取显示于当前地图的npc，玩家，宠物信息
    /// </summary>
    private DictionaryEx<ObjectID, CGameObject> SceneActiveUnits
    {
        // Refills activeUnits from ObjectManager.mObjects2 on every read and returns the same
        // instance, empty when there is no role. Skipped: null entries, the role itself, NPCs
        // whose script is "PetNpc", dead or visual-less players and NPCs, god NPCs, NPCs without
        // object info or of type Door1 or higher, and every NPC at LOW quality or below; objects
        // of other types are never added.
        get
        {
            activeUnits.Clear();
            if (ObjectManager.mRole != null)
            {
                for (int i = 0; i < ObjectManager.mObjects2.Count; i++)
                {
                    int exampleId = ObjectManager.mObjects2.GetKey(i);
                    CGameObject cgo = ObjectManager.mObjects2[exampleId];
                    if (cgo == null)
                    {
                        continue;
                    }

                    //主角隐藏
                    if (ObjectManager.mRole.mstrIdent.Equals(cgo.mstrIdent))
                    {
                        continue;
                    }

                    if (cgo is CNpcObject)
                    {
                        CNpcObject npcO = cgo as CNpcObject;
                        if (npcO.mstrScript.Equals("PetNpc"))  //当隐藏主角，宠物时，同时隐藏旗下宠物
                        {
                            continue;
                        }
                    }

                    if (cgo.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
                    {
                        if (cgo.mDead != 1 && cgo.mVisualTrans != null)
                        {
                            // Two scene entries with one ident keep the later object and log the
                            // clash.
                            if (!activeUnits.ContainsKey(cgo.mstrIdent))
                            {
                                activeUnits.Add(cgo.mstrIdent, cgo);
                            }
                            else
                            {
                                activeUnits[cgo.mstrIdent] = cgo;
                                LogSystem.Log("same cgameObject exists:", exampleId);
                            }
                        }
                    }
                    else if (cgo.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
                    {
                        if (CNpcObject.bObjIsGod(cgo))
                        {
                            continue;
                        }

                        string npcConfig = string.Empty;
                        string npcScript = string.Empty;
                        IGameSceneObj gso = cgo.mDataObject;
                        if (gso != null)
                        {
                            gso.QueryPropString("Config", ref npcConfig);
                            gso.QueryPropString("Script", ref npcScript);
                        }

                        // The NPC type comes from the Script and Config properties; empty strings
                        // are passed when the object has no data object.
                        ObjectInfo info = NPCManager.GetObjectInfo(npcScript, npcConfig);
                        if (info != null)
                        {
                            //不显示门
                            if (info.iNpcType >= (int)CNpcObject.NpcType.Door1)
                            {
                                continue;
                            }

                            // The quality check sits inside this branch, so at low quality every
                            // NPC is dropped while players still show.
                            if (cgo.mDead != 1 && cgo.mVisualTrans != null)
                            {
                                //st图形简易度
                                if (SystemSetting.ImageQuality <= GameQuality.LOW)
                                {
                                    continue;
                                }
                                if (!activeUnits.ContainsKey(cgo.mstrIdent))
                                {
                                    activeUnits.Add(cgo.mstrIdent, cgo);
                                }
                                else
                                {
                                    activeUnits[cgo.mstrIdent] = cgo;
                                    LogSystem.Log("same cgameObject exists:", exampleId);
                                }
                            }
                        }
                    }
                }
            }

            return activeUnits;
        }
    }


    /// <summary>
    /// Creates one hidden icon per special point of the region at depth 1, parented to the frame
    /// and named by its index, and records its world position for later placement.
    /// </summary>
    void GenerateSpecialPoints()
    {
        if (unitsForMark == null)
        {
            unitsForMark = new DictionaryEx<GameObject, Vector3>();
        }
        unitsForMark.Clear();
        for (int i = 0; i < m_regionData.listSpecialPoints.Count; i++)
        {
            GameObject go = UnityEngine.Object.Instantiate(unitSpritePrefab) as GameObject;
            go.transform.parent = m_mapTrans.transform;
            go.name = UtilTools.StringBuilder("SpecialPoint", i.ToString());
            UISprite sp = go.GetComponent<UISprite>();
            sp.spriteName = m_regionData.listSpecialPoints[i].spriteName;
            sp.depth = 1;
            sp.MakePixelPerfect();

            Vector3 point1 = m_regionData.listSpecialPoints[i].pos;
            var vec2unitPos = Vector2.zero;
            vec2unitPos.x = point1.x;
            vec2unitPos.y = point1.z;
            go.SetActive(false);
            if (!unitsForMark.ContainsKey(go))
            {
                unitsForMark.Add(go, point1);
            }
            else
            {
                unitsForMark[go] = point1;
            }
        }
    }
    /// <summary>
    /// 生成玩家，npc，boss标记
    /// </summary>
    private void GenerateUnits(DictionaryEx<ObjectID, CGameObject> activeUnits)
    {
        // Diffs the displayed icons against the fresh unit set in two passes, collecting keys
        // first so no dictionary changes while it is being walked. Icons of vanished units are
        // hidden and pooled, new units get icons from CreativeUnitSprite, and units in both keep
        // their icon and sprite.
        removeList.Clear();
        addList.Clear();
        int length = unitsForDisplay.Count;
        for (int i = 0; i < length; i++)
        {
            ObjectID key = unitsForDisplay.GetKey(i);
            if (!activeUnits.ContainsKey(key))
            {
                removeList.Add(key);
            }
        }

        //remove 
        for (int i = 0; i < removeList.Count; ++i)
        {
            GameObject removeOne = unitsForDisplay[removeList[i]].go;
            removeOne.SetActive(false);
            mqueueDiscardedSprites.Enqueue(removeOne);
            unitsForDisplay.Remove(removeList[i]);
        }

        length = activeUnits.Count;
        for (int i = 0; i < length; i++)
        {
            ObjectID key = activeUnits.GetKey(i);
            if (!unitsForDisplay.ContainsKey(key))
            {
                addList.Add(key);
            }
        }

        //add
        for (int i = 0; i < addList.Count; ++i)
        {
            ObjectID key = addList[i];
            GameObject go = CreativeUnitSprite(activeUnits[key]);
            CGameObject cgo = activeUnits[key];
            UnitInfo info;
            info.go = go;
            info.cgo = cgo;
            unitsForDisplay.Add(key, info);
        }
    }

    /// <summary>
    /// Always instantiates a new icon at depth 2, above unit icons at depth 1; the next
    /// UpdateDisPlayUnitsPosition places it and shows it when it is in range.
    /// </summary>
    public void GenerateTimeDelayMark(LifeTimeMapMark mark)
    {
        if (mark == null)
        {
            return;
        }
        if (unitsOfTimeDelay == null)
        {
            unitsOfTimeDelay = new List<TimeDelayMark>();
        }
        GameObject go = UnityEngine.Object.Instantiate(unitSpritePrefab) as GameObject;
        go.transform.parent = m_mapTrans.transform;
        go.name = "delayMark";
        UISprite sp = go.GetComponent<UISprite>();
        sp.spriteName = mark.spriteName;
        sp.depth = 2;
        sp.MakePixelPerfect();
        TimeDelayMark dm;
        dm = new TimeDelayMark();
        dm.go = go;
        dm.markData = mark;
        unitsOfTimeDelay.Add(dm);
    }


    /// <summary>
    /// 生成玩家icon，并设置icon的位置
    /// </summary>
    private GameObject CreativeUnitSprite(CGameObject cgo)
    {
        // Takes a pooled icon when one is available, else instantiates the prefab, names it by
        // ident, picks its sprite and places it without a range check; a pooled icon is still
        // inactive here and only shows on the next reposition. The unit's Nation property, and in
        // station scenes the role's Camp for players, is bound to OnUnitCampChange so the sprite
        // follows relation changes.
        GameObject unit;
        if (mqueueDiscardedSprites.Count > 0)
        {
            unit = mqueueDiscardedSprites.Dequeue();
        }
        else
        {
            unit = UnityEngine.Object.Instantiate(unitSpritePrefab) as GameObject;
        }
        unit.transform.parent = m_mapTrans.transform;
        unit.name = cgo.mstrIdent.ToString();
        UISprite sp = unit.GetComponent<UISprite>();
        SetUnitSprite(cgo, sp);
        BindPropManager.BindProp(cgo, "Nation", gso => { OnUnitCampChange(cgo); });
        if (cgo is CPlayerObject && GameSceneManager.bStationScene && ObjectManager.mRole != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, "Camp", gso => { OnUnitCampChange(cgo); });
        }
        
        Vector3 point = cgo.mVisualTrans.position;
        Vector2 curUnitPos = Vector2.zero;
        curUnitPos.x = point.x;
        curUnitPos.y = point.z;
        Vector3 deltaDistance = curUnitPos - rolePreviousPos;

        unit.transform.localPosition = m_playerIcon.transform.localPosition + deltaDistance * distanceScale;

        return unit;
    }

    /// <summary>
    /// Re-runs SetUnitSprite only while the unit is displayed; once its icon is pooled the binding
    /// has no visible effect.
    /// </summary>
    private void OnUnitCampChange(CGameObject cgo)
    {
        if (cgo == null)
        {
            return;
        }

        if (unitsForDisplay.ContainsKey(cgo.mstrIdent))
        {
            UnitInfo info = unitsForDisplay[cgo.mstrIdent];
            if (info.go == null)
            {
                return;
            }

            UISprite sp = info.go.GetComponent<UISprite>();
            if (sp != null)
            {
                SetUnitSprite(cgo, sp);
            }
        }
    }

    /// <summary>
    /// Fetched lazily and cached on first use.
    /// </summary>
    private TeamMemRecord TeamRecord
    {
        get
        {
            if (teamMemRecord == null)
            {
                teamMemRecord = Instance.Get<TeamMemRecord>();
            }
            return teamMemRecord;
        }
    }

    /// <summary>
    /// 为标记设置图标
    /// </summary>
    private void SetUnitSprite(CGameObject cgo, UISprite sp)
    {
        // Priority: a name match with the SearchEnemy data wins; then enemies get "enemyrole" for
        // players or "unit_red" otherwise; friends get "teampoint" for team members (matched by
        // the Name property), "friendrole" for other players and "unit_blue" for non-players. With
        // no role the relation defaults to friend, any other relation keeps "unit_blue", and depth
        // is reset to 1.
        if (cgo == null || sp == null)
        {
            return;
        }
        string spriteName = "unit_blue";
        NationData.NationRela rela = NationData.NationRela.NATION_BATTLE_FRIEND;
        if (mRole != null)
        {
            rela = mRole.GetRelationShip(cgo);
        }

        if (m_enemyData != null && m_enemyData.name == cgo.Name)
        {
            spriteName = "guishoui";
        }
        else if (rela == NationData.NationRela.NATION_BATTLE_ENEMY)
        {
            if (cgo is CPlayerObject)
            {
                spriteName = "enemyrole";
            }
            else
            {
                spriteName = "unit_red";
            }
        }
        else if (rela == NationData.NationRela.NATION_BATTLE_FRIEND)
        {
            if (cgo is CPlayerObject && cgo.mDataObject != null)
            {
                string otherPlayerName = string.Empty;
                cgo.mDataObject.QueryPropStringW("Name", ref otherPlayerName);
                if (TeamRecord != null && TeamRecord.QueryMemByName(otherPlayerName) != null)
                {
                    spriteName = "teampoint";
                }
                else
                {
                    spriteName = "friendrole";
                }
            }
            else
            {
                spriteName = "unit_blue";
            }
        }
        sp.spriteName = spriteName;
        sp.depth = 1;
        sp.MakePixelPerfect();
    }

    /// <summary>
    /// Reacts only to additions, removals and clears: for each displayed friendly player the sprite
    /// is switched between "teampoint" and "friendrole" by a name lookup in the team record, while
    /// enemies and non-players are left as they are.
    /// </summary>
    void OnTeamInfoChanged(RecordMode mode, Record<TeamMemRecord.TeamMemData> teamData, TeamMemRecord.TeamMemData item, int row)
    {
        if (this == null)
        {
            return;
        }
        if (mode == RecordMode.ADD || mode == RecordMode.REMOVE || mode == RecordMode.CLEAR)
        {
            if (unitsForDisplay == null || unitsForDisplay.Count == 0)
            {
                return;
            }

            for (int i = 0; i < unitsForDisplay.Count; i++)
            {
                ObjectID key = unitsForDisplay.GetKey(i);
                if (key.IsNull())
                {
                    continue;
                }
                if (!unitsForDisplay.ContainsKey(key))
                {
                    LogSystem.Log("key is not found");
                    continue;
                }
                UnitInfo unitInfo = unitsForDisplay[key];
                GameObject unitSprite = unitInfo.go;
                CGameObject cgo = unitInfo.cgo;
                if (cgo == null || unitSprite == null)
                {
                    continue;
                }
                UISprite sp = unitSprite.GetComponent<UISprite>();
                if (sp == null)
                {
                    continue;
                }
                if (mRole != null)
                {
                    NationData.NationRela rela = NationData.NationRela.NATION_BATTLE_FRIEND;
                    rela = mRole.GetRelationShip(cgo);
                    if (rela == NationData.NationRela.NATION_BATTLE_FRIEND && cgo is CPlayerObject)
                    {
                        string otherPlayerName = string.Empty;

                        if (cgo.mDataObject == null)
                        {
                            LogSystem.Log("Data is null");
                            continue;
                        }

                        cgo.mDataObject.QueryPropStringW("Name", ref otherPlayerName);
                        if (TeamRecord.QueryMemByName(otherPlayerName) != null)
                        {
                            sp.spriteName = "teampoint";
                        }
                        else
                        {
                            sp.spriteName = "friendrole";
                        }
                        sp.MakePixelPerfect();
                    }
                }
            }

        }
    }

    #endregion

    /// <summary>
    /// 显示隐藏
    /// </summary>
    public bool Active
    {
        // Setting it toggles the root object and notifies onActiveHandle; while false, Update and
        // the static entry points do nothing.
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;
            if (m_mapObj != null)
            {
                m_mapObj.gameObject.SetActive(value);
            }
            if (onActiveHandle != null)
            {
                onActiveHandle(value);
            }
        }
    }

    /// <summary>
    /// Ignored unless the published instance is initialised and active, and RegionMapZoomer
    /// receives the mark only past that check, so a mark sent too early reaches neither.
    /// </summary>
    public static void AddTimeDelayMark(LifeTimeMapMark mark)
    {
        if (_instance == null || !_instance.inited || !_instance.Active)
        {
            return;
        }
        _instance.GenerateTimeDelayMark(mark);

        RegionMapZoomer.AddTimeDelayMark(mark);
    }

    /// <summary>
    /// Returns a new list holding the live mark objects, whose lifetimes keep decreasing; the list
    /// is empty when no initialised, active instance exists.
    /// </summary>
    public static List<LifeTimeMapMark> GetDelayMarkData()
    {
        List<LifeTimeMapMark> data = new List<LifeTimeMapMark>();
        if (_instance == null || !_instance.inited || !_instance.Active)
        {
            return data;
        }

        if (_instance.unitsOfTimeDelay != null && _instance.unitsOfTimeDelay.Count > 0)
        {
            for (int i = 0; i < _instance.unitsOfTimeDelay.Count; i++)
            {
                data.Add(_instance.unitsOfTimeDelay[i].markData);
            }
        }
        return data;
    }

    /// <summary>
    /// Does nothing before init; otherwise destroys the special point, timed mark, unit and pooled
    /// icons, removes the team callback, and clears the texture references, the static instance and
    /// the handler.
    /// </summary>
    public void OnDispose()
    {
        if (!inited)
        {
            return;
        }

        foreach (GameObject go in unitsForMark.Keys)
        {
            GameObject.Destroy(go);
        }

        unitsForMark.Clear();
        for (int i = 0; i < unitsOfTimeDelay.Count; i++)
        {
            GameObject.Destroy(unitsOfTimeDelay[i].go);
        }

        unitsOfTimeDelay.Clear();
        foreach (UnitInfo go in unitsForDisplay.Values)
        {
            GameObject.Destroy(go.go);
        }

        unitsForDisplay.Clear();

        while (mqueueDiscardedSprites.Count > 0)
        {
            GameObject.Destroy(mqueueDiscardedSprites.Dequeue());
        }

        mqueueDiscardedSprites.Clear();

        #region unregistCallback
        TeamRecord.UnRegistCallback(OnTeamInfoChanged);
        #endregion

        if (m_mapUITexture != null)
        {
            m_mapUITexture = null;
        }
        if (m_fogUITexture != null)
        {
            m_fogUITexture = null;
        }
        _instance = null;
        onActiveHandle = null;

    }

    #region event controller
    /// <summary>
    /// 点击大地图时控制模块处理打开大地图事件
    /// </summary>
    public bool OnClick(GameObject sender, System.Object param)
    {
        if (!inited && !isActive)
        {
            return false;
        }
        // The map button opens the world map and the m_wangIcon opens the search enemy panel with
        // the current data; true tells the caller the click was handled.
        if (sender == m_mapButton)
        {
            GUIManager.ShowView<WorldMapPanel>();
            return true;
        }
        else if (m_wangIcon != null && sender == m_wangIcon.gameObject)
        {
            if (m_enemyData != null)
            {
                GUIManager.ShowView<SearchEnemyPanel>(m_enemyData);
            }
            return true;
        }
        return false;
    }
    #endregion

    #region 通缉
    /// <summary>
    /// Stores the data and toggles the icon only on an initialised, active instance, then passes
    /// the data to an open SearchEnemyPanel.
    /// </summary>
    public static void ShowSearchSign(bool show, SearchEnemy data)
    {
        if (_instance == null || !_instance.inited || !_instance.Active)
        {
            return;
        }
        _instance.OnShowSearchSign(show, data);

        SearchEnemyPanel panel = GUIManager.GetViewRuning<SearchEnemyPanel>("SearchEnemyPanel");
        if (panel != null)
        {
            panel.UpdateConent(data);
        }
    }

    /// <summary>
    /// The stored time changes even without an instance because the data is static; an open panel
    /// is told only when the instance is initialised and active.
    /// </summary>
    public static void UpdateTime(int time)
    {
        if (m_enemyData != null)
        {
            m_enemyData.time = time;
        }
        if (_instance == null || !_instance.inited || !_instance.Active)
        {
            return;
        }

        _instance.OnUpdateTime(time);
    }

    /// <summary>
    /// The static data is replaced even when show is false, so a hidden sign can still give a
    /// matching unit its special sprite in SetUnitSprite.
    /// </summary>
    private void OnShowSearchSign(bool show, SearchEnemy data)
    {
        m_enemyData = data;
        if (m_wangIcon != null)
        {
            m_wangIcon.gameObject.SetActive(show);
        }
    }

    private void OnUpdateTime(int time)
    {
        SearchEnemyPanel panel = GUIManager.GetViewRuning<SearchEnemyPanel>("SearchEnemyPanel");
        if (panel != null)
        {
            panel.UpdateTime(time);
        }
    }
    #endregion
}

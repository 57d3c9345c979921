/*
 * Drives a minimap panel for fight scenes. Init looks up the child widgets under the root and
 * builds five flag units keyed 2 to 6. OnShow closes any open state, picks a scene mode, lays out
 * the widgets, requests data from the server and subscribes the message callbacks. OnHide removes
 * those callbacks and resets the flags. While open, OnUpdate moves the player arrow on every call
 * and re-sends the data requests every 60 calls. The server callbacks update flag HP, camp and
 * prompts, place official markers, and repaint a texture with dots for own-side and enemy members.
 * Init must run first, because OnShow, OnClick, OnHide and OnUpdate all return early until it has.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 国战小地图
/// </summary>
public class NationWarMap
{
    /// <summary>
    /// Parent whose children Init looks up by path, and which is shown and hidden with the panel. A
    /// null root leaves the map uninitialized.
    /// </summary>
    protected GameObject root;
    /// <summary>
    /// Set only by Init when root is present. It guards every public entry point.
    /// </summary>
    private bool init;
    /// <summary>
    /// True between OnShow and the next OnHide. OnHide returns early when this is false, so
    /// callbacks are only removed after they were added.
    /// </summary>
    private bool bOpen;
    /// <summary>
    /// Clickable labels of the five flag slots. OnClick compares the clicked object with each of
    /// them to choose which flag to path to.
    /// </summary>
    private UILabel mainPillar;
    private UILabel leftPillar;
    private UILabel center_in_Pillar;
    private UILabel center_out_Pillar;
    private UILabel rightPillar;
    /// <summary>
    /// HP bars of the five slots, each handed to the matching NationWarFlagUnit in Init.
    /// </summary>
    private UISlider mainHpSlider;
    private UISlider leftHpSlider;
    private UISlider center_in_HpSlider;
    private UISlider center_out_HpSlider;
    private UISlider rightHpSlider;
    /// <summary>
    /// Slot roots, moved by the two layout methods and used as each unit's flag object.
    /// </summary>
    private GameObject mainObj;
    private GameObject leftObj;
    private GameObject center_in_Obj;
    private GameObject center_out_Obj;
    private GameObject rightObj;
    /// <summary>
    /// Per-slot prompt objects. They are hidden in Init and toggled through
    /// NationWarFlagUnit.AttackPrompt.
    /// </summary>
    private GameObject mainPrompt;
    private GameObject leftPrompt;
    private GameObject center_in_Prompt;
    private GameObject center_out_Prompt;
    private GameObject rightPrompt;
    /// <summary>
    /// Name background sprites whose sprite name the NationWarFlagUnit.Camp setter switches by
    /// camp.
    /// </summary>
    private UISprite mainBack;
    private UISprite leftBack;
    private UISprite center_in_Back;
    private UISprite center_out_Back;
    private UISprite rightBack;

    /// <summary>
    /// Player arrow, positioned and rotated on every OnUpdate.
    /// </summary>
    private UISprite player;
    /// <summary>
    /// Background texture. Its size fixes the minimap texture size, its material is loaded per
    /// scene, and clicking it opens the world map.
    /// </summary>
    private UITexture back;
    private UITexture miniMapTex;
    /// <summary>
    /// Container of all slots, the background and the markers. The layout methods move it so
    /// everything shifts together.
    /// </summary>
    private GameObject offest;
    /// <summary>
    /// Call counter for OnUpdate. When it reaches 60 it is reset and the periodic data requests are
    /// sent.
    /// </summary>
    private int delayer;

    /// <summary>
    /// Flag units keyed by server flag id. Init creates ids 2 to 6, and the callbacks skip records
    /// with any other id.
    /// </summary>
    private Dictionary<int, NationWarFlagUnit> flagUnits = new Dictionary<int, NationWarFlagUnit>();

    /// <summary>
    /// Texture painted with member dots. Init creates it at the background's pixel size.
    /// </summary>
    private Texture2D miniNationMap;
    /// <summary>
    /// Starts at 128, then Init replaces it with the background widget's width and height.
    /// </summary>
    private int miniMapWidth = 128;
    private int miniMapHeight = 128;

    /// <summary>
    /// Own-side and enemy member positions in texture-centered space. DisplayCampInfo fills them
    /// page by page and clears them when page 1 or an empty total arrives.
    /// </summary>
    private List<Vector3> nativeMemList = new List<Vector3>();
    private List<Vector3> enemyMemList = new List<Vector3>();

    /// <summary>
    /// Local position of the minimap texture, captured in OnShow and subtracted from every decoded
    /// member position.
    /// </summary>
    private float miniMapPosX;
    private float miniMapPosY;
    
    /// <summary>
    /// Base color for the member dots and, with alpha set to 0, for the cleared texture.
    /// </summary>
    private Color defaultColor = Color.white;
    /// <summary>
    /// Shared marker that KingOrderCallBack moves onto a flag. FlagPromptEffectDelay hides it again
    /// when its timer fires.
    /// </summary>
    private GameObject gantanhaoEffect;
    /// <summary>
    /// 0: 大地图 1: 国战场景 2: 普通竞斗场 3: 新手引导国战场景
    /// </summary>
    private int sceneFlag;

    /// <summary>
    /// Optional container of official markers. When it is missing, the officials dictionary stays
    /// empty.
    /// </summary>
    private GameObject officialObject;
    /// <summary>
    /// Official markers keyed by official type 1 to 5, matching the type ints in the server's
    /// official position reply.
    /// </summary>
    private DictionaryEx<int, GameObject> officials = new DictionaryEx<int, GameObject>();
    /// <summary>
    /// Pixel buffer for miniNationMap. InitMiniMapTexture allocates it, and DisplayCampInfo
    /// rewrites all of it on each reply, so InitMiniMapTexture must have run first.
    /// </summary>
    private Color[] colorBlock;

    /// <summary>
    /// Only stores the root. No child lookup happens until Init.
    /// </summary>
    public NationWarMap(GameObject go)
    {
        root = go;
    }

    /// <summary>
    /// Looks up every widget by a fixed child path under root and wires each slot to a flag unit.
    /// Renamed children break the lookups here or on first use.
    /// </summary>
    public void Init()
    {
        if (root == null)
        {
            return;
        }
        init = true;
        mainPillar = IView.GetChild<UILabel>("offest/mainUnit/main", root);
        mainHpSlider = IView.GetChild<UISlider>("offest/mainUnit/mainSlider", root);
        mainObj = IView.GetChild("offest/mainUnit", root);
        mainPrompt = IView.GetChild("offest/mainUnit/gantanhao", root);
        // SetActive is called directly on each prompt, so every one of these child paths must
        // exist under root.
        mainPrompt.SetActive(false);
        mainBack = IView.GetChild<UISprite>("offest/mainUnit/mainSlider/Sprite", root);

        leftPillar = IView.GetChild<UILabel>("offest/leftUnit/left", root);
        leftHpSlider = IView.GetChild<UISlider>("offest/leftUnit/leftSlider", root);
        leftObj = IView.GetChild("offest/leftUnit", root);
        leftPrompt = IView.GetChild("offest/leftUnit/gantanhao", root);
        leftPrompt.SetActive(false);
        leftBack = IView.GetChild<UISprite>("offest/leftUnit/leftSlider/Sprite", root);

        center_in_Pillar = IView.GetChild<UILabel>("offest/center_inUnit/center_in", root);
        center_in_HpSlider = IView.GetChild<UISlider>("offest/center_inUnit/center_inSlider", root);
        center_in_Obj = IView.GetChild("offest/center_inUnit", root);
        center_in_Prompt = IView.GetChild("offest/center_inUnit/gantanhao", root);
        center_in_Prompt.SetActive(false);
        center_in_Back = IView.GetChild<UISprite>("offest/center_inUnit/center_inSlider/Sprite", root);

        center_out_Pillar = IView.GetChild<UILabel>("offest/center_outUnit/center_out", root);
        center_out_HpSlider = IView.GetChild<UISlider>("offest/center_outUnit/center_outSlider", root);
        center_out_Obj = IView.GetChild("offest/center_outUnit", root);
        center_out_Prompt = IView.GetChild("offest/center_outUnit/gantanhao", root);
        center_out_Prompt.SetActive(false);
        center_out_Back = IView.GetChild<UISprite>("offest/center_outUnit/center_outSlider/Sprite", root);

        rightPillar = IView.GetChild<UILabel>("offest/rightUnit/right", root);
        rightHpSlider = IView.GetChild<UISlider>("offest/rightUnit/rightSlider", root);
        rightObj = IView.GetChild("offest/rightUnit", root);
        rightPrompt = IView.GetChild("offest/rightUnit/gantanhao", root);
        rightPrompt.SetActive(false);
        rightBack = IView.GetChild<UISprite>("offest/rightUnit/rightSlider/Sprite", root);

        // Slot-to-id mapping: 2 center_out, 3 left, 4 right, 5 center_in, 6 main. OnClick,
        // FlagDataReset and the guide functions rely on these keys. No label is passed, so the
        // units never set flag names.
        flagUnits[2] = new NationWarFlagUnit(2, center_out_HpSlider, null, center_out_Obj, center_out_Prompt, center_out_Back);
        flagUnits[3] = new NationWarFlagUnit(3, leftHpSlider, null, leftObj, leftPrompt, leftBack);
        flagUnits[4] = new NationWarFlagUnit(4, rightHpSlider, null, rightObj, rightPrompt, rightBack);
        flagUnits[5] = new NationWarFlagUnit(5, center_in_HpSlider, null, center_in_Obj, center_in_Prompt, center_in_Back);
        flagUnits[6] = new NationWarFlagUnit(6, mainHpSlider, null, mainObj, mainPrompt, mainBack);
        
        gantanhaoEffect = IView.GetChild("offest/gantanhao", root);
        back = IView.GetChild<UITexture>("offest/back", root);
        offest = IView.GetChild("offest", root);
        player = IView.GetChild<UISprite>("offest/playerIcon", root);

        miniMapTex = IView.GetChild<UITexture>("offest/MiniMap", root);

        // The texture matches the background in pixels, so a 200 by 150 background gives a 200 by
        // 150 texture. The pixel loops and SetColorBlock index with these two values.
        miniMapWidth = back.width;
        miniMapHeight = back.height;
        miniNationMap = new Texture2D(miniMapWidth, miniMapHeight);
        miniMapTex.mainTexture = miniNationMap;
        miniMapTex.width = back.width;
        miniMapTex.height = back.height;
        
        // Each marker child is registered under the official type number the server sends.
        officialObject = IView.GetChild("offest/officialObject", root);
        if (officialObject != null)
        {
            officials.Add(5, IView.GetChild("king", officialObject));//王
            officials.Add(4, IView.GetChild("ma", officialObject));//马
            officials.Add(3, IView.GetChild("kou", officialObject));//寇
            officials.Add(2, IView.GetChild("kong", officialObject));//孔
            officials.Add(1, IView.GetChild("tu", officialObject));//图
        }
    }

    /// <summary>
    /// Calls OnHide first, so every call rebuilds from a closed state. That covers the layout,
    /// requests, texture, subscriptions and flag state.
    /// </summary>
    public void OnShow()
    {
        if (!init || ObjectManager.mRole == null)
        {
            return;
        }

        // Closing first keeps repeated OnShow calls from stacking callback subscriptions, and it
        // starts the flag units from a cleared state.
        OnHide();
        // Scene mode is 1 for a nation war fight, 2 for a normal daily fight and 3 for a guide
        // fight. Outside these scenes sceneFlag keeps its previous value and no layout or request
        // happens.
        if (NationData.BInNationWarFightScene())
        {
            sceneFlag = 1;
            SetNationWarMapInfo();
            // The same two requests are repeated from OnUpdate every 60 calls while the scene
            // check holds.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 4);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, 19);
        }
        else if (DailyFightData.BInNormalFightScene())
        {
            sceneFlag = 2;
            SetDailyFightMapInfo();
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, 4);
        }
        else if(DailyFightData.BInGuideFightScene())
        {
            sceneFlag = 3;
            SetNationWarMapInfo();
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, 4);
        }
            
        if (bOpen)
        {
            return;
        }
        bOpen = true;
        root.SetActive(true);

        // Aligns the dot texture with the background and records its offset for ConvertMemberPos.
        // This has to happen before any DisplayCampInfo reply is drawn.
        miniMapTex.transform.localPosition = back.transform.localPosition;
        miniMapPosX = miniMapTex.transform.localPosition.x;
        miniMapPosY = miniMapTex.transform.localPosition.y;

        // Allocates colorBlock, which DisplayCampInfo writes into.
        InitMiniMapTexture();

        // Several message sources share a handler: the pillar refresh and flag query both go to
        // OnRefreshPillarInfo, and the member info and position query both go to DisplayCampInfo.
        // OnHide removes each registration added here.
        NWMessageHandle.refreshPillarCallBack.AppendCalls(OnRefreshPillarInfo);
        NWMessageHandle.FlagInfoQuery.AppendCalls(OnRefreshPillarInfo);
        DailyFightManager.refreshFlagCallBack.AppendCalls(DailyFightFlagInfoCallBack);
        NWMessageHandle.CampMemberInfo.AppendCalls(DisplayCampInfo);
        NWMessageHandle.MerberPosQuery.AppendCalls(DisplayCampInfo);
        NWMessageHandle.NationWarOfficialPositionCallBack.AppendCalls(NationWarOfficialPositionCallBack);
        NWMessageHandle.OfficePosQuery.AppendCalls(NationWarOfficialPositionCallBack);
        delayer = 0;
        if (gantanhaoEffect != null)
        {
            gantanhaoEffect.SetActive(false);
        }

        // The official container is visible only in scene mode 1. Individual markers start hidden
        // until an official position reply places them.
        if (officialObject != null)
        {
            if (sceneFlag == 1)
            {
                officialObject.SetActive(true);
            }
            else
            {
                officialObject.SetActive(false);
            }
            HideOfficialObject();
        }
        FightOrderData.KingOrderCallBack.AppendCalls(KingOrderCallBack);
        FightOrderData.KingMarkFlag.AppendCalls(KingOrderCallBack);
    }

    /// <summary>
    /// Indexes keys 2 to 6 directly, so it needs the units Init created. OnHide calls it.
    /// </summary>
    private void FlagDataReset()
    {
        flagUnits[2].Clear();
        flagUnits[3].Clear();
        flagUnits[4].Clear();
        flagUnits[5].Clear();
        flagUnits[6].Clear();
    }
    
    #region 官衙信息
    /// <summary>
    /// args[0] is the value list and args[1] the index just before the first record. Each record is
    /// three ints: official type, x and y, used as a local position inside the marker container.
    /// Every marker is hidden first, so types missing from a reply stay hidden. For example,
    /// args[1] = 2 with entries 3, 10, -20 at indexes 3 to 5 shows marker 3 at (10, -20).
    /// </summary>
    private void NationWarOfficialPositionCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        SysUtils.VarList varList = args[0] as SysUtils.VarList;
        if (varList == null)
        {
            return;
        }

        HideOfficialObject();
        int iVarStart = (int)args[1];
        int count = varList.GetCount();
        iVarStart++;
        while (iVarStart < count)
        {
            int iOfficialType = varList.GetInt(iVarStart++);
            int x = varList.GetInt(iVarStart++);
            int y = varList.GetInt(iVarStart++);
            GameObject officialObj;
            // Types with no registered marker, or a null marker, are skipped.
            if (officials.TryGetValue(iOfficialType, out officialObj) && officialObj != null)
            {
                officialObj.SetActive(true);
                Vector3 pos = Vector3.zero;
                pos.x = x;
                pos.y = y;
                pos.z = 0;
                officialObj.transform.localPosition = pos;
            }
        }
    }
    #endregion

    #region 玩家指引点
    /// <summary>
    /// Walks the DictionaryEx by position with GetKey and hides every non-null marker.
    /// </summary>
    private void HideOfficialObject()
    {
        if(officials == null)
        {
            return;
        }

        var count = officials.Count;
        for (int i = 0; i < count; i++)
        {
            if(officials[officials.GetKey(i)] != null)
            {
                officials[officials.GetKey(i)].SetActive(false);
            }
        }
    }

    /// <summary>
    /// args[0] is a flag id. For ids 2 to 6 the shared marker jumps onto that slot, and any pending
    /// hide timer is destroyed and restarted, so repeated orders keep the marker visible until the
    /// timer from the last order fires.
    /// </summary>
    private void KingOrderCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        int flagId = (int)args[0];
        NationWarFlagUnit unit;
        if (flagUnits.TryGetValue(flagId, out unit))
        {
            if (gantanhaoEffect != null)
            {
                gantanhaoEffect.SetActive(true);
                // The marker and the slot roots are both direct children of offest, so copying the
                // local position puts the marker on the slot.
                gantanhaoEffect.transform.localPosition = unit.flag.transform.localPosition;
                if (TimerManager.IsHaveTimer("NationWarMapFlagPromptEffectDelay"))
                {
                    TimerManager.DestroyTimer("NationWarMapFlagPromptEffectDelay");
                }
                TimerManager.AddTimer("NationWarMapFlagPromptEffectDelay", 5, FlagPromptEffectDelay);
            }
        }
    }
    private void FlagPromptEffectDelay()
    {
        if (gantanhaoEffect != null)
        {
            gantanhaoEffect.SetActive(false);
        }
    }
    #endregion

    #region 小地图数据
    /// <summary>
    /// 设置地图底图
    /// </summary>
    /// <param name="mapName"></param>
    private void SetMapTexture(string mapName)
    {
        // Loads a Material asynchronously. The callback ignores a null result or a background that
        // has gone null in the meantime. Otherwise it assigns the material, resizes the background
        // to its native pixel size and unloads the store.
        ResourceManager.LoadAsset(ResourceDefine.MapTexPath + "NationWarTex/" + mapName, (store) =>
        {
            if (store[0] == null || back == null)
            {
                return;
            }

            Material bImage = store[0] as Material;
            back.material = bImage;
            back.MakePixelPerfect();
            ResourceManager.UnloadAsset(store);
            return;
        }, null);
    }

    /// <summary>
    /// 设置国战的信息
    /// </summary>
    private void SetNationWarMapInfo()
    {
        // Fixed layout for scene modes 1 and 3. The background material is cleared here and stays
        // empty until the async load assigns the new one.
        Vector3 pos = Vector3.zero;

        pos.x = -35;
        pos.y = 0;
        pos.z = 0;
        offest.transform.localPosition = pos;
        back.material = null;
        pos.x = 0;
        pos.y = -50;
        pos.z = 0;
        back.transform.localPosition = pos;
        //main
        pos.x = 0;
        pos.y = 15;
        pos.z = 0;
        mainObj.transform.localPosition = pos;
        //left
        pos.x = -60;
        pos.y = -40;
        pos.z = 0;
        leftObj.transform.localPosition = pos;
        //center_in
        pos.x = 0;
        pos.y = -40;
        pos.z = 0;
        center_in_Obj.transform.localPosition = pos;
        //center_out
        pos.x = 0;
        pos.y = -120;
        pos.z = 0;
        center_out_Obj.transform.localPosition = pos;
        //right
        pos.x = 60;
        pos.y = -40;
        pos.z = 0;
        rightObj.transform.localPosition = pos;

        // The nation war and guide modes share this background asset.
        SetMapTexture("guozhanditu");
    }

    /// <summary>
    /// 设置竞斗场的信息
    /// </summary>
    private void SetDailyFightMapInfo()
    {
        // Layout for scene mode 2. Here the background sits at the container origin instead of 50
        // units lower.
        Vector3 pos = Vector3.zero;
        pos.x = -25;
        pos.y = -50;
        pos.z = 0;
        offest.transform.localPosition = pos;
        back.material = null;
        back.transform.localPosition = Vector3.zero;
        //main
        pos.x = 0;
        pos.y = 70;
        pos.z = 0;
        mainObj.transform.localPosition = pos;
        //left
        pos.x = -80;
        pos.y = 14;
        pos.z = 0;
        leftObj.transform.localPosition = pos;
        //center_in
        pos.x = 0;
        pos.y = 8;
        pos.z = 0;
        center_in_Obj.transform.localPosition = pos;
        //center_out
        pos.x = 0;
        pos.y = -50;
        pos.z = 0;
        center_out_Obj.transform.localPosition = pos;
        //right
        pos.x = 80;
        pos.y = 14;
        pos.z = 0;
        rightObj.transform.localPosition = pos;

        SetMapTexture("yanwuditu");
    }

    #endregion
    /// <summary>
    /// Returns true when the click hit one of this map's widgets, even if no flag unit exists for
    /// it. Returns false for any other object, or when the map is closed or has no role.
    /// </summary>
    public bool OnClick(GameObject go, object param)
    {
        if (!init || !bOpen || ObjectManager.mRole==null)
        {
            return false;
        }

        if (go == mainPillar.gameObject)
        {
            NationWarFlagUnit unit;
            if (flagUnits.TryGetValue(6, out unit))
            {
                // Paths to the flag's last reported position, whose y the refresh callbacks fix at
                // 100. Before any reply since creation it is the zero vector, and Clear does not
                // reset it.
                ObjectManager.mRole.mRoleControl.AutoFindPath(unit.Position);
            }
            return true;
        }
        else if (go == leftPillar.gameObject)
        {
            NationWarFlagUnit unit;
            if (flagUnits.TryGetValue(3, out unit))
            {
                ObjectManager.mRole.mRoleControl.AutoFindPath(unit.Position);
            }
            return true;
        }
        else if (go == center_in_Pillar.gameObject)
        {
            NationWarFlagUnit unit;
            if (flagUnits.TryGetValue(5, out unit))
            {
                ObjectManager.mRole.mRoleControl.AutoFindPath(unit.Position);
            }
            return true;
        }
        else if (go == center_out_Pillar.gameObject)
        {
            NationWarFlagUnit unit;
            if (flagUnits.TryGetValue(2, out unit))
            {
                ObjectManager.mRole.mRoleControl.AutoFindPath(unit.Position);
            }
            return true;
        }
        else if (go == rightPillar.gameObject)
        {
            NationWarFlagUnit unit;
            if (flagUnits.TryGetValue(4, out unit))
            {
                ObjectManager.mRole.mRoleControl.AutoFindPath(unit.Position);
            }
            return true;
        }
        else if (go == back.gameObject)
        {
            //跨服国战时，点击小地图不显示大地图
            if (ActiveFunctionPrompt.bIsCrossWar)
            {
                return true;
            }
            GUIManager.ShowView<WorldMapPanel>();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the background material to CacheObjects, hides the root, removes every callback
    /// OnShow added, cancels the marker timer and clears all five flag units.
    /// </summary>
    public void OnHide()
    {
        if (!init)
        {
            return;
        }

        if (!bOpen)
        {
            return;
        }

        if (back != null)
        {
            // The material comes from SetMapTexture's load. It is released here, and the next
            // OnShow loads it again.
            CacheObjects.PopCache(back.material);
            back.material = null;
        }

        bOpen = false;
        root.SetActive(false);


        NWMessageHandle.refreshPillarCallBack.RemoveCalls(OnRefreshPillarInfo);
        NWMessageHandle.FlagInfoQuery.RemoveCalls(OnRefreshPillarInfo);
        NWMessageHandle.CampMemberInfo.RemoveCalls(DisplayCampInfo);
        NWMessageHandle.MerberPosQuery.RemoveCalls(DisplayCampInfo);
        DailyFightManager.refreshFlagCallBack.RemoveCalls(DailyFightFlagInfoCallBack);
        FightOrderData.KingOrderCallBack.RemoveCalls(KingOrderCallBack);
        FightOrderData.KingMarkFlag.RemoveCalls(KingOrderCallBack);
        NWMessageHandle.NationWarOfficialPositionCallBack.RemoveCalls(NationWarOfficialPositionCallBack);
        NWMessageHandle.OfficePosQuery.RemoveCalls(NationWarOfficialPositionCallBack);
        if (TimerManager.IsHaveTimer("NationWarMapFlagPromptEffectDelay"))
        {
            TimerManager.DestroyTimer("NationWarMapFlagPromptEffectDelay");
        }
        FlagDataReset();
    }

    /// <summary>
    /// Maps world x and z to minimap x and y. In a normal daily fight the position is first rotated
    /// 45 degrees around y and then scaled by 1.45 and 1.2. For example, a role at (10, 0, 0)
    /// rotates to about (7.07, 0, -7.07) and lands at (10.25, -8.49). Everywhere else world units
    /// map one to one.
    /// </summary>
    public void OnUpdate()
    {
        if (!init || !bOpen)
        {
            return;
        }

        //设置玩家箭头的位置与旋转
        if (ObjectManager.mRole != null && player != null 
            && ObjectManager.mRole.mVisualTrans != null)
        {
            if (DailyFightData.BInNormalFightScene())
            {
                Vector3 roleNowPosition = Quaternion.Euler(0, 45, 0) * ObjectManager.mRole.Position;
                Vector3 pos = Vector3.zero;
                pos.x = roleNowPosition.x * 1.45f;
                pos.y = roleNowPosition.z * 1.2f;
                pos.z = 0;
                player.transform.localPosition = pos;

                pos.x = 0;
                pos.y = 0;
                // The arrow's z angle is the negated yaw, plus the same 45-degree turn applied to
                // the position above.
                pos.z = -(ObjectManager.mRole.mVisualTrans.localEulerAngles.y + 45f);
                player.transform.localEulerAngles = pos;
            }
            else
            {
                Vector3 pos = Vector3.zero;
                pos.x = ObjectManager.mRole.Position.x;
                pos.y = ObjectManager.mRole.Position.z;
                pos.z = 0;
                player.transform.localPosition = pos;

                pos.x = 0;
                pos.y = 0;
                pos.z = -ObjectManager.mRole.mVisualTrans.localEulerAngles.y;
                player.transform.localEulerAngles = pos;
            }
        }

        // The scene checks run again on each resend, so leaving a fight scene stops the requests
        // while the map stays open.
        delayer++;
        if (delayer >= 60)
        {
            delayer = 0;
            if (NationData.BInNationWarFightScene())
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 4);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_BATTLE, 19);
            }
            else  if (DailyFightData.BInDailyFightScene())
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE_BATTLE, 4);
            }             
        }
    }

    /// <summary>
    /// Records start at index 5 and hold seven values: flag id, hp, max hp, x, z, cantAttack and
    /// camp. For example, a list of 12 entries yields one record read from indexes 5 to 11. Records
    /// for unknown ids are still read and then skipped.
    /// </summary>
    private void OnRefreshPillarInfo(params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        SysUtils.VarList varList = args[0] as SysUtils.VarList;
        if (varList == null)
        {
            return;
        }
        int count = varList.GetCount();

        int iVarStart = 5;
        while (iVarStart < count)
        {
            int flagId = varList.GetInt(iVarStart++);
            long hp = varList.GetInt64(iVarStart++);
            long maxhp = varList.GetInt64(iVarStart++);
            Vector3 position = Vector3.zero;
            position.x = varList.GetFloat(iVarStart++);
            // The height is fixed at 100, not read from the list.
            position.y = 100;
            position.z = varList.GetFloat(iVarStart++);

            int cantAttack = varList.GetInt(iVarStart++);
            int camp = varList.GetInt(iVarStart++);

            NationWarFlagUnit unit;
            if (flagUnits.TryGetValue(flagId, out unit))
            {
                unit.CurHP = hp;
                unit.MaxHP = maxhp;
                unit.Position = position;
                // cantAttack is stored before Camp, so UpdateSprite, which the Camp setter calls,
                // sees the new value.
                unit.cantAttack = cantAttack;
                // The sound plays only on a real change, not on the first report after a reset,
                // when Camp is still -1. With the old camp in unit.Camp, a defending role hears it
                // when the flag was not in camp 2, and any other role hears it when the flag was
                // in camp 2.
                if(unit.Camp != camp && unit.Camp != -1)
                {
                    CRoleObject role = ObjectManager.mRole;

                    if (role != null)
                    {
                        var isDefense = NationData.CheckIsDefend(role.Nation);
                        var numFlag = (isDefense == (unit.Camp == 2));

                        if (numFlag == false && Camera.main != null)
                        {
                            Instance.Get<SoundControl>().PlayObjectAudio(Camera.main.gameObject, "daoqi");
                        }
                    }
                }
                // The setter runs even when the camp is unchanged, so the sprites are reapplied on
                // every report.
                unit.Camp = camp;
            }
        }
    }

    /// <summary>
    /// Same record shape as OnRefreshPillarInfo, also starting at index 5 (3 plus two skips). Here
    /// each record ends with camp and then attackPrompt, and cantAttack is never touched.
    /// </summary>
    private void DailyFightFlagInfoCallBack(params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        SysUtils.VarList varList = args[0] as SysUtils.VarList;
        if (varList == null)
        {
            return;
        }
        int count = varList.GetCount();

        int iVarStart = 3;
        iVarStart++;
        iVarStart++;
        while (iVarStart < count)
        {
            int flagId = varList.GetInt(iVarStart++);
            long hp = varList.GetInt64(iVarStart++);
            long maxhp = varList.GetInt64(iVarStart++);
            Vector3 position = Vector3.zero;
            position.x = varList.GetFloat(iVarStart++);
            position.y = 100;
            position.z = varList.GetFloat(iVarStart++);

            int camp = varList.GetInt(iVarStart++);
            int attackPrompt = varList.GetInt(iVarStart++);

            NationWarFlagUnit unit;
            if (flagUnits.TryGetValue(flagId, out unit))
            {
                unit.CurHP = hp;
                unit.MaxHP = maxhp;
                unit.Position = position;
                // The attack prompt is updated only in scene mode 3.
                if (sceneFlag == 3)
                {
                    unit.AttackPrompt = attackPrompt;
                }
                // Here the sound plays only when a previously reported flag switches into camp 1.
                if (unit.Camp != camp && unit.Camp != -1 && camp == 1 && Camera.main != null)
                {
                    Instance.Get<SoundControl>().PlayObjectAudio(Camera.main.gameObject, "daoqi");
                }
                unit.Camp = camp;
            }
        }
        // More than five entries means at least one record began. Only then, and only in the guide
        // fight scene, is the guide arrow updated.
        if(count > 5 && DailyFightData.BInGuideFightScene())
        {
            DailyFightGuideFunction();
        }
    }

    /// <summary>
    /// Chooses the guide arrow target. A defending role aims at flag 6 when flags 5 and 2 are both
    /// in camp 1, at flag 5 when only flag 5 is, and at flag 2 otherwise. Any other role aims at
    /// flag 6 when flag 5 is in camp 1, at flag 5 when flag 2 is, and at flag 2 otherwise.
    /// </summary>
    private void NationGuideFunction()
    {
        if (flagUnits == null || ObjectManager.mRole == null)
        {
            return;
        }
        NationWarFlagUnit flag6 = flagUnits[6];
        NationWarFlagUnit flag5 = flagUnits[5];
        NationWarFlagUnit flag2 = flagUnits[2];
        if (flag6 == null || flag5 == null || flag2 == null)
        {
            LogSystem.LogWarning("NationGuideFunction Data error: flag is null");
            return;
        }

        Vector3 position = Vector3.zero;
        if (NationData.CheckIsDefend(ObjectManager.mRole.Nation))
        {
            if(flag5.Camp == 1 && flag2.Camp == 1)
            {
                position = flag6.Position;
            }
            else if (flag5.Camp == 1)
            {
                position = flag5.Position;
            }
            else
            {
                position = flag2.Position;
            }
        }
        else 
        {
            if(flag5.Camp == 1)
            {
                position = flag6.Position;
            }
            else if (flag2.Camp == 1)
            {
                position = flag5.Position;
            }
            else
            {
                position = flag2.Position;
            }
        }
        NationGuideChangeCallBack(position);
    }
    /// <summary>
    /// Uses the non-defending order from NationGuideFunction: flag 6 once flag 5 is in camp 1, flag
    /// 5 once flag 2 is, and otherwise flag 2.
    /// </summary>
    private void DailyFightGuideFunction()
    {
        if (flagUnits == null)
        {
            return;
        }
        NationWarFlagUnit flag6 = flagUnits[6];
        NationWarFlagUnit flag5 = flagUnits[5];
        NationWarFlagUnit flag2 = flagUnits[2];
        if (flag6 == null || flag5 == null || flag2 == null)
        {
            LogSystem.LogWarning("NationGuideFunction Data error: flag is null");
            return;
        }

        Vector3 position = Vector3.zero;
        if (flag5.Camp == 1)
        {
            position = flag6.Position;
        }
        else if (flag2.Camp == 1)
        {
            position = flag5.Position;
        }
        else
        {
            position = flag2.Position;
        }
        NationGuideChangeCallBack(position);
    }
    /// <summary>
    /// Does nothing when there is no role. The position goes to DisplayArrow together with the
    /// fixed arguments 3 and 5.
    /// </summary>
    private void NationGuideChangeCallBack(Vector3 position)
    {
        if (ObjectManager.mRole != null)
        {
            ObjectManager.mRole.DisplayArrow(position, 3, 5);
        }
    }

    #region 依据战旗的位置信息显示人员信息
    /// <summary>
    /// Reads the current pixels into colorBlock, overwrites every one of the width times height
    /// entries with transparent white, and uploads the result.
    /// </summary>
    private void InitMiniMapTexture()
    {
        colorBlock = miniNationMap.GetPixels();
        for (int i = 0; i < miniMapWidth; i++)
        {
            for (int j = 0; j < miniMapHeight; j++)
            {
                Color color = defaultColor;
                color.a = 0;
                colorBlock[i * miniMapHeight + j] = color;
            }
        }
        miniNationMap.SetPixels(colorBlock);
        miniNationMap.Apply();
    }

    /// <summary>
    /// The header sits at fixed indexes: 3 is the camp or nation, 4 the total member count, 5 the
    /// page number and 6 the count on this page. Packed positions follow from index 7, one int
    /// each. Cross-server wars compare the header against the role's camp, and other wars against
    /// its nation. Page 1 or an empty total clears that side's list first, so later pages add to
    /// earlier ones. The texture is then redrawn from both lists.
    /// </summary>
    private void DisplayCampInfo(params object[] args)
    {
        if (args == null || args.Length != 1)
            return;

        var varlist = args[0] as SysUtils.VarList;
        if (varlist == null)
            return;

        int campInclude = varlist.GetInt(3);
        int pageNo = varlist.GetInt(5);
        int totalNum = varlist.GetInt(4);
        int curPageNum = varlist.GetInt(6);
        int varStart = 7;
        
        var mainRole = ObjectManager.mRole;

        if (mainRole == null)
            return;

        var isSameCamp = false;
        if (ActiveFunctionPrompt.bIsCrossWar)
        {
            var camp = mainRole.mCamp;
            isSameCamp = camp == campInclude;
        }
        else
        {
            var nation = mainRole.Nation;
            isSameCamp = nation == campInclude;
        }
        
        if (isSameCamp == false)
        {
            if (pageNo == 1 && totalNum > 0)
            {
                enemyMemList.Clear();
            }
            else if (totalNum == 0)
            {
                enemyMemList.Clear();
            }
            for (int i = 0; i < curPageNum; i++)
            {
                //解析坐标信息
                int iPos = varlist.GetInt(varStart);
                ConvertMemberPos(iPos, ref enemyMemList);
                varStart++;
            }
        }
        else
        {
            if (pageNo == 1 && totalNum > 0)
            {
                nativeMemList.Clear();
            }
            else if (totalNum == 0)
            {
                nativeMemList.Clear();
            }
            for (int i = 0; i < curPageNum; i++)
            {
                //解析坐标信息
                int iPos = varlist.GetInt(varStart);
                ConvertMemberPos(iPos, ref nativeMemList);
                varStart++;
            }
        }

        // Resets the whole buffer to transparent before both lists are redrawn.
        Color color = defaultColor;
        color.a = 0;
        for (int i = 0; i < miniMapWidth; i++)
        {
            for (int j = 0; j < miniMapHeight; j++)
            {
                colorBlock[i * miniMapHeight + j] = color;
            }
        }
        // Own-side dots are drawn first, so where dots overlap, the enemy color wins.
        color = defaultColor;
        color.r = 0f;
        color.g = 191 / 255f;
        color.b = 1f;

        for (int i = 0, len = nativeMemList.Count; i < len; i++)
        {
            var memPos = nativeMemList[i];
            SetColorBlock(memPos, color, ref colorBlock);
        }
        color = defaultColor;
        color.r = 217 / 255f;
        color.g = 0f;
        color.b = 0f;

        for (int i = 0, len = enemyMemList.Count; i < len; i++)
        {
            var memPos = enemyMemList[i];
            SetColorBlock(memPos, color, ref colorBlock);
        }
        miniNationMap.SetPixels(colorBlock);
        miniNationMap.Apply();
    }

    /// <summary>
    /// Each int packs two positions, one per 16-bit half. Within a half, the high byte is x and the
    /// low byte is y, each read as a signed byte and multiplied by 4. For example, 0x0AF60000 gives
    /// a main position of x = 10*4 = 40 and y = -10*4 = -40, and an all-zero second half. A
    /// position with either coordinate zero is not added.
    /// </summary>
    private void ConvertMemberPos(int iPos, ref List<Vector3> memberList)
    {
        ushort high = (ushort)((iPos >> 16) & 0xffff);
        ushort low = (ushort)((iPos) & 0xffff);

        short main_p_x = (sbyte)((high >> 8) & 0xff);
        main_p_x = (short)(main_p_x << 2);
        short main_p_y = (sbyte)((high) & 0xff);
        main_p_y = (short)(main_p_y << 2);
        short second_p_x = (sbyte)((low >> 8) & 0xff);
        second_p_x = (short)(second_p_x << 2);
        short scecond_p_y = (sbyte)((low) & 0xff);
        scecond_p_y = (short)(scecond_p_y << 2);

        Vector3 mainPos = Vector3.zero;
        mainPos.x = main_p_x;
        mainPos.z = main_p_y;
        Vector3 secondPos = Vector3.zero;
        secondPos.x = second_p_x;
        secondPos.z = scecond_p_y;

        if (mainPos.x != 0 && mainPos.z != 0)
        {
            // Subtracting the texture's local position gives coordinates relative to the texture
            // center. With the nation war layout offset of (0, -50), the point (40, -40) becomes
            // (40, 10).
            mainPos.x -= miniMapPosX;
            mainPos.z -= miniMapPosY;
            memberList.Add(mainPos);
        }

        if (secondPos.x != 0 && secondPos.z != 0)
        {
            secondPos.x -= miniMapPosX;
            secondPos.z -= miniMapPosY;
            memberList.Add(secondPos);
        }
    }

    /// <summary>
    /// Paints a size-by-size square around the point, clamping each pixel to the texture so edge
    /// dots flatten against the border. On a 128 by 128 texture, the point (40, 10) maps to pixel
    /// (104, 74), and size 6 fills x 102 to 107 and y 72 to 77. The buffer is row-major with the
    /// width as stride.
    /// </summary>
    private void SetColorBlock(Vector3 memPos, Color c, ref Color[] colorBlock, int size = 6)
    {
        int x = (int)memPos.x + miniMapWidth / 2;
        int y = (int)memPos.z + miniMapHeight / 2;
        int maxWidth = miniMapWidth - 1;
        int maxHeight = miniMapHeight - 1;

        x = GetValue(x, maxWidth, 0);
        y = GetValue(y, maxHeight, 0);

        int Newx = size / 2;
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                int tempX = GetValue(x - j + Newx, maxWidth, 0);
                int tempY = GetValue(y - i + Newx, maxHeight, 0);
                colorBlock[tempY * miniMapWidth + tempX] = c;
            }
        }
    }

    /// <summary>
    /// Clamps value into the range min to max. Note the argument order: value, max, min.
    /// </summary>
    private int GetValue( int value, int max, int min)
    {
        value = Mathf.Min(max, value);
        value = Mathf.Max(min, value);
        return value;
    }
    #endregion

    /// <summary>
    /// Only drops references and clears the two dictionaries. Callbacks and the timer are removed
    /// only by OnHide.
    /// </summary>
    ~NationWarMap()
    {
        mainPillar = null;
        leftPillar = null;
        center_in_Pillar = null;
        center_out_Pillar = null;
        rightPillar = null;
        mainHpSlider = null;
        leftHpSlider = null;
        center_in_HpSlider = null;
        center_out_HpSlider = null;
        rightHpSlider = null;
        mainObj = null;
        leftObj = null;
        center_in_Obj = null;
        center_out_Obj = null;
        rightObj = null;
        mainPrompt = null;
        leftPrompt = null;
        center_in_Prompt = null;
        center_out_Prompt = null;
        rightPrompt = null;
        mainBack = null;
        leftBack = null;
        center_in_Back = null;
        center_out_Back = null;
        rightBack = null;
        if (flagUnits != null)
        {
            flagUnits.Clear();
        }
        player = null;
        back = null;
        offest = null;
        miniNationMap = null;
        miniMapTex = null;
        gantanhaoEffect = null;
        officialObject = null;
        if (officials != null)
        {
            officials.Clear();
            officials = null;
        }
    }

    /// <summary>
    /// State and widgets for one flag slot. Its setters push HP, camp and prompt changes straight
    /// into the widgets.
    /// </summary>
    class NationWarFlagUnit
    {
        /// <summary>
        /// Flag id. Id 6 is the large flag, which gets the large sprite variants and no camp
        /// background change.
        /// </summary>
        public int num;
        public UISlider hpSlider;
        public GameObject flag;
        public UILabel flagName;
        public GameObject gantanhaoPrompt;
        public UISprite campBack;
        private bool bPer_80; //80%
        private bool bPer_50; //50%
        private bool bPer_15; //15%
        private Vector3 position = new Vector3();
        /// <summary>
        /// A value of -1 means not yet reported. UpdateSlider shows a full bar until max HP is
        /// positive and HP is not negative.
        /// </summary>
        private long curhp = -1;
        private long maxhp = -1;
        private int camp = -1; //阵营  -1表示初始值
        /// <summary>
        /// 0 能打 1 不能打
        /// </summary>
        private int attackPrompt;
        /// <summary>
        /// When this is 1, UpdateSprite picks a fixed sprite regardless of camp. The nation war
        /// refresh sets it, and Clear resets it to 0.
        /// </summary>
        public int cantAttack;
        /// <summary>
        /// Hides the prompt. The label text is set from NationData only when a label is given, and
        /// Init passes none.
        /// </summary>
        public NationWarFlagUnit(int num, UISlider slider, UILabel lbl, GameObject go,
                GameObject gantanhao, UISprite back)
        {
            this.num = num;
            this.hpSlider = slider;
            this.flagName = lbl;
            this.flag = go;
            this.gantanhaoPrompt = gantanhao;
            if (gantanhaoPrompt != null)
            {
                gantanhaoPrompt.SetActive(false);
            }

            if (this.flagName != null)
                this.flagName.text = NationData.GetZhanQiName(num);
            this.campBack = back;

        }

        /// <summary>
        /// Write-only. A value of 1 shows the slot's prompt, and any other value hides it.
        /// </summary>
        public int AttackPrompt
        {
            set
            {
                attackPrompt = value;
                if (gantanhaoPrompt != null)
                {
                    if (attackPrompt == 1)
                    {
                        gantanhaoPrompt.SetActive(true);
                    }
                    else
                    {
                        gantanhaoPrompt.SetActive(false);
                    }
                }
            }
        }

        //头顶位置
        public Vector3 Position
        {
            get { return position; }
            // Only stores the value. It does not move the slot widget.
            set
            {
                if (position != value)
                {
                    position = value;
                }
            }
        }

        //血量
        public long CurHP
        {
            // Only a changed value redraws the bar. After Clear, curhp equals maxhp, which matches
            // the full bar Clear sets.
            set
            {
                if (curhp != value)
                {

                    curhp = value;
                    UpdateSlider();
                }
            }

        }

        //血量
        public long MaxHP
        {
            set
            {
                if (maxhp != value)
                {
                    maxhp = value;
                    UpdateSlider();
                }
            }

        }
        /// <summary>
        /// UpdateSprite runs before camp is stored, so it sees the old camp next to the new value.
        /// Every value other than 1, including -1, gets the second background sprite.
        /// </summary>
        public int Camp
        {
            get { return camp; }
            set
            {
                UpdateSprite(value);
                camp = value;

                if (num == 6 || campBack == null)//大战旗不显示任何东西
                    return;
                if (camp == 1)
                    campBack.spriteName = "guangkuanggong";
                else
                    campBack.spriteName = "guangkuangshou";
            }
        }

        //清理阵营和数据
        public void Clear()
        {
            // Keeps maxhp and position. Setting HP equal to max means the next CurHP report
            // redraws only if it differs.
            curhp = maxhp;
            camp = -1;
            cantAttack = 0;
            attackPrompt = 0;

            if (gantanhaoPrompt != null)
            {
                gantanhaoPrompt.SetActive(false);
            }

            if (hpSlider != null)
            {
                hpSlider.value = 1;
                ((UISprite)hpSlider.foregroundWidget).spriteName = num == 6 ? "dalanqi" : "xiaolanqi";
            }
            if (campBack != null && num != 6)
            {
                campBack.spriteName = "guangkuangshou"; //黄色的名字背景框
            }
        }

        /// <summary>
        /// Shows HP as a fraction of max, so 300 of 1200 gives 0.25. When max HP is not positive or
        /// HP is negative, the bar stays full.
        /// </summary>
        private void UpdateSlider()
        {
            if (hpSlider == null)
            {
                return;
            }

            if (maxhp > 0 && curhp >= 0)
            {
                float val = curhp / (float)maxhp;
                hpSlider.value = val;

            }
            else
            {
                hpSlider.value = 1;
            }
        }

        /// <summary>
        /// Applies the same world-to-minimap transform OnUpdate uses for the arrow, except that
        /// here any daily fight scene takes the rotated branch.
        /// </summary>
        private void UpdateFlagPosition()
        {
            if (flag == null)
            {
                return;
            }
            if(DailyFightData.BInDailyFightScene())
            {
                Vector3 NowroleNowPosition = Quaternion.Euler(0, 45, 0) * position;
                Vector3 pos = Vector3.zero;
                pos.x = NowroleNowPosition.x * 1.45f;
                pos.y = NowroleNowPosition.z * 1.2f;
                pos.z = 0;
                flag.transform.localPosition = pos;
            }
            else
            {
                Vector3 pos = Vector3.zero;
                pos.x = position.x;
                pos.y = position.z;
                pos.z = 0;
                flag.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// When cantAttack is 1 the fixed sprite is used. Otherwise camp 1 picks one sprite pair
        /// and every other value, including 2 and -1, picks the other pair, with the large variant
        /// for flag 6. Comparing the old camp with the new one leads to the same choice in both
        /// branches.
        /// </summary>
        private void UpdateSprite(int result)
        {
            // Unlike UpdateSlider, this does not check hpSlider, so every unit whose camp is set
            // needs a slider.
            if (cantAttack == 1)
            {
                ((UISprite)hpSlider.foregroundWidget).spriteName = num == 6 ? "dahuangqi" : "xiaohuangqi";
            }
            else
            {
                if (camp == result)
                {
                    if (cantAttack != 1)
                    {
                        if (result == 1)
                        {
                            ((UISprite)hpSlider.foregroundWidget).spriteName = num == 6 ? "dahongqi" : "xiaohongqi";
                        }
                        else if (result == 2)
                        {
                            ((UISprite)hpSlider.foregroundWidget).spriteName = num == 6 ? "dalanqi" : "xiaolanqi";
                        }
                        else
                        {
                            ((UISprite)hpSlider.foregroundWidget).spriteName = num == 6 ? "dalanqi" : "xiaolanqi";
                        }
                    }
                }
                else
                {
                    if (result == 1)
                    {
                        ((UISprite)hpSlider.foregroundWidget).spriteName = num == 6 ? "dahongqi" : "xiaohongqi";
                    }
                    else if (result == 2)
                    {
                        ((UISprite)hpSlider.foregroundWidget).spriteName = num == 6 ? "dalanqi" : "xiaolanqi";
                    }
                    else
                    {
                        ((UISprite)hpSlider.foregroundWidget).spriteName = num == 6 ? "dalanqi" : "xiaolanqi";
                    }
                }
            }

        }

        /// <summary>
        /// Shows or hides the bar and the label, leaving the slot root and the prompt as they are.
        /// </summary>
        public void Active(bool result)
        {
            if (hpSlider != null)
            {
                hpSlider.gameObject.SetActive(result);
            }
            if (flagName != null)
            {
                flagName.gameObject.SetActive(result);
            }
        }
    }
}

/*
 * Map view that shows the current region map and lets the player move between region, nation and
 * world maps, each drawn by a zoomer object held in m_mapzoomer. OnStart finds the child widgets,
 * records the map panel's starting position and clip offset, reads the scene ids that hide the
 * switch buttons and registers for custom message 430. OnShow subscribes to manor, cross-server
 * boss and chariot replies, sends the matching requests, starts a 0.1 second timer that drives the
 * zoomer, and builds the region map. The boss and car replies refill their lists and rebuild the
 * map, and each Setup method loads a texture asynchronously, disposes the old zoomer and creates a
 * new one. The second button moves from region to nation to world and back to region, and
 * OnDestroy undoes the subscriptions and clears references.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor.Interface;
using ZenvaLor;

/// <summary>
/// 世界地图关系
/// </summary>
public class WorldMapPanel : IView
{
	//当前玩家
	ZenvaLor.Interface.IGameSceneObj mPlayer	= null;

	//关闭按钮
	UIButton		m_CloseButton	= null;
    //标题
    UILabel         m_Title         = null;
	//按钮1
	Transform		m_Btn1			= null;
	//按钮2
	Transform		m_Btn2			= null;
	//切换按钮
	UILabel			lb_Btn_2		= null;
	//处理
	Action			Btn_2_Handle	= null;

    /// <summary>
    /// Current zoomer; each Setup call disposes the previous one through ZoomerClean before
    /// creating a replacement, and the timer forwards Update to it.
    /// </summary>
    public MapZoomer m_mapzoomer = null;
    // 地图坐标挂点
    Transform m_mapParent = null;
    // 大地图
    Transform m_mapTrans = null;
    // 小地图
    GameObject m_transSmallMapPad = null;

	//---------------------------------------
	Vector4	originUIpanelPos;
	//---------------------------------------
	List<int>		list_SceneVisited = null;

    //每次添加静态数据时请核实确认
    List<int> mMidNoshowIdList = new List<int>();
    //跨服挑野外boss
    List<CrossServerBossInfo> bossInfoList = new List<CrossServerBossInfo>();
    //运城车car
    List<CarPostion> drivingList = new List<CarPostion>();//正在押车  
    /// <summary>
    /// Both car lists are refilled by GetCarPosition and read only when the region map is rebuilt.
    /// </summary>
    List<CarPostion> notDrivingList = new List<CarPostion>();//不能押车
	//================================================================================	处理
	public	enum	MsgRecvType
	{
		//============================================================
		SC_RESPOND_MAP_VISIT_INFO = 0,	//返回 访问过的地图信息
	};

	public	enum	MsgReqType
	{
		//============================================================
		CS_REQUEST_MAP_VISIT_INFO = 0,	//请求 访问过的地图信息
		CS_REQUEST_MAP_SWITCH_SCENE,	//请求 地图跳转场景
	};

	//================================================================================	构造/析构/初始化/读取
    public WorldMapPanel() 
		: base("WorldMapPanel")
	{
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        uiFlag = 2;
        // The view mask is 1030 by 580, while the background texture is later sized to 1030 by
        // 615.
        Vector3 size = Vector3.zero;
        size.x = 1030;
        size.y = 580;
        maskSize = size;
    }

    /// <summary>
    /// Static, so manor data gathered by ManorGuildNameListen outlives any one panel instance and
    /// is handed to every nation zoomer.
    /// </summary>
    public static Dictionary<int, ManorMapInfo> mMapManorInfoDic = new Dictionary<int, ManorMapInfo>();

    public override void OnStart()
    {
        // Config entries are appended to mMidNoshowIdList, which nothing here clears, so calling
        // OnStart again adds the same ids a second time.
        ReadMidNoShowBtn();
        //按钮
        m_CloseButton = GetChild<UIButton>(@"Framepanel/CloseButton");

        //地图父对象
        m_mapParent = m_UIPrefab.transform.FindChild("MapPanel");
        //地图
        m_mapTrans = m_UIPrefab.transform.FindChild("MapPanel/MapTexture");
        //标题
        m_Title = GetChild<UILabel>(@"Framepanel/Title");
        //游戏按钮1
        m_Btn1 = m_UIPrefab.transform.FindChild("Framepanel/SwitchButton/Button_1");
        //游戏按钮2
        m_Btn2 = m_UIPrefab.transform.FindChild("Framepanel/SwitchButton/Button_2");
        //游戏按钮名字
        lb_Btn_2 = GetChild<UILabel>(@"Framepanel/SwitchButton/Button_2/Label");
        // The small map pad is optional; when it is missing, the texture, hide and show steps that
        // use it are skipped.
        Transform smallmapPad = m_UIPrefab.transform.FindChild("Backpanel/SmallMapPad");
        // 小地图
        if (smallmapPad != null)
        {
            m_transSmallMapPad = smallmapPad.gameObject;
        }

        //玩家指针
        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();

        // 地图位置初始化
        UIPanel uiPanel = m_mapParent.GetComponent<UIPanel>();
        // Holds the map parent's local x and y plus the clip offset x and y, passed to every
        // zoomer as the panel's starting state.
        originUIpanelPos = new Vector4(m_mapParent.localPosition.x, m_mapParent.localPosition.y,
                                        uiPanel.clipOffset.x, uiPanel.clipOffset.y);

        //注册消息
        CustomSystem.RegistCustomCallback(430, MapMsgCallBack);

        // Static back-reference from the zoomer class to this panel, set each time OnStart runs.
        MapZoomer.s_worldMapPanel = this;
    }

    public override void OnTextureLoaded(VarStore store)
    {
        // The store carries the path in slot 0 and the material in slot 1, and it is collected
        // right after both are read.
        string path = store[0] as string;
        Material textureMaterial = store[1] as Material;
        store.Collect();

        // 背景图
        if (path.Contains("Regionmap/background"))
        {
            if (m_transSmallMapPad != null)
            {
                UITexture tex = m_transSmallMapPad.GetComponent<UITexture>();
                if (tex != null)
                {
                    tex.material = textureMaterial;
                    tex.width = 1030;
                    tex.height = 615;
                }
            }
        }
        // 地图本体
        else
        {
            // Only the region map branch checks for a null material; the background path goes to
            // the small map pad at 1030 by 615, any other path to the map texture at 622 by 622.
            if (textureMaterial == null)
            {
                return;
            }
            if (m_mapTrans == null)
            {
                return;
            }
            UITexture tex = m_mapTrans.GetComponent<UITexture>();
            if (tex != null)
            {
                tex.material = textureMaterial;
                tex.width = 622;
                tex.height = 622;
            }
        }
    }

    public override void OnCreate(object arge)
    {
        // Requests the background and then the current region map; the region path ends in the
        // region id, so regionId 3 gives MapTexPath plus Regionmap/3.
        SetTexture(ResourceDefine.MapTexPath + "Regionmap/background");
        // 普通区域地图
        SceneIDComparisionData sceneData = MapConfigManager.GetSceneIDComparisionData();
        if (sceneData != null)
        {
            SetTexture(ResourceDefine.MapTexPath + "Regionmap/" + sceneData.regionId);
        }
    }

	public override void OnShow()
	{
		base.OnShow();
        // Each subscription is followed by the request whose reply it handles, and OnDestroy
        // removes all three subscriptions.
        ManorDataManager.ManorChooseCallBack.AppendCalls(ManorGuildNameListen);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, 2);

        PetSecretSceneData.delegateMapInfoObj.AppendCalls(CrossServerBossInfoCallBack);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CROSS_SECRET_SCENE_ROOM, 1);

        ManorDataManager.ManorWarChariotCallBack.AppendCalls(ManorWarCarCallBack);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, 7, 5);

        // The timer name is the key that OnHide and OnDestroy pass to DestroyTimer; every 0.1
        // seconds it calls Update, which forwards to the zoomer.
        TimerManager.AddTimerRepeat("WorldMapPanel", 0.1f, Update);
        // 请求MVP1.9跨服组队邀请信息
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, 7, 1);

        // Builds the region map at once using whatever boss and car data is already held, and
        // later replies rebuild it.
        OnZoomstart();
    }

    private void CrossServerBossInfoCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        // Reply layout: the field count sits at index 3, then each boss takes a bossId string and
        // a packed coordinate int.
        int startIndex = 3;
        VarList list = args[0] as VarList;
        if (list == null)
        {
            return;
        }
        int fieldCount =list.GetInt(startIndex++);
        if (fieldCount.Equals(0))
        {
            if (bossInfoList != null && bossInfoList.Count > 0)
            {
                bossInfoList.Clear();
            }
        }
        else
        {
            if (bossInfoList.Count > 0)
            {
                bossInfoList.Clear();
            }
            int tempValue = 0;
            // The loop steps by 2 because fieldCount counts fields, two per boss; fieldCount 4
            // reads bossId at 4, position at 5, bossId at 6 and position at 7.
            for (int i = 0; i < fieldCount; i+= 2)
            {
                CrossServerBossInfo bossInfo = new CrossServerBossInfo();
                // bossId
                bossInfo.bossId = list.GetString(startIndex++);
                // 坐标
                tempValue = list.GetInt(startIndex++);
                short x = 0;
                short y = 0;
                // The packed int is split into two shorts in tenths of a unit, so a short of 1234
                // becomes 123.4; the second value is stored as z because the map plane is x and z.
                MathUtils.SplitShort((uint)tempValue, ref x, ref y);
                bossInfo.x = x * 0.1f;
                bossInfo.z = y * 0.1f;
                bossInfoList.Add(bossInfo);
            }
        }
        // Rebuilds the map so the new boss points appear; this also re-requests visited scenes and
        // reloads the region texture.
        OnZoomstart();
    }

    private void ManorWarCarCallBack(params object[] args)
    {
        // Reply layout: result code at index 2, submessage type at 3, and data from 4 onward.
        int startIndex = 2;
        VarList list = args[0] as VarList;
        if (list == null)
        {
            return;
        }
        int result =list.GetInt(startIndex++);
        // Only result 11 is handled, and among its submessages only chariot info changes any state
        // here; every other case does nothing.
        if (result == 11)
        {
            ManorDataManager.ManorWarListenMsg msg =
                (ManorDataManager.ManorWarListenMsg)list.GetInt(startIndex++);
            switch (msg)
            {
                    //更改军机处状态
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_QUERY_ORE_CHARIOT_NUM:
                    break;
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_QUERY_CHARIOT_INFO:
                    GetCarPosition(list, startIndex);
                    break;
                    //发送消息开始破坏
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_BREAK_CHANGE_CHARIOT:
                    break;
                    //发送开始消失信息
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_BREAK_CHARIOT_USE_SKILL:
                    break;
                    //下一辆车来的倒计时
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_RETURN_CHANGE_TIME:
                    break;
                    //发送坍塌消息
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_RETURN_USE_SKILL_TIME:
                    break;
                    //成功破坏
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_USE_SKILL_SUCCESS:
                    break;
                default:
                    break;
            }
        }
    }

    private void GetCarPosition(VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        int currentValue = -1;
        // Both lists are emptied at the start of each reply, so the new data replaces the old.
        drivingList.Clear();
        notDrivingList.Clear();
        //正在押镖的坐标集
        int fieldCount = args.GetInt(index++);
        // Steps by 3 because fieldCount counts three fields per driving car (guild name, packed
        // position, server id); 6 means two cars.
        for (int i = 0; i < fieldCount; i += 3)
        {
            CarPostion carInfo = new CarPostion();
            //车的名字发布镖局的帮派名
            carInfo.guidName = args.GetWideStr(index++);
            currentValue = args.GetInt(index++);
            short x = 0;
            short y = 0;
            MathUtils.SplitShort((uint)currentValue, ref x, ref y);
            carInfo.x = x * 0.1f;
            carInfo.z = y * 0.1f;
            carInfo.serverID = args.GetInt(index++);
            // These lists are cleared at the start of each reply, so repeated replies replace the
            // entries.
            drivingList.Add(carInfo);
        }
        //不在押镖的坐标集
        int tempValue = -1;
        // The non-driving section starts right after the driving entries, and its count is a plain
        // item count with one packed position each, so the loop steps by 1.
        int count = args.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            CarPostion carInfo = new CarPostion();
            tempValue = args.GetInt(index++);
            short x = 0;
            short y = 0;
            MathUtils.SplitShort((uint)tempValue, ref x, ref y);
            carInfo.x = x * 0.1f;
            carInfo.z = y * 0.1f;
            notDrivingList.Add(carInfo);
        }
        // Rebuilds the region map so the new car points are drawn.
        OnZoomstart();
    }

    public override void OnHide()
	{
        // Sends the counterpart of the 7,1 team request made in OnShow, then stops the timer
        // before releasing textures.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, 7, 2);
        base.OnHide();
        TimerManager.DestroyTimer("WorldMapPanel");
        // 销毁贴图
        if (m_transSmallMapPad != null)
        {
            UITexture tex = m_transSmallMapPad.GetComponent<UITexture>();
            if (tex != null)
            {
                // Both the background and the map materials go back through CacheObjects.PopCache
                // when the view hides.
                CacheObjects.PopCache(tex.material);
            }
        }
        if (m_mapTrans != null)
        {
            UITexture tex = m_mapTrans.GetComponent<UITexture>();
            if (tex != null)
            {
                CacheObjects.PopCache(tex.material);
            }
        }
        ZoomerClean();
    }

    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        // Close destroys the view, button 1 has no action, and button 2 runs whichever handler the
        // last map setup stored in Btn_2_Handle.
        if (sender == m_CloseButton.gameObject)
        {
            GUIManager.DestroyView<WorldMapPanel>();
        }
        else if (sender == m_Btn1.gameObject)
        {
        }
        else if (sender == m_Btn2.gameObject)
        {
            if (Btn_2_Handle != null)
            {
                Btn_2_Handle();
            }
        }
    }

    public override void OnDestroy()
    {
        // Removes the same three callbacks OnShow appended, and repeats the 7,2 message and the
        // timer cleanup from OnHide.
        ManorDataManager.ManorChooseCallBack.RemoveCalls(ManorGuildNameListen);

        PetSecretSceneData.delegateMapInfoObj.RemoveCalls(CrossServerBossInfoCallBack);

        ManorDataManager.ManorWarChariotCallBack.RemoveCalls(ManorWarCarCallBack);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TEAM, 7, 2);

        TimerManager.DestroyTimer("WorldMapPanel");
        ZoomerClean();
        CustomSystem.UnRegistCustomCallback(430, MapMsgCallBack);
        mPlayer = null;
        m_CloseButton = null;
        m_Title = null;
        m_Btn1 = null;
        m_Btn2 = null;
        lb_Btn_2 = null;
        Btn_2_Handle = null;
        m_mapzoomer = null;
        m_mapParent = null;
        m_mapTrans = null;
        m_transSmallMapPad = null;
        // The visited list is emptied rather than set to null.
        if (list_SceneVisited != null)
        {
            list_SceneVisited.Clear();
        }
        base.OnDestroy();
    }

    void Update()
    {
        if (m_mapzoomer != null)
        {
            m_mapzoomer.Update();
        }
    }
   
    // 请求访问地图信息 list_MapVisited
    void ReqForVisitedPlaces()
    {
        // 上次记录在此地图数据
        int curNationId = 0;
        // The list is set to null before the request, so VisitedScenes reads null until the reply
        // arrives, and ReturnToNationMap refuses to switch until then.
        mPlayer.QueryPropInt("Nation", ref curNationId);
        list_SceneVisited = null;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MAP,
            (int)MsgReqType.CS_REQUEST_MAP_VISIT_INFO, curNationId);
    }

	// 地图信息返回回调
    void MapMsgCallBack(VarList args)
    {
        // Reply layout: index 1 is the function type, index 2 the message type, and scene ids
        // follow from index 3; a count of 6 gives ids at 3, 4 and 5.
        int count = args.GetCount();
        int funcType = args.GetInt(1);
        if (funcType == 430)
        {
            int msgtype = args.GetInt(2);
            if (msgtype == (int)MsgRecvType.SC_RESPOND_MAP_VISIT_INFO)
            {
                list_SceneVisited = new List<int>();
                list_SceneVisited.Clear();
                // With fewer than four entries the list stays empty but non-null, which still lets
                // ReturnToNationMap go ahead.
                if (count >= 4)
                {
                    for (int i = 3; i < count; i ++ )
                    {
                        list_SceneVisited.Add(args.GetInt(i));
                    }
                }
            }
        }
    }

    public List<int> VisitedScenes { get { return list_SceneVisited; } }

    void OnZoomstart()
    {
        // Without scene data the zoomer is disposed and nothing is shown; otherwise visited scenes
        // are re-requested and the region map is reloaded.
        SceneIDComparisionData sceneData = MapConfigManager.GetSceneIDComparisionData();
        if (sceneData == null)
        {
            ZoomerClean();
            return;
        }
        ReqForVisitedPlaces();
        SetupRegionMapzoomer(sceneData);
    }

    public void OnCallSystemText(IView view, params object[] args)
    {
        // The prompt object comes from the pool and is added only when the passed view is a
        // SystemText.
        PromptType temp = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
        temp.top = false;
        temp.content = TextManager.GetUIString("Region not Opened");
        temp.style = PromptType.Style.OK;
        SystemText _text = view as SystemText;
        if (_text != null)
        {
            _text.AddText(temp);
        }
    }

    public void SetupRegionMapzoomer(SceneIDComparisionData sceneIdData)
    {
        if (sceneIdData == null)
        {
            return;
        }
        // Loading is asynchronous; the callback returns if the view was destroyed before the load
        // finishes.
        ResourceManager.LoadAsset(ResourceDefine.MapTexPath + "Regionmap/" + sceneIdData.regionId, new AssetCallBack(
            delegate(VarStore store )
            {
                // 没有这张地图
                if (store[0] == null)
                {
                    // 请求提示
                    if(!GUIManager.HasView<SystemText>())
                    {
                        // The SystemText view is created if absent, then OnCallSystemText adds the
                        // region-not-opened prompt; in this branch the store is not unloaded.
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                    return;
                }
                if (m_mapParent == null)
                {
                    ResourceManager.UnloadAsset(store);
                    return;
                }

                if (m_transSmallMapPad != null)
                {
                    m_transSmallMapPad.gameObject.SetActive(true);
                }

                // Special battle scenes and the config-listed scene ids hide both buttons;
                // elsewhere button 1 stays hidden and button 2 appears only when the DituChuansong
                // function is unlocked, labelled UI100001 and leading to the nation map.
                if (DailyFightData.BInDailyFightScene() || NationData.BInNationWarFightScene()
                    || SecretManager.CheckIsSecretScene() || CVCWarManager.IsCVCWarScene() 
                    || ManorPointPanel.IsManorScene() || CrossResourceWarManager.IsCrossResourceWarScene())
                {
                    m_Btn1.gameObject.SetActive(false);
                    m_Btn2.gameObject.SetActive(false);
                }
                else if (IsContainMidId(GameSceneManager.sceneID))
                {
                    m_Btn1.gameObject.SetActive(false);
                    m_Btn2.gameObject.SetActive(false);
                }
                else
                {
                    m_Btn1.gameObject.SetActive(false);
                    if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.DituChuansong))
                    {
                        m_Btn2.gameObject.SetActive(true);
                        lb_Btn_2.text = TextManager.GetUIString("UI100001");
                        Btn_2_Handle = ReturnToNationMap;
                    }
                    else
                    {
                        m_Btn2.gameObject.SetActive(false);
                    }
                }
                // 加载地图
                ZoomerClean();
                // By this point the old zoomer is disposed, so the new one is the only zoomer
                // alive.
                Material textureMaterial = store[0] as Material;
                MapProperty mapProperty = MapManager.GetMapProperty(sceneIdData.regionId);

                // 重置map旋转 （非工具挂点导出选）
                Vector3 rotation = Vector3.zero;
                // Only the z rotation comes from config, and it is applied to the parent, so the
                // map texture child turns with it.
                rotation.z = sceneIdData.rotation;
                m_mapParent.localEulerAngles = rotation;

                // The zoomer receives the recorded panel state, so every rebuild starts from the
                // same position and clip offset.
                m_mapzoomer = new RegionMapZoomer(textureMaterial, m_mapParent, m_mapTrans, originUIpanelPos, mapProperty, true);

                // 增加传送点 需区分不同场景
                if (!NationData.BInNationWarFightScene())
                {
                    // In nation-war fight scenes no points are added; elsewhere scene points and
                    // boss points are always added, even when the boss list is empty, and car
                    // points only when their lists hold entries.
                    RegionMapZoomer regionZoomer = m_mapzoomer as RegionMapZoomer;
                    // 增加场景中的关注点
                    if (regionZoomer != null)
                    {
                        regionZoomer.AddSpecialPoints(sceneIdData);
                        if (drivingList.Count > 0)
                        {
                            //addCarSpecialPoints（）车大于0再添加否则不添加
                            regionZoomer.AddCarSpecialPoints(drivingList);
                        }
                        if (notDrivingList.Count > 0)
                        {
                            //增加的车的点大于0不押的镖车
                            regionZoomer.AddNoDriveCarSpecialPoints(notDrivingList);
                        }
                        regionZoomer.AddBossSpecialPoints(bossInfoList);
                    }
                }

                if (sceneIdData != null)
                {
                    m_Title.text = TextManager.GetString(sceneIdData.regionMapName);
                }

                // The store is unloaded only after the material has been handed to the zoomer.
                ResourceManager.UnloadAsset(store);
            }));
    }

    public void SetupNationMapzoomer(int nationId)
    {
        ResourceManager.LoadAsset(ResourceDefine.MapTexPath + "Nationmap/" + "nation_map", new AssetCallBack(
            delegate(VarStore store)
            {
                // 没有这张地图
                if (store[0] == null)
                {
                    return;
                }
                if (m_mapParent == null)
                {
                    ResourceManager.UnloadAsset(store);
                    return;
                }
                if (m_transSmallMapPad != null)
                {
                    // The nation and world maps hide the small map pad that the region map shows.
                    m_transSmallMapPad.gameObject.SetActive(false);
                }
                m_Btn1.gameObject.SetActive(false);
                m_Btn2.gameObject.SetActive(true);
                lb_Btn_2.text = TextManager.GetUIString("UI100002");
                Btn_2_Handle = ReturnToWorldMap;

                // 加载地图
                ZoomerClean();
                Material textureMaterial = store[0] as Material;
                MapProperty mapProperty = MapManager.GetMapProperty("nation_map");
                // The parent's rotation is reset to zero because the region map may have rotated
                // it.
                m_mapParent.localEulerAngles = Vector3.zero;
                // The nation zoomer gets the static manor dictionary, so manor data from earlier
                // replies appears on it.
                m_mapzoomer = new NationMapZoomer(nationId, textureMaterial, m_mapParent, m_mapTrans, originUIpanelPos, mapProperty, mMapManorInfoDic);
                NationSceneIdData nationData = MapConfigManager.GetNationSceneIdData(nationId);
                if (nationData != null)
                {
                    m_Title.text = TextManager.GetString(nationData.nationName);
                }
                ResourceManager.UnloadAsset(store);
            }));
    }

    public void SetupWorldMapzoomer(string worldId)
    {
        ResourceManager.LoadAsset(ResourceDefine.MapTexPath + "Worldmap/" + worldId, new AssetCallBack(
            delegate(VarStore store)
            {
                // 没有这张地图
                if (store[0] == null)
                {
                    return;
                }
                if (m_mapParent == null)
                {
                    ResourceManager.UnloadAsset(store);
                    return;
                }
                if (m_transSmallMapPad != null)
                {
                    m_transSmallMapPad.gameObject.SetActive(false);
                }
                m_Btn1.gameObject.SetActive(false);
                m_Btn2.gameObject.SetActive(true);
                lb_Btn_2.text = TextManager.GetUIString("UI100003");
                Btn_2_Handle = ReturnToCurrentSceneMap;

                // 加载地图
                // 回收地图数据
                ZoomerClean();
                Material textureMaterial = store[0] as Material;
                MapProperty mapProperty = MapManager.GetMapProperty(worldId);
                // Here the texture's own rotation is zeroed; the parent keeps whatever rotation
                // the last setup gave it.
                m_mapTrans.localEulerAngles = Vector3.zero;
                m_mapzoomer = new WorldMapZoomer(textureMaterial, m_mapParent, m_mapTrans, originUIpanelPos, mapProperty);
                // The world map title comes from the map property name, while the other maps take
                // theirs from scene or nation config.
                m_Title.text = TextManager.GetString(mapProperty.mapName);
                ResourceManager.UnloadAsset(store);
            }));
    }

    void ZoomerClean()
    {
        if (m_mapzoomer != null)
        {
            // Dispose runs before the field is cleared, so a replaced zoomer is always disposed.
            m_mapzoomer.Dispose();
            m_mapzoomer = null;
        }
    }

    void ReturnToCurrentSceneMap()
    {
        SceneIDComparisionData sceneData = MapConfigManager.GetSceneIDComparisionData();
        if (sceneData == null)
        {
            ZoomerClean();
            return;
        }
        SetupRegionMapzoomer(sceneData);
    }

    void ReturnToNationMap()
    {
        // Switching needs only that the visited-scene reply has arrived; the list's contents are
        // not checked.
        if (VisitedScenes == null)
        {
            return;
        }
        
        int nationId = -1;
        // A result of -1 means the current scene has no nation; the warning is logged and the
        // region map stays.
        nationId = MapConfigManager.QueryNationIdBySceneId();
        if (nationId != -1)
        {
            SetupNationMapzoomer(nationId);
        }
        else
        {
            LogSystem.LogWarning("curSceneId:", GameSceneManager.sceneID, " can not get NationId");
        }
    }

    void ReturnToWorldMap()
    {
        SetupWorldMapzoomer("world_map");
    }

    void ManorGuildNameListen(params object[] args)
    {
        // Reply layout: the count is at index 3, then four fields per manor: origin id, guild
        // name, copy id and grade.
        int start = 3;
        VarList list = args[0] as VarList;
        if (list == null)
        {
            return;
        }
        int count =list.GetInt(start++);
        for (int i = 0; i < count; i++)
        {
            ManorMapInfo manInfo = new ManorMapInfo();
            manInfo.OriginId =list.GetInt(start++);
            manInfo.GuildName =list.GetWideStr(start++);
            manInfo.CopyId =list.GetInt(start++);//该地图复制
            manInfo.ManorGrade =list.GetInt(start++);
            // An existing origin id is overwritten, so the latest reply wins, and ids missing from
            // a reply keep their old entries.
            if (!mMapManorInfoDic.ContainsKey(manInfo.OriginId))
            {

                mMapManorInfoDic.Add(manInfo.OriginId, manInfo);
            }
            else
            {
                mMapManorInfoDic[manInfo.OriginId] = manInfo;
            }
        }
    }

    void ReadMidNoShowBtn()
    {
        // The config value is comma-separated; "101,205" appends 101 and 205, each passed to
        // IntParse with 0 as its second argument.
        string midNoshow = GameConfigManager.GetConfigDataById("MidSceneId_NoShowBtn");
        string[] midStr = UtilTools.Split(midNoshow, ',');
        for (int i = 0; i < midStr.Length; i++)
        {
            mMidNoshowIdList.Add(UtilTools.IntParse(midStr[i], 0));
        }
    }

    bool IsContainMidId(int fId)
    {
        if (mMidNoshowIdList.Contains(fId))
        {
            return true;
        }
        return false;
    }

    //运城车
    public class CarPostion
    {
        //车的名字发布镖局的帮派名
        public string guidName = string.Empty;
        /// <summary>
        /// A value of -1 marks a field that no reply has set; non-driving cars keep the default
        /// name and server id.
        /// </summary>
        public float x = -1.0f;
        public float z = -1.0f;
        public int serverID = -1;
    }
    //跨服野外boss
    public class CrossServerBossInfo
    {
        /// <summary>
        /// The coordinates use the same tenths scaling as the car positions, with the second packed
        /// value stored as z.
        /// </summary>
        public string bossId;
        public float x;
        public float z;
    }
}

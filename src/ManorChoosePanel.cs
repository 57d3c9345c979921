/*
 * Shows a zoomable manor map that starts on the world map and switches to a nation map on request,
 * marked with the guild that holds each manor. OnStart caches the child widgets and records the
 * map panel's starting position. OnShow registers ManorGuildNameListen on
 * ManorDataManager.ManorChooseCallBack, asks the server for map info and starts a 0.1-second timer
 * that drives the active zoomer. When the reply arrives, the listener fills the static mMapInfoDic
 * and rebuilds the world map. The nation buttons then swap in a nation map built from that
 * dictionary. OnDestroy undoes all of this.
 */
using UnityEngine;
using System.Collections.Generic;
using SysUtils;

public class ManorChoosePanel :IView
{
    /// <summary>
    /// Passed to SetupNationMapzoomer; the values match the role nation ids 1 and 2 that OnShow
    /// compares.
    /// </summary>
    private const int QI_ID = 1;
    private const int CHU_ID = 2;

    GameObject mCloseBtn;

    Transform m_mapParent;

    /// <summary>
    /// 地图
    /// </summary>
    Transform m_mapTrans;

    /// <summary>
    /// origin data
    /// </summary>
    Vector4 originUIpanelPos;
    UISprite backBtn;
    UISprite mQiBtn;
    UISprite mChuBtn;
    GameObject m_transSmallMapPad;
    UILabel mManorInfo;
    GameObject mExitBtn;
    /// <summary>
    /// Static, so entries outlive a single panel instance until OnDestroy clears it; keyed by
    /// OriginId, and a later entry with the same key replaces the earlier one.
    /// </summary>
    public static Dictionary<int, ManorMapInfo> mMapInfoDic = new Dictionary<int, ManorMapInfo>();

    public ManorChoosePanel()
        : base("ManorChoosePanel")
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;

        // here you can set the modle panel pixel size
        Vector3 sp3 = Vector3.zero;
        sp3.x = 1620;
        sp3.y = 769;

        // Size of the modal mask in pixels, 1620 x 769; z stays 0.
        maskSize = sp3;
    }

    public override void OnTextureLoaded(VarStore store)
    {
    }

    public override void OnCreate(object arge)
    {
        // The background texture is always requested; the region texture below is added only when
        // comparison data for the current scene exists.
        SetTexture(ResourceDefine.MapTexPath + "Regionmap/background");

        SceneIDComparisionData data = MapConfigManager.GetSceneIDComparisionData();
        if (data != null)
        {
            SetTexture(ResourceDefine.MapTexPath + "Regionmap/" + data.regionId);
        }
       
    }

    public override void OnStart()
    {
        mCloseBtn = GetChild("Framepanel/CloseButton");

        m_mapParent = m_UIPrefab.transform.FindChild("MapPanel");
        m_mapTrans = m_UIPrefab.transform.FindChild("MapPanel/MapTexture");

        UIPanel uiPanel = m_mapParent.GetComponent<UIPanel>();
        // Packs the map panel's local x and y into x and y and its clip offset into z and w. It is
        // captured once here, so every zoomer built later starts from the same baseline.
        originUIpanelPos = new Vector4(m_mapParent.localPosition.x,
               m_mapParent.localPosition.y,
               uiPanel.clipOffset.x,
               uiPanel.clipOffset.y);

        mQiBtn = GetChild<UISprite>("MapPanel/QiBtn");
        mChuBtn = GetChild<UISprite>("MapPanel/ChuBtn");
        backBtn = GetChild<UISprite>("MapPanel/BackBtn");
        // The back button is hidden until a nation map is shown, because it only leads back to the
        // world map.
        SetBackBtnState(false);
        mManorInfo = GetChild<UILabel>("Backpanel/infoPanel/info");
        mManorInfo.text = UILabel.ForceBR(TextManager.GetUIString("UIGuildWar003"));
        mExitBtn = GetChild("Backpanel/ExitBtn");
        // Hidden by default; OnShow reveals it only in ManorWar scene mode.
        mExitBtn.gameObject.SetActive(false);

        Transform trans = m_UIPrefab.transform.FindChild("Backpanel/SmallMapPad");
        // The small map pad is optional and stays null when the prefab lacks it.
        if (trans != null)
        {
            m_transSmallMapPad = trans.gameObject;
        }
    }

    public override void OnShow()
    {
        if (GameSceneManager.mode == SceneMode.ManorWar)
        {
            mExitBtn.gameObject.SetActive(true);
        }
        // Registered before the query is sent so that the reply, routed through
        // ManorDataManager.ManorListen, reaches this panel; it is removed only in OnDestroy.
        ManorDataManager.ManorChooseCallBack.AppendCalls(ManorGuildNameListen);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, new object[] { (int)ManorDataManager.ManorMsgType.CS_GUILD_RES_BATTLE_QUERY_MAP_INFO_PREPARE });
        // The timer name is the key that OnDestroy uses to stop this timer.
        TimerManager.AddTimerRepeat("ManorChoosePanel", 0.1f, Update);
        // -1 marks a missing role and leads to the warning below. Nation 1 highlights the Qi
        // button, nation 2 highlights the Chu button, and any other value leaves both sprites
        // unchanged.
        int nationId = -1;
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole != null)
        {
            nationId = mRole.Nation;
        }
        if (nationId != -1)
        {
            if (nationId == 2)
            {
                mChuBtn.spriteName = "btn_queding_up";
                mQiBtn.spriteName = "btn_queding_shixiao";
            }
            else if (nationId == 1)
            {
                mChuBtn.spriteName = "btn_queding_shixiao";
                mQiBtn.spriteName = "btn_queding_up";
            }
        }
        else
        {
            LogSystem.LogWarning("curSceneId:", GameSceneManager.sceneID, " can not get NationId");
        }

    }

    private void SetBackBtnState(bool bShow)
    {
        if (backBtn != null)
        {
            backBtn.gameObject.SetActive(bShow);
        }
    }


    public void SetupWorldMapzoomer(string worldId)
    {
        string path = ResourceDefine.MapTexPath + "Worldmap/" + worldId;
        // The load is asynchronous. A null asset aborts quietly. A null m_mapParent means
        // OnDestroy has already run, so the asset is only released. Otherwise the old zoomer is
        // disposed before the new one is built, and the asset is released afterwards.
        ResourceManager.LoadAsset(path, (VarStore store) =>
        {
            if (store[0] == null)
            {
                return;
            }
            if (m_mapParent == null)
            {
                ResourceManager.UnloadAsset(store);
                return;
            }

            SetBackBtnState(false);
            ZoomerClean();

            Material material = store[0] as Material;
            MapProperty mapProperty = MapManager.GetMapProperty(worldId);

            // Resets the map texture's rotation. The nation setup resets the parent's rotation
            // instead.
            m_mapTrans.localEulerAngles = Vector3.zero;

            m_mapzoomer = new WorldMapZoomer(material, m_mapParent, m_mapTrans, originUIpanelPos, mapProperty);
            ResourceManager.UnloadAsset(store);
        });
    }

    /// <summary>
    /// Called by the repeating timer every 0.1 s and does nothing until a zoomer exists.
    /// </summary>
    private void Update()
    {
        if (m_mapzoomer != null)
        {
            m_mapzoomer.Update();
        }
    }

    /// <summary>
    /// Close returns to the previous view and destroys this panel. The nation buttons load the
    /// nation map. Exit asks the server to leave the scene. Back rebuilds the world map.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        //请求显示界面
        if (sender == mCloseBtn)
        {
            GUIBackManager.ShowBack();
            GUIManager.DestroyView("ManorChoosePanel");

        }
        else if (sender == mChuBtn.gameObject)
        {
            SetChuNationMap();
        }
        else if (sender == mQiBtn.gameObject)
        {
            SetQiNationMap();
            
        }
        else if (sender == mExitBtn.gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, new object[] { (int)ManorDataManager.ManorMsgType.LEAVE_SCENE });
        }
        else if (sender.Equals(backBtn.gameObject))
        {
            SetupWorldMapzoomer("world_map");
        }
    }

    public override void OnHide()
    {
        
    }

    public override void OnDestroy()
    {
        ManorDataManager.ManorChooseCallBack.RemoveCalls(ManorGuildNameListen);
        mCloseBtn = null;
        m_mapParent = null;
        m_mapTrans = null;
        mQiBtn = null;
        mChuBtn = null;
        m_transSmallMapPad = null;
        backBtn = null;
        // Clears the static dictionary so the next panel starts empty until the server replies
        // again.
        mMapInfoDic.Clear();
        TimerManager.DestroyTimer("ManorChoosePanel");
        // The timer is stopped before the zoomer is disposed and set to null.
        ZoomerClean();
    }



    private void ChangeNation(UISprite Nation)
    {
        
    }

    private void SetQiNationMap()
    {
        // The chosen nation's button gets "btn_queding_up" and the other gets
        // "btn_queding_shixiao", the same pairing OnShow uses.
        mChuBtn.spriteName = "btn_queding_shixiao";
        mQiBtn.spriteName = "btn_queding_up";
        SetupNationMapzoomer(QI_ID);
    }

    private void SetChuNationMap()
    {
        mChuBtn.spriteName = "btn_queding_up";
        mQiBtn.spriteName = "btn_queding_shixiao";
        SetupNationMapzoomer(CHU_ID);
    }

    private MapZoomer m_mapzoomer;

    /// <summary>
    /// Disposes and clears the current zoomer; a second call finds null and does nothing.
    /// </summary>
    void ZoomerClean()
    {
        if (m_mapzoomer != null)
        {
            m_mapzoomer.Dispose();
            m_mapzoomer = null;
        }
    }

    /// <summary>
    /// Always loads the same "nation_map" asset whatever the nation. nationId and the current
    /// mMapInfoDic go to ManorNationMapCreater, which uses the same early exits as the world map
    /// setup. The back button is shown here.
    /// </summary>
    public void SetupNationMapzoomer(int nationId)
    {
        string path = ResourceDefine.MapTexPath + "Nationmap/" + "nation_map";
        ResourceManager.LoadAsset(path, (VarStore args) =>
        {
            if (args[0] == null)
            {
                return;
            }
            if (m_mapParent == null)
            {
                ResourceManager.UnloadAsset(args);
                return;
            }
            SetBackBtnState(true);
            ZoomerClean();


            Material material = args[0] as Material;
            MapProperty mapProperty = MapManager.GetMapProperty("nation_map");

            m_mapParent.localEulerAngles = Vector3.zero;

            //let m_mapTrans contain all guildName infos,nationId is current choosed nation
            m_mapzoomer = new ManorNationMapCreater(mMapInfoDic, nationId, material, m_mapParent, m_mapTrans, originUIpanelPos, mapProperty);
            ResourceManager.UnloadAsset(args);
        });
    }

    private void ManorGuildNameListen(params object[] args)
    {
        // Index 2 of the VarList holds the type that ManorListen already read, so the entry count
        // sits at 3. Each entry then takes four slots. For example, a count of 2 reads entries
        // from indices 4–7 and 8–11.
        int ioffset = 3;
        VarList vl = args[0] as VarList;
        if (vl == null)
        {
            return;
        }
        int QiChuNum = vl.GetInt(ioffset++);
        for (int i = 0; i < QiChuNum; i++)
        {
            ManorMapInfo unit = new ManorMapInfo();
            unit.OriginId = vl.GetInt(ioffset++);
            unit.GuildName = vl.GetWideStr(ioffset++);
            unit.CopyId = vl.GetInt(ioffset++);
            unit.ManorGrade = vl.GetInt(ioffset++);
            if (!mMapInfoDic.ContainsKey(unit.OriginId))
            {
                mMapInfoDic.Add(unit.OriginId, unit);
            }
            else
            {
                mMapInfoDic[unit.OriginId] = unit;
            }
        }
        //set to snpan world map,refresh it
        SetupWorldMapzoomer("world_map");
    }
}

/// <summary>
/// Holds one manor's entry from the server reply, keyed in mMapInfoDic by OriginId.
/// </summary>
public class ManorMapInfo
{
    public int OriginId;
    public string GuildName = string.Empty;
    public int CopyId;
    public int ManorGrade;
}

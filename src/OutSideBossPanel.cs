/*
 * Shows a view that lists field-boss scenes and the bosses of the selected scene. OnCreate
 * requests both XML tables, and OnConfigLoaded routes each table to the config by its path. OnShow
 * reads the player's Nation and calls LoadBossData, which filters the scene IDs, sorts them by
 * level, fills the grid and selects the first row. Selecting a row builds the boss and reward
 * lists, then setRightInfo shows the boss at m_index and loads its model asynchronously for
 * OnLoadBossModeComplete to place. The Go button runs ClickGotoHandle, whose checks end in a tip
 * or in a prompt that leads to a paid transfer or to cross-scene pathfinding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 野外BOSS
/// </summary>
public class OutSideBossPanel : IView
{
    private UIButton m_closeBtn;
    private UIButton m_leftBtn;
    private UIButton m_rightBtn;
    private UILabel m_bossInfo;
    private UITexture m_bossBg;
    private UISprite m_selectFrame;
    private UIButton m_helpTip;
    #region 新加
    /// <summary>
    /// 奖励lable
    /// </summary>
    private UILabel m_rewardLb;
    private UIPanel m_rewardPanel;
    /// <summary>
    /// Captured in OnStart before any scrolling, so setRightInfo can put the reward panel back at
    /// its start.
    /// </summary>
    private Vector3 PanelPos = Vector3.zero;
    /// <summary>
    /// Position of the shown boss within m_bossNameList and m_rewardList; the left and right
    /// buttons move it.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Boss ID strings of the selected scene, in table order; m_rewardList runs parallel to it.
    /// </summary>
    private List<string> m_bossNameList = new List<string>();
    private List<string> m_rewardList = new List<string>();
    #endregion
    /// <summary>
    /// 地图表格
    /// </summary>
    private UIGrid m_Map_Grid;
    /// <summary>
    /// The boss model now shown; OnLoadBossModeComplete destroys it and replaces it when a new
    /// model arrives.
    /// </summary>
    private GameObject model;
    /// <summary>
    /// 奖励数目限制
    /// </summary>
    private const int REWARNUM = 6;
    public const int NUMLIMIT = 5;
    //地图相关
    private List<MapBossInfo> m_mapBossInfo = new List<MapBossInfo>();
    /// <summary>
    /// Row index into m_mapBossInfo; -1 means no row is selected yet.
    /// </summary>
    private int m_selectIndex = -1;
    /// <summary>
    /// Own config instance, empty until OnConfigLoaded has fed it both tables.
    /// </summary>
    OutSideBossCfg outSideBossCfg = new OutSideBossCfg();
    public static bool hasOutsideBoss = true;
    public GameObject Model
    {
        get
        {
            return model;
        }
    }
    public OutSideBossPanel()
        : base("OutSideBossPanel")
    {
        bBlur = true;
        bAdaptUIZ = true;
        uiFlag = UIFLAG.FLAG_HIDE_SCENE;
        isHideMainView = true;
        bEarlyZ = true;
        Vector3 size = new Vector3();
        size.x = 1030f;
        size.y = 590f;
        maskSize = size;

    }

    /// <summary>
    /// Resolves child widgets and binds the grid callbacks: OnUpdateDataRow fills each row and
    /// ClickSubItem handles clicks inside rows. The selection frame stays hidden until a row is
    /// selected.
    /// </summary>
    public override void OnStart()
    {
        m_closeBtn = GetChild<UIButton>("CloseBtn");
        m_leftBtn = GetChild<UIButton>("Bg/BossBg/LeftBtn");
        m_rightBtn = GetChild<UIButton>("Bg/BossBg/RightBtn");
        m_bossInfo = GetChild<UILabel>("Bg/BossBg/NameBg/BossName");
        m_helpTip = GetChild<UIButton>("Bg/Killtip/HelpBtn");
        m_selectFrame = GetChild<UISprite>("Bg/MapBg/MapScroll/Grid/SelectFrame");
        m_selectFrame.gameObject.SetActive(false);

        m_bossBg = GetChild<UITexture>("Bg/BossBg/BossBg");
        UtilTools.SetMainTexture(m_bossBg, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/yewaibossdi"));
        m_rewardLb = GetChild<UILabel>("Bg/RewardBg/panel/content");
        m_rewardPanel = GetChild<UIPanel>("Bg/RewardBg/panel");
        PanelPos = m_rewardPanel.transform.localPosition;
        m_Map_Grid = GetChild<UIGrid>("Bg/MapBg/MapScroll/Grid");
        m_Map_Grid.enabled = true;
        m_Map_Grid.BindCustomCallBack(OnUpdateDataRow);
        m_Map_Grid.fnonClickSubItem = ClickSubItem;
        m_Map_Grid.StartCustom();
        
        // The list is rebuilt by LoadBossData each time the view is shown.
        m_mapBossInfo.Clear();
       
    }
    public override void OnCreate(object arge)
    {
        // Both tables come back through OnConfigLoaded, and each is identified by its path.
        SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath, "OutsideBossPos"));
        SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath, "OutsideBoss"));
        
    }
    public override void OnConfigLoaded(VarStore store)
    {
        string strPath = store[0] as string;
        TextAsset asset = store[1] as TextAsset;
        // Both entries are read into locals before the store is collected.
        store.Collect();

        if (asset != null)
        {
            // The Pos test must come first because "OutsideBossPos" also contains "OutsideBoss";
            // in the other order the position table would be parsed as the boss table.
            if (strPath.Contains("OutsideBossPos"))
            {
                outSideBossCfg.InitOutsideBossPos(asset.bytes);
            }
            else if (strPath.Contains("OutsideBoss"))
            {
                outSideBossCfg.InitOutsideBoss(asset.bytes);
            }
           

        }
       
    }
    public void ClickSubItem(UIGridItem item, GameObject subItem)
    {
        int _index = item.GetIndex();
        // "GoBtn" starts travel, and names starting with "Item" select the row; any other sub-item
        // name needs at least four characters for the Substring check.
        if (subItem.name == "GoBtn")
        {
            ClickGotoHandle(_index);
        }
        else if (subItem.name.Substring(0, 4) == "Item")
        {
            // Clicking the row that is already selected does nothing, so the boss carousel is not
            // reset.
            if (m_selectIndex == _index)
            {
                return;
            }
           
            if (m_mapBossInfo == null)
            { return; }
            // An index past the end of m_mapBossInfo is ignored.
            if (m_mapBossInfo.Count < _index + 1)
            {
                return;
            }
            m_selectIndex = _index;
            getRightInfo();
        }
    }
    private void getRightInfo()
    {
        // The frame is re-parented onto the row object named "Item" plus the index, so it follows
        // that row.
        GameObject frButton = GetChild("Bg/MapBg/MapScroll/Grid/Item" + m_selectIndex);
        if (frButton != null)
        {
            m_selectFrame.transform.parent = frButton.transform;
            m_selectFrame.transform.localPosition = Vector3.zero;
            m_selectFrame.gameObject.SetActive(true);

        }
        // An unknown scene leaves the right-hand display as it was. For a scene with bosses
        // "101,102,103", three names and three reward texts are built, m_index becomes 0, the left
        // button is hidden and the right button is shown.
        m_bossNameList = outSideBossCfg.GetBossDataByID(m_mapBossInfo[m_selectIndex].ID);
        if (m_bossNameList == null)
        { return; }

        if (m_rewardList == null) { return; }
        m_rewardList.Clear();
        for (int i = 0; i < m_bossNameList.Count; i++)
        {
            m_rewardList.Add(TextManager.GetPropsString(m_bossNameList[i]));
        }
        m_index = 0;
        m_leftBtn.gameObject.SetActive(false);
        // The right button is shown only when the scene has more than one boss.
        if (m_bossNameList.Count <= 1)
        {
            m_rightBtn.gameObject.SetActive(false);

        }
        else
        {
            m_rightBtn.gameObject.SetActive(true);

        }
        setRightInfo();
    }
    private void setRightInfo()
    {
        // Returns without change if m_index is outside either list.
        if (m_bossNameList == null || m_bossNameList.Count < m_index + 1)
        {
            return;

        }
        if (m_rewardList == null || m_rewardList.Count < m_index + 1)
        { return; }
        string name = TextManager.GetNameString(m_bossNameList[m_index]);
        string level = NPCManager.GetObjectLevel(m_bossNameList[m_index]).ToString();
        // Chinese and Taiwanese text put the level before the UI17006 string, and other languages
        // put it after: level 40 gives "Name(40" + s + ")" or "Name(" + s + "40)".
        if (Language.LanguageVersion == Language.LanguageType.China || Language.LanguageVersion == Language.LanguageType.Taiwan)
        {
            m_bossInfo.text = name + "(" + level + TextManager.GetString("UI17006") + ")";
        }
        else
        {
            m_bossInfo.text = name + "(" + TextManager.GetString("UI17006") + level + ")";
        }

        // Resets position and clip offset, and also the SpringPanel target if there is one, so a
        // running spring does not drag the list back to the old scroll position.
        m_rewardPanel.transform.localPosition = PanelPos;
        m_rewardPanel.clipOffset = Vector3.zero;
        if (m_rewardPanel.GetComponent<SpringPanel>() != null)
        {

            m_rewardPanel.GetComponent<SpringPanel>().target.y = PanelPos.y;
        }
        m_rewardLb.text = UILabel.ForceBR(m_rewardList[m_index]);

        MODEL_Z = 800f;
        // info is null when the boss has no position row; the load callback then returns without
        // placing the model.
        OutSideBossCfg.BossPosInfo info = outSideBossCfg.GetBossPosDataByID(m_bossNameList[m_index]);
        string resouce = NPCManager.GetObjectResouce(m_bossNameList[m_index]);
        // With no resource name, no load starts and the previous model stays on screen.
        if (string.IsNullOrEmpty(resouce))
            return;

        // info and resouce are passed as extra arguments and arrive in the callback as args[0] and
        // args[1].
        ResourceManager.LoadModel(
             UtilTools.StringBuilder(string.Empty, resouce)
            , resouce
            , OnLoadBossModeComplete
            , true
            , info,resouce);
    }

    void OnLoadBossModeComplete(GameObject go, params object[] args)
    {
        // Exactly two extra arguments are expected, matching the LoadModel call in setRightInfo.
        if (args == null || args.Length != 2)
        {
            return;
        }
        OutSideBossCfg.BossPosInfo info = args[0] as OutSideBossCfg.BossPosInfo;
        string name = args[1] as string;
        if (info == null)
        {
            return;
        }
        if (go != null && !string.IsNullOrEmpty(name))
        {
            if (model != null)
            {
                DestroyUtils.GameDestory(model);
            }

            model = go;
            model.name = name;
            // The model's own x scale is taken before re-parenting; a value below 0.01 counts as
            // 1, so the scaleFactor division below never uses a near-zero divisor.
            float objScale = model.transform.localScale.x;
            if (objScale < 0.01f)
            {
                objScale = 1;
            }
            model.transform.parent = m_bossBg.transform;
            Vector3 pos = Vector3.zero;
            pos.x = info.Px;
            pos.y = info.Py;
            // The table gives only x and y; z is always -400.
            pos.z = -400f;
            model.transform.localPosition = pos;
            // A Scale of 0, which comes from a missing attribute, gives a zero-size model.
            model.transform.localScale = Vector3.one * info.Scale;
            model.transform.localRotation = Quaternion.Euler(info.Rx, info.Ry, 0.0f);

            AnimationProxy anim = model.GetComponent<AnimationProxy>();
            Instance.Get<ActionControl>().DoAction(anim, ActionName.AC_STAND, string.Empty, null);
            UtilTools.ChangeShader(model);
            Instance.Get<LightShaderConst>().SetLightConst(4);
            // Model world scale over its original scale: an m00 of 0.5 with an original scale of 1
            // gives 0.5, and this factor is applied to the particles.
            float scaleFactor = Mathf.Abs(model.transform.localToWorldMatrix.m00) / objScale;
            NGUITools.AdjustParticlesToUI(model, scaleFactor);
            // Effects that finish loading later get the same particle scale and render queue
            // through LoadModelComplete, which uses the captured scaleFactor.
            ModelLoadEffect[] effects = model.GetComponentsInChildren<ModelLoadEffect>(true);
            if (effects != null && effects.Length > 0)
            {
                for (int i = 0; i < effects.Length; ++i)
                {
                    effects[i].LoadModelComplete = (effect) =>
                    {
                        if (effect)
                        {
                            NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                            UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                        }
                    };
                }
            }
            UtilTools.SetLayer(model, LayerMask.NameToLayer("UIEffect"));
            UtilTools.SetModelEffectRenderQueneByUI(model, 1);
            model.SetActive(true);
        }
    }

    /// <summary>
    /// Grid callback for each row; mScripts[0], [1] and [2] must be the name, level and boss-count
    /// labels. The selection frame is placed again because rows can be rebuilt, and it is hidden if
    /// no row object exists for m_selectIndex.
    /// </summary>
    public void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        GameObject frButton = GetChild("Bg/MapBg/MapScroll/Grid/Item" + m_selectIndex);
        if (frButton == null)
        {
            m_selectFrame.gameObject.SetActive(false);
        }
        else
        {
            m_selectFrame.transform.parent = frButton.transform;
            m_selectFrame.transform.localPosition = Vector3.zero;
            m_selectFrame.gameObject.SetActive(true);

        }

        MapBossInfo info = item.oData as MapBossInfo;
        UILabel name = item.mScripts[0] as UILabel;
        UILabel level = item.mScripts[1] as UILabel;
        UILabel numLabel = item.mScripts[2] as UILabel;
        // Scene 305 looks up "scene_name_305".
        string key = "scene_name_" + info.ID.ToString();
        name.text = TextManager.GetSysString(key);
        if (Language.LanguageVersion == Language.LanguageType.China || Language.LanguageVersion == Language.LanguageType.Taiwan)
        {
            level.text = info.level.ToString() + TextManager.GetString("UI17006");

        }
        else
        {
            level.text = TextManager.GetString("UI17006") + info.level.ToString();
        }
        numLabel.text = TextManager.GetString("OutsideBoss03", info.num.ToString());

    }
    /// <summary>
    /// 获取首领数据
    /// </summary>
    /// <param name="iNation"></param>
    public void LoadBossData(int iNation)
    {
        // Rebuilds the row list from every scene ID in the config.
        List<string> bossList = outSideBossCfg.GetOutsideBossList();
        if (bossList != null)
        {
            if (m_mapBossInfo == null)
            {
                m_mapBossInfo = new List<MapBossInfo>();
            }
            
            m_mapBossInfo.Clear();
            for (int i = 0; i < bossList.Count; i++)
            {
                if (string.IsNullOrEmpty(bossList[i]))
                    continue;

                // Empty keys are skipped above; int.Parse throws on any other non-numeric key.
                int scencID = int.Parse(bossList[i]);
                // IDs from 300 to 499 are always listed. Any other ID is listed only when ID / 50
                // equals iNation - 1: for nation 3, ID 120 gives 120 / 50 = 2 and is kept.
                if (scencID >= 300 && scencID < 500)//首领场景
                {
                    MapBossInfo info = new MapBossInfo();
                    info.ID = scencID;
                    info.level = outSideBossCfg.GetSceneLvByID(info.ID);
                    List<string> bosses = outSideBossCfg.GetBossDataByID(info.ID);
                    // num is the count of comma-separated boss IDs, or 0 for an unknown scene.
                    info.num = bosses == null ? 0 : bosses.Count;
                    m_mapBossInfo.Add(info);

                }
                else if (scencID / 50 == iNation - 1) //只放本国场景
                {
                    MapBossInfo info = new MapBossInfo();
                    info.ID = scencID;
                    info.level = outSideBossCfg.GetSceneLvByID(info.ID);
                    List<string> bosses = outSideBossCfg.GetBossDataByID(info.ID);
                    info.num = bosses == null ? 0 : bosses.Count;
                    m_mapBossInfo.Add(info);

                }

            }
           
                // Sorted by orderByLevel: highest level first.
                m_mapBossInfo.Sort(orderByLevel);

           
           
        }

        
        // Runs even when bossList is null; setGridData clears the grid when there are no rows.
        setGridData();
    }
    private void setGridData()
    {
        List<object> list = new List<object>();
        if (m_mapBossInfo == null || m_mapBossInfo.Count == 0)
        {
            m_Map_Grid.ClearCustomGrid();
            return;
        }
        for (int i = 0; i < m_mapBossInfo.Count; i++)
        {
            list.Add(m_mapBossInfo[i]);
        }
        m_Map_Grid.AddCustomDataList(list);
        // Each load selects the first row and shows its bosses.
        m_selectIndex = 0;
        getRightInfo();
        
    }

    class MapBossInfo
    {
        public int ID;
        public int num;
        public int level;//等级
        public int TPenable = 0;//0不允许1允许传送
    }
    /// <summary>
    /// Higher level sorts first; at equal level, the lower ID sorts first. (60, 310) comes before
    /// (50, 305), and (50, 305) comes before (50, 320).
    /// </summary>
    private int orderByLevel(MapBossInfo a, MapBossInfo b)
    {
        if (a.level > b.level)
        { return -1; }
        else if (a.level < b.level)
        {
            return 1;
        }
        else
        {
            if (a.ID > b.ID)
            { return 1; }
            else if (a.ID < b.ID)
            { return -1; }
            else
                return 0;
        }
    }
    public enum OpenOrEnter
    {
        CS_SUBMSG_QUERY_BOSS_IN_SCENE = 1,
        CS_SUBMSG_UPDATE_BOSS_NOTIFY = 2,
    }
    public override void OnShow()
    {
        base.OnShow();

        // Nation stays 1 when there is no role, no data object, or no Nation property.
        int nation = 1;
        if (ObjectManager.mRole != null)
        {
            ZenvaLor.Interface.IGameSceneObj role = ObjectManager.mRole.mDataObject;
            if (role != null)
            {
                role.QueryPropInt("Nation", ref nation);

            }


        }
        LoadBossData(nation);
    }

    public override void OnDestroy()
    {
        m_closeBtn = null;
        m_leftBtn = null;
        m_rightBtn = null;
        m_bossInfo = null;
        m_Map_Grid = null;
        m_selectFrame = null;
        model = null;
        m_bossBg = null;
        m_helpTip = null;
        base.OnDestroy();
    }
    /// <summary>
    /// 跳转，寻路
    /// </summary>
    /// <param name="_index"></param>
    private void ClickGotoHandle(int _index)
    {
        // Checks run in order: role present, role level, current scene known, not already in the
        // target, current scene in the home nation, target in the home nation, TPenable, transfer
        // validity and fight state. The first check that fails shows a tip or a pathfinding prompt
        // and returns.
        if (ObjectManager.mRole == null)
        {
            return;
        }

        // A role at level 45 and a scene needing level 50 shows OutsideBoss09 with 50.
        if (ObjectManager.mRole.mLevel < m_mapBossInfo[_index].level)
        {
            SystemText.ShowMsgTips(TextManager.GetString("OutsideBoss09", m_mapBossInfo[_index].level), PromptType.Style.OK);
            return;
        }

        // The current scene must map to nation data; otherwise the method logs a warning and does
        // nothing.
        NationSceneIdData.Data sceneIdData = MapConfigManager.GetSceneDataById(GameSceneManager.sceneID);
        if (null == sceneIdData)
        {
            LogSystem.LogWarning("cur sceneId dose not belong to any nation:", GameSceneManager.sceneID);
            return;
        }

        if (m_mapBossInfo[_index].ID == GameSceneManager.sceneID)
        {
            SystemText.ShowMsgTips(TextManager.GetString("OutsideBoss08"), PromptType.Style.OK);
            return;
        }

       
        
        if (ObjectManager.mRole == null)
        {
            return;
        }
        int targetSenceNationID = MapConfigManager.QueryNationIdBySceneId(GameSceneManager.sceneID);
        bool isCurSceneNationHome = targetSenceNationID == ObjectManager.mRole.Nation ? true : false;
        // Outside the home nation, the prompt offers pathfinding only.
        if (!isCurSceneNationHome)
        {
            string title = TextManager.GetUIString("UI100006");
            string content = TextManager.GetUIString("UI100007");
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.layer = (int)(MsgLayer.ALWAYS);
            prompt.title = title;
            prompt.content = content;
            prompt.style = PromptType.Style.CANCEL;
            prompt.callback_ok = ConfirmAutoCrossFindPath;
            prompt.okParam = m_mapBossInfo[_index].ID;
            GUIManager.ShowView<SystemPrompt>(prompt);
            return;
        }

        //如果目标场景不属于本国的数据
        int targetSceneNationID = MapConfigManager.QueryNationIdBySceneId(m_mapBossInfo[_index].ID);
        bool isTargetSceneHome = targetSceneNationID == ObjectManager.mRole.Nation ? true : false;
        if (!isTargetSceneHome)
        {
            string title = TextManager.GetUIString("UI100006");
            string content = TextManager.GetUIString("OutsideBoss07");
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.layer = (int)(MsgLayer.ALWAYS);
            prompt.title = title;
            prompt.content = content;
            prompt.style = PromptType.Style.CANCEL;
            prompt.callback_ok = ConfirmAutoCrossFindPath;
            prompt.okParam = m_mapBossInfo[_index].ID;
            GUIManager.ShowView<SystemPrompt>(prompt);
            return;
        }
        // With TPenable at 0, the prompt offers pathfinding instead of a transfer.
        if (m_mapBossInfo[_index].TPenable == 0)//不允许传送
        {
            string title = TextManager.GetUIString("UI100006");
            string content = TextManager.GetUIString("UI100009");
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.layer = (int)(MsgLayer.ALWAYS);
            prompt.title = title;
            prompt.content = content;
            prompt.style = PromptType.Style.CANCEL;
            prompt.callback_ok = ConfirmAutoCrossFindPath;
            prompt.okParam = m_mapBossInfo[_index].ID;
            GUIManager.ShowView<SystemPrompt>(prompt);
            return;
        }
        int transferPrice = 0;
        // On success, the out parameter holds the transfer price.
        bool isValid = sceneIdData.IsTargetSceneValid(m_mapBossInfo[_index].ID, out transferPrice);
        //消耗钻石传送前往
        if (isValid)
        {
            var netInstance = Instance.Get<Game>().mGameClient;
            ZenvaLor.Interface.IGameSceneObj player = netInstance.GetCurrentPlayer();
            if (player == null)
            {
                LogSystem.LogWarning("IGameSceneObj player null");
                return;
            }
            int fightState = 0;
            player.QueryPropInt("FightState", ref fightState);
            // A FightState of 1 offers pathfinding with UI100008 instead of a paid transfer.
            if (fightState == 1)
            {

                PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                prompt.layer = (int)(MsgLayer.ALWAYS);
                prompt.title = TextManager.GetUIString("UI100006");
                prompt.content = TextManager.GetUIString("UI100008");
                prompt.style = PromptType.Style.CANCEL;
                prompt.callback_ok = ConfirmAutoCrossFindPath;
                prompt.okParam = m_mapBossInfo[_index].ID;
                GUIManager.ShowView<SystemPrompt>(prompt);
                return;

            }
            string title = TextManager.GetUIString("UI100006");
            string content = string.Format(TextManager.GetUIString("UI100004"),
                                                TextManager.GetSysString("scene_name_" + m_mapBossInfo[_index].ID.ToString()));

            // The price line joins UI100005, the number and UI10031.
            string price = UtilTools.StringBuilder(TextManager.GetUIString("UI100005"), transferPrice.ToString(), TextManager.GetUIString("UI10031"));
            NationSceneIdData.TransferParm param = new NationSceneIdData.TransferParm();
            param.targetSceneId = m_mapBossInfo[_index].ID;
            param.transferPrice = transferPrice;

            PromptType prompt2 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt2.layer = (int)(MsgLayer.ALWAYS);
            prompt2.title = title;
            prompt2.content = UtilTools.StringBuilder(content, "\n\n", price);
            prompt2.style = PromptType.Style.CANCEL;
            prompt2.callback_ok = ConfirmTranser;
            // This prompt carries a TransferParm for ConfirmTranser; every prompt wired to
            // ConfirmAutoCrossFindPath carries an int scene ID instead.
            prompt2.okParam = param;
            GUIManager.ShowView<SystemPrompt>(prompt2);
            return;
        }

        // Reached when IsTargetSceneValid returns false.
        string title2 = TextManager.GetUIString("UI100006");
        string content2 = TextManager.GetUIString("UI100010");
        PromptType prompt3 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt3.layer = (int)(MsgLayer.ALWAYS);
        prompt3.title = title2;
        prompt3.content = content2;
        prompt3.style = PromptType.Style.CANCEL;
        prompt3.callback_ok = ConfirmAutoCrossFindPath;
        prompt3.okParam = m_mapBossInfo[_index].ID;
        GUIManager.ShowView<SystemPrompt>(prompt3);
        return;

    }
    void ConfirmTranser(PromptType data)
    {
        if (data == null)
        {
            return;
        }
        // The transfer is sent only when MGold covers transferPrice; otherwise UI110020 is shown.
        NationSceneIdData.TransferParm param = data.okParam as NationSceneIdData.TransferParm;
        MoneyData moneyData = Instance.Get<MoneyData>();
        if (moneyData == null)
        {
            LogSystem.LogWarning("can not get MoneyData");
            return;
        }
        if (moneyData.MGold < param.transferPrice)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UI110020"), PromptType.Style.OK);
            return;
        }

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_MAP, 1, param.targetSceneId);
    }
    void ConfirmAutoCrossFindPath(PromptType data)
    {
        if (data == null)
        {
            return;
        }
        // The unboxing cast depends on okParam being an int scene ID, as every prompt using this
        // callback sets it.
        int targetSceneId = (int)data.okParam;

        if (ObjectManager.mRole == null)
        {
            return;
        }
        ObjectManager.mRole.mRoleControl.AutoFindCrossSencePath(targetSceneId.ToString(), GuideManager.Vector3NULL, 2f, null);
    }
    public override void OnHide()
    {
        base.OnHide();
        // Undoes the SetLightConst(4) made when a boss model is placed.
        Instance.Get<LightShaderConst>().SetLightConst(-1);
    }
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_closeBtn.gameObject)
        {
            // ShowBack runs first, then the view is destroyed.
            GUIBackManager.ShowBack();
            OnClickCloseBtnHandler();
        }
        else if (sender == m_leftBtn.gameObject)
        {
            // Moving left hides the left button at index 0 and shows the right button when leaving
            // the last boss: with 3 bosses, going from 2 to 1 gives 1 == 3 - 2.
            if (m_index <= 0)
            {
                return;
            }
            else
            {
                m_index--;
            }
            if (m_index == 0)
            {
                m_leftBtn.gameObject.SetActive(false);
            }
            if (m_index == m_bossNameList.Count - 2)
            {
                m_rightBtn.gameObject.SetActive(true);

            }
            setRightInfo();
        }

        else if (sender == m_rightBtn.gameObject)
        {
            // Moving right hides the right button on the last boss and shows the left button on
            // reaching index 1 from 0.
            if (m_index >= m_bossNameList.Count - 1)
            {
                return;
            }
            else
            {
                m_index++;
            }
            if (m_index == m_bossNameList.Count - 1)
            {
                m_rightBtn.gameObject.SetActive(false);
            }
            if (m_index == 1)
            {
                m_leftBtn.gameObject.SetActive(true);

            }
            setRightInfo();
        }
        else if (sender == m_helpTip.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("OutSideBossHelpPanel");
        }

    }

    private void OnClickCloseBtnHandler()
    {
        GUIManager.DestroyView<OutSideBossPanel>();
    }

}

/*
 * Builds the property summary for one legend god, plus the extract and lock lists shown beside it.
 * ShowAllInfo or RefreshOnLvUp stores the god, the selected formation and the god lookup, then
 * fills the header widgets. The property chain reads the level pack into mPackPropDic, adds
 * formation bonuses into mMatrixPropDic, and AddDataToGrid turns both into displayed values. The
 * extract and lock grids are filled only when the server replies to the request sent at the end of
 * AddDataToGrid. ShowAllInfo must run before RefreshOnLvUp, because only ShowAllInfo creates the
 * property key sets.
 */
using UnityEngine;
using System.Collections.Generic;
using SysUtils;
public class LegendGodFirstPropPanel : SubUIObject
{
    /// <summary>
    /// One display row: mPropVal is the orange base figure and mAddPropVal the green bonus after
    /// it.
    /// </summary>
    public class ShowPropInfo
    {
        public string mPropName;
        public float mPropVal;
        public float mAddPropVal;
    }

    /// <summary>
    /// Level-pack property values for the current god level, keyed by property name; rebuilt by
    /// GetLvPackData.
    /// </summary>
    private Dictionary<string, float> mPackPropDic = new Dictionary<string, float>();
    /// <summary>
    /// Summed formation bonuses, covering each selected god's step pack plus combo and step-tier
    /// packs; rebuilt by SetMatrixStepProp.
    /// </summary>
    private Dictionary<string, float> mMatrixPropDic = new Dictionary<string, float>();

    private UIButton mBtnLv;
    private UILabel mLbName;
    private UILabel mLbLv;
    private UINumLabel mlblBattlePower;
    private UISlider mSlider;
    private UILabel mLbUpItemNums;

    private UIPanel mBasePropPanel;

    /// <summary>
    /// Row data for the base grid, keyed by the configured base property names; AddDataToGrid
    /// replaces its values with computed rows.
    /// </summary>
    private Dictionary<string, ShowPropInfo> mBasePropDic = new Dictionary<string, ShowPropInfo>();
    private UIGrid mbasePropGrid;

    private Dictionary<string, ShowPropInfo> mStatePropDic = new Dictionary<string, ShowPropInfo>();
    private UIGrid mStatePropGrid;

    /// <summary>
    /// Formula results computed from the level pack alone, which AddDataToGrid subtracts from
    /// mAllResultPropDic to get the green bonus.
    /// </summary>
    private Dictionary<string, float> mBaseResultPropDic = new Dictionary<string, float>();
    /// <summary>
    /// Formula results computed from level pack plus formation bonuses; its keys also decide which
    /// rows get values.
    /// </summary>
    private Dictionary<string, float> mAllResultPropDic = new Dictionary<string, float>();

    private UIGrid mExtractPropGrid;
    private UIGrid mLockerPropGrid;

    private LegendGodInfo mGodInfo;
    private List<LegendGodPanel.MatrixSelectInfo> mSelectList;
    private Dictionary<string, LegendGodInfo> mLegendGodInfoDic;
    /// <summary>
    /// Formation step tier reached by the current selection, or null when no tier applies;
    /// GetStepDic reads it.
    /// </summary>
    private legend_god_matrix_orderClass mMatrixGodOrderInfo;
    /// <summary>
    /// Formation combo entries whose whole god list is in the current selection; filled by
    /// GetMatrixGodListData.
    /// </summary>
    private List<legend_god_matrix_godClass> mMatrixGodList = new List<legend_god_matrix_godClass>();
    /// <summary>
    /// Cooldown in seconds passed to ButtonCoolTimerManager, so rapid taps on the level button are
    /// dropped.
    /// </summary>
    private float buttonClickInterval = 0.5f;
    public LegendGodFirstPropPanel(GameObject go)
        : base(go)
    {
        Active = true;
    }
    /// <summary>
    /// Finds the child widgets and binds each grid to its row renderer before any data is added. It
    /// also registers the server reply handler for the extract data, and OnDestroy unregisters the
    /// same handler.
    /// </summary>
    public override void OnStart()
    {
        mBtnLv = GetChild<UIButton>("lvNode/btnLv");
        mLbName = GetChild<UILabel>("lvNode/name");
        mLbLv = GetChild<UILabel>("lvNode/lv");
        mlblBattlePower = GetChild<UINumLabel>("lvNode/BattlePower");
        mSlider = GetChild<UISlider>("lvNode/Slider");
        mLbUpItemNums = GetChild<UILabel>("lvNode/Slider/hasNeedItem");
        mBasePropPanel = GetChild<UIPanel>("ScrollView");
        mbasePropGrid = GetChild<UIGrid>("ScrollView/basePropNode/Grid");
        mbasePropGrid.BindCustomCallBack(UpdateShowBaseGrid);
        mbasePropGrid.StartCustom();

        mStatePropGrid = GetChild<UIGrid>("ScrollView/statePropNode/Grid");
        mStatePropGrid.BindCustomCallBack(UpdateShowStateGrid);
        mStatePropGrid.StartCustom();

        mExtractPropGrid = GetChild<UIGrid>("ScrollView/extractPropNode/Grid");
        mExtractPropGrid.BindCustomCallBack(UpdateExtractPropGrid);
        mExtractPropGrid.StartCustom();

        mLockerPropGrid = GetChild<UIGrid>("ScrollView/lockerPropNode/Grid");
        mLockerPropGrid.BindCustomCallBack(UpdateLockerPropGrid);
        mLockerPropGrid.StartCustom();

        CustomSystem.RegistCustomCallback(621, OnLegendGodExtractLookCallback);
    }
    public override void OnShow(params object[] args)
    {
    }
    /// <summary>
    /// Opens the level-up panel for the current god unless the cooldown rejects the tap or that
    /// panel is already open. It returns false on every path.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        if (mGodInfo != null && go == mBtnLv.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mBtnLv.gameObject, buttonClickInterval))
            {
                return false;
            }
            LegendGodUpPanel.GodUpInfo info = new LegendGodUpPanel.GodUpInfo();
            info.mGodInfo = mGodInfo;
            info.mType = LegendGodUpPanel.ConsumeType.UpLevel;
            // The up panel is told whether the god is already at max level, so it can show that
            // state rather than a cost.
            info.mIsMaxLv = LegendGodConfigManager.IsMaxLevel(mGodInfo.mLv);
            if (!GUIManager.HasView<LegendGodUpPanel>())
            {
                GUIManager.ShowView<LegendGodUpPanel>(info);
            }
        }
        return false;
    }
    public override void OnHide()
    {
    }
    /// <summary>
    /// Drops widget references and unregisters the reply handler, so a late server reply no longer
    /// reaches this panel.
    /// </summary>
    public override void OnDestroy()
    {
        mBtnLv = null;
        mLbName = null;
        mLbLv = null;
        mlblBattlePower = null;
        mSlider = null;
        mLbUpItemNums = null;
        mbasePropGrid = null;
        mStatePropGrid = null;
        mExtractPropGrid = null;
        mLockerPropGrid = null;
        CustomSystem.UnRegistCustomCallback(621, OnLegendGodExtractLookCallback);
    }
    /// <summary>
    /// Turns off clipping on the scroll view panel; SetPanelClipSoft restores soft clipping.
    /// </summary>
    public void SetPanelClipNull()
    {
        mBasePropPanel.clipping = UIDrawCall.Clipping.None; ;
    }
    public void SetPanelClipSoft()
    {
        mBasePropPanel.clipping = UIDrawCall.Clipping.SoftClip;
    }
    /// <summary>
    /// Only stores the references; nothing is copied, so later changes to the caller's list or
    /// dictionary show up here.
    /// </summary>
    private void GetSourecData(LegendGodInfo godInfo, List<LegendGodPanel.MatrixSelectInfo> list, Dictionary<string, LegendGodInfo> godDic)
    {
        mGodInfo = godInfo;
        mSelectList = list;
        mLegendGodInfoDic = godDic;
    }
    /// <summary>
    /// All three sources must be non-null, because the property chain indexes mSelectList and
    /// mLegendGodInfoDic without its own null checks.
    /// </summary>
    private bool DataIsSafe()
    {
        if (mGodInfo != null && mSelectList != null && mLegendGodInfoDic != null) return true;
        return false;
    }
    /// <summary>
    /// Full refresh: the name is set and the property key sets are rebuilt through InitPropData
    /// before values are calculated.
    /// </summary>
    public void ShowAllInfo(LegendGodInfo godInfo, List<LegendGodPanel.MatrixSelectInfo> list, Dictionary<string, LegendGodInfo> godDic)
    {
        GetSourecData(godInfo, list, godDic);
        if (DataIsSafe())
        {
            ShowBtn();
            ShowPower();
            ShowName();
            ShowLv();
            ShowSliderBar();
            InitPropData();
        }
    }
    /// <summary>
    /// Lighter refresh after a level-up: it skips the name and the key-set rebuild and reuses the
    /// dictionaries from the last ShowAllInfo.
    /// </summary>
    public void RefreshOnLvUp(LegendGodInfo godInfo, List<LegendGodPanel.MatrixSelectInfo> list, Dictionary<string, LegendGodInfo> godDic)
    {
        GetSourecData(godInfo, list, godDic);
        if (DataIsSafe())
        {
            ShowBtn();
            ShowPower();
            ShowLv();
            ShowSliderBar();
            RefreshPropByLv();
        }
    }
    /// <summary>
    /// The level button is shown only for an activated god.
    /// </summary>
    private void ShowBtn()
    {
        if (mGodInfo != null)
        {
            if (mGodInfo.mIsAct)
            {
                mBtnLv.gameObject.SetActive(true);
            }
            else
            {
                mBtnLv.gameObject.SetActive(false);
            }
        }
    }
    public void ShowPower()
    {
        mlblBattlePower.WriteConstomNumText(mGodInfo.mAbility.ToString(), "g", string.Empty);
    }
    private void ShowName()
    {
        if (mGodInfo != null)
        {
            mLbName.text = LabelTool.Quality(TextManager.GetNameString(mGodInfo.mNpcId), mGodInfo.mQuality + 1);
        }
    }
    private void ShowLv()
    {
        if (mGodInfo != null)
        {
            mLbLv.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"), mGodInfo.mLv);
        }
    }
    /// <summary>
    /// Shows progress toward the next level from owned versus required items; for example, 3 owned
    /// of 10 needed gives slider 0.3 and the text "3/10".
    /// </summary>
    private void ShowSliderBar()
    {
        if (mGodInfo != null)
        {
            LegendGodLvClass lvUpInfo = LegendGodConfigManager.GetGodLevelUpInfo(mGodInfo.mGodId, mGodInfo.mLv);
            if (lvUpInfo != null)
            {
                string itemId = lvUpInfo.mNeedItemId;
                int itemNums = lvUpInfo.mNeedItemNums;
                int hasItemNums = PackageDataManager.Instance.GetItemCountByItemId(itemId);
                mSlider.value = hasItemNums / (float)itemNums;
                mLbUpItemNums.text = UtilTools.StringBuilder(hasItemNums, "/", itemNums);
            }
        }
    }
    /// <summary>
    /// Same steps as InitPropData but without GetInitAllProp, so the row sets from the last full
    /// show are kept.
    /// </summary>
    private void RefreshPropByLv()
    {
        GetLvPackData();
        GetMatrixGodListData();
        GetMatrixStepInfo();
        SetMatrixStepProp();
        AddDataToGrid();
    }
    /// <summary>
    /// The order matters: key sets first, then the level pack, combo list, step tier and formation
    /// bonuses, since AddDataToGrid reads every one of them.
    /// </summary>
    private void InitPropData()
    {
        GetInitAllProp();
        GetLvPackData();
        GetMatrixGodListData();
        GetMatrixStepInfo();
        SetMatrixStepProp();
        AddDataToGrid();
    }

    /// <summary>
    /// Resets all four property dictionaries and rebuilds them from two comma-separated config
    /// lists of property names. If either list is missing or empty, all four stay empty and no rows
    /// are shown.
    /// </summary>
    private void GetInitAllProp()
    {
        mBasePropDic.Clear();
        mStatePropDic.Clear();
        mAllResultPropDic.Clear();
        mBaseResultPropDic.Clear();
        string basePropStr = GameConfigManager.GetConfigDataById("LegendGod_BasePropName");
        string stateateStr = GameConfigManager.GetConfigDataById("LegendGod_StatePropName");
        if (!string.IsNullOrEmpty(basePropStr) && !string.IsNullOrEmpty(stateateStr))
        {
            string[] arr_1 = UtilTools.Split(basePropStr, ',');
            string[] arr_2 = UtilTools.Split(stateateStr, ',');
            AddDicPropData(ref mBasePropDic, arr_1);
            AddDicPropData(ref mStatePropDic, arr_2);
            // Both result dictionaries get the union of the base and state names, so every
            // displayed property has a formula result slot.
            AddAllShowDicPropData(ref mBaseResultPropDic, arr_1, arr_2);
            AddAllShowDicPropData(ref mAllResultPropDic, arr_1, arr_2);
        }
    }

    /// <summary>
    /// Adds each name from both arrays with value 0, skipping names already present, so a name
    /// listed twice is added once.
    /// </summary>
    private void AddAllShowDicPropData(ref Dictionary<string, float> dic, string[] arr_1, string[] arr_2)
    {
        for (int i = 0; i < arr_1.Length; i++)
        {
            if (!dic.ContainsKey(arr_1[i]))
            {
                dic.Add(arr_1[i], 0);
            }
        }
        for (int i = 0; i < arr_2.Length; i++)
        {
            if (!dic.ContainsKey(arr_2[i]))
            {
                dic.Add(arr_2[i], 0);
            }
        }
    }
    /// <summary>
    /// Creates a zeroed row for each new name; duplicates keep the first entry.
    /// </summary>
    private void AddDicPropData(ref Dictionary<string, ShowPropInfo> dic, string[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            if (!dic.ContainsKey(arr[i]))
            {
                ShowPropInfo p = new ShowPropInfo();
                p.mPropName = arr[i];
                p.mPropVal = 0;
                p.mAddPropVal = 0;
                dic.Add(arr[i], p);
            }
        }
    }

    /// <summary>
    /// Fills mPackPropDic from the level pack for the god's current level. If there is no level
    /// config or no pack, it stays empty, and a property repeated in the pack keeps its first
    /// value.
    /// </summary>
    private void GetLvPackData()
    {
        mPackPropDic.Clear();
        LegendGodLvClass lvUpInfo = LegendGodConfigManager.GetGodLevelUpInfo(mGodInfo.mGodId, mGodInfo.mLv);
        if (lvUpInfo != null)
        {
            string package = lvUpInfo.mLvPackId;
            PropPack propPackage = PropManager.GetLegendGodLvPropPack(package);
            if (propPackage != null)
            {
                List<LegendGodTool.PropInfo> props = GetProps(propPackage);
                for (int i = 0; i < props.Count; i++)
                {
                    LegendGodTool.PropInfo pInfo = props[i];
                    if (!mPackPropDic.ContainsKey(pInfo.mName))
                    {
                        float v = pInfo.mValue;
                        mPackPropDic.Add(pInfo.mName, v);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Computes the two formula passes and splits them into base and bonus rows. Pass one runs each
    /// property formula over the level pack only. Pass two runs it over pack plus formation values.
    /// The bonus is the difference: if pass one gives 150 and pass two 180, the row shows 150 with
    /// "+30".
    /// </summary>
    private void AddDataToGrid()
    {
        List<BasePackInfo> basePackList = new List<BasePackInfo>();
        foreach (KeyValuePair<string, float> pair in mPackPropDic)
        {
            BasePackInfo p = new BasePackInfo();
            p.ValueName = pair.Key;
            p.ValueNum = pair.Value.ToString();
            basePackList.Add(p);
        }
        List<string> keyList = new List<string>();
        // Keys are copied into a list first, because assigning to the dictionary while enumerating
        // it would break the foreach.
        foreach (KeyValuePair<string, float> pair in mBaseResultPropDic) { keyList.Add(pair.Key); }

        for (int i = 0; i < keyList.Count; i++)
        {
            godpropdefinedClass info = PropCalculateDataManager.GetOnePropInfo(keyList[i]);
            // Properties with no formula definition keep their previous value, which is 0 after
            // GetInitAllProp.
            if (info != null)
            {
                float result = ExpressionCalculate.Expression(PropCalculateDataManager.CalculateType.God, basePackList, info.mFormula);
                mBaseResultPropDic[keyList[i]] = result;
            }
        }
        Dictionary<string, ShowPropInfo> combinDic = new Dictionary<string, ShowPropInfo>();
        CombinePropAndAdd(ref combinDic);
        List<BasePackInfo> resultPackList = new List<BasePackInfo>();
        foreach (KeyValuePair<string, ShowPropInfo> pair in combinDic)
        {
            BasePackInfo p = new BasePackInfo();
            p.ValueName = pair.Key;
            // Each property enters the second pass as pack value plus formation value; for
            // example, pack 100 and formation 20 are passed as "120".
            p.ValueNum = (pair.Value.mAddPropVal + pair.Value.mPropVal).ToString();
            resultPackList.Add(p);
        }
        List<string> keyList_2 = new List<string>();
        foreach (KeyValuePair<string, float> pair in mAllResultPropDic) { keyList_2.Add(pair.Key); }
        for (int i = 0; i < keyList_2.Count; i++)
        {
            godpropdefinedClass info = PropCalculateDataManager.GetOnePropInfo(keyList_2[i]);
            if (info != null)
            {
                float result = ExpressionCalculate.Expression(PropCalculateDataManager.CalculateType.God, resultPackList, info.mFormula);
                mAllResultPropDic[keyList_2[i]] = result;
            }
        }

        Dictionary<string, ShowPropInfo> resultCombinDic = new Dictionary<string, ShowPropInfo>();
        foreach (KeyValuePair<string, float> pair in mAllResultPropDic)
        {
            // Properties with no base result are shown as pure bonus, with a base of 0.
            if (mBaseResultPropDic.ContainsKey(pair.Key))
            {
                ShowPropInfo p = new ShowPropInfo();
                p.mPropName = pair.Key;
                p.mPropVal = mBaseResultPropDic[pair.Key];
                p.mAddPropVal = pair.Value - mBaseResultPropDic[pair.Key];
                resultCombinDic.Add(pair.Key, p);
            }
            else
            {
                ShowPropInfo p = new ShowPropInfo();
                p.mPropName = pair.Key;
                p.mPropVal = 0;
                p.mAddPropVal = pair.Value;
                resultCombinDic.Add(pair.Key, p);
            }

        }
        List<object> showList_1 = new List<object>();
        List<object> showList_2 = new List<object>();
        // Copies computed rows into the base and state sets by name; names with no computed row
        // keep their previous values.
        SetValueToDic(resultCombinDic, mBasePropDic);
        SetValueToDic(resultCombinDic, mStatePropDic);
        SetListDataByDic(mBasePropDic, ref showList_1);
        SetListDataByDic(mStatePropDic, ref showList_2);
        mbasePropGrid.AddCustomDataList(showList_1);
        mStatePropGrid.AddCustomDataList(showList_2);
        // Runs last, so the extract and lock grids are cleared and re-requested after every
        // property refresh.
        UpdateExtractPropInfo();
    }
    /// <summary>
    /// Clears the extract and lock grids and asks the server for this god's extract data.
    /// OnLegendGodExtractLookCallback refills both grids from the reply.
    /// </summary>
    private void UpdateExtractPropInfo()
    {
        mExtractPropGrid.ClearCustomGrid();
        mLockerPropGrid.ClearCustomGrid();
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, 13, mGodInfo.mGodId);
    }
    /// <summary>
    /// Reads the reply starting at slot 2 for the request type and handles only the look request.
    /// That layout then skips one slot and reads six pairs of property number and property level.
    /// </summary>
    private void OnLegendGodExtractLookCallback(VarList args)
    {
        int nIndex = 2;
        int nRequestType = args.GetInt(nIndex++);
        LegendGodTool.LegendGodMsg eLegendGodMsgType = (LegendGodTool.LegendGodMsg)nRequestType;
        switch (eLegendGodMsgType)
        {
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_LOOK:
                {
                    int nPropNumber = 0;
                    int nPropLevel = 0;
                    List<int> levelList = new List<int>();
                    List<object> logList = new List<object>();
                    List<object> lockList = new List<object>();

                    // This slot is skipped and never read.
                    ++nIndex;
                    stLegendGodExtractProp stExtractProp = new stLegendGodExtractProp();
                    for (int i = 0; i < 6; i++)
                    {
                        nPropNumber = args.GetInt(nIndex++);
                        nPropLevel = args.GetInt(nIndex++);
                        stExtractProp = new stLegendGodExtractProp();
                        // Each entry is a fresh instance handed to the data manager to resolve the
                        // property's name, image and value for that level.
                        GetExtractPropInfoByID(nPropNumber.ToString(), nPropLevel, stExtractProp);
                        if (stExtractProp != null)
                        {
                            logList.Add(stExtractProp);
                            levelList.Add(nPropLevel);
                        }
                    }
                    mExtractPropGrid.AddCustomDataList(logList);

                    //锁定属性//等级解锁
                    nPropLevel = 0;
                    // Lock tier j opens at level (j+1)*10, so 10, 20 up to 60, and it opens only
                    // when six levels were recorded and every one reaches that threshold. For
                    // example, levels 25, 30, 40, 22, 50 and 60 have a lowest level of 22, so
                    // tiers 10 and 20 open and the rest stay grey.
                    int nListCount = levelList.Count;
                    bool isActOpen = false;
                    string lockStr = string.Empty;
                    for (int j = 0; j < 6; j++)
                    {
                        isActOpen = true;
                        nPropLevel = (j + 1) * 10;
                        if (nListCount < 6)
                        {
                            isActOpen = false;  //没有激活满6个属性，返回false
                        }
                        else
                        {
                            for (int m = 0; m < nListCount; m++)
                            {
                                if (levelList[m] < nPropLevel)
                                {
                                    isActOpen = false;  //其中一条没到开启等级，就返回false
                                    break;
                                }
                            }
                        }
                        lockStr = TextManager.GetUIString("UI_FengShen_Extract_Locker_" + (j + 1));
                        // Closed tiers show grey text; open tiers take their colour from the
                        // extract panel by tier index.
                        if (!isActOpen) lockList.Add(LabelTool.GreyString(lockStr));
                        else lockList.Add(LegendGodFirstExtractPanel.GetColorText(j, lockStr));
                    }
                    mLockerPropGrid.AddCustomDataList(lockList);
                }
                break;
        }
    }
    /// <summary>
    /// Returns the manager's result, or the given instance unchanged when no LegendGodDataManager
    /// is registered.
    /// </summary>
    private stLegendGodExtractProp GetExtractPropInfoByID(string strID, int nPropLevel, stLegendGodExtractProp stExtractProp)
    {
        LegendGodDataManager tManager = Instance.Get<LegendGodDataManager>();
        if (tManager != null)
        {
            stExtractProp = tManager.GetLegendGodExtractPropInfo(strID, nPropLevel, stExtractProp);
        }
        return stExtractProp;
    }
    /// <summary>
    /// Replaces each row in fDic with the combined row of the same name. The two dictionaries then
    /// share those row objects, and names missing from fCombinDic keep their old row.
    /// </summary>
    private void SetValueToDic(Dictionary<string, ShowPropInfo> fCombinDic, Dictionary<string, ShowPropInfo> fDic)
    {
        List<string> keys = new List<string>();
        foreach (KeyValuePair<string, ShowPropInfo> pair in fDic)
        {
            keys.Add(pair.Key);
        }
        for (int i = 0; i < keys.Count; i++)
        {
            if (fDic.ContainsKey(keys[i]) && fCombinDic.ContainsKey(keys[i]))
            {
                fDic[keys[i]] = fCombinDic[keys[i]];
            }
        }
    }
    /// <summary>
    /// Grids get fresh copies of the rows, so later changes to the dictionaries do not touch data
    /// already given to a grid.
    /// </summary>
    private void SetListDataByDic(Dictionary<string, ShowPropInfo> fDic, ref List<object> list)
    {
        foreach (KeyValuePair<string, ShowPropInfo> pair in fDic)
        {
            ShowPropInfo p = new ShowPropInfo();
            p.mPropName = pair.Key;
            p.mPropVal = pair.Value.mPropVal;
            p.mAddPropVal = pair.Value.mAddPropVal;
            list.Add(p);
        }
    }
    /// <summary>
    /// Merges the level pack and formation bonuses into one row per property. Pack values go into
    /// mPropVal and formation values into mAddPropVal. A property present only in the formation has
    /// a base of 0.
    /// </summary>
    private void CombinePropAndAdd(ref Dictionary<string, ShowPropInfo> combinDic)
    {
        foreach (KeyValuePair<string, float> pair in mPackPropDic)
        {
            if (!combinDic.ContainsKey(pair.Key))
            {
                ShowPropInfo p = new ShowPropInfo();
                p.mPropName = pair.Key;
                p.mPropVal = pair.Value;
                combinDic.Add(pair.Key, p);
            }
        }
        foreach (KeyValuePair<string, float> pair in mMatrixPropDic)
        {
            if (!combinDic.ContainsKey(pair.Key))
            {
                ShowPropInfo p = new ShowPropInfo();
                p.mPropName = pair.Key;
                p.mAddPropVal = pair.Value;
                combinDic.Add(pair.Key, p);
            }
            else
            {
                ShowPropInfo p = combinDic[pair.Key];
                // The formation value is assigned, not added, to the row; that is enough because
                // mMatrixPropDic already holds one summed value per name.
                p.mAddPropVal = pair.Value;
                combinDic[pair.Key] = p;
            }
        }
    }
    /// <summary>
    /// Renders a base row with an icon, a name and a value. For example, mPropVal 12.34 prints
    /// "12.3" in orange, and a non-zero bonus of 5 adds a green "+5". A "%" sign follows both
    /// numbers for percent-type properties.
    /// </summary>
    private void UpdateShowBaseGrid(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null) return;
        ShowPropInfo sInfo = item.oData as ShowPropInfo;
        UISprite img = item.mScripts[0] as UISprite;
        UILabel lbName = item.mScripts[1] as UILabel;
        UILabel lbInfo = item.mScripts[2] as UILabel;
        if (sInfo == null || img == null || lbName == null || lbInfo == null) return;
        // The icon sprite name comes from a UI string keyed by the property name.
        img.spriteName = TextManager.GetUIString("UI_FengShen_sp_" + sInfo.mPropName);
        lbName.text = UtilTools.StringBuilder(TextManager.GetUIString(sInfo.mPropName) + ":");

        string valStr = sInfo.mPropVal.ToString("0.#");
        if (LegendGodConfigManager.IsContainsPercentKey(sInfo.mPropName))
        {
            valStr = UtilTools.StringBuilder(valStr, "%");
        }
        valStr = LabelTool.OrangeString(valStr);

        if (sInfo.mAddPropVal == 0)
        {
            lbInfo.text = UtilTools.StringBuilder(valStr);
        }
        else
        {
            string addStr = sInfo.mAddPropVal.ToString("0.#");
            if (LegendGodConfigManager.IsContainsPercentKey(sInfo.mPropName))
            {
                addStr = UtilTools.StringBuilder(addStr, "%");
            }
            addStr = LabelTool.GreenString(UtilTools.StringBuilder("+", addStr));
            lbInfo.text = UtilTools.StringBuilder(valStr, addStr);
        }
    }
    /// <summary>
    /// Same value formatting as the base row, but the name, value and bonus all go into one label.
    /// </summary>
    private void UpdateShowStateGrid(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null) return;
        ShowPropInfo sInfo = item.oData as ShowPropInfo;
        UILabel lbInfo = item.mScripts[0] as UILabel;
        if (sInfo == null || lbInfo == null) return;
        string infoStr = TextManager.GetUIString(sInfo.mPropName);
        string valStr = sInfo.mPropVal.ToString("0.#");
        if (LegendGodConfigManager.IsContainsPercentKey(sInfo.mPropName))
        {
            valStr = UtilTools.StringBuilder(valStr, "%");
        }
        valStr = LabelTool.OrangeString(valStr);
        if (sInfo.mAddPropVal == 0)
        {
            lbInfo.text = UtilTools.StringBuilder(infoStr, ":", valStr);
        }
        else
        {
            string addStr = sInfo.mAddPropVal.ToString("0.#");
            if (LegendGodConfigManager.IsContainsPercentKey(sInfo.mPropName))
            {
                addStr = UtilTools.StringBuilder(addStr, "%");
            }
            addStr = LabelTool.GreenString(UtilTools.StringBuilder("+", addStr));
            lbInfo.text = UtilTools.StringBuilder(infoStr, ":", valStr, addStr);
        }
    }
    /// <summary>
    /// Renders an extract property row; percent-type values are scaled by 0.01, so 250 shows as
    /// "+2.5%" and a flat 250 shows as "+250".
    /// </summary>
    private void UpdateExtractPropGrid(UIGridItem item)
    {
        if (item == null) return;
        stLegendGodExtractProp stExtractProp = item.oData as stLegendGodExtractProp;
        if (stExtractProp == null) return;
        int nIndex = 0;
        UISprite uistFeedImg = item.mScripts[nIndex++] as UISprite;
        UILabel uilPropName = item.mScripts[nIndex++] as UILabel;
        UILabel uilPropValue = item.mScripts[nIndex++] as UILabel;
        if (uistFeedImg != null)
        {
            uistFeedImg.spriteName = stExtractProp.strFeedImg;
        }
        if (uilPropName != null)
        {
            uilPropName.text = TextManager.GetUIString(stExtractProp.strPropName);
        }
        if (uilPropValue != null)
        {
            if (LegendGodFirstExtractPanel.IsPercentProp(stExtractProp.strPropName))
            {
                uilPropValue.text = LabelTool.OrangeString("+"+ stExtractProp.fAddPackageValue * 0.01+ "%");
            }
            else
            {
                uilPropValue.text = LabelTool.OrangeString("+"+ stExtractProp.fAddPackageValue);
            }            
        }
    }
    /// <summary>
    /// Lock rows carry preformatted, already coloured strings from the reply handler, so this only
    /// assigns the text.
    /// </summary>
    private void UpdateLockerPropGrid(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null) return;
        string lockStr = item.oData as string;
        UILabel lbLock = item.mScripts[0] as UILabel;
        if (lockStr == null || lbLock == null) return;
        lbLock.text = lockStr;
    }
    /// <summary>
    /// A combo entry applies when the selection has at least as many gods as the entry lists and
    /// every listed god id appears among the selected ones. For example, a combo needing ids A and
    /// B applies to the selection A, B, C.
    /// </summary>
    private void GetMatrixGodListData()
    {
        mMatrixGodList.Clear();
        int selectNums = mSelectList.Count;
        List<string> godList = new List<string>();
        for (int i = 0; i < mSelectList.Count; i++)
        {
            godList.Add(mSelectList[i].mHangGodId);
        }

        // With no combo config the list stays empty, so no combo bonus is added.
        legend_god_matrix_godClass[] godMarixInfo = LegendGodConfigManager.GetMatrixGodList();
        if (godMarixInfo != null)
        {
            for (int i = 0; i < godMarixInfo.Length; i++)
            {
                legend_god_matrix_godClass godClass = godMarixInfo[i];
                if (godClass != null)
                {
                    if (selectNums >= godClass.mGodIdList.Count)
                    {
                        if (IsContainList(godList, godClass.mGodIdList))
                            mMatrixGodList.Add(godClass);
                    }
                }
            }
        }
        else
        {
            mMatrixGodList.Clear();
        }
    }
    /// <summary>
    /// Sums the packs of all matching combos into the given dictionary, so the same property from
    /// two combos adds up: 5 plus 8 gives 13.
    /// </summary>
    private void GetMatrixGodProp(ref Dictionary<string, float> fMatrixGodPropDic)
    {
        fMatrixGodPropDic.Clear();
        for (int i = 0; i < mMatrixGodList.Count; i++)
        {
            legend_god_matrix_godClass godClass = mMatrixGodList[i];
            string package = godClass.mGodListPackId;
            PropPack propPackage = PropManager.GetLegendGodLvPropPack(package);
            if (propPackage != null)
            {

                List<LegendGodTool.PropInfo> props = GetProps(propPackage);
                for (int j = 0; j < props.Count; j++)
                {
                    LegendGodTool.PropInfo pInfo = props[j];
                    if (!fMatrixGodPropDic.ContainsKey(pInfo.mName))
                    {
                        fMatrixGodPropDic.Add(pInfo.mName, pInfo.mValue);
                    }
                    else if (fMatrixGodPropDic.ContainsKey(pInfo.mName))
                    {
                        float propValues = fMatrixGodPropDic[pInfo.mName] + pInfo.mValue;
                        fMatrixGodPropDic[props[j].mName] = propValues;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Counts matches over every pair of entries and succeeds when the count equals the length of
    /// destList. For example, destList {A,B} against sourceList {C,A,B} gives 2 matches and returns
    /// true. A null list returns false.
    /// </summary>
    private bool IsContainList(List<string> sourceList, List<string> destList)
    {
        if (sourceList == null || destList == null) return false;
        int matchCount = 0;
        for (int i = 0; i < destList.Count; i++)
        {
            for (int j = 0; j < sourceList.Count; j++)
            {
                if (destList[i] == sourceList[j])
                {
                    matchCount++;
                }
            }
        }
        if (matchCount == destList.Count) return true;
        return false;
    }
    /// <summary>
    /// The step-1 config sets how many selected gods a tier needs. With fewer selected, no tier
    /// applies; otherwise the tier is the highest step level that enough gods reach. A result of 0
    /// leaves it null.
    /// </summary>
    private void GetMatrixStepInfo()
    {
        mMatrixGodOrderInfo = null;
        legend_god_matrix_orderClass orderClass = LegendGodConfigManager.GetMatrixStepInfoByStep(1);
        if (orderClass != null)
        {
            int needNums = orderClass.mNeedNums;
            if (mSelectList.Count >= needNums)
            {
                int stepLv = GetMatrixStepLv(needNums);
                if (stepLv > 0)
                    mMatrixGodOrderInfo = LegendGodConfigManager.GetMatrixStepInfoByStep(stepLv);
            }
            else
            {
                //当前布阵数量没有阶位阵的满足数量
                mMatrixGodOrderInfo = null;
            }
        }
    }
    /// <summary>
    /// Adds the current tier's pack values to dic and clears dic when no tier applies. Callers pass
    /// a new, empty dictionary.
    /// </summary>
    private void GetStepDic(ref Dictionary<string, float> dic)
    {
        if (mMatrixGodOrderInfo != null)
        {
            string package = mMatrixGodOrderInfo.mMatrixOrderPackId;
            PropPack propPackage = PropManager.GetLegendGodLvPropPack(package);
            if (propPackage != null)
            {
                List<LegendGodTool.PropInfo> props = GetProps(propPackage);
                for (int i = 0; i < props.Count; i++)
                {
                    dic.Add(props[i].mName, props[i].mValue);
                }
            }
        }
        else
        {
            dic.Clear();
        }
    }
    /// <summary>
    /// Counts down from the configured max step and returns the first level i where at least
    /// fNeedNum selected gods have step level i or higher. For example, with need 3, max 6 and gods
    /// at steps 5, 4, 2, 1, levels 6 to 3 reach at most 2 gods, and level 2 reaches 3, so it
    /// returns 2. It returns 0 if no level qualifies.
    /// </summary>
    private int GetMatrixStepLv(int fNeedNum)
    {
        int maxLv = LegendGodConfigManager.GetMaxStepLv();
        int curLv = 0;
        for (int i = maxLv; i > 0; i--)
        {
            int reachedCount = 0;
            for (int j = 0; j < mSelectList.Count; j++)
            {
                // Selected ids missing from the lookup or mapped to null are not counted.
                if (mLegendGodInfoDic.ContainsKey(mSelectList[j].mHangGodId))
                {
                    LegendGodInfo godInfo = mLegendGodInfoDic[mSelectList[j].mHangGodId];
                    if (godInfo != null)
                    {
                        int stepLv = godInfo.mStepLv;
                        if (stepLv >= i)
                        {
                            reachedCount++;
                        }
                    }
                }
            }
            if (reachedCount >= fNeedNum)
            {
                curLv = i;
                break;
            }
        }
        return curLv;
    }
    /// <summary>
    /// Rebuilds mMatrixPropDic from three sources: the step pack of each selected god at its own
    /// step level, then combo packs and the tier pack. Values for the same property name add up
    /// across all of them.
    /// </summary>
    private void SetMatrixStepProp()
    {
        mMatrixPropDic.Clear();
        for (int i = 0; i < mSelectList.Count; i++)
        {
            if (mLegendGodInfoDic.ContainsKey(mSelectList[i].mHangGodId))
            {
                LegendGodInfo godInfo = mLegendGodInfoDic[mSelectList[i].mHangGodId];
                if (godInfo != null)
                {
                    LegendGodStepClass stepClass = LegendGodConfigManager.GetGodStepUpInfo(godInfo.mGodId, godInfo.mStepLv);
                    if (stepClass != null)
                    {
                        string package = stepClass.mPackId;
                        PropPack propPackage = PropManager.GetLegendGodLvPropPack(package);
                        if (propPackage != null)
                        {
                            List<LegendGodTool.PropInfo> props = GetProps(propPackage);
                            for (int j = 0; j < props.Count; j++)
                            {
                                LegendGodTool.PropInfo pInfo = props[j];
                                if (!mMatrixPropDic.ContainsKey(pInfo.mName))
                                {
                                    mMatrixPropDic.Add(pInfo.mName, pInfo.mValue);
                                }
                                else
                                {
                                    float propValues = mMatrixPropDic[pInfo.mName] + pInfo.mValue;
                                    mMatrixPropDic[props[j].mName] = propValues;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Combo and tier bonuses are merged separately, then added onto the per-god step totals.
        Dictionary<string, float> percentDic = new Dictionary<string, float>();
        SetMatrixPropDataByStepAndList(ref percentDic);
        foreach (KeyValuePair<string, float> pair in percentDic)
        {
            if (mMatrixPropDic.ContainsKey(pair.Key))
            {
                float propValues = mMatrixPropDic[pair.Key] + pair.Value;
                mMatrixPropDic[pair.Key] = propValues;
            }
            else
            {
                float v = pair.Value;
                mMatrixPropDic.Add(pair.Key, v);
            }
        }
    }
    /// <summary>
    /// Fills percentAddDic with combo totals first; GetMatrixGodProp clears it before that. Tier
    /// pack values are then added on top.
    /// </summary>
    private void SetMatrixPropDataByStepAndList(ref Dictionary<string, float> percentAddDic)
    {

        GetMatrixGodProp(ref percentAddDic);
        Dictionary<string, float> fStepSelectPropDic = new Dictionary<string, float>();
        GetStepDic(ref fStepSelectPropDic);

        foreach (KeyValuePair<string, float> pair in fStepSelectPropDic)
        {
            if (percentAddDic.ContainsKey(pair.Key))
            {
                float propValues = percentAddDic[pair.Key] + pair.Value;
                percentAddDic[pair.Key] = propValues;
            }
            else
            {
                percentAddDic.Add(pair.Key, pair.Value);
            }
        }
    }
    /// <summary>
    /// Reads every key of the pack and cuts each value to an int, so 12.7 becomes 12. Values of 0
    /// or below are dropped, so those properties never reach the dictionaries.
    /// </summary>
    private List<LegendGodTool.PropInfo> GetProps(PropPack package)
    {
        List<LegendGodTool.PropInfo> props = new List<LegendGodTool.PropInfo>();
        foreach (string key in package.Keys)
        {
            int value = (int)package.GetPropValue(key);
            if (value > 0)
            {
                LegendGodTool.PropInfo info = new LegendGodTool.PropInfo();
                info.mName = key;
                info.mValue = value;
                props.Add(info);
            }
        }
        return props;
    }
    /// <summary>
    /// Plays the label flash on the name and value labels of each base row and on the single label
    /// of each state row. Rows without a LabelBlingEffect component are skipped.
    /// </summary>
    public void BlingEffect()
    {
        int count_0 = mbasePropGrid.mDataSource.Count;
        if(mbasePropGrid != null)
        {
            for(int i =0;i<count_0;i++)
            {
                UIGridItem gridItem = mbasePropGrid.GetCustomGridItem(i);
                if ( gridItem != null && gridItem.mScripts.Length>=1)  
                {
                    // The base row layout is icon, name label, value label, matching
                    // UpdateShowBaseGrid.
                    UILabel lbName = gridItem.mScripts[1]as UILabel;
                    UILabel lbValue = gridItem.mScripts[2] as UILabel;
                    if(lbName != null)
                    {
                        LabelBlingEffect bling = lbName.GetComponent<LabelBlingEffect>();
                        if(bling != null)
                        {
                            bling.PlayEffect();
                        }
                    }
                    if(lbValue != null)
                    {
                        LabelBlingEffect bling = lbValue.GetComponent<LabelBlingEffect>();
                        if (bling != null)
                        {
                            bling.PlayEffect();
                        }
                    }
                }
            }
        }
        int count_1 = mStatePropGrid.mDataSource.Count;
        if (mStatePropGrid != null)
        {
            for (int i = 0; i < count_1; i++)
            {
                UIGridItem gridItem = mStatePropGrid.GetCustomGridItem(i);
                if (gridItem != null && gridItem.mScripts.Length >= 1)
                {
                    // The state row layout has only the combined label at index 0, matching
                    // UpdateShowStateGrid.
                    UILabel lbInfo = gridItem.mScripts[0] as UILabel;
                    if (lbInfo != null)
                    {
                        LabelBlingEffect bling = lbInfo.GetComponent<LabelBlingEffect>();
                        if (bling != null)
                        {
                            bling.PlayEffect();
                        }
                    }
                }
            }
        }
    }
}

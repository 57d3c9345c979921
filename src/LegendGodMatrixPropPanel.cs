/*
 * Builds a property panel for a matrix of selected legend gods. ShowAllInfo stores the god info
 * table, the selected slots and the main god, and when all three are non-null it runs a fixed
 * pipeline. The pipeline reads the main god's level pack, finds the configured god combinations
 * fully present among the selected slots, and picks the highest matrix step that enough selected
 * gods reach. It then updates the step and combination labels and resizes the layout background
 * one frame later. Next it sums bonus properties from the selected gods' step packs, the
 * combination packs and the step pack, and evaluates each configured property formula twice: once
 * with level-pack values alone and once with the bonuses added. The difference between the two
 * results goes to the base and state grids as PropInfo rows, which the grid callbacks format and
 * BlingEffect can flash.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// All state is per instance and is rebuilt by each ShowAllInfo call; each dictionary is cleared at
/// the start of the step that fills it.
/// </summary>
public class LegendGodMatrixPropPanel : SubUIObject
{
    /// <summary>
    /// Ten step labels, filled in OnStart; index i shows matrix step i+1.
    /// </summary>
    private List<UILabel> mlbStepList = new List<UILabel>();
    /// <summary>
    /// Property name to value from the main god's current level pack; these are the base inputs to
    /// the formulas.
    /// </summary>
    private Dictionary<string, float> mPackPropDic = new Dictionary<string, float>();
    /// <summary>
    /// Property name to summed bonus from the selected gods' step packs, the matched combination
    /// packs and the current matrix step pack.
    /// </summary>
    private Dictionary<string, float> mMatrixPropDic = new Dictionary<string, float>();
    /// <summary>
    /// God id to info, as passed to ShowAllInfo; looked up by each selected slot's mHangGodId.
    /// </summary>
    private Dictionary<string, LegendGodInfo> mLegendGodInfoDic;
    private List<LegendGodPanel.MatrixSelectInfo> mSelectList;
    private UIGrid mbasePropGrid;
    private UIGrid mStatePropGrid;
    private UILabel mlbMatrixDes;
    private UILabel mlbStepName;
    private UILabel mlbLinkName;
    private UITable mTable;
    private UISprite mspTableBack;
    private UISprite mspTitle;
    private LegendGodInfo mMainGodInfo;
    /// <summary>
    /// Config row for the matrix step currently reached, or null when too few selected gods meet
    /// step 1's requirement.
    /// </summary>
    private legend_god_matrix_orderClass mMatrixGodOrderInfo;
    /// <summary>
    /// Base-grid rows keyed by the names in LegendGod_BasePropName; AddDataToGrid overwrites them
    /// with computed values.
    /// </summary>
    private Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo> mBasePropDic = new Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo>();
    /// <summary>
    /// State-grid rows keyed by the names in LegendGod_StatePropName, filled the same way as the
    /// base rows.
    /// </summary>
    private Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo> mStatePropDic = new Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo>();
    /// <summary>
    /// Formula results computed from the level pack alone, keyed by the union of both config name
    /// lists.
    /// </summary>
    private Dictionary<string, float> mBaseResultPropDic = new Dictionary<string, float>();
    /// <summary>
    /// Formula results computed from the level pack plus matrix bonuses; subtracting the base
    /// result gives the shown increase.
    /// </summary>
    private Dictionary<string, float> mAllResultPropDic = new Dictionary<string, float>();
    /// <summary>
    /// Combinations whose whole god id list is among the selected slots.
    /// </summary>
    private List<legend_god_matrix_godClass> mMatrixGodList = new List<legend_god_matrix_godClass>();

    public LegendGodMatrixPropPanel(GameObject go) : base(go)
    {
        Active = true;
    }

    public override void OnStart()
    {
        // Both grids use custom item callbacks, so rows are drawn by UpdateShowBaseGrid and
        // UpdateShowStateGrid from PropInfo data.
        mbasePropGrid = GetChild<UIGrid>("firstPropNode/ScrollView/basePropNode/Grid");
        mbasePropGrid.BindCustomCallBack(UpdateShowBaseGrid);
        mbasePropGrid.StartCustom();

        mStatePropGrid = GetChild<UIGrid>("firstPropNode/ScrollView/statePropNode/Grid");
        mStatePropGrid.BindCustomCallBack(UpdateShowStateGrid);
        mStatePropGrid.StartCustom();

        mlbMatrixDes = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode2/matrixgodlb1");
        mlbLinkName = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode2/name");
        mlbStepName = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/name");

        // Cleared first so a repeated OnStart does not append a second set. The order
        // matrixSteplb1 to matrixSteplb10 must be kept, because ShowMatrixStepDes treats the list
        // index as the step number minus one.
        mlbStepList.Clear();
        UILabel label = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/matrixSteplb1");
        mlbStepList.Add(label);
        label = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/matrixSteplb2");
        mlbStepList.Add(label);
        label = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/matrixSteplb3");
        mlbStepList.Add(label);
        label = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/matrixSteplb4");
        mlbStepList.Add(label);
        label = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/matrixSteplb5");
        mlbStepList.Add(label);
        label = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/matrixSteplb6");
        mlbStepList.Add(label);
        label = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/matrixSteplb7");
        mlbStepList.Add(label);
        label = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/matrixSteplb8");
        mlbStepList.Add(label);
        label = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/matrixSteplb9");
        mlbStepList.Add(label);
        label = GetChild<UILabel>("firstPropNode/ScrollView/UITable/lbNode1/matrixSteplb10");
        mlbStepList.Add(label);

        // The table, its background sprite and the title sprite are measured together in
        // SetTableBack.
        mTable = GetChild<UITable>("firstPropNode/ScrollView/UITable");
        mspTableBack = GetChild<UISprite>("firstPropNode/ScrollView/uitableBack");
        mspTitle = GetChild<UISprite>("firstPropNode/ScrollView/UITable/title/di");
    }

    public override void OnShow(params System.Object[] args)
    {
    }

    public override bool OnClick(GameObject go)
    {
        return false;
    }

    public override void OnHide()
    {
    }

    public override void OnDestroy()
    {
        // BlingEffect checks both grids for null, so after this it does nothing.
        mbasePropGrid = null;
        mStatePropGrid = null;
        mTable = null;
        mspTableBack = null;
    }

    public void ShowAllInfo(Dictionary<string, LegendGodInfo> fDic, List<LegendGodPanel.MatrixSelectInfo> myMatrixSelectInfoList, LegendGodInfo fMainGod)
    {
        mLegendGodInfoDic = fDic;
        mSelectList = myMatrixSelectInfoList;
        mMainGodInfo = fMainGod;
        // When any input is null the fields are still replaced, but the labels and grids keep
        // their previous content.
        if(mLegendGodInfoDic != null && mSelectList != null && mMainGodInfo != null)
        {
            InitPropData();
        }
    }
    /// <summary>
    /// 设置属性值
    /// </summary>
    private void InitPropData()
    {
        /// <summary>
        /// 玩家升阶的增加属性
        /// </summary>
        GetLvPackData();
        /// <summary>
        /// 获取当前英灵的合法的总星级对应品级的英灵阵法
        /// </summary>
        GetMatrixGodListData();
        /// <summary>
        /// 显示阵法效果数据
        /// </summary>
        ShowMatrixGodInfo();
        /// <summary>
        ///  获取当前阵法阶级的数据
        /// </summary>
        GetMatrixStepInfo();
        /// <summary>
        /// 设置当前阶次的显示数据
        /// </summary>
        ShowMatrixStepDes();
        /// <summary>
        /// 初始化属性面板默认值
        /// </summary>
        GetInitAllProp();
        /// <summary>
        /// 设置阵法提供属性
        /// </summary>
        SetMatrixStepProp();
        /// <summary>
        /// 将数据加在到显示面板上
        /// </summary>
        AddDataToGrid();
    }

    private void GetInitAllProp()
    {
        // Resets the four dictionaries that AddDataToGrid reads and writes; the pack and matrix
        // dictionaries are filled by their own steps.
        mBasePropDic.Clear();
        mStatePropDic.Clear();
        mAllResultPropDic.Clear();
        mBaseResultPropDic.Clear();

        // Both config entries are comma-separated property names. If either is null or empty, all
        // four dictionaries stay empty and the grids receive empty lists.
        string baseGeneArrayStr = GameConfigManager.GetConfigDataById("LegendGod_BasePropName");
        string stateGeneArrayStr = GameConfigManager.GetConfigDataById("LegendGod_StatePropName");

        if(!string.IsNullOrEmpty(baseGeneArrayStr) && !string.IsNullOrEmpty(stateGeneArrayStr))
        {
            string[] baseGeneArray = UtilTools.Split(baseGeneArrayStr, ',');
            string[] stateGeneArray = UtilTools.Split(stateGeneArrayStr, ',');
            AddDicPropData(ref mBasePropDic, baseGeneArray);
            AddDicPropData(ref mStatePropDic, stateGeneArray);

            // Both result dictionaries get the union of the base and state names. Every shown name
            // therefore has a formula slot in each, and the split in AddDataToGrid finds each key
            // in both.
            AddAllShowDicPropData(ref mBaseResultPropDic, baseGeneArray, stateGeneArray);
            AddAllShowDicPropData(ref mAllResultPropDic, baseGeneArray, stateGeneArray);
        }
    }

    private void AddAllShowDicPropData(ref Dictionary<string,float> dic,string[] arr_1,string[] arr_2)
    {
        // Adds each name from both arrays with value 0; a name repeated within or across the
        // arrays is added once.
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

    private void AddDicPropData(ref Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo> dic, string[] arr)
    {
        // Builds one zeroed row per distinct name and leaves existing keys untouched.
        for (int i = 0; i < arr.Length; i++)
        {
            if (!dic.ContainsKey(arr[i]))
            {
                LegendGodFirstPropPanel.ShowPropInfo info = new LegendGodFirstPropPanel.ShowPropInfo();
                info.mPropName = arr[i];
                info.mPropVal = 0;
                info.mAddPropVal = 0;
                dic.Add(arr[i], info);
            }
        }
    }

    private void AddDicPropData(ref Dictionary<string, float> dic, string[] arr)
    {
        // Adds each distinct name with 0 and leaves existing keys unchanged.
        for (int i = 0; i < arr.Length; i++)
        {
            if (!dic.ContainsKey(arr[i]))
            {
                dic.Add(arr[i], 0);
            }
        }
    }
    /// <summary>
    /// 获取培养的好感度
    /// </summary>
    private void GetLvPackData()
    {
        // Looks up the level-up config for the main god's id and level, then its property pack.
        // Only positive values survive GetProps, and when a name comes twice the first value is
        // kept. With no config or pack the dictionary stays empty, so the base formulas get no
        // inputs.
        if(mMainGodInfo != null)
        {
            mPackPropDic.Clear();
            LegendGodLvClass info = LegendGodConfigManager.GetGodLevelUpInfo(mMainGodInfo.mGodId, mMainGodInfo.mLv);
            if (info != null)
            {
                string packId = info.mLvPackId;
                PropPack package = PropManager.GetLegendGodLvPropPack(packId);
                if (package != null)
                {
                    List<LegendGodTool.PropInfo> proplist = GetProps(package);
                    for (int i = 0; i < proplist.Count; i++)
                    {
                        LegendGodTool.PropInfo info1 = proplist[i];
                        if (!mPackPropDic.ContainsKey(info1.mName))
                        {
                            float val = info1.mValue;
                            mPackPropDic.Add(info1.mName, val);
                        }
                    }
                }
            }
        }
    }

    private void AddDataToGrid()
    {
        // Level-pack values become the inputs for the base formulas; ValueNum holds text, so each
        // float is converted with ToString.
        List<BasePackInfo> packInfos = new List<BasePackInfo>();
        foreach (var item in mPackPropDic)
        {
            BasePackInfo packInfo = new BasePackInfo();
            packInfo.ValueName = item.Key;
            packInfo.ValueNum = item.Value.ToString();
            packInfos.Add(packInfo);
        }
        // Keys are copied first because the loop below writes into mBaseResultPropDic, and
        // changing a Dictionary while enumerating it can throw.
        List<string> fBaseKeys = new List<string>();
        foreach (KeyValuePair<string, float> propEntry in mBaseResultPropDic)
        {
            fBaseKeys.Add(propEntry.Key);
        }
        for (int i = 0; i < fBaseKeys.Count; i++)
        {
            // Names with no definition in PropCalculateDataManager keep the 0 set in
            // GetInitAllProp.
            godpropdefinedClass info = PropCalculateDataManager.GetOnePropInfo(fBaseKeys[i]);
            if (info != null)
            {
                float val = ExpressionCalculate.Expression(PropCalculateDataManager.CalculateType.God, packInfos, info.mFormula);
                mBaseResultPropDic[fBaseKeys[i]] = val;
            }
        }
        ///////////////////
        Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo> combinDic = new Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo>();
        // combinDic pairs each level-pack value (mPropVal) with the matrix bonus (mAddPropVal);
        // their sum is the input to the total formulas.
        CombinePropAndAdd(ref combinDic);
        List<BasePackInfo> alllist = new List<BasePackInfo>();
        foreach (var item in combinDic)
        {
            BasePackInfo info = new BasePackInfo();
            info.ValueName = item.Key;
            // For example, a level value of 100 and a bonus of 20 for one name give the input 120;
            // a name found only in the matrix dictionary gives 0 + 20.
            info.ValueNum = (item.Value.mAddPropVal + item.Value.mPropVal).ToString();
            alllist.Add(info);
        }
        List<string> fAllKeys = new List<string>();
        foreach (KeyValuePair<string, float> propEntry in mAllResultPropDic)
        {
            fAllKeys.Add(propEntry.Key);
        }
        for (int i = 0; i < fAllKeys.Count; i++)
        {
            godpropdefinedClass info = PropCalculateDataManager.GetOnePropInfo(fAllKeys[i]);
            if (info != null)
            {
                float val = ExpressionCalculate.Expression(PropCalculateDataManager.CalculateType.God, alllist, info.mFormula);
                mAllResultPropDic[fAllKeys[i]] = val;
            }
        }
        // Splits each result into the level-only value (mPropVal) and the increase (mAddPropVal).
        // If a key's formula just reads one input with level 100 and bonus 20, the base is 100,
        // the total 120 and the increase 20.
        Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo> result = new Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo>();
        foreach (KeyValuePair<string, float> propEntry in mAllResultPropDic)
        {
            // Both result dictionaries are seeded with the same names in GetInitAllProp, so every
            // key seeded there takes this branch.
            if (mBaseResultPropDic.ContainsKey(propEntry.Key))
            {
                LegendGodFirstPropPanel.ShowPropInfo info = new LegendGodFirstPropPanel.ShowPropInfo();
                info.mPropName = propEntry.Key;
                info.mPropVal = mBaseResultPropDic[propEntry.Key];
                info.mAddPropVal = propEntry.Value - mBaseResultPropDic[propEntry.Key];
                result.Add(propEntry.Key, info);
            }
            else
            {
                LegendGodFirstPropPanel.ShowPropInfo info = new LegendGodFirstPropPanel.ShowPropInfo();
                info.mPropName = propEntry.Key;
                info.mPropVal = 0;
                info.mAddPropVal = propEntry.Value;
                result.Add(propEntry.Key, info);
            }
        }

        List<object> dataList = new List<object>();
        List<object> addlist = new List<object>();

        // Copies the split rows onto the base and state names; a name listed in both configs gets
        // the same row in both grids.
        SetValueToDic(result, mBasePropDic);
        SetValueToDic(result, mStatePropDic);
        // Only mAddPropVal reaches the grids, so each row shows the matrix increase rather than
        // the total.
        SetListDataByDic(mBasePropDic, ref dataList);
        SetListDataByDic(mStatePropDic, ref addlist);

        mbasePropGrid.AddCustomDataList(dataList);
        mStatePropGrid.AddCustomDataList(addlist);
    }

    private void CombinePropAndAdd(ref Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo> combinDic)
    {
        // Level-pack entries go in first. A name found in both dictionaries therefore keeps its
        // level value in mPropVal and gets the matrix value in mAddPropVal.
        foreach (var item in mPackPropDic)
        {
            if (!combinDic.ContainsKey(item.Key))
            {
                LegendGodFirstPropPanel.ShowPropInfo propInfo = new LegendGodFirstPropPanel.ShowPropInfo();
                propInfo.mPropName = item.Key;
                propInfo.mPropVal = item.Value;
                combinDic.Add(item.Key, propInfo);
            }
        }

        foreach (KeyValuePair<string, float> propEntry in mMatrixPropDic)
        {
            if (!combinDic.ContainsKey(propEntry.Key))
            {
                LegendGodFirstPropPanel.ShowPropInfo add = new LegendGodFirstPropPanel.ShowPropInfo();
                add.mPropName = propEntry.Key;
                add.mAddPropVal = propEntry.Value;
                combinDic.Add(propEntry.Key, add);
            }
            else
            {
                // The row is read, changed and stored back, so the change also holds if
                // ShowPropInfo is a value type. Each key appears once in mMatrixPropDic, so
                // assigning gives the full bonus.
                LegendGodFirstPropPanel.ShowPropInfo info = combinDic[propEntry.Key];
                info.mAddPropVal = propEntry.Value;
                combinDic[propEntry.Key] = info;
            }
        }
    }

    private void SetValueToDic(Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo> fCombinDic, Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo> fDic)
    {
        // Keys are copied before the loop because entries of fDic are replaced inside it.
        List<string> fKeys = new List<string>();
        foreach (KeyValuePair<string, LegendGodFirstPropPanel.ShowPropInfo> propEntry in fDic)
        {
            fKeys.Add(propEntry.Key);
        }
        for (int i = 0; i < fKeys.Count; i++)
        {
            // Names without a computed result keep their zeroed row from GetInitAllProp.
            if (fDic.ContainsKey(fKeys[i]) && fCombinDic.ContainsKey(fKeys[i]))
            {
                fDic[fKeys[i]] = fCombinDic[(fKeys[i])];
            }
        }
    }

    private void SetListDataByDic(Dictionary<string, LegendGodFirstPropPanel.ShowPropInfo> fDic, ref List<object> list)
    {
        foreach (var item in fDic)
        {
            LegendGodTool.PropInfo info = new LegendGodTool.PropInfo();
            info.mName = item.Key;
            info.mValue = item.Value.mAddPropVal;
            list.Add(info);
        }
    }

    private void GetMatrixGodListData()
    {
        // Combinations are rebuilt from scratch for the current selection.
        mMatrixGodList.Clear();
        int totalCount = mSelectList.Count;
        List<string> tempList = new List<string>();
        for (int i = 0; i < mSelectList.Count; i++)
        {
            tempList.Add(mSelectList[i].mHangGodId);
        }

        legend_god_matrix_godClass[] maxtrixList = LegendGodConfigManager.GetMatrixGodList();
        if (maxtrixList != null)
        {
            for (int i = 0; i < maxtrixList.Length; i++)
            {
                legend_god_matrix_godClass info = maxtrixList[i];
                if(info != null)
                {
                    // A combination that needs more gods than are selected is rejected before the
                    // list comparison. Every matching combination is kept, so overlapping ones
                    // each add their pack in GetMatrixGodProp.
                    if(totalCount >= info.mGodIdList.Count && IsContainList(tempList,info.mGodIdList))
                    {
                        mMatrixGodList.Add(info);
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
    /// 显示当前走的阵法显示
    /// </summary>
    private void ShowMatrixGodInfo()
    {
        // Joins the names of the matched combinations one per line, with no trailing newline; two
        // matches give nameA, a newline, then nameB.
        string content = string.Empty;
        mlbMatrixDes.text = string.Empty;
        if (mMatrixGodList.Count == 1)
        {
            content = TextManager.GetUIString(mMatrixGodList[0].mName);
           
        }
        else
        {
            for (int i = 0; i < mMatrixGodList.Count; i++)
            {
                legend_god_matrix_godClass info = mMatrixGodList[i];
                if (i != mMatrixGodList.Count - 1)
                {
                    content = content + TextManager.GetUIString(info.mName) + "\n";
                }
                else
                {
                    content += TextManager.GetUIString(info.mName);
                }
            }
        }
        // With no match the description and its heading are both hidden, and SetTableBack then
        // leaves the description height out.
        if (mMatrixGodList.Count == 0)
        {
            mlbMatrixDes.gameObject.SetActive(false);
            mlbLinkName.gameObject.SetActive(false);
        }
        else
        {
            mlbLinkName.gameObject.SetActive(true);
            mlbMatrixDes.gameObject.SetActive(true);
            mlbMatrixDes.text = content;
        }

        // Label text and visibility have changed, so the table is laid out again.
        RefreshTable();
    }

    private void GetMatrixGodProp(ref Dictionary<string, float> fMatrixGodPropDic)
    {
        // Sums each matched combination's pack into the given dictionary. A name found in two
        // combinations gets both values added, so 5 and 3 give 8.
        fMatrixGodPropDic.Clear();
        for (int i = 0; i < mMatrixGodList.Count; i++)
        {
            legend_god_matrix_godClass info = mMatrixGodList[i];
            string packId = info.mGodListPackId;
            PropPack package = PropManager.GetLegendGodLvPropPack(packId);
            if(package != null)
            {
                List<LegendGodTool.PropInfo> proplist = GetProps(package);
                for (int j = 0; j < proplist.Count; j++)
                {
                    LegendGodTool.PropInfo info1 = proplist[j];
                    if (!fMatrixGodPropDic.ContainsKey(info1.mName))
                    {
                        fMatrixGodPropDic.Add(info1.mName, info1.mValue);
                    }
                    else if (fMatrixGodPropDic.ContainsKey(info1.mName))
                    {
                        float val = fMatrixGodPropDic[info1.mName] + info1.mValue;
                        fMatrixGodPropDic[proplist[j].mName] = val;
                    }
                }
            }
        }
    }

    private bool IsContainList(List<string> sourceList,List<string> destList)
    {
        // Null lists give false.
        if(sourceList == null || destList == null)
            return false;

        // Returns true when the number of equal pairs equals destList's length. With destList [A,
        // B] and sourceList [A, B, C] the count is 2 and the result is true. Each equal pair
        // counts, so a repeated id in either list adds extra matches. An empty destList gives 0 ==
        // 0 and so true.
        int count = 0;
        for (int i = 0; i < destList.Count; i++)
        {
            for (int j = 0; j < sourceList.Count; j++)
            {
                if (destList[i] == sourceList[j])
                {
                    count++;
                }
            }
        }
        if(count == destList.Count)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void GetMatrixStepInfo()
    {
        // Step 1's mNeedNums is how many selected gods must reach a step level. Below that, or
        // when step 1 has no config, no step is active.
        mMatrixGodOrderInfo = null;
        legend_god_matrix_orderClass steplessInfo = LegendGodConfigManager.GetMatrixStepInfoByStep(1);
        if (steplessInfo != null)
        {
            int fConfigNum = steplessInfo.mNeedNums;		//最小需求数量
            if (mSelectList.Count >= fConfigNum)
            {
                // fLv is 0 when no level from the maximum down to 1 has enough gods, which leaves
                // the order info null.
                int fLv = GetMatrixStepLv(fConfigNum);
                if(fLv > 0)
                {
                    mMatrixGodOrderInfo = LegendGodConfigManager.GetMatrixStepInfoByStep(fLv);
                }
            }
            else
            {
                mMatrixGodOrderInfo = null;
            }
        }
    }

    private void ShowMatrixStepDes()
    {
        // Steps 1 to mOrder are shown green and later ones grey; with mOrder 3, steps 1 to 3 are
        // green and 4 to 10 grey. A label whose step has no config keeps its previous text.
        if (mMatrixGodOrderInfo != null)
        {
            for (int i = 0; i < mlbStepList.Count; i++)
            {
                legend_god_matrix_orderClass info = LegendGodConfigManager.GetMatrixStepInfoByStep(i + 1);
                if (info != null)
                {
                    // The text key is UI_FengShen_stepDes_ followed by the step number, resolved
                    // through TextManager.
                    string content = TextManager.GetUIString(UtilTools.StringBuilder("UI_FengShen_stepDes_" , (i + 1).ToString()));
                    if (i < mMatrixGodOrderInfo.mOrder)
                    {
                        content = LabelTool.GreenString(content);
                        mlbStepList[i].text = content;
                    }
                    else
                    {
                        content = LabelTool.GreyString(content);
                        mlbStepList[i].text = content;
                    }
                }
            }
        }
        else
        {
            // With no active step, every label is grey whether or not its step is configured.
            for (int i = 0; i < mlbStepList.Count; i++)
            {
                string content = TextManager.GetUIString(UtilTools.StringBuilder("UI_FengShen_stepDes_", (i + 1).ToString()));
                content = LabelTool.GreyString(content);
                mlbStepList[i].text = content;
            }
        }
        RefreshTable();
    }

    private void RefreshTable()
    {
        // Repositions the table and refreshes the parent UIPanel if it has one. SetTableBack is
        // then scheduled through a frame trigger with a count of 1. ShowMatrixGodInfo and
        // ShowMatrixStepDes both call this, so each pipeline run schedules SetTableBack twice.
        if (mTable != null)
        {
            mTable.Reposition();
            UIPanel panel = mTable.gameObject.transform.parent.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.Refresh();
            }
        }
        AsyncTrigger.CreateFrameTrigger(1, SetTableBack, null);
    }

    private void SetTableBack(VarStore args)
    {
        mspTableBack.gameObject.SetActive(true);
        mTable.gameObject.SetActive(true);
        // The background height is a fixed 330 plus the step heading, the link heading, the
        // description only while active, the title and a 40 margin. Heights 30, 30, 60 and 40 give
        // 330+30+30+60+40+40 = 530. The link heading counts even when hidden.
        int deta = 40;
        int height = 0;
        int width = mspTableBack.width;
        height = 330 + mlbStepName.height + mlbLinkName.height + (mlbMatrixDes.gameObject.activeInHierarchy ? mlbMatrixDes.height : 0) + mspTitle.height + deta;
        mspTableBack.SetDimensions(width, height);
        Vector3 pos = Vector3.zero;
        pos.x = 0;
        // Places the background half its height below the table's y, then 10 lower (deta/4). With
        // height 530 and table y 0 that gives -265 - 10 = -275. Both divisions are integer, so an
        // odd height loses half a unit.
        pos.y = mTable.transform.localPosition.y - height / 2 - deta / 4;
        pos.z = 0;
        mspTableBack.transform.localPosition = pos;
    }

    private void GetStepDic(ref Dictionary<string, float> dic)
    {
        // Adds the current step's pack values to dic, or clears dic when no step is active.
        // Dictionary.Add throws on a name already present, so this is called with a new
        // dictionary.
        if (mMatrixGodOrderInfo != null)
        {
            string packId = mMatrixGodOrderInfo.mMatrixOrderPackId;
            PropPack package = PropManager.GetLegendGodLvPropPack(packId);
            if(package != null)
            {
                List<LegendGodTool.PropInfo> proplist = GetProps(package);
                for (int i = 0; i < proplist.Count; i++)
                {
                    dic.Add(proplist[i].mName, proplist[i].mValue);
                }
            }
        }
        else
        {
            dic.Clear();
        }
    }
    /// <summary>
    /// 依次从最高阶降下来，如果满足需求数量返回该等级
    /// </summary>
    /// <returns></returns>
    private int GetMatrixStepLv(int fNeedNum)
    {
        // Scans from GetMaxStepLv downwards and returns the first level that at least fNeedNum
        // selected gods have reached. With need 3 and selected step levels 5, 4, 2 and 1, every
        // level above 2 has at most 2 gods and level 2 has 3, so 2 is returned. Slots missing from
        // the info table never count, and 0 means no level qualifies.
        int fMaxLv = LegendGodConfigManager.GetMaxStepLv();
        int fLv = 0;
        legend_god_matrix_orderClass steplessInfo = LegendGodConfigManager.GetMatrixStepInfoByStep(1);
        if (steplessInfo != null)
        {
            int fConfigNum = steplessInfo.mNeedNums;		//最小需求数量
            if (mSelectList.Count >= fConfigNum)
            {
                for (int i = fMaxLv; i > 0; i--)
                {
                    int fLvCount = 0;
                    for (int j = 0; j < mSelectList.Count; j++)
                    {
                        if (mLegendGodInfoDic.ContainsKey(mSelectList[j].mHangGodId))
                        {
                            LegendGodInfo info = mLegendGodInfoDic[mSelectList[j].mHangGodId];
                            if (info != null)
                            {
                                int fStepLv = info.mStepLv;
                                if (fStepLv >= i)
                                {
                                    fLvCount++;
                                }
                            }
                        }
                    }
                    if (fLvCount >= fNeedNum)
                    {
                        fLv = i;
                        break;
                    }
                }
            }
        }
        return fLv;
    }

    private void SetMatrixStepProp()
    {
        // Sums, by name, each selected god's step pack for its own mStepLv. A god missing from the
        // table or without step config adds nothing.
        mMatrixPropDic.Clear();
        for (int i = 0; i < mSelectList.Count; i++)
        {
            if (mLegendGodInfoDic.ContainsKey(mSelectList[i].mHangGodId))
            {
                LegendGodInfo info = mLegendGodInfoDic[mSelectList[i].mHangGodId];
                if(info != null)
                {
                    LegendGodStepClass stepinfo = LegendGodConfigManager.GetGodStepUpInfo(info.mGodId, info.mStepLv);
                    if (stepinfo != null)
                    {
                        string packId = stepinfo.mPackId;
                        PropPack package = PropManager.GetLegendGodLvPropPack(packId);
                        if(package != null)
                        {
                            List<LegendGodTool.PropInfo> proplist = GetProps(package);
                            for (int j = 0; j < proplist.Count; j++)
                            {
                                LegendGodTool.PropInfo info1 = proplist[j];
                                if (!mMatrixPropDic.ContainsKey(info1.mName))
                                {
                                    mMatrixPropDic.Add(info1.mName, info1.mValue);
                                }
                                else
                                {
                                    float val = mMatrixPropDic[info1.mName] + info1.mValue;
                                    mMatrixPropDic[proplist[j].mName] = val;
                                }
                            }
                        }
                    }
                }
            }
        }
        // Combination and matrix-step bonuses are then added on top, so one name can collect from
        // all three sources; step packs of 10 and 15 plus a combination's 5 give 30.
        Dictionary<string, float> percentAddDic = new Dictionary<string, float>();
        SetMatrixPropDataByStepAndList(ref percentAddDic);

        foreach (var item in percentAddDic)
        {
            if (mMatrixPropDic.ContainsKey(item.Key))
            {
                float matrixValue = mMatrixPropDic[item.Key];
                float percentAdd = item.Value;
                mMatrixPropDic[item.Key] = matrixValue + percentAdd;
            }
            else
            {
                float percentAdd = item.Value;
                mMatrixPropDic.Add(item.Key, percentAdd);
            }
        }
    }

    private void SetMatrixPropDataByStepAndList(ref Dictionary<string, float> percentAddDic)
    {
        // Starts from the combination sums, which GetMatrixGodProp clears first, and then adds the
        // current step's pack name by name.
        GetMatrixGodProp(ref percentAddDic);
        Dictionary<string, float> stepDic = new Dictionary<string, float>();
        GetStepDic(ref stepDic);

        foreach (var item in stepDic)
        {
            if (percentAddDic.ContainsKey(item.Key))
            {
                float currentValue = percentAddDic[item.Key];
                percentAddDic[item.Key] = currentValue + item.Value;
            }
            else
            {
                percentAddDic.Add(item.Key, item.Value);
            }
        }
    }

    private List<LegendGodTool.PropInfo> GetProps(PropPack package)
    {
        List<LegendGodTool.PropInfo> proplist = new List<LegendGodTool.PropInfo>();
        foreach (string name in package.Keys)
        {
            // Values are cast to int before the check, so fractions are truncated: 2.7 becomes 2,
            // and 0.5 is dropped along with zero and negative values.
            int val = (int)package.GetPropValue(name);
            if (val > 0)
            {
                LegendGodTool.PropInfo info = new LegendGodTool.PropInfo();
                info.mName = name;
                info.mValue = val;
                proplist.Add(info);
            }
        }
        return proplist;
    }

    private void UpdateShowBaseGrid(UIGridItem item)
    {
        if (item == null)
            return;

        if (item.mScripts == null || item.oData == null)
            return;

        LegendGodTool.PropInfo info = item.oData as LegendGodTool.PropInfo;
        // mScripts[0] must be the row's UILabel; any other type gives null and the row is left as
        // it was.
        UILabel nameLabel = item.mScripts[0] as UILabel;
        if (info == null || nameLabel == null)
            return;
        string name = TextManager.GetUIString(info.mName);
        // "0.#" keeps at most one decimal, so 12.34 shows as 12.3 and 5 as 5. Names matched by
        // IsContainsPercentKey get a % suffix.
        string val = info.mValue.ToString("0.#");
        if (LegendGodConfigManager.IsContainsPercentKey(info.mName))
        {
            val = UtilTools.StringBuilder(val,"%");
        }
        val = LabelTool.GreenString(val);
        // The row reads name:value, with only the value coloured green.
        nameLabel.text = UtilTools.StringBuilder(name , ":" , val);
    }

    private void UpdateShowStateGrid(UIGridItem item)
    {
        if (item == null)
            return;

        if (item.mScripts == null || item.oData == null)
            return;

        LegendGodTool.PropInfo info = item.oData as LegendGodTool.PropInfo;
        UILabel nameLabel = item.mScripts[0] as UILabel;
        if (info == null || nameLabel == null)
            return;
        string name = TextManager.GetUIString(info.mName);
        string val = info.mValue.ToString("0.#");
        if (LegendGodConfigManager.IsContainsPercentKey(info.mName))
        {
            val = UtilTools.StringBuilder(val, "%");
        }
        // Unlike the base grid, the colon is coloured green together with the value.
        val = LabelTool.GreenString(UtilTools.StringBuilder(":", val));
        nameLabel.text = UtilTools.StringBuilder(name , val);
    }

    public void BlingEffect()
    {
        if (mbasePropGrid != null)
        {
            // The row count comes from each grid's mDataSource. Rows without an item, a first-slot
            // UILabel or a LabelBlingEffect component are skipped.
            int baseElementCount = mbasePropGrid.mDataSource.Count;
            for (int i = 0; i < baseElementCount; i++)
            {
                UIGridItem item = mbasePropGrid.GetCustomGridItem(i);
                if (item != null && item.mScripts.Length >= 1)
                {
                    UILabel showLabel = item.mScripts[0] as UILabel;
                    if (showLabel != null)
                    {
                        LabelBlingEffect blingEffect = showLabel.GetComponent<LabelBlingEffect>();
                        if (blingEffect != null)
                        {
                            blingEffect.PlayEffect();
                        }
                    }
                }
            }
        }

        if (mStatePropGrid != null)
        {
            int stateElementCount = mStatePropGrid.mDataSource.Count;
            for (int i = 0; i < stateElementCount; i++)
            {
                UIGridItem item = mStatePropGrid.GetCustomGridItem(i);
                if (item != null && item.mScripts.Length >= 1)
                {
                    UILabel showLabel = item.mScripts[0] as UILabel;
                    if (showLabel != null)
                    {
                        LabelBlingEffect blingEffect = showLabel.GetComponent<LabelBlingEffect>();
                        if (blingEffect != null)
                        {
                            blingEffect.PlayEffect();
                        }
                    }
                }
            }
        }
    }
}

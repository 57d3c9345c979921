/*
 * Shows a tip card for one selected god and drives its up/down button. ShowAllInfo takes a
 * SelectItemInfo and fills the name, type, step level, relation progress and button label. It then
 * rebuilds mPackPropDic from the stat pack of the god's current step and hands it to a custom
 * grid, whose items are drawn by UpdateShowBaseGrid. OnClick uses the same SelectItemInfo to
 * decide which request to send, or which refusal text to show.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegendGodGodTipInfoPanel: SubUIObject
{
    /// <summary>
    /// mNowIsSelect chooses between the down request (6) and the up request (5). mOpenNums and
    /// mHadHangUp gate the up request, and mUpIndex, -1 unless set, is sent along with it.
    /// </summary>
    public class SelectItemInfo
    {
        public string mMainGodId = string.Empty;
        public LegendGodInfo mSelectGod;
        public bool mNowIsSelect;
        public int mOpenNums;
        public int mUpIndex = -1;
        public int mHadHangUp;
    }

    #region Object
    private UISprite mspBlackBack;

    private UILabel mlbStep;

    private UISlider mSlider;

    private UILabel mlbRelateLv;

    private UILabel mlbGodType;

    private UIGrid mBaseGrid;

    private UILabel mPropDes;

    private UILabel mlbGodName;

    private UIButton mUpBtn;

    private UILabel mLbBtn;
    #endregion

    private float buttonClickInterval = 0.5f;

    /// <summary>
    /// Reused across refreshes: GetLvPackData clears and refills it, then AddDataToGrid copies it
    /// into grid items keyed by stat name.
    /// </summary>
    private Dictionary<string, float> mPackPropDic = new Dictionary<string, float>();

    private SelectItemInfo mSelectInfo;
    
    public LegendGodGodTipInfoPanel(GameObject go) : base(go)
    {
        // Unlike the first skill panel, this panel starts active.
        Active = true;
    }

    public override void OnStart()
    {
        mspBlackBack = GetChild<UISprite>("BlackSprite");

        mlbStep = GetChild<UILabel>("lvNode/stepLv");
        mSlider = GetChild<UISlider>("lvNode/Slider");
        mlbRelateLv = GetChild<UILabel>("lvNode/Slider/hasNeedItem");

        mBaseGrid = GetChild<UIGrid>("ScrollView/basePropNode/Grid");
        // Each grid item is drawn by UpdateShowBaseGrid, which expects a LegendGodTool.PropInfo as
        // its data, as AddDataToGrid supplies.
        mBaseGrid.BindCustomCallBack(UpdateShowBaseGrid);
        mBaseGrid.StartCustom();

        mPropDes = GetChild<UILabel>("ScrollView/DesNode/lbdes");

        mlbGodType = GetChild<UILabel>("lvNode/typeValue");

        mlbGodName = GetChild<UILabel>("lvNode/name");

        mUpBtn = GetChild<UIButton>("UpBtn");
        mLbBtn = GetChild<UILabel>("UpBtn/Label");
    }

    public override void OnShow(params object[] args)
    {
        
    }

    /// <summary>
    /// Until ShowAllInfo has supplied a selection, every click is ignored, including clicks on the
    /// background. Every path returns false.
    /// </summary>
    public override bool OnClick(GameObject sender)
    {
        if (mSelectInfo == null)
        {
            return false;
        }
        if (sender == this.mspBlackBack.gameObject)
        {
            Active = false;
        }
        else if (sender == this.mUpBtn.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(this.mUpBtn.gameObject, buttonClickInterval) == false)
            {
                return false;
            }
            // A selected god sends request 6 with the main and selected god ids, and ShowBtn
            // labels the button MatrixDown in this case. mSelectGod must be set, since its id is
            // read.
            if (mSelectInfo.mNowIsSelect)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, 6, mSelectInfo.mMainGodId, mSelectInfo.mSelectGod.mGodId);
            }
            else
            {
                // Up requests are checked in order. No open slots shows lockFull. All open slots
                // in use (mHadHangUp equals mOpenNums) shows hangUpFull. Otherwise request 5 is
                // sent; for example, 3 open slots with 2 used sends it.
                if (mSelectInfo.mOpenNums == 0)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("UI_FengShen_lockFull"));
                }
                else
                {
                    if (mSelectInfo.mOpenNums == mSelectInfo.mHadHangUp)
                    {
                        SystemText.ShowNoneSystemText(TextManager.GetString("UI_FengShen_hangUpFull"));
                    }
                    else
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, 5, mSelectInfo.mMainGodId, mSelectInfo.mSelectGod.mGodId, mSelectInfo.mUpIndex);
                    }
                }
            }
        }
        return false;
    }

    public override void OnHide()
    {
        
    }

    public override void OnDestroy()
    {
        mspBlackBack = null;
        mlbStep = null;
        mSlider = null;
        mlbRelateLv = null;
        mBaseGrid = null;
        mPropDes = null;
        mlbGodType = null;
        mlbGodName = null;
        mUpBtn = null;
        mLbBtn = null;
    }

    /// <summary>
    /// The Show steps each check mSelectGod for null, but InitPropData reads it through
    /// GetLvPackData without a check, so the selection passed in needs mSelectGod set.
    /// </summary>
    public void ShowAllInfo(SelectItemInfo fGodInfo)
    {
        mSelectInfo = fGodInfo;
        ShowName();
        ShowGodType();
        ShowStepLv();
        ShowSliderInfo();
        ShowBtn();
        InitPropData();
    }

    /// <summary>
    /// Adds every key from both arrays with value 0 when absent. Keys already present, including
    /// repeats within the arrays, keep their existing value.
    /// </summary>
    private void AddAllShowDicPropData(ref Dictionary<string, float> dic, string[] arr_1, string[] arr_2)
    {
        for (int i = 0; i < arr_1.Length; i++)
        {
            if(dic.ContainsKey(arr_1[i]) == false)
            {
                dic.Add(arr_1[i], 0);
            }
            else
            {
                continue;
            } 
        }
        for (int i = 0; i < arr_2.Length; i++)
        {
            if (dic.ContainsKey(arr_2[i]) == false)
            {
                dic.Add(arr_2[i], 0);
            }
            else
            {
                continue;
            }
        }
    }

    /// <summary>
    /// Only hides the panel; nothing is redrawn.
    /// </summary>
    public void RefreshInfo()
    {
        Active = false;
    }

    #region Show
    void ShowName()
    {
        if (mSelectInfo.mSelectGod != null)
        {
            // The name comes from the god's NPC id and is coloured by LabelTool.Quality, which is
            // given mQuality + 1.
            mlbGodName.text = LabelTool.Quality(TextManager.GetNameString(mSelectInfo.mSelectGod.mNpcId), mSelectInfo.mSelectGod.mQuality + 1);
        }
    }

    void ShowGodType()
    {
        if (mSelectInfo.mSelectGod != null)
        {
            LegendGodClientInfoClass tempGodInfo = LegendGodConfigManager.GetGodClientInfo(mSelectInfo.mSelectGod.mGodId);
            if (tempGodInfo != null)
            {
                mlbGodType.text = TextManager.GetUIString(UtilTools.StringBuilder("UI_FengShen_Type_", tempGodInfo.mType));
            }
        }
    }
    void ShowStepLv()
    {
        if (mSelectInfo.mSelectGod != null)
        {
            // The step number is first turned into text through the ui_DataNums_ key, then
            // inserted into the UI210082 string.
            string stepLv = TextManager.GetUIString(UtilTools.StringBuilder("ui_DataNums_", mSelectInfo.mSelectGod.mStepLv));
            mlbStep.text = TextManager.GetString("UI210082", stepLv);
        }
    }
    
    void ShowSliderInfo()
    {
        if (mSelectInfo.mSelectGod != null)
        {
            LegendGodStepClass info = LegendGodConfigManager.GetGodStepUpInfo(mSelectInfo.mSelectGod.mGodId, mSelectInfo.mSelectGod.mStepLv);
            if (info != null)
            {
                int needNum = info.mNextStepNeedLimit;
                int hadNum = mSelectInfo.mSelectGod.mRelateLv;
                // Casting before the division keeps the fraction: 30 of 120 gives 0.25 and the
                // label "30/120", where integer division would give 0.
                mSlider.value = (float)hadNum / needNum;
                mlbRelateLv.text = UtilTools.StringBuilder(hadNum, "/", needNum);
            }
        }
    }

    void ShowBtn()
    {
        if (mSelectInfo != null)
        {
            if (mSelectInfo.mSelectGod != null)
            {
                if (mSelectInfo.mNowIsSelect)
                {
                    mLbBtn.text = TextManager.GetUIString("UI_FengShen_MatrixDown");
                }
                else
                {
                    mLbBtn.text = TextManager.GetUIString("UI_FengShen_MatrixUp");
                }
            }
        }
    }
    #endregion

    #region BaseGrid 基础属性界面

    void UpdateShowBaseGrid(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        LegendGodTool.PropInfo tempInfo = item.oData as LegendGodTool.PropInfo;
        UILabel tempLb = item.mScripts[0] as UILabel;
        if (tempInfo == null || tempLb == null)
        {
            return;
        }
        string propName = TextManager.GetUIString(tempInfo.mName);
        float propNum = tempInfo.mValue;
        // Stats listed by IsContainsStepPercentKey are divided by 100 and get a "%" suffix, so 250
        // shows as 2.5%. The "0.#" format keeps at most one decimal, so 12.34 shows as 12.3 and 5
        // as 5.
        if (LegendGodConfigManager.IsContainsStepPercentKey(tempInfo.mName))
        {
            propNum = propNum / 100f;
        }
        string numStr = propNum.ToString("0.#");
        if (LegendGodConfigManager.IsContainsStepPercentKey(tempInfo.mName))
        {
            numStr = UtilTools.StringBuilder(numStr, "%");
        }
        tempLb.text = UtilTools.StringBuilder(propName, ":", numStr);
    }
    /// <summary>
    /// Keeps only stats whose value parses above 0, so zero or negative stats never reach the grid.
    /// The value is stored as text and parsed again in GetLvPackData.
    /// </summary>
    List<BasePackInfo> GetProps(PropPack package)
    {
        List<BasePackInfo> nums = new List<BasePackInfo>();
        foreach (string info in package.Keys)
        {
            string valueText = package.GetPropValue(info).ToString();
            if (UtilTools.FloatParse(valueText) > 0f)
            {
                BasePackInfo temp = new BasePackInfo();
                temp.ValueName = info;
                temp.ValueNum = valueText;
                nums.Add(temp);
            }
        }
        return nums;
    }
    //获得基础属性包数据
    void RefreshPropByLv()
    {
        GetLvPackData();
        AddDataToGrid();
    }
    //获得基础属性等级 基础属性包数据
    void InitPropData()
    {
        GetLvPackData();
        AddDataToGrid();
        ShowPropDes();
    }

    #endregion

    /// <summary>
    /// Builds a fresh list in the dictionary's enumeration order on each call and passes it to the
    /// grid.
    /// </summary>
    void AddDataToGrid()
    {
        List<object> tempList = new List<object>();
        SetListDataByDic(mPackPropDic, ref tempList);
        mBaseGrid.AddCustomDataList(tempList);
    }
    void SetListDataByDic(Dictionary<string, float> fDic, ref List<object> list)
    {
        foreach (var entry in fDic)
        {
            LegendGodTool.PropInfo info = new LegendGodTool.PropInfo();
            info.mName = entry.Key;
            info.mValue = entry.Value;
            list.Add(info);
        }
    }
    /// <summary>
    /// Rebuilds the stat map from the current rank's pack; the first occurrence of a stat name
    /// wins, and values are parsed as float, keeping decimals.
    /// </summary>
    void GetLvPackData()
    {
        mPackPropDic.Clear();
        // Reads mSelectGod without a null check. A missing step config or pack leaves the map
        // empty, so the grid receives an empty list.
        LegendGodStepClass info = LegendGodConfigManager.GetGodStepUpInfo(mSelectInfo.mSelectGod.mGodId, mSelectInfo.mSelectGod.mStepLv);
        if (info != null)
        {
            string propPackId = info.mPackId;
            PropPack tempPack = PropManager.GetLegendGodLvPropPack(propPackId);
            if (tempPack != null)
            {
                List<BasePackInfo> tempPropList = GetProps(tempPack);
                for (int i = 0; i < tempPropList.Count; i++)
                {
                    BasePackInfo tempInfo = tempPropList[i];
                    if (!mPackPropDic.ContainsKey(tempInfo.ValueName))
                    {
                        float tempNum = UtilTools.FloatParse(tempInfo.ValueNum, 0f);
                        mPackPropDic.Add(tempInfo.ValueName, tempNum);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The description is keyed by the god id, not by its step.
    /// </summary>
    void ShowPropDes()
    {
        if (mSelectInfo.mSelectGod != null)
        {
            mPropDes.text = TextManager.GetUIString(UtilTools.StringBuilder("UI_FengShen_MatrixDes_", mSelectInfo.mSelectGod.mGodId));
        }
    }
}

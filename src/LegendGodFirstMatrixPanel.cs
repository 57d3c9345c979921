/*
 * Shows one legend god matrix: its step level, a slider of relate level toward the next step's
 * limit, either the relate-up or the break button, and the properties granted by the current
 * step's property pack. OnStart must run first because it looks up every widget; ShowAllInfo or
 * RefreshInfo then stores the god info that all display methods read. The property list passes
 * from the pack, through mPackPropDic, into PropInfo objects for the grid, and each grid row is
 * drawn by UpdateShowBaseGrid. Either button opens LegendGodUpPanel with the current info and a
 * consume type.
 */
using UnityEngine;
using System.Collections.Generic;

//矩阵激活界面
public class LegendGodFirstMatrixPanel : SubUIObject {

    /// <summary>
    /// Cooldown in seconds passed to ButtonCoolTimerManager.Click; when that call refuses a click,
    /// OnClick returns before building anything.
    /// </summary>
    float buttonClickInterval = 0.5f;

    UIButton mTuPoBtn;          //突破按钮
    UIButton mbtnRelateUp;      //升级按钮

    UILabel mlbStep;            //矩阵阶级
    UISlider mSlider;           //突破升级进度条
    UILabel mlbRelateLv;        //进度条显示的文字

    UIGrid mBaseGrid;           //突破属性提升的属性列表
    UILabel mPropDes;

    LegendGodInfo mGodInfo;   //当前展示的矩阵信息
    /// <summary>
    /// Rebuilt by GetLvPackData: cleared first, then keyed by property name, holding only values
    /// above zero and the first entry for a repeated name.
    /// </summary>
    Dictionary<string, float> mPackPropDic = new Dictionary<string, float>(); //遍历包属性，取出所有非零属性

    public LegendGodFirstMatrixPanel(GameObject go) : base(go) {
        Active = true;
    }

    public override void OnStart() {
        mTuPoBtn = GetChild<UIButton>("lvNode/btnStepUp");
        mbtnRelateUp = GetChild<UIButton>("lvNode/btnRelateUp");

        mlbStep = GetChild<UILabel>("lvNode/stepLv");
        mSlider = GetChild<UISlider>("lvNode/Slider");
        mlbRelateLv = GetChild<UILabel>("lvNode/Slider/hasNeedItem");


        mBaseGrid = GetChild<UIGrid>("ScrollView/basePropNode/Grid");

        // The callback is bound before StartCustom so that every row added later by
        // AddCustomDataList is drawn through UpdateShowBaseGrid.
        mBaseGrid.BindCustomCallBack(UpdateShowBaseGrid);
        mBaseGrid.StartCustom();

        mPropDes = GetChild<UILabel>("ScrollView/DesNode/lbdes");
    }

    public override void OnShow(params object[] args) {

    }

    public override bool OnClick(GameObject sender) {

        if (sender == mTuPoBtn.gameObject) {
            if (!Instance.Get <ButtonCoolTimerManager>().Click(mTuPoBtn.gameObject, buttonClickInterval)) {
                return false;
            }
            // The two branches build the same request and differ only in mType; the HasView check
            // keeps a second LegendGodUpPanel from opening while one is shown.
            LegendGodUpPanel.GodUpInfo mInfo = new LegendGodUpPanel.GodUpInfo();
            mInfo.mGodInfo = mGodInfo;
            mInfo.mType = LegendGodUpPanel.ConsumeType.Break;
            //突破才需要介绍，升级不需要
            mInfo.mIsMaxLv = LegendGodConfigManager.IsMaxStepLv(mGodInfo.mStepLv);
            if (!GUIManager.HasView<LegendGodUpPanel>()) {
                GUIManager.ShowView<LegendGodUpPanel>(mInfo);
            }
        } else if (sender == mbtnRelateUp.gameObject) {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mbtnRelateUp.gameObject, buttonClickInterval)) {
                return false;
            }
            LegendGodUpPanel.GodUpInfo mInfo = new LegendGodUpPanel.GodUpInfo();
            mInfo.mGodInfo = mGodInfo;
            mInfo.mType = LegendGodUpPanel.ConsumeType.UpRelate;
            mInfo.mIsMaxLv = LegendGodConfigManager.IsMaxStepLv(mGodInfo.mStepLv);
            if (!GUIManager.HasView<LegendGodUpPanel>()) {
                GUIManager.ShowView<LegendGodUpPanel>(mInfo);
            }
        }
        // OnClick returns false on every path, including a handled click.
        return false;
    }

    public override void OnHide() {
      
    }

    public override void OnDestroy() {
        mTuPoBtn = null;
        mbtnRelateUp = null;
        mlbStep = null;
        mSlider = null;
        mlbRelateLv = null;
        mBaseGrid = null;
        mPropDes = null;
    }
    /// <summary>
    /// 显示界面信息
    /// </summary>
    public void ShowAllInfo(LegendGodInfo fGodInfo) {
        // mGodInfo is assigned before the display calls because each of them reads it.
        mGodInfo = fGodInfo;
        ShowStepLv();
        ShowSliderInfo();
        ShowBtn();

        InitPropData();
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    public void RefreshInfo(LegendGodInfo fGodInfo) {
        mGodInfo = fGodInfo;
        ShowStepLv();

        ShowSliderInfo();
        ShowBtn();

        // The description label is not set again here; only ShowAllInfo sets it.
        RefreshPropByLv();
    }
    /// <summary>
    /// 显示阶级
    /// </summary>
    private void ShowStepLv() {
        if (mGodInfo != null) {
            // The number text comes from a key built on the step level, e.g. step 3 reads
            // "ui_DataNums_3", and is then placed into the UI210082 format string.
            string mNumber = TextManager.GetUIString("ui_DataNums_" + mGodInfo.mStepLv);
            mlbStep.text = TextManager.GetString("UI210082", mNumber);
        }
    }
    /// <summary>
    /// 显示slider
    /// </summary>
    private void ShowSliderInfo() {
        if (mGodInfo != null) {
            LegendGodStepClass mConfigInfo = null;

            int mCurLimit = 0;
            // Below max step, the current step's config gives the limit and mRelateLv the
            // progress, e.g. relate 3 against a limit of 10 gives 0.3 and "3/10".
            if (!LegendGodConfigManager.IsMaxStepLv(mGodInfo.mStepLv)) {
                mConfigInfo = LegendGodConfigManager.GetGodStepUpInfo(mGodInfo.mGodId, mGodInfo.mStepLv);
                mCurLimit = mGodInfo.mRelateLv;
            } else {
                mConfigInfo = LegendGodConfigManager.GetGodStepUpInfo(mGodInfo.mGodId, mGodInfo.mStepLv - 1);
                mCurLimit = mConfigInfo.mNextStepNeedLimit;
            }
            if (mConfigInfo != null) {
                int mNeedLmimt = mConfigInfo.mNextStepNeedLimit;
                mSlider.value = mCurLimit / (float)mNeedLmimt;
                mlbRelateLv.text = mCurLimit + "/" + mNeedLmimt;
            }
        }
    }

    /// <summary>
    /// 1显示进度按钮，2显示升级按钮
    /// </summary>
    private void ShowBtn() {
        if (mGodInfo != null) {
            // At max step both buttons are hidden, so neither request can be opened from this
            // panel.
            if (LegendGodConfigManager.IsMaxStepLv(mGodInfo.mStepLv)) {
                mbtnRelateUp.gameObject.SetActive(false);
                mTuPoBtn.gameObject.SetActive(false);
            } else {
                LegendGodStepClass mNextStepConfigInfo = LegendGodConfigManager.GetGodStepUpInfo(mGodInfo.mGodId, mGodInfo.mStepLv);
                if (mNextStepConfigInfo != null) {
                    int mNextLimitLv = mNextStepConfigInfo.mNextStepNeedLimit;
                    int mCurLimitLv = mGodInfo.mRelateLv;
                    // Only an exact match with the limit shows the break button; any other relate
                    // level shows the relate-up button. With no config, the buttons keep their
                    // earlier state.
                    if (mCurLimitLv == mNextLimitLv) {
                        SetBtn(false);
                    } else {
                        SetBtn(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 显示按钮
    /// </summary>
    private void SetBtn(bool bl) {
        // Exactly one of the two buttons is active after this call.
        mbtnRelateUp.gameObject.SetActive(bl);
        mTuPoBtn.gameObject.SetActive(!bl);
    }
    /// <summary>
    /// 突破属性分组
    /// </summary>
    private void UpdateShowBaseGrid(UIGridItem item) {
        // Rows with no scripts or no data are left untouched; the first script must be the UILabel
        // that receives the text.
        if (item == null || item.mScripts == null || item.oData == null) {
            return;
        }
        LegendGodTool.PropInfo mPropInfo = item.oData as LegendGodTool.PropInfo;
        UILabel mlbName = item.mScripts[0] as UILabel;
        if (mPropInfo == null || mlbName == null) {
            return;
        }

        string curPropName = TextManager.GetUIString(mPropInfo.mName);

        float mTempValue= mPropInfo.mValue;
        //对于需要转换的属性,需要把这些属性/100
        if (LegendGodConfigManager.IsContainsStepPercentKey(mPropInfo.mName)) {
            mTempValue = mTempValue / 100.0f;
        }
        string curPropNumber = mTempValue.ToString("0.#");

        if (LegendGodConfigManager.IsContainsStepPercentKey(mPropInfo.mName)) {
            curPropNumber = curPropNumber + "%";
        }

        mlbName.text = curPropName + ":" + curPropNumber;
    }
    /// <summary>
    /// 等级属性包
    /// </summary>
    private List<BasePackInfo> GetProps(PropPack package) {
        List<BasePackInfo> list = new List<BasePackInfo>();
        // Each value is turned into a string and parsed with a default of 0, so values that fail
        // to parse, zero values and negative values are all dropped.
        foreach (string mProName in package.Keys) {
            string valueString = package.GetPropValue(mProName).ToString();
            float mValue = UtilTools.FloatParse(valueString, 0f);
            if (mValue > 0) {
                BasePackInfo info = new BasePackInfo();
                info.ValueName = mProName;
                // The raw string is kept and parsed again as a float when the dictionary is filled.
                info.ValueNum = valueString;
                list.Add(info);
            }
        }
        return list;
    }

    private void RefreshPropByLv() {
        GetLvPackData();
        AddDataToGrid();
    }

    /// <summary>
    /// 获得突破后增加的属性
    /// </summary>
    private void InitPropData() {
        GetLvPackData();
        AddDataToGrid();
        ShowPropDes();
    }

    private void AddDataToGrid() {
        // Grid order follows the order in which the dictionary enumerates its entries.
        List<object> mPropList = new List<object>();
        SetListDataByDic(mPackPropDic, ref mPropList);
        mBaseGrid.ClearCustomGrid();
        mBaseGrid.AddCustomDataList(mPropList);
    }

    private void SetListDataByDic(Dictionary<string, float> fDic, ref List<object> list) {
        foreach (KeyValuePair<string, float> item in fDic) {
            LegendGodTool.PropInfo mInfo = new LegendGodTool.PropInfo();
            mInfo.mName = item.Key;
            mInfo.mValue = item.Value;
            list.Add(mInfo);
        }
    }

    /// <summary>
    /// mGodInfo is read without a null check, so this must run only after a god info has been
    /// stored.
    /// </summary>
    private void GetLvPackData() {
        mPackPropDic.Clear();
        // The pack is the one tied to the current step level, so a step change after RefreshInfo
        // also changes the listed properties.
        LegendGodStepClass mConfigInfo = LegendGodConfigManager.GetGodStepUpInfo(mGodInfo.mGodId, mGodInfo.mStepLv);
        if (mConfigInfo != null) {
            string mPackID = mConfigInfo.mPackId;
            PropPack mPack = PropManager.GetLegendGodLvPropPack(mPackID);
            if (mPack != null) {
                List<BasePackInfo> propList = GetProps(mPack);
                for (int i = 0; i < propList.Count; i++) {
                    BasePackInfo mPackInfo = propList[i];
                    // A repeated property name keeps its first value; later entries are ignored
                    // instead of added together.
                    if (!mPackPropDic.ContainsKey(mPackInfo.ValueName)) {
                        float mValue = UtilTools.FloatParse(mPackInfo.ValueNum, 0f);
                        mPackPropDic.Add(mPackInfo.ValueName, mValue);
                    }
                }
            }
        }
    }


    private void ShowPropDes() {
        if (mGodInfo != null) {
            //矩阵说明=矩阵ID
            mPropDes.text = TextManager.GetUIString("UI_FengShen_MatrixDes_" + mGodInfo.mGodId);
        }
    }


    /// <summary>
    /// Plays the label flash on each grid row and on the description label; rows without a
    /// LabelBlingEffect component are skipped.
    /// </summary>
    public void BlingEffect() {
        if (mBaseGrid != null) {
            // The count comes from the grid's data source, so rows that exist but return no item
            // are skipped by the null check below.
            int mCount = mBaseGrid.mDataSource.Count;
            for (int i = 0; i < mCount; i++) {
                UIGridItem item = mBaseGrid.GetCustomGridItem(i);
                if (item != null && item.mScripts.Length >= 1) {
                    UILabel mlabel = item.mScripts[0] as UILabel;
                    if (mlabel != null) {
                        LabelBlingEffect mEffect = mlabel.GetComponent<LabelBlingEffect>();
                        if (mEffect != null) {
                            mEffect.PlayEffect();
                        }
                    }
                }
            }
        }

        LabelBlingEffect mDesEffect = mPropDes.GetComponent<LabelBlingEffect>();
        if (mDesEffect != null) {
            mDesEffect.PlayEffect();
        }
    }
}

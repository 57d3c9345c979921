/*
 * Shows a tips tab with a bloodline's base properties, addition properties and any bound soul
 * stone, built inside a prefab handed to the constructor. Refresh activates the prefab and
 * rebuilds everything. Each rebuild hides the previous labels and moves them into the mLabelTotal
 * pool. CreateLabel then draws from that pool before cloning a template label. TidyUI then stacks
 * the addition block and the soul stone block under the base block, using the row counts just
 * built. The static Display methods fill a label list from a PropPack and hide leftover labels, so
 * they can serve other panels too.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class MountBloodTipsPanel : IBloodPanelTab
{
    public enum OPENTYPE
    {
        /// <summary>
        /// UP_RANK follows implicitly as 2.
        /// </summary>
        NORMAL = 1,
        UP_RANK,
    }
    /// <summary>
    /// Vertical spacing in local units between label rows; PLUS_DIS is the fixed offset TidyUI uses
    /// when the addition block is hidden.
    /// </summary>
    private const int LABEl_DIS = 30;
    private const int PLUS_DIS = 90;
    private GameObject m_prefab;
    private UILabel mBasePropObj;
    private UILabel mAddtionPropObj;
    private Transform mBasePropTran;
    private Transform mAdditionPropTran;
    private Transform mSoulStoneTran;
    private Transform mSoulStoneObj;
    private UILabel mSoulStoneName;
    private GameObject backPic;
    private UILabel mSoulStoneProp;

    /*基础属性*/
    private List<UILabel> mBasePropList = new List<UILabel>();
    /*附加属性*/
    private List<UILabel> mBaseAddPropLIst = new List<UILabel>();
    /*坐骑类型、进阶类型附加属性*/
    private List<UILabel> mAdditionPropList = new List<UILabel>();
    /*当label集合*/
    private List<UILabel> mLabelTotal = new List<UILabel>();

    /// <summary>
    /// With a null object the panel stays unbound and no child lookups run; m_prefab stays null.
    /// </summary>
    public MountBloodTipsPanel(GameObject propTrans)
    {
        if (propTrans == null)
        {
            return;
        }
        m_prefab = propTrans;
        OnStart();
    }

    public BloodTool.TabKey GetTabType
    {
        get { return BloodTool.TabKey.BloodTips; }
    }

    public bool IsShow
    {
        get { return m_prefab.activeInHierarchy; }
    }

    private void OnStart()
    {
        InitComponent();
    }

    /// <summary>
    /// Caches the fixed children by hierarchy path under the prefab, so renaming or moving those
    /// nodes breaks these lookups; the soul stone icon always gets the same texture here.
    /// </summary>
    private void InitComponent()
    {
        if (m_prefab == null)
            return;
        mBasePropObj = IView.GetChild<UILabel>("BgFrame/PropScroll/BasePropLabel/Prop1", m_prefab);
        mAddtionPropObj = IView.GetChild<UILabel>("BgFrame/PropScroll/AdditionPropLabel/Prop1", m_prefab);
        mBasePropTran = IView.GetChild("BgFrame/PropScroll/BasePropLabel", m_prefab).transform;
        mAdditionPropTran = IView.GetChild("BgFrame/PropScroll/AdditionPropLabel", m_prefab).transform;
        mSoulStoneTran = IView.GetChild("BgFrame/PropScroll/SoulStone", m_prefab).transform;
        mSoulStoneObj = IView.GetChild("BgFrame/PropScroll/SoulStone/SoulStoneItem", m_prefab).transform;
        mSoulStoneName = IView.GetChild<UILabel>("BgFrame/PropScroll/SoulStone/NameLabel", m_prefab);
        backPic = IView.GetChild("BgFrame/PropScroll/SoulStone/SoulStoneItem/itemFrame/backPic", m_prefab);
        mSoulStoneProp = IView.GetChild<UILabel>("BgFrame/PropScroll/SoulStone/Prop", m_prefab);
        var soulStoneIcon = IView.GetChild<UITexture>("BgFrame/PropScroll/SoulStone/SoulStoneItem/icon", m_prefab);
        if (soulStoneIcon != null)
        {
            UtilTools.SetMainTexture(soulStoneIcon, "PItem2050104");
        }
    }

    /// <summary>
    /// Only drops the cached child references; the label lists and the prefab reference are left as
    /// they are.
    /// </summary>
    public void Dispose()
    {
        mBasePropObj = null;
        mAddtionPropObj = null;
        mBasePropTran = null;
        mAdditionPropTran = null;
        mSoulStoneTran = null;
        mSoulStoneObj = null;
        mSoulStoneName = null;
        mSoulStoneProp = null;
        backPic = null;
    }

    public void JustHide()
    {
        m_prefab.SetActive(false);
    }

    public void OnClick(GameObject sender, object param)
    {
        
    }

    /// <summary>
    /// Activation comes first so the labels created and positioned below live in an active
    /// hierarchy.
    /// </summary>
    public void Refresh(BloodInfoVo bloodInfoVo)
    {
        m_prefab.SetActive(true);
        OnShowMountBloodInfo(bloodInfoVo);
    }

    /// <summary>
    /// Old labels must go into the pool before CreateLabelList runs so they are reused rather than
    /// cloned again; clearing the lists keeps a label from being in a live list and the pool at
    /// once.
    /// </summary>
    private void OnShowMountBloodInfo(BloodInfoVo info)
    {
        for (int i = 0; i < mBasePropList.Count; i++)
        {
            mBasePropList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < mAdditionPropList.Count; i++)
        {
            mAdditionPropList[i].gameObject.SetActive(false);
        }
        mLabelTotal.AddRange(mBasePropList);
        mBasePropList.Clear();
        mLabelTotal.AddRange(mAdditionPropList);
        mAdditionPropList.Clear();
        // The strength pack depends on quality, star, level and index, while the extra pack
        // ignores level; either may be null, and then that list stays empty.
        PropPack mStrengthPackage = BloodConfigManager.GetBloodStrengthPackage(info.bloodQuality, info.bloodStar, info.bloodLevel, info.bloodIndex);
        PropPack mAdditionPropPackage = BloodConfigManager.GetBloodExtraPackage(info.bloodQuality, info.bloodStar, info.bloodIndex);
        if (mStrengthPackage != null)
        {
            mBasePropList = CreateLabelList(mStrengthPackage, mBasePropObj, mBasePropTran);
            // In the code shown mBaseAddPropLIst is never filled, so the base labels get centred
            // text on a left pivot whenever a strength pack exists.
            if (mBaseAddPropLIst.Count == 0)
            {
                for (int i = 0; i < mBasePropList.Count; i++)
                {
                    mBasePropList[i].alignment = NGUIText.Alignment.Center;                    
                    mBasePropList[i].pivot = UIWidget.Pivot.Left;
                }
            }
            DisplayBaseProps(mStrengthPackage, ref mBasePropList);
        }
        if (mAdditionPropPackage != null)
        {
            mAdditionPropList = CreateLabelList(mAdditionPropPackage, mAddtionPropObj, mAdditionPropTran);
            DisplayAdditionProps(mAdditionPropPackage, ref mAdditionPropList, info.bloodQuality);
        }
        // A soul stone bound to this bloodline index switches the block to its icon, name and
        // property line; otherwise a greyed placeholder is shown.
        var soulStoneInfo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(info.bloodIndex);
        if (soulStoneInfo != null)
        {
            var tmpItemInfo = Instance.Get<ShowTip>().GetItemInfo(soulStoneInfo.stoneID, 1);
            if (tmpItemInfo != null)
            {
                ItemObjectShow.SingleItemShow(tmpItemInfo, mSoulStoneObj, 0);
            }
            mSoulStoneName.text = BloodTool.GetSoulStoneName(soulStoneInfo.stoneID, soulStoneInfo.stoneLevel, soulStoneInfo.stoneType);
            backPic.SetActive(false);
            mSoulStoneProp.gameObject.SetActive(true);
            PropPack extraProps = null;
            string skillStrIndex = string.Empty;
            // Fills extraProps and skillStrIndex through ref and returns which kind of property
            // the stone grants, which picks the text format below.
            PropPackType soulStonePropType = BloodConfigManager.GetSoulStonePropInfo(soulStoneInfo.stoneID, soulStoneInfo.stoneLevel, ref extraProps, ref skillStrIndex);
            if (extraProps != null)
            {
                if (soulStonePropType == PropPackType.PROP_NORMAL)
                {
                    string propStr = string.Empty;
                    foreach (string key in extraProps.Keys)
                    {
                        // Builds the text as localised name, "+", then the value.
                        propStr = UtilTools.StringBuilder(TextManager.GetUIString(key), "+", extraProps.GetPropValue(key));
                    }
                    mSoulStoneProp.text = propStr;
                }
                else if (soulStonePropType == PropPackType.PROP_SKILL)
                {
                    // Skill-type stones hand the label, pack and skill string index to the config
                    // manager to format.
                    BloodConfigManager.SetSkillPropContent(mSoulStoneProp, extraProps, skillStrIndex);
                }
            }
        }
        else
        {
            // The placeholder name is greyed, the back picture is shown, the property line is
            // hidden, and the item slot is cleared by passing null.
            mSoulStoneName.text = LabelTool.GreyString(TextManager.GetUIString("UIBlood0089"));
            backPic.SetActive(true);
            mSoulStoneProp.gameObject.SetActive(false);
            ItemObjectShow.SingleItemShow(null, mSoulStoneObj, 0);
        }
        // Runs last because it reads the counts of the lists rebuilt above.
        TidyUI();
    }

    public void InitTipsPanel(BloodInfoVo info, int type, params object[] param)
    {
        if (info == null)
        {
            return;
        }
    }

    /// <summary>
    /// Makes one label per key, each shifted 60 units left of the template and 30 further down per
    /// row. Three keys give y offsets 0, -30 and -60 under the given parent.
    /// </summary>
    private List<UILabel> CreateLabelList(PropPack propPack, UILabel labelObj, Transform parrentTran)
    {
        var result = new List<UILabel>();
        for (int i = 0; i < propPack.Keys.Count; i++)
        {
            UILabel newLabel = CreateLabel(labelObj.transform.localPosition + new Vector3(-60, i * -LABEl_DIS), 22, string.Empty, labelObj, parrentTran);
            if (newLabel != null)
            {
                result.Add(newLabel);
            }
        }
        return result;
    }
    /// <summary>
    /// Labels come from the front of the pool when any are left, otherwise from a clone of
    /// labelObj. Every field set below is reset on each call because a pooled label still carries
    /// its last text, size, parent and position.
    /// </summary>
    private UILabel CreateLabel(Vector3 vPos, int labelSize, string content, UILabel labelObj, Transform parentTran, string labelName = "PropLabel")
    {
        UILabel uiLabel = null;
        if (mLabelTotal.Count > 0)
        {
            uiLabel = mLabelTotal[0];
            mLabelTotal.RemoveAt(0);
        }
        else
        {
            uiLabel = CacheObjects.Instantiate(labelObj) as UILabel;
        }
        uiLabel.ChangeFont();
        uiLabel.pivot = UIWidget.Pivot.Left;
        uiLabel.transform.parent = parentTran;
        uiLabel.transform.localScale = Vector3.one;
        uiLabel.transform.localPosition = vPos;
        uiLabel.fontSize = labelSize;
        uiLabel.text = content;
        uiLabel.gameObject.name = labelName;
        uiLabel.gameObject.SetActive(true);
        uiLabel.MakePixelPerfect();

        return uiLabel;
    }

    private void TidyUI()
    {
        /*坐骑类型和进阶类型都没返回值的情况*/
        if (mAdditionPropList.Count == 0)
        {
            mAdditionPropTran.gameObject.SetActive(false);

            // With no addition props, the soul stone is offset from the base block by 90 - count *
            // 30. For 3 base labels, that gives 90 - 90 = 0.
            mSoulStoneTran.localPosition = mBasePropTran.localPosition + new Vector3(0, PLUS_DIS - mBasePropList.Count * LABEl_DIS, 0);
        }
        else
        {
            mAdditionPropTran.gameObject.SetActive(true);

            int topPosY;
            // The addition block starts two row gaps below the last base row. With base y 0 and 3
            // base labels: 0 - 5 * 30 = -150.
            topPosY = (int)mBasePropTran.localPosition.y - (mBasePropList.Count + 2) * LABEl_DIS;

            Vector3 nAdditionPropDis = Vector3.zero;
            nAdditionPropDis.x = 0;
            nAdditionPropDis.y = topPosY;
            nAdditionPropDis.z = 0;
            mAdditionPropTran.localPosition = nAdditionPropDis;

            int topNewPosY = 0;
            // The soul stone follows the same rule below the addition block. With 2 addition
            // labels: -150 - 4 * 30 = -270; x is set to 0 rather than taken from the base block.
            topNewPosY = topPosY - (mAdditionPropList.Count + 2) * LABEl_DIS;
            var tmpVec3 = Vector3.zero;
            tmpVec3.x = 0;
            tmpVec3.y = topNewPosY;
            tmpVec3.z = 0;
            mSoulStoneTran.localPosition = tmpVec3;
        }
    }

    /// <summary>
    /// Writes "name, spaces, value" into the list in key order and hides labels left without a key.
    /// A null pack hides every label. Keys past the list length are dropped.
    /// </summary>
    public static void DisplayBaseProps(PropPack addPack, ref List<UILabel> propList, int colorType = -1)
    {
        int index = 0;
        if (addPack == null)
        {
            for (int i = index; i < propList.Count; i++)
            {
                propList[i].gameObject.SetActive(false);
            }
            return;
        }
        foreach (string key in addPack.Keys)
        {
            if (index >= propList.Count)
            {
                break;
            }
            propList[index].gameObject.SetActive(true);
            string showType = key;
            // MinAttackAdd uses no label and leaves index unchanged; MaxAttackAdd is shown under
            // the AttackAdd text key.
            if (showType.Equals("MinAttackAdd"))
            {
                continue;
            }
            if (showType.Equals("MaxAttackAdd"))
            {
                showType = "AttackAdd";
            }
            string propContent = string.Empty;
            if (key.Contains("Rate"))
            {
                // Rate values are stored scaled by 100, and integer division drops the remainder:
                // 1550 is shown as "15%".
                int rate = UtilTools.IntParse(addPack.GetPropValue(key).ToString());
                propContent = UtilTools.StringBuilder(rate / 100, "%");
            }
            else
            {
                propContent = UtilTools.StringBuilder(addPack.GetPropValue(key).ToString());
            }
            // The default -1 leaves the value uncoloured; any other value wraps it with
            // LabelTool.Quality.
            if (colorType != -1)
            {
                propContent = LabelTool.Quality(propContent, colorType);
            }
            propList[index].text = UtilTools.StringBuilder(TextManager.GetUIString(showType), "        ", propContent);
            index++;
        }
        if (index < propList.Count)
        {
            for (int i = index; i < propList.Count; i++)
            {
                propList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Works like DisplayBaseProps but puts "+" before each value, uses a shorter gap, and always
    /// passes the name through LabelTool.Quality with colorType.
    /// </summary>
    public static void DisplayAdditionProps(PropPack addPack, ref List<UILabel> propList, int colorType = -1)
    {
        int index = 0;
        if (addPack == null)
        {
            for (int i = index; i < propList.Count; i++)
            {
                propList[i].gameObject.SetActive(false);
            }
            return;
        }
        foreach (string key in addPack.Keys)
        {
            if (index >= propList.Count)
            {
                break;
            }
            propList[index].gameObject.SetActive(true);
            string showType = key;
            if (showType.Equals("MinAttackAdd"))
            {
                continue;
            }
            if (showType.Equals("MaxAttackAdd"))
            {
                showType = "AttackAdd";
            }
            string propContent = string.Empty;
            if (key.Contains("Rate"))
            {
                int rate = UtilTools.IntParse(addPack.GetPropValue(key).ToString());
                // Same scaling as the base version: 250 becomes "+2%".
                propContent = UtilTools.StringBuilder("+", rate / 100, "%");
            }
            else
            {
                propContent = UtilTools.StringBuilder("+", addPack.GetPropValue(key).ToString());
            }
            if (colorType != -1)
            {
                propContent = LabelTool.Quality(propContent, colorType);
            }
            propList[index].text = UtilTools.StringBuilder(LabelTool.Quality(TextManager.GetUIString(showType), colorType), "      ", propContent);
            index++;
        }
        if (index < propList.Count)
        {
            for (int i = index; i < propList.Count; i++)
            {
                propList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same key walk and hiding rules, but each value is formatted only through the "UIBlood0091"
    /// text template, with no rate scaling, name or colour.
    /// </summary>
    public static void DisplayPropValues(PropPack addPack, ref List<UILabel> propList)
    {
        int index = 0;
        if (addPack == null)
        {
            for (int i = index; i < propList.Count; i++)
            {
                propList[i].gameObject.SetActive(false);
            }
            return;
        }
        foreach (string key in addPack.Keys)
        {
            if (index >= propList.Count)
            {
                break;
            }
            propList[index].gameObject.SetActive(true);
            string showType = key;
            if (showType.Equals("MinAttackAdd"))
            {
                continue;
            }
            if (showType.Equals("MaxAttackAdd"))
            {
                showType = "AttackAdd";
            }
            string propContent = TextManager.GetString("UIBlood0091", addPack.GetPropValue(key).ToString());
            propList[index].text = propContent;
            index++;
        }
        if (index < propList.Count)
        {
            for (int i = index; i < propList.Count; i++)
            {
                propList[i].gameObject.SetActive(false);
            }
        }
    }
}

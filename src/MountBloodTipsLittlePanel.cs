/*
 * Shows a mount bloodline's base and extra attributes in a small tips panel, along with the
 * experience needed for the next star. RefreshBloodInfo and Refresh both hide the labels of the
 * previous display and move them into the shared pool mLabelTotal. They then fetch strength and
 * extra PropPacks from BloodConfigManager and build one label per attribute through
 * CreateLabelList and CreateLabel, which reuse pooled labels before instantiating the templates.
 * The Display methods fill those labels in key order and hide any unused ones. TidyUI then places
 * the extra block below the base block, and clicking the panel root hides it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// 坐骑血脉信息界面，点击坐骑升星按钮出现
/// </summary>
public class MountBloodTipsLittlePanel : IBloodPanelTab
{
    // 座位了血脉界面Label之间距离
    private const int LABEl_DIS = 30;
    private const int PLUS_DIS = 90;

    private const int SOUL_STONE_HEIGHT = 150;          // 魂石属性进行调整的高度


    /// <summary>
    /// The panel root; activating it shows the panel, and it also serves as bg for click-to-hide.
    /// </summary>
    private GameObject          m_prefab;               // prefab解析
    /// <summary>
    /// The experience text; it is hidden when no config exists for the next star.
    /// </summary>
    private UILabel             mLabel;                 // 所需经验
    private GameObject          bg;                     // Bg对象
    private UISprite            mBackGround;            //split2背景
    /// <summary>
    /// The Prop1 labels are templates: each list copies them, and their local positions are the
    /// origin for its rows.
    /// </summary>
    private UILabel             mBasePropObj;           // 基础属性
    private UILabel             mAddtionPropObj;        // 额外属性
    /// <summary>
    /// Parent of the base labels; its y position is the reference TidyUI uses to place the extra
    /// block.
    /// </summary>
    private Transform           mBasePropTran;          // 基础属性Tran
    private Transform           mAdditionPropTran;      // 额外属性Tran
    // 基础属性列表
    private List<UILabel> mBasePropList = new List<UILabel>();      
    // 额外加成
    private List<UILabel> mBaseAddPropLIst = new List<UILabel>();
    // 额外属性列表
    private List<UILabel> mAdditionPropList = new List<UILabel>();  
    /// <summary>
    /// Pool of hidden labels from earlier refreshes; CreateLabel takes from its front before making
    /// new ones, so labels are reused rather than destroyed.
    /// </summary>
    private List<UILabel> mLabelTotal = new List<UILabel>();

    //构造函数
    public MountBloodTipsLittlePanel( GameObject propTrans )
    {
        // A null prefab is only logged, and InitComponent then leaves every widget field null.
        if (propTrans == null)
            LogSystem.Log( "SoulStoneAttach transform is null,please check BloodPanel prefab!" );

        m_prefab = propTrans;

        OnStart();
    }

    // 该类型
    public BloodTool.TabKey GetTabType
    {
        get{return BloodTool.TabKey.StarTips;}
    }

    public bool IsShow
    {
        // Reports whether the panel root is active in the hierarchy, with its parents taken into
        // account.
        get { return m_prefab.activeInHierarchy; }
    }

    // 初始化面板
    private void OnStart()
    {
        InitComponent();
    }

    // 初始化控件
    private void InitComponent()
    {
        if (m_prefab == null)
            return;

        // All paths are relative to the prefab root.
        mLabel = IView.GetChild<UILabel>("BgFrame/PropScroll/Label", m_prefab);                   // 所需经验
        mBasePropObj = IView.GetChild<UILabel>("BgFrame/PropScroll/BasePropLabel/Prop1", m_prefab);     // 基础属性模板
        mAddtionPropObj = IView.GetChild<UILabel>("BgFrame/PropScroll/AdditionPropLabel/Prop1", m_prefab); // 额外属性模板
        mBasePropTran = IView.GetChild("BgFrame/PropScroll/BasePropLabel", m_prefab).transform;          // 基础属性Transform
        mAdditionPropTran = IView.GetChild("BgFrame/PropScroll/AdditionPropLabel", m_prefab).transform;    // 额外属性Transform
        // bg is the root itself, so OnClick hides the panel for clicks that land on the root.
        bg = m_prefab;
    }

    // 释放控件引用
    public void Dispose()
    {
        // Clears the widget references only; the label lists and the pool keep their labels.
        mLabel = null;
        mBasePropObj = null;
        mAddtionPropObj = null;
        mBasePropTran = null;
        mAdditionPropTran = null;
    }

    // 隐藏
    public void JustHide()
    {
        m_prefab.SetActive(false);
    }

    // 点击事件
    public void OnClick(GameObject sender, object param)
    {
        // Only clicks on the root object hide the panel; clicks on child widgets are ignored here.
        if (sender == bg)
        {
            JustHide();
        }
    }


    /// <summary>
    /// Shows the attributes for a given quality, star, level and index; greyColor 0 colors the text
    /// by bloodQuality, and any other value is used as the color type.
    /// </summary>
    public void RefreshBloodInfo(int bloodQuality, int bloodStar, int bloodLevel, int bloodIndex, int greyColor = 0)
    {
        m_prefab.SetActive(true);

        // The previous labels are hidden and handed to the pool before new ones are built, and the
        // lists are cleared afterwards so no label sits in a list and in the pool at once.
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

        // The strength pack feeds the base attributes and the extra pack feeds the additional
        // ones; a null pack leaves its list empty.
        PropPack strengthPack = BloodConfigManager.GetBloodStrengthPackage(bloodQuality, bloodStar, bloodLevel, bloodIndex);
        PropPack extraPack = BloodConfigManager.GetBloodExtraPackage(bloodQuality, bloodStar, bloodIndex);

        //升下一颗星
        BloodQualityConfig nextConfig = BloodConfigManager.GetQualityConfigByQuality(bloodQuality, bloodStar);
        // The shown experience is the UpExp of the config whose ID is one less than the next-star
        // config, e.g. next ID 15 shows the UpExp of ID 14; without that config the label is
        // hidden.
        if (nextConfig != null)
        {
            BloodQualityConfig tempConfig = BloodConfigManager.GetQualityConfigByID(nextConfig.ID - 1);
            if (tempConfig != null)
            {
                mLabel.gameObject.SetActive(true);
                mLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UIBlood0092"), tempConfig.UpExp);
            }
            else
            {
                mLabel.gameObject.SetActive(false);
            }
        }

        if (strengthPack != null)
        {
            mBasePropList = CreateLabelList(strengthPack, mBasePropObj, mBasePropTran);
            // While mBaseAddPropLIst is empty, the base labels get centered text with a left
            // pivot, overriding what CreateLabel set.
            if (mBaseAddPropLIst.Count == 0)
            {
                for (int i = 0; i < mBasePropList.Count; i++)
                {
                    mBasePropList[i].alignment = NGUIText.Alignment.Center;
                    mBasePropList[i].pivot = UIWidget.Pivot.Left;
                }
            }
            // greyColor 0 means the quality's own color type is used; any other value replaces it.
            if (greyColor == 0)
            {
                DisplayBaseProps(strengthPack, ref mBasePropList, bloodQuality);
            }
            else
            {
                DisplayBaseProps(strengthPack, ref mBasePropList, greyColor);
            }
        }
        if (extraPack != null)
        {
            mAdditionPropList = CreateLabelList(extraPack, mAddtionPropObj, mAdditionPropTran);
            if (greyColor == 0)
            {
                DisplayAdditionProps(extraPack, ref mAdditionPropList, bloodQuality);
            }
            else
            {
                DisplayAdditionProps(extraPack, ref mAdditionPropList, greyColor);
            }
        }
        // Layout runs after both lists are rebuilt, because TidyUI depends on the final count of
        // base labels.
        TidyUI();
    }

    // 通过血脉信息刷新
    public void Refresh(BloodInfoVo bloodInfoVo)
    {
        // Unlike RefreshBloodInfo, this takes its inputs from a BloodInfoVo and always uses the
        // grey, unmarked text.
        m_prefab.SetActive(true);
        OnShowMountBloodInfo(bloodInfoVo);
    }


    //显示到目前为止的血脉属性
    private void OnShowMountBloodInfo(BloodInfoVo info)
    {
        // Uses the same recycling as RefreshBloodInfo: hide the labels, move them to the pool,
        // then clear the lists.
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

        PropPack strengthPack = BloodConfigManager.GetBloodStrengthPackage(info.bloodQuality, info.bloodStar, info.bloodLevel, info.bloodIndex);
        PropPack extraPack = BloodConfigManager.GetBloodExtraPackage(info.bloodQuality, info.bloodStar, info.bloodIndex);

        //血脉经验
        BloodQualityConfig preConfig = BloodConfigManager.GetQualityConfigByQuality(info.bloodQuality - 1, info.bloodStar); //上一颗星
        // The previous-star config is looked up first one quality lower with the same star, then
        // at the same quality with one star less.
        if (preConfig == null)
            preConfig = BloodConfigManager.GetQualityConfigByQuality(info.bloodQuality, info.bloodStar - 1);
        BloodQualityConfig nextConfig = BloodConfigManager.GetQualityConfigByQuality(info.bloodQuality, info.bloodStar);  //下一颗星
        // The text shows the experience gap between stars, e.g. a next UpExp of 500 minus a
        // previous 300 gives 200; with no previous config, the full UpExp is shown.
        mLabel.gameObject.SetActive(nextConfig != null);
        if (nextConfig != null)
        {
            int exp = nextConfig.UpExp;
            if (preConfig != null)
                exp -= preConfig.UpExp;

            mLabel.text = UtilTools.StringBuilder(TextManager.GetUIString(string.Empty), exp);
        }

        if (strengthPack != null)
        {
            mBasePropList = CreateLabelList(strengthPack, mBasePropObj, mBasePropTran);

            if (mBaseAddPropLIst.Count == 0)
            {
                for (int i = 0; i < mBasePropList.Count; i++)
                {
                    mBasePropList[i].alignment = NGUIText.Alignment.Center;
                    // Here the pivot is centered, unlike the left pivot used in RefreshBloodInfo.
                    mBasePropList[i].pivot = UIWidget.Pivot.Center;
                }
            }
            // Color type -1 selects the grey, unmarked text path of DisplayBaseProps.
            DisplayBaseProps(strengthPack, ref mBasePropList, -1);
        }
        if (extraPack != null)
        {
            mAdditionPropList = CreateLabelList(extraPack, mAddtionPropObj, mAdditionPropTran);
            // Extra attributes in this path are filled by WingTool.DisplayProps instead of
            // DisplayAdditionProps.
            WingTool.DisplayProps(extraPack, ref mAdditionPropList, -1);
        }

        TidyUI();
    }
    #region 通过PropPack格式刷新
    // 传递参数是属性包，额外属性label对象，额外属性label父对象
    private List<UILabel> CreateLabelList(PropPack propPack, UILabel labelObj, Transform parrentTran)
    {
        // One label is made per key, including keys the Display methods skip, so the list can hold
        // more labels than the rows shown.
        List<UILabel> tempList = new List<UILabel>();

        for (int i = 0; i < propPack.Keys.Count; i++)
        {
            // Each row sits 60 units left of the template and LABEl_DIS lower than the row before,
            // e.g. row 2 sits at template y minus 60. Rows use font size 22 and stay empty until a
            // Display method fills them.
            UILabel tempLabel = CreateLabel(
                labelObj.transform.localPosition + new Vector3(-60, i * -LABEl_DIS, 0),
                22,
                "",
                labelObj,
                parrentTran,
                "PropLabel");

            if (tempLabel != null)
                tempList.Add(tempLabel);
        }

        return tempList;
    }

    // 针对做骑血脉，每个Label文本的颜色都可能不一样
    private UILabel CreateLabel(Vector3 vPos, int labelSize, string content, UILabel labelObj, Transform parentTran, string labelName = "PropLabel")
    {
        UILabel label = null;
        // Pooled labels are taken first; the template is instantiated only when the pool is empty.
        if (mLabelTotal.Count > 0)
        {
            label = mLabelTotal[0];
            mLabelTotal.RemoveAt(0);
        }
        else
        {
            label = CacheObjects.Instantiate(labelObj) as UILabel;
        }
        // Parent, scale, position, font size, text, name and visibility are reset here for every
        // label, new or reused; color is left to the Display methods.
        label.ChangeFont();
        label.pivot = UIWidget.Pivot.Left;
        label.transform.parent = parentTran;
        label.transform.localScale = Vector3.one;
        label.transform.localPosition = vPos;
        label.fontSize = labelSize;
        label.text = content;
        label.gameObject.name = labelName;
        label.gameObject.SetActive(true);
        label.MakePixelPerfect();
        return label;
    }

    // 整理一下界面
    private void TidyUI()
    {
        // With no extra attributes, the whole extra block is hidden.
        if (mAdditionPropList.Count == 0)
        {
            mAdditionPropTran.gameObject.SetActive(false);
        }
        else
        {
            mAdditionPropTran.gameObject.SetActive(true);
            int tempDis = 0;

            // The extra block starts two rows below the last base row, e.g. a base y of 100 with 3
            // base labels gives 100 - 5*30 = -50; x is reset to 0.
            tempDis = (int)mBasePropTran.localPosition.y - ( mBasePropList.Count + 2) * LABEl_DIS;


            Vector3 newAddPos = Vector3.zero;
            newAddPos.x = 0;
            newAddPos.y = tempDis;
            newAddPos.z = 0;
            mAdditionPropTran.localPosition = newAddPos;
        }
    }

    /// <summary>
    /// 显示基础属性
    /// </summary>
    public static void DisplayBaseProps( PropPack addPack, ref List<UILabel> propList, int colorType = -1 )
    {
        // Labels are filled in key order, and labelIndex advances only for shown keys, so each
        // label takes the next displayed attribute.
        int labelIndex = 0;
        if ( addPack == null )
        {

            // A null pack simply hides every label in the list.
            for ( int i = labelIndex; i < propList.Count; i++ )
            {
                propList[i].gameObject.SetActive( false );
            }

            return;
        }

        foreach ( string key in addPack.Keys )
        {
            // Filling stops when the labels run out, and any remaining keys are not shown.
            if ( labelIndex >= propList.Count )
            {
                break;
            }

            propList[labelIndex].gameObject.SetActive( true );
            string removeAddString = key;

            // MinAttackAdd gets no row of its own, and MaxAttackAdd is shown under the AttackAdd
            // text, so the attack range appears as a single entry.
            if ( removeAddString.Equals( "MinAttackAdd" ) )
            {
                continue;
            }
            else if ( removeAddString.Equals( "MaxAttackAdd" ) )
            {
                removeAddString = "AttackAdd";
            }

            string tempStr = string.Empty;

            // Values of keys containing "Rate" are divided by 100 with integer division, e.g. 1550
            // shows as 15%.
            if ( key.Contains( "Rate" ) )
            {
                int tempV = UtilTools.IntParse( addPack.GetPropValue( key ).ToString() );
                tempStr = UtilTools.StringBuilder( tempV / 100, "%" );
            }
            else
            {
                tempStr = UtilTools.StringBuilder( addPack.GetPropValue( key ).ToString() );
            }

            // -1 gives plain text with a grey label color; other color types wrap both name and
            // value with LabelTool.Quality and set the label color to white.
            if ( colorType == -1 )
            {
                propList[labelIndex].text = UtilTools.StringBuilder( TextManager.GetUIString( removeAddString ), "        ", tempStr );
                propList[labelIndex].color = ColorDefine.Grey;
            }
            else
            {
                tempStr = LabelTool.Quality(tempStr, colorType);
                propList[labelIndex].text = UtilTools.StringBuilder( LabelTool.Quality( TextManager.GetUIString( removeAddString ),colorType ), "        ", tempStr );
                propList[labelIndex].color = ColorDefine.White;
            }

            labelIndex++;
        }

        // 显示无隐藏的使用GameObject组件
        if ( labelIndex < propList.Count )
        {
            // Labels left over after the last shown key are hidden.
            for ( int i = labelIndex; i < propList.Count; i++ )
            {
                propList[i].gameObject.SetActive( false );
            }
        }
    }

    // 传递参数是属性包，属性列表，使用什么字体颜色
    public static void DisplayAdditionProps(PropPack addPack, ref List<UILabel> propList, int colorType = -1)
    {
        // Follows the same flow as DisplayBaseProps, but values carry a leading '+' and the
        // separator is six spaces instead of eight.
        int labelIndex = 0;

        if (addPack == null)
        {
            for (int i = labelIndex; i < propList.Count; i++)
            {
                propList[i].gameObject.SetActive(false);
            }

            return;
        }

        foreach (string key in addPack.Keys)
        {
            if (labelIndex >= propList.Count)
            {
                break;
            }

            propList[labelIndex].gameObject.SetActive(true);
            string removeAddString = key;

            if (removeAddString.Equals("MinAttackAdd"))
            {
                continue;
            }
            else if (removeAddString.Equals("MaxAttackAdd"))
            {
                removeAddString = "AttackAdd";
            }

            string tempStr = string.Empty;

            if (key.Contains("Rate"))
            {
                int tempV = UtilTools.IntParse(addPack.GetPropValue(key).ToString());
                // Integer division drops the fraction, e.g. 250 gives "+2%".
                tempStr = UtilTools.StringBuilder("+", tempV / 100, "%");
            }
            else
            {
                tempStr = UtilTools.StringBuilder("+", addPack.GetPropValue(key).ToString());
            }

            if (colorType == -1)
            {
                propList[labelIndex].text = UtilTools.StringBuilder(TextManager.GetUIString(removeAddString), "      ", tempStr);
                propList[labelIndex].color = ColorDefine.Grey;
            }
            else
            {
                tempStr = LabelTool.Quality(tempStr, colorType);
                propList[labelIndex].text = UtilTools.StringBuilder(LabelTool.Quality(TextManager.GetUIString(removeAddString), colorType), "      ", tempStr);
                propList[labelIndex].color = ColorDefine.White;
            }

            labelIndex++;
        }
        // 显示无隐藏的使用GameObject组件
        if (labelIndex < propList.Count)
        {
            for (int i = labelIndex; i < propList.Count; i++)
            {
                propList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 按属性显示属性列表
    /// </summary>
    public static void DisplayPropValues(PropPack addPack, ref List<UILabel> propList )
    {
        // Fills each label with just the value formatted through the UIBlood0091 text, with no
        // attribute name and no color change.
        int labelIndex = 0;

        if ( addPack == null )
        {
            for ( int i = labelIndex; i < propList.Count; i++ )
            {
                propList[i].gameObject.SetActive( false );
            }

            return;
        }

        foreach ( string key in addPack.Keys )
        {
            if ( labelIndex >= propList.Count )
            {
                break;
            }

            propList[labelIndex].gameObject.SetActive( true );
            string removeAddString = key;

            if ( removeAddString.Equals( "MinAttackAdd" ) )
            {
                continue;
            }
            else if ( removeAddString.Equals( "MaxAttackAdd" ) )
            {
                removeAddString = "AttackAdd";
            }

            string valueStr = TextManager.GetString("UIBlood0091", addPack.GetPropValue( key ).ToString());
            propList[labelIndex].text = valueStr;
            labelIndex++;
        }

        // 显示无隐藏的使用GameObject组件
        if ( labelIndex < propList.Count )
        {
            // Labels left over after the last shown key are hidden.
            for ( int i = labelIndex; i < propList.Count; i++ )
            {
                propList[i].gameObject.SetActive( false );
            }
        }
    }
    #endregion 通过PropPack格式刷新
}

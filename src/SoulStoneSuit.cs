/*
 * Shows the soul-stone suit gallery as a panel that slides in and out with a TweenPosition on its
 * grid. Refresh toggles it. While visible, Refresh starts the slide-out. Otherwise it asks
 * BloodConfigManager for the active suit id and skill level, fills the grid with one row of stones
 * per suit, activates the panel and plays the slide-in. OnGridChange paints each row, and
 * SetSuitSkillProp writes the suit skill text: white for the active suit at its current level,
 * grey at level 1 for the others. The panel is deactivated only when the reverse tween finishes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 血脉面板的附魂图册界面
/// </summary>
public class SoulStoneSuit : IBloodPanelTab
{
    /// <summary>魂石图册的数据结构</summary>
    public class stSuitInfo
    {
        public stSuitInfo(string _strStoneId, int _nStoneType, int _nStoneLvl, bool _isEquip)
        {
            strStoneId = _strStoneId;
            isEquip = _isEquip;
            nStoneType = _nStoneType;
            nStoneLvl = _nStoneLvl;
        }
        public string strStoneId = string.Empty;
        public bool isEquip = false;
        public int nStoneType = 0;
        public int nStoneLvl = 0;
    }

    private GameObject m_prefab = null;
    private GameObject m_ObjRightArrow = null;
    private UIGrid m_GridStoneSuit = null;

    /// <summary>
    /// Level of the active suit skill, filled by Refresh and used only for the row whose key equals
    /// m_CurStoneSuitId.
    /// </summary>
    private int m_CurSuitSkillLevel = 0;
    /// <summary>
    /// Suits keyed by suit id, in the order the config fills them. Grid index i maps to GetKey(i),
    /// which OnGridChange and SetSuitSkillProp rely on.
    /// </summary>
    private DictionaryEx<string, List<stSuitInfo>> m_DicExSuit = new DictionaryEx<string, List<stSuitInfo>>();
    private string m_CurStoneSuitId = string.Empty;
    /// <summary>
    /// Deactivates the prefab at once, so the first Refresh takes the show branch.
    /// </summary>
    public SoulStoneSuit(GameObject propTrans)
    {
        if (propTrans == null)
        {
            LogSystem.Log("SoulStoneSuit transform is null,please check BloodPanel prefab!");
        }
        m_prefab = propTrans;
        m_prefab.SetActive(false);
        OnStart();
    }

    #region IBloodPanelTab
    /// <summary>返回界面的类型</summary>
    public BloodTool.TabKey GetTabType
    {
        get { return BloodTool.TabKey.SoulStoneSuit; }
    }
    /// <summary>界面显示</summary>
    public bool IsShow
    {
        // Uses activeInHierarchy, so a hidden parent also counts as not shown, and Refresh then
        // opens the panel.
        get { return m_prefab.activeInHierarchy; }
    }
    #endregion

    /// <summary>界面初始化</summary>
    private void OnStart()
    {
        m_GridStoneSuit = IView.GetChild<UIGrid>("Grid", m_prefab);
        if (m_GridStoneSuit != null)
        {
            m_GridStoneSuit.BindCustomCallBack(OnGridChange);
            m_GridStoneSuit.StartCustom();
        }
    }

    /// <summary>释放资源</summary>
    public void Dispose()
    {
        m_ObjRightArrow = null;
        m_GridStoneSuit = null;
    }

    /// <summary>界面隐藏</summary>
    public void JustHide()
    {
        if (m_GridStoneSuit != null)
        {
            // The panel stays active during the reverse tween, and the finish callback is set to
            // OnMoveInEnd, which deactivates it.
            TweenPosition tweenPosition = m_GridStoneSuit.GetComponent<TweenPosition>();
            if (tweenPosition != null)
            {
                tweenPosition.PlayReverse();
                tweenPosition.SetOnFinished(OnMoveInEnd);
            }
        }
    }
    
    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="sender">源对象</param>
    /// <param name="param">参数</param>
    public void OnClick(GameObject sender, System.Object param)
    {
        if (m_prefab == null || !IsShow)
        {
            return;
        }

        // Clicks on the arrow object or on anything under the panel keep it open; any other click
        // while shown starts the slide-out.
        if (sender.Equals(m_ObjRightArrow))
        {
            return;
        }
        if (sender.transform.IsChildOf(m_prefab.transform))
        {
            return;
        }
        JustHide();
    }
    
    /// <summary>刷新界面</summary>
    public void Refresh(BloodInfoVo bloodInfoVo)
    {
        // Refresh acts as a toggle, so a call while shown closes the panel instead of rebuilding
        // it.
        if (IsShow)
        {
            JustHide();
            return;
        }
        m_CurStoneSuitId = string.Empty;
        PropPack prop = null;
        PropPack dSuitProp = null;
        string strSoulStoneNames = string.Empty;
        // Only m_CurStoneSuitId and m_CurSuitSkillLevel are kept from this call; the other outputs
        // are locals and are dropped.
        BloodConfigManager.GetAllSoulStoneSuitSkillProp(ref m_CurStoneSuitId, ref m_CurSuitSkillLevel, ref prop, ref dSuitProp, ref strSoulStoneNames);
        // The grid is rebuilt before activation, so the rows are ready when the slide-in starts.
        IniGridStoneSuit();
        m_prefab.SetActive(true);
        if (m_GridStoneSuit != null)
        {
            TweenPosition tweenPosition = m_GridStoneSuit.GetComponent<TweenPosition>();
            if (tweenPosition != null)
            {
                tweenPosition.PlayForward();
                tweenPosition.SetOnFinished(OnMoveOutEnd);
            }
        }
    }

    /// <summary>初始化图册网格</summary>
    private void IniGridStoneSuit()
    {
        if (m_GridStoneSuit == null)
        {
            return;
        }
        m_GridStoneSuit.ClearCustomGrid();
        int index = 0;
        m_DicExSuit.Clear();
        // The config fills m_DicExSuit and returns the row count the loop uses. With no role the
        // grid stays cleared and no view update happens.
        int iCount = BloodConfigManager.GetAllSoulStoneSuitInfo(ref m_DicExSuit, ref index);
        if (ObjectManager.mRole == null)
        {
            return;
        }

        List<stSuitInfo> suitInfo = null;
        for (int i = 0; i < iCount; ++i)
        {
            // Rows are added in key order, so grid index i matches key i.
            suitInfo = m_DicExSuit[m_DicExSuit.GetKey(i)];
            if (suitInfo == null)
                continue;
            m_GridStoneSuit.AddCustomData(suitInfo);
        }
        m_GridStoneSuit.UpdateCustomView();
    }

    /// <summary>移动结束</summary>
    private void OnMoveOutEnd()
    {
    }

    /// <summary>向左移动结束回调</summary>
    private void OnMoveInEnd()
    {
        m_prefab.SetActive(false);
    }

    /// <summary>
    /// 格子数据改变
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        // The first mScripts slots hold one stone label per suit stone, 5 and 6 hold the skill
        // name and description, and 7 and 8 hold the left and right arrow sprites.
        if (item == null || item.mScripts == null || item.mScripts.Length == 0 || item.mScripts.Length < 7)
            return;
        List<stSuitInfo> oData = item.oData as List<stSuitInfo>;
        if (oData == null)
            return;
        UILabel lbl1 = null;
        string strName = string.Empty;
        int iwhiteCount = 0;
        stSuitInfo suitInfo = null;
        //石头本身属性数据
        for (int i = 0; i < oData.Count; ++i)
        {
            lbl1 = item.mScripts[i] as UILabel;
            if (lbl1 == null)
                continue;
            suitInfo = oData[i];
            strName = TextManager.GetString(suitInfo.strStoneId);
            // Equipped stones show the full name from BloodTool with level and type; the others
            // show the plain text name in grey.
            if (suitInfo.isEquip)
            {
                lbl1.text = BloodTool.GetSoulStoneName(suitInfo.strStoneId, suitInfo.nStoneLvl, suitInfo.nStoneType);
                iwhiteCount++;
            }
            else
                lbl1.text = LabelTool.GreyString(strName);
        }
        int index = item.GetIndex();
        //属性属子数据
        UILabel lblPropDesName = item.mScripts[5] as UILabel;
        UILabel lblPropDesContent = item.mScripts[6] as UILabel;
        UISprite symbolLeft = item.mScripts[7] as UISprite;
        UISprite symbolRight = item.mScripts[8] as UISprite;
        // The first row shows only the right arrow, the last only the left, and middle rows show
        // both. For example, with 3 suits, rows 0, 1 and 2 show right, both and left.
        if(index <= 0)
        {
            symbolLeft.gameObject.SetActive(false);
            symbolRight.gameObject.SetActive(true);
        }
        else if(index >= m_DicExSuit.Count - 1)
        {
            symbolLeft.gameObject.SetActive(true);
            symbolRight.gameObject.SetActive(false);
        }
        else
        {
            symbolLeft.gameObject.SetActive(true);
            symbolRight.gameObject.SetActive(true);
        }
        SetSuitSkillProp(index, ref lblPropDesName, ref lblPropDesContent);
        item.gameObject.SetActive(true);
    }

    /// <summary>设置套装技能属性展示</summary>
    private void SetSuitSkillProp(int nDataIndex, ref UILabel lblName,ref UILabel lblSkillDes)
    {
        // An index past the suit list, or no role, leaves the two labels untouched.
        if (nDataIndex >= m_DicExSuit.Count || ObjectManager.mRole == null)
            return;
        string strSuitId = m_DicExSuit.GetKey(nDataIndex);
        string strName = string.Empty;
        string strDes = string.Empty;
        SoulStoneSuitConfig soulStoneSuitConfig = null;
        PropPack pack = null;
        // The active suit uses its config at the current skill level in white; other suits use
        // level 1 in grey.
        if(strSuitId.Equals(m_CurStoneSuitId))
        {
            soulStoneSuitConfig = BloodConfigManager.GetSoulStoneSuitConfig(m_CurStoneSuitId,ObjectManager.mRole.job, m_CurSuitSkillLevel);
            if (soulStoneSuitConfig != null)
            {
                // The skill id is the config's skill id plus "_" and the level; for example, "S"
                // at level 3 gives "S_3". It fetches the property pack used to build the
                // description.
                string skillId = UtilTools.StringBuilder(soulStoneSuitConfig.strSkillId, "_", m_CurSuitSkillLevel);
                pack = PropManager.GetSkillDescPropPack(skillId);
                strName = UtilTools.StringBuilder(TextManager.GetString(soulStoneSuitConfig.strSkillName), " ", TextManager.GetString("UIBlood0035", m_CurSuitSkillLevel));
                strDes = BloodTool.GetSkillDes(TextManager.GetString(soulStoneSuitConfig.strSkillDes), pack);
                lblName.text = LabelTool.WhiteString(strName);
                lblSkillDes.text = LabelTool.WhiteString(strDes);
            }
            else
            {
                // A missing config clears both labels instead of leaving text from a previous use
                // of the cell.
                lblName.text = string.Empty;
                lblSkillDes.text = string.Empty;
            }
        }
        else
        {
            soulStoneSuitConfig = BloodConfigManager.GetSoulStoneSuitConfig(strSuitId, ObjectManager.mRole.job, 1);
            if (soulStoneSuitConfig != null)
            {
                // Here the id suffix comes from the config's nSkillLevel, while the name shows
                // level 1 through "UIBlood0035".
                string skillId = UtilTools.StringBuilder(soulStoneSuitConfig.strSkillId, "_", soulStoneSuitConfig.nSkillLevel);
                pack = PropManager.GetSkillDescPropPack(skillId);
                strDes = BloodTool.GetSkillDes(TextManager.GetString(soulStoneSuitConfig.strSkillDes), pack);
                strName = UtilTools.StringBuilder( TextManager.GetString(soulStoneSuitConfig.strSkillName), " ",TextManager.GetString("UIBlood0035", 1));
                lblName.text = LabelTool.GreyString(strName);
                lblSkillDes.text = LabelTool.GreyString(strDes);
            }
            else
            {
                lblName.text = string.Empty;
                lblSkillDes.text = string.Empty;
            }
        }
    }
}

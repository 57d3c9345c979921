/*
 * Drives the soul-stone attach tab of the blood panel. The constructor looks up labels, icons and
 * a pack grid under the given prefab, and Refresh shows the tab for one blood entry. Refresh first
 * redraws the stone already attached to that blood index. It then refills the grid with pack items
 * of the "Wraithstone" kind whose level-1 config allows that index. The grid calls
 * OnGridPackItemChange to paint each cell, and a click on a cell's sub item sends a compose or
 * replace request to the server, chosen by whether a stone is already attached. mBloodInfoVo,
 * stored by Refresh, is the shared state these later callbacks read.
 */
using UnityEngine;
using System;

/// <summary>
/// 血脉面板魂石附件界面
/// </summary>
public class SoulStoneAttach : IBloodPanelTab
{
    /// <summary>
    /// Minimum gap in seconds between two accepted attach attempts, measured by IsHaveAttachCD
    /// against m_fLastTimeAttach.
    /// </summary>
    private const float AttachTimeCD = 0.5f;
    private GameObject m_prefab = null;

    /// <summary>
    /// Blood entry from the last Refresh. Its bloodIndex filters the grid and addresses the server
    /// requests, so OnClickSubItem expects Refresh to have stored a non-null entry first.
    /// </summary>
    private BloodInfoVo mBloodInfoVo = null;
    private UIGrid m_GridPackItem = null;

    //界面相关
    private GameObject m_ItemSelect = null;
    private GameObject m_ObjSoulStone = null;
    private GameObject m_ObjSoulStoneIcon = null;
    private GameObject m_ObjBg = null;
    private UILabel m_LblAddAttribute = null;
    private UILabel m_LblName = null;
    private UILabel m_LblDesNoSoulStone = null;
    /// <summary>
    /// Empty item info used to draw a blank icon when there is no attached stone, no item id or no
    /// looked-up item.
    /// </summary>
    private PackItemInfo m_FreePackItemInfo = new PackItemInfo();
    //当前选中的魂石附件
    private PackItemInfo m_PackItemSelect = new PackItemInfo();
    //上次附魂时间
    private float m_fLastTimeAttach = 0f;
    /// <summary>
    /// The prefab is stored even after a null is logged. InitComponent then returns early, but
    /// IsShow, JustHide and Refresh use m_prefab directly and need a valid object.
    /// </summary>
    public SoulStoneAttach(GameObject propTrans)
    {
        if (propTrans == null)
        {
            LogSystem.Log("SoulStoneAttach transform is null,please check BloodPanel prefab!");
        }
        m_prefab = propTrans;
        OnStart();
    }

    #region IBloodPanelTab
    /// <summary>返回界面的类型</summary>
    public BloodTool.TabKey GetTabType
    {
        get { return BloodTool.TabKey.SoulStoneAttachTab;}
    }
    /// <summary>界面显示</summary>
    public bool IsShow
    {
        // Uses activeSelf, so the tab counts as shown when its own object is active even if a
        // parent is hidden.
        get { return m_prefab.activeSelf; }
    }
    #endregion

    /// <summary>界面初始化</summary>
    private void OnStart()
    {
        InitComponent();
    }

    /// <summary>初始化component</summary>
    private void InitComponent()
    {
        if (m_prefab == null)
        {
            return;
        }
        // Child paths are relative to the prefab root and must match its hierarchy.
        m_LblAddAttribute = IView.GetChild<UILabel>("SoulStone/func", m_prefab);
        m_LblName = IView.GetChild<UILabel>("SoulStone/name", m_prefab);
        m_LblDesNoSoulStone = IView.GetChild<UILabel>("LblDesNoSoulStone", m_prefab);
        m_GridPackItem = IView.GetChild<UIGrid>("PanelSelect/ScrollViewPackItem/Grid", m_prefab);
        m_ObjBg = IView.GetChild("UIFrame/Bg", m_prefab);
        m_ItemSelect = IView.GetChild("SoulStone/Select", m_prefab);
        if (m_ItemSelect != null)
        {
            // The selection frame starts hidden; RefreshSoulStoneAttachedInfo shows it only when
            // the blood index holds a stone.
            m_ItemSelect.SetActive(false);
        }
        m_ObjSoulStoneIcon = IView.GetChild("SoulStone/Icon", m_prefab);
        m_ObjSoulStone = IView.GetChild("SoulStone", m_prefab);
        // The no-stone hint starts visible; RefreshGridPackItem hides it once the pack holds at
        // least one item of the stone kind.
        m_LblDesNoSoulStone.gameObject.SetActive(true);
        if (m_GridPackItem != null)
        {
            m_GridPackItem.enabled = true;
            // OnGridPackItemChange paints each cell from its data, OnSelectPackItem receives
            // selection changes and does nothing, and OnClickSubItem handles sub-item clicks.
            // StartCustom runs after these callbacks are set.
            m_GridPackItem.BindCustomCallBack(OnGridPackItemChange);
            m_GridPackItem.SelectItem = OnSelectPackItem;
            m_GridPackItem.fnonClickSubItem = OnClickSubItem;
            m_GridPackItem.StartCustom();
        }
    }

    /// <summary>释放资源</summary>
    public void Dispose()
    {
        // Only drops references; the GameObjects themselves are not destroyed here.
        m_ItemSelect = null;
        m_ObjSoulStoneIcon = null;
        m_LblAddAttribute = null;
        m_LblDesNoSoulStone = null;
        m_GridPackItem = null;
    }

    /// <summary>界面隐藏</summary>
    public void JustHide()
    {
        m_prefab.SetActive(false);
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="sender">源对象</param>
    /// <param name="param">参数</param>
    public void OnClick(GameObject sender, System.Object param)
    {
        // Clicks are ignored while the tab is hidden. Only a click on the background object closes
        // the tab, and any other sender does nothing.
        if (m_prefab == null || !m_prefab.activeSelf)
        {
            return;
        }
        if (sender == m_ObjBg)
        {
            JustHide();
        }
    }

    /// <summary>刷新界面</summary>
    public void Refresh(BloodInfoVo bloodInfoVo)
    {
        // The tab is activated before the entry is checked. With a null entry the tab still shows,
        // with the attached-stone area blanked and the grid left as it was.
        m_prefab.SetActive(true);
        mBloodInfoVo = bloodInfoVo;
        if (mBloodInfoVo == null)
        {
            ClearAttachedSoulStoneInfo();
            return;
        }
        // The attached stone is drawn before the grid, so both reflect the same mBloodInfoVo.
        RefreshSoulStoneAttachedInfo();
        RefreshSoulStoneSelectedInfo();
    }

    private void ClearAttachedSoulStoneInfo()
    {
        // Resets the attached-stone area. RefreshSoulStoneAttachedInfo calls this first and then
        // shows parts again only if a stone is found.
        m_LblAddAttribute.text = string.Empty;
        m_LblName.text = string.Empty;
        m_ItemSelect.SetActive(false);
        m_ObjSoulStone.SetActive(false);
    }

    /// <summary>刷新包裹格子里的魂石</summary>
    private void RefreshGridPackItem()
    {
        if (m_GridPackItem == null)
        {
            return;
        }
        // The grid is cleared first, so each refresh rebuilds the list from the current pack
        // contents.
        m_GridPackItem.ClearCustomGrid();
        // The hint is hidden whenever any item of this kind exists, even if none of them passes
        // the blood-index filter below.
        DictionaryEx<string, PackItemInfo> lstItems = PackageDataManager.Instance.GetCertainKindOfItems("Wraithstone");
        int iCount = lstItems.Count;
        if (iCount > 0)
            m_LblDesNoSoulStone.gameObject.SetActive(false);
        else
            m_LblDesNoSoulStone.gameObject.SetActive(true);
        SoulStoneMainConfig soulStoneMainConfig = null;
        // Without a blood entry the index text defaults to "0".
        string strBloodIndex = "0";
        if (mBloodInfoVo != null)
        {
            strBloodIndex = mBloodInfoVo.bloodIndex.ToString();
        }
        for (int i = 0; i < iCount; ++i)
        {
            PackItemInfo packItemInfo = lstItems[lstItems.GetKey(i)];
            if (packItemInfo == null)
                continue;
            // The config is looked up at level 1 for every stone, whatever the stone's own level
            // is.
            soulStoneMainConfig = BloodConfigManager.GetSoulStoneInfo(packItemInfo.itemId, 1);
            if (soulStoneMainConfig == null)
                continue;
            // Keeps only stones whose config lists the current blood index among its attachable
            // positions.
            if (!soulStoneMainConfig.strPosCanAttach.Contains(strBloodIndex))
                continue;
            m_GridPackItem.AddCustomData(packItemInfo);
        }
        // Redraws after all data is added; each cell is painted through OnGridPackItemChange.
        m_GridPackItem.UpdateCustomView();
    }

    /// <summary>
    /// 格子数据改变事件回调
    /// </summary>
    private void OnGridPackItemChange(UIGridItem item)
    {
        // mScripts slots are used as 0 name label, 1 current-property label and 2 selection frame
        // sprite.
        if (item == null || item.mScripts == null || item.mScripts.Length == 0)
            return;
        PackItemInfo oData = item.oData as PackItemInfo;
        if (oData == null)
            return;

        UILabel lblName = item.mScripts[0] as UILabel;
        UILabel lblCurProp = item.mScripts[1] as UILabel;
        UISprite iSelect = item.mScripts[2] as UISprite;//选中框
        // The frame shows only for the cell that matches the remembered selection by view id, pack
        // index and item id.
        if (IsSelectPackItem(oData))
        {
            iSelect.gameObject.SetActive(true);
        }
        else
            iSelect.gameObject.SetActive(false);
        // Per-instance stone data for the pack slot. When it is missing, the name falls back to
        // the plain item name and the property label is left untouched.
        SoulStoneInfoVo soulStoneInfoVo = Instance.Get<BloodDataManager>().GetSoulStoneInfoInPack(oData.itemId, oData.index);
        if (lblName != null)
        {
            if (soulStoneInfoVo != null)
            {
                lblName.text = BloodTool.GetSoulStoneName(oData.itemId, soulStoneInfoVo.stoneLevel, soulStoneInfoVo.stoneType);
            }
            else
            {
                lblName.text = TextManager.GetNameString(oData.itemId);
            }
        }
        if (lblCurProp != null && soulStoneInfoVo != null)
        {
            PropPack prop = null;
            string strSkillId = string.Empty;
            // Fills prop and strSkillId through ref. The returned type picks a stat list or a
            // skill description, and any other type leaves the label as it was.
            PropPackType type = BloodConfigManager.GetSoulStonePropInfo(soulStoneInfoVo.stoneID, soulStoneInfoVo.stoneLevel, ref prop, ref strSkillId);
            if (prop != null)
            {
                if (type == PropPackType.PROP_NORMAL)
                {
                    SetPackItemPropContent(lblCurProp, prop);
                }
                else if (type == PropPackType.PROP_SKILL)
                {
                    BloodConfigManager.SetSkillPropContent(lblCurProp, prop, strSkillId, string.Empty);
                }
            }
        }

        // The icon is found by child name. A cell without an Icon child returns here and is not
        // activated.
        Transform mIcon = item.transform.FindChild("Icon");
        if (mIcon == null) return;
        if (string.IsNullOrEmpty(oData.itemId))
        {
            // An empty item id draws the blank m_FreePackItemInfo icon.
            ItemObjectShow.SingleItemShow(m_FreePackItemInfo, mIcon, 0);
        }
        else
        {
            // Builds a display item from the id and stack count for the icon.
            PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(oData.itemId, oData.stackNumber);
            ItemObjectShow.SingleItemShow(packItemInfo, mIcon, 0);
        }
        item.gameObject.SetActive(true);
    }

    /// <summary>
    /// 选择格子
    /// </summary>
    /// <param name="iSelectIndex">选择索引</param>
    /// <param name="active">是否选中</param>
    /// <param name="select">是否选取</param>
    private void OnSelectPackItem(int iSelectIndex, bool active, bool select)
    {
    }
    
    #region 本地类内部的函数
    /// <summary>
    /// Copies fields into the single m_PackItemSelect instance instead of keeping the caller's
    /// object, then marks it selected. IsSelectPackItem compares against these copied values.
    /// </summary>
    private void SelectPackItemInfo(PackItemInfo packItemInfo)
    {
        m_PackItemSelect.itemId = packItemInfo.itemId;
        m_PackItemSelect.index = packItemInfo.index;
        m_PackItemSelect.iconPath = packItemInfo.iconPath;
        m_PackItemSelect.quality = packItemInfo.quality;
        m_PackItemSelect.viewid = packItemInfo.viewid;
        m_PackItemSelect.isSelected = true;
    }
    private bool IsSelectPackItem(PackItemInfo packItemInfo)
    {
        // View id, index and item id must all match; Equals is called on the compared item's
        // itemId, so that id must be non-null.
        if (packItemInfo.viewid != m_PackItemSelect.viewid || packItemInfo.index != m_PackItemSelect.index || !packItemInfo.itemId.Equals(m_PackItemSelect.itemId))
            return false;
        return m_PackItemSelect.isSelected;
    }
    /// <summary>
    /// 设置包裹格子里的魂石开启属性文字内容
    /// </summary>
    private void SetPackItemPropContent(UILabel lblCurProp, PropPack propInfo)
    {
        string strText = string.Empty;
        float fValue = 0f;
        // An attribute is skipped when its value's text parses to 0 through UtilTools.IntParse.
        // The rest are appended as "[attribute name+value]" pieces with no separator.
        foreach (string attribute in propInfo.Keys)
        {
            fValue = propInfo.GetPropValue(attribute);
            if (UtilTools.IntParse(fValue.ToString(), 0) == 0)
            {
                continue;
            }
            strText = UtilTools.StringBuilder(strText, "[", TextManager.GetUIString(attribute), "+", fValue, "]");
        }
        lblCurProp.text = strText;
    }
    /// <summary>刷新已附魂的魂石信息</summary>
    private void RefreshSoulStoneAttachedInfo()
    {
        // Starts from a cleared state, so a blood index with no stone keeps the name, attribute
        // text, frame and stone area hidden.
        ClearAttachedSoulStoneInfo();
        SoulStoneInfoVo soulStoneInfo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(mBloodInfoVo.bloodIndex);
        if (soulStoneInfo != null)
        {
            // The icon is built from the stone id with stack 1; if the lookup returns null, the
            // blank icon is used.
            PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(soulStoneInfo.stoneID, 1);
            if (packItemInfo != null)
            {
                ItemObjectShow.SingleItemShow(packItemInfo, m_ObjSoulStoneIcon.transform);
            }
            else
            {
                ItemObjectShow.SingleItemShow(m_FreePackItemInfo, m_ObjSoulStoneIcon.transform);
            }
            m_ItemSelect.SetActive(true);
            m_ObjSoulStone.SetActive(true);

            SetAttributeText(soulStoneInfo);
        }
        else
        {
            ItemObjectShow.SingleItemShow(m_FreePackItemInfo, m_ObjSoulStoneIcon.transform);
        }
    }
    /// <summary>
    /// 刷新选择附魂的魂石信息
    /// </summary>
    private void RefreshSoulStoneSelectedInfo()
    {
        RefreshGridPackItem();
    }

    /// <summary>刷新属性文字内容</summary>
    private void SetAttributeText(SoulStoneInfoVo soulStoneInfo)
    {
        // Only PROP_NORMAL stats are written to m_LblAddAttribute, joined as "name+value" pieces
        // with no separator. For PROP_SKILL the label keeps the empty text set by
        // ClearAttachedSoulStoneInfo.
        if (soulStoneInfo != null)
        {
            m_LblName.text = BloodTool.GetSoulStoneName(soulStoneInfo.stoneID, soulStoneInfo.stoneLevel, soulStoneInfo.stoneType);
            PropPack prop = null;
            string strSkillId = string.Empty;
            PropPackType type = BloodConfigManager.GetSoulStonePropInfo(soulStoneInfo.stoneID, soulStoneInfo.stoneLevel, ref prop, ref strSkillId);
            string strText = string.Empty;
            if (prop != null)
            {
                if (type == PropPackType.PROP_NORMAL)
                {
                    float fValue = 0f;
                    foreach (string attribute in prop.Keys)
                    {
                        fValue = prop.GetPropValue(attribute);
                        if (UtilTools.IntParse(fValue.ToString(), 0) == 0)
                        {
                            continue;
                        }
                        strText = UtilTools.StringBuilder(strText, TextManager.GetUIString(attribute), "+", fValue);
                    }
                    if (m_LblAddAttribute != null)
                    {
                        m_LblAddAttribute.text = strText;
                    }
                }
                else if (type == PropPackType.PROP_SKILL)
                {

                }
            }
        }
    }

    /// <summary>点击附魂</summary>
    public void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        // A negative grid index, or a cell without an item id, sends nothing.
        if (oItem == null) return;
        int i = oItem.GetIndex();
        if (i < 0)
        {
            return;
        }

        PackItemInfo packItemInfo = oItem.oData as PackItemInfo;
        if (packItemInfo == null) return;
        if (packItemInfo != null && !string.IsNullOrEmpty(packItemInfo.itemId))
        {
            // Whether the current blood index already holds a stone picks the message:
            // asking_componse_wraithstone when empty, asking_replace_wraithstone otherwise. Both
            // carry the pack slot index and the blood index.
            SoulStoneInfoVo soulStoneInfoVo = Instance.Get<BloodDataManager>().GetSoulStoneInfoByBloodIndex(mBloodInfoVo.bloodIndex);
            if (soulStoneInfoVo == null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WRAITHSTONE_MODULE,
                (int)sylerix.BloodCliMsgType.asking_componse_wraithstone,
                packItemInfo.index, mBloodInfoVo.bloodIndex);
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WRAITHSTONE_MODULE,
                (int)sylerix.BloodCliMsgType.asking_replace_wraithstone,
                packItemInfo.index, mBloodInfoVo.bloodIndex);
            }
        }
    }
    /// <summary>
    /// Returns false and restarts the timer when at least AttachTimeCD seconds of real time have
    /// passed since the last accepted call, otherwise true. For example, calls at 10.0 and 10.3
    /// give false then true, and a call at 10.6 gives false again.
    /// </summary>
    private bool IsHaveAttachCD()
    {
        if (Time.realtimeSinceStartup - m_fLastTimeAttach >= AttachTimeCD)
        {
            m_fLastTimeAttach = Time.realtimeSinceStartup;
            return false;
        }
        return true;
    }
    #endregion
}

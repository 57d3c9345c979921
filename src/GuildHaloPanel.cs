/*
 * Shows the guild aura table as rows that pair a column 1 aura with the column 2 aura of the same
 * group. On show it reads the aura list from GuildCrossData and splits it by column. It builds one
 * row per group from column 1, fills the second half of each row from column 2, and hands the rows
 * to the grid, whose row callback draws both halves. The panel has no selection behaviour, and
 * only the close button is handled.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildHaloPanel : IView
{
    private UIButton m_btnClose;
    private UIGrid mHaloListGrid;
    private CheckButton m_btnChooseAll;

    public class GuildHaloInfo
    {
        public int Id;      //排序下标
        public int job;     //职业
        public string Name; //玩家名字
    }
    /// <summary>
    /// One grid row. Fields ending in 1 come from the column 1 aura and fields ending in 2 from the
    /// column 2 aura of the same group, and index holds that group.
    /// </summary>
    public class GloryAuraUnitInfo
    {
        public string index;
        public string Title;
        public int col1;
        public int row1;
        public int lv1;
        public string name1;
        public string desc1;
        public string path1;
        public int col2;
        public int row2;
        public int lv2;
        public string name2;
        public string desc2;
        public string path2;
    }

   
    private List<object> mGuildHaloDes = new List<object>();
    /// <summary>
    /// Rows are keyed by group, so a later column 1 aura with the same group replaces the earlier
    /// one.
    /// </summary>
    private Dictionary<string, object> mGuildHalo = new Dictionary<string, object>();

    public GuildHaloPanel()
        : base("GuildHaloPanel")
    {
        bBlur = true;
        isHideMainView = true;
        uiFlag = 3;
    }

    public override void OnStart()
    {
        isPop = true;
        isHideMainView = true;
        isShowBlackBg = true;

        m_btnClose = GetChild<UIButton>("UIFrame/CloseButton");

        mHaloListGrid = GetChild<UIGrid>("RightPart/DragPanel/UIGird");
        mHaloListGrid.enabled = true;
        mHaloListGrid.BindCustomCallBack(UpdateHaloListItem);
        mHaloListGrid.SelectItem = ClickHaloListItem;
        mHaloListGrid.StartCustom();
    }

    private void UpdateHaloListItem(UIGridItem item)
    {
        // Slots 0 to 6 must hold two name labels, two description labels, two textures and the
        // title label. The names, descriptions and title each go through a different text table.
        if (item == null || item.mScripts == null || item.oData == null) return;

        GloryAuraUnitInfo info = item.oData as GloryAuraUnitInfo;

        UILabel nameLab1 = item.mScripts[0] as UILabel;
        UILabel nameLab2 = item.mScripts[1] as UILabel;
        UILabel disLab1 = item.mScripts[2] as UILabel;
        UILabel disLab2 = item.mScripts[3] as UILabel;
        UITexture disTex1 = item.mScripts[4] as UITexture;
        UITexture disTex2 = item.mScripts[5] as UITexture;
        UILabel titleLab = item.mScripts[6] as UILabel;

        nameLab1.text = TextManager.GetNameString(info.name1);
        nameLab2.text = TextManager.GetNameString(info.name2);
        disLab1.text = TextManager.GetSysString(info.desc1);
        disLab2.text = TextManager.GetSysString(info.desc2);
        titleLab.text = TextManager.GetUIString(info.Title);
        UtilTools.SetMainTexture(disTex1,info.path1);
        UtilTools.SetMainTexture(disTex2,info.path2);
    }

    public void ClickHaloListItem(int iSelectIndex, bool active, bool select)
    {
        
    }

    public override void OnShow()
    {
        base.OnShow();
        // The list is rebuilt from local data on every show, with no server request.
        RespondHaloList();
    }


    private void RespondHaloList()
    {
        List<object> col1Info = new List<object>();
        List<object> col2Info = new List<object>();

        // Null units and units whose column is neither 1 nor 2 are dropped.
        int length = GuildCrossData.GetHaloList().Length;
        if(length >0)
        {
            for(int i=0;i< length;i++)
            {
                GloryAuraUnit unit = GuildCrossData.GetHaloList()[i];
                if(unit != null)
                {
                    if(unit.col == 1)
                    {
                        col1Info.Add(unit);
                    }
                    else if(unit.col == 2)
                    {
                        col2Info.Add(unit);
                    }
                }
            }
        }

        mGuildHaloDes.Clear();
        mGuildHalo.Clear();

        int col1Count = col1Info.Count;
        int col2Count = col2Info.Count;

        if(col1Count > 0)
        {
            for(int i=0;i< col1Count;i++)
            {
                GloryAuraUnit unit = col1Info[i]as GloryAuraUnit;
                if(unit != null)
                {
                    GloryAuraUnitInfo mHaloList = new GloryAuraUnitInfo();
                    mHaloList.index = unit.group;
                    mHaloList.col1 = unit.col;
                    mHaloList.row1 = unit.row;
                    mHaloList.lv1 = unit.lv;
                    mHaloList.name1 = unit.name;
                    mHaloList.desc1 = unit.desc;
                    // The path is a format string whose first placeholder takes the current
                    // language version, which gives a texture path per language.
                    mHaloList.path1 = string.Format(unit.path,Language.LanguageVersion.ToString());
                    mHaloList.Title = unit.title;
                    if(!mGuildHalo.ContainsKey(mHaloList.index))
                    {
                        mGuildHalo.Add(mHaloList.index,mHaloList);
                    }
                    else
                    {
                        mGuildHalo[mHaloList.index] = mHaloList;
                    }
                }
            }
        }

        if(col2Count > 0)
        {
            for(int i=0;i< col2Count;i++)
            {
                GloryAuraUnit unit = col2Info[i]as GloryAuraUnit;
                // A column 2 aura whose group has no column 1 row is skipped, so every row has its
                // first half. A row with no column 2 match keeps null names, descriptions and
                // paths for its second half.
                if(unit != null && mGuildHalo.ContainsKey(unit.group))
                {
                    GloryAuraUnitInfo mHaloList = mGuildHalo[unit.group] as GloryAuraUnitInfo;
                    if(mHaloList != null)
                    {
                        mHaloList.col2 = unit.col;
                        mHaloList.row2 = unit.row;
                        mHaloList.lv2 = unit.lv;
                        mHaloList.name2 = unit.name;
                        mHaloList.desc2 = unit.desc;
                        mHaloList.path2 = string.Format(unit.path,Language.LanguageVersion.ToString());
                        mGuildHalo[unit.group] = mHaloList;
                    }

                }
            }
        }

        // Rows follow the dictionary's enumeration order, with no sorting applied.
        if(mGuildHalo.Count >0)
        {
            foreach(object value in mGuildHalo.Values)
            {
                GloryAuraUnitInfo info = value as GloryAuraUnitInfo;
                mGuildHaloDes.Add(info);
            }
        }

        // If no rows were built, the grid keeps whatever it showed before.
        if (mGuildHaloDes.Count > 0 && mHaloListGrid != null)
        {
            mHaloListGrid.ClearCustomGrid();
            mHaloListGrid.AddCustomDataList(mGuildHaloDes);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {

        if (sender == m_btnClose.gameObject)
        {
            Hiding();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        // Only the row list is cleared on hide. The grouped dictionary is emptied on the next
        // rebuild.
        mGuildHaloDes.Clear();
        mHaloListGrid = null;
        m_btnClose = null;
    }

    public override void OnDestroy()
    {
        mGuildHaloDes.Clear();
        mHaloListGrid = null;
        m_btnClose = null;
        base.OnDestroy();
    }
}

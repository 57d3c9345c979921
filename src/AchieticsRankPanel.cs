/*
 * Shows the arena ranking list in batches fetched from RankManager. OnShow resets the request
 * record and the row count, keeps the record name passed in, and asks for the first batch.
 * OnRankReceive parses each returned batch, sorts it by overall rank and appends it to the grid.
 * When OnGridChange draws rows near the end of what has arrived, it asks for the next batch, so
 * the list grows as rows are drawn. Clicking a row opens that player's view; OnHide clears the
 * grid and removes the rank callback.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class AchieticsRankPanel : IView
{
    UIGrid mgrid;
    UIButton mclose;
    /// <summary>
    /// Keys are the start positions already requested, so each batch is asked for at most once. The
    /// dictionary is created in OnShow, so QueryData relies on OnShow having run first.
    /// </summary>
    Dictionary<int, bool> pages = null;
    /// <summary>
    /// Number of rows received so far; it also gives the start position of the next request.
    /// </summary>
    int totalItem = 0;
    /// <summary>
    /// Number of rows asked for in each request.
    /// </summary>
    int PAGE_COUNT = 10;

    string curRecordName = string.Empty;

    public AchieticsRankPanel()
        : base("AchieticsRankPanel")
    {
        isPop = true;
        isHideMainView = true;
        isShowBlackBg = true;
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("UIFrame/CloseButton");
        mgrid = GetChild<UIGrid>("Controll/scrollView/grid");
        mgrid.enabled = true;
        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.fnonClickSubItem = OnSubItemClick;
        mgrid.StartCustom();
    }

    /// <summary>
    /// Opens the clicked row's player, looked up by name and career.
    /// </summary>
    void OnSubItemClick(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem.oData != null)
        {
            RankInfo rInfo = oItem.oData as RankInfo;
            string szName = rInfo.player_name;
            ThirdRoleViewPanel.LookOthers(rInfo.player_name, rInfo.player_career);
        }
    }

    void OnGridChange(UIGridItem item)
    {
        if (item == null)
            return;
        RankInfo info = item.oData as RankInfo;
        if (info == null)
            return;
        ModelInfo modelInfo = RoleConfigManager.GetModelInfo(info.player_career, info.player_sex);

        // Slots in mScripts are: 0 head icon, 1 rank sprite, 2 name, 3 nation, 4 job, 5 level, 6
        // number label, 7 fight power.
        UISprite headIcon = item.mScripts[0] as UISprite;
        if (headIcon != null && modelInfo != null)
            headIcon.spriteName = UtilTools.StringBuilder("touxiang_job", modelInfo.strIcon);

        UISprite mRank = item.mScripts[1] as UISprite;
        if (mRank != null)
        {
            // Ranks 1 to 3 show a "paiming" sprite and hide the number label at slot 6. Higher
            // ranks do the opposite.
            if (info.seq_no_all > 3)
            {
                mRank.enabled = false;
            }
            else
            {
                mRank.enabled = true;
                mRank.spriteName = UtilTools.StringBuilder("paiming", info.seq_no_all);
            }
        }

        UILabel mName = item.mScripts[2] as UILabel;
        if (mName != null)
        {
            mName.text = info.player_name;
        }

        UILabel mCountry = item.mScripts[3] as UILabel;
        if (mCountry != null)
        {
            mCountry.text = NationData.GetNationName(info.player_nation);
        }

        UILabel mJob = item.mScripts[4] as UILabel;
        if (mJob != null && modelInfo != null)
        {
            mJob.text = TextManager.GetString(UtilTools.StringBuilder("Job", modelInfo.iJob));
        }

        UILabel mLevel = item.mScripts[5] as UILabel;
        if (mLevel != null)
        {
            mLevel.text = TextManager.GetString("UI230110", info.player_level); ;
        }

        UINumLabel mIndexLabel = item.mScripts[6] as UINumLabel;
        if (mIndexLabel != null)
        {
            if (info.seq_no_all > 3)
            {
                mIndexLabel.enabled = true;
                mIndexLabel.WriteConstomNumText(info.seq_no_all.ToString(), "<", string.Empty);
            }
            else
            {
                mIndexLabel.enabled = false;
            }
        }

        //需再取更多数据
        if (totalItem - item.GetIndex() < 3)
        {
            QueryData(totalItem + 1, curRecordName);
        }

        UILabel mfight = item.mScripts[7] as UILabel;

        mfight.text = UtilTools.StringBuilder(TextManager.GetString("UI230007"), info.player_fight_power);
    }

    /// <summary>
    /// The page argument is a start position, not a page number. It is marked as requested only
    /// when QueryRankProp returns true, so a failed request can be retried on a later redraw.
    /// </summary>
    void QueryData(int page, string recordName)
    {
        if (ObjectManager.mRole != null && !pages.ContainsKey(page))
        {
            if (RankManager.QueryRankProp((int)RankType.AthleticRank, recordName, page, PAGE_COUNT, OnRankReceive))
            {
                pages[page] = true;
            }
        }
    }

    #region 生命周期
    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // A fresh request record for each show, so every batch can be asked for again.
        pages = new Dictionary<int, bool>();
        totalItem = 0;
        mgrid.ClearCustomGrid();
        pages.Clear();
        curRecordName = arge as string;
        QueryData(1, curRecordName);
    }

    /// <summary>
    /// Batches whose startIndex this panel never requested are ignored. Row i starts at index + col
    /// * i, and its first ten columns are read in order. For example, index 2 and col 10 put the
    /// second row at 12.
    /// </summary>
    private void OnRankReceive(SysUtils.VarList args, int row, int col, int index, int startIndex)
    {
        if (pages.ContainsKey(startIndex) && pages[startIndex] == true)
        {
            int iCol = 0;
            RankInfo rankInfo;
            List<object> list = new List<object>();
            for (int i = 0; i < row; ++i)
            {
                rankInfo = new RankInfo();
                iCol = index + col * i;
                rankInfo.seq_no_all = args.GetInt(iCol++);
                rankInfo.seq_no_query = args.GetInt(iCol++);
                rankInfo.player_name = args.GetWideStr(iCol++);
                rankInfo.player_career = args.GetInt(iCol++);
                rankInfo.player_sex = args.GetInt(iCol++);
                rankInfo.player_nation = args.GetInt(iCol++);
                rankInfo.player_fight_power = args.GetInt(iCol++);
                rankInfo.player_account = args.GetString(iCol++);
                rankInfo.player_level = args.GetInt(iCol++);
                rankInfo.arena_flag = args.GetInt(iCol++);

                list.Add(rankInfo);

                totalItem++;
            }
            // Sorting uses RankInfo.CompareTo, lowest overall rank first. It orders only this
            // batch, which is then appended after the earlier ones.
            list.Sort();

            for (int j = 0; j < list.Count; j++)
            {
                mgrid.AddCustomData(list[j]);
            }

            mgrid.UpdateCustomView();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        mgrid.ClearCustomGrid();
        // The callback is removed under the same record name that the queries used.
        RankManager.RemoveAtCallBack((int)RankType.AthleticRank, curRecordName);
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose.gameObject == sender)
        {
            Hiding();
        }
    }
    #endregion 生命周期

    public override void OnDestroy()
    {
        mgrid = null;
        mclose = null;

        if (pages != null)
        {
            pages.Clear();
            pages = null;
        }
        base.OnDestroy();
    }

    private class RankInfo : IComparable
    {
        public int seq_no_all;
        public int seq_no_query;
        public string player_name;
        public int player_career;
        public int player_sex;
        public int player_nation;
        public int player_fight_power;
        public int player_level;
        public string player_account;
        public int arena_flag;

        /// <summary>
        /// Orders by seq_no_all alone, with the lower rank first; equal ranks compare as 0. The
        /// cast throws if other is not a RankInfo.
        /// </summary>
        public int CompareTo(object other)
        {
            RankInfo that = (RankInfo)other;

            if (this.seq_no_all > that.seq_no_all)
            {
                return 1;
            }
            else if (this.seq_no_all < that.seq_no_all)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
}

/*
 * Shows a paged athletics ranking list in a scrolling grid and opens another player's role view
 * when a row is clicked. OnShow resets the paging state and requests the first batch for the
 * record name passed in. OnRankReceive turns each returned batch into RankInfo rows, sorts them by
 * overall rank and appends them to the grid. When the grid binds a row near the end of the loaded
 * data, OnGridChange asks for the next batch, and the pages dictionary stops the same start
 * position from being requested twice. OnHide clears the grid and removes the rank callback for
 * the current record name.
 */
using UnityEngine;
using System;
using SysUtils;
using System.Collections.Generic;

public class AthieticsRankPanel : IView
{
    UIGrid mgrid;
    UIButton mclose;
    /// <summary>
    /// Start positions already requested. A key is added only when QueryRankProp reports success,
    /// and OnRankReceive ignores any batch whose startIndex is not a key here.
    /// </summary>
    Dictionary<int, bool> pages;
    /// <summary>
    /// Number of rows parsed so far across all batches; the next request starts at totalItem + 1.
    /// </summary>
    int totalItem;
    /// <summary>
    /// Rows asked for in each request.
    /// </summary>
    int PAGE_COUNT = 10;
    /// <summary>
    /// Record name taken from OnShow's argument and reused for follow-up requests and for removing
    /// the callback on hide.
    /// </summary>
    string curRecordName = string.Empty;
    public AthieticsRankPanel()
        : base("AthieticsRankPanel")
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
        // The grid runs in custom mode: OnGridChange fills each row as it is bound, and
        // OnSubItemClick handles clicks inside a row.
        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.fnonClickSubItem = OnSubItemClick;
        mgrid.StartCustom();
    }

    private void OnSubItemClick(UIGridItem oItem, GameObject OSubItem)
    {
        // Rows without data are ignored. Any data present is expected to be a RankInfo built by
        // OnRankReceive.
        if (oItem.oData != null)
        {
            RankInfo info = oItem.oData as RankInfo;
            ThirdRoleViewPanel.LookOthers(info.player_name, info.player_career);

        }


    }

    /// <summary>
    /// Fills one grid row from its RankInfo. The mScripts slots are positional: 0 head icon, 1
    /// top-three rank sprite, 2 name, 3 nation, 4 job, 5 level, 6 numeric rank, 7 fight power.
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        RankInfo info = item.oData as RankInfo;

        if (info == null)
        {
            return;
        }

        //职业
        ModelInfo modelInfo = RoleConfigManager.GetModelInfo(info.player_career, info.player_sex);
        // The head icon needs modelInfo. If no model matches the career and sex, the sprite keeps
        // the name it already had.
        UISprite headSprite = item.mScripts[0] as UISprite;
        if (headSprite != null)
        {
            if (modelInfo != null)
            {
                headSprite.spriteName = UtilTools.StringBuilder("touxiang_job", modelInfo.strIcon);

            }
        }

        # region 排名
        UISprite rankSprite = item.mScripts[1] as UISprite;
        if (rankSprite != null)
        {
            // Ranks 1 to 3 use a sprite whose name is built from paiming and the rank. Higher
            // ranks hide this sprite and use the number label in slot 6 instead.
            if (info.seq_no_all > 3)
            {
                rankSprite.enabled = false;
            }
            else
            {
                rankSprite.enabled = true;
                rankSprite.spriteName = UtilTools.StringBuilder("paiming", info.seq_no_all);
            }

        }

        UILabel playerName = item.mScripts[2] as UILabel;
        if (playerName != null)
        {
            playerName.text = info.player_name;
        }

        UILabel nationLabel = item.mScripts[3] as UILabel;
        if (nationLabel != null)
        {
            nationLabel.text = NationData.GetNationName(info.player_nation);
        }

        UILabel jobLabel = item.mScripts[4] as UILabel;
        if (jobLabel != null && modelInfo!=null)
        {
            jobLabel.text = TextManager.GetString(UtilTools.StringBuilder("Job", modelInfo.iJob));

        }

        UILabel levelLabel = item.mScripts[5] as UILabel;
        if (levelLabel != null)
        {
            levelLabel.text =  TextManager.GetString("UI230110", info.player_level);
        }

        UINumLabel ranklabel = item.mScripts[6] as UINumLabel;
        if (ranklabel != null)
        {
            // Mirrors slot 1: the number label is shown only for ranks above 3, so each row shows
            // one of the two rank displays.
            if (info.seq_no_all > 3)
            {
                ranklabel.enabled = true;
                ranklabel.WriteConstomNumText( info.seq_no_all.ToString() , "<", string.Empty);
            }
            else
            {
                ranklabel.enabled = false;
            }           
           
        }

        // Prefetch: with 10 rows loaded, binding index 8 gives 10 - 8 = 2 < 3, which requests the
        // batch starting at 11. Repeated binds near the end are filtered out by pages in
        // QueryData.
        if (totalItem - item.GetIndex() < 3)
        {
            QueryData(totalItem + 1, curRecordName);
        }

        // Unlike the other slots, fightPower has no null check, so slot 7 must hold a UILabel.
        UILabel fightPower = item.mScripts[7] as UILabel;
        fightPower.text = UtilTools.StringBuilder(TextManager.GetString("UI230007"), info.player_fight_power);


        # endregion
        


    }

    /// <summary>
    /// Sends a request only when a role object exists and this start position has not been
    /// requested. If QueryRankProp returns false, nothing is recorded, so a later bind can try
    /// again.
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

    public override void OnShow(object arge)
    {
        base.OnShow(arge);      

        // pages is created here and not in the constructor, so OnShow must run before OnGridChange
        // or OnRankReceive can use it.
        pages = new Dictionary<int, bool>();
        totalItem = 0;
        mgrid.ClearCustomGrid();
        pages.Clear();
        // If the argument is not a string, curRecordName becomes null.
        curRecordName = arge as string;
        QueryData(1, curRecordName);
       
    }

    /// <summary>
    /// args holds row records of col values each, and the first record starts at index. For
    /// example, with index 5 and col 10, the record for j = 2 starts at 25, and its fields are read
    /// in the fixed order below.
    /// </summary>
    void OnRankReceive(VarList args, int row, int col, int index, int startIndex)
    {
        if (pages.ContainsKey(startIndex) && pages[startIndex])
        {

            int useIndex = 0;
            RankInfo rankInfo;
            List<object> objList = new List<object>();

            for (int j = 0; j < row; j++)
            {
                rankInfo = new RankInfo();
                useIndex = index + col * j;
                rankInfo.seq_no_all = args.GetInt(useIndex++);
                rankInfo.seq_no_query = args.GetInt(useIndex++);
                rankInfo.player_name = args.GetWideStr(useIndex++);
                rankInfo.player_career = args.GetInt(useIndex++);
                rankInfo.player_sex = args.GetInt(useIndex++);
                rankInfo.player_nation = args.GetInt(useIndex++);
                rankInfo.player_fight_power = args.GetInt(useIndex++);
                rankInfo.player_account = args.GetString(useIndex++);
                rankInfo.player_level = args.GetInt(useIndex++);
                rankInfo.arena_flag = args.GetInt(useIndex++);
                objList.Add(rankInfo);
                ++totalItem;
            }

            // Sorting uses RankInfo.CompareTo, so this batch is added in ascending overall rank.
            // Rows already in the grid are not re-sorted.
            objList.Sort();
            for (int i = 0; i < objList.Count; ++i)
            {
                mgrid.AddCustomData(objList[i]);
            }
            mgrid.UpdateCustomView();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        mgrid.ClearCustomGrid();
        // Unregisters the athletics rank callback that was tied to the current record name.
        RankManager.RemoveAtCallBack((int)RankType.AthleticRank, curRecordName);
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose.gameObject == sender)
        {
            Hiding();
        }
    }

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

    /// <summary>
    /// One ranking row, with fields filled in the order OnRankReceive reads them. CompareTo sorts
    /// by seq_no_all in ascending order and casts other to RankInfo, so any other type throws
    /// InvalidCastException.
    /// </summary>
    class RankInfo : IComparable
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
        public int CompareTo(object other)
        {
            int otherValue = ((RankInfo)other).seq_no_all;
            if (seq_no_all > otherValue)
            {
                return 1;
            }
            else if (seq_no_all < otherValue)
            {
                return -1;
            }

            return 0;
        }                 
    }


}

/*
 * Adds a history mode to the ranking view. A flag picks between the current board and the history
 * board named in the current board's config, and each keeps its own request counts, cached rows
 * and own-rank numbers. The protected properties send every read and write to the active mode's
 * fields, so the paging in QueryData, the appending in AddDate and the own-rank callbacks work the
 * same way in either mode. OnShow and OnUpdate copy the flag from the panel, and OnSelected sets
 * it directly. RankNationWarEvenKill reuses all of this and draws rows and parses replies like the
 * other subclass.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

// =====================================================
// 排名结果-国战伤害
// =====================================================
public class RankNationWar : RankMainView
{
    // 历史排行界面是否打开
    private bool selectedHistory;
    #region 历史排行变量
    // 记录每个属性请求的数量
    private Dictionary<int, int> m_HistoryRankInits;
    // 历史记录每个属性的请求回来的数据
    protected Dictionary<int, List<object>> m_HistoryRankInfos;
    // 国战历史排行榜
    protected RankData.RankConfigInfo m_HistoryRankInfo;
    // 记录个人的国家历史排名
    protected int m_History_selfRankNum;
    // 记录个人的服务器历史排名
    protected int m_History_serverRankNum;
    #endregion

    public RankNationWar() :base ()
    {
        selectedHistory = false;
        m_HistoryRankInits = new Dictionary<int, int>();
        m_HistoryRankInfos = new Dictionary<int, List<object>>();
    }

    #region 属性
    /// <summary>
    /// Every request reads this, so flipping the flag changes which board the next QueryData or
    /// QueryRankNumDate asks for.
    /// </summary>
    protected string RankName
    {
        get
        {
            if (selectedHistory)
            {
                return m_HistoryRankInfo.rankName;
            }
            return m_rankInfo.rankName;

        }
    }
    /// <summary>
    /// Gives the rows already requested for the current property in the active mode, or -1 when
    /// none have been requested; QueryData turns -1 into 0. The setter writes into the active
    /// mode's dictionary under m_propIndex.
    /// </summary>
    protected int RankInit
    {
        get
        {
            if (selectedHistory)
            {
                if (m_HistoryRankInits.ContainsKey(m_propIndex))
                {
                    return m_HistoryRankInits[m_propIndex];
                }
            }
            else
            {
                if (m_rankInits.ContainsKey(m_propIndex))
                {
                    return m_rankInits[m_propIndex];
                }
            }
            return -1;
        }
        set
        {
            {
                if (selectedHistory)
                {
                    m_HistoryRankInits[m_propIndex] = value;
                }
                else
                {
                    m_rankInits[m_propIndex] = value;
                }
            }
        }

    }

    /// <summary>
    /// The active mode's config; its count limits both paging and lazy loading.
    /// </summary>
    protected RankData.RankConfigInfo RankInfo
    {
        get
        {
            if (selectedHistory)
            {
                return m_HistoryRankInfo;
            }
            else
            {
                return m_rankInfo;
            }
        }
    }

    /// <summary>
    /// Gives the cached rows for the current property in the active mode, or null when none have
    /// arrived; the setter stores a list under m_propIndex in the active dictionary.
    /// </summary>
    protected List<object> RankInfos
    {
        get
        {
            if (selectedHistory)
            {
                if (m_HistoryRankInfos.ContainsKey(m_propIndex))
                {
                    return m_HistoryRankInfos[m_propIndex];
                }
            }
            else
            {
                if (m_rankInfos.ContainsKey(m_propIndex))
                {
                    return m_rankInfos[m_propIndex];
                }
            }      
            return null;
        }
        set
        {
            if (selectedHistory)
            {
                m_HistoryRankInfos[m_propIndex] = value;
            }
            else
            {
                m_rankInfos[m_propIndex] = value;
            }
        }
    }

    /// <summary>
    /// Own ranks are stored per mode, so a reply for one board does not overwrite the other board's
    /// value.
    /// </summary>
    protected int RankContryNum
    {
        get
        {
            if (selectedHistory)
            {
                return m_History_selfRankNum;
            }
            return m_selfRankNum;
        }
        set
        {
            if (selectedHistory)
            {
                m_History_selfRankNum = value;
            }
            else
            {
                m_selfRankNum = value;
            }
        }
    }
    protected int RankServerNum
    {
        get
        {
            if (selectedHistory)
            {
                return m_History_serverRankNum;
            }
            return m_serverRankNum;
        }
        set
        {
            if (selectedHistory)
            {
                m_History_serverRankNum = value;
            }
            else
            {
                m_serverRankNum = value;
            }
        }
    }
         
    #endregion

    
    #region 重载函数

    public override void Init(UIGrid grid, RankPanel rankPanel, int index)
    {
        base.Init(grid, rankPanel, index);
        // The base Init must run first, because the history id is read from m_rankInfo, which the
        // base sets.
        string id = m_rankInfo.history;
        m_HistoryRankInfo = RankData.GetRankInfoByRankID(id);
    }

    public override void OnShow(int propIndex)
    {
        // The mode is copied from the panel before base.OnShow, because the base calls QueryData
        // and QueryRankNumDate at once, and both pick their board through this flag.
        selectedHistory = m_rankPanel.selectedHistory;
        bDrag = false;

        base.OnShow(propIndex);
    }
    public override void OnUpdate(int propIndex)
    {
        if (open == false)
        {
            return;
        }
        // Nothing is requested when neither the mode nor the property changed. Otherwise both are
        // updated and bDrag is reset, so the reply or the cache rebuilds the whole grid.
        if (selectedHistory == m_rankPanel.selectedHistory && m_propIndex == propIndex)
        {
            return;
        }
        
        m_propIndex = propIndex;
        selectedHistory = m_rankPanel.selectedHistory;
        bDrag = false;

        QueryData();
    }

    public override void OnSelected(bool result)
    {
        if (open == false)
        {
            return;
        }
        // Switching mode keeps m_propIndex, so the same property is shown from the other board,
        // using that board's own cache and counts.
        if (selectedHistory == result)
        {
            return;
        }
        selectedHistory = result;
        bDrag = false;
        QueryData();
    }

    /// <summary>
    /// This does not call the base. It repeats the base's clearing and callback removal, then adds
    /// the history caches and the history board's callbacks.
    /// </summary>
    public override void OnHide()
    {
        open = false;
        if (m_rankInits != null)
        {
            m_rankInits.Clear();
        }
        if (m_rankInfos != null)
        {
            m_rankInfos.Clear();
        }
        if (m_HistoryRankInits != null)
        {
            m_HistoryRankInits.Clear();
        }
        if (m_HistoryRankInfos != null)
        {
            m_HistoryRankInfos.Clear();
        }
        if (m_rankInfo != null)
        {
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_ALL, m_rankInfo.rankName);
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_SERVER, m_rankInfo.rankName);
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_NATION, m_rankInfo.rankName);
        }
        if (m_HistoryRankInfo != null)
        {
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_ALL, m_HistoryRankInfo.rankName);
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_SERVER, m_HistoryRankInfo.rankName);
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_NATION, m_HistoryRankInfo.rankName);
        }
    }

    public override void OnExit()
    {
        // The base releases the current caches and callbacks; the history ones are released here.
        base.OnExit();

        m_HistoryRankInits.Clear();
        m_HistoryRankInits = null;
        m_HistoryRankInfos.Clear();
        m_HistoryRankInfos = null;

        if (m_HistoryRankInfo != null)
        {
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_ALL, m_HistoryRankInfo.rankName);
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_SERVER, m_HistoryRankInfo.rankName);
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_NATION, m_HistoryRankInfo.rankName);
        }
    }

    public override void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        int index = oItem.GetIndex();
        // The row comes from the active mode's list, so a click in history mode opens the player
        // listed on the history board.
        string _roleName = (RankInfos[index] as RankData.RankInfo).roleName;
        int _job = (RankInfos[index] as RankData.RankInfo).job;
        ThirdRoleViewPanel.LookOthers(_roleName, _job);
    }
    #endregion

    #region 排行主界面请求

    #region 个人总排名

    // 处理排行榜数据返回
    protected override void on_rank_self_callback(SysUtils.VarList args, int row, int col, int index, int start)
    {
        if (open == false)
        {
            return;
        }
        // The value is stored through RankContryNum, so it goes to the active mode; the offset
        // matches the base.
        if (row > 0)
        {
			index ++;
            RankContryNum = args.GetInt(index++);

        }

        ShowSelfRankNum(0);
    }

    protected override void on_rank_self_server_callback(SysUtils.VarList args, int row, int col, int index, int start)
    {
        if (open == false)
        {
            return;
        }
        if (row > 0)
        {
			index ++;
            RankServerNum = args.GetInt(index++);

        }
        ShowSelfRankNum(1);
    }

    // 请求个人的总排名
    protected override void QueryRankNumDate()
    {
        // Both requests use RankName, so in history mode the own ranks come from the history
        // board.
        RankManager.QueryRankProp(LibRankQueryType.RANK_QUERY_TYPE_SERVER, RankName, 1, 1, on_rank_self_server_callback,1, "player_name",roleName);
        RankManager.QueryRankProp(LibRankQueryType.RANK_QUERY_TYPE_NATION, RankName,  1, 1, on_rank_self_callback,1,  "player_name",roleName,"player_nation",Nation);
    }

    #endregion


    #region 排名数据请求

    // 请求排名数据
    protected override void QueryData()
    {
        if (RankInfo == null)
        {
            return;
        }
        // -1 from RankInit means this mode has no count for the property yet; storing 0 creates
        // the entry before it is used below.
        if (RankInit < 0)
        {
            RankInit = 0;
        }
        // Once every row of the active board has been requested, the cached rows are shown again
        // with no request.
        if (RankInit >= RankInfo.count)
        {
            AddDate(0);
            return;
        }
        RankData.PropConfigUnit unit = RankData.GetPropUnitByIndex(m_propIndex);
        if (unit == null)
        {
            return;
        }
        // This local count hides the inherited queryCount field. Pages hold ten rows and shrink
        // near the end, and two or fewer remaining rows are skipped: with count 15 the requests
        // are 1-10, then 11-15.
        int queryCount = 10;
        if (RankInit + queryCount > RankInfo.count)
        {
            queryCount = RankInfo.count - RankInit;
            if (queryCount <= 2)
            {
                return;
            }
        }

        m_rankPanel.Loading = true;

        if (m_propIndex == 0)
        {
            RankManager.QueryRankProp(LibRankQueryType.RANK_QUERY_TYPE_ALL, RankName, RankInit + 1, queryCount, on_rank_callback);
        }
        else
        {
            RankManager.QueryRankProp(LibRankQueryType.RANK_QUERY_TYPE_ALL, RankName, RankInit + 1, queryCount, on_rank_callback, 0, unit.PropName, unit.PropValue);
        }
        // The counter moves on when the request is sent, through the active mode's setter.
        RankInit += queryCount;
        
    }

    // 显示数据(根据addCount自动判断是全部显示或显示一部分)
    protected override void AddDate(int addCount)
    {
        if (m_grid != null)
        {
            // Makes the same rebuild-or-append choice as the base, applied to the active mode's
            // list.
            if (!bDrag)
            {
                m_grid.StartCustom();
                m_grid.AddCustomDataList(RankInfos);
            }
            else
            {
                int totalCount = RankInfos.Count;
                if (totalCount - addCount < 0)
                {
                    return;
                }
                int start = totalCount - addCount;
                for (int i = start; i < totalCount; i++)
                {
                    m_grid.AddCustomData(RankInfos[i]);
                }
                m_grid.UpdateCustomView();
            }
        }
    }

    // 显示个人排名
    protected override void ShowSelfRankNum(int flag)
    {
        if (flag == 0)
        {
            if (m_rankPanel.m_contryRankCount != null)
            {
                // Ranks of 0 or less show the UI20153 text instead of a number, read from the
                // active mode's stored value.
                m_rankPanel.m_contryRankCount.text = TextManager.GetString("ui_rank_002", RankContryNum <= 0 ? TextManager.GetUIString("UI20153") : UtilTools.StringBuilder(RankContryNum, string.Empty));
            }
        }
        else
        {
            if (m_rankPanel.m_serverRank_Count != null)
            {
                m_rankPanel.m_serverRank_Count.text = TextManager.GetString("ui_rank_001", RankServerNum <= 0 ? TextManager.GetUIString("UI20153") :  UtilTools.StringBuilder(RankServerNum, string.Empty));
            }
        }
    }

    #endregion



    #endregion

}



// =====================================================
// 排名结果-国战杀人
// =====================================================
public class RankNationWarEvenKill : RankNationWar
{
    #region 重载函数
    public RankNationWarEvenKill() :base ()
    {

    }

    /// <summary>
    /// Draws a row as the other subclass does: the score in slot 5 is a plain number, ranks 1 to 3
    /// use a sprite and higher ranks use the number label.
    /// </summary>
    public override void OnUpdateDataRow(UIGridItem item)
    {

        if (item == null || item.oData == null || item.mScripts == null)
        {
            return;
        }

        RankData.RankInfo info = (RankData.RankInfo)item.oData;
        ModelInfo roleInfo = RoleConfigManager.GetModelInfo(info.job, (info.sex ? 1 : 2));

        UISprite iconSprite = item.mScripts[0] as UISprite;
        if (iconSprite != null && roleInfo != null)
        {
            iconSprite.spriteName = UtilTools.StringBuilder("touxiang_job", roleInfo.strIcon);
        }

        UISprite paiming = item.mScripts[1] as UISprite;
        if (paiming != null)
        {
            if (info.localNum > 3)
            {
                paiming.enabled = false;
            }
            else
            {
                paiming.enabled = true;
                paiming.spriteName = UtilTools.StringBuilder("paiming", info.localNum);
            }
        }
        UILabel roleName = item.mScripts[2] as UILabel;
        if (roleName != null)
        {
            roleName.text = info.roleName;
        }
        UILabel nationName = item.mScripts[3] as UILabel;
        if (nationName != null)
        {
            nationName.text = NationData.GetNationName(info.nation);
        }
        UILabel jobName = item.mScripts[4] as UILabel;
        if (jobName != null && roleInfo != null)
        {
            jobName.text = TextManager.GetString(UtilTools.StringBuilder("Job",roleInfo.iJob));
        }
        UILabel level = item.mScripts[5] as UILabel;
        if (level != null)
        {
            level.text = UtilTools.StringBuilder(info.info,string.Empty);
            
        }
        UINumLabel number = item.mScripts[6] as UINumLabel;
        if (number != null)
        {
            if (info.localNum > 3)
            {
                number.enabled = true;
                number.WriteConstomNumText(info.localNum.ToString(), "<", string.Empty);
            }
            else
            {
                number.enabled = false;
            }
        }


        if (RankInfo == null)
        {
            return;
        }

        // 防止最后一行无内容
        if (item.GetIndex() >= RankInfo.count - 2)
        {
            return;
        }
        if (item.GetIndex() > (RankInit - 3))
        {
            bDrag = true;
            QueryData();
        }
    }

    protected override void on_rank_callback(SysUtils.VarList args, int row, int col, int index, int start)
    {
        // The base clears the loading flag; the open check is repeated here because the base
        // return does not stop this method.
        base.on_rank_callback(args, row, col, index, start);
        if (!open)
        {
            return;
        }
        List<RankData.RankInfo> list = new List<RankData.RankInfo>();
        int kk = 0;
        for (int i = 0; i < row; i++)
        {
            RankData.RankInfo info = new RankData.RankInfo();

            kk = index + col * i;

            info.totleNum = args.GetInt(kk++);
            info.localNum = args.GetInt(kk++);
            info.roleName = args.GetWideStr(kk++);
            info.job = args.GetInt(kk++);
            info.sex = args.GetInt(kk++) == 1;
            info.nation = args.GetInt(kk++);
            info.info = args.GetInt(kk++);
            info.online = args.GetInt(kk++);

            list.Add(info);
        }
        // Only this page is sorted. It is then appended to the active mode's list, which is
        // created through the setter when the getter returns null.
        list.Sort();

        if (RankInfos == null)
        {
            RankInfos = new List<object>();
        }
        int count = list.Count;

        for (int i = 0; i < count; i++)
        {
            RankInfos.Add(list[i]);

        }



        // AddDate appends these rows when bDrag is set; otherwise it rebuilds the grid from the
        // whole list.
        AddDate(count);
    }
    #endregion
}

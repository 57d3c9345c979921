/*
 * Holds the shared state and request flow of a ranking view: the grid, panel and board config set
 * by Init, and per-property caches of how many rows were requested and which rows arrived. OnShow
 * opens the view, binds the grid callbacks, and starts the page request and both own-rank
 * requests. OnUpdate switches the property and requests again. OnHide and OnExit drop the caches
 * and unregister this board's callbacks for the three query types. Subclasses parse the replies
 * and draw the rows.
 */
using System.Collections.Generic;
using UnityEngine;

// =====================================================
// 排名内容界面
// =====================================================
public class RankMainView 
{
    #region 变量

    // 排行格子
    protected UIGrid m_grid;
    // 事件委托
    protected EventDelegate m_eventDelegate;
    // 排行面板
    protected RankPanel m_rankPanel;
    // 当前排行配置
    protected RankData.RankConfigInfo m_rankInfo;
    // 排行名称
    protected string rankName;
    // 当前排行索引
    protected int m_index;
    // 界面是否打开
    protected bool open;
    // 当前排行属性索引
    protected int m_propIndex;
    // 记录每个属性请求的数量
    protected Dictionary<int, int> m_rankInits;
    // 记录每个属性的请求回来的数据
    protected Dictionary<int, List<object>> m_rankInfos;
    // 记录个人的全服排名
    protected int m_selfRankNum;
    // 记录个人的服务器排名
    protected int m_serverRankNum;
    // 记录玩家的国家
    protected int Nation;
    // 记录玩家的名字
    protected WideString roleName;
    // 滚动加载
    protected bool bDrag;
    // 请求数量
    protected int queryCount = 10;

    #endregion

    public RankMainView()
    {
        open = false;
        m_propIndex = -1;
        m_rankInits = new Dictionary<int, int>();
        m_rankInfos = new Dictionary<int, List<object>>();
    }

    public static RankMainView currentRankView = null;

    #region 初始化

    public virtual void Init(UIGrid grid, RankPanel rankPanel,int index)
    {      
        m_grid = grid;  
        m_rankPanel = rankPanel;
        m_index = index;
        m_rankInfo = RankData.GetRankInfoByRankIndex(m_index);
        // The player's nation and name are kept as filters for the own-rank requests in
        // QueryRankNumDate.
        Nation = m_rankPanel.roleNation;
        roleName = WideString.ToWideString(m_rankPanel.roleName);
    }
    #endregion

    #region 排行界面调用函数

    // 打开界面
    public virtual void OnShow(int propIndex)
    {
        open = true;
        m_propIndex = propIndex;
        BindGrid();
        // With bDrag false, the first reply rebuilds the grid from the whole cached list instead
        // of appending to it.
        bDrag = false;
        QueryData();
        QueryRankNumDate();
    }
    // 更新
    public virtual void OnUpdate(int propIndex)
    {
        if (open == false)
        {
            return;
        }
        // Choosing the current property again does nothing; a new property resets bDrag, so its
        // rows, cached or fresh, are shown whole.
        if (m_propIndex == propIndex)
        {
            return;
        }
        m_propIndex = propIndex;
        bDrag = false;
        QueryData();
    }

    public virtual void OnSelected(bool result)
    {
    }
    // 关闭界面
    public virtual void OnHide()
    {
        open = false;
        if (m_rankInits != null)
        {
            // Emptying the counts makes the next OnShow request each property from rank 1 again.
            m_rankInits.Clear();
        }
        if (m_rankInfos != null)
        {
            m_rankInfos.Clear();
        }
        if (m_rankInfo != null)
        {
            // Callbacks registered under this board's name are removed for each of the three query
            // types this view uses.
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_ALL, m_rankInfo.rankName);
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_SERVER, m_rankInfo.rankName);
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_NATION, m_rankInfo.rankName);
        }
    }
    // 退出界面
    public virtual void OnExit()
    {
        open = false;
        m_rankInits.Clear();
        m_rankInits = null;
        m_rankInfos.Clear();
        m_rankInfos = null;
        if (m_rankInfo != null)
        {
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_ALL, m_rankInfo.rankName);
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_SERVER, m_rankInfo.rankName);
            RankManager.RemoveAtCallBack(LibRankQueryType.RANK_QUERY_TYPE_NATION, m_rankInfo.rankName);
        }
    }
    #endregion

    #region 格子函数

    protected void BindGrid()
    {
        if (m_grid != null)
        {
            m_grid.BindCustomCallBack(OnUpdateDataRow);
            m_grid.SelectItem = OnClickItem;
            m_grid.fnonClickSubItem = OnClickSubItem;
            m_grid.StartCustom();
            m_grid.ClearCustomGrid();
        }
    }

    // 格子更新
    public virtual void OnUpdateDataRow(UIGridItem item)
    {

    }

    public virtual void OnClickItem(int index,bool active,bool select)
    {

    }

    public virtual void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        if(oItem == null)
        {
            return;
        }
        int index = oItem.GetIndex();
        if (index < 0)
        {
            return;
        }
    
        // The grid index is also the position in the cached list of the current property, because
        // AddDate fills the grid from that list in order.
        if (m_rankInfos.ContainsKey(m_propIndex))
        {
            List<object> infos = m_rankInfos[m_propIndex];
            if (infos != null && infos.Count > index)
            {
                RankData.RankInfo rankData = (RankData.RankInfo)infos[index];
                if (rankData == null)
                {
                    return;
                }
                ThirdRoleViewPanel.LookOthers(rankData.roleName, rankData.job);
            }
        }

    }
    #endregion

    #region 排行同服务器处理

    #region 显示

    // 处理排行榜数据返回
    protected virtual void on_rank_callback(SysUtils.VarList args, int row, int col, int index, int start)
    {
        // The loading flag is cleared before the open check, so a reply that arrives after the
        // view closed still ends the loading state.
        m_rankPanel.Loading = false;
        if (open == false)
        {
            return;
        }
    }

    // 处理排行榜数据返回
    protected virtual void on_rank_self_callback(SysUtils.VarList args, int row, int col, int index, int start)
    {
        if (open == false)
        {
            return;
        }
        // A reply with no rows leaves the stored rank as it was. Otherwise the value one past
        // index is read, the offset where page records hold localNum.
        if (row > 0)
        {
			index ++;
            m_selfRankNum = args.GetInt(index);

        }

        ShowSelfRankNum(0);
    }

    protected virtual void on_rank_self_server_callback(SysUtils.VarList args, int row, int col, int index, int start)
    {
        if (open == false)
        {
            return;
        }
        if (row > 0)
        {
			index ++;
            m_serverRankNum = args.GetInt(index);

        }
        ShowSelfRankNum(1);
    }

    // 请求个人的总排名
    protected virtual void QueryRankNumDate()
    {
        // Both requests ask for one row starting at 1, filtered by the player's name. The server
        // reply fills the server label; the nation reply, also filtered by nation, fills the other
        // label.
        RankManager.QueryRankProp(LibRankQueryType.RANK_QUERY_TYPE_SERVER, m_rankInfo.rankName, 1, 1, on_rank_self_server_callback, 1, "player_name",roleName);
        RankManager.QueryRankProp(LibRankQueryType.RANK_QUERY_TYPE_NATION, m_rankInfo.rankName,  1, 1, on_rank_self_callback,1,  "player_name",roleName,"player_nation",Nation);
    }

    // 请求排名数据
    protected virtual void QueryData()
    {
        if (m_rankInfo == null)
        {
            return;
        }

        // Once the requested count reaches the board's count, the cached rows are shown again and
        // no request is sent.
        if (m_rankInits.ContainsKey(m_propIndex))
        {
            if(m_rankInits[m_propIndex] >= m_rankInfo.count)
            {
                if (m_rankInfos.ContainsKey(m_propIndex))
                {
                    AddDate(0);
                }
                return;
            }
        }
        else
        {
            m_rankInits[m_propIndex] = 0;
        }

        RankData.PropConfigUnit unit = RankData.GetPropUnitByIndex(m_propIndex);
        if (unit == null)
        {
            return;
        }
        // Pages hold ten rows and shrink to what is left near the end; two or fewer remaining rows
        // are not requested. With count 25 the requests are 1-10, 11-20 and 21-25; with count 22
        // they stop after 20.
        queryCount = 10;
        if(m_rankInits[m_propIndex] + queryCount > m_rankInfo.count)
        {
            queryCount = m_rankInfo.count - m_rankInits[m_propIndex];
            if (queryCount <= 2)
            {
                return;
            }
        }

        m_rankPanel.Loading = true;

        // Property 0 asks for the unfiltered board; other properties pass the configured name and
        // value as a filter.
        if (m_propIndex == 0)
        {
        RankManager.QueryRankProp(LibRankQueryType.RANK_QUERY_TYPE_ALL, m_rankInfo.rankName, m_rankInits[m_propIndex] + 1, queryCount, on_rank_callback);
        }
        else
        {
        RankManager.QueryRankProp(LibRankQueryType.RANK_QUERY_TYPE_ALL, m_rankInfo.rankName, m_rankInits[m_propIndex] + 1, queryCount, on_rank_callback, 0, unit.PropName, unit.PropValue);
        }
        // The counter moves on when the request is sent, not when the reply arrives, so rows drawn
        // while waiting do not ask for the same page twice.
        m_rankInits[m_propIndex] += queryCount;

    }

    // 显示数据(根据addCount自动判断是全部显示或显示一部分)
    protected virtual void AddDate(int addCount)
    {
        if (m_grid != null)
        {
            // Without bDrag the grid is restarted with the whole list. With bDrag only the last
            // addCount entries are appended, so AddDate(0) while dragging only refreshes the view.
            if (!bDrag)
            {
                m_grid.StartCustom();
                m_grid.AddCustomDataList(m_rankInfos[m_propIndex]);
            }
            else
            {
                int totalCount = m_rankInfos[m_propIndex].Count;
                if (totalCount - addCount < 0)
                {
                    return;
                }
                int start = totalCount - addCount;
                for (int i = start; i < totalCount; i++)
                {
                    m_grid.AddCustomData(m_rankInfos[m_propIndex][i]);
                }
                m_grid.UpdateCustomView();
            }
        }
    }

    // 显示个人排名
    protected virtual void ShowSelfRankNum(int flag)
    {
        if (flag == 0)
        {
            if (m_rankPanel.m_contryRankCount != null)
            {
                // Flag 0 writes the nation label and any other flag the server label; a rank of 0
                // or less shows the UI20153 text instead of a number.
                m_rankPanel.m_contryRankCount.text = TextManager.GetString("ui_rank_002",  m_selfRankNum <= 0 ? TextManager.GetUIString("UI20153") : UtilTools.StringBuilder(m_selfRankNum, string.Empty));
            }
        }
        else
        {
            if (m_rankPanel.m_serverRank_Count != null)
            {
                m_rankPanel.m_serverRank_Count.text = TextManager.GetString("ui_rank_001", m_serverRankNum <= 0 ? TextManager.GetUIString("UI20153") : UtilTools.StringBuilder(m_serverRankNum, string.Empty));
            }
        }
    }
    #endregion


    #endregion
}

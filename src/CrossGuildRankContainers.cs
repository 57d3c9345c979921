/*
 * Shows a paged, cross-server guild ranking for one rank tier, with up and down buttons to step
 * between tiers. Each tier's rows are cached in rankDataList as a GlobalRankList. ChangeGuildRank
 * either requests the tier's first page from RankManager or redraws rows it already holds. Replies
 * arrive through OnGlobalRange, which parses the rows, advances the tier's cursor and appends them
 * to the grid. The grid then calls OnUpdateDataRow for each row, and drawing a row near the loaded
 * end requests the next page, with the drag flag letting only one such request go out at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrossGuildRankContainers : SubUIObject
{
    UISprite icon;
    UIButton up;
    UIButton down;
    UILabel rankContent;

    UIGrid grid;

    private string rankName;
    private int curRankIndex;
    /// <summary>
    /// Page-request gate: cleared when a row update sends a request, set again when the shown tier
    /// changes or a page for it arrives.
    /// </summary>
    private bool drag;
    /// <summary>
    /// Keyed by tier index. It survives OnHide and is cleared only in OnDestroy, so returning to a
    /// tier redraws from memory instead of requesting again.
    /// </summary>
    Dictionary<int, GlobalRankList> rankDataList = new Dictionary<int, GlobalRankList>();

    public CrossGuildRankContainers(GameObject go) : base(go) { }

    public override void OnStart()
    {
        icon = GetChild<UISprite>("icon");
        up = GetChild<UIButton>("up");
        down = GetChild<UIButton>("down");
        rankContent = GetChild<UILabel>("RankContent");
        grid = GetChild<UIGrid>("scrollView/grid");
        if (grid != null)
        {
            // The grid calls OnUpdateDataRow for each row it draws, and that call also drives
            // paging.
            grid.BindCustomCallBack(OnUpdateDataRow);
        }
    }

    public override void OnDestroy()
    {
        icon = null;
        up = null;
        down = null;
        rankContent = null;
        if (grid != null)
        {
            grid.ClearCustomGrid();
            grid = null;
        }
        if (rankDataList != null)
        {
            rankDataList.Clear();
        }
    }
    /// <summary>
    /// Expects args[0] as the tier index (int) and args[1] as the ranking name; with a null or
    /// empty name the panel is neither wired up nor activated.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        if(args == null)
        {
            return;
        }

        curRankIndex = (int)args[0];
        rankName = (string)args[1];

        if (string.IsNullOrEmpty(rankName))
        {
            return;
        }

        // Registered here and removed in OnHide, so replies are handled only while the container
        // is shown.
        RankManager.SetGlobalRankCallBack((int)RankGlobalRequestType.RGRT_UNIQUE_RANK, OnGlobalRange);

        // The container becomes visible only if a tier config exists for the requested index.
        if (ChangeGuildRank(curRankIndex))
        {
            Active = true;
        }
    }
    public override void OnHide()
    {
        Active = false;

        RankManager.RemoveGlobalRankCallBack((int)RankGlobalRequestType.RGRT_UNIQUE_RANK, OnGlobalRange);

        if (grid != null)
        {
            grid.ClearCustomGrid();
        }
    }

    public override bool OnClick(GameObject go)
    {
        if (go == up.gameObject)
        {
            // The 0.5 second cooldown keeps rapid clicks from stepping over several tiers and
            // firing a request for each.
            if (Instance.Get<ButtonCoolTimerManager>().Click(up.gameObject, 0.5f))
            {
                curRankIndex++;
                ChangeGuildRank(curRankIndex);
            }
            return true;
        }
        if (go == down.gameObject)
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(down.gameObject, 0.5f))
            {
                curRankIndex--;
                ChangeGuildRank(curRankIndex);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false, leaving the view untouched, when no config exists for rank. For a tier not
    /// yet cached, it creates the list, requests the first page and empties the grid until
    /// OnGlobalRange fills it. For a cached tier, it rebuilds the grid from the stored rows.
    /// </summary>
    private bool ChangeGuildRank(int rank)
    {
        GuildCrossData.GuildRankConfig config = GuildCrossData.GetGuildRankConfigByRank(rank);
        if (config == null)
        {
            return false;
        }

        if (!rankDataList.ContainsKey(rank))
        {
            rankDataList[rank] = new GlobalRankList(config);
            //一开始保证显示一页的内容，重复下载同一个排行界面的数据也没有关系
            RankManager.GetGlobalRank(rankName, rankDataList[rank].cur - 1, rankDataList[rank].sendCount);
            if (grid != null)
            {
                grid.ClearCustomGrid();
            }
        }
        else
        {
            if (grid != null)
            {
                grid.StartCustom();
                grid.AddCustomDataList(rankDataList[rank].list);
            }
        }
        // Re-armed so the first rows drawn for this tier may trigger the next page.
        drag = true;

        if (icon != null)
        {
            icon.spriteName = config.spriteName;
        }

        if (rankContent != null)
        {
            rankContent.text = TextManager.GetString(config.name);
        }

        UpAndDownObjectRefresh(rank);

        return true;
    }

    /// <summary>
    /// Each button is enabled only when a tier config exists on that side, e.g. for tier 1, down
    /// turns off if no config exists for tier 0.
    /// </summary>
    private void UpAndDownObjectRefresh(int rank)
    {
        GuildCrossData.GuildRankConfig nextConfig = GuildCrossData.GetGuildRankConfigByRank(rank + 1);
        if (up != null)
        {
            if (nextConfig == null)
            {
                up.isEnabled = false;
            }
            else
            {
                up.isEnabled = true;
            }
        }

        GuildCrossData.GuildRankConfig preConfig = GuildCrossData.GetGuildRankConfigByRank(rank - 1);
        if (down != null)
        {
            if (preConfig == null)
            {
                down.isEnabled = false;
            }
            else
            {
                down.isEnabled = true;
            }
        }
    }

    /// <summary>
    /// Fills one grid row from a GuildGlobalRankData: mScripts slots 0-4 are rank sprite, rank
    /// number, guild name, score and server name. It then checks whether the next page should be
    /// requested.
    /// </summary>
    public void OnUpdateDataRow(UIGridItem item)
    {
        if(item == null || item.oData == null)
        {
            return;
        }

        if(item.mScripts == null)
        {
            return;
        }

        GuildGlobalRankData data = item.oData as GuildGlobalRankData;
        if(data == null)
        {
            return;
        }

        UISprite rankImage = item.mScripts[0] as UISprite;
        UINumLabel rankNum = item.mScripts[1] as UINumLabel;
        // Places 1-3 get a sprite named from the place (place 2 gives "paiming2"), and later
        // places show the number label instead.
        if(data.num > 3)
        {
            if(rankImage != null)
            {
                rankImage.gameObject.SetActive(false);
            }

            if (rankNum != null)
            {
                rankNum.gameObject.SetActive(true);
                rankNum.WriteConstomNumText(data.num.ToString(), "<", string.Empty);
            }
        }
        else
        {
            if (rankImage != null)
            {
                rankImage.gameObject.SetActive(true);
                rankImage.spriteName = UtilTools.StringBuilder("paiming", data.num);
            }

            if (rankNum != null)
            {
                rankNum.gameObject.SetActive(false);
            }
        }

        UILabel guildName = item.mScripts[2] as UILabel;
        if (guildName != null)
        {
            guildName.text = data.name;
        }

        UILabel score = item.mScripts[3] as UILabel;
        if (score != null)
        {
            score.text = TextManager.GetString("UICrossRank010", data.score);
        }

        UILabel serverName = item.mScripts[4] as UILabel;
        if(serverName != null)
        {
            serverName.text = ServerStateManager.GetServerNameByID(data.serverID);
        }

        if (rankDataList.ContainsKey(curRankIndex))
        {
            GlobalRankList rankData = rankDataList[curRankIndex];
            if (rankData == null)
            {
                return;
            }

            // A new list starts as RR_ERROR, so no paging happens before the first successful
            // reply, nor after RR_END.
            if (rankData.type != (int)RANKResult.RR_SUCCEED)
            {
                //只有最后一行，且未达到最大排时才会拉取数据
                return;
            }

            int index = item.GetIndex();

            // Example: with start 1 and cur 21 after a first page of 20, the test is index + 1 >
            // 18, so it fires once index passes 17. Clearing drag stops the next rows from
            // repeating the request.
            if (index + rankData.start > rankData.cur - 3 && drag)
            {
                //只能拉取cur-1后面的数据，拉取20条数据
                drag = false;
                RankManager.GetGlobalRank(rankName, rankData.cur - 1, rankData.sendCount);
            }
        }
    }

    /// <summary>
    /// Reads a reply laid out as: category, ranking name, starting place, an id that is skipped,
    /// result type, then on success a row count followed by three values per row. Reading begins at
    /// slot 1.
    /// </summary>
    private void OnGlobalRange(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        SysUtils.VarList par = args[0] as SysUtils.VarList;
        if (par == null)
        {
            return;
        }

        int index = 1;

        int category = par.GetInt(index++);
        if (category != (int)RankGlobalRequestType.RGRT_UNIQUE_RANK)
        {
            return;
        }
        string name = par.GetString(index++);
        if (!name.Equals(rankName))
        {
            return;
        }

        int startPlace = par.GetInt(index++);
        index++;//dbid

        // The tier is found from the starting place, not from curRankIndex, so a reply for a tier
        // that is no longer shown is still cached under its own tier.
        GuildCrossData.GuildRankConfig rankConfig = GuildCrossData.GetGuildRankConfigByNum(startPlace);
        if (rankConfig == null)
        {
            return;
        }

        if (!rankDataList.ContainsKey(rankConfig.rank))
        {
            rankDataList[rankConfig.rank] = new GlobalRankList(rankConfig);
        }

        int type = par.GetInt(index++);
        if (type == (int)RANKResult.RR_SUCCEED)
        {
            // A reply is accepted only if its starting place is at or beyond cur; anything earlier
            // would append rows that are already in the list.
            if (rankDataList[rankConfig.rank].cur > startPlace)
            {
                //重复请求结果，导致数据错乱
                return;
            }

            int sendCount = par.GetInt(index++);
            // A page shorter than requested means the server has no more; reaching end also closes
            // the tier, e.g. cur 81 + 20 > end 100.
            if (sendCount < rankDataList[rankConfig.rank].sendCount)
            {
                rankDataList[rankConfig.rank].type = (int)RANKResult.RR_END;
            }
            else
            {
                rankDataList[rankConfig.rank].type = (int)RANKResult.RR_SUCCEED;
                if (rankDataList[rankConfig.rank].cur + sendCount > rankDataList[rankConfig.rank].end)
                {
                    rankDataList[rankConfig.rank].type = (int)RANKResult.RR_END;
                }
            }
            

            rankDataList[rankConfig.rank].cur += sendCount;//协议上表示为最后一个cur

            // Each row holds a skipped count, a score string and a data string; rows are numbered
            // startPlace + i.
            for (int i = 0; i < sendCount; i++)
            {
                index++;//总数
                string score = par.GetString(index++);
                string strData = par.GetString(index++);
                DataParse(strData, score, rankDataList[rankConfig.rank], startPlace + i);
            }

            // Rows for a hidden tier are only stored; they are drawn when ChangeGuildRank returns
            // to that tier.
            if(curRankIndex == rankDataList[rankConfig.rank].rank)
            {
                drag = true;
                AddGridData(sendCount, rankDataList[rankConfig.rank]);
            }
        }
        else if (type == (int)RANKResult.RR_END)
        {
            rankDataList[rankConfig.rank].type = (int)RANKResult.RR_END;
        }
    }

    /// <summary>
    /// If len equals the list size, this was the tier's first page and the whole list is loaded.
    /// Otherwise only the last len rows are appended, e.g. a list of 40 with len 20 adds indices
    /// 20-39 and then refreshes the view.
    /// </summary>
    private void AddGridData(int len, GlobalRankList rank)
    {
        if (len == rank.list.Count)
        {
            grid.StartCustom();
            grid.AddCustomDataList(rank.list);
        }
        else
        {
            int count = rank.list.Count - len;
            for (int i = count; i < rank.list.Count; i++)
            {
                grid.AddCustomData(rank.list[i]);
            }
            grid.UpdateCustomView();
        }
    }

    /// <summary>
    /// Builds one row and appends it to rank.list. The score is the first '|' field of strScore,
    /// parsed with a default of 0. Guild name and server id are the first two '|' fields of
    /// strData; a missing field stays empty.
    /// </summary>
    private void DataParse(string strData, string strScore, GlobalRankList rank, int num)
    {
        int score = 0;
        string[] scores = strScore.Split(new char[] { '|' });
        if(scores != null && scores.Length > 0)
        {
            score = UtilTools.IntParse(scores[0], 0);
        }

        string[] splits = strData.Split(new char[] { '|' });
        string[] strs = new string[] { string.Empty, string.Empty };
        if (splits != null)
        {
            int count = splits.Length;
            for (int i = 0; i < strs.Length; i++)
            {
                if (i < count)
                {
                    strs[i] = splits[i];
                }
            }
        }

        string guildName = strs[0];
        string serverID = strs[1];

        GuildGlobalRankData data = new GuildGlobalRankData();

        data.num = num;
        data.name = guildName;
        data.score = score;
        data.serverID = serverID;

        rank.list.Add(data);
    }

    /// <summary>
    /// One displayed row; num is the absolute ranking place, not the grid index.
    /// </summary>
    public class GuildGlobalRankData
    {
        public int num;
        public string name;
        public int score;
        public string serverID;
    }

    /// <summary>
    /// Paging state for one tier: places start..end are fetched in pages, and cur is the next place
    /// not yet loaded.
    /// </summary>
    public class GlobalRankList
    {
        public int rank; //配置中的名次

        public int start; //开始数值
        public int end; //结束数值
        public int cur; //当前数值

        /// <summary>
        /// Holds a RANKResult value: RR_ERROR before any reply, RR_SUCCEED while more pages remain,
        /// RR_END once the tier is finished.
        /// </summary>
        public int type; //榜单是否有下一页的内容

        public List<object> list = new List<object>();

        public GlobalRankList(GuildCrossData.GuildRankConfig config)
        {
            rank = config.rank;
            start = config.start;
            end = config.end;
            cur = start;
            type = (int)RANKResult.RR_ERROR;
        }

        /// <summary>
        /// Pages hold at most 20 rows and never go past end: start 1, end 100 gives 20 at cur 1 and
        /// 10 at cur 91.
        /// </summary>
        public int sendCount
        {
            get {
                if (end - cur + 1 > 20)
                {
                    return 20;
                }
                else
                {
                    return end - cur + 1;
                }
            }
        }
    }
}

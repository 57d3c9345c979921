/*
 * Shows a scrolling, paged list of one named cross-server monthly arena rank. OnShow either
 * refills the grid from the rows already cached or asks RankManager for the first 20 rows.
 * OnUpdateDataRow draws each row and, when a row near the end of the cache is drawn, asks for the
 * next page. OnGlobalRange parses each reply into PersonGlobalRankData rows. AddData then either
 * fills the grid afresh or appends only the new rows.
 */
using System.Collections.Generic;

using UnityEngine;


public class CrossPersonRankContainers : SubUIObject
{
    UIGrid grid;

    string rankName;

    /// <summary>
    /// Set to false while a page request is pending and back to true when a reply for this rank
    /// arrives, so drawing rows cannot send the same request twice.
    /// </summary>
    bool drag = false;

    List<object> datas = new List<object>();

    /// <summary>
    /// The client caches at most max rows. bSend turns false once a short page arrives or the cache
    /// would reach max.
    /// </summary>
    int max = 200;
    bool bSend = true;

    /// <summary>
    /// One grid row. num is the row's position in the rank list, taken from the reply's start index
    /// plus its offset.
    /// </summary>
    public class PersonGlobalRankData
    {
        public int num;
        public string name;
        public string guildName;
        public int score;
        public string serverID;
    }

    public CrossPersonRankContainers(GameObject go)
        : base(go)
    {
    }

    public override void OnStart()
    {
        grid = GetChild<UIGrid>("scrollView/grid");
        if (grid != null)
        {
            grid.BindCustomCallBack(OnUpdateDataRow);
        }
    }

    public override void OnDestroy()
    {
        if (grid != null)
        {
            grid.ClearCustomGrid();
            grid = null;
        }
    }

    public override void OnShow(params object[] args)
    {
        if (args == null )
        {
            return;
        }
        rankName = (string)args[0];
        if ( string.IsNullOrEmpty(rankName) )
        {
            return;
        }
        Active = true;
        RankManager.SetGlobalRankCallBack((int)RankViewType.PER_ARENA_MONTH, OnGlobalRange);
        drag = true;
        // datas is kept across OnHide, so reopening the view shows the cached rows without asking
        // the server again.
        if (datas.Count > 0)
        {
            if (grid != null)
            {
                grid.StartCustom();
                grid.AddCustomDataList(datas);
            }
        }
        else
        {
            RankManager.GetGlobalRank(rankName, 0, 20);
        }
    }

    public override void OnHide()
    {
        Active = false;
        // Only the callback and the grid are cleared here. The cached rows and bSend keep their
        // state.
        RankManager.RemoveGlobalRankCallBack((int)RankViewType.PER_ARENA_MONTH, OnGlobalRange);
        if (grid != null)
        {
            grid.ClearCustomGrid();
        }
    }

    public void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null )
        {
            return;
        }
        PersonGlobalRankData data = item.oData as PersonGlobalRankData;
        if ( data == null )
        {
            return;
        }

        // The item's script slots are 0 for the rank sprite, 1 for the numeric rank, and 2 to 5
        // for the name, score, server and guild labels.
        UISprite mTopIndex0 = item.mScripts[0] as UISprite;
        UINumLabel mTopIndex1 = item.mScripts[1] as UINumLabel;
        // Rows numbered 3 or less use a sprite named "paiming" plus the number, for example
        // "paiming2". Higher rows write the number with the numeric label instead.
        if (data.num > 3)
        {
            if (mTopIndex0 != null)
            {
                mTopIndex0.gameObject.SetActive(false);
            }
            if (mTopIndex1 != null)
            {
                mTopIndex1.gameObject.SetActive(true);
                mTopIndex1.WriteConstomNumText( data.num.ToString(), "<", string.Empty );
            }
        }
        else
        {
            if (mTopIndex0 != null)
            {
                mTopIndex0.gameObject.SetActive(true);
                mTopIndex0.spriteName = UtilTools.StringBuilder("paiming", data.num);
            }
            if (mTopIndex1 != null)
            {
                mTopIndex1.gameObject.SetActive(false);
            }
        }

        UILabel mName = item.mScripts[2] as UILabel;
        if (mName != null)
        {
            mName.text = data.name;
        }

        UILabel mScore = item.mScripts[3] as UILabel;
        if (mScore != null)
        {
            mScore.text = TextManager.GetString("UICrossRank010", data.score);
        }

        UILabel mServer = item.mScripts[4] as UILabel;
        if (mServer != null)
        {
            mServer.text = ServerStateManager.GetServerNameByID(data.serverID);
        }

        UILabel mGuildName = item.mScripts[5] as UILabel;
        if (mGuildName != null)
        {
            mGuildName.text = data.guildName;
        }

        if (bSend == true && drag == true )
        {
            int rowIndex = item.GetIndex();
            int cachedCount = datas.Count;
            // A request goes out when the drawn row is within the last three cached rows. With 40
            // rows cached, drawing row 37 asks for 20 rows from 40. With 190 cached, 190 + 20 >
            // 200, so only 10 rows are asked for.
            if (rowIndex >= cachedCount - 3)
            {
                RankManager.GetGlobalRank(rankName, cachedCount, cachedCount + 20 > max ? max - cachedCount : 20);
                drag = false;
            }
        }
    }

    void OnGlobalRange(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        var par = args[0] as SysUtils.VarList;
        if (par == null)
        {
            return;
        }
        // The reply is read from position 1: the rank type, the rank name, the start index, one
        // skipped field, then len. Replies for another type or name are ignored.
        int index = 1;
        int type = par.GetInt(index++);
        if (type != (int)RankViewType.PER_ARENA_MONTH) return;
        string Name = par.GetString(index++);
        if (!Name.Equals(rankName))
        {
            return;
        }
        drag = true;
        int startIndex = par.GetInt(index++);
        index++;
        int len = par.GetInt(index++);
        if (len == 1)
        {
            // A page whose start index is already cached is dropped. This keeps repeated replies
            // from adding duplicate rows.
            if (datas.Count > startIndex)
            {
                return;
            }
            int rowCount = par.GetInt(index++);
            // A page shorter than 20 rows is taken as the end of the list. For example, with 180
            // cached and 20 returned, 200 reaches max and stops further requests too.
            if (rowCount < 20)
            {
                bSend = false;
            }
            else
            {
                bSend = true; // 允许下次再发送
                if ((datas.Count + rowCount) >= max)
                {
                    //客户端缓存最多200条数据。 每次请求时候(请求的起始序号+返回的数据条数 >=max)时 不允许发送下次请求。
                    bSend = false;  
                }
            }
            // Each row has one skipped field, then a score string and a '|'-separated data string.
            for (int i = 0; i < rowCount; i++)
            {
                index++;
                string strScore = par.GetString(index++);
                string strData = par.GetString(index++);
                DataParse(strData, strScore, startIndex + i);
            }
            // add new data
            AddData(rowCount);
        }
        else if (len == 10)
        {
            // A reply with len 10 carries no rows and only stops further requests.
            bSend = false;
        }

    }

    private void DataParse( string strData, string strScore, int num )
    {
        //parse score
        int score = 0;
        // Only the first '|' field of the score is used. The data string fills six slots, with
        // missing fields left empty, and fields 0, 2 and 3 become the name, server id and guild
        // name.
        string[] strScoreArr = strScore.Split('|');
        if (strScoreArr != null && strScoreArr.Length > 0)
        {
            score = UtilTools.IntParse(strScoreArr[0]);
        }
        //parse data
        string[] strDataArr = strData.Split('|');
        string[] strTxts = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        if (strDataArr != null)
        {
            int len = strDataArr.Length;
            for (int j = 0; j < strTxts.Length; j++)
            {
                if (j < len)
                {
                    strTxts[j] = strDataArr[j];
                }
            }
        }
        string name = strTxts[0];
        string sID = strTxts[2];
        string strGuid = strTxts[3];
        //add data
        var data = new PersonGlobalRankData();
        data.num = num;
        data.name = name;
        data.score = score;
        data.serverID = sID;
        data.guildName = strGuid;
        datas.Add(data);
    }

    void AddData(int len)
    {
        if (grid != null)
        {
            // When the cache holds only this page, the grid is rebuilt from the whole list.
            // Otherwise only the last len rows are appended, so with 40 cached and len 20, rows 20
            // to 39 are added.
            if (datas.Count == len)
            {
                grid.StartCustom();
                grid.AddCustomDataList(datas);
            }
            else
            {
                int index = datas.Count - len;
                for (int i = index; i < datas.Count; i++)
                {
                    grid.AddCustomData(datas[i]);
                }
                grid.UpdateCustomView();
            }
        }
    }
}

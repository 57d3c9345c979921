/*
 * Fills grid rows for the flower-receiving rank from RankInfo records parsed out of a VarList by
 * on_rank_callback. The callback runs the base handler, stops unless open is set, sorts the batch
 * and appends it under m_propIndex in m_rankInfos, then passes the count to AddDate.
 * OnUpdateDataRow places one record into script slots 0 to 6 by position. The value slot pairs the
 * received count with a localized label.
 */
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

public class RankGetFlower : RankMainView
{
    public RankGetFlower()
        : base()
    {

    }

    /// <summary>
    /// 只改变数据
    /// </summary>
    public override void OnUpdateDataRow(UIGridItem item)
    {
        // Slot order is fixed: 0 icon from strIcon, 1 rank sprite, 2 name, 3 nation, 4 job text, 5
        // flower count, 6 numeric rank. A slot that is missing or of the wrong type is left alone.
        // A sex of true requests model variant 1, false variant 2.
        if (item == null || item.oData == null || item.mScripts == null)
            return;
        RankData.RankInfo data = (RankData.RankInfo)item.oData;
        
        ModelInfo info = RoleConfigManager.GetModelInfo(data.job, data.sex ? 1 : 2);
        UISprite icon = item.mScripts[0] as UISprite;
        if (icon != null && info != null) icon.spriteName = UtilTools.StringBuilder("touxiang_job", info.strIcon);
     
        UISprite rankSprite = item.mScripts[1] as UISprite;
        if (rankSprite != null)
        {
            // Ranks of 3 or less, including 0, show the "paiming" sprite for that rank and hide
            // slot 6. Higher ranks print the number, so 3 shows a sprite and 12 shows "12".
            if (data.localNum > 3)
            {
                rankSprite.enabled = false;
            }
            else
            {
                rankSprite.enabled = true;
                rankSprite.spriteName = UtilTools.StringBuilder("paiming", data.localNum);
            }
        }
        UILabel nameLabel = item.mScripts[2] as UILabel;
        if (nameLabel != null) nameLabel.text = data.roleName;
        UILabel nationLabel = item.mScripts[3] as UILabel;
        if (nationLabel != null) nationLabel.text = NationData.GetNationName(data.nation);
        UILabel jobLabel = item.mScripts[4] as UILabel;
        if (jobLabel != null && info != null) jobLabel.text = TextManager.GetString(UtilTools.StringBuilder("Job", info.iJob));
        UILabel valueLabel = item.mScripts[5] as UILabel;    // 收花数
        // Joins the localized "flowerNums" text with the count held in data.info.
        if (valueLabel != null) valueLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("flowerNums"), data.info);
        UINumLabel rankNumLabel = item.mScripts[6] as UINumLabel;
        if (rankNumLabel != null)
        {
            if (data.localNum > 3)
            {
                rankNumLabel.enabled = true;
                rankNumLabel.WriteConstomNumText(data.localNum.ToString(), "<", string.Empty);
            }
            else
            {
                rankNumLabel.enabled = false;
            }
        }

        // With m_rankInfo.count 50 and m_rankInits[m_propIndex] 30, item 28 passes 28 > 27 and
        // calls QueryData with bDrag set. Items 48 and 49 stop here, since 48 >= 50 - 2.
        if (m_rankInfo == null)return;
        if (item.GetIndex() >= m_rankInfo.count - 2)
        {
            return; 
        }
        if (item.GetIndex() > m_rankInits[m_propIndex] - 3)
        {
            bDrag = true;
            QueryData();
        }
    }

    protected override void on_rank_callback(VarList args, int row, int col, int index, int start)
    {
        base.on_rank_callback(args, row, col, index, start);
        if (!open)
            return;
        List<RankData.RankInfo> tempList = new List<RankData.RankInfo>();
        int n = 0;
        for (int i = 0; i < row; ++i)
        {
            RankData.RankInfo tempInfo = new RankData.RankInfo();
            // Rows sit col entries apart starting at index, and eight fields are read from each.
            // With index 2 and col 9, row 1 begins at 11. A ninth column is skipped because n
            // restarts per row.
            n = index + col * i;
            tempInfo.totleNum = args.GetInt(n++);
            tempInfo.localNum = args.GetInt(n++);
            tempInfo.roleName = args.GetWideStr(n++);
            tempInfo.job = args.GetInt(n++);
            // A sex value of 1 means true; every other value means false.
            tempInfo.sex = args.GetInt(n++) == 1;
            tempInfo.nation = args.GetInt(n++);
            tempInfo.info = args.GetInt(n++);    // 收花数
            tempInfo.online = args.GetInt(n++);

            tempList.Add(tempInfo);
        }
        // Only this batch is ordered by RankInfo's comparison. The rows are added after those
        // already stored for m_propIndex, whose list is created on first use.
        tempList.Sort();
        int count = tempList.Count;
        if (!m_rankInfos.ContainsKey(m_propIndex))
            m_rankInfos.Add(m_propIndex, new List<object>());
        for (int i = 0; i < count; ++i)
        {
            m_rankInfos[m_propIndex].Add(tempList[i]);
        }
        AddDate(count);
    }
}

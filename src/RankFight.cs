/*
 * Fills rank grid rows from RankInfo records that a rank callback parses out of a VarList.
 * on_rank_callback runs the base handler first and stops unless open is set. It then reads each
 * row at a fixed stride, sorts the batch, appends it to the list kept in m_rankInfos under
 * m_propIndex and passes the batch size to AddDate. OnUpdateDataRow writes one record into an
 * item's script slots 0 to 6 by position and shows data.info as a bare number.
 */
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

public class RankFight : RankMainView
{
    public RankFight()
        : base()
    {

    }

    /// <summary>
    /// 只改变数据
    /// </summary>
    public override void OnUpdateDataRow(UIGridItem item)
    {
        // Slots are fixed by position: 0 icon from the model's strIcon, 1 rank sprite, 2 name, 3
        // nation, 4 job text, 5 value, 6 numeric rank. A slot holding a missing script or another
        // type is skipped. sex true asks for model variant 1 and false for 2.
        if (item == null || item.oData == null || item.mScripts == null)
            return;
        RankData.RankInfo data = (RankData.RankInfo)item.oData;
        ModelInfo info = RoleConfigManager.GetModelInfo(data.job, data.sex ? 1 : 2);
        UISprite icon = item.mScripts[0] as UISprite;
        if (icon != null && info != null) icon.spriteName = UtilTools.StringBuilder("touxiang_job", info.strIcon);

        UISprite rankSprite = item.mScripts[1] as UISprite;
        if (rankSprite != null)
        {
            // Any localNum of 3 or less uses a sprite named from "paiming" plus the rank, and slot
            // 6 is hidden. Larger ranks hide the sprite and print the number instead, so 2 shows
            // the sprite and 7 shows "7".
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
        UILabel valueLabel = item.mScripts[5] as UILabel;
        if (valueLabel != null) valueLabel.text = data.info + string.Empty;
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

        // With m_rankInfo.count 100 and m_rankInits[m_propIndex] 20, item 18 passes 18 > 17 and
        // calls QueryData after bDrag is set. Items 98 and 99 return first, since 98 >= 100 - 2.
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
            // Each row starts at index + col * i and its eight fields are read in order. With
            // index 4 and col 8, row 0 covers 4 to 11 and row 1 covers 12 to 19. Columns past the
            // eighth are skipped because n is reset for every row.
            n = index + col * i;
            tempInfo.totleNum = args.GetInt(n++);
            tempInfo.localNum = args.GetInt(n++);
            tempInfo.roleName = args.GetWideStr(n++);
            tempInfo.job = args.GetInt(n++);
            // Only 1 gives true; any other value gives false.
            tempInfo.sex = args.GetInt(n++) == 1;
            tempInfo.nation = args.GetInt(n++);
            tempInfo.info = args.GetInt(n++);

            tempInfo.online = args.GetInt(n++);

            tempList.Add(tempInfo);
        }
        // The sort uses RankInfo's own comparison and orders this batch only. Rows stored earlier
        // keep their place, and new rows are appended after them.
        tempList.Sort();
        if (!m_rankInfos.ContainsKey(m_propIndex))
            m_rankInfos.Add(m_propIndex, new List<object>());
        int count = tempList.Count;
        for (int i = 0; i < count; ++i)
        {
            m_rankInfos[m_propIndex].Add(tempList[i]);
        }
        AddDate(count);
    }
}

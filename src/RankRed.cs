/*
 * Shows a ranking whose rows are stored per property index (m_propIndex) rather than in one list.
 * on_rank_callback reads the server rows from the VarList, sorts them and appends them under the
 * current m_propIndex in m_rankInfos, then calls AddDate with the number added. OnUpdateDataRow
 * draws one RankInfo into the seven widgets of a grid item. It calls QueryData with bDrag set once
 * the shown row passes the preload threshold for the current property.
 */
using UnityEngine;
using SysUtils;
using System.Collections.Generic;

public class RankRed : RankMainView
{
    public override void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null)
        {
            return;
        }
        RankData.RankInfo rank = (RankData.RankInfo)item.oData;
        // Sex true maps to model variant 1 and false to 2. A null curMode skips the head icon and
        // the job label.
        ModelInfo curMode = RoleConfigManager.GetModelInfo(rank.job, rank.sex ? 1 : 2);
        //head
        UISprite headIcon = item.mScripts[0] as UISprite;
        if (headIcon != null && curMode != null)
        {
            headIcon.spriteName = UtilTools.StringBuilder("touxiang_job", curMode.strIcon);
        }
        //ranknum
        UISprite rankSprite = item.mScripts[1] as UISprite;
        if (rankSprite != null)
        {
            // The sprite and the number label at mScripts[6] are shown in turn. Ranks up to 3 get
            // the sprite named from "paiming" plus the rank, such as paiming3, and from rank 4 on
            // the number label is used.
            if (rank.localNum > 3)
            {
                rankSprite.enabled = false;
            }
            else
            {
                rankSprite.enabled = true;
                rankSprite.spriteName = UtilTools.StringBuilder("paiming", rank.localNum);
            }
        }
        //name
        UILabel wName = item.mScripts[2] as UILabel;
        if (wName != null)
        {
            wName.text = rank.roleName;
        }
        //nation
        UILabel nation = item.mScripts[3] as UILabel;
        if (nation != null)
        {
            nation.text = NationData.GetNationName(rank.nation);
        }
        //job
        UILabel job = item.mScripts[4] as UILabel;
        if (job != null && curMode != null)
        {
            job.text = TextManager.GetString(UtilTools.StringBuilder("Job", curMode.iJob));
        }
        //score
        UILabel scoreNum = item.mScripts[5] as UILabel;
        if (scoreNum != null)
        {
            scoreNum.text = rank.info.ToString();
        }
        UINumLabel rankNum = item.mScripts[6] as UINumLabel;
        if (rankNum != null)
        {
            if (rank.localNum > 3)
            {
                rankNum.enabled = true;
                rankNum.WriteConstomNumText(rank.localNum.ToString(), "<", string.Empty);
            }
            else
            {
                rankNum.enabled = false;
            }
        }

        if (m_rankInfo == null) return;
        if (item.GetIndex() >= m_rankInfo.count - 2) return;
        // The threshold comes from m_rankInits for the current property. With an entry of 20 and
        // count 50, index 18 queries and index 17 does not. The check above keeps the last two
        // rows, such as index 48 of 50, from querying.
        if (item.GetIndex() > (m_rankInits[m_propIndex] - 3))
        {
            this.bDrag = true;
            QueryData();
        }
    }

    protected override void on_rank_callback(VarList args, int row, int col, int index, int start)
    {
        base.on_rank_callback(args, row, col, index, start);
        if (!open) return;
        List<RankData.RankInfo> rankInfos = new List<RankData.RankInfo>();
        int paramIndex = 0;
        for (int i = 0; i < row; ++i)
        {
            RankData.RankInfo rankInfo = new RankData.RankInfo();
            // The rows sit col values apart, starting at index. With index 3 and col 8, row 2
            // starts at 19, and eight fields are read from each row.
            paramIndex = index + col * i;
            rankInfo.totleNum = args.GetInt(paramIndex++);
            rankInfo.localNum = args.GetInt(paramIndex++);
            rankInfo.roleName = args.GetWideStr(paramIndex++);
            rankInfo.job = args.GetInt(paramIndex++);
            rankInfo.sex = args.GetInt(paramIndex++) == 1;
            rankInfo.nation = args.GetInt(paramIndex++);
            rankInfo.info = args.GetInt(paramIndex++);
            rankInfo.online = args.GetInt(paramIndex++);
            rankInfos.Add(rankInfo);
        }

        rankInfos.Sort();
        int m_rankInfosCount = rankInfos.Count;
        // The list for a property is created on its first batch. Later batches are appended to it,
        // and only each new batch is sorted.
        if (!m_rankInfos.ContainsKey(m_propIndex))
        {
            m_rankInfos.Add(m_propIndex, new List<object>());
        }
        for (int i = 0; i < m_rankInfosCount; ++i)
        {
            m_rankInfos[m_propIndex].Add(rankInfos[i]);
        }
        AddDate(m_rankInfosCount);
    }
}

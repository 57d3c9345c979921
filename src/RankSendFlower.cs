/*
 * Shows the flower-giving ranking, keeping rows separately for each property index m_propIndex.
 * on_rank_callback unpacks the server rows from the VarList, sorts that batch and appends it to
 * the list stored under m_propIndex in m_rankInfos, then calls AddDate with the count.
 * OnUpdateDataRow fills the seven widgets of one grid item, showing the score with a localized
 * flower-count prefix. It requests more data through QueryData when a row past the current
 * property's preload point is drawn.
 */
using UnityEngine;
using SysUtils;
using System.Collections.Generic;

public class RankSendFlower : RankMainView
{
    public override void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null)
        {
            return;
        }
        RankData.RankInfo rank = (RankData.RankInfo)item.oData;
        // The sex flag picks variant 1 when true and 2 when false. With no ModelInfo found, the
        // icon and job widgets stay as they were.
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
            // Top three ranks use a medal sprite built from "paiming" and the rank, such as
            // paiming1, and hide the numeric label. Ranks of 4 and above hide the sprite and print
            // the number.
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
            // The score is appended after the localized "flowerNums" string, unlike the other rank
            // views, which print the plain number.
            scoreNum.text = UtilTools.StringBuilder(TextManager.GetUIString("flowerNums"), rank.info);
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
        // The last two loaded rows never query. Otherwise a row queries once its index exceeds the
        // property's m_rankInits entry minus 3: with 20 and a count of 50, index 18 queries.
        if (item.GetIndex() >= m_rankInfo.count - 2) return;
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
            // Each row begins col values after the previous one, starting at index. So index 3 and
            // col 8 place row 1 at 11, and each row consumes eight fields in a fixed order.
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
        // A property gets its list the first time it receives rows. Each further batch is sorted
        // alone and then appended.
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

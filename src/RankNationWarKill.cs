/*
 * Fills the rows of the nation-war kill ranking and turns server rank callbacks into RankInfo
 * rows. on_rank_callback unpacks each row from the VarList, sorts the batch, appends it to the
 * inherited RankInfos list and calls AddDate with the batch size. OnUpdateDataRow writes one
 * RankInfo into the seven widgets in item.mScripts. When the row it draws lies near the end of
 * what is loaded, it sets bDrag and calls QueryData.
 */
using UnityEngine;
using SysUtils;
using System.Collections.Generic;

public class RankNationWarKill : RankNationWar
{
    public override void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null)
        {
            return;
        }
        RankData.RankInfo rank = (RankData.RankInfo)item.oData;
        // A true sex flag selects model variant 1 and false selects 2. curMode can be null, and
        // then the head icon and job label are left unchanged.
        ModelInfo curMode = RoleConfigManager.GetModelInfo(rank.job, rank.sex? 1:2);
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
            // Ranks 1 to 3 show a medal sprite named from "paiming" and the rank, so rank 2 gives
            // paiming2, and they hide the number label. From rank 4 on, the sprite is hidden and
            // the number label is shown instead.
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
            scoreNum.text = rank.info + "";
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

        if (RankInfo == null) return;
        // With RankInit 20 and count 50, index 18 queries because 18 > 17, and index 17 does not.
        // With count 20, index 18 returns here, because rows within two of count never query.
        if (item.GetIndex() >= RankInfo.count - 2) return;
        if (item.GetIndex() > (RankInit - 3))
        {
            this.bDrag = true;
            QueryData();
        }
    }

    protected override void on_rank_callback(VarList args, int row, int col, int index, int start)
    {
        base.on_rank_callback(args, row, col, index, start);
        // The base handler runs before this check, so it also sees callbacks that arrive while the
        // view is closed.
        if (!open) return;
        List<RankData.RankInfo> rankInfos = new List<RankData.RankInfo>();
        int paramIndex = 0;
        for (int i = 0; i < row; ++i)
        {
            RankData.RankInfo rankInfo = new RankData.RankInfo();
            // Row i starts at index + col * i, so index 3 and col 8 put row 1 at 11. Each row
            // reads eight values, so a col below 8 makes rows overlap.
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

        // Only this batch is sorted. Rows already in RankInfos keep their order.
        rankInfos.Sort();
        if (RankInfos == null)
        {
            RankInfos = new List<object>();
        }
        int endCount = rankInfos.Count;
        for (int i = 0; i < endCount; ++i)
        {
            RankInfos.Add(rankInfos[i]);
        }
        AddDate(endCount);
    }
}

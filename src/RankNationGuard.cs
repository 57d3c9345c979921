/*
 * Draws a ranking board with RankNationWar's switching between current and history data, and shows
 * the panel's award button while the board is open. Rows are drawn as on the level board, but the
 * score is a bare number. Scrolling near the requested end calls QueryData. Replies are parsed,
 * sorted one page at a time and appended to the list of whichever mode and property is active.
 */
using System.Collections.Generic;
using System;

// =====================================================
// 排名结果-国战守护
// =====================================================
public class RankNationGuard : RankNationWar
{
    #region 重载部分
    public RankNationGuard() :base ()
    {

    }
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
            // The score is shown as a plain number with no prefix.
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


        // RankInfo and RankInit follow the history switch, so lazy loading tracks the board that
        // is currently shown.
        if (RankInfo == null)
        {
            return;
        }

        // 防止最后一行无内容
        if (item.GetIndex() >= RankInfo.count - 2)
        {
            return;
        }
        // With 10 rows requested, index 8 passes 10 - 3 and asks for the next page; bDrag makes
        // AddDate append the new rows.
        if (item.GetIndex() > (RankInit- 3))
        {
            bDrag = true;
            QueryData();
        }

    }

    protected override void on_rank_callback(SysUtils.VarList args, int row, int col, int index, int start)
    {
        // The base clears the panel's loading flag; its return does not end this method, so the
        // open check is repeated.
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

            // Records are col values apart, starting at index, and are read in the same
            // eight-field order as the level board.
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
        list.Sort();

        // The RankInfos getter returns null when the active mode has no list for this property
        // yet. One is created through the setter, which stores it under m_propIndex.
        if (RankInfos == null)
        {
            RankInfos = new List<object>();
        }
        int count = list.Count;

        for (int i = 0; i < count; i++)
        {
            RankInfos.Add(list[i]);

        }



        AddDate(count);
    }

    #endregion

    public override void OnShow(int propIndex)
    {
        base.OnShow(propIndex);
        // The award button stays visible only while this board is shown; OnHide turns it off
        // again.
        if (m_rankPanel != null && m_rankPanel.awardBtn != null)
        {
            m_rankPanel.awardBtn.gameObject.SetActive(true);
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        if (m_rankPanel != null && m_rankPanel.awardBtn != null)
        {
            m_rankPanel.awardBtn.gameObject.SetActive(false);
        }
    }


}

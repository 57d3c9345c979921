/*
 * Draws the rows of a level ranking and feeds the board page by page, using the paging, caching
 * and grid binding of RankMainView. The grid calls OnUpdateDataRow for each row it shows. A row
 * near the end of what has been requested calls QueryData. The reply reaches on_rank_callback,
 * which parses the page, appends it to the cache of the current property and hands the new rows to
 * AddDate.
 */
using System.Collections.Generic;

// =====================================================
// 排名-角色等级模块
// =====================================================
public class RankLevel : RankMainView
{
    #region 重载函数

    // 更新Grid
    public override void OnUpdateDataRow(UIGridItem item)
    {
        LogSystem.Log("RankLevel:  OnUpdateDataRow()_begin");

        if (item == null || item.oData == null || item.mScripts == null)
        {
            return;
        }

        RankData.RankInfo info = (RankData.RankInfo)item.oData;
        // Sex true maps to 1 and false to 2 for the model lookup; a null result leaves the icon
        // and the job label untouched.
        ModelInfo roleInfo = RoleConfigManager.GetModelInfo(info.job,(info.sex?1:2));

        UISprite iconSprite = item.mScripts[0] as UISprite;
        if (iconSprite != null && roleInfo!=null)
        {
            iconSprite.spriteName = UtilTools.StringBuilder("touxiang_job",roleInfo.strIcon);
        }

        UISprite paiming = item.mScripts[1] as UISprite;
        if (paiming != null)
        {
            // Ranks 1 to 3 show a sprite named from the rank; higher ranks hide it and show the
            // number label in slot 6 instead.
            if (info.localNum > 3)
            {
                paiming.enabled = false;
            }
            else
            {
                paiming.enabled = true;
                paiming.spriteName = UtilTools.StringBuilder("paiming",info.localNum);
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
        if (jobName != null && roleInfo!=null)
        {
            jobName.text = TextManager.GetString(UtilTools.StringBuilder("Job",roleInfo.iJob));
        }
        UILabel level = item.mScripts[5] as UILabel;
        if (level != null)
        {
            level.text = "Lv " + info.info;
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

        if (m_rankInfo == null)
        {
            return;
        }

        // 防止最后一行无内容
        if (item.GetIndex() >= m_rankInfo.count - 2)
        {
            return;
        }

        // m_rankInits counts the rows already requested: with 10 requested, index 8 passes 10 - 3
        // and fetches the next page, and bDrag makes AddDate append that page.
        if (item.GetIndex() >(m_rankInits[m_propIndex] - 3))
        {
            bDrag = true;
            QueryData();
        }

        LogSystem.Log("RankLevel:  OnUpdateDataRow()_end");
    }

    // 处理排行榜数据返回
    protected override void on_rank_callback(SysUtils.VarList args, int row, int col, int index, int start)
    {
        base.on_rank_callback(args, row, col, index, start);

        // The base return does not end this method, so the open check is repeated here.
        if (!open)
        {
            return;
        }

        LogSystem.Log("RankLevel:  on_rank_callback()_begin");

        List<RankData.RankInfo> pageInfos = new List<RankData.RankInfo>();
        int position = 0;
        for (int i = 0; i < row; i++)
        {
            RankData.RankInfo info = new RankData.RankInfo();

            // Each record is col values long, starting at index, and holds the eight fields in
            // this order.
            position = index + col * i;

            info.totleNum = args.GetInt(position++);
            info.localNum = args.GetInt(position++);
            info.roleName = args.GetWideStr(position++);
            info.job = args.GetInt(position++);
            info.sex = args.GetInt(position++) == 1;
            info.nation = args.GetInt(position++);
            info.info = args.GetInt(position++);
            info.online = args.GetInt(position++);

            pageInfos.Add(info);
        }
        // Only this page is sorted, by RankInfo's own ordering; rows already cached keep their
        // place.
        pageInfos.Sort();

        int count = pageInfos.Count;

        if (!m_rankInfos.ContainsKey(m_propIndex))
        {
            m_rankInfos.Add(m_propIndex, new List<object>());
        }
        for (int i = 0; i < count; i++)
        {
            m_rankInfos[m_propIndex].Add(pageInfos[i]);
        }

        AddDate(count);

        LogSystem.Log("RankLevel:  on_rank_callback()_end");
    }
    #endregion
}

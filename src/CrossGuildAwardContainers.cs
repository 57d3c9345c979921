using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The award page of the cross-server ranking (guild tab or personal tab): one grid row per rank
/// tier of the award table, its rank text and its award text. OnShow takes the ranking's name and
/// the activity type, 2 the guild awards (GVGGuildReward) and 1 the personal ones.
/// </summary>
public class CrossGuildAwardContainers : SubUIObject
{
    UIGrid grid;

    public CrossGuildAwardContainers(GameObject go) : base(go) { }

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
        if (args == null || args.Length < 2 || string.IsNullOrEmpty(args[0] as string))
        {
            return;
        }
        bool guild = (int)args[1] == 2;

        // The tiers follow each other: each one starts after the end of the one before.
        List<object> tiers = new List<object>();
        int rank = 1;
        while (true)
        {
            CrossRankAward award = guild ? GuildCrossData.GetGuildRankAward(rank) : GuildCrossData.GetPersonRankAward(rank);
            if (award == null)
            {
                break;
            }
            tiers.Add(award);
            if (award.end < rank)
            {
                break;
            }
            rank = award.end + 1;
        }

        Active = true;
        if (grid != null)
        {
            grid.ClearCustomGrid();
            grid.StartCustom();
            grid.AddCustomDataList(tiers);
            grid.UpdateCustomView();
        }
    }

    public override void OnHide()
    {
        Active = false;
        if (grid != null)
        {
            grid.ClearCustomGrid();
        }
    }

    // mScripts: 0 the rank text, 1 the award text.
    void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null || item.mScripts.Length < 2)
        {
            return;
        }
        CrossRankAward award = item.oData as CrossRankAward;
        UILabel rankLabel = item.mScripts[0] as UILabel;
        UILabel awardLabel = item.mScripts[1] as UILabel;
        if (rankLabel != null)
        {
            rankLabel.text = TextManager.GetUIString(award.rankDesc);
        }
        if (awardLabel != null)
        {
            awardLabel.text = TextManager.GetUIString(award.desc);
        }
    }
}

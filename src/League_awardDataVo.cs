/*
 * Defines award tiers per match type with rank range, rank, title and the items given; tiers
 * compare equal by ID. LeagueAwardItem holds one item id with its count.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class League_awardDataVo :IConfigCompare
{
	public int ID;
	public int mMatchType;
	//排名范围 当排行大于此值时读取下一条
	public int mAwardRange;
	public int mRank;
	public string mTile;
	/// <summary>
	/// Starts as an empty list, not null.
	/// </summary>
	public List<LeagueAwardItem> mAwardItemList = new List<LeagueAwardItem>();

	public League_awardDataVo()
	{
	}

	public bool  ConfigCompare(object obj)
    {
        League_awardDataVo vo = obj as League_awardDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
    }
}

[Serializable]
public class LeagueAwardItem
{
	public string ItemID;
	public int ItemCount;

	public LeagueAwardItem()
	{
	}
}

/*
 * Loads treasure-seeking rewards per treasure index from binary XML, split into player and captain
 * tables by reward type. Static helpers decide whether seeking is possible: the bag must hold one
 * of the configured treasure items, and the local time must fall in a configured window. The
 * chosen match type is stored in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TreasuryRewards
{
	public Int32 nTreasureIndex = 0;
	public string strRewards = string.Empty;
}

public class TreasurySeekingCfg
{
	enum eRewardType
	{
		REWARD_PLAYER = 1,
		REWARD_CAPTAIN = 2,
	}

	private Dictionary<Int32, TreasuryRewards> mDicTreasuryRewards = new Dictionary<int, TreasuryRewards>();
	private Dictionary<Int32, TreasuryRewards> mDicTreasuryCaptainRewards = new Dictionary<int, TreasuryRewards>();
	/// <summary>
	/// The key is prefixed with the bundle identifier.
	/// </summary>
	private static string KEY_TREASURY_SEEKING = Config.BundleIdentifier + ".TreasurySeeking.MatchType";

	public void Init( byte[] bytes )
	{
		TinyBinaryXml.TbXmlNode doc = TinyBinaryXml.TbXml.Load(bytes).docNode;
		List<TinyBinaryXml.TbXmlNode> cList = doc.GetNodes( "Object/Property" );
		int rewardType = 0;
		for ( int i = 0; i < cList.Count; ++i )
		{
			TinyBinaryXml.TbXmlNode node = cList[i];
			TreasuryRewards pTreasuryRewards = new TreasuryRewards();

			pTreasuryRewards.nTreasureIndex = node.GetIntValue( "TreasureIndex" );
            pTreasuryRewards.strRewards = node.GetStringValue("Rewards");

			// Rows with no rewards string are skipped before their type is read.
			if ( string.IsNullOrEmpty( pTreasuryRewards.strRewards ) )
			{
				continue;
			}
			rewardType = node.GetIntValue( "RewardsType" );
			// RewardsType 1 goes to the player table; every other value goes to the captain table.
			if ( rewardType == ( int )eRewardType.REWARD_PLAYER )
			{
				// For a repeated index, the first row read wins.
				if ( !mDicTreasuryRewards.ContainsKey( pTreasuryRewards.nTreasureIndex ) )
				{
					mDicTreasuryRewards.Add( pTreasuryRewards.nTreasureIndex, pTreasuryRewards );
				}
			}
			else
			{
				if ( !mDicTreasuryCaptainRewards.ContainsKey( pTreasuryRewards.nTreasureIndex ) )
				{
					mDicTreasuryCaptainRewards.Add( pTreasuryRewards.nTreasureIndex, pTreasuryRewards );
				}
			}
		}
	}

	/// <summary>
	/// Returns an empty string when no row exists for the index.
	/// </summary>
	public string GetTreasuryRewards( Int32 nTreasureIndex)
	{
		if ( mDicTreasuryRewards.ContainsKey( nTreasureIndex ) )
		{
            return mDicTreasuryRewards[nTreasureIndex].strRewards;
		}
        return string.Empty;
	}

	public string GetTreasuryCaptainRewards( Int32 nTreasureIndex)
	{
        if (mDicTreasuryCaptainRewards.ContainsKey(nTreasureIndex))
		{
			return mDicTreasuryCaptainRewards[nTreasureIndex].strRewards;
		}
		return string.Empty;
	}

	/// <summary>
	/// 判断是否可以寻宝
	/// </summary>
	/// <returns></returns>
	public static bool CanTreasureSeeking()
	{
        // Both the item check and the time check must pass.
        return IsHaveTreasureItem() && IsTreasureSeekingOpen();
	}

	/// <summary>
	/// 判断玩家背包里面是否有藏宝图
	/// </summary>
	/// <returns></returns>
	public static bool IsHaveTreasureItem()
	{
        DictionaryEx<string, PackItemInfo> cTempTable = PackageDataManager.Instance.GetCertainItemTypeOfItems(326);
        string[] strTreasureItem = GetTreasureItem();
        int nCount = 0;
        if (strTreasureItem != null)
        {
            for (int i = 0; i < strTreasureItem.Length; ++i)
            {
                // Returns true at the first configured id with a positive count in the bag.
                nCount = PackageDataManager.Instance.GetItemCountByItemId(strTreasureItem[i]);

                if (nCount > 0)
                {
                    return true;
                }
            }
        }
        return false;

	}

    /// <summary>
    /// 获取藏宝的道具(这些道具可用于自动寻宝)
    /// </summary>
    /// <returns></returns>
	public static string[] GetTreasureItem()
	{
        string strData = GameConfigManager.GetConfigDataById("TreasurySeeking_ItemId");
        // The config value is a comma-separated list of item ids.
        return strData.Split(',');
	}

	/// <summary>
	/// 判断现在是否为寻宝时间
	/// </summary>
	/// <returns></returns>
	public static bool IsTreasureSeekingOpen()
	{
		string strTime = GameConfigManager.GetConfigDataById("TreasurySeeking_Time");
		if ( !string.IsNullOrEmpty( strTime ) )
		{
			DateTime nowTime = GameDefine.GetLocalDataTime();
			Int32 nCurHour = nowTime.Hour;

			Int32 nCurMin = nowTime.Minute;
			// Splitting on commas, dashes and colons flattens the windows into fields; for
			// example, "12:00-13:30,20:00-21:00" gives 12,00,13,30,20,00,21,00.
			string[] arrParam = strTime.Split(new char[] {',', '-', ':'});
			if ( arrParam != null )
			{
                int nStartHour = 0;
                int nStartMin = 0;
                int nEndHour = 0;
                int nEndMin = 0;
				int i = 0;
				while ( i < arrParam.Length )
				{
					// Each pass reads four fields as start hour, start minute, end hour and end
					// minute, and unparsable fields become 0.
					nStartHour = UtilTools.IntParse( arrParam[i++], 0);
					nStartMin = UtilTools.IntParse( arrParam[i++], 0);
					nEndHour = UtilTools.IntParse( arrParam[i++], 0);
					nEndMin = UtilTools.IntParse( arrParam[i++], 0);
					//在活动两个时间内
					if ( nCurHour > nStartHour && nCurHour < nEndHour )
					{
						// This matches when the hour lies strictly between the start and end
						// hours.
						return true;
					}
					else if ( nCurHour == nStartHour && nCurMin >= nStartMin && ( nCurHour < nEndHour || nCurMin <= nEndMin ) )
					{
						// In the start hour, minutes at or after the start minute match; for
						// example, 12:10 in the window 12:00-13:30.
						return true;
					}
					else if ( nCurHour == nEndHour && nCurMin <= nEndMin && ( nCurHour > nStartHour || nCurMin >= nStartMin ) )
					{
						// In the end hour, minutes at or before the end minute match; for example,
						// 13:15 in the window 12:00-13:30.
						return true;
					}
				}                
			}
		}
		return false;		
	}

	public static void SaveMatchType( Int32 nType )
	{
		PlayerPrefs.SetInt( KEY_TREASURY_SEEKING, nType );
	}

	public static Int32 GetMatchType()
	{
		// Returns 0 if no type was ever saved.
		return PlayerPrefs.GetInt( KEY_TREASURY_SEEKING );
	}
}

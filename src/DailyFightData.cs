/*
 * Holds the daily fight settings read once from the DailyFight XML and answers questions about the
 * current player against them. Init loads the level limit, guide scene list and countdown time
 * from the first Object node, plus two tables: extra entries per VIP level and the ingot price of
 * each purchase. The other methods combine these tables with player properties, such as entry
 * counts, VIP level and purchases made, to give limits, remaining purchases and costs. Until
 * Init's callback has run, the tables are null and the lookups return 0.
 */
using UnityEngine;
using System.Collections.Generic;
using TinyBinaryXml;
using ZenvaLor.Interface;

public class DailyFightData
{
	private static int limitLv = 0;//最低等级限制
	public static long nextDailyFightStamp = 0;//要进入下场日常PK的倒数时间戳
	
	private static List<int> guideSceneList;//要进入下场日常PK的倒数功能开启场景列表
	private static int lastTime;//要进入下场日常PK的倒数时间
	private static Dictionary<int, int> buyCount;//第几次购买增加的次数
	private static Dictionary<int, int> buyMoney;//第几次购买增加的元宝
	public static int dailyFightDif=0;

	/// <summary>
	/// Loading is asynchronous. completeCallback is invoked once the load result has been handled,
	/// whether parsing succeeded or only a warning was logged.
	/// </summary>
	public static void Init(System.Action completeCallback)
	{
		ResourceManager.LoadAsset(ResourceDefine.XMLPath+"DailyFight", false, delegate (VarStore args) 
		{
			if(args != null)
			{
				TextAsset textAsset	= args[0] as TextAsset;
				if (textAsset != null)
				{
					TbXmlNode node= TbXml.Load(textAsset.bytes).docNode;
					List<TbXmlNode> objs = node.GetNodes("Object");
					if (node != null)
					{
						limitLv = objs[0].GetIntValue("Lv", 0);
						
						string guideListStr = objs[0].GetStringValue("GuideScene");
						if (!string.IsNullOrEmpty(guideListStr))
						{
							// GuideScene is a comma-separated list of scene ids, for example "3,7"
							// gives [3, 7]; an empty value leaves guideSceneList unassigned.
							string[] guideList = guideListStr.Split(',');
							guideSceneList = new List<int>();
							for(int i=0, max=guideList.Length; i<max; ++i)
							{
								guideSceneList.Add(UtilTools.IntParse(guideList[i]));
							}
						}
						
						lastTime = objs[0].GetIntValue("LastTime", 0);
					}
					else
					{
						LogSystem.LogWarning("DailyFightData::DailyFight data Error1!!");
					}
					
					List<TbXmlNode> bufList = node.GetNodes("Object/vip");
					if (bufList != null)
					{
						buyCount = new Dictionary<int, int>();
						foreach(TbXmlNode child in bufList)
						{
							int id = child.GetIntValue("ID", 0);
							int count = child.GetIntValue("Count", 0);
							// Keyed by the vip node's ID. GetVipApplyCount looks it up by VIP
							// level, and a repeated ID keeps the last Count.
							buyCount[id] = count;
						}
					}
					else
					{
						LogSystem.LogWarning("DailyFightData::DailyFight data Error1!!");
					}
					
					List<TbXmlNode> moneyList = node.GetNodes("Object/buy");
					if (moneyList != null)
					{
						buyMoney = new Dictionary<int, int>();
						foreach(TbXmlNode child in moneyList)
						{
							int count = child.GetIntValue("Count", 0);
							int money = child.GetIntValue("Money", 0);
							// Keyed by purchase ordinal (1 for the first purchase, 2 for the
							// second, and so on), with the ingot price of that purchase as the
							// value.
							buyMoney[count] = money;
						}
					}
					else
					{
						LogSystem.LogWarning("DailyFightData::DailyFight data Error1!!");
					}
				}
				else
				{
					LogSystem.LogWarning("DailyFightData::DailyFight data Error1!!");
				}
				ResourceManager.UnloadAsset(args);
			}
			else
			{
				LogSystem.LogWarning("DailyFightData::DailyFight data Error1!!");
			}
			
			if (completeCallback != null)
				completeCallback ();
			
		}, null);
	}
	
	public static int GetDailyFightLastTime()
	{
		return lastTime;
	}
	
	/// <summary>
	/// Returns false when there is no current player or its Level property cannot be read. Reaching
	/// exactly limitLv counts as meeting it.
	/// </summary>
	public static bool BMeetDailyFightLv()
	{
		IGameSceneObj hero = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		if (hero == null)
			return false;
		
		int level = 0;
		if (hero.QueryPropInt("Level", ref level))
		{
			if (level >= limitLv)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Returns 1 when the level requirement is not met, otherwise 0.
	/// </summary>
	public static int GetResultDailyFight()
	{
		//等级限制
		if (!BMeetDailyFightLv())
		{
			return 1;
		}
		
		return 0;
	}
	
	public static bool BInDailyFightScene()
	{	
		return BInGuideFightScene()||BInNormalFightScene();
	}
	
	public static bool BInGuideFightScene()
	{	
		return GameSceneManager.sceneFuncType=="GuideBattleScene";
	}
	
	public static bool BInNormalFightScene()
	{	
		return GameSceneManager.sceneFuncType=="PersonalBattleScene";
	}
	
	public static int GetCurDailyFightCount()
	{
		int count = 0;
		IGameSceneObj hero = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		if (hero != null)
		{
			hero.QueryPropInt("AIBattleEnterTimes",ref count);
		}
		return count;
	}
	
	public static int GetDailyFightMaxCount()
	{
		int count = 0;
		IGameSceneObj hero = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		if (hero != null)
		{
			hero.QueryPropInt("AIBattleEnterTimesMax",ref count);
		}
		return count;
	}
	
	/// <summary>
	/// Negative VIP levels and levels missing from the table both yield 0.
	/// </summary>
	public static int GetVipApplyCount(int vip)
	{
		if (vip < 0)
			return 0;

		if (buyCount == null)
			return 0;
		
		int count;
		buyCount.TryGetValue(vip,out count);
		return count;

	}
	
	
	/// <summary>
	/// Same lookup as the overload above, using the current player's VIP property.
	/// </summary>
	public static int GetVipApplyCount()
	{
		
		if (buyCount == null)
			return 0;
		
		
		IGameSceneObj hero = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		if (hero != null)
		{
			int viplevel = 0;
			hero.QueryPropInt("VIP",ref viplevel);
			int count;
			buyCount.TryGetValue(viplevel,out count);
			return count;
		}
		return 0;
	}
	
	public static int GetCurBuyDailyFightCount()
	{
		IGameSceneObj hero = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		if (hero == null)
			return 0;
		
		int count = 0;
		hero.QueryPropInt("AIBattleVIPBuyCount",ref count);
		return count;
	}
	
	/// <summary>
	/// The VIP allowance minus the purchases already made, for example 5 allowed and 2 bought gives
	/// 3 left.
	/// </summary>
	public static int GetBuyDailyFightMaxLastCount()
	{
		return GetVipApplyCount() - GetCurBuyDailyFightCount();
	}
	
	/// <summary>
	/// Sums the prices of the next count purchases. It returns 0 when the price table is missing,
	/// when count is not positive, or when fewer purchases remain than requested, and -1 when any
	/// price in the range is not positive.
	/// </summary>
	public static int GetBuyDailyFightCost(int count = 1)
	{
		if (buyMoney == null)
			return 0;

		if (count <= 0)
			return 0;
		
		if (GetBuyDailyFightMaxLastCount() < count)
			return 0;
		
		int curCount = GetCurBuyDailyFightCount()+1;
		
		count += curCount;

		int cost =0 ;
		// Example: 2 already bought and count 3 gives curCount 3 and end 6, so buyMoney[3],
		// buyMoney[4] and buyMoney[5] are added.
		for(int i=curCount; i<count; ++i)
		{
			if (buyMoney[i] > 0)
			{
				cost += buyMoney[i];
			}
			else
			{
				return -1;
			}
		}
		return cost;
	}
	
	public static int DailyFightLevel()
	{
		if (BMeetDailyFightLv())
		{
			
		IGameSceneObj hero = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		if (hero == null)
		return limitLv;
		
		int level = 0;
		if (hero.QueryPropInt("Level", ref level))
		{
				// Integer division then multiplication rounds the level down to a multiple of 5,
				// for example 37 becomes 35.
				level /= 5;
				level*=5;
				return level;
		}
					
				return limitLv;		

		}
		
		return limitLv;
	}
}

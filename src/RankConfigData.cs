/*
 * Static access to rank configuration. Init reads the rank list once to cache RankItemID and
 * RankMaxCount, then passes the completion callback to UtilTools.OnStringFileLoaded. GetRankUnit
 * searches the list again on each call and checks ids against RankMaxCount, so Init must run
 * first; before it, only id 0 is in range. SetRankSprite and UpgradePrompt build on GetRankUnit;
 * the other helpers read their own config lists.
 */
using UnityEngine;

/// <summary>
/// 军衔配置表结构体
/// </summary>
public class RankConfigData
{
	/// <summary>
	/// 获取军衔配置表数据
	/// </summary>
	public static void Init(System.Action completeCallback)
	{
		initRankConfig();

		UtilTools.OnStringFileLoaded(completeCallback, 1, new bool[] {true});
	}
	
	/// <summary>
	/// 读取军衔配置表,初始化列表数据
	/// </summary>
	private static void initRankConfig()
	{
		RankUnitList mRankUnitList;
		mRankUnitList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RANKCONFIG) as RankUnitList;
		if(mRankUnitList != null)
		{
			// If the list is missing, both fields keep their defaults of null and 0.
			RankItemID = mRankUnitList.RankItemID;
			RankMaxCount = mRankUnitList.RankMaxCount;
		}
	}

	/// <summary>
	/// 获取军衔奖励的道具ID
	/// </summary>
	public static string RankItemID = null;
	
	/// <summary>
	/// 放置最大军衔个数
	/// </summary>
	public static int RankMaxCount = 0;

    /// <summary>
    /// 根据id,按官阶配置军衔资源
    /// </summary>
    /// <param name="sp">设置军衔的哪个UISprite</param>
    /// <param name="id">等级</param>
    /// <returns>是否设置成功</returns>
    public static bool SetRankSprite(UISprite sp, int id)
	{
		// Returns true only when the unit, the "icon" child and, for a non-empty icon name, its
		// UISprite all exist. Any false return hides the rank sprite. An empty icon name hides the
		// icon child but still returns true.
		if (sp == null)
			return false;
		
		//按官阶取军衔配置
		RankUnit ra = GetRankUnit(id);
		if (ra == null)
		{
			if (sp.gameObject.activeSelf)
			{
				sp.gameObject.SetActive(false);
			}
	
			return false;
		}

		if (!sp.gameObject.activeSelf)
		{
			sp.gameObject.SetActive(true);
		}

		sp.spriteName = ra.back;
		sp.MakePixelPerfect();
		
		Transform iconTran = sp.transform.FindChild("icon");
		if (iconTran == null)
		{
			if (sp.gameObject.activeSelf)
			{
				sp.gameObject.SetActive(false);
			}
			
			return false;
		}

		if(string.IsNullOrEmpty (ra.icon)){
			iconTran.gameObject.SetActive(false);
		} else{

			UISprite icon = iconTran.GetComponent<UISprite>();
			if(icon == null)
			{
				if (sp.gameObject.activeSelf)
				{
					sp.gameObject.SetActive(false);
				}
				
				iconTran.gameObject.SetActive(false);
				
				return false;
			}
			iconTran.gameObject.SetActive(true);
			
			// offect is parsed as a Vector3 and used as the icon's local position.
			icon.transform.localPosition = UtilTools.ParseVector3(ra.offect);
			icon.spriteName = ra.icon;
			icon.MakePixelPerfect();
		}


		return true;
	}

	public static RankUnit GetRankUnit(int id)
	{
		// Valid ids run from 0 to RankMaxCount inclusive. Out-of-range ids return null with no
		// warning; otherwise the first entry whose lv equals id is returned.
		if(id < 0 || id > RankMaxCount)
			return null;
		
		RankUnitList mRankUnitList;
		mRankUnitList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RANKCONFIG) as RankUnitList;
		if(mRankUnitList != null)
		{
			RankUnit[] list = mRankUnitList.list;
			if (list != null) {
				for (int i = 0; i < list.Length; i++) {
					
					if (list [i].lv == id)
						return list [i];
					
				}
			}
		}
		LogSystem.LogWarning("RankConfigData::GetRankUnit Error : lv = " , id);
		return null;
	}

	/// <summary>
	/// 升级军衔时的提示
	/// </summary>
	public static bool UpgradePrompt()
	{
		int nextId = 0;

		if(ObjectManager.mRole == null)
		{
			return false;
		}

		// With mArmyRank 2 and RankMaxCount 10, nextId is 3. The result is true only if army
		// contribution reaches mRank.contrib and the package holds at least mRank.itemCount of the
		// RankItemID tool item. Any exception is logged and gives false.
		nextId = ObjectManager.mRole.mArmyRank + 1;

		if(nextId < 1 || nextId > RankMaxCount)
			return false;

		RankUnit mRank = GetRankUnit(nextId);
		if(mRank == null)
			return false;

		try
		{
			if (Instance.Get<MoneyData>().MArmyContrib < mRank.contrib)
				return false;

			//进阶奖励道具约束
			if(PackageDataManager.Instance.GetCertainKindItemCount("ToolItem",RankItemID) < mRank.itemCount)
				return false;
		}
		catch (System.Exception ex)
		{
			LogSystem.LogWarning("RankConfigData.UpgradePrompt :: " , ex.ToString());

			return false;
		}
		
		return true;
	}

	public static string GetFengLuByRankLv(int rankLv)
	{
		FengLuList mArmyMedalsList;
		mArmyMedalsList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PUBLIC_OFFICE_REWARDS) as FengLuList;
		if(mArmyMedalsList != null)
		{
			FengLuVo[] list = mArmyMedalsList.list;
			if (list != null) {
				for (int i = 0; i < list.Length; i++) {
					
					if (list [i].rankLv == rankLv)
						return list [i].strAward;
					
				}
			}
		}
		LogSystem.LogWarning("RankConfigData::GetFengLuByRankLv Error : rankLv = " , rankLv);
		// An unmatched rank level gives an empty string after a warning.
		return string.Empty;
	}
	
	public static int mArmyLifeMaxLv = 0;
	
	public static void SetMaxArmyLifeLv()
	{
		//军衔表配置，仕官页面。
		ArmyLifeInfoList mArmyLifeInfoList;
		mArmyLifeInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PUBLIC_OFFICE_MEDALS_CONFIG) as ArmyLifeInfoList;
		if(mArmyLifeInfoList != null)
		{
			ArmyLifeInfo[] list = mArmyLifeInfoList.list;
			
			if (list != null) {
				for (int i = 0; i < list.Length; i++) {
					// Only ever raises the value and never resets it, so it holds the highest
					// officeLv seen across all calls.
					if(mArmyLifeMaxLv < list[i].officeLv)
						mArmyLifeMaxLv = list[i].officeLv;
					
				}
			}
		}
	}

	//获取对应等级的勋章配置
	public static ArmyLifeInfo GetArmyLiftInfoByRankLv(int rankLv)
	{
		ArmyLifeInfoList mArmyLifeInfoList;
		mArmyLifeInfoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PUBLIC_OFFICE_MEDALS_CONFIG) as ArmyLifeInfoList;
		if(mArmyLifeInfoList != null)
		{
			ArmyLifeInfo[] list = mArmyLifeInfoList.list;
			if (list != null) {
				for (int i = 0; i < list.Length; i++) {
					// Returns the first entry whose officeLv equals rankLv; otherwise null after a
					// warning.
					if (list [i].officeLv == rankLv)
						return list [i];
				}
			}
		}
		LogSystem.LogWarning("RankConfigData::GetArmyLiftInfoByRankLv Error : rankLv = " , rankLv);
		return null;
	}
}

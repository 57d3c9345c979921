/*
 * Serves mount configuration to the game. Init loads three tables asynchronously into private
 * static dictionaries: level, step and auto-training items. The other lookups read tables held by
 * ConfigManager on each call and scan their lists. The level and step dictionaries feed the
 * cumulative cost sums, and GetMountPropPack merges per-level and per-step attribute packs. Each
 * load callback marks its own slot in a shared status array and passes the array, the total and
 * the caller's callback to UtilTools.OnStringFileLoaded; lookups on the dictionaries find nothing
 * until their table has loaded. The file also holds the row classes for these tables and an NPC
 * lookup that searches three NPC tables in turn.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

//坐骑管理方法
public class MountManager
{
    public const string HorseType = "Horse";
    public const string CatType = "Cat";

    /// <summary>
    /// Keyed by Level. Filled only by Init; read by the level cost sums, GetRideLevelInfoByLevel
    /// and Get_Lv_ConsumeId.
    /// </summary>
    private static Dictionary<int, RideLevelInfo> mRideLevels = new Dictionary<int, RideLevelInfo>();   //品阶经验表
    /// <summary>
    /// Keyed by Step. Filled only by Init; read by the step cost sums, GetRideStepInfoByStep and
    /// Get_Step_ConsumeId.
    /// </summary>
    private static Dictionary<int, RideStepInfo> mRideSteps = new Dictionary<int, RideStepInfo>();      //品阶经验表
    /// <summary>
    /// Keyed by the row's ItemID; a later row with the same ID overwrites the earlier one.
    /// </summary>
    private static Dictionary<string, RideQualityAddItemInfo> mRideAddItemDic = new Dictionary<string, RideQualityAddItemInfo>();      //自动培养表

    public static void Init(Action completeCallback)
    {
		// Total must equal the number of LoadAsset calls below and the size of loadStatus, because
		// each callback sets its own fixed index 0, 1 or 2.
		int Total = 3;
		// Clearing first makes a repeated Init rebuild the tables instead of merging into old
		// entries. While the loads are pending, the tables are empty or only partly filled.
		mRideLevels.Clear();
        mRideSteps.Clear();
        mRideAddItemDic.Clear();

		bool[] loadStatus = new bool[Total];
		ResourceManager.LoadAsset( ResourceDefine.XMLPath + "ride_level_config",  false, delegate(VarStore args) {
            TextAsset XMLText = args[0] as TextAsset;
            if( XMLText != null)
            {
				// Each table is read from the asset's bytes with TinyBinaryXml; its rows are the
				// Property nodes under Object.
				TinyBinaryXml.TbXmlDocument doc = TinyBinaryXml.TbXml.Load( XMLText.bytes);

				TinyBinaryXml.TbXmlNode _resRootNode = doc.docNode;
								
				List<TinyBinaryXml.TbXmlNode> nodes = _resRootNode.GetNodes("Object/Property");
                if (nodes != null)
                {
                    for (int i = 0, length = nodes.Count; i < length; ++i)
                    {
						TinyBinaryXml.TbXmlNode node = nodes[i];

						RideLevelInfo info = new RideLevelInfo();

						info.level = node.GetIntValue("Level", 0);		
						info.consumeItem = node.GetStringValue("ConsumeItem");
						info.needNum = node.GetIntValue("NeedNum", 0);
                        info.limitStep = node.GetIntValue("LimitStep", 0);    
                        info.complete_yuanBao_need = node.GetIntValue("Consume", 0);
                        info.ordinary_yuanBao_need = node.GetIntValue("ConsumeDecay", 0);
						// When a Level repeats, the first row is kept and later rows are dropped.
						if (!mRideLevels.ContainsKey(info.level))
						{
						    mRideLevels.Add(info.level, info);
						}
                    }
                }
                else
                {
					LogSystem.LogWarning( "MountManager::ride_level_config data Error3!!");
                }
            }
            else
            {
				LogSystem.LogWarning( "MountManager::ride_level_config data Erro4r!!");
            }
			// The slot is marked even when the asset or its nodes are missing, so a failed table
			// still counts as finished and stays empty.
			loadStatus[0] = true;
			// The asset is released right after parsing; nothing below keeps the TextAsset.
			ResourceManager.UnloadAsset( args);
			UtilTools.OnStringFileLoaded( completeCallback, Total, loadStatus);
		});

		ResourceManager.LoadAsset( ResourceDefine.XMLPath + "ride_step_config",  false, delegate(VarStore args) {
            TextAsset XMLText = args[0] as TextAsset;
            if (XMLText != null)
            {
				TinyBinaryXml.TbXmlDocument doc = TinyBinaryXml.TbXml.Load(XMLText.bytes);

				TinyBinaryXml.TbXmlNode _resRootNode = doc.docNode;
								
				List<TinyBinaryXml.TbXmlNode> nodes = _resRootNode.GetNodes("Object/Property");
                if (nodes != null)
                {
                    for ( int i = 0, length = nodes.Count; i < length; ++i)
                    {
						TinyBinaryXml.TbXmlNode node = nodes[i];

						RideStepInfo info = new RideStepInfo();
						info.step = node.GetIntValue("Step", 0);
						info.consumeItem = node.GetStringValue("ConsumeItem");
						info.needNum = node.GetIntValue("NeedNum", 0);
                        info.complete_yuanBao_need = node.GetIntValue("Consume", 0);
                        info.ordinary_yuanBao_need = node.GetIntValue("ConsumeDecay", 0);
						
						// Step values must be unique in the file. Dictionary.Add throws on a
						// repeated key, and that throw would skip the status update below.
						mRideSteps.Add(info.step, info);
                    }
                }
                else
                {
					LogSystem.LogWarning( "MountManager::ride_step_config data Error5!!");
                }
            }
            else
            {
				LogSystem.LogWarning( "MountManager::ride_step_config data Error!6!");
            }
			loadStatus[1] = true;
			ResourceManager.UnloadAsset( args);
			UtilTools.OnStringFileLoaded( completeCallback, Total, loadStatus);
		});
		
		//读取坐骑自动培养XML		
		ResourceManager.LoadAsset( ResourceDefine.XMLPath + "ride_quality_item",  false, delegate(VarStore args) {
            TextAsset XMLText = args[0] as TextAsset;
            if (XMLText != null)
            {
				TinyBinaryXml.TbXmlDocument doc = TinyBinaryXml.TbXml.Load(XMLText.bytes);

				TinyBinaryXml.TbXmlNode _resRootNode = doc.docNode;
								
				List<TinyBinaryXml.TbXmlNode> nodes = _resRootNode.GetNodes("Object/Property");
                if (nodes != null)
                {
                    for (int i = 0, length = nodes.Count; i < length; ++i)
                    {
						TinyBinaryXml.TbXmlNode node = nodes[i];
						RideQualityAddItemInfo info = new RideQualityAddItemInfo();
						info.RideID = node.GetStringValue("ItemID");
						info.Probability = node.GetIntValue("Probability", 0);
						info.OnceCount = node.GetIntValue("OnceCount", 0);
						info.AddExp = node.GetIntValue("AddExp", 0);
						// Rows without an ItemID are parsed and then skipped, so they never enter
						// the table.
						if(string.IsNullOrEmpty(info.RideID))
						    continue;
						
						if(mRideAddItemDic.ContainsKey(info.RideID))
							mRideAddItemDic[info.RideID] = info;
						else
							mRideAddItemDic.Add(info.RideID, info);
                    }
                }
                else
                {
					LogSystem.LogWarning( "MountManager::ride_quality_item data Error5!!");
                }
            }
            else
            {
				LogSystem.LogWarning( "MountManager::ride_quality_item data Error!6!");
            }
			loadStatus[2] = true;
			ResourceManager.UnloadAsset( args);
			UtilTools.OnStringFileLoaded( completeCallback, Total, loadStatus);
		});
    }

	/// <summary>
    /// 获取全部坐骑的静态表数据
    /// </summary>
    public static LocalRideVo[] GetLocalRides()
    {
        LocalRideList localRides = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RIDE) as LocalRideList;
        if (localRides == null)
        {
			LogSystem.LogWarning("MountManager::GetLocalRides Error : Not Find ride.xml");
            return null;
        }

        return localRides.list;
    }

	//根据ID 获得 静态信息
	public static LocalRideVo GetLocalRideById( string rideId)
	{
		// Linear scan over every ride row for an exact id match. A miss or a missing table logs a
		// warning and returns null.
		LocalRideVo[] rides = MountManager.GetLocalRides();
        if( rides != null)
        {
            for( int i = 0; i < rides.Length; i++)
            {
                if( rides[i].id == rideId)
                {
					return rides[i];					
                }
            } 
        }
		LogSystem.LogWarning("MountManager::GetLocalRideById Error : RideID = "+rideId);
        return null;
	}

    public static RideLevelInfo GetRideLevelInfoByLevel( int level)
    {
        // Returns null for levels that are not loaded, which includes every level before Init's
        // level table arrives.
        return mRideLevels.ContainsKey(level) ? mRideLevels[level] : null;
    }

    public static RideStepInfo GetRideStepInfoByStep( int step)
    {
        return mRideSteps.ContainsKey(step) ? mRideSteps[step] : null;
    }

	//根据ID 获得品阶信息
	public static RideStarInfo GetRideStarInfo( string RideID, int quality, int star )
	{
		Ride_starDataList stars = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RIDE_STAR) as Ride_starDataList;
        if (stars != null)
        {
            RideStarInfo[] list = stars.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    // A row matches only when ride ID, quality and star all equal the arguments,
                    // and the first such row is returned.
                    if (list[i].RideID.Equals(RideID) && list[i].QualityLevel.Equals(quality) && list[i].StarLevel.Equals(star) )
                    {
                        return list[i];
                    }
                }
            }
        }
        LogSystem.LogWarning("MountManager::GetRideStarInfo Error : RideID = " + RideID);
		return null;
	}
	
	//获得坐骑最大qulaity 和 star 等级
	public static RideMaxInfo GetRideMaxQualityLevel( string RideId)
	{
		Ride_starDataList data = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RIDE_STAR) as Ride_starDataList;
        if (data != null)
        {
			// The dictionary is looked up by ride ID. Whatever row it holds for that ID supplies
			// the reported maximum quality and star.
			Dictionary<string, RideStarInfo> dic = data.GetDictionary();
			if( dic != null)
			{
				if( dic.ContainsKey( RideId) )
				{
					RideStarInfo info = dic[RideId];
					if( info != null)
					{
						RideMaxInfo ret = new RideMaxInfo(info.RideID, info.QualityLevel, info.StarLevel);
						return ret;
					}
				}
			}
        }
        LogSystem.LogWarning("MountManager::GetRideMaxQualityLevel Error : RideID = " + RideId);
		return null;		
	}
	
	//根据ID 获得属性信息
    public static bool TryGetRideQualityInfo(string RideID, int quality, out RideQualityInfo fInfo)
    {
        RideQualityInfoList RideQualityInfos = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RIDE_QUALITY) as RideQualityInfoList;
        if (RideQualityInfos != null)
        {
            RideQualityInfo[] list = RideQualityInfos.list;
            if (list != null)
            {
                // The key combines quality with RideID.GetHashCode(), which differs from run to
                // run, so each row's key is built the same way from its own RideID and quality;
                // RideID must not be null here.
                int nKey = GameConfigManager.GenerateKey(quality, RideID.GetHashCode());
                // The first row whose key matches is returned. On every failure path, fInfo is set
                // to null before false is returned.
                for (int i = 0; i < list.Length; i++)
                {
                    if (GameConfigManager.GenerateKey(list[i].QualityLevel, list[i].RideID.GetHashCode()) == nKey)
                    {
                        fInfo = list[i];
                        return true;
                    }
                }
            }
            else
            {
                LogSystem.LogWarning("MountManager::GetRideQualityInfo Error 1: RideID = " + RideID);
                
            }
        }
        else
        {
            LogSystem.LogWarning("MountManager::GetRideQualityInfo Error 2: RideID = " + RideID);   
        }

        fInfo = null;
        return false;
    }

    public static RideQualityInfo GetRideQualityInfo( string RideID, int quality)
    {
        RideQualityInfo fInfo;
        // A failed lookup may already have logged inside TryGetRideQualityInfo, so a miss can
        // produce two warnings.
        if (TryGetRideQualityInfo(RideID, quality, out fInfo))
        {
            return fInfo;
        }
        LogSystem.LogWarning("MountManager:list[i].key can not find!  RideID:" + RideID);
        return null;
    }

    //根据坐骑_id获得外形解锁等级
    public static int GetRideQualityLevel(string RideID, int MaxQuality, int Type)
    {
        {
            RideQualityInfo info;
            // Qualities are tried from 0 up to MaxQuality inclusive, and the lowest quality whose
            // flag is set is returned. Type 0 checks bRideBattle, 1 checks bSkill and 2 checks
            // bSurface. For example, MaxQuality 3 and Type 1 with bSkill first true at quality 2
            // gives 2. Any other Type, or no flag found, returns 0, which looks the same as a
            // match at quality 0.
            for (int i = 0; i < MaxQuality + 1; i++)
            {
                if (TryGetRideQualityInfo(RideID, i, out info) && info != null)
                {
                    switch (Type)
                    {
                        //坐骑
                        case 0:
                            if (info.bRideBattle)
                                return i;
                            break;
                        //技能
                        case 1:
                            if (info.bSkill)
                                return i;
                            break;
                        //外形
                        case 2:
                            if (info.bSurface)
                                return i;
                            break;
                    }
                }
            }
        }
        return 0;
    }

    // 根据Id 获得自动培养表	
    public static RideQualityAddItemInfo GetRideQualityAddItemInfo(string RideID)
    {
        // Returns null for unknown IDs, and for every ID before the auto-training table has
        // loaded.
        if (mRideAddItemDic.ContainsKey(RideID))
            return mRideAddItemDic[RideID];
        return null;
    }
	
	//获得自动培养列表
	public static Dictionary<string, RideQualityAddItemInfo> GetAllRideAddItemDic()
	{
		// Returns the live dictionary itself, so any change a caller makes alters the table this
		// class reads.
		return mRideAddItemDic;
	}

    // 获得坐骑技能表	
    public static List<string> GetRidePassiveSkills()
    {
        // Starts as an empty list, so the result is not null when the skill table is absent.
        // Otherwise the table's PassiveSkills list is returned in its place.
        List<string> passiveSkills = new List<string>();
        RideSkillInfoList RideSkillInfoLists = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RIDE_SKILL) as RideSkillInfoList;
        if (RideSkillInfoLists != null)
        {
            passiveSkills = RideSkillInfoLists.PassiveSkills;
        }
        return passiveSkills;

    }

    // 根据Id 获得坐骑技能表	
    public static RideSkillInfo GetRideSkillInfo(string RideID)
    {
        RideSkillInfoList RideSkillInfoLists = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RIDE_SKILL) as RideSkillInfoList;
        if (RideSkillInfoLists != null)
        {
            RideSkillInfo[] list = RideSkillInfoLists.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    // Rows are matched by exact RideID, and the first match is returned.
                    if (list[i].RideID == RideID)
                    {
                        return list[i];
                    }
                }
            }
        }
        LogSystem.LogWarning("MountManager::GetRideSkillInfo Error : RideID = " + RideID);
		return null;
    }

    public static string GetRideModelId( string rideId, int surfaceid)
    {
        LocalRideVo localRide = MountManager.GetLocalRideById(rideId);
        if (localRide != null)
        {
            // surfaceid indexes the ride's model list. An out-of-range index or an unknown ride
            // gives an empty string; for example, with two models, surfaceid 2 gives empty.
            if (surfaceid < 0 || surfaceid >= localRide.model.Count)
                return string.Empty;
            return localRide.model[surfaceid];
        }
        return string.Empty;
    }

    /// <summary>
    /// The fight value is the floor of a sum of four products, each the battle-ability Rate for a
    /// stat times the mount's value for that stat: HPAdd, DefendAdd, TougAdd and MissAdd. For
    /// example, rate 0.5 times HPAdd 101 adds 50.5, and a total of 50.5 floors to 50. Values go
    /// through ToString and FloatParse with default 0, so an unparsable value adds nothing, and a
    /// null propPack gives 0.
    /// </summary>
    public static void GetFightValueByMountInfo(PropPack propPack, ref int fightValue)
    {   
        fightValue = 0;
        float tmpFloat = 0f;
        if (propPack != null)
        {
            PropPack battlePack = PropManager.GetBattleAbilityPropPack("HPAdd");

            float fRate = UtilTools.FloatParse(battlePack.GetPropValue("Rate").ToString(), 0f);
            float BParam = UtilTools.FloatParse(propPack.GetPropValue("HPAdd").ToString(), 0f);

            tmpFloat = tmpFloat + fRate * BParam;

            //防
            battlePack = PropManager.GetBattleAbilityPropPack("DefendAdd");

            fRate = UtilTools.FloatParse(battlePack.GetPropValue("Rate").ToString(), 0f);
            BParam = UtilTools.FloatParse(propPack.GetPropValue("DefendAdd").ToString(), 0f);

            tmpFloat = tmpFloat + fRate * BParam;


            //坚韧
            battlePack = PropManager.GetBattleAbilityPropPack("TougAdd");

            fRate = UtilTools.FloatParse(battlePack.GetPropValue("Rate").ToString(), 0f);
            BParam = UtilTools.FloatParse(propPack.GetPropValue("TougAdd").ToString(), 0f);

            tmpFloat = tmpFloat + fRate * BParam;


            //闪避
            battlePack = PropManager.GetBattleAbilityPropPack("MissAdd");

            fRate = UtilTools.FloatParse(battlePack.GetPropValue("Rate").ToString(), 0f);
            BParam = UtilTools.FloatParse(propPack.GetPropValue("MissAdd").ToString(), 0f);

            tmpFloat = tmpFloat + fRate * BParam;
        }

        fightValue = Mathf.FloorToInt(tmpFloat);
    }

    public static void GetMountPropPack(string rideID, int level, int stepLevel, ref PropPack propPack)
    {
        PropPack _tmpPropPack = null;
        //基础属性
        LocalRideVo fInfo = MountManager.GetLocalRideById(rideID);

        //等级属性
        string id = (UtilTools.IntParse(fInfo.baseLevelAttrId, 0) + level).ToString();
        PropPack _levelPropPack = null;

        _tmpPropPack = PropManager.GetRidePack(id);
        // Merging is done on clones rather than on the packs PropManager returned.
        if (_tmpPropPack != null)
            _levelPropPack = _tmpPropPack.Clone();

        //阶级属性
        id = (UtilTools.IntParse(fInfo.baseStepAttrId, 0) + stepLevel).ToString();
        PropPack _stepPropPack = null;
        _tmpPropPack = PropManager.GetRidePack(id);
        if (_tmpPropPack != null)
            _stepPropPack = _tmpPropPack.Clone();

        // With no level pack but a step pack present, the pack for level minus 1 is used instead
        // and the step pack is merged into it. Otherwise the result is the level pack, with the
        // step pack merged in when there is one. When both packs are missing, propPack becomes
        // null.
        if (_levelPropPack == null && _stepPropPack != null)
        {
            id = (UtilTools.IntParse(fInfo.baseLevelAttrId, 0) + level - 1).ToString();
            _tmpPropPack = PropManager.GetRidePack(id);
            _levelPropPack = _tmpPropPack.Clone();
            _levelPropPack.CombinePack(_stepPropPack);
            propPack = _levelPropPack;
        }
        else
        {
            if(_stepPropPack == null)
                propPack = _levelPropPack; 
            else
            {
                _levelPropPack.CombinePack(_stepPropPack);
                propPack = _levelPropPack;
            }
        }
    }

    //根据坐骑等级获得道元丹数量
    public static int GetAllResumeDaoYuanDanByLv(int lv)
    {
        // Sums needNum for levels 2 through lv, because level 1 has no upgrade cost, and levels
        // missing from the table add 0. For example, lv 3 with needNum 5 at level 2 and 8 at level
        // 3 gives 13. lv 1 or below returns -1 rather than 0.
        if (lv <= 1)
        {
            return -1;
        }
        int sum = 0;
        for (int ii = lv; ii > 1; ii--)
        {
            if (mRideLevels.ContainsKey(ii))
            {
                sum += mRideLevels[ii].needNum;
            }
        }
        return sum;
    }
	
	//获得坐骑升星需要的道印碎片数量
	public static int GetAllResumeStarCostCount( string RideID, int quality, int starlevel)
	{
		Ride_starDataList stars = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RIDE_STAR) as Ride_starDataList;
        if (stars != null)
        {
            RideStarInfo[] list = stars.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    if (list[i].RideID.Equals(RideID) && list[i].QualityLevel.Equals(quality) && list[i].StarLevel.Equals(starlevel) )
                    {
						// Summing starts only after a row exists for the requested star. Then, for
						// each star from starlevel down to 1, the first row matching ride, quality
						// and that star adds its CostItemCount if it names a cost item. For
						// example, stars 1 to 3 costing 2, 4 and 6 give 12 at starlevel 3. Star
						// rows that are missing add nothing.
						int sum = 0;
						while(starlevel > 0)
						{
							for (int j = 0; j < list.Length; j++)
							{
								if (list[j].RideID.Equals(RideID) && list[j].QualityLevel.Equals(quality) && list[j].StarLevel.Equals(starlevel) )
								{
									if( !string.IsNullOrEmpty( list[j].CostItemId) )
										sum += list[j].CostItemCount;
									break;
								}
							}

							starlevel--;
						}
						return sum;
                    }
                }
            }
        }
        LogSystem.LogWarning("MountManager::GetAllResumeStarCostCount Error : RideID = " + RideID);
		return 0;
	}
	
    //根据坐骑品阶等级获得进阶丹数量
    public static int GetAllResumeJinJieDanByStepLv(int stepLv)
    {
        // Unlike the level sums, step 1 is included: needNum is summed for steps 1 through stepLv.
        // A negative step returns -1, and step 0 costs 0.
        if (stepLv < 0)
        {
            return -1;
        }
        if (stepLv == 0)
        {
            return 0;
        }
        int sum = 0;
        for (int ii = stepLv; ii >= 1; ii--)
        {
            if (mRideSteps.ContainsKey(ii))
            {
                sum += mRideSteps[ii].needNum;
            }
        }
        return sum;
    }

    //根据坐骑等级获得系统一共元宝数量
    public static int Get_Complete_AllYuanBaoBy_Lv(int lv)
    {
        // Level totals cover levels 2 through lv, so lv 1 gives 0 and lv 0 or below gives -1.
        if (lv <= 0)
        {
            return -1;
        }
        if (lv == 1)
        {
            return 0;
        }
        int sum = 0;
        for (int ii = lv; ii > 1; ii--)
        {
            if (mRideLevels.ContainsKey(ii))
            {
                sum += mRideLevels[ii].complete_yuanBao_need;
            }
        }
        return sum;
    }
    //根据坐骑等级获得系统一共元宝数量
    public static int Get_Ordinary_AllYuanBaoBy_Lv(int lv)
    {
        // Same walk as the complete total, but it sums ordinary_yuanBao_need.
        if (lv <= 0)
        {
            return -1;
        }
        if (lv == 1)
        {
            return 0;
        }
        int sum = 0;
        for (int ii = lv; ii > 1; ii--)
        {
            if (mRideLevels.ContainsKey(ii))
            {
                sum += mRideLevels[ii].ordinary_yuanBao_need;
            }
        }
        return sum;
    }
    //根据坐骑阶级等级获得系统一共元宝数量
    public static int Get_Complete_AllYuanBaoBy_StepLv(int stepLv)
    {
        // Sums complete_yuanBao_need for steps 1 through stepLv. A negative step returns -1, and
        // step 0 gives 0.
        if (stepLv < 0)
        {
            return -1;
        }
        if (stepLv == 0)
        {
            return 0;
        }
        int sum = 0;
        for (int ii = stepLv; ii >= 1; ii--)
        {
            if (mRideSteps.ContainsKey(ii))
            {
                sum += mRideSteps[ii].complete_yuanBao_need;
            }
        }


        return sum;
    }
    //根据坐骑阶级等级获得系统一共元宝数量
    public static int Get_Ordinary_AllYuanBaoBy_StepLv(int stepLv)
    {
        // Same walk as the complete step total, but it sums ordinary_yuanBao_need.
        if (stepLv < 0)
        {
            return -1;
        }
        if (stepLv == 0)
        {
            return 0;
        }
        int sum = 0;
        for (int ii = stepLv; ii >= 1; ii--)
        {
            if (mRideSteps.ContainsKey(ii))
            {
                sum += mRideSteps[ii].ordinary_yuanBao_need;
            }
        }
        return sum;
    }
    //获得坐骑进阶消耗ID
    public static string Get_Step_ConsumeId()
    {
        if (mRideSteps.Count == 0)
        {
            return string.Empty;
        }
        // The consumed item comes only from step 1's row. An empty table, or one with no step 1,
        // gives an empty string.
        return mRideSteps.ContainsKey(1) ? mRideSteps[1].consumeItem : string.Empty;
    }

	//获得坐骑升星消耗ID
    public static string Get_UpStarCostItemID( string RideId, int RideQualityLevel, int RideStarLevel )
    {
		Ride_starDataList stars = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RIDE_STAR) as Ride_starDataList;
        if (stars != null)
        {
            RideStarInfo[] list = stars.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    // Returns the cost item of the row for the given quality and star. When no row
                    // matches, the result is null, not an empty string.
                    if (list[i].RideID.Equals(RideId) && list[i].QualityLevel.Equals(RideQualityLevel) && list[i].StarLevel.Equals(RideStarLevel) )
                    {
                        return list[i].CostItemId;
                    }
                }
            }
        }
        LogSystem.LogWarning("MountManager::Get_UpStarCostItemID Error : strID = " + RideId);
		return null;		
    }

    //获得坐骑等级消耗ID
    public static string Get_Lv_ConsumeId()
    {
        if (mRideLevels.Count == 0)
        {
            return string.Empty;
        }
        // The consumed item comes only from level 1's row, so an empty table or one with no level
        // 1 gives an empty string.
        return mRideLevels.ContainsKey(1) ? mRideLevels[1].consumeItem : string.Empty;
    }

    //--------------------坐骑技能品质（已学习技能）相关----------------------------
    //-----------------根据技能ID获取RideSkillQuality类----------------------
    public static RideSkillQuality GetRideSkillQuality(string skillid)
    {
        RideSkillQualityList RideSkillQualityLists = ConfigManager.GetVoList(ResourceDefine.XMLPATH_RIDE_SKILL_QUALITY) as RideSkillQualityList;
        if (RideSkillQualityLists != null)
        {
            RideSkillQuality[] list = RideSkillQualityLists.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    // Matches on the exact skill ID. Unlike most lookups here, a miss returns null
                    // without logging.
                    if (list[i].SkillID == skillid)
                    {
                        return list[i];
                    }
                }
            }
        }
        return null;
    }

}
/// <summary>
/// One row of the level table as read by Init; an attribute that is missing leaves its int field at
/// 0.
/// </summary>
public class RideLevelInfo
{
    public int level;           //坐骑等级
    public string consumeItem;  //等级升级用的道元丹的ID
    public int needNum;         //每级升级所需道元丹数量
    public int limitStep;       //最大阶级
    public int complete_yuanBao_need;  //完成升级系统需要的元宝数
    public int ordinary_yuanBao_need;  //不完整升级系统需要的元宝数
}

//坐骑阶级表
public class RideStepInfo
{
    public int step;            //坐骑等级
    public string consumeItem;  //等级升级用的道元丹的ID
    public int needNum;         //每级升级所需道元丹数量
    public int complete_yuanBao_need;  //完成升级系统需要的元宝数
    public int ordinary_yuanBao_need;  //不完整升级系统需要的元宝数
}


//坐骑自动培养表
public class RideQualityAddItemInfo
{
    /// <summary>
    /// Key of the auto-training table, read from the ItemID attribute.
    /// </summary>
    public string RideID;     //统一ID
    public int Probability;     //概率
    public int OnceCount;       //每次计算4转获得几个
    public int AddExp;         //每个加的经验
}


//最大坐骑info表
public class RideMaxInfo
{
	public string RideID;				// 现在带上的坐骑
	public int MaxQulityLevel;			// 坐骑最高品阶
	public int MaxStarLevel;         	// 坐骑最高星级
	public RideMaxInfo()
	{
		
	}
	/// <summary>
	/// Used by GetRideMaxQualityLevel to carry the ride ID, quality and star taken from a
	/// star-table row.
	/// </summary>
	public RideMaxInfo(string id, int qulaity, int star)
	{
		RideID = id;
		MaxQulityLevel = qulaity;
		MaxStarLevel = star;		
	}
}

/// <summary>
/// NPC管理器
/// </summary>
public class NPCManager
{
    /// <summary>
    /// 初始化NPCManager
    /// </summary>
    public static void Init(Action completeCallback)
    {
		
    }

    /// <summary>
    /// 获得NPC相关信息
    /// </summary>
    public static ObjectInfo GetObjectInfo(string strScript, string strResId)
    {
        {
            // The regular NPC table is searched first, then the function NPC table, then the trap
            // NPC table. The first match wins, so an entry present in two tables resolves to the
            // earlier one.
            ObjectInfoList NPCData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_NPC_CLIENT) as ObjectInfoList;
            ObjectInfo temp = GetObjectInfo(ref NPCData, strScript, strResId);
            if (temp != null)
            {
                return temp;
            }


            NPCData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FUNC_NPC_CLIENT) as ObjectInfoList;
            temp = GetObjectInfo(ref NPCData, strScript, strResId);
            if (temp != null)
            {
                return temp;
            }

            NPCData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_TRAP_NPC_CLIENT) as ObjectInfoList;
            temp = GetObjectInfo(ref NPCData, strScript, strResId);
            if (temp != null)
            {
                return temp;
            }
        }

        return null;

    }

    /// <summary>
    /// Returns 0 when no table holds the ID.
    /// </summary>
    public static int GetObjectLevel(string id)
    {
        ObjectInfo info = GetObjectInfoById(id);
        if (info != null)
        {
            return info.iLevel;
        }
        return 0;
    }

    /// <summary>
    /// Returns an empty string when no table holds the ID.
    /// </summary>
    public static string GetObjectResouce(string id)
    {
        ObjectInfo info = GetObjectInfoById(id);
        if (info != null)
        {
            return info.strResouce;
        }
        return string.Empty;
    }

    public static string GetMapIcon(string id)
    {
        ObjectInfo info = GetObjectInfoById(id);
        if (info != null)
        {
            return info.mapSpriteName;
        }
        return string.Empty;      
    }

    /// <summary>
    /// Same three-table order as GetObjectInfo, but it matches on ID alone.
    /// </summary>
    private static ObjectInfo GetObjectInfoById(string id)
    {
        ObjectInfoList NPCData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_NPC_CLIENT) as ObjectInfoList;
        ObjectInfo temp = GetObjectInfoById(ref NPCData, id);
        if (temp != null)
        {
            return temp;
        }


        NPCData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_FUNC_NPC_CLIENT) as ObjectInfoList;
        temp = GetObjectInfoById(ref NPCData, id);
        if (temp != null)
        {
            return temp;
        }

        NPCData = ConfigManager.GetVoList(ResourceDefine.XMLPATH_TRAP_NPC_CLIENT) as ObjectInfoList;
        temp = GetObjectInfoById(ref NPCData, id);
        if (temp != null)
        {
            return temp;
        }
        return null;
    }

    /// <summary>
    /// A null table or list is treated as having no match. The ref parameter is only read, never
    /// reassigned.
    /// </summary>
    private static ObjectInfo GetObjectInfoById(ref ObjectInfoList asset, string id)
    {
        if (asset != null)
        {
            ObjectInfo[] list = asset.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    ObjectInfo info = list[i];
                    if (info.strID == id)
                    {
                        return info;
                    }
                }
            }
        }

        return null;
    }

    private static ObjectInfo GetObjectInfo(ref ObjectInfoList asset, string strScript, string strResId)
    {
        if (asset != null)
        {
            ObjectInfo[] list = asset.list;
            if (list != null)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    ObjectInfo info = list[i];
                    // Both the script name and the ID must match exactly; they are compared with
                    // string ==.
                    if (info.strScript == strScript && info.strID == strResId)
                    {
                        return info;
                    }
                }
            }

        }
        return null;
    }
}

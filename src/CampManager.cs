/// <summary>
/// Decides whether one game object should treat another as a friend, an enemy, or neither (NONE),
/// using the integer "AttackType" property of the current scene as the rule set.
/// GetNationRelaByScene first returns NONE for missing objects, anything that is not a player or
/// NPC, function NPCs, pairs of players where either is at or below the protection level, and
/// pet-NPC targets. Only after these checks does it read the scene mode, and it dispatches to
/// per-mode rules. Those rules combine private predicates that compare nation, guild, team record,
/// camp and PK mode, and match a target's nation against the scene's own "Nation" property. All
/// scene data is read from the static GameSceneManager.mScene.
/// </summary>
public class CampManager
{
	/// <summary>
	/// Members must match the integers stored in the scene's "AttackType" property, because
	/// GetSceneType casts that int straight to this enum; SCENE_ATTACK_TYPE_MAX also serves as the
	/// "no usable mode" result.
	/// </summary>
	public enum SceneAttackType
	{
		SCENE_ATTACK_ENEMY = 0,
		SCENE_ATTACK_NO_PLAYER = 1,
		SCENE_ATTACK_NO_TEAMMATE = 2,
		SCENE_ATTACK_NO_FACTION = 3,
		SCENE_ATTACK_FOREIGNER = 4,
		SCENE_ATTACK_REVENGE = 5,
		SCENE_ATTACK_CAMP = 6,
		SCENE_ATTACK_PKMODULE = 7,
		SCENE_ATTACK_CAMP_PK = 8,
		SCENE_ATTACK_TYPE_MAX = 9
	}

	/// <summary>
	/// Returns SCENE_ATTACK_TYPE_MAX when no scene is loaded or the scene lacks an "AttackType"
	/// int. Otherwise the raw int is cast without a range check, so a value such as 12 matches no
	/// case in GetNationRelaByScene and ends as NONE.
	/// </summary>
	public static SceneAttackType GetSceneType()
	{		
		if(GameSceneManager.mScene == null)
		{
			return SceneAttackType.SCENE_ATTACK_TYPE_MAX;
		}
		int sceneType = -1;
		if(GameSceneManager.mScene.QueryPropInt("AttackType",ref sceneType))
		{
			return (SceneAttackType)sceneType;
		}
		return SceneAttackType.SCENE_ATTACK_TYPE_MAX;
	}
	
	/// <summary>
	/// True only when both objects exist and their mCamp values are equal. Used by the camp and
	/// camp-PK modes.
	/// </summary>
	private static bool GetPlayerCampType(CGameObject attacker,CGameObject attacked)
	{
		if(attacker == null || attacked == null)
		{
			return false;
		}
	
		if(attacker.mCamp == attacked.mCamp)
		{
			return true;
		}
		return false;
	}
	
	//判断target是不是功能性NPC
	private static bool bFunctionNpc(CGameObject target)
	{
		// Objects that are not NPCs are never function NPCs. An NPC counts when its iNpcType is
		// 200 or above, and an NPC with no mNpcInfo does not count.
		if(target.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
		{
			return false;
		}
		
		CNpcObject npcObject = (target as CNpcObject);	
		if(npcObject.mNpcInfo != null && npcObject.mNpcInfo.iNpcType >= 200)
		{
			return true;
		}	
		return false;
	}
	
	/// <summary>
	/// An NPC is a pet when its mNpcInfo script name is exactly "PetNpc". GetNationRelaByScene
	/// applies this only to the target side.
	/// </summary>
	private static bool bPetNpc(CGameObject target)
	{
		if(target.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
		{
			return false;
		}
		
		CNpcObject npcObject = (target as CNpcObject);	
		if(npcObject.mNpcInfo != null && npcObject.mNpcInfo.strScript == "PetNpc")
		{
			return true;
		}	
		return false;
	}
	
	private static bool bSameNation(CGameObject attacker,CGameObject attacked)
	{
		if(attacker == null || attacked == null)
		{
			return false;
		}
		
		return attacker.Nation == attacked.Nation;
	}
	
	private static bool bSameGuild(CGameObject attacker,CGameObject attacked)
	{
		if(attacker == null || attacked == null)
		{
			return false;
		}
		
		// Two objects without a guild name (null or empty) are never guildmates, so in the faction
		// mode two guildless players are enemies of each other.
		if(string.IsNullOrEmpty(attacker.mstrGuildName) || string.IsNullOrEmpty(attacked.mstrGuildName))
		{
			return false;
		}
		
		return attacker.mstrGuildName == attacked.mstrGuildName;
	}
	
	private static bool bInSameTeam(CGameObject attacker,CGameObject attacked)
	{
		// One-directional: only attacker's team record is searched, looking for attacked's name in column
		// 1. attacked must be a player, so an NPC is never a teammate.
		if(attacker == null || attacked == null || attacker.mDataObject == null || attacked.mDataObject == null)
		{
			return false;
		}
		
		if(attacked.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
		{
			return false;
		}
		
		ZenvaLor.GameRecord record = attacker.mDataObject.GetGameRecordByName("team_rec");
		if(record == null)
		{
			return false;
		}
		
		int nRowCount = record.GetRowCount();
		for(int i =0;i < nRowCount;i++)
		{
			// Column 1 of each team row holds a member name. Empty names are skipped, and the
			// match uses case-sensitive ordinal string equality.
			string strName = record.GetWideStr(i,1);
			if(string.IsNullOrEmpty(strName) == false)
			{
				if(strName == attacked.Name)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Compares the target's Nation with the scene's own "Nation" int. Returns false when no scene
	/// is loaded or the property is missing.
	/// </summary>
	private static bool bInSameNationByScene(CGameObject target)
	{
		if(GameSceneManager.mScene == null){
			return false;
		}
		
		int nNation = -1;	
		if(GameSceneManager.mScene.QueryPropInt("Nation",ref nNation))
		{
			return nNation == target.Nation;
		}
		return false;
	}
	
	//
	// 根据副本处理国家关系
	//
	public static NationData.NationRela GetNationRelaByScene(CGameObject attacker,CGameObject bAttacker)
	{
		// Each early exit before the switch returns NONE, the same value produced when the scene
		// has no usable attack type.
		if(attacker == null || bAttacker == null)
		{
			//默认返回未定义
			return NationData.NationRela.NONE;
		}

		//不是玩家和怪物的默认为未定义
		if(attacker.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER && attacker.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)	
		{
			return NationData.NationRela.NONE;
		}
		
		//同样判断自己对象
		if(bAttacker.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER && bAttacker.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)	
		{
			return NationData.NationRela.NONE;
		}
        
		//只要当双方任意一个是功能性NPC时，属于无敌关系
		if(bFunctionNpc(attacker) || bFunctionNpc(bAttacker))
		{
			return NationData.NationRela.NONE;
		}

        //只要一方为保护等级及以下的玩家时，无敌关系
        if (attacker.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER && bAttacker.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
        {
            // Protection applies only when both sides are players. For example, with
            // PlayersProtectionRating at 30, a level-30 player and a level-60 player get NONE
            // whichever of them attacks.
            if (attacker.mLevel <= SkillDetermination.PlayersProtectionRating
                || bAttacker.mLevel <= SkillDetermination.PlayersProtectionRating)
            {
                return NationData.NationRela.NONE;
            }
        }

		// Only the target is tested for being a pet, so a pet NPC acting as attacker still reaches
		// the scene rules.
		if(bPetNpc(bAttacker))
		{
			return NationData.NationRela.NONE;
		}

		SceneAttackType sceneAttackType = GetSceneType();
		if(sceneAttackType == SceneAttackType.SCENE_ATTACK_TYPE_MAX)
		{
			return NationData.NationRela.NONE;
		}
		
		switch(sceneAttackType)
		{
			case SceneAttackType.SCENE_ATTACK_ENEMY:
				if(bSameNation(attacker,bAttacker))
				{
					return NationData.NationRela.NATION_BATTLE_FRIEND;
				}
				return NationData.NationRela.NATION_BATTLE_ENEMY;
			
			case SceneAttackType.SCENE_ATTACK_NO_PLAYER:
				// In this mode an NPC target is judged against the scene's nation, not the
				// attacker's, and a player target is always a friend.
				if(bAttacker.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
				{
					//判断同阵营的
					if(bInSameNationByScene(bAttacker))
				    {
				        return NationData.NationRela.NATION_BATTLE_FRIEND;
				    }
				    return NationData.NationRela.NATION_BATTLE_ENEMY;
				}
				//不攻击玩家，到达这里后表示自己方为玩家了,返回中立关系
                return NationData.NationRela.NATION_BATTLE_FRIEND;
				
			// bInSameTeam is false for any target that is not a player, so NPC targets are always
			// enemies in this mode.
			case SceneAttackType.SCENE_ATTACK_NO_TEAMMATE:
                if (bInSameTeam(attacker, bAttacker))
                {
                    return NationData.NationRela.NATION_BATTLE_FRIEND;
                }
                return NationData.NationRela.NATION_BATTLE_ENEMY;
				
			case SceneAttackType.SCENE_ATTACK_NO_FACTION:
				if(bSameGuild(attacker,bAttacker))
				{
					return NationData.NationRela.NATION_BATTLE_FRIEND;
				}
				return NationData.NationRela.NATION_BATTLE_ENEMY;

			case SceneAttackType.SCENE_ATTACK_FOREIGNER:
                // An NPC target is judged by the attacker's nation. A player target is an enemy
                // only when its nation differs from both the scene's nation and the attacker's
                // nation.
                if (bAttacker.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
				{
					//判断同阵营的
					if(bSameNation(attacker,bAttacker))
				    {
				        return NationData.NationRela.NATION_BATTLE_FRIEND;
				    }
				    return NationData.NationRela.NATION_BATTLE_ENEMY;
				}
				if(bInSameNationByScene(bAttacker))
				{
					return NationData.NationRela.NATION_BATTLE_FRIEND;
				}
				
				if(bSameNation(attacker,bAttacker))
				{
					return NationData.NationRela.NATION_BATTLE_FRIEND;
				}
				return NationData.NationRela.NATION_BATTLE_ENEMY;
				
			// For player targets, an attacker standing in its own nation's scene goes only by
			// nationality. Otherwise, a target standing in its own nation's scene is a friend, and
			// after that the two nations are compared. For example, with scene nation 1, an
			// attacker of nation 2 and a target of nation 1 are friends, while an attacker of
			// nation 1 and a target of nation 2 are enemies.
			case SceneAttackType.SCENE_ATTACK_REVENGE:		
				//比如：墨攻地图与偃师地图动员的关系
                if (bAttacker.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
				{
					//判断同阵营的
					if(bSameNation(attacker,bAttacker))
				    {
				        return NationData.NationRela.NATION_BATTLE_FRIEND;
				    }
				    return NationData.NationRela.NATION_BATTLE_ENEMY;
				}
				
				//如果自己所在的地图是己方场景，判断对方国家
				if(bInSameNationByScene(attacker))
				{
					//判断国家是否和自己国家相同
					if(bSameNation(attacker,bAttacker))
					{
						return NationData.NationRela.NATION_BATTLE_FRIEND;
					}
					return NationData.NationRela.NATION_BATTLE_ENEMY;
				}

				if(bInSameNationByScene(bAttacker))
				{
					return NationData.NationRela.NATION_BATTLE_FRIEND;
				}
				
				if(bSameNation(attacker,bAttacker))
				{
					return NationData.NationRela.NATION_BATTLE_FRIEND;
				}
				return NationData.NationRela.NATION_BATTLE_ENEMY;
				
			// Only the mCamp values are compared here; nation, guild and PK mode play no part.
			case SceneAttackType.SCENE_ATTACK_CAMP:
				//针对匹配副本的阵营结算
				if(GetPlayerCampType(attacker,bAttacker))
				{
					return NationData.NationRela.NATION_BATTLE_FRIEND;
				}
				return NationData.NationRela.NATION_BATTLE_ENEMY;
				
			case SceneAttackType.SCENE_ATTACK_PKMODULE:
				// With different nations, a non-battle NPC target is an enemy. A player target is
				// an enemy only when HijackActivity reports a hijack pairing. Every other target
				// is a friend.
				if(!bSameNation(attacker,bAttacker))
				{
					//怪属于敌方关系
					if(bAttacker is CNpcObject && !CNpcObject.bBattleNpc(bAttacker))
					{
						return NationData.NationRela.NATION_BATTLE_ENEMY;
					}
					else if(bAttacker is CPlayerObject)
                    {
                        //跨服劫镖
                        //是否劫镖关系判断
                        if (HijackActivity.IsHijackEnemy(attacker, bAttacker))
                        {
                            return NationData.NationRela.NATION_BATTLE_ENEMY; 
                        }

						return NationData.NationRela.NATION_BATTLE_FRIEND;						
					}
                    return NationData.NationRela.NATION_BATTLE_FRIEND;
				}
				else
				{
					//判断自己与对方是否在自己国家，双方都开启了pk
					if(bInSameNationByScene(attacker) && attacker.miPK == PKMode.PK && bAttacker.miPK == PKMode.PK)
					{
						// With the same nation, the two become enemies only when the attacker is
						// in its own nation's scene and both sides have PK mode on.
						return NationData.NationRela.NATION_BATTLE_ENEMY;
					}
					return NationData.NationRela.NATION_BATTLE_FRIEND;
				}
				
			case SceneAttackType.SCENE_ATTACK_CAMP_PK:
				// In this mode every NPC target is an enemy, whatever its camp.
				if(bAttacker is CNpcObject)
				{
                    return NationData.NationRela.NATION_BATTLE_ENEMY;
				}
				// && binds tighter than ||, so this means: same camp, or neither side in PK mode,
				// gives friend. A pair from different camps where at least one side has PK on is
				// an enemy.
				if(GetPlayerCampType(attacker,bAttacker) || attacker.miPK != PKMode.PK && bAttacker.miPK != PKMode.PK)
				{
					return NationData.NationRela.NATION_BATTLE_FRIEND;
				}	
				return NationData.NationRela.NATION_BATTLE_ENEMY;

		}	
		// Reached only by an attack type that matches no case, for example a scene value outside
		// 0–8.
		return NationData.NationRela.NONE;
	}
}

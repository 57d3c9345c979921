/*
 * Finds targets and loot for automatic play around the local role, ObjectManager.mRole. Candidates
 * come from SkillDetermination.GetAllLiveAndExceptSelf and are narrowed in stages:
 * SearchCanAttackList keeps enemies outside safe areas whose CantBeAttack flag is true,
 * SearchCanAttackListType keeps one object type, and SearchCanDirectlyAttackListType keeps those
 * CanAttack accepts. The FindTarget overloads confirm the caller's target or pick a new one from
 * that list. FindDropItem picks the nearest drop it can collect, and GetTargetPosition gives a
 * place to move toward. Distances are 2D and often measured to the point TryMove says the role can
 * reach.
 */
using UnityEngine;
using System.Collections.Generic;
using SysUtils;
public class HangUpFinding {
	/// <summary>
	/// Read once in the constructor, with 3 passed to FloatParse as the fallback value.
	/// </summary>
	private float pickUpDistance = 0;	//拾取物体距离

	public HangUpFinding()
	{
		pickUpDistance = UtilTools.FloatParse(GameConfigManager.GetConfigDataById("ItemPickupDistance"),3f);
	}

    /// <summary>
    /// 目标是否存在
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private bool Exist(CGameObject obj)
    {
        // Both the passed instance and the one registered in ObjectManager.mObjects under its
        // ident must have a dynamic unit and not be dead. An object already removed from mObjects
        // fails the check.
        if (obj == null || obj.mDynamicUnit == null)
        {
            return false;
        }

        if (obj.mDead == 1)
        {
            return false;
        }

        CGameObject targetOri = null;
        if (ObjectManager.mObjects.TryGetValue(obj.mstrIdent, out targetOri))
        {
            if (targetOri == null || targetOri.mDynamicUnit == null)
            {
                return false;
            }
            if (targetOri.mDead == 1)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Measures from the target to the point the role can reach toward it, so a blocked path counts
    /// the gap left over. For example, with the reachable point 1.5 from the target and
    /// attackDistance 2, the result is true.
    /// </summary>
    private bool CanAttack(CGameObject targetObj, float attackDistance)
    {
        if (ObjectManager.mRole == null)
        {
            return false;
        }
        if (targetObj == null)
        {
            return false;
        }
        if (targetObj.mDynamicUnit == null || targetObj.mDynamicUnit.ins == null)
        {
            return false;
        }
        bool canMove = false;
        Vector3 tryPosition = ObjectManager.mRole.mDynamicUnit.TryMove(targetObj.Position, out canMove, true);
        if (MathUtils.Distance2D(targetObj.Position, tryPosition) <= attackDistance)//attackDistance 如果自动战斗的搜寻距离，有些近战技能无法施放
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a new list on each call, empty when there is no role.
    /// </summary>
    private List<CGameObject> SearchCanAttackList()
    {
        List<CGameObject> retList = new List<CGameObject>();
        if (ObjectManager.mRole == null)
        {
            return retList;
        }
        List<CGameObject>  allList = SkillDetermination.GetAllLiveAndExceptSelf();
        int lenAll = allList.Count;
        for (int j = 0; j < lenAll; j++)
        {
            if (allList[j] == null)
            {
                continue;
            }
            //判断对方的阵营
            if (ObjectManager.mRole.GetRelationShip( allList[j]) != NationData.NationRela.NATION_BATTLE_ENEMY)
            {
                continue;
            }
            //判断安全区
            if (ObjectManager.mRole.CheckSafeArea(allList[j].Position))
            {
                continue;
            }
            //无法选中
            if (allList[j].CantBeAttack == false)
            {
                continue;
            }
            retList.Add(allList[j]);
        }
        return retList;
    }
    /// <summary>
    /// Keeps only candidates whose miType equals type.
    /// </summary>
    private List<CGameObject> SearchCanAttackListType(CGameObject.OBJECT_TYPES_ENUM type)
    {
        List<CGameObject> totalList = SearchCanAttackList();
        List<CGameObject> retList = new List<CGameObject>();
        int lenTotal = totalList.Count;
        for (int j = 0; j < lenTotal; j++)
        {
            if (totalList[j] == null)
            {
                continue;
            }
            if (type != totalList[j].miType)
            {
                continue;
            }
            else
            {
                retList.Add(totalList[j]);
            }
        }
        return retList;
    }
    /// <summary>
    /// Keeps only candidates that CanAttack accepts within distance.
    /// </summary>
    private List<CGameObject> SearchCanDirectlyAttackListType(CGameObject.OBJECT_TYPES_ENUM type, float distance)
    {
        List<CGameObject> totalList = SearchCanAttackListType(type);
        List<CGameObject> retList = new List<CGameObject>();
        int lenTotal = totalList.Count;
        for (int j = 0; j < lenTotal; j++)
        {
            if (totalList[j] == null)
            {
                continue;
            }
            if (!CanAttack(totalList[j], distance))
            {
                continue;
            }
            else
            {
                retList.Add(totalList[j]);
            }
        }
        return retList;
    }
    /// <summary>
    /// 寻找查找最近的 可攻击的对象
    /// </summary>
    /// <param name="outsightDistance">超出该值,放弃目标</param>
    /// <param name="searchDistance">寻找目标的最大距离</param>
    /// <param name="attackDistance">可攻击距离</param>
    /// <param name="type">目标类型</param>
    /// <param name="target">当前目标（对象）</param>
    /// <returns>0:当前目标可攻击，1：已找到新目标，-1：无任何可用目标</returns>
    public int FindTarget(float outsightDistance, float searchDistance, float attackDistance, CGameObject.OBJECT_TYPES_ENUM type, ref CGameObject target)
    {
        // Returns -1 without a role. When the current target fails a distance or reach check, it
        // is set to null before recursing, so the recursive call goes straight to the search
        // branch and the recursion never goes deeper than one level.
        if (ObjectManager.mRole == null)
        {
            return -1;
        }
        if (Exist(target))
        {
            // This check uses the straight distance from the role to the target. The following
            // check uses the distance from the role to the reachable point.
            if (MathUtils.Distance2D(ObjectManager.mRole.Position, target.Position) > outsightDistance)
            {
                //超出最大距离
                target = null;                
                return FindTarget(outsightDistance, searchDistance, attackDistance, type, ref target);
            }
            bool canMove = false;
            Vector3 tryPosition = ObjectManager.mRole.mDynamicUnit.TryMove(target.Position, out canMove, true);
            float dist = MathUtils.Distance2D(ObjectManager.mRole.Position, tryPosition);
            if (dist > attackDistance)
            {
                //超出最近可攻击距离，放弃目标
                target = null;
                return FindTarget(outsightDistance, searchDistance, attackDistance, type, ref target);
            }

            if (CanAttack(target, attackDistance))
            {
                return 0;//可最近攻击
            }
            else
            {
                target = null;
                return FindTarget(outsightDistance, searchDistance, attackDistance, type, ref target);
            }
        }
        else//寻找目标
        {
            target = null;
            List<CGameObject> directList = SearchCanDirectlyAttackListType(type, attackDistance);
            int lenTotal = directList.Count;
            if (lenTotal <= 0)
            {
                return -1;
            }
            // Starting at searchDistance means only candidates strictly closer than that can be
            // chosen. For example, with searchDistance 10, reachable distances 4 and 7 pick the 4;
            // a single candidate at 12 leaves target null and returns -1.
            float minDistance = searchDistance;
            bool canMove = false;
            for (int j = 0; j < lenTotal; j++)
            {
                //距离
                Vector3 tryPosition = ObjectManager.mRole.mDynamicUnit.TryMove(directList[j].Position, out canMove, true);
                float dist = MathUtils.Distance2D(ObjectManager.mRole.Position, tryPosition);
                if (dist < minDistance)
                {
                    minDistance = dist;
                    target = directList[j];
                }
            }
            // Returns 1 only if the chosen target still passes Exist.
            if (Exist(target))
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }
    /// <summary>
    /// 寻找目标 用于直接攻击目标，可以超过安全区域
    /// </summary>
    public int FindTarget(float attackDistance, CGameObject.OBJECT_TYPES_ENUM type, ref CGameObject target)
    {
        // This overload has no give-up distance and no TryMove check on the current target. A
        // target within attackDistance in straight 2D distance is kept with 0.
        if (ObjectManager.mRole == null)
        {
            return -1;
        }
        if (Exist(target))
        {
            if (MathUtils.Distance2D(ObjectManager.mRole.Position, target.Position) <= attackDistance)
            {
                return 0;
            }
            else
            {
                target = null;
                return FindTarget(attackDistance, type, ref target);
            }
        }
        else
        {   
        //寻找目标            
            target = null;
            List<CGameObject> directList = SearchCanDirectlyAttackListType(type, attackDistance);
            int lenTotal = directList.Count;
            if (lenTotal <= 0)
            {
                return -1;
            }
            // Takes the first candidate in list order that lies within attackDistance and exists,
            // not the nearest one. It returns -1 if none qualifies.
            for (int j = 0; j < lenTotal; j++)
            {
                //超攻击距离
                float dist = MathUtils.Distance2D(ObjectManager.mRole.Position, directList[j].Position);
                if (dist <= attackDistance)
                {
                    target = directList[j];
                    if(Exist(target))
                    {
                        return 1;
                    }
                }
            }
          //未寻到目标  
            return -1;
        }
    }

    /// <summary>
    /// 寻找掉落的物品（同时对超重包裹进行过滤）
    /// </summary>
    /// <param name="searchDistance"></param>
    /// <returns></returns>
    public ItemPickUp FindDropItem(float searchDistance)
    {
        // Returns null with no role or dynamic unit, or with an empty drop list.
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDynamicUnit == null)
        {
            return null;
        }
        if (ItemPickUp.StaticList == null)
        {
            return null;
        }
        int len = ItemPickUp.StaticList.Count;
        if (len <= 0)
        {
            return null;
        }
        ItemPickUp targetItem = null;
        bool canMove = false;
            
        for (int i = 0; i < len; i++)
        {
            ItemPickUp item = ItemPickUp.StaticList[i];
            // Drops that are still delayed or have no pickup data are skipped.
            if (item == null || item.mfDelayPickup > 0 || item.mPickUpData == null)
            {
                continue;
            }
            // Money is taken when the reachable point lies within pickUpDistance of the drop.
            // searchDistance then shrinks to each better distance, so the nearest qualifying drop
            // wins.
            if (item.mPickUpData.bMoney)
            {
                Vector3 tryPosition = ObjectManager.mRole.mDynamicUnit.TryMove(item.transform.position, out canMove, true);
                if (MathUtils.Distance2DLessEqual(tryPosition, item.transform.position, pickUpDistance))
                {
                    float dist = MathUtils.Distance2D(ObjectManager.mRole.Position, tryPosition);
                    if (dist < searchDistance)
                    {
                        searchDistance = dist;
                        targetItem = item;
                    }
                }                
            }
            else
            {
                // Items without item info cannot be matched to a bag type.
                if (item.mPickUpData.iInfo == null)
                {
                    continue;
                }
                // Other items need the bag for their script type with FreePackBoxCount above 0.
                // Otherwise they are skipped with a warning, which keeps the role away from items
                // it cannot store.
                PackageItemData packBox = PackageDataManager.Instance.GetPackageItemDataByType(item.mPickUpData.iInfo.strScript);
                if (packBox != null && item.mPickUpData.iInfo != null)
                {   
                    if (packBox.FreePackBoxCount > 0)
                    {
                        Vector3 tryPosition = ObjectManager.mRole.mDynamicUnit.TryMove(item.transform.position, out canMove, true);
                        if (MathUtils.Distance2DLessEqual(tryPosition, item.transform.position, pickUpDistance))
                        {
                            float dist = MathUtils.Distance2D(ObjectManager.mRole.Position, tryPosition);
                            if (dist < searchDistance)
                            {
                                searchDistance = dist;
                                targetItem = item;
                            }
                        }
                    }
                    else
                    {
                        LogSystem.LogWarning("FindDropItem PackageDataManager FreePackBoxCount <= 0,type:" + item.mPickUpData.iInfo.strScript);
                    }
                }
                else
                {
                    LogSystem.LogWarning("FindDropItem PackageDataManager GetPackageItemDataByType failed,type:" + item.mPickUpData.iInfo.strScript);
                }
            }
        }
        return targetItem;
    }

    public Vector3 GetTargetPosition(float searchDistance, CGameObject.OBJECT_TYPES_ENUM type)
    {
        // Stays GuideManager.Vector3NULL when there is no role or no candidate of this type.
        Vector3 retTarget = GuideManager.Vector3NULL;
        if (ObjectManager.mRole == null)
        {
            return retTarget;
        }
        List<CGameObject> totalList  = SearchCanAttackListType(type);
        int lenTotal = totalList.Count;
        if (lenTotal > 0)
        {
            float minDistance = searchDistance;
            // The first candidate's position is the fallback even when it is beyond
            // searchDistance. For example, with searchDistance 10 and candidates at 15 and 20, the
            // position at 15 is returned because neither is closer than 10.
            retTarget = totalList[0].Position;//记录
            for (int j = 0; j < lenTotal; j++)
            {
                if (totalList[j] == null)
                {
                    continue;
                }
                float dist = MathUtils.Distance2D(ObjectManager.mRole.Position, totalList[j].Position);
                if (dist < minDistance)
                {
                    minDistance = dist;
                    retTarget = totalList[j].Position;
                }
            }
        }
        return retTarget;
    }
}

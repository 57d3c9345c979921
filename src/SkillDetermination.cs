/*
 * Chooses targets for the local role's attacks and heals by passing the objects held by
 * ObjectManager through a chain of filters. Most finders start from GetAllLiveAndExceptSelf. They
 * narrow the list by protection level, type, camp or PK state and a range check, then pick one
 * object by smallest facing angle, shortest distance or lowest HP. Every filter and picker
 * measures from ObjectManager.mRole, and most return null or an empty list when it is missing.
 * FindCanAttackObj tries several finders in priority order. The RegionMode variants add a
 * sub-region filter before the final pick.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillDetermination
{
    /// <summary>
    /// Level cap for protected players: a player at or below this level is rejected by
    /// CheckObjCanAtk, FindTarget1, FindTarget3, ExceptProtectionRating and GetJoyTarget. It is
    /// read from config once, when the class is first used.
    /// </summary>
    public static int PlayersProtectionRating = UtilTools.IntParse(GameConfigManager.GetConfigDataById("PlayersProtectionRating"), 0);

    //牧师查询要治疗目标
    public static CGameObject FindCanCureObj(float distance)
    {
        // Candidates are living objects with a NATION_BATTLE_FRIEND relation that are in range,
        // and the one with the lowest mHp wins. No protection-level filter is applied, so
        // low-level friendly players can be picked. Returns null when nothing qualifies.
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();
        objList_1 = GetTarsWithCamp(objList_1, NationData.NationRela.NATION_BATTLE_FRIEND);
        objList_1 = GetTarsByDistance(objList_1, distance);
        return GetTarByMinHP(objList_1);
    }

    //检测目标是否可以被攻击
    public static bool CheckObjCanAtk(CGameObject bObj, NationData.NationRela rela, float distance)
    {
        // Runs the cheap rejections first: missing objects, a dead target, CantBeAttack false, a
        // protected player. Then come range, NPC exclusion and finally the relation test. Each
        // failed check returns false at once.
        CRoleObject roleObj = ObjectManager.mRole;

        if (roleObj == null || bObj == null)
        {
            return false;
        }

        //死亡判断
        if (bObj.mDead == 1)
        {
            return false;
        }

        //不可攻击检测
        if (!bObj.CantBeAttack)
        {
            // Only objects whose CantBeAttack flag is true go on; GetAllLiveAndExceptSelf applies
            // the same test.
            return false;
        }

        if (bObj.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
        {
            if (bObj.mLevel <= PlayersProtectionRating)
            {
                return false;
            }
        }

        // The allowed range is the caller's distance plus the FollowUpDist config value, which is
        // re-read on every call. For example, distance 5 with FollowUpDist 2 accepts targets up to
        // 7 units away.
        float newDis = UtilTools.IntParse(GameConfigManager.GetConfigDataById("FollowUpDist"), 0);
        newDis += distance;

        //距离判断
        if (!MathUtils.Distance2DLessEqual(roleObj.Position, bObj.Position, newDis))
        {
            return false;
        }

        //目标为非战斗NPC时 跳过
        if (!roleObj.mbCantAttackNpc)
        {
            // When mbCantAttackNpc is false, objects flagged by bIsNpcExcludeBatter are rejected;
            // when it is true they are allowed through.
            if (CNpcObject.bIsNpcExcludeBatter(bObj))
            {
                return false;
            }
        }

        //阵营
        if (roleObj.mCamp != 0)
        {
            // With a nonzero own camp, the camp comparison alone decides and CheckIsEnemy is never
            // reached. Asking for friends requires the same camp, and any other relation requires
            // a different camp.
            if (rela == NationData.NationRela.NATION_BATTLE_FRIEND)
            {
                return bObj.mCamp == roleObj.mCamp;
            }
            else
            {
                return bObj.mCamp != roleObj.mCamp;
            }
        }
        else
        {
            //阵营为0时 检测是否是pk和内网站
            if (roleObj.miPK == PKMode.PK && bObj.miPK == roleObj.miPK && bObj.Nation == roleObj.Nation)
            {
                // With camp 0, if both sides are in PK mode and share a nation, the target
                // qualifies for any requested relation except friend.
                return rela != NationData.NationRela.NATION_BATTLE_FRIEND;
            }
        }
        //敌我
        if (CheckIsEnemy(bObj) != rela)
        {
            return false;
        }

        // Reached only with camp 0 and no PK match, when the requested relation equals what
        // GetRelationShip reports.
        return true;
    }

    /// <summary>
    /// 寻找可攻击目标
    /// </summary>
    /// <param name="distance"></param>
    /// <returns></returns>
    public static CGameObject FindCanAttackObj(float distance)
    {
        // Tries the finders in priority order and returns the first hit. The order is: the hate
        // target if it is a player in range, then the enemy player nearest the facing direction,
        // then the hate target of any type, then the nearest enemy of any type.
        CGameObject mySelf = ObjectManager.mRole;
        if (mySelf == null)
        {
            return null;
        }

        CGameObject resTarget = null;
        resTarget = FindTarget1(distance);
        if (resTarget != null)
        {
            return resTarget;
        }

        resTarget = FindTarget2(distance);
        if (resTarget != null)
        {
            return resTarget;
        }

        resTarget = FindTarget3(distance);
        if (resTarget != null)
        {
            return resTarget;
        }

        resTarget = FindTarget5(distance);
        if (resTarget != null)
        {
            return resTarget;
        }

        return null;
    }

    public static CGameObject FindCanAttackObj2(float distance)
    {
        //搜索范围内全部非自己的存活对象
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();

        // Protected players are removed before the camp and range filters, and the survivor
        // closest to the facing direction is returned. Passing 360 as the starting angle lets any
        // angle qualify, because Vector3.Angle never exceeds 180.
        objList_1 = ExceptProtectionRating(objList_1);

        //距离范围内的敌方
        objList_1 = GetTarsWithCamp(objList_1, NationData.NationRela.NATION_BATTLE_ENEMY);

        //距离判断
        objList_1 = GetTarsByDistance(objList_1, distance);

        //角度最小的
        return GetTarByMinimumAngle(objList_1, 360);
    }

    /// <summary>
    /// 得到范围内的敌人
    /// </summary>
    /// <returns>敌人list</returns>
    public static List<CGameObject> GetEnemyList()
    {
        //搜索范围内全部非自己的存活对象
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();

        // No range or protection-level filter is applied here, so every living, attackable enemy
        // known to ObjectManager is returned.
        return GetTarsWithCamp(objList_1, NationData.NationRela.NATION_BATTLE_ENEMY);
    }

    public static CGameObject FindCanAttackObjByCamp(float distance, int iCamp)
    {
        //搜索范围内全部非自己的存活对象
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();

        // Uses the int overload of GetTarsWithCamp: objects with a positive camp different from
        // iCamp pass, whatever their nation relation.
        objList_1 = ExceptProtectionRating(objList_1);

        //距离范围内的敌方
        objList_1 = GetTarsWithCamp(objList_1, iCamp);

        //距离判断
        objList_1 = GetTarsByDistance(objList_1, distance);

        //角度最小的
        return GetTarByMinimumAngle(objList_1, 360);
    }

    public static CGameObject FindCanAttackObjByPK(float distance, NationData.NationRela rela)
    {
        //搜索范围内全部非自己的存活对象
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();
        
        // A target passes the PK filter if it is in PK mode or if its relation equals rela. Either
        // condition is enough, so a PK-mode object counts even when rela is friend.
        objList_1 = ExceptProtectionRating(objList_1);

        //距离范围内的敌方
        objList_1 = GetTarsWithPKAndNation(objList_1,rela);

        //距离判断
        objList_1 = GetTarsByDistance(objList_1, distance);

        //角度最小的
        return GetTarByMinimumAngle(objList_1, 360);
    }

    public static CGameObject FindCanAttackObj3(float distance)
    {
        //搜索范围内全部非自己的存活对象
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();

        // Same candidates as FindCanAttackObj2, but picks the nearest one instead of the one
        // closest to the facing direction.
        objList_1 = ExceptProtectionRating(objList_1);

        //距离范围内的敌方
        objList_1 = GetTarsWithCamp(objList_1, NationData.NationRela.NATION_BATTLE_ENEMY);

        //距离判断
        objList_1 = GetTarsByDistance(objList_1, distance);

        //距离最近的
        return GetTarByShortestDistance(objList_1);

    }

    #region 镇魂碑

    /// <summary>
    /// 查询范围内周围目标指定角度（角度只允许为1半边）
    /// </summary>
    /// <returns></returns>
    public static List<CGameObject> FindObjectsByAngle(List<CGameObject> listGo, int iAngle)
    {
        // Keeps objects within iAngle degrees of the role's forward on either side, since
        // Vector3.Angle is unsigned (0 to 180). For example, iAngle 60 keeps a 120 degree cone.
        // Returns null rather than an empty list when there is no role.
        CRoleObject bObj = ObjectManager.mRole;
        if (bObj == null)
        {
            return null;
        }
        List<CGameObject> list = new List<CGameObject>();
        for (int i = 0; i < listGo.Count; i++)
        {
            CGameObject otherObj = listGo[i];
            if (otherObj == null)
            {
                continue;
            }
            // The offset includes the Y difference, so height counts toward the measured angle.
            if (Vector3.Angle(bObj.Forward, otherObj.Position - bObj.Position) <= iAngle)
            {
                list.Add(otherObj);
            }
        }
        return list;
    }

    #endregion

    #region 技能索敌方式

    /// <summary>
    /// 寻找目标1
    /// </summary>
    /// <param name="distance"></param>
    /// <returns></returns>
    public static CGameObject FindTarget1(float distance)
    {
        //表现索敌目标
        CRoleObject roleObj = ObjectManager.mRole;
        // Resolves the role's current hate target from its string id. Returns it only if it is
        // alive, a player above the protection level and within distance; a hate target that is
        // not a player gives null here.
        if (roleObj == null)
        {
            return null;
        }

        if (string.IsNullOrEmpty(roleObj.mCurHateTarget))
        {
            return null;
        }
        SysUtils.ObjectID id = SysUtils.ObjectID.FromString(roleObj.mCurHateTarget);

        CGameObject hateTarget = ObjectManager.FindObject(id);

        if (hateTarget == null || hateTarget.mDead == 1)
        {
            return null;
        }

        CGameObject resTarget = null;
        if (hateTarget != null)
        {
            if (hateTarget.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                if (hateTarget.mLevel <= PlayersProtectionRating)
                {
                    return null;
                }
                if (MathUtils.Distance2DLessEqual(roleObj.Position, hateTarget.Position, distance))
                {
                    resTarget = hateTarget;
                }
            }
        }

        return resTarget;
    }

    /// <summary>
    /// 寻找目标2
    /// </summary> 
    /// <returns></returns>
    public static CGameObject FindTarget2(float distance)
    {
        //搜索范围内全部非自己的存活对象
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();

        // Restricts candidates to enemy players in range and returns the one closest to the role's
        // facing direction.
        objList_1 = ExceptProtectionRating(objList_1);

        //玩家
        objList_1 = GetTarsWithType(objList_1, CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER);

        //距离范围内的敌方
        objList_1 = GetTarsWithCamp(objList_1, NationData.NationRela.NATION_BATTLE_ENEMY);

        //距离判断
        objList_1 = GetTarsByDistance(objList_1, distance);

        //角度最小的
        return GetTarByMinimumAngle(objList_1, 360);
    }


    /// <summary>
    /// 寻找目标3 
    /// </summary> 
    /// <returns></returns>
    public static CGameObject FindTarget3(float distance)
    {
        //表现索敌目标
        CRoleObject roleObj = ObjectManager.mRole;
        // Same as FindTarget1, except that a hate target of any type is accepted; the
        // protection-level check applies only to players.
        if (roleObj == null)
        {
            return null;
        }

        if (string.IsNullOrEmpty(roleObj.mCurHateTarget))
        {
            return null;
        }
        SysUtils.ObjectID id = SysUtils.ObjectID.FromString(roleObj.mCurHateTarget);

        CGameObject hateTarget = ObjectManager.FindObject(id);

        if (hateTarget == null || hateTarget.mDead == 1)
        {
            return null;
        }

        CGameObject resTarget = null;
        if (hateTarget != null)
        {
            if (hateTarget.miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                if (hateTarget.mLevel <= PlayersProtectionRating)
                {
                    return null;
                }
            }
            if(MathUtils.Distance2DLessEqual(roleObj.Position, hateTarget.Position, distance))
            {
                resTarget = hateTarget;
            }
        }

        return resTarget;
    }


    /// <summary>
    /// 寻找目标4 【寻敌选最近距离时角度满足】
    /// </summary>
    /// <returns></returns>
    public static CGameObject FindTarget4(float distance)
    {
        //搜索范围内全部非自己的存活对象
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();

        // Same pipeline as FindCanAttackObj2: enemies above the protection level, in range,
        // smallest facing angle.
        objList_1 = ExceptProtectionRating(objList_1);

        //距离范围内的敌方
        objList_1 = GetTarsWithCamp(objList_1, NationData.NationRela.NATION_BATTLE_ENEMY);

        //距离判断
        objList_1 = GetTarsByDistance(objList_1, distance);

        //角度最小的
        return GetTarByMinimumAngle(objList_1, 360);

    }



    /// <summary>
    /// 寻找目标5 【最近距离】
    /// </summary>
    /// <returns></returns>
    public static CGameObject FindTarget5(float distance)
    {
        //搜索范围内全部非自己的存活对象
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();

        // Any enemy type in range. Ties in distance keep the object that comes first in
        // ObjectManager's enumeration order.
        objList_1 = ExceptProtectionRating(objList_1);

        //距离范围内的敌方
        objList_1 = GetTarsWithCamp(objList_1, NationData.NationRela.NATION_BATTLE_ENEMY);

        //距离判断
        objList_1 = GetTarsByDistance(objList_1, distance);

        return GetTarByShortestDistance(objList_1); ;
    }
    #endregion

    #region 基础筛选

    /// <summary>
    /// 筛选指定距离内的目标
    /// </summary>
    /// <param name="list"></param>
    /// <param name="distance"></param>
    /// <returns></returns>
    public static List<CGameObject> GetTarsByDistance(List<CGameObject> list, float distance)
    {
        // A null input or a missing role yields an empty list. The range test uses x and z only,
        // so height is ignored. When mbCantAttackNpc is false this filter also drops objects
        // excluded by bIsNpcExcludeBatter.
        List<CGameObject> tempList = new List<CGameObject>();

        if (list == null)
        {
            return tempList;
        }

        CRoleObject roleObj = ObjectManager.mRole;
        bool bHave = (null != roleObj);
        if (bHave)
        {
            Vector3 vPostion = roleObj.Position;

            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                if (list[i] == null)
                {
                    continue;
                }
                if (!roleObj.mbCantAttackNpc)
                {
                    if (CNpcObject.bIsNpcExcludeBatter(list[i]))
                    {
                        continue;
                    }
                }

                Vector3 tempPos = list[i].Position;
                if (MathUtils.Distance2DLessEqual(tempPos.x, tempPos.z, vPostion.x, vPostion.z, distance))
                {
                    tempList.Add(list[i]);
                }
            }
        }

        return tempList;
    }

    /// <summary>
    /// 筛选保护等级之上的玩家目标
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static List<CGameObject> ExceptProtectionRating(List<CGameObject> list)
    {
        List<CGameObject> tempList = new List<CGameObject>();

        if (list == null)
        {
            return tempList;
        }

        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            if (list[i] == null)
            {
                continue;
            }

            // Objects that are not players always pass; a player passes only if its level is above
            // PlayersProtectionRating. For example, with a rating of 30 a level-30 player is
            // dropped and a level-31 player is kept.
            if (list[i].miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER && list[i].mLevel > PlayersProtectionRating ||
                list[i].miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
                tempList.Add(list[i]);
        }

        return tempList;
    }

    /// <summary>
    /// 筛选指定类型的游戏对象
    /// </summary>
    /// <param name="list"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static List<CGameObject> GetTarsWithType(List<CGameObject> list, CGameObject.OBJECT_TYPES_ENUM type)
    {
        List<CGameObject> tempList = new List<CGameObject>();

        if (list == null)
        {
            return tempList;
        }

        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            if (list[i] == null)
            {
                continue;
            }

            // Dead objects are dropped too, so this filter also checks that each object is alive.
            if (list[i].miType == type && list[i].mDead == 0)
            {
                tempList.Add(list[i]);
            }
        }

        return tempList;
    }

    /// <summary>
    /// 获取所有存活的游戏对象并且排除自身
    /// </summary>
    /// <returns></returns>
    public static List<CGameObject> GetAllLiveAndExceptSelf()
    {
        // Starting pool for most finders: every non-null object with CantBeAttack true and mDead
        // 0. Players that are CRoleObject instances are skipped, which is how the local role is
        // left out; objects that are not players are not subject to that test.
        List<CGameObject> objList = new List<CGameObject>();
        Dictionary<SysUtils.ObjectID, CGameObject> objDict = ObjectManager.mObjects;
        foreach (CGameObject obj in objDict.Values)
        {
            if (obj == null)
            {
                continue;
            }

            if (!obj.CantBeAttack)
            {
                continue;
            }

            if (obj.miType != CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                //是NPC 活着
                if (obj.mDead == 0)
                {
                    objList.Add(obj);
                }
            }
            else
            {
                //是角色 活着 不是自己
                if (!(obj is CRoleObject) && obj.mDead == 0)
                {
                    objList.Add(obj);
                }
            }
        }
        return objList;
    }

    /// <summary>
    /// 阵营筛选
    /// </summary>
    /// <param name="list"></param>
    /// <param name="rela"></param>
    /// <returns></returns>
    public static List<CGameObject> GetTarsWithCamp(List<CGameObject> list, NationData.NationRela rela)
    {
        List<CGameObject> templist = new List<CGameObject>();
        // The relation comes from CampManager.GetNationRelaByScene, not from GetRelationShip as in
        // CheckIsEnemy. Null and dead entries are dropped, and a missing role gives an empty list.
        CRoleObject roleObj = ObjectManager.mRole;
        if (roleObj == null)
        {
            return templist;
        }
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            CGameObject obj = list[i];
            if (obj != null && obj.mDead == 0)
            {
                if (CampManager.GetNationRelaByScene(roleObj, obj) == rela)
                    templist.Add(list[i]);
            }
        }
        return templist;
    }

    public static List<CGameObject> GetTarsWithCamp(List<CGameObject> list, int iCamp)
    {
        List<CGameObject> templist = new List<CGameObject>();
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            CGameObject obj = list[i];
            if (obj != null && obj.mDead == 0)
            {
                // Objects with a camp of 0 or less never pass, nor do those in iCamp. For example,
                // iCamp 1 keeps camps 2 and 3 but not 0 or 1.
                if (iCamp != obj.mCamp && obj.mCamp > 0)
                    templist.Add(list[i]);
            }
        }

        return templist;
    }

    public static List<CGameObject> GetTarsWithPK(List<CGameObject> list)
    {
        List<CGameObject> templist = new List<CGameObject>();
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            CGameObject obj = list[i];
            if (obj != null && obj.mDead == 0)
            {
                // Keeps living objects whose PK mode is PK, whatever their relation.
                if (PKMode.PK == obj.miPK)
                    templist.Add(list[i]);
            }
        }

        return templist;
    }

    public static List<CGameObject> GetTarsWithPKAndNation(List<CGameObject> list, NationData.NationRela rela)
    {
        List<CGameObject> templist = new List<CGameObject>();
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            CGameObject obj = list[i];
            if (obj != null && obj.mDead == 0)
            {
                // Either condition is enough, so a PK-mode object passes regardless of its
                // relation.
                if (PKMode.PK == obj.miPK || CheckIsEnemy(obj) == rela )
                {
                    templist.Add(list[i]);
                }
            }
        }

        return templist;
    }

    #endregion

    #region 筛选目标方式

    /// <summary>
    /// 获取列表中最近的目标
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static CGameObject GetTarByShortestDistance(List<CGameObject> list)
    {
        if (ObjectManager.mRole == null)
        {
            return null;
        }

        CGameObject resTarget = null;

        Vector3 position = ObjectManager.mRole.Position;
        // Starting at float.MaxValue means the first entry always wins, and after that only a
        // strictly shorter distance replaces it. Ties keep the earlier entry, and an empty list
        // gives null.
        float lastDistance = float.MaxValue;
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            Vector3 targetPosition = list[i].Position;
            float temp = MathUtils.Distance2D(position.x, position.z, targetPosition.x, targetPosition.z);
            if (lastDistance > temp)
            {
                resTarget = list[i];
                lastDistance = temp;
            }
        }

        return resTarget;
    }

    /// <summary>
    /// 获取角度最小的目标
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static CGameObject GetTarByMinimumAngle(List<CGameObject> list, float MinAngle)
    {
        CGameObject mySelf = ObjectManager.mRole;

        if (mySelf == null)
        {
            return null;
        }

        if (list == null)
        {
            return null;
        }

        CGameObject sObject = null;
        // MinAngle is the starting threshold: only objects strictly below it can be picked, and
        // each pick lowers the threshold. For example, angles 40, 25, 25 pick the second object.
        float tempAngle = MinAngle;

        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            if (list[i] == null)
            {
                continue;
            }

            if (list[i].mDead == 1)
            {
                continue;
            }

            Vector3 v = list[i].Position - mySelf.Position;
            float angle = Vector3.Angle(mySelf.Forward, v);

            if (tempAngle <= angle)
            {
                continue;
            }
            sObject = list[i];
            tempAngle = angle;
        }
        return sObject;
    }

    /// <summary>
    /// 血量最低
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static CGameObject GetTarByMinHP(List<CGameObject> list)
    {
        if (list == null)
        {
            return null;
        }
        CGameObject resTarObj = null;
        // Tracks the lowest mHp with a strict less-than, so among equal HP the first living entry
        // wins. Dead entries are skipped, and an empty list gives null.
        long minHP = long.MaxValue;
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            if (list[i].mDead == 1)
            {
                continue;
            }
            if (list[i].mHp < minHP)
            {
                resTarObj = list[i];
                minHP = list[i].mHp;
            }
        }
        return resTarObj;
    }
    #endregion

    #region 攻击敌我检测
    public static NationData.NationRela CheckIsEnemy(CGameObject bObj)
    {
        // Delegates to the role's GetRelationShip and reports NONE when there is no role, so
        // callers asking for friend or enemy get no match.
        CRoleObject roleObj = ObjectManager.mRole;
        if(roleObj != null)
        {
            return roleObj.GetRelationShip(bObj);
        }
        return NationData.NationRela.NONE;
    }

    /// <summary>
    /// 获取摇杆方向的一个技能目标
    /// </summary>
    /// <param name="distance">距离</param>
    /// <param name="cg">返回的对象</param>
    /// <returns></returns>
    public static bool GetJoyTarget(float distance, ref CGameObject cg)
    {
        // Returns false and leaves cg untouched on any missing prerequisite: no role, a Tolerance
        // config of 0, no role control, no main camera, or a joystick angle of -1. It also returns
        // false when no enemy is in range.
        CRoleObject mySelf = ObjectManager.mRole;
        if (mySelf == null)
        {
            return false;
        }
        //公差角度
        int tolerance = UtilTools.IntParse(GameConfigManager.GetConfigDataById("Tolerance"), 0);
        if (tolerance == 0)
        {
            return false;
        }

        //获取摇杆的方向
        if (mySelf.mRoleControl == null)
        {
            return false;
        }

        if (Camera.main == null)
        {
            return false;
        }

        float joyAngle = mySelf.mRoleControl.GetJoyAngle();
        if (joyAngle == -1)
        {
            return false;
        }

        List<CGameObject> objList = SkillDetermination.GetAllLiveAndExceptSelf();
        objList = SkillDetermination.GetTarsByDistance(objList, distance);
        objList = SkillDetermination.GetTarsWithCamp(objList, NationData.NationRela.NATION_BATTLE_ENEMY);
        if (objList == null || objList.Count == 0)
        {
            return false;
        }

        Quaternion qu = Quaternion.Euler(0, -joyAngle, 0);

        // The aim direction is the camera's left vector turned about Y by the negated joystick
        // angle.
        Vector3 joyDir = qu * -Camera.main.transform.right;
        for (int i = 0, imax = objList.Count; i < imax; ++i)
        {
            if (objList[i] == null)
            {
                continue;
            }

            // No ExceptProtectionRating pass is made above, so protected players are skipped here
            // instead.
            if (objList[i].miType == CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                if (objList[i].mLevel <= PlayersProtectionRating)
                {
                    continue;
                }
            }

            Vector3 dir = objList[i].Position - mySelf.Position;
            // The first candidate within tolerance degrees of the aim wins, in list order rather
            // than by smallest angle. For example, with tolerance 30, targets at 25 and then 5
            // degrees return the 25 degree one.
            if (Vector3.Angle(dir, joyDir) < tolerance)
            {
                cg = objList[i];
                return true;
            }
        }
        return false;
    }
    #endregion

    #region RegionMode专用
    public static CGameObject FindCanCureObj_RegionMode(float distance)
    {
        // Same as FindCanCureObj, with the sub-region filter applied before the lowest-HP pick.
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();
        objList_1 = GetTarsWithCamp(objList_1, NationData.NationRela.NATION_BATTLE_FRIEND);
        objList_1 = GetTarsByDistance(objList_1, distance);
        objList_1 = FindInRegion_RegionMode(objList_1);
        return GetTarByMinHP(objList_1);
    }

    public static CGameObject FindCanAttackObj2_RegionMode(float distance)
    {
        //搜索范围内全部非自己的存活对象
        List<CGameObject> objList_1 = GetAllLiveAndExceptSelf();

        // FindCanAttackObj2 plus the sub-region filter, which runs last so only in-region enemies
        // can be picked.
        objList_1 = ExceptProtectionRating(objList_1);

        //距离范围内的敌方
        objList_1 = GetTarsWithCamp(objList_1, NationData.NationRela.NATION_BATTLE_ENEMY);

        //距离判断
        objList_1 = GetTarsByDistance(objList_1, distance);

        //过滤掉不合规的地区

        objList_1 = FindInRegion_RegionMode(objList_1);

        //角度最小的
        return GetTarByMinimumAngle(objList_1, 360);
    }

    public static List<CGameObject> FindInRegion_RegionMode(List<CGameObject> list)
    {
        // Copies each object's x and z into a Vector2 and keeps those that
        // RoleInstance.IsInSubRegion accepts. A null list or a missing role gives an empty list.
        List<CGameObject> res = new List<CGameObject>();
        if (list == null)
            return res;
        
        CRoleObject roleObj = ObjectManager.mRole;
        if (roleObj == null)
            return res;

        for(int i = 0; i < list.Count;i++)
        {
            //寻找当前所在的那个region、
            Vector2 pos = Vector2.zero;
            pos.x = list[i].Position.x;
            pos.y = list[i].Position.z;
            bool bRes = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.IsInSubRegion(pos);
            if (bRes)
            {
                res.Add(list[i]);
            }
        }
        return res;
    }
    #endregion

}

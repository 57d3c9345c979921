/*
 * Read-only accessors over the property store of game objects. Each method takes a CGameObject, or
 * the current role held in ObjectManager.mRole. If the object or its mDataObject is null, it
 * returns a fixed fallback. Otherwise it passes the property name to the matching
 * mDataObject.QueryProp* call through a ref local seeded with that fallback. QueryPropertyInt,
 * QueryPropertyLong, QueryRoleInt and QueryRoleInt64 also return the fallback when the query
 * reports failure. The flag helpers turn an integer property into a bool. No value is cached, so
 * every call reads the store anew.
 */
using UnityEngine;
using SysUtils;

#region CHelper 帮助类

public static class CHelper
{


    /// <summary>
    ///整形
    /// </summary>
    public static int QueryPropertyInt(CGameObject gobj, string name, int iDefault = 0)
    {
        if (gobj == null || gobj.mDataObject == null)
            return iDefault;

        // The ref local starts at the default, and a false return from QueryPropInt also gives the
        // default, so a missing property yields iDefault whatever the callee wrote.
        int iValue = iDefault;
        if (!gobj.mDataObject.QueryPropInt(name, ref iValue))
        {
            return iDefault;
        }

        return iValue;
    }

    /// <summary>
    ///浮点型
    /// </summary>
    public static float QueryPropertyFloat(CGameObject gobj, string name)
    {
        if (gobj == null || gobj.mDataObject == null)
            return 0;

        float fValue = 0;
        // The bool result is not checked here, unlike the int version, so the return is whatever
        // fValue holds after the call, starting from 0.
        gobj.mDataObject.QueryPropFloat(name, ref fValue);

        return fValue;
    }

    /// <summary>
    ///字符串类型
    /// </summary>
    public static string QueryPropertyString(CGameObject gobj, string name)
    {
        if (gobj == null || gobj.mDataObject == null)
            return string.Empty;

        string str = string.Empty;
        gobj.mDataObject.QueryPropString(name, ref str);

        return str;
    }

    /// <summary>
    ///超长字符串类型
    /// </summary>
    public static string QueryPropertyWideString(CGameObject gobj, string name)
    {
        if (gobj == null || gobj.mDataObject == null)
            return string.Empty;

        string str = string.Empty;
        // Reads through QueryPropStringW rather than QueryPropString; QueryRoleName and
        // QueryRoleGuildName use the same call for their properties.
        gobj.mDataObject.QueryPropStringW(name, ref str);
        return str;
    }

    /// <summary>
    ///Ojbect类型
    /// </summary>
    public static ObjectID QueryPropertyObject(CGameObject gobj, string name)
    {
        // ObjectID.zero is both the fallback for a missing object and the seed, so a zero result
        // covers either case.
        if (gobj == null || gobj.mDataObject == null)
            return ObjectID.zero;

        ObjectID objId = ObjectID.zero;
        gobj.mDataObject.QueryPropObject(name, ref objId);

        return objId;
    }

    /// <summary>
    ///长整形类型
    /// </summary>
    public static long QueryPropertyLong(CGameObject gobj, string name, long lDefault = 0)
    {
        if (gobj == null || gobj.mDataObject == null)
            return lDefault;

        long iValue = lDefault;
        // Mirrors QueryPropertyInt through QueryPropInt64: a failed query returns lDefault.
        if (!gobj.mDataObject.QueryPropInt64(name, ref iValue))
        {
            return lDefault;
        }

        return iValue;
    }
    /// <summary>
    /// The QueryRole* methods repeat the null guard on ObjectManager.mRole instead of calling the
    /// QueryProperty* helpers, so each one picks its own fallback value.
    /// </summary>
    public static string QueryRoleString(string propName)
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return string.Empty;

        string value = string.Empty;
        ObjectManager.mRole.mDataObject.QueryPropString(propName, ref value);
        return value;
    }

    public static int QueryRoleInt(string propName, int iDefault = 0)
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return iDefault;

        int iValue = iDefault;
        if (!ObjectManager.mRole.mDataObject.QueryPropInt(propName, ref iValue))
        {
            return iDefault;
        }

        return iValue;
    }

    public static long QueryRoleInt64(string propName, long iDefault = 0)
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return iDefault;

        long lValue = iDefault;
        if (!ObjectManager.mRole.mDataObject.QueryPropInt64(propName, ref lValue))
        {
            return iDefault;
        }

        return lValue;
    }

    public static float QueryRoleFloat(string propName)
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return 0.0f;

        float fValue = 0.0f;
        ObjectManager.mRole.mDataObject.QueryPropFloat(propName, ref fValue);
        return fValue;
    }

    public static string QueryRoleName()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return string.Empty;

        string strValue = string.Empty;
        ObjectManager.mRole.mDataObject.QueryPropStringW("Name", ref strValue);

        return strValue;
    }

    public static string QueryRoleModel()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return string.Empty;

        string strValue = string.Empty;
        ObjectManager.mRole.mDataObject.QueryPropString("Resource", ref strValue);

        return strValue;
    }

    /// <summary>
    /// -1 is both the no-role fallback and the seed, so -1 also remains if the query leaves the
    /// seed untouched; QueryRoleLevel and QueryRoleVipLevel work the same way.
    /// </summary>
    public static int QueryRoleNation()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return -1;

        int nValue = -1;
        ObjectManager.mRole.mDataObject.QueryPropInt("Nation", ref nValue);
        return nValue;
    }

    /// <summary>
    /// Only a value of exactly 1 counts as dead, so 2 or -1 read as false; the CantMove, CantAttack
    /// and CantUseSkill checks below treat any positive value as set.
    /// </summary>
    public static bool QueryRoleDead()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return false;

        int iValue = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("Dead", ref iValue);
        return (iValue == 1);
    }

    public static bool QueryRoleCantMove()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return false;

        int iValue = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("CantMove", ref iValue);
        return (iValue > 0);
    }

    public static bool QueryRoleCantAttack()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return false;

        int iValue = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("CantAttack", ref iValue);
        return (iValue > 0);
    }

    /// <summary>
    /// This role check tests == 1, whereas QueryCantAttackNpc for an arbitrary object tests &gt; 0,
    /// so a stored 2 gives false here and true there.
    /// </summary>
    public static bool QueryRoleCantAttackNpc()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return false;

        int iValue = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("CantAttackNpc", ref iValue);
        return (iValue == 1);
    }

    public static bool QueryRoleCantUseSkill()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return false;

        int iValue = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("CantUseSkill", ref iValue);
        return (iValue > 0);
    }

    public static int QueryRoleLevel()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return -1;

        int nValue = -1;
        ObjectManager.mRole.mDataObject.QueryPropInt("Level", ref nValue);
        return nValue;
    }

    public static int QueryRoleVipLevel()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return -1;

        int nValue = -1;
        ObjectManager.mRole.mDataObject.QueryPropInt("VipLevel", ref nValue);
        return nValue;
    }

    public static string QueryRoleGuildName()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return string.Empty;

        string strValue = string.Empty;
        ObjectManager.mRole.mDataObject.QueryPropStringW("GuildName", ref strValue);

        return strValue;
    }

    public static string QueryRoleCurHateTarget()
    {
        if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
            return string.Empty;

        string strValue = string.Empty;
        ObjectManager.mRole.mDataObject.QueryPropString("CurHateTarget", ref strValue);

        return strValue;
    }
    /// <summary>
    /// These object flag helpers go through QueryPropertyInt with default 0, so a null object, a
    /// null data object or a failed query all read as false.
    /// </summary>
    public static bool QueryCantBeAttack(CGameObject cobj)
    {
        int iValue = QueryPropertyInt(cobj, "CantBeAttack");
        return (iValue > 0);
    }

    public static bool QueryCantMove(CGameObject cobj)
    {
        int iValue = QueryPropertyInt(cobj, "CantMove");
        return (iValue > 0);
    }

    public static bool QueryCantUseSkill(CGameObject cobj)
    {
        int iValue = QueryPropertyInt(cobj, "CantUseSkill");
        return (iValue > 0);
    }

    public static bool QueryCantAttackNpc(CGameObject cobj)
    {
        int iValue = QueryPropertyInt(cobj, "CantAttackNpc");
        return (iValue > 0);
    }

    public static bool IsDead(CGameObject cobj)
    {
        int iValue = QueryPropertyInt(cobj, "Dead");
        return (iValue == 1);
    }

    /// <summary>
    /// Uses QueryPropertyInt with default 0, so with no role this returns 0, whereas QueryRoleLevel
    /// returns -1 in that case.
    /// </summary>
    public static int RoleLevel()
    {
        int iValue = QueryPropertyInt(ObjectManager.mRole, "Level");
        return iValue;
    }
}

#endregion

using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;
using ZenvaLor.Interface;

/// <summary>
/// The game-side objects of the scene, one CGameObject per server object, made and dropped as the
/// receiver reports objects added and removed; mRole is the player's.
/// </summary>
public class ObjectManager
{
    public static CRoleObject mRole;
    public static Dictionary<ObjectID, CGameObject> mObjects = new Dictionary<ObjectID, CGameObject>(ObjectID.objectIDComparer);
    /// <summary>
    /// Objects by the instance id of their visual transform, once it exists.
    /// </summary>
    public static DictionaryEx<int, CGameObject> mObjects2 = new DictionaryEx<int, CGameObject>();
    /// <summary>
    /// Told (object, true) after an object is added and (object, false) before it goes.
    /// </summary>
    public static UserDelegate ObjAddOrRemoveChange = new UserDelegate();
    /// <summary>
    /// Objects linked onto another: linked object -> the object it is linked to.
    /// </summary>
    static Dictionary<ObjectID, ObjectID> mLinks = new Dictionary<ObjectID, ObjectID>(ObjectID.objectIDComparer);

    public static void RegistCallback(IGameReceiver recv)
    {
        recv.RegistCallBack("on_add_object", on_add_object);
        recv.RegistCallBack("on_remove_object", on_remove_object);
        recv.RegistCallBack("on_object_property_change", on_object_property_change);
        recv.RegistCallBack("on_location", on_location);
        recv.RegistCallBack("on_moving", on_moving);
    }

    public static CGameObject FindObject(ObjectID ident)
    {
        CGameObject obj;
        if (mObjects.TryGetValue(ident, out obj))
            return obj;
        return null;
    }

    /// <summary>
    /// The object whose visual is trans, or null.
    /// </summary>
    public static CGameObject FindObject(Transform trans)
    {
        if (trans == null)
            return null;
        int id = trans.GetInstanceID();
        if (mObjects2.ContainsKey(id))
            return mObjects2[id];
        return null;
    }

    public static bool IsMainRole(ObjectID ident)
    {
        return mRole != null && mRole.mstrIdent == ident;
    }

    /// <summary>
    /// The player's data: the role's when it exists, else the client's current player.
    /// </summary>
    public static IGameSceneObj GetRoleDataObj()
    {
        if (mRole != null && mRole.mDataObject != null)
            return mRole.mDataObject;
        Game game = Instance.Get<Game>();
        if (game == null || game.mGameClient == null)
            return null;
        return game.mGameClient.GetCurrentPlayer();
    }

    public static void CreateRole(CRoleObject role)
    {
        mRole = role;
    }

    public static void AddObject(Transform trans, CGameObject obj)
    {
        if (trans == null || obj == null)
            return;
        mObjects2[trans.GetInstanceID()] = obj;
    }

    public static bool IsContainLinkKey(ObjectID ident)
    {
        return mLinks.ContainsKey(ident);
    }

    /// <summary>
    /// The object that ident is linked to, or the null id.
    /// </summary>
    public static ObjectID GetBLikObjectId(ObjectID ident)
    {
        ObjectID target;
        if (mLinks.TryGetValue(ident, out target))
            return target;
        return ObjectID.zero;
    }

    /// <summary>
    /// The player gets a CRoleObject, another player a CPlayerObject, an NPC a CNpcObject with its
    /// NPC table row, any other object a CGameObject; each is given its data and then on_add_object.
    /// </summary>
    public static void on_add_object(VarList args)
    {
        ObjectID ident = args.GetObject(0);
        Game game = Instance.Get<Game>();
        if (game == null || game.mGameClient == null)
            return;
        IGameSceneObj data = game.mGameClient.GetSceneObj(ident);
        if (data == null)
            return;
        if (mObjects.ContainsKey(ident))
            RemoveObject(ident);
        CGameObject obj;
        int type = 0;
        data.QueryPropInt("Type", ref type);
        if (game.mGameClient.IsPlayer(ident))
            obj = new CRoleObject();
        else if (type == (int)CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER)
            obj = new CPlayerObject();
        else if (type == (int)CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC)
        {
            // An NPC's row of the NPC tables, by its Script and Config properties.
            CNpcObject npc = new CNpcObject();
            string script = string.Empty;
            string config = string.Empty;
            data.QueryPropString("Script", ref script);
            data.QueryPropString("Config", ref config);
            npc.mNpcInfo = NPCManager.GetObjectInfo(script, config);
            obj = npc;
        }
        else
            obj = new CGameObject();
        obj.mstrIdent = ident;
        obj.mDataObject = data;
        mObjects[ident] = obj;
        try
        {
            obj.on_add_object();
        }
        catch (Exception e)
        {
            LogSystem.LogError("ObjectManager.on_add_object ", ident, ": ", e.ToString());
        }
        ObjAddOrRemoveChange.ExecuteCalls(obj, true);
    }

    public static void on_remove_object(VarList args)
    {
        RemoveObject(args.GetObject(0));
    }

    static void RemoveObject(ObjectID ident)
    {
        CGameObject obj = FindObject(ident);
        if (obj == null)
            return;
        ObjAddOrRemoveChange.ExecuteCalls(obj, false);
        try
        {
            obj.OnRemoveObjectBefore();
            obj.OnRemoveObject();
        }
        catch (Exception e)
        {
            LogSystem.LogError("ObjectManager.on_remove_object ", ident, ": ", e.ToString());
        }
        mObjects.Remove(ident);
        for (int i = mObjects2.Count - 1; i >= 0; i--)
        {
            if (mObjects2.GetValue(i) == obj)
                mObjects2.Remove(mObjects2.GetKey(i));
        }
        mLinks.Remove(ident);
        BindPropManager.OnRemoveObject(ident);
        if (mRole == obj)
            mRole = null;
    }

    /// <summary>
    /// The object's own handlers first, then those bound with BindPropManager.
    /// </summary>
    public static void on_object_property_change(VarList args)
    {
        ObjectID ident = args.GetObject(0);
        string prop = args.GetString(1);
        CGameObject obj = FindObject(ident);
        if (obj != null)
            obj.OnObjectPropertyChange(prop);
        BindPropManager.CallBackProp(ident, prop);
    }

    public static void on_location(VarList args)
    {
        CGameObject obj = FindObject(args.GetObject(0));
        if (obj != null)
            obj.OnLocation();
    }

    public static void on_moving(VarList args)
    {
        CGameObject obj = FindObject(args.GetObject(0));
        if (obj != null)
            obj.OnMoving();
    }

    /// <summary>
    /// Drops every object, as when the scene is left.
    /// </summary>
    public static void Clear()
    {
        List<ObjectID> idents = new List<ObjectID>(mObjects.Keys);
        for (int i = 0; i < idents.Count; i++)
            RemoveObject(idents[i]);
        mObjects.Clear();
        mObjects2.Clear();
        mLinks.Clear();
        mRole = null;
    }
}

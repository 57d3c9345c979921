/*
 * Keeps two static listener tables: one keyed by record name for the player and the scene, and one
 * keyed by object and then by record name. RegistCallback hooks six receiver events that forward
 * record changes to them, so it must run on the receiver before any event arrives. Each event
 * takes the object from slot 0 and the record name from slot 1, collects the matching listeners
 * into a fresh list, and calls each one inside its own try.
 */
using System;
using System.Collections.Generic;
using SysUtils;
using ZenvaLor.Interface;

/// <summary>
/// Hands the receiver's record events to the IRecord listeners: RegistRecordCallback listens to a
/// record of the player or of the scene, by name; RegistObjRecordCallback to a record of one
/// object. Listeners are called in the order they registered; one that throws is logged.
/// </summary>
public class RecordSystem
{
    /// <summary>
    /// Kinds of currency in column 1 of the player's "capital_rec".
    /// </summary>
    public enum RoleCapitals
    {
        Money = 0,
        Gold_Ingot = 1,
    }

    static Dictionary<string, List<IRecord>> mRoleCallbacks = new Dictionary<string, List<IRecord>>();
    /// <summary>
    /// Keys compare through ObjectID.objectIDComparer instead of default equality.
    /// </summary>
    static Dictionary<ObjectID, Dictionary<string, List<IRecord>>> mObjCallbacks = new Dictionary<ObjectID, Dictionary<string, List<IRecord>>>(ObjectID.objectIDComparer);

    static void Add(Dictionary<string, List<IRecord>> table, string name, IRecord callback)
    {
        // Null or empty names and null callbacks are ignored. A callback already on a name's list
        // is not added twice, so one unregister call removes it.
        if (string.IsNullOrEmpty(name) || callback == null)
            return;
        List<IRecord> list;
        if (!table.TryGetValue(name, out list))
        {
            list = new List<IRecord>();
            table.Add(name, list);
        }
        if (!list.Contains(callback))
            list.Add(callback);
    }

    static void Remove(Dictionary<string, List<IRecord>> table, string name, IRecord callback)
    {
        List<IRecord> list;
        // The name's entry goes once its last listener is removed, so the tables hold no empty
        // lists. A null name or an unknown callback changes nothing.
        if (name != null && table.TryGetValue(name, out list))
        {
            list.Remove(callback);
            if (list.Count == 0)
                table.Remove(name);
        }
    }

    public static void RegistRecordCallback(string name, IRecord callback)
    {
        Add(mRoleCallbacks, name, callback);
    }

    public static void UnRegistRecordCallback(string name, IRecord callback)
    {
        Remove(mRoleCallbacks, name, callback);
    }

    public static void RegistObjRecordCallback(ObjectID ident, string name, IRecord callback)
    {
        Dictionary<string, List<IRecord>> table;
        if (!mObjCallbacks.TryGetValue(ident, out table))
        {
            table = new Dictionary<string, List<IRecord>>();
            mObjCallbacks.Add(ident, table);
        }
        Add(table, name, callback);
    }

    public static void UnRegistObjRecordCallback(ObjectID ident, string name, IRecord callback)
    {
        Dictionary<string, List<IRecord>> table;
        if (mObjCallbacks.TryGetValue(ident, out table))
        {
            Remove(table, name, callback);
            // The object's table is dropped when it becomes empty, so unregistering everything
            // leaves no entry for that object.
            if (table.Count == 0)
                mObjCallbacks.Remove(ident);
        }
    }

    public static void RegistCallback(IGameReceiver recv)
    {
        recv.RegistCallBack("on_record_table", new CallBack(on_record_table));
        recv.RegistCallBack("on_record_add_row", new CallBack(on_record_add_row));
        recv.RegistCallBack("on_record_remove_row", new CallBack(on_record_remove_row));
        recv.RegistCallBack("on_record_grid", new CallBack(on_record_grid));
        recv.RegistCallBack("on_record_single_grid", new CallBack(on_record_single_grid));
        recv.RegistCallBack("on_record_clear", new CallBack(on_record_clear));
    }

    /// <summary>
    /// The listeners of the record named in slot 1 of the object in slot 0: the name listeners
    /// when that object is the player or the scene, and the object's own listeners.
    /// </summary>
    static List<IRecord> Listeners(VarList args)
    {
        List<IRecord> result = new List<IRecord>();
        ObjectID ident = args.GetObject(0);
        string name = args.GetString(1);
        List<IRecord> list;
        Game game = Instance.Get<Game>();
        IGameClient client = game == null ? null : game.mGameClient;
        // The name table applies only when slot 0 is the player or the current scene's object.
        // With no game or client, only per-object listeners are reached.
        bool shared = client != null && (client.IsPlayer(ident) || (client.GetScene() != null && client.GetScene().GetObjId() == ident));
        // Name listeners come first, then the object's own. A callback registered both ways is
        // called twice for the same event.
        if (shared && mRoleCallbacks.TryGetValue(name, out list))
            result.AddRange(list);
        Dictionary<string, List<IRecord>> table;
        if (mObjCallbacks.TryGetValue(ident, out table) && table.TryGetValue(name, out list))
            result.AddRange(list);
        return result;
    }

    static void Each(VarList args, Action<IRecord> call)
    {
        // The loop runs over a fresh list, so a listener may register or unregister during its
        // call without changing this round.
        List<IRecord> list = Listeners(args);
        for (int i = 0; i < list.Count; i++)
        {
            try
            {
                call(list[i]);
            }
            catch (Exception e)
            {
                // The record name goes into the log with the exception, and the loop moves on to
                // the next listener.
                LogSystem.LogError("RecordSystem ", args.GetString(1), ": ", e.ToString());
            }
        }
    }

    public static void on_record_table(VarList args)
    {
        int rows = args.GetInt(2);
        // on_record_table passes only the row count from slot 2; the other handlers also pass the
        // record name.
        Each(args, r => r.on_record_table(rows));
    }

    public static void on_record_add_row(VarList args)
    {
        string name = args.GetString(1);
        int row = args.GetInt(2);
        // In add-row events, slot 2 is the row and slot 3 the row count.
        int rows = args.GetInt(3);
        Each(args, r => r.on_record_add_row(name, row, rows));
    }

    public static void on_record_remove_row(VarList args)
    {
        string name = args.GetString(1);
        int row = args.GetInt(2);
        Each(args, r => r.on_record_remove_row(name, row));
    }

    public static void on_record_grid(VarList args)
    {
        string name = args.GetString(1);
        int count = args.GetInt(2);
        Each(args, r => r.on_record_grid(name, count));
    }

    public static void on_record_single_grid(VarList args)
    {
        string name = args.GetString(1);
        int row = args.GetInt(2);
        // Slots 2 and 3 give the row and column of the changed cell.
        int col = args.GetInt(3);
        Each(args, r => r.on_record_single_grid(name, row, col));
    }

    public static void on_record_clear(VarList args)
    {
        string name = args.GetString(1);
        Each(args, r => r.on_record_clear(name));
    }
}

/*
 * Buffers raw message bodies from the network and applies them on the game thread. ReceiveMessage
 * copies each body into a locked queue. Dispatch drains the queue, and Apply reads each body's
 * leading id and updates the GameClient's scene, scene objects, views, view items or records
 * through LoadArchive reads before calling the named callback. A failed read stops that message
 * where it is, so changes read earlier in it may already be applied. The role list from the last
 * full login reply backs the role getters.
 */
using System;
using System.Collections.Generic;
using SysUtils;
using ZenvaLor.Interface;

namespace ZenvaLor
{
    /// <summary>
    /// Takes the server's messages from any thread, and on Dispatch (the game's thread) applies
    /// them in order to the client's objects and calls the callback registered under each
    /// message's name. The names and their arguments:
    /// on_error_code (code); on_login_succeed (role count); on_entry_scene (scene, player);
    /// on_exit_scene (); on_add_object (object); on_remove_object (object, called before it goes);
    /// on_object_property_change (object, name) once a property; on_location (object);
    /// on_moving (object); on_record_table (object, record, rows); on_record_add_row (object,
    /// record, row, rows); on_record_remove_row (object, record, row); on_record_grid (object,
    /// record, cells); on_record_single_grid (object, record, row, col) once a cell;
    /// on_record_clear (object, record); on_create_view (view, capacity); on_delete_view (view,
    /// called before it goes); on_view_property (view, count); on_view_add (view, item);
    /// on_view_remove (view, item); on_view_object_property_change (view, item, name) once a
    /// property; on_custom (argument count, header, arguments...).
    /// Records of views and their items are applied without a callback.
    /// </summary>
    public class GameReceiver : IGameReceiver
    {
        /// <summary>
        /// One role slot from the login reply, read field by field in the order index, name,
        /// deleted, para; both strings start empty before being read.
        /// </summary>
        private class RoleEntry
        {
            public int index;
            public string name = string.Empty;
            public int deleted;
            public string para = string.Empty;
        }

        /// <summary>
        /// One callback per name; registering a name again replaces the earlier callback.
        /// </summary>
        private readonly Dictionary<string, CallBack> mCallBacks = new Dictionary<string, CallBack>();
        /// <summary>
        /// Filled by receiving threads and drained by Dispatch; every access takes the lock on the
        /// queue itself.
        /// </summary>
        private readonly Queue<byte[]> mPending = new Queue<byte[]>();
        /// <summary>
        /// Holds the roles of the last login reply that was read in full.
        /// </summary>
        private readonly List<RoleEntry> mRoles = new List<RoleEntry>();
        private GameClient mGameClient;

        public GameReceiver(GameClient client)
        {
            mGameClient = client;
        }

        public GameClient GetGameClient()
        {
            return mGameClient;
        }

        public bool RegistCallBack(string funcName, CallBack callBack)
        {
            // Rejects empty names and null callbacks, returning false so the caller knows nothing
            // was stored.
            if (string.IsNullOrEmpty(funcName) || callBack == null)
                return false;
            mCallBacks[funcName] = callBack;
            return true;
        }

        public bool RemoveCallBack(string funcName)
        {
            // Returns false for a null name or a name that has no callback.
            return funcName != null && mCallBacks.Remove(funcName);
        }

        public void CopyCallBacksTo(GameReceiver other)
        {
            // Copies entries through RegistCallBack, so names already registered on other are
            // overwritten and its other callbacks stay.
            foreach (KeyValuePair<string, CallBack> pair in mCallBacks)
                other.RegistCallBack(pair.Key, pair.Value);
        }

        /// <summary>
        /// Forgets the messages not yet dispatched, as when the connection is closed on purpose.
        /// </summary>
        public void DropPending()
        {
            // Uses the same lock as ReceiveMessage, so a concurrent enqueue lands either before
            // the clear and is dropped, or after it and is kept whole.
            lock (mPending)
                mPending.Clear();
        }

        public int GetRoleCount()
        {
            return mRoles.Count;
        }

        public int GetRoleIndex(int index)
        {
            // Out-of-range indexes return -1 instead of throwing; the other role getters fall back
            // to an empty string or 0.
            return index >= 0 && index < mRoles.Count ? mRoles[index].index : -1;
        }

        public string GetRoleName(int index)
        {
            return index >= 0 && index < mRoles.Count ? mRoles[index].name : string.Empty;
        }

        public int GetRoleDeleted(int index)
        {
            return index >= 0 && index < mRoles.Count ? mRoles[index].deleted : 0;
        }

        public string GetRolePara(int index)
        {
            return index >= 0 && index < mRoles.Count ? mRoles[index].para : string.Empty;
        }

        /// <summary>
        /// Queues one message body (the bytes after the length) for Dispatch.
        /// </summary>
        public void ReceiveMessage(byte[] data, int size)
        {
            // The body is copied so the caller may reuse its buffer. size is capped at the array
            // length, so a size larger than data copies only data.Length bytes.
            byte[] copy = new byte[Math.Min(size, data.Length)];
            Array.Copy(data, copy, copy.Length);
            lock (mPending)
                mPending.Enqueue(copy);
        }

        /// <summary>
        /// The UDP channel carries the same message bodies.
        /// </summary>
        public void ReceiveUdpMessage(byte[] data, int size)
        {
            // Goes into the same queue, so UDP and stream messages are applied in arrival order
            // with each other.
            ReceiveMessage(data, size);
        }

        /// <summary>
        /// Applies every queued message; returns how many. A message that cannot be read is
        /// dropped and the rest still run.
        /// </summary>
        public int Dispatch()
        {
            int count = 0;
            while (true)
            {
                byte[] msg;
                // The lock is held only while dequeuing, so Apply and the callbacks run without it
                // and receivers can keep enqueueing. A message enqueued during the loop is applied
                // in this same call.
                lock (mPending)
                {
                    if (mPending.Count == 0)
                        break;
                    msg = mPending.Dequeue();
                }
                // Counted before Apply, so a message dropped for a failed read still counts.
                count++;
                Apply(msg);
            }
            return count;
        }

        private void Call(string funcName, VarList args)
        {
            CallBack cb;
            // A name with no registered callback is ignored.
            if (mCallBacks.TryGetValue(funcName, out cb) && cb != null)
                cb(args);
        }

        private void Call(string funcName, params object[] values)
        {
            // Packs the values into a VarList. Ints and ObjectIDs keep their type; anything else
            // becomes its string, with null as an empty string. For example, (ident, "hp") becomes
            // an object followed by a string.
            VarList args = new VarList();
            for (int i = 0; i < values.Length; i++)
            {
                object v = values[i];
                if (v is int) args.AddInt((int)v);
                else if (v is ObjectID) args.AddObject((ObjectID)v);
                else args.AddString(v == null ? string.Empty : v.ToString());
            }
            Call(funcName, args);
        }

        /// <summary>
        /// Reads a count, then that many name and Var pairs, storing each on obj as it goes and
        /// recording names when a list is given. A failed read returns false, with the earlier
        /// pairs already stored.
        /// </summary>
        private static bool ReadProps(LoadArchive ar, GameObj obj, List<string> names)
        {
            int count = 0;
            if (!ar.ReadInt(ref count))
                return false;
            for (int i = 0; i < count; i++)
            {
                string name = null;
                Var value = null;
                if (!ar.ReadString(ref name) || !ar.ReadVar(ref value))
                    return false;
                obj.SetProp(name, value);
                if (names != null)
                    names.Add(name);
            }
            return true;
        }

        private static bool ReadPost(LoadArchive ar, OuterPost pos)
        {
            // The OuterPost reads its own fields from the archive, and the result says whether
            // that read succeeded.
            return pos.initOuterPost(ref ar);
        }

        /// <summary>
        /// Reads a target and finds its object: a scene object (the null id is the scene), a view
        /// or an item in a view. The ids read are handed back for the callbacks.
        /// </summary>
        private bool ReadTarget(LoadArchive ar, out GameObj obj, out NetTarget kind, out ObjectID ident, out int viewId, out int itemId)
        {
            // Every out parameter is assigned first, because C# requires them set on each return
            // path, including the early failures.
            obj = null;
            kind = NetTarget.SceneObj;
            ident = ObjectID.zero;
            viewId = 0;
            itemId = 0;
            int k = 0;
            if (!ar.ReadInt(ref k))
                return false;
            kind = (NetTarget)k;
            GameSceneRoot scene = mGameClient.GetSceneRoot();
            switch (kind)
            {
                case NetTarget.SceneObj:
                    if (!ar.ReadObject(ref ident))
                        return false;
                    // With a scene present, a null id or the scene's own id means the scene
                    // itself, and ident is set to the scene id. Without a scene obj stays null,
                    // but the read still counts as a success.
                    if (scene != null && (ident.IsNull() || ident == scene.GetObjId()))
                    {
                        ident = scene.GetObjId();
                        obj = scene;
                    }
                    else if (scene != null)
                        obj = scene.FindSceneObj(ident);
                    return true;
                case NetTarget.View:
                    if (!ar.ReadInt(ref viewId))
                        return false;
                    obj = mGameClient.FindView(viewId);
                    return true;
                case NetTarget.ViewObj:
                    if (!ar.ReadInt(ref viewId) || !ar.ReadInt(ref itemId))
                        return false;
                    // The cast uses as, so a view object that is not a GameObj comes back as null
                    // and the caller drops the message.
                    obj = mGameClient.GetViewObj(viewId, itemId) as GameObj;
                    return true;
            }
            // An unknown target kind counts as a failed read.
            return false;
        }

        private void Apply(byte[] msg)
        {
            LoadArchive ar = new LoadArchive(msg);
            int id = 0;
            // The first int of every body is the message id; a body too short to hold it is
            // dropped.
            if (!ar.ReadInt(ref id))
                return;
            switch ((NetMsgId)id)
            {
                case NetMsgId.SC_ERROR_CODE:
                    {
                        int code = 0;
                        // The read result is not checked, so a body with nothing after the id
                        // reports code 0.
                        ar.ReadInt(ref code);
                        Call("on_error_code", code);
                        break;
                    }
                case NetMsgId.SC_LOGIN_SUCCEED:
                    {
                        int count = 0;
                        if (!ar.ReadInt(ref count))
                            return;
                        // Roles go into a temporary list and replace mRoles only after all count
                        // entries have been read. A truncated reply changes nothing and fires no
                        // callback.
                        List<RoleEntry> roles = new List<RoleEntry>();
                        for (int i = 0; i < count; i++)
                        {
                            RoleEntry role = new RoleEntry();
                            if (!ar.ReadInt(ref role.index) || !ar.ReadString(ref role.name)
                                || !ar.ReadInt(ref role.deleted) || !ar.ReadString(ref role.para))
                                return;
                            roles.Add(role);
                        }
                        mRoles.Clear();
                        mRoles.AddRange(roles);
                        Call("on_login_succeed", count);
                        break;
                    }
                case NetMsgId.SC_ENTRY_SCENE:
                    {
                        ObjectID sceneId = ObjectID.zero, playerId = ObjectID.zero;
                        if (!ar.ReadObject(ref sceneId) || !ar.ReadObject(ref playerId))
                            return;
                        // The scene gets its properties before SetScene, so on_entry_scene
                        // handlers see them. If the properties fail to read, the old scene stays.
                        GameSceneRoot scene = new GameSceneRoot(sceneId);
                        if (!ReadProps(ar, scene, null))
                            return;
                        mGameClient.SetScene(scene, playerId);
                        Call("on_entry_scene", sceneId, playerId);
                        break;
                    }
                case NetMsgId.SC_EXIT_SCENE:
                    {
                        // The callback runs before SetScene clears the scene, so handlers can
                        // still read the scene being left.
                        Call("on_exit_scene");
                        mGameClient.SetScene(null, ObjectID.zero);
                        break;
                    }
                case NetMsgId.SC_ADD_OBJECT:
                    {
                        ObjectID ident = ObjectID.zero;
                        if (!ar.ReadObject(ref ident))
                            return;
                        GameSceneObj obj = new GameSceneObj(ident);
                        OuterPost pos = new OuterPost(0, 0, 0, 0);
                        // Position and properties are read before the scene check, so with no
                        // scene the message is consumed and dropped without a callback.
                        if (!ReadPost(ar, pos) || !ReadProps(ar, obj, null))
                            return;
                        obj.SetLocation(pos);
                        GameSceneRoot scene = mGameClient.GetSceneRoot();
                        if (scene == null)
                            return;
                        scene.AddSceneObj(obj);
                        Call("on_add_object", ident);
                        break;
                    }
                case NetMsgId.SC_REMOVE_OBJECT:
                    {
                        ObjectID ident = ObjectID.zero;
                        GameSceneRoot scene = mGameClient.GetSceneRoot();
                        // An object that is not in the scene is ignored without a callback.
                        if (!ar.ReadObject(ref ident) || scene == null || scene.FindSceneObj(ident) == null)
                            return;
                        Call("on_remove_object", ident);
                        scene.RemoveSceneObj(ident);
                        break;
                    }
                case NetMsgId.SC_LOCATION:
                case NetMsgId.SC_MOVING:
                    {
                        ObjectID ident = ObjectID.zero;
                        OuterPost pos = new OuterPost(0, 0, 0, 0);
                        if (!ar.ReadObject(ref ident) || !ReadPost(ar, pos))
                            return;
                        GameSceneRoot scene = mGameClient.GetSceneRoot();
                        GameSceneObj obj = scene == null ? null : scene.FindSceneObj(ident);
                        if (obj == null)
                            return;
                        // Both messages start with id and position. Only moving adds speed and
                        // mode after them, and the object is updated only if those read too.
                        if ((NetMsgId)id == NetMsgId.SC_LOCATION)
                        {
                            obj.SetLocation(pos);
                            Call("on_location", ident);
                        }
                        else
                        {
                            float speed = 0;
                            int mode = 0;
                            if (!ar.ReadFloat(ref speed) || !ar.ReadInt(ref mode))
                                return;
                            obj.SetMoving(pos, speed, mode);
                            Call("on_moving", ident);
                        }
                        break;
                    }
                case NetMsgId.SC_PROPERTY:
                    {
                        GameObj obj; NetTarget kind; ObjectID ident; int viewId, itemId;
                        if (!ReadTarget(ar, out obj, out kind, out ident, out viewId, out itemId) || obj == null)
                            return;
                        // Names are gathered so that the callbacks run only after every property
                        // in the message has been stored.
                        List<string> names = new List<string>();
                        if (!ReadProps(ar, obj, names))
                            return;
                        // A view gets a single count callback, while scene objects and view items
                        // get one callback per property. For example, three properties on a view
                        // item make three on_view_object_property_change calls, but on a view they
                        // make one on_view_property call with 3.
                        if (kind == NetTarget.View)
                            Call("on_view_property", viewId, names.Count);
                        for (int i = 0; i < names.Count; i++)
                        {
                            if (kind == NetTarget.SceneObj)
                                Call("on_object_property_change", ident, names[i]);
                            else if (kind == NetTarget.ViewObj)
                                Call("on_view_object_property_change", viewId, itemId, names[i]);
                        }
                        break;
                    }
                case NetMsgId.SC_RECORD_TABLE:
                case NetMsgId.SC_RECORD_ADD_ROW:
                case NetMsgId.SC_RECORD_REMOVE_ROW:
                case NetMsgId.SC_RECORD_GRID:
                case NetMsgId.SC_RECORD_CLEAR:
                    // All five record messages share target and name reading in ApplyRecord.
                    ApplyRecord((NetMsgId)id, ar);
                    break;
                case NetMsgId.SC_CREATE_VIEW:
                    {
                        int viewId = 0, capacity = 0;
                        if (!ar.ReadInt(ref viewId) || !ar.ReadInt(ref capacity))
                            return;
                        GameView view = new GameView(capacity);
                        List<string> names = new List<string>();
                        if (!ReadProps(ar, view, names))
                            return;
                        mGameClient.AddView(viewId, view);
                        Call("on_create_view", viewId, capacity);
                        // A view created with no properties gets only on_create_view.
                        if (names.Count > 0)
                            Call("on_view_property", viewId, names.Count);
                        break;
                    }
                case NetMsgId.SC_DELETE_VIEW:
                    {
                        int viewId = 0;
                        // Deleting an unknown view is ignored without a callback.
                        if (!ar.ReadInt(ref viewId) || mGameClient.FindView(viewId) == null)
                            return;
                        Call("on_delete_view", viewId);
                        mGameClient.RemoveView(viewId);
                        break;
                    }
                case NetMsgId.SC_VIEW_ADD:
                    {
                        int viewId = 0, itemId = 0;
                        ObjectID ident = ObjectID.zero;
                        if (!ar.ReadInt(ref viewId) || !ar.ReadInt(ref itemId) || !ar.ReadObject(ref ident))
                            return;
                        // The item and its properties are read before the view lookup, so the
                        // whole body is consumed even when the view is unknown.
                        GameViewObj item = new GameViewObj(ident);
                        if (!ReadProps(ar, item, null))
                            return;
                        GameView view = mGameClient.FindView(viewId);
                        if (view == null)
                            return;
                        view.AddViewObj(itemId, item);
                        Call("on_view_add", viewId, itemId);
                        break;
                    }
                case NetMsgId.SC_VIEW_REMOVE:
                    {
                        int viewId = 0, itemId = 0;
                        if (!ar.ReadInt(ref viewId) || !ar.ReadInt(ref itemId))
                            return;
                        GameView view = mGameClient.FindView(viewId);
                        // When RemoveViewObj fails, for example for an unknown item,
                        // on_view_remove is not called.
                        if (view == null || !view.RemoveViewObj(itemId))
                            return;
                        Call("on_view_remove", viewId, itemId);
                        break;
                    }
                case NetMsgId.SC_CUSTOM:
                    {
                        VarList list = null;
                        if (!ar.ReadVarList(ref list))
                            return;
                        // Slot 0 is the count of what follows: the header and its arguments.
                        VarList args = new VarList();
                        // For example, a list holding a header and two arguments arrives as 3,
                        // header, argument, argument.
                        args.AddInt(list.GetCount());
                        for (int i = 0; i < list.GetCount(); i++)
                            args.AddVar(list.GetVar(i));
                        Call("on_custom", args);
                        break;
                    }
                case NetMsgId.SC_FROM_GMCC:
                    {
                        VarList list = null;
                        if (!ar.ReadVarList(ref list))
                            return;
                        // The list is passed on unchanged, with no count slot in front.
                        Call("on_from_gmcc", list);
                        break;
                    }
            }
        }

        private void ApplyRecord(NetMsgId id, LoadArchive ar)
        {
            GameObj obj; NetTarget kind; ObjectID ident; int viewId, itemId;
            string name = null;
            // The record name is read right after the target; an unreadable target or an unknown
            // object ends the message.
            if (!ReadTarget(ar, out obj, out kind, out ident, out viewId, out itemId) || obj == null || !ar.ReadString(ref name))
                return;
            // notify is true for scene targets, including the scene root itself.
            bool notify = kind == NetTarget.SceneObj;
            if (id == NetMsgId.SC_RECORD_TABLE)
            {
                int cols = 0, rows = 0;
                // Negative sizes are refused before any cells are read.
                if (!ar.ReadInt(ref cols) || !ar.ReadInt(ref rows) || cols < 0 || rows < 0)
                    return;
                GameRecord rec = new GameRecord(name, cols);
                VarList cells = new VarList();
                // Cells arrive row by row, cols values per row. For example, 3 columns and 2 rows
                // read 6 values, and row 1 starts at offset 3.
                for (int i = 0; i < cols * rows; i++)
                {
                    Var v = null;
                    if (!ar.ReadVar(ref v))
                        return;
                    cells.AddVar(v);
                }
                for (int r = 0; r < rows; r++)
                    rec.AddRow(r, cells, r * cols);
                // A table message builds a fresh record, which replaces any record of that name on
                // the object, so the old rows are gone.
                obj.AddRecord(rec);
                if (notify)
                    Call("on_record_table", ident, name, rows);
                return;
            }
            // Every other record message needs the record to exist already; otherwise the message
            // is dropped.
            GameRecord record = obj.GetGameRecordByName(name);
            if (record == null)
                return;
            switch (id)
            {
                case NetMsgId.SC_RECORD_ADD_ROW:
                    {
                        int row = 0, rows = 0;
                        if (!ar.ReadInt(ref row) || !ar.ReadInt(ref rows) || rows < 0)
                            return;
                        // The column count comes from the existing record, so each added row must
                        // carry that many values.
                        int cols = record.GetColCount();
                        VarList cells = new VarList();
                        for (int i = 0; i < cols * rows; i++)
                        {
                            Var v = null;
                            if (!ar.ReadVar(ref v))
                                return;
                            cells.AddVar(v);
                        }
                        // An out-of-range insert position appends. For example, row 9 on a 4-row
                        // record becomes row 4, and the callback reports the adjusted row.
                        if (row < 0 || row > record.GetRowCount())
                            row = record.GetRowCount();
                        for (int r = 0; r < rows; r++)
                            record.AddRow(row + r, cells, r * cols);
                        if (notify && rows > 0)
                            Call("on_record_add_row", ident, name, row, rows);
                        break;
                    }
                case NetMsgId.SC_RECORD_REMOVE_ROW:
                    {
                        int row = 0;
                        // A row that RemoveRow refuses ends the message without a callback.
                        if (!ar.ReadInt(ref row) || !record.RemoveRow(row))
                            return;
                        if (notify)
                            Call("on_record_remove_row", ident, name, row);
                        break;
                    }
                case NetMsgId.SC_RECORD_GRID:
                    {
                        int count = 0;
                        if (!ar.ReadInt(ref count) || count < 0)
                            return;
                        List<int> changed = new List<int>();
                        for (int i = 0; i < count; i++)
                        {
                            int row = 0, col = 0;
                            Var v = null;
                            if (!ar.ReadInt(ref row) || !ar.ReadInt(ref col) || !ar.ReadVar(ref v))
                                return;
                            // Only cells that SetValue reports as set are collected, as flat row
                            // and column pairs. For example, three writes with one refused give
                            // on_record_grid with 2, then two on_record_single_grid calls.
                            if (record.SetValue(row, col, v))
                            {
                                changed.Add(row);
                                changed.Add(col);
                            }
                        }
                        // If no cell was set, or the target is not a scene target, no callbacks
                        // run.
                        if (!notify || changed.Count == 0)
                            return;
                        Call("on_record_grid", ident, name, changed.Count / 2);
                        for (int i = 0; i < changed.Count; i += 2)
                            Call("on_record_single_grid", ident, name, changed[i], changed[i + 1]);
                        break;
                    }
                case NetMsgId.SC_RECORD_CLEAR:
                    {
                        // The record stays on the object after Clear, so later row messages for it
                        // still find it.
                        record.Clear();
                        if (notify)
                            Call("on_record_clear", ident, name);
                        break;
                    }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Net.Sockets;
using SysUtils;
using ZenvaLor;

/// <summary>
/// One client's connection: reads its requests (a 4-byte length, then the body) and answers.
/// </summary>
public class Session
{
    readonly TcpClient mClient;
    readonly NetworkStream mStream;
    readonly object mSendLock = new object();
    string mAccount = string.Empty;

    /// <summary>
    /// The role in the game, or null before one is chosen.
    /// </summary>
    public ServerData.RoleData Role;

    public Session(TcpClient client)
    {
        mClient = client;
        mStream = client.GetStream();
    }

    public static StoreArchive Begin(NetMsgId id)
    {
        StoreArchive ar = new StoreArchive();
        ar.WriteInt((int)id);
        return ar;
    }

    /// <summary>
    /// A scene object (or the scene) as the target of a property or record message.
    /// </summary>
    public static void WriteTarget(StoreArchive ar, ObjectID ident)
    {
        ar.WriteInt((int)NetTarget.SceneObj);
        ar.WriteObject(ident);
    }

    public static void WriteProps(StoreArchive ar, List<ServerData.Prop> props)
    {
        ar.WriteInt(props.Count);
        foreach (ServerData.Prop p in props)
        {
            ar.WriteString(p.Name);
            ar.WriteVar(p.Value);
        }
    }

    static void WritePos(StoreArchive ar, float[] pos)
    {
        for (int i = 0; i < 4; i++)
            ar.WriteFloat(pos[i]);
    }

    public void Send(StoreArchive ar)
    {
        byte[] body = ar.GetData();
        StoreArchive head = new StoreArchive();
        head.WriteInt(body.Length);
        byte[] h = head.GetData();
        lock (mSendLock)
        {
            try
            {
                mStream.Write(h, 0, h.Length);
                mStream.Write(body, 0, body.Length);
            }
            catch (Exception)
            {
            }
        }
    }

    bool ReadFull(byte[] buf, int count)
    {
        int got = 0;
        while (got < count)
        {
            int n = mStream.Read(buf, got, count - got);
            if (n <= 0)
                return false;
            got += n;
        }
        return true;
    }

    public void Run()
    {
        Program.Log("client connected from " + mClient.Client.RemoteEndPoint);
        try
        {
            byte[] head = new byte[4];
            while (ReadFull(head, 4))
            {
                int len = 0;
                new LoadArchive(head).ReadInt(ref len);
                if (len < 0 || len > 16 * 1024 * 1024)
                    break;
                byte[] body = new byte[len];
                if (!ReadFull(body, len))
                    break;
                Handle(new LoadArchive(body));
            }
        }
        catch (Exception e)
        {
            Program.Log("connection error: " + e.Message);
        }
        Program.Remove(this);
        mClient.Close();
        Program.Log("client " + mAccount + " disconnected");
    }

    void SendRoles()
    {
        List<ServerData.RoleData> roles = Program.Roles();
        StoreArchive ar = Begin(NetMsgId.SC_LOGIN_SUCCEED);
        ar.WriteInt(roles.Count);
        foreach (ServerData.RoleData r in roles)
        {
            ar.WriteInt(r.Index);
            ar.WriteString(r.Name);
            ar.WriteInt(r.Deleted);
            ar.WriteString(r.Para);
        }
        Send(ar);
    }

    void SendError(int code)
    {
        StoreArchive ar = Begin(NetMsgId.SC_ERROR_CODE);
        ar.WriteInt(code);
        Send(ar);
    }

    /// <summary>
    /// The table without rows, then its rows as added: the client's record listeners learn rows
    /// from on_record_add_row (the game's own have no on_record_table work).
    /// </summary>
    public void SendRecord(ObjectID ident, ServerData.RecordData rec, NetTarget kind, int viewId, int index)
    {
        StoreArchive ar = BeginRecord(NetMsgId.SC_RECORD_TABLE, ident, rec.Name, kind, viewId, index);
        ar.WriteInt(rec.Cols);
        ar.WriteInt(0);
        Send(ar);
        if (rec.Rows.Count == 0)
            return;
        ar = BeginRecord(NetMsgId.SC_RECORD_ADD_ROW, ident, rec.Name, kind, viewId, index);
        ar.WriteInt(0);
        ar.WriteInt(rec.Rows.Count);
        foreach (Var[] row in rec.Rows)
            foreach (Var v in row)
                ar.WriteVar(v);
        Send(ar);
    }

    StoreArchive BeginRecord(NetMsgId id, ObjectID ident, string name, NetTarget kind, int viewId, int index)
    {
        StoreArchive ar = Begin(id);
        if (kind == NetTarget.ViewObj)
        {
            ar.WriteInt((int)NetTarget.ViewObj);
            ar.WriteInt(viewId);
            ar.WriteInt(index);
        }
        else
            WriteTarget(ar, ident);
        ar.WriteString(name);
        return ar;
    }

    public void SendObject(ServerData.ObjectData obj)
    {
        StoreArchive ar = Begin(NetMsgId.SC_ADD_OBJECT);
        ar.WriteObject(obj.Ident);
        WritePos(ar, obj.Position);
        WriteProps(ar, obj.Props);
        Send(ar);
        foreach (ServerData.RecordData rec in obj.Records)
            SendRecord(obj.Ident, rec, NetTarget.SceneObj, 0, 0);
    }

    /// <summary>
    /// Into the scene: the scene with its records, the views and their items, the player, then
    /// the other objects.
    /// </summary>
    void EnterScene(ServerData.RoleData role)
    {
        ServerData data = Program.Data;
        Role = role;
        SendScene();
        StoreArchive ar;
        foreach (ServerData.ViewData view in role.Views)
        {
            ar = Begin(NetMsgId.SC_CREATE_VIEW);
            ar.WriteInt(view.Id);
            ar.WriteInt(view.Capacity);
            WriteProps(ar, view.Props);
            Send(ar);
            foreach (ServerData.ItemData item in view.Items)
            {
                ar = Begin(NetMsgId.SC_VIEW_ADD);
                ar.WriteInt(view.Id);
                ar.WriteInt(item.Index);
                ar.WriteObject(item.Ident);
                WriteProps(ar, item.Props);
                Send(ar);
                foreach (ServerData.RecordData rec in item.Records)
                    SendRecord(item.Ident, rec, NetTarget.ViewObj, view.Id, item.Index);
            }
        }
        SendObject(role.Object);
        foreach (ServerData.ObjectData npc in data.Npcs)
            SendObject(npc);
    }

    /// <summary>
    /// The scene with its records, as the player enters it.
    /// </summary>
    void SendScene()
    {
        ServerData data = Program.Data;
        StoreArchive ar = Begin(NetMsgId.SC_ENTRY_SCENE);
        ar.WriteObject(data.Scene.Ident);
        ar.WriteObject(Role.Object.Ident);
        WriteProps(ar, data.Scene.Props);
        Send(ar);
        foreach (ServerData.RecordData rec in data.Scene.Records)
            SendRecord(data.Scene.Ident, rec, NetTarget.SceneObj, 0, 0);
    }

    /// <summary>
    /// Out of the scene and into the scene of the data now, with the player's object; the views
    /// stay the player's.
    /// </summary>
    public void SwitchScene()
    {
        Send(Begin(NetMsgId.SC_EXIT_SCENE));
        SendScene();
        SendObject(Role.Object);
    }

    void Handle(LoadArchive ar)
    {
        int id = 0;
        if (!ar.ReadInt(ref id))
            return;
        switch ((NetMsgId)id)
        {
            case NetMsgId.CS_LOGIN:
                {
                    string account = null, password = null, validate = null;
                    ar.ReadString(ref account);
                    ar.ReadString(ref password);
                    ar.ReadString(ref validate);
                    mAccount = account ?? string.Empty;
                    Program.Log("login " + mAccount);
                    SendRoles();
                    break;
                }
            case NetMsgId.CS_CREATE_ROLE:
                {
                    VarList args = null;
                    ar.ReadVarList(ref args);
                    Program.Log("create role " + args);
                    ServerData.RoleData role = Program.CreateRole(args.GetInt(0), args.GetWideStr(1), args.GetInt(2), args.GetInt(3), args.GetInt(4));
                    if (role == null)
                        SendError(21104);
                    else
                        SendRoles();
                    break;
                }
            case NetMsgId.CS_DELETE_ROLE:
                {
                    string name = null;
                    ar.ReadString(ref name);
                    Program.Log("delete role " + name);
                    ServerData.RoleData role = Program.FindRole(name);
                    if (role != null)
                        role.Deleted = 1;
                    SendRoles();
                    break;
                }
            case NetMsgId.CS_CHOOSE_ROLE:
                {
                    string name = null;
                    ar.ReadString(ref name);
                    Program.Log("choose role " + name);
                    ServerData.RoleData role = Program.FindRole(name);
                    if (role == null)
                        SendError(21129);
                    else
                        EnterScene(role);
                    break;
                }
            case NetMsgId.CS_CLIENT_READY:
                Program.Log("client ready");
                break;
            case NetMsgId.CS_CUSTOM:
                {
                    VarList args = null;
                    ar.ReadVarList(ref args);
                    string text = string.Empty;
                    for (int i = 1; i < args.GetCount(); i++)
                        text += " " + ServerData.FormatValue(args.GetVar(i));
                    Program.Log("custom " + args.GetInt(0) + text);
                    break;
                }
            case NetMsgId.CS_SELECT:
                {
                    ObjectID ident = ObjectID.zero;
                    int func = 0;
                    ar.ReadObject(ref ident);
                    ar.ReadInt(ref func);
                    Program.Log("select " + ident + " " + func);
                    break;
                }
            case NetMsgId.CS_REQUEST_MOVE:
                {
                    int mode = 0;
                    VarList args = null;
                    ar.ReadInt(ref mode);
                    ar.ReadVarList(ref args);
                    Program.Log("move " + mode + " " + args);
                    break;
                }
            default:
                Program.Log("unknown message " + id);
                break;
        }
    }
}

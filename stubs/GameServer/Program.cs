// Stand-in for the game's server: accepts the client on 127.0.0.1, answers login (any account),
// the role list, role creation, deletion and choice, sends the scene and the player's object with
// its properties, records and views from data.json, logs every request it gets (custom messages
// with their arguments), and sends the property changes, record rows and custom messages typed on
// its standard input (see Help), and puts objects in the player's view, moves them and takes them
// out again as its console tells it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SysUtils;
using ZenvaLor;

public static class Program
{
    static readonly object sLock = new object();
    static ServerData sData;
    static readonly List<Session> sSessions = new List<Session>();
    static uint sNextSerial = 1000;
    static List<ServerData.Prop> sFirstSceneProps;

    const string Help =
        "commands (to every player in the game):\n" +
        "  prop <name> <value>                  set a property of the player\n" +
        "  sceneprop <name> <value>             set a property of the scene\n" +
        "  recadd <record> <value>...           append a row to a record of the player\n" +
        "  recset <record> <row> <col> <value>  change one cell\n" +
        "  recdel <record> <row>                remove a row\n" +
        "  recclear <record>                    remove every row\n" +
        "  custom <header> <value>...           send a custom message\n" +
        "  gmcc <function> <sender> <text>      send a GM service message (text to the line's end)\n" +
        "  add <object> <x> <z> <name>=<value>... [@<record> <cols> <cell>...]...\n" +
        "                                       put an object (NPC, monster, role) with its records in view\n" +
        "  remove <object>                      take an object out of view\n" +
        "  objprop <object> <name> <value>      set a property of an object in view\n" +
        "  move <object> <x> <z>                move an object in view (or the player) there\n" +
        "  viewadd <view> <index> <object> <name>=<value>... [@<record> <cols> <cell>...]...\n" +
        "                                       put an item with its records in a view of the player\n" +
        "  viewremove <view> <index>            take the item out of a view of the player\n" +
        "  scene <id> <x> <z> <name>=<value>... switch the player to scene id at x z: the data file's\n" +
        "                                       scene with that ID and Resource, its own name (scenes)\n" +
        "                                       and those properties;\n" +
        "                                       no objects in view\n" +
        "  viewprop <view> <index> <name> <value> set a property of an item in a view of the player\n" +
        "  quit\n" +
        "values: i:30 l:1000 f:1.5 d:1.5 s:text w:text o:1-2 b:1";

    public static int Main(string[] args)
    {
        string dataPath = Path.Combine(AppContext.BaseDirectory, "data.json");
        int port = -1;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
                dataPath = args[++i];
            else if (args[i] == "--port" && i + 1 < args.Length)
                port = int.Parse(args[++i], CultureInfo.InvariantCulture);
            else
            {
                Console.Error.WriteLine("usage: GameServer [--data data.json] [--port 2001]\n" + Help);
                return 2;
            }
        }
        try
        {
            sData = ServerData.Load(dataPath);
            sFirstSceneProps = new List<ServerData.Prop>();
            foreach (ServerData.Prop p in sData.Scene.Props)
                sFirstSceneProps.Add(new ServerData.Prop { Name = p.Name, Value = p.Value });
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("[server] cannot read " + dataPath + ": " + e.Message);
            return 1;
        }
        if (port < 0)
            port = sData.Port;

        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        try
        {
            listener.Start();
        }
        catch (SocketException e)
        {
            Console.Error.WriteLine("[server] cannot listen on 127.0.0.1:" + port + ": " + e.Message);
            return 1;
        }
        Log("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        GlobalRank.Start();
        Thread accept = new Thread(() => AcceptLoop(listener));
        accept.IsBackground = true;
        accept.Start();

        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;
            if (line == "quit")
                break;
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                Log("bad command '" + line + "': " + e.Message + "\n" + Help);
            }
        }
        listener.Stop();
        Log("stopped");
        return 0;
    }

    public static void Log(string text)
    {
        lock (sLock)
        {
            Console.Out.WriteLine("[server] " + text);
            Console.Out.Flush();
        }
    }

    static void AcceptLoop(TcpListener listener)
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Session s = new Session(client);
                lock (sLock)
                    sSessions.Add(s);
                Thread t = new Thread(s.Run);
                t.IsBackground = true;
                t.Start();
            }
        }
        catch (Exception)
        {
        }
    }

    public static void Remove(Session s)
    {
        lock (sLock)
            sSessions.Remove(s);
    }

    static Var[] ParseValues(string[] parts, int start)
    {
        Var[] values = new Var[parts.Length - start];
        for (int i = start; i < parts.Length; i++)
            values[i - start] = ServerData.ParseValue(parts[i]);
        return values;
    }

    static ServerData.RecordData FindRecord(ServerData.ObjectData obj, string name)
    {
        foreach (ServerData.RecordData rec in obj.Records)
            if (rec.Name == name)
                return rec;
        throw new ArgumentException("no record " + name);
    }

    static ServerData.ViewData FindView(ServerData.RoleData role, string id)
    {
        int viewId = int.Parse(id, CultureInfo.InvariantCulture);
        foreach (ServerData.ViewData view in role.Views)
            if (view.Id == viewId)
                return view;
        throw new ArgumentException("no view " + id);
    }

    /// <summary>
    /// An object in view by its id: one the console added, or a player's own.
    /// </summary>
    static ServerData.ObjectData FindObject(ServerData.ObjectData player, string ident)
    {
        ObjectID id = ObjectID.FromString(ident);
        if (player.Ident == id)
            return player;
        foreach (ServerData.ObjectData obj in sData.Npcs)
            if (obj.Ident == id)
                return obj;
        throw new ArgumentException("no object " + ident + " in view");
    }

    /// <summary>
    /// Reads the name=type:text properties from parts[first] on, and after them any records as
    /// @<record> <cols> <cell>..., the cells row by row.
    /// </summary>
    static void ParseProps(string[] parts, int first, List<ServerData.Prop> props, List<ServerData.RecordData> records)
    {
        for (int i = first; i < parts.Length; i++)
        {
            if (parts[i].StartsWith("@"))
            {
                // @<record> <cols> <cell>...: a record of the object, its cells row by row
                ServerData.RecordData rec = new ServerData.RecordData { Name = parts[i].Substring(1), Cols = int.Parse(parts[i + 1], CultureInfo.InvariantCulture) };
                int cell = i + 2;
                for (i = cell; i < parts.Length && !parts[i].StartsWith("@"); i++)
                {
                    if ((i - cell) % rec.Cols == 0)
                        rec.Rows.Add(new Var[rec.Cols]);
                    rec.Rows[rec.Rows.Count - 1][(i - cell) % rec.Cols] = ServerData.ParseValue(parts[i]);
                }
                records.Add(rec);
                i--;
                continue;
            }
            int eq = parts[i].IndexOf('=');
            if (eq <= 0)
                throw new ArgumentException("property must be name=type:text, got " + parts[i]);
            SetProp(props, parts[i].Substring(0, eq), ServerData.ParseValue(parts[i].Substring(eq + 1)));
        }
    }

    /// <summary>
    /// The object of an add command, kept among the objects in view (in place of one with its id).
    /// </summary>
    static ServerData.ObjectData AddObject(string[] parts)
    {
        ServerData.ObjectData obj = new ServerData.ObjectData();
        obj.Ident = ObjectID.FromString(parts[1]);
        obj.Position[0] = float.Parse(parts[2], CultureInfo.InvariantCulture);
        obj.Position[2] = float.Parse(parts[3], CultureInfo.InvariantCulture);
        ParseProps(parts, 4, obj.Props, obj.Records);
        lock (sLock)
        {
            sData.Npcs.RemoveAll(o => o.Ident == obj.Ident);
            sData.Npcs.Add(obj);
        }
        return obj;
    }

    /// <summary>
    /// The scene of a scene command: the data file's scene properties with its ID and Resource, the
    /// name and properties of its own scene in the data file, and the properties given (none of
    /// the scene before), and no objects in view.
    /// </summary>
    static void SwitchScene(string[] parts)
    {
        lock (sLock)
        {
            sData.Scene.Props = new List<ServerData.Prop>();
            foreach (ServerData.Prop p in sFirstSceneProps)
            {
                if (p.Name != "Name")
                    sData.Scene.Props.Add(new ServerData.Prop { Name = p.Name, Value = p.Value });
            }
            // A scene of the data file (the first, or one of its scenes with that ID) has its own
            // properties and name; another has no name.
            List<List<ServerData.Prop>> scenes = new List<List<ServerData.Prop>> { sFirstSceneProps };
            scenes.AddRange(sData.Scenes);
            List<ServerData.Prop> own = scenes.Find(sc => sc.Exists(p => p.Name == "ID" && p.Value.GetString() == parts[1]));
            if (own != null)
            {
                foreach (ServerData.Prop p in own)
                    SetProp(sData.Scene.Props, p.Name, p.Value);
            }
            SetProp(sData.Scene.Props, "ID", Var.FromString(parts[1]));
            SetProp(sData.Scene.Props, "Resource", Var.FromString(parts[1]));
            for (int i = 4; i < parts.Length; i++)
            {
                int eq = parts[i].IndexOf('=');
                if (eq <= 0)
                    throw new ArgumentException("property must be name=type:text, got " + parts[i]);
                SetProp(sData.Scene.Props, parts[i].Substring(0, eq), ServerData.ParseValue(parts[i].Substring(eq + 1)));
            }
            sData.Npcs.Clear();
        }
    }

    static void SetProp(List<ServerData.Prop> props, string name, Var value)
    {
        foreach (ServerData.Prop p in props)
        {
            if (p.Name == name)
            {
                p.Value = value;
                return;
            }
        }
        props.Add(new ServerData.Prop { Name = name, Value = value });
    }

    /// <summary>
    /// Applies one console command to the data of every player in the game and sends it to them.
    /// </summary>
    static void Command(string line)
    {
        // A text value may hold spaces only as the last argument of prop and sceneprop.
        string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string cmd = parts[0];
        List<Session> sessions;
        lock (sLock)
            sessions = new List<Session>(sSessions);
        int sent = 0;
        ServerData.ObjectData added = cmd == "add" ? AddObject(parts) : null;
        if (cmd == "scene")
            SwitchScene(parts);
        if (cmd == "remove")
        {
            lock (sLock)
                sData.Npcs.RemoveAll(o => o.Ident == ObjectID.FromString(parts[1]));
        }
        foreach (Session s in sessions)
        {
            ServerData.RoleData role = s.Role;
            if (role == null)
                continue;
            ServerData.ObjectData player = role.Object;
            StoreArchive ar;
            switch (cmd)
            {
                case "prop":
                case "sceneprop":
                    {
                        string[] p3 = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                        Var value = ServerData.ParseValue(p3[2]);
                        ServerData.ObjectData target = cmd == "prop" ? player : sData.Scene;
                        SetProp(target.Props, p3[1], value);
                        ar = Session.Begin(NetMsgId.SC_PROPERTY);
                        Session.WriteTarget(ar, cmd == "prop" ? player.Ident : sData.Scene.Ident);
                        ar.WriteInt(1);
                        ar.WriteString(p3[1]);
                        ar.WriteVar(value);
                        break;
                    }
                case "recadd":
                    {
                        ServerData.RecordData rec = FindRecord(player, parts[1]);
                        Var[] cells = ParseValues(parts, 2);
                        if (cells.Length != rec.Cols)
                            throw new ArgumentException(rec.Name + " has " + rec.Cols + " columns");
                        rec.Rows.Add(cells);
                        ar = Session.Begin(NetMsgId.SC_RECORD_ADD_ROW);
                        Session.WriteTarget(ar, player.Ident);
                        ar.WriteString(rec.Name);
                        ar.WriteInt(rec.Rows.Count - 1);
                        ar.WriteInt(1);
                        foreach (Var v in cells)
                            ar.WriteVar(v);
                        break;
                    }
                case "recset":
                    {
                        ServerData.RecordData rec = FindRecord(player, parts[1]);
                        int row = int.Parse(parts[2], CultureInfo.InvariantCulture);
                        int col = int.Parse(parts[3], CultureInfo.InvariantCulture);
                        Var value = ServerData.ParseValue(parts[4]);
                        if (row < 0 || row >= rec.Rows.Count || col < 0 || col >= rec.Cols)
                            throw new ArgumentException("no cell " + row + "," + col);
                        rec.Rows[row][col] = value;
                        ar = Session.Begin(NetMsgId.SC_RECORD_GRID);
                        Session.WriteTarget(ar, player.Ident);
                        ar.WriteString(rec.Name);
                        ar.WriteInt(1);
                        ar.WriteInt(row);
                        ar.WriteInt(col);
                        ar.WriteVar(value);
                        break;
                    }
                case "recdel":
                    {
                        ServerData.RecordData rec = FindRecord(player, parts[1]);
                        int row = int.Parse(parts[2], CultureInfo.InvariantCulture);
                        if (row < 0 || row >= rec.Rows.Count)
                            throw new ArgumentException("no row " + row);
                        rec.Rows.RemoveAt(row);
                        ar = Session.Begin(NetMsgId.SC_RECORD_REMOVE_ROW);
                        Session.WriteTarget(ar, player.Ident);
                        ar.WriteString(rec.Name);
                        ar.WriteInt(row);
                        break;
                    }
                case "recclear":
                    {
                        ServerData.RecordData rec = FindRecord(player, parts[1]);
                        rec.Rows.Clear();
                        ar = Session.Begin(NetMsgId.SC_RECORD_CLEAR);
                        Session.WriteTarget(ar, player.Ident);
                        ar.WriteString(rec.Name);
                        break;
                    }
                case "custom":
                    {
                        VarList list = new VarList();
                        list.AddInt(int.Parse(parts[1], CultureInfo.InvariantCulture));
                        foreach (Var v in ParseValues(parts, 2))
                            list.AddVar(v);
                        ar = Session.Begin(NetMsgId.SC_CUSTOM);
                        ar.WriteVarList(list);
                        break;
                    }
                case "gmcc":
                    {
                        string[] p4 = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                        VarList list = new VarList();
                        list.AddWideStr(p4[1]);
                        list.AddWideStr(p4[2]);
                        list.AddWideStr(p4[3]);
                        ar = Session.Begin(NetMsgId.SC_FROM_GMCC);
                        ar.WriteVarList(list);
                        break;
                    }
                case "add":
                    s.SendObject(added);
                    sent++;
                    continue;
                case "viewadd":
                    {
                        ServerData.ViewData view = FindView(role, parts[1]);
                        ServerData.ItemData item = new ServerData.ItemData();
                        item.Index = int.Parse(parts[2], CultureInfo.InvariantCulture);
                        item.Ident = ObjectID.FromString(parts[3]);
                        ParseProps(parts, 4, item.Props, item.Records);
                        view.Items.RemoveAll(it => it.Index == item.Index);
                        view.Items.Add(item);
                        ar = Session.Begin(NetMsgId.SC_VIEW_ADD);
                        ar.WriteInt(view.Id);
                        ar.WriteInt(item.Index);
                        ar.WriteObject(item.Ident);
                        Session.WriteProps(ar, item.Props);
                        s.Send(ar);
                        foreach (ServerData.RecordData rec in item.Records)
                            s.SendRecord(item.Ident, rec, NetTarget.ViewObj, view.Id, item.Index);
                        sent++;
                        continue;
                    }
                case "viewremove":
                    {
                        ServerData.ViewData view = FindView(role, parts[1]);
                        int index = int.Parse(parts[2], CultureInfo.InvariantCulture);
                        view.Items.RemoveAll(it => it.Index == index);
                        ar = Session.Begin(NetMsgId.SC_VIEW_REMOVE);
                        ar.WriteInt(view.Id);
                        ar.WriteInt(index);
                        break;
                    }
                case "scene":
                    player.Position[0] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                    player.Position[2] = float.Parse(parts[3], CultureInfo.InvariantCulture);
                    s.SwitchScene();
                    sent++;
                    continue;
                case "remove":
                    ar = Session.Begin(NetMsgId.SC_REMOVE_OBJECT);
                    ar.WriteObject(ObjectID.FromString(parts[1]));
                    break;
                case "objprop":
                    {
                        string[] p4 = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                        ServerData.ObjectData target = FindObject(player, p4[1]);
                        Var value = ServerData.ParseValue(p4[3]);
                        SetProp(target.Props, p4[2], value);
                        ar = Session.Begin(NetMsgId.SC_PROPERTY);
                        Session.WriteTarget(ar, target.Ident);
                        ar.WriteInt(1);
                        ar.WriteString(p4[2]);
                        ar.WriteVar(value);
                        break;
                    }
                case "move":
                    {
                        ServerData.ObjectData target = FindObject(player, parts[1]);
                        target.Position[0] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                        target.Position[2] = float.Parse(parts[3], CultureInfo.InvariantCulture);
                        float speed = 5;
                        foreach (ServerData.Prop p in target.Props)
                            if (p.Name == "MoveSpeed")
                                speed = p.Value.GetFloat();
                        ar = Session.Begin(NetMsgId.SC_MOVING);
                        ar.WriteObject(target.Ident);
                        for (int i = 0; i < 4; i++)
                            ar.WriteFloat(target.Position[i]);
                        ar.WriteFloat(speed);
                        ar.WriteInt(0);
                        break;
                    }
                case "viewprop":
                    {
                        string[] p5 = line.Split(new[] { ' ' }, 5, StringSplitOptions.RemoveEmptyEntries);
                        int viewId = int.Parse(p5[1], CultureInfo.InvariantCulture);
                        int index = int.Parse(p5[2], CultureInfo.InvariantCulture);
                        ServerData.ViewData view = role.Views.Find(v => v.Id == viewId);
                        ServerData.ItemData item = view == null ? null : view.Items.Find(i => i.Index == index);
                        if (item == null)
                            throw new ArgumentException("no item " + index + " in view " + viewId);
                        Var value = ServerData.ParseValue(p5[4]);
                        SetProp(item.Props, p5[3], value);
                        ar = Session.Begin(NetMsgId.SC_PROPERTY);
                        ar.WriteInt((int)NetTarget.ViewObj);
                        ar.WriteInt(viewId);
                        ar.WriteInt(index);
                        ar.WriteInt(1);
                        ar.WriteString(p5[3]);
                        ar.WriteVar(value);
                        break;
                    }
                default:
                    throw new ArgumentException("unknown command");
            }
            s.Send(ar);
            sent++;
        }
        Log(cmd + " sent to " + sent + " player(s)");
    }

    /// <summary>
    /// Makes a role for a new name from the first role of the data file: the same object data
    /// and views under a new object id, with the name and the chosen job, sex and nation, the
    /// model of that job and sex (no weapon look of its own), and the first role's skills under
    /// that job's IDs.
    /// </summary>
    public static ServerData.RoleData CreateRole(int index, string name, int job, int sex, int nation)
    {
        lock (sLock)
        {
            foreach (ServerData.RoleData r in sData.Roles)
                if (r.Deleted == 0 && r.Name == name)
                    return null;
            ServerData.RoleData tpl = sData.Roles[0];
            ServerData.RoleData role = new ServerData.RoleData();
            role.Index = index;
            role.Name = name;
            role.Para = "Sex," + sex + ";Level,1;Job," + job + ";RoleCreateTime," + (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            role.Object = new ServerData.ObjectData();
            role.Object.Ident = new ObjectID(tpl.Object.Ident.m_nIdent + (uint)sData.Roles.Count, sNextSerial++);
            Array.Copy(tpl.Object.Position, role.Object.Position, 4);
            foreach (ServerData.Prop p in tpl.Object.Props)
                role.Object.Props.Add(new ServerData.Prop { Name = p.Name, Value = p.Value });
            SetProp(role.Object.Props, "Name", Var.FromWideStr(name));
            SetProp(role.Object.Props, "Job", Var.FromInt(job));
            SetProp(role.Object.Props, "Sex", Var.FromInt(sex));
            SetProp(role.Object.Props, "Nation", Var.FromInt(nation));
            SetProp(role.Object.Props, "Level", Var.FromInt(1));
            // The model of the job and sex (RoleInfo.xml: role_1 to role_8 two a job, role_9 job 5's).
            Var model = Var.FromString("role_" + (job < 5 ? job * 2 - 2 + sex : 9));
            SetProp(role.Object.Props, "Config", model);
            SetProp(role.Object.Props, "Resource", model);
            // No weapon look of its own: the client shows its model's (RoleInfo.xml's Weapon).
            SetProp(role.Object.Props, "Weapon", Var.FromString(""));
            foreach (ServerData.RecordData rec in tpl.Object.Records)
            {
                ServerData.RecordData copy = new ServerData.RecordData { Name = rec.Name, Cols = rec.Cols };
                foreach (Var[] row in rec.Rows)
                    copy.Rows.Add(rec.Name == "ShortCut" || rec.Name == "CittaRecord" ? Array.ConvertAll(row, v => JobSkill(v, job)) : (Var[])row.Clone());
                role.Object.Records.Add(copy);
            }
            role.Views = tpl.Views.ConvertAll(v => v.Id != 7 ? v : new ServerData.ViewData
            {
                Id = v.Id, Capacity = v.Capacity, Props = v.Props,
                Items = v.Items.ConvertAll(it => new ServerData.ItemData
                {
                    Index = it.Index, Ident = it.Ident, Records = it.Records,
                    Props = it.Props.ConvertAll(p => new ServerData.Prop { Name = p.Name, Value = p.Name == "Config" ? JobSkill(p.Value, job) : p.Value })
                })
            });
            sData.Roles.Add(role);
            return role;
        }
    }

    /// <summary>
    /// The first role's skills (its shortcuts, techniques and skill view 7) under the new role's
    /// job: SkillInfo.xml numbers job 1's "11..." and job N's "1N...".
    /// </summary>
    static Var JobSkill(Var v, int job)
    {
        string s = v.Type == (int)Var.VType.VTYPE_STRING ? v.GetString() : string.Empty;
        return s.StartsWith("11", StringComparison.Ordinal) ? Var.FromString("1" + job + s.Substring(2)) : v;
    }

    public static ServerData.RoleData FindRole(string name)
    {
        lock (sLock)
        {
            foreach (ServerData.RoleData r in sData.Roles)
                if (r.Deleted == 0 && r.Name == name)
                    return r;
        }
        return null;
    }

    public static List<ServerData.RoleData> Roles()
    {
        lock (sLock)
            return new List<ServerData.RoleData>(sData.Roles);
    }

    public static ServerData Data
    {
        get { return sData; }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using SysUtils;

/// <summary>
/// What the stand-in serves, read from its JSON data file: the scene, the roles with their
/// object's position, properties, records and views. A value is written as its type and text:
/// "i:30" int, "l:1000" int64, "f:1.5" float, "d:1.5" double, "s:text" string, "w:text" wide
/// string, "o:1-2" object id, "b:1" bool.
/// </summary>
public class ServerData
{
    public class Prop
    {
        public string Name;
        public Var Value;
    }

    public class RecordData
    {
        public string Name;
        public int Cols;
        public List<Var[]> Rows = new List<Var[]>();
    }

    public class ItemData
    {
        public int Index;
        public ObjectID Ident;
        public List<Prop> Props = new List<Prop>();
        public List<RecordData> Records = new List<RecordData>();
    }

    public class ViewData
    {
        public int Id;
        public int Capacity;
        public List<Prop> Props = new List<Prop>();
        public List<ItemData> Items = new List<ItemData>();
    }

    public class ObjectData
    {
        public ObjectID Ident;
        public float[] Position = new float[4];
        public List<Prop> Props = new List<Prop>();
        public List<RecordData> Records = new List<RecordData>();
    }

    public class RoleData
    {
        public int Index;
        public string Name;
        public string Para;
        public int Deleted;
        public ObjectData Object;
        public List<ViewData> Views = new List<ViewData>();
    }

    public int Port = 2001;
    public ObjectData Scene;
    // The other scenes a scene command switches to, each its own properties (ID, Name, ...).
    public List<List<Prop>> Scenes = new List<List<Prop>>();
    public List<ObjectData> Npcs = new List<ObjectData>();
    public List<RoleData> Roles = new List<RoleData>();

    public static Var ParseValue(string text)
    {
        if (text == null || text.Length < 2 || text[1] != ':')
            throw new FormatException("value must be type:text, got " + text);
        string v = text.Substring(2);
        CultureInfo ci = CultureInfo.InvariantCulture;
        switch (text[0])
        {
            case 'i': return Var.FromInt(int.Parse(v, ci));
            case 'l': return Var.FromInt64(long.Parse(v, ci));
            case 'f': return Var.FromFloat(float.Parse(v, ci));
            case 'd': return Var.FromDouble(double.Parse(v, ci));
            case 's': return Var.FromString(v);
            case 'w': return Var.FromWideStr(v);
            case 'o': return Var.FromObject(ObjectID.FromString(v));
            case 'b': return Var.FromBool(v == "1" || v == "true");
        }
        throw new FormatException("unknown value type in " + text);
    }

    public static string FormatValue(Var v)
    {
        switch ((Var.VType)v.Type)
        {
            case Var.VType.VTYPE_INT: return "i:" + v.GetInt();
            case Var.VType.VTYPE_INT64: return "l:" + v.GetInt64();
            case Var.VType.VTYPE_FLOAT: return "f:" + v.GetFloat().ToString(CultureInfo.InvariantCulture);
            case Var.VType.VTYPE_DOUBLE: return "d:" + v.GetDouble().ToString(CultureInfo.InvariantCulture);
            case Var.VType.VTYPE_STRING: return "s:" + v.GetString();
            case Var.VType.VTYPE_WIDESTR: return "w:" + v.GetWideStr();
            case Var.VType.VTYPE_OBJECT: return "o:" + v.GetObject();
            case Var.VType.VTYPE_BOOL: return "b:" + (v.GetBool() ? 1 : 0);
        }
        return "?";
    }

    static List<Prop> ReadProps(JsonElement e)
    {
        List<Prop> props = new List<Prop>();
        JsonElement p;
        if (e.TryGetProperty("props", out p))
        {
            foreach (JsonProperty jp in p.EnumerateObject())
                props.Add(new Prop { Name = jp.Name, Value = ParseValue(jp.Value.GetString()) });
        }
        return props;
    }

    static List<RecordData> ReadRecords(JsonElement e)
    {
        List<RecordData> records = new List<RecordData>();
        JsonElement r;
        if (!e.TryGetProperty("records", out r))
            return records;
        foreach (JsonElement je in r.EnumerateArray())
        {
            RecordData rec = new RecordData();
            rec.Name = je.GetProperty("name").GetString();
            rec.Cols = je.GetProperty("cols").GetInt32();
            foreach (JsonElement row in je.GetProperty("rows").EnumerateArray())
            {
                Var[] cells = new Var[rec.Cols];
                int c = 0;
                foreach (JsonElement cell in row.EnumerateArray())
                {
                    if (c < rec.Cols)
                        cells[c] = ParseValue(cell.GetString());
                    c++;
                }
                if (c != rec.Cols)
                    throw new FormatException("record " + rec.Name + ": a row has " + c + " cells, not " + rec.Cols);
                rec.Rows.Add(cells);
            }
            records.Add(rec);
        }
        return records;
    }

    static ObjectData ReadObject(JsonElement e)
    {
        ObjectData obj = new ObjectData();
        obj.Ident = ObjectID.FromString(e.GetProperty("object").GetString());
        JsonElement pos;
        if (e.TryGetProperty("position", out pos))
        {
            int i = 0;
            foreach (JsonElement f in pos.EnumerateArray())
            {
                if (i < 4)
                    obj.Position[i] = f.GetSingle();
                i++;
            }
        }
        obj.Props = ReadProps(e);
        obj.Records = ReadRecords(e);
        return obj;
    }

    public static ServerData Load(string path)
    {
        ServerData data = new ServerData();
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }))
        {
            JsonElement root = doc.RootElement;
            JsonElement e;
            if (root.TryGetProperty("port", out e))
                data.Port = e.GetInt32();
            data.Scene = ReadObject(root.GetProperty("scene"));
            if (root.TryGetProperty("scenes", out e))
            {
                foreach (JsonElement je in e.EnumerateArray())
                    data.Scenes.Add(ReadProps(je));
            }
            if (root.TryGetProperty("npcs", out e))
            {
                foreach (JsonElement je in e.EnumerateArray())
                    data.Npcs.Add(ReadObject(je));
            }
            foreach (JsonElement je in root.GetProperty("roles").EnumerateArray())
            {
                RoleData role = new RoleData();
                role.Index = je.GetProperty("index").GetInt32();
                role.Name = je.GetProperty("name").GetString();
                role.Para = je.GetProperty("para").GetString();
                role.Object = ReadObject(je);
                JsonElement views;
                if (je.TryGetProperty("views", out views))
                {
                    foreach (JsonElement jv in views.EnumerateArray())
                    {
                        ViewData view = new ViewData();
                        view.Id = jv.GetProperty("id").GetInt32();
                        view.Capacity = jv.GetProperty("capacity").GetInt32();
                        view.Props = ReadProps(jv);
                        JsonElement items;
                        if (jv.TryGetProperty("items", out items))
                        {
                            foreach (JsonElement ji in items.EnumerateArray())
                            {
                                ItemData item = new ItemData();
                                item.Index = ji.GetProperty("index").GetInt32();
                                item.Ident = ObjectID.FromString(ji.GetProperty("object").GetString());
                                item.Props = ReadProps(ji);
                                item.Records = ReadRecords(ji);
                                view.Items.Add(item);
                            }
                        }
                        role.Views.Add(view);
                    }
                }
                data.Roles.Add(role);
            }
        }
        if (data.Roles.Count == 0)
            throw new FormatException("the data file has no role");
        return data;
    }
}

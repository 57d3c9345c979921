// Stands in for Unity's prefab assets. A prefab here is a plain JSON file among the resources:
// Resources.Load("A/B") finds Assets/Resources/A/B.prefab.json, which describes one object and
// its children:
//   { "name": "B", "active": true, "layer": "UI", "tag": "UIEvent",
//     "position": [0, 0, 0], "rotation": [0, 0, 0], "scale": [1, 1, 1],
//     "components": [ { "type": "UILabel", "text": "Hello", "width": 120 } ],
//     "children": [ { "name": "Child", ... } ] }
// Every key may be left out: the root is named after the file, objects are active, a layer
// (name or number) is the parent's, a transform is the identity (rotation: Euler angles). A
// component names its type by simple name (Unity's, NGUI's or the game's); its other keys set the
// field or property of that name: numbers, strings, bools, enums by name, vectors, colours and
// rects as arrays, quaternions as Euler angles, arrays and lists as arrays, and objects of the same
// prefab as paths from its root ("" the root, "A/B" a descendant): the object, its transform or
// its component of the member's type ("A/B:UILabel" names the type).
// A loaded prefab is a template outside the scene: not active there, its scripts get no messages;
// Object.Instantiate copies it into the scene, with the values Unity would serialize.
// A data asset (ScriptableObject) is P.asset.json: { "type": "GameConfigList", "list": [ ... ] },
// its keys set as a component's; a JSON object gives a plain [Serializable] class its fields and
// a Dictionary<string, T> its entries (PropPack's mValues).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Prefab
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static int scannedAssemblies;

        // The template of a prefab file (loaded once), or null when it can't be read.
        internal static GameObject Load(string file)
        {
            if (loaded.TryGetValue(file, out GameObject cached) && cached) return cached;
            GameObject root;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    var sets = new List<Action>();
                    string name = Path.GetFileName(file);
                    root = Build(doc.RootElement, null, name.Substring(0, name.Length - ".prefab.json".Length), sets, file);
                    root.asset = true;
                    foreach (Action set in sets) set();
                }
            }
            catch (Exception e) when (e is JsonException || e is IOException || e is InvalidOperationException)
            {
                Debug.LogError("The prefab '" + file + "' can't be read: " + e.Message);
                return null;
            }
            loaded[file] = root;
            return root;
        }

        // The data asset of a file, read anew each time (its readers empty a table they drop), or
        // null when it can't be read.
        internal static ScriptableObject LoadAsset(string file)
        {
            ScriptableObject asset;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    string typeName = Str(doc.RootElement, "type");
                    Type type = FindType(typeName);
                    if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                    {
                        Debug.LogError("The asset '" + file + "' names a type that is not there: " + typeName);
                        return null;
                    }
                    asset = (ScriptableObject)Activator.CreateInstance(type, true);
                    string name = Path.GetFileName(file);
                    asset.name = name.Substring(0, name.Length - ".asset.json".Length);
                    foreach (JsonProperty m in doc.RootElement.EnumerateObject())
                        if (m.Name != "type") SetMember(asset, m.Name, m.Value, null, file);
                }
            }
            catch (Exception e) when (e is JsonException || e is IOException || e is InvalidOperationException)
            {
                Debug.LogError("The asset '" + file + "' can't be read: " + e.Message);
                return null;
            }
            return asset;
        }

        // Makes the object and its children; the member values are set once the whole tree is
        // there (they may name other objects of it).
        static GameObject Build(JsonElement e, GameObject parent, string defaultName, List<Action> sets, string file)
        {
            var go = new GameObject(Str(e, "name") ?? defaultName);
            EngineLoop.objects.Remove(go);
            if (e.TryGetProperty("active", out JsonElement active)) go.self = active.GetBoolean();
            go.layer = parent != null ? parent.layer : 0;
            if (e.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            Transform t = go.transform;
            if (parent != null) t.SetParentNoEvents(parent.transform, false);
            if (e.TryGetProperty("position", out JsonElement p)) t.localPosition = (Vector3)Convert(p, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out JsonElement r)) t.localRotation = (Quaternion)Convert(r, typeof(Quaternion), null);
            if (e.TryGetProperty("scale", out JsonElement s)) t.localScale = (Vector3)Convert(s, typeof(Vector3), null);
            if (e.TryGetProperty("components", out JsonElement components))
                foreach (JsonElement c in components.EnumerateArray())
                {
                    string typeName = Str(c, "type");
                    Type type = FindType(typeName);
                    if (type == null)
                    {
                        Debug.LogError("The prefab '" + file + "' names a component type that is not there: " + typeName);
                        continue;
                    }
                    Component comp = type == typeof(Transform) ? t : (Component)Activator.CreateInstance(type, true);
                    if (comp != t)
                    {
                        comp.go = go;
                        go.components.Add(comp);
                    }
                    foreach (JsonProperty m in c.EnumerateObject())
                    {
                        if (m.Name == "type") continue;
                        JsonElement value = m.Value.Clone();
                        string member = m.Name;
                        sets.Add(() => SetMember(comp, member, value, go.transform.root.gameObject, file));
                    }
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) Build(child, go, "GameObject", sets, file);
            return go;
        }

        static string Str(JsonElement e, string key)
        {
            return e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        // A component or data asset type by simple or full name in the loaded assemblies and the
        // ones they reference (as in a Unity player, every script assembly is there from the start).
        static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (types.TryGetValue(name, out Type known)) return known;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                    try { Assembly.Load(r); } catch (Exception) { }
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (!types.TryGetValue(name, out Type found) && assemblies.Length != scannedAssemblies)
            {
                scannedAssemblies = assemblies.Length;
                foreach (Assembly a in assemblies)
                {
                    Type[] all;
                    try { all = a.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { all = ex.Types; }
                    foreach (Type t in all)
                    {
                        if (t == null || !(typeof(Component).IsAssignableFrom(t) || typeof(ScriptableObject).IsAssignableFrom(t)) || t.IsAbstract) continue;
                        if (!types.ContainsKey(t.Name)) types[t.Name] = t;
                        if (t.FullName != t.Name) types[t.FullName] = t;
                    }
                }
                types.TryGetValue(name, out found);
            }
            return found;
        }

        static void SetMember(object comp, string name, JsonElement value, GameObject root, string file)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            string error = "no such field or property";
            try
            {
                for (Type t = comp.GetType(); t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, all);
                    if (f != null && !f.IsInitOnly)
                    {
                        f.SetValue(comp, Convert(value, f.FieldType, root));
                        return;
                    }
                    PropertyInfo p = t.GetProperty(name, all);
                    if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                    {
                        p.SetValue(comp, Convert(value, p.PropertyType, root));
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                error = (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message;
            }
            Debug.LogError("The asset '" + file + "' can't set " + (comp is Component c ? c.name + "." : "") + comp.GetType().Name + "." + name + ": " + error);
        }

        // The value of a JSON element as the member's type.
        static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return Find(root, v.GetString(), type);
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum)
                return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, v.GetInt32()) : Enum.Parse(type, v.GetString(), true);
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array a = Array.CreateInstance(et, v.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray()) a.SetValue(Convert(item, et, root), i++);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], root));
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var d = (IDictionary)Activator.CreateInstance(type);
                foreach (JsonProperty m in v.EnumerateObject()) d[m.Name] = Convert(m.Value, type.GetGenericArguments()[1], root);
                return d;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object o = Activator.CreateInstance(type, true);
                foreach (JsonProperty m in v.EnumerateObject()) SetMember(o, m.Name, m.Value, root, "");
                return o;
            }
            float[] n = Numbers(v);
            float N(int i) { return i < n.Length ? n[i] : 0f; }
            if (type == typeof(Vector2)) return new Vector2(N(0), N(1));
            if (type == typeof(Vector3)) return new Vector3(N(0), N(1), N(2));
            if (type == typeof(Vector4)) return new Vector4(N(0), N(1), N(2), N(3));
            if (type == typeof(Quaternion)) return n.Length == 4 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(N(0), N(1), N(2));
            if (type == typeof(Color)) return new Color(N(0), N(1), N(2), n.Length > 3 ? n[3] : 1f);
            if (type == typeof(Color32)) return new Color32((byte)N(0), (byte)N(1), (byte)N(2), n.Length > 3 ? (byte)n[3] : (byte)255);
            if (type == typeof(Rect)) return new Rect(N(0), N(1), N(2), N(3));
            throw new FormatException("a value of type " + type.Name + " can't be given");
        }

        static float[] Numbers(JsonElement v)
        {
            var n = new List<float>();
            foreach (JsonElement item in v.EnumerateArray()) n.Add(item.GetSingle());
            return n.ToArray();
        }

        // "A/B" or "A/B:Type" from the prefab's root: the object, its transform or its component.
        static Object Find(GameObject root, string path, Type type)
        {
            string typeName = null;
            int colon = path.LastIndexOf(':');
            if (colon >= 0)
            {
                typeName = path.Substring(colon + 1);
                path = path.Substring(0, colon);
            }
            Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null) throw new FormatException("no object '" + path + "' in the prefab");
            if (typeName != null)
            {
                foreach (Component c in t.go.components)
                    if (c.GetType().Name == typeName && type.IsInstanceOfType(c)) return c;
                throw new FormatException("no " + typeName + " on '" + path + "'");
            }
            if (type.IsInstanceOfType(t.go)) return t.go;
            Component found = t.go.GetComponent(type);
            if (found == null) throw new FormatException("no " + type.Name + " on '" + path + "'");
            return found;
        }
    }
}

// Stand-in for Unity's Resources: assets under Assets/Resources by path without extension. A
// text or bytes file loads as a TextAsset; a prefab (P.prefab.json, see Prefab.cs) as its
// GameObject, or the component of the type asked for on its root; a data asset (P.asset.json) as
// its ScriptableObject; art's blank placeholders: a texture's (P.tex.json, { "width": 512,
// "height": 512 }) as a blank Texture2D of that size, a material's (P.mat.json, the same) as a
// Material with such a texture; other assets are not available and load as null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".bytes", ".xml", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, TextAsset> loaded = new Dictionary<string, TextAsset>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return LoadPrefab(path, systemTypeInstance);
            string file = FindFile(Application.dataPath + "/Resources", path);
            if (file == null || Array.IndexOf(textExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0) return LoadPrefab(path, systemTypeInstance);
            if (!loaded.TryGetValue(file, out TextAsset asset) || !asset)
                loaded[file] = asset = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
            return asset;
        }

        static Object LoadPrefab(string path, Type type)
        {
            string root = Application.dataPath + "/Resources";
            if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
            {
                string file = FindFile(root, path + ".prefab");
                GameObject prefab = file != null && file.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase) ? Prefab.Load(file) : null;
                if (prefab != null) return type.IsInstanceOfType(prefab) ? prefab : prefab.GetComponent(type);
            }
            if (type.IsAssignableFrom(typeof(Material)))
            {
                Texture2D tex = Placeholder(root, path, ".mat");
                if (tex != null) return new Material((Shader)null) { name = tex.name, mainTexture = tex };
            }
            if (type.IsAssignableFrom(typeof(Texture2D)))
            {
                Texture2D tex = Placeholder(root, path, ".tex");
                if (tex != null) return tex;
            }
            if (type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = FindFile(root, path + ".asset");
                ScriptableObject asset = file != null && file.EndsWith(".asset.json", StringComparison.OrdinalIgnoreCase) ? Prefab.LoadAsset(file) : null;
                if (type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        // The blank texture of the placeholder file P.kind.json, or null.
        static Texture2D Placeholder(string root, string path, string kind)
        {
            string file = FindFile(root, path + kind);
            if (file == null || !file.EndsWith(kind + ".json", StringComparison.OrdinalIgnoreCase)) return null;
            using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(file)))
            {
                System.Text.Json.JsonElement e;
                int w = doc.RootElement.TryGetProperty("width", out e) ? e.GetInt32() : 512;
                int h = doc.RootElement.TryGetProperty("height", out e) ? e.GetInt32() : 512;
                return new Texture2D(w, h) { name = Path.GetFileName(path) };
            }
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { loaded = Load(path, type) }; }

        // Every asset stays loaded.
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        public static void UnloadAsset(Object assetToUnload) { }

        // The file of a path without extension under a folder; names match in any case.
        internal static string FindFile(string root, string path)
        {
            string dir = root;
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Entry(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            return Entry(Directory.GetFiles(dir), parts[parts.Length - 1], true);
        }

        static string Entry(string[] entries, string name, bool withoutExtension)
        {
            foreach (string e in entries)
            {
                string n = withoutExtension ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
                if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) return e;
            }
            return null;
        }
    }
}

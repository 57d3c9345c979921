// Stand-in for Unity's Resources: assets under Assets/Resources by path without extension. A
// text or bytes file loads as a TextAsset; a prefab (P.prefab.json, see Prefab.cs) as its
// GameObject, or the component of the type asked for on its root; a data asset (P.asset.json) as
// its ScriptableObject; other assets (textures) are not available and load as null.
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
            if (type.IsAssignableFrom(typeof(ScriptableObject)) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = FindFile(root, path + ".asset");
                ScriptableObject asset = file != null && file.EndsWith(".asset.json", StringComparison.OrdinalIgnoreCase) ? Prefab.LoadAsset(file) : null;
                if (type.IsInstanceOfType(asset)) return asset;
            }
            return null;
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

// Stand-in for Unity's PlayerPrefs: keyed ints, floats and strings, kept in the file
// PlayerPrefs.txt in the data folder (Application.persistentDataPath).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath { get { return Application.persistentDataPath + "/PlayerPrefs.txt"; } }

        internal static void Reload() { prefs = null; }

        // One line a key: type letter, key and value, separated by tabs, escaped.
        static Dictionary<string, object> Prefs()
        {
            if (prefs != null) return prefs;
            prefs = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return prefs;
            foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                string[] f = line.Split('\t');
                if (f.Length != 3) continue;
                string key = Unescape(f[1]), v = Unescape(f[2]);
                if (f[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (f[0] == "f") prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
                else prefs[key] = v;
            }
            return prefs;
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        public static void Save()
        {
            var b = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Prefs())
            {
                string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string v = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                b.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
        }

        /// <summary>
        /// Every Set writes the whole file at once; Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Prefs()[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetFloat(string key, float value) { Set(key, value); }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) { return Prefs().TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

        public static float GetFloat(string key, float defaultValue) { return Prefs().TryGetValue(key, out object v) && v is float f ? f : defaultValue; }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue) { return Prefs().TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
    }
}

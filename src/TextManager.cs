using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts, from the string tables of the current language under
/// Resources/Language/&lt;language&gt;/: UIString, String, NameString, SysString and PropsString,
/// "key=value" rows ("[n]" is a line break). Each getter reads its own table first, then the
/// others; a key found nowhere comes back as it is.
/// </summary>
public class TextManager
{
    static readonly string[] TABLE_NAMES = { "UIString", "String", "NameString", "SysString", "PropsString" };
    const int UI = 0;
    const int STRING = 1;
    const int NAME = 2;
    const int SYS = 3;
    const int PROPS = 4;

    static Dictionary<string, string>[] mTables = new Dictionary<string, string>[TABLE_NAMES.Length];

    /// <summary>
    /// Every key of every table, for arguments that are keys themselves; built by SetQueryString.
    /// </summary>
    static Dictionary<string, string> mQueryStrings = new Dictionary<string, string>();

    /// <summary>
    /// Loads the tables of the current language, then calls complete; a missing table is logged
    /// and left empty.
    /// </summary>
    public static void Init(Action complete)
    {
        bool[] loadStatus = new bool[TABLE_NAMES.Length];
        for (int i = 0; i < TABLE_NAMES.Length; i++)
        {
            int index = i;
            mTables[index] = new Dictionary<string, string>();
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.LanguagePath, TABLE_NAMES[index]), false, (VarStore args) =>
            {
                TextAsset text = args != null ? args[0] as TextAsset : null;
                if (text != null)
                {
                    Dictionary<string, string> table = mTables[index];
                    AssetFileUtils.ReadString(text.text, ref table);
                }
                else
                {
                    LogSystem.LogWarning("TextManager::Init not found ", TABLE_NAMES[index]);
                }
                ResourceManager.UnloadAsset(args);
                loadStatus[index] = true;
                UtilTools.OnStringFileLoaded(complete, TABLE_NAMES.Length, loadStatus);
            }, null);
        }
    }

    /// <summary>
    /// Gathers every table into the lookup that GetString uses for arguments that are keys.
    /// </summary>
    public static void SetQueryString()
    {
        mQueryStrings.Clear();
        for (int i = TABLE_NAMES.Length - 1; i >= 0; i--)
        {
            if (mTables[i] == null)
            {
                continue;
            }
            foreach (KeyValuePair<string, string> pair in mTables[i])
            {
                mQueryStrings[pair.Key] = pair.Value;
            }
        }
    }

    public static string GetUIString(string key)
    {
        return Find(UI, key);
    }

    public static string GetNameString(string key)
    {
        return Find(NAME, key);
    }

    public static string GetSysString(string key)
    {
        return Find(SYS, key);
    }

    public static string GetPropsString(string key)
    {
        return Find(PROPS, key);
    }

    /// <summary>
    /// The text of the key with the arguments put in its {0}, {1}...; when they do not fit the
    /// text, the text alone. An argument that is itself a key of the texts is put in as its text
    /// (the screens pass keys such as "ui_DataNums_3").
    /// </summary>
    public static string GetString(string key, params object[] args)
    {
        return GetString(key, true, args);
    }

    /// <summary>
    /// As GetString; bQueryArgs says whether an argument that is itself a key of the texts is
    /// replaced by its text first (the server names items and places by their keys).
    /// </summary>
    public static string GetString(string key, bool bQueryArgs, params object[] args)
    {
        if (bQueryArgs && args != null)
        {
            object[] queried = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                string str = args[i] as string;
                string text;
                queried[i] = (str != null && mQueryStrings.TryGetValue(str, out text)) ? text : args[i];
            }
            args = queried;
        }
        return Format(Find(STRING, key), args);
    }

    /// <summary>
    /// The text with each written "\n" made a line break.
    /// </summary>
    public static string GetStringForceBR(string key)
    {
        return Find(STRING, key).Replace("\\n", "\n");
    }

    static string Find(int first, string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        string text;
        if (mTables[first] != null && mTables[first].TryGetValue(key, out text))
        {
            return text;
        }
        for (int i = 0; i < mTables.Length; i++)
        {
            if (i != first && mTables[i] != null && mTables[i].TryGetValue(key, out text))
            {
                return text;
            }
        }
        return key;
    }

    static string Format(string text, object[] args)
    {
        if (args == null || args.Length == 0)
        {
            return text;
        }
        try
        {
            return string.Format(text, args);
        }
        catch (FormatException)
        {
            return text;
        }
    }
}

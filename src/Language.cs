using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's language. Init reads Resources/Local/Config/Language: the languages the package
/// holds, the default one and the updater's words; the player's choice is kept in PlayerPrefs and
/// takes effect at the next start.
/// </summary>
public class Language
{
    /// <summary>
    /// The folder names of the language's resources are these names.
    /// </summary>
    public enum LanguageType
    {
        China,
        Taiwan,
        NorthAmerica,
        Vietnam,
        Indonesia,
        Thailand,
        Korea,
        Russia,
    }

    /// <summary>
    /// A language the player can choose, with its own name for itself.
    /// </summary>
    public class LangVo
    {
        public LanguageType language;
        public string name;
    }

    const string LANGUAGE_KEY = "GameLanguage";

    static LanguageType mLanguageVersion = LanguageType.China;
    static bool mbOnePackage;
    static List<LangVo> mLanguages = new List<LangVo>();

    public static LanguageType LanguageVersion
    {
        get { return mLanguageVersion; }
    }

    /// <summary>
    /// Every language but the Chinese mainland one is an overseas version.
    /// </summary>
    public static bool IS_Voerseas
    {
        get { return mLanguageVersion != LanguageType.China; }
    }

    /// <summary>
    /// True when the package holds a single language, whose update files then sit in a folder
    /// of that language's name.
    /// </summary>
    public static bool IsOnePackage
    {
        get { return mbOnePackage; }
    }

    /// <summary>
    /// Reads &lt;Language Default="" OnePackage="0|1"&gt;&lt;Lang Type="" Name=""/&gt;...
    /// &lt;Words Lang=""&gt;...&lt;/Words&gt;&lt;/Language&gt;, picks the saved language when the package has
    /// it (else the default), hands the words to Config and calls back.
    /// </summary>
    public static void Init(Action callback)
    {
        mLanguages.Clear();
        TextAsset ta = Resources.Load("Local/Config/Language") as TextAsset;
        if (ta != null)
        {
            string text = ta.text;
            Resources.UnloadAsset(ta);
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(text.Substring(Math.Max(text.IndexOf('<'), 0)));
            }
            catch (XmlException e)
            {
                LogSystem.LogError("Language Init ", e.Message);
                doc = null;
            }
            if (doc != null && doc.DocumentElement != null)
            {
                XmlElement root = doc.DocumentElement;
                mbOnePackage = root.GetAttribute("OnePackage") == "1";
                foreach (XmlNode node in root.ChildNodes)
                {
                    XmlElement e = node as XmlElement;
                    LanguageType type;
                    if (e != null && e.Name == "Lang" && Enum.TryParse(e.GetAttribute("Type"), out type))
                    {
                        LangVo vo = new LangVo();
                        vo.language = type;
                        vo.name = e.GetAttribute("Name");
                        mLanguages.Add(vo);
                    }
                }
                LanguageType language;
                if (!Enum.TryParse(PlayerPrefs.GetString(LANGUAGE_KEY, string.Empty), out language) || !HasLanguage(language))
                {
                    if (!Enum.TryParse(root.GetAttribute("Default"), out language))
                    {
                        language = mLanguages.Count > 0 ? mLanguages[0].language : LanguageType.China;
                    }
                }
                mLanguageVersion = language;
                Config.SetWordsInfo(text);
            }
        }
        else
        {
            LogSystem.LogError("Language Init : Local/Config/Language not found");
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Frees the language list once the start no longer needs it.
    /// </summary>
    public static void Destroy()
    {
        mLanguages.Clear();
    }

    /// <summary>
    /// A new list of the package's languages (LangVo), read again when it was freed.
    /// </summary>
    public static List<object> GetLanguages()
    {
        if (mLanguages.Count == 0)
        {
            LanguageType current = mLanguageVersion;
            Init(null);
            mLanguageVersion = current;
        }
        return new List<object>(mLanguages.ToArray());
    }

    /// <summary>
    /// Saves the choice for the next start.
    /// </summary>
    public static void SettingLanguage(LanguageType language)
    {
        PlayerPrefs.SetString(LANGUAGE_KEY, language.ToString());
        PlayerPrefs.Save();
    }

    static bool HasLanguage(LanguageType language)
    {
        for (int i = 0; i < mLanguages.Count; i++)
        {
            if (mLanguages[i].language == language)
            {
                return true;
            }
        }
        return false;
    }
}

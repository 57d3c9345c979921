using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

/// <summary>
/// Helpers of the resource updater: version lists, hashes, parsing of plain values.
/// </summary>
public class AssetFileUtils
{
    public static string StringBuilder(params object[] args)
    {
        return UtilTools.StringBuilder(args);
    }

    public static int IntParse(string str, int iDefault = 0)
    {
        return UtilTools.IntParse(str, iDefault);
    }

    public static float FloatParse(string str, float fDefault = 0f)
    {
        return UtilTools.FloatParse(str, fDefault);
    }

    public static bool BoolParse(string str, bool bDefault = false)
    {
        return UtilTools.BoolParse(str, bDefault);
    }

    /// <summary>
    /// Hash of a stream's content, as hex digits of each byte ("X", no padding) like the other
    /// hashes of the updater.
    /// </summary>
    public static string GetMd5(Stream stream)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(stream);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X"));
            }
            return sb.ToString();
        }
    }

    public static string GetMd5(byte[] bytes)
    {
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            return GetMd5(stream);
        }
    }

    public static string GetMd5(string strFilePath)
    {
        using (FileStream stream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read))
        {
            return GetMd5(stream);
        }
    }

    /// <summary>
    /// The hash of the file, or an empty string when there is no such file.
    /// </summary>
    public static string GetMd5Exists(string strFilePath)
    {
        if (!File.Exists(strFilePath))
        {
            return string.Empty;
        }
        return GetMd5(strFilePath);
    }

    /// <summary>
    /// The name an asset is listed under in a loader's table: its folder followed by its id.
    /// </summary>
    public static string GetAssetName(string strID, string strPath)
    {
        return strPath + strID;
    }

    /// <summary>
    /// Creates the folder that the file path lies in.
    /// </summary>
    public static void CreateDirectory(string strFilePath)
    {
        string dir = Path.GetDirectoryName(strFilePath);
        if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
    }

    public static void DecompressFileLZMA(string strDirectory, string strFileName, byte[] bytes)
    {
        StreamZip.DecompressFileLZMA(strDirectory, strFileName, bytes);
    }

    /// <summary>
    /// As above, from the packed file at strSourcePath.
    /// </summary>
    public static void DecompressFileLZMA(string strDirectory, string strFileName, string strSourcePath)
    {
        DecompressFileLZMA(strDirectory, strFileName, File.ReadAllBytes(strSourcePath));
    }

    /// <summary>
    /// Reads a version list:
    /// &lt;VersionAssets Version="" ZipAssetVersion="" InstallVersion="" Language=""&gt;
    /// &lt;VersionAsset ID="" Md5="" Path="" Size="" strZipAsset="" isZipAsset=""/&gt;...
    /// The assets are keyed by ID; totalSize is the sum of their sizes. A version the root does
    /// not name is left as it was.
    /// </summary>
    public static Dictionary<string, VersionAssetData> ParserResVersionList(string strXml, ref string strVersion, ref string strZipAssetVersion,
        ref string strInstallVersion, ref string strLanguage, ref long lTotalSize)
    {
        Dictionary<string, VersionAssetData> versions = new Dictionary<string, VersionAssetData>();
        lTotalSize = 0;
        if (string.IsNullOrEmpty(strXml))
        {
            LogSystem.LogWarning("ParserResVersionList error : empty text");
            return versions;
        }
        int iStart = strXml.IndexOf('<');
        XmlDocument doc = new XmlDocument();
        try
        {
            doc.LoadXml(iStart > 0 ? strXml.Substring(iStart) : strXml);
        }
        catch (XmlException e)
        {
            LogSystem.LogWarning("ParserResVersionList error : ", e.Message);
            return versions;
        }
        XmlElement root = doc.DocumentElement;
        if (root == null || root.Name != "VersionAssets")
        {
            return versions;
        }
        if (root.HasAttribute("Version")) strVersion = root.GetAttribute("Version");
        if (root.HasAttribute("ZipAssetVersion")) strZipAssetVersion = root.GetAttribute("ZipAssetVersion");
        if (root.HasAttribute("InstallVersion")) strInstallVersion = root.GetAttribute("InstallVersion");
        if (root.HasAttribute("Language")) strLanguage = root.GetAttribute("Language");

        foreach (XmlNode node in root.ChildNodes)
        {
            XmlElement e = node as XmlElement;
            if (e == null || e.Name != "VersionAsset")
            {
                continue;
            }
            VersionAssetData data = new VersionAssetData();
            data.ID = e.GetAttribute("ID");
            data.Md5 = e.GetAttribute("Md5");
            data.Path = e.GetAttribute("Path");
            data.Size = IntParse(e.GetAttribute("Size"), 0);
            data.zipAsset = e.GetAttribute("strZipAsset");
            data.isZipAsset = e.GetAttribute("isZipAsset");
            data.IsHighSpeedSave = e.GetAttribute("IsHighSpeedSave") == "True";
            data.LimitVer = IntParse(e.GetAttribute("LimitVer"), 0);
            // The first entry of an id wins.
            if (!versions.ContainsKey(data.ID))
            {
                versions.Add(data.ID, data);
                lTotalSize += data.Size;
            }
        }
        return versions;
    }

    /// <summary>
    /// Reads "key=value" rows of a string table; "[n]" in a value is a line break. Keys that share
    /// a value share one slot of valuesArr. The arrays are replaced only once the text is read.
    /// </summary>
    public static void ReadString(string text, ref string[] valuesArr, ref Dictionary<string, int> dictionary)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        List<string> values = new List<string>();
        Dictionary<string, int> valueIndex = new Dictionary<string, int>();
        Dictionary<string, int> keys = new Dictionary<string, int>();
        foreach (KeyValuePair<string, string> pair in ReadRows(text))
        {
            int index;
            if (!valueIndex.TryGetValue(pair.Value, out index))
            {
                index = values.Count;
                values.Add(pair.Value);
                valueIndex.Add(pair.Value, index);
            }
            keys[pair.Key] = index;
        }
        valuesArr = values.ToArray();
        if (dictionary == null)
        {
            dictionary = keys;
        }
        else
        {
            dictionary.Clear();
            foreach (KeyValuePair<string, int> pair in keys)
            {
                dictionary.Add(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// Reads "key=value" rows into the dictionary; a later row of a key replaces the earlier one.
    /// </summary>
    public static void ReadString(string text, ref Dictionary<string, string> dictionary)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        if (dictionary == null)
        {
            dictionary = new Dictionary<string, string>();
        }
        foreach (KeyValuePair<string, string> pair in ReadRows(text))
        {
            dictionary[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// The rows of a "key=value" text: the first '=' splits; rows without a key or a value are
    /// skipped.
    /// </summary>
    static IEnumerable<KeyValuePair<string, string>> ReadRows(string text)
    {
        string[] rows = text.Split('\n');
        for (int i = 0; i < rows.Length; i++)
        {
            string row = rows[i].TrimEnd('\r');
            int iEqual = row.IndexOf('=');
            if (iEqual <= 0 || iEqual == row.Length - 1)
            {
                continue;
            }
            yield return new KeyValuePair<string, string>(row.Substring(0, iEqual), row.Substring(iEqual + 1).Replace("[n]", "\n"));
        }
    }
}

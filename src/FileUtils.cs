using System.IO;
using UnityEngine;

/// <summary>
/// Local file helpers for the updater.
/// </summary>
public class FileUtils
{
    public static string ReadText(string strPath)
    {
        return File.ReadAllText(strPath);
    }

    /// <summary>
    /// Turns a download path into a URL: a path with a scheme ("http://", "file://", "jar:") is
    /// used as it is, a full local path gets the file prefix, and a relative path is a place in
    /// the package's StreamingAssets folder (the local update folder).
    /// </summary>
    public static string GetDownloadUrl(string strPath)
    {
        if (string.IsNullOrEmpty(strPath) || strPath.Contains("://") || strPath.StartsWith("jar:"))
        {
            return strPath;
        }
        if (!Path.IsPathRooted(strPath))
        {
            strPath = Application.streamingAssetsPath + "/" + strPath.TrimStart('/');
        }
        return Config.GetPreSuffix() + strPath;
    }
}

using System.IO;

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
    /// used as it is, a plain local path gets the local file prefix.
    /// </summary>
    public static string GetDownloadUrl(string strPath)
    {
        if (string.IsNullOrEmpty(strPath) || strPath.Contains("://") || strPath.StartsWith("jar:"))
        {
            return strPath;
        }
        return Config.GetPreSuffix() + strPath;
    }
}

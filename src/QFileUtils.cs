using System.IO;

/// <summary>
/// Reads scene data files.
/// </summary>
public class QFileUtils
{
    /// <summary>
    /// The whole file, or null when it does not exist.
    /// </summary>
    public static byte[] ReadBinary(string strPath)
    {
        if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath))
        {
            return null;
        }
        return File.ReadAllBytes(strPath);
    }
}

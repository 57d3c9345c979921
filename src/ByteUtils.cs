using System.IO;
using System.IO.Compression;

/// <summary>
/// Byte helpers. compress packs bytes as a zip archive of one entry, the form LogCollector uploads
/// its log file in ("Log.zip").
/// </summary>
public class ByteUtils
{
    public static byte[] compress(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                using (Stream entry = zip.CreateEntry("Log.txt").Open())
                {
                    if (data != null)
                    {
                        entry.Write(data, 0, data.Length);
                    }
                }
            }
            return ms.ToArray();
        }
    }
}

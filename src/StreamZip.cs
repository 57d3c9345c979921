using System.IO;
using SharpCompress.Compressors.LZMA;

/// <summary>
/// The packed resources of the updater and the stream loaders. A packed file is LZMA in the
/// LZMA SDK's plain layout: 5 bytes of coder properties, the unpacked size (8 bytes, little
/// endian, -1 when unknown), then the coded data. A pack of several assets holds, for each, its
/// name (BinaryWriter string), the length of its packed file (int) and the packed file, as
/// StreamBaseLoader.DecompressFilesLZMA reads them.
/// </summary>
public class StreamZip
{
    /// <summary>
    /// Unpacks one packed file from input into output.
    /// </summary>
    public static void Unzip(Stream input, Stream output)
    {
        byte[] properties = new byte[5];
        if (input.Read(properties, 0, 5) != 5)
        {
            throw new IOException("StreamZip: no LZMA header");
        }
        byte[] sizeBytes = new byte[8];
        if (input.Read(sizeBytes, 0, 8) != 8)
        {
            throw new IOException("StreamZip: no LZMA size");
        }
        long outSize = System.BitConverter.ToInt64(sizeBytes, 0);
        using (LzmaStream lzma = new LzmaStream(properties, input, input.Length - input.Position, outSize))
        {
            lzma.CopyTo(output);
        }
    }

    /// <summary>
    /// Unpacks a packed file to strDirectory + strFileName, making the folder.
    /// </summary>
    public static void DecompressFileLZMA(string strDirectory, string strFileName, byte[] bytes)
    {
        if (!Directory.Exists(strDirectory))
        {
            Directory.CreateDirectory(strDirectory);
        }
        using (MemoryStream input = new MemoryStream(bytes))
        using (FileStream output = new FileStream(strDirectory + strFileName, FileMode.Create))
        {
            Unzip(input, output);
        }
    }

    /// <summary>
    /// Unpacks every asset of the pack at strFilePath under strDir (each by its name in the pack).
    /// </summary>
    public static void MultiAssetsUnzip(string strFilePath, string strDir)
    {
        if (!File.Exists(strFilePath))
        {
            LogSystem.LogWarning("StreamZip::MultiAssetsUnzip no file ", strFilePath);
            return;
        }
        try
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(strFilePath)))
            {
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    string filename = reader.ReadString();
                    int count = reader.ReadInt32();
                    byte[] byteData = reader.ReadBytes(count);
                    string path = Path.Combine(strDir, filename);
                    AssetFileUtils.CreateDirectory(path);
                    DecompressFileLZMA(Path.GetDirectoryName(path) + "/", Path.GetFileName(path), byteData);
                }
            }
        }
        catch (IOException e)
        {
            LogSystem.LogError("StreamZip::MultiAssetsUnzip ", strFilePath, " : ", e.ToString());
        }
    }

    /// <summary>
    /// Writes the bytes to the file, replacing it; bCreateDirectory makes its folder first.
    /// </summary>
    public static void WriteBytes(string strPath, byte[] bytes, bool bCreateDirectory)
    {
        if (bCreateDirectory)
        {
            AssetFileUtils.CreateDirectory(strPath);
        }
        File.WriteAllBytes(strPath, bytes);
    }

    public static void DeleteFile(string strPath)
    {
        if (File.Exists(strPath))
        {
            File.Delete(strPath);
        }
    }
}

/// <summary>
/// One asset of a resource version list (ResVersion.xml): its bundle id, folder, size and hash,
/// and the zip it ships in.
/// </summary>
public class VersionAssetData
{
    public enum ZipFileStatus
    {
        NONE,
        WAIT_UNZIP,
        FINISH_UNZIP,
    }

    public string ID = string.Empty;
    public string Md5 = string.Empty;
    public string Path = string.Empty;
    public int Size;
    public bool IsHighSpeedSave;
    public int LimitVer;
    /// <summary>
    /// Id of the zip that holds this asset; empty when it ships alone.
    /// </summary>
    public string zipAsset = string.Empty;
    /// <summary>
    /// "1" when this entry is itself a zip of other assets.
    /// </summary>
    public string isZipAsset = string.Empty;
    public bool bLoadError;
    public ZipFileStatus zipFileStatus = ZipFileStatus.NONE;
}

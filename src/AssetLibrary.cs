
/// <summary>
/// Where the bundles are found: the download folder first, then the packaged streaming assets.
/// </summary>
public class AssetLibrary
{
    public static string downloadPath = string.Empty;
    public static string streamAssetsPath = string.Empty;
}

using System;

/// <summary>
/// An asset of the scene loaders (LibLoader.LoaderBase.asset): its file path and the listener told
/// when it has loaded. The statics are the parts of an asset file's path that the start sets: the
/// URL prefix, the local root folder and the file suffix.
/// </summary>
public class Asset
{
    public static string prefix = string.Empty;
    public static string rootPath = string.Empty;
    public static string suffix = ".unity3d";

    public string assetPath;
    public Action<Asset> loadedListener;
}

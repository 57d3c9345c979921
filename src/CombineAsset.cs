/// <summary>
/// One row of the stream resources' Combine.xml (Item: ID, Merge, Path, Size); the loaders copy
/// it out of the package and check it against the MD5 of ResVersion.xml.
/// </summary>
public class CombineAsset
{
    public string Id;

    public bool Merge;

    public string Path;

    public int Size;

    public string MD5;
}

/// <summary>
/// One item of the combine list (Combine>Item): a bundle copied out of the package on first start,
/// its id, folder, size, whether it is a merged file, and the hash it must have.
/// </summary>
public class CombineAsset
{
    public string Id = string.Empty;
    public string Path = string.Empty;
    public int Size;
    public bool Merge;
    public string MD5 = string.Empty;

    //同一资源(Id和路径相同)只列一次
    public override bool Equals(object obj)
    {
        CombineAsset other = obj as CombineAsset;
        return other != null && other.Id == Id && other.Path == Path;
    }

    public override int GetHashCode()
    {
        return (Id + "|" + Path).GetHashCode();
    }
}

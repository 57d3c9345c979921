/// <summary>
/// Pool keys of pooled prefab copies.
/// </summary>
public class SpawnPoolAssets
{
    public const int PlayerHeadPanel_BufferName_prefab = 3070;
}

/// <summary>
/// Bag view ids that PackageDataManager's change callbacks carry: the main bag (item box, 17)
/// holds the consume items and materials that activations count.
/// </summary>
public enum CacheFile
{
    Barrack = 17,
}

/// <summary>
/// The rows of the RegionBound table (ResourceDefine.XMLPATH_REGIONBOUND).
/// </summary>
public class RegionBoundList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RegionBound[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RegionBound[0];
    }
}

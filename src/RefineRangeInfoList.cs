/// <summary>
/// The rows of the RefineRangeInfo table (ResourceDefine.XMLPATH_EQUIP_BAPTISE_GROWTH_RANGE_CONFIG).
/// </summary>
public class RefineRangeInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RefineRangeInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RefineRangeInfo[0];
    }
}

/// <summary>
/// The rows of the RefineIDInfo table (ResourceDefine.XMLPATH_EQUIP_BAPTISE_EQUIPINDEX_STRENGLEVEL_CONFIG).
/// </summary>
public class RefineIDInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RefineIDInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RefineIDInfo[0];
    }
}

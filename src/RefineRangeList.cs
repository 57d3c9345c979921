/// <summary>
/// The rows of the RefineRange table (ResourceDefine.XMLPATH_XMLPathRange).
/// </summary>
public class RefineRangeList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RefineRange[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RefineRange[0];
    }
}

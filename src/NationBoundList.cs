/// <summary>
/// The rows of the NationBound table (ResourceDefine.XMLPATH_NATIONBOUND).
/// </summary>
public class NationBoundList : BaseVoList
{
    [UnityEngine.SerializeField]
    public NationBound[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new NationBound[0];
    }
}

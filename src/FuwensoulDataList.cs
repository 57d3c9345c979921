/// <summary>
/// The rows of the FuwensoulDataVo table (ResourceDefine.XMLPATH_FUWENSOUL).
/// </summary>
public class FuwensoulDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public FuwensoulDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new FuwensoulDataVo[0];
    }
}

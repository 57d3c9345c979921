/// <summary>
/// The rows of the FengLuVo table (ResourceDefine.XMLPATH_PUBLIC_OFFICE_REWARDS).
/// </summary>
public class FengLuList : BaseVoList
{
    [UnityEngine.SerializeField]
    public FengLuVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new FengLuVo[0];
    }
}

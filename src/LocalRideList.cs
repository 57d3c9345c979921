/// <summary>
/// The rows of the LocalRideVo table (ResourceDefine.XMLPATH_RIDE).
/// </summary>
public class LocalRideList : BaseVoList
{
    [UnityEngine.SerializeField]
    public LocalRideVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new LocalRideVo[0];
    }
}

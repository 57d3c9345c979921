/// <summary>
/// The rows of the RideQualityInfo table (ResourceDefine.XMLPATH_RIDE_QUALITY).
/// </summary>
public class RideQualityInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RideQualityInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RideQualityInfo[0];
    }
}

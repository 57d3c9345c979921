/// <summary>
/// The rows of the RideSkillQuality table (ResourceDefine.XMLPATH_RIDE_SKILL_QUALITY).
/// </summary>
public class RideSkillQualityList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RideSkillQuality[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RideSkillQuality[0];
    }
}

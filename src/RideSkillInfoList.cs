/// <summary>
/// The rows of the RideSkillInfo table (ResourceDefine.XMLPATH_RIDE_SKILL).
/// </summary>
public class RideSkillInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RideSkillInfo[] list;

    /// <summary>
    /// The passive skills a mount can learn (ids).
    /// </summary>
    [UnityEngine.SerializeField]
    public System.Collections.Generic.List<string> PassiveSkills = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RideSkillInfo[0];
    }
}

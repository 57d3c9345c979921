/// <summary>
/// The rows of the RelifeSkillUpInfo table (ResourceDefine.XMLPATH_PET_REBIRTH_SKILL).
/// </summary>
public class RelifeSkillUpInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RelifeSkillUpInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RelifeSkillUpInfo[0];
    }
}

/// <summary>
/// The rows of the PassiveSkillGradeInfo table (ResourceDefine.XMLPATH_PASSIVE_SKILL).
/// </summary>
public class PassiveSkillGradeInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PassiveSkillGradeInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PassiveSkillGradeInfo[0];
    }
}

/// <summary>
/// The passive skill upgrade table (PassiveSkillGradeInfo rows).
/// </summary>
public class PassiveSkillGradeInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PassiveSkillGradeInfo[] list;

    public override void Destroy()
    {
        list = new PassiveSkillGradeInfo[0];
    }
}

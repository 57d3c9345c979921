/// <summary>
/// The rows of the PetSkillInfo table (ResourceDefine.XMLPATH_PETSKILLINFO).
/// </summary>
public class PetSkillInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PetSkillInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PetSkillInfo[0];
    }
}

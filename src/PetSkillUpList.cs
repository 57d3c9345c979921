/// <summary>
/// The rows of the PetSkillUp table (ResourceDefine.XMLPATH_PET_SKILL).
/// </summary>
public class PetSkillUpList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PetSkillUp[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PetSkillUp[0];
    }
}

/// <summary>
/// The rows of the PetLevelUp table (ResourceDefine.XMLPATH_PET_LEVEL).
/// </summary>
public class PetLevelUpList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PetLevelUp[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PetLevelUp[0];
    }
}

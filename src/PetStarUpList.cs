/// <summary>
/// The rows of the PetStarUp table (ResourceDefine.XMLPATH_PET_STAR).
/// </summary>
public class PetStarUpList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PetStarUp[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PetStarUp[0];
    }
}

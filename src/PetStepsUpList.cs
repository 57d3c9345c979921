/// <summary>
/// The rows of the PetStepsUp table (ResourceDefine.XMLPATH_PET_ORDER).
/// </summary>
public class PetStepsUpList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PetStepsUp[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PetStepsUp[0];
    }
}

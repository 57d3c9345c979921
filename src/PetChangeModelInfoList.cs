/// <summary>
/// The rows of the PetChangeModelInfo table (ResourceDefine.XMLPATH_PET_REBIRTH_SURFACE).
/// </summary>
public class PetChangeModelInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PetChangeModelInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PetChangeModelInfo[0];
    }
}

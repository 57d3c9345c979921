/// <summary>
/// The rows of the PetBaseInfo table (ResourceDefine.XMLPATH_PET_MAIN).
/// </summary>
public class PetBaseInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PetBaseInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PetBaseInfo[0];
    }
}

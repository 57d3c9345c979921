/// <summary>
/// The rows of the PetsecretawardpreviewDataVo table (ResourceDefine.XMLPATH_PETSECRET_AWARD).
/// </summary>
public class PetsecretawardpreviewDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public PetsecretawardpreviewDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new PetsecretawardpreviewDataVo[0];
    }
}

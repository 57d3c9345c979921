/// <summary>
/// The rows of the ReLifeInitData table (ResourceDefine.XMLPATH_PET_REBIRTH_MAIN).
/// </summary>
public class ReLifeInitDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public ReLifeInitData[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new ReLifeInitData[0];
    }
}

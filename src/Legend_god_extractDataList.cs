/// <summary>
/// The rows of the Legend_god_extractDataVo table (ResourceDefine.XMLPATH_LEGEND_GOD_EXTRACT).
/// </summary>
public class Legend_god_extractDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Legend_god_extractDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Legend_god_extractDataVo[0];
    }
}

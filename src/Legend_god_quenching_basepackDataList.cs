/// <summary>
/// The rows of the Legend_god_quenching_basepackDataVo table (ResourceDefine.XMLPATH_LEGEND_GOD_QUENCHING_BASEPACK).
/// </summary>
public class Legend_god_quenching_basepackDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Legend_god_quenching_basepackDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Legend_god_quenching_basepackDataVo[0];
    }
}

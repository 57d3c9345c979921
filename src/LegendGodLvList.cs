/// <summary>
/// The rows of the LegendGodLvClass table (ResourceDefine.XMLPATH_LEGEND_GOD_LEVEL).
/// </summary>
public class LegendGodLvList : BaseVoList
{
    [UnityEngine.SerializeField]
    public LegendGodLvClass[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new LegendGodLvClass[0];
    }
}

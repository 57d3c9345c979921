/// <summary>
/// The rows of the LegendGodStepClass table (ResourceDefine.XMLPATH_LEGEND_GOD_ORDER).
/// </summary>
public class LegendGodStepClassList : BaseVoList
{
    [UnityEngine.SerializeField]
    public LegendGodStepClass[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new LegendGodStepClass[0];
    }
}

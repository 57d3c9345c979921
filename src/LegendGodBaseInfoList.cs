/// <summary>
/// The rows of the LegendGodBaseInfoClass table (ResourceDefine.XMLPATH_LEGENDGODBASEINFO).
/// </summary>
public class LegendGodBaseInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public LegendGodBaseInfoClass[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new LegendGodBaseInfoClass[0];
    }
}

/// <summary>
/// The rows of the LegendGodClientInfoClass table (ResourceDefine.XMLPATH_LEGENDGODCLIENTINFO).
/// </summary>
public class LegendGodClientInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public LegendGodClientInfoClass[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new LegendGodClientInfoClass[0];
    }
}

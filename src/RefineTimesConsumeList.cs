/// <summary>
/// The rows of the RefineTimesConsume table (ResourceDefine.XMLPATH_EQUIP_EXTREME_BAPTISE_ADD_CONSUME_CONFIG).
/// </summary>
public class RefineTimesConsumeList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RefineTimesConsume[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RefineTimesConsume[0];
    }
}

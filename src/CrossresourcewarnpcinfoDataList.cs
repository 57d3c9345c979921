
public class CrossresourcewarnpcinfoDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CrossresourcewarnpcinfoDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new CrossresourcewarnpcinfoDataVo[0];
    }
}

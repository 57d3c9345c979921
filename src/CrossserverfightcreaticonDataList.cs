
public class CrossserverfightcreaticonDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CrossserverfightcreaticonDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new CrossserverfightcreaticonDataVo[0];
    }
}

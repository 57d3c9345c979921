
public class CrossserverfightawardDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CrossserverfightawardDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new CrossserverfightawardDataVo[0];
    }
}

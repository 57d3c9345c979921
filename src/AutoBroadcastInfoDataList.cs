
public class AutoBroadcastInfoDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public AutoBroadcastInfoDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new AutoBroadcastInfoDataVo[0];
    }
}


public class ItemclientDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public ItemclientDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new ItemclientDataVo[0];
    }
}

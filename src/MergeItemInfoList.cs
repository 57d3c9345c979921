
public class MergeItemInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public MergeItemInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new MergeItemInfo[0];
    }
}

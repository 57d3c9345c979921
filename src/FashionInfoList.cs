
public class FashionInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public FashionInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new FashionInfo[0];
    }
}

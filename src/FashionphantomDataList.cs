
public class FashionphantomDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public FashionphantomDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new FashionphantomDataVo[0];
    }
}


public class Open_suit_consumeDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Open_suit_consumeDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Open_suit_consumeDataVo[0];
    }
}

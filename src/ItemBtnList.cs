
public class ItemBtnList : BaseVoList
{
    [UnityEngine.SerializeField]
    public ItemBtnVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new ItemBtnVo[0];
    }
}

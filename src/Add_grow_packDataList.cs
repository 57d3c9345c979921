
public class Add_grow_packDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Add_grow_packDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Add_grow_packDataVo[0];
    }
}


public class Resourcewar_buff_configDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Resourcewar_buff_configDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Resourcewar_buff_configDataVo[0];
    }
}

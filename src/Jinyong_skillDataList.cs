/// <summary>
/// The rows of the Jinyong_skillDataVo table (ResourceDefine.XMLPATH_jinyong).
/// </summary>
public class Jinyong_skillDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Jinyong_skillDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Jinyong_skillDataVo[0];
    }
}

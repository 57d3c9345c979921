
public class Guild_build_commonDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Guild_build_commonDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Guild_build_commonDataVo[0];
    }
}

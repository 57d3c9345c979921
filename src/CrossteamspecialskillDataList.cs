
public class CrossteamspecialskillDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CrossteamspecialskillDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new CrossteamspecialskillDataVo[0];
    }
}

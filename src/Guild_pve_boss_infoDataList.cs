
public class Guild_pve_boss_infoDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Guild_pve_boss_infoDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Guild_pve_boss_infoDataVo[0];
    }
}

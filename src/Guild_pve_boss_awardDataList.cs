
public class Guild_pve_boss_awardDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Guild_pve_boss_awardDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Guild_pve_boss_awardDataVo[0];
    }
}

using System.Collections.Generic;

public class Guild_pve_boss_infoDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Guild_pve_boss_infoDataVo[] list;

    /// <summary>
    /// The first boss in table order whose ID (or BossID) is in the server's list, or null.
    /// </summary>
    public Guild_pve_boss_infoDataVo GetBossProgress(List<string> bossNameList)
    {
        if (list == null || bossNameList == null)
        {
            return null;
        }
        for (int i = 0; i < list.Length; i++)
        {
            if (bossNameList.Contains(list[i].ID.ToString()) || bossNameList.Contains(list[i].BossID))
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Guild_pve_boss_infoDataVo[0];
    }
}

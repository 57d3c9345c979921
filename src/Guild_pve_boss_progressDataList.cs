using System.Collections.Generic;

public class Guild_pve_boss_progressDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Guild_pve_boss_progressDataVo[] list;

    /// <summary>
    /// Index of the first stage holding one of the listed bosses: the walls from there on stay
    /// up. With none listed every stage is passed and the table length is returned.
    /// </summary>
    public int GetAirWallIndexByBossName(List<string> bossNameList)
    {
        if (list == null)
        {
            return 0;
        }
        for (int i = 0; i < list.Length; i++)
        {
            string[] bossIds = list[i].BossIds;
            if (bossIds == null || bossNameList == null)
            {
                continue;
            }
            for (int j = 0; j < bossIds.Length; j++)
            {
                if (bossNameList.Contains(bossIds[j]))
                {
                    return i;
                }
            }
        }
        return list.Length;
    }

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Guild_pve_boss_progressDataVo[0];
    }
}

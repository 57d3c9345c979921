using System.Collections.Generic;

public class Guild_battle_monsterDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Guild_battle_monsterDataVo[] list;

    /// <summary>
    /// The first monster in table order whose MonsterID is in the server's list, or null.
    /// </summary>
    public Guild_battle_monsterDataVo GetBossProgress(List<string> bossNameList)
    {
        if (list == null || bossNameList == null)
        {
            return null;
        }
        for (int i = 0; i < list.Length; i++)
        {
            if (bossNameList.Contains(list[i].MonsterID))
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
        list = new Guild_battle_monsterDataVo[0];
    }
}


public class Guild_battle_monsterDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public Guild_battle_monsterDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new Guild_battle_monsterDataVo[0];
    }
}

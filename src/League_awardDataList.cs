
public class League_awardDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public League_awardDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new League_awardDataVo[0];
    }
}

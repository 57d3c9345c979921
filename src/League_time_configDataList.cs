
public class League_time_configDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public League_time_configDataVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new League_time_configDataVo[0];
    }
}

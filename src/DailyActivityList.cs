
public class DailyActivityList : BaseVoList
{
    [UnityEngine.SerializeField]
    public DailyActivityVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new DailyActivityVo[0];
    }
}


public class GuildTaskList : BaseVoList
{
    [UnityEngine.SerializeField]
    public GuildTaskVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new GuildTaskVo[0];
    }
}

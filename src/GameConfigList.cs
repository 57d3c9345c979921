
public class GameConfigList : BaseVoList
{
    [UnityEngine.SerializeField]
    public GameConfigVo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new GameConfigVo[0];
    }
}

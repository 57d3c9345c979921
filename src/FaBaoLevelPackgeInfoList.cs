
public class FaBaoLevelPackgeInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public FaBaoLevelPackgeInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new FaBaoLevelPackgeInfo[0];
    }
}


public class FaBaoStarPackgeInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public FaBaoStarPackgeInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new FaBaoStarPackgeInfo[0];
    }
}

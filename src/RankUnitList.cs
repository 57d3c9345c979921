/// <summary>
/// The rows of the RankUnit table (ResourceDefine.XMLPATH_RANKCONFIG).
/// </summary>
public class RankUnitList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RankUnit[] list;

    /// <summary>
    /// The item given as the rank reward, and how many ranks are placed.
    /// </summary>
    public string RankItemID;

    public int RankMaxCount;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RankUnit[0];
    }
}

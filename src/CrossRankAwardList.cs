
public class CrossRankAwardList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CrossRankAward[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new CrossRankAward[0];
    }
}

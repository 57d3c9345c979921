
public class FaBaoHoleStarUpInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public FaBaoHoleStarUpInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new FaBaoHoleStarUpInfo[0];
    }
}

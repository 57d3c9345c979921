
public class FunctionUnLockDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public FunctionUnLockData[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new FunctionUnLockData[0];
    }
}

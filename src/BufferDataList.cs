
public class BufferDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public BufferData[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new BufferData[0];
    }
}

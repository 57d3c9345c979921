
public class BasePackVoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public BasePackInfo[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new BasePackInfo[0];
    }
}

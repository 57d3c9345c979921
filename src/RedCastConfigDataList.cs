
public class RedCastConfigDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RedCastConfigData[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RedCastConfigData[0];
    }
}

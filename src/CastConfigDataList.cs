
public class CastConfigDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CastConfigData[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new CastConfigData[0];
    }
}

/// <summary>
/// The rows of the MapProperty table (ConfigManager).
/// </summary>
public class MapPropertyList : BaseVoList
{
    [UnityEngine.SerializeField]
    public MapProperty[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new MapProperty[0];
    }
}

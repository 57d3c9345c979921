/// <summary>
/// The rows of the MapCollisionData table (ResourceDefine.XMLPATH_MAPCOLLISION).
/// </summary>
public class MapCollisionDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public MapCollisionData[] list;

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new MapCollisionData[0];
    }
}

/// <summary>
/// Looks a scene's map up by its numeric id (the map property table's mapId).
/// </summary>
public class MapInfoManager
{
    // Null when the table has no such map.
    public static CMapInfo GetMapInfoByID(int mapId)
    {
        MapProperty property = MapManager.GetMapProperty(mapId.ToString());
        if (property == null)
        {
            return null;
        }
        return new CMapInfo(property);
    }
}

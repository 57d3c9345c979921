/// <summary>
/// A map found by MapInfoManager: its row of the map property table.
/// </summary>
public class CMapInfo
{
    MapProperty mProperty;

    public CMapInfo(MapProperty property)
    {
        mProperty = property;
    }
}

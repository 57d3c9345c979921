/// <summary>
/// View (container) ids of the legend gods, as LegendGodDataManager registers them: 22 holds the
/// gods, their shapes and quench times.
/// </summary>
public class PropertyParse
{
    public enum ENUMVIEWID
    {
        SHAPE = 22,
    }
}

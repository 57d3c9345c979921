/// <summary>
/// Settings a water tile is made from.
/// </summary>
public class WaterData
{
}

/// <summary>
/// Layers of the scene's objects.
/// </summary>
public class GameLayer
{
    // Unity's built-in "Water" layer.
    public const int Layer_Water = 4;
}

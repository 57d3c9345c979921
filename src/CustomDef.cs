/// <summary>
/// Server answer codes.
/// </summary>
public class CustomDef
{
    /// <summary>
    /// Strengthen answers are told by their length: a plain success has three values (count,
    /// header, level gain), a quick strengthen more than four.
    /// </summary>
    public enum SResult
    {
        GD_Strengthen_Success = 3,
    }
}

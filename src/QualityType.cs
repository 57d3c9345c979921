/// <summary>
/// Item qualities (colour levels); from blue up an item counts as rare.
/// </summary>
public enum QualityType
{
    RARE_BLUE = 3,
}

/// <summary>
/// Result kinds of the award secret end view (SecretAwardOverPanel): each has its own layout.
/// </summary>
public enum TypeValue
{
    FAILED = 0,
    WIN = 1,
    REACH_SCORE = 2,
}

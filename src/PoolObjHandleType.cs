/// <summary>
/// Pool keys of pooled data objects.
/// </summary>
public class PoolObjHandleType
{
    public const int PromptType = 2020;
}

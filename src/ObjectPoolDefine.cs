/// <summary>
/// Pool keys of pooled data objects.
/// </summary>
public class ObjectPoolDefine
{
    public const int IDPromptType = 2020;
}

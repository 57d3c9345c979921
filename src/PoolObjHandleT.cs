/// <summary>
/// Pool keys of pooled data objects of type T; the prompt pool is 2020.
/// </summary>
public class PoolObjHandle<T>
{
    public enum ePoolObjectType
    {
        ePoolObjectType_PromptType = 2020,
    }
}

/// <summary>
/// PoolManager keys of the data objects (the same numbers as PoolManager.PoolKey).
/// </summary>
public enum CallID
{
    PromptType = 2020,
}

/// <summary>
/// Pool keys; the prompt pool is the one every prompt uses (2020).
/// </summary>
public enum POOLTYPE
{
    POOL_PROMPT_VALUE = 2020,
}

/// <summary>
/// Pool keys of pooled UI effect copies.
/// </summary>
public enum UIEffectPrefabType
{
    Pre_Big = 3060,
}

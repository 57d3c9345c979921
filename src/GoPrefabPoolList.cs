/// <summary>
/// Pool keys of pooled prefab copies.
/// </summary>
public enum GoPrefabPoolList
{
    GoNationEffectGo = 3050,
    GoPushSerPromptMessage = 2020,
}

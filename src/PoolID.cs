/// <summary>
/// Pool keys of the effect player's data objects.
/// </summary>
public enum PoolID
{
    PlayInfo = 2040,
    RepeatPlayInfo = 2041,
    RendererInfo = 2042,
}

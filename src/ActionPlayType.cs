/// <summary>
/// How AnimationProxy.PlayAnimation starts a clip: at once, or blended in from the current one.
/// </summary>
public enum ActionPlayType
{
    APT_PLAY,
    APT_CROSSFADE,
}

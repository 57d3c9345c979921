/// <summary>
/// Playback state of a voice message, passed from LanvaVan.OnEvent to the play state callback.
/// </summary>
public enum PlayState
{
    START,
    FAILE,
    END,
    DOWN,
}

using ZenvaLor.Interface;

/// <summary>
/// Handles one kind of scene-object event; strEvent carries the event's own fields.
/// </summary>
public interface IObjEventHandler
{
    void HandleEvent(int nRegionID, IGameSceneObj objScene, string strEvent);
}

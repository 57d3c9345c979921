namespace ZenvaLor.Interface
{
    /// <summary>
    /// An object in the scene: its position and facing, and where it is moving to.
    /// </summary>
    public interface IGameSceneObj : IGameObj
    {
        float GetPosiX();
        float GetPosiY();
        float GetPosiZ();
        float GetOrient();
        float GetDestX();
        float GetDestY();
        float GetDestZZ();
        float GetDestOrient();
        float GetMoveSpeed();
        int GetMode();
    }
}

using SysUtils;

namespace ZenvaLor.Interface
{
    /// <summary>
    /// The client's mirror of the server's objects: the scene and its objects, the player, and
    /// the views with their items.
    /// </summary>
    public interface IGameClient
    {
        IGameScene GetScene();
        IGameSceneObj GetCurrentPlayer();
        ObjectID GetPlayerIdent();
        bool IsPlayer(ObjectID ident);
        IGameSceneObj GetSceneObj(ObjectID ident);
        IGameView GetView(int viewId);
        IGameViewObj GetViewObj(int viewId, int objIdent);
        void ClearAll();
    }
}

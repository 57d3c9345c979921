using SysUtils;
using ZenvaLor.Interface;

namespace ZenvaLor
{
    /// <summary>
    /// The client's mirror of the server's objects, as the receiver applies the messages: the
    /// scene with its objects, which of them is the player, and the views with their items.
    /// </summary>
    public class GameClient : IGameClient
    {
        private GameSceneRoot mScene;
        private ObjectID mPlayerIdent = ObjectID.zero;
        private readonly GameViewSet mViews = new GameViewSet();

        /// <summary>
        /// The old scene and its objects are dropped; views stay, as they belong to the player.
        /// </summary>
        public void SetScene(GameSceneRoot scene, ObjectID playerIdent)
        {
            if (mScene != null)
                mScene.onRemoveObject();
            mScene = scene;
            mPlayerIdent = playerIdent;
        }

        public GameSceneRoot GetSceneRoot()
        {
            return mScene;
        }

        public IGameScene GetScene()
        {
            return mScene;
        }

        public ObjectID GetPlayerIdent()
        {
            return mPlayerIdent;
        }

        public bool IsPlayer(ObjectID ident)
        {
            return !ident.IsNull() && ident == mPlayerIdent;
        }

        /// <summary>
        /// The player's object, or null before it has been added to the scene.
        /// </summary>
        public IGameSceneObj GetCurrentPlayer()
        {
            return GetSceneObj(mPlayerIdent);
        }

        public IGameSceneObj GetSceneObj(ObjectID ident)
        {
            if (mScene == null)
                return null;
            return mScene.GetSceneObj(ident);
        }

        public bool AddView(int viewId, GameView view)
        {
            return mViews.Add(viewId, ref view);
        }

        public bool RemoveView(int viewId)
        {
            return mViews.Remove(viewId);
        }

        public GameView FindView(int viewId)
        {
            return mViews.GetObjectByIdent(viewId) as GameView;
        }

        public IGameView GetView(int viewId)
        {
            return FindView(viewId);
        }

        public IGameViewObj GetViewObj(int viewId, int objIdent)
        {
            GameView view = FindView(viewId);
            if (view == null)
                return null;
            return view.GetViewObjByIdent(objIdent);
        }

        /// <summary>
        /// Forgets the scene, the player and every view, as when the connection changes server.
        /// </summary>
        public void ClearAll()
        {
            SetScene(null, ObjectID.zero);
            mViews.Clear();
        }
    }
}

using SysUtils;
using ZenvaLor.Interface;

namespace ZenvaLor
{
    /// <summary>
    /// A view: a container the server shows the client (the bag, the equipment, ...), with its
    /// own properties and the items it holds, each under its index.
    /// </summary>
    public class GameView : GameObj, IGameView
    {
        private int mViewIdent;
        private int mCapacity;
        private readonly GameViewSet mViewObjs = new GameViewSet();

        public GameView(int capacity)
        {
            mCapacity = capacity;
        }

        public void SetViewIdent(int ident)
        {
            mViewIdent = ident;
            mObjId = new ObjectID((uint)ident, 0);
        }

        public int GetViewIdent()
        {
            return mViewIdent;
        }

        public int GetCapacity()
        {
            return mCapacity;
        }

        public bool AddViewObj(int ident, GameViewObj obj)
        {
            return mViewObjs.Add(ident, ref obj);
        }

        public bool RemoveViewObj(int ident)
        {
            return mViewObjs.Remove(ident);
        }

        public IGameViewObj GetViewObjByIdent(int item_ident)
        {
            return mViewObjs.GetObjectByIdent(item_ident) as GameViewObj;
        }

        public int GetViewObjCount()
        {
            return mViewObjs.GetObjectCount();
        }

        /// <summary>
        /// Appends the index of every item to result; args is not read.
        /// </summary>
        public void GetViewObjList(ref VarList args, ref VarList result)
        {
            mViewObjs.GetObjectList(ref result);
        }

        public override void onRemoveObject()
        {
            mViewObjs.Clear();
        }
    }
}

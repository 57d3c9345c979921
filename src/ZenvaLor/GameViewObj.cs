using SysUtils;
using ZenvaLor.Interface;

namespace ZenvaLor
{
    /// <summary>
    /// An item in a view; its ident is its index in that view.
    /// </summary>
    public class GameViewObj : GameObj, IGameViewObj
    {
        private int mViewIdent;

        public GameViewObj(ObjectID ident)
            : base(ident)
        {
        }

        public void SetViewIdent(int ident)
        {
            mViewIdent = ident;
        }

        public int GetViewIdent()
        {
            return mViewIdent;
        }
    }
}

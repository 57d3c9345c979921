using System.Collections.Generic;
using SysUtils;
using ZenvaLor.Interface;

namespace ZenvaLor
{
    /// <summary>
    /// The scene the player is in: its own properties and records, and the objects in it.
    /// </summary>
    public class GameSceneRoot : GameObj, IGameScene
    {
        private readonly Dictionary<ObjectID, GameSceneObj> mObjects = new Dictionary<ObjectID, GameSceneObj>(ObjectID.objectIDComparer);
        private readonly List<ObjectID> mOrder = new List<ObjectID>();

        public GameSceneRoot(ObjectID ident)
            : base(ident)
        {
        }

        /// <summary>
        /// An object already there under the same id is replaced.
        /// </summary>
        public void AddSceneObj(GameSceneObj obj)
        {
            ObjectID id = obj.GetObjId();
            if (!mObjects.ContainsKey(id))
                mOrder.Add(id);
            else
                mObjects[id].onRemoveObject();
            mObjects[id] = obj;
        }

        public bool RemoveSceneObj(ObjectID ident)
        {
            GameSceneObj obj;
            if (!mObjects.TryGetValue(ident, out obj))
                return false;
            obj.onRemoveObject();
            mObjects.Remove(ident);
            mOrder.Remove(ident);
            return true;
        }

        public IGameSceneObj GetSceneObj(ObjectID object_ident)
        {
            GameSceneObj obj;
            if (mObjects.TryGetValue(object_ident, out obj))
                return obj;
            return null;
        }

        public GameSceneObj FindSceneObj(ObjectID object_ident)
        {
            GameSceneObj obj;
            mObjects.TryGetValue(object_ident, out obj);
            return obj;
        }

        /// <summary>
        /// Appends the id of every object, in the order they came, to result; args is not read.
        /// </summary>
        public void GetSceneObjList(ref VarList args, ref VarList result)
        {
            if (result == null)
                return;
            for (int i = 0; i < mOrder.Count; i++)
                result.AddObject(mOrder[i]);
        }

        public int GetSceneObjCount()
        {
            return mObjects.Count;
        }

        public override void onRemoveObject()
        {
            foreach (GameSceneObj obj in mObjects.Values)
                obj.onRemoveObject();
            mObjects.Clear();
            mOrder.Clear();
        }
    }
}

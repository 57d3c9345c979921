/*
 * Keeps a scene object's current position and orientation together with its movement target, speed
 * and mode, all set through SetLocation and SetMoving and read back through one getter per field.
 * Nothing in the class moves the position toward the destination, so only SetLocation ever changes
 * the current position.
 */
using SysUtils;
using ZenvaLor.Interface;

namespace ZenvaLor
{
    /// <summary>
    /// An object in the scene: where it stands, and where and how fast it is moving.
    /// </summary>
    public class GameSceneObj : GameObj, IGameSceneObj
    {
        /// <summary>
        /// Both positions start at the origin with orientation 0, so an object that was never
        /// located or moved reports zero from every getter.
        /// </summary>
        private OuterPost mPosi = new OuterPost(0, 0, 0, 0);
        private OuterPost mDest = new OuterPost(0, 0, 0, 0);
        private float mMoveSpeed;
        private int mMode;

        public GameSceneObj(ObjectID ident)
            : base(ident)
        {
        }

        /// <summary>
        /// A located object stands still at its destination.
        /// </summary>
        public void SetLocation(OuterPost pos)
        {
            // Position and destination are each built as a new value from the four fields of pos,
            // so the object holds two separate values rather than the caller's pos.
            mPosi = new OuterPost(pos.x, pos.y, pos.z, pos.orient);
            mDest = new OuterPost(pos.x, pos.y, pos.z, pos.orient);
        }

        /// <summary>
        /// Only the destination, speed and mode change; the current position stays where the last
        /// SetLocation put it, and speed and mode are stored as given, without checks.
        /// </summary>
        public void SetMoving(OuterPost dest, float moveSpeed, int mode)
        {
            mDest = new OuterPost(dest.x, dest.y, dest.z, dest.orient);
            mMoveSpeed = moveSpeed;
            mMode = mode;
        }

        public float GetPosiX() { return mPosi.x; }
        public float GetPosiY() { return mPosi.y; }
        public float GetPosiZ() { return mPosi.z; }
        public float GetOrient() { return mPosi.orient; }
        public float GetDestX() { return mDest.x; }
        public float GetDestY() { return mDest.y; }
        public float GetDestZZ() { return mDest.z; }
        public float GetDestOrient() { return mDest.orient; }
        public float GetMoveSpeed() { return mMoveSpeed; }
        public int GetMode() { return mMode; }
    }
}

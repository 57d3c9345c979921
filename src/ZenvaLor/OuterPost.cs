/*
 * Holds a position (x, y, z) and an orientation as four public floats. They can be filled from a
 * LoadArchive or appended to a VarList, both in x, y, z, orient order.
 */
using SysUtils;

namespace ZenvaLor
{
    public class OuterPost
    {
        public OuterPost(float x, float y, float z, float orient)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.orient = orient;
        }

        /// <summary>
        /// One shared instance; because its fields are public and mutable, any change to it is seen
        /// by every user of zero.
        /// </summary>
        public static OuterPost zero = new OuterPost(0, 0, 0, 0);

        public bool initOuterPost(ref SysUtils.LoadArchive loadAr)
        {
            float tmpX = 0.0f;
            float tmpY = 0.0f;
            float tmpZ = 0.0f;
            float tmpOrient = 0.0f;

            // Each field is assigned only after its own read succeeds. A failed read returns
            // false, leaving earlier fields updated and later ones unchanged.
            if (!loadAr.ReadFloat(ref tmpX)) return false;
            x = tmpX;
            if (!loadAr.ReadFloat(ref tmpY)) return false;
            y = tmpY;
            if (!loadAr.ReadFloat(ref tmpZ)) return false;
            z = tmpZ;
            if (!loadAr.ReadFloat(ref tmpOrient)) return false;
            orient = tmpOrient;

            return true;
        }

        public void addVarList(ref SysUtils.VarList argList)
        {
            // Appends in the same order that initOuterPost reads.
            argList.AddFloat(x);
            argList.AddFloat(y);
            argList.AddFloat(z);
            argList.AddFloat(orient);
        }

        public float x;
        public float y;
        public float z;
        public float orient;
    }
}

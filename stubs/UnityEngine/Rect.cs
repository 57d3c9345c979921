// Stand-in for Unity's Rect: a 2D rectangle by position and size.
namespace UnityEngine
{
    public struct Rect
    {
        float mx, my, mw, mh;

        public Rect(float x, float y, float width, float height) { mx = x; my = y; mw = width; mh = height; }

        public float x { get { return mx; } set { mx = value; } }
        public float y { get { return my; } set { my = value; } }
        public float width { get { return mw; } set { mw = value; } }
        public float height { get { return mh; } set { mh = value; } }

        public float xMin { get { return mx; } set { float old = xMax; mx = value; mw = old - mx; } }
        public float yMin { get { return my; } set { float old = yMax; my = value; mh = old - my; } }
        public float xMax { get { return mx + mw; } set { mw = value - mx; } }
        public float yMax { get { return my + mh; } set { mh = value - my; } }

        public Vector2 position { get { return new Vector2(mx, my); } set { mx = value.x; my = value.y; } }
        public Vector2 size { get { return new Vector2(mw, mh); } set { mw = value.x; mh = value.y; } }
        /// <summary>
        /// Read-only here; Unity's Rect.center also has a setter that moves the rectangle.
        /// </summary>
        public Vector2 center { get { return new Vector2(mx + mw / 2f, my + mh / 2f); } }

        public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }

        public bool Contains(Vector3 point) { return Contains((Vector2)point); }

        public static bool operator ==(Rect a, Rect b) { return a.mx == b.mx && a.my == b.my && a.mw == b.mw && a.mh == b.mh; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }

        public override bool Equals(object other) { return other is Rect r && this == r; }

        public override int GetHashCode() { return mx.GetHashCode() ^ (mw.GetHashCode() << 2) ^ (my.GetHashCode() >> 2) ^ (mh.GetHashCode() >> 1); }

        public override string ToString()
        {
            return "(x:" + mx.ToString("F2") + ", y:" + my.ToString("F2") + ", width:" + mw.ToString("F2") + ", height:" + mh.ToString("F2") + ")";
        }
    }
}

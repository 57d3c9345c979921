// Stand-in for NGUI's UIWidget: a rectangle in its transform's space with a colour, size, depth
// and pivot. It keeps that state; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;
    [SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

    /// <summary>Resize the object's BoxCollider with the widget.</summary>
    public bool autoResizeBoxCollider = false;

    BoxCollider mBoxCollider;

    const int MinSize = 2;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

    public int width
    {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    /// <summary>Changing the pivot moves the transform so the rectangle stays where it was.</summary>
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            Vector2 before = NGUIMath.GetPivotOffset(mPivot);
            Vector2 after = NGUIMath.GetPivotOffset(value);
            mPivot = value;
            Transform t = transform;
            Vector3 pos = t.localPosition;
            pos.x += (after.x - before.x) * mWidth * t.localScale.x;
            pos.y += (after.y - before.y) * mHeight * t.localScale.y;
            t.localPosition = pos;
        }
    }

    /// <summary>The pivot, changed without moving the transform.</summary>
    public Pivot rawPivot { get { return mPivot; } set { mPivot = value; } }

    /// <summary>The drawn part of the rectangle, as shares of it: (left, bottom, right, top).</summary>
    public Vector4 drawRegion { get { return mDrawRegion; } set { mDrawRegion = value; } }

    /// <summary>The drawn rectangle in local space: (left, bottom, right, top).</summary>
    public Vector4 drawingDimensions
    {
        get
        {
            Vector2 po = NGUIMath.GetPivotOffset(mPivot);
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
            float x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new Vector4(Mathf.Lerp(x0, x1, mDrawRegion.x), Mathf.Lerp(y0, y1, mDrawRegion.y),
                Mathf.Lerp(x0, x1, mDrawRegion.z), Mathf.Lerp(y0, y1, mDrawRegion.w));
        }
    }

    /// <summary>The panel the widget belongs to: the nearest UIPanel up its parents.</summary>
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

    /// <summary>Shown: enabled, active and not fully transparent (its panel's alpha included).</summary>
    public bool isVisible
    {
        get
        {
            if (!isActiveAndEnabled) return false;
            UIPanel p = panel;
            return mColor.a * (p != null ? p.alpha : 1f) > 0.001f;
        }
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = Mathf.Max(w, MinSize);
        mHeight = Mathf.Max(h, MinSize);
        OnResize();
        if (autoResizeBoxCollider) ResizeCollider();
    }

    /// <summary>Called after the size was set.</summary>
    protected virtual void OnResize() { }

    /// <summary>Places the rectangle with its bottom left corner at (x, y) of the parent's space.</summary>
    public void SetRect(float x, float y, float w, float h)
    {
        Vector2 po = NGUIMath.GetPivotOffset(mPivot);
        Transform t = transform;
        Vector3 pos = t.localPosition;
        pos.x = Mathf.Floor(x + po.x * w + 0.5f);
        pos.y = Mathf.Floor(y + po.y * h + 0.5f);
        t.localPosition = pos;
        SetDimensions(Mathf.FloorToInt(w + 0.5f), Mathf.FloorToInt(h + 0.5f));
    }

    /// <summary>Rounds the position to whole units and the scale to 1.</summary>
    public virtual void MakePixelPerfect()
    {
        Transform t = transform;
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        Vector3 ls = t.localScale;
        t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
    }

    /// <summary>Would rebuild the geometry; nothing is drawn.</summary>
    public virtual void MarkAsChanged() { }

    /// <summary>The collider that ResizeCollider sizes (else the object's own BoxCollider).</summary>
    public void SetBoxCollider(BoxCollider box) { mBoxCollider = box; }

    /// <summary>Fits the BoxCollider to the drawn rectangle.</summary>
    public void ResizeCollider()
    {
        BoxCollider box = mBoxCollider != null ? mBoxCollider : GetComponent<BoxCollider>();
        if (box == null) return;
        Vector4 d = drawingDimensions;
        box.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, box.center.z);
        box.size = new Vector3(d.z - d.x, d.w - d.y, box.size.z);
    }

    /// <summary>The game loads atlases on demand; here an atlas is there at once, so none is awaited.</summary>
    public bool CheckWaitLoadingAtlas() { return false; }

    public void CheckLoadAtlas() { }
}

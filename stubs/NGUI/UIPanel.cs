// Stand-in for NGUI's UIPanel: the owner of the widgets under it, with an alpha, a depth and an
// optional clipping rectangle that scroll views move. Nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth = 0;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }

    /// <summary>The clipping rectangle in the panel's space: (centre x, centre y, width, height).</summary>
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

    /// <summary>How far the clipping rectangle is moved, as scroll views move the panel.</summary>
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

    /// <summary>The clipping rectangle with its offset; without clipping, the whole view.</summary>
    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping == UIDrawCall.Clipping.None)
            {
                float h = height;
                return new Vector4(0f, 0f, Screen.height > 0 ? h * Screen.width / Screen.height : h, h);
            }
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    /// <summary>Height of the view: the clipping height, else the root's (or the screen's).</summary>
    public float height
    {
        get
        {
            if (mClipping != UIDrawCall.Clipping.None) return mClipRange.w;
            UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
            return root != null ? root.manualHeight : Screen.height;
        }
    }

    /// <summary>
    /// The move that brings the rectangle [min, max] (panel space) within the clipping: one that
    /// fits is kept inside it, a bigger one is kept covering it.
    /// </summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 c = finalClipRegion;
        return new Vector3(Constrain(min.x, max.x, c.x - c.z * 0.5f, c.x + c.z * 0.5f),
            Constrain(min.y, max.y, c.y - c.w * 0.5f, c.y + c.w * 0.5f), 0f);
    }

    static float Constrain(float min, float max, float areaMin, float areaMax)
    {
        if (max - min > areaMax - areaMin)
        {
            if (min > areaMin) return areaMin - min;
            if (max < areaMax) return areaMax - max;
            return 0f;
        }
        if (min < areaMin) return areaMin - min;
        if (max > areaMax) return areaMax - max;
        return 0f;
    }

    public Matrix4x4 worldToLocal { get { return transform.worldToLocalMatrix; } }

    /// <summary>Would rebuild the panel's draw calls; nothing is drawn.</summary>
    public void Refresh() { }
}

// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas. It keeps the atlas,
// sprite name, type and fill amount; its borders and pixel-perfect size come from the atlas's
// sprite data. Nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced,
    }

    public delegate void OnInitCallback(UISprite sprite);

    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";
    [SerializeField] Type mType = Type.Simple;
    [SerializeField] float mFillAmount = 1f;

    /// <summary>The game's mask values, kept for its guide mask sprite.</summary>
    public Vector4 CustomValue1;
    public Vector4 CustomValue2;
    public int MaskCount;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

    public Type type { get { return mType; } set { mType = value; } }

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    /// <summary>The sprite's borders from the atlas: (left, bottom, right, top).</summary>
    public Vector4 border
    {
        get
        {
            UIAtlas.UISpriteData sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
            return sd == null ? Vector4.zero : new Vector4(sd.borderLeft, sd.borderBottom, sd.borderRight, sd.borderTop);
        }
    }

    /// <summary>
    /// Calls back once the sprite is ready to use. The game loads atlases on demand; here the
    /// atlas is there at once, so the callback runs now.
    /// </summary>
    public void AddInitCallback(OnInitCallback callback)
    {
        if (callback != null) callback(this);
    }

    /// <summary>A simple or filled sprite takes its size from the atlas's sprite data.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mType != Type.Simple && mType != Type.Filled) return;
        UIAtlas.UISpriteData sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (sd != null && sd.width > 0 && sd.height > 0) SetDimensions(sd.width, sd.height);
    }
}

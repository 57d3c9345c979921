// Stand-in for NGUI's UITexture: a widget showing a whole texture. It keeps its texture and
// material; nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMaterial;

    /// <summary>The texture set, else the material's.</summary>
    public Texture mainTexture
    {
        get { return mTexture != null ? mTexture : (mMaterial != null ? mMaterial.mainTexture : null); }
        set { mTexture = value; }
    }

    public Material material { get { return mMaterial; } set { mMaterial = value; } }

    /// <summary>Takes the texture's size.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        Texture tex = mainTexture;
        if (tex != null) SetDimensions(tex.width, tex.height);
    }
}

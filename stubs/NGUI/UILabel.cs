// Stand-in for NGUI's UILabel: a text widget. It keeps its text and style, and its printed size
// follows the text (measured as NGUIText does: ASCII glyphs half the font size wide, others the
// full size; lines the font size plus the line spacing high). Nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Font mTrueTypeFont;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] int mSpacingX = 0;
    [SerializeField] int mSpacingY = 0;
    [SerializeField] int mMaxLineCount = 0;

    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public bool applyGradient = false;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;

    /// <summary>The game's switch for number formatting of the text.</summary>
    public bool mIntConvert = false;

    string mOriginalText;

    protected virtual void Awake()
    {
        if (mOriginalText == null) mOriginalText = mText;
    }

    public string text
    {
        get { return mText; }
        set
        {
            if (mOriginalText == null) mOriginalText = mText;
            mText = value ?? "";
            ProcessText();
        }
    }

    /// <summary>The text the label had in its layout, before code changed it.</summary>
    public string originalText { get { return mOriginalText ?? mText; } }

    public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Max(value, 0); ProcessText(); } }

    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }

    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; ProcessText(); } }

    public int spacingX { get { return mSpacingX; } set { mSpacingX = value; ProcessText(); } }

    public int spacingY { get { return mSpacingY; } set { mSpacingY = value; ProcessText(); } }

    /// <summary>Most lines shown; 0: any number.</summary>
    public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Mathf.Max(value, 0); ProcessText(); } }

    NGUIText.Layout Lay()
    {
        float wrap = mOverflow == Overflow.ResizeFreely ? float.MaxValue : mWidth;
        return new NGUIText.Layout(mText, mFontSize, mSpacingX, wrap, mMaxLineCount, true);
    }

    /// <summary>Width and height of the printed text.</summary>
    public Vector2 printedSize
    {
        get
        {
            NGUIText.Layout layout = Lay();
            int lines = layout.lineWidths.Count;
            float w = 0f;
            foreach (float lw in layout.lineWidths) w = Mathf.Max(w, lw);
            return new Vector2(w, lines * mFontSize + Mathf.Max(lines - 1, 0) * mSpacingY);
        }
    }

    /// <summary>Resizes the label to its text as its overflow method asks.</summary>
    void ProcessText()
    {
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        Vector2 size = printedSize;
        if (mOverflow == Overflow.ResizeFreely) mWidth = Mathf.Max(Mathf.CeilToInt(size.x), 2);
        mHeight = Mathf.Max(Mathf.CeilToInt(size.y), 2);
    }

    protected override void OnResize() { ProcessText(); }

    /// <summary>Sets NGUIText's shared settings to this label's, for measuring with NGUIText.</summary>
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = mFontSize;
        NGUIText.fontScale = 1f;
        NGUIText.pixelDensity = 1f;
        NGUIText.spacingX = mSpacingX;
        NGUIText.spacingY = mSpacingY;
        NGUIText.rectWidth = mOverflow == Overflow.ResizeFreely ? 1000000 : mWidth;
        NGUIText.maxLines = mMaxLineCount;
        NGUIText.dynamicFont = mTrueTypeFont;
        NGUIText.bitmapFont = null;
        NGUIText.Update();
    }

    /// <summary>The game sets the label's font again after copying it; fonts are not drawn here.</summary>
    public void ChangeFont() { }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        ProcessText();
    }

    /// <summary>The text with each written "\n" (backslash, n) turned into a line break.</summary>
    public static string ForceBR(string text)
    {
        int count = 0;
        return ForceBR(text, ref count);
    }

    /// <summary>As ForceBR(text); count is set to the number of breaks made.</summary>
    public static string ForceBR(string text, ref int count)
    {
        count = 0;
        if (string.IsNullOrEmpty(text)) return text;
        var sb = new System.Text.StringBuilder(text.Length);
        for (int i = 0; i < text.Length; ++i)
        {
            if (text[i] == '\\' && i + 1 < text.Length && text[i + 1] == 'n')
            {
                sb.Append('\n');
                ++count;
                ++i;
            }
            else sb.Append(text[i]);
        }
        return sb.ToString();
    }

    /// <summary>Index in text of the character printed at a world position, or -1.</summary>
    public int GetCharacterIndexAtPosition(Vector3 worldPos)
    {
        if (string.IsNullOrEmpty(mText)) return -1;
        Vector3 local = transform.InverseTransformPoint(worldPos);
        Vector4 d = drawingDimensions;
        NGUIText.Layout layout = Lay();
        int line = Mathf.FloorToInt((d.w - local.y) / (mFontSize + mSpacingY));
        if (line < 0 || line >= layout.lineWidths.Count) return -1;
        float shift = 0f;
        if (alignment == NGUIText.Alignment.Center) shift = (mWidth - layout.lineWidths[line]) * 0.5f;
        else if (alignment == NGUIText.Alignment.Right) shift = mWidth - layout.lineWidths[line];
        float x = local.x - d.x - shift;
        for (int i = 0; i < layout.index.Count; ++i)
            if (layout.line[i] == line && x >= layout.x[i] && x < layout.x[i] + layout.width[i]) return layout.index[i];
        return -1;
    }

    /// <summary>The url of the [url=...] link printed at a world position, or null.</summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        int index = GetCharacterIndexAtPosition(worldPos);
        if (index < 0) return null;
        int start = mText.LastIndexOf("[url=", index, System.StringComparison.Ordinal);
        if (start < 0) return null;
        int close = mText.LastIndexOf("[/url]", index, System.StringComparison.Ordinal);
        if (close > start) return null;
        int end = mText.IndexOf(']', start);
        return end > start + 5 ? mText.Substring(start + 5, end - start - 5) : null;
    }
}

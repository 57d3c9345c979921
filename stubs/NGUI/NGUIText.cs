// Stand-in for NGUI's NGUIText: the shared text settings and measures, and the parsing of NGUI's
// markup ([RRGGBB] colours, [-], [b], [i], [u], [s], [c], [sub], [sup], [url=...], [/...]).
// Nothing is rendered: a glyph is half the font size wide for ASCII characters and the full font
// size for any other, lines are the font size plus the line spacing high, and lines wrap at the
// character that no longer fits.
using System.Collections.Generic;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }

    public static Object bitmapFont;
    public static Font dynamicFont;
    public static int fontSize = 16;
    public static float fontScale = 1f;
    public static float pixelDensity = 1f;
    public static int finalSize = 0;
    public static float finalLineHeight = 0f;
    public static int rectWidth = 1000000;
    public static int maxLines = 0;
    internal static float spacingX = 0f;
    internal static float spacingY = 0f;

    /// <summary>Works out the final size and line height from the settings above.</summary>
    public static void Update()
    {
        finalSize = Mathf.RoundToInt(fontSize * fontScale);
        finalLineHeight = finalSize + spacingY;
    }

    /// <summary>Would load the glyphs of text into the font; nothing needs loading here.</summary>
    public static void Prepare(string text) { }

    public static float GetGlyphWidth(int ch, int prev)
    {
        return GlyphWidth(ch, finalSize);
    }

    internal static float GlyphWidth(int ch, int size)
    {
        return ch < 0x80 ? size * 0.5f : size;
    }

    /// <summary>Width and height of text printed with the current settings, wrapped at rectWidth.</summary>
    public static Vector2 CalculatePrintedSize(string text)
    {
        var layout = new Layout(text, finalSize, spacingX, rectWidth, maxLines, true);
        if (layout.lineWidths.Count == 0) return Vector2.zero;
        float w = 0f;
        foreach (float lw in layout.lineWidths) w = Mathf.Max(w, lw);
        return new Vector2(w, layout.lineWidths.Count * finalLineHeight);
    }

    /// <summary>The text without its markup.</summary>
    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        var sb = new System.Text.StringBuilder(text.Length);
        for (int i = 0; i < text.Length;)
        {
            if (text[i] == '[' && ParseSymbol(text, ref i)) continue;
            sb.Append(text[i++]);
        }
        return sb.ToString();
    }

    /// <summary>The colour of the six hex digits at offset (RRGGBB).</summary>
    public static Color ParseColor(string text, int offset)
    {
        int r = (Hex(text[offset]) << 4) | Hex(text[offset + 1]);
        int g = (Hex(text[offset + 2]) << 4) | Hex(text[offset + 3]);
        int b = (Hex(text[offset + 4]) << 4) | Hex(text[offset + 5]);
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    static int Hex(char c)
    {
        if (c >= '0' && c <= '9') return c - '0';
        if (c >= 'a' && c <= 'f') return c - 'a' + 10;
        if (c >= 'A' && c <= 'F') return c - 'A' + 10;
        return -1;
    }

    static bool IsHex(string text, int start, int count)
    {
        for (int i = start; i < start + count; ++i) if (Hex(text[i]) < 0) return false;
        return true;
    }

    /// <summary>True when a symbol starts at index; index then moves past it.</summary>
    public static bool ParseSymbol(string text, ref int index)
    {
        int sub = 0;
        bool bold = false, italic = false, underline = false, strike = false;
        return ParseSymbol(text, ref index, null, false, ref sub, ref bold, ref italic, ref underline, ref strike);
    }

    /// <summary>
    /// True when a symbol starts at index; index then moves past it, the style flags follow it
    /// (sub: 1 subscript, 2 superscript) and colour symbols push or pop colours.
    /// </summary>
    public static bool ParseSymbol(string text, ref int index, BetterList<Color> colors, bool premultiply,
        ref int sub, ref bool bold, ref bool italic, ref bool underline, ref bool strike)
    {
        if (text == null || index < 0 || index + 2 >= text.Length || text[index] != '[') return false;
        int close = text.IndexOf(']', index + 1);
        if (close < 0) return false;
        string tag = text.Substring(index + 1, close - index - 1);
        switch (tag)
        {
            case "-":
                if (colors != null && colors.size > 1) colors.RemoveAt(colors.size - 1);
                break;
            case "b": bold = true; break;
            case "/b": bold = false; break;
            case "i": italic = true; break;
            case "/i": italic = false; break;
            case "u": underline = true; break;
            case "/u": underline = false; break;
            case "s": strike = true; break;
            case "/s": strike = false; break;
            case "sub": sub = 1; break;
            case "/sub": sub = 0; break;
            case "sup": sub = 2; break;
            case "/sup": sub = 0; break;
            case "c": case "/c": case "/url": break;
            default:
                if (tag.StartsWith("url=")) break;
                if ((tag.Length == 6 || tag.Length == 8) && IsHex(tag, 0, tag.Length))
                {
                    if (colors != null)
                    {
                        Color c = ParseColor(tag, 0);
                        if (tag.Length == 8) c.a = ((Hex(tag[6]) << 4) | Hex(tag[7])) / 255f;
                        if (premultiply) { c.r *= c.a; c.g *= c.a; c.b *= c.a; }
                        colors.Add(c);
                    }
                    break;
                }
                return false;
        }
        index = close + 1;
        return true;
    }

    /// <summary>
    /// Where each visible character of a text goes: its index in the text, its line, its left edge
    /// and width; and the width of each line. Lines wrap at maxWidth; maxLines (0: any) cuts the rest.
    /// </summary>
    internal class Layout
    {
        public readonly List<int> index = new List<int>();
        public readonly List<int> line = new List<int>();
        public readonly List<float> x = new List<float>();
        public readonly List<float> width = new List<float>();
        public readonly List<float> lineWidths = new List<float>();

        public Layout(string text, int size, float spacing, float maxWidth, int maxLines, bool encoding)
        {
            if (string.IsNullOrEmpty(text)) return;
            float pos = 0f;
            lineWidths.Add(0f);
            for (int i = 0; i < text.Length;)
            {
                char ch = text[i];
                if (encoding && ch == '[' && ParseSymbol(text, ref i)) continue;
                if (ch == '\n')
                {
                    if (maxLines > 0 && lineWidths.Count >= maxLines) break;
                    lineWidths.Add(0f);
                    pos = 0f;
                    ++i;
                    continue;
                }
                float w = GlyphWidth(ch, size);
                if (pos > 0f && pos + w > maxWidth)
                {
                    if (maxLines > 0 && lineWidths.Count >= maxLines) break;
                    lineWidths.Add(0f);
                    pos = 0f;
                }
                index.Add(i);
                line.Add(lineWidths.Count - 1);
                x.Add(pos);
                width.Add(w);
                lineWidths[lineWidths.Count - 1] = pos + w;
                pos += w + spacing;
                ++i;
            }
        }
    }
}

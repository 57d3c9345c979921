using System.Text;

/// <summary>
/// A label that draws numbers with an art font. Each glyph of the font is a symbol named by a
/// style key and the character ("zdl" + "7" for a 7 in the battle power style), so the number is
/// written as the sequence of those symbol names; letters and spaces stay plain text.
/// </summary>
public class UINumLabel : UILabel
{
    private static StringBuilder mBuilder = new StringBuilder();

    /// <summary>
    /// Shows a word of the art font (its symbol name, "sb" for dodge) instead of a number.
    /// </summary>
    public void SpecialText(string word)
    {
        text = word ?? string.Empty;
    }

    /// <summary>
    /// Shows number in the glyph set style; end follows as plain text.
    /// </summary>
    public void WriteConstomNumText(string number, string style, string end = "")
    {
        mBuilder.Length = 0;
        if (number != null)
        {
            for (int i = 0; i < number.Length; i++)
            {
                char c = number[i];
                if (!char.IsLetter(c) && !char.IsWhiteSpace(c))
                {
                    mBuilder.Append(style);
                }
                mBuilder.Append(c);
            }
        }
        if (!string.IsNullOrEmpty(end))
        {
            mBuilder.Append(end);
        }
        text = mBuilder.ToString();
    }
}

using UnityEngine;

/// <summary>
/// Text with emoticons: two labels over each other hold the same text, labelText with the text font
/// and labelSymbol with the emoticon font, whose symbols are the emoticon names ("#01"), so each
/// draws its own part. Sizes are the text label's.
/// </summary>
public class SymbolLabel : MonoBehaviour
{
    public UILabel labelText;
    public UILabel labelSymbol;

    private string mText = string.Empty;

    void Awake()
    {
        FindLabels();
    }

    private void FindLabels()
    {
        if (labelText == null)
        {
            labelText = IView.GetChild<UILabel>("textLabel", gameObject);
        }
        if (labelSymbol == null)
        {
            labelSymbol = IView.GetChild<UILabel>("symbolLabel", gameObject);
        }
    }

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? string.Empty;
            FindLabels();
            if (labelText != null)
            {
                labelText.text = mText;
            }
            if (labelSymbol != null)
            {
                labelSymbol.text = mText;
            }
        }
    }

    /// <summary>
    /// The text as given, emoticon names included.
    /// </summary>
    public string realText
    {
        get { return mText; }
    }

    public int width
    {
        get { return labelText != null ? labelText.width : 0; }
    }

    public int height
    {
        get { return labelText != null ? labelText.height : 0; }
    }

    /// <summary>
    /// The size of the printed text.
    /// </summary>
    public Vector2 textSize
    {
        get { return labelText != null ? labelText.printedSize : Vector2.zero; }
    }

    public int maxLine
    {
        get { return labelText != null ? labelText.maxLineCount : 0; }
    }

    public void SetWidth(int w)
    {
        FindLabels();
        if (labelText != null)
        {
            labelText.width = w;
        }
        if (labelSymbol != null)
        {
            labelSymbol.width = w;
        }
    }
}

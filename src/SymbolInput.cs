/// <summary>
/// An input field that types into a SymbolLabel (the child "Label"), so emoticon names in the
/// value show as emoticons.
/// </summary>
public class SymbolInput : UIInput
{
    private SymbolLabel mSymbolLabel;

    void LateUpdate()
    {
        if (mSymbolLabel == null)
        {
            mSymbolLabel = IView.GetChild<SymbolLabel>("Label", gameObject);
            if (mSymbolLabel == null)
            {
                return;
            }
            if (label == null)
            {
                label = mSymbolLabel.labelText;
            }
        }
        // The input writes its text label; the emoticon label follows it.
        if (label != null && mSymbolLabel.text != label.text)
        {
            mSymbolLabel.text = label.text;
        }
    }
}

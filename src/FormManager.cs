/// <summary>
/// IView.uiFlag depth bands of the screens.
/// </summary>
public class FormManager
{
    public enum UIZeroFlag
    {
        // Pop-up screens in the normal band.
        FlagSkipProtect = 1,
    }
}

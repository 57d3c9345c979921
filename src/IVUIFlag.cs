/// <summary>
/// Parts of an IView.uiFlag depth band; both together make the effect band, 3.
/// </summary>
[System.Flags]
public enum IVUIFlag
{
    AutoHide = 1,
    DontShowAutoHideBtn = 2,
}

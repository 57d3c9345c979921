/// <summary>
/// The kinds of GuideUI's message box: a notice with one button, a question (confirm, cancel),
/// an error with retry and quit, and a local write error with retry and quit.
/// </summary>
public enum MessageBoxType
{
    MBT_OK = 1,
    MBT_YESNO = 2,
    MBT_OKCANCEL = 3,
    MBT_WRITEERROR = 4,
}

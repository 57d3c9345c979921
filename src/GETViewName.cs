/// <summary>
/// Names of the screens, as GUIManager looks them up.
/// </summary>
public class GETViewName
{
    public const string PlayerMainViewPanel = "PlayerMainViewPanel";
    public const string CrossTeamBossMainPanel = "CrossTeamBossMainPanel";
}

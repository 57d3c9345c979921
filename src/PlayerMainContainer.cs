
/// <summary>
/// 主界面各区域的名字 (PlayerMainViewPanel.GetViewContainer)
/// </summary>
public class PlayerMainContainer
{
    public const string LeftTab = "LeftTab";
    public const string RightTab = "RightTab";
    /// <summary>
    /// The constant is named SkillControlPanel, but the area's name is its value, SkillUnit.
    /// </summary>
    public const string SkillControlPanel = "SkillUnit";
    public const string FunctionPromptUnit = "FunctionPromptUnit";
    public const string CharacterUnit = "CharacterUnit";
}

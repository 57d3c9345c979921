
/// <summary>
/// 角色界面主标签序号，与CharacterPanel.CharacterTagType同值 (标签数组用两者下标)
/// </summary>
public enum MainTagIndex
{
    /// <summary>
    /// Values run from 0 without gaps, so each one is a valid array index.
    /// </summary>
    Attribution = 0,
    Package = 1,
    Rank = 2,
    Cloth = 3,
    Designation = 4,
    FaBao = 5,
}

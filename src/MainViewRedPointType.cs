
/// <summary>
/// Main view dot keys that the point tippers set (MainViewRedPointManager.SetRedValue takes the
/// RedType value as int). The festival awards feed the reward dot.
/// </summary>
public static class MainViewRedPointType
{
    public const int FriendOp = (int)RedType.Friend;                    // 好友申请
    public const int Mail = (int)RedType.Friend;                        // 邮件（好友按钮）
    public const int Country = (int)RedType.NationWar;                  // 国家
    public const int Rank = (int)RedType.JobAppoint;                    // 军衔俸禄
    public const int PetXiefu = (int)RedType.Pet;                       // 宠物
    public const int DivinityActive = (int)RedType.Change;              // 神祇激活（变身）
    public const int FestivalAwards = (int)RedType.REFRESH_NOTIFY_REWARD; // 节日奖励
}

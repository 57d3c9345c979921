/// <summary>
/// The position a player asks to be matched as for the treasury team (sent to the server and kept
/// by TreasurySeekingCfg): member and captain are bits, all is both.
/// </summary>
public enum eTeamMatchType
{
    TVM_MATCH_POSITION_TYPE_NONE = 0,
    TVM_MATCH_POSITION_TYPE_MEMBER = 1,     //队员
    TVM_MATCH_POSITION_TYPE_CAPTAIN = 2,    //队长
    TVM_MATCH_POSITION_TYPE_ALL = 3,
}

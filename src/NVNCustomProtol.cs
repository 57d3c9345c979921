/// <summary>
/// Sub-commands of CLIENT_CUSTOMMSG_NVN_WAR_ROOM. 4 asks the war map (flags and members), as
/// NationWarMap sends it on entering the fight.
/// </summary>
public enum NVNCustomProtol
{
    WarRoom_JoinInWarMap = 4,
}

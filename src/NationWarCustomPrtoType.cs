/// <summary>
/// Sub-commands of CLIENT_CUSTOMMSG_NATION_BATTLE. 19 joins the war map (its flag and member
/// data), as NationWarMap sends it beside the war room's 4.
/// </summary>
public enum NationWarCustomPrtoType
{
    ClientReqJoinWarMap = 19,
}

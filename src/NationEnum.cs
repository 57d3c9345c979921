/// <summary>
/// Sub-commands of CLIENT_CUSTOMMSG_NATION_BATTLE. NATIONPRAISE_MAIN_INFO asks the state of the
/// nation war reward, code 25 as NationInfoNWar sends it.
/// </summary>
public enum NationEnum
{
    NATIONPRAISE_MAIN_INFO = 25,
}

/// <summary>
/// The player's "FightState" property: 1 in PK fight, when teleporting is refused.
/// </summary>
public enum FIGHT_STATE
{
    FS_PK = 1,
}

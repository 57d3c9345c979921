/// <summary>
/// Jobs as the role's job property holds them; the swordsman is the new job (FunctionSwitch.NEW_JOB_ID)
/// that carries a second weapon in the left hand.
/// </summary>
public enum JOB_TYPE
{
    PEERLESS_COMBAT_SWORDMAN = 4,
}

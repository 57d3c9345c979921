/// <summary>
/// Kinds of role models by job.
/// </summary>
public class Role
{
    public enum RoleDoubleType
    {
        // The job whose models carry a weapon in each hand (JOB_TYPE.PEERLESS_COMBAT_SWORDMAN).
        doubleRoleType = 4,
    }
}

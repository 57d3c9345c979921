/// <summary>
/// Jobs as the role's job property holds them (1 to 5): the sword spirit is the swordsman job
/// (4, JOB_TYPE.PEERLESS_COMBAT_SWORDMAN), the war spirit the soldier (1).
/// </summary>
public enum JobTable
{
    Zhanl = 1,
    Jianling = 4,
}

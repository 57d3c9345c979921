/// <summary>
/// Boss states of a secret scene message (CLIENT_CUSTOMMSG_MESSAGE).
/// </summary>
public enum ClientFunc
{
    SA_NEW_ELITE_BORN = 1,  //精英出生
    SA_ELITE_BOSS_DEAD = 2, //精英死亡
    SA_NEW_BOSS_BORN = 3,   //BOSS出生
}

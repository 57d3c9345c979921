/// <summary>
/// Result of an arena fight as the end message sends it.
/// </summary>
public enum ArenaBattleStatue
{
    Win = 1,
}

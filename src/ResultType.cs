/// <summary>
/// The award secret a scene result (CLIENT_CUSTOMMSG_SCENE_REPLY_RESULT) is about (SecretManager.SecretType).
/// </summary>
public enum ResultType
{
    SAT_CUP_NATION_AWARD = SecretManager.SecretType.AWARD_CANGBIN,
    SAT_NAJIN_NATION_AWARD = SecretManager.SecretType.AWARD_NAJIN,
    SAT_NIBAO_NATION_AWARD = SecretManager.SecretType.AWARD_NIBAO,
}

/// <summary>
/// Which secret a count or score message is about (SecretManager.SecretType numbers).
/// </summary>
public enum CountStyle
{
    COUNT_ALONE = SecretManager.SecretType.ALONE,       //个人
    COUNT_SCREEN = SecretManager.SecretType.TEAMWORK,   //组队
    COUNT_SECRET = SecretManager.SecretType.PET,        //宠物秘境
}

/// <summary>
/// Which secret a count or score message is about (SecretManager.SecretType numbers).
/// </summary>
public enum CountStyle
{
    COUNT_ALONE = (int)SecretManager.SecretType.ALONE,       //个人
    COUNT_SCREEN = (int)SecretManager.SecretType.TEAMWORK,   //组队
    COUNT_SECRET = (int)SecretManager.SecretType.PET,        //宠物秘境
}

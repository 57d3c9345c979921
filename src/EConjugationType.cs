
/// <summary>
/// 附魂类型，Null为未附魂 (SoulItemInfo.strSoulType)
/// </summary>
public enum EConjugationType
{
    Null,
}

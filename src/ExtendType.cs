/// <summary>
/// What SSCT_QUERY_INFOR_ADD_EXTENDINFO adds to the pet secret: the monster time (as PetSecretMainUI's
/// buy button sends, 4) or a bought count.
/// </summary>
public enum ExtendType
{
    SET_MONSTER = 4,
    SET_BUY = 5,
}

/// <summary>
/// The role's "PayAlready" property: 0 while the role has never paid.
/// </summary>
public enum WingPayType
{
    No = 0,
}

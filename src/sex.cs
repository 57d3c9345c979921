/// <summary>
/// A role's sex: 1 male, 2 female.
/// </summary>
public enum sex
{
    sex_man = 1,
    sex_woman = 2,
}

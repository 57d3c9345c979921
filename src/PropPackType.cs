/// <summary>
/// What a soul stone gives: a pack of properties, a skill, or nothing.
/// </summary>
public enum PropPackType
{
    PROP_INVALID = 0,
    PROP_NORMAL = 1,
    PROP_SKILL = 2,
}

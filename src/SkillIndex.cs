/// <summary>
/// Skill button slots of SkillButtonContainer (0 the normal attack, 5 the wing skill, 6 the pet
/// skill; 11 is one past the last).
/// </summary>
public enum SkillIndex
{
    Index1 = 1,
    Index5 = 5,
    Index6 = 6,
    Index8 = 8,
    Index11 = 11,
}

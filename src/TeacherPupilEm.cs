
/// <summary>
/// The player's master-apprentice standing (TeacherAndPupilRela.GetTeacherPupilRela). NULL (0),
/// also named NONE and TeacherPupilEm_NoTeacherOrPupil, is no standing known: the view works it out.
/// </summary>
public enum TeacherPupilEm
{
    NULL = 0,
    NONE = NULL,
    TeacherPupilEm_NoTeacherOrPupil = NULL,
    MAY_PUPIL = 1,              // 可拜师
    PUPIL = 2,                  // 徒弟
    MAY_GRADUATION = 3,         // 可出师
    MAY_TEACHER = 4,            // 可收徒
    TEACHER = 5,                // 师傅
    NO_PUPIL_AND_TEACHER = 6,   // 既不能拜师也不能收徒
}

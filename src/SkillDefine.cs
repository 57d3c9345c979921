public class SkillDefine
{
}

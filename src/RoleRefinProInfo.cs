public class RoleRefinProInfo
{
}

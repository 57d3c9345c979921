public class TeamMemRecord
{
}

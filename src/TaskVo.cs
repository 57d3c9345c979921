public class TaskVo
{
}

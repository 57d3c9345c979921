public class TaskCustomLogic
{
}

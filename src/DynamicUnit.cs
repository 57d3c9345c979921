public class DynamicUnit
{
}

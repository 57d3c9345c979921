public class BloodTool
{
}

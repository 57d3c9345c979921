public class CVCWarManager
{
}

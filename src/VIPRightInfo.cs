public class VIPRightInfo
{
}

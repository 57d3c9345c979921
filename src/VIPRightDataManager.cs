public class VIPRightDataManager
{
}

public class WingDataManager
{
}

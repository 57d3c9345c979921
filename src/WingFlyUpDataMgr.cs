public class WingFlyUpDataMgr
{
}

public class LocalRideVo
{
}

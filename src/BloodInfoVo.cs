public class BloodInfoVo
{
}

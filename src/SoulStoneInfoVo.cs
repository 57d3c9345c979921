public class SoulStoneInfoVo
{
}

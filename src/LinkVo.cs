public class LinkVo
{
}

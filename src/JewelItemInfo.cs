public class JewelItemInfo
{
}

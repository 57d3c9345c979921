public class FashionInfo
{
}

public class ShapeChangeDataManager
{
}

public class MapProperty
{
}


/// <summary>
/// Where an item sits in a container, as the trade and mail message records carry it.
/// </summary>
public class ProtoIndex
{
}

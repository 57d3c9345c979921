
/// <summary>
/// Base of the trade and mail message records of CommunicationProtoEntity.
/// </summary>
public class Protobuf
{
}

/// <summary>
/// A line from another player in the cross-server chat; a type of its own so the screen pools its
/// lines apart from the other chat's.
/// </summary>
public class CrossLeftChatItem : LeftChatItem
{
}

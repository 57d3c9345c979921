/// <summary>
/// A line of the player's own in the cross-server chat; a type of its own so the screen pools its
/// lines apart from the other chat's.
/// </summary>
public class CrossRightChatItem : RightChatItem
{
}

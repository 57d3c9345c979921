/// <summary>
/// Move modes of GameCommand.RequstMove: 1 moves to a point, as the other callers send it.
/// </summary>
public enum UserMoveType
{
    MoveTo = 1,
}

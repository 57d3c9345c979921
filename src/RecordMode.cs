/// <summary>
/// What happened to a row of a Record&lt;T&gt;, as its callbacks are told.
/// </summary>
public enum RecordMode
{
    ADD = 0,
    REMOVE = 1,
    UPDATE = 2,
    CLEAR = 3,
}

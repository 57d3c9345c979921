using System.Collections.Generic;

/// <summary>
/// A list that reports its size as Length, like the arrays it is built from.
/// </summary>
public class CustomList<T> : List<T>
{
    public CustomList()
    {
    }

    public CustomList(T[] items) : base(items)
    {
    }

    public int Length
    {
        get { return Count; }
    }
}

using System.Collections.Generic;

public class PanelComparer<T> : IComparer<T> where T : UIPanel
{
    /// <summary>
    /// Nulls sort before any panel, and otherwise the panels are ordered by ascending depth.
    /// </summary>
    public int Compare(T x, T y)
    {
        if (x == null)
        {
            return y == null ? 0 : -1;
        }
        if (y == null)
        {
            return 1;
        }
        return x.depth.CompareTo(y.depth);
    }
}

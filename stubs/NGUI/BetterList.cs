// Stand-in for NGUI's BetterList<T>: a growable array whose element count is the public size.
using System.Collections.Generic;

/// <summary>
/// Unlike NGUI's BetterList, this stub has no Remove, Contains, IndexOf, Pop, ToArray or Sort.
/// </summary>
public class BetterList<T>
{
    T[] buffer;
    public int size = 0;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; ++i) yield return buffer[i];
    }

    void Grow()
    {
        T[] bigger = new T[buffer == null ? 32 : buffer.Length * 2];
        if (buffer != null && size > 0) System.Array.Copy(buffer, bigger, size);
        buffer = bigger;
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Grow();
        buffer[size++] = item;
    }

    public void Insert(int index, T item)
    {
        if (index < 0 || index > size) { Add(item); return; }
        if (buffer == null || size == buffer.Length) Grow();
        System.Array.Copy(buffer, index, buffer, index + 1, size - index);
        buffer[index] = item;
        ++size;
    }

    public void RemoveAt(int index)
    {
        if (buffer == null || index < 0 || index >= size) return;
        --size;
        System.Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public void Clear() { size = 0; }
}

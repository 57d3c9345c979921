using System;
using System.Collections.Generic;

/// <summary>
/// A dictionary that also keeps its keys in the order they were added (mList), so entries can
/// be walked by index with GetKey and GetValue.
/// </summary>
public class DictionaryEx<TKey, TValue> : Dictionary<TKey, TValue>
{
    public List<TKey> mList = new List<TKey>();

    public DictionaryEx()
    {
    }

    public DictionaryEx(IEqualityComparer<TKey> comparer)
        : base(comparer)
    {
    }

    public new TValue this[TKey key]
    {
        get
        {
            return base[key];
        }
        set
        {
            if (!ContainsKey(key))
            {
                mList.Add(key);
            }
            base[key] = value;
        }
    }

    public new void Add(TKey key, TValue value)
    {
        base.Add(key, value);
        mList.Add(key);
    }

    public new bool Remove(TKey key)
    {
        if (base.Remove(key))
        {
            mList.Remove(key);
            return true;
        }
        return false;
    }

    public new void Clear()
    {
        base.Clear();
        mList.Clear();
    }

    /// <summary>
    /// Removes the entry at that place of the order.
    /// </summary>
    public void RemoveAt(int index)
    {
        base.Remove(mList[index]);
        mList.RemoveAt(index);
    }

    /// <summary>
    /// Sorts the order of the keys.
    /// </summary>
    public void Sort(Comparison<TKey> comparison)
    {
        mList.Sort(comparison);
    }

    public TKey GetKey(int index)
    {
        return mList[index];
    }

    public TValue GetValue(int index)
    {
        return base[mList[index]];
    }
}

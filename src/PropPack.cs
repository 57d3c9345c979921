using System;
using System.Collections.Generic;

/// <summary>
/// A pack of named property values (Str, HPAdd, MinAttack, ...) of a configuration row, known by
/// PropPackId; Keys keeps the names in the order they were first set. A name not in the pack
/// reads as 0.
/// </summary>
[Serializable]
public class PropPack
{
    public string PropPackId = string.Empty;

    private List<string> mKeys = new List<string>();
    private Dictionary<string, float> mValues = new Dictionary<string, float>();

    public List<string> Keys
    {
        get { return mKeys; }
    }

    public bool Contains(string key)
    {
        return key != null && mValues.ContainsKey(key);
    }

    public float GetPropValue(string key)
    {
        float value;
        if (key != null && mValues.TryGetValue(key, out value))
            return value;
        return 0f;
    }

    public void SetPropValue(string key, float value)
    {
        if (string.IsNullOrEmpty(key))
            return;
        if (!mValues.ContainsKey(key))
            mKeys.Add(key);
        mValues[key] = value;
    }

    /// <summary>
    /// Takes key and its value out of the pack.
    /// </summary>
    public void Remove(string key)
    {
        if (key != null && mValues.Remove(key))
            mKeys.Remove(key);
    }

    /// <summary>
    /// Adds value to what the pack holds under key (0 when it holds nothing).
    /// </summary>
    public void AddPropValue(string key, float value)
    {
        SetPropValue(key, GetPropValue(key) + value);
    }

    /// <summary>
    /// Adds every value of other to this pack's.
    /// </summary>
    public void CombinePack(PropPack other)
    {
        if (other == null || other == this)
            return;
        for (int i = 0; i < other.mKeys.Count; i++)
            AddPropValue(other.mKeys[i], other.mValues[other.mKeys[i]]);
    }

    public PropPack Clone()
    {
        PropPack pack = new PropPack();
        pack.PropPackId = PropPackId;
        pack.CombinePack(this);
        return pack;
    }

    /// <summary>
    /// Orders Keys by name, so packs list their properties alike.
    /// </summary>
    public void Sort()
    {
        mKeys.Sort(string.CompareOrdinal);
    }
}

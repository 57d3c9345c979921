/*
 * Wraps the serialized array of FaBaoUpLevelInfo rows. It gives the largest Cloud, Order and Level
 * values and a lookup by a combined key. InitDictionary must run before GetFaBaoUpLevelInfo can
 * find anything, and Destroy empties the table.
 */
using System.Collections.Generic;

public class FaBaoUpLevelInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public FaBaoUpLevelInfo[] list;

    private Dictionary<int, FaBaoUpLevelInfo> mDictionary;

    public int MaxCloud { get { return Max(0); } }
    public int MaxOrder { get { return Max(1); } }
    public int MaxLevel { get { return Max(2); } }

    /// <summary>
    /// Field 0 reads Cloud, field 1 reads Order, and any other value reads Level. The maximum
    /// starts at 0, so a null or empty list, or rows whose values are all negative, give 0. Cloud
    /// values 2, 5 and 3 give MaxCloud 5.
    /// </summary>
    int Max(int field)
    {
        int max = 0;
        for (int i = 0; list != null && i < list.Length; i++)
        {
            int v = field == 0 ? list[i].Cloud : field == 1 ? list[i].Order : list[i].Level;
            if (v > max)
            {
                max = v;
            }
        }
        return max;
    }

    /// <summary>
    /// Keys the rows by GameConfigManager.GenerateKey(Cloud, Order, Level), once.
    /// </summary>
    public void InitDictionary()
    {
        // The map is built only once. Later changes to list are not seen until Destroy resets it.
        // While list is null, the map stays null and every lookup returns null.
        if (mDictionary != null || list == null)
        {
            return;
        }
        mDictionary = new Dictionary<int, FaBaoUpLevelInfo>();
        for (int i = 0; i < list.Length; i++)
        {
            int key = GameConfigManager.GenerateKey(list[i].Cloud, list[i].Order, list[i].Level);
            // For a repeated key, the first row is kept and later rows are ignored.
            if (!mDictionary.ContainsKey(key))
            {
                mDictionary.Add(key, list[i]);
            }
        }
    }

    /// <summary>
    /// Needs InitDictionary first; null for an unknown key.
    /// </summary>
    public FaBaoUpLevelInfo GetFaBaoUpLevelInfo(int key)
    {
        FaBaoUpLevelInfo info = null;
        if (mDictionary != null)
        {
            mDictionary.TryGetValue(key, out info);
        }
        return info;
    }

    /// <summary>
    /// Leaves an empty array, never null, and drops the lookup.
    /// </summary>
    public override void Destroy()
    {
        // After Destroy, InitDictionary can run again and builds an empty map.
        list = new FaBaoUpLevelInfo[0];
        mDictionary = null;
    }
}

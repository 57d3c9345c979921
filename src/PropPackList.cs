/*
 * Maps each prop pack id to its index in the array so packs can be fetched by id; InitDictionary
 * must run before GetPropPackByKey.
 */
using UnityEngine;
using System.Collections.Generic;
public class PropPackList : BaseVoList
{   
    [SerializeField]
    public PropPack[] list;

    private Dictionary<string, int> PropsDic;

    /// <summary>
    /// Optimization inquires things
    /// </summary>
    public void InitDictionary()
    {
        // Builds the map only once; later calls keep the existing map, even after Destroy has
        // cleared it.
        if (PropsDic == null)
        {
            PropPack pack = null;

            PropsDic = new Dictionary<string, int>();

            for (int i = 0; i < list.Length; i++)
            {
                pack = list[i];

                Add(pack.PropPackId, i);
            }
        }
    }

    public PropPack GetPropPackByKey(string key)
    {
        // Unknown keys return null rather than throwing.
        if (PropsDic.ContainsKey(key))
        {
            return list[PropsDic[key]];
        }

        return null;
    }

    void Add(string key, int vaule)
    {
        // With duplicate ids the first index wins, e.g. ids "a","a" at indexes 0 and 1 map "a" to
        // 0.
        if (!PropsDic.ContainsKey(key))
        {
            PropsDic.Add(key, vaule);
        }
    }
    /// <summary>
    /// 删除时
    /// </summary>
    public override void Destroy()
    {
        list = new PropPack[0];
        if (PropsDic != null)
            PropsDic.Clear();
    }
   
}

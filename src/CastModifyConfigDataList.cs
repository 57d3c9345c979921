using System.Collections.Generic;

/// <summary>
/// The rows of an equipment modify map table, found by their PropPackId as PropPackList finds its
/// packs.
/// </summary>
public class CastModifyConfigDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CastModifyConfigData[] list;

    private Dictionary<string, int> mIndexDic;

    /// <summary>
    /// Builds the index once; a repeated id keeps its first row.
    /// </summary>
    public void InitDictionary()
    {
        if (mIndexDic == null)
        {
            mIndexDic = new Dictionary<string, int>();
            for (int i = 0; list != null && i < list.Length; i++)
            {
                if (list[i] != null && !mIndexDic.ContainsKey(list[i].PropPackId))
                {
                    mIndexDic.Add(list[i].PropPackId, i);
                }
            }
        }
    }

    /// <summary>
    /// Needs InitDictionary first; an unknown id gives null.
    /// </summary>
    public CastModifyConfigData GetPropPackByKey(string key)
    {
        int index;
        if (key != null && mIndexDic != null && mIndexDic.TryGetValue(key, out index))
        {
            return list[index];
        }
        return null;
    }

    public override void Destroy()
    {
        list = new CastModifyConfigData[0];
        if (mIndexDic != null)
        {
            mIndexDic.Clear();
        }
    }
}

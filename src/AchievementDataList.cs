using System.Collections.Generic;

public class AchievementDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public AchievementData[] list;

    private Dictionary<string, AchievementData> mDictionary;

    /// <summary>
    /// Rows keyed by id, built on first use; a repeated id keeps the first row.
    /// </summary>
    public Dictionary<string, AchievementData> GetDictionary()
    {
        if (mDictionary == null)
        {
            mDictionary = new Dictionary<string, AchievementData>();
            for (int i = 0; list != null && i < list.Length; i++)
            {
                if (list[i] != null && !mDictionary.ContainsKey(list[i].id))
                {
                    mDictionary.Add(list[i].id, list[i]);
                }
            }
        }
        return mDictionary;
    }

    /// <summary>
    /// Leaves an empty array, never null, and drops the lookup.
    /// </summary>
    public override void Destroy()
    {
        list = new AchievementData[0];
        mDictionary = null;
    }
}

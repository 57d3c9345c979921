using System.Collections.Generic;

public class EffectControlEffectInfoList : BaseVoList
{
    [UnityEngine.SerializeField]
    public EffectControlEffectInfo[] list;

    private Dictionary<string, EffectControlEffectInfo> mDictionary;

    /// <summary>
    /// Rows keyed by strName, built on first use; a repeated name keeps the first row.
    /// </summary>
    public Dictionary<string, EffectControlEffectInfo> GetDictionay
    {
        get
        {
            if (mDictionary == null)
            {
                mDictionary = new Dictionary<string, EffectControlEffectInfo>();
                if (list != null)
                {
                    for (int i = 0; i < list.Length; i++)
                    {
                        if (list[i] != null && !mDictionary.ContainsKey(list[i].strName))
                        {
                            mDictionary.Add(list[i].strName, list[i]);
                        }
                    }
                }
            }
            return mDictionary;
        }
    }

    /// <summary>
    /// Leaves an empty array, never null, and drops the lookup.
    /// </summary>
    public override void Destroy()
    {
        list = new EffectControlEffectInfo[0];
        mDictionary = null;
    }
}

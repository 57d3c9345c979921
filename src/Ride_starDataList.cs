using System.Collections.Generic;

/// <summary>
/// The rows of the mount star table (ResourceDefine.XMLPATH_RIDE_STAR): one row per mount,
/// quality and star.
/// </summary>
public class Ride_starDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public RideStarInfo[] list;

    private Dictionary<string, RideStarInfo> mMaxDic;

    /// <summary>
    /// Each mount's highest row: the highest quality, and in it the highest star. Built on first
    /// use.
    /// </summary>
    public Dictionary<string, RideStarInfo> GetDictionary()
    {
        if (mMaxDic == null && list != null)
        {
            mMaxDic = new Dictionary<string, RideStarInfo>();
            for (int i = 0; i < list.Length; i++)
            {
                RideStarInfo info = list[i];
                if (info == null || info.RideID == null)
                {
                    continue;
                }
                RideStarInfo old;
                if (!mMaxDic.TryGetValue(info.RideID, out old) || info.QualityLevel > old.QualityLevel
                    || (info.QualityLevel == old.QualityLevel && info.StarLevel > old.StarLevel))
                {
                    mMaxDic[info.RideID] = info;
                }
            }
        }
        return mMaxDic;
    }

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new RideStarInfo[0];
        mMaxDic = null;
    }
}

/*
 * Maps a refine ID to an array of range strings; rows match by mRefineID.
 */
using System;

[Serializable]
public class RefineRangeInfo : IConfigCompare
{
    public string mRefineID;

    /// <summary>
    /// The array length comes from RoleRefinProInfo.lineSums, so it follows that constant.
    /// </summary>
    public string[] mRange = new string[RoleRefinProInfo.lineSums];


    public bool ConfigCompare(object obj)
    {
        RefineRangeInfo info = obj as RefineRangeInfo;

        if (info == null)
        {
            return false;
        }

        return this.mRefineID.Equals(info.mRefineID);
    }

}

/*
 * Maps a strengthening stone ID to a set of position strings; rows match by that stone ID.
 */
using System;

[Serializable]
public class RefineIDInfo : IConfigCompare
{
    /// <summary>
    /// 强化石ID
    /// </summary>
    public string mStrengthID;

    /// <summary>
    /// Allocated with ten slots, so any slot that is never filled stays null.
    /// </summary>
    public string[] mPos = new string[10];

    public bool ConfigCompare(object obj)
    {
        RefineIDInfo info = obj as RefineIDInfo;

        if (info == null)
        {
            return false;
        }

        return this.mStrengthID.Equals(info.mStrengthID);
    }
}

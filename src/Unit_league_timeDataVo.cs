/*
 * Serializable record of one day's time lists, keyed by ID; ConfigCompare matches on ID and
 * ignores Day and every list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Unit_league_timeDataVo : IConfigCompare
{
    public int ID;

    public int Day;

    /// <summary>
    /// All four lists start empty rather than null when the object is constructed.
    /// </summary>
    public List<string> mApplyTimeItemlist = new List<string>();

    public List<string> mMatchTimeItemlist = new List<string>();

    public List<string> mStartTimeItemlist = new List<string>();

    public List<string> mOverTimeItemlist = new List<string>();

    public bool ConfigCompare(object obj)
    {
        Unit_league_timeDataVo unit_league_timeDataVo = obj as Unit_league_timeDataVo;
        if (unit_league_timeDataVo != null && unit_league_timeDataVo.ID.Equals(ID))
        {
            return true;
        }
        return false;
    }
}

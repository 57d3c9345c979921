/*
 * Looks up power-test scoring rows from the config loaded at ResourceDefine.XMLPATH_POWERTEST.
 * GetStandardInfoByAblity filters those rows by ability id. GetConfigDataByType maps a numeric
 * type to an id and picks a score for the current role's level. Init loads nothing and runs its
 * callback at once.
 */
using System;
using System.Collections.Generic;

public class CheckAblityCfg
{
    public CheckAblityCfg() { }
    /// <summary>
    /// Runs the callback straight away when one is given.
    /// </summary>
    public static void Init(Action completeCallback)
    {
        if (completeCallback != null)
        {
            completeCallback.Invoke();
        }
    }

    public static StandardInfo[] GetStandardInfoList()
    {
        StandardInfoList standardInfo = ConfigManager.GetVoList(ResourceDefine.XMLPATH_POWERTEST) as StandardInfoList;
        return standardInfo.list;
    }

    /// <summary>
    /// Matches ablityId by exact string equality and keeps config order; with no config or no match
    /// it returns an empty list.
    /// </summary>
    public static List<StandardInfo> GetStandardInfoByAblity(string _ablityId)
    {
        StandardInfo[] standardInfoList = GetStandardInfoList();
        List<StandardInfo> standardInfoListByAblity = new List<StandardInfo>();
        if (standardInfoList != null)
        {
            for (int i = 0; i < standardInfoList.Length; i++)
            {
                if (standardInfoList[i].ablityId == _ablityId)
                {
                    standardInfoListByAblity.Add(standardInfoList[i]);
                }
            }
        }
        return standardInfoListByAblity;
    }

    /// <summary>
    /// 根据类型ID获取评分的条件，或者最大评分
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int GetConfigDataByType(int type,int value)
    {
        // The type is one-based: type 1 selects "Weapon" and type 9 selects "Fuwen", so 0,
        // negative values and values above 9 return 0.
        string[] allAblityId = {"Weapon","Pet","Horse","Skill","Army","Jewel","Soul","Wing","Fuwen"};
        // 得到总的评分表
        StandardInfo[] infoList = GetStandardInfoList();
        if (infoList == null)
        {
            return 0;
        }
        if (ObjectManager.mRole == null)
        {
            return 0;
        }
        int level = ObjectManager.mRole.mLevel;
        List<StandardInfo> infoByAblity = new List<StandardInfo>();
        //得到 按条件分类的评分数组
        if (type >0 && type < allAblityId.Length+1)
        {
            infoByAblity = GetStandardInfoByAblity(allAblityId[type - 1]);
            if (infoByAblity == null)
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
        // Takes the first row, in config order, whose level is at or above the role level. With
        // rows at levels "10" and "20" and role level 15, the "20" row wins. A value of 0 reads
        // its value field, 1 reads valueB, and any other value falls through to 0.
        for (int i = 0; i < infoByAblity.Count; i++)
        {
            if (level <= int.Parse(infoByAblity[i].level))
            {
                if (value == 0)
                {
                    return int.Parse(infoByAblity[i].value);
                }
                else if(value == 1)
                {
                    return int.Parse(infoByAblity[i].valueB);
                }


            }
        }
        
        return 0;
    }
   
}

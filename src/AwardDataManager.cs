/*
 * Loads several award tables from TinyBinaryXml byte buffers into keyed dictionaries, and answers
 * lookups over them. Each Init method clears its dictionary, reads every "Object/Property" node,
 * builds one small record per node and stores it under a key: a string column or the node's
 * integer ID. When two nodes share a key, the later node replaces the earlier one. The lookup
 * methods walk the dictionary values rather than indexing by key, so they return null until the
 * matching Init has run. Calling an Init again throws away what it loaded before.
 */
using System;
using System.Collections.Generic;
using com.dorlemex.chosen.structs;
using TinyBinaryXml;
using UnityEngine;
using System.Text;

public class AwardDataManager
{
    
    /// <summary>
    /// Filled by InitAwardData and keyed by the raw ID string. Each record's Name column is already
    /// resolved to display text.
    /// </summary>
    public Dictionary<string, LocalAwardData> mAwardData = new Dictionary<string, LocalAwardData>();
    public Dictionary<string, LocalSignInData> mSignInData = new Dictionary<string, LocalSignInData>();
    /// <summary>
    /// Keyed by the ActivityValue column, not by ID. The integer ID lives only in each record's id
    /// field, which is why GetActiveAwardDataById has to scan.
    /// </summary>
    public Dictionary<string, LocalAwardData> mActivityValueAward = new Dictionary<string, LocalAwardData>();
    public Dictionary<string, PackItemInfo> mRandomNation = new Dictionary<string, PackItemInfo>();
    public Dictionary<string, LocalAwardPreviewData> mLotteryData = new Dictionary<string, LocalAwardPreviewData>();
    public Dictionary<string, TeamworkData> mTeamworkData = new Dictionary<string, TeamworkData>();
    /// <summary>
    /// Keyed by the integer ID column. A missing ID is read as 0, so several such rows would
    /// collapse into one entry.
    /// </summary>
    public Dictionary<int, ScoreAwardData> mOneOnOneAward = new Dictionary<int, ScoreAwardData>();
    /// <summary>
    /// Keyed by integer ID, but callers find entries by rank through GetOneOnOneRankAwardDataById,
    /// which parses each record's Rank text.
    /// </summary>
    public Dictionary<int, OneOnOneRankAwardData> mOneOnOneRandAward = new Dictionary<int, OneOnOneRankAwardData>();
    /// <summary>
    /// Compares each record's id against the argument. Keys and ids come from the same column, so
    /// the result matches a direct key lookup; null when nothing matches.
    /// </summary>
    public ScoreAwardData GetOneOnOneAwardDataById(int id)
    {
        foreach (var item in mOneOnOneAward.Values)
        {
            if (null == item)
            {
                continue;
            }
            if (item.id == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// The rank text is turned into a number, falling back to 0, and tested against each entry's
    /// Rank. A single value such as "3" matches only 3. A pair such as "4,10" matches 4 through 10
    /// inclusive. Rank text with more than two comma parts never matches. If ranges overlap, the
    /// first match in the dictionary's enumeration order wins.
    /// </summary>
    public OneOnOneRankAwardData GetOneOnOneRankAwardDataById(string rank)
    {
        if (string.IsNullOrEmpty(rank))
        {
            return null;
        }
        // Only a starting value; every record overwrites it with its own split Rank.
        string[] ranks = new string[]{string.Empty,string.Empty};
      int _rank = UtilTools.IntParse(rank,0);
        int minrank = 0;
        int maxrank = 0;
        foreach (var item in mOneOnOneRandAward.Values)
        {
            if (null == item)
            {
                continue;
            }
            ranks = item.rank.Split(',');
            if (ranks.Length == 1)
            {
                minrank = UtilTools.IntParse(ranks[0],0);
                if (_rank == minrank)
                {
                    return item;
                }
            }
            else if (ranks.Length == 2)
            {
                minrank = UtilTools.IntParse(ranks[0] , 0);
                maxrank = UtilTools.IntParse(ranks[1] , 0);
                // Example: rank "7" against Rank "4,10" gives minrank 4 and maxrank 10, and 4 <= 7
                // <= 10, so this record is returned.
                if (_rank >= minrank && _rank <= maxrank)
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Scans the values because mActivityValueAward is keyed by ActivityValue, not by the id asked
    /// for.
    /// </summary>
    public LocalAwardData GetActiveAwardDataById(int id)
    {
        foreach (var item in mActivityValueAward.Values)
        {
            if (null == item)
            {
                continue;
            }
            if(item.id == id)
            {
                return item;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Fills mSignInData keyed by the full ID string. The ID is expected to hold at least three
    /// '/'-separated parts, and the third becomes the numeric date.
    /// </summary>
    public void  InitmSignInData( byte[] bytes)
    {
        mSignInData.Clear();
        TbXmlNode xmlData = TbXml.Load(bytes).docNode;
        List<TbXmlNode> nodesData = xmlData .GetNodes("Object/Property");
        if (null != nodesData)
        {
            foreach (TbXmlNode node in nodesData)
            {
                if (null == node)
                {
                    continue;
                }
                string sectionID = node.GetStringValue("ID");
                LocalSignInData data = new LocalSignInData();
                // Example: an ID "x/y/15" splits into three parts, so date is 15. An ID with fewer
                // parts would make d[2] go out of range.
                string[] d = sectionID.Split('/');
                data.date = UtilTools.IntParse( d[2],0);
                data.strSilver = node.GetStringValue("Silver");
                data.strCopper = node.GetStringValue("Copper");
                data.itemList = node .GetStringValue("ItemList");
                data.vipLevel = node.GetStringValue("VipMultiLevel");
                // A row with no VipMultiLevel is stored as level "0", so later readers never see
                // an empty string here.
                if (string.IsNullOrEmpty(data.vipLevel))
                {
                    data.vipLevel = "0";                    
                }
                // Adds the record the first time a key appears; a repeated key overwrites the
                // earlier row, so the last row in the table wins.
                if (!mSignInData.ContainsKey(sectionID))
                    mSignInData.Add(sectionID, data);
                else
                    mSignInData[sectionID] = data;
            }
        }
        else
        {
            // No nodes were found; the dictionary stays empty because it was cleared above.
            LogSystem.LogWarning(new object[] { "AwardDataManager::signin data Error1!!" });
        }
    }
    
    public void  InitActivityValueAward( byte[] bytes)
    {
        mActivityValueAward.Clear();
        TbXmlNode xmlData = TbXml.Load(bytes).docNode;
        List<TbXmlNode> nodesData = xmlData.GetNodes("Object/Property");
        if (null != nodesData)
        {
            foreach (TbXmlNode node in nodesData)
            {
                if (null == node)
                {
                    continue;
                }
                // This column is both the dictionary key and the record's value field, so each
                // activity value maps to one record.
                string sectionID = node.GetStringValue("ActivityValue");
                LocalAwardData data = new LocalAwardData();
                data.id = node.GetIntValue("ID", 0);
                data.value = sectionID;
                data.desc = string.Empty;
                data.strCopper = node.GetStringValue("Copper");
                data.strSilver = node.GetStringValue("Silver");
                // LevelSection is read as an integer with 0 as the fallback; the other reward
                // fields are kept as raw strings.
                data.levelSection = node.GetIntValue("LevelSection",0);
                data.exp = node.GetStringValue("Exp");
                data.itemList = node.GetStringValue("ItemList");
                if (!mActivityValueAward.ContainsKey(sectionID))
                    mActivityValueAward.Add(sectionID, data);
                else
                    mActivityValueAward[sectionID] = data;
            }
        }
        else
        {
            LogSystem.LogWarning(new object[] { "AwardDataManager::daily_award data Error1!!" });
        }
    }

    public void  InitOneOnOneAward( byte[] bytes)
    {
        mOneOnOneAward.Clear();
        TbXmlNode xmlData = TbXml.Load(bytes).docNode;
        List<TbXmlNode> nodesData = xmlData.GetNodes("Object/Property");
        if (null != nodesData)
        {
            foreach (TbXmlNode node in nodesData)
            {
                if (null == node)
                {
                    continue;
                }
                ScoreAwardData data = new ScoreAwardData();
                data.id = node.GetIntValue("ID", 0);
                data.exp = node.GetStringValue("Exp");
                // This table stores its items in the RewardStr column, which goes into the same
                // itemList field the other tables use.
                data.itemList = node.GetStringValue("RewardStr");
                if (!mOneOnOneAward.ContainsKey(data.id))
                    mOneOnOneAward.Add(data.id, data);
                else
                    mOneOnOneAward[data.id] = data;
            }
        }
        else
        {
            LogSystem.LogWarning(new object[] { "AwardDataManager::OneOnOneAward data Error1!!" });
        }
    }
    public void InitOneOnOneRandAward(byte[] bytes)
    {
        mOneOnOneRandAward.Clear();
        TbXmlNode xmlData = TbXml.Load(bytes).docNode;
        List<TbXmlNode> nodesData = xmlData.GetNodes("Object/Property");
        if (null != nodesData)
        {
            foreach (TbXmlNode node in nodesData)
            {
                if (null == node)
                {
                    continue;
                }
                OneOnOneRankAwardData data = new OneOnOneRankAwardData();
                data.id = node.GetIntValue("ID", 0);
                data.rank = node.GetStringValue("Rank");
                // The Capital column goes into strCopper, and Items into itemList.
                data.strCopper = node.GetStringValue("Capital");
                data.itemList = node.GetStringValue("Items");
                if (!mOneOnOneRandAward.ContainsKey(data.id))
                    mOneOnOneRandAward.Add(data.id, data);
                else
                    mOneOnOneRandAward[data.id] = data;
            }
        }
        else
        {
            LogSystem.LogWarning(new object[] { "AwardDataManager::mOneOnOneRandAward data Error1!!" });
        }
    }

    public void InitLotteryData(byte[] bytes)
    {
        mLotteryData.Clear();
        TbXmlNode xmlData = TbXml.Load(bytes).docNode;
        List<TbXmlNode> nodesData = xmlData.GetNodes("Object/Property");
        if (null != nodesData)
        {

            foreach (TbXmlNode node in nodesData)
            {
                if (null == node)
                {
                    continue;
                }
                string sectionID = node.GetStringValue("ID");
                LocalAwardPreviewData data = new LocalAwardPreviewData();
                data.classLimit = node.GetStringValue("Condition");
                // An empty Condition is stored as "0".
                if (data.classLimit == String.Empty)
                {
                    data.classLimit = "0";
                }
                data.itemID = node.GetStringValue("ItemID");
                data.itemNumber = node.GetStringValue("Amount");


                if (!mLotteryData.ContainsKey(sectionID))
                    mLotteryData.Add(sectionID, data);
                else
                    mLotteryData[sectionID] = data;
            }
        }
        else
        {
            LogSystem.LogWarning(new object[] { "AwardDataManager::Figuresign data Error1!!" });
        }
    }

    public void InitRandomNation( byte[] bytes)
    {
        mRandomNation.Clear();
        TbXmlNode xmlData = TbXml.Load(bytes).docNode;
        List<TbXmlNode> nodesData = xmlData.GetNodes ("Object/Property");
        if(null != nodesData)
        {
            foreach (TbXmlNode node in nodesData)
            {
                if (null == node)
                {
                    continue;
                }
                string sectionID = node.GetStringValue("ID");
                PackItemInfo data = new PackItemInfo();
                data.itemId = node .GetStringValue("ItemId");
                data.stackNumber = node .GetIntValue("StackNumber",0);
                // Looks up the item's display details. Icon path and quality are filled only when
                // the lookup finds the item; otherwise they keep PackItemInfo's defaults.
                ItemInfo OneItem = UtilsProp.GetItemInfo(data.itemId, 0);
                if(OneItem!=null)
                {
                    // The icon path is the item icon folder prefix followed by the item's photo
                    // name.
                    data.iconPath = ResourceDefine.IconItemPath + OneItem.strPhoto;
                    data.quality = OneItem.iColorLevel;
                }
                if (!mRandomNation.ContainsKey(sectionID))
                    mRandomNation.Add(sectionID, data);
                else
                    mRandomNation[sectionID] = data;
            }
        }
        else
        {
            LogSystem.LogWarning(new object[] { "AwardDataManager::Create data Error1!!" });
        }
    }

    public void InitTeamworkData(byte[] bytes)
    {
        mTeamworkData.Clear();
        TbXmlNode xmlData = TbXml.Load(bytes).docNode;
        List<TbXmlNode> nodesData = xmlData.GetNodes("Object/Property");
        if (null != nodesData)
        {
            foreach (TbXmlNode node in nodesData)
            {
                if (null == node)
                {
                    continue;
                }              
                string sectionID = node.GetStringValue("ID");
                TeamworkData data = new TeamworkData();
                data.type = node.GetStringValue("SceneType");
                // The Name column holds a text key. It is resolved through TextManager at load
                // time, so dungeon holds display text, not the key.
                data.dungeon = TextManager.GetString(node.GetStringValue("Name"));
              
                // Reward is kept as an unparsed string in itemsList.
                data.itemsList = node.GetStringValue("Reward");               
                if (!mTeamworkData.ContainsKey(sectionID))
                    mTeamworkData.Add(sectionID, data);
                else
                    mTeamworkData[sectionID] = data;
            }
        }
        else
        {
            LogSystem.LogWarning(new object[] { "AwardDataManager::teamwork data Error1!!" });
        }
    }

    public void InitAwardData(byte[] bytes)
    {
        mAwardData.Clear();
        TbXmlNode xmlData = TbXml.Load(bytes).docNode;
        List<TbXmlNode> nodesData = xmlData.GetNodes("Object/Property");
        if (null != nodesData)
        {
            foreach (TbXmlNode node in nodesData)
            {
                if (null == node)
                {
                    continue;
                }
                string sectionID = node.GetStringValue("ID");
                LocalAwardData data = new LocalAwardData();
                // As in the teamwork table, desc holds the resolved display text for the Name key.
                data.desc = TextManager.GetString(node.GetStringValue("Name"));
                data.strSilver = node.GetStringValue("Silver");
                data.strCopper = node.GetStringValue("Copper");
                data.itemList = node.GetStringValue("ItemList");
                // The Effect column is stored raw in effectList; only this table reads an effect
                // column.
                data.effectList = node.GetStringValue("Effect");

                if (!mAwardData.ContainsKey(sectionID))
                    mAwardData.Add(sectionID, data);
                else
                    mAwardData[sectionID] = data;
            }
        }
        else
        {
            LogSystem.LogWarning(new object[] { "AwardDataManager::action_award data Error1!!" });
        }
    }
}

public class AwardData
{
    public int awardType;
    public int awardIndex;
    public int awardOption;
    public int awardCondition;
    public int awardVersion;
    public string awardItemID = string.Empty;
    public List<PackItemInfo> awardItems = new List<PackItemInfo>();
    public string awardEffect = string.Empty;
}

/// <summary>
/// A sign-in row. Only date, the currency strings, itemList and vipLevel are filled by
/// InitmSignInData; state and isSigned keep their defaults here.
/// </summary>
public class LocalSignInData
{
    public int date;
    public int state;
    public bool isSigned;
    public string strSilver = string.Empty;
    public string strCopper = string.Empty;
    public string itemList = string.Empty;
    public string vipLevel = string.Empty;

}
/// <summary>
/// One lottery preview row stored as raw strings. classLimit is "0" when the Condition column is
/// empty.
/// </summary>
public class LocalAwardPreviewData
{
    public string classLimit = string.Empty;
    public string itemID = string.Empty;
    public string itemNumber = string.Empty;
}
public class TeamworkData
{
    public string type = string.Empty;
    public string dungeon = string.Empty;
    public string itemsList = string.Empty;
}


/// <summary>
/// exp has no initializer, unlike itemList, so it holds whatever the Exp column returned.
/// </summary>
public class ScoreAwardData
{
    public int id;
    public string exp;
    public string itemList = string.Empty;
}
/// <summary>
/// rank holds either one number or a "min,max" pair, which is the form GetOneOnOneRankAwardDataById
/// parses. strCopper is filled from the Capital column.
/// </summary>
public class OneOnOneRankAwardData
{
    public int id;
    public string rank;
    public string strCopper;
    public string itemList = string.Empty;
}

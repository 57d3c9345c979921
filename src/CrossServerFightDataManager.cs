/*
 * Parses three binary XML tables into dictionaries: fight levels keyed by ID, PvP ranks keyed by
 * level, and room buffers keyed by ID. Each Init method clears its dictionary, reads every
 * "Object/Property" node, and lets a later row with a repeated key replace the earlier one. If
 * that node path is missing, it logs a warning and leaves the dictionary empty. Lookups return
 * null or an empty string for unknown keys. GetCurrentInfo maps an experience total onto a PvP
 * rank by range.
 */
using System.Collections.Generic;
using TinyBinaryXml;
using UnityEngine;

public class CrossServerFightDataManager
{

    public Dictionary<int, FightLevelInfo> fightLevelinfos = new Dictionary<int, FightLevelInfo>();

    public Dictionary<int, PvPLevelInfo> pvplevelinfos = new Dictionary<int, PvPLevelInfo>();

    public Dictionary<int, DaYanWuBuffer> dayanwubuffers = new Dictionary<int, DaYanWuBuffer>();

    public void InitFightInfos(byte[] bytes)
    {
        fightLevelinfos.Clear();
        TbXmlDoc doc = TbXml.Load(bytes);
        TbXmlNode xmlnode = doc.docNode;
        List<TbXmlNode> list = xmlnode.GetNodes("Object/Property");
        if (list != null)
        {
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                TbXmlNode data = list[i];
                FightLevelInfo vo = new FightLevelInfo();
                // A missing ID attribute reads as 0, so rows without an ID share key 0.
                vo.ID = data.GetIntValue("ID", 0);
                vo.Name = data.GetStringValue("Name");
                vo.Des = data.GetStringValue("Des");
                vo.Time0 = data.GetStringValue("Time0");
                vo.Time1 = data.GetStringValue("Time1");
                vo.Time2 = data.GetStringValue("Time2");
                vo.Level = data.GetIntValue("Level", 0);
                vo.Pos = data.GetStringValue("Pos");
                vo.Photo = data.GetStringValue("Photo");
                vo.strDoubleTime = data.GetStringValue("DoubleAddTime");
                // The later row wins. This is the only table that warns about a repeated key.
                if (fightLevelinfos.ContainsKey(vo.ID))
                {
                    fightLevelinfos[vo.ID] = vo;
                    LogSystem.LogWarning("CrossServerFight.xml ID : ", vo.ID, " already exists !!");
                }
                else
                {
                    fightLevelinfos.Add(vo.ID, vo);
                }
            }
        }
        else
        {
            LogSystem.LogWarning("Xml node error , not found Property Node in award!");
        }
    }

    public void InitPVPLevelInfos(byte[] bytes)
    {
        pvplevelinfos.Clear();
        TbXmlDoc doc = TbXml.Load(bytes);
        TbXmlNode xmlnode = doc.docNode;
        List<TbXmlNode> list = xmlnode.GetNodes("Object/Property");
        if (list != null)
        {
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                TbXmlNode data = list[i];
                PvPLevelInfo vo = new PvPLevelInfo();
                vo.level = data.GetIntValue("level", 0);
                vo.upExperience = data.GetIntValue("upExperience", 0);
                vo.downExperience = data.GetIntValue("downExperience", 0);
                vo.name = data.GetStringValue("name");
                vo.icon = data.GetStringValue("icon");

                // Repeated levels are overwritten silently, so the last row for a level is kept.
                if (pvplevelinfos.ContainsKey(vo.level))
                {
                    pvplevelinfos[vo.level] = vo;
                }
                else
                {
                    pvplevelinfos.Add(vo.level, vo);
                }
            }
        }
        else
        {
            LogSystem.LogWarning("Xml node error , not found Property Node in award!");
        }
    }

    public void InitDaYanWuRoomBuffer(byte[] bytes)
    {
        dayanwubuffers.Clear();
        TbXmlDoc doc = TbXml.Load(bytes);
        TbXmlNode xmlnode = doc.docNode;
        List<TbXmlNode> list = xmlnode.GetNodes("Object/Property");
        if (list != null)
        {
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                TbXmlNode data = list[i];
                DaYanWuBuffer vo = new DaYanWuBuffer();
                vo.id = data.GetIntValue("ID", 0);
                vo.type = data.GetIntValue("type", 0);
                vo.interval = data.GetIntValue("interval", 0);
                // The position string is turned into a Vector3 by UtilTools.ParseVector3.
                vo.pos = UtilTools.ParseVector3(data.GetStringValue("pos"));

                if (dayanwubuffers.ContainsKey(vo.id))
                {
                    dayanwubuffers[vo.id] = vo;
                }
                else
                {
                    dayanwubuffers.Add(vo.id, vo);
                }
            }
        }
        else
        {
            LogSystem.LogWarning("Xml node error , not found Property Node in award!");
        }
    }

    /// <summary>
    /// Returns the first rank found while enumerating the dictionary whose range holds exp:
    /// downExperience inclusive to upExperience exclusive, or open-ended when upExperience is -1.
    /// Example: with down 100 and up 200, exp 150 matches but exp 200 does not. With down 500 and
    /// up -1, any exp of 500 or more matches.
    /// </summary>
    public PvPLevelInfo GetCurrentInfo(int exp)
    {
        foreach (var item in pvplevelinfos)
        {
            if (item.Value.downExperience <= exp && exp < item.Value.upExperience)
            {
                return item.Value;
            }
            else if (item.Value.downExperience <= exp && item.Value.upExperience == -1)
            {
                return item.Value;
            }
        }
        // Reached when exp lies below every range or falls in a gap between ranges.
        return null;
    }

    public DaYanWuBuffer GetDaYanWuBuffer(int id)
    {
        if (dayanwubuffers.ContainsKey(id))
        {
            return dayanwubuffers[id];
        }
        else
        {
            return null;
        }
    }

    public List<FightLevelInfo> GetLevelInfos()
    {
        // Builds a new list, so adding to or removing from it leaves the dictionary unchanged. The
        // FightLevelInfo objects themselves are shared.
        List<FightLevelInfo> list = new List<FightLevelInfo>();
        foreach (var item in fightLevelinfos)
        {
            list.Add(item.Value);
        }
        return list;
    }

    public PvPLevelInfo GetPvPLevelInfo(int level)
    {
        if (pvplevelinfos.ContainsKey(level))
        {
            return pvplevelinfos[level];
        }
        else
            return null;
    }

    public string GetDoubleTimes(int sceneId)
    {
        if (fightLevelinfos.ContainsKey(sceneId))
        {
            return fightLevelinfos[sceneId].strDoubleTime;
        }
        // A scene ID with no row gives an empty string, not null.
        return string.Empty;
    }

    public void Clear()
    {
        if(fightLevelinfos != null)
            fightLevelinfos.Clear();
        if(pvplevelinfos != null)
            pvplevelinfos.Clear();
        if(dayanwubuffers != null)
            dayanwubuffers.Clear();
    }
}

/// <summary>
/// One row of the fight table. Its times, position and double-time window are kept as the raw
/// strings from the XML.
/// </summary>
public class FightLevelInfo
{
    public int ID;
    public string Name;
    public string Des;
    public string Time0;
    public string Time1;
    public string Time2;
    public int Level;
    public string Pos;
    public string Photo;
    public string strDoubleTime;

    public FightLevelInfo()
    {

    }
}

/// <summary>
/// One PvP rank. An upExperience of -1 marks the top rank with no upper bound in GetCurrentInfo.
/// </summary>
public class PvPLevelInfo
{
    public int level;
    public int downExperience;
    public int upExperience;
    public string icon;
    public string name;

    public PvPLevelInfo()
    {

    }
}

/// <summary>
/// One room buffer row. Its position is parsed into a Vector3 at load time.
/// </summary>
public class DaYanWuBuffer
{
    public int id;
    public int type;
    public int interval;//é—´éš”æ—¶é—´
    public Vector3 pos;

    public DaYanWuBuffer()
    {

    }
}

/*
 * Turns the server notice text held in Config into three static lists of NoticeInfo entries:
 * announcements, activities and new-server activities. It also defines string constants for pack
 * item types. Init trims the text to start at its first '<' and parses it once with XMLParser. It
 * then hands the same root node to SetNotice, SetActivity and SetNew, and each of these clears its
 * own list and refills it from its own Property path. The callback runs only after all three lists
 * are rebuilt, so readers of the lists should wait for it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 公告单条内容
/// </summary>
public class NoticeInfo 
{
	/// <summary>
	/// Read from the Index attribute; a missing or unparsable value becomes 0 through the default
	/// passed to UtilTools.IntParse.
	/// </summary>
	public int index;
	public string strName = string.Empty;
	public string strText = string.Empty;
	/// <summary>
	/// Stays null when the Icon attribute is empty. Otherwise it holds one entry per
	/// comma-separated number, each cast straight to EnumNoticeIcon. For example, "1,3" gives two
	/// icons, and a non-numeric part becomes value 0.
	/// </summary>
	public EnumNoticeIcon[] sIcon = null;
}
public class NoticeDataManager 
{
	/// <summary>
	/// The three lists are static and shared. Each Init clears and refills these same list objects
	/// instead of replacing them, so references held elsewhere see the new contents.
	/// </summary>
	public static List<NoticeInfo> NoticeInfos = new List< NoticeInfo>();
    public static List<NoticeInfo> Activitys = new List<NoticeInfo>();
    public static List<NoticeInfo> News = new List< NoticeInfo>();

	/// <summary>
	/// Parses the server notice text kept in Config. Anything before the first '&lt;' is cut off.
	/// If there is no '&lt;', the lists are emptied and the callback runs, and a null notice throws
	/// as before.
	/// </summary>
	public static void Init(Action completeCallback)
	{
		string content = Config.mstrServerNotice;
		int _token = content.IndexOf( '<');
		if (_token < 0)
		{
			// Clearing here keeps entries from an earlier Init from surviving when the new notice
			// text has no markup.
			NoticeInfos.Clear();
			Activitys.Clear();
			News.Clear();
			if (completeCallback != null)
			{
				completeCallback();
			}
			return;
		}
		content = content.Substring( _token);
		content = content.Trim();
		
		XMLParser xmlPaser = new XMLParser();
		XMLNode _rootnode = xmlPaser.Parse( content);
		
		// All three setters read the same parsed root. SetNotice returns early on a null root and
		// leaves NoticeInfos untouched.
		SetNotice( _rootnode);
		SetActivity( _rootnode);
        SetNew(_rootnode);
		
		if (completeCallback != null)
		{
			completeCallback();
		}
	}

    static void SetNew(XMLNode rootnode)
    {
        if (News != null)
        {
            News.Clear();
        }
        // The path names the first Object, its first NewServerActivity child and that node's
        // Property entries. Each Property becomes one NoticeInfo, appended in document order.
        XMLNodeList idnodes = rootnode.GetNodeList("Object>0>NewServerActivity>0>Property");
        if (idnodes != null)
        {
            foreach (XMLNode node in idnodes)
            {
                NoticeInfo info = new NoticeInfo();
                info.index = UtilTools.IntParse( node.GetValue("@Index"), 0);
                info.strName = node.GetValue("@Name");
                info.strText = node.GetValue("@Text");
                string strIcon = node.GetValue("@Icon");
                if(!string.IsNullOrEmpty(strIcon))
                {
                    string[] Array =strIcon.Split(',');
                    info.sIcon = new EnumNoticeIcon[Array.Length];
                    for(int i=0;i<Array.Length;i++)
                    {
                        int iIcon = UtilTools.IntParse(Array[i], 0);
                        info.sIcon[i] = (EnumNoticeIcon)iIcon;
                    }
                }
                News.Add(info);
            }
        }
    }

	static void SetNotice( XMLNode rootnode)
	{
		if (rootnode == null)
		{
			return ;
		}
		if (NoticeInfos != null)
		{
			NoticeInfos.Clear();
		}
		// Same row layout as the other two sections; only the section name in the path differs.
		XMLNodeList idnodes = rootnode.GetNodeList( "Object>0>Announcement>0>Property");
		if (idnodes != null)
		{
			foreach (XMLNode node in idnodes)
			{
                NoticeInfo info = new NoticeInfo();
                info.index = UtilTools.IntParse(node.GetValue("@Index"), 0);
                info.strName = node.GetValue("@Name");
                info.strText = node.GetValue("@Text");
                string strIcon = node.GetValue("@Icon");
                if (!string.IsNullOrEmpty(strIcon))
                {
                    string[] Array =strIcon.Split(',');
                    if(Array.Length>0)
                    {
                        info.sIcon = new EnumNoticeIcon[Array.Length];
                        for (int i = 0; i < Array.Length; i++)
                        {
                            int iIcon = UtilTools.IntParse(Array[i], 0);
                            info.sIcon[i] = (EnumNoticeIcon)iIcon;
                        }
                    }
                }
                NoticeInfos.Add(info);
			}
		}
		else
		{
			// A missing Announcement section only logs a warning, and the list stays empty after
			// the Clear above.
			LogSystem.LogWarning("not find Announcement");
		}
	}

    static void SetActivity(XMLNode rootnode)
    {
        if (Activitys != null)
        {
            Activitys.Clear();
        }
		XMLNodeList idnodes = rootnode.GetNodeList( "Object>0>Activity>0>Property");
        if (idnodes != null)
        {
            foreach (XMLNode node in idnodes)
            {
                NoticeInfo info = new NoticeInfo();
                info.index = UtilTools.IntParse( node.GetValue("@Index"), 0);
                info.strName = node.GetValue("@Name");
                info.strText = node.GetValue("@Text");
                string strIcon = node.GetValue("@Icon");
                if(!string.IsNullOrEmpty(strIcon))
                {
                    string[] Array =strIcon.Split(',');
                    info.sIcon = new EnumNoticeIcon[Array.Length];
                    for(int i=0;i<Array.Length;i++)
                    {
                        int iIcon = UtilTools.IntParse(Array[i], 0);
                        info.sIcon[i] = (EnumNoticeIcon)iIcon;
                    }
                }
                Activitys.Add(info);
            }
        }
		else
		{
			// A missing Activity section leaves Activitys empty after the Clear above.
			LogSystem.LogWarning("not find Activity");
		}
    }
}







/// <summary>
/// String tags for pack item categories. Most values equal their constant names, but
/// BloodStarUpItem and BloodStrengthItem hold Ride-prefixed strings, so compare against the values,
/// not the names.
/// </summary>
public class PackItemTypeDefine
{
    public const string Equipment = "Equipment";

    //附属效果
    public const string Soul = "Soul";

    //材料
    public const string Material = "Material";

    public const string Jewel = "Jewel";

    public const string ToolItem = "ToolItem";

	public const string BoxItem = "BoxItem";
	
	public const string Key = "Key";

    //任务道具
    public const string TaskItem = "TaskItem";

    public const string StrengthenStone = "StrengthenStone";
    public const string PolishedStone = "PolishedStone";
    public const string Fuwen = "Fuwen";
    public const string FuwenItem = "FuwenItem";
    public const string PartItem = "PartItem";
    public const string UnDefined = "UnDefined";

    public const string ConsumeItem = "ConsumeItem";

    //消耗道具
    public const string MoneyItem = "MoneyItem";

	//坐骑碎片
	public const string RideItem = "RideItem";
    public const string BloodStarUpItem = "RideEquipItem";
    public const string BloodStrengthItem = "RideEquipStone";

    public const string Wraithstone = "Wraithstone";

    public const string WraithstoneChip = "WraithstoneChip";

    public const string Inscription = "Inscription";
}

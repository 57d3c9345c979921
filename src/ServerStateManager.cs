using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The list of game servers the login screen offers (serverList) and the list of all servers,
/// whose names other screens show by id. Both are XML:
/// &lt;Servers&gt;&lt;Server ID="1" Name="..." IP="127.0.0.1" Port="2001" State="0"
/// Recommend="1" NewService="0" RegionId="0" RegionName="" HeadID=""/&gt;...&lt;/Servers&gt;.
/// The game ships its list as Resources/Servers; the updater may hand a downloaded one to
/// ReadLocalServerList.
/// </summary>
public class ServerStateManager
{
    public const string LOCAL_SERVER_LIST = "Servers";

    static ServerStateManager mInstance;

    public Dictionary<string, ServerInfo> serverList = new Dictionary<string, ServerInfo>();
    Dictionary<string, ServerInfo> mAllServers = new Dictionary<string, ServerInfo>();
    public bool dataIsReady = false;
    public bool allDataIsReady = false;

    public static ServerStateManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new ServerStateManager();
        }
        return mInstance;
    }

    /// <summary>
    /// Reads servers from XML text, in their order; null when the text is not such a list.
    /// </summary>
    static Dictionary<string, ServerInfo> Parse(string strContent)
    {
        if (string.IsNullOrEmpty(strContent))
        {
            return null;
        }
        Dictionary<string, ServerInfo> result = new Dictionary<string, ServerInfo>();
        try
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strContent);
            XmlNodeList nodes = doc.SelectNodes("/Servers/Server");
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlElement e = (XmlElement)nodes[i];
                ServerInfo si = new ServerInfo();
                si.ID = e.GetAttribute("ID");
                si.Name = e.GetAttribute("Name");
                si.IP = e.GetAttribute("IP");
                int.TryParse(e.GetAttribute("Port"), out si.Port);
                int.TryParse(e.GetAttribute("State"), out si.State);
                int.TryParse(e.GetAttribute("Recommend"), out si.Recommend);
                int.TryParse(e.GetAttribute("NewService"), out si.NewService);
                int.TryParse(e.GetAttribute("RegionId"), out si.RegionId);
                si.RegionName = e.GetAttribute("RegionName");
                si.HeadID = e.GetAttribute("HeadID");
                si.No = result.Count;
                if (string.IsNullOrEmpty(si.ID) || result.ContainsKey(si.ID))
                {
                    continue;
                }
                result.Add(si.ID, si);
            }
        }
        catch (XmlException e)
        {
            LogSystem.LogError("ServerStateManager: bad server list ", e.Message);
            return null;
        }
        return result;
    }

    /// <summary>
    /// The shipped list, Resources/Servers.
    /// </summary>
    public bool ReadLocalServerList()
    {
        TextAsset asset = Resources.Load(LOCAL_SERVER_LIST) as TextAsset;
        if (asset == null)
        {
            LogSystem.LogError("ServerStateManager: no Resources/", LOCAL_SERVER_LIST);
            return false;
        }
        return ReadLocalServerList(asset.text);
    }

    /// <summary>
    /// Takes the login screen's list from XML text; false, keeping the old list, when the text
    /// holds no server.
    /// </summary>
    public bool ReadLocalServerList(string strContent)
    {
        Dictionary<string, ServerInfo> list = Parse(strContent);
        if (list == null || list.Count == 0)
        {
            return false;
        }
        serverList = list;
        dataIsReady = true;
        return true;
    }

    public bool ReadAllServerList(string strContent)
    {
        Dictionary<string, ServerInfo> list = Parse(strContent);
        if (list == null || list.Count == 0)
        {
            return false;
        }
        mAllServers = list;
        allDataIsReady = true;
        return true;
    }

    /// <summary>
    /// Loads the shipped list; callback runs either way, and dataIsReady tells the outcome.
    /// </summary>
    public void RequestServerState(Action callback = null)
    {
        ReadLocalServerList();
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// The list of all servers is the shipped list too, unless ReadAllServerList was given
    /// another.
    /// </summary>
    public void RequestAllServers(Action callback = null)
    {
        if (!allDataIsReady)
        {
            TextAsset asset = Resources.Load(LOCAL_SERVER_LIST) as TextAsset;
            if (asset != null)
            {
                ReadAllServerList(asset.text);
            }
        }
        if (callback != null)
        {
            callback();
        }
    }

    static ServerInfo Find(string strID)
    {
        ServerStateManager mgr = GetInstance();
        ServerInfo si;
        if (strID == null)
        {
            return null;
        }
        if (mgr.mAllServers.TryGetValue(strID, out si) || mgr.serverList.TryGetValue(strID, out si))
        {
            return si;
        }
        return null;
    }

    /// <summary>
    /// The server's name, or the id itself when the server is not known.
    /// </summary>
    public static string GetServerNameByID(string strID)
    {
        ServerInfo si = Find(strID);
        return si == null ? strID : si.Name;
    }

    /// <summary>
    /// The name of the server this one was merged into, else its own name.
    /// </summary>
    public static string GetHeadServerNameByID(string strID)
    {
        ServerInfo si = Find(strID);
        if (si == null)
        {
            return strID;
        }
        if (!string.IsNullOrEmpty(si.HeadID))
        {
            ServerInfo head = Find(si.HeadID);
            if (head != null)
            {
                return head.Name;
            }
        }
        return si.Name;
    }
}

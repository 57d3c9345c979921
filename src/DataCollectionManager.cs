/*
 * Measures how long events take, keyed by DataCollectType, and reports them through
 * SnailPluginsUtils. StartCollect stamps the current time for a type. SubmitCollect turns the
 * elapsed time into whole milliseconds and hands it to SubmitToServer, which picks the reporting
 * calls for that type. Reporting and DataCollectionInit do nothing until init has set isInit.
 * Reporting also requires Config.bNeedDataCollect.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class DataCollectionManager : Singleton<DataCollectionManager>
{
    /// <summary>
    /// 是否 已经初始化
    /// </summary>
    bool isInit = false;
    /// <summary>
    /// Holds at most one start time per type; restarting a type overwrites its time.
    /// </summary>
    private Dictionary<DataCollectType, DateTime> dic = new Dictionary<DataCollectType, DateTime>();

    /// <summary>
    /// 数据统计初始化
    /// </summary>
    public void init()
    {
        // Clears any pending timers, so a second init starts from nothing.
        dic.Clear();
        isInit = true;
    }

    /// <summary>
    /// 数据统计初始化
    /// </summary>
    /// <param name="serverId">服务器id</param>
    /// <param name="serverIp">服务器ip</param>
    /// <param name="account">账号</param>
    /// <param name="roleName">角色名称</param>
    public void DataCollectionInit(int serverId, string serverIp, string account, string roleName)
    {
        if (!isInit) return;
        // int.Parse throws if Config.gameId is not a plain integer, and DIS_CONNECT timing is then
        // never started.
        SnailPluginsUtils.getInstance.U3DDataCollectionInit(int.Parse(Config.gameId), serverId, serverIp, account, roleName, Config.channelId, Config.debug);
        // Offline duration is measured from this point, when the session reporting is set up.
        Singleton<DataCollectionManager>.Instance.StartCollect(DataCollectType.DIS_CONNECT);
    }

    /// <summary>
    /// 开始 计算时间
    /// </summary>
    public void StartCollect(DataCollectType type)
    {
        // Restarting a type that is already running replaces its start time instead of adding a
        // second entry.
        if (dic.ContainsKey(type))
        {
            dic[type] = DateTime.Now;
            return;
        }
        dic.Add(type, DateTime.Now);
    }
    /// <summary>
    /// 提交/发送 统计类型
    /// </summary>
    public void SubmitCollect(DataCollectType type)
    {
        // Submitting a type that was never started is ignored. The entry stays in place, so a
        // later submit measures again from the same start.
        if (!dic.ContainsKey(type)) return;
        // For example, started at 10:00:00.000 and submitted at 10:00:02.750, the span is 2750 ms.
        TimeSpan span = DateTime.Now - dic[type];
        SubmitToServer(type, (int)span.TotalMilliseconds);
    }
    /// <summary>
    /// 移除指定类型
    /// </summary>
    public void RemoveType(DataCollectType type)
    {
        if (dic.ContainsKey(type))
        {
            dic.Remove(type);
        }
    }

    public void ResourceLoadComp(bool isSucc)
    {
        // Resource loading sends only a success flag, so the interval is fixed at 0.
        SubmitToServer(DataCollectType.RESOURCE_LOAD,0,isSucc);
    }

    /// <summary>
    /// 通过类型区分  提交到服务器 或 数据平台
    /// </summary>
    private void SubmitToServer(DataCollectType type, int intervalTime, bool isSucc=false)
    {
        if (!isInit)
            return;
        if (!Config.bNeedDataCollect)
            return;
        string userName = string.Empty;//存储  账号名
        // PlayerPrefs.GetString returns an empty string when "UserName" was never saved.
        userName = PlayerPrefs.GetString("UserName");
        switch (type)
        {
            case DataCollectType.LOGIN://登录
                SnailPluginsUtils.getInstance.U3DCollectLogin(intervalTime);
                break;
            // Create-role, disconnect and resource-load each also send a custom event carrying
            // channel, user name, game id and screen resolution.
            case DataCollectType.CREATE_ROLE://创建角色
                SnailPluginsUtils.getInstance.U3DCollectCreateRole(intervalTime);
                SnailPluginsUtils.getInstance.U3DCustomEvent("1", Config.channelId, userName, Config.gameId, Config.ScreenResolution);
                break;
            case DataCollectType.DIS_CONNECT://断开 连接
                SnailPluginsUtils.getInstance.U3DCollectOffLine(intervalTime);
                SnailPluginsUtils.getInstance.U3DCustomEvent("3", Config.channelId, userName, Config.gameId, Config.ScreenResolution);
                break;
            case DataCollectType.RESOURCE_LOAD:
                SnailPluginsUtils.getInstance.U3DCollectLoadResource(isSucc);
                SnailPluginsUtils.getInstance.U3DCustomEvent("4", Config.channelId, userName, Config.gameId, Config.ScreenResolution);
                break;
            case DataCollectType.GAME_END:
                SnailPluginsUtils.getInstance.U3DLoginOut(0, intervalTime);
                break;
            // Types with no case here are only written to the log.
            default:
                Debug.Log("not find type:" + type);
                break;
        }
    }

    public double NowMilliseconds
    {
        get
        {
            // The value counts from local midnight and drops back to 0 there; at 01:00 it is
            // 3,600,000.
            return DateTime.Now.TimeOfDay.TotalMilliseconds;
        }
    }
}

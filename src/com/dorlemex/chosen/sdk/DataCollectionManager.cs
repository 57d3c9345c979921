/*
 * Times game events and reports them to analytics. StartCollect stamps the local time for a
 * DataCollectType, SubmitCollect measures the milliseconds since that stamp, and SubmitToServer
 * sends the span through per-type SnailPluginsUtils calls. DataCollectionInit stores the server,
 * account, role and ad id that later submissions read; until it runs they are empty strings or
 * zero. Start times stay in the dictionary after submission until RemoveType drops them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.dorlemex.chosen.sdk
{
    public class DataCollectionManager : Singleton<DataCollectionManager>
    {
        private int serverId;
        private string serverIp = string.Empty;
        private string account = string.Empty;
        private string roleName = string.Empty;
        /// <summary>
        /// Holds one start time per collect type and is shared by StartCollect, SubmitCollect and
        /// RemoveType.
        /// </summary>
        Dictionary<DataCollectType, DateTime> dic = new Dictionary<DataCollectType, DateTime>();
        private string mAdId = string.Empty;

        public void DataCollectionInit(int serverId, string serverIp, string account, string roleName, string adId)
        {
            this.serverId = serverId;
            this.serverIp = serverIp;
            this.account = account;
            this.roleName = roleName;
            this.mAdId = adId;
            LogSystem.LogWarning("DataCollectionInit");
            // int.Parse throws a FormatException if Config.gameId is not a whole number; the
            // fields above are already stored by then.
            SnailPluginsUtils.getInstance.U3DDataCollectionInit(int.Parse(Config.gameId), serverId, serverIp, account, roleName, Config.operatorId, Config.debug, Config.dataCollectionUrl);
        }

        /// <summary>
        /// 数据收集开始
        /// </summary>
        /// <param name="type">Type.</param>
        public void StartCollect(DataCollectType type)
        {
            LogSystem.LogWarning("StartCollect:" + type);
            if (dic.ContainsKey(type))
            {
                // Starting a type again overwrites its earlier stamp, so only the latest
                // StartCollect counts.
                dic[type] = System.DateTime.Now;
            }
            else
            {
                LogSystem.LogWarning("StartCollect2:" + type);
                dic.Add(type, System.DateTime.Now);
            }
        }

        /// <summary>
        /// 数据收集提交
        /// </summary>
        /// <param name="type">Type.</param>
        public void SubmitCollect(DataCollectType type, bool isSucc = false)
        {
            LogSystem.LogWarning("SubmitCollect1:" + type);
            if (!dic.ContainsKey(type))
            {
                LogSystem.LogWarning("ERROR:SubmitCollect:" + type + " is not StartCollect!");
                return;
            }
            LogSystem.LogWarning("SubmitCollect2:" + type);
            // DateTime.Now is local time. For example, a start at 10:00:00.000 and a submit at
            // 10:00:02.500 give 2500 ms, and the int cast drops fractional milliseconds. Spans
            // beyond int.MaxValue milliseconds, about 24.8 days, do not fit.
            TimeSpan ts = System.DateTime.Now - dic[type];
            // The entry is kept, so a second SubmitCollect measures from the same start and
            // reports a longer span.
            SubmitToServer(type, (int)ts.TotalMilliseconds, isSucc);
        }

        /// <summary>
        /// 删除对应的数据收集类型
        /// </summary>
        /// <param name="type">Type.</param>
        public void RemoveType(DataCollectType type)
        {
            if (dic.ContainsKey(type))
            {
                dic.Remove(type);
            }
        }

        /// <summary>
        /// 提交数据到服务端
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="intervalTime">资源载入、登陆时长</param>
        /// <param name="isSucc">资源载入是否成功</param>
        private void SubmitToServer(DataCollectType type, int intervalTime, bool isSucc = false)
        {
            // With collection turned off nothing is sent, though StartCollect still records times.
            if (!Config.bNeedDataCollect)
            {
                return;
            }

            string username = string.Empty;
            // PlayerPrefs returns an empty string when UserName was never saved.
            username = PlayerPrefs.GetString("UserName");

            string useraccount = account;
            string useCreateRole = roleName;
            int useServerId = serverId;
            string lastServer = PlayerPrefs.GetString("LastServer", "None");
            string useServerIp = string.Empty;
            string extraData = string.Empty;
            // LastServer defaults to "None" when unset; its URL-escaped text is decoded, and only
            // the LOGIN case uses the result.
            useServerIp = WWW.UnEscapeURL(lastServer);
            LogSystem.LogWarning("DataCollectionManager::SubmitToServer " + type + " intervalTime : " + intervalTime + " isSucc : " + isSucc);
            switch (type)
            {
                case DataCollectType.CREATE_ROLE:
                    // Role creation always reports success with true and puts mAdId in the
                    // argument slot that the other events fill with username.
                    SnailPluginsUtils.getInstance.U3DCollectCreateRole(useCreateRole, intervalTime, true);
                    SnailPluginsUtils.getInstance.U3DCustomEvent(DataCollectType.CREATE_ROLE, Config.channelId, mAdId, Config.gameId, Config.ScreenResolution);
                    // AssetFileUtils.IntParse turns the string game id into the int that
                    // pcPlugins.U3D_Event takes.
                    SnailPluginsUtils.pcPlugins.U3D_Event(DataCollectType.CREATE_ROLE, Config.channelId, mAdId, AssetFileUtils.IntParse(Config.gameId));
                    break;
                case DataCollectType.ACTIVE:
                    SnailPluginsUtils.getInstance.U3DCustomEvent(type, Config.channelId, username, Config.gameId, Config.ScreenResolution);
                    SnailPluginsUtils.pcPlugins.U3D_Event(type, Config.channelId, username, AssetFileUtils.IntParse(Config.gameId));
                    break;
                case DataCollectType.CG:
                    SnailPluginsUtils.getInstance.U3DCustomEvent(type, Config.channelId, username, Config.gameId, Config.ScreenResolution);
                    SnailPluginsUtils.pcPlugins.U3D_Event(type, Config.channelId, username, AssetFileUtils.IntParse(Config.gameId));
                    break;
                // RESOURCE_LOAD and REGISTER also report isSucc and intervalTime through
                // U3DCollectLoadResource before the same two event calls that ACTIVE and CG send.
                case DataCollectType.RESOURCE_LOAD:
                    SnailPluginsUtils.getInstance.U3DCollectLoadResource(isSucc, intervalTime);
                    SnailPluginsUtils.getInstance.U3DCustomEvent(type, Config.channelId, username, Config.gameId, Config.ScreenResolution);
                    SnailPluginsUtils.pcPlugins.U3D_Event(type, Config.channelId, username, AssetFileUtils.IntParse(Config.gameId));
                    break;
                case DataCollectType.REGISTER:
                    {
					SnailPluginsUtils.getInstance.U3DCollectLoadResource(isSucc, intervalTime);
                    SnailPluginsUtils.getInstance.U3DCustomEvent(type, Config.channelId, username, Config.gameId, Config.ScreenResolution);
                    SnailPluginsUtils.pcPlugins.U3D_Event(type, Config.channelId, username, AssetFileUtils.IntParse(Config.gameId));
                    }
                    break;
                case DataCollectType.LOGIN:
                    // LOGIN is the only case that sends the stored server id and the decoded
                    // server address.
                    SnailPluginsUtils.getInstance.U3DCollectLogin(username, useCreateRole, useServerId, useServerIp, intervalTime, isSucc);
                    break;
                case DataCollectType.DIS_CONNECT:
                    SnailPluginsUtils.getInstance.U3DCollectOffLine(intervalTime);
                    break;
                case DataCollectType.GAME_END:
                    SnailPluginsUtils.getInstance.U3DLoginOut(0, intervalTime);
                    break;
                default:
                    // Types without a case are only logged, and nothing is sent.
                    LogSystem.LogWarning("SubmitToServer not find type:" + type);
                    break;
            }
        }

        /// <summary>
        /// Milliseconds since local midnight, so the value wraps to 0 each day; at 01:00:00 it is
        /// 3,600,000.
        /// </summary>
        public double NowMilliseconds
        {
            get {
                return DateTime.Now.TimeOfDay.TotalMilliseconds;
            }
        }
    }
}

/*
 * Loads client notification definitions and hands them to the native plugin for scheduling.
 * NotifyDataManager.Init loads the Notify XML asset asynchronously. It rebuilds the static list
 * from each Object/Property node, localizing title and content through TextManager. It then has
 * the NotifyManager singleton schedule every entry, unloads the asset, and calls the completion
 * callback whatever the outcome. NotifyManager is created lazily on first access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

public class NotifyDataManager
{
    #region 客户端通知功能
    //客户端通知存储
    public static List<NotifyInfo> mNotifyData = new List<NotifyInfo>();

    //客户端通知从xml文件读出存储
    public static void Init(Action completeCallback)
    {
        // The list is emptied first, so calling Init again does not duplicate entries, and a
        // failed load leaves it empty.
        mNotifyData.Clear();
        TextAsset tempData = null;
        DelegateProxy.LoadAsset(ResourceDefine.XMLPath + "Notify", (VarStore args) =>
        {
            if (args != null)
            {
                tempData = args[0] as TextAsset;
                if (tempData != null)
                {
                    TbXmlNode xml = TbXml.Load(tempData.bytes).docNode;
                    List<TbXmlNode> ps = xml.GetNodes("Object/Property");
                    if (ps != null)
                        foreach (TbXmlNode p in ps)
                        {
                            NotifyInfo notify = new NotifyInfo();
                            // Missing integer attributes default to 0.
                            notify.notifyType = p.GetIntValue("NotifyType", 0);
                            notify.notifyDay = p.GetIntValue("NotifyDay", 0);
                            notify.title = TextManager.GetString(p.GetStringValue("Title"));
                            notify.dateTime = p.GetStringValue("DateTime");
                            notify.context = TextManager.GetString(p.GetStringValue("Context"));
                            mNotifyData.Add(notify);
                        }
                    else
                        LogSystem.LogWarning("NotifyDataManager::Notify data Error1!!");
                }
                else
                    LogSystem.LogWarning("NotifyDataManager::Notify data Error2!!");

                //init notify manager
                NotifyManager.Instance.InitNotifySpecialTime();

                //先关闭后，不再加载
                DelegateProxy.UnloadAsset(args);
            }
            else
                LogSystem.LogWarning("NotifyDataManager::Notify data Error3!!");

            // The callback runs on every branch, failures included, so a caller waiting on Init
            // always continues.
            if (completeCallback != null)
            {
                completeCallback();
            }
        }, false);
    }
    #endregion
}

public class NotifyInfo
{
    public int notifyType;
    public int notifyDay;
    public string title;
    public string dateTime;
    public string context;
}

public class NotifyManager
{
    #region 客户端通知功能
    private NotifyManager() { }
    private static NotifyManager _instance = null;
    public static NotifyManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NotifyManager();
            }
            return _instance;
        }
    }

    public void InitNotifySpecialTime()
    {
        List<NotifyInfo> notifyList = NotifyDataManager.mNotifyData;
        // Returns early on a null or empty list.
        if (notifyList == null)
            return;

        int count = notifyList.Count;
        if (count < 1)
            return;

        for (int i = 0; i < count; ++i)
        {
            NotifyInfo notify = notifyList[i];
            if (notify == null)
                continue;
            // DateTime.Parse throws on a null or unparsable string, which would end the loop
            // before the remaining entries are scheduled.
            System.DateTime dt = System.DateTime.Parse(notify.dateTime);
            // Only the hour and minute are taken from the parsed value; the raw string is also
            // passed along unchanged.
            int hour = dt.Hour;
            int minute = dt.Minute;
            SnailPluginsUtils.getInstance.U3DStartANotfi(notify.title, notify.context);
            SnailPluginsUtils.getInstance.U3DNotifySpecialTime(notify.title, notify.dateTime, notify.context, notify.notifyType, notify.notifyDay, hour, minute); //minute 暂时只能召回上一分钟的推送
        }
    }
    #endregion
}

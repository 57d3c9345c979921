/*
 * Keeps a table of timed activities, loaded from the ActivityNotice XML asset, and tells
 * registered listeners whether each activity is currently open. Each activity has a window between
 * its start and end times and a minimum role level. Callers register per-type callbacks with
 * AddOnCallBack. Server activity messages reach ActivePromptCallBack, which checks the window and
 * level and pushes true or false through SetFunctionValue. If the client clock is not yet
 * synchronised, the check waits until the time-correction event fires. InitCallBack must have
 * filled the table first; until then every lookup misses and no state is reported.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SysUtils;
using ZenvaLor.Interface;

public class ActiveFunctionPrompt
{
    /// <summary>
    /// One row of the activity table. All times are seconds since midnight, produced by timer, and
    /// are compared against GameDefine.GetLocalTotleSecond().
    /// </summary>
    public class ActivePromptData
    {
        public int type;
        public int start;
        public int end;
        public int activityStartTime;
        public string desc;
        public int limitLevel;

        public ActivePromptData()
        {

        }
        /// <summary>
        /// Keeps only the time-of-day part of the parsed string and turns it into seconds using the
        /// GameDefine hour and minute constants. A null, empty or unparseable string yields 0, so a
        /// missing End gives an empty window that is never open.
        /// </summary>
        public int timer(string str)
        {
            if (string.IsNullOrEmpty(str)) return 0;
            try
            {
                DateTime Time = Convert.ToDateTime(str);
                return Time.Hour * GameDefine.Number.SECOND_FOR_1_HOUR + Time.Minute * GameDefine.Number.SECOND_FOR_1_MIN + Time.Second;
            }
            catch (Exception)
            {
                LogSystem.LogWarning("ActivePrompt.xml Error ::", str, " can't Conver to DateTime!!!");
                return 0;
            }
        }
    }
    

    /// <summary>
    /// Holds one UserDelegate per activity type, created the first time a callback is registered
    /// for that type; SetFunctionValue broadcasts through it.
    /// </summary>
    private static Dictionary<ActivePromptEm, UserDelegate> UserDelegateList = new Dictionary<ActivePromptEm, UserDelegate>();
    /// <summary>
    /// Keyed by the integer ID from the XML, which must match the numeric value of the
    /// ActivePromptEm member it serves.
    /// </summary>
    private static Dictionary<int, ActivePromptData> activeDataList = new Dictionary<int, ActivePromptData>();

    public static void InitCallBack(System.Action callback)
    {
        // The load is asynchronous, so callers must wait for callback before relying on the table.
        // The callback runs on both the failure and success paths.
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "ActivityNotice", false, (VarStore args) =>
        {
            TextAsset asset = args[0] as TextAsset;
            if (asset == null)
            {
                LogSystem.LogWarning("EquipStrengthenConfiger::ActivityNotice data Error!!");
                if (callback != null)
                    callback();
                return;
            }
            // Clearing happens only after a valid asset arrives, so a failed load leaves the
            // previous table in place.
            activeDataList.Clear();
            TinyBinaryXml.TbXmlNode doc = TinyBinaryXml.TbXml.Load(asset.bytes).docNode;
            List<TinyBinaryXml.TbXmlNode> nodes = doc.GetNodes("Object/Property");

            if (nodes != null)
            {
                foreach (TinyBinaryXml.TbXmlNode node in nodes)
                {
                    ActivePromptData data = new ActivePromptData();
                    data.type = node.GetIntValue("ID");
                    data.start = data.timer(node.GetStringValue("Start"));
                    data.end = data.timer(node.GetStringValue("End"));
                    data.activityStartTime = data.timer(node.GetStringValue("ActivityStart"));
                    data.desc = node.GetStringValue("Desc");
                    data.limitLevel = node.GetIntValue("LimitLevel");

                    // Indexer assignment means a repeated ID replaces the earlier row instead of
                    // throwing.
                    activeDataList[data.type] = data;
                }
            }
            ResourceManager.UnloadAsset(args);
            if (callback != null)
                callback();
        }, null);
    }

    public static void Init()
    {
        // Casts the indices 0..count-1 to the enum, so only members whose numeric values fall in
        // that range have their call lists cleared. The dictionary entries themselves stay in
        // place.
        int count = Enum.GetValues(typeof(ActivePromptEm)).Length;
        for (int i = 0; i < count; i++)
        {
            if (UserDelegateList.ContainsKey((ActivePromptEm)i))
            {
                UserDelegateList[(ActivePromptEm)i].ClearCalls();
            }
        }
    }

    /// <summary>
    /// Null callbacks are ignored. When the clock is synchronised and the type has a row, the
    /// callback is answered at once with the current open state. It is then appended for future
    /// broadcasts. If the clock is not synchronised or there is no row, it only waits for the next
    /// broadcast.
    /// </summary>
    public static void AddOnCallBack(ActivePromptEm type, UserDelegate.OnCallBack callback)
    {
        if (callback == null)
        {
            return;
        }
        //客户端时钟同步了，时间在读取xml回来的时候就自行初始化，减少通讯量，提高客户端判断时间平滑度
        if (GameDefine.SynTimer)
        {
            ActivePromptData data = null;
            if (activeDataList.TryGetValue((int)type, out data))
            {
                if (ObjectManager.mRole == null)
                {
                    callback(false, type);
                }
                else if (ObjectManager.mRole.mLevel >= data.limitLevel)
                {
                    // Window test is start <= now < end. For example, start 72000, end 75600 and
                    // now 73000 answer true; now 75600 answers false.
                    int NowTime = GameDefine.GetLocalTotleSecond();
                    if (NowTime >= data.start && NowTime < data.end)
                    {
                        callback(true, type);
                    }
                    else
                        callback(false, type);

                }
                else
                {
                    callback(false, type);
                }

            }

        }
        if (!UserDelegateList.ContainsKey(type))
            UserDelegateList[type] = new UserDelegate();

        UserDelegateList[type].AppendCalls(callback);
    }

    /// <summary>
    /// Returns the seconds left until the activity proper begins, measured only inside [start,
    /// activityStartTime). For example, start 72000, activityStart 72600 and now 72300 give 300.
    /// Outside that range, or for an unknown type, it returns 0.
    /// </summary>
    public static int  CalcActivityStartLeftTime(ActivePromptEm type)
    {
        ActivePromptData data = null;
        int NowTime = 0;
        if(activeDataList.TryGetValue((int)type, out data))
        {
            NowTime = GameDefine.GetLocalTotleSecond();
            if(NowTime >= data.start && NowTime <data.activityStartTime)
            {
                return data.activityStartTime - NowTime;
            }
        }
        return 0;
    }
    //冲国战的抢龙袍剩余倒计时
    public static int CalNationalActivityStartLeftTime(ActivePromptEm type)
    {
        ActivePromptData data = null;
        int NowTime = 0;
        if (activeDataList.TryGetValue((int)type, out data))
        {
            NowTime = GameDefine.GetLocalTotleSecond();
            if (NowTime >= data.start && NowTime < data.end)
            {
                return data.end - NowTime;
            }
        }
        return 0;
    }

    public static void RemoveAtOnCallBack(ActivePromptEm type, UserDelegate.OnCallBack callback)
    {
        if (callback == null)
        {
            return;
        }
        if (UserDelegateList.ContainsKey(type))
        {
            UserDelegateList[type].RemoveCalls(callback);
        }
    }

    /// <summary>
    /// Does nothing if nobody has ever registered for the type.
    /// </summary>
    public static void SetFunctionValue(ActivePromptEm type, bool result)
    {
        if (UserDelegateList.ContainsKey(type))
        {
            UserDelegateList[type].ExecuteCalls(result, type);
        }
    }
    /// <summary>
    /// Shared between ActivePromptCallBack, the deferred ServerSynTimerCallBack and the generic
    /// branch of OnClickFunction. Each of them reads whichever type the most recent server message
    /// stored.
    /// </summary>
    private static ActivePromptEm sctiveType = ActivePromptEm.NULL;
    public static void ActivePromptCallBack(SysUtils.VarList arge)
    {
        // Slots 0–2 are the protocol header, sub-protocol and a special value, so the activity
        // type is read from slot 3.
        int index = 3;// 3,0;协议头，1子协议，2特殊值,3数据
        sctiveType = (ActivePromptEm)arge.GetInt(index++);
        // Only NATIONWAR messages carry an extra slot; any non-zero value there marks the war as
        // cross-server.
        if (sctiveType == ActivePromptEm.NATIONWAR)
        {
            int nTempInt = 0;
            nTempInt = arge.GetInt(index++);
            if (nTempInt == 0)
            {
                bIsCrossWar = false;
            }
            else
                bIsCrossWar = true;
        }
        if (GameDefine.SynTimer)
        {
            //从活动提示总表读出活动数据
            ActivePromptData data = null;
            if (activeDataList.TryGetValue((int)sctiveType, out data))
            {
                if (ObjectManager.mRole == null)
                {
                    SetFunctionValue(sctiveType, false);
                    return;
                }
                if (ObjectManager.mRole.mLevel >= data.limitLevel)
                {
                    int NowTime = GameDefine.GetLocalTotleSecond();
                    if (NowTime >= data.start && NowTime < data.end)
                    {
                        SetFunctionValue(sctiveType, true);
                    }
                    else
                        SetFunctionValue(sctiveType, false);

                }
                else
                {
                    SetFunctionValue(sctiveType, false);
                }
            }
        }
        else
            GameDefine.CorrectionTime.AppendCalls(ServerSynTimerCallBack);

    }

    /// <summary>
    /// Repeats the ActivePromptCallBack check using the stored sctiveType. It ignores args.
    /// </summary>
    private static void ServerSynTimerCallBack(params object[] args)
    {
        ActivePromptData data = null;
        if (activeDataList.TryGetValue((int)sctiveType, out data))
        {
            if (ObjectManager.mRole == null)
            {
                SetFunctionValue(sctiveType, false);
                return;
            }
            if (ObjectManager.mRole.mLevel >= data.limitLevel)
            {
                int NowTime = GameDefine.GetLocalTotleSecond();
                if (NowTime >= data.start && NowTime < data.end)
                {
                    SetFunctionValue(sctiveType, true);
                }
                else
                    SetFunctionValue(sctiveType, false);

            }
            else
            {
                SetFunctionValue(sctiveType, false);
            }
        }
    }

    /// <summary>
    /// MANORWAR recreates its panel so it opens fresh. ACTIVE_TYPE_CROSSWAR shows its own
    /// description, and every other type shows the description of the stored sctiveType rather than
    /// the argument.
    /// </summary>
    public static void OnClickFunction(ActivePromptEm type)
    {
        //定军州和活动内容不同
        if (type == ActivePromptEm.MANORWAR)
        {
            if (GUIManager.HasView<ManorChoosePanel>())
            {
                GUIManager.DestroyView<ManorChoosePanel>();
            }
            GUIManager.ShowView<ManorChoosePanel>();
            return;
        }
        if (type == ActivePromptEm.ACTIVE_TYPE_CROSSWAR) //ACTIVE_TYPE_CROSSWAR灵符大会时间
        {
            ActivePromptData data = null;
            if (activeDataList.TryGetValue((int)type, out data))
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                // desc is passed as a text key and resolved through TextManager in OnCallClick.
                GUIManager.CallViewFunc<SystemText>(OnCallClick, data.desc);
            }
            return;
        }
        ActivePromptData promptData = null;
        if (activeDataList.TryGetValue((int)sctiveType, out promptData))
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallClick, promptData.desc);
        }
    }

    /// <summary>
    /// Expects exactly one string argument and quietly ignores anything else. It pulls a pooled
    /// PromptType, fills it as a non-top, unstyled line and adds it to the SystemText view.
    /// </summary>
    private static void OnCallClick(IView view, params object[] args)
    {
        if (args == null || args.Length != 1) return;
        string key = args[0] as string;
        if (key == null) return;

        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
            data.top = false;
            data.content = TextManager.GetString(key);
            data.style = PromptType.Style.NONE;
            systemText.AddText(data);
        }
    }

    /// <summary>
    /// Only the two war-boss types and the two year-boss types have icons; every other type gets an
    /// empty string.
    /// </summary>
    public static string GetIconByPromptType(ActivePromptEm eActivityType)
    {
        string sIcon = string.Empty;
        switch (eActivityType)
        {
            case ActivePromptEm.WARBOSS:
                sIcon = "boss2";
                break;
            case ActivePromptEm.WARBOSSMORNING:
                sIcon = "boss2";
                break;

            case ActivePromptEm.ACTIVE_TYPE_YEAR_BOSS:
                sIcon = "nians";
                break;
            case ActivePromptEm.ACTIVE_TYPE_YEAR_BOSS_AM:
                sIcon = "nians";
                break;
        }
        return sIcon;
    }

    /// <summary>
    /// Set only when a NATIONWAR message arrives in ActivePromptCallBack; it otherwise keeps its
    /// last value.
    /// </summary>
    public static bool bIsCrossWar = false;
}

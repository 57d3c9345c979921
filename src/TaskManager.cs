/*
 * Loads two assets at startup and answers task-related lookups from them and from ConfigManager
 * lists. A PhotoInfo XML asset fills a dictionary of PhotoInfo keyed by ID, and a TaskString
 * language asset fills a key-to-index map over a string array. Both loads are asynchronous and
 * share one status array, so GetPhotoInfo and GetString only see data once the callbacks have run.
 * Until then GetString returns its key unchanged and GetPhotoInfo returns null. The config getters
 * scan their list on each call, return the first match, and otherwise log a warning and return
 * null.
 */
using System;
using System.Collections.Generic;
using com.dorlemex.chosen.structs;
using TinyBinaryXml;
using UnityEngine;

//微缩目标管理器
public class TaskManager
{
    /// <summary>
    /// Each key in m_TaskString maps to an index into m_TaskValuse, so several keys can share one
    /// stored string.
    /// </summary>
    private static string[] m_TaskValuse;
    private static Dictionary<string, int> m_TaskString = new Dictionary<string, int>();
    private static Dictionary<string, PhotoInfo> m_photoInfos = new Dictionary<string, PhotoInfo>();

    public static void Init(Action completeCallback)
    {
        // Clearing first keeps entries from an earlier Init from surviving a reload.
        m_TaskString.Clear();
        m_photoInfos.Clear();

        // One slot per asset. The lambdas share the captured index, so the first callback to
        // finish marks slot 0 and the second marks slot 1, whichever asset each one loaded.
        bool[] loadStatus = new bool[2];
        int index = 0;
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "PhotoInfo"), false, (VarStore args) => {
            TextAsset textAsset = args[0] as TextAsset;
            if(textAsset != null)
            {
                TbXmlNode node = TbXml.Load(textAsset.bytes).docNode;
                // Each Object/Property node becomes one PhotoInfo row.
                List<TbXmlNode> propertyNodes = node.GetNodes("Object/Property");
                if(propertyNodes != null)
                {
                    int len = propertyNodes.Count;
                    for(int i = 0; i < len; i ++)
                    {
                        TbXmlNode item = propertyNodes[i];
                        PhotoInfo info = new PhotoInfo();
                        info.ID = item.GetStringValue("ID");
                        info.Photo = item.GetStringValue("Photo");
                        info.ColorLevel = item.GetIntValue("ColorLevel", 0);
                        // A duplicate ID replaces the earlier row and logs a warning. With two
                        // rows whose ID is "7", the later one is kept.
                        if (m_photoInfos.ContainsKey(info.ID))
                        {
                            m_photoInfos[info.ID] = info;
                            LogSystem.LogWarning("PhotoInfo.xml taskId : ", info.ID, " already exists !!");
                        }
                        else
                        {
                            m_photoInfos.Add(info.ID, info);
                        }
                    }
                }
                else
                {
                    LogSystem.LogWarning("Xml node error , not found Property Node in PhotoInfo!");
                }
                
            }
            else
            {
                LogSystem.LogWarning("Config error , not found PhotoInfo!");
            }
            // The asset is unloaded once parsing is done, on both the found and not-found paths.
            ResourceManager.UnloadAsset(args);
            loadStatus[index] = true;
            // The pre-increment index is passed, and then index moves on for the other callback.
            UtilTools.OnStringFileLoaded(completeCallback, index ++, loadStatus);
        }, null);
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.LanguagePath, "TaskString"), false, (VarStore param) =>
        {
            // A null param skips reading and unloading, but the slot is still marked below so the
            // completion count still advances.
            if (param != null)
            {
                TextAsset taskAsset = param[0] as TextAsset;
                if (taskAsset != null)
                {
                    // The TaskString text is parsed into m_TaskValuse and m_TaskString through
                    // ref.
                    AssetFileUtils.ReadString(taskAsset.text, ref m_TaskValuse, ref m_TaskString);
                }
                else
                {
                    LogSystem.LogWarning("Config error , not found TaskString!");
                }
                ResourceManager.UnloadAsset(param);
            }
            loadStatus[index] = true;
            UtilTools.OnStringFileLoaded(completeCallback, index ++, loadStatus);
        }, null);
    }
    /// <summary>
    /// Parses "key=value" rows into a deduplicated value array and a key-to-index dictionary. For
    /// example, "a=Hi\r\nb=Hi\r\nc=Yo" gives ["Hi","Yo"] with a→0, b→0, c→1.
    /// </summary>
    private static void ReadString(string text, ref string[] valuesArr, ref Dictionary<string, int> dictionary)
    {
        // Empty or null text leaves valuesArr and dictionary untouched.
        if (string.IsNullOrEmpty(text))
        {
            LogSystem.LogWarning("Config error , not found TaskString text!");
            return;
        }

        List<string> lst_values = new List<string>();
        // Only CRLF separates rows, so text with bare \n line ends stays a single row. Blank rows
        // are dropped.
        string[] rows = text.Split(new string[]{"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < rows.Length; i++)
        {
            // Splitting into at most two parts cuts at the first '='. Rows with no '=' or with an
            // empty side give fewer than two parts and are skipped.
            string[] values = rows[i].Split(new string[]{"="}, 2, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length == 2)
            {
                string key = values[0];
                string value = values[1];
                // The [n] marker becomes a real line break before deduplication, so values are
                // compared after the replacement.
                value = value.Replace("[n]", "\n");
                // This is a linear search, so the cost grows with the square of the number of
                // distinct values.
                int existing = lst_values.IndexOf(value);
                if (existing > -1)
                {
                    // Dictionary.Add throws ArgumentException if the same key appears on two rows.
                    dictionary.Add(key, existing);
                }
                else
                {
                    lst_values.Add(value);
                    dictionary.Add(key, lst_values.Count - 1);
                }
            }
        }
        valuesArr = lst_values.ToArray();
    }
    // 获取每日runCount
    public static DailyActivityVo GetDailyByType(int type)
    {
        // The list is fetched from ConfigManager on every call and then scanned linearly.
        DailyActivityList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_DAILY_ACTIVITY) as DailyActivityList;
        if (list != null && list.list != null)
        {
            for (int i = 0; i < list.list.Length; i ++)
            {
                if (list.list[i].type == type)
                {
                    return list.list[i];
                }
            }
        }
        // Reached when no entry matches or the list is missing.
        LogSystem.LogWarning("TaskManager::GetDailyByType Error : bufferId = ", type);
        return null;
    }
    public static AwardVo GetAwardById(string id)
    {
        // IDs are compared with string equality, so the match is case-sensitive.
        AwardVoList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_AWARD) as AwardVoList;
        if (list != null && list.list != null)
        {
            foreach (AwardVo item in list.list)
            {
                if (item.ID == id)
                {
                    return item;
                }
            }
        }
        LogSystem.LogWarning("TaskManager::GetAwardById Error : id = ", id);
        return null;
    }

    // 获取任务使用道具信息
    public static TaskUseItem GetTaskUseItemById(int id)
    {
        TaskUseItemList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_QUESTEFFECT) as TaskUseItemList;
        if (list != null && list.list != null)
        {
            for (int i = 0; i < list.list.Length; i ++)
            {
                if (list.list[i].taskId == id)
                {
                    return list.list[i];
                }
            }
        }
        LogSystem.LogWarning("TaskManager::GetTaskUseItemById Error : taskId = ", id);
        return null;
    }
    public static TaskVo GetTaskById(int id)
    {
        TaskVoList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_QUEST) as TaskVoList;
        if (list != null && list.list != null)
        {
            foreach (TaskVo item in list.list)
            {
                if (item.ID == id)
                {
                    return item;
                }
            }
        }
        LogSystem.LogWarning("TaskManager::GetTaskById Error : TaskId = ", id);
        return null;
    }

    public static string GetTaskAwardById(int id)
    {
        // A missing task has already logged a warning inside GetTaskById, and this returns an
        // empty string.
        TaskVo vo = GetTaskById(id);
        if (vo != null)
        {
            return vo.AwardID;
        }
        return string.Empty;
    }
    public static int GetTaskTypeById(int id)
    {
        // This returns 0 when the task is not found.
        TaskVo vo = GetTaskById(id);
        if (vo != null)
        {
            return vo.Type;
        }
        return 0;
    }

    public static PhotoInfo GetPhotoInfo(string photoId)
    {
        // A null photoId makes the Dictionary lookup throw ArgumentNullException.
        if (m_photoInfos.ContainsKey(photoId))
        {
            return m_photoInfos[photoId]; 
        }
        return null;
    }

    /// <summary>
    /// Returns the key itself when the table is unloaded, the key is unknown, or the index is out
    /// of range, so an unresolved key shows its raw text.
    /// </summary>
    public static string GetString(string key)
    {
        if (m_TaskValuse != null)
        {
            int index = 0;
            if (m_TaskString.TryGetValue(key, out index))
            {
                if (index < m_TaskValuse.Length)
                {
                    return m_TaskValuse[index];
                }
            }
        }
        return key;
    }

    public static TaskDialogue GetDialogue(string key)
    {
        // The dialogue is matched by TalkId, and the first match is returned.
        TaskDialogueList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_DIALOGUE) as TaskDialogueList;
        if (list != null && list.list != null)
        {
            foreach (TaskDialogue item in list.list)
            {
                if (item.TalkId == key)
                {
                    return item;
                }
            }
        }
        LogSystem.LogWarning("TaskManager::GetBufferById Error : bufferId = ", key);
        return null;
    }

    //工会悬赏
    public static GuildTaskVo[] GetGuildTaskList()
    {
        GuildTaskList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_QUEST_GUILD) as GuildTaskList;
        if (list == null)
        {
            return null;
        }
        // The config's own array is returned, so changes a caller makes to its elements show up
        // for every later reader. A null list.list is passed through as null.
        return list.list;
    }

    public static GuildTaskVo GetGuildTask(string key)
    {
        GuildTaskList list = ConfigManager.GetVoList(ResourceDefine.XMLPATH_QUEST_GUILD) as GuildTaskList;
        if (list != null && list.list != null)
        {
            for (int i = 0; i < list.list.Length; i++)
            {
                // The guild task is matched by npcID, and the first match is returned.
                if (list.list[i].npcID == key)
                {
                    return list.list[i];
                }
            }
        }
        LogSystem.LogWarning("TaskManager::GetGuildTask Error : key = ", key);
        return null;
    }
    //判断是否有行会悬赏任务
    public static bool IsGuildTalkTask(string taskID) {
        // The result is true if any guild task's talkTask equals taskID.
        GuildTaskVo[] gVo = GetGuildTaskList();
        if (gVo == null) {
            return false;
        }
        for (int i = 0; i < gVo.Length; i++) {
            // A null taskID throws here whenever the list has at least one entry.
            if (taskID.Equals(gVo[i].talkTask)) {
                return true;
            }
        }
        return false;
    }
}

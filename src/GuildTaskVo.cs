using System;

/// <summary>
/// 帮会悬赏任务配置 (Quest_Guild)：交谈任务、NPC及其位置 ("x,y,z")
/// </summary>
[Serializable]
public class GuildTaskVo
{
    public string talkTask = string.Empty;
    public string npcID = string.Empty;
    public string npcPos = string.Empty;
}

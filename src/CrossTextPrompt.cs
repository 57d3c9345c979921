/// <summary>
/// The text prompts of the cross-server guild battle: news of the fight go to the camp's chat,
/// gains, attacks, kills and the last minute show as floating tips. The texts are the
/// crossboss_* strings, with the numbers and names the server sends.
/// </summary>
public static class CrossTextPrompt
{
    public static void AddCrossChatContent(string content)
    {
        ChatDataManager.AddSysInfos(ChatDataManager.ChatType.OwnCamp, "System", content);
    }

    public static void AddExpPrompt(string exp)
    {
        SystemText.ShowNoneSystemText(TextManager.GetString("crossboss_add_exp", exp));
    }

    public static void AddScorePrompt(string score)
    {
        SystemText.ShowNoneSystemText(TextManager.GetString("crossboss_add_score", score));
    }

    // A building of the given name is attacking the player.
    public static void AddBuildingPrompt(string building)
    {
        SystemText.ShowNoneSystemText(TextManager.GetString("crossboss_be_attacked", building));
    }

    /// <summary>
    /// A kill, the end of a killing streak or a destroyed building: one text for each prompt type,
    /// with the killer's and the killed one's names; it also goes to the camp's chat.
    /// </summary>
    public static void ShowCrossKillPrompt(GuildCrossData.CrossKillPrompt prompt)
    {
        if (prompt == null)
        {
            return;
        }
        string content = TextManager.GetString(UtilTools.StringBuilder("crossboss_kill_prompt_", (int)prompt.type),
            prompt.killObject.name, prompt.killedObject.name);
        SystemText.ShowNoneSystemText(content);
        AddCrossChatContent(content);
    }

    // The fight ends in count seconds.
    public static void OpenCountDownPrompt(int count)
    {
        SystemText.ShowNoneSystemText(TextManager.GetString("crossboss_count_down", count));
    }
}

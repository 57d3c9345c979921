
/// <summary>
/// Activities the server announces (ActiveFunctionPrompt): the value is the activity notice table's
/// ID and what the server sends. Values run from 0 without gaps (ActiveFunctionPrompt.Init counts
/// them).
/// </summary>
public enum ActivePromptEm
{
    NULL = 0,
    WARBOSS,                        // 世界boss
    WARBOSSMORNING,                 // 世界boss(早)
    GUILDACTIVE,                    // 帮会活动
    GVG,                            // 帮会战
    NATIONWAR,                      // 国战
    MANORWAR,                       // 领地战
    ACTIVE_TYPE_CROSSWAR,           // 跨服战
    ACTIVE_TYPE_NATIONALACTIVITY,   // 抢龙袍
    ACTIVE_TYPE_YEAR_BOSS,          // 年兽
    ACTIVE_TYPE_YEAR_BOSS_AM,       // 年兽(早)
}

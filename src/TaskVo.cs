using System;

/// <summary>
/// One quest of the quest table (TaskVoList). Title, Desc and SimpleDesc are text ids
/// (TaskManager.GetString); scene is an expression giving the scene id.
/// </summary>
[Serializable]
public class TaskVo
{
    public int ID;
    public int Type;                                // 任务类型 (TaskType.Type)
    public int CriteriaType;                        // 完成条件类型 (TaskType.SubType)
    public int FormatType;                          // 进度显示格式
    public int nation;                              // 国家任务所属国家
    public string scene = string.Empty;             // 任务场景
    public string Title = string.Empty;
    public string Desc = string.Empty;
    public string SimpleDesc = string.Empty;        // 追踪描述（含寻路链接）
    public string AwardID = string.Empty;           // 奖励ID
    public string TalkId = string.Empty;            // 对话ID
    public string TransformResource = string.Empty; // 变身模型
    public float CDTime;                            // 采集时间
    public bool bStartEffect;                       // 接任务特效
    public bool bEndEffect;                         // 完成任务特效
}

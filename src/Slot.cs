
/// <summary>
/// Where an effect or a model part is placed on a character. None (0) is world space; the body
/// slots (hands, shoulders, wing) are the AttachmentPoint components of the model.
/// </summary>
public enum Slot
{
    None = 0,               // 世界坐标
    SelfBody = 1,           // 角色根节点
    FBX = 2,                // 模型节点
    FBX_NoScale = 3,        // 模型节点（不缩放）
    RootNode_HorseHegiht = 4, // 根节点（骑乘高度）
    RootNode_NoHegith = 5,  // 根节点（无高度）
    RightHand = 6,          // 右手
    LeftHand = 7,           // 左手
    Shoulders = 8,          // 背部
    Wing = 9,               // 翅膀
}

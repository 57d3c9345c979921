
/// <summary>
/// 帮会战阶段 (CLIENT_CUSTOMMSG_BATTLE_GVG_LOGIC)
/// </summary>
public enum GVGStage
{
    GVG_STAGE_OVER,
}

/// <summary>
/// 帮会战阶段 (CLIENT_CUSTOMMSG_BATTLE_GVG_LOGIC): closing the result screen leaves the room,
/// GuildCrossData.C2S_GVGLogic_SubMsg.C2S_GVGLOGIC_SUBMSG_LEAVE_ROOM (5).
/// </summary>
public enum GVGStage
{
    GVG_STAGE_OVER = 5,
}

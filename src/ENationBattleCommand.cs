/// <summary>
/// Nation war requests of the war side choice (CLIENT_CUSTOMMSG_NATION_BATTLE), in the nation war
/// message numbering (NationData.CSNationBattleMsg).
/// </summary>
public enum ENationBattleCommand
{
    NationBattleCommand_GoIn = NationData.CSNationBattleMsg.CS_NATION_BATTLE_SWITCH_NATION,                  //选择进入的阵营
    NationBattleCommand_LeaveNationWar = NationData.CSNationBattleMsg.CS_NATION_BATTLE_ASK_QUIT_NATION_BATTLE, //退出国战
    NationBattleCommand_SelectBuff = NationData.CSNationBattleMsg.CS_NATION_BATTLE_SWITCH_BUFF,              //选择增益
}

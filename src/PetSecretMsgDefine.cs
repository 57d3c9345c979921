public class PetSecretMsgDefine{
public enum InnerRoomC2S
{
	// 地图消息
	C2R_CSSWAR_QUERY_MAP		= 1,	// 查询地图相关信息 int nMapType
	C2R_CSSWAR_LEAVE_ROOM,
	C2R_CSSWAR_QUERY_BOSSSTATE,
}
public enum InnerRoomS2C
{
	/// <summary>
	/// The server to client numbering starts at 1, matching the client to server requests.
	/// </summary>
	R2C_CSSWAR_QUERY_MAP = 1,	// 查询地图相关信息
	R2C_CSSWAR_RELIVE_TIME,		//无尽深渊复活时间 int nRelive
	R2C_CSSWAR_QUERY_BOSSSTATE,
}
public enum OutterRoomC2S
{
	C2S_CSSWAR_QUERY_MAIN_INFO = 1,	// 查询相关信息
	C2S_CSSWAR_ENTER_BATTLE_SCENE,	// 进入消息战场
}
public enum OutterRoomS2C
{
    S2C_CSSWAR_QUERY_MAIN_INFO = 1,	// 返回相关信息 nRank nMintues nMapState(int emCrossSecretMapState) nRoomCount<nNum nDifficty nRoomId>
	S2C_CSSWAR_STAT,				// 城主战开始广播
	S2C_CSSWAR_BEGIN_WILD,			// 野城战开始广播
	S2C_CSSWAR_END_WILD,			// 野城战结束广播
}
}

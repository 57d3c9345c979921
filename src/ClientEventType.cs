/// <summary>
/// Client event IDs are grouped into numbered blocks (0, 100, 200, 1000, 2000, 3000), each block
/// starting near its Start member.
/// </summary>
public enum ClientEventType
{
	IMGotyeEventStart = 0,
	IMSnailVoiceLogin = 1,
	IMShowSnailVoiceUI = 2,
	GameScene_EntryScene = 6,
	RealTimeGotyeStart = 100,
	ExternalIP = 101,
	UdpOpen = 201,
	UdpClosed = 202,
	LogCode = 1000,
	UILogicStart = 2000,
	BloodSwitched = 2001,
	SceneEventStart = 3000,
	RoleObject_Add = 3001
}

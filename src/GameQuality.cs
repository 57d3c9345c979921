/// <summary>
/// MIN and SUPER_LOW are both 0, and HIGH and MAX are both 3.
/// </summary>
public enum GameQuality
{
	MIN,
	SUPER_LOW = 0,
	LOW,
	MIDDLE,
	HIGH = 3,
	MAX = 3
}

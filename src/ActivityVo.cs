/// <summary>
/// Holds one activity row; ParseActivity fills every field except transport and prefixes photo with
/// the UI texture path.
/// </summary>
public class ActivityVo
{
	public int id;

	public string name;

	public string des;

	public int level;

	public string photo;

	public int index;

	public string prompt;

	public string limit;

	public string time;

	public int showSub;

	public int subItem;

	public bool dangerous;

	public bool transport;
}

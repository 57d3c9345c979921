using ZenvaLor.Interface;
//网络通讯
public class SearchEnemy
{
	 //客户端发方-------------------------------------------------
	public enum CLIENT_MSG{
		/// <summary>
		/// Only client-to-server message in this enum; its ordinal value is what goes on the wire,
		/// so do not reorder.
		/// </summary>
		CLIENT_CHASE_USEITEM		//使用追杀物品
	}
	
	//服务器发方-------------------------------------------------
		 public enum Status{
		/// <summary>
		/// Order of these values fixes their numbers, so new entries go at the end.
		/// </summary>
		SERVER_CHASE_KILLER_INFO   //寻找击杀者信息
		,SERVER_CHASE_OVER         //接受击杀目标 任务实际失败
		,SERVER_CHASE_CHECK
		
	}
	
	public string name;		//击杀者的姓名
	public int sceneId;		//击杀者所在场景
	public string msg;
	public  int time;
	
	
}

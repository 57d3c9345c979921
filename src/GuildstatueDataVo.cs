/*
 * Describes the statue for one rank: model, offset, tile texture and the name and post positions;
 * ConfigCompare matches two records when their integer IDs are equal.
 */
using System;

[Serializable]
public class GuildstatueDataVo : IConfigCompare
{
	//ID
	public int ID;
	//排名
	public int Rank;
	//雕像模型ID
	public string Modle;
	//雕像偏移量
	public float Offset;
	//石碑贴图
	public string Tile;
	//姓名位置
	public string Pos1;
	//官职位置
	public string Pos2;
	
	
	
	public GuildstatueDataVo()
	{
	}
	
	public bool ConfigCompare (object obj)
    {
        GuildstatueDataVo vo = obj as GuildstatueDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
     }
}

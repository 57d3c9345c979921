using System;

[Serializable]
public class GloryPackage : IConfigCompare
{
	/// <summary>
	/// 属性包id
	/// </summary>
	public string id;
	/// <summary>
	/// 血量增加
	/// </summary>
	public int hp;
	/// <summary>
	/// 攻击力增加
	/// </summary> 
	public int atk;
	/// <summary>
	/// 防御力增加
	/// </summary>
	public int def;

	public GloryPackage()
	{
	}
	
	/// <summary>
	/// Identity is id alone. Two packages with the same id but different hp, atk or def values
	/// still match.
	/// </summary>
	public  bool ConfigCompare (object obj)
    {
        GloryPackage vo = obj as GloryPackage;
        if (vo == null)
        {
            return false;
        }
        return id.Equals(vo.id);
        
     }
}

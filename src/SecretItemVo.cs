using System;

[Serializable]
public class SecretItemVo: IConfigCompare
{
    public string name;
    public int sceneId;
	public int type;
// 类型1：时间地图；类型2：金砖副本；类型3 :封魔塔;类型4 ： 自由攻城;类型5 ： 血战;类型6 ： 雕像战场

	public float search;
// 寻路X坐标

	public int minLevel;
// 最小等级

	public int maxLevel;
// 最大等级

	public int showMinLevel;
// 显示最小等级

	public int showMaxLevel;
// 显示最大等级

	public string items;
// 必需道具

	public string photo;
// 地图图片不要后缀

	public int subType;
// 子类型

    public int nation;//阵营Id

    public string dropAwards;//展示物品Id

    public string starLevel;   //星级评价依赖组

    public int limitTime;   //限制时间
    /// <summary>
    /// Keyed by sceneId, so type, level bounds and rewards never affect matching; two entries for
    /// one scene compare equal.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        SecretItemVo secretItem = obj as SecretItemVo;
        if (secretItem == null)
        {
            return false;
        }

        return this.sceneId.Equals(secretItem.sceneId);
    }
}

/*
 * Links an integer ID and a ratio value to a buff ID; the other fields take no part in matching.
 */
using System;

[Serializable]
public class Resourcewar_buff_configDataVo : IConfigCompare
{
    public int ID;
    /// <summary>
    /// 离据点的距离
    /// </summary>
    public float ResourceRatio;
    public string BuffID;


    public bool ConfigCompare(object obj)
    {
        Resourcewar_buff_configDataVo resourcewar_buff_configDataVo = obj as Resourcewar_buff_configDataVo;
        if (resourcewar_buff_configDataVo == null)
        {
            return false;
        }

        // Only ID is compared, so rows differing in ResourceRatio or BuffID but sharing an ID
        // count as one.
        return this.ID.Equals(resourcewar_buff_configDataVo.ID);
    }
}

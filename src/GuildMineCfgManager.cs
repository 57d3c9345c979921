using System.Collections.Generic;

/// <summary>
/// 帮会矿洞表 (guild_building_mine_config)：每级一行，个人和帮会的产出加成
/// </summary>
public class GuildMineCfgManager
{
    public class MineHoleInfo
    {
        public int PersonalAddNum;
        public int GuildAddNum;
    }

    /// <summary>
    /// Keyed by Level; a repeated level keeps the last row.
    /// </summary>
    private Dictionary<int, MineHoleInfo> mineHoleConfigDic = new Dictionary<int, MineHoleInfo>();

    public void Init(byte[] bytes)
    {
        mineHoleConfigDic.Clear();
        List<TinyBinaryXml.TbXmlNode> nodes = TinyBinaryXml.TbXml.Load(bytes).docNode.GetNodes("Object/Property");
        if (nodes == null)
        {
            return;
        }
        for (int i = 0; i < nodes.Count; i++)
        {
            MineHoleInfo info = new MineHoleInfo();
            info.PersonalAddNum = nodes[i].GetIntValue("PersonalAddNum", 0);
            info.GuildAddNum = nodes[i].GetIntValue("GuildAddNum", 0);
            mineHoleConfigDic[nodes[i].GetIntValue("Level", 0)] = info;
        }
    }

    /// <summary>
    /// An empty row (no bonus) for a level the table lacks, so the label still formats.
    /// </summary>
    public MineHoleInfo GetMineHoleInfoByLv(int lv)
    {
        MineHoleInfo info;
        if (!mineHoleConfigDic.TryGetValue(lv, out info))
        {
            info = new MineHoleInfo();
        }
        return info;
    }
}

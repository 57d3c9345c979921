/*
 * Keeps the entries of the vip_rule table in a static dictionary keyed by VipLevel. The dictionary
 * is rebuilt from scratch on each ParseVIPRule call and emptied by ClearVIPRule.
 */
using System.Collections.Generic;
using TinyBinaryXml;

/// <summary>
/// The VIP levels of the table vip_rule, by level. The shop views load the table and hand its
/// bytes to ParseVIPRule.
/// </summary>
public class VIPRuleDataManager
{
    public static Dictionary<int, VIPRuleInfo> mVIPRuleData = new Dictionary<int, VIPRuleInfo>();

    public static void ParseVIPRule(byte[] bytes)
    {
        // Clearing first means null input or unreadable node data leaves the table empty rather
        // than keeping the previous parse.
        mVIPRuleData.Clear();
        if (bytes == null)
        {
            return;
        }

        TbXmlNode root = TbXml.Load(bytes).docNode;
        List<TbXmlNode> nodes = root.GetNodes("Object/Property");
        if (null == nodes)
        {
            LogSystem.LogWarning("VIPRuleDataManager::vip_rule data Error!!");
            return;
        }

        for (int i = 0; i < nodes.Count; ++i)
        {
            TbXmlNode node = nodes[i];
            VIPRuleInfo info = new VIPRuleInfo();
            info.VipLevel = node.GetIntValue("VipLevel");
            info.UnlockPay = node.GetIntValue("UnlockPay");
            info.Des = node.GetStringValue("Des");
            // A repeated level keeps the first row read; later rows with that level are only
            // logged.
            if (!mVIPRuleData.ContainsKey(info.VipLevel))
            {
                mVIPRuleData.Add(info.VipLevel, info);
            }
            else
            {
                LogSystem.LogWarning("vip_rule same level:", info.VipLevel);
            }
        }
    }

    public static void ClearVIPRule()
    {
        mVIPRuleData.Clear();
    }
}

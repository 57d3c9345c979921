using System.Collections.Generic;
using TinyBinaryXml;

/// <summary>
/// The VIP rights of the table vip_right. The views that need them load the table and hand its
/// bytes to ParseVIPRightData.
/// </summary>
public class VIPRightDataManager
{
    public List<VIPRightInfo> mVIPRightData = new List<VIPRightInfo>();

    public void ParseVIPRightData(byte[] bytes)
    {
        mVIPRightData.Clear();
        if (bytes == null)
        {
            return;
        }

        TbXmlNode root = TbXml.Load(bytes).docNode;
        List<TbXmlNode> nodes = root.GetNodes("Object/Property");
        if (null == nodes)
        {
            LogSystem.LogWarning("VIPRightDataManager::vip_right data Error!!");
            return;
        }

        for (int i = 0; i < nodes.Count; ++i)
        {
            VIPRightInfo info = new VIPRightInfo();
            info.ID = nodes[i].GetStringValue("ID");
            info.ValueArray = nodes[i].GetStringValue("ValueArray");
            mVIPRightData.Add(info);
        }
    }

    /// <summary>
    /// The right of that id, or null.
    /// </summary>
    public VIPRightInfo GetVIPRightInfoByID(string id)
    {
        for (int i = 0; i < mVIPRightData.Count; ++i)
        {
            if (mVIPRightData[i].ID == id)
            {
                return mVIPRightData[i];
            }
        }
        return null;
    }

    public void ClearVIPRightData()
    {
        mVIPRightData.Clear();
    }
}

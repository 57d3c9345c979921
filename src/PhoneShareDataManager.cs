using System.Collections.Generic;
using TinyBinaryXml;

/// <summary>
/// Table of the awards for binding a phone, keyed by ID; each parse replaces its whole contents.
/// </summary>
public class PhoneShareDataManager
{
    public static Dictionary<string, PhoneShareDate> mPhoneShareData = new Dictionary<string, PhoneShareDate>();

    public static void ParsePhoneShareData(byte[] strContent)
    {
        mPhoneShareData.Clear();

        TbXmlNode root = TbXml.Load(strContent).docNode;

        List<TbXmlNode> nodes = root.GetNodes("Object/Property");
        if (nodes != null)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                TbXmlNode node = nodes[i];

                PhoneShareDate info = new PhoneShareDate();
                info.ID = node.GetStringValue("ID");
                info.Award = node.GetStringValue("Award");
                // A repeated ID keeps the later node.
                mPhoneShareData[info.ID] = info;
            }
        }
    }
}

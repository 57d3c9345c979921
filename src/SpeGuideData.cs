/*
 * Loads guide equipment and shortcut-skill settings from a binary XML asset into a static
 * dictionary keyed by model ID; GetSpeGuideData returns the entry or null. Init is asynchronous,
 * so lookups only see data after its callback. The callback runs both when loading succeeds and
 * when the asset is missing.
 */
using System.Collections.Generic;
using UnityEngine;

//新手引导，隐藏装备数据
public class SpeGuideData
{
    public string modleID;
    public string weapon;
    public string cloth;
    public string wing;
    public List<GuideShortCutSkillData> shortCutList = new List<GuideShortCutSkillData>();
    
    public struct GuideShortCutSkillData
    {
        public int index;
        public string id;
        public void SetShortCut(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            // The entry form is "index,id", e.g. "2,abc" gives index 2 and id "abc"; other shapes
            // keep the defaults, and a bad number falls back to 0.
            string[] arr = data.Split(',');
            if (arr == null || arr.Length != 2)
            {
                return;
            }
            index = UtilTools.IntParse(arr[0], 0);
            id = arr[1];
        }
    }

    /// <summary>
    /// Shared by all callers; each successful Init replaces its contents.
    /// </summary>
    static Dictionary<string, SpeGuideData> speGuideList = new Dictionary<string, SpeGuideData>();

    
    public static SpeGuideData GetSpeGuideData(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        SpeGuideData sdata = null;
        // An unknown ID leaves sdata null.
        speGuideList.TryGetValue(id, out sdata);
        return sdata;
    }

    public static void Init(System.Action completeCallback)
    {
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "SpeGuide"), false, delegate(VarStore args)
        {  
            TextAsset textAsset = args[0] as TextAsset;
            if (textAsset == null)
            {
                LogSystem.LogWarning("EquipStrengthenConfiger::SpeGuide data Error!!");
                if (completeCallback != null)
                {
                    completeCallback();
                }
                return;
            }
            TinyBinaryXml.TbXmlNode roots = TinyBinaryXml.TbXml.Load(textAsset.bytes).docNode;  
            List<TinyBinaryXml.TbXmlNode> nodeList = roots.GetNodes("Object/Model");  
            if (nodeList != null) 
            {
				// Cleared only when Model nodes are found; a file without them keeps the earlier
				// entries.
				speGuideList.Clear();
                foreach (TinyBinaryXml.TbXmlNode nodeItem in nodeList) 
                {  
                    SpeGuideData item = new SpeGuideData();
                    item.modleID = nodeItem.GetStringValue("ID");
                    item.weapon = nodeItem.GetStringValue("Weapon");
                    item.cloth = nodeItem.GetStringValue("Cloth");
                    item.wing = nodeItem.GetStringValue("Wing");
                    item.SetSkillShortCutList(nodeItem.GetStringValue("Skill"));
                    // With duplicate IDs, the later node overwrites the earlier one.
                    speGuideList[item.modleID] = item;
		        }  
            }
            // Unloaded after parsing, since the data now lives in speGuideList.
            ResourceManager.UnloadAsset(args);
			if (completeCallback != null)
			{
				completeCallback();
			}
        }); 
    }

    public void SetSkillShortCutList(string list)
    {
        if (string.IsNullOrEmpty(list))
        {
            return;
        }
        // For example, "1,a;2,b" gives two entries. A malformed entry is still added with default
        // values, so positions stay aligned.
        string[] arr = list.Split(';');
        if (arr == null)
        {
            return;
        }

        // The list is cleared only for non-empty input, so an empty Skill value keeps the current
        // list.
        shortCutList.Clear();
        int length = arr.Length;
        for (int i = 0; i < length; ++i)
        {
            GuideShortCutSkillData item = new GuideShortCutSkillData();
            item.SetShortCut(arr[i]);
            shortCutList.Add(item);
        }
    }
}

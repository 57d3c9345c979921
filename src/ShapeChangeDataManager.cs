using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;

/// <summary>
/// 变身配置 (ShapeChange): one row a change skin (the role's ChangeSkin value) with its model, the
/// skills it gives, its change mode (SkillManager.TaskChangeMode) and how many skill buttons it
/// shows.
/// </summary>
public class ShapeChangeDataManager
{
    public class ShapeChangeData
    {
        public int ID;
        public string ModelId = string.Empty;   // 变身模型
        public string AddSkill = string.Empty;  // 变身技能，逗号分隔
        public int Type;                        // SkillManager.TaskChangeMode
        public int SkillNum;                    // 显示的技能按钮数
    }

    /// <summary>
    /// Rows by ChangeSkin value; null until Init has read the table.
    /// </summary>
    public static Dictionary<int, ShapeChangeData> ChangeList = null;

    // 初始化配置表数据
    public static void Init(Action completeCallback)
    {
        int xmlNum = 1;
        bool[] loadStatus = { false };

        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "ShapeChange"), false,
            (args) =>
            {
                ChangeList = new Dictionary<int, ShapeChangeData>();
                TextAsset text = args[0] as TextAsset;
                if (text != null)
                {
                    List<TbXmlNode> xmlNodes = TbXml.Load(text.bytes).docNode.GetNodes("Object/Property");
                    if (xmlNodes != null)
                    {
                        for (int i = 0, max = xmlNodes.Count; i < max; ++i)
                        {
                            TbXmlNode node = xmlNodes[i];
                            ShapeChangeData data = new ShapeChangeData();
                            data.ID = node.GetIntValue("ID");
                            data.ModelId = node.GetStringValue("ModelId");
                            data.AddSkill = node.GetStringValue("AddSkill");
                            data.Type = node.GetIntValue("Type");
                            data.SkillNum = node.GetIntValue("SkillNum");
                            ChangeList[data.ID] = data;
                        }
                    }
                    else
                    {
                        LogSystem.LogWarning("Xml node error , not found Property Node in ShapeChange!");
                    }
                }
                else
                {
                    LogSystem.LogWarning("Config error , not found ShapeChange!");
                }

                loadStatus[0] = true;
                ResourceManager.UnloadAsset(args);
                UtilTools.OnStringFileLoaded(completeCallback, xmlNum, loadStatus);
            }, null);
    }

    /// <summary>
    /// True while the player is changed (ChangeSkin not 0).
    /// </summary>
    public static bool IsChangeSkinState()
    {
        return ObjectManager.mRole != null && ObjectManager.mRole.ChangeSkin != 0;
    }

    /// <summary>
    /// The change mode that gives this skill; Nothing for any other skill.
    /// </summary>
    public static SkillManager.TaskChangeMode GetChangeTypeBySkillId(string skillId)
    {
        if (ChangeList != null && !string.IsNullOrEmpty(skillId))
        {
            foreach (ShapeChangeData data in ChangeList.Values)
            {
                if (Array.IndexOf(UtilTools.Split(data.AddSkill, ','), skillId) >= 0)
                {
                    return (SkillManager.TaskChangeMode)data.Type;
                }
            }
        }
        return SkillManager.TaskChangeMode.Nothing;
    }

    /// <summary>
    /// The skill buttons a change mode shows; all of them when no row has that mode.
    /// </summary>
    public static int GetSkillNumByType(int type)
    {
        if (ChangeList != null)
        {
            foreach (ShapeChangeData data in ChangeList.Values)
            {
                if (data.Type == type)
                {
                    return data.SkillNum;
                }
            }
        }
        return SkillData.SHORTCUT_COUNT;
    }
}

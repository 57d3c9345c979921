using System.Collections.Generic;

public class CrossteamspecialskillDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public CrossteamspecialskillDataVo[] list;

    private Dictionary<string, CrossteamspecialskillDataVo> mGroupBySkill;

    /// <summary>
    /// Builds the skill id -> group lookup once.
    /// </summary>
    public void Init()
    {
        if (mGroupBySkill != null || list == null)
        {
            return;
        }
        mGroupBySkill = new Dictionary<string, CrossteamspecialskillDataVo>();
        for (int i = 0; i < list.Length; i++)
        {
            for (int j = 0; j < list[i].Skills.Count; j++)
            {
                string skillId = list[i].Skills[j].Skillid;
                if (!string.IsNullOrEmpty(skillId) && !mGroupBySkill.ContainsKey(skillId))
                {
                    mGroupBySkill.Add(skillId, list[i]);
                }
            }
        }
    }

    /// <summary>
    /// The type icon of the group numbered groupindex, or empty.
    /// </summary>
    public string GetSkillTypeIconBySkillid(int groupindex)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i].Group == groupindex)
                {
                    return list[i].SkillTypeIcon;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// The icon path format of that skill, or empty.
    /// </summary>
    public string GetIconPathBySkillId(string skillid)
    {
        CrossteamspecialskillDataVo vo;
        if (mGroupBySkill != null && mGroupBySkill.TryGetValue(skillid, out vo))
        {
            for (int j = 0; j < vo.Skills.Count; j++)
            {
                if (vo.Skills[j].Skillid == skillid)
                {
                    return vo.Skills[j].Path;
                }
            }
        }
        return string.Empty;
    }

    public List<CrossteamspecialskillDataVo> GetAllSkill()
    {
        return list != null ? new List<CrossteamspecialskillDataVo>(list) : new List<CrossteamspecialskillDataVo>();
    }

    /// <summary>
    /// Leaves an empty array, never null, and drops the lookup.
    /// </summary>
    public override void Destroy()
    {
        list = new CrossteamspecialskillDataVo[0];
        mGroupBySkill = null;
    }
}

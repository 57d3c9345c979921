/*
 * Answers pet-secret queries from shared game state rather than holding data of its own. It reads
 * the role's level to pick a map level bracket. It scans the skill cooldown record for the entry
 * cooldown type, both to test for it and to compute the remaining seconds. It filters the
 * configured reward preview rows by ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetSecretData
{
    public PetSecretData() { }

    /// <summary>
    /// Cooldown type that IsContainEntryCD and GetCountDownTime look for in SkillCDRecord.Data.
    /// </summary>
    private readonly static int petSecretEntryId = 217;

    /// <summary>
    /// 获得当前角色等级
    /// </summary>
    private int GetCurLv()
    {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            int lv = -1;
            ObjectManager.mRole.mDataObject.QueryPropInt("Level", ref lv);
            return lv;
        }

        // -1 means no role data is available; GetMapLvRange turns this into an empty range.
        return -1;
    }

    /// <summary>
    /// 是否有宠物秘境进入CD
    /// </summary>
    public bool IsContainEntryCD()
    {
        SkillCDRecord skillCDRecord = Instance.Get<SkillCDRecord>();
        if (skillCDRecord != null)
        {
            for (int i = 0; i < skillCDRecord.Data.Count; i++)
            {
                SkillCDData cdData = skillCDRecord.Data[i];
                if (cdData != null)
                {
                    // The first record with a matching type decides the result; later duplicates
                    // are not examined.
                    if (cdData.miCooldownType.Equals(petSecretEntryId))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 获得宠物秘境进入CD倒计时
    /// </summary>
    public float GetCountDownTime()
    {
        SkillCDRecord skillCDRecord = Instance.Get<SkillCDRecord>();
        if (skillCDRecord != null)
        {
            for (int i = 0; i < skillCDRecord.Data.Count; i++)
            {
                SkillCDData cdData = skillCDRecord.Data[i];
                if (cdData != null)
                {
                    if (cdData.miCooldownType.Equals(petSecretEntryId))
                    {
                        long curServerTicket = GameDefine.ServerNowTicks();
                        long deltaServerTicket = cdData.mlEndTime - curServerTicket;
                        // The tick difference is divided by 1000 to give seconds. Example: end
                        // 1,500,000 minus now 1,440,000 gives 60000, which yields 60.0. An expired
                        // cooldown gives a negative value.
                        float countDownTime = deltaServerTicket / 1000.0f; // s
                        return countDownTime;
                    }
                }
            }
        }

        return 0;
    }


    /// <summary>
    /// 获得对应的奖励数据
    /// </summary>
    /// <param name="id">1--lordSiegeVal 皇城战排名奖励预览 //2--lordEndVal 皇城战结算奖励预览 //3--guardSiegeVal 守城战奖励预览</param>
    public List<PetsecretawardpreviewDataVo> GetPreviewAwards(int id)
    {
        PetsecretawardpreviewDataList previewAwardsDatas = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PETSECRET_AWARD) as PetsecretawardpreviewDataList;
        if (previewAwardsDatas != null)
        {
            PetsecretawardpreviewDataVo[] previewAwardsData = previewAwardsDatas.list;

            List<PetsecretawardpreviewDataVo> list = new List<PetsecretawardpreviewDataVo>();
            for (int i = 0; i < previewAwardsData.Length; i++)
            {
                if (previewAwardsData[i] != null)
                {
                    if (previewAwardsData[i].ID.Equals(id))
                    {
                        list.Add(previewAwardsData[i]);
                    }
                }
            }
            // Returns an empty list when the config exists but no row has this ID; null only when
            // the config list is missing.
            return list;
        }

        return null;
    }

    /// <summary>
    /// 获得当前场景等级范围--第二张
    /// </summary>
    public int[] GetMapLvRange()
    {
        // Example: level 95 gives {80,109}. Level 150 still gives {110,130}. Level 20, or -1
        // without a role, gives an empty array, which callers must check before indexing.
        int lv = GetCurLv();
        if (lv >= 30 && lv <= 79)
        {
            return new int[] { 30, 79 };
        }
        else if (lv >= 80 && lv <= 109)
        {
            return new int[] { 80, 109 };
        }
        else if (lv >= 110)
        {
            return new int[] { 110, 130 };
        }
        else
        {
            return new int[] {};
        }
    }

    public enum MapDifficulty : byte
    {
        None,
        Difficult,
        Normal,
        Easy,
    }
}

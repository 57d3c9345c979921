/*
 * Holds one pet's client-side state: the config fields inherited from PetBaseInfo plus per-pet
 * progress, fight state, rebirth levels and skills. An instance is built from config alone, copied
 * from another instance, or filled in place by Clone, which reads named properties from a server
 * view object. CompareTo orders pets by objIndex for sorting. IsCanReLife checks the pet against
 * the shared rebirth condition held in PetConfigManager.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

public class PetInfoVo : PetBaseInfo, IComparable
{
    /// <summary>
    /// Sort key used by CompareTo; neither Clone nor Activate sets it, so it comes from elsewhere
    /// or from the copy constructor.
    /// </summary>
    public int objIndex;
    public string uniqueID;
    public int level;
    public int starLevel;
    public int stepLevel;
    public int fightValue;
    public bool isActivated;
    public bool canActivated;
    /// <summary>
    /// Holds one of the FIGHT_STATE constants below; Clone fills it from the server's "Work"
    /// property.
    /// </summary>
    public int fightState;
    public long lastRestTime;
    public long cdRemainSeconds;
    /// <summary>
    /// 飞升Lv
    /// </summary>
    public int reBirthLv;

    /// <summary>
    /// 飞升进阶Lv
    /// </summary>
    public int reBirthStepLv;

    /// <summary>
    /// 飞升炫彩Lv
    /// </summary>
    public int reRedStarLv;

    /// <summary>
    /// 飞升类型
    /// </summary>
    public int reLifeLv;

    /// <summary>
    /// PetSkillRemoveType转生
    /// </summary>
    public PetSkillRemoveType isRelife = PetSkillRemoveType.normal;

    /// <summary>
    /// 技能容器
    /// </summary>
    public Dictionary<string, int> skilllDic = new Dictionary<string, int>();

    /// <summary>
    /// 技能容器
    /// </summary>
    public Dictionary<int, string> skillIndexDic = new Dictionary<int, string>();

    /// <summary>
    /// Growth coefficient read from the server's "Growth" property.
    /// </summary>
    public float mGroupValue;
    public int mPetQuailty;
    public int mPetStageQuality;
    /// <summary>
    /// Filled by casting the server's integer "ChangeSurfaceIndex" to this enum.
    /// </summary>
    public ModeChageType mModelType;

    /// <summary>
    /// The numbering skips 2, so casts from integers should be checked against these three values.
    /// </summary>
    public enum PetSkillRemoveType
    {
        zhuansheng = 0,
        bookSkill = 1,
        normal = 3,

    }

    /// <summary>
    /// IsCanReLife compares reLifeLv with (int)Init, which is 0, so only a pet that has not yet
    /// been reborn qualifies.
    /// </summary>
    public enum PetReLifeType
    {
        Init,
        One,
    }

    public PetInfoVo() { }

 
    /// <summary>
    /// The declared order maps the server value 0 to High, 1 to Normal and 2 to Mid; for example, a
    /// surface index of 2 becomes Mid.
    /// </summary>
    public enum ModeChageType
    {
        High = 0,
        Normal = 1,
        Mid = 2
    }

    //出战状态 (fightState)
    public static class FIGHT_STATE
    {
        public const int NONE = 0;      //未出战
        public const int FIGHT = 1;     //出战
        public const int REST = 2;      //休息
        public const int EXPLORE = 3;   //探索
        public const int PATROL = 4;    //巡逻
    }

    /// <summary>
    /// Copies only the config fields, so per-pet progress stays at its defaults and both skill
    /// dictionaries start empty.
    /// </summary>
    public PetInfoVo(PetBaseInfo petBaseInfo)
    {
        this.petID = petBaseInfo.petID;
        this.petName = petBaseInfo.petName;
        this.petType = petBaseInfo.petType;
        this.activeItem = petBaseInfo.activeItem;
        this.activeNum = petBaseInfo.activeNum;
        this.activeVipLevel = petBaseInfo.activeVipLevel;
        this.maxStarLevel = petBaseInfo.maxStarLevel;
        this.maxStepLevel = petBaseInfo.maxStepLevel;
        this.skillArray = petBaseInfo.skillArray;
        this.deadCD = petBaseInfo.deadCD;
        this.clearDCD = petBaseInfo.clearDCD;
        this.npcID = petBaseInfo.npcID;
        this.uiMusic = petBaseInfo.uiMusic;
    }

    public PetInfoVo(PetInfoVo petInfoVo)
    {
        this.petID = petInfoVo.petID;
        this.petName = petInfoVo.petName;
        this.petType = petInfoVo.petType;
        this.activeItem = petInfoVo.activeItem;
        this.activeNum = petInfoVo.activeNum;
        this.activeVipLevel = petInfoVo.activeVipLevel;
        this.maxStarLevel = petInfoVo.maxStarLevel;
        this.maxStepLevel = petInfoVo.maxStepLevel;
        // This assignment copies the skillArray field as it is, not through an element-by-element
        // loop.
        this.skillArray = petInfoVo.skillArray;
        this.deadCD = petInfoVo.deadCD;
        this.clearDCD = petInfoVo.clearDCD;
        this.npcID = petInfoVo.npcID;
        this.uiMusic = petInfoVo.uiMusic;

        this.objIndex = petInfoVo.objIndex;
        this.uniqueID = petInfoVo.uniqueID;
        this.level = petInfoVo.level;
        this.starLevel = petInfoVo.starLevel;
        this.stepLevel = petInfoVo.stepLevel;
        this.fightValue = petInfoVo.fightValue;
        this.isActivated = petInfoVo.isActivated;
        this.canActivated = petInfoVo.canActivated;
        this.fightState = petInfoVo.fightState;
        this.lastRestTime = petInfoVo.lastRestTime;
        this.cdRemainSeconds = petInfoVo.cdRemainSeconds;
        // Rebuilds both dictionaries from the source's skilllDic alone, numbering the skills from
        // 0 in enumeration order. For example, a source with {"a":2,"b":5} yields skillIndexDic
        // {0:"a",1:"b"}. Add cannot hit a duplicate because the new dictionaries start empty and
        // the source keys are unique. The isRelife field is not copied, so the copy keeps its
        // initial value, normal.
        int skillindex = 0;
        foreach (KeyValuePair<string, int> nextSkill in petInfoVo.skilllDic)
        {
            skilllDic.Add(nextSkill.Key, nextSkill.Value);
            skillIndexDic.Add(skillindex, nextSkill.Key);
            skillindex++;
        }
        this.reBirthLv = petInfoVo.reBirthLv;
        this.reBirthStepLv = petInfoVo.reBirthStepLv;
        this.reRedStarLv = petInfoVo.reRedStarLv;
        this.reLifeLv = petInfoVo.reLifeLv;
        mGroupValue = petInfoVo.mGroupValue;
        this.mPetQuailty = petInfoVo.mPetQuailty;
        this.mPetStageQuality = petInfoVo.mPetStageQuality;
        this.mModelType = petInfoVo.mModelType;
    }

    /// <summary>
    /// Fills an existing instance in place, so tempPetInfo must be non-null. Fields with no server
    /// property here (objIndex, fightValue, canActivated, cdRemainSeconds and the skills) keep
    /// whatever values they already had. Each local starts at its default, so a query that does not
    /// write its ref argument leaves 0, 0f or an empty string in the field.
    /// </summary>
    public static void Clone(IGameViewObj obj, ref PetInfoVo tempPetInfo)
    {
        string strTemp = string.Empty;
        //================================
        //server Call Client 
        //set property filter=ViewInter
        //string ConfigID：宠物ID
        //================================
        obj.QueryPropString("Config", ref strTemp);
        tempPetInfo.petID = strTemp;

        //client just can get opened pets from server,so we do like this
        tempPetInfo.isActivated = true;

        //================================
        //server Call Client 
        //set property filter=ViewInter
        //string UniqueID：宠物唯一ID
        //================================
        string strID = string.Empty;
        obj.QueryPropString("UniqueID", ref strID);
        tempPetInfo.uniqueID = strID;

        //================================
        //server Call Client 
        //set property filter=ViewInter
        //string Name：宠物名字
        //================================
        string pName = string.Empty;
        obj.QueryPropStringW("Name", ref pName);
        // The name is read with the wide-string query and then passed through TextManager before
        // it is stored.
        tempPetInfo.petName = TextManager.GetNameString(pName);

        //================================
        //server Call Client 
        //set property filter=ViewInter
        //int Level：宠物等级
        //================================
        int plevel = 0;
        obj.QueryPropInt("Level", ref plevel);
        tempPetInfo.level = plevel;

        //================================
        //server Call Client 
        //set property filter=ViewInter
        //int StarLevel：宠物星级
        //================================
        int pStarlevel = 0;
        obj.QueryPropInt("StarLevel", ref pStarlevel);
        tempPetInfo.starLevel = pStarlevel;

        //================================
        //server Call Client 
        //set property filter=ViewInter
        //int StepLevel:宠物阶级
        //================================
        int pstepLevel = 0;
        obj.QueryPropInt("StepLevel", ref pstepLevel);
        tempPetInfo.stepLevel = pstepLevel;

        //被骑乘/域兽=1/普通=0
        int petType = 0;
        obj.QueryPropInt("Work", ref petType);
        tempPetInfo.fightState = petType;

        //休息时间
        long LastRestTime = 0;
        obj.QueryPropInt64("WorkCD", ref LastRestTime);
        tempPetInfo.lastRestTime = LastRestTime;

        //飞升type
        int flyupType = 0;
        obj.QueryPropInt("RebirthType", ref flyupType);
        tempPetInfo.reLifeLv = flyupType;

        //buff成长值系数
        float GroupValue = 0;
        obj.QueryPropFloat("Growth", ref GroupValue);
        tempPetInfo.mGroupValue = GroupValue;

        //Lv
        int flyupLv = 0;
        obj.QueryPropInt("RebirthLevel", ref flyupLv);
        tempPetInfo.reBirthLv = flyupLv;

        //进阶Lv
        int flyupStepLv = 0;
        obj.QueryPropInt("RebirthStepLevel", ref flyupStepLv);
        tempPetInfo.reBirthStepLv = flyupStepLv;

        //炫彩Lv
        int flyupRedStarLv = 0;
        obj.QueryPropInt("RebirthStarLevel", ref flyupRedStarLv);
        tempPetInfo.reRedStarLv = flyupRedStarLv;

        int petQuality = 0;
        obj.QueryPropInt("Quality", ref petQuality);
        tempPetInfo.mPetQuailty = petQuality;

        int petStageQuality = 0;
        obj.QueryPropInt("StageQuality", ref petStageQuality);
        tempPetInfo.mPetStageQuality = petStageQuality;

        int modelType = 0;
        obj.QueryPropInt("ChangeSurfaceIndex", ref modelType);
        // A C# enum cast does not range-check, so a value other than 0, 1 or 2 is stored as an
        // unnamed ModeChageType instead of raising an error.
        tempPetInfo.mModelType = (PetInfoVo.ModeChageType)modelType;
    }

    /// <summary>
    /// 因为我们只显示开启了的宠物，所以只可能开启，不可能装备
    /// </summary>
    public void Activate()
    {
        // Resets progress to its starting point: level 1, star and step 0.
        this.isActivated = true;
        this.level = 1;
        this.starLevel = 0;
        this.stepLevel = 0;
    }

    /// <summary>
    /// 按照objIndex的升序排列
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public int CompareTo(object obj)
    {
        // Stays 0 when both objIndex values are equal, so pets that share an index compare as
        // equal.
        int r = 0;

        try
        {
            // A null obj passes this cast, and the later read of p.objIndex then throws. Any other
            // non-PetInfoVo argument throws an InvalidCastException here. In either case the catch
            // rethrows.
            PetInfoVo p = (PetInfoVo)obj;
            if (r == 0)
            {
                // For example, an objIndex of 3 compared with 5 gives -1, so sorting yields
                // ascending objIndex.
                if (this.objIndex > p.objIndex)
                {
                    r = 1;
                }
                else if (this.objIndex < p.objIndex)
                {
                    r = -1;
                }
            }
        }
        catch (Exception e)
        {
            // The new exception wraps the caught exception's InnerException, not the caught
            // exception itself.
            throw new Exception("比较异常", e.InnerException);
        }

        return r;
    }

    public bool IsCanReLife()
    {
        // Returns false while no rebirth condition has been loaded into the shared config.
        if (PetConfigManager.mRelifeCondition != null)
        {
            // All three checks must pass. For example, with a condition of lv 50 and stepLv 3, a
            // pet at level 60 with step 2 fails on step, while a pet at level 50 with step 3 and
            // reLifeLv 0 passes.
            return this.reLifeLv == (int)PetInfoVo.PetReLifeType.Init && this.level >= PetConfigManager.mRelifeCondition.lv && this.stepLevel >= PetConfigManager.mRelifeCondition.stepLv;
        }

        return false;
    }
}

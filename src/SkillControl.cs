/*
 * Drives the player's skill casting. A skill's SkillInfo is found by ID in the config list. A cast
 * is gated on shape change, silence and stun, public cooldown, category cooldown and combo timing.
 * The code then picks a target and a destination, covering displacement, sprint and the pre-cast
 * indicator position, sends the use-skill command to the server and plays the effect locally.
 * SkillCDRecord supplies cooldowns, and OnCDInfoChanged forwards them to the virtual keys and
 * hang-up logic once AddEventListener has run. LateUpdate runs the held-input modes that
 * PressSkill starts: aiming a position skill with a ground marker, repeating a held normal attack,
 * and waiting for the selected target to come in range. mPublicCD and mLastSkillInfo are shared by
 * all these paths.
 */
using System;
using UnityEngine;

public class SkillControl : MonoBehaviour
{
    /// <summary>
    /// Set by SetUseVec whenever SetPrePos runs while the indicator is not hidden; no code in this
    /// class sets it back to false.
    /// </summary>
    public static bool isUsePrePos = false;
    public static Vector3 usePreVec3 = Vector3.zero;

    const int LuoXingCiIndex = 1; //骆刑刺技能所在快捷键索引

    /// <summary>
    /// Screen position captured when a held normal attack starts; moving too far from it cancels
    /// the hold.
    /// </summary>
    public Vector3 mMousePosition;
    /// <summary>
    /// Absolute Time.realtimeSinceStartup at which the public cooldown ends; 0 means none is
    /// running.
    /// </summary>
    float mPublicCD;
    public bool mbPressHitBatterSkill;
    /// <summary>
    /// Flips on each two-click skill cast that has its passive, so every second click uses the
    /// follow-up skill.
    /// </summary>
    bool mblIsTwiceClick;
    /// <summary>
    /// The last skill that CastSkill actually sent; combo timing and GetHitSkillName read it.
    /// </summary>
    SkillInfo mLastSkillInfo;
    /// <summary>
    /// PlaySkill resets this to 0 for the role; while it is positive, CastSkill refuses casts for
    /// ServicesWaitMaxTime seconds after it.
    /// </summary>
    float ServicesWaitTime;
    bool isShouldRest_ChangeSkill;
    float ServicesWaitMaxTime = 2f;

    #region 技能CD

    /// <summary>
    /// Skills that share a cooldown category share one cooldown, so the skill's category is
    /// resolved first. An unknown skill reports 0, which counts as ready.
    /// </summary>
    public static float GetSkillCD(string skillID)
	{
        SkillInfo info = Instance.Get<SkillControl>().GetSkillInfo(skillID);
		if (info == null)
		{
			return 0f;
		}

		return GetSkillCD(info.iCoolDownCategory);
	}

    public static float GetSkillTotalCD(string skillID)
    {
        SkillInfo info = Instance.Get<SkillControl>().GetSkillInfo(skillID);
        if (info == null)
        {
            return 0f;
        }

        return GetSkillTotalCD(info.iCoolDownCategory);
    }

    public static float GetSkillCD(int iCoolDownCategory)
    {
        return Instance.Get<SkillCDRecord>().GetSkillCd(iCoolDownCategory);
    }

    public static float GetSkillTotalCD(int iCoolDownCategory)
    {
        return Instance.Get<SkillCDRecord>().GetSkillTotalCd(iCoolDownCategory);
    }

    /// <summary>
    /// -1 marks a skill that is not in the config list.
    /// </summary>
    public static int GetCDCategory(string skillID)
    {
        SkillInfo info = Instance.Get<SkillControl>().GetSkillInfo(skillID);
        if (info == null)
        {
            return -1;
        }

        return info.iCoolDownCategory;
    }

    /// <summary>
    /// Remaining public cooldown in seconds. If mPublicCD is 105.0 and the clock reads 104.2, the
    /// result is 0.8. Once that time has passed the value goes negative, because only mPublicCD
    /// &lt;= 0 returns 0.
    /// </summary>
    public float GetbPublicCD()
    {
        if (mPublicCD <= 0)
        {
            return 0f;
        }

        return (mPublicCD - Time.realtimeSinceStartup);
    }
    #endregion

    #region skill info

    /// <summary>
    /// Fetched from ConfigManager on every call; the lookups below scan this array linearly.
    /// </summary>
    public SkillInfo[] GetSkillList()
    {
        SkillInfoList obj = ConfigManager.GetVoList(ResourceDefine.XMLPATH_SKILL) as SkillInfoList;
        if(obj != null)
        {
            return obj.list;
        }

        return null;
    }

    /// <summary>
    /// The first match wins. An empty ID returns null quietly; a non-empty ID that does not match
    /// logs a warning.
    /// </summary>
    public SkillInfo GetSkillInfo(string skillID)
    {
        if (string.IsNullOrEmpty(skillID))
        {
            return null;
        }

        SkillInfo[] skillInfoList = GetSkillList();
        if(skillInfoList != null)
        {
            for(int i=0; i<skillInfoList.Length; ++i)
            {
                if(skillInfoList[i].ID == skillID)
                {
                    return skillInfoList[i];
                }
            }
        }

        LogSystem.LogWarning("SkillControl::GetSkillInfo Error : id = ", skillID);
        return null;
    }

    /// <summary>
    /// Returns the first skill whose PassiveSkills array contains the given ID.
    /// </summary>
    public SkillInfo GetSkillInfoByPSkillID(int iPassiveSkill)
    {
        SkillInfo[] skillInfoList = GetSkillList();
        if (skillInfoList != null)
        {
            for (int i = 0; i < skillInfoList.Length; ++i)
            {
                for (int j = 0; j < skillInfoList[i].PassiveSkills.Length; ++j)
                {
                    if (skillInfoList[i].PassiveSkills[j] == iPassiveSkill)
                    {
                        return skillInfoList[i];
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first skill whose Effect equals effectID.
    /// </summary>
    public SkillInfo GetSkillInfoByEffect(string effectID)
    {
        SkillInfo[] skillInfoList = GetSkillList();
        if (skillInfoList != null)
        {
            for (int i = 0; i < skillInfoList.Length; ++i)
            {
                if (skillInfoList[i].Effect.Equals(effectID))
                {
                    return skillInfoList[i];
                }
            }
        }

        return null;
    }

    #endregion skill info

    #region 技能释放

    void Awake()
    {
        // Registers this component as the shared SkillControl, so other classes reach it through
        // Instance.Get.
        Instance.Set<SkillControl>(this, true);
    }

    /// <summary>
    /// While set, GetHitSkillName returns the key-3 skill instead of a combo follow-up; LateUpdate
    /// clears the flag after one use.
    /// </summary>
    public void ResetOldSkill(bool bl)
    {
        isShouldRest_ChangeSkill = bl;
    }

    public void AddEventListener()
    {
        // A time correction makes the cooldown record query itself again, and row changes reach
        // OnCDInfoChanged. RemoveEventListener undoes both with delegates built from the same
        // methods.
        GameDefine.CorrectionTime.AppendCalls(new UserDelegate.OnCallBack(QueryDataSkillCD));
        Instance.Get<SkillCDRecord>().RegistCallback(new DelegateFunction<SkillCDData>(OnCDInfoChanged));
    }

    void QueryDataSkillCD(object[] args)
    {
        Instance.Get<SkillCDRecord>().QueryData();
    }

    public void RemoveEventListener()
    {
        GameDefine.CorrectionTime.RemoveCalls(new UserDelegate.OnCallBack(QueryDataSkillCD));
        Instance.Get<SkillCDRecord>().UnRegistCallback(new DelegateFunction<SkillCDData>(OnCDInfoChanged));
    }

    /// <summary>
    /// Pushes a cooldown row to the keys. "this == null" uses Unity's equality to ignore calls
    /// after the component is destroyed. A removed row freezes for 0 seconds, which releases the
    /// keys; other changes freeze for the remaining time.
    /// </summary>
    void OnCDInfoChanged(RecordMode mode, Record<SkillCDData> teamData, SkillCDData item, int row)
    {
        if (this == null || item == null)
        {
            return;
        }

        float cd = 0f;
        if (mode == RecordMode.REMOVE)
        {
            cd = 0f;
        }
        else
        {
            cd = item.GetSkillCd();
        }

        Instance.Get<VirtualKeyControl>().FreezeKey(item.miCooldownType, cd);

        if (SkillData.currentData == null || SkillData.currentData.ShortCutSkillList == null)
        {
            return;
        }

        DictionaryEx<int, string> shortCutList = SkillData.currentData.ShortCutSkillList;
        // Every shortcut skill in the changed category is reported to the hang-up logic with the
        // same cooldown, so auto-play skips it until it is ready.
        for (int i = 0; i < shortCutList.Count; ++i)
        {
            string skillID = shortCutList[shortCutList.GetKey(i)];
            SkillInfo info = GetSkillInfo(skillID);
            if (info != null && info.iCoolDownCategory == item.miCooldownType)
            {
                HangUpManager.CastSkill(info.ID, cd);
            }
        }
    }

    bool mbPressWaitSkillCast = false;
    bool mbDistWaitSkillCast = false;

    public void PlaySkill(string strSkillName, CGameObject cObj, CGameObject target, bool soundFlag, Vector3 dest, bool bSprint, float skillRotateY = 0f)
    {
        SkillInfo info = GetSkillInfo(strSkillName);
        PlaySkill(info, cObj, target, soundFlag, dest, bSprint, skillRotateY);
    }

    /// <summary>
    /// For the role, Skill, SubHasHurt and TwoClickSkill types start a public cooldown equal to the
    /// effect's public CD. For example, 1.2 seconds at time 50 sets mPublicCD to 51.2 and freezes
    /// the keys. The effect is then played for any caster.
    /// </summary>
    public void PlaySkill(SkillInfo info, CGameObject cObj, CGameObject target, bool soundFlag, Vector3 dest, bool bSprint, float skillRotateY = 0f)
    {
        if(cObj == null || info == null)
        {
            return;
        }

        string playEffectID = GetPlayEffectID(info, bSprint);

        if (cObj is CRoleObject)
        {
            ServicesWaitTime = 0f;
            if(info.Type == SkillType.Skill || info.Type == SkillType.SubHasHurt || info.Type == SkillType.TwoClickSkill)
            {
                float tmpTime = Instance.Get<PlayEffectContorl>().GetEffectPublicCD(playEffectID);
                Instance.Get<VirtualKeyControl>().FreezePublicCDKey(tmpTime, info.ID);
                mPublicCD = Time.realtimeSinceStartup + tmpTime;
            }
        }
        else if (info.Single && target != null)
        {
            /*
             * 转向逻辑;
             * 
             * 1: 当攻击目标后, 勇士的方向始终朝向目标
             * 
             * 2: 解决 AutoFind不停的设置方向, 导致Role无法转动正确的朝向, 进一步导致 飞行碰撞方向错误问题
             *    setOrientation = false;
             * 
             */         
            Vector3 des = new Vector3(target.Position.x, cObj.Position.y + SkillDefine.ROLE_HIGHT, target.Position.z);

            bool setOrientation = true;
            if (cObj is CNpcObject)
            {
                CNpcObject npc = cObj as CNpcObject;
                if (npc != null && npc.mNpcInfo != null && npc.mNpcInfo.AttackDontRotation)
                {
                    setOrientation = false;
                }
            }

            // 对于unit的观察点, 操作的始终是unit.visualTransform的旋转值
            if (setOrientation && cObj.mDynamicUnit != null)
            {
                cObj.mDynamicUnit.LookAt(des);
            }
        }

        Instance.Get<PlayEffectContorl>().PlayEffect(playEffectID, cObj, target, soundFlag, dest, info, skillRotateY);
    }

    /// <summary>
    /// A sprint plays AddEffect instead of Effect; null info gives an empty ID.
    /// </summary>
    public string GetPlayEffectID(SkillInfo info, bool bSprint = false)
    {
        if(info == null)
        {
            return string.Empty;
        }

        if(bSprint)
        {
            return info.AddEffect;
        }

        return info.Effect;
    }

    public void BreakSkill(CGameObject cobj)
    {
        if (cobj != null)
        {
            cobj.BreakEffect();
        }
    }

    /// <summary>
    /// Finds the caster by ident. A Normal skill is never broken on the role; any other object has
    /// the skill's Effect broken. A level of -1 is replaced by the learned level from SkillData.
    /// </summary>
    public void BreakSkill(string strSkillName, SysUtils.ObjectID ident, int level)
    {
        SkillInfo info = GetSkillInfo(strSkillName);
        if (info == null)
        {
            return;
        }

        CGameObject obj = ObjectManager.FindObject(ident);
        string effect = info.Effect;
        if (info.IsLevel)
        {
            SkillData.SkillInfo skillData;
            if (level == -1 && SkillData.currentData.skillInfos.TryGetValue(info.ID, out skillData))
            {
                level = skillData.Level;
            }
            effect += UtilTools.StringBuilder("-", level);
        }

        if (obj is CRoleObject && info.Type == SkillType.Normal)
        {
            return;
        }

        if (obj != null)
        {
            obj.BreakEffect(info.Effect);
        }
    }

    /// <summary>
    /// Priority: while the reset flag is set, the key-3 skill; otherwise the last skill's HitSkill
    /// when it is non-empty and not "0"; otherwise the key-3 skill.
    /// </summary>
    public string GetHitSkillName()
    {
        if (isShouldRest_ChangeSkill)
        {
            return Instance.Get<VirtualKeyControl>().GetSkillNameByKeyCode(3);
        }

        if (mLastSkillInfo != null && !string.IsNullOrEmpty(mLastSkillInfo.HitSkill) && !mLastSkillInfo.HitSkill.Equals("0"))
        {
            return mLastSkillInfo.HitSkill;
        }

        return Instance.Get<VirtualKeyControl>().GetSkillNameByKeyCode(3);
    }

    /// <summary>
    /// Fills a pooled prompt with the "UITaskMode01" text in OK style and adds it only when the
    /// view is a SystemText.
    /// </summary>
    void OnCallSystemText(IView view, params object[] args)
    {
        if (view == null)
            return;

        PromptType pro = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        pro.top = false;
        pro.content = TextManager.GetString("UITaskMode01");
        pro.style = PromptType.Style.OK;
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(pro);
        }
    }

    /// <summary>
    /// Entry point for a click on a skill. The checks run in a fixed order: shape change, key
    /// index, death, silence and stun, special IDs, the press-aiming mode, use type, the instant
    /// types, public cooldown, category cooldown, the server wait window and combo timing. Only
    /// then does it pick a target and call the CastSkill overload.
    /// </summary>
    public void CastSkill(string strSkillName)
    {
        if(ObjectManager.mRole == null)
            return;

        // A transformed role (ChangeSkin != 0) whose form grants no AddSkill may cast only
        // "10999"; anything else shows a prompt instead. When ChangeList is null, nothing casts at
        // all.
        int iChangeSkin = ObjectManager.mRole.ChangeSkin;
        if (ShapeChangeDataManager.ChangeList == null)
            return;
        string strChangeSkill = string.Empty;
        if(ShapeChangeDataManager.ChangeList.ContainsKey(iChangeSkin))
        {
            strChangeSkill = ShapeChangeDataManager.ChangeList[iChangeSkin].AddSkill;
        }
        // 药水例外
        if (string.IsNullOrEmpty(strChangeSkill) && ObjectManager.mRole.ChangeSkin != 0 && !strSkillName.Equals("10999"))
        {
            if (!GUIManager.HasView<SystemText>())
                GUIManager.ShowView<SystemText>();
            GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(OnCallSystemText));
            return;
        }

        SkillInfo info = GetSkillInfo(strSkillName);
        if (info == null)
        {
            return;
        }

        // skillIndex counts from one while the key index counts from zero, so a skillIndex of 3
        // checks key index 2.
        if (SkillButtonContainer.IsInJinyongKeyIndex(info.skillIndex - 1))
        {
            return;
        }

        // 主角不能位空
        CRoleObject role = ObjectManager.mRole;
        if (role == null || role.Dead)
        {
            return;
        }

        // When CanUseSkill is false, only IsUnSilent skills while silenced, or IsUnVertigo skills
        // while stunned, pass. When it is true, a silenced role is still refused skills without
        // IsUnSilent.
        bool bCast = false;
        if (!role.CanUseSkill)
        {
            if (role.miSilent == 1 && info.IsUnSilent)
            {
                bCast = true;
            }
            else if (role.mVertigo == 1 && info.IsUnVertigo)
            {
                bCast = true;
            }
        }
        else
        {
            if (role.miSilent == 1 && !info.IsUnSilent)
            {
                bCast = false;
            }
            else
            {
                bCast = true;
            }
        }

        if (!bCast)
        {
            return;
        }

        if (string.IsNullOrEmpty(strSkillName))
        {
            LogSystem.LogWarning("skill is null");
            return;
        }

        // 药水特殊处理
        if (strSkillName.Equals("10999"))
        {
            if (role != null)
            {
                if (role.CantUseHPBottle)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("sys_xueping_cantuse"));
                    return;
                }

                if (role.mHp < role.mMaxHP)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_USE_SKILL, strSkillName, role.Position.x, 0f, role.Position.z, role.orient, role.mstrIdent, 0, -1);
                }
            }

            return;
        }

        // "9100101" opens WarWeaponsPanel when that panel is not running, instead of casting.
        if (strSkillName.Equals("9100101"))
        {
            if (GUIManager.GetViewRuning<WarWeaponsPanel>("WarWeaponsPanel") == null)
            {
                GUIManager.ShowView<WarWeaponsPanel>(WarWeaponsPanel.EnumWarWeapons.KingTranslate);
            }
            return;
        }

        // 此时不能释放技能
        if (mbPressWaitSkillCast)
        {
            return;
        }

        // 目前只有Normal需要手动释放
        if (info.UseType != EnumUseType.Click)
        {
            return;
        }

        // SubNoHurt and JustMove are sent at once from the role's position with no target, and
        // they release the public cooldown on the keys; only SubNoHurt is played locally. Both
        // skip the cooldown and combo checks below.
        if (info.Type == SkillType.SubNoHurt)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_USE_SKILL, info.ID, role.Position.x, 0f, role.Position.z, 0f, SysUtils.ObjectID.zero, 0, -1);
            Instance.Get<VirtualKeyControl>().BreakPublicCD();
            PlaySkill(info, role, null, false, Vector3.zero, false);
            return;
        }
        else if(info.Type == SkillType.JustMove)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_USE_SKILL, info.ID, role.Position.x, 0f, role.Position.z, 0f, SysUtils.ObjectID.zero, 0, -1);
            Instance.Get<VirtualKeyControl>().BreakPublicCD();
            return;
        }


        // For a two-click skill whose passive is present, the first click casts the base skill and
        // the second casts strPSkillReset, alternating from then on.
        SetMulitSkill(ref info, ref strSkillName);

        // Inside the public cooldown the requested skill is never cast on this call. A skill with
        // bCanStopCase only breaks the running skill on server and client and clears the cooldown,
        // so the next click can cast.
        float curTime = Time.realtimeSinceStartup;
        // 技能公共CD，在该CD内，无法释放技能
        if (curTime < mPublicCD)
        {
            // 如果技能可以主动打断，则打断现在运行的技能
            if (info.bCanStopCase)
            {
                // 通知服务器停止当前正在播放的技能
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_BREAK_SKILL_FINISH);

                // 打断
                Instance.Get<SkillProcessControl>().EndSkill();
                BreakSkill(info.ID, role.mstrIdent, -1);
                Instance.Get<VirtualKeyControl>().BreakSkill(strSkillName);

                // 解除CD
                mPublicCD = 0f;

                //打断公共CD
                Instance.Get<VirtualKeyControl>().BreakPublicCD();
            }

            return;
        }

        // 技能处于CD状态
        if (GetSkillCD(strSkillName) >0)
        {
            return;
        }

        //只有攻击时才有可能连击技能
        if (ServicesWaitTime > 0f && curTime - ServicesWaitTime < ServicesWaitMaxTime)
        {
            return;
        }

        // Combo timing between two Normal skills, measured from the role's mSkillCurPlayTime. With
        // HitTimeMin 0.3, HitTimeMax 0.8 and effect time 1.0: at 0.2 s the cast is refused; at 0.5
        // s the requested skill stands, unless the last skill has no HitSkill, in which case 0.5 <
        // 1.0 refuses it; at 0.9 s the name is cleared and the cast is dropped; at 1.1 s the chain
        // restarts with the key-3 skill.
        if (mLastSkillInfo != null)
        {
            // 得到角色释放技能到目前的时间
            float durTime = curTime - ObjectManager.mRole.mSkillCurPlayTime;
            // 获取技能存在时间
            float effectTime = Instance.Get<PlayEffectContorl>().GetEffectPlayTime(GetPlayEffectID(mLastSkillInfo));
            if(info.Type == SkillType.Normal && mLastSkillInfo.Type == SkillType.Normal)
            {
                // 技能判定间隔时间内的, 不给释放
                if (durTime < mLastSkillInfo.HitTimeMin)
                {
                    return;
                }

                if (string.IsNullOrEmpty(mLastSkillInfo.HitSkill) || mLastSkillInfo.HitSkill.Equals("0"))
                {
                    if (durTime < effectTime)
                    {
                        return;
                    }
                }

                if (durTime > effectTime)
                {
                    strSkillName = Instance.Get<VirtualKeyControl>().GetSkillNameByKeyCode(3);
                    if(string.IsNullOrEmpty(strSkillName))
                    {
                        MessageHandSkills.Log("skill is null", true);
                        // Fallback ID used when key 3 has no skill bound.
                        strSkillName = "10210a";
                    }
                }
                else
                {
                    if (durTime > mLastSkillInfo.HitTimeMax)
                    {
                        strSkillName = string.Empty;
                    }
                }
            }
        }

        // Resolved again because the combo step may have changed or cleared the name; an empty
        // name gives null and ends the cast.
        info = GetSkillInfo(strSkillName);
        if (info == null)
        {
            return;
        }

        // A target is chosen only for single-target skills, and only while the role can attack.
        CGameObject selectObj = null;
        if (role.CanAttack && info.Single)
        {
            CheckAtkobj(info, ref selectObj);
        }

        CastSkill(info, selectObj);
    }

    /// <summary>
    /// Starts from the current selection, except in the indicator's Show_Second mode. A selection
    /// that is not attackable within AtkDistance + SprintDis (5 + 3 gives 8) is replaced by the
    /// nearest enemy or friend for the skill's target type; Show_Second uses the region-mode
    /// searches. An early return leaves obj as the caller passed it.
    /// </summary>
    public void CheckAtkobj(SkillInfo info, ref CGameObject obj)
    {
        CGameObject selectObj = null;
        if (MRolePreEffect.RoleBaseEffectContorl.RoleInstance.SHOWSTATE != MRolePreEffect.RoleBaseEffectContorl.RoleSkillEffectState.Show_Second)
        {
            selectObj = CustomSelection.mSelectObj;
        }
        else
        {
            selectObj = null;
        }
        CRoleObject role = ObjectManager.mRole;
        if (role == null || info == null || role.mRoleControl == null || role.mVisualTrans == null || Camera.main == null || role.mDynamicUnit == null)
        {
            return;
        }

        NationData.NationRela nation = NationData.NationRela.NATION_BATTLE_ENEMY;
        if (info.TargetType == EnumTargetType.Friend)
        {
            nation = NationData.NationRela.NATION_BATTLE_FRIEND;
        }

        // A non-negative joystick angle first turns the role to the stick direction relative to
        // the camera. Yaw is -90 - joyAngle + camera yaw, so angle 0 with camera yaw 0 gives -90.
        float joyAngle = role.mRoleControl.GetJoyAngle();
        if (joyAngle >= 0)
        {
            Vector3 euler = role.mVisualTrans.localEulerAngles;
            euler.y = -90 - joyAngle + Camera.main.transform.localEulerAngles.y;
            role.mDynamicUnit.SetRotation(Quaternion.Euler(euler));
            role.mVisualTrans.localEulerAngles = euler;
        }

        float dist = info.AtkDistance + info.SprintDis;
        if (!SkillDetermination.CheckObjCanAtk(selectObj, nation, dist))
        {
            if (MRolePreEffect.RoleBaseEffectContorl.RoleInstance.SHOWSTATE != MRolePreEffect.RoleBaseEffectContorl.RoleSkillEffectState.Show_Second)
            {
                if (info.TargetType == EnumTargetType.Friend)
                {
                    selectObj = SkillDetermination.FindCanCureObj(dist);
                }
                else if (info.TargetType == EnumTargetType.Enemy)
                {
                    selectObj = SkillDetermination.FindCanAttackObj2(dist);
                }
                else
                {
                    selectObj = null;
                }
            }
            else
            {
                if (info.TargetType == EnumTargetType.Friend)
                {
                    selectObj = SkillDetermination.FindCanCureObj_RegionMode(dist);
                }
                else if (info.TargetType == EnumTargetType.Enemy)
                {
                    selectObj = SkillDetermination.FindCanAttackObj2_RegionMode(dist);
                }
                else
                {
                    selectObj = null;
                }
            }
        }
        obj = selectObj;
    }

    /// <summary>
    /// Returns true once the use-skill command has been sent. Here a CanUseSkill role is not
    /// checked for silence again. An IsUnSilent or IsUnVertigo skill is the only thing that lets a
    /// role that cannot use skills through.
    /// </summary>
    public bool CastSkill(SkillInfo info, CGameObject cg)
    {
        if (info == null)
        {
            return false;
        }

        // 主角不能位空
        CRoleObject role = ObjectManager.mRole;
        if (role == null || role.Dead)
        {
            return false;
        }

        bool bCast = false;
        if (!role.CanUseSkill)
        {
            if (role.miSilent == 1 && info.IsUnSilent )
            {
                bCast = true;
            }
            else if (role.mVertigo == 1 && info.IsUnVertigo)
            {
                bCast = true;
            }
        }
        else
        {
            bCast = true;
        }

        if (!bCast)
        {
            return false;
        }

        SysUtils.ObjectID objID = SysUtils.ObjectID.zero;
        Vector3 dest = role.Position;

        // Movement is stopped before any destination is computed, so the role's current position
        // is the base.
        if(role.mDynamicUnit != null && role.mDynamicUnit.moving)
        {
            role.StopMove();
        }

        // 选择目标
        if (cg != null)
        {
            dest = cg.Position;

            // 根据技能类型, 判断是否需要对准目标
            SetRoleRotate(cg.Position);

            objID = cg.mstrIdent;
        }
        else
        {
            // A skill that needs a target fails without one and posts a system chat line.
            if (info.NeedTarget)
            {
                ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, string.Empty, "没有目标-" + info.TargetType, string.Empty);
                return false;
            }
        }

        // 技能位移
        if (info.DisplaceType == EnumDisplaceType.InFront || info.DisplaceType == EnumDisplaceType.Teleport
            || info.DisplaceType == EnumDisplaceType.ShallTeleport||info.DisplaceType == EnumDisplaceType.BackFront
            ||info.DisplaceType==EnumDisplaceType.NeedTargetToDisplace)
        {
            if(!role.CanMove)
            {
                ChatDataManager.AddSysInfos(ChatDataManager.ChatType.System, string.Empty, TextManager.GetString("get_buff_CantMove"), string.Empty);
                return false;
            }
            Vector3 retPos;
            if (info.DisplaceType == EnumDisplaceType.InFront)
            {
                if (!MessageHandSkills.GetDisplacePoint(role, (int)info.AtkDistance, out retPos))
                {
                    retPos = role.Position;
                }
            }
            else if (info.DisplaceType == EnumDisplaceType.ShallTeleport)
            {
                MessageHandSkills.GetNearDisplacePoint(role, info.AtkDistance, out retPos);
            }
            else if (info.DisplaceType == EnumDisplaceType.NeedTargetToDisplace)
            {
                if (cg == null)
                {
                    retPos = role.Position;
                }
                else
                {
                    MessageHandSkills.GetDisplacePoint2(role, cg.Position, out retPos);
                }
            }
            else
            {
                Vector3 targetDestPos;
                if (cg == null)
                {
                    Vector3 forwardOffset = role.Forward * info.AtkDistance;
                    targetDestPos = role.Position + forwardOffset;
                }
                else
                {
                    targetDestPos = cg.Position;
                }
                MessageHandSkills.GetDisplacePoint2(role, targetDestPos, out retPos);
            }
            MessageHandSkills.DistPos = retPos;
            dest = retPos;

            if(info.DisplaceType != EnumDisplaceType.BackFront)
                SetPrePos(ref dest);
            else
            {
                // BackFront does not use the point found above as its destination: it aims
                // AtkDistance straight ahead and resolves that through the ArrowMove indicator
                // path.
                Vector3 frontVec = role.Forward * info.AtkDistance;
                dest = role.Position + frontVec;
                SetPrePos(ref dest, PreSkillMoveType.ArrowMove);
            }
        }

        // 判断是否需要发送位置坐标
        if (info.IsSendTargetPos == 0)
        {
            dest = role.Position;
            if (info.DisplaceType == EnumDisplaceType.InFront)
                SetPrePos(ref dest, PreSkillMoveType.MoveNone);
            else if (info.DisplaceType == EnumDisplaceType.None && MRolePreEffect.RoleBaseEffectContorl.RoleInstance.GetSubType() == 1)
                SetPrePos(ref dest, PreSkillMoveType.MoveNone);
            else
                SetPrePos(ref dest, PreSkillMoveType.MoveNormal);
        }
        else
        {
            // A targetless, non-displacement skill aims at the point AtkDistance ahead along the
            // role's rotation.
            if (cg == null
                && info.DisplaceType != EnumDisplaceType.InFront
                && info.DisplaceType != EnumDisplaceType.Teleport
                && info.DisplaceType != EnumDisplaceType.ShallTeleport
                && info.DisplaceType!=EnumDisplaceType.BackFront
                && info.DisplaceType!=EnumDisplaceType.NeedTargetToDisplace)
            {
                dest = Bullet.GetNoTargetDist(role.Rotation, role.Position, Vector3.forward * info.AtkDistance);
                SetPrePos(ref dest);
            }
        }

        float rotation = MathUtils.Rad3Deg(role.Rotation.eulerAngles.y);

        // 打断技能
        if (info.Type != SkillType.Normal && info.Type !=SkillType.SubHasHurt && role.IsPlayEffect)
        {
            if (!role.PlayEffectInfo.BeBreak)
            {
                return false;
            }

            // 可以打断, 直接调用有效类不合理, 改在播放前由 PLAYEFFECT 来处理, 这里只负责通知服务端
            role.BreakPrevEffect();
            Instance.Get<SkillProcessControl>().EndSkill();
        }

        // 手动施法
        role.CaseSkill(info.ID);

        bool isSprint = false;
        bool isChangeSkin = false;      //是否冲刺状态
        int spacingTime = 0;
        if (cg != null)
        {
            // Only with a target can the cast become a sprint. Skills other than the one on
            // shortcut slot 1 sprint when SprintDis > 0, the target lies beyond AtkDistance, the
            // role can move and the target's kind matches sprintType. The slot-1 skill also needs
            // Is_WingSkill_Luoxingci_Act.
            if (!SkillData.GetShortCutSkill(1).Equals(info.ID))
            {
                if (info.SprintDis > 0 && !MathUtils.Distance2DLessEqual(role.Position, cg.Position, info.AtkDistance) && role.CanMove && IsCanSprint(info,cg))
                {
                    isSprint = true;
                }
            }else if (Is_WingSkill_Luoxingci_Act(info.ID) && info.SprintDis > 0 && !MathUtils.Distance2DLessEqual(role.Position, cg.Position, info.AtkDistance) && role.CanMove && IsCanSprint(info, cg))
            {
                isSprint = true;
            }
        }

        if (isSprint)
        {
            isChangeSkin = true;

            // A sprint stops SprintSpacing short of the target; spacingTime goes to ProcessSkill
            // and the command carries sprint flag 1.
            MessageHandSkills.GetDisplacePoint3(role, cg.Position, info.SprintSpacing, out dest, out spacingTime);
            MessageHandSkills.DistPos = dest;
            SetPrePos(ref dest);
        }

        SetDisPosVal(info.DisplaceType, dest);

        // Sends the skill ID, the destination's X and Z with Y as 0, the role's yaw, the target's
        // ID (zero when there is none), the sprint flag and -1.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_USE_SKILL, info.ID, dest.x, 0f, dest.z, rotation, objID, isChangeSkin ? 1 : 0, -1);
        // A role that cannot attack skips skill processing, and the effect plays without a target.
        if (role.CanAttack)
        {
            Instance.Get<SkillProcessControl>().ProcessSkill(info, dest, cg, spacingTime);
        }
        else
        {
            cg = null;
        }

        PlaySkill(info, role, cg, true, dest, isSprint, 0);

        // Updated only after a successful send, so refused casts do not move the combo window.
        mLastSkillInfo = info;

        return true;
    }

    /// <summary>
    /// sprintType 0 accepts NPCs, 1 accepts players and 2 accepts either. Any other value, or null
    /// info, gives false.
    /// </summary>
    private bool IsCanSprint(SkillInfo info,CGameObject cg)
    {
        bool isSprint = false;
        if (info != null)
        {
            switch (info.sprintType)
            {
                case (int)SprintType.NPC:
                    if (cg is CNpcObject)
                    {
                        isSprint = true;
                    }
                    break;
                case (int)SprintType.ThirdPlayer:
                    if (cg is CPlayerObject)
                    {
                        isSprint = true;
                    }
                    break;
                case (int)SprintType.both:
                    if (cg is CNpcObject || cg is CPlayerObject)
                    {
                        isSprint = true;
                    }
                    break;
                default:

                    break;
            }
        }
        return isSprint;
    }

    /// <summary>
    /// At most one of the two waiting modes runs per frame, and aiming takes precedence. Any
    /// exception is logged and ends only this frame's update.
    /// </summary>
    void LateUpdate()
    {
        // 鼠标按下后技能预施法, 鼠标抬起后, 进行攻击
        try
        {
            // 鼠标抬起前, 只有技能流光效果, 各种角度, 距离校验, 进行计算 move
            if (mbPressWaitSkillCast)
            {
                CRoleObject role = ObjectManager.mRole;
                if (role == null)
                {
                    return;
                }

                // Depth for ScreenToWorldPoint is the camera's height above the role divided by
                // the cosine of the ray's angle from straight down (passed through
                // MathUtils.Rad3Deg), which projects the cursor toward the role's ground level.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                float rayAngle = Vector3.Angle(-Vector3.up, ray.direction);
                float distance = (Camera.main.transform.position.y - role.Position.y) / Mathf.Cos(MathUtils.Rad3Deg(rayAngle));

                Vector3 vec = Vector3.zero;
                vec.x = Input.mousePosition.x;
                vec.y = Input.mousePosition.y; 
                vec.z = distance;

                Vector3 worldDes = vec;
                worldDes = Camera.main.ScreenToWorldPoint(worldDes);

                bool key = Input.GetMouseButtonUp(0);
                bool curKey = JoyStickControlor.GetInstance().GetKeyUp(JoyStickControlor.GetInstance().KeyCode_A);
                // Releasing mouse button 0, or joystick A, ends aiming.
                if (key || curKey)
                {
                    // 检测Screen坐标是否落在UI层上
                    if(mUiCamera == null)
                    {
                        GameObject uiCamera = GameObject.Find("UICamera");
                        if(uiCamera)
                        {
                            mUiCamera = uiCamera.GetComponent<Camera>();
                        }

                        if(mUiCamera == null)
                        {
                            LogSystem.LogWarning("UICamera not found!!!");
                            return;
                        }
                    }
                    // 点击落在UI上时不释放技能
                    int layerMask = 1 << LayerMask.NameToLayer("UI");
                    Ray uiRay = mUiCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if(Physics.Raycast(uiRay, out hit, Mathf.Infinity, layerMask))
                    {
                        if (hit.collider != null)
                        {
                            //找到UI了
                            // 失效
                            if (mSelectionEffect != null && mSelectionEffect.gameObject != null)
                            {
                                mSelectionEffect.transform.parent = null;
                                mSelectionEffect.SetActive(false);
                                EffectControl.DestroyEffect(mSelectionEffect, true);
                                mSelectionEffect = null;
                            }
                            LoadEffectState = 0;
                            mbPressWaitSkillCast = false;

                            // skill 释放
                            SetHoldSkill(null);
                            return;
                        }
                    }

                    Vector2 vDes = Vector2.zero;
                    vDes.x = worldDes.x;
                    vDes.y = worldDes.z;

                    Vector2 vRole = Vector2.zero;
                    vRole.x = role.Position.x;
                    vRole.y = role.Position.z;

                    // hide
                    if (mSelectionEffect != null && mSelectionEffect.gameObject != null)
                    {
                        mSelectionEffect.transform.parent = null;
                        mSelectionEffect.SetActive(false);
                        EffectControl.DestroyEffect(mSelectionEffect, true);
                        mSelectionEffect = null;
                    }
                    LoadEffectState = 0;

                    // skill 释放
                    mbPressWaitSkillCast = false;

                    // 施法距离校验
                    float dis = Vector2.Distance(vDes, vRole);
                    // A point farther than AtkDistance on the ground plane is dropped quietly; the
                    // marker and the aiming mode are already off.
                    if (dis > mSkillHold.AtkDistance)
                    {
                        return;
                    }

                    // look at
                    vec.x = vDes.x;
                    vec.y = role.Position.y;
                    vec.z = vDes.y;

                    Vector3 lookAt = vec;
                    // The role faces the point, auto-move and the previous effect are broken, and
                    // the command is sent with the point and no target before the effect plays
                    // locally.
                    role.mDynamicUnit.LookAt(lookAt);

                    // cast
                    role.BreakAutoMove();
                    role.BreakPrevEffect();

                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_USE_SKILL, mSkillHold.ID, vDes.x, 0f, vDes.y, MathUtils.Rad3Deg(role.Rotation.eulerAngles.y), SysUtils.ObjectID.zero, 0, -1);

                    vec.x = vDes.x;
                    vec.y = role.Position.y;
                    vec.z = vDes.y;
                    PlaySkill(mSkillHold, ObjectManager.mRole, null, true, vec, false);

                    // 情况技能
                    SetHoldSkill(null);
                }
                else
                {
                    // LoadEffectState: 0 not requested, 1 loading, 2 loaded, 3 failed. A failed
                    // load is not retried until a release resets the state to 0.
                    if (LoadEffectState == 0 && mSelectionEffect == null)
                    {
                        string effectPath = GameConfigManager.GetConfigDataById("SkillSelectEff");
                        LoadEffectState = 1;

                        Instance.Get<EffectControl>().LoadEffectAsset(effectPath, (store) =>
                        {
                            if (store[0] != null)
                            {
                                LoadEffectState = 2;
                                mSelectionEffect = store[0] as GameObject;
                                mSelectionEffect.SetActive(true);
                            }
                            else
                            {
                                LoadEffectState = 3;
                            }
                        }, true);
                    }
                    else if (LoadEffectState == 2 && mSelectionEffect != null)
                    {
                        if (!mSelectionEffect.activeSelf)
                        {
                            mSelectionEffect.SetActive(true);
                        }

                        // While aiming, the marker follows the cursor at the role's height.
                        worldDes.y = ObjectManager.mRole.Position.y;
                        mSelectionEffect.transform.position = worldDes;
                    }
                }
            }
            // 显示距离和对焦
            else if(mbDistWaitSkillCast)
            {
                // Casts the held skill once the selected living target comes within AtkDistance,
                // then leaves the mode; without a held skill the mode is simply switched off.
                if (mSkillHold == null)
                {
                    mbDistWaitSkillCast = false;
                    return;
                }

                CRoleObject role = ObjectManager.mRole;
                if (role != null)
                {
                    CGameObject target = CustomSelection.mSelectObj;
                    if (role != null && target != null && !target.Dead && MathUtils.Distance2DLessEqual(role.Position, target.Position, mSkillHold.AtkDistance))
                    {
                        role.BreakAutoMove();
                        string id = mSkillHold.ID;
                        mbDistWaitSkillCast = false;
                        CastSkill(id);
                    }
                }
            }

            // Held normal attack. A release clears the flag but may still cast once this frame; a
            // cursor more than 30 from the press point cancels at once.
            if(mbPressHitBatterSkill)
            {
                // 鼠标在屏幕上移动, 停止攻击
                if(Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyDataManager.GetKeyData(KeyType.ATTACK)) || JoyStickControlor.GetInstance().GetKeyUp(JoyStickControlor.GetInstance().KeyCode_A))
                {
                    mbPressHitBatterSkill = false;
                }

                if (!MathUtils.Distance2DLessEqual(mMousePosition, Input.mousePosition, 30f))
                {
                    mbPressHitBatterSkill = false;
                    mMousePosition = Vector3.zero;
                    return;
                }

                if (ObjectManager.mRole != null)
                {
                    float durTime = Time.realtimeSinceStartup - ObjectManager.mRole.mSkillCurPlayTime;
                    if (mLastSkillInfo != null)
                    {
                        // 设置一个模式: 当前时间应该释放的第2次attack 技能
                        // 设置模式为: 从HitTimeMin 到 HitTimeMax 的中间值
                        // 当人物在移动中, curTime = 0f, 进行第一次attack 会取中间值, 这和客户需求不符合, 做容错逻辑
                        float hitTime = mLastSkillInfo.HitTimeMin + (mLastSkillInfo.HitTimeMax - mLastSkillInfo.HitTimeMin) *0.5f;

                        if (durTime < hitTime)
                        {
                            return;
                        }
                    }

                    string skillID = GetHitSkillName();
                    if (isShouldRest_ChangeSkill)
                    {
                        isShouldRest_ChangeSkill = false;
                    }
                    CastSkill(skillID);
                }
            }
        }
        catch (Exception e)
        {
            LogSystem.LogError(e.ToString());
        }
    }

    void SetHoldSkill(SkillInfo info)
    {
        mSkillHold = info;
    }

    /// <summary>
    /// Casts the held skill by its ID, if there is one.
    /// </summary>
    void AutoFindComplet()
    {
        if (mSkillHold == null)
        {
            return;
        }

        CastSkill(mSkillHold.ID);
    }

    #endregion

    #region 技能位移
    /// <summary>
    /// Does nothing while the indicator is hidden. Otherwise it records the indicator position and
    /// finds a displacement point from the indicator; ArrowMove derives that point through
    /// UtilTools.GetOppositePos and GetMapDestPos. A zero result counts as not found and leaves
    /// skillPos unchanged. Otherwise the role turns toward the indicator, MoveNormal takes the
    /// found point and MoveNone the role position, while ArrowMove keeps skillPos.
    /// </summary>
    void SetPrePos(ref Vector3 skillPos, PreSkillMoveType fMoveType = PreSkillMoveType.MoveNormal)
    {
        if(MRolePreEffect.RoleBaseEffectContorl.RoleInstance.SHOWSTATE != MRolePreEffect.RoleBaseEffectContorl.RoleSkillEffectState.Hide)
        {
            SetUseVec(fMoveType);

            Vector3 desPos = Vector3.zero;
            if (fMoveType != PreSkillMoveType.ArrowMove)
            {
                desPos = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.GetSubEffectPos();
            }
            else
            {
                Vector3 temPos = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.GetSubEffectPos();
                Vector3 tempVec = UtilTools.GetOppositePos(temPos, ObjectManager.mRole.Position);
                desPos = UtilTools.GetMapDestPos(ObjectManager.mRole.Position, tempVec, skillPos);                
            }
            Vector3 destPoint = Vector3.zero;
            MessageHandSkills.GetDisplacePoint(ObjectManager.mRole, desPos, out destPoint);

            if (destPoint != Vector3.zero)
            {
                SetRoleRotate(MRolePreEffect.RoleBaseEffectContorl.RoleInstance.GetSubEffectPos());

                switch (fMoveType)
                {
                    case PreSkillMoveType.MoveNormal:
                        skillPos = destPoint;
                        break;
                    case PreSkillMoveType.MoveNone:
                        skillPos = ObjectManager.mRole.Position;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Like SetPrePos, but it only updates MessageHandSkills.DistPos and never changes the role or
    /// a passed position; BackFront derives its point from initMovePos.
    /// </summary>
    void SetDisPosVal(EnumDisplaceType fMoveType = EnumDisplaceType.None, Vector3 initMovePos = new Vector3())
    {
        if (MRolePreEffect.RoleBaseEffectContorl.RoleInstance.SHOWSTATE != MRolePreEffect.RoleBaseEffectContorl.RoleSkillEffectState.Hide)
        {    
            Vector3 desPos = Vector3.zero;
            if (fMoveType != EnumDisplaceType.BackFront)
            {
                desPos = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.GetSubEffectPos();
            }
            else
            {
                Vector3 temPos = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.GetSubEffectPos();
                Vector3 tempVec = UtilTools.GetOppositePos(temPos, ObjectManager.mRole.Position);
                desPos = UtilTools.GetMapDestPos(ObjectManager.mRole.Position, tempVec, initMovePos);
            }
            Vector3 destPoint = Vector3.zero;
            MessageHandSkills.GetDisplacePoint(ObjectManager.mRole, desPos, out destPoint);

            if (destPoint != Vector3.zero)
            {
                MessageHandSkills.DistPos = destPoint;
            }
        }
    }

    

    /// <summary>
    /// Turns the visual transform toward the point flattened to the role's height, then copies the
    /// rotation into the dynamic unit. isOpposite first passes the point through
    /// UtilTools.GetOppositePos.
    /// </summary>
    void SetRoleRotate(Vector3 pos,bool isOpposite = false)
    {
        Vector3 initPos = Vector3.zero;
        if (!isOpposite)
        {
            initPos = pos;
        }
        else
        {
            initPos = UtilTools.GetOppositePos(pos, ObjectManager.mRole.Position);
        }
        initPos.y = ObjectManager.mRole.Position.y;        

        ObjectManager.mRole.mVisualTrans.LookAt(initPos);

        if (ObjectManager.mRole.mDynamicUnit != null)
        {
            ObjectManager.mRole.mDynamicUnit.SetRotation(ObjectManager.mRole.Rotation);
        }
    }

    /// <summary>
    /// MoveNormal records the indicator position; MoveNone and ArrowMove record the role's
    /// position.
    /// </summary>
    void SetUseVec(PreSkillMoveType fMoveType)
    {
        isUsePrePos = true;
        switch (fMoveType)
        {
            case PreSkillMoveType.MoveNormal:
                usePreVec3 = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.GetSubEffectPos();
                break;
            case PreSkillMoveType.MoveNone:
            case PreSkillMoveType.ArrowMove:
                usePreVec3 = ObjectManager.mRole.Position;
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Predicts where the cast would go without sending anything. It still sets
    /// MessageHandSkills.DistPos, and CheckAtkobj may turn the role. Unlike CastSkill, it does not
    /// treat NeedTargetToDisplace as displacement, and BackFront returns the opposite of the found
    /// point. A non-sending skill keeps a target or displacement position, and only NPC and
    /// non-player targets sprint.
    /// </summary>
    public Vector3 GetPreDestVec(SkillInfo info)
    {
        CRoleObject role = ObjectManager.mRole;
        Vector3 dest = Vector3.zero;

        if(info != null && role != null)
        {
            dest = role.Position;
            CGameObject cg = null;

            if (role.CanAttack && info.Single)
            {
                CheckAtkobj(info, ref cg);
            }

            if(cg != null)
            {
                dest = cg.Position;
            }

            bool displaced = false;
            // 技能位移
            if (info.DisplaceType == EnumDisplaceType.InFront || info.DisplaceType == EnumDisplaceType.Teleport
                || info.DisplaceType == EnumDisplaceType.ShallTeleport || info.DisplaceType == EnumDisplaceType.BackFront)
            {
                Vector3 retPos;
                if (info.DisplaceType == EnumDisplaceType.InFront)
                {
                    if (!MessageHandSkills.GetDisplacePoint(role, (int)info.AtkDistance, out retPos))
                    {
                        LogSystem.LogWarning("cant find point!!!");
                        retPos = role.Position;
                    }
                }
                else if (info.DisplaceType == EnumDisplaceType.ShallTeleport)
                {
                    MessageHandSkills.GetNearDisplacePoint(role, info.AtkDistance, out retPos);
                }
                else
                {
                    Vector3 targetDestPos;
                    if (cg == null)
                    {
                        Vector3 forwardOffset = role.Forward * info.AtkDistance;
                        targetDestPos = role.Position + forwardOffset;
                    }
                    else
                    {
                        targetDestPos = cg.Position;
                    }
                    MessageHandSkills.GetDisplacePoint2(role, targetDestPos, out retPos);
                }
                MessageHandSkills.DistPos = retPos;

                if (info.DisplaceType != EnumDisplaceType.BackFront)
                    dest = retPos;
                else
                    dest = UtilTools.GetOppositePos(retPos, ObjectManager.mRole.Position);

                displaced = true;
            }

            if (info.IsSendTargetPos == 0)
            {
                if (cg == null && !displaced)
                {
                    dest = role.Position;
                }
            }
            else
            {
                if (cg == null
                    && info.DisplaceType != EnumDisplaceType.InFront
                    && info.DisplaceType != EnumDisplaceType.Teleport
                    && info.DisplaceType != EnumDisplaceType.ShallTeleport
                    && info.DisplaceType != EnumDisplaceType.BackFront)
                {
                    dest = Bullet.GetNoTargetDist(role.Rotation, role.Position, Vector3.forward * info.AtkDistance);
                }
            }

            bool isSprint = false;
            int spacingTime = 0;
            if (cg != null && !(cg is CPlayerObject))
            {
                if (info.SprintDis > 0 && !MathUtils.Distance2DLessEqual(role.Position, cg.Position, info.AtkDistance))
                {
                    //冲刺
                    MessageHandSkills.GetDisplacePoint3(role, cg.Position, info.SprintSpacing, out dest, out spacingTime);
                }
            }
        }

        return dest;
    }

    
    #endregion

    #region 其他？？
    void SetMulitSkill(ref SkillInfo finfo, ref string strSkillName)
    {
        if (finfo != null && finfo.Type == SkillType.TwoClickSkill)
        {
            SkillData.PassiveSkill passiveSkill = FreezeUI.GetHavePassiveSkill(finfo);
            if (passiveSkill != null)
            {
                if (mblIsTwiceClick)
                {
                    strSkillName = GetTwiceSkillName(finfo);
                    finfo = GetSkillInfo(strSkillName);
                }
                mblIsTwiceClick = !mblIsTwiceClick;

            }
        }
    }

    /// <summary>
    /// The follow-up ID is strPSkillReset; null info or an empty ID gives an empty string.
    /// </summary>
    string GetTwiceSkillName(SkillInfo fSkillInfo)
    {
        if (fSkillInfo != null && !string.IsNullOrEmpty(fSkillInfo.ID))
        {
            return fSkillInfo.strPSkillReset;
        }
        return string.Empty;
    }

    /// <summary>
    /// True when the role's job passes RoleRefinProInfo.IsQiang and the ID is the skill on shortcut
    /// slot LuoXingCiIndex.
    /// </summary>
    bool Is_LuoXingCi(string fClickSkillId)
    {
        if (RoleRefinProInfo.IsQiang(ObjectManager.mRole.job))
        {
            if (SkillData.GetShortCutSkill(LuoXingCiIndex) == fClickSkillId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same job and slot check, and additionally the fighting wing must be WING_IMMORTAL_WING with
    /// its slot-1 skill state ACTIVE.
    /// </summary>
    public static bool Is_WingSkill_Luoxingci_Act(string fClickSkillId)
    {
        if (RoleRefinProInfo.IsQiang(ObjectManager.mRole.job))
        {
            if (WingFlyUpDataMgr.GetCurFightWingType() == WingType.WING_IMMORTAL_WING)
            {
                if (SkillData.GetShortCutSkill(LuoXingCiIndex) == fClickSkillId)
                {
                    if (WingFlyUpDataMgr.GetSkillWingStateByIndex(LuoXingCiIndex) == WingFlyUpDataMgr.WingStatus.ACTIVE)
                    {
                        return true;
                    }
                }
            }
        }


        return false;
    }
    #endregion

    #region 点击技能后, 选中目标
    // 鼠标按下后技能预施法, 鼠标抬起后, 进行攻击
    public void PressSkill(string strSkillName)
    {
        if (mbPressWaitSkillCast)
        {
            return;
        }

        CRoleObject role = ObjectManager.mRole;
        if (role == null || role.mDead == 1)
        {
            return;
        }

        if (string.IsNullOrEmpty(strSkillName))
        {
            MessageHandSkills.Log("skill is null", true);
            return;
        }

        SkillInfo info = GetSkillInfo(strSkillName);
        if (info == null)
        {
            return;
        }

        if(info.Type ==SkillType.Normal)
        {
            mbPressHitBatterSkill = true;
            mMousePosition = Input.mousePosition;
        }
        else if (info.Type == SkillType.Skill && info.UseType == EnumUseType.Position)
        {
            SetHoldSkill(info);
            mbPressWaitSkillCast = true;
        }
    }

    /// <summary>
    /// The skill waiting on aiming or on the distance check.
    /// </summary>
    SkillInfo mSkillHold = null;
    Camera mUiCamera = null;

    // 技能指示
    GameObject mSelectionEffect = null;
    /// <summary>
    /// Load state of the ground marker; see the aiming branch in LateUpdate for the values.
    /// </summary>
    int LoadEffectState = 0;

    #endregion

    /// <summary>
    /// True while cobj is playing a skill and the last skill cast from this control has
    /// DisplaceMent set, whichever object cobj is.
    /// </summary>
    public bool DisplaceMentSkill(CGameObject cobj)
    {
        if(cobj.IsPlaySkill && mLastSkillInfo != null && mLastSkillInfo.DisplaceMent)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Auto-play path. It needs a target, a clear public cooldown, a ready category cooldown, Click
    /// use type and a key index outside the check. It skips the shape-change, special-ID and combo
    /// checks and goes straight to the CastSkill overload.
    /// </summary>
    public bool HangUpCastSkill(string strSkillName, CGameObject target)
    {
        if (target == null)
        {
            return false;
        }

        float curTime = Time.realtimeSinceStartup;
        if (curTime < mPublicCD)
        {
            return false;
        }

        if(GetSkillCD(strSkillName) > 0f)
        {
            return false;
        }

        SkillInfo info = GetSkillInfo(strSkillName);
        if (info == null || info.UseType != EnumUseType.Click)
        {
            return false;
        }

        if(SkillButtonContainer.IsInJinyongKeyIndex(info.skillIndex - 1))
        {
            return false;
        }

        return CastSkill(info, target);
    }

    /// <summary>
    /// This and the getters below return None, 0 or false for an empty or unknown ID.
    /// </summary>
    public EnumDisplaceType GetDisplaceType(string skillID)
    {
        if(string.IsNullOrEmpty(skillID))
        {
            return EnumDisplaceType.None;
        }

        SkillInfo info = GetSkillInfo(skillID);
        if(info != null)
        {
            return info.DisplaceType;
        }

        return EnumDisplaceType.None;
    }

    public float GetRepelDist(string skillID)
    {
        if(string.IsNullOrEmpty(skillID))
        {
            return 0f;
        }

        SkillInfo info = GetSkillInfo(skillID);
        if(info != null)
        {
            return info.RepelDist;
        }

        return 0f;
    }

    public EnumTargetType GetTargetType(string skillID)
    {
        if(string.IsNullOrEmpty(skillID))
        {
            return EnumTargetType.None;
        }

        SkillInfo info = GetSkillInfo(skillID);
        if(info != null)
        {
            return info.TargetType;
        }

        return EnumTargetType.None;
    }
    public bool GetIsNeedLevel(string skillID)
    {
        if (string.IsNullOrEmpty(skillID))
        {
            return false;
        }

        SkillInfo info = GetSkillInfo(skillID);
        if (info != null)
        {
            return info.IsLevel;
        }

        return false;
    }

    /// <summary>
    /// Looks up strSkillid's effect public cooldown and freezes the keys for it, tagged with strid,
    /// only when it is positive.
    /// </summary>
    public void ResetSkillCD(string strid, float fcd,int level, string strSkillid)
    {
        SkillInfo info = GetSkillInfo(strSkillid);
        string effect = GetPlayEffectID(info);

        float cdTime = Instance.Get<PlayEffectContorl>().GetEffectPublicCD(effect);

        // 在本地增加 公共技能CD
        if (cdTime >0)
        {
            Instance.Get<VirtualKeyControl>().FreezePublicCDKey(strid, cdTime, strSkillid);
        }
    }

    //停止回城术
    public void StopReturnTripSkill()
    {
        // Does nothing when no ChangeSkillFreezeUI freeze control exists.
        ChangeSkillFreezeUI freezeUI = Instance.Get<VirtualKeyControl>().GetFreezeControl<ChangeSkillFreezeUI>();
        if(freezeUI != null)
        {
            freezeUI.StopReturnTrip();
        }
    }

    /// <summary>
    /// With 0, GetbPublicCD reports 0 and the public-cooldown gates in the cast methods pass.
    /// </summary>
    public void ClearPublicCD()
    {
        mPublicCD = 0;
    }

    /// <summary>
    /// How SetPrePos applies the displacement point: MoveNormal takes it, MoveNone keeps the role,
    /// and ArrowMove derives the point from the mirrored indicator and leaves the position
    /// unchanged.
    /// </summary>
    public enum PreSkillMoveType
    {
        MoveNormal = 0,
        MoveNone = 1,
        ArrowMove = 2,
    }

    /// <summary>
    /// Compared as ints with SkillInfo.sprintType in IsCanSprint.
    /// </summary>
    private enum SprintType
    {
        NPC = 0,
        ThirdPlayer = 1,
        both = 2,
    }
}

/*
 * Turns server skill-stage messages into client-side skill playback. HandingSkillMessage reads a
 * stage type from slot 2 of the VarList and passes the next read position to a per-stage handler,
 * and each handler keeps advancing that same index. A static dictionary keyed by cast uid holds
 * one CastSkillInfo per cast. The begin stage adds the record; lead, effect, break, finish and
 * locate messages carry only the uid and look the record up, and several of them remove it. Effect
 * events produce damage numbers, hit reactions and visual effects. The remaining helpers compute
 * displacement and candidate positions and send locate requests back through
 * GameCommand.SendCustom.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Text;
using UnityEngine;
using SysUtils;

public class MessageHandSkills
{
    /// <summary>
    /// Per-cast record built by StageBeginHandle and stored under Uid. Later stage messages carry
    /// only the uid, so the skill ID, caster and target data are recovered from this record.
    /// </summary>
    public class CastSkillInfo
    {
        public long Uid = 0;
        public string SkillID = string.Empty;
        public int Level = 0;
        public ObjectID StrIdent = ObjectID.zero;
        public Vector3 Pos = Vector3.one;
        public float Deg = 0f;
        /// <summary>
        /// Set only for the local player's casts, in StageLeadHandle. StageBreakHandle breaks the
        /// progress display only when this or PerpareTime is above 0.
        /// </summary>
        public int LeadTime = 0;
        public int PerpareTime = 0;
        /// <summary>
        /// Sprint flag unpacked from the begin packet's param. The skill is played in sprint mode
        /// only when it equals exactly 1.
        /// </summary>
        public int iSprint = 0;
        /// <summary>
        /// Written by StageTargetPosition with a sampled terrain height, and by Effect_Hits with y
        /// left at 0. RandomMultiAttack reads it as the centre for its multi-hit playback.
        /// </summary>
        public Vector3 TarPos = Vector3.one;
        /// <summary>
        /// Filled by RequestTargetPos. LocateObject falls back to the skill's configured Effect
        /// when this is still empty.
        /// </summary>
        public string EffectID = string.Empty;
    }

    /// <summary>
    /// FindTarget3 sends its x and z as the destination for teleport, in-front and back-front
    /// displacements. It starts as Vector3.one.
    /// </summary>
    public static Vector3 DistPos = Vector3.one;
    /// <summary>
    /// Shared table of casts that are still open. AddCastSkillInfo keeps the first record for a
    /// uid, so a repeated begin for the same uid does not replace the stored data.
    /// </summary>
    private static Dictionary<long, CastSkillInfo> mCastSkillDic = new Dictionary<long, CastSkillInfo>();
    /// <summary>
    /// Scratch buffer that GetEightWayLocation overwrites and returns on every call. Any array a
    /// caller received is changed by the next call, and ArrSoft and arrrandom reorder it in place.
    /// </summary>
    static Vector3[] ListPos = new Vector3[8];

    /// <summary>
    /// Linear scan over open casts. It returns the key of the first record, in dictionary
    /// enumeration order, whose skill ID and caster both match, or -1 when none match.
    /// </summary>
    public static long GetSkillUid(string skillID, ObjectID strIdent)
    {
        foreach (KeyValuePair<long, CastSkillInfo> ret in mCastSkillDic)
        {
            if (ret.Value.SkillID == skillID && ret.Value.StrIdent == strIdent)
            {
                return ret.Key;
            }
        }
        return -1;
    }

    public static void Log(string s, bool Tip = true)
    {
        if (Tip)
        {
        }
    }

    /// <summary>
    /// Any exception thrown while decoding or handling is caught and logged, so a malformed message
    /// stops only its own processing.
    /// </summary>
    public static void HandingSkillMessage(VarList args)
    {
        try
        {
            UtilTools.PrintVarlist("[技能]",args);
            // Slots before 2 are not read here. Slot 2 holds the stage type, and each handler
            // starts reading at slot 3.
            int nLoopIndex = 2;
            SkillDefine.ESkillStageType stageType = (SkillDefine.ESkillStageType)args.GetInt(nLoopIndex++);
            switch (stageType)
            {
                case SkillDefine.ESkillStageType.SKILL_STAGE_TYPE_BEGIN:
                    StageBeginHandle(args, nLoopIndex);
                    break;
                case SkillDefine.ESkillStageType.SKILL_STAGE_TYPE_LEAD:
                    StageLeadHandle(args, nLoopIndex);
                    break;
                case SkillDefine.ESkillStageType.SKILL_STAGE_TYPE_PREPARE:
                    StagePrepareHandle(args, nLoopIndex);
                    break;
                case SkillDefine.ESkillStageType.SKILL_STAGE_TYPE_EFFECT:
                    StageEffectHandle(args, nLoopIndex);
                    break;
                // Reset-dest messages are ignored at this level. StageResetDestHandle is reached
                // from StageBeginHandle instead, using the target type packed into the begin
                // message.
                case SkillDefine.ESkillStageType.SKILL_STAGE_TYPE_RESET_DEST:
                    break;
                case SkillDefine.ESkillStageType.SKILL_STAGE_TYPE_BREAK:
                    StageBreakHandle(args, nLoopIndex);
                    break;
                case SkillDefine.ESkillStageType.SKILL_STAGE_TYPE_FINISH:
                    StageFinishHandle(args, nLoopIndex);
                    break;
                default:
                    LogSystem.LogWarning("no define type",stageType);
                    break;
            }
        }
        catch (Exception e)
        {
            LogSystem.LogError("HandingSkillMessage:", e.ToString());
        }
    }

    /// <summary>
    /// Begin-packet layout: a packed param int, the uid as int64, the skill ID string, the caster
    /// object, then fields that depend on the target type. The record is stored before any
    /// playback, so later stages can find it by uid.
    /// </summary>
    public static void StageBeginHandle(VarList args, int index)
    {

        CastSkillInfo info = new CastSkillInfo();
        uint byParam = (uint)args.GetInt(index++);
		sbyte byType = 0;
		sbyte byIndex = 0;
		sbyte byTargetType = 0;
		sbyte bySprint = 0;
		// SplitByte fills four signed bytes from the one param. byType chooses the target-type
		// handler and bySprint becomes info.iSprint.
		MathUtils.SplitByte(byParam, ref byType, ref bySprint, ref byIndex, ref byTargetType);
        int type = byType;
        info.iSprint = bySprint;
        info.Uid = args.GetInt64(index++);
        info.SkillID = args.GetString(index++);
        ObjectID strIdent = args.GetObject(index++);
        // A begin without a caster is dropped before any record is stored. Every later message for
        // that uid then finds nothing.
        if (strIdent.IsNull())
        {
            return;
        }
        info.StrIdent = strIdent;
       // The record is added before the Game check, so it exists even when the game client is
       // unavailable and the rest of this method returns early.
       AddCastSkillInfo(info);
        Game game = Instance.Get<Game>();
		if( game == null || game.mGameClient == null )
		{
			return ;
		}

        // The local player's own cast is not replayed from here. Only its uid is handed to
        // SkillProcessControl.
        if (game.mGameClient.IsPlayer(info.StrIdent))
        {
            SkillProcessControl process = Instance.Get<SkillProcessControl>();
            if (process != null)
            {
                process.Uid = info.Uid;
            }
        }
        else
        {
            // For other casters, index now points just past the caster object, at the target-type
            // fields that the reset-dest handlers read.
            StageResetDestHandle(args, index, type, info);
        }
    }

    public static void StageLeadHandle(VarList args, int index)
    {
        // Layout: uid, then the lead duration as an int.
        long uid = args.GetInt64(index++);
        int time = args.GetInt(index++);
        // Durations under 2000 are dropped before the record lookup. LeadTime then stays 0 and no
        // timer is started, for example for a value of 1500.
        if (time < 2000)
        {
            return;
        }
        Game game = Instance.Get<Game>();
		if( game == null || game.mGameClient == null )
		{
			return ;
		}
        CastSkillInfo info = GetCastSkill(uid);
        // Only the local player's casts store LeadTime and start the main-view skill timer.
        // Missing records and other casters reach the log call.
        if (info != null && game.mGameClient.IsPlayer(info.StrIdent))
        {
            info.LeadTime = time;
            PlayerMainViewPanel view = GUIManager.GetView<PlayerMainViewPanel>("PlayerMainViewPanel");
            if (view != null)
            {
                view.StartSkillTime(time);
            }
        }
        else
        {
            Log("没有找到技能信息:" + uid, true);
        }
    }

    public static void StagePrepareHandle(VarList args, int index)
    {
        
    }

   
    public static void StageEffectHandle(VarList args, int index)
    {
        // The packed param carries the event type in one byte and, for hit events, the stage
        // effect type in another. Both come from SplitByte.
        uint byParam = (uint)args.GetInt(index++);
		sbyte byEventType = 0;
		sbyte byIndex = 0;
		sbyte byHitType = 0;
		sbyte reseverd = 0;
		MathUtils.SplitByte(byParam, ref byEventType, ref byIndex, ref byHitType, ref reseverd);
		SkillDefine.ESkillEventType eventType = (SkillDefine.ESkillEventType)byEventType;
        switch (eventType)
        {
            // These three event types share one path: HandEffect reads uid and target next and
            // switches on byIndex cast to an effect type.
            case SkillDefine.ESkillEventType.SKILL_AFTER_PREPARE:
            case SkillDefine.ESkillEventType.SKILL_HIT_DAMAGE:
            case SkillDefine.ESkillEventType.SKILL_AFTER_HIT:
                HandEffect(args, index, (SkillDefine.ESkillStageEffectType)byIndex);
                break;
            case SkillDefine.ESkillEventType.SKILL_FINISH:
                // A SKILL_FINISH event reads the uid from the same index at which HandEffect would
                // read its uid.
                StageEffectFinishHandle(args, index);
                break;
            default:
                LogSystem.LogWarning("StageEffectHandle : ", eventType, " no define type");
                break;        
        }
    }

    public static void SkillCD(CastSkillInfo info)
    {
        if (info == null)
        {
            return;
        }
    }
    public static void StageResetDestHandle(VarList args, int index, int type, CastSkillInfo info)
    {
        // type is the byte taken from the begin packet's param. The three handled target types
        // each read their own fields starting at index.
        SkillDefine.ESkillStageTargetType targetType = (SkillDefine.ESkillStageTargetType)type;
        switch (targetType)
        {
            case SkillDefine.ESkillStageTargetType.SKILL_STAGE_TARGET_TYPE_NONE:
                StageTargetNone(args, index, info);
                break;
            case SkillDefine.ESkillStageTargetType.SKILL_STAGE_TARGET_TYPE_TARGET:
                StageTargetSingle(args, index, info);
                break;
            case SkillDefine.ESkillStageTargetType.SKILL_STAGE_TARGET_TYPE_MULTI_TARGET:
                break;
            case SkillDefine.ESkillStageTargetType.SKILL_STAGE_TARGET_TYPE_POSITION:
                StageTargetPosition(args, index, info);
                break;
            case SkillDefine.ESkillStageTargetType.SKILL_STAGE_TARGET_TYPE_MULTI_POSITION:
                break;
            default:
                LogSystem.LogWarning("StageResetDestHandle : ", targetType, " no define type");
                break;
        }
    }

    public static void StageBreakHandle(VarList args, int index)
    {
        // After the uid no further fields are read. All data comes from the stored record.
        long uid = args.GetInt64(index++);
        CastSkillInfo info = GetCastSkill(uid);
        if (info != null)
        {
            Game game = Instance.Get<Game>();
		    if( game == null || game.mGameClient == null )
		    {
			    // This return skips BreakSkill and DelCastSkillInfo as well, so the record stays
			    // in the table when the game client is unavailable.
			    return ;
		    }
            if (game.mGameClient.IsPlayer(info.StrIdent))
            {
                // The progress display is interrupted only if a lead or prepare time was recorded
                // for this cast.
                if (info.LeadTime > 0 || info.PerpareTime > 0)
                {
                    PlayerMainViewPanel view = GUIManager.GetView<PlayerMainViewPanel>("PlayerMainViewPanel");
                    if (view != null)
                    {
                        view.BreakSkillTime();
                    }
                }
                SkillProcessControl process = Instance.Get<SkillProcessControl>();
                if (process != null)
                {
                    process.BreakSkillProcess(info.SkillID);
                }
    
            }
            // Runs for every caster, not only the local player, once the Game check has passed.
            SkillControl control = Instance.Get<SkillControl>();
            if (control != null)
            {
                control.BreakSkill(info.SkillID, info.StrIdent, info.Level);
            }
            // The record is removed last, after every consumer above has read SkillID, StrIdent
            // and Level from it.
            DelCastSkillInfo(uid);
        }
        else
        {
            Log("not found skill:" + uid, true);
        }
    }
    
    public static void StageFinishHandle(VarList args, int index)
    {
        long uid = args.GetInt64(index++);
        CastSkillInfo info = GetCastSkill(uid);
        if (info != null)
        {
            // Records for SHI_FANG_SKILL are left alone here. StageEffectFinishHandle breaks and
            // removes them.
            if (info.SkillID.Equals(SkillDefine.SHI_FANG_SKILL) == false)
            {
                SkillControl control = Instance.Get<SkillControl>();
                // The record is removed only when GetDisplaceType returns 0. For other skills it
                // stays, and LocateObject removes it later.
                if (control != null && control.GetDisplaceType(info.SkillID) == 0)
                {
                    DelCastSkillInfo(uid);
                    if (Instance.Get<Game>().mGameClient.IsPlayer(info.StrIdent))
                    {
                        SkillInfo skillInfo = control.GetSkillInfo(info.SkillID);
                        if (skillInfo != null && string.IsNullOrEmpty(skillInfo.strEndSkill) == false)
                        {
                            // The follow-up skill is cast only when strEndSkill is set and
                            // FreezeUI.IsHavePassiveSkill accepts the skill. The process is ended
                            // and the public cooldown cleared before CastSkill runs.
                            if (FreezeUI.IsHavePassiveSkill(skillInfo))
                            {
                                SkillProcessControl process = Instance.Get<SkillProcessControl>();
                                process.EndSkill();
                                control.ClearPublicCD();
                                control.CastSkill(skillInfo.strEndSkill);
                            }
                        }

                    }
                }
            }  
        }
    }

    public static void StageEffectFinishHandle(VarList args, int index)
    {
        long uid = args.GetInt64(index++);
        CastSkillInfo info = GetCastSkill(uid);
        if (info != null)
        {
            // Only SHI_FANG_SKILL is broken and removed on an effect-finish event. For any other
            // skill the record is kept and only the log call runs.
            if (info.SkillID.Equals(SkillDefine.SHI_FANG_SKILL))
            {
                SkillControl control = Instance.Get<SkillControl>();
                if (control != null)
                {
                    control.BreakSkill(info.SkillID, info.StrIdent, info.Level);
                }
                DelCastSkillInfo(uid);
            }
            else
            {
                Log("unknow skill effect over:"+info.SkillID,true);
            }
        }
    }
    
    /// <summary>
    /// Reads a single float facing and applies it with RotaionY(…, true), then plays the skill with
    /// no target object and a zero position. Nothing happens if the caster or its movement unit is
    /// missing.
    /// </summary>
    public static void StageTargetNone(VarList args, int index, CastSkillInfo info)
    {
        float mLookAtDed = args.GetFloat(index++);
        string skillId = info.SkillID;
        CGameObject sObj = ObjectManager.FindObject(info.StrIdent);
        if (sObj != null && sObj.mDynamicUnit != null)
        {
            sObj.mDynamicUnit.RotaionY(mLookAtDed, true);
            CastSkill(sObj, skillId, ObjectID.zero,Vector3.zero, info.iSprint ==1 );
        }
    }

    public static void StageTargetSingle(VarList args, int index, CastSkillInfo info)
    {
        // Layout: the target object only. A null target ends the handler before the caster is
        // turned or the skill is played.
        ObjectID targetIdent = args.GetObject(index++);
        if (targetIdent.IsNull())
        {
            Log("StageTargetSingle objectID is null", true);
            return;
        }
        if (info != null)
        {
            CGameObject cObj = ObjectManager.FindObject(info.StrIdent);
            if (cObj != null && cObj.mDynamicUnit != null)
            {
                bool attackLook = true;
                // NPCs whose info sets AttackDontRotation keep their facing. Every other caster
                // turns toward the target.
                if (cObj is CNpcObject)
                {
                    CNpcObject npcObj = cObj as CNpcObject;
                    if (npcObj != null && npcObj.mNpcInfo != null)
                    {
                        if (npcObj.mNpcInfo.AttackDontRotation == true)
                            attackLook = false;
                    }
                }
                if (attackLook)
                {
                    CGameObject targetObj = ObjectManager.FindObject(targetIdent);
                    // Turning is skipped when the target lies within 0.1 of the caster in 2D.
                    // Unlike StageTargetPosition, the LookAt result is passed to RotaionY without
                    // a Deg2Rad conversion.
                    if (targetObj != null && cObj.mDynamicUnit != null && !MathUtils.Distance2DLessEqual(targetObj.Position, cObj.Position, 0.1f))
                    {
                        {
                            float lookat = cObj.mDynamicUnit.LookAt(targetObj.Position);
                            cObj.mDynamicUnit.RotaionY(lookat);
                        }
                    }
                }
                // The skill is played whether or not the caster turned, as long as the caster and
                // its movement unit exist.
                CastSkill(cObj, info.SkillID, targetIdent, Vector3.zero, info.iSprint == 1);
            }
        }
    }

    public static void StageTargetPosition(VarList args, int index, CastSkillInfo info)
    {
        // The packed param holds two shorts in tenths of a unit. For example, bx 1234 and bz -50
        // become x 123.4 and z -5.0 after the division below.
        uint byParam = (uint)args.GetInt(index++);
		short bx = 0;
		short bz = 0;
		MathUtils.SplitShort(byParam, ref bx, ref bz);
        // This facing value is not applied to the caster here. It is passed to CastSkill as
        // skillRotateY.
        float lookAtDed = args.GetFloat(index++);
        float dx = bx;
        float dz = bz;
        dx /= 10f;
        dz /= 10f;

        if (info != null)
        {
            Vector3 pos = Vector3.zero;
            pos.x = dx;
            pos.y = 0;
            pos.z = dz;

            // Height is sampled from the scene when one exists. Otherwise the target stays at y 0.
            if (GameSceneManager.scene != null)
            {
                float y = GameSceneManager.scene.SampleHeight(pos);
                pos.y = y;
            }

            info.TarPos = pos;
            CGameObject tObj = ObjectManager.FindObject(info.StrIdent);
            if (tObj != null)
            {
                if (tObj.mDynamicUnit != null)
                {
                    bool attackLook = true;
                    if (tObj is CNpcObject)
                    {
                        CNpcObject npcObj = tObj as CNpcObject;
                        if (npcObj != null && npcObj.mNpcInfo != null)
                        {
                            if (npcObj.mNpcInfo.AttackDontRotation == true)
                                attackLook = false;
                        }
                    }
                    if (attackLook)
                    {
                        // Turning is skipped when the target point is within 0.3 of the caster in
                        // 2D, a wider margin than the 0.1 used in StageTargetSingle.
                        if (tObj.mDynamicUnit != null && !MathUtils.Distance2DLessEqual(info.TarPos, tObj.Position, 0.3f))
                        {
                            float lookAt = tObj.mDynamicUnit.LookAt(info.TarPos);
                            // NPCs turn unless AttackDontRotation is set. Other objects turn only
                            // when the skill's AtkDistance is 0 or more. In both cases the LookAt
                            // result is converted with Deg2Rad.
                            if (tObj is CNpcObject)
                            {
                                CNpcObject temObj = tObj as CNpcObject;
                                if (temObj != null && temObj.mNpcInfo.AttackDontRotation == false)
                                {
                                    tObj.mDynamicUnit.RotaionY(lookAt * Mathf.Deg2Rad);
                                }
                            }
                            else
                            { 
                                SkillInfo tskiilInfo = Instance.Get<SkillControl>().GetSkillInfo(info.SkillID);
                                if(tskiilInfo.AtkDistance >= 0 )
                                {
                                    tObj.mDynamicUnit.RotaionY(lookAt * Mathf.Deg2Rad);
                                }
                            }
                        }
                    }
                }
                // Reached whenever the caster object exists, even when it has no movement unit and
                // no turn was made. The sampled target point and the packet facing are passed on.
                CastSkill(tObj, info.SkillID, ObjectID.zero, info.TarPos, info.iSprint == 1, lookAtDed);
            }
        }
    }
    
    /// <summary>
    /// Resolves the target ID to an object with FindObject and forwards everything to PlaySkill. A
    /// null player does nothing.
    /// </summary>
    public static void CastSkill(CGameObject player, string skillId, ObjectID target, Vector3 pos = new Vector3(), bool bSprint = false, float skillRotateY = 0f)
    {
        if (player != null)
        {
            CGameObject tObj = ObjectManager.FindObject(target);
            player.PlaySkill(skillId, tObj, pos, bSprint, skillRotateY);
        }
    }

    public static void HandEffect(VarList args, int index, SkillDefine.ESkillStageEffectType effectType)
    {
        // Every effect type starts with the uid and the affected object. Each Effect_ handler then
        // reads its own fields starting at the advanced index.
        long uid = args.GetInt64(index++);
        ObjectID ident = args.GetObject(index++);
        // Effect types not listed here fall through without reading any further fields.
        switch (effectType)
        {
            case SkillDefine.ESkillStageEffectType.eSkillStageEffectType_DecHP:
                Effect_DecHP(args, index, ident, uid);
                break;
            case SkillDefine.ESkillStageEffectType.eSkillStageEffectType_AddHP:
                Effect_AddHP(args, index, ident, uid);
	            break;
            case SkillDefine.ESkillStageEffectType.eSkillStageEffectType_BeHitAttack:
                Effect_BeHitAttack(args, index, ident, uid);
	            break;
            case SkillDefine.ESkillStageEffectType.eSkillStageEffectType_PlayEffect:
                Effect_PlayEffect(args, index, ident, uid);
                break;
            case SkillDefine.ESkillStageEffectType.eSkillStageEffectType_VA:
                Effect_VA(args, index, ident, uid);
                break;
            case SkillDefine.ESkillStageEffectType.eSkillStageEffectType_Miss:
                Effect_Miss(args, index, ident, uid);
                break;
            case SkillDefine.ESkillStageEffectType.eSkillStageEffectType_Gaint:
                Effect_Gaint(args, index, ident, uid);
                break;
            case SkillDefine.ESkillStageEffectType.eSkillStageEffectType_absorb:
                Effect_absorb(args, index, ident, uid);
                break;
            case SkillDefine.ESkillStageEffectType.eSkillStageEffectType_Hits:
                Effect_Hits(args, index, ident, uid);
                break;
        }
    }

    /// <summary>
    /// Layout after uid and target: an int value, then the source object. ident is the affected
    /// object and busterIdent the source, which PlayEffect receives as its first argument.
    /// </summary>
    public static void Effect_VA(VarList args,int index,ObjectID ident,long Uid)
    {
        string skillID = string.Empty;
        CastSkillInfo info = GetCastSkill(Uid);
        if (info != null)
        {
            skillID = info.SkillID;
        }
        int val = args.GetInt(index++);
        ObjectID busterIdent = args.GetObject(index++);
        if (busterIdent.IsNull())
        {
            return;
        }
        // VA is the only hit type in this file passed with isShake true. skillID stays empty when
        // the cast record is already gone.
        PlayEffect(busterIdent, ident, val.ToString() + string.Empty, skillID, SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_VA, true);
    }

    /// <summary>
    /// Decides whether hit numbers and name/HP bars are shown outside guild tower defense. The
    /// result is false when there is no local role or either object is missing. Otherwise it is
    /// true when either side is a role object or a god NPC, the attacker is the role's pet or a
    /// called NPC, or the victim is the role's convoy NPC.
    /// </summary>
    public static bool CheckDisplayHP(CGameObject cobj, CGameObject bobj)
    {
        if (ObjectManager.mRole == null)
            return false;
        if (cobj == null || bobj == null)
            return false;
        if (cobj is CRoleObject || bobj is CRoleObject)
        {
			return true;
        }

        if (cobj is CNpcObject || bobj is CNpcObject)
        {
            if (CNpcObject.bObjIsGod(cobj) || CNpcObject.bObjIsGod(bobj))
            {
                
                return true;
            }
        }

        if (CNpcObject.bIsPetAndOfRole(cobj)) //检测宠物
        {
            return true;
        }
        if (CNpcObject.bRoleConvoyNpc(bobj))  //检测护送NPC
        {
			
            return true;
        }

        //被玩家召唤的NPC
	    if ( CNpcObject.bIsCallNpc(cobj) )
	    {
			return true ;
	    }
		return false ;
    }
    /// <summary>
    /// strIdent is the attacker and bstrIdent the object that was hit. The hit object must exist,
    /// or nothing is shown and no damage effect plays.
    /// </summary>
    public static void PlayEffect(ObjectID strIdent, ObjectID bstrIdent, string hurt, string skillID, SkillDefine.EHIT_TYPE type , bool isShake)
    {
        CGameObject bobj = ObjectManager.FindObject(bstrIdent);
        if (bobj != null)
        {
            CGameObject cobj = ObjectManager.FindObject(strIdent); 
			Game game = Instance.Get<Game>();
			if( game == null || game.mGameClient == null )
			{
				return ;
			}

            SceneMode sceneMode = NationData.GetSceneMode();
            // In guild tower defense only NPC victims show the hit value, and names and HP bars
            // are not shown. CheckDisplayHP is not consulted in that mode.
            if ( sceneMode == SceneMode.GuildTowerDenfese)
            {
                if (bobj != null)
                {
                    if (bobj is CNpcObject)
                    {
                        bobj.DisplayInfo(hurt, type, isShake, CNpcObject.bObjIsPet(cobj), CNpcObject.bObjIsGod(cobj));
                    }
                }
            }
            else if (CheckDisplayHP(cobj, bobj))
            {
                if (cobj != null && sceneMode != SceneMode.GuildTowerDenfese)
                {
                    cobj.ShowObjName();
                    cobj.ShowObjHP();
                }
                if (bobj != null)
                {
                    if (sceneMode != SceneMode.GuildTowerDenfese)
                    {
                        bobj.ShowObjName();
                        bobj.ShowObjHP();
                    }
                    bobj.DisplayInfo(hurt, type, isShake, CNpcObject.bObjIsPet(cobj), CNpcObject.bObjIsGod(cobj));
                }
            }
			// World-boss NPCs return after the value display, so no damage effect or hit reaction
			// is played on them.
			CNpcObject temobj = CNpcObject.CObjAsCNpc(bobj) ;
			if( temobj != null && temobj.mNpcInfo.strScript.Equals("WorldBossNpc") == true )
			{
				return ;
			}


            // VA, AddHP, Gaint and Resist results show their value only. Miss, absorb, normal and
            // any other hit type go on to the damage effect.
            if (type != SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_VA &&
                    type != SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_ADDHP && 
                    type != SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_GAINT && type != SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_Resist)
            {
                SkillControl control = Instance.Get<SkillControl>();
                if (control == null)
                {
                    return;
                }
                SkillInfo info = control.GetSkillInfo(skillID);
                // The damage effect plays when the attacker is not the local player, when the
                // skill is not marked client-hit, or when the attacker is the role's pet. A local
                // player's client-hit skill does not play it here.
                if (!game.mGameClient.IsPlayer(strIdent) ||
                    (info != null && info.bIsClientHit == false) ||
                    ObjIsPetOfRole(cobj))
                {
                    bool isshack = false ;
                    // The sound flag for PlayDamageEffect is true only for the local player's own
                    // skills that are not client-hit.
                    if( game.mGameClient.IsPlayer(strIdent) && info != null && info.bIsClientHit == false )
                    {
                        isshack = true ;
                    }
                    PlayDamageEffect(bobj, strIdent, info,isshack);
                }
            }
        }
    }

    /// <summary>
    /// strIdent here is the caster taken from the cast record, so the skill's configured Effect
    /// plays on the caster with castTimes as its count.
    /// </summary>
    public static void PlayTimesHits(ObjectID strIdent, int castTimes, CastSkillInfo castSkillInfo)
    {
        if (strIdent.IsNull() || castSkillInfo == null)
        {
            return;
        }
        SkillInfo sInfo = Instance.Get<SkillControl>().GetSkillInfo(castSkillInfo.SkillID);
        if (sInfo == null)
        {
            return;
        }
        CGameObject bobj = ObjectManager.FindObject(strIdent);
        if (bobj == null)
        {
            return;
        }
        Instance.Get<PlayEffectContorl>().PlayServerBackEffect(sInfo.Effect, bobj, castTimes);
    }

    /// <summary>
    /// True only when the object is a pet NPC whose master identifier equals the local role's
    /// identifier.
    /// </summary>
    public static bool ObjIsPetOfRole(CGameObject cobj)
    {
        if (cobj == null || !(cobj is CNpcObject) || ObjectManager.mRole == null)
            return false;
        CNpcObject npcObj = cobj as CNpcObject;
        if (npcObj == null)
            return false;
        return npcObj.mbPetNpc && npcObj.mstrMaster.Equals(ObjectManager.mRole.mstrIdent);
    }

    /// <summary>
    /// Reads no fields of its own. The source comes from the cast record, and when the record is
    /// gone both the skill ID and the source stay at their empty and zero defaults.
    /// </summary>
    public static void Effect_Gaint(VarList args, int index, ObjectID ident, long Uid)
    {
        string skillID = string.Empty;
        ObjectID busterIdent = ObjectID.zero;
        CastSkillInfo info = GetCastSkill(Uid);
        if (info != null)
        {
            skillID = info.SkillID;
            busterIdent = info.StrIdent;
        }
       
        PlayEffect(busterIdent, ident, string.Empty, skillID, SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_GAINT, false);
    }

    public static void Effect_Dec_CD(VarList args, int index, ObjectID idents, long Uid)
    {
        
    }

    public static void Effect_absorb(VarList args, int index, ObjectID ident, long Uid)
    {
        // Layout: the source object only. No skill ID is passed on, so PlayEffect looks up a skill
        // with an empty ID.
        ObjectID busterIdent = args.GetObject(index++);
        PlayEffect(busterIdent, ident, string.Empty, string.Empty, SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_absorb, false);
    }

    public static void Effect_Hits(VarList args, int index, ObjectID idents, long Uid)
    {
        ObjectID strIdent = ObjectID.zero;
        CastSkillInfo info = GetCastSkill(Uid);
        if (info != null)
        {
            strIdent = info.StrIdent;
        }
        // Layout: a hit count, then x and z floats. The stored target keeps y at 0, and the fields
        // are read even when no record exists.
        int times = args.GetInt(index++);
        float targetX = args.GetFloat(index++);
        float targetZ = args.GetFloat(index++);
        Vector3 tarPos = Vector3.zero;
        tarPos.x = targetX;
        tarPos.z = targetZ;
        if (info != null)
        {
            info.TarPos = tarPos;
        }
        // PlayTimesHits returns without playing anything when info is null or the caster ID is
        // null.
        PlayTimesHits(strIdent, times, info);
    }

    public static void Effect_Miss(VarList args, int index, ObjectID ident, long Uid)
    {
        ObjectID busterIdent = args.GetObject(index++);
        // A miss is displayed with the text "0" and no skill ID.
        PlayEffect(busterIdent, ident, 0 + string.Empty, string.Empty, SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_MISS, false);
    }

    public static void Effect_DecHP(VarList args, int index, ObjectID ident, long Uid)
    {
        string skillID = string.Empty;
        CastSkillInfo info = GetCastSkill(Uid);
        if (info != null)
        {
            skillID = info.SkillID;
        }
        // Same layout as Effect_VA: an int value, then the source object. It differs in hit type
        // and in passing isShake false.
        int val = args.GetInt(index++);
        ObjectID busterIdent = args.GetObject(index++);
        if (busterIdent.IsNull())
        {
            return;
        }
        PlayEffect(busterIdent, ident, val.ToString() + string.Empty, skillID, SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_NORMAL, false);
    }

    /// <summary>
    /// A hit on a role object also calls BeDamage on the local role. The skill's damage effect at
    /// index plays only when info exists, and the hit reaction is attempted in every case.
    /// </summary>
    public static void PlayDamageEffect(CGameObject cObj, ObjectID strIdent, SkillInfo info ,bool soundFlag,int index = 0)
    {
        if (cObj is CRoleObject && ObjectManager.mRole != null)
        {
            ObjectManager.mRole.BeDamage();
        }
        
        if (info != null)
        {
            PlayEffectContorl effect = Instance.Get<PlayEffectContorl>();
            if (effect != null)
            {
                effect.PlayEffect(info.GetDamageEff(index), cObj, null, soundFlag);
            }
        }
        PlayDamageAction(cObj, strIdent, info);
    }

    public static void PlayDamageAction(CGameObject cObj, ObjectID strIdent,SkillInfo info)
    {
        if (cObj == null || cObj.mDynamicUnit == null)
        {
            return;
        }
        if (cObj is CNpcObject)
        {
            CNpcObject cNpc = cObj as CNpcObject;
            // NPCs of type 4 get no hit reaction or flash component at all.
            if (cNpc != null && cNpc.mNpcInfo != null && cNpc.mNpcInfo.iNpcType == 4)
            {
				return;
            }
        }

        string action = AnimationProxy.GetPlayingClipName(cObj.mAnimationProxy);
        if (cObj.FBX != null)
        {
            // An ObjectFlash component is attached once per model and reused on later hits.
            if (cObj.FBX.GetComponent<ObjectFlash>() == null)
            {
                cObj.FBX.AddComponent<ObjectFlash>();
            }
        }
        // A reaction plays only while the current clip is empty, standing or already a damage
        // clip, and only when the object is not moving.
        if (string.IsNullOrEmpty(action) || action.Equals(ActionName.AC_STAND) || action.Equals(ActionName.AC_DAMAGE))
        {
            if (cObj.mMoveState == false)
            {
                string damageStr = ActionName.AC_DAMAGE;
                if (info != null)
                {
                    // Skills aimed at a position keep the plain AC_DAMAGE name. Other skills pick
                    // a directional damage name from the attacker's side.
                    if (info.UseType != EnumUseType.Position)
                    {
                       damageStr = GetDamageStr(cObj, strIdent);
                    }
                }
                
                // When the name is empty, Random.Range(0, 4) yields 0 to 3. A roll of 0 leaves it
                // empty, and 1 to 3 appends that digit to AC_DAMAGE: a roll of 2 gives AC_DAMAGE +
                // "2".
                if (string.IsNullOrEmpty(damageStr))
                {
                    int i = UnityEngine.Random.Range(0, 4);
                    if (i != 0)
                    {
                        damageStr = ActionName.AC_DAMAGE + i;
                    }
                }
                cObj.DoAciton(damageStr);
            }
        }
    }

    /// <summary>
    /// Chooses a hit clip from the side the attacker stands on. An unknown attacker, a null
    /// attacker ID or a null victim returns AC_DAMAGE.
    /// </summary>
    public static string GetDamageStr(CGameObject bobj,ObjectID strIdent)
    {
        string action = ActionName.AC_DAMAGE;
        if (strIdent.IsNull() || bobj == null)
        {
            return action;
        }

        CGameObject cobj = ObjectManager.FindObject(strIdent);
        if (cobj != null)
        {
            Vector3 vectorAim = cobj.Position - bobj.Position;

            float iAngle = AngleBetweenForward2Vector(vectorAim,bobj);
            // The angle runs from 0 to 360 from the victim's forward direction. Angles from 45 up
            // to 135 give AC_DAMAGE3, from 135 to 225 (attacker behind) AC_DAMAGE1, and from 225
            // to 315 AC_DAMAGE2. The rest, including 0 to 45 and 315 to 360, give AC_DAMAGE.
            if (iAngle >= 45 && iAngle < 135)
            {
                action =  ActionName.AC_DAMAGE3;
            }
            else if (iAngle >= 135 && iAngle < 225)
            {
                action =  ActionName.AC_DAMAGE1;
            }
            else if (iAngle >= 225 && iAngle < 315)
            {
                action =  ActionName.AC_DAMAGE2;
            }
            else
            {
                action =  ActionName.AC_DAMAGE;
            }
        }
        return action;
    }

    

    //射击夹角
    public static float AngleBetweenForward2Vector(Vector3 vectorAim, CGameObject bobj)
    {
        // Without a visual transform the angle is 0, which GetDamageStr maps to AC_DAMAGE.
        if (bobj.mVisualTrans == null)
            return 0;
        vectorAim.y = 0;
        float angle = 0;
        // Vector3.Angle is unsigned, between 0 and 180, so the side is decided by the world-space
        // x of the aim vector. A 90° result gives 90 when x > 0 and 270 otherwise.
        if (vectorAim.x > 0)
        {
            angle = Vector3.Angle(bobj.Forward, vectorAim);
        }
        else
        {
            angle = 360 - Vector3.Angle(bobj.Forward, vectorAim);
        }
        return angle;
    }
    
    public static void Effect_AddHP(VarList args, int index, ObjectID ident, long Uid)
    {
        string skillID = string.Empty;
        CastSkillInfo info = GetCastSkill(Uid);
        // The heal value is read only when the record exists. The healer is the record's caster,
        // not a field of the message.
        if (info != null)
        {
            skillID = info.SkillID;
            int val = args.GetInt(index++);
            PlayEffect(info.StrIdent, ident, val.ToString() + string.Empty, skillID, SkillDefine.EHIT_TYPE.PHY_HIT_TYPE_ADDHP, false);
        }
    }

    public static void Effect_BeHitAttack(VarList args,int index, ObjectID ident, long Uid)
    {
        // Layout: one string holding two comma-separated parts. Only the second part is used, as
        // the effect ID: "k,fx" plays "fx". Any other number of parts ends the handler.
        string str = args.GetString(index++);
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        string[] sArr = str.Split(new char[] { ',' });
        if (sArr.Length != 2)
        {
            return;
        }
        string effect = sArr[1];

        CastSkillInfo info = GetCastSkill(Uid);
        if (info == null)
        {
            Log("没有找到信息: " + Uid, true);
            return;
        }
        CGameObject cObj = ObjectManager.FindObject(info.StrIdent);
        if (cObj == null)
        {
            Log("没有找到施放对象: " + info.StrIdent, true);
            return;
        }
        // The effect is played from the caster to the hit object. Both must be found, and the cast
        // record must still exist.
        CGameObject bObj = ObjectManager.FindObject(ident);
        if (bObj != null)
        {
            PlayEffectContorl effectContorl = Instance.Get<PlayEffectContorl>();
            if (effectContorl != null)
            {
                effectContorl.PlayEffect(effect, cObj, bObj, false);
            }
        }
        else
        {
            Log("not find obj" + ident, true);
        }
    }

    public static void Effect_PlayEffect(VarList args, int index, ObjectID ident, long Uid)
    {
        string str = args.GetString(index++);
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        string[] sArr = str.Split(new char[] { ',' });
        if (sArr.Length != 2)
        {
            return;
        }
        string type = sArr[0];
        string effect = sArr[1];

        // The first part selects the mode: "2" plays at listed positions, "1" plays on the object,
        // and "3" tweens between positions. Any other value does nothing. Modes 2 and 3 keep
        // reading args from index.
        if (type == "2")
        {
            PosAddEffect(effect, args, index);
        }
        else if (type == "1")
        {
            ObjAddEffect(effect, ident);
        }
        else if (type == "3")
        {
            TweenPosEffect(effect, args, index);
        }
    }

    /// <summary>
    /// Layout: a radius float, a play count int, a point count int, then one x,z float pair per
    /// point. A count of 0 or less plays nothing.
    /// </summary>
    private static void PosAddEffect(string effectID, VarList args, int index)
    {
        float radiu = args.GetFloat(index++);
        int playNum = args.GetInt(index++);
        int count = args.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            float x = args.GetFloat(index++);
            float z = args.GetFloat(index++);
            // The height falls back to 100, then to the local role's height. When a main scene
            // exists, the sampled terrain height at the point overrides both.
            float y = 100;
            if (ObjectManager.mRole != null)
            {
                y = ObjectManager.mRole.Position.y;
            }
            if (GameScene.mainScene != null)
            {
                Vector3 temPos = Vector3.zero;
                temPos.x = x;
                temPos.y = 0;
                temPos.z = z;
                y = GameScene.mainScene.SampleHeight(temPos);
            }
            EffectControl effect = Instance.Get<EffectControl>();
            if (effect != null)
            {
                Vector3 pos = Vector3.zero;
                pos.x = x;
                pos.y = y;
                pos.z = z;
                effect.PlayBossCircle(effectID, pos, radiu, playNum);
            }
        }
    }

    private static void ObjAddEffect(string effectID, ObjectID ident)
    {
        if (ident.IsNull())
        {
            return;
        }
        CGameObject target = ObjectManager.FindObject(ident);
        if (target != null)
        {
            PlayEffectContorl effect = Instance.Get<PlayEffectContorl>();
            if (effect != null)
            {
                effect.PlayEffect(effectID, target, null, false);
            }
        }
        else
        {
            Log("not find obj" + ident, true);
        }
    }

    /// <summary>
    /// Layout: from x,z floats, a count, then one to x,z pair per target. The start uses the local
    /// role's height, each target uses a sampled terrain height, and one tween plays per target.
    /// </summary>
    private static void TweenPosEffect(string eID, VarList args, int index)
    {
        if (GameScene.mainScene == null || ObjectManager.mRole == null)
        {
            return;
        }
        EffectControl effect = Instance.Get<EffectControl>();
        if (effect == null)
        {
            return;
        }
        Vector3 fromPos = Vector3.one;
        fromPos.x = args.GetFloat(index++);
        fromPos.z = args.GetFloat(index++);
        fromPos.y = ObjectManager.mRole.Position.y;
        int count = args.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            Vector3 toPos = Vector3.one;
            toPos.x = args.GetFloat(index++);
            toPos.z = args.GetFloat(index++);
            toPos.y = GameScene.mainScene.SampleHeight(toPos);
            effect.PlayEffectTweenPos(eID, fromPos, toPos);
        }
    }

    /// <summary>
    /// Returns false and leaves the table unchanged when the uid is already present, so the first
    /// record for a uid wins.
    /// </summary>
    public static bool AddCastSkillInfo(CastSkillInfo cInfo)
    {
        if (mCastSkillDic.ContainsKey(cInfo.Uid) == false)
        {
            mCastSkillDic.Add(cInfo.Uid, cInfo);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns whether a record was removed. A missing uid is not an error.
    /// </summary>
    public static bool DelCastSkillInfo(long uid)
    {
        if (mCastSkillDic.ContainsKey(uid))
        {
            mCastSkillDic.Remove(uid);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null for an unknown or already removed uid. Every handler checks for that before
    /// using the record.
    /// </summary>
    public static CastSkillInfo GetCastSkill(long uid)
    {
        CastSkillInfo cInfo = null;
        if (mCastSkillDic.TryGetValue(uid, out cInfo))
        {
            return cInfo;
        }
        return null;
    }

    /// <summary>
    /// Layout from slot 2: uid, an effect ID string, the object being displaced, then fields that
    /// depend on the displacement type. It does nothing unless the cast record and the object both
    /// exist.
    /// </summary>
    public static void RequestTargetPos(VarList args)
    {
        int nLoopIndex = 2;

        long Uid = args.GetInt64(nLoopIndex++);
        CastSkillInfo info = GetCastSkill(Uid);
        if (info == null)
        {
            Log("skill info is not find", true);
            return;
        }

        string effect = args.GetString(nLoopIndex++);
        ObjectID strIdent = args.GetObject(nLoopIndex++);
        if (strIdent.IsNull())
        {
            return;
        }
        CGameObject cObj = ObjectManager.FindObject(strIdent);
        if (cObj == null)
        {
            return;
        }
        // Stored before branching, so LocateObject can play this effect even when no locate
        // request is sent below.
        info.EffectID = effect;

        // Any object that is not the role object is handled by FindTarget2 whatever the
        // displacement type. Only the role object branches on the skill's displacement type.
        if (!(cObj is CRoleObject))
        {
            FindTarget2(cObj, info);
            return;
        }
        EnumDisplaceType dType = Instance.Get<SkillControl>().GetDisplaceType(info.SkillID);
        switch (dType)
        {
            case EnumDisplaceType.None:
                Log(info.EffectID + "不是位移技能", true);
                break;
            case EnumDisplaceType.Drag:
                FindTarget1(args.GetObject(nLoopIndex++), info);
                break;
            // Repel skills send no locate request from here.
            case EnumDisplaceType.Repel:
                break;
            case EnumDisplaceType.Teleport:
                FindTarget3(args, nLoopIndex, info);
                break;
			case EnumDisplaceType.InFront:
				FindTarget3(args, nLoopIndex, info);
				break;
			case EnumDisplaceType.BackFront:
				FindTarget3(args, nLoopIndex, info);
				break;
        }
    }

    /// <summary>
    /// Handles drag skills. It looks for a walkable spot on the eight-way ring of radius 2 around
    /// the caster, then reports that spot for the dragged object together with the dragged object's
    /// facing.
    /// </summary>
    private static void FindTarget1(ObjectID obj, CastSkillInfo info)
    {
        if (info == null)
        {
            return;
        }
        CGameObject cObj = ObjectManager.FindObject(info.StrIdent);
        CGameObject bObj = null;
        if (!obj.IsNull())
        {
            bObj = ObjectManager.FindObject(obj);
        }
        Vector3 pos;
        // Nothing is sent when the caster or the dragged object is missing, or when every ring
        // point fails the walk check.
        if (cObj != null && bObj != null && FindAvailablePos(cObj.Position, 1, out pos))
        {
            float deg = MathUtils.Rad3Deg(bObj.Rotation.eulerAngles.y);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SKILL_LOCATE_OBJECT, new object[] { info.Uid, info.SkillID, bObj.mstrIdent, pos.x, pos.z, deg });
        }
    }

    private static void FindTarget2(CGameObject bcObj, CastSkillInfo info)
    {
        if (info == null || bcObj == null)
        {
            return;
        }
		Game game = Instance.Get<Game>() ;
		if( game == null || game.mGameClient == null )
		{
			return ;
		}

        // A request is sent only when the cast's caster is the local player. NPCs report
        // mBeReachDist instead of mDestPos.
        if (game.mGameClient.IsPlayer(info.StrIdent))
        {
            CRoleObject mRole = ObjectManager.mRole;
            if (mRole != null && bcObj != null)
            {
                float deg = MathUtils.Rad3Deg(bcObj.Rotation.eulerAngles.y);
                Vector3 tPos = bcObj.mDestPos;
                if (bcObj is CNpcObject)
                {
                    CNpcObject npcObj = bcObj as CNpcObject;
                    tPos = npcObj.mBeReachDist;
                }
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SKILL_LOCATE_OBJECT, new object[] { info.Uid, info.SkillID, bcObj.mstrIdent, tPos.x, tPos.z, deg });
            }
        }
    }

    public static Vector3 GetRepelDist(float dist, CGameObject bcObj, CGameObject cObj)
    {
        if (cObj == null && bcObj == null)
        {
            return bcObj.Position;
        }
        // The result is dist further along the line from cObj through bcObj. With cObj at (0,0,0),
        // bcObj at (3,0,4) and dist 5, the unit direction is (0.6,0,0.8) and the result is
        // (6,0,8).
        Vector3 normal = bcObj.Position - cObj.Position;
        Vector3 endVal = normal.normalized * dist;
        Vector3 newForce = bcObj.Position + endVal; 
        return newForce;
    }

    private static void FindTarget3(VarList args, int index, CastSkillInfo info)
    {
        CGameObject cObj = ObjectManager.FindObject(info.StrIdent);
        if (cObj == null)
        {
            return;
        }
        SkillControl control = Instance.Get<SkillControl>();
        SkillInfo sInfo = null;
        if (control != null)
        {
            sInfo = control.GetSkillInfo(info.SkillID);
        }
        // The request is sent only when the skill data exists and its displacement type is
        // teleport, in-front or back-front. It reports the caster's facing and DistPos.
        if (sInfo != null)
        {
			if( sInfo.DisplaceType == EnumDisplaceType.Teleport || sInfo.DisplaceType == EnumDisplaceType.InFront 
					|| sInfo.DisplaceType == EnumDisplaceType.BackFront )
			{
                float deg = MathUtils.Rad3Deg(cObj.Rotation.eulerAngles.y);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SKILL_LOCATE_OBJECT, new object[] { info.Uid, info.SkillID, cObj.mstrIdent, DistPos.x, DistPos.z, deg });
			}
        }
    }

    public static void LocateObject(VarList args)
    {
        int nLoopIndex = 2;
        long Uid = args.GetInt64(nLoopIndex++);
        CastSkillInfo info = GetCastSkill(Uid);
        if (info != null)
        {
            // When RequestTargetPos stored no effect, the skill's configured Effect is used. The
            // sound flag is true only when the caster is the role object.
            if (string.IsNullOrEmpty(info.EffectID))
            {
                string skillID = info.SkillID;
                if (!string.IsNullOrEmpty(skillID))
                {
                    SkillInfo sInfo = Instance.Get<SkillControl>().GetSkillInfo(skillID);
                    if (sInfo != null)
                    {
                        info.EffectID = sInfo.Effect;
                    }
                }
            }
            if (!string.IsNullOrEmpty(info.EffectID))
            {
                CGameObject cObj = ObjectManager.FindObject(info.StrIdent);
                PlayEffectContorl effect = Instance.Get<PlayEffectContorl>();
                if (effect != null)
                {
                    effect.PlayEffect(info.EffectID, cObj, null, cObj is CRoleObject);
                }
            }
        }
        // The uid is removed even when no record or effect was found. This is where casts left
        // open by StageFinishHandle are closed.
        DelCastSkillInfo(Uid);
    }

    public static Vector3 GetDisplacePoint(CGameObject cObj, int distance)
    {
        // Steps distance units along the object's forward direction. From (10,0,5) facing (0,0,1)
        // with distance 3 the candidate is (10,0,8), which is returned as is if walkable at size
        // 1.
        if (cObj != null && GameScene.mainScene != null)
        {
            Vector3 normal = cObj.Forward * distance;
            Vector3 newForce = cObj.Position + normal;
            if (!GameScene.mainScene.IsValidForWalk(newForce,1))
            {
                Vector3 pos;
                if (FindAvailablePos(newForce,1, out pos))
                {
                    // When the point ahead is not walkable but a free neighbour exists, the
                    // found neighbour is returned instead. If no neighbour is found, or there is
                    // no scene, Vector3.one is returned.
                    return pos;
                }
            }
            else
            {
                return newForce;
            }
        }
        return Vector3.one;
    }
    public static void RandomMultiAttack(VarList args)
    {
        int nLoopIndex = 2;

        // Layout from slot 2: uid, a hurt type, an attacker count, then per attacker its object
        // followed by two ints, the hurt type and the hurt value.
        long Uid = args.GetInt64(nLoopIndex++);
        CastSkillInfo info = GetCastSkill(Uid);
        if (info == null)
        {
            return;
        }
        int hurttype = args.GetInt(nLoopIndex++);
        int attackerNum = args.GetInt(nLoopIndex++);
        List<WuYingJing.WuYingHurt> wuYingList = new List<WuYingJing.WuYingHurt>();
        for (int i = 0; i < attackerNum; i++)
        {
            ObjectID busterIdent = args.GetObject(nLoopIndex++);
            CGameObject bbobj = ObjectManager.FindObject(busterIdent);
            if (bbobj != null)
            {
                WuYingJing.WuYingHurt wHurt = new WuYingJing.WuYingHurt();
                wHurt.strIdent = info.StrIdent;
                wHurt.bObj = bbobj;
                wHurt.skillID = info.SkillID;
                wHurt.HurtType = args.GetInt(nLoopIndex++);
                wHurt.Hurt = args.GetInt(nLoopIndex++);
                wuYingList.Add(wHurt);
            }
            else
            {
                // When an attacker object is not found, its two ints are skipped so that the next
                // attacker's fields are read from the right slots.
                nLoopIndex += 2;
            }
        }
        PlayEffectContorl effect = Instance.Get<PlayEffectContorl>();
        if (effect != null)
        {
            // The hits are played around info.TarPos, so this relies on an earlier Effect_Hits or
            // position-target message having set it.
            effect.PlayWuYingJing(info.StrIdent, wuYingList, info.TarPos, hurttype);
        }
    }

    public static bool GetEightWayLocation(Vector3 tarPos, float raudio, out Vector3[] listPos)
    {
         
        if (ListPos.Length != 8)
        {
            listPos = null;
            return false;
        }
        
        // The four axis points come first, then the four diagonals. With tarPos at the origin and
        // raudio 2: (2,0,0), (0,0,2), (-2,0,0), (0,0,-2), (2,0,2), (-2,0,-2), (2,0,-2), (-2,0,2).
        // The diagonals lie 2√2 away.
        Vector3 pos = Vector3.zero;
        pos.x = tarPos.x + raudio;
        pos.y = tarPos.y;
        pos.z = tarPos.z;
        ListPos[0] = pos;

        pos.x = tarPos.x;
        pos.y = tarPos.y;
        pos.z = tarPos.z + raudio;
        ListPos[1] = pos;

        pos.x = tarPos.x - raudio;
        pos.y = tarPos.y;
        pos.z = tarPos.z;
        ListPos[2] = pos;

        pos.x = tarPos.x;
        pos.y = tarPos.y;
        pos.z = tarPos.z - raudio;
        ListPos[3] = pos;

        pos.x = tarPos.x + raudio;
        pos.y = tarPos.y;
        pos.z = tarPos.z + raudio;
        ListPos[4] = pos;

        pos.x = tarPos.x - raudio;
        pos.y = tarPos.y;
        pos.z = tarPos.z - raudio;
        ListPos[5] = pos;

        pos.x = tarPos.x + raudio;
        pos.y = tarPos.y;
        pos.z = tarPos.z - raudio;
        ListPos[6] = pos;

        pos.x = tarPos.x - raudio;
        pos.y = tarPos.y;
        pos.z = tarPos.z + raudio;
        ListPos[7] = pos;


        // The shared ListPos buffer is handed back itself rather than a new array.
        listPos = ListPos;
        return true;
    }

    /// <summary>
    /// 前往坐标8方向有效随机点，当前sortType为由近到远排序
    /// </summary>
    public static bool FindAvailablePos(Vector3 tarPos, int size, out Vector3 pos, int SortType = 1)
    {

        // SortType 1 orders the eight ring points of radius 2 from nearest to farthest from the
        // local role, and 2 shuffles them. Any other value keeps the fixed order, and the first
        // point that IsValidForWalk accepts at size is returned.
        pos = Vector3.zero;
        if (GameScene.mainScene == null)
        {
            return false;
        }

        Vector3[] listPos;
        if(!GetEightWayLocation(tarPos, 2.0f, out listPos))
        {
            return false;
        }
        if (SortType == 1)
        {
            ArrSoft(ref listPos);
        }
        else if(SortType == 2)
        {
            arrrandom(ref listPos);
        }
       

        for (int i = 0; i < listPos.Length; i++)
        {
            if (GameScene.mainScene.IsValidForWalk(listPos[i],size))
            {
                pos = listPos[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Bubble-sorts the points by distance to the local role, swapping the cached distances in
    /// parallel. Without a role the order is left unchanged.
    /// </summary>
    private static void ArrSoft(ref Vector3[] arr)
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        Vector3 tarpos = ObjectManager.mRole.Position;
        // Sized 8 to match the eight ring points this is called with.
        float[] temarr = new float[8];
        for (int i = 0; i < arr.Length; i++)
        {
            temarr[i] = Vector3.Distance(tarpos, arr[i]);
        }
       
        int left = 0, right = arr.Length - 1;
        bool swapped = true;
        while (swapped)
        {
            swapped = false;
            for (int i = left; i < right; i++)
            {
                if (temarr[i] > temarr[i + 1])
                {
                    float tmp = temarr[i];
                    temarr[i] = temarr[i + 1];
                    temarr[i + 1] = tmp;

                    Vector3 ventp = arr[i];
                    arr[i] = arr[i + 1];
                    arr[i + 1] = ventp;

                    swapped = true;
                }
                else
                {
                    if (!swapped)
                    {
                        // Until the first swap in a pass, left trails the scan by one. The next
                        // pass then restarts shortly before that swap instead of at index 0.
                        left = i == 0 ? 0 : i - 1;                          
                    }
                }
            }
        }
    }
    private static void arrrandom(ref Vector3[] arr)
    {
        // Each position is swapped with a random index anywhere in the array. The generator is
        // newly created on every call.
        System.Random random = new System.Random();
        int j = 0;
        Vector3 tempVec = Vector3.zero;
        for (int i = 0; i < arr.Length; i++)
        {
            j = random.Next(0, arr.Length);
            if (j != i)
            {
                tempVec = arr[i];
                arr[i] = arr[j];
                arr[j] = tempVec;
            }
        }
    }

    /// <summary>
    /// Moves the point distance units along the role's forward direction with collision checking
    /// turned off. It returns the tryMoveTarget left by TryMove, and returns true whenever the role
    /// and its unit exist.
    /// </summary>
    public static bool GetDisplacePoint(CRoleObject mRole, float distance, out Vector3 point)
    {
        if (mRole == null || mRole.mDynamicUnit == null)
        {
            point = Vector3.zero;
            return false;
        }
        Vector3 normal = mRole.Forward * distance;
        point = mRole.Position + normal;

        // The flag stays true after this call. The Vector3-target overload of GetDisplacePoint2
        // does not reset it.
        mRole.mDynamicUnit.dontComputeCollision = true;
        mRole.mDynamicUnit.TryMove(point);
        point = mRole.mDynamicUnit.tryMoveTarget;
        return true;
    }
    public static bool GetDisplacePoint(CRoleObject mRole,Vector3 destPos, out Vector3 point)
    {
        if (mRole == null || mRole.mDynamicUnit == null)
        {
            point = Vector3.zero;
            return false;
        }

        mRole.mDynamicUnit.dontComputeCollision = true;
        mRole.mDynamicUnit.TryMove(destPos);
        point = mRole.mDynamicUnit.tryMoveTarget;
        return true;
    }
    /// <summary>
    /// Same forward projection but with collision checking on. The return value is TryMove's change
    /// flag rather than a success flag.
    /// </summary>
    public static bool GetDisplacePoint2(CRoleObject mRole, float distance, out Vector3 point)
    {
        if (mRole == null || mRole.mDynamicUnit == null)
        {
            point = Vector3.zero;
            return false;
        }
        Vector3 normal = mRole.Forward * distance;
        point = mRole.Position + normal;
        mRole.mDynamicUnit.dontComputeCollision = false;
        bool change;
        point = mRole.mDynamicUnit.TryMove(point, out change, true);
        return change;
    }
    /// <summary>
    /// Does not set dontComputeCollision, so the move runs with whatever value earlier calls left
    /// on the unit.
    /// </summary>
    public static bool GetDisplacePoint2(CRoleObject mRole, Vector3 pos, out Vector3 point)
    {
        if (mRole == null || mRole.mDynamicUnit == null)
        {
            point = Vector3.zero;
            return false;
        }
        bool change;
        point = mRole.mDynamicUnit.TryMove(pos, out change, true);
        return change;
    }
    /// <summary>
    /// Moves toward pos but stops dis short of it. With the role at (0,0,0), pos (30,0,40) and dis
    /// 10, the 2D length is 50, tlength 40, idelay 800 and the target (24,0,32).
    /// </summary>
    public static bool GetDisplacePoint3(CRoleObject mRole, Vector3 pos,float dis, out Vector3 point,out int idelay)
    {
        point = Vector3.zero;
        idelay = 0;
        if (mRole == null || mRole.mDynamicUnit == null)
        {
            if (mRole != null)
            {
                point = mRole.Position;
            }
            return false;
        }

        Vector3 tnormal = (pos - mRole.Position).normalized;
        float length = MathUtils.Distance2D(mRole.Position,pos);
        float tlength = length - dis;
        // When the role is already within dis of pos, it stays put and the result is true with a
        // delay of 0.
        if (tlength <= 0)
        {
            point = mRole.Position;
            return true;
        }
        // The delay is tlength / 50 * 1000, rounded by Convert.ToInt32. A remaining 10 units gives
        // 200.
        idelay = Convert.ToInt32(tlength / 50.0f * 1000.0f);
        Vector3 destPos = tlength * tnormal + mRole.Position;

        bool change;
        point = mRole.mDynamicUnit.TryMove(destPos, out change,true);
        return change;
    }
    /// <summary>
    /// Projects atkDistance along the role's forward direction and tries the move. When TryMove
    /// reports a change, the point is pulled back one unit along forward. The result is always true
    /// for a valid role.
    /// </summary>
    public static bool GetNearDisplacePoint(CRoleObject mRole, float atkDistance, out Vector3 point)
    {
        if (mRole == null || mRole.mDynamicUnit == null)
        {
            point = Vector3.zero;
            return false;
        }
        Vector3 normal = mRole.Forward * atkDistance;
        Vector3 destPos = mRole.Position + normal;
        bool change;
        point = mRole.mDynamicUnit.TryMove(destPos, out change, true);
        if (change)
        {
            point = point - mRole.Forward;
        }
        return true;
    }
}

/*
 * Client-side behaviour for NPC game objects: static classifiers decide what kind of NPC an object
 * is from its config script string or numeric type, and instance overrides drive its collision,
 * sounds, names, born animation and effects over its lifetime. on_add_object sets collision flags,
 * may start boss music and register a safe area, then subscribes twelve property handlers that
 * keep fields such as mstrScript, mstrMaster, miBornState and miMapGridID in step with the
 * object's data properties. Activation runs from the BornState handler into OnActive, which for
 * trap NPCs continues into PlayTrapNpc. A model change during a born animation runs ModelChanged,
 * PlayAction, OnActionConfigReady, OnPlayCallBack and PlayDelayAction in that order. Timers are
 * keyed by mstrIdent plus a constant suffix so OnRemoveObjectBefore can tear them down per object
 * before the base removal, and OnRemoveObject then restores background music and clears mNpcInfo.
 */
using UnityEngine;
using System;
using SysUtils;

public class CNpcObject : CGameObject
{
    /// <summary>
    /// Explicit int values so the states can be compared directly with integer data.
    /// </summary>
    public enum NpcState : int
    {
        AI_STATE_BORN = 0,

        AI_STATE_PATROL = 1,

        AI_STATE_FIGHT = 2,

        AI_STATE_BACK = 3,

        AI_STATE_DIED = 4,

        AI_STATE_FOLLOW = 5,
    }

    /// <summary>
    /// Compared against the int field mNpcInfo.iNpcType by casting, so the numbers themselves
    /// matter; they run 0 to 6 and then jump to 202 to 207, 255, 256 and 301. AddObjName shows
    /// names for every type of 200 or more and, in GuildTowerDenfese mode, HP only below 200, so
    /// the side of 200 a new value lands on changes its display.
    /// </summary>
    public enum NpcType : int
    {
        NONE = 0,

        NOMAL = 1,

        Elite = 2,

        BOSS = 3,

        PET = 4,

        SceneNPC = 5,

        PetSceneNPC = 6,

        /// <summary>
        /// bIgnoreWeight returns true for this type.
        /// </summary>
        FightSceneBuff = 202,
        KingNPC = 203,

        FlowerSendNPC = 204,

        FlowerGetNPC = 205,

        Door1 = 255,

        Door2 = 256,

        /// <summary>
        /// bIgnoreWeight tests the literal 301 rather than this member, so renumbering this value
        /// would not change that check.
        /// </summary>
        WarWeapon = 301, // 攻城器械

        StatueNpc = 206,

        UnitStatueNpc = 207,
    }

    /// <summary>
    /// AddObjName hides the HP bar of a boss or elite whose Nation equals this value.
    /// </summary>
    private const int NPC_HASNOT_NATION = 99;

    /// <summary>
    /// The timer key suffixes are joined to mstrIdent so each NPC gets its own timer ids, which
    /// StopCreateNpcEffect and OnRemoveObjectBefore rebuild to destroy the right timers.
    /// </summary>
    private const string AnimationDelay = "AnimationDelayKey";
    /// <summary>
    /// Effect drawn from this NPC to its LinkMaster object; played when the link master is present
    /// and destroyed when either side goes away.
    /// </summary>
    private const string LINK_LINE_EFFECT_NAME = "PVE_006_1";
    private const string NPC_LIVE_TIME = "NpcLiveTimekey";
    private const string REVIVENPC_DEAD_EFFECT = "ReviveNpcDead";
    /// <summary>
    /// Static config for this NPC; most classifiers return false while it is null, and
    /// OnRemoveObject sets it back to null after the base removal.
    /// </summary>
    public ObjectInfo mNpcInfo = null;
    public Vector3 mBeReachDist = Vector3.zero;
    /// <summary>
    /// Filled from the Master property; compared with the player's role ident to decide ownership
    /// and pets.
    /// </summary>
    public ObjectID mstrMaster = ObjectID.zero;
    /// <summary>
    /// Keeps the last successfully read OwnSkills value; a failed query leaves the previous name in
    /// place.
    /// </summary>
    public string mstrSkillName = string.Empty;
    /// <summary>
    /// Together with bLoadingGVG this stops a second warning effect from being loaded while the
    /// first async load is still pending.
    /// </summary>
    private GameObject GVGTowerWarningObject = null;
    private bool bLoadingGVG = false;
    /// <summary>
    /// Set only by on_prop_Script_change, true exactly while the Script property reads PetNpc.
    /// </summary>
    public bool mbPetNpc = false;

    // 标示技能Npc只加载一次
    private bool bLoadedSkillNpc = false;
    /// <summary>
    /// Zero until a MapGridID arrives; OnRemoveObjectBefore turns custom collision off only when
    /// this is nonzero.
    /// </summary>
    private int miMapGridID = 0;

    // 不能攻击特效
    private GameObject moCantBeAtkEffect = null;

    //是否可以menActive
    private bool mbCanActive = false;


    /// <summary>
    /// Returns false for null or non-NPC objects, otherwise the cached mbPetNpc flag rather than
    /// re-reading the script.
    /// </summary>
    public static bool bObjIsPet(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null)
        {
            return false;
        }

        return cnpc.mbPetNpc;
    }

    /// <summary>
    /// Tests the live mstrScript field, not mNpcInfo.strScript, so the answer follows the Script
    /// property after it changes.
    /// </summary>
    public static bool bObjIsGod(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null)
        {
            return false;
        }

        if (cnpc.mstrScript == "LegendGodNpc")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when a role exists, the object is a pet, and its master ident equals the role's
    /// ident.
    /// </summary>
    public static bool bIsPetAndOfRole(CGameObject cobj)
    {
        if (ObjectManager.mRole == null)
        {
            return false;
        }

        if(CNpcObject.bObjIsPet(cobj))
        {
            CNpcObject cnpc = (cobj as CNpcObject);
            return cnpc.mstrMaster == ObjectManager.mRole.mstrIdent;
        }
        return false;
    }

    /// <summary>
    /// Like bObjIsGod, this reads the live mstrScript field.
    /// </summary>
    public static bool bIsCallNpc(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null)
        {
            return false;
        }

        if (cnpc.mstrScript == "CallNpc")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Goes through CObjAsCNpc, so an NPC without config gives false here, not true; any NPC with
    /// config whose script is not BattleNpc gives true.
    /// </summary>
    public static bool bIsNpcExcludeBatter(CGameObject cobj)
    {
        CNpcObject cnpc = CObjAsCNpc(cobj);
        if (cnpc!=null)
        {
            return cnpc.mNpcInfo.strScript != "BattleNpc";
        }

        return false;
    }

	/// <summary>
	/// Gives the same answer as bBattleNpc, both reading the config script through a null-guarded
	/// NPC.
	/// </summary>
	public static bool bIsBattleNpc(CGameObject cobj)
    {
		CNpcObject cnpc = CObjAsCNpc(cobj);
		if (cnpc!=null)
        {
		    return cnpc.mNpcInfo.strScript.Equals("BattleNpc");
        }

		return false;


    }
    /// <summary>
    /// Ownership is by master ident; a null NPC or missing role yields false.
    /// </summary>
    public static bool bNpcOfRole(CNpcObject cnpcobj)
    {
        if (ObjectManager.mRole == null || cnpcobj == null)
        {
            return false;
        }
        return cnpcobj.mstrMaster == ObjectManager.mRole.mstrIdent;
    }
    /// <summary>
    /// 返回true 则绕开npc走
    /// </summary>
    /// <param name="cnpcobj"></param>
    /// <returns></returns>
    public static bool bIgnoreWeight(CNpcObject cnpcobj)
    {
        if (cnpcobj == null)
        {
            return false;
        }

        // Ownership is tested before mNpcInfo, so a role-owned NPC counts even while it has no
        // config.
        if (bNpcOfRole(cnpcobj))
        {
            return true;
        }

        if (cnpcobj.mNpcInfo == null)
        {
            return false;
        }

        // Apart from role ownership, only FightSceneBuff and the 301 type make the caller route
        // around this NPC.
        if (cnpcobj.mNpcInfo.iNpcType == (int)CNpcObject.NpcType.FightSceneBuff)
        {
            return true;
        }

        if (cnpcobj.mNpcInfo.iNpcType == 301) // 攻城器械
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 是否陷阱
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bTrapNpc(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        // Reads the script from config, so a later Script property change does not alter the
        // result.
        return cnpc.mNpcInfo.strScript.Equals("TrapNpc");
    }

    /// <summary>
    /// 是否攻城战箭塔
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bGVGTower(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        return cnpc.mNpcInfo.strScript.Equals("GVGTurretNpc");
    }

    /// <summary>
    /// 是否巡逻NPC
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bobjIsPatrolNpc(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        return cnpc.mNpcInfo.iNpcType == (int)CNpcObject.NpcType.SceneNPC;
    }

    /// <summary>
    /// 将CGameObject转换成CNpcObject
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static CNpcObject CObjAsCNpc(CGameObject cobj)
    {
        // Shared cast used by several classifiers; it returns null not only for non-NPCs but also
        // for NPCs whose mNpcInfo is still null, so callers may read mNpcInfo without a further
        // check.
        if (cobj == null)
        {
            return null;
        }

        if (!(cobj is CNpcObject))
        {
            return null;
        }

        CNpcObject cnpc = (cobj as CNpcObject);

        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return null;
        }
        return cnpc;
    }


    /// <summary>
    /// 是否复活点
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bReviveNpc(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        // Two config scripts count as revive points; SetCantBeAtkEffect acts only on these.
        return cnpc.mNpcInfo.strScript == "GuideNationBattleAIReviveNpc" || cnpc.mNpcInfo.strScript == "ReviveNpc";
    }

    /// <summary>
    /// 是否护送Npc
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bConvoyNpc(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        return cnpc.mNpcInfo.strScript == "ConvoyNpc";
    }

    /// <summary>
    /// Only a convoy NPC whose ConvoyPlayer property matches the role's Name qualifies; the match
    /// is by name, not by ident.
    /// </summary>
    public static bool bRoleConvoyNpc(CGameObject cobj)
    {
        if (ObjectManager.mRole == null)
        {
            return false;
        }

        if (bConvoyNpc(cobj))
        {
            string convoyRole = string.Empty;
            if (cobj.mDataObject != null)
            {
                // When there is no data object the query is skipped and convoyRole keeps its
                // initial value.
                cobj.mDataObject.QueryPropStringW("ConvoyPlayer", ref convoyRole);
            }
            return ObjectManager.mRole.Name == convoyRole;
        }
        return false;
    }

    /// <summary>
    /// 是否Boss
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bCheckBoss(CGameObject cobj)
    {
        // The is-check already rules out non-NPCs, so the cast below cannot produce null.
        if (cobj == null || !(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc.mNpcInfo == null)
        {
            return false;
        }

        return cnpc.mNpcInfo.iNpcType == (int)CNpcObject.NpcType.BOSS;
    }

    /// <summary>
    /// 是否boss或者精英
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bBossOrElite(CGameObject cobj)
    {
        if (cobj == null || !(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        // True for both type 2 and type 3; other NPC types and missing config give false.
        return cnpc.mNpcInfo.iNpcType == (int)CNpcObject.NpcType.Elite || cnpc.mNpcInfo.iNpcType == (int)CNpcObject.NpcType.BOSS;
    }

    /// <summary>
    /// 是否世界BOSS
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bWorldBoss(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        // Config script match; unlike bCheckBoss this ignores the numeric type.
        return cnpc.mNpcInfo.strScript == "WorldBossNpc";
    }

    // 金猪
    public static bool bPigImmortal(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        // Matches the WorldBossNpc script, the same test bWorldBoss makes.
        return cnpc.mNpcInfo.strScript == "WorldBossNpc";
    }


    //酒缸
    public static bool bWineJar(CGameObject cobj)
    {
        if (cobj == null)
        {
            return false;
        }

        if (!(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        // Config script match on DrinkNpc.
        return cnpc.mNpcInfo.strScript == "DrinkNpc";
    }

    /// <summary>
    /// 是否Battle Npc
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bBattleNpc(CGameObject cobj)
    {
        if (cobj == null || !(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        return cnpc.mNpcInfo.strScript == "BattleNpc";
    }

    /// <summary>
    /// 是否实力NPC
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bKingNpc(CGameObject cobj)
    {
        if (cobj == null || !(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        // Numeric type check against KingNPC (203).
        return cnpc.mNpcInfo.iNpcType == (int)CNpcObject.NpcType.KingNPC;
    }

    /// <summary>
    /// 是否公会雕像NPC
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bGuildStatueNpc(CGameObject cobj)
    {
        if (cobj == null || !(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        return cnpc.mNpcInfo.iNpcType == (int)CNpcObject.NpcType.StatueNpc;
    }

    /// <summary>
    /// 是否跨服战队雕像NPC
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool bCrossServerFightStatueNpc(CGameObject cobj)
    {
        if (cobj == null || !(cobj is CNpcObject))
        {
            return false;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return false;
        }

        return cnpc.mNpcInfo.iNpcType == (int)CNpcObject.NpcType.UnitStatueNpc;
    }

    /// <summary>
    /// 鲜花赠送NPC,鲜花领取NPC
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static CNpcObject.NpcType bFlowerNpc(CGameObject cobj)
    {
        // Returns the matching flower type instead of a bool, and NONE for non-NPCs, NPCs without
        // config and every other type.
        if (cobj == null || !(cobj is CNpcObject))
        {
            return CNpcObject.NpcType.NONE;
        }

        CNpcObject cnpc = (cobj as CNpcObject);
        if (cnpc == null || cnpc.mNpcInfo == null)
        {
            return CNpcObject.NpcType.NONE;
        }

        if (cnpc.mNpcInfo.iNpcType == (int)CNpcObject.NpcType.FlowerSendNPC)
        {
            return CNpcObject.NpcType.FlowerSendNPC;
        }

        if (cnpc.mNpcInfo.iNpcType == (int)CNpcObject.NpcType.FlowerGetNPC)
        {
            return CNpcObject.NpcType.FlowerGetNPC;
        }
        return CNpcObject.NpcType.NONE;
    }

    /// <summary>
    /// 是否押送Npc
    /// </summary>
    /// <param name="cobj"></param>
    /// <returns></returns>
    public static bool IsHostageNpc(CGameObject cobj)
    {
        // CObjAsCNpc guarantees mNpcInfo is present when the comparison runs.
        CNpcObject cnpc = CObjAsCNpc(cobj);
        if (cnpc!=null)
        {
            return cnpc.mNpcInfo.strScript == "HostageNpc";
        }

        return false;      
    }

    /// <summary>
    /// Null config means the NPC is not created immediately.
    /// </summary>
    private bool NeedImmediaterCreate(ObjectInfo NpcInfo)
    {
        if (NpcInfo == null)
        {
            return false;
        }

        return NpcInfo.bImmediatelyCreate;
    }

    /// <summary>
    /// Entry point when the NPC joins the scene; ordering here matters because later steps rely on
    /// the base having run.
    /// </summary>
    public override void on_add_object()
    {
        // Computed before the base call so the flag is already set while base.on_add_object runs;
        // a convoy NPC escorted by the player's role is created immediately even if its config
        // says otherwise.
        bImmediatelyCreate = NeedImmediaterCreate(mNpcInfo) || bRoleConvoyNpc(this);

        base.on_add_object();

        // Handlers are registered after the base call; each one is named after the property it
        // watches.
        RegistPropChange("Script", on_prop_Script_change, true);
        RegistPropChange("Master", on_prop_Master_change, true);
        RegistPropChange("OwnSkills", on_prop_OwnSkills_change, true);
        RegistPropChange("BornState", on_prop_BornState_change, true);
        RegistPropChange("Nation", on_prop_Nation_change2, true);
        RegistPropChange("Dead", on_prop_Dead_change2, true);
        RegistPropChange("MapGridID", on_prop_MapGridID_change, true);
        RegistPropChange("CantBeAttack", on_prop_CantBeAttack_change2, true);
        RegistPropChange("ConvoyPlayer", on_prop_ConvoyPlayer_change, true);
        RegistPropChange("RangeState", on_prop_RangeState_change, true);
        RegistPropChange("ChangeSkin", on_prop_ChangeSkin_change, true);  // 变身
        RegistPropChange("LinkMaster", on_prop_LinkMaster_change, true);


        if (mNpcInfo != null)
        {
            if (mDynamicUnit != null)
            {
                // Ordinary NPCs neither block movement nor compute collision; bosses and elites
                // also skip computing collision but act as colliders, except in GuildTowerDenfese
                // mode where they are made non-colliding as well.
                if (mNpcInfo.iNpcType != (int)CNpcObject.NpcType.BOSS&&mNpcInfo.iNpcType != (int)CNpcObject.NpcType.Elite)
                {
                    mDynamicUnit.isCollider = false;
                    mDynamicUnit.dontComputeCollision = true;
                }
                else
                {
                    mDynamicUnit.dontComputeCollision = true;
                    SceneMode scenemode = NationData.GetSceneMode();
                    if(scenemode == SceneMode.GuildTowerDenfese)
                    {
                        mDynamicUnit.isCollider = false;
                    }
                    else
                    {
                        mDynamicUnit.isCollider = true;
                    }

                }
                // Movement changes from the dynamic unit are routed into the MoveState override,
                // which can suppress them during born or hit animations.
                mDynamicUnit.moveListener = new DynamicUnit.MoveListener(MoveState);
            }

            if (mNpcInfo.iNpcType == (int)CNpcObject.NpcType.BOSS || mNpcInfo.iNpcType == (int)CNpcObject.NpcType.Elite)
            {
                if (mNpcInfo.strBossbgSound != null && mNpcInfo.strBossbgSound.Length > 0)
                {
                    // Random.Range on ints excludes the upper bound, so with three sounds the
                    // index is 0, 1 or 2.
                    int index = UnityEngine.Random.Range(0, mNpcInfo.strBossbgSound.Length);
                    string SoundName = mNpcInfo.strBossbgSound[index];
                    Instance.Get<SoundControl>().PlayMusicBg(SoundName);
                }
            }
        }

        if (mNpcInfo != null)
        {
            // A SafeAreaNpc registers a circle on the role keyed by mstrIdent;
            // OnRemoveObjectBefore removes it under the same key.
            if (mNpcInfo.strScript.Equals("SafeAreaNpc") && ObjectManager.mRole != null)
            {
                Vector2 centerpos = Vector2.zero;
                centerpos.x = mDestPos.x;
                centerpos.y = mDestPos.z;
                // The centre uses the x and z of mDestPos; for a destination of (10, 0, 5) and
                // iSpringRange 8 the circle has centre (10, 5) and radius 8.
                Cricle2D safeArea = new Cricle2D(centerpos, mNpcInfo.iSpringRange);
                ObjectManager.mRole.AddSafeArea(mstrIdent, safeArea);
            }
        }
    }

    /// <summary>
    /// Plays the configured NPC sound on the visual when flag is true and stops it when false,
    /// after the base state change; missing sound, visual or sound control skips this.
    /// </summary>
    protected override void CreateState(bool flag)
    {
        base.CreateState(flag);

        if (mNpcInfo == null || string.IsNullOrEmpty(mNpcInfo.strSound))
        {
            return;
        }

        if (mVisualTrans == null)
        {
            return;
        }

        if (mSoundControl == null)
        {
            return;
        }

        if (flag)
        {
            mSoundControl.PlayObjectAudio(mVisualTrans.gameObject, mNpcInfo.strSound);
        }
        else
        {
            mSoundControl.StopObjectAudio(mVisualTrans.gameObject, mNpcInfo.strSound);
        }

    }

    /// <summary>
    /// Decides whether the name and HP bar are shown; it is re-run when Nation changes.
    /// </summary>
    protected override void AddObjName()
    {
        CRoleObject role = ObjectManager.mRole;
        if (role == null || mNpcInfo == null)
        {
            return;
        }

        SceneMode scenemode = NationData.GetSceneMode();
        // In GuildTowerDenfese mode every NPC shows its name, only types below 200 show HP, and
        // the normal rules below are skipped.
        if (scenemode == SceneMode.GuildTowerDenfese)
        {
            ShowObjName();

            if(mNpcInfo.iNpcType < 200)
            {
                ShowObjHP();
            }

            return;
        }

        // Outside that mode the name appears for assembled models, scene NPC types, types of 200
        // or more, NPCs of the role's nation and god NPCs.
        if (AssemblerControl.IsAssmbler((int)miType, mDataObject) ||
            mNpcInfo.iNpcType == (int)CNpcObject.NpcType.SceneNPC ||
            mNpcInfo.iNpcType == (int)CNpcObject.NpcType.PetSceneNPC ||
            mNpcInfo.iNpcType >= 200 ||
            Nation == role.Nation ||
            CNpcObject.bObjIsGod(this))
        {
            ShowObjName();
        }


        // Bosses and elites always show a name, even of another nation, so a same-nation boss
        // calls ShowObjName twice; a boss of nation 3 reaches only this block and shows both name
        // and HP.
        if (mNpcInfo.iNpcType == (int)CNpcObject.NpcType.BOSS || mNpcInfo.iNpcType == (int)CNpcObject.NpcType.Elite)
        {
            ShowObjName();

            if (Nation != NPC_HASNOT_NATION)
            {
                ShowObjHP();
            }
        }

    }

    /// <summary>
    /// Returns before recording the flag when there is no visual, so mbCanActive keeps its previous
    /// value in that case.
    /// </summary>
    protected override void OnActive(bool flag)
    {
        if (mVisualTrans == null)
        {
            return;
        }

        mbCanActive = flag;


        // Trap NPCs never call the base activation here; PlayTrapNpc does it once when a model
        // resource exists.
        bool bTrap = CNpcObject.bTrapNpc(this);
        if (mbCanActive)
        {
            if (bTrap)
            {
                PlayTrapNpc();
                if (mDynamicUnit != null)
                {
                    // Trap NPCs get a culling distance of 18 on their dynamic unit.
                    mDynamicUnit.SetCullingDistance(18f);
                }
            }
            else if (miBornState == 1)
            {
                // While the born state is 1, base activation happens only for the
                // APPEAR_ACTION_EFFECT, APPEAR_ACTION and DISAPPEAR modes; other modes such as
                // APPEAR_EFFECT are not activated here.
                if (mNpcInfo != null)
                {
                    //显示的级别，出生动作效果，出生动作，消失
                    if (mNpcInfo.aAppear == AppearState.APPEAR_ACTION_EFFECT || mNpcInfo.aAppear == AppearState.APPEAR_ACTION || mNpcInfo.aAppear == AppearState.DISAPPEAR)
                    {
                        base.OnActive(flag);
                    }
                }
            }
            else
            {
                base.OnActive(flag);
            }

            // These three effects are refreshed on every activation, whatever branch ran above.
            SetCantBeAtkEffect();
            SetGVGTowerWaringEffect();
            SetHostageNpcEffect();
        }
        else
        {
            // Deactivation goes straight to the base with no NPC-specific handling.
            base.OnActive(flag);
        }
    }

    /// <summary>
    /// Runs at most once per NPC, either from OnActive or from the Master handler.
    /// </summary>
    private void PlayTrapNpc()
    {
        // Calls from on_prop_Master_change before activation do nothing, so the trap is not built
        // until the NPC is active.
        if (!mbCanActive)
        {
            return;
        }

        // Set at the end even when mNpcInfo is null, so a failed first attempt is not retried.
        if (bLoadedSkillNpc)
        {
            return;
        }

        bool bIgnore = CNpcObject.bIgnoreWeight(this);
        if (mNpcInfo != null)
        {
            // 启动NPC存活defaultTime
            if (mNpcInfo.fNPCLiveTime > 0.1f)
            {
                // Live times of 0.1 seconds or less start no timer; otherwise StopCreateNpcEffect
                // runs when the time is up.
                TimerManager.AddTimer(string.Concat(mstrIdent, NPC_LIVE_TIME), mNpcInfo.fNPCLiveTime, StopCreateNpcEffect);
            }

            // 根据设置的属性来改变资源
            mDataObject.QueryPropString("Resource", ref mstrModel);

            // 如果没有资源，则显示特效
            if (string.IsNullOrEmpty(mstrModel))
            {
                // An empty Resource property means the trap is shown as an effect instead of a
                // model.
                Instance.Get<EffectControl>().PlayNpcEffect(mNpcInfo.strID, this, bIgnore, mstrIdent);
            }
            else
            {
                // With a model resource the base activation runs here, since OnActive skips it for
                // traps.
                base.OnActive(true);
            }
        }

        bLoadedSkillNpc = true;
    }

    /// <summary>
    /// Destroys this NPC's live-time timer and the two per-object timers keyed with the YunShi
    /// suffixes; also called during removal.
    /// </summary>
    private void StopCreateNpcEffect()
    {
        string timerId = string.Concat(mstrIdent, NPC_LIVE_TIME);
        TimerManager.DestroyTimer(timerId);

        // 如果是结晶体则再销毁预警
        string yunshikey = string.Concat(mstrIdent, "NpcYunShiEffectKey");
        TimerManager.DestroyTimer(yunshikey);

        string yunshishakekey = string.Concat(mstrIdent, "NpcYunShiShakeEffectKey");
        TimerManager.DestroyTimer(yunshishakekey);

        // 需采用中断方式采用震屏
        if (CNpcObject.bNpcOfRole(this) && Camera.main != null)
        {
            // For the role's own NPC, the main camera's control is put into interruption mode.
            FirstPersonCameraControl camera = Camera.main.GetComponent<FirstPersonCameraControl>();
            camera.mbInterruption = true;
        }
    }

    /// <summary>
    /// The new move state is recorded before any early return, so it is kept even when the
    /// animation change is suppressed.
    /// </summary>
    protected override void MoveState(bool flag)
    {
        mMoveState = flag;

        string strName = AnimationProxy.GetPlayingAnimationName(mAnimationProxy);

        // 如果正在播放的出生动作，则不做其它动作
        if (strName == ActionName.APPEAR1 || strName == ActionName.APPEAR)
        {
            // An appear animation in progress blocks the move animation.
            return;
        }

        // 当前处于受击的状态，在播放受击40%以前不可以做其它的动作
        if (strName == ActionName.AC_DAMAGE &&
            Instance.Get<ActionControl>().GetNormalized(mAnimationProxy, ActionName.AC_DAMAGE) <= 0.4f)
        {
            // A hit animation blocks movement until 40 percent of it has played: at 0.3 normalized
            // time the call is ignored, at 0.5 it reaches the base.
            return;
        }
        base.MoveState(flag);
    }

    public override void OnObjectProperty()
    {
        base.OnObjectProperty();
    }


    /// <summary>
    /// Applies only to revive NPCs; other NPCs leave the effect untouched.
    /// </summary>
    private void SetCantBeAtkEffect()
    {
        if (!CNpcObject.bReviveNpc(this))
        {
            return;
        }

        // Refreshes mCantBeAttack from the data object before the CantBeAttack test below.
        mDataObject.QueryPropInt("CantBeAttack", ref mCantBeAttack);

        // 当可被攻击
        if (!CantBeAttack)
        {
            // No new effect is requested while one is already held or while there is no visual to
            // attach it to.
            if (moCantBeAtkEffect != null)
            {
                return;
            }

            if (mVisualTrans == null)
            {
                return;
            }

            if (mEffectControl!=null)
            {
                // The effect id comes from game config; a missing entry logs a warning and adds
                // nothing.
                string viveCantBeAttackKey = GameConfigManager.GetConfigDataById("ReviveNpcCantBeAttackEffect");
                if (string.IsNullOrEmpty(viveCantBeAttackKey))
                {
                    LogSystem.LogWarning(new object[] { ToString(), " ReviveNpcCantBeAttackEffect is NULL in GameConfig.XML" });
                    return;
                }
                // The key is passed through as the callback's second argument so the loaded effect
                // can be registered under it.
                mEffectControl.PlayBuffEffect(viveCantBeAttackKey, this, CantBeAtEffectLoadComplete, viveCantBeAttackKey);
            }
        }
        else
        {
            // 获取配置的特效名称
            string viveCantBeAttackKey = GameConfigManager.GetConfigDataById("ReviveNpcCantBeAttackEffect");
            if (string.IsNullOrEmpty(viveCantBeAttackKey))
            {
                LogSystem.LogWarning(new object[] { ToString(), " ReviveNpcCantBeAttackEffect is NULL in GameConfig.XML" });
                return;
            }

            // The other branch removes the effect registered under the same config key and
            // destroys it.
            GameObject effectgo = mEffectControl.RemoveEffectGo(this, viveCantBeAttackKey);
            EffectControl.DestroyEffect(effectgo, true);
        }
    }

    /// <summary>
    /// Load callback for the effect above; args[0] is the instance and args[1], when present, the
    /// key.
    /// </summary>
    public void CantBeAtEffectLoadComplete(VarStore args)
    {
        // If an effect is already held, the newly loaded duplicate is destroyed instead of kept.
        if (moCantBeAtkEffect != null)
        {
            EffectControl.DestroyEffect(args[0] as GameObject, true);
            return;
        }

        moCantBeAtkEffect = args[0] as GameObject;
        // Only a two-argument callback registers the effect; with any other count it is destroyed.
        if (args.GetParamsCount() == 2)
        {
            string viveCantBeAttackKey = args[1].ToString();
            if (moCantBeAtkEffect!=null)
            {
                moCantBeAtkEffect.transform.localScale = Vector3.one;
                mEffectControl.AddEffectGo(this, viveCantBeAttackKey, moCantBeAtkEffect);
            }
        }
        else
        {
            EffectControl.DestroyEffect(moCantBeAtkEffect, true);
        }
    }

    /// <summary>
    /// Starts at most one async load of the siege tower warning effect, and only when the config
    /// names a weapon.
    /// </summary>
    private void SetGVGTowerWaringEffect()
    {
        if (CNpcObject.bGVGTower(this) &&
            GVGTowerWarningObject == null &&
            !bLoadingGVG &&
            mNpcInfo != null &&
            !string.IsNullOrEmpty(mNpcInfo.strWeapon))
        {
            bLoadingGVG = true;
            // The suffix depends on the camp: weapon name W loads W_1 when the tower's camp
            // relates to the role's camp as the same side, otherwise W_2.
            string effectname = mNpcInfo.strWeapon + (MapData.RelaSameCampByRole(mCamp) ? "_1" : "_2");
            ResourceManager.LoadAsset(effectname, (args) =>
            {
                if (args[0] != null)
                {
                    GameObject effect = args[0] as GameObject;
                    if (effect != null && mVisualTrans != null)
                    {
                        // The instance is parented to the visual at its origin with unit scale; if
                        // the visual is gone when the load completes, nothing is created.
                        GVGTowerWarningObject = CacheObjects.Instantiate(effect) as GameObject;
                        GVGTowerWarningObject.transform.parent = mVisualTrans;
                        GVGTowerWarningObject.transform.localPosition = Vector3.zero;
                        GVGTowerWarningObject.transform.localScale = Vector3.one;
                    }
                }
                // The loading flag is cleared and the asset unloaded whether or not an instance
                // was made, so a failed load can be retried on the next activation.
                bLoadingGVG = false;
                ResourceManager.UnloadAsset(args);
            }, null);
        }
    }

    /// <summary>
    /// Sets the dynamic unit's blocked grid cells from the map collision config for this grid id;
    /// an unknown id or missing unit leaves collision unchanged.
    /// </summary>
    private void SetMapCollision(int imapGridID)
    {
        MapCollisionData mapCollisionData = MapCollisionManager.GetMapCollisionInfo(imapGridID);
        if (mapCollisionData == null || mDynamicUnit == null)
        {
            return;
        }

        mDynamicUnit.grids = UtilTools.ParseInts(mapCollisionData.MapCollision);
        mDynamicUnit.SetCustomCollision(true);
    }

    /// <summary>
    /// Does not play anything itself: it only hands the born effect's asset path to the dynamic
    /// unit through bornEffectPrePath.
    /// </summary>
    private void PlayEffect()
    {
        if (mNpcInfo == null || mDynamicUnit == null)
        {
            return;
        }

        string strBornEffect = mNpcInfo.strBornEffect;

        if (mPlayEffect != null)
        {
            string effectid = mPlayEffect.GetEfficacyID(strBornEffect, this);
            EffectControlEffectInfo effectInfo = mEffectControl.GetEffectInfo(effectid);

            if (effectInfo != null)
            {
                mDynamicUnit.bornEffectPrePath = effectInfo.strEffectPath;
            }
        }
    }

    /// <summary>
    /// Falls back to the scene's born effect when the NPC has none, and returns true only once an
    /// action id is found and the action has been deferred until the animation config is loaded.
    /// </summary>
    bool PlayAction()
    {
        if (mNpcInfo == null)
        {
            return false;
        }

        string strBornEffect = mNpcInfo.strBornEffect;
        if (string.IsNullOrEmpty(strBornEffect))
        {
            string strSceneID = GameSceneManager.mstrSceneID;
            SceneConfigInfo sceneInfo = SceneConfigManager.GetCameraInfo(strSceneID);
            if (sceneInfo == null)
                return false;
            // A missing scene config makes the whole call fail, which ModelChanged handles by
            // restoring the model at once.
            strBornEffect = sceneInfo.strBornEffect;
        }

        if (mPlayEffect == null)
        {
            return false;
        }

        if (mActionControl == null)
        {
            return false;
        }

        string currActionID = mPlayEffect.GetActionID(strBornEffect, this);
        if (string.IsNullOrEmpty(currActionID))
        {
            return false;
        }

        // The action itself runs later in OnActionConfigReady, so the model stays hidden until
        // then.
        mAnimationProxy.SetConfigLoadedDelegate(OnActionConfigReady);
        return true;
    }

    /// <summary>
    /// Resolves the born action again when the config is ready, rather than reusing the result from
    /// PlayAction.
    /// </summary>
    void OnActionConfigReady(AnimationProxy aProxy)
    {
        if (mNpcInfo == null)
        {
            return;
        }
        string strBornEffect = mNpcInfo.strBornEffect;
        if (string.IsNullOrEmpty(strBornEffect))
        {
            string strSceneID = GameSceneManager.mstrSceneID;
            SceneConfigInfo sceneInfo = SceneConfigManager.GetCameraInfo(strSceneID);
            if (sceneInfo == null)
                return;
            strBornEffect = sceneInfo.strBornEffect;
        }

        if (mPlayEffect == null)
        {
            return;
        }

        if (mActionControl == null)
        {
            return;
        }

        string currActionID = mPlayEffect.GetActionID(strBornEffect, this);
        if (string.IsNullOrEmpty(currActionID))
        {
            return;
        }

        // OnPlayCallBack runs when the action plays and schedules the model's return to its place.
        mActionControl.DoAction(mAnimationProxy, currActionID, string.Empty, OnPlayCallBack);
    }

    void OnPlayCallBack(string strAnimation, AnimationProxy aProxy)
    {
        string timerId = string.Concat(mstrIdent, AnimationDelay);
        // Waits 0.1 seconds before restoring the model; the timer is keyed per NPC and destroyed
        // in OnRemoveObjectBefore.
        TimerManager.AddDelayTimer(timerId, 0.1f, PlayDelayAction);
    }

    /// <summary>
    /// Puts the model back at its local origin and ends the appearing phase; nothing happens when
    /// there is no model.
    /// </summary>
    void PlayDelayAction()
    {
        if (mFBX != null)
        {
            mFBX.transform.localPosition = Vector3.zero;

            appearing = false;
        }
    }

    /// <summary>
    /// During a born state with an action-based appear mode, the model is hidden until the born
    /// action starts.
    /// </summary>
    protected override void ModelChanged()
    {
        if (miBornState == 1 && mNpcInfo != null)
        {
            if (mNpcInfo.aAppear == AppearState.APPEAR_ACTION ||
                mNpcInfo.aAppear == AppearState.APPEAR_ACTION_EFFECT)
            {
                // Starting from Vector3.one only y is changed, so the model sits at local position
                // (1, -1000, 1) while hidden.
                Vector3 oTranPos = Vector3.one;
                oTranPos.y = -1000;
                mFBX.transform.localPosition = oTranPos;

                appearing = true;

                // When no born action can be set up, the model is restored straight away and the
                // stack trace is logged.
                if (!PlayAction())
                {
                    appearing = false;
                    PlayDelayAction();
                    LogSystem.LogWarning(new object[] { StackTraceUtility.ExtractStackTrace() });
                }
            }
        }
    }

    /// <summary>
    /// Cleanup runs before the base removal so timers, effects and role registrations tied to this
    /// NPC are gone while it still exists.
    /// </summary>
    public override void OnRemoveObjectBefore(bool bImmediatelyDelete = false)
    {
        StopCreateNpcEffect();

        string aDelayKey = string.Concat(mstrIdent, AnimationDelay);
        TimerManager.DestroyTimer(aDelayKey);
        // Custom collision is switched off only if a nonzero map grid id was applied earlier.
        if (mDynamicUnit != null && miMapGridID != 0)
        {
            mDynamicUnit.SetCustomCollision(false);
        }

        if (mstrScript.Equals("TrapNpc") && mVisualTrans != null)
        {
            // Children of the visual are destroyed from the last index down, so removing one does
            // not shift those still to visit.
            for (int i = mVisualTrans.childCount - 1; i >= 0; --i)
            {
                Transform childT = mVisualTrans.GetChild(i);
                if (childT != null)
                {
                    EffectControl.DestroyEffect(childT.gameObject, true);
                }
            }
        }

        // Removes the safe area that on_add_object registered under the same ident.
        if (mstrScript.Equals("SafeAreaNpc"))
        {
            CRoleObject role = ObjectManager.mRole;
            if (role != null)
            {
                role.RemoveSafeArea(mstrIdent);
            }
        }

        if (GVGTowerWarningObject != null)
        {
            DestroyUtils.GameDestory(GVGTowerWarningObject);
            GVGTowerWarningObject = null;
        }

        // With a link master set, the link line is destroyed and the add/remove subscription made
        // in on_prop_LinkMaster_change is dropped.
        ObjectID linkMaster = ObjectID.zero;
        mDataObject.QueryPropObject("LinkMaster", ref linkMaster);
        if (!linkMaster.IsNull())
        {
            Instance.Get <EffectControl>().DestroyObjectCurrEffect(this, LINK_LINE_EFFECT_NAME);
            ObjectManager.ObjAddOrRemoveChange.RemoveCalls(ObjAddOrRemove);
        }

        // The can't-be-attacked effect reference is cleared after the base removal runs.
        base.OnRemoveObjectBefore(bImmediatelyDelete);
        moCantBeAtkEffect = null;
    }


    /// <summary>
    /// Bosses and elites that had boss music in on_add_object restore the scene's background sound
    /// when removed.
    /// </summary>
    public override void OnRemoveObject()
    {
        if (mNpcInfo != null)
        {
            if (mNpcInfo.iNpcType == (int)CNpcObject.NpcType.BOSS || mNpcInfo.iNpcType == (int)CNpcObject.NpcType.Elite)
            {
                if (mNpcInfo.strBossbgSound != null && mNpcInfo.strBossbgSound.Length > 0)
                {
                    GameSceneManager.PlayBgSound(true);
                }
            }
        }

        base.OnRemoveObject();

        // Config and effect reference are cleared after the base removal, so the static
        // classifiers treat this object as config-less afterwards.
        mNpcInfo = null;
        moCantBeAtkEffect = null;

    }

    protected override void SetBuffSize(VarStore args)
    {
        GameObject effect = args[0] as GameObject;
        if (effect != null && mNpcInfo != null)
        {
            // The buff effect is scaled uniformly by the NPC radius; a radius of 2 gives scale (2,
            // 2, 2).
            effect.transform.localScale = Vector3.one * mNpcInfo.fRadius;

            // With a key argument the effect is registered under it; otherwise it is destroyed.
            // Without an effect or config nothing is done.
            if (args.GetParamsCount() > 1)
            {
                mEffectControl.AddEffectGo(this, args[1].ToString(), effect);
            }
            else
            {
                EffectControl.DestroyEffect(effect, true);
            }
        }
    }

    /// <summary>
    /// Movement is skipped when there is no dynamic unit, or when the unit's MoveType is 1 and the
    /// data object's mode is anything but 257.
    /// </summary>
    public override void OnMoving()
    {
        if (mDataObject == null)
        {
            return;
        }

        int movetype = mDataObject.GetMode();

        if (mDynamicUnit == null || (mDynamicUnit.MoveType == 1 && movetype != 257))
        {
            return;
        }

        base.OnMoving();
    }

    public override void OnLocation()
    {

        base.OnLocation();

    }
    public GameObject gameObject { get; set; }


    /// <summary>
    /// Updates the live script and the pet flag; ownership binding needs the master, so whichever
    /// of the Script and Master handlers runs second completes the role's mPet assignment.
    /// </summary>
    public void on_prop_Script_change(string strPropName)
    {
        mDataObject.QueryPropString("Script", ref mstrScript);
        if (mstrScript.Equals("PetNpc"))
        {
            mbPetNpc = true;
            if (bIsPetAndOfRole(this) && ObjectManager.mRole != null)
            {
                ObjectManager.mRole.mPet = this;
            }
        }
        else
        {
            mbPetNpc = false;
        }

        // A BattleNpc with a positive collide radius becomes a collider without computing
        // collision itself, overriding the flags set in on_add_object.
        if (mstrScript.Equals("BattleNpc") && mDynamicUnit != null
            && mNpcInfo != null && mNpcInfo.iCollideRadius > 0.0f)
        {
            mDynamicUnit.isCollider = true;
            mDynamicUnit.dontComputeCollision = true;
        }

    }

    public void on_prop_Master_change(string strPropName)
    {
        ObjectID master = ObjectID.zero;
        // A failed query keeps the previous master.
        if (mDataObject.QueryPropObject("Master", ref master))
        {
            mstrMaster = master;
        }

        if (bIsPetAndOfRole(this) && ObjectManager.mRole != null)
        {
            ObjectManager.mRole.mPet = this;
        }

        // Guarded inside by activation and the run-once flag, so repeated master changes do not
        // rebuild the trap.
        PlayTrapNpc();
    }

    public void on_prop_OwnSkills_change(string strPropName)
    {
        string skillName = string.Empty;
        if (mDataObject.QueryPropString("OwnSkills", ref skillName))
        {
            mstrSkillName = skillName;
        }
    }

    /// <summary>
    /// Drives activation from the born state; an unchanged value is ignored so repeated
    /// notifications do not reactivate.
    /// </summary>
    public void on_prop_BornState_change(string strPropName)
    {
        int iNewState = 0;

        mDataObject.QueryPropInt("BornState", ref iNewState);

        if (miBornState == iNewState)
        {
            return;
        }

        miBornState = iNewState;

        // Born state 1 selects by appear mode: APPEAR_ACTION activates, APPEAR_ACTION_EFFECT sets
        // the born effect path and activates, APPEAR_EFFECT only sets the path.
        if (miBornState == 1 && mNpcInfo != null)
        {
            if (mNpcInfo.aAppear == AppearState.APPEAR_ACTION)
            {
                OnActive(true);
            }
            else if (mNpcInfo.aAppear == AppearState.APPEAR_ACTION_EFFECT)
            {
                PlayEffect();

                OnActive(true);
            }
            else if (mNpcInfo.aAppear == AppearState.APPEAR_EFFECT)
            {
                PlayEffect();
            }
            else
            {
                OnActive(true);
            }
        }
        else
        {
            // Any other born state, such as 0, activates directly.
            OnActive(true);
        }
    }

    /// <summary>
    /// Nation is one of the inputs to AddObjName, so names and HP bars are re-evaluated.
    /// </summary>
    public void on_prop_Nation_change2(string strPropName)
    {
        AddObjName();
    }

    public void on_prop_Dead_change2(string strPropName)
    {
        // Plays the configured death effect only when the dead flag is 1 and an effect name is
        // set.
        if (mDead == 1 && mNpcInfo != null && !string.IsNullOrEmpty(mNpcInfo.strDieEffect))
        {
            Instance.Get<PlayEffectContorl>().PlayEffect(mNpcInfo.strDieEffect, this, null, false, Vector3.zero, null, 0f);
        }
    }

    public void on_prop_MapGridID_change(string strPropName)
    {
        int newmapGridID = 0;
        // Collision is reapplied only when the query succeeds and the grid id actually changed.
        if (mDataObject.QueryPropInt("MapGridID", ref newmapGridID) && miMapGridID != newmapGridID)
        {
            miMapGridID = newmapGridID;
            SetMapCollision(miMapGridID);
        }
    }

    public void on_prop_CantBeAttack_change2(string strPropName)
    {
        SetCantBeAtkEffect();
    }

    public void on_prop_ConvoyPlayer_change(string strPropName)
    {
    }


    /// <summary>
    /// Range state changes re-check whether the hostage effect should play.
    /// </summary>
    public void on_prop_RangeState_change(string strPropName)
    {
        SetHostageNpcEffect();
    }

    private void SetHostageNpcEffect()
    {
        int value = 0;
        // The effect plays only for hostage NPCs whose RangeState reads 1.
        if (mDataObject.QueryPropInt("RangeState", ref value)&&CNpcObject.IsHostageNpc(this)&&value==1)
        {
            Instance.Get<EffectControl>().PlayNpcEffect("HostageNpcEffect", this, true, mstrIdent);
        }
    }

    /// <summary>
    /// ChangeSkin 0 reassembles the model as is; any other value first deletes the current model
    /// and plays the bianshen effect before reassembling.
    /// </summary>
    public void on_prop_ChangeSkin_change(string strPropName)       // 变身 Transform
    {
        int value = 0;
        mDataObject.QueryPropInt("ChangeSkin", ref value);
        if (value == 0)
        {
            AssemblerControl.Assemble(mDynamicUnit.ins, this, mDataObject);
        }
        else if (value != 0)
        {
            DeleteObjModel();
            Instance.Get<PlayEffectContorl>().PlayEffect("bianshen", this, null, true, Vector3.zero, null, 0f);
            AssemblerControl.Assemble(mDynamicUnit.ins, this, mDataObject);
        }
    }

    /// <summary>
    /// Subscribes to object add and remove events so the link line can follow its master, and draws
    /// the line now if the master is already present.
    /// </summary>
    public void on_prop_LinkMaster_change(string strPropName)
    {
        ObjectID linkMaster = ObjectID.zero;
        mDataObject.QueryPropObject("LinkMaster", ref linkMaster);
        if (!linkMaster.IsNull())
        {
            ObjectManager.ObjAddOrRemoveChange.AppendCalls(ObjAddOrRemove);

            CGameObject lickObj = ObjectManager.FindObject(linkMaster);
            if (lickObj != null)
            {
                Instance.Get<EffectControl>().PlayEffect(LINK_LINE_EFFECT_NAME, this, lickObj);
            }
        }
    }

    void ObjAddOrRemove(params object[] args)
    {
        // args[0] is the object added or removed and args[1] a bool that is true on add; only
        // events about this NPC's current link master are acted on.
        CGameObject go = args[0] as CGameObject;
        if (go != null)
        {
            ObjectID Master = ObjectID.zero;
            mDataObject.QueryPropObject("LinkMaster", ref Master);
            if (Master.EqualTo(go.mstrIdent))
            {
                bool OnAdd = (bool)args[1];
                if (OnAdd)
                {
                    Instance.Get<EffectControl>().PlayEffect(LINK_LINE_EFFECT_NAME, this, go);
                }
                else
                {
                    Instance.Get<EffectControl>().DestroyObjectCurrEffect(this, LINK_LINE_EFFECT_NAME);
                }
            }
        }
    }
}

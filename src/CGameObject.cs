/*
 * Mirrors a server-side data object (mDataObject) onto a scene dynamic unit and the model
 * assembled on it. on_add_object registers property handlers, reads the spawn position and scale,
 * and asks the scene for a DynamicUnit, whose listeners are set to OnCreateIns, OnActive and
 * OnDestroyIns. Property updates arrive through OnObjectPropertyChange, which calls the handlers
 * kept in mPropChangeDicts; most of them re-read one property and then rerun an assembly,
 * animation or effect step. Riding, the wing model, buff and GVG effects, links between objects
 * and skill-effect timing are all kept as fields here and are reconciled each time the instance
 * becomes active again. OnRemoveObjectBefore tears down links and the dynamic unit, and
 * OnRemoveObject drops the batched model data.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor.Interface;
public class CGameObject 
{
	#region 数据对象
	public const int NPC_FUNC = 200;
	public const int NPC_SKILLNPC = 202;
	public const int NPC_DOORNPC = 201;

	/// <summary>
	/// Object kinds, as read from the Type property in on_prop_Type_change. The values are powers
	/// of two, but the code here only compares miType for equality.
	/// </summary>
	public enum OBJECT_TYPES_ENUM
	{
		TYPE_SCENE = 1,
		TYPE_PLAYER = 2,
		TYPE_NPC	= 4,
		TYPE_ITEM	= 8,
		TYPE_HELPER = 16,
		TYPE_WEAKBOX= 32,
	}

	/// <summary>
	/// Motion modes compared against mDataObject.GetMode() in OnMoving. MMODE_FLY and MMODE_MOTION
	/// get their own branches, and every other mode takes the plain Move path.
	/// </summary>
	public enum MOTION_MODE_ENUM
	{
		MMODE_STOP = 0,
		MMODE_MOTION = 1,
		MMODE_JUMP = 2,
		MMODE_JUMPTO = 3,
		MMODE_FLY = 4,
		MMODE_SWIM = 5,
		MMODE_DRIFT = 6,
		MMODE_CLIMB = 7,
		MMODE_SLIDE = 8,
		MMODE_SINK = 9,
		MMODE_LOCATE = 10,
	}

	/// <summary>
	/// Values of the RideState int property. on_prop_RideState_change switches on them, and
	/// isOpenHorseFight returns true only for Horse_New.
	/// </summary>
	public enum RideState
	{
		Horse_No = 0,
		Horse_Old = 1,
		Horse_New = 2,
	}

	public OBJECT_TYPES_ENUM miType;//对象类型
	public SysUtils.ObjectID mstrIdent;//对象GUID
	public int serverID;   // -1 不在服务器
	public string mstrUid = string.Empty;//Uid
	public string mstrModel = string.Empty;//资源名
	public string mstrRes = string.Empty;//视觉资源
	public Vector3 mDestPos = Vector3.zero;//目标点
	public string mConfig = string.Empty;//配置
	public string mstrScript = string.Empty;//脚本
	public string mstrGuildName = string.Empty;
	public int miSilent = -1;
	public int miGuildPosition = -1;
	public int mGloryLevel = 1;
	public string Name = string.Empty;//名称
	public int mCamp = -1;//阵营
	/// <summary>
	/// The 64-bit HP values stay at -1 until the HP and MaxHP handlers read the property when they
	/// are registered.
	/// </summary>
	public long mHp = -1;
	public long mMaxHP = -1;
	public int mLevel;
	public PKMode miPK;
	public int miBornState = -1;//
	/// <summary>
	/// Model scale in percent. Both on_add_object and on_prop_ScaleMode_change turn a negative
	/// value into 0 and 0 into 100. OnActive applies it as scale/100, so 150 gives a local scale of
	/// 1.5.
	/// </summary>
	private int scale = 100;//
	public NationData.ENationOfficialType mOfficial;
	public int mArmyRank;
	public int mTitleType;
	public int mGuildRank;
	/// <summary>
	/// The code treats exactly 1 as dead: the Dead property, InnerMoveStateFuntion and OnFBX all
	/// test for 1.
	/// </summary>
	public int mDead;
	/// <summary>
	/// These server flags use 0 for allowed. CanMove, CanAttack and CanUseSkill test for 0, and the
	/// CantMove and CantUseSkill handlers react only to the value 1.
	/// </summary>
	public int mCantMove;
	public bool mbWorship;
	public int mCantAttack;
	public int mCantUseSkill;
	public int mVertigo;
	protected int mCantBeAttack;
	public bool bSyncTask;
	public float mfMoveSpeed;
	/// <summary>
	/// Nation id, read directly in on_add_object and later by on_prop_Nation_change. It is exposed
	/// through Nation.
	/// </summary>
	private int mRoleNation;
	public bool mbCanAssemble = true;
	public string mstrTaskResource = string.Empty;
	public int miCreateID = -1;
	/// <summary>
	/// Counter that lets on_prop_Camp_change skip the first camp report. It starts at 1, the call
	/// made at registration raises it to 2 without reporting, and only later calls with a changed
	/// camp report.
	/// </summary>
	private int isFirstTimeCamp = 1;
	/// <summary>
	/// Tracks the GVG skill effect. effectFlag is the requested effect, bLoadEffect marks an asset
	/// load in flight, and bDestroy marks a removal asked for during that load. The code treats
	/// Null as having no loaded effect object.
	/// </summary>
	private GVG_SkillEffect GVG_SkillEffectObject;
	#endregion
	// 属性回调
	public delegate void OnPropChange(string strPropName);
	/// <summary>
	/// Maps a property name to its handlers in registration order. RegistPropChange keeps each
	/// handler at most once per name, and UnRegistPropChange drops a name once its list becomes
	/// empty.
	/// </summary>
	private Dictionary<string, List<OnPropChange>> mPropChangeDicts = new Dictionary<string, List<OnPropChange>>();
	/// <summary>
	/// BuffDisplayID of the effect now shown, or empty for none. SetBuffID replaces the effect only
	/// when the property differs from this value.
	/// </summary>
	protected string mCurBuffDisplayID = string.Empty;
	/// <summary>
	/// When neither a transform nor a unit exists, Rotation converts this with Mathf.Rad2Deg. It is
	/// refreshed from the data object on add, on location, and when a move keeps the same
	/// destination.
	/// </summary>
	public float orient;//当前朝向();
	public bool mMoveState = false;//移动状态
    public string _mstrAssembleHorse = string.Empty;
    public LocalRideVo mLocalRideVo;
    /// <summary>
    /// Setting the horse name also resolves its ride data. Empty clears mLocalRideVo; otherwise
    /// MountManager looks it up, so GetActionNums and InitHeadPoint use the ride that matches this
    /// name.
    /// </summary>
    public string mstrAssembleHorse
    {
        get { return _mstrAssembleHorse; }
        set
        {
            _mstrAssembleHorse = value;
            if (string.IsNullOrEmpty(_mstrAssembleHorse))
            {
                mLocalRideVo = null;
            }
            else
            {
                mLocalRideVo = MountManager.GetLocalRideById(_mstrAssembleHorse);
            }
        }
    }

	public Transform mVisualTrans;
    int m_iridesurfaceindex = -1;
    public int miRideSurfaceIndex
    {
        get { return m_iridesurfaceindex; }
        set { m_iridesurfaceindex = value; }
    }
	/// <summary>
	/// The assembled model. The FBX property returns a replacement model while ReplaceFBX is in
	/// effect, and AssembFBX always returns this one.
	/// </summary>
	protected GameObject mFBX;
	public GameObject mHorse;
    public GameObject LeftWeapon
    {
        get { return leftWeapon; }
        set { leftWeapon = value; }
    }

    public string mstrAssembleModel = string.Empty;
    public string mstrAssembleWeapon = string.Empty;
    public GameObject moWeapon
	{
		get { return rightWeapon; }
		set
		{
			rightWeapon = value;
		}
	}
    public GameObject moStatueBase
    {
        get { return statuebase; }
        set
        {
            statuebase = value;
        }
    }
	GameObject statuebase;
	private GameObject rightWeapon;	// 右手武器
	private GameObject leftWeapon;	// 左手武器
	/// <summary>
	/// Set by CheckIsDoubleWeapon. When true, DeleteModel and DeleteObjModel also clear the
	/// left-hand weapon.
	/// </summary>
	bool doubleWeapon;	// 双持骑士
    public bool IsDoubleWeapon
   {
       get { return doubleWeapon; }
   }
	public GameObject moWing;
    public GameObject moWingModel;
    public string mstrAssembleShadow = string.Empty;
    public GameObject mFbxHeadPoint;
    /// <summary>
    /// OnDestroyIns sets this to null, so handlers that query it without a check must not run after
    /// destruction.
    /// </summary>
    public IGameSceneObj mDataObject;//数据对象
	protected ActionControl mActionControl;//动作控制器
	protected EffectControl mEffectControl;//特效控制器
	protected SkillControl mSkillControl;//技能控制器
	protected SoundControl mSoundControl;//音效控制器
    public CrossMapControl mCrossMapControl;//跨地图移动控制器
    public AnimationProxy mAnimationProxy;//动画代理
	public AnimationProxy mHorseAnimationProxy;
	public AnimationProxy mWingModelAnimationProxy;	
    public bool mJoyControl = false;
    /// <summary>
    /// While true, DoAciton outside the riding branch records the action name but plays no clip on
    /// the body or the wing.
    /// </summary>
    public bool appearing;
    /// <summary>
    /// Outgoing link from this object to a target, set by OnLinkTo, or null when there is none. Its
    /// cacheActive remembers the visibility that was asked for while the link keeps the instance
    /// hidden.
    /// </summary>
    private LinkData linkData;
    public bool mJoyCantmove = false;
    /// <summary>
    /// Turning a joystick flag off makes the main role break its auto-move and stops movement for
    /// every other object. Turning it on only stores the value.
    /// </summary>
    public bool JoyControl
    {
        set
        {
            mJoyControl = value;
            if (!mJoyControl)
            {
                if( this is CRoleObject )
                {
                    if(ObjectManager.mRole != null)
                    {
                        ObjectManager.mRole.BreakAutoMove();
                    }
                }
                else
                {
                    StopMove();
                }
            }
        }
        get
        {
            return mJoyControl;
        }
    }
    /// <summary>
    /// Same rule as JoyControl: switching it off breaks auto-move for the main role or stops any
    /// other object.
    /// </summary>
    public bool JoyCantmove
    {
        set
        {
            mJoyCantmove = value;
            if (!mJoyCantmove)
            {
                if (this is CRoleObject)
                {
                    if (ObjectManager.mRole != null)
                    {
                        ObjectManager.mRole.BreakAutoMove();
                    }
                }
                else
                {
                    StopMove();
                }
            }
        }
        get
        {
            return mJoyCantmove;
        }
    }
    protected bool mJoyCantRotate = false;
    /// <summary>
    /// Same switch-off rule as JoyControl. OnMoving also reads the backing field to decide whether
    /// Move may turn the unit.
    /// </summary>
    public bool JoyCantRotate
    {
        set
        {
            mJoyCantRotate = value;
            if (!mJoyCantRotate)
            {
                if (this is CRoleObject)
                {
                    if (ObjectManager.mRole != null)
                    {
                        ObjectManager.mRole.BreakAutoMove();
                    }
                }
                else
                {
                    StopMove();
                }
            }
        }
        get
        {
            return mJoyCantRotate;
        }
    }
	public PlayerHeadControl mPlayerHead;//玩家头顶HUD控制
	protected PlayEffectContorl mPlayEffect;//玩家释放技能过程
	public DynamicUnit mDynamicUnit;//动态物体对象
	public string mstrAssembleWingModel = string.Empty;
    public bool bLoadTaskGuideEffect = false;
    private GameObject taskGuideObject;
    /// <summary>
    /// Effect now playing on this object. Set it through PlayEffectInfo so that mSkillCurPlayTime
    /// records when it started.
    /// </summary>
    protected EffectInfo mPlayEffectInfo = null;
	public float mSkillCurPlayTime;//技能特效释放时间

    /// <summary>
    /// True when mCantBeAttack is zero or negative.
    /// </summary>
    public bool CantBeAttack
    {
        get { return mCantBeAttack <= 0; }
    }

    public int Nation
    {
        get { return mRoleNation; }
    }

    /// <summary>
    /// A non-null effect stamps the real time since startup, and null resets the stamp to 0.
    /// IsPlaySkill and IsPlayEffect measure elapsed time against this stamp.
    /// </summary>
    public EffectInfo PlayEffectInfo
    {
        get { return mPlayEffectInfo; }
        set
        {
            mPlayEffectInfo = value;
            if (mPlayEffectInfo != null)
            {
                mSkillCurPlayTime = Time.realtimeSinceStartup;
            }
            else
            {
                mSkillCurPlayTime = 0f;
            }
        }
    }
    /// <summary>
    /// True while a skill effect is still inside its PlayTime. Set at 100.0 s with a PlayTime of
    /// 1.5, it is true at 101.0 and false from 101.5 on. Non-skill effects always give false.
    /// </summary>
    public bool IsPlaySkill
    {
        get
        {
            if(null == mPlayEffectInfo || !mPlayEffectInfo.bSkillEffect) return false;
            return  ((Time.realtimeSinceStartup - mSkillCurPlayTime) < mPlayEffectInfo.PlayTime);
        }
    }
    /// <summary>
    /// Switching is allowed when the playing effect names both a skill idle action and a skill move
    /// action. InnerMoveStateFuntion and SetHorseAction then use those instead of the normal stand
    /// and run.
    /// </summary>
    public bool ActionCanSwitched
    {
        get {
            if (mPlayEffectInfo == null) return false;
            if (string.IsNullOrEmpty(mPlayEffectInfo.SkillIdleAction) || string.IsNullOrEmpty(mPlayEffectInfo.SkillMoveAction)){
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Same elapsed-time test as IsPlaySkill, but for any playing effect, skill or not.
    /// </summary>
    public bool IsPlayEffect
    {
        get
        {
            if (null == mPlayEffectInfo) return false;
            return ((Time.realtimeSinceStartup - mSkillCurPlayTime) < mPlayEffectInfo.PlayTime);
        }
    }
    /// <summary>
    /// With no effect playing, anything may break in; otherwise the effect's BeBreak flag decides.
    /// </summary>
    public bool IsCanBreak
    {
        get
        {
            if (mPlayEffectInfo == null) return true;
            return mPlayEffectInfo.BeBreak;
        }
    }
    /// <summary>
    /// Only a skill effect still inside its play time is removed. The field is cleared directly, so
    /// mSkillCurPlayTime keeps its old value, but the timing properties return false once the info
    /// is null. Exceptions are logged and not rethrown.
    /// </summary>
    public void BreakEffect()
    {
        try
        {
            if (mPlayEffectInfo != null && IsPlaySkill)
            {
                Instance.Get<PlayEffectContorl>().DelEffect(mPlayEffectInfo.ID, this);
                mPlayEffectInfo = null;
            }
        }
        catch( System.Exception ex )
        {
            LogSystem.LogError("BreakEffect:" ,ex.ToString() );
        }
    }
    /// <summary>
    /// Removes the current skill effect when its ID equals the given one. It also does so when
    /// PlayEffectContorl's decorator lookup for this object maps the given ID to an effect with the
    /// current ID. Any other ID leaves the effect playing.
    /// </summary>
    public void BreakEffect(string fEffectId)
    {
        try
        {
            if (mPlayEffectInfo != null && IsPlaySkill)
            {
                if (mPlayEffectInfo.ID == fEffectId)
                {
                    Instance.Get<PlayEffectContorl>().DelEffect(mPlayEffectInfo.ID, this);
                    mPlayEffectInfo = null;
                }
                else
                {
                    EffectInfo info = Instance.Get<PlayEffectContorl>().GetSkillEffectDecorator(this,fEffectId);
                    if (info != null && info.ID == mPlayEffectInfo.ID)
                    {
                        Instance.Get<PlayEffectContorl>().DelEffect(mPlayEffectInfo.ID, this);
                        mPlayEffectInfo = null;
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            LogSystem.LogError("BreakEffect:", ex.ToString());
        }
    }

    /// <summary>
    /// Shows or hides whichever hand weapons exist.
    /// </summary>
    public void SetWeaponActive(bool active)
    {
        if (rightWeapon != null)
        {
            GameObjectUtils.SetActive(rightWeapon, active);
        }
        if (leftWeapon != null)
        {
            GameObjectUtils.SetActive(leftWeapon, active);
        }
    }

    public static int objIndex = 1;

    /// <summary>
    /// Radius for targeting. An NPC with NpcInfo uses its fRadius; a null object, any non-NPC, or
    /// an NPC without info gets 1.
    /// </summary>
    public static float GetObjRadius(CGameObject cobj)
    {
		if (cobj==null || !(cobj is CNpcObject)){
			return 1;
		}
		CNpcObject cobjNpc=(CNpcObject)cobj;
		if (cobjNpc==null || cobjNpc.mNpcInfo==null) {
			return 1;
		}

		return cobjNpc.mNpcInfo.fRadius;
    }

    public GameObject FBX
    {
        get{
            if (replacedFBX!=null){
                return replacedFBX;
            }
            return mFBX;
        }
        set
        {
            mFBX = value;
        }
    }
    public GameObject AssembFBX
    {
        get
        {
            return mFBX;
        }
        set
        {
            mFBX = value;
        }
    }

	/// <summary>
	/// Entry point when the object joins the scene. It registers handlers, looks up the
	/// controllers, creates the dynamic unit and hooks its callbacks, then checks for a
	/// double-weapon model.
	/// </summary>
	public virtual void on_add_object()
	{
        // With the default first=true, each registration calls its handler at once and pulls the
        // current value. These calls run before the controllers and the dynamic unit are fetched
        // below. Handlers that test mDynamicUnit therefore skip their assembly step on this pass,
        // unless a unit was already set.
        RegistPropChange(PropWriteConst.Uid, on_prop_Uid_change);
        RegistPropChange(PropWriteConst.ServerID, on_prop_ServerID_change);
        RegistPropChange(PropWriteConst.Name, on_prop_Name_change);
		RegistPropChange(PropWriteConst.CantMove, on_prop_CantMove_change);
		RegistPropChange(PropWriteConst.Dead, on_prop_Dead_change);
		RegistPropChange(PropWriteConst.Camp, on_prop_Camp_change);
		RegistPropChange(PropWriteConst.NationPost, on_prop_NationPost_change);
        // first=false: SetBuffID needs mVisualTrans and mEffectControl, and OnActive calls it
        // again once the instance is active.
        RegistPropChange(PropWriteConst.BuffDisplayID, on_prop_BuffDisplayID_change,false);
		// Three property keys share one ride handler, and each registration runs it once right
		// away.
		RegistPropChange("ActivatedRide", on_prop_RideState_change);
		RegistPropChange(PropWriteConst.RideState, on_prop_RideState_change);
        RegistPropChange(PropWriteConst.RideSurfaceIndex, on_prop_RideState_change);
		RegistPropChange(PropWriteConst.Weapon, on_prop_Weapon_change);
		RegistPropChange(PropWriteConst.Cloth, on_prop_Cloth_change);
        RegistPropChange(PropWriteConst.WingModel, on_prop_WingModel_change);
        RegistPropChange(PropWriteConst.HideWing, on_prop_HideWing_change);
		RegistPropChange(PropWriteConst.Wing, on_prop_Wing_change);
		RegistPropChange(PropWriteConst.Resource, on_prop_Resource_change);
		// first=false keeps on_prop_Nation_change from running now. That handler calls mPlayerHead
		// without a check, and mPlayerHead is only fetched further down. The nation is read
		// directly on the next line instead.
		RegistPropChange(PropWriteConst.Nation, on_prop_Nation_change, false);
		mDataObject.QueryPropInt(PropWriteConst.Nation,ref mRoleNation);
		// Type is registered before HijackState, so the immediate HijackState call already sees
		// the right miType.
		RegistPropChange(PropWriteConst.Type, on_prop_Type_change);
		RegistPropChange(PropWriteConst.HP, on_prop_HP_change);
		RegistPropChange(PropWriteConst.MaxHP, on_prop_MaxHP_change);
		RegistPropChange(PropWriteConst.MoveSpeed, on_prop_MoveSpeed_change);
		RegistPropChange(PropWriteConst.Config, on_prop_Config_change);
		RegistPropChange(PropWriteConst.CantAttack, on_prop_CantAttack_change);
		RegistPropChange(PropWriteConst.CantUseSkill, on_prop_CantUseSkill_change);
		RegistPropChange(PropWriteConst.Vertigo, on_prop_Vertigo_change);
		// For a new object mLevel is still 0 on this immediate call, so any positive level runs
		// Upgrade once. mLevel is read again below.
		RegistPropChange(PropWriteConst.Level, on_prop_Level_change);
		RegistPropChange(PropWriteConst.CantBeAttack, on_prop_CantBeAttack_change);
		RegistPropChange(PropWriteConst.PublicOfficeCurrentLevel, on_prop_PublicOfficeCurrentLevel_change);
		RegistPropChange(PropWriteConst.GuildName, on_prop_GuildName_change);
		RegistPropChange(PropWriteConst.GuildPosition, on_prop_GuildPosition_change);
		RegistPropChange(PropWriteConst.GVG_GloryLevel, on_prop_GVG_GloryLevel_change);
        RegistPropChange(PropWriteConst.GVG_GuildRank, on_prop_GVG_GuildRank_change);
		RegistPropChange(PropWriteConst.PK, on_prop_PK_change);
		RegistPropChange(PropWriteConst.Silent, on_prop_Silent_change);
        // Skipping the immediate call avoids playing a scale effect on spawn. The value is read
        // and normalised directly below.
        RegistPropChange(PropWriteConst.ScaleMode, on_prop_ScaleMode_change, false);
		RegistPropChange(PropWriteConst.GVG_SkillEffect, on_prop_GVG_SkillEffect_change);
		RegistPropChange(PropWriteConst.MasterAprtcState, on_prop_TeacherPupil_Task_State);
		RegistPropChange(PropWriteConst.ShowTitle, on_prop_TitleType_change);
		RegistPropChange(PropWriteConst.HijackState, on_prop_HijackState_Change);
		RegistPropChange(PropWriteConst.ClothPhantomEffect, on_prop_ClothPhantomEffect_Change);
		try
		{
            // Without a main scene or a data object, nothing is created. This returns from the
            // whole method, so CheckIsDoubleWeapon is skipped as well, while the handlers above
            // stay registered.
            if (GameScene.mainScene == null || mDataObject == null)
            {
                return;
            }
            // The controllers are components on the scene object named GameControl. If it is not
            // found, they all stay null.
            GameObject volObj = GameObject.Find("GameControl");
			if (null != volObj)
			{
				mActionControl = volObj.GetComponent<ActionControl>();
			    mEffectControl = volObj.GetComponent<EffectControl>();
				mSkillControl = volObj.GetComponent<SkillControl>();
				mPlayerHead = volObj.GetComponent<PlayerHeadControl>();
				mPlayEffect = volObj.GetComponent<PlayEffectContorl>();
                mCrossMapControl = volObj.GetComponent<CrossMapControl>();
                mSoundControl = volObj.GetComponent<SoundControl>();
			}
			float posiX = 0;
			float posiY = 100f;
			float posiZ = 0;
			float destX = 0;
			float destY = 100f;
			float destZZ = 0;
			posiX = mDataObject.GetPosiX();
			posiZ = mDataObject.GetPosiZ();
			orient = mDataObject.GetOrient();
            //扶正模型收到创建的时候的问题 
            {
                destX = mDataObject.GetDestX();
                destZZ = mDataObject.GetDestZZ();
                // Both heights come from terrain sampling rather than the data object, for the
                // current point and for the destination. This overwrites the Y defaults of 100.
                posiY = GameScene.mainScene.SampleHeight(new Vector3(posiX,0,posiZ),true);
                destY = GameScene.mainScene.SampleHeight(new Vector3(destX, 0, destZZ),true);
            }

            mDataObject.QueryPropInt(PropWriteConst.Level, ref mLevel);
            int tempOfficial = -1;
            if (mDataObject.QueryPropInt(PropWriteConst.NationPost, ref tempOfficial))
            {
                mOfficial = (NationData.ENationOfficialType)tempOfficial;
            }
            // Normalise the percent scale: a value below 0 becomes 0 and 0 becomes 100, so -20
            // becomes 0 and 0 gives normal size.
            mDataObject.QueryPropInt(PropWriteConst.ScaleMode, ref scale);
			if (scale < 0)
			{
				scale = 0;
			}
            else if (scale == 0)
            {
                scale = 100;
            }
            //自动设置高度、碰撞等
            mDestPos = new Vector3(posiX, posiY, posiZ);
            // mDestPos, set just above, holds the spawn point rather than the server destination.
            // OnMoving compares each new destination against it, and Position falls back to it
            // when no unit exists.
            try
            {
                if (GameSceneManager.scene != null)
                {
                    // With bImmediatelyCreate, OnCreateIns is called right after creation, before
                    // the listeners below are attached. Otherwise the unit is created with -1 as
                    // its last argument, and OnCreateIns runs through createInsListener.
                    if (bImmediatelyCreate)
                    {
                        mDynamicUnit = GameSceneManager.scene.CreateDynamicUnitImmediately(mDestPos, mstrRes, 0.2f, 0, 30);
                        OnCreateIns();
                    }
                    else
                    {
                        mDynamicUnit = GameSceneManager.scene.CreateDynamicUnit(mDestPos, mstrRes, 0.2f, 0, -1);
                    }
                    if (mDynamicUnit != null)
                    {
                        // miCreateID stays -1 when no unit was created.
                        miCreateID = mDynamicUnit.createID;
                        //设置创建物体成功回调
                        mDynamicUnit.createInsListener = OnCreateIns;
                        //设置激活事件
                        mDynamicUnit.activeListener = OnActive;
                        //设置销毁事件
                        mDynamicUnit.destroyInsListener = OnDestroyIns;

                        //设置朝向
                        mDynamicUnit.RotaionY(orient);

                        //设置运动
                        if (!MathUtils.Distance2DLessEqual(
                                posiX, posiZ,
                                destX, destZZ, 0.5f))
                        {
                            // If the server destination is more than 0.5 away from the spawn point
                            // in XZ, the unit starts moving there at the data object's speed. An
                            // object that spawns mid-walk therefore keeps walking.
                            float fMoveSpeed = mDataObject.GetMoveSpeed();
                            Vector3 destPos = new Vector3(destX, destY, destZZ);
                            mDynamicUnit.Move(destPos, fMoveSpeed);
                        }
                    }
                    else
                    {
                        // When no unit could be created, the spawn point is marked with a dynamic
                        // collision on the map path instead.
                        if (GameSceneManager.scene.mapPath != null)
                        {
                            GameSceneManager.scene.mapPath.SetDynamicCollision(mDestPos, 3, true);
                        }
                    }
                }
                else
                {
                    LogSystem.LogWarning("GameSceneManager.scene is null!");
                }
            }
            catch (System.Exception ex)
            {
                LogSystem.LogError("GameSceneManager.scene error", ex.ToString());
            } 
        }
		catch (System.Exception ex)
		{
            // After logging a setup failure, the spawn point is marked with a dynamic collision,
            // as in the case where no unit was created.
            LogSystem.LogError("CGameObject -> on_add_object ", ex.ToString());
            GameSceneManager.scene.mapPath.SetDynamicCollision(mDestPos, 3, true);
        }
        CheckIsDoubleWeapon();
	}
    /// <summary>
    /// Runs once the unit's instance exists. It caches the instance transform, registers this
    /// object in ObjectManager under that transform, and lets CreateState schedule any pending link
    /// work.
    /// </summary>
    private void OnCreateIns()
	{
		if (mDynamicUnit != null && mDynamicUnit.ins != null)
		{
			mVisualTrans = mDynamicUnit.ins.transform;

            //把当前对象加入到ObjectManager中
            ObjectManager.AddObject( mVisualTrans, this );
			//状态
			CreateState(true);
		}
	}
	public void SetFbxActive(bool visible)
	{
		if( mFBX != null )
		{
		    GameObjectUtils.SetActive(mFBX,visible);
		}
	}
	public void SetActive(bool active)
    {
        if( mVisualTrans != null ){
		    GameObjectUtils.SetActive(mVisualTrans.gameObject,active);
        }
	}
    /// <summary>
    /// Only players, the main role and battle NPCs are checked. The Resource property's ModelInfo
    /// is looked up, and its iJob is compared with the double role type. Every other object keeps
    /// false.
    /// </summary>
    private void CheckIsDoubleWeapon()
    {
        if (this is CPlayerObject || this is CRoleObject || CNpcObject.bIsBattleNpc(this))
        {
            string dataRes = string.Empty;
            mDataObject.QueryPropString(PropWriteConst.Resource, ref dataRes);
            ModelInfo minfo = RoleConfigManager.GetModelInfo(dataRes);
            if (minfo != null)
            {
                doubleWeapon = (minfo.iJob == (int)Role.RoleDoubleType.doubleRoleType);
            }
        }
    }

    //设置任务引导效果
    public void SetTaskGuideEffect()
    {
        // An object has at most one guide effect. While there is no model yet, the request is kept
        // in bLoadTaskGuideEffect, and OnActive retries once the instance is active.
        if (taskGuideObject != null)
        {
            return;
        }
        if(mFBX == null)
        {
            bLoadTaskGuideEffect = true;
            return;
        }

        // The callback checks the model again because it may be gone by the time the asset
        // arrives. The effect goes under the head point if there is one, otherwise under the model
        // root. The asset is unloaded after instantiation.
        ResourceManager.LoadAsset("Prefabs/Effect/NPC/E6000601_03", delegate(VarStore args)
        {
            GameObject prefab = args[0] as GameObject;
            if (null != prefab)
            {
                if(mFBX == null)
                {
                    return;
                }

                taskGuideObject = CacheObjects.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                if (taskGuideObject != null)
                {
                    taskGuideObject.transform.parent = mFbxHeadPoint != null ? mFbxHeadPoint.transform : mFBX.transform;
                    taskGuideObject.transform.localPosition = Vector3.zero;
                }
                ResourceManager.UnloadAsset(args);
            }
            
        });
    }

    //获取头部接点
	public void GetHeadPointObj()
	{
		// Looks for the head-point child under the model first, then under the visual root.
		// Nothing changes if neither has it.
		if( mFBX == null || mVisualTrans == null )
		{
			return;
		}
		if( null != mFBX.transform.FindChild(PlayerHeadControl.HEAD_POINT))
		{
			SetHeadPoint(mFBX.transform.FindChild(PlayerHeadControl.HEAD_POINT).gameObject);
		}
		else if( null != mVisualTrans.FindChild(PlayerHeadControl.HEAD_POINT))
		{
			SetHeadPoint(mVisualTrans.FindChild(PlayerHeadControl.HEAD_POINT).gameObject);
		}
	}
    protected virtual void OnActive( bool flag )
    {
        try
        {
            // While a link exists, visibility follows the link. A lost target keeps the instance
            // hidden whatever flag says, and cacheActive keeps the requested state so it can be
            // restored when the target returns.
            if( linkData != null )
            {
                linkData.cacheActive = flag;
                if (linkData.loss)
                {
                    if (mDynamicUnit != null && mDynamicUnit.ins != null)
                    {
                        GameObjectUtils.SetActive(mDynamicUnit.ins,false);
                    }
                }
                else
                {
                    GameObjectUtils.SetActive(mDynamicUnit.ins,flag);
                }
            }

            if (flag)
            {
                //装配模型
                if(mFBX != null)
                {
                    // The model is already built, so only animation, the name plate and the pose
                    // are refreshed. A model that is not built yet is assembled in the else
                    // branch.
                    if (mAnimationProxy != null)
                    {
                        mAnimationProxy.RefreshAniComponent();
                    }
                    AddObjName();   
                    if (Dead)
                    {
                        // Dead objects are set to the die clip at normalised time 0.98, which is
                        // near its last frame.
                        Instance.Get<ActionControl>().SetAnimaNormalized(mAnimationProxy,ActionName.AC_DIE,0.98f);
                    }
                    else
                    {
                        if (mDynamicUnit != null)
                        {
                            MoveState(mDynamicUnit.moving);
                        }
                        else
                        {
                            LogSystem.LogWarning("MoveState mDynamicUnit is null");
                        }
                    }
                   
                }
                else
                {
                    if (mDynamicUnit != null)
                    {
                        // Assembly is skipped only for the main role in the guide scene.
                        if (!(this is CRoleObject) || !GameSceneManager.bGuideScene)
                        {
                            AssemblerControl.Assemble(mDynamicUnit.ins, this, mDataObject);
                        }
                        
                    }
                    else
                    {
                        LogSystem.LogWarning("Assemble mDynamicUnit is null");
                    }
                }

                //动作重置
                if(mHorse != null && mHorseAnimationProxy != null)
                {
                    mHorseAnimationProxy.RefreshAniComponent();
                }
                //Buff重置
                SetBuffID();
                // A guide effect requested before the model existed is loaded now.
                if (bLoadTaskGuideEffect && taskGuideObject == null)
                {
                    SetTaskGuideEffect();
                }
            }
            else
            {
                // On deactivation the HUD entry is removed. AddObjName adds it again when the
                // object is next activated with a model.
                if (mPlayerHead != null)
                {
                    mPlayerHead.DelPlayer(this);//血条头顶隐藏
                }
            }

            if (mVisualTrans != null)
            {
                // Any ScaleBuffEffect component is removed and the server scale applied again:
                // scale/100 while active, so 80 gives 0.8, and 1 while inactive.
                ScaleBuffEffect scaleEffect = mVisualTrans.GetComponent<ScaleBuffEffect>();
                if (scaleEffect != null)
                {
                    Object.Destroy(scaleEffect);
                }
                if (flag)
                {
                    mVisualTrans.localScale = Vector3.one * ((float)(scale / 100f));
                }
                else
                {
                    mVisualTrans.localScale = Vector3.one;
                }
            }

            // The GVG effect is rebuilt on activation and removed on deactivation. Only players
            // get the hijack arrow check.
            CheckGVG_SkillEffect(flag);

            if (miType == OBJECT_TYPES_ENUM.TYPE_PLAYER)
            {
                CheckHijackArrow();
            }
        }
        catch (System.Exception ex)
        {
            LogSystem.LogError("create fun error!!", ex.ToString());
        }
    }
    /// <summary>
    /// Runs when the unit's instance is destroyed, or is called directly from OnRemoveObjectBefore
    /// when there is no unit or scene. Listeners are detached first, so the unit no longer calls
    /// back into this object. Then effects, the model, the name and the HUD entry are removed.
    /// Finally every controller reference and the data object are cleared.
    /// </summary>
    protected virtual void OnDestroyIns()
    {
		try
		{

            mAnimationProxy = null;
            mHorseAnimationProxy = null;
            mWingModelAnimationProxy = null;
            if (mDynamicUnit != null)
            {
                mDynamicUnit.createInsListener = null;
                mDynamicUnit.destroyInsListener = null;
                mDynamicUnit.moveListener = null;
            }
            // The current buff effect is taken out of EffectControl's registry and detached from
            // its parent, then destroyed relative to mVisualTrans.
            if (!string.IsNullOrEmpty(mCurBuffDisplayID))
            {
                GameObject go = mEffectControl.RemoveEffectGo(this,mCurBuffDisplayID);
                if( null != go && go.activeInHierarchy)
                {
                    go.transform.parent = null;
                }
                
                EffectControl.DestroyBuffEffect(go, mVisualTrans);
            }
            EffectControl effect = Instance.Get<EffectControl>();
            if (effect != null)
            {
                effect.ClearEffects(this);
            }
            // Head and wing points go back to their rider positions before the model is deleted.
            ReverRoleNameHeight();

            CreateState(false);
            DeleteModel();

            RemoveName();
            if (mPlayerHead != null)
            {
                mPlayerHead.DelPlayer(this);//血条头顶隐藏
            }
            mDataObject = null;
            mActionControl = null;
            mEffectControl = null;
            mSkillControl = null;
            mSoundControl = null;
            mCrossMapControl = null;
            mPlayerHead = null;
            mPlayEffect = null;
            mPlayEffectInfo = null;
            mDynamicUnit = null;
        }
		catch (System.Exception ex)
		{
			LogSystem.LogError("OnDestroyIns", ex.ToString());
		}
	}
    /// <summary>
    /// 销毁模型
    /// </summary>
    private void DeleteModel()
    {
        // Destroys the role arrow and the hijack arrow before the model itself, because both may
        // be attached under it.
        DestroyRoleArrow();
		DisplayHijackArrow(false);
        // For the main role in the guide scene, the model is destroyed through AssemblerControl.
        // Every other model gets off its horse through DownHorse and returns to the object pool; a
        // wing model lowers the shared wing count first.
        if (GameSceneManager.bGuideScene && this is CRoleObject)
        {
            AssemblerControl.DestoryAssembleModel(mFBX);
        }
        else
        {
            if (moWingModel != null)
            {
                AssemblerControl.DelUseWingCount();
            }
            DownHorse();
            CacheObjects.DestoryPoolObject(mFBX);
        }
        CacheObjects.DestoryPoolObject(taskGuideObject);
        taskGuideObject = null;
		
        mArrowModel = null;
        mFBX = null;
        moWeapon = null;
        moWing = null;
        moWingModel = null;
        mHorse = null;
        mVisualTrans = null;
        mFbxHeadPoint = null;
        mWingTrans = null;
        if (doubleWeapon)
        {
            leftWeapon = null;
        }
    }

    /// <summary>
    /// The base version schedules OnCreateCallback one frame later if an outgoing link is still in
    /// START state or incoming links are cached. Either condition can schedule it. flag=false does
    /// nothing here.
    /// </summary>
    protected virtual void CreateState( bool flag )
    {
        if (flag)
        {
            if (linkData != null)
            {
                if (linkData.state == LinkState.START)
                {
                    AsyncTrigger.CreateFrameTrigger(1, OnCreateCallback);
                }
            }
            if(bLinkCacheDatas != null)
            {
                if (bLinkCacheDatas.Count > 0)
                {
                    AsyncTrigger.CreateFrameTrigger(1, OnCreateCallback);
                }
            }
        }
	}
	/// <summary>
	/// An object linked to another one, that is a link key in ObjectManager, keeps its current
	/// pose. It only switches between stand and run when its AnimateWithMaster property is
	/// positive.
	/// </summary>
	protected virtual void MoveState( bool flag )
	{
        // 如果自己被link给别人，除非状态允许否则就是绑死状态
        if (!ObjectManager.IsContainLinkKey(mstrIdent))
        {
            InnerMoveStateFuntion(flag);
        }
        else
        {
            int animateWithMaster = 0;
            if (mDataObject != null)
                mDataObject.QueryPropInt("AnimateWithMaster", ref animateWithMaster);
            if (animateWithMaster > 0)
            {
                InnerMoveStateFuntion(flag);
            }
        }
	}

    /// <summary>
    /// Chooses the body action when the move state changes. With no skill playing, it runs while
    /// moving and stands when stopped, unless a non-skill effect is still playing. With a skill
    /// that cannot switch actions, a running clip is replaced by stand and pet NPCs drop their idle
    /// timer. With a switchable skill, the skill's move or idle action plays, and the horse gets
    /// the matching ride action.
    /// </summary>
    private void InnerMoveStateFuntion(bool moving)
    {
        // mMoveState is stored even for dead objects, before the dead check returns.
        mMoveState = moving;
        if (mDead == 1)
        {
            return;
        }
        if (!IsPlaySkill)
        {
            if (mMoveState)
            {
                DoAciton(ActionName.AC_PAO);
            }
            else if (!IsPlayEffect)
            {
                DoAciton(ActionName.AC_STAND);
            }
        }
        else if (!ActionCanSwitched)
        {
            if (AnimationProxy.GetPlayingAnimationName(mAnimationProxy) == ActionName.AC_PAO)
            {
                DoAciton(ActionName.AC_STAND);
            }
            if (this is CRoleObject)
            {
                return;
            }
            if (this is CNpcObject)
            {
                CNpcObject npcObj = this as CNpcObject;
                if (npcObj != null && npcObj.mNpcInfo != null && npcObj.mNpcInfo.strScript.Equals("PetNpc"))
                {
                    RemoveIdleTimer();
                }
            }
        }
        else if (mMoveState)
        {
            DoAciton(mPlayEffectInfo.SkillMoveAction);
            SetHorseAction(ActionName.AC_HORSE_RIDER_RUN, ActionName.AC_Rrun_qt);
        }
        else
        {
            DoAciton(mPlayEffectInfo.SkillIdleAction);
            SetHorseAction(ActionName.AC_HORSE_RIDER_IDLE, ActionName.AC_Ridle_qt);
        }
    }

    /// <summary>
    /// Maps stand and run to rider clip names built from the ride type: with strType 3, stand gives
    /// Ridle3 and run gives Rrun3. Any other action logs a warning and returns empty, and so does
    /// having no ride data.
    /// </summary>
    public string GetActionNums(string fActName)
    {
        if (mLocalRideVo == null)
        {
            return string.Empty;
        }
        if (fActName == ActionName.AC_STAND)
        {
            return UtilTools.StringBuilder("Ridle",mLocalRideVo.strType);
        }
        else if (fActName == ActionName.AC_PAO)
        {
            return UtilTools.StringBuilder("Rrun",mLocalRideVo.strType);
        }
        else
        {
            LogSystem.LogWarning("on horse GetActionNums is error!! ");
        }
        return string.Empty;
    }
    #region 骑马 上马下马 骑马模型 切换

    /// <summary>
    /// Plays normalAction on the horse, or rideAction when a skill is playing whose actions may
    /// switch. Does nothing without a horse and its proxy.
    /// </summary>
    private void SetHorseAction(string normalAction, string rideAction)
    {
        if (mHorse != null && mHorseAnimationProxy != null)
        {
            if (!IsPlaySkill)
            {
                mActionControl.DoAction(mHorseAnimationProxy, normalAction);
            }
            else
            {
                if (!ActionCanSwitched)
                {
                    mActionControl.DoAction(mHorseAnimationProxy, normalAction);
                }
                else
                {
                    mActionControl.DoAction(mHorseAnimationProxy, rideAction);
                }   
            }
        }
    }

    /// <summary>
    /// 上马
    /// </summary>
    public virtual void OnHorse()
    {
        // Mounting breaks any playing effect and takes the horse's AnimationProxy. It replays the
        // last recorded action so DoAciton picks the riding clips, and moves the head and wing
        // points to the horse positions built by InitHeadPoint. Finally it parents the model to
        // the horse's back bone.
        if (mHorse != null)
        {
            if (IsPlayEffect)
            {
                this.BreakEffect();
            }
            
            mHorseAnimationProxy = mHorse.GetComponent<AnimationProxy>();

            DoAciton(mstrCurActionName);

            if (mFbxHeadPoint != null)
            {
                mFbxHeadPoint.transform.localPosition = GetHeadPosByHorse();
            }
            if (mWingTrans != null)
            {
                mWingTrans.localPosition = mvWingHorsePos;
            }
            
            MoveRoleNodeToHorse();
        }
    }
    /// <summary>
    /// 下马
    /// </summary>
    public virtual void DownHorse()
    {
        // Getting down moves the model back under the unit's instance at the origin and returns
        // the horse to the pool; both happen only while a model exists. OnFBX then re-reads head
        // points and animation. InitHeadPoint runs with the horse gone and sets the riding offsets
        // to 0.
        if (mHorse != null)
        {
            mHorseAnimationProxy = null;

            if (mFBX != null)
            {
                //骨骼父子关系变换
                MoveRoleNodeBack();

                //控制器移动里边需要一下FBX的父子结构
                if (mDynamicUnit != null && mDynamicUnit.ins != null)
                {
                    mFBX.transform.parent = mDynamicUnit.ins.transform;
                }
                else
                {
                    LogSystem.LogWarning("DownHorse mDynamicUnit is null");
                }
                mFBX.transform.localPosition = Vector3.zero;
                mFBX.transform.localRotation = Quaternion.identity;  
                CacheObjects.DestoryPoolObject(mHorse);
                mHorse = null;
            }
            //装配FBX的模型、特效、声音等等
            OnFBX();

            //初始化RoleName飘字的高度、ActionName的高度
            InitHeadPoint();
        }
    }

    #endregion

    #region 模型切换 魔翅切换
    /// <summary>
    /// 上翅膀
    /// </summary>
    public virtual void AddWingModel()
    {
        // Takes the wing model's AnimationProxy and replays the current action, so the wing plays
        // the same clip as the body.
        if (moWingModel != null)
        {
            mWingModelAnimationProxy = moWingModel.GetComponent<AnimationProxy>();

            DoAciton(mstrCurActionName);
        }
    }

    /// <summary>
    /// 下翅膀(暂未实现)
    /// </summary>
    public virtual void RemoveWingModel()
    {
    }

    /// <summary>
    /// Riding is read from the ActivatedRide string property, not from whether a horse model is
    /// attached. With no data object, the object counts as not riding.
    /// </summary>
    public bool isOnHorse
    {
        get
        {
            string ride = string.Empty;
            if (mDataObject != null)
            {
                mDataObject.QueryPropString("ActivatedRide", ref ride);
            }
            return !string.IsNullOrEmpty(ride);
        }
    }

    /// <summary>
    /// 骑马切换、上下马
    /// 设置临时下马状态
    /// </summary>
    /// <param name="isUp"></param>
    public void SetTempHorseState(bool isUp)
    {
        if(this == null)
        {
            return;
        }
        // Temporary dismount for tasks, only while ActivatedRide is set. isUp=false drops the
        // horse only if one is assembled and records that in isTaskDownHorse. isUp=true remounts
        // only after such a dismount, then makes the main role stand.
        if (isOnHorse)
        {
            if (isUp)
            {
                if (!isTaskDownHorse)
                {
                    return;
                }
                if (mDynamicUnit != null)
                {
                    AssemblerControl.AssembleHorse(mDynamicUnit.ins, this, mDataObject);
                }
                else
                {
                    LogSystem.LogWarning("Assemble mDynamicUnit is null");
                }
                if (ObjectManager.mRole != null)
                {
                    ObjectManager.mRole.DoAciton(ActionName.AC_STAND);
                }
                isTaskDownHorse = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(mstrAssembleHorse))
                {
                    isTaskDownHorse = true;
                    // Clearing the name also clears mLocalRideVo through the setter, before
                    // DownHorse runs.
                    mstrAssembleHorse = string.Empty;
                    DownHorse();
                }
            }
        }
    }

    #endregion
    /// <summary>
    /// Removes this object's sounds from SoundControl; does nothing without a visual transform.
    /// </summary>
    public virtual void StopAudio()
    {
		if (mVisualTrans == null)
		{
			return;
		}
        //音效模块处理
        Instance.Get<SoundControl>().RemoveAudio(mVisualTrans.gameObject);
    }
    /// <summary>
    /// 装配FBX
    /// </summary>
    public void OnFBX()
    {
        // Called after assembly or getting off a horse. The head and wing base positions are
        // captured only the first time a head point is found. Both points are then placed at rider
        // height, not horse height.
        if (mFBX !=null )
        {
            if( mFbxHeadPoint == null )
            {
                GetHeadPointObj();
                SetRoleNameHeight(mFBX);
            }
            if (mFbxHeadPoint != null)
            {
                mFbxHeadPoint.transform.localPosition = GetHeadRolePos();
            }
            if (mWingTrans != null)
            {
                mWingTrans.localPosition = mvWingRolePos;
            }
            // The pig immortal NPC registers itself with PigWineJarManager and is hidden. If the
            // manager already received its message, the NPC starts its action sequence.
            if (CNpcObject.bPigImmortal(this))
            {
                PigWineJarManager.GetInstance().pigImmortalNpcObj = this as CNpcObject;
                PigWineJarManager.GetInstance().SetPigNpcHide();
                PigWineJarManager.GetInstance().isFbxDone = true;
                if(PigWineJarManager.GetInstance().isReceiveMsg)
                {
                    PigWineJarManager.GetInstance().PigActionTotalEntry();
                }
            }

            // The animation proxy comes from the base model. The pose then follows the current
            // move state, and dead objects switch to the die action last.
            mAnimationProxy = mFBX.GetComponent<AnimationProxy>();
            if (mDynamicUnit != null)
            {
                MoveState(mDynamicUnit.moving);
            }
            else
            {
                LogSystem.LogWarning("OnFBX mDynamicUnit is null");
            }
            if (mDead == 1)
            {
                DoAciton(ActionName.AC_DIE);
            }
        }
    }
    #region 主角 骑马 射箭白点    
    /// <summary>
    /// Records base positions. The child named Point becomes the wing mount with its local position
    /// as the rider wing position, and the head point's current position becomes the rider head
    /// height.
    /// </summary>
    public void SetRoleNameHeight(GameObject fbx)
    {
        if (fbx != null)
        {
            mWingTrans = fbx.transform.FindChild("Point");
            if (mWingTrans != null)
            {
                mvWingRolePos = mWingTrans.localPosition;
            }
            if (mFbxHeadPoint != null)
            {
                SetHeadRolePos(mFbxHeadPoint.transform.localPosition);
            }
        }
    }
    private void SetHeadRolePos(Vector3 fVecPos)
    {
        mvHeadRolePos = fVecPos;
    }
    private Vector3 GetHeadRolePos()
    {
        return mvHeadRolePos;
    }
    /// <summary>
    /// Horse head position is the rider head position raised by mfOnHorseY: a rider head at y 2.0
    /// with an offset of 0.7 gives 2.7.
    /// </summary>
    private void SetHeadPosByHorse()
    {
        mvHeadHorsePos = GetHeadRolePos();
        mvHeadHorsePos.y = mvHeadHorsePos.y + mfOnHorseY;
    }
    private Vector3 GetHeadPosByHorse()
    {
        return mvHeadHorsePos;
    }
    /// <summary>
    /// 反装初始名字高度、魔翅高度
    /// </summary>
    public void ReverRoleNameHeight()
    {
        if (mFbxHeadPoint != null)
        {
            mFbxHeadPoint.transform.localPosition = GetHeadRolePos();
        }
        if (mWingTrans != null)
        {
            mWingTrans.localPosition = mvWingRolePos;
        }
    }
    /// <summary>
    /// 初始化名字高度(上下马的时候需要重新初始化、补偿骑马飞马的高度)
    /// </summary>
    private void InitHeadPoint()
    {
        // Offsets come from the ride data only when both a horse model and ride data exist;
        // otherwise they are 0. The field defaults of 0.7 and -0.68 hold only until this first
        // runs. The horse wing position adds the fabao offset to the rider wing position, and the
        // horse head position adds the ride height.
        if (mHorse != null && mLocalRideVo != null)
        {
            mfOnHorseY = mLocalRideVo.fRideHeight;
            mfOnFabaoOffsetY = mLocalRideVo.fFabaoOffsetY;
        }
        else
        {
            mfOnHorseY  = 0;
            mfOnFabaoOffsetY = 0;
        }

        if (mWingTrans != null)
        {
            mvWingHorsePos = mvWingRolePos;
            mvWingHorsePos.y = mvWingHorsePos.y + mfOnFabaoOffsetY;
        }
        if (mFbxHeadPoint != null)
        {
            SetHeadPosByHorse();
        }
    }
    #endregion
    /// <summary>
    /// Hook called at the end of OnAssembleReady; empty in the base class.
    /// </summary>
    protected virtual void ModelChanged()
    {
    }

    public void OnPreAssemble()
    {
        //重置角色头顶高度
        InitHeadPoint();
    }

	/// <summary>
	/// Runs when model assembly finishes. It rebuilds the HUD entry, restores the move pose and
	/// facing, and hides a god NPC whose master is in new-style horse fight. It reads Dead again
	/// from the property before posing a dead object and turning off its collision.
	/// </summary>
	public virtual void OnAssembleReady()
	{
        if (mPlayerHead != null)
        {
            mPlayerHead.DelPlayer(this);//清空血条头顶状态
        }
        AddObjName();
        if (mDynamicUnit != null)
        {
            MoveState(mDynamicUnit.moving);

            // Only a moving unit with a non-zero target turns to face it; Vector3.zero counts as
            // having no target.
            if (mDynamicUnit.moving && mDynamicUnit.target != Vector3.zero)
            {
                mDynamicUnit.LookAt(mDynamicUnit.target);
            }

            //与主人交互的npc看不见
            SetGodNpcDisAct();
        }
        else
        {
            LogSystem.LogWarning("OnAssembleReady mDynamicUnit is null");
        }
        if (mDataObject != null)
        {
            mDataObject.QueryPropInt("Dead", ref mDead);
        }
        if (Dead)
        {
            Instance.Get<ActionControl>().SetAnimaNormalized(mAnimationProxy,ActionName.AC_DIE,0.98f);
            if (mDynamicUnit != null)
            {
                mDynamicUnit.SetCollision(false);
                StopMove();
            }
            else
            {
                LogSystem.LogWarning("mDynamicUnit SetCollision is null");
            }         
        }
        // Set before BuildWingModel, which returns early while this is false.
        mbAssembleComplete = true;
        BuildWingModel();
        ModelChanged();
	}

	public bool CanAttack
	{
		get { return mCantAttack == 0; }
	}

	public bool CanUseSkill
	{
		get { return mCantUseSkill==0 && !mbWorship; }
	}

	public bool CanMove
	{
		get { return mCantMove == 0 && !mbWorship; }
	}

	public bool Dead
	{
		get { return mDead == 1; }
	}

    protected virtual void AddObjName()
    {
        ShowObjName();
    }

    public void ShowObjName()
    {
        // A name plate is added only for a living object with an active model and a HUD
        // controller.
        if (mFBX != null && mFBX.activeSelf && !Dead && mPlayerHead != null)
        {
            mPlayerHead.AddPlayer(this);
        }
    }

    public void ShowObjHP()
    {
        if (mFBX != null && mFBX.activeSelf && mPlayerHead != null)
        {
            mPlayerHead.ShowPlayerHP(this);
        }
    }

    /// <summary>
    /// Replaces the buff effect when BuffDisplayID differs from the one shown, removing the old
    /// effect first. While riding, the new one plays with a _Ride suffix, so ID B becomes B_Ride.
    /// Without a visual transform or effect controller, mCurBuffDisplayID stays empty, so the next
    /// call tries again.
    /// </summary>
    private void SetBuffID()
	{
		string fStrName = string.Empty;
		if( mDataObject != null && mDataObject.QueryPropString(PropWriteConst.BuffDisplayID,ref fStrName) && fStrName != mCurBuffDisplayID )
		{
			if( !string.IsNullOrEmpty(mCurBuffDisplayID))
			{
				GameObject oldEffect = mEffectControl.RemoveEffectGo(this,mCurBuffDisplayID);
				EffectControl.DestroyBuffEffect(oldEffect,mVisualTrans);
				mCurBuffDisplayID = string.Empty;
			}
			if( mVisualTrans != null && mEffectControl != null )
			{
				mCurBuffDisplayID = fStrName;
                if (isOnHorse)
                {
				    mEffectControl.PlayBuffEffect(UtilTools.StringBuilder(mCurBuffDisplayID,"_Ride"),this,SetBuffSize,mCurBuffDisplayID);
                }
                else
                {
				    mEffectControl.PlayBuffEffect(mCurBuffDisplayID,this, SetBuffSize,mCurBuffDisplayID);
                }
			}
		}
	}
    /// <summary>
    /// Load callback from PlayBuffEffect. With exactly two arguments, the second is the buff ID and
    /// the effect is registered under it; any other count destroys the object.
    /// </summary>
    protected virtual void SetBuffSize( VarStore args)
    {
        GameObject go = args[0] as GameObject;
		if( args.GetParamsCount() == 2)
		{
			string name = args[1].ToString();
	        if (null != go)
	        {
				mEffectControl.AddEffectGo(this,name, go);
	        }
		}
		else
		{
			EffectControl.DestroyEffect(go,true);
		}
    }

    public virtual void OnObjectProperty()
    {
    }

    /// <summary>
    /// OnObjectPropertyChange
    /// </summary>
    /// <param name="strPropName"></param>
    public void OnObjectPropertyChange(string strPropName)
    {
        // Unknown property names are ignored. Handlers run in registration order and null entries
        // are skipped. Each call is wrapped, so a failing handler is logged and the rest still
        // run.
        if (!mPropChangeDicts.ContainsKey(strPropName))
        {
            return;
        }
        List<OnPropChange> propChanges = mPropChangeDicts[strPropName];
        for (int i=0; i<propChanges.Count; ++i)
        {
            OnPropChange proChange = propChanges[i];
            if (proChange==null)
            {
                continue;
            }
            try
            {
                proChange(strPropName);
            }
            catch (System.Exception ex)
            {
                LogSystem.LogError(ex.ToString());
            }
        }
    }
	/// <summary>
	/// Returns the weapon, horse, wing and wing model to the pool and empties their assemble names.
	/// Clearing mstrAssembleHorse also clears the ride data. on_prop_TaskResource_change calls this
	/// before reassembling.
	/// </summary>
	protected void DeleteObjModel()
	{
        mstrAssembleWing = string.Empty;
        mstrAssembleWeapon = string.Empty;
		mstrAssembleHorse = string.Empty;
        mstrAssembleWingModel = string.Empty;
        CacheObjects.DestoryPoolObject(moWeapon);
        moWeapon = null;
        CacheObjects.DestoryPoolObject(mHorse);
        mHorse = null;
        CacheObjects.DestoryPoolObject(moWing);
        moWing = null;
        CacheObjects.DestoryPoolObject(moWingModel);
        moWingModel = null;
        if (doubleWeapon)
        {
            CacheObjects.DestoryPoolObject(leftWeapon);
            leftWeapon = null;
        }
	}

    protected virtual void Upgrade()
    {
    }
    /// <summary>
    /// Teardown before removal. Links are cleared in both directions. Assembly is disabled, so a
    /// wing load that arrives later is discarded. The GVG effect and the selection are cleared, the
    /// pet idle timer stops, and the unit is removed from the scene. Without a unit or a scene,
    /// OnDestroyIns is called directly instead.
    /// </summary>
    public virtual void OnRemoveObjectBefore( bool bImmediatelyDelete = false )
    {
        // In a station scene, a drink NPC whose model is visible creates the wine jar model if
        // none exists yet.
        if (GameSceneManager.bStationScene && this is CNpcObject)
        {
            CNpcObject npcObj = this as CNpcObject;
            if (npcObj != null && npcObj.mNpcInfo != null && npcObj.mNpcInfo.strScript== "DrinkNpc" && npcObj.mFBX != null && npcObj.mFBX.activeInHierarchy == true && PigWineJarManager.GetInstance().mWineFbx == null)
            {
                PigWineJarManager.GetInstance().CreateWineJarFBX(this);
            }
        }    

        RemoveLink();
        mbAssembleComplete = false;
        mbCanAssemble = false;
        RemoveGVG_SkillEffectObject();

		try{
			if(CustomSelection.mSelectObj != null && mstrIdent == CustomSelection.getSelectionIdent())
			{
				CustomSelection.SetSelection(SysUtils.ObjectID.zero);
			}  
		}
        catch( System.Exception ex )
        {
            LogSystem.LogError("OnRemoveObjectBefore1",ex.ToString() );
		}

        try
        {
            RemoveIdleTimer();

            if (mDynamicUnit != null && GameSceneManager.scene != null)
            {
                GameSceneManager.scene.RemoveDynamicUnit(mDynamicUnit,true,bImmediatelyDelete);
            }
            else
            {
                OnDestroyIns();
                LogSystem.LogWarning("OnRemoveObjectBefore Error",
                                  mDynamicUnit != null,
                                  GameSceneManager.scene != null,
                                  mstrIdent," ", mstrScript," ", mConfig," ", this.ToString());
            }
        }
        catch (System.Exception ex)
        {
            LogSystem.LogError("OnRemoveObjectBefore2",ex.ToString());
        }
	}
    /// <summary>
    /// Drops the batched model data kept under this object's ident.
    /// </summary>
    public virtual void OnRemoveObject()
    {
        GameObjectManager.RemoveModelData(mstrIdent);
    }

    /// <summary>
    /// Server teleport: any movement stops, and the unit is placed at the data object's position,
    /// including Y, with its orientation.
    /// </summary>
    public virtual void OnLocation()
	{
		if( mDataObject == null )
		{
			if (string.IsNullOrEmpty(Name))
			{
				LogSystem.LogWarning("CGameObject Recive OnLocation, but mDataObject is NUll!");
			}
			else
			{
				LogSystem.LogWarning(Name,"Recive OnLocation, but mDataObject is NUll!");
			}
			return;
		}
		Vector3 vecNext = Vector3.zero;//下一个位置
		vecNext.x = mDataObject.GetPosiX();
		vecNext.y = mDataObject.GetPosiY();
		vecNext.z = mDataObject.GetPosiZ();
		Vector3 tempVecNext = vecNext;//下一个位置
		orient = mDataObject.GetOrient();

		if( mDynamicUnit != null )
		{
			mDynamicUnit.Stop();
			mDynamicUnit.OnLocation(tempVecNext , orient);
		}
		else
		{
			if (string.IsNullOrEmpty(Name))
			{
				LogSystem.LogWarning("CGameObject Recive OnLocation, but mDynamicUnit is NUll!");
			}
			else
			{
				LogSystem.LogWarning(Name,"Recive OnLocation, but mDynamicUnit is NUll!");
			}
		}
	}

    /// <summary>
    /// Centre of a grid cell, with cells counted row by row: row = index / iGWC and col = index %
    /// iGWC. With iGWC 10 and a cell size of 2, index 23 gives row 2 and column 3, so the centre is
    /// at GSP.x + 7 and GSP.z + 5. Y is sampled from the terrain. Indices outside 0 to iGHC*iGWC-1
    /// give Vector3.zero.
    /// </summary>
    private static Vector3 GetGridCenter(int iGridIndex)
    {
        if (iGridIndex > -1 && iGridIndex < GameSceneManager.iGHC * GameSceneManager.iGWC)
        {
            int row = iGridIndex / GameSceneManager.iGWC;
            int col = iGridIndex % GameSceneManager.iGWC;
            float centerX = GameSceneManager.GSP.x + col * GameSceneManager.fGridSize + GameSceneManager.fGridSize * 0.5f;
            float centerZ = GameSceneManager.GSP.z + row * GameSceneManager.fGridSize + GameSceneManager.fGridSize * 0.5f;
            Vector3 center = new Vector3(centerX, 0f, centerZ);
            center.y = GameScene.mainScene.SampleHeight(center, true);
            return center;
        }
        return Vector3.zero;
    }

    // call with grid active
    public virtual void on_location_grid()
    {
    }
    // call with grid moving
    public virtual void on_moving_grid()
    {
    }
	public virtual void OnMoving()
	{
		if (Dead)
		{
			return;
		}
		if (mDataObject == null)
		{
			return;
		}
		float posDestX = mDataObject.GetDestX();
		float posDestY = mDataObject.GetDestY();
		float posDestZ = mDataObject.GetDestZZ();
		float fMoveSpeed = mDataObject.GetMoveSpeed();
		int moveMode = mDataObject.GetMode();
        // MathUtils compares the new destination with the last one in XZ. Within 0.5 it counts as
        // unchanged and only the orientation is updated; otherwise it becomes the new mDestPos.
        if (!MathUtils.Distance2DLessEqual(mDestPos.x, mDestPos.z, posDestX, posDestZ, 0.5f))
        {
            // A server speed of 0 falls back to the last value read from the MoveSpeed property.
            if (fMoveSpeed == 0)
            {
                fMoveSpeed = mfMoveSpeed;
            }
            mDestPos.x = posDestX;
            mDestPos.y = posDestY;
            mDestPos.z = posDestZ;

            // Flying eases toward the point with the fixed arguments 0.15 and 3 instead of walking
            // at speed. For walking moves, JoyCantRotate decides whether the unit may turn.
            if (moveMode == (int)MOTION_MODE_ENUM.MMODE_FLY)
            {
                if (mDynamicUnit != null)
                {
                    mDynamicUnit.EaseMove(mDestPos, 0.15f, 3);
                }
            } 
            else if( moveMode == (int)MOTION_MODE_ENUM.MMODE_MOTION)
            {
                if (mDynamicUnit != null)
                {
                    orient = MathUtils.Rad3Deg(mDynamicUnit.rotation.eulerAngles.y);
                    mDynamicUnit.Move(mDestPos, fMoveSpeed, !mJoyCantRotate);
                }
            }
            else
            {
                if (mDynamicUnit != null)
                {
                    mDynamicUnit.Move(mDestPos, fMoveSpeed, !mJoyCantRotate);
                }
            }
        }
        else
        {
            //朝向没有变化
            orient = mDataObject.GetDestOrient();
            if (mDynamicUnit != null)
            {
                //朝向没有变化
                float fCurOrient = MathUtils.Rad3Deg(mDynamicUnit.rotation.eulerAngles.y);
                // No rotation is applied when MathUtils finds the unit already at the destination
                // orientation.
                if (MathUtils.FloatEquals(orient, fCurOrient))
                {
                    return;
                }
                else
                {
                    mDynamicUnit.RotaionY(orient, true);
                }
            }
        }
	}
	#region 关联
    /// <summary>
    /// Incoming links: entries whose unit is attached to this object's unit, and entries that
    /// arrived before this object had a unit. OnLinkToCallBack attaches the cached entries later.
    /// </summary>
    private List<LinkData> bLinkDatas = new List<LinkData>();
    private List<LinkData> bLinkCacheDatas = new List<LinkData>();
    /// <summary>
    /// Deferred callbacks, run from OnCreateCallback. linkdelegate finishes this object's own
    /// outgoing link, and linktodelegate attaches cached incoming links.
    /// </summary>
    private UserDelegate linkdelegate = new UserDelegate();
    private UserDelegate linktodelegate = new UserDelegate();
    /// <summary>
    /// Target side of a link. Without a unit yet, the data is cached and OnLinkToCallBack is
    /// queued. Otherwise the linking unit is attached at the given position and orientation, at
    /// most once per data object.
    /// </summary>
    public void BLinkTo(LinkData data)
    {
        if (data == null)
        {
            return;
        }
        if (mDynamicUnit == null)
        {
            //装载模式
            if (!bLinkCacheDatas.Contains(data))
            {
                bLinkCacheDatas.Add(data);
            }
            if (linktodelegate != null)
            {
                linktodelegate.AppendCalls(OnLinkToCallBack);
            }
            
        }
        else if(!bLinkDatas.Contains(data))
        { 
            LogSystem.LogWarning(data.strident, " link to " + mstrIdent.ToString() + " success");
            mDynamicUnit.SetDynamicLink(data.position,data.orient,data.self);
            bLinkDatas.Add(data);
        }
    }

    /// <summary>
    /// Drains the cache in arrival order and attaches each entry that is not already linked. Until
    /// a unit exists it does nothing, and the cache is kept for a later call.
    /// </summary>
    private void OnLinkToCallBack(params object[] args)
    {
        if (mDynamicUnit == null)
        {
            return;
        }
        while (bLinkCacheDatas.Count > 0)
        {
            LinkData data = bLinkCacheDatas[0];
            bLinkCacheDatas.RemoveAt(0);
            if (!bLinkDatas.Contains(data))
            {
                LogSystem.LogWarning(data.strident, " link to " + mstrIdent.ToString() + " success");
                mDynamicUnit.SetDynamicLink(data.position, data.orient, data.self);
                bLinkDatas.Add(data);
            }
        }
    }
    /// <summary>
    /// 获取被自己link的神将
    /// </summary>
    /// <returns></returns>
    public CNpcObject GetGodLinkData()
    {
        // Returns the first linked object that is a god NPC, or null.
        for (int i = 0; i < bLinkDatas.Count; i++)
        {
            CGameObject linkedObj = ObjectManager.FindObject(bLinkDatas[i].strident);
            if (linkedObj is CNpcObject && CNpcObject.bObjIsGod(linkedObj))
            {
                return linkedObj as CNpcObject;
            }
        }

        return null;
    }
    /// <summary>
    /// 获取自己link的目标对象    
    /// </summary> 
    /// <returns></returns>
    public CGameObject GetRoleData()
    {
        // Returns the first entry whose targetIdent resolves to a live object, or null.
        for (int i = 0; i < bLinkDatas.Count; i++)
        {
            CGameObject linkedObj = ObjectManager.FindObject(bLinkDatas[i].targetIdent);
            if (linkedObj != null)
            {
                return linkedObj;
            }
        }
        return null;
    }
    /// <summary>
    /// Runs one frame after the instance is created (see CreateState) and fires the queued link
    /// callbacks.
    /// </summary>
    private void OnCreateCallback(VarStore args)
    {
        if (linkData != null)
        {
            if (linkData.state == LinkState.START)
            {
                if (linkdelegate != null)
                {
                    linkdelegate.ExecuteCalls();
                }
            }
        }
        if (bLinkCacheDatas != null)
        {
            int count = bLinkCacheDatas.Count;
            if (count>0)
            {
                if (linktodelegate != null)
                {
                    linktodelegate.ExecuteCalls();
                }
            }
        }
    }
    /// <summary>
    /// Detaches the given link's unit. Nothing changes unless both that unit and this object's unit
    /// exist.
    /// </summary>
    public void BUnLink(LinkData data)
    {
        if (data == null)
        {
            return;
        }
        if (data.self == null)
        {
            return;
        }
        if (mDynamicUnit == null)
        {
            return;
        }
        mDynamicUnit.RemoveLinkDynamic(data.self);
        if (bLinkDatas != null)
        {
            bLinkDatas.Remove(data);
        }
    }
    /// <summary>
    /// 将其他节点关联到自己
    /// 种子被绑定到藤架子上
    /// 场景里的物件建筑等等都可以使用次功能，需要自己定节点数据
    /// </summary>
    /// <param name="targetIdent"></param>
    /// <param name="position"></param>
    /// <param name="orient"></param>

    public virtual void OnLinkTo(SysUtils.ObjectID targetIdent, Vector3 position, float orient)
    {
        // Subscribes to object add and remove events, so the link follows its target leaving and
        // coming back; UnLink and RemoveLink unsubscribe. An existing link data object is reused,
        // and cacheActive records whether the instance is visible right now.
        ObjectManager.ObjAddOrRemoveChange.AppendCalls(ObjAddOrRemove);
        if (linkData == null)
        {
            linkData = new LinkData();
        }
        linkData.state = LinkState.START;
        linkData.position = position;
        linkData.orient = orient;
        linkData.strident = mstrIdent;
        linkData.targetIdent = targetIdent;
        if( mDynamicUnit == null || mDynamicUnit.ins == null || !mDynamicUnit.ins.activeSelf )
        {
            linkData.cacheActive = false;
        }     
        else
        {
            linkData.cacheActive = true;
        }
        CGameObject destObj = null;
        // If the target is present, the link is made now when this object has a unit, or
        // OnLinkCallBack is queued for after creation. If the target is absent, the link is marked
        // lost and a visible instance is hidden, with cacheActive remembering that it was visible.
        if (ObjectManager.mObjects.TryGetValue(targetIdent, out destObj) && destObj != null)
        {
            linkData.loss = false;
            linkData.target = destObj;

            if (mDynamicUnit != null)
            {
                linkData.self = mDynamicUnit;
                linkData.state = LinkState.SUCCESS;
                OnActive( linkData.cacheActive );
                destObj.BLinkTo(linkData);
            }
            else
            {
                if (linkdelegate != null)
                {
                    linkdelegate.AppendCalls(OnLinkCallBack);
                }
            }
        }
        else
        {
            //link的节点不存在
            LogSystem.LogWarning("link target is null , ident = ",targetIdent);
            linkData.loss = true;
            if (mDynamicUnit == null)
            {
                linkData.cacheActive = false;
            }
            else if (mDynamicUnit.ins == null || !mDynamicUnit.ins.activeSelf)
            {
                linkData.cacheActive = false;
            }
            else
            {
                GameObjectUtils.SetActive(mDynamicUnit.ins, false);
                linkData.cacheActive = true;
            }
            
        } 
    }
    /// <summary>
    /// Finishes OnLinkTo once the unit exists, then removes itself from linkdelegate so it runs
    /// only once.
    /// </summary>
    private void OnLinkCallBack(params object[] args)
    {
        //种子的位置应该在BLinkTo的时候执行
        if (mDynamicUnit != null)
        {
            linkData.self = mDynamicUnit;
            linkData.state = LinkState.SUCCESS;
            OnActive(linkData.cacheActive);
            linkData.target.BLinkTo(linkData);
            if (linkdelegate != null)
            {
                linkdelegate.RemoveCalls(OnLinkCallBack);
            }
        }
    }
    /// <summary>
    /// args[0] is the object that was added or removed, and args[1] says whether it was added. Only
    /// changes to this link's target matter. A lost target that comes back is linked again, at once
    /// or after creation. A target that leaves marks the link lost, resets its state and hides the
    /// instance.
    /// </summary>
    private void ObjAddOrRemove(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        if (linkData == null)
        {
            return;
        }
        CGameObject changedObj = args[0] as CGameObject;
        bool added = (bool)args[1];
        if (changedObj != null && changedObj.mstrIdent.Equals(linkData.targetIdent))
        {
            if (added == true)
            {
                if (linkData.loss)
                {
                    LogSystem.LogWarning("link target is appear , ident = ", linkData.targetIdent);
                    linkData.loss = false;
                    linkData.target = changedObj;
                    if (mDynamicUnit != null)
                    {
                        linkData.self = mDynamicUnit;
                        linkData.state = LinkState.SUCCESS;
                        changedObj.BLinkTo(linkData);
                        // 记录头顶角标真实状态
                        OnActive(linkData.cacheActive);
                    }
                    else 
                    {
                        //通过延迟加载解决
                        if (linkdelegate != null)
                        {
                            linkdelegate.AppendCalls(OnLinkCallBack);
                        }
                    }
                }
            }
            else
            {
                LogSystem.LogWarning("link target is loss , ident = ", linkData.targetIdent);
                if (!linkData.loss)
                {
                    //没有找到Link节点,通知移除
                    linkData.loss = true;
                    linkData.target = null;
                    linkData.state = LinkState.NULL;
                    if (mDynamicUnit == null)
                    {
                        // 记录头顶角标真实状态,第一次设置为隐藏状态，由上马骑马的时候来做显隐设置
                        linkData.cacheActive = false;
                    }
                    else if (mDynamicUnit.ins == null || !mDynamicUnit.ins.activeSelf)
                    {
                        linkData.cacheActive = false;
                    }
                    else  // 切换地图的时候
                    {
                        GameObjectUtils.SetActive(mDynamicUnit.ins,false);
                        linkData.cacheActive = true;

                    }
                }
            }
        }
    }
    /// <summary>
    /// Ends the outgoing link: the target detaches this unit, and a god NPC makes the target's
    /// hidden model visible again. The add/remove subscription is dropped. Without a link, nothing
    /// happens.
    /// </summary>
    public virtual void UnLink()
    {
        if (linkData != null)
        {
            linkData.state = LinkState.END;
            if (mDynamicUnit != null)
            {
                if (linkData.target != null)
                {
                    linkData.target.BUnLink(linkData);
                }
                //神将link出去link不到角色 解决版本BUG
                if(CNpcObject.bObjIsGod(this))
                {
                    CGameObject cob = linkData.target;
                    if (cob != null)
                    {
                        if(cob.mFBX!=null && !cob.mFBX.activeSelf)
                        {
                            cob.Show();
                        }
                    }
                }
                
            }
            linkData = null;
            ObjectManager.ObjAddOrRemoveChange.RemoveCalls(ObjAddOrRemove);
        }
    }

    /// <summary>
    /// Clears both link directions, the cached entries and the queued callbacks without detaching
    /// any units. Called during removal.
    /// </summary>
    private void RemoveLink()
    {
        linkData = null;
        if (bLinkDatas != null)
        {
            bLinkDatas.Clear();      
        }
        if (bLinkCacheDatas != null)
        {
            bLinkCacheDatas.Clear();
        }
        if (linkdelegate != null)
        {
            linkdelegate.ClearCalls();
        }
        if (linktodelegate != null)
        {
            linktodelegate.ClearCalls();
        }

        ObjectManager.ObjAddOrRemoveChange.RemoveCalls(ObjAddOrRemove);

    }
	#endregion
	public virtual void StopMove()
	{
		if (mDynamicUnit != null)
		{
			mDynamicUnit.Stop();
		}
	}
	
	public virtual void RemoveName()
	{


	}

	/// <summary>
	/// Shows damage text over this object. Hits on the main role use the Self style and all others
	/// use Other.
	/// </summary>
	public virtual void DisplayInfo( string hurt, SkillDefine.EHIT_TYPE damageType ,bool camerShake = false, bool bPetHit = false, bool bGodHit = false)
	{
		PlayerHeadControl.HurtType fDamageType = PlayerHeadControl.HurtType.Other;
		if (this is CRoleObject)
		{
			fDamageType = PlayerHeadControl.HurtType.Self;
		}

		if( mPlayerHead != null )
		{
			mPlayerHead.DisPlayHurtInfo(this,hurt,fDamageType,damageType,camerShake,bPetHit,bGodHit);
		}

	}
    /// <summary>
    /// 骑马状态下动作播放
    /// </summary>
    /// <param name="actionName"></param>
    public void DoHorse_QuiteIdle_Action(string actionName)
    {
        // Plays the given clip on the horse's animation proxy; needs the action controller.
        if (mActionControl == null)
        {
            return;
        }
        mActionControl.DoAction(mHorseAnimationProxy, actionName);
    }
    public void DoHorse_OldIdle_Action()
    {
        if (mActionControl == null)
        {
            return;
        }
        mActionControl.DoAction(mHorseAnimationProxy, ActionName.AC_HORSE_RIDER_IDLE);
    }

    private float mfOnHorseY = 0.7f;
    private float mfOnFabaoOffsetY = -0.68f;

    /// <summary>
    /// 当前动作
    /// </summary>
    private string mstrCurActionName = ActionName.AC_STAND;
    public virtual void DoAciton(string strActionName)
    {
        // The requested name is stored before any check, even when nothing can play. OnHorse,
        // AddWingModel and ShowHorse_NoDestroy replay it later.
        mstrCurActionName = strActionName;
		if (mActionControl == null)
		{
			return;
		}
		// While riding, only stand and run are played, as rider clips from GetActionNums plus the
		// matching horse action. Other names only reach the wing model. Without ride data, nothing
		// plays at all.
		if (mHorse != null)
		{
			if (mLocalRideVo == null)
			{
				return;
			}
			if (strActionName.Equals(ActionName.AC_STAND))
			{
                SetHorseAction(ActionName.AC_HORSE_RIDER_IDLE, ActionName.AC_Ridle_qt);
                mActionControl.DoAction(mAnimationProxy, GetActionNums(ActionName.AC_STAND));
			}
			else if (strActionName.Equals(ActionName.AC_PAO))
			{
                SetHorseAction(ActionName.AC_HORSE_RIDER_RUN, ActionName.AC_Rrun_qt);
                mActionControl.DoAction(mAnimationProxy, GetActionNums(ActionName.AC_PAO));
			}


			if (moWingModel != null)
			{
                mActionControl.DoAction(mWingModelAnimationProxy, strActionName);
			}
		}
		else
		{
			//如果是宠物不允许直接播待机
			if (CNpcObject.bObjIsPet(this))
			{
				// Pets get a 10-second repeating idle timer, keyed by their ident, while standing
				// and not casting; any other action removes it.
				if (strActionName.Equals(ActionName.AC_STAND) && !IsPlaySkill)
				{
					string timerKey = mstrIdent.ToString();
					if (!TimerManager.IsHaveTimer(timerKey))
					{
						TimerManager.AddTimerRepeat(timerKey, 10f, DoIdleAction);
					}
				}
				else
				{
					RemoveIdleTimer();
				}
			}
            // Nothing plays while appearing. Standing prefers the proxy's main clip name when one
            // is configured, for the body and the wing alike.
            if (!appearing)
            {
                if (strActionName.Equals(ActionName.AC_STAND))
                {
                    if (mAnimationProxy != null && mAnimationProxy.mMainClip != null)
                    {
                        mActionControl.DoAction(mAnimationProxy, mAnimationProxy.mMainClip.strName);
                    }
                    else
                    {
                        mActionControl.DoAction(mAnimationProxy, strActionName);
                    }
                    if (mWingModelAnimationProxy != null && mWingModelAnimationProxy.mMainClip != null)
                    {
                        mActionControl.DoAction(mWingModelAnimationProxy, mWingModelAnimationProxy.mMainClip.strName);
                    }
                    else
                    {
                        mActionControl.DoAction(mWingModelAnimationProxy, strActionName);
                    }
                }
                else
                {
			        mActionControl.DoAction(mAnimationProxy,strActionName);
                    mActionControl.DoAction(mWingModelAnimationProxy,strActionName);
                }
            }
		}
	}


    public void PlayWingModelAction(string strActionName)
    {
        if (mWingModelAnimationProxy != null)
        {
            mActionControl.DoAction(mWingModelAnimationProxy, strActionName);
        }
    }

	/// <summary>
	/// Pet idle timer callback. It stops its own timer when there is no data object, no master, the
	/// master is not found, or the master is fighting. Otherwise, if the pet is still standing, it
	/// plays AC_STAND1 with AC_STAND as the follow-up.
	/// </summary>
	private void DoIdleAction()
	{
		SysUtils.ObjectID mailObj = SysUtils.ObjectID.zero;
		if (mDataObject == null)
		{
			RemoveIdleTimer();
			return;
		}
        mDataObject.QueryPropObject(PropWriteConst.Master, ref mailObj);
		
		if (mailObj.Equals(SysUtils.ObjectID.zero))
		{
			RemoveIdleTimer();
			return;
		}
		CGameObject masterObj = ObjectManager.FindObject(mailObj);
		if (masterObj == null)
		{
			RemoveIdleTimer();
			return;
		}
		int nFight = 0;
		masterObj.mDataObject.QueryPropInt(PropWriteConst.FightState, ref nFight);
		if (nFight == 1) // 1: in combat (the FightState property)
		{
			RemoveIdleTimer();
			return;
		}
		if (mAnimationProxy != null && mAnimationProxy.mAnimation != null && mstrCurActionName.Equals(ActionName.AC_STAND))
		{
			mActionControl.DoAction(this, ActionName.AC_STAND1, ActionName.AC_STAND);
		}
	}
	
	/// <summary>
	/// The timer key is the ident string, the same key DoAciton uses when it creates the timer.
	/// </summary>
	private void RemoveIdleTimer()
	{
		string timerKey = mstrIdent.ToString();
		if (TimerManager.IsHaveTimer(timerKey))
		{
			TimerManager.DestroyTimer(timerKey);
		}
	}

	public virtual void PlayEffect( string strEffectName, CGameObject target = null )
	{
		if (mEffectControl != null )
		{
		    mEffectControl.PlayEffect( strEffectName, this, target );
        }
	}

    /// <summary>
    /// Keeps the GVG effect in line with the GVG_SkillEffect property. Inactive removes it. Active
    /// with a positive value creates it, or replaces it when the held one does not equal the value.
    /// A value of 0 or less removes it. Needs the data object and the visual transform.
    /// </summary>
    private void CheckGVG_SkillEffect(bool result)
    {
        if (!result)
        {
            RemoveGVG_SkillEffectObject();
        }
        else
        {
            if (mDataObject == null || mVisualTrans == null)
            {
                return;
            }
            int effect = 0;
            mDataObject.QueryPropInt(PropWriteConst.GVG_SkillEffect, ref effect);
            if (effect > 0)
            {
                if (GVG_SkillEffectObject.Null)
                {
                    CreateGVG_SkillEffectObject(effect);
                }
                else if (!GVG_SkillEffectObject.Equals(effect))
                {
                    RemoveGVG_SkillEffectObject();
                    CreateGVG_SkillEffectObject(effect);
                }
            }
            else
            {
                RemoveGVG_SkillEffectObject();
            }
        }
    }

    /// <summary>
    /// Destroys a loaded effect and resets the flags. If the effect is still loading, it sets
    /// bDestroy instead, so the load callback removes it when it arrives.
    /// </summary>
    private void RemoveGVG_SkillEffectObject()
    {
        if (!GVG_SkillEffectObject.Null)
        {
            EffectControl.DestroyEffect(GVG_SkillEffectObject.GVG_SkillEffectObject, true);
            GVG_SkillEffectObject.GVG_SkillEffectObject = null;
            GVG_SkillEffectObject.bLoadEffect = false;
            GVG_SkillEffectObject.bDestroy = false;
        }
        else if (GVG_SkillEffectObject.bLoadEffect)
        {
            GVG_SkillEffectObject.bDestroy = true;
        }
    }

    /// <summary>
    /// At most one effect at a time: returns while one is held or loading. The asset name is
    /// GVG_SkillEffect followed by the value, so 2 loads GVG_SkillEffect2.
    /// </summary>
    private void CreateGVG_SkillEffectObject(int effect)
    {
        if (!GVG_SkillEffectObject.Null)
        {
            return;
        }
        if (GVG_SkillEffectObject.bLoadEffect)
        {
            return;
        }
        GVG_SkillEffectObject.effectFlag = effect;
        GVG_SkillEffectObject.bDestroy = false;
        GVG_SkillEffectObject.bLoadEffect = true;
        Instance.Get<EffectControl>().LoadEffectAsset(UtilTools.StringBuilder("GVG_SkillEffect", effect), LoadGVG_SkillEffectObject, true);
    }

    /// <summary>
    /// Attaches the loaded effect using the offsets, angles and scale from its info, where a scale
    /// of 0 means 1. If removal was asked for during the load, the effect is destroyed right away.
    /// </summary>
    private void LoadGVG_SkillEffectObject(VarStore args)
    {
        if (args == null)
        {
            return;
        }
        GameObject go = args[0] as GameObject;
        if (go == null)
        {
            return;
        }
        EffectControlEffectInfo info = args[1] as EffectControlEffectInfo;
        args.Collect();
        if (this == null)
        {
            DestroyUtils.GameDestory(go);
            return;
        }
        if (mVisualTrans != null && info != null)
        {
            go.transform.parent = mVisualTrans;
            go.transform.localPosition = new Vector3(info.OffsetX, info.OffsetY, info.OffsetZ);
            go.transform.localEulerAngles = new Vector3(info.OffsetRX, info.fAngleY, 0f);
            float effectScale = info.fScale == 0f ? 1f : info.fScale;
            go.transform.localScale = Vector3.one * effectScale;
        }
        GVG_SkillEffectObject.GVG_SkillEffectObject = go;
        GVG_SkillEffectObject.bLoadEffect = false;
        if (GVG_SkillEffectObject.bDestroy)
        {
            RemoveGVG_SkillEffectObject();
        }
    }

    public virtual void PlaySkill(string strSkillName, CGameObject target = null, Vector3 pos = default(Vector3), bool bSprint = false, float skillRotateY = 0)
    {
        if (mDynamicUnit == null) return;
        if (Dead)
        {    
            return;
        }
        // IsReachDest is true whenever a unit exists, so a moving unit is stopped before the skill
        // plays.
        if (IsReachDest())
        {
            if (mDynamicUnit.moving)
            {
                StopMove();
            }
        }
        else
        {
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.EffectsPath, "MoveEffect"), delegate(VarStore args)
            {
                if (args != null)
                {
                    GameObject prefab = args[0] as GameObject;
                    args.Collect();
                    if (null != prefab)
                    {
                        GameObject go = CacheObjects.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                        if (go != null)
                        {
                            if( mDynamicUnit != null )
                            {
                                go.transform.parent = mDynamicUnit.ins.transform;
                            }                         
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                            go.transform.localRotation = Quaternion.identity;
                        }
                    }
                }
                if( mDynamicUnit != null )
                {
                    mDynamicUnit.Move(mDestPos, mfMoveSpeed * 10);
                }
            });
        }
        // The accumulate-effect flag is true only for the main role casting without a target.
        bool bAccEffect = (this is CRoleObject) && (null == target);
        if (mSkillControl != null)
        {
            mSkillControl.PlaySkill(strSkillName, this, target, bAccEffect, pos, bSprint, skillRotateY);
        }
    }
    /// <summary>
    /// Reports only whether a dynamic unit exists.
    /// </summary>
    public bool IsReachDest()
    {
        if (mDynamicUnit != null)
        {
            return true;
        }
        return false;
    }
    #region IObject
    /// <summary>
    /// 坐标
    /// </summary>
    public Vector3 Position
    {
        // Prefers the visual transform, then the last destination when no unit exists, then the
        // unit's position.
        get
        {
            if (mVisualTrans != null)
            {
                return mVisualTrans.position;
            }
            if (mDynamicUnit == null)
            {
                return mDestPos;
            }
            return mDynamicUnit.position;
        }
    }
    /// <summary>
    /// 朝向
    /// </summary>
    public Vector3 Forward
    {
        get
        {
            if (mVisualTrans != null)
            {
                return mVisualTrans.forward;
            }

            return Rotation * Vector3.forward;
        }
    }
    /// <summary>
    /// 方向
    /// </summary>
    public Quaternion Rotation
    {
        // Falls back to orient, in radians, when neither a transform nor a unit exists.
        get
        {
            if (mVisualTrans != null)
            {
                return mVisualTrans.rotation;
            }
            if (mDynamicUnit != null)
            {
				return mDynamicUnit.rotation;
            }
            return Quaternion.Euler(0, orient*Mathf.Rad2Deg, 0);
        }
	}
	/// <summary>
	/// 隐藏
	/// </summary>
	public void Hide()
	{
        // Hides the model, adds a DisPlayGameObj component pointing at it, and hides the HUD text
        // for this ident.
        if (mVisualTrans != null && mFBX != null)
        {
            GameObjectUtils.SetActive(mFBX, false);
            DisPlayGameObj disPlay = mVisualTrans.gameObject.AddComponent<DisPlayGameObj>();
            disPlay.mTarget = mFBX;
        }
        if (mPlayerHead != null)
        {
            mPlayerHead.HideText(mstrIdent);
        }
	}
	/// <summary>
	/// 显示
	/// </summary>
	public void Show()
	{
        if (mVisualTrans != null && mFBX != null)
        {
            GameObjectUtils.SetActive(mFBX, true);
        }
        // If the HUD cannot show existing text for this ident, the name plate is added again.
        if (mPlayerHead != null && !mPlayerHead.ShowText(mstrIdent))
        {
            AddObjName();
        }
	}
	#endregion
	
	private void CheckHijackArrow()
	{
		if (m_IsShowHijackArrow)
		{
			DisplayHijackArrow(true);
		}
		else
		{
			DisplayHijackArrow(false);
		}
	}
	
	#region 角色的箭头
    private GameObject mArrowModel = null;
    private GameObject m_ObjHijackArrow = null;
    private bool m_IsShowHijackArrow = false;
    private bool m_IsLoadingHijackArrow = false;

    public void DestroyRoleArrow()
    {
        mbShowArrowModel = false;
        if (mArrowModel != null)
        {
            CacheObjects.DestoryObject(mArrowModel);
            mArrowModel = null;
        }
    }
	/// <summary>
	/// Showing loads the arrow asset once. It is skipped if an arrow exists, there is no visual
	/// transform, or a load is in flight. Hiding destroys the arrow.
	/// </summary>
	private void DisplayHijackArrow(bool bShow)
	{
		if (bShow)
		{
			if (m_ObjHijackArrow != null)
			{
				return;
			}
			if (mVisualTrans == null)
			{
				return;
			}
			if (m_IsLoadingHijackArrow)
			{
				return;
			}
			m_IsLoadingHijackArrow = true;
			ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.NpcEffectPath,"E6000601_03"), HijackArrowLoadComplete);
		}
		else
		{
			if (m_ObjHijackArrow != null)
			{
				CacheObjects.DestoryObject(m_ObjHijackArrow);
				m_ObjHijackArrow = null;
			}
		}
	}
	
	/// <summary>
	/// The arrow sits at the head point when there is one, otherwise 3.5 units above the visual
	/// root.
	/// </summary>
	private void HijackArrowLoadComplete(VarStore args)
	{
		m_IsLoadingHijackArrow = false;
		Object prefab = args[0] as Object;
		args.Collect();
		if (prefab == null)
		{
			return;
		}
		if (this == null)
		{
			CacheObjects.DestoryObject(prefab);
			return;
		}
		m_ObjHijackArrow = CacheObjects.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		if (m_ObjHijackArrow != null)
		{
			Transform trsHeadPos = mFbxHeadPoint != null ? mFbxHeadPoint.transform : null;
			if (trsHeadPos != null)
			{
				m_ObjHijackArrow.transform.parent = trsHeadPos;
				m_ObjHijackArrow.transform.localPosition = Vector3.zero;
			}
			else
			{
				m_ObjHijackArrow.transform.parent = mVisualTrans;
				m_ObjHijackArrow.transform.localPosition = Vector3.up * 3.5f;
			}
		}
	}
	#endregion


    #region 白点圆柱的显示
    protected bool mbShowArrowModel = false;
    #endregion
	#region 翅膀

    public string mstrAssembleWing = string.Empty;

	#endregion

	#region 换装模型
    /// <summary>
    /// Rebuilds the wing model when the WingModel property differs from the assembled path. The
    /// path is empty when the object may not carry a wing or shows a task model. With the same
    /// path, only a detached wing model is attached again. With a changed path, the old model is
    /// destroyed and the shared wing count lowered. A non-empty path then loads with the count
    /// raised, and LoadWingModel or removal lowers it again.
    /// </summary>
    public void BuildWingModel()
    {
        if (!mbAssembleComplete)
        {
            return;
        }
        if (mDynamicUnit == null || mDataObject == null || mVisualTrans == null)
        {
            return;
        }
		string path = string.Empty;
		if( AssemblerControl.CanAssembleWingModel(this) && !AssemblerControl.bTaskModel(this))
        {
			mDataObject.QueryPropString(PropWriteConst.WingModel, ref path);
        }

        if ( path == mstrAssembleWingModel )
        {
            if (moWingModel != null && moWingModel.transform.parent == null)
            {
                AssemblerControl.AssemblerWingModel(this);
            }
            return;
        }

        if (moWingModel != null)
        {
            AssemblerControl.DestoryAssembleModel(mVisualTrans.gameObject, Slot.Wing);
            moWingModel = null;
            AssemblerControl.DelUseWingCount();
            RemoveWingModel();
        }
        mstrAssembleWingModel = path;

        if (!string.IsNullOrEmpty(mstrAssembleWingModel))
        {
            string targetPath = UtilTools.StringBuilder(ResourceDefine.OtherPath, mstrAssembleWingModel);
            AssemblerControl.AddUseWingCount();
            ResourceManager.LoadAsset(targetPath, LoadWingModel);

        }
        else
        {
            moWingModel = null;
            mWingModelAnimationProxy = null;
        }
    }

    /// <summary>
    /// If the object can no longer carry the wing (removal started, or no unit or transform), the
    /// load is released, the count lowered and the model data dropped. Otherwise the wing is
    /// created at prefab scale and registered as model data under the path in args[1]. AddWingModel
    /// runs only when AssemblerWingModel reports success.
    /// </summary>
    private void LoadWingModel(VarStore args)
    {
        if (!AssemblerControl.CanAssembleWingModel(this) || !mbCanAssemble || mDynamicUnit == null || mVisualTrans == null)
        {
            CacheObjects.PopCache(args[0] as UnityEngine.Object);
            ResourceManager.UnloadAsset(args);
            AssemblerControl.DelUseWingCount();

            GameObjectManager.RemoveModelData(mstrIdent, GameBatch.ModelType.WING);
            return;
        }
        GameObject prefab = args[0] as GameObject;
        if (null != prefab)
        {
			string path = args[1].ToString();
            moWingModel = CacheObjects.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            if (moWingModel != null)
            {
                moWingModel.transform.localScale = prefab.transform.localScale;
                moWingModel.name = AssemblerControl.WINGMODEL;

				GameObjectManager.AddModelData(mstrIdent,GameBatch.ModelType.WING,path,this);
                AssemblerControl.LockModelLoadEffects(moWingModel);
				
                if (AssemblerControl.AssemblerWingModel(this))
                {
                    AddWingModel();
                }
            }
        }
		else
		{
			moWingModel = null;
			mWingModelAnimationProxy = null;
            CacheObjects.PopCache(args[0] as UnityEngine.Object);
            AssemblerControl.DelUseWingCount();
			GameObjectManager.RemoveModelData(mstrIdent,GameBatch.ModelType.WING);
			LogSystem.LogWarning("DataObj is null ",args[1]);
		}
    ResourceManager.UnloadAsset(args);
    }

    ~CGameObject() {
        taskGuideObject = null;
        mWingTrans = null;

    }
	#endregion

	/// <summary>
	/// Adds the handler once per property name. With first=true it is also called at once with the
	/// property name, so it reads the current value. A repeated registration still makes that
	/// immediate call.
	/// </summary>
	public void RegistPropChange( string strPropName, OnPropChange onPropChange , bool first = true)
	{
		if( mPropChangeDicts.ContainsKey(strPropName))
		{
			List<OnPropChange> propList = mPropChangeDicts[strPropName];
			if( !propList.Contains(onPropChange))
			{
				propList.Add(onPropChange);
			}
		}
		else
		{
			List<OnPropChange> tList = new List<OnPropChange>();
			tList.Add(onPropChange);
			mPropChangeDicts.Add( strPropName, tList );
		}
		if (onPropChange != null && first)
		{
            onPropChange(strPropName);
		}
	}
    public void UnRegistPropChange(string strPropName, OnPropChange onPropChange)
    {
        if (mPropChangeDicts.ContainsKey(strPropName))
        {
            List<OnPropChange> propList = mPropChangeDicts[strPropName];
            if (propList.Contains(onPropChange))
            {
                propList.Remove(onPropChange);
            }
            if (propList.Count == 0)
            {
                mPropChangeDicts.Remove(strPropName);
            }
        }
    }
	public void on_prop_Uid_change(string strPropName)
	{
		mDataObject.QueryPropString(PropWriteConst.Uid, ref mstrUid);
	}
	public void on_prop_ServerID_change(string strPropName)
	{
		mDataObject.QueryPropInt(PropWriteConst.ServerID, ref serverID);
	}

	public void on_prop_Name_change(string strPropName)
	{
		mDataObject.QueryPropStringW(PropWriteConst.Name, ref Name);
	}
	/// <summary>
	/// A value of exactly 1 stops movement at once.
	/// </summary>
	public void on_prop_CantMove_change(string strPropName)
	{
		mDataObject.QueryPropInt(PropWriteConst.CantMove, ref mCantMove);
		if( mDynamicUnit != null && mCantMove == 1)
		{
			StopMove();
		}
	}
    /// <summary>
    ///死亡或者复活
    /// </summary>
    /// <param name="strPropName"></param>
	public void on_prop_Dead_change(string strPropName)
	{
		mDataObject.QueryPropInt(PropWriteConst.Dead, ref mDead);
        // A value of 1 means death: the selection is cleared, effects broken, collision and
        // movement stopped, and the HUD hidden except for the main role. Then the die action plays
        // and the task guide effect is dropped. Any other value revives the object: bosses and
        // elites regain collision, the object stands, and its name returns.
        if (mDead == 1)
        {
            CustomSelection.DeadRemoveSelection(this);
            BreakEffect();
            if(mDynamicUnit!=null)
            {
                mDynamicUnit.isCollider = false;
                StopMove();
            }   
            if (mPlayerHead != null && !(this is CRoleObject))
            {
                mPlayerHead.HidePlayer(mstrIdent);
            }
            DoAciton(ActionName.AC_DIE);
            if(taskGuideObject != null)
            {
                CacheObjects.DestoryPoolObject(taskGuideObject);
                taskGuideObject = null;
            }
        }
        else
        {
            if (CNpcObject.bBossOrElite(this) && mDynamicUnit != null)
            {
                mDynamicUnit.isCollider = true;
            }
            DoAciton(ActionName.AC_STAND);
            AddObjName();
        }

	}
    /// <summary>
    /// When set, on_add_object creates the unit immediately and runs OnCreateIns at once.
    /// </summary>
    protected bool bImmediatelyCreate = false;
	/// <summary>
	/// Only for the main role when the AudioPlatform flag is set. The first call is counted but not
	/// reported. Later calls report extended info only if the camp changed, so camp 1 then 2
	/// reports, and 2 then 2 does not.
	/// </summary>
	public void on_prop_Camp_change(string strPropName)
	{
		int nOldCamp = mCamp;
		mDataObject.QueryPropInt(PropWriteConst.Camp, ref mCamp);
		if (this is CRoleObject && LanvaVan.AudioPlatform)
		{
			if (isFirstTimeCamp > 1 && nOldCamp != mCamp)
			{
				string extendInfo = string.Empty;
				DragonAudio.SetRoleExtenInfo(ref extendInfo);
				LanvaVan.Instane.SetServerUseridExtend(extendInfo);
			}
			isFirstTimeCamp++;
		}
	}
	public void on_prop_NationPost_change(string strPropName)
	{
		int temp = -1;
		mDataObject.QueryPropInt(PropWriteConst.NationPost,ref temp);
		mOfficial = (NationData.ENationOfficialType)temp;
	}
	public void on_prop_BuffDisplayID_change(string strPropName)
	{
		SetBuffID();
	}
	public bool isOpenHorseFight()
	{
		if (mDataObject != null)
		{
			int state = 0;
			mDataObject.QueryPropInt("RideState",ref state);
			if ((RideState)state == RideState.Horse_New)
			{
				return true;
			}
		}
		return false;
	}



	private Transform mWingTrans;
	
	public void SetHeadPoint(GameObject fHeadObj)
	{
		mFbxHeadPoint = fHeadObj;
	}
	public enum HeadPointNodeState
	{
		ChildInFbx,
		OutFbx,
	}
	/// <summary>
	/// Moves the head point into the model (ChildInFbx) or onto the visual root (OutFbx) when it is
	/// not already there. The horse head position is recomputed each time it moves.
	/// </summary>
	public void SetHeadPointNode(HeadPointNodeState fNodeState)
	{
		switch (fNodeState)
		{
			case HeadPointNodeState.ChildInFbx:
				if (mFBX != null && mFbxHeadPoint != null && mFbxHeadPoint.transform.parent != mFBX.transform)
				{
					mFbxHeadPoint.transform.parent = mFBX.transform;
					SetHeadPosByHorse();
				}
				break;
			case HeadPointNodeState.OutFbx:
				if (mFbxHeadPoint != null && mFbxHeadPoint.transform.parent != mVisualTrans)
				{
					mFbxHeadPoint.transform.parent = mVisualTrans;
					SetHeadPosByHorse();
				}
				break;
			default:
				LogSystem.LogWarning("SetHeadPointNode() error!");
				break;
		}
	}
	/// <summary>
	/// Returns the horse's back bone from its GetBoneBackObj component, or null.
	/// </summary>
	public Transform GetBornNode()
	{
		if (mHorse != null)
		{
			GetBoneBackObj backOBj = mHorse.GetComponent<GetBoneBackObj>();
			if (backOBj != null)
			{
				if (backOBj.mBoneBack != null)
				{
					return backOBj.mBoneBack;
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Riding layout: the model is parented to the horse's back bone when one is found, and the
	/// head point is moved out to the visual root.
	/// </summary>
	public void MoveRoleNodeToHorse()
	{
		if (mHorse != null && mFBX != null )
		{
			//骨骼父子关系变换
			Transform goTrans = GetBornNode();
			if (goTrans != null)
			{
				mFBX.transform.parent = goTrans;
			}
			if (mFbxHeadPoint != null && mFbxHeadPoint.transform.parent != mVisualTrans)
			{
				//头部和魔翅父子关系变换
				SetHeadPointNode(HeadPointNodeState.OutFbx);
			}
		}
	}
	/// <summary>
	/// Reverse of MoveRoleNodeToHorse: the model returns under the visual root, and the head point
	/// goes back inside the model.
	/// </summary>
	public void MoveRoleNodeBack()
	{
		if (mFBX != null)
		{
			if (mFBX.transform.parent != mVisualTrans)
			{
				mFBX.transform.parent = mVisualTrans;
			}
			if (mFbxHeadPoint != null && mFbxHeadPoint.transform.parent != mFBX)
			{
				SetHeadPointNode(HeadPointNodeState.ChildInFbx);
			}
		}
	}


	//new 
	private Vector3 mvHeadRolePos = Vector3.zero;
	/// <summary>
	/// Horse-height copies of the rider head and wing positions, rebuilt by InitHeadPoint and
	/// SetHeadPosByHorse.
	/// </summary>
	private Vector3 mvHeadHorsePos = Vector3.zero;
	private Vector3 mvWingRolePos = Vector3.zero;
	private Vector3 mvWingHorsePos = Vector3.zero;

	/// <summary>
	/// Set by a temporary task dismount; SetTempHorseState remounts only while this is true.
	/// </summary>
	private bool isTaskDownHorse = false;


	/// <summary>
	/// Hides the horse without destroying it. It saves the model's local rotation, moves the model
	/// back under the unit's instance, and sets isShowHorse so ShowHorse_NoDestroy can undo this.
	/// </summary>
	public void DisShowHorse_NoDestroy()
	{
		if (mHorse != null)
		{
			if (mFBX != null)
			{
				//动作隐藏
				isShowHorse = true;

				GameObjectUtils.SetActive(mHorse, false);
				tempQuaternion = mFBX.transform.localRotation;
				//骨骼父子关系变换
				MoveRoleNodeBack();

				//控制器移动里边需要一下FBX的父子结构
				if (mDynamicUnit != null && mDynamicUnit.ins != null)
				{
					mFBX.transform.parent = mDynamicUnit.ins.transform;
				}
				else
				{
					LogSystem.LogWarning("DownHorse mDynamicUnit is null");
				}
				mFBX.transform.localPosition = Vector3.zero;
				mFBX.transform.localRotation = Quaternion.identity;
			}
			//装配FBX的模型、特效、声音等等
			OnFBX();
	
			//初始化RoleName飘字的高度、ActionName的高度
			InitHeadPoint();
		}
	}
	private bool isShowHorse = false;
	/// <summary>
	/// Undoes DisShowHorse_NoDestroy: shows the horse and replays the current action. It restores
	/// the horse head and wing positions, parents the model to the horse again, and restores the
	/// saved rotation.
	/// </summary>
	public void ShowHorse_NoDestroy()
	{
		if (mHorse != null && isShowHorse)
		{
			GameObjectUtils.SetActive(mHorse, true);

			DoAciton(mstrCurActionName);
			if (mFbxHeadPoint != null)
			{
				mFbxHeadPoint.transform.localPosition = GetHeadPosByHorse();
			}
			if (mWingTrans != null)
			{
				mWingTrans.localPosition = mvWingHorsePos;
			}

			MoveRoleNodeToHorse();
			mFBX.transform.localPosition = Vector3.zero;
			mFBX.transform.localRotation = tempQuaternion;
			tempQuaternion = Quaternion.identity;
			isShowHorse = false;
        }
	}
	private Quaternion tempQuaternion = Quaternion.identity;


	#region 资源切换
	/// <summary>
	/// Horse_No clears the ride data, reassembles, and shows the linked god NPC. Horse_Old and
	/// Horse_New reassemble the horse unless the main role is gathering, and Horse_New also hides
	/// the linked god NPC. Unknown values log a warning.
	/// </summary>
	public void on_prop_RideState_change(string strPropName)
	{
		int state =0;
		mDataObject.QueryPropInt("RideState", ref state);
		switch ((RideState)state)
		{
			case RideState.Horse_No:   
				mLocalRideVo = null;
				if (mDynamicUnit != null)
				{
					AssemblerControl.AssembleHorse(mDynamicUnit.ins, this, mDataObject);
					SetGodNpcDisShow();
				}
				break;
			case RideState.Horse_Old:   
				bool bShow = true;
				if (this is CRoleObject && TaskEffectContainer.IsGethering)
				{
					bShow = false;
				}
				if (bShow && mDynamicUnit != null)
				{
					AssemblerControl.AssembleHorse(mDynamicUnit.ins, this, mDataObject);
				}
				break;
			case RideState.Horse_New:
				bool bShowNewHorse = true;
				if (this is CRoleObject && TaskEffectContainer.IsGethering)
				{
					bShowNewHorse = false;
				}
				if (bShowNewHorse && mDynamicUnit != null)
				{
					AssemblerControl.AssembleHorse(mDynamicUnit.ins, this, mDataObject);
					SetGodNpcShow();
				}
				break;
			default:
				LogSystem.LogWarning("on_prop_RideState_change server prop error!");
				break;		
		}
	}
	/// <summary>
	/// Hides the linked god NPC's model if it is visible; SetGodNpcDisShow does the opposite.
	/// </summary>
	public void SetGodNpcShow()
	{
		CNpcObject cob  = GetGodLinkData();
		if (cob != null)
		{
			if (cob.mFBX != null && cob.mFBX.activeInHierarchy)
			{
				cob.SetFbxActive(false);
			}
		}
	}
	public void SetGodNpcDisShow()
	{
		CNpcObject cob  = GetGodLinkData();
		if (cob != null)
		{
			if (cob.mFBX != null && !cob.mFBX.activeInHierarchy)
			{
				cob.SetFbxActive(true);
			}
		}
	}
	/// <summary>
	/// A god NPC linked to a master that is in new-style horse fight hides its own model.
	/// </summary>
	public void SetGodNpcDisAct()
	{
		if (this is CNpcObject && CNpcObject.bObjIsGod(this) && ObjectManager.IsContainLinkKey(mstrIdent))
		{
			SysUtils.ObjectID _blinkId = ObjectManager.GetBLikObjectId(mstrIdent);
			if (!_blinkId.IsNull())
			{
				CGameObject _role = ObjectManager.FindObject(_blinkId);
				if(_role !=null && _role.isOpenHorseFight()){
					SetFbxActive(false);
				}
			}
		}
	}
	#endregion
    /// <summary>
    /// Weapons are reassembled when a unit exists, except for the main role in the guide scene.
    /// </summary>
    public void on_prop_Weapon_change(string strPropName)
    {
        if (mDynamicUnit != null)
        {
            if (!(this is CRoleObject) || !GameSceneManager.bGuideScene)
            {
                AssemblerControl.AssembleWeapon(mDynamicUnit.ins, this ,mDataObject);
            }
        }
    }
    public void on_prop_Cloth_change(string strPropName)
    {
        if (mDynamicUnit != null)
        {
            AssemblerControl.AssembleFBX(mDynamicUnit.ins, this ,mDataObject);
        }
    }
	public void on_prop_WingModel_change(string strPropName)
	{
        BuildWingModel();
	}
    /// <summary>
    /// Stores the HideWing value as a WingShowState; nothing is reassembled here.
    /// </summary>
    public void on_prop_HideWing_change( string strPropName )
    {
        int temp = 0;
        mDataObject.QueryPropInt(strPropName,ref temp);
        mHideWing = (WingShowState)temp;
	}
	/// <summary>
	/// A non-empty task resource drops every attached part and reassembles with the transform
	/// effect. Going from non-empty back to empty reassembles with the effect too. The guide scene
	/// skips both cases, and the main role plays a footstep sound after each.
	/// </summary>
	public void on_prop_TaskResource_change(string strPropName)
	{
		string temp = mstrTaskResource;
		mDataObject.QueryPropString("TaskResource", ref mstrTaskResource);
		if (!string.IsNullOrEmpty(mstrTaskResource))
		{
			DeleteObjModel();
			if (!GameSceneManager.bGuideScene)
			{
				
				Instance.Get<PlayEffectContorl>().PlayEffect("bianshen",this, null, true,Vector3.zero,null,0  );
				if (mDynamicUnit != null)
				{
					AssemblerControl.Assemble(mDynamicUnit.ins, this, mDataObject);
				}
				if (ObjectManager.mRole != null)
				{
					ObjectManager.mRole.PlayFootSound();
				}
			}
		}
		else if (temp != string.Empty && !GameSceneManager.bGuideScene)
		{
			Instance.Get<PlayEffectContorl>().PlayEffect("bianshen",this, null, true,Vector3.zero,null,0 );
			if (mDynamicUnit != null)
			{
				AssemblerControl.Assemble(mDynamicUnit.ins, this, mDataObject);
			}
			if (ObjectManager.mRole != null)
			{
				ObjectManager.mRole.PlayFootSound();
			}
		}
	}
	public void on_prop_Wing_change(string strPropName)
	{
		if (mDynamicUnit != null)
		{
			AssemblerControl.AssembleWing(mDynamicUnit.ins, this ,mDataObject);
		}
	}
    /// <summary>
    /// Stores the model name. For NPCs, pets get the pet model path prefix and are reassembled, and
    /// trap and statue NPCs are reassembled. Every other object only stores the name.
    /// </summary>
    public void on_prop_Resource_change(string strPropName)
    {
        mDataObject.QueryPropString(PropWriteConst.Resource, ref mstrModel);
        if (this is CNpcObject)
        {
            string scriptName = string.Empty;
	        mDataObject.QueryPropString(PropWriteConst.Script, ref scriptName);
			if(scriptName.Equals(ObjPropDefine.PetNpc)){
                mstrModel = UtilTools.StringBuilder(ResourceDefine.PetModelPath, mstrModel);
            	if (mDynamicUnit != null)
		        {
			        AssemblerControl.AssembleFBX(mDynamicUnit.ins, this ,mDataObject);
		        }
			}
			else if(scriptName.Equals(ObjPropDefine.TrapNpc))
			{
				if(mDynamicUnit != null)
				{
					AssemblerControl.AssembleFBX(mDynamicUnit.ins, this ,mDataObject);
				}
			}
            else if (scriptName.Equals(ObjPropDefine.StatueNpc))
            {
                if(mDynamicUnit != null)
                {
                    AssemblerControl.AssembleFBX(mDynamicUnit.ins,this,mDataObject);
                }
            }
        }
    }
    public void on_prop_Nation_change(string strPropName)
    {
        mDataObject.QueryPropInt(PropWriteConst.Nation, ref mRoleNation);
		mPlayerHead.RefreshSceneDicInfo();
    }
    public void on_prop_Type_change(string strPropName)
    {
        int temp = -1;
        mDataObject.QueryPropInt(PropWriteConst.Type,ref temp);
        miType = (OBJECT_TYPES_ENUM)temp;
    }
    public void on_prop_HP_change(string strPropName)
    {
        mDataObject.QueryPropInt64(PropWriteConst.HP, ref mHp);
    }
    public void on_prop_MaxHP_change(string strPropName)
    {
        mDataObject.QueryPropInt64(PropWriteConst.MaxHP, ref mMaxHP);
    }
    public void on_prop_MoveSpeed_change(string strPropName)
    {
        mDataObject.QueryPropFloat(PropWriteConst.MoveSpeed, ref mfMoveSpeed);
    }
    public void on_prop_Config_change(string strPropName)
    {
        mDataObject.QueryPropString(PropWriteConst.Config, ref mConfig);
    }
    public void on_prop_CantAttack_change(string strPropName)
    { 
        mDataObject.QueryPropInt(PropWriteConst.CantAttack, ref mCantAttack);
    }
    public void on_prop_CantUseSkill_change(string strPropName)
    {
        mDataObject.QueryPropInt(PropWriteConst.CantUseSkill, ref mCantUseSkill);
        if (mCantUseSkill == 1)
        {
            BreakEffect();
        }
    }
    public void on_prop_Vertigo_change(string strPropName)
    {
        mDataObject.QueryPropInt(PropWriteConst.Vertigo, ref mVertigo);
    }
    /// <summary>
    /// oldLv holds the newly read level. Upgrade runs only when it is above the cached mLevel,
    /// which is then updated.
    /// </summary>
    public void on_prop_Level_change(string strPropName)
    {
        int oldLv = 0;
        mDataObject.QueryPropInt(PropWriteConst.Level, ref oldLv);
        if (oldLv > mLevel)
        {
            Upgrade();
        }
        mLevel = oldLv;
    }
    public void on_prop_CantBeAttack_change(string strPropName)
    {
        mDataObject.QueryPropInt(PropWriteConst.CantBeAttack, ref mCantBeAttack);
    }
    public void on_prop_PublicOfficeCurrentLevel_change(string strPropName)
    {
        mDataObject.QueryPropInt(PropWriteConst.PublicOfficeCurrentLevel,ref mArmyRank);
    }
	public void on_prop_TitleType_change(string strPropName)
	{
		mDataObject.QueryPropInt(PropWriteConst.ShowTitle,ref mTitleType);
	}
    public void on_prop_GuildName_change(string strPropName)
    {
        mDataObject.QueryPropStringW(PropWriteConst.GuildName,ref mstrGuildName);
    }
    public void on_prop_GuildPosition_change(string strPropName)
    {
        mDataObject.QueryPropInt(PropWriteConst.GuildPosition, ref miGuildPosition);
    }
    public void on_prop_GVG_GloryLevel_change(string strPropName)
    {
        mDataObject.QueryPropInt(PropWriteConst.GVG_GloryLevel,ref mGloryLevel);
    }
    public void on_prop_GVG_GuildRank_change(string strPropName)
    {
        mDataObject.QueryPropInt(PropWriteConst.GVG_GuildRank, ref mGuildRank);
    }
    public void on_prop_PK_change(string strPropName)
    {
        int temp = 0;
        mDataObject.QueryPropInt(PropWriteConst.PK, ref temp);
        miPK = (PKMode)temp;
    }
    public void on_prop_Silent_change(string strPropName)
    {
        mDataObject.QueryPropInt(PropWriteConst.Silent, ref miSilent);
    }
    /// <summary>
    /// Same normalisation as on_add_object, then a scale effect named after the result. 150 plays
    /// ScaleEffect150, 0 becomes 100 and plays ScaleEffect100, and a negative value becomes 0 and
    /// plays ScaleEffect000.
    /// </summary>
    public void on_prop_ScaleMode_change(string strPropName)
    {
        mDataObject.QueryPropInt(PropWriteConst.ScaleMode, ref scale);
        if (scale < 0)
        {
            scale = 0;
        }
        else if( scale == 0)
        {
            scale = 100;
        }
        Instance.Get<PlayEffectContorl>().PlayEffect(UtilTools.StringBuilder("ScaleEffect", scale == 0 ? "000" : scale.ToString()), this,null,true);
    }

    public void on_prop_GVG_SkillEffect_change(string strPropName)
    {
        CheckGVG_SkillEffect(true);
    }
	/// <summary>
	/// Only players track the hijack arrow; 1 shows it and any other value hides it.
	/// </summary>
	private void on_prop_HijackState_Change(string strPropName)
	{
		if (miType != OBJECT_TYPES_ENUM.TYPE_PLAYER)
		{
			return;
		}
		int iHijackState = 0;
		mDataObject.QueryPropInt(PropWriteConst.HijackState, ref iHijackState);
		if (iHijackState == 1)
		{
			m_IsShowHijackArrow = true;
		}
		else
		{
			m_IsShowHijackArrow = false;
		}
		CheckHijackArrow();
	}
	private void on_prop_ClothPhantomEffect_Change(string strPropName)
	{
		//这里做一个检查
		if (mVisualTrans == null)
		{
			return;
		}
		//脸谱绑定的特效  设置中显隐
		AssemblerControl.AssemFashionPhantomEffect(this,mVisualTrans.gameObject);
	}
	public void on_prop_TeacherPupil_Task_State(string strPropName)
	{
		int state = 0;
		mDataObject.QueryPropInt("MasterAprtcState",ref state);
        bSyncTask = (state == 1);
	}
    #region 变身
    //目标替换装备模型
    private GameObject replacedFBX = null;
    
    /// <summary>
    /// FBX returns the replacement model, and mAnimationProxy switches to the replacement's proxy.
    /// The callback receives store once that proxy's config has loaded. RestoreFBX goes back to the
    /// assembled model's proxy.
    /// </summary>
    public void ReplaceFBX(GameObject targetFBX, AssetCallBack callback, VarStore store)
    {
        replacedFBX = targetFBX;
        mAnimationProxy = targetFBX.GetComponent<AnimationProxy>();
        mAnimationProxy.SetConfigLoadedDelegate((AnimationProxy proxy) =>
        {
            callback(store);
        });
    }
    
    public void RestoreFBX()
    {
        this.replacedFBX = null;
        mAnimationProxy = mFBX.GetComponent<AnimationProxy>();
    }
    #endregion
	#region 扩展变量
    public bool mbAssembleComplete = false;//模型是否装配完毕
    /// <summary>
    /// Unlike Position, this prefers the unit's position over the visual transform.
    /// </summary>
    public Vector3 DynamicUnitPosition
    {
        get
        {
            if (mDynamicUnit != null)
            {
                return mDynamicUnit.position;
            }
            else if (mVisualTrans == null)
            {
                return mDestPos;
            }
            return mVisualTrans.position;
        }
    }
    
    public WingShowState mHideWing = WingShowState.Show;
    
    public int mKillerEffectId = 0;
    public GameObject mKillerEffect;
    #endregion
}

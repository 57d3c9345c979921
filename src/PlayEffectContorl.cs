/*
 * Plays and later undoes configured skill and buff presentations. It looks up an EffectInfo by id
 * in the play-effect config list and picks its ride or normal EffectVo array. Each entry is either
 * sent at once through CaseEffect or parked in a pending queue. LateUpdate checks four lists
 * against Time.realtimeSinceStartup: pending entries fire when their start time passes, running
 * entries with a play time are undone through the private DelEffect overload, server-driven repeat
 * entries fire on an interval until their count runs out, and joystick locks are released. Pooled
 * PlayInfo, RepeatPlayInfo and RendererInfo records carry state between frames and go back to
 * their pools through Dispose. The controllers used for playback are cached in Start, after Awake
 * registers this component; branches that null-check them do nothing before then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SysUtils;

/// <summary>
/// 技能 buff 特效播放控制
/// </summary>

public class PlayEffectContorl : MonoBehaviour {

	#region Enums

	/// <summary>
	/// Integer codes stored in EffectVo.type. Each code selects a branch in CaseEffect and, where
	/// one exists, its undo in the private DelEffect. The members at 200/299 and 300/399 are range
	/// bounds used in comparisons, not playable kinds. Entries in the 200 range are scheduled only
	/// by PlayServerBackEffect. Entries in the 300 range are played after a model swap by
	/// OnChangeModelCallback.
	/// </summary>
	public enum EffectType
    {
        NULL                = 0,//空

        PointEffect         = 1, //产生特效  1|effects/particles/E1002010
        ObjectEffect        = 2, //绑定特效  2|effects/particles/E1002030
        Action              = 3, //播放动作  3|skill1a |技能1a、1b 、1c
        PointSound          = 4, //播放声音  4|effect/sound/skill2a
        ObjectSound         = 5, //绑定音效  5|soundId 5|effect/sound/skill2a
        SiFangJian          = 6, //特效绑定  6| 
        SiFangShot          = 7, //四方境发射  7|方式固定，不需要参数
        HideShowWeaopon     = 8, //隐藏显示武器 8|slot，武器的挂载点
        AddWeaponEffect     = 9, //加载挂点模型 9|挂点，模型路径
        HideObject          = 10, //隐藏物体 10|
        TeleportLocation    = 11, //瞬移| 11|
        RoleNoCollider      = 12, //角色不碰撞| 12|
        ShakeCamera         = 13, //晃动摄像机 13|震动强度
        MoveForwardNoJoy    = 14, //控制信息，向前移动，且可以打断 14|移动距离
        ZoomCamera          = 15, //控制信息，拉摄像机 15|拉伸时间|停止时间|结束时间|拉伸距离
        MoveForward         = 16, //控制信息，向前移动，不能打断 16|移动距离
        MotionBlur          = 17, //技能期间,去掉镜头运动模糊 17|
        PlayNpcSound        = 18, //Npc播放声音 18|effect/sound/skill2a
        PlayCameraSound     = 19, //摄像机播放声音 19|effect/sound/skill2a
        JustForward         = 20, //移动直线模式 20|
        JumpEffect          = 21, //跳跃特效（英雄)
        BossJumpEffect      = 22, //跳跃特效(boss)
        BossShakeCamera     = 23, //Boss摇晃摄像机
        LongRangeShake      = 24, //远程攻击远近视角表现
        TrapPlayAction      = 25, //刺客formbehind播放
        PlaySoundCantBreak  = 26, //播放的声音连续
        PlaySoundBySex      = 27, //根据性别播放声音
        PlaySoundDamgage    = 28, //受击播放声音 28|effect/sound/skill2a
        CameraStopFollow    = 29, //摄像机停止转动
        ChangeShader        = 30, //变化shader 的参数

        WingModelAction     = 31, // 播放翅膀动作

        ChangeSomeShader    = 32,  //（封神台）某些人变化Shader

        AttachNewPoint      = 33,  //（挂点）挂载新挂点特效

        ModelMoveEffect     = 34, //模型移动

        HideHorseModel      = 36,//隐藏骑乘模型

        Quiet_Ridle         = 37, //播放静止状态的骑乘动作

        PrepareEffect       = 38, //施法读条特效

        CastSkillPrompt     = 39, // 施法失败提示
        
        ChangeObjectModel   = 40, //替换掉模型

		RandomObjectEffect  = 41, //随机播放特效
        AddWeaponToEffect   = 42, //武器模型替换成特效

        /// <summary>
        /// ServerCallBackEffect and ServerCallBackEffectEnd are inclusive bounds for
        /// PlayServerBackEffect's range test. Only RepeatedEffect and RandomOrderEffect inside that
        /// range are actually queued there.
        /// </summary>
        ServerCallBackEffect= 200,
        RepeatedEffect      = 201,           // 重复 (循环等待相同时间重复播放)特效
        RandomOrderEffect   = 202,          // 随机（随机播放）特效
        ServerCallBackEffectEnd = 299,

        /// <summary>
        /// OnChangeModelCallback tests the type strictly between these two bounds, so
        /// WaitObjectEffect and WaitAction fall inside the range and the bounds themselves do not.
        /// </summary>
        WaitSomethingCallStart = 300,
        WaitObjectEffect    = 301,           // 绑定（回调特效） 301|targetLookAt
        WaitAction          = 302,           // 播放回调动作    302|skill1a|技能1a、1b、1c
        WaitSomethingCallEnd = 399,

        ScaleEffect         = 801,

        PlayParabolaEffect  = 901, // 抛物线
	}

    /// <summary>
    /// A PrepareEffect entry's id is parsed as an int and compared with SHOWSLIDE. Any other value
    /// makes both SkillPrepareEffect and SkillOverPrepareEffect do nothing.
    /// </summary>
    public enum CastSkillShowSlide
    {
        SHOWSLIDE = 0,     // 升起技能条
    }

    #endregion

    #region Fields

    /// <summary>
    /// Four effect ids, filled in Start. PlayShiFangJing plays all four, ShiFangShot launches the
    /// first one still attached, and DelShiFangEffect removes whichever remain.
    /// </summary>
    string[] ShiFangJings;
    SoundControl mSoundControl;
    EffectControl mEffectControl;
    ActionControl mActionControl;
    /// <summary>
    /// 待播放的特效在这里
    /// </summary>
    private List<PlayInfo> mWaitPlayQueue = new List<PlayInfo>();

    /// <summary>
    /// 播放出来的特效在这里
    /// </summary>
    private List<PlayInfo> mPlayQueue = new List<PlayInfo>();

    /// <summary>
    /// 需要循环播放的特效
    /// </summary>
    private List<RepeatPlayInfo> mRepeatQueue = new List<RepeatPlayInfo>();

    /// <summary>
    /// Maps a root object to the renderers whose shader ChangeMaterials replaced, together with
    /// each renderer's previous shader, so RevertShader can put them back. There is one entry per
    /// object, so a second ChangeMaterials call on the same object returns early until that entry
    /// is removed.
    /// </summary>
    DictionaryEx<GameObject, List<RendererInfo>> mDicReaderer = new DictionaryEx<GameObject, List<RendererInfo>>();
    /// <summary>
    /// Joystick-lock timers, one per lock set by a timed presentation. LateUpdate clears the
    /// object's three Joy flags once the record's duration has passed since its start time.
    /// </summary>
    List<JoyInfo> mJoyQueue = new List<JoyInfo>();

    /// <summary>
    /// Name given to a swapped-in model. EndChangeModelShow finds the model again by this name
    /// under the dynamic unit's instance.
    /// </summary>
    private string changeModelName = "REPLACED_FBX";

	#endregion

	#region Methods

    /// <summary>
    /// 播放抖动
    /// </summary>
    /// <param name="str">幅度-频率-时间</param>
    public static void ShakeCamera(string str)
    {
        // The expected form is strength-rate-time. For example, "0.3-12-0.5" gives strength 0.3,
        // rate 12 and time 0.5. A string without exactly three dash-separated parts is ignored.
        if (string.IsNullOrEmpty(str))
            return;

        // 幅度|频率|时间
        string[] chars = str.Split('-');
        if (chars.Length == 3)
        {
            ShakeCamera(UtilTools.FloatParse(chars[0]), UtilTools.FloatParse(chars[1]), UtilTools.FloatParse(chars[2]));
        }
    }
    
    /// <summary>
    /// The parameters go straight to the camera's FirstPersonCameraControl. Nothing happens if the
    /// main camera has no such component. OnJumpEffectTimer uses the default values.
    /// </summary>
    public static void ShakeCamera(float shakeStrength = 0.2f, float rate = 14, float shakeTime = 0.4f)
    {
        FirstPersonCameraControl fpcc = Camera.main.GetComponent<FirstPersonCameraControl>();
        if (fpcc != null)
        {
            fpcc.StartShakeCamera(shakeStrength, rate, shakeTime);
        }
    }

    /// <summary>
    /// 自动调整摄像系 -... 转圈
    /// </summary>
    /// <param name="zoomInTime">缩放时间</param>
    /// <param name="zoomWaitTime">等待时间</param>
    /// <param name="zoomOutTime">缩放时间</param>
    /// <param name="zoomDist">缩放距离</param>
    public static void AutoZoomInAndZoomOutCamera(float zoomInTime, float zoomWaitTime, float zoomOutTime, float zoomDist)
    {
        // The camera control comes from the Instance registry here, whereas ShakeCamera reads it
        // from Camera.main.
        FirstPersonCameraControl fpcc = Instance.Get<FirstPersonCameraControl>();
        if (fpcc != null)
        {
            fpcc.AutoZoomInAndZoomOutCamera(zoomInTime, zoomWaitTime, zoomOutTime, zoomDist);
        }
    }

    /// <summary>
    ///  影响摄像机效果结束
    /// </summary>
    /// <param name="cobj"></param>
    public static void EndZoomInOutCamera(CGameObject cobj)
    {
        // 获的Game对象，该对象表示游戏场景
        Game game = Instance.Get<Game>();

        // Only the local-role object type ends the zoom. Zoom presentations on any other object
        // leave the camera flag untouched.
        if (game != null && cobj is CRoleObject && Camera.main != null)
        {
            FirstPersonCameraControl fpcc = Camera.main.GetComponent<FirstPersonCameraControl>();
            if (fpcc != null)
            {
                // 开启手机控制
                fpcc.mbInterruption = true;
            }
        }
    }

    /// <summary>
    /// shader 变换
    /// </summary>
    /// <param name="strShaderPath"></param>
    public void ChangeMaterials(GameObject obj,  string strShaderPath, string strPrefix = "", string strExcept = "")
    {
        // Nothing is recorded unless all three hold: the shader path resolves through Shader.Find,
        // the object has at least one renderer (inactive children included), and the object has no
        // entry in mDicReaderer yet.
        Shader shader = null;
        if (!string.IsNullOrEmpty(strShaderPath))
        {
            shader = Shader.Find(strShaderPath);
        }

        if (shader == null)
            return;

        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
        if (renderers == null || renderers.Length == 0)
            return;

        if (mDicReaderer.ContainsKey(obj))
            return;
        
        // The list is registered before any renderer is filtered. An object whose renderers are
        // all skipped still gets an empty entry, and ClearReaderer later drops entries like that.
        List<RendererInfo> listInfo = new List<RendererInfo>();
        mDicReaderer.Add(obj, listInfo);

        for(int i = 0; i < renderers.Length; ++i)
        {
            if(renderers[i] != null && renderers[i].material != null)
            {
                // With a prefix, a renderer is swapped only when its current shader name starts
                // with the prefix and, if strExcept is set, does not contain strExcept. For
                // example, prefix "A/" and except "X" swap "A/B" but skip both "A/X" and "C/B".
                // With no prefix every renderer is swapped.
                if (!string.IsNullOrEmpty(strPrefix) && (!renderers[i].material.shader.name.StartsWith(strPrefix) || (!string.IsNullOrEmpty(strExcept) && renderers[i].material.shader.name.Contains(strExcept))))
                    continue;

                // Renderer.material is Unity's per-renderer material instance, so only this
                // object's renderers change. The previous shader is kept in the pooled record
                // before it is overwritten.
                RendererInfo info = PoolManager.PopObject<RendererInfo>(PoolID.RendererInfo);
                info.shader = renderers[i].material.shader;
                info.mRenderer = renderers[i];
                renderers[i].material.shader = shader;
                listInfo.Add(info);
            }
        }
    }

    /// <summary>
    /// 还原shader
    /// </summary>
    /// <param name="go"></param>
    void RevertShader(GameObject go)
    {
        // Restores each recorded renderer whose renderer and saved shader still exist. Every
        // record goes back to the pool and the object's entry is removed. ClearReaderer then
        // sweeps the rest of the dictionary.
        if (go != null)
        {
            List<RendererInfo> rendererInfos = null;
            if (mDicReaderer.TryGetValue(go, out rendererInfos))
            {
                for (int i = 0; i < rendererInfos.Count; ++i)
                {
                    RendererInfo info = rendererInfos[i];
                    if (info != null && info.mRenderer != null && info.shader != null)
                    {
                        info.mRenderer.material.shader = info.shader;
                    }

                    if (info != null)
                        info.Dispose();
                }

                rendererInfos.Clear();
                mDicReaderer.Remove(go);
            }
        }

        ClearReaderer();
    }

    /// <summary>
    /// 清理
    /// </summary>
    void ClearReaderer()
    {
        // Picks out entries whose key object reads as null, for example after Unity has destroyed
        // it, or whose list is null or empty. Their records are returned to the pool and their
        // keys removed.
        foreach (var item in mDicReaderer)
        {
            if (item.Key == null || item.Value == null || item.Value.Count == 0)
            {
                // 退还shader
                if (item.Value != null)
                {
                    for (int i = 0; i < item.Value.Count; ++i)
                    {
                        if (item.Value[i] != null)
                            item.Value[i].Dispose();
                    }
                }

                // 移除
                if (item.Key != null)
                    mDicReaderer.Remove(item.Key);
            }
        }
    }

    void Awake()
    {
        // Registers this component so other code can reach it through
        // Instance.Get<PlayEffectContorl>(). The controllers it depends on are resolved later, in
        // Start.
        Instance.Set<PlayEffectContorl>(this, true);
    }

    void Start()
    {
        // Caches the sound, effect and action controllers from the registry. Several play branches
        // null-check these cached fields and skip their work until this has run.
        ShiFangJings = new string[]{"E1102310", "E1102310a", "E1102310b", "E1102310c"};
        mSoundControl = Instance.Get<SoundControl>();
        mEffectControl = Instance.Get<EffectControl>();
        mActionControl = Instance.Get<ActionControl>();
    }

    /// <summary>
    /// 加载技能相关资源
    /// </summary>
    /// <param name="info">特效信息</param>
    /// <param name="triggle">具体回调</param>
    public void LoadSkillRes(EffectInfo info, UserDelegateTriggle triggle)
    {
        // Preloads the assets of the ObjectEffect, PlayParabolaEffect and AddWeaponEffect entries
        // in the normal list. The trigger fires once every load callback has returned.
        if (info == null || info.Effects == null)
            return;

        if (mEffectControl == null)
            return;

        List<EffectControlEffectInfo> effectInfos = new List<EffectControlEffectInfo>();
        GetEffect(info.Effects, ref effectInfos);

        int iTotalRes = effectInfos.Count;
        int iLoadRes = 0;
        for (int i = 0, imax = effectInfos.Count; i < imax; ++i )
        {
            // Every callback increments the shared counter, and the trigger fires on the callback
            // that brings it to the total. For example, with three paths the third returning load
            // fires it, whatever order the loads finish in.
            ResourceManager.LoadAsset(effectInfos[i].strEffectPath, delegate(VarStore store) {
                if(++iLoadRes == iTotalRes && triggle != null)
                {
                    UserDelegateTriggle.Triggle(triggle);
                }
            });
        }

        // With nothing to load no callback would ever run, so the trigger fires here instead.
        if (iTotalRes == 0 && triggle != null)
        {
            UserDelegateTriggle.Triggle(triggle);
        }
    }

    /// <summary>
    /// Appends to the caller's list rather than replacing it. Ids that EffectControl has no info
    /// for are skipped. The return value only reports whether the input array existed.
    /// </summary>
    bool GetEffect(EffectVo[] Effects, ref List<EffectControlEffectInfo> OutEffects)
    {
        if (Effects == null)
            return false;

        for (int i = 0, imax = Effects.Length; i < imax; ++i)
        {
            EffectVo vo = Effects[i];
            if (vo != null)
            {
                if (vo.type == (int)EffectType.ObjectEffect || vo.type == (int)EffectType.PlayParabolaEffect || vo.type == (int)EffectType.AddWeaponEffect)
                {
                    EffectControlEffectInfo eef = mEffectControl.GetEffectInfo(vo.id);
                    if (eef != null)
                    {
                        OutEffects.Add(eef);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// 根据Effectid 播放特效效果
    /// </summary>
    /// <param name="effectID"></param>
    /// <param name="obj"></param>
    public void PlayEffect(string effectID, CGameObject obj, CGameObject target, bool soundFlag, Vector3 dest = default(Vector3), SkillInfo skillInfo = null, float skillRotateY = 0f)
    {
        // The lookup goes through GetSkillEffectDecorator, so a phantom weapon property can
        // substitute a different effect id before anything plays.
        EffectInfo tmpEffectInfo = GetSkillEffectDecorator(obj, effectID);
        if (tmpEffectInfo == null || obj == null)
        {
            return;
        }

        // 播放时间大于0的技能表现隔离播放
        if (tmpEffectInfo.PlayTime > 0)
        {
            // PlayEffectInfo is set only for presentations with a play time. A JoyControl value
            // that is neither empty nor "0" is parsed as a lock length in seconds. For example,
            // "1.5" keeps the object's Joy flags set until LateUpdate sees 1.5 s pass.
            obj.PlayEffectInfo = tmpEffectInfo;
            if (!string.IsNullOrEmpty(tmpEffectInfo.JoyControl) && tmpEffectInfo.JoyControl != "0")
            {
                JoyInfo tmpJoyInfo = new JoyInfo();
                tmpJoyInfo.fPlayTime = UtilTools.FloatParse(tmpEffectInfo.JoyControl);
                tmpJoyInfo.fCastTime = Time.realtimeSinceStartup;
                tmpJoyInfo.mObj = obj;
                obj.mJoyControl = true;
                obj.mJoyCantmove = tmpEffectInfo.JoyCantmove;
                obj.JoyCantRotate = tmpEffectInfo.JoyCantRotate;
                mJoyQueue.Add(tmpJoyInfo);
            }
            else
            {
                // Without a lock, the local role's auto-move is broken off and all three Joy flags
                // are cleared at once.
                if (obj is CRoleObject && ObjectManager.mRole != null)
                {
                    ObjectManager.mRole.BreakAutoMove();
                }

                obj.JoyControl = false;
                obj.JoyCantmove = false;
                obj.JoyCantRotate = false;
            }
        }
        
        // The ride list is used while the caster is in horse-fight mode; GetEffectArr chooses
        // between the two lists.
        EffectVo[] effectList = GetEffectArr(obj, tmpEffectInfo);

        if (effectList == null)
        {
            return;
        }
        for (int i = 0; i < effectList.Length; i++)
        {
            // Only entries with a positive start time are delayed. Delayed entries outside the
            // open 300–399 range go into mWaitPlayQueue. Delayed entries inside that range skip
            // the queue and fall through to CaseEffect below.
            if (effectList[i] != null && effectList[i].startTime > 0)
            {
                if (effectList[i].type <= (int)PlayEffectContorl.EffectType.WaitSomethingCallStart || effectList[i].type >= (int)PlayEffectContorl.EffectType.WaitSomethingCallEnd)
                {
                    PlayInfo tmpInfo = PoolManager.PopObject<PlayInfo>(PoolID.PlayInfo);
                    tmpInfo.mObj = obj;
                    tmpInfo.mEffectVo = effectList[i];
                    tmpInfo.mTarget = target;
                    // The cast time is wall-clock time from realtimeSinceStartup, so start delays
                    // are not scaled by Time.timeScale.
                    tmpInfo.fCastTime = Time.realtimeSinceStartup;
                    tmpInfo.mSoundFlag = soundFlag;
                    tmpInfo.mDest = dest;
                    tmpInfo.skillInfo = skillInfo;
                    tmpInfo.effectInfo = tmpEffectInfo;
                    tmpInfo.isCallbackEffect = false;
                    tmpInfo.mEffectRotAngle = skillRotateY;

                    mWaitPlayQueue.Add(tmpInfo);
                    continue;
                }
            }

            // Entries without a start time are dispatched during this same call, in array order.
            CaseEffect(obj, effectList[i], target, soundFlag, dest, skillInfo, tmpEffectInfo, skillRotateY);
        }
    }

    /// <summary>
    /// 装饰器模式
    /// 提供技能受衣服武器属性影响统一入口
    /// 根据武器衣服幻化属性影响更换品质影响技能表现
    /// </summary>
    public EffectInfo GetSkillEffectDecorator(CGameObject cObj, string strEffectId)
    {
        // The fashion-phantom check runs first. Without a matching substitution, the requested id
        // is looked up unchanged.
        string sFashionPhantomInfo = string.Empty;

        // WeaponPhantomEffect holds comma-separated fashion-phantom ids. The first one whose
        // EffectId equals the requested id and whose PhantomEffectId is non-empty wins. For
        // example, "a,b", where only b maps this id, returns the info for b's PhantomEffectId.
        if (cObj != null && cObj.mDataObject != null && cObj.mDataObject.QueryPropString("WeaponPhantomEffect", ref sFashionPhantomInfo)
            && !string.IsNullOrEmpty(sFashionPhantomInfo))
        {
            string[] sSplitStr = UtilTools.Split(sFashionPhantomInfo, ',');
            for (int i = 0; i < sSplitStr.Length; ++i)
            {
                FashionphantomDataVo vo = CharacterDataManager.GetFashionphantomDataById(sSplitStr[i]);
                if (vo != null && vo.EffectId == strEffectId && !string.IsNullOrEmpty(vo.PhantomEffectId))
                {
                    return GetEffectInfo(vo.PhantomEffectId);
                }
            }
        }

        return GetEffectInfo(strEffectId);
    }

    public EffectVo[] GetEffectArr(CGameObject fCobj, EffectInfo effectInfo)
    {
        // Returns EffectsByRide while the object is in horse-fight mode and Effects otherwise.
        // Null is returned only when no object is given. Callers must pass a non-null effectInfo.
        if (fCobj != null)
        {
            if (fCobj.isOpenHorseFight())
            {
                return effectInfo.EffectsByRide;
            }
            else
            {
                return effectInfo.Effects;
            }
        }

        return null;
    }

	/// <summary>
	/// 根据Effectid 播放特效效果(专门用来播放抛物线特效)
	/// </summary>
	/// <param name="effectID"></param>
	/// <param name="obj"></param>
	public void PlayEffectJustForFire(string effectID, CGameObject obj, CGameObject target, bool soundFlag, Vector3 dest = default(Vector3), SkillInfo skillInfo = null)
	{
		// Follows the same flow as PlayEffect with three differences. The id is looked up
		// directly, with no phantom substitution. Only entries of type 901 (PlayParabolaEffect)
		// are handled. No rotation angle is passed on.
		EffectInfo tmpEffectInfo = GetEffectInfo(effectID);
		if (tmpEffectInfo == null || obj == null)
		{
			return;
		}
		
		// 播放时间大于0的技能表现隔离播放
		if (tmpEffectInfo.PlayTime > 0)
		{
			obj.PlayEffectInfo = tmpEffectInfo;
			if (!string.IsNullOrEmpty(tmpEffectInfo.JoyControl) && tmpEffectInfo.JoyControl != "0")
			{
				JoyInfo tmpJoyInfo = new JoyInfo();
				tmpJoyInfo.fPlayTime = UtilTools.FloatParse(tmpEffectInfo.JoyControl);
				tmpJoyInfo.fCastTime = Time.realtimeSinceStartup;
				tmpJoyInfo.mObj = obj;
				obj.mJoyControl = true;
				obj.mJoyCantmove = tmpEffectInfo.JoyCantmove;
				obj.JoyCantRotate = tmpEffectInfo.JoyCantRotate;
				mJoyQueue.Add(tmpJoyInfo);
			}
			else
			{
				if (obj is CRoleObject && ObjectManager.mRole != null)
				{
					ObjectManager.mRole.BreakAutoMove();
				}
				
				obj.JoyControl = false;
				obj.JoyCantmove = false;
				obj.JoyCantRotate = false;
			}
		}
		
		EffectVo[] effectList = GetEffectArr(obj, tmpEffectInfo);
		
		if (effectList == null)
		{
			return;
		}
		for (int i = 0; i < effectList.Length; i++)
		{
			// 筛选为抛物线才播放特效
			if(effectList[i] != null && effectList[i].type==901)
			{
				if (effectList[i].startTime > 0)
				{
					// Type 901 lies above WaitSomethingCallEnd, so this test holds for every entry
					// that reaches it, and a delayed parabola entry is always queued.
					if (effectList[i].type <= (int)EffectType.WaitSomethingCallStart || effectList[i].type >= (int)EffectType.WaitSomethingCallEnd)
					{
						PlayInfo tmpInfo = PoolManager.PopObject<PlayInfo>(PoolID.PlayInfo);
						tmpInfo.mObj = obj;
						tmpInfo.mEffectVo = effectList[i];
						tmpInfo.mTarget = target;
						tmpInfo.fCastTime = Time.realtimeSinceStartup;
						tmpInfo.mSoundFlag = soundFlag;
						tmpInfo.mDest = dest;
						tmpInfo.skillInfo = skillInfo;
						tmpInfo.effectInfo = tmpEffectInfo;
						tmpInfo.isCallbackEffect = false;
						
						mWaitPlayQueue.Add(tmpInfo);
						continue;
					}
				}

				CaseEffect(obj, effectList[i], target, soundFlag, dest, skillInfo, tmpEffectInfo);
			}
		}
	}

    /// <summary>
    /// 根据Effectid 播放特效效果
    /// </summary>
    /// <param name="effectID"></param>
    /// <param name="obj"></param>
    public void PlayServerBackEffect(string effectID, CGameObject cobj, int castTimes)
    {

        // Builds repeat records for the server-triggered entries in the 200–299 range of the
        // chosen list. Other entries in the same EffectInfo are ignored here.
        EffectInfo tmpEffectInfo = GetEffectInfo(effectID);
        if (tmpEffectInfo == null)
        {
            return;
        }

        EffectVo[] effectList = GetEffectArr(cobj, tmpEffectInfo);

        if (effectList == null)
        {
            return;
        }

        // Counts the RandomOrderEffect entries taken so far. At most castTimes of them are queued,
        // in array order, and each is set to play once.
        int nRandomOrderIndex = 0;
        for (int i = 0; i < effectList.Length; ++i)
        {
            EffectVo vo = effectList[i];
            if(vo != null && vo.type >= (int)EffectType.ServerCallBackEffect && vo.type <= (int)EffectType.ServerCallBackEffectEnd)
            {
                RepeatPlayInfo tmpInfo = PoolManager.PopObject<RepeatPlayInfo>(PoolID.RepeatPlayInfo);
                if (vo.type == (int)EffectType.RepeatedEffect)
                {
                    // A RepeatedEffect id has the form effect|interval. For example, "E|0.5" with
                    // castTimes 3 plays E three times, with each gap being startTime plus 0.5 s.
                    string[] strs = vo.id.Split('|');
                    if (mEffectControl != null && strs.Length >= 2)
                    {
                        float nCastDuration = UtilTools.FloatParse(strs[1]);
                        tmpInfo.fCastDuration = nCastDuration;
                        tmpInfo.effectID = strs[0];
                    }

                    tmpInfo.fCastTimes = castTimes;
                    // The last cast is backdated by one interval, so LateUpdate's test reduces to
                    // realtimeSinceStartup >= startTime. The first play is therefore due as soon
                    // as that much real time has passed since startup.
                    tmpInfo.fCastTime = tmpInfo.fCastDuration * -1;
                    tmpInfo.mObj = cobj;
                    tmpInfo.mEffectVo = vo;

                    mRepeatQueue.Add(tmpInfo);
                }
                else if (vo.type == (int)EffectType.RandomOrderEffect)
                {
                    if (nRandomOrderIndex < castTimes)
                    {
                        tmpInfo.effectID = vo.id;
                        tmpInfo.mObj = cobj;
                        tmpInfo.mEffectVo = effectList[i];
                        tmpInfo.mTarget = null;
                        // RandomOrder records stamp the current time, so they fire once startTime
                        // plus fCastDuration has elapsed. With fCastTimes 1 they are undone and
                        // dropped on a later frame.
                        tmpInfo.fCastTime = Time.realtimeSinceStartup;
                        tmpInfo.fCastTimes = 1;
                        tmpInfo.mObj = cobj;
                        tmpInfo.mEffectVo = vo;

                        mRepeatQueue.Add(tmpInfo);
                        ++nRandomOrderIndex;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 如果effect为只播放一遍的，停止循环删除特效
    /// </summary>
    /// <param name="EffectID"></param>
    void DelEffectNotLoop(EffectInfo eInfo, CGameObject cObj)
    {
        // Destroys bound particle effects (type 2, ObjectEffect) in the normal list that have no
        // positive play time. CaseEffect never puts such entries into mPlayQueue, so LateUpdate
        // would never remove them.
        if (cObj == null)
            return;

        if (eInfo == null || eInfo.Effects == null)
        {
            return;
        }

        // 播放不循环的粒子特效
        for (int i = 0; i < eInfo.Effects.Length; i++)
        {
            EffectVo vo = eInfo.Effects[i];
            if (vo != null && vo.type == 2 && vo.playTime <= 0)
            {
                EffectControl mEffectControl = Instance.Get<EffectControl>();
                if (mEffectControl != null)
                {
                    GameObject tmpGo = mEffectControl.RemoveEffectGo(cObj, vo.id);
                    EffectControl.DestroyEffect(tmpGo);
                }
            }
        }
    }

    // 删除特效Effect1.是粒子特效 2.是技能资源
    // old
    public void DelEffect(string effectID, CGameObject cObj)
    {
        // Runs the per-type undo for every entry of both the normal and ride lists. It then
        // cancels pending or running records for each entry id on this object, and finally drops
        // the object's joystick timers.
        EffectInfo tempEffectInfo = GetEffectInfo(effectID);
        if (tempEffectInfo == null)
        {
            return;
        }

        if (tempEffectInfo.Effects != null)
        {
            for (int i = 0; i < tempEffectInfo.Effects.Length; i++)
            {
                if (tempEffectInfo.Effects[i] != null)
                {
                    DelEffect(cObj, tempEffectInfo.Effects[i]);

                    // A pending record means the entry never started, so the running queue is
                    // searched only when none was found. Only one pending record is removed per
                    // entry id.
                    if (!DelWaitPlayQueue(tempEffectInfo.Effects[i].id, cObj))
                    {
                        DelPlayQueue(tempEffectInfo.Effects[i].id, cObj);
                    }
                }
            }
        }

        if (tempEffectInfo.EffectsByRide != null)
        {
            for (int i = 0; i < tempEffectInfo.EffectsByRide.Length; i++)
            {
                if (tempEffectInfo.EffectsByRide[i] != null)
                {
                    DelEffect(cObj, tempEffectInfo.EffectsByRide[i]);

                    if (!DelWaitPlayQueue(tempEffectInfo.EffectsByRide[i].id, cObj))
                    {
                        DelPlayQueue(tempEffectInfo.EffectsByRide[i].id, cObj);
                    }
                }
            }
        }

        DelJoyQueue(cObj);
    }

    // 删除特效Effect1.是粒子特效        2.是技能资源
    // new
    // 可以用来删除不循环播放的特效
    public void DelEffect2(string effectID, CGameObject cObj)
    {
        // Unlike DelEffect, this destroys only non-timed bound particles, via DelEffectNotLoop,
        // instead of running every undo. It also cancels queue records for the normal list only.
        EffectInfo tempEffectInfo = GetEffectInfo(effectID);
        if (tempEffectInfo == null)
        {
            return;
        }

        DelEffectNotLoop(tempEffectInfo, cObj);

        if (tempEffectInfo.Effects != null)
        {
            for (int i = 0; i < tempEffectInfo.Effects.Length; i++)
            {
                if (!DelWaitPlayQueue(tempEffectInfo.Effects[i].id, cObj))
                {
                    DelPlayQueue(tempEffectInfo.Effects[i].id, cObj);
                }
            }
        }

        DelJoyQueue(cObj);
    }

    /// <summary>
    /// 删除等待中的特效信息
    /// </summary>
    /// <param name="effectID"></param>
    private bool DelWaitPlayQueue(string effectID, CGameObject cObj)
    {
        // Scans from the end and removes at most one record that matches both id and object. The
        // record goes back to the pool, and the result reports whether one was found.
        for (int i = mWaitPlayQueue.Count - 1; i >= 0; i--)
        {
            if (mWaitPlayQueue[i] != null && mWaitPlayQueue[i].mEffectVo != null && mWaitPlayQueue[i].mEffectVo.id == effectID && mWaitPlayQueue[i].mObj == cObj)
            {
                mWaitPlayQueue[i].Dispose();
                mWaitPlayQueue.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 删除已在播放中的特效信息
    /// </summary>
    /// <param name="effectID"></param>
    private void DelPlayQueue(string effectID, CGameObject cObj)
    {
        // Removes every matching running record without running its undo. Iterating backwards
        // keeps the remaining indices valid after each RemoveAt.
        for (int i = mPlayQueue.Count - 1; i >= 0; i--)
        {
            if (mPlayQueue[i] != null && mPlayQueue[i].mEffectVo != null && mPlayQueue[i].mEffectVo.id == effectID && mPlayQueue[i].mObj == cObj)
            {
                mPlayQueue[i].Dispose();
                mPlayQueue.RemoveAt(i);
            }
        }
    }

    public void DelJoyQueue(CGameObject cobj)
    {
        if (cobj == null)
            return;
        // Removes every joystick timer for this object, so LateUpdate will no longer reset its Joy
        // flags when the lock time ends.
        for (int i = mJoyQueue.Count - 1; i >= 0; i--)
        {
            if (mJoyQueue[i] != null && mJoyQueue[i].mObj == cobj)
            {
                mJoyQueue.RemoveAt(i);
                cobj.mJoyControl = true;
            }
        }
    }

    /// <summary>
    /// 获取特效数据
    /// </summary>
    /// <param name="strEffect"></param>
    /// <returns></returns>
    public EffectInfo GetEffectInfo(string strEffect)
    {
        // Linear scan of the play-effect config list, where the first row whose ID equals the
        // argument wins. A missing list or id logs a warning and returns null. Every row's ID is
        // dereferenced, so each row needs one.
        PlayeffectDataList s_effectArray = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PLAYEFFECT) as PlayeffectDataList;
        if (s_effectArray != null)
        {
            EffectInfo[] infos = s_effectArray.list;

            if (infos != null)
            {
                for (int i = 0, imax = infos.Length; i < imax; ++i)
                {
                    if (infos[i].ID.Equals(strEffect))
                        return infos[i];
                }
            }
        }

        LogSystem.LogWarning("PlayEffectControl::GetEffectInfo Error : id = ", strEffect);
        return null;
    }

    /// <summary>
    /// 获得技能banner中的效果ID
    /// </summary>
    /// <param name="strEffect"></param>
    /// <returns></returns>
    public string GetEfficacyID(string strEffect, CGameObject cobj)
    {
        // Returns the id of the first ObjectEffect (type 2) entry in the list GetEffectArr
        // selects. It returns empty for a null object, a missing info or normal list, or no such
        // entry. The normal list must exist even when the ride list is the one searched.
        if (cobj != null)
        {
            EffectInfo info = GetEffectInfo(strEffect);
            if (info == null || info.Effects == null)
            {
                return string.Empty;
            }

            EffectVo[] effectList = GetEffectArr(cobj, info);
            if (effectList == null)
            {
                return string.Empty;
            }
            foreach (EffectVo ev in effectList)
            {
                if (ev != null && ev.type == 2)
                {
                    return ev.id;
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 根据技能的EffectId, 获得其中的动作id
    /// </summary>
    /// <param name="strEffect"></param>
    /// <returns></returns>
    public string GetActionID(string strEffect, CGameObject cobj)
    {
        // Same search as GetEfficacyID, but for the first Action (type 3) entry. The result is the
        // raw id, which may still carry a "|" suffix that PlayAction would parse.
        if (cobj != null)
        {
            EffectInfo info = GetEffectInfo(strEffect);
            if (info == null || info.Effects == null)
            {
                return string.Empty;
            }

            EffectVo[] effectList = GetEffectArr(cobj, info);
            if (effectList == null)
            {
                return string.Empty;
            }
            foreach (EffectVo ev in effectList)
            {
                if (ev != null && ev.type == 3)
                {
                    return ev.id;
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 获取effect播放时间
    /// </summary>
    /// <returns></returns>
    public float GetEffectPlayTime(string strEffect)
    {
        // Same lookup as GetEffectInfo, but it returns the PlayTime field. An empty id and an
        // unknown id both yield 0, so callers cannot tell either apart from a configured zero.
        if (string.IsNullOrEmpty(strEffect))
        {
            return 0f;
        }

        PlayeffectDataList s_effectArray = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PLAYEFFECT) as PlayeffectDataList;
        if (s_effectArray != null)
        {
            EffectInfo[] infos = s_effectArray.list;

            if (infos != null)
            {
                for (int i = 0, imax = infos.Length; i < imax; ++i)
                {
                    if (infos[i].ID.Equals(strEffect))
                        return infos[i].PlayTime;
                }
            }
        }

        LogSystem.LogWarning("PlayEffectControl::GetEffectPlayTime Error : id = ", strEffect);
        return 0f;
    }

    /// <summary>
    /// 获取effect公共CD
    /// </summary>
    /// <returns></returns>
    public float GetEffectPublicCD(string strEffect)
    {
        // Same lookup again, returning PublicCD. As with GetEffectPlayTime, 0 also stands for an
        // empty or unknown id.
        if (string.IsNullOrEmpty(strEffect))
        {
            return 0f;
        }

        PlayeffectDataList s_effectArray = ConfigManager.GetVoList(ResourceDefine.XMLPATH_PLAYEFFECT) as PlayeffectDataList;
        if (s_effectArray != null)
        {
            EffectInfo[] infos = s_effectArray.list;

            if (infos != null)
            {
                for (int i = 0, imax = infos.Length; i < imax; ++i)
                {
                    if (infos[i].ID.Equals(strEffect))
                        return infos[i].PublicCD;
                }
            }
        }

        LogSystem.LogWarning("PlayEffectControl::GetEffectPublicCD Error : id = ", strEffect);
        return 0f;
    }

    /// <summary>
    /// 计时播放特效信息
    /// </summary>
    private void LateUpdate()
    {
        // The four lists are handled in a fixed order every frame, all against
        // realtimeSinceStartup. The whole pass sits in one try block, so an exception from one
        // record logs and ends the rest of that frame's work.
        try
        {
            if (mWaitPlayQueue != null && mWaitPlayQueue.Count > 0)
            {
                int nCount = mWaitPlayQueue.Count;
                // Iterating backwards lets RemoveAt(i) run without shifting the entries still to
                // be visited.
                for (int i = nCount - 1; i >= 0; i--)
                {
                    PlayInfo tmpInfo = mWaitPlayQueue[i];
                    if (tmpInfo != null && tmpInfo.mEffectVo != null)
                    {
                        float tmpTime = Time.realtimeSinceStartup - tmpInfo.fCastTime;
                        // For a record cast at 10.0 with startTime 0.5, the entry fires on the
                        // first frame at or after 10.5.
                        if (tmpTime >= tmpInfo.mEffectVo.startTime)
                        {
                            // Callback records come only from OnChangeModelCallback and go through
                            // CastWaitEffect, which handles the two wait types. Every other record
                            // goes through CaseEffect with its saved cast context.
                            if (!tmpInfo.isCallbackEffect)
                            {
                                CaseEffect(tmpInfo.mObj, tmpInfo.mEffectVo, tmpInfo.mTarget, tmpInfo.mSoundFlag, tmpInfo.mDest, tmpInfo.skillInfo, tmpInfo.effectInfo, tmpInfo.mEffectRotAngle);
                            }
                            else
                            {
                                CastWaitEffect(tmpInfo.mObj, tmpInfo.mEffectVo, tmpInfo.mTarget, tmpInfo.mSoundFlag, tmpInfo.mDest, tmpInfo.skillInfo, tmpInfo.effectInfo);
                            }
                            mWaitPlayQueue.RemoveAt(i);

                            tmpInfo.Dispose();
                        }
                    }
                }
            }

            if (mPlayQueue != null && mPlayQueue.Count > 0)
            {
                int nCount = mPlayQueue.Count;
                for (int i = nCount - 1; i >= 0; i--)
                {
                    PlayInfo tmpInfo = mPlayQueue[i];
                    if (tmpInfo != null && tmpInfo.mEffectVo != null)
                    {
                        float tmpTime = Time.realtimeSinceStartup - tmpInfo.fCastTime;
                        // A running record ends once the elapsed time reaches the entry's
                        // playTime. DelEffect then runs that type's undo, for example showing a
                        // hidden object again or restoring a swapped model.
                        if (tmpTime >= tmpInfo.mEffectVo.playTime)
                        {
                            // 此时时间到了删除一次
                            DelEffect(tmpInfo.mObj, tmpInfo.mEffectVo);
                            mPlayQueue.RemoveAt(i);

                            tmpInfo.Dispose();
                        }
                    }
                }
            }

            if (mRepeatQueue != null && mRepeatQueue.Count > 0)
            {
                int nCount = mRepeatQueue.Count;
                for (int i = nCount - 1; i >= 0; i--)
                {
                    RepeatPlayInfo tmpInfo = mRepeatQueue[i];
                    if (tmpInfo != null && !string.IsNullOrEmpty(tmpInfo.effectID))
                    {
                        // fCastTimes counts the plays still due. Each firing decrements it and
                        // restarts the interval from now. Once it reaches zero, the entry is
                        // undone and removed on the next frame. With castTimes 2, that means two
                        // plays and then removal.
                        if (tmpInfo.fCastTimes > 0)
                        {
                            // The interval is measured from the last cast plus startTime, so
                            // startTime delays every repeat, not only the first. For example,
                            // startTime 0.2 and fCastDuration 0.5 give plays 0.7 s apart.
                            float tmpTime = Time.realtimeSinceStartup - (tmpInfo.fCastTime + tmpInfo.mEffectVo.startTime);
                            if (tmpTime >= tmpInfo.fCastDuration)
                            {
                                // 时间到了播放一次
                                CaseRepeatEffect(tmpInfo.mObj, tmpInfo.mEffectVo, tmpInfo.effectID, tmpInfo.mTarget, tmpInfo.mSoundFlag, tmpInfo.mDest, tmpInfo.skillInfo);
                                --tmpInfo.fCastTimes;
                                tmpInfo.fCastTime = Time.realtimeSinceStartup;
                            }
                        }
                        else
                        {
                            DelEffect(tmpInfo.mObj, tmpInfo.mEffectVo);
                            mRepeatQueue.RemoveAt(i);
                            tmpInfo.Dispose();
                        }
                    }
                }
            }

            if (mJoyQueue != null && mJoyQueue.Count > 0)
            {
                int nCount = mJoyQueue.Count;
                for (int i = nCount - 1; i >= 0; i--)
                {
                    JoyInfo tmpInfo = mJoyQueue[i];
                    if (tmpInfo != null && tmpInfo.mObj != null)
                    {
                        float tmpTime = Time.realtimeSinceStartup - tmpInfo.fCastTime;
                        // Once the lock time has passed, all three Joy flags are cleared together
                        // and the timer is dropped.
                        if (tmpTime >= tmpInfo.fPlayTime)
                        {
                            tmpInfo.mObj.JoyCantmove = false;
                            tmpInfo.mObj.JoyControl = false;
                            tmpInfo.mObj.JoyCantRotate = false;
                            mJoyQueue.RemoveAt(i);
                        }
                    }
                }
            }

        }
        catch (Exception ex)
        {
            LogSystem.LogError(ex.ToString());
        }
    }

    private void CaseEffect(CGameObject cobj, EffectVo effectvo, CGameObject target, bool mSoundFlag, Vector3 dest, SkillInfo skillInfo, EffectInfo effectInfo, float skillRotateY = 0f)
    {
        // In Unity, this == null is true for a destroyed component, so a call arriving after
        // destruction does nothing.
        if (this == null || effectvo == null || cobj == null)
        {
            return;
        }

        // Each branch plays or applies one presentation kind. Types with only a break, such as
        // PointSound and JustForward, do nothing here. Codes without a case log a warning but
        // still reach the playTime tracking below.
        switch ((EffectType)effectvo.type)
        {
            case EffectType.NULL: break;
            case EffectType.PointEffect: PlayPointEffect(cobj, effectvo.id, target, dest); break;
            case EffectType.ObjectEffect: PlayObjEffect(cobj, effectvo, target, dest, skillInfo, skillRotateY); break;
            case EffectType.Action: PlayAction(cobj, effectvo.id, target); break;
            case EffectType.PointSound: break;
            case EffectType.ObjectSound: PlaySound(cobj, effectvo.id, mSoundFlag); break;
            case EffectType.SiFangJian: PlayShiFangJing(cobj); break;
            case EffectType.SiFangShot: ShiFangShot(cobj, target); break;
            case EffectType.HideShowWeaopon: HideWeapon(cobj.mVisualTrans, effectvo.id); break;
            case EffectType.AddWeaponEffect: if (mEffectControl != null) mEffectControl.AttachEffectInWeapon(cobj, effectvo.id, Slot.RightHand); break;
            case EffectType.HideObject: cobj.Hide(); break;
            case EffectType.TeleportLocation: TeleportLocation(cobj, effectvo.id); break;
            // The collision, shake, movement and zoom branches act only when the source is the
            // local-role type, so an NPC cast of the same effect leaves the player's camera and
            // movement alone.
            case EffectType.RoleNoCollider: if (cobj is CRoleObject) SetInsertObj(true); break;
            case EffectType.ShakeCamera: if (cobj is CRoleObject) ShakeCamera(effectvo.id); break;
            case EffectType.MoveForwardNoJoy: if (cobj is CRoleObject) MoveToPos(UtilTools.FloatParse(effectvo.id), false); break;
            case EffectType.ZoomCamera: if (cobj is CRoleObject)
                    {
                        string[] tmpChar = effectvo.id.Split('|');
                        // A ZoomCamera id needs exactly four pipe-separated numbers: zoom-in time,
                        // wait time, zoom-out time and distance. Any other count is ignored.
                        if (tmpChar.Length == 4)
                        {
                            AutoZoomInAndZoomOutCamera(UtilTools.FloatParse(tmpChar[0]), UtilTools.FloatParse(tmpChar[1]), UtilTools.FloatParse(tmpChar[2]), UtilTools.FloatParse(tmpChar[3]));
                        }
                    } break;
            case EffectType.MoveForward: if (cobj is CRoleObject) MoveToPos(UtilTools.FloatParse(effectvo.id), true); break;
            case EffectType.MotionBlur: if (!(cobj is CRoleObject) && effectvo.id == "1") { } break;
            case EffectType.PlayNpcSound: if (cobj != null && cobj.mVisualTrans != null) PlaySound(cobj, effectvo.id, true); break;
            case EffectType.PlayCameraSound: if (mSoundControl != null && Camera.main != null) mSoundControl.PlayObjectAudio(Camera.main.gameObject, effectvo.id); break;
            case EffectType.JustForward: break;
            case EffectType.JumpEffect: JumpEffect(cobj, effectvo, target, mSoundFlag, dest, skillInfo); break;
            case EffectType.BossJumpEffect: BossEffectJump(cobj, effectvo, target, mSoundFlag, dest, skillInfo); break;
            case EffectType.BossShakeCamera: ShakeCamera(effectvo.id); break;
            case EffectType.LongRangeShake: LongRangeAtkShake(effectvo.id, cobj, target, skillInfo, dest); break;
            case EffectType.TrapPlayAction: TrapPlayAction(effectvo.id, cobj, target, skillInfo); break;
            case EffectType.PlaySoundCantBreak: PlaySound(cobj, effectvo.id, mSoundFlag); break;
            case EffectType.PlaySoundBySex:  PlaySoundBySex(cobj, effectvo.id, mSoundFlag); break;
            case EffectType.PlaySoundDamgage: PlaySoundDamage(cobj, effectvo.id); break;
            case EffectType.CameraStopFollow: CameraStopFollow(cobj); break;
            case EffectType.WingModelAction: PlayWingModelAction(cobj, effectvo.id); break;
            case EffectType.ChangeSomeShader:  PlayFengShen_DisShowRole(cobj); break;
            case EffectType.AttachNewPoint:  AttachNewPoint(cobj, effectvo); break;
            case EffectType.ModelMoveEffect:  ModelMoveEffect(UtilTools.FloatParse(effectvo.id), cobj, effectvo); break;
            case EffectType.ScaleEffect: PlayScaleBuff(effectvo.id, effectvo.playTime, cobj); break;
            case EffectType.PlayParabolaEffect: if(mEffectControl != null) mEffectControl.PlayParabolaEffect(effectvo.id, cobj, dest); break;  // 播放抛物线特效
            case EffectType.HideHorseModel: SetHorseModelHide(cobj); break;
            case EffectType.Quiet_Ridle: LoadAction_Ridle_Quite(cobj, effectvo.id); break;
            case EffectType.PrepareEffect: SkillPrepareEffect(cobj, effectvo); break;
            case EffectType.CastSkillPrompt: CastSkillTips(cobj, effectvo); break;
            // ChangeObjectModel gets its own record carrying the full cast context. The model
            // loads asynchronously, and OnChangeModelCallback needs the target, dest, skill and
            // effect info to play the entries that wait for it.
            case EffectType.ChangeObjectModel: PlayInfo tmpInfo = PoolManager.PopObject<PlayInfo>(PoolID.PlayInfo);
                                                tmpInfo.mObj = cobj;
                                                tmpInfo.mEffectVo = effectvo;
                                                tmpInfo.mTarget = target;
                                                tmpInfo.fCastTime = Time.realtimeSinceStartup;
                                                tmpInfo.mSoundFlag = mSoundFlag;
                                                tmpInfo.mDest = dest;
                                                tmpInfo.skillInfo = skillInfo;
                                                tmpInfo.effectInfo = effectInfo;
                                                tmpInfo.isCallbackEffect = false;
                                                BeginChangeModelShow(cobj, effectvo, tmpInfo); break;
			case EffectType.RandomObjectEffect: PlayOneEffectInRandom(cobj, effectvo, target, dest, skillInfo); break;
            case EffectType.AddWeaponToEffect: AddWeaponModelToEffect(cobj, effectvo, target, dest, skillRotateY, skillInfo); break;
            default: LogSystem.LogWarning("no define type:", effectvo.type); break;
        }

        // Any entry with a positive playTime, whatever its type, is also tracked in mPlayQueue so
        // that LateUpdate undoes it when the time runs out. This record carries only object,
        // target, entry and time, which is all that the undo needs.
        if (effectvo.playTime > 0)
        {
            PlayInfo tmpInfo = PoolManager.PopObject<PlayInfo>(PoolID.PlayInfo);
            tmpInfo.mObj = cobj;
            tmpInfo.mTarget = target;
            tmpInfo.mEffectVo = effectvo;
            tmpInfo.fCastTime = Time.realtimeSinceStartup;
            tmpInfo.isCallbackEffect = false;
            mPlayQueue.Add(tmpInfo);
        }

    }

    /// <summary>
    /// 重复多次的技能效果
    /// </summary>
    /// <param name="cobj"></param>
    /// <param name="effectvo"></param>
    /// <param name="mSoundFlag"></param>
    /// <param name="dest"></param>
    /// <param name="skillInfo"></param>
    private void CaseRepeatEffect(CGameObject cobj, EffectVo effectvo, string effectID, CGameObject target, bool mSoundFlag, Vector3 dest, SkillInfo skillInfo)
    {
        // Both repeat kinds play the resolved effect id the same way. They differ only in how
        // PlayServerBackEffect scheduled them: an interval and count, or a single play.
        if (this == null || string.IsNullOrEmpty(effectID) || cobj == null)
        {
            return;
        }

        switch ((EffectType)effectvo.type)
        {
            case EffectType.RepeatedEffect: RepeatedHitsEffect(cobj, effectID, target, dest); break;
            case EffectType.RandomOrderEffect: RepeatedHitsEffect(cobj, effectID, target, dest); break;
            default: LogSystem.LogWarning("no define type:", effectvo.type); break;
        }
    }

    private void DelEffect(CGameObject cobj, EffectVo effectvo)
    {
        // Inverse of CaseEffect for one entry: each case reverses what the matching play branch
        // set up. Kinds that are one-shot, such as point effects, teleports and shakes, have
        // nothing to reverse. The two wait types are also reversed here.
        if (cobj == null || effectvo == null)
        {
            return;
        }

        switch ((EffectType)effectvo.type)
        {
            case EffectType.NULL: break;
            case EffectType.PointEffect: break;
            case EffectType.ObjectEffect: DestoryEffect(cobj, effectvo.id); break;
            case EffectType.Action: BreakAction(cobj, effectvo.id); break;
            case EffectType.PointSound: break;
            // ObjectSound and PlaySoundBySex remove every audio on the object's visual, whereas
            // PlayNpcSound removes only the clip named by the id.
            case EffectType.ObjectSound: BreakSound(cobj, string.Empty); break;
            case EffectType.SiFangJian: DelShiFangEffect(cobj); break;
            case EffectType.HideShowWeaopon: ShowWeapon(cobj.mVisualTrans, effectvo.id); break;
            case EffectType.HideObject: ShowObj(cobj, effectvo.id); break;
            case EffectType.TeleportLocation: break;
            case EffectType.RoleNoCollider: EndInsertObj(cobj); break;
            case EffectType.ShakeCamera: break;
            case EffectType.MoveForwardNoJoy: break;
            case EffectType.ZoomCamera: EndZoomInOutCamera(cobj); break;
            case EffectType.MotionBlur: RemoveCameraMotionBlue(cobj, effectvo.id); break;
            case EffectType.PlayNpcSound: BreakSound(cobj, effectvo.id); break;
            case EffectType.PlayCameraSound: break;
            case EffectType.JustForward: break;
            case EffectType.JumpEffect: break;
            case EffectType.PlaySoundBySex: BreakSound(cobj, string.Empty); break;
            case EffectType.CameraStopFollow: RestoreFollow(effectvo.id); break;
            case EffectType.ChangeShader: ChangeShader(effectvo.id); break;
            // The wing returns to the stand action, not to whatever it played before the entry
            // started.
            case EffectType.WingModelAction: PlayWingModelAction(cobj, ActionName.AC_STAND); break;
            case EffectType.ChangeSomeShader: PlayFengShen_ShowRole(cobj); break;
            case EffectType.AttachNewPoint: DelNewPoint(cobj, effectvo); break;
            // ModelMoveEffect is reversed by moving the same distance with the sign flipped. For
            // example, id "2" moves forward 2 units at the start and back 2 units at the end.
            case EffectType.ModelMoveEffect: ModelMoveEffect(UtilTools.FloatParse(effectvo.id) * -1, cobj, effectvo); break;
            case EffectType.HideHorseModel: SetHorseModelShow(cobj); break;
            case EffectType.Quiet_Ridle: UnLoadAction_Ridle_Quite(cobj); break;
            case EffectType.PrepareEffect: SkillOverPrepareEffect(effectvo); break;
            case EffectType.ChangeObjectModel: EndChangeModelShow(cobj, effectvo); ; break;
            case EffectType.RandomObjectEffect: DestoryRandomEffect(cobj, effectvo.id); break;
            case EffectType.AddWeaponToEffect: break;

            case EffectType.WaitObjectEffect: DestoryEffect(cobj, effectvo.id); break;
            case EffectType.WaitAction:  BreakAction(cobj, effectvo.id); break;

            default: break;
        }
    }

    /// <summary>
    /// 产生特效  1|0|effects/particles/E1002010
    /// </summary>
    /// <param name="id"></param>
    private void PlayPointEffect(CGameObject cobj, string id, CGameObject target, Vector3 dest)
    {
        if (mEffectControl != null)
            mEffectControl.PlayEffect(id, cobj, target, dest);
    }


    /// <summary>
    /// 绑定特效  2|0|effects/particles/E1002030
    /// </summary>
    /// <param name="effectvo"></param>
    private void PlayObjEffect(CGameObject cobj, EffectVo effectvo, CGameObject target, Vector3 dest, SkillInfo skillInfo, float skillRotateY = 0f)
    {
        if (mEffectControl != null)
        {
            // -1 means no end time. A positive playTime becomes an absolute end time; for example,
            // playTime 2 cast at time 100 gives 102.
            float tmpTime = -1f;

            if (effectvo.playTime > 0)
            {
                tmpTime = Time.realtimeSinceStartup + effectvo.playTime;
            }

            mEffectControl.PlayEffect(effectvo.id, cobj, target, dest, skillInfo, tmpTime, skillRotateY);
        }
    }

    /// <summary>
    /// 播放武魄镜
    /// </summary>
    /// <param name="cobj"></param>
    private void PlayShiFangJing(CGameObject cobj)
    {
        if (mEffectControl != null)
        {
            // All four effect ids are played on the object with no target and a zero destination.
            mEffectControl.PlayEffect(ShiFangJings[0], cobj, null, Vector3.zero);
            mEffectControl.PlayEffect(ShiFangJings[1], cobj, null, Vector3.zero);
            mEffectControl.PlayEffect(ShiFangJings[2], cobj, null, Vector3.zero);
            mEffectControl.PlayEffect(ShiFangJings[3], cobj, null, Vector3.zero);
        }
    }

    private void TeleportLocation(CGameObject cobj, string id)
    {
        // 获取Game对象，该对象表示游戏场景
        Game game = Instance.Get<Game>();

        // Acts only for the local-role type while it can move. The destination is
        // MessageHandSkills.DistPos, not anything from the id.
        if (game != null && cobj is CRoleObject && cobj.CanMove)
        {
            Vector3 pos = MessageHandSkills.DistPos;

            if (cobj.mDynamicUnit != null)
            {
                // The id's first field is passed to Move as a float. The last Move argument is
                // true only when the id has a single field: "0.3" passes true, while "0.3|x"
                // passes false.
                string[] tmpChar = UtilTools.Split(id, '|');
                if (tmpChar.Length >= 1)
                {
                    if (tmpChar.Length == 1)
                    {
                        cobj.mDynamicUnit.Move(pos, float.Parse(tmpChar[0]), true);
                    }
                    else
                    {
                        cobj.mDynamicUnit.Move(pos, float.Parse(tmpChar[0]), false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 播放动作
    /// </summary>
    /// <param name="id"></param>
    private void PlayAction(CGameObject cobj, string id, CGameObject target)
    {
        if (mActionControl != null)
        {
            // Id forms: "name" plays at speed 1; "name|1" also turns the caster toward the target;
            // "name|2:1.5" plays at speed 1.5. Any other second field leaves the speed at 1.
            string[] tmpChar = id.Split('|');
            float speed = 1f;
            if (tmpChar.Length == 2)
            {
                if (tmpChar[1] == "1")
                {
                    if (target != null)
                    {
                        Vector3 tmpV3 = target.Position;
                        // Copying the caster's own height means the turn is only horizontal and
                        // never tilts the caster.
                        tmpV3.y = cobj.Position.y;
                        bool dontRotate = true;
                        // An NPC whose info sets AttackDontRotation is not turned. For every other
                        // caster dontRotate stays true, and the look-at runs.
                        if (cobj is CNpcObject)
                        {
                            CNpcObject tmpNpc = cobj as CNpcObject;
                            if (tmpNpc != null && tmpNpc.mNpcInfo != null)
                            {
                                if (tmpNpc.mNpcInfo.AttackDontRotation)
                                {
                                    dontRotate = false;
                                }
                            }
                        }
                        if (dontRotate)
                        {
                            cobj.mDynamicUnit.LookAt(tmpV3);
                        }

                    }
                }
                else
                {
                    string[] tmpValue = tmpChar[1].Split(':');
                    if (tmpValue.Length == 2 && tmpValue[0] == "2")
                    {
                        speed = UtilTools.FloatParse(tmpValue[1]);
                    }
                }
            }

            mActionControl.DoAction(cobj, tmpChar[0], speed);
        }
    }

    /// <summary>
    /// 播放声音
    /// </summary>
    /// <param name="strSound">声音|0.8-0.9|1.1-1.3</param>
    /// <param name="bSoundFlag"></param>
    private void PlaySound(CGameObject cobj, string strSound, bool bSoundFlag)
    {
        if (bSoundFlag && mSoundControl != null && cobj != null && cobj.mVisualTrans != null)
        {
			// Pipe-separated clip names pick one at random. For example, "a|b|c" plays each with
			// equal chance, because integer Random.Range excludes its upper bound. Nothing plays
			// when bSoundFlag is false.
			string[] soundStr = strSound.Split('|');
			string sound = soundStr[0];
			if (soundStr.Length != 1)
				sound = soundStr[UnityEngine.Random.Range(0, soundStr.Length)];

            mSoundControl.PlayObjectAudio(cobj.mVisualTrans.gameObject, sound);
        }
    }

    public void PlaySoundBySex(CGameObject cobj, string strSound, bool bSoundFlag)
    {
        if (bSoundFlag && mSoundControl != null && cobj != null && cobj.mVisualTrans != null)
        {
            ModelInfo modelInfo = RoleConfigManager.GetModelInfo(cobj.mstrModel);

            if (modelInfo != null)
            {
                // The id holds two clips split by '-', chosen by the model's iSex minus one: iSex
                // 1 takes the first clip and 2 the second. Any other sex value, or a part count
                // other than two, plays nothing. The chosen part may itself be a '|' list for
                // PlaySound.
                string[] soundStr = strSound.Split('-');
                int nIndex = modelInfo.iSex - 1;

                if (soundStr.Length == 2 && nIndex >= 0 && soundStr.Length > nIndex)
                {
                    PlaySound(cobj, soundStr[nIndex], bSoundFlag);
                }
            }
        }
    }

    private void PlaySoundDamage(CGameObject cobj, string strSound)
    {
        // Only the local-role type hears hit sounds, and they play regardless of the caller's
        // sound flag.
        if (cobj != null && cobj is CRoleObject)
        {
            PlaySound(cobj, strSound, true);
        }
    }
    private void CameraStopFollow(CGameObject cobj)
    {
        // Only the local-role type stops the camera from following. The matching undo,
        // RestoreFollow, restarts it using the entry id.
        if (cobj != null && cobj is CRoleObject)
        {
            FirstPersonCameraControl fpcc = Camera.main.GetComponent<FirstPersonCameraControl>();
            if (fpcc != null)
            {
                fpcc.mbFollow = false;
            }
        }
    }

    /// <summary>
    /// 继续摄像机
    /// </summary>
    /// <param name="id"></param>
    private void RestoreFollow(string id)
    {
        FirstPersonCameraControl fpcc = Camera.main.GetComponent<FirstPersonCameraControl>();
        if (fpcc != null)
        {
            // The id must parse as a float; it is passed as the time argument to StartLerpPos.
            float time = float.Parse(id);
            fpcc.StartLerpPos(time, true);
        }
    }

    /// <summary>
    /// 变化shader 的参数
    /// </summary>
    /// <param name="id"></param>
    private void ChangeShader(string id)
    {
    }

    /// <summary>
    /// 播放翅膀动作
    /// </summary>
    /// <param name="cobj"></param>
    /// <param name="id"></param>
    private void PlayWingModelAction(CGameObject cobj, string id)
    {
        if (cobj == null)
        {
            return;
        }
        cobj.PlayWingModelAction(id);
    }

    /// <summary>
    /// 封神台角色变化shader(显示技能成功表现)
    /// </summary>
    /// <param name="cobj"></param>
    private void PlayFengShen_DisShowRole(CGameObject cobj)
    {
        if (cobj != null && cobj is CNpcObject)
        {
            CNpcObject tmpNpcObj = cobj as CNpcObject;
            // Only NPCs that bObjIsGod accepts and whose ident is a link key in ObjectManager are
            // affected.
            if (CNpcObject.bObjIsGod(cobj) && ObjectManager.IsContainLinkKey(tmpNpcObj.mstrIdent))
            {
                // The config value has the form shader;r,g,b,a. It needs exactly two ';' parts and
                // four ',' components, otherwise nothing changes. For example, "S;1,0.5,0,1"
                // applies shader S with Color(1, 0.5, 0, 1).
                string cofigStr = GameConfigManager.GetConfigDataById("CombineSkill_Begin_Shader");
                if (!string.IsNullOrEmpty(cofigStr))
                {
                    string[] Tmps = UtilTools.Split(cofigStr, ';');
                    if (Tmps.Length == 2)
                    {
                        string shader_name = Tmps[0];
                        string[] shaderProperty = UtilTools.Split(Tmps[1], ',');

                        if (shaderProperty.Length == 4 && cobj.FBX != null)
                        {
                            // The model is activated first when inactive, so that the shader
                            // change is visible.
                            if(!cobj.FBX.activeInHierarchy)
                                cobj.SetFbxActive(true);
                            Color shaderColor = new Color(UtilTools.FloatParse(shaderProperty[0]), UtilTools.FloatParse(shaderProperty[1]), UtilTools.FloatParse(shaderProperty[2]), UtilTools.FloatParse(shaderProperty[3]));
                            {
                                UtilTools.ChangeShaderAndColor(cobj.FBX, shader_name, shaderColor);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 封神台角色变化shader(恢复状态)
    /// </summary>
    /// <param name="cobj"></param>
    private void PlayFengShen_ShowRole(CGameObject cobj)
    {
        if (cobj != null && cobj is CNpcObject)
        {
            CNpcObject tmpNpcObj = cobj as CNpcObject;
            if (CNpcObject.bObjIsGod(cobj) && ObjectManager.IsContainLinkKey(tmpNpcObj.mstrIdent))
            {
                // Parses the end config key the same way as the begin variant. After applying the
                // shader, it also calls SetGodNpcDisAct on the NPC.
                string cofigStr = GameConfigManager.GetConfigDataById("CombineSkill_End_Shader");
                if (!string.IsNullOrEmpty(cofigStr))
                {
                    string[] Tmps = UtilTools.Split(cofigStr, ';');
                    if (Tmps.Length == 2)
                    {
                        string shader_name = Tmps[0];
                        string[] shaderProperty = UtilTools.Split(Tmps[1], ',');

                        if (shaderProperty.Length == 4 && cobj.FBX != null)
                        {
                            Color shaderColor = new Color(UtilTools.FloatParse(shaderProperty[0]), UtilTools.FloatParse(shaderProperty[1]), UtilTools.FloatParse(shaderProperty[2]), UtilTools.FloatParse(shaderProperty[3]));
                            {
                                UtilTools.ChangeShaderAndColor(cobj.FBX, shader_name, shaderColor);

                                // 设置角色可见
                                tmpNpcObj.SetGodNpcDisAct();
                            }
                        }
                    }
                }
            }
        }
    }


    private void AttachNewPoint(CGameObject cobj, EffectVo effectvo)
    {
        // The id has the form slot|path, where slot is the integer value of a Slot. Anything other
        // than two parts is ignored. EffectControl is fetched from the registry here rather than
        // from the cached field.
        string[] chars = UtilTools.Split(effectvo.id, '|');

        if (chars.Length == 2)
        {
            Slot nSlot = (Slot)UtilTools.IntParse(chars[0]);

            Instance.Get<EffectControl>().PlayAttachEffect(cobj, chars[1], nSlot);
        }
    }

    private void DelNewPoint(CGameObject cobj, EffectVo effectvo)
    {
        string[] chars = UtilTools.Split(effectvo.id, '|');

        if (chars.Length == 2 )
        {
            Slot nSlot = (Slot)UtilTools.IntParse(chars[0]);

            if (cobj != null && cobj.FBX != null)
            {
                // Every attachment point with the configured slot is searched, inactive ones
                // included. Under each such point, the first child named ATTACHEFFECT is destroyed
                // through the object cache.
                AttachmentPoint[] ap = cobj.FBX.GetComponentsInChildren<AttachmentPoint>(true);

                if (ap != null)
                {
                    for (int i = 0, imax = ap.Length; i < imax; ++i)
                    {
                        AttachmentPoint a = ap[i];
                        if (a != null && a.slot == nSlot)
                        {
                            for (int j = 0; j < a.transform.childCount; ++j)
                            {
                                Transform effect = a.transform.GetChild(j);
                                if (effect.name == "ATTACHEFFECT")
                                {
                                    CacheObjects.DestoryPoolObject(effect.gameObject);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 创建重复攻击的特效
    /// </summary>
    /// <param name="cobj"></param>
    /// <param name="id"></param>
    private void RepeatedHitsEffect(CGameObject cobj, string id, CGameObject target, Vector3 dest)
    {
        if (mEffectControl != null)
            mEffectControl.PlayEffect(id, cobj, target, dest);
    }

    /// <summary>
    /// 模型移动特效
    /// </summary>
    /// <param name="dist"></param>
    private void ModelMoveEffect(float dist, CGameObject cobj, EffectVo effectvo)
    {
        if (cobj == null || cobj.mDynamicUnit == null)
        {
            return;
        }

        // The move is projected along the current facing. For example, dist 2 facing +z from the
        // origin aims at (0, 0, 2), and a negative dist moves backwards. TryMove clips the target,
        // and the 0.3 s ease runs only if the reachable point is more than 0.5 units away in x/z.
        Vector3 tmpForwad = cobj.Forward;
        Vector3 offset = tmpForwad * dist;
        Vector3 destPos = cobj.Position + offset;

        bool bCanmove = false;
        Vector3 TryPos = cobj.mDynamicUnit.TryMove(destPos, out bCanmove, false);
		if (!MathUtils.Distance2DLessEqual(TryPos.x, TryPos.z, cobj.Position.x, cobj.Position.z, 0.5f))
		{
			cobj.mDynamicUnit.EaseMove(TryPos, 0.3f);
		}
    }

    /// <summary>
    /// 播放buff特效
    /// </summary>
    /// <param name="scale"></param>
    /// <param name="time"></param>
    private void PlayScaleBuff(string scale, float time, CGameObject target)
    {
        if (target == null || target.mVisualTrans == null)
            return;

        // An existing ScaleBuffEffect on the visual is reused, otherwise one is added. It is then
        // played with the entry's playTime and the id parsed as the scale.
        var scaleBuffEffect = target.mVisualTrans.GetComponent<ScaleBuffEffect>();
        if(scaleBuffEffect == null) scaleBuffEffect = target.mVisualTrans.gameObject.AddComponent<ScaleBuffEffect>();


        scaleBuffEffect.Play(time, UtilTools.FloatParse(scale));
    }

    private void TrapPlayAction(string effectID, CGameObject cobj, CGameObject bcobj, SkillInfo skillInfo)
    {
        // The effect id, the second object and the skill are not used; only the damage action
        // plays on the caster.
        MessageHandSkills.PlayDamageAction(cobj, ObjectID.zero, null);
    }

    private void LongRangeAtkShake(string effectID, CGameObject cobj, CGameObject bcobj, SkillInfo skillInfo, Vector3 dest)
    {
        if (string.IsNullOrEmpty(effectID))
            return;

        // The id has the form effect or effect|bullet. When the second part is absent, the bullet
        // name is empty.
        string[] effect = effectID.Split('|');

        string bulletName = string.Empty;
        if (effect.Length > 1)
        {
            bulletName = effect[1];
        }

        mEffectControl.PlayEffect(effect[0], cobj, bcobj, skillInfo, bulletName, dest);
    }

    /// <summary>
    /// 跳跃特效[技能阴影与模型同步]
    /// </summary>
    /// <param name="cobj"></param>
    /// <param name="effectvo"></param>
    /// <param name="target"></param>
    /// <param name="mSoundFlag"></param>
    /// <param name="dest"></param>
    /// <param name="skillInfo"></param>
    private void JumpEffect(CGameObject cobj, EffectVo effectvo, CGameObject target, bool mSoundFlag, Vector3 dest, SkillInfo skillInfo)
    {
        if (cobj == null || cobj.mVisualTrans == null)
        {
            return;
        }

        if (target != null)
        {
            // 计算角度
            Vector3 targetPosition = target.Position;
            // Keeping the caster's own height makes the caster face the target only horizontally.
            // The dynamic unit's rotation is then synced to match the visual.
            targetPosition.y = cobj.Position.y;
            cobj.mVisualTrans.LookAt(targetPosition);
            if (cobj.mDynamicUnit != null)
            {
                cobj.mDynamicUnit.rotation = cobj.Rotation;
            }
        }

        // The id is the base jump height. With a target, the height scales with distance over the
        // skill's attack distance (10 without a skill) and is at least 3. For example, base 6 at
        // distance 15 with attack distance 10 gives 9, while distance 2 gives 1.2, which is raised
        // to 3.
        float skillHeight = float.Parse(effectvo.id);
 
        float atkDistance = 10;
        if (skillInfo != null)
            atkDistance = skillInfo.AtkDistance;
        if (target != null)
        {
            Vector3 tmpVector = target.Position - cobj.Position;
            skillHeight = tmpVector.magnitude / atkDistance * skillHeight;
            if (skillHeight < 3)
            {
                skillHeight = 3;
            }
        }
        // A SkillParabola is added to the visual for each jump. Its OnComplete faces the target
        // again, stops movement, plays skill3c and schedules OnJumpEffectTimer 0.1 s later, keyed
        // by the caster's ident.
        SkillParabola sp = cobj.mVisualTrans.gameObject.AddComponent<SkillParabola>();
        sp.offsetY = skillHeight;
        sp.mObj = cobj;
        sp.OnComplete = delegate(CGameObject param)//  目前挫播放动作 脚步会下顿一下
        {
            if (target != null)
            {
                Vector3 targetPosition = target.Position;
                targetPosition.y = cobj.Position.y;
                cobj.mVisualTrans.LookAt(targetPosition);
                if (cobj.mDynamicUnit != null)
                {
                    cobj.mDynamicUnit.rotation = cobj.Rotation;
                }
            }
            cobj.StopMove();
            cobj.DoAciton("skill3c");
            TimerManager.AddTimer(cobj.mstrIdent.ToString(), 0.1f, OnJumpEffectTimer, cobj, skillInfo, target);
        };
    }

    private void OnJumpEffectTimer(params object[] args)
    {
        // The arguments arrive in the order AddTimer passed them: caster, skill, target. Only a
        // local-role caster deals landing damage at its current position and shakes the camera.
        CGameObject cobj = args[0] as CGameObject;
        SkillInfo skill = args[1] as SkillInfo;
        CGameObject target = args[2] as CGameObject;
        if (cobj == null)
        {
            return;
        }
        //   获取Game对象，该对象表示游戏场景
        Game game = Instance.Get<Game>();
        if (game != null && cobj is CRoleObject)
        {
            // 获得技能处理器
            SkillProcessControl skillProc = Instance.Get<SkillProcessControl>();
            if (skillProc != null)
            {
                // 处理技能攻击效果
                skillProc.CalculateDamage(skill, cobj.Position, target);
            }

            // 晃动摄像机
            ShakeCamera(0.2f, 14, 0.4f);
        }
    }

    private void SetInsertObj(bool insertObj)
    {
        // Always changes the local role's flag, whichever object triggered the effect.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mRoleControl != null)
        {
            // In collide scenes insertObj is always forced to true.
            if (GameSceneManager.IsCollideScene())
            {
                insertObj = true;
            }
            ObjectManager.mRole.mRoleControl.bInsertObj = insertObj;
        }
    }

    /// <summary>
    /// boss 跳跃
    /// </summary>
    /// <param name="cobj"></param>
    /// <param name="effectvo"></param>
    /// <param name="target"></param>
    /// <param name="mSoundFlag"></param>
    /// <param name="dest"></param>
    /// <param name="skillInfo"></param>
    private void BossEffectJump(CGameObject cobj, EffectVo effectvo, CGameObject target, bool mSoundFlag, Vector3 dest, SkillInfo skillInfo)
    {
        if (cobj != null && cobj.mVisualTrans != null && effectvo != null)
        {
            // Same arc as the hero jump, but the height comes straight from the id. There is no
            // facing, no distance scaling and no landing damage; landing only stops movement.
            float skillHeight = float.Parse(effectvo.id);
            SkillParabola sp = cobj.mVisualTrans.gameObject.AddComponent<SkillParabola>();
            sp.offsetY = skillHeight;
            sp.mObj = cobj;
            sp.OnComplete = delegate(CGameObject param)//  目前挫播放动作 脚步会下顿一下
            {
                cobj.StopMove();
            };
        }
    }


    /// <summary>
    /// 跳跃
    /// </summary>
    /// <param name="dist"></param>
    /// <param name="useJoyAngle">手柄方向</param>
	private void MoveToPos(float dist, bool useJoyAngle)
	{
		CRoleObject role = ObjectManager.mRole;
		// Works on the local role only, and only when it can move, its components exist and a main
		// camera is present.
		if (role == null || role.mDynamicUnit == null || role.mVisualTrans == null || !role.CanMove || role.mRoleControl == null || Camera.main == null)
			return;
		
		Vector3 tmpForwad = role.Forward;
		if (useJoyAngle)
		{
			// A joystick angle other than -1 turns the role first. The yaw is -90 minus the
			// joystick angle plus the camera yaw; for example, angle 0 with camera yaw 90 gives
			// yaw 0.
			float joyRad = role.mRoleControl.GetJoyAngle();
			if (joyRad != -1)
			{
				Vector3 euler = role.mVisualTrans.localEulerAngles;
				euler.y = -90 - joyRad + Camera.main.transform.localEulerAngles.y;
				Quaternion quatn = Quaternion.Euler(euler);
				if (Vector3.Angle(tmpForwad, quatn * Vector3.forward) <= 250)
				{
					role.mDynamicUnit.SetRotation(quatn);
					role.mVisualTrans.localEulerAngles = euler;
					if (dist <= 0.01f)
					{
						// 特效控制旋转后立即和服务器同步位置
						float rotAngle = MathUtils.Rad3Deg(euler.y);
						GameCommand.RequstStop(role.Position.x, role.Position.z, rotAngle);
						return;
					}
				}
			}
		}

		Vector3 offset = tmpForwad * dist;
		Vector3 destPos = role.Position + offset;
		
		bool bCanmove = false;
		Vector3 TryPos = role.mDynamicUnit.TryMove(destPos, out bCanmove, false);
		
		// Moves only if the clipped point is more than 0.5 units away in x/z. The start and end
		// points are then sent to the server. The last Move argument is true only for positive
		// distances.
		if (!MathUtils.Distance2DLessEqual(TryPos.x, TryPos.z, role.Position.x, role.Position.z, 0.5f))
		{
			role.mDynamicUnit.Move(TryPos, role.mfMoveSpeed, dist > 0);

			GameCommand.RequstMove((int)UserMoveType.MoveTo, role.Position.x, role.Position.z, TryPos.x, TryPos.z);
		}
	}


    /// <summary>
    /// 打断动作
    /// </summary>
    /// <param name="id"></param>
    private void BreakAction(CGameObject cobj, string id)
    {
        // Acts only while the named animation is still playing. The object then returns to run or
        // stand depending on mMoveState, and a mounted object uses its mount-specific action ids.
        if (ActionControl.IsAniaNamePlaying(cobj.mAnimationProxy, id))
        {
            if (cobj != null)
            {
                if (cobj.isOnHorse)
                {
                    string actionPaoId = cobj.GetActionNums(ActionName.AC_PAO);
                    string actionstandId = cobj.GetActionNums(ActionName.AC_STAND);
                    mActionControl.DoAction(cobj, cobj.mMoveState ? actionPaoId : actionstandId, string.Empty);
                }
                else
                {
                    mActionControl.DoAction(cobj, cobj.mMoveState ? ActionName.AC_PAO : ActionName.AC_STAND, string.Empty);
                }
            }
            else
            {
                mActionControl.DoAction(cobj, cobj.mMoveState ? ActionName.AC_PAO : ActionName.AC_STAND, string.Empty);
            }
        }
    }


    /// <summary>
    /// 摧毁特效
    /// </summary>
    /// <param name="id"></param>
    private void DestoryEffect(CGameObject cobj, string id)
    {
        // Detaches the effect from EffectControl's per-object registry. When that id is being
        // watched, it also clears the effect from EffectControl's preview list, then destroys it.
        EffectControl effectControl = Instance.Get<EffectControl>();

        if (effectControl != null)
        {
            GameObject tempEffectObj = effectControl.RemoveEffectGo(cobj, id);

            if (tempEffectObj != null)
            {
                // 预览的时候，需要把视野范围内的预览清空
                if (mEffectControl.IsWatch(id))
                {
                    mEffectControl.DelPlayQueue(cobj.mVisualTrans, tempEffectObj.transform);
                }
                EffectControl.DestroyEffect(tempEffectObj);
            }
        }
    }

    /// <summary>
    /// 显示对象3
    /// </summary>
    /// <param name="cobj"></param>
    private void ShowObj(CGameObject cobj, string id)
    {
        // After the object is shown, an id of the form anim-time sets that animation's normalized
        // time. For example, "idle-0.5" sets idle to its midpoint.
        cobj.Show();
        if (!string.IsNullOrEmpty(id))
        {
            string[] chars = id.Split('-');
            if (chars.Length == 2)
            {
                mActionControl.SetAnimaNormalized(cobj.mAnimationProxy, chars[0], UtilTools.FloatParse(chars[1]));
            }
        }
    }

    /// <summary>
    /// 移除运动模糊效果2
    /// </summary>
    /// <param name="cobj"></param>
    private void RemoveCameraMotionBlue(CGameObject cobj, string id)
    {
        Game game = Instance.Get<Game>();

        if (Camera.main != null && game != null && cobj is CRoleObject || id.Equals("1"))
        {
            MotionBlur MBScript = Camera.main.GetComponent<MotionBlur>();
            if (MBScript != null)
            {
                MBScript.enabled = false;
            }
        }
    }

    /// <summary>
    /// 关闭音频12
    /// </summary>
    /// <param name="cobj"></param>
    private void BreakSound(CGameObject cobj, string strSound = "")
    {
        if (cobj == null || cobj.mVisualTrans == null)
            return;

        // An empty name removes every audio on the object's visual; a non-empty name removes only
        // that clip.
        if (string.IsNullOrEmpty(strSound))
            mSoundControl.RemoveAudio(cobj.mVisualTrans.gameObject);
        else
            mSoundControl.RemoveAudio(cobj.mVisualTrans.gameObject, strSound);
    }

    /// <summary>
    /// 删除武魄镜
    /// </summary>
    /// <param name="cObj"></param>
    private void DelShiFangEffect(CGameObject cObj)
    {
        //武魄镜特效
        if (cObj == null)
            return;

        EffectControl effectControl = Instance.Get<EffectControl>();
        if (effectControl != null)
        {
            // Unregisters and destroys whichever of the four effects are still attached to the
            // object, then destroys a SHIFANG child under the model if one exists.
            for (int i = 0; i < ShiFangJings.Length; i++)
            {
                GameObject tmpObj = effectControl.RemoveEffectGo(cObj, ShiFangJings[i]);
                if (tmpObj != null)
                {
                    mEffectControl.DelPlayQueue(cObj.mVisualTrans, tmpObj.transform);
                    EffectControl.DestroyEffect(tmpObj);
                }
            }
        }

        if (cObj.FBX != null)
        {
            Transform tran = cObj.FBX.transform.FindChild("SHIFANG");
            if (tran != null)
            {
                DestroyUtils.GameDestory(tran.gameObject);
            }
        }
    }

    /// <summary>
    /// 影响摄像机效果结束14
    /// </summary>
    /// <param name="cobj"></param>
    private void EndInsertObj(CGameObject cobj)
    {
        // 获的Game对象，该对象表示游戏场景
        Game game = Instance.Get<Game>();

        if (game != null && cobj is CRoleObject)
        {
            SetInsertObj(false);
        }
    }

    /// <summary>
    /// 显示武器 8
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="strSlot"></param>
    /// <returns></returns>
    private bool ShowWeapon(Transform trans, string strSlot)
    {
        if (trans == null || string.IsNullOrEmpty(strSlot))
            return false;

        int nSlot = UtilTools.IntParse(strSlot);

        Slot tSlot = (Slot)nSlot;

        // 在所有挂载点上寻找
        AttachmentPoint[] comp = trans.GetComponentsInChildren<AttachmentPoint>(true);

        // Only the first attachment point with the parsed slot and a child not named ATTACHEFFECT
        // is switched. The result reports whether one was found. Inactive points are searched too.
        for (int i = 0, imax = comp.Length; i < imax; ++i)
        {
            AttachmentPoint ap = comp[i];
            if (ap.slot == tSlot && ap.mChild != null && ap.mChild.name != "ATTACHEFFECT")
            {
                GameObjectUtils.SetActive(ap.mChild, true);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 隐藏武器 8
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="strSlot"></param>
    /// <returns></returns>
    private bool HideWeapon(Transform trans, string strSlot)
    {
        if (trans == null || string.IsNullOrEmpty(strSlot))
            return false;

        int nSlot = UtilTools.IntParse(strSlot);

        Slot tSlot = (Slot)nSlot;

        // 在所有挂载点上寻找
        AttachmentPoint[] comp = trans.GetComponentsInChildren<AttachmentPoint>(true);

        // Mirror of ShowWeapon. CaseEffect hides the weapon, and the private DelEffect shows it
        // again when the entry ends.
        for (int i = 0, imax = comp.Length; i < imax; ++i)
        {
            AttachmentPoint ap = comp[i];
            if (ap.slot == tSlot && ap.mChild != null && ap.mChild.name != "ATTACHEFFECT")
            {
                GameObjectUtils.SetActive(ap.mChild, false);
                return true;
            }
        }

        return false;
    }
    

    /// <summary>
    /// 四方境特效
    /// </summary>
    /// <param name="cObj"></param>
    private void ShiFangShot(CGameObject cObj, CGameObject target)
    {
        // 射击特效-发射特效
        EffectControl effectControl = Instance.Get<EffectControl>();
        if (effectControl != null)
        {
            // Launches only the first of the four effects still attached. It is unregistered,
            // stops rotating, leaves the caster's hierarchy and gets a ShiFangBullet aimed at the
            // target. Because it is unregistered, the next call launches the next one.
            for (int i = 0; i < ShiFangJings.Length; i++)
            {
                GameObject tmpObj = effectControl.RemoveEffectGo(cObj, ShiFangJings[i]);
                if (tmpObj != null)
                {
                    // 停止旋转
                    RotateAround rar = tmpObj.GetComponent<RotateAround>();
                    if (rar)
                    {
                        DestroyUtils.GameDestory(rar);
                    }
                    mEffectControl.DelPlayQueue(cObj.mVisualTrans, tmpObj.transform);
                    tmpObj.transform.parent = null;
                    ShiFangBullet sb = tmpObj.AddComponent<ShiFangBullet>();
                    sb.mTarget = target;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 下落落石27
    /// </summary>
    /// <param name="StrIdent">发起者ID</param>
    /// <param name="list">吸收的伤害</param>
    /// <param name="pos">发射位置</param>
    /// <param name="numTotal">总发射数量</param>
    public void PlayWuYingJing(ObjectID StrIdent, List<WuYingJing.WuYingHurt> list, Vector3 pos, int numTotal)
    {
        WuYingJing.CastWuYingJing(StrIdent, list, numTotal);
    }

    /// <summary>
    /// 清除列表
    /// </summary>
    public void Clear()
    {
        // Returns every pending and running record and every renderer record to its pool, then
        // empties those lists and the joystick list.
        for (int i = 0; i < mWaitPlayQueue.Count; i++)
        {
            if (mWaitPlayQueue[i] != null)
            {
                mWaitPlayQueue[i].Dispose();
            }
        }
        mWaitPlayQueue.Clear();

        for (int i = 0; i < mPlayQueue.Count; i++)
        {
            if (mPlayQueue[i] != null)
            {
                mPlayQueue[i].Dispose();
            }
        }
        mPlayQueue.Clear();
        mJoyQueue.Clear();
        for (int i = 0; i < mDicReaderer.Count; ++i)
        {
            List<RendererInfo> rendererInfos = mDicReaderer[mDicReaderer.GetKey(i)];
            if (rendererInfos != null)
            {
                for (int j = 0; j < rendererInfos.Count; ++j)
                {
                    if (rendererInfos[j] != null)
                        rendererInfos[j].Dispose();
                }

                rendererInfos.Clear();
            }
        }
        mDicReaderer.Clear();
    }

    #region 骑乘新增特效接受协议

    /// <summary>
    /// 隐藏骑乘的模型
    /// </summary>
    /// <param name="fCobj"></param>
    /// <returns></returns>
    private void SetHorseModelHide(CGameObject fCobj)
    {
        // Acts only in horse-fight mode with a mount present. The mount is hidden without being
        // destroyed, so SetHorseModelShow can bring it back when the entry ends.
        if (fCobj != null && fCobj.FBX != null && fCobj.mHorse != null && fCobj.isOpenHorseFight())
        {
            fCobj.DisShowHorse_NoDestroy();
        }
    }

    /// <summary>
    /// 显示骑乘的模型
    /// </summary>
    /// <param name="fCobj"></param>
    /// <returns></returns>
    private void SetHorseModelShow(CGameObject fCobj)
    {
        if (fCobj != null && fCobj.mHorse != null && fCobj.isOpenHorseFight())
        {
            fCobj.ShowHorse_NoDestroy();
        }
    }

    /// <summary>
    /// 静止状态下播骑乘动作
    /// </summary>
    /// <param name="fcobj"></param>
    /// <returns></returns>
    private void LoadAction_Ridle_Quite(CGameObject fcobj, string actionName)
    {
        if (fcobj != null)
        {
            // The entry id is passed on as the idle action to play while mounted and still.
            // UnLoadAction_Ridle_Quite restores the previous idle.
            fcobj.DoHorse_QuiteIdle_Action(actionName);
        }
    }

    /// <summary>
    /// 恢复原来的骑乘待机动作
    /// </summary>
    /// <param name="fcobj"></param>
    /// <returns></returns>
    private void UnLoadAction_Ridle_Quite(CGameObject fcobj)
    {
        if (fcobj != null)
        {
            fcobj.DoHorse_OldIdle_Action();
        }
    }

    #endregion
    /// <summary>
    /// 技能施放提示
    /// </summary>
    private void CastSkillTips(CGameObject cobj, EffectVo effectvo)
    {
        // Only the local-role type sees the tip. The id is a text key resolved through
        // TextManager.
        if (!(cobj is CRoleObject))
        {
            return;
        }

        SystemText.ShowMsgTips(TextManager.GetString(effectvo.id));
    }

    #region 技能施法读条效果

    /// <summary>
    /// 技能施放读条 
    /// </summary>
    private void SkillPrepareEffect(CGameObject cobj, EffectVo effectvo)
    {
        if (!(cobj is CRoleObject))
        {
            return;
        }

        // Id 0 starts the cast bar in the TaskUnit container, with the entry's playTime as its
        // length. Other ids do nothing.
        int nSlideFlag = UtilTools.IntParse(effectvo.id);

        if (nSlideFlag == (int)CastSkillShowSlide.SHOWSLIDE)
        {

			PlayerMainViewPanel playerMainView = GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel");

            if (playerMainView != null)
            {
				MainViewContainer Mcontainer = playerMainView.GetViewContainer("TaskUnit");
                if (Mcontainer != null)
                {
                    var skillSlideContainer =(TaskEffectContainer) Mcontainer;

                    if (skillSlideContainer != null)
                    {
						skillSlideContainer.StartReleaseMagicTime(effectvo.playTime);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 技能施放读条结束
    /// </summary>
    private void SkillOverPrepareEffect(EffectVo effectvo)
    {
        // Same id test as SkillPrepareEffect. The bar is ended through BreakReleaseSkill(true),
        // with the panel found by GetView rather than GetViewRuning.
        int nSlideFlag = UtilTools.IntParse(effectvo.id);

        if (nSlideFlag == (int)CastSkillShowSlide.SHOWSLIDE)
        {
            PlayerMainViewPanel playerMainView = GUIManager.GetView<PlayerMainViewPanel>("PlayerMainViewPanel");

            if (playerMainView != null)
            {
                playerMainView.BreakReleaseSkill(true);
            }
        }
    }

    #endregion

    void BeginChangeModelShow(CGameObject cobj, EffectVo effectvo, PlayInfo playInfo)
    {
        if (cobj != null && cobj.mDynamicUnit != null && effectvo != null)
        {
            // The id is the model path. The cast-context record is passed through the loader and
            // then ReplaceFBX, so it reaches OnLoadAnimationComplete.
            string fbxpath = effectvo.id;
            ResourceManager.LoadModel(fbxpath, string.Empty, new ResourceManager.ModelCallBackArgs(OnLoadModeComplete), true, cobj, playInfo);
        }
    }

    void OnLoadModeComplete(GameObject modelObj, params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            CGameObject cobj = args[0] as CGameObject;
            if (cobj != null && cobj.mDynamicUnit != null && cobj.mDynamicUnit.ins != null)
            {
                // The loaded model is placed at the dynamic unit's origin with no rotation, and
                // renamed so EndChangeModelShow can find it.
                modelObj.transform.parent = cobj.mDynamicUnit.ins.transform;
                modelObj.transform.localPosition = Vector3.zero;
                modelObj.transform.localRotation = Quaternion.identity;
                modelObj.name = changeModelName;

                VarStore store = VarStore.CreateVarStore();
                // args[1] is the PlayInfo built in CaseEffect. It travels inside a VarStore to the
                // animation-complete callback.
                store.PushParams(args[1]);

                cobj.ReplaceFBX(modelObj, OnLoadAnimationComplete, store);
            }
        }
    }

    void OnLoadAnimationComplete(VarStore store)
    {
        // Once ReplaceFBX reports completion, the stored record starts the entries that were
        // waiting for the model swap.
        if (store.GetParamsCount() > 0)
        {
            PlayInfo playInfo = store[0] as PlayInfo;

            if (playInfo != null)
            {
                OnChangeModelCallback(playInfo);
            }
        }
    }

    void EndChangeModelShow(CGameObject cobj, EffectVo effectvo)
    {
        if (cobj != null && cobj.mDynamicUnit != null && effectvo != null && cobj.mDynamicUnit.ins != null)
        {
            // Destroys the swapped model through the object cache if it is found, and restores the
            // original model in either case.
            Transform current_trans = cobj.mDynamicUnit.ins.transform.FindChild(changeModelName);

            if (current_trans != null)
            {
                GameObject current_model = current_trans.gameObject;

                CacheObjects.DestoryPoolObject(current_model);

                current_model = null;
            }

            cobj.RestoreFBX();
        }
    }

    void OnChangeModelCallback(PlayInfo playInfo)
    {
        CGameObject cobj = playInfo.mObj;
        EffectInfo tmpEffectInfo = playInfo.effectInfo;

        if (tmpEffectInfo == null || cobj == null)
        {
            return;
        }

        // Repeats PlayEffect's joystick-lock setup for the swapped model. It then goes through the
        // whole entry list again.
        if (tmpEffectInfo.PlayTime > 0)
        {
            cobj.PlayEffectInfo = tmpEffectInfo;
            if (!string.IsNullOrEmpty(tmpEffectInfo.JoyControl) && tmpEffectInfo.JoyControl != "0")
            {
                JoyInfo tmpJoyInfo = new JoyInfo();
                tmpJoyInfo.fPlayTime = UtilTools.FloatParse(tmpEffectInfo.JoyControl);
                tmpJoyInfo.fCastTime = Time.realtimeSinceStartup;
                tmpJoyInfo.mObj = cobj;
                cobj.mJoyControl = true;
                cobj.mJoyCantmove = tmpEffectInfo.JoyCantmove;
                cobj.JoyCantRotate = tmpEffectInfo.JoyCantRotate;
                mJoyQueue.Add(tmpJoyInfo);
            }
            else
            {
                if (cobj is CRoleObject && ObjectManager.mRole != null)
                {
                    ObjectManager.mRole.BreakAutoMove();
                }

                cobj.JoyControl = false;
                cobj.JoyCantmove = false;
                cobj.JoyCantRotate = false;
            }
        }

        EffectVo[] effectList = GetEffectArr(cobj, tmpEffectInfo);

        if (effectList == null)
        {
            return;
        }

        for (int i = 0; i < effectList.Length; i++)
        {
            // Delayed wait-range entries are queued as callback records. Every other entry goes
            // straight to CastWaitEffect, which acts only on the two wait types, so entries
            // already played by CaseEffect are not repeated.
            if (effectList[i] != null && effectList[i].startTime > 0 && effectList[i].type > (int)EffectType.WaitSomethingCallStart && effectList[i].type < (int)EffectType.WaitSomethingCallEnd)
            {
                PlayInfo tmpInfo = PoolManager.PopObject<PlayInfo>(PoolID.PlayInfo);
                tmpInfo.mObj = cobj;
                tmpInfo.mEffectVo = effectList[i];
                tmpInfo.mTarget = playInfo.mTarget;
                tmpInfo.fCastTime = Time.realtimeSinceStartup;
                tmpInfo.mSoundFlag = playInfo.mSoundFlag;
                tmpInfo.mDest = playInfo.mDest;
                tmpInfo.skillInfo = playInfo.skillInfo;
                tmpInfo.effectInfo = tmpEffectInfo;
                // This flag makes LateUpdate route the record to CastWaitEffect instead of
                // CaseEffect.
                tmpInfo.isCallbackEffect = true;

                mWaitPlayQueue.Add(tmpInfo);
            }
            else
            {
                CastWaitEffect(cobj, effectList[i], playInfo.mTarget, playInfo.mSoundFlag, playInfo.mDest, playInfo.skillInfo, tmpEffectInfo);
            }
        }
    }

    /// <summary>
    /// 播放在前段播放技能一致的效果(技能后回调效果)
    /// </summary>
    /// <param name="cobj"></param>
    /// <param name="effectvo"></param>
    /// <param name="target"></param>
    /// <param name="mSoundFlag"></param>
    /// <param name="dest"></param>
    /// <param name="skillInfo"></param>
    /// <param name="effectInfo"></param>
    private void CastWaitEffect(CGameObject cobj, EffectVo effectvo, CGameObject target, bool mSoundFlag, Vector3 dest, SkillInfo skillInfo, EffectInfo effectInfo)
    {
        if (this == null || effectvo == null || cobj == null)
        {
            return;
        }

        if (effectvo.type < (int)EffectType.WaitSomethingCallStart && effectvo.type > (int)EffectType.WaitSomethingCallEnd)
        {
            return;
        }

        // WaitObjectEffect plays as a bound effect with no rotation, and WaitAction as an action.
        // No mPlayQueue record is added here, so a timed wait effect is limited only by the end
        // time PlayObjEffect passes on.
        switch ((EffectType)effectvo.type)
        {
            case EffectType.WaitObjectEffect: PlayObjEffect(cobj, effectvo, target, dest, skillInfo, 0f); break;
            case EffectType.WaitAction: PlayAction(cobj, effectvo.id, target); break;
        }
    }

    /// <summary>
    /// 判断当前是否播放成棕红色的特效
    /// </summary>
    /// <param name="fKeyCode"></param>
    /// <returns></returns>
    public bool IsPreEffectSkill(int fKeyCode)
    {
        // Maps the key code to a skill name, then the skill to its effect id. The result is true
        // only when that EffectInfo has mPreBigEffectId, mPreSubEffectId and mPreUiId all set.
        string strSkillKey = Instance.Get<VirtualKeyControl>().GetSkillNameByKeyCode(fKeyCode);

        if (!string.IsNullOrEmpty(strSkillKey))
        {
            SkillInfo skillVo = Instance.Get<SkillControl>().GetSkillInfo(strSkillKey);
            if (skillVo != null)
            {
                EffectInfo effInfo = GetEffectInfo(skillVo.Effect);

                if (effInfo != null && !string.IsNullOrEmpty(effInfo.mPreBigEffectId) &&
                    !string.IsNullOrEmpty(effInfo.mPreSubEffectId) && !string.IsNullOrEmpty(effInfo.mPreUiId))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 随机播放技能表现表,保证只播放一个特效
    /// </summary>
    private void PlayOneEffectInRandom(CGameObject cobj, EffectVo effectvo, CGameObject target, Vector3 dest, SkillInfo skillInfo)
    {
        // Skips the call while a running record with the same id already exists for an object with
        // the same ident, so a timed random effect is not stacked while active.
        if (mPlayQueue != null && mPlayQueue.Count > 0)
        {
            int nCount = mPlayQueue.Count;
            for (int i = nCount - 1; i >= 0; i--)
            {
                PlayInfo tmpInfo = mPlayQueue[i];
                if (tmpInfo != null && tmpInfo.mEffectVo != null && tmpInfo.mEffectVo.id == effectvo.id && cobj.mstrIdent == tmpInfo.mObj.mstrIdent)
                {
                    return;
                }
            }
        }

        if (mEffectControl != null)
        {
            float tmpTime = -1f;
            //播放时间
            if (effectvo.playTime > 0)
            {
                tmpTime = Time.realtimeSinceStartup + effectvo.playTime;
            }
            //随机特效播放
            string[] arrStr = UtilTools.Split(effectvo.id, '|');
            if (arrStr != null && arrStr.Length > 0)
            {
                int nIdx = UtilTools.GetRandomIndex(0, arrStr.Length);
                mEffectControl.PlayEffect(arrStr[nIdx], cobj, target, dest, skillInfo, tmpTime);
            }
        }
    }

    /// <summary>
    /// 删除随机播放的特效
    /// </summary>
    private void DestoryRandomEffect(CGameObject cobj , string id)
    {
        EffectControl effectControl = Instance.Get<EffectControl>();
        if (effectControl != null)
        {
            // Each listed id that is still registered on the object is unregistered, cleared from
            // the preview list when watched, and destroyed. Unregistered ids are skipped.
            string[] arrIDs = UtilTools.Split(id, ',');
            foreach (string item in arrIDs)
            {
                GameObject tempEffectObj = effectControl.RemoveEffectGo(cobj, item);
                if (tempEffectObj != null)
                {
                    // 预览的时候，需要把视野范围内的预览清空
                    if (mEffectControl.IsWatch(item))
                    {
                        mEffectControl.DelPlayQueue(cobj.mVisualTrans, tempEffectObj.transform);
                    }
                    EffectControl.DestroyEffect(tempEffectObj);
                }
            }
        }
    }

    /// <summary>
    /// 用预设替换武器展示
    /// </summary>
    private void AddWeaponModelToEffect(CGameObject cobj, EffectVo effectvo, CGameObject target, Vector3 dest, float skillRotateY, SkillInfo skillInfo)
    {
        if (cobj != null && cobj.moWeapon != null)
        {
            //----解析参数-------。
            string[] arrStr = UtilTools.Split(effectvo.id, '|');
            // The id has the form effect|count. Frame triggers 0 to count-1 each clone one weapon
            // copy, and trigger count plays the effect. For example, "E|3" clones on triggers 0, 1
            // and 2 and plays on 3.
            if (arrStr.Length == 2)
            {
                string effectID = arrStr[0];
                //获得几把武器
                int nNum = UtilTools.IntParse(arrStr[1]);
                // The same array instance is pushed into every trigger's store, so clones written
                // by earlier triggers are visible to the effect trigger.
                GameObject[] arrObj = new GameObject[nNum];

                for (int i = 0; i < nNum; ++i)
                {
                    VarStore vobj = VarStore.CreateVarStore(); 
                    vobj.PushParams(i); 
                    vobj.PushParams(cobj.moWeapon); 
                    vobj.PushParams(arrObj);
					AsyncTrigger.CreateFrameTrigger(i, AssembleObjWeaponFrame, vobj);
                }

                //播放特效
                {
                    VarStore vobj = VarStore.CreateVarStore(); 
                    vobj.PushParams(effectID); 
                    vobj.PushParams(arrObj);
                    vobj.PushParams(cobj);
                    vobj.PushParams(target);
                    vobj.PushParams(dest);
                    vobj.PushParams(skillRotateY);
                    vobj.PushParams(skillInfo);

					AsyncTrigger.CreateFrameTrigger(nNum, AssembleEffectFrame, vobj);
                }

            }
        }
    }
    /// <summary>
    /// 分帧加载武器
    /// </summary>
    private void AssembleObjWeaponFrame(VarStore args)
    {
        if (args == null || args.GetParamsCount() < 2)
        { 
            return;
        }
        // The arguments arrive in push order: index, source weapon, shared array. A slot is filled
        // only while still empty, with a clone made through CacheObjects.
        int nIndex = (int)args[0];
        GameObject orWeaponObj = args[1] as GameObject;

        GameObject[] arrObj = args[2] as GameObject[];
        if (arrObj != null && arrObj.Length > nIndex && arrObj[nIndex]==null)
        {
            arrObj[nIndex] = CacheObjects.Instantiate(orWeaponObj) as GameObject;
        }
    }

    /// <summary>
    /// 分帧加载特效
    /// </summary>
    private void AssembleEffectFrame(VarStore args)
    {
        if (args == null || args.GetParamsCount() < 7)
        {

            return;
        }
        // Unpacks in the order AddWeaponModelToEffect pushed. dest and skillRotateY are unboxed,
        // so they must arrive as a Vector3 and a float.
        string effectid = args[0] as string;
        GameObject[] arrWeapons = args[1] as GameObject[];
        CGameObject cobj = args[2] as CGameObject;
        CGameObject target = args[3] as CGameObject;
        Vector3 dest = (Vector3)args[4];
        float skillRotateY = (float)args[5];
        SkillInfo skillInfo = args[6] as SkillInfo;

        if (!string.IsNullOrEmpty(effectid) && arrWeapons != null && arrWeapons.Length > 0)
        {
            mEffectControl.PlayEffectWithWeapon(effectid, cobj, target, dest, arrWeapons, skillRotateY, skillInfo);
        }

    }

	#endregion

	#region Nested classes

	/// <summary>
	/// Pooled record for one delayed or timed entry, holding the cast context needed to play it or
	/// undo it later. Dispose pushes it to the PlayInfo pool only once, with disposed guarding
	/// against a second push.
	/// </summary>
	public class PlayInfo : IObject
    {
        public float mEffectRotAngle = 0f;
        public CGameObject mObj = null;
        public EffectVo mEffectVo = null;
        public CGameObject mTarget = null;
        public float fCastTime = 0;
        public bool mSoundFlag = false;
        public Vector3 mDest = Vector3.zero;
        public SkillInfo skillInfo;
        public EffectInfo effectInfo;
        public bool isCallbackEffect = false;

        public void Dispose()
        {
            if (!disposed)
            {
                PoolManager.PushObject<PlayInfo>(PoolID.PlayInfo, this);
                disposed = true;
            }
        }

        public override void Reset()
        {
            mObj = null;
            mEffectVo = null;
            mTarget = null;
            disposed = false;
        }
    }

    /// <summary>
    /// 循环播放技能表现
    /// </summary>
    public class RepeatPlayInfo : IObject
    {
        public CGameObject mObj = null;
        public EffectVo mEffectVo = null;
        public string effectID = string.Empty;
        public CGameObject mTarget = null;
        /// <summary>
        /// fCastTime is the time of the last play, backdated for RepeatedEffect. fCastTimes counts
        /// the plays still due. fCastDuration is the gap added after startTime.
        /// </summary>
        public float fCastTime = 0;
        public float fCastTimes = 0;
        public float fCastDuration = 0;
        public bool mSoundFlag = false;
        public Vector3 mDest = Vector3.zero;
        public SkillInfo skillInfo;


        public void Dispose()
        {
            if (!disposed)
            {
                PoolManager.PushObject<RepeatPlayInfo>(PoolID.RepeatPlayInfo, this);
                disposed = true;
            }
        }

        public override void Reset()
        {
            mObj = null;
            mTarget = null;
            disposed = false;
        }
    }

    /// <summary>
    /// Plain, unpooled timer for a joystick lock. fPlayTime is the lock length in seconds and
    /// fCastTime is when the lock began.
    /// </summary>
    public class JoyInfo
    {
        public CGameObject mObj;
        public float fPlayTime = 0;
        public float fCastTime = 0;
    }

    /// <summary>
    /// Pooled pair of a renderer and the shader it had before ChangeMaterials replaced it.
    /// RevertShader and Clear return it to the pool.
    /// </summary>
    public class RendererInfo : IObject
    {
        public Renderer mRenderer = null;

        public Shader shader = null;

        public void Dispose()
        {
            if (!disposed)
            {
                PoolManager.PushObject<RendererInfo>(PoolID.RendererInfo, this);
                disposed = true;
            }
        }

        public override void Reset()
        {
            mRenderer = null;
            shader = null;
            disposed = false;
        }
    }

	#endregion
}

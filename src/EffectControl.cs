/*
 * Spawns, places and tracks particle effects on characters and in the world, under a shared effect
 * weight budget. Most play methods look up an effect's config entry by id and ask LoadEffectAsset
 * to load and instantiate the prefab from the pooled cache. They then position, parent or launch
 * the instance inside the load callback, so nothing is placed until the asset has arrived. Each
 * spawned instance is recorded with its config so DestroyEffect can give its weight back, while
 * Update slowly drains the total and QualityChange sets the cap from the image quality setting.
 * Effects bound to a character are kept per object and name, so a later play of the same name
 * replaces the earlier one, and LateUpdate keeps head-following and counter-rotating effects in
 * place each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectControl : MonoBehaviour
{
    /// <summary>
    /// Holds what LateUpdate needs to keep a watched effect on a character's head bone: the config
    /// entry, the character's visual root, the head bone and the effect's own transform.
    /// </summary>
    public class PlayEffectInfo
    {
        /// <summary>
        /// Config entry of the effect; LateUpdate reads its OffsetY to decide whether to keep the
        /// effect's x and z or snap it fully onto the head bone.
        /// </summary>
        public EffectControlEffectInfo mEffect = null;

        public float fCastTime = 0;
        /// <summary>
        /// Visual root of the owning character; DelPlayQueue matches entries on this together with
        /// target.
        /// </summary>
        public Transform mTrans = null;
        /// <summary>
        /// Head bone found under mTrans; LateUpdate copies its position (or its height) onto target
        /// each frame.
        /// </summary>
        public Transform bTrans = null;
        /// <summary>
        /// Transform of the spawned effect that LateUpdate moves; once it or bTrans is destroyed,
        /// the entry is dropped from the queue.
        /// </summary>
        public Transform target = null;

        ~PlayEffectInfo()
        {
            mTrans = null;
            bTrans = null;
            target = null;
        }
    }

    /// <summary>
    /// Appended to an NPC identifier to name the repeating timer that keeps spawning
    /// random-position effects around that NPC, so each NPC gets at most one such timer.
    /// </summary>
    public const string NpcYunShiEffect = "NpcYunShiEffectKey";
    /// <summary>
    /// Appended to an NPC identifier to name the short timer that triggers OnShakeCamera for that
    /// NPC's random effect.
    /// </summary>
    public const string NpcYunShiShakeEffect = "NpcYunShiShakeEffectKey";
    /// <summary>
    /// Config id looked up once by OnShakeCamera to get the shake parameters string.
    /// </summary>
    private const string ShakeCameraYunShi = "ShakeCameraYunShi";
    /// <summary>
    /// Seconds gathered since the last weight decay step in Update.
    /// </summary>
    private float _time = 0;
    /// <summary>
    /// Cached shake config string, filled on the first OnShakeCamera call that finds it empty.
    /// </summary>
    private string mstrShakeCameraYunShi = string.Empty;

    //人身上绑定点
    private Dictionary<Transform, Dictionary<int, AttachmentPoint>> mTransAttachPoint = new Dictionary<Transform, Dictionary<int, AttachmentPoint>>();

    // 跟随
    private List<PlayEffectInfo> mPlayQueue = new List<PlayEffectInfo>();

    //特效公转缩放
    private List<RotateAroundInfo> mRotateAroudQueue = new List<RotateAroundInfo>();

    /// <summary>
    /// Total weight of live effects, shared by all instances: raised by iWeight when an effect is
    /// instantiated, lowered when DestroyEffect finds a tracked instance, and by one roughly every
    /// second in Update; it is clamped so it never goes below zero.
    /// </summary>
    public static int miEffectWeight = 0;
    /// <summary>
    /// Cap on miEffectWeight for loads that do not pass ignore; QualityChange overwrites it from
    /// the config for the current image quality.
    /// </summary>
    public static int miEffectWeightMax = 100;
    /// <summary>
    /// Pairs a SHIFANG pivot with the visual root whose yaw LateUpdate cancels on it.
    /// </summary>
    public class RotateAroundInfo
    {
        public Transform mShiFangTrans;
        public Transform mTrans;

        ~RotateAroundInfo()
        {
            mShiFangTrans = null;
            mTrans = null;
        }
    }

    void Awake()
    {
        // Registers this component so the static methods (Clear, DestroyBuffEffect) and other code
        // can reach it through Instance.Get.
        Instance.Set<EffectControl>(this);
    }

	// Use this for initialization
	void Start ()
    {
        // Hands DestroyEffect to DestroyForTime, which the timed-lifetime components added here
        // (PlayBossCircle, PlayEffect with fendTime) rely on.
        DestroyForTime.SetDestroyEffect(DestroyEffect);
        InitEffectConfig(ResourceDefine.XMLPath + "Effects");
        // Subscribing here means later image quality changes recompute miEffectWeightMax; the
        // matching RemoveCalls is in OnDestroy.
        SystemSetting.imageQualityCallback.AppendCalls(QualityChange);//初始化先初始化XML在调用
        // Called once by hand so the cap matches the current quality before any change event
        // fires.
        QualityChange();//手动调动
	}

    void OnDestroy()
    {
        // Unsubscribes so the static quality callback does not keep calling a destroyed component.
        SystemSetting.imageQualityCallback.RemoveCalls(QualityChange);
    }

    /// <summary>
    /// Sets miEffectWeightMax from a comma list indexed by the image quality value; for example,
    /// with config "40,70,100" and quality 1 the cap becomes 70. If the config is empty or the
    /// quality index is outside the list, the cap keeps its old value; a non-number entry makes
    /// int.Parse throw.
    /// </summary>
    private void QualityChange(params object[] args)
    {
        string configStr = GameConfigManager.GetConfigDataById("Quality_SkillEffect");
        if (!string.IsNullOrEmpty(configStr))
        {
            string[] configs = configStr.Split(',');
            if (((int)SystemSetting.ImageQuality) >= 0
                && ((int)SystemSetting.ImageQuality) < configs.Length)
            {
                miEffectWeightMax = int.Parse(configs[((int)SystemSetting.ImageQuality)]);
            }
        }
    }

    //用于切换场景时清除相关引用
    public static void Clear()
    {
        // Static so scene code can call it without a reference; nothing happens if no
        // EffectControl has registered yet.
        EffectControl ec = Instance.Get<EffectControl>();

        if (ec != null)
        {
            // Empties the attachment point cache and both LateUpdate queues; the per-object effect
            // map, the cast effect table and miEffectWeight are left as they are.
            ec.mTransAttachPoint.Clear();
            ec.mPlayQueue.Clear();
            ec.mRotateAroudQueue.Clear();
        }
    }

    /// <summary>
    /// Removes a buff effect: when the owner's transform is given, the matching watch entry is
    /// dropped first so LateUpdate stops moving an object that is being returned to the pool, then
    /// the effect goes through DestroyEffect.
    /// </summary>
    public static void DestroyBuffEffect(GameObject oEffect, Transform mTransObject)
    {
        if (oEffect == null)
        {
            return;
        }

        if (mTransObject != null)
        {
            EffectControl effectControl = Instance.Get<EffectControl>();            
            if (effectControl != null)
            {
                effectControl.DelPlayQueue(mTransObject, oEffect.transform);
            }
        }
        DestroyEffect(oEffect);
    }

    /// <summary>
    /// Maps every instance created by LoadEffectAsset or CreatEffect to its config, so
    /// DestroyEffect knows how much weight to give back; untracked objects are destroyed without
    /// touching the weight.
    /// </summary>
    static Dictionary<GameObject, EffectControlEffectInfo> mDictCastEffects = new Dictionary<GameObject, EffectControlEffectInfo>();

    /// <summary>
    /// Returns an effect to the object pool and, if it was tracked, takes its weight off the total.
    /// Example: weight 3, effect iWeight 5 gives -2, clamped to 0, since Update may already have
    /// drained part of it.
    /// </summary>
    public static void DestroyEffect(GameObject o, bool forceDistroy = true)
    {
        if (o == null)
        {
            return;
        }
        EffectControlEffectInfo info;
		if (mDictCastEffects.TryGetValue (o, out info))
		{
			miEffectWeight -= info.iWeight;
			if(miEffectWeight < 0)
			{
				miEffectWeight = 0;
			}
			// Removing the entry means a second DestroyEffect on the same object does not subtract
			// its weight again.
			mDictCastEffects.Remove (o);
		}

        // Runs for tracked and untracked objects alike, so callers can hand any effect object
        // here.
        CacheObjects.DestoryPoolObject(o);
    }   

    /// <summary>
    /// Empty; effect config is read on demand from ConfigManager in GetEffectInfo and
    /// ContainEffectInfo instead.
    /// </summary>
    private void InitEffectConfig(string strEffect)
    {
    }

    //判断特效配置文件内是否含有id为针id指定的特效
    public bool ContainEffectInfo(string strEffect, ref EffectControlEffectInfo info)
    {
        // Unlike GetEffectInfo, this neither logs a warning for an unknown id nor checks for a
        // missing list or empty id; on a miss it returns false and leaves info as it was.
        var infoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EFFECTS) as EffectControlEffectInfoList;
        Dictionary<string, EffectControlEffectInfo> mapInfo = infoList.GetDictionay;
        if (mapInfo.ContainsKey(strEffect))
        {
            info = mapInfo[strEffect];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the config entry for an effect id, or null for an empty id, a missing config list or
    /// an unknown id; only the unknown-id case logs a warning. Every play method starts here and
    /// stops quietly on null.
    /// </summary>
    public EffectControlEffectInfo GetEffectInfo(string strEffect)
    {

        if (string.IsNullOrEmpty(strEffect))
        {
            return null;
        }

        var infoList = ConfigManager.GetVoList(ResourceDefine.XMLPATH_EFFECTS) as EffectControlEffectInfoList;

        if (infoList != null)
        {
            Dictionary<string, EffectControlEffectInfo> mapInfo = infoList.GetDictionay;

            if (mapInfo != null && mapInfo.ContainsKey(strEffect))
            {
                return mapInfo[strEffect];
            }
            LogSystem.LogWarning("EffectControl::GetEffectInfo Error : id = " + strEffect);
            return null;
        }
        return null;
    }

    // 播放pos特效
    public void PlayPosEffect(string strEffectName, Vector3 vpos)
    {
		// The lookup happens before loading, so an unknown id costs no asset load.
		EffectControlEffectInfo info = GetEffectInfo(strEffectName);
		
		if(info == null)
		{
			return;
		}
		
		// Passing true skips the weight cap, so this effect loads even when the budget is full; it
		// is not stored in the per-object map, so only the pool or the prefab ends its life.
		LoadEffectAsset(info,
		                (varStore) =>
		                {
			GameObject goEffect = varStore[0] as GameObject;
			// The callback reads the instance from slot 0 and then releases the store; every load
			// callback in this class follows this order.
			varStore.Collect();
			
			if (goEffect != null)
			{
				if (info == null)
				{
					DestroyEffect(goEffect);
					return;
				}
				
				GameObjectUtils.SetActive(goEffect, true);
				Vector3 vEffectPos = Vector3.zero;
				// World position is the given point plus the config offset, e.g. point (10,0,5)
				// with offset (0,0.5,0) gives (10,0.5,5).
				vEffectPos.x = vpos.x + info.OffsetX;
				vEffectPos.y = vpos.y + info.OffsetY;
				vEffectPos.z = vpos.z + info.OffsetZ;
				
				goEffect.transform.position = vEffectPos;
				
				// Only pitch comes from config; yaw and roll are reset to zero.
				goEffect.transform.rotation = Quaternion.Euler(info.OffsetRX, 0, 0);
			}
		}, true);
    }

    /// <summary>
    /// Spawns a ground circle at pos scaled by size, living time milliseconds. Returns true as soon
    /// as the load is requested, not when the circle appears, and skips the weight cap.
    /// </summary>
    public bool PlayBossCircle(string strEffectName, Vector3 pos, float size,int time)
    {
        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null)
        {
            return false;
        }

        LoadEffectAsset(info,
                        (varStore) =>
                        {
                            GameObject goEffect = varStore[0] as GameObject;
                            varStore.Collect();

                            if (goEffect != null)
                            {
                                if (info == null)
                                {
                                    DestroyEffect(goEffect);
                                    return;
                                }

                                GameObjectUtils.SetActive(goEffect, true);
                                Vector3 vEffectPos = Vector3.zero;
                                vEffectPos.x = pos.x + info.OffsetX;
                                vEffectPos.y = pos.y + info.OffsetY;
                                vEffectPos.z = pos.z + info.OffsetZ;

                                goEffect.transform.position = vEffectPos;

                                goEffect.transform.rotation = Quaternion.Euler(info.OffsetRX, 0, 0);

                                // The position vector is reused as the scale: size on x and z, 1
                                // on y, e.g. size 4 gives (4,1,4).
                                vEffectPos.x = size;
                                vEffectPos.y = 1;
                                vEffectPos.z = size;

                                goEffect.transform.localScale = vEffectPos;

                                DestroyForTime dt = goEffect.AddComponent<DestroyForTime>();
                                // Milliseconds to seconds, e.g. 1500 becomes 1.5.
                                dt.time = time / 1000f;
                            }
                        }, true);

        return true;
    }

    /// <summary>
    /// Spawns an effect at pos and gives it a TweenObject that moves it toward end; returns true
    /// once the load is requested.
    /// </summary>
    public bool PlayEffectTweenPos(string strEffectName, Vector3 pos,Vector3 end)
    {
        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null)
        {
            return false;
        }

        LoadEffectAsset(info,
                        (varStore) =>
                        {
            GameObject goEffect = varStore[0] as GameObject;
            varStore.Collect();

            if (goEffect != null)
            {
                if (info == null)
                {
                    DestroyEffect(goEffect);
                    return;
                }

                GameObjectUtils.SetActive(goEffect, true);
                Vector3 vEffectPos = Vector3.zero;
                vEffectPos.x = pos.x + info.OffsetX;
                vEffectPos.y = pos.y + info.OffsetY;
                vEffectPos.z = pos.z + info.OffsetZ;

                goEffect.transform.position = vEffectPos;

                goEffect.transform.rotation = Quaternion.Euler(info.OffsetRX, 0, 0);
                goEffect.transform.localScale = Vector3.one;

                TweenObject tween = goEffect.AddComponent<TweenObject>();

                if (tween != null)
                {
                    tween.mvTarget = end;

                    // A zero or negative config speed leaves TweenObject's own default speed in
                    // place.
                    if (info.iSpeed > 0f)
                    {
                        tween.mfSpeed = info.iSpeed;
                    }
                }

            }
        }, true);

        return true;
    }

    // 播放pos特效
    public bool PlayEffect(string strEffectName, Vector3 pos, CGameObject target, System.Action callBack = null)
    {
        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null)
        {
            return false;
        }

        LoadEffectAsset(info,
                        (varStore) =>
        {
            GameObject goEffect = varStore[0] as GameObject;
            varStore.Collect();

            if (goEffect != null)
            {
                if (info == null)
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }

                GameObjectUtils.SetActive(goEffect, true);
                Vector3 vEffectPos = Vector3.zero;
                vEffectPos.x = pos.x + info.OffsetX;
                vEffectPos.y = pos.y + info.OffsetY;
                vEffectPos.z = pos.z + info.OffsetZ;

                goEffect.transform.position = vEffectPos;

                goEffect.transform.rotation = Quaternion.Euler(info.OffsetRX, 0, 0);
                goEffect.transform.localScale = Vector3.one;

                // A pooled instance may already carry a Bullet, so it is reused and Reset before
                // the new fields are set.
                Bullet bullet = goEffect.GetComponent<Bullet>();

                if (bullet == null)
                {
                    bullet = goEffect.AddComponent<Bullet>();
                }

                bullet.Reset();

                bullet.mTarget = target;
                bullet.bSetOffsetY = false;
                bullet.Complete = callBack;
                // A fixed speed is used here; info.iSpeed is not consulted, unlike
                // PlayTrackEffect.
                bullet.Speed = 20f;
                // ReStart comes after every field is set so the flight starts from the new target
                // and callback.
                bullet.ReStart();
            }
        }, true);

        return true;
    }

    //选择目标特效
    public void PlaySelectEffect(string strEffectName, CGameObject cObj)
    {
        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null)
        {
            return;
        }

        LoadEffectAsset(info,
                        (varStore) =>
        {
            GameObject goEffect = varStore[0] as GameObject;
            varStore.Collect();

            if (goEffect != null)
            {
                if (info == null)
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }

                if (cObj != null && cObj.mVisualTrans != null)
                {
                    goEffect.transform.parent = cObj.mVisualTrans;
                    Vector3 pos = Vector3.zero;
                    Quaternion rotation = Quaternion.identity;
                    Vector3 scale = Vector3.one;

                    if (info != null)
                    {
                        Vector3 vEffectPos = Vector3.zero;
                        vEffectPos.x = info.OffsetX;
                        vEffectPos.y = info.OffsetY;
                        vEffectPos.z = info.OffsetZ;
                        
                        pos = vEffectPos;
                        rotation = Quaternion.Euler(info.OffsetRX, 0, 0);
                    }

                    if (cObj is CNpcObject)
                    {
                        CNpcObject mNpcObject = cObj as CNpcObject;

                        if (mNpcObject != null && mNpcObject.mNpcInfo != null)
                        {
                            // NPC markers scale with the NPC's radius, e.g. fRadius 2 gives a
                            // scale of (2,2,2); other objects keep scale 1.
                            scale *= mNpcObject.mNpcInfo.fRadius;
                        }
                    }

                    goEffect.transform.localPosition = pos;
                    goEffect.transform.localRotation = rotation;
                    goEffect.transform.localScale = scale;

                    AddEffectGo(cObj, info.strName, goEffect);
                }
                else
                {
                    // With no target or no visual root there is nothing to attach to, so the
                    // instance goes straight back to the pool.
                    DestroyEffect(goEffect);
                }
            }
        }, true);
    }

    /// <summary>
    /// Main skill effect entry: loads the effect, applies an optional absolute end time, then
    /// leaves placement to AttachEffectToObject. fendTime is compared with
    /// Time.realtimeSinceStartup; the default -1 means no end time.
    /// </summary>
    public bool PlayEffect(string strEffectName, CGameObject cObj, CGameObject target = null, Vector3 Pos = default(Vector3), SkillInfo skillInfo = null, float fendTime = -1, float skillRotateY = 0)
    {
        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null)
        {
            return false;
        }

        LoadEffectAsset(info,
                        (varStore) =>
        {
            GameObject goEffect = varStore[0] as GameObject;
            varStore.Collect();
            if (goEffect != null)
            {
                if (info == null)
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }
                // The asset load is asynchronous, so by the time it completes the deadline may
                // have passed; such an effect is destroyed without being shown.
                if ((fendTime > 0) && (Time.realtimeSinceStartup >= fendTime))
                {
                    DestroyEffect(goEffect);
                    return;
                }

                // Remaining lifetime is the deadline minus now, e.g. fendTime 12.0 at time 10.5
                // gives 1.5 s; a DestroyForTime already on a pooled instance keeps its own time.
                if (fendTime > Time.realtimeSinceStartup)
                {
                    DestroyForTime desTime = goEffect.GetComponent<DestroyForTime>();
                    if (desTime == null)
                    {
                        desTime = goEffect.AddComponent<DestroyForTime>();
                        desTime.time = fendTime - Time.realtimeSinceStartup;
                    }
                }

                AttachEffectToObject(info, cObj, target, goEffect, Pos, skillInfo, skillRotateY);
            }
        }, bIgnore(cObj));

        return true;
    }

    //挂接特效 挂点取武器id的 distory 前需要隐藏武器
    public bool PlayAttachEffect(CGameObject cObj, string strEffectName, Slot slot)
    {
        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null)
        {
            return false;
        }

        LoadEffectAsset(info,
                        (varStore) =>
        {
            GameObject goEffect = varStore[0] as GameObject;
            varStore.Collect();
            if (goEffect != null)
            {
                if (info == null)
                {
                    DestroyEffect(goEffect); goEffect = null;
                    return;
                }

                if (cObj == null || cObj.FBX == null)
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }

                goEffect.name = "ATTACHEFFECT";

                AttachmentPoint[] attachPoints = cObj.FBX.GetComponentsInChildren<AttachmentPoint>(true);

                // The loop keeps going after a match, so with several matching points the single
                // instance is attached again each time and ends up on the last one.
                for (int i = 0, l = attachPoints.Length; i < l; i++)
                {
                    AttachmentPoint ap = attachPoints[i];
                    if (ap.slot == slot)
                    {
                        // Scale and local rotation are saved before AttachEffect and restored
                        // after, so whatever AttachEffect does to them is undone.
                        Vector3 gao = goEffect.transform.localScale;
                        Vector3 localEulerAngles = goEffect.transform.localEulerAngles;
                        ap.AttachEffect(goEffect);
                        goEffect.transform.localScale = gao;
                        goEffect.transform.localEulerAngles = localEulerAngles;
                    }
                }
            }
        }, bIgnore(cObj));

        return true;
    }

    /// <summary>
    /// Decides whether a load skips the weight cap: true for the main role, for NPCs whose iNpcType
    /// is 3 and for NPCs whose script is WorldBossNpc; false for any other object, including
    /// non-NPCs other than the main role.
    /// </summary>
    public bool bIgnore(CGameObject cobj)
    {
        if (cobj == ObjectManager.mRole)
        {
            return true;
        }

        CNpcObject npcObject = CNpcObject.CObjAsCNpc(cobj);
        if (npcObject == null || npcObject.mNpcInfo == null)
        {
            return false;
        }

        if (npcObject.mNpcInfo.iNpcType == 3)
        {
            return true;
        }
        return npcObject.mNpcInfo.strScript == "WorldBossNpc";
    }

    /// <summary>
    /// 添加buff特效
    /// </summary>
    public void PlayBuffEffect(string strEffectName, CGameObject cObj, AssetCallBack callBack = null, object obj = null)
    {
        // Uses ContainEffectInfo, so an unknown buff id is skipped without a warning.
        EffectControlEffectInfo info = null;

        if (ContainEffectInfo(strEffectName, ref info))
        {
            LoadEffectAsset(info,
                            (varStore) =>
            {
                GameObject goEffect = varStore[0] as GameObject;
                varStore.Collect();
                // AttachEffectToObject copes with a null instance and may destroy the effect if
                // the owner cannot carry it.
                AttachEffectToObject(info, cObj, null, goEffect);

                // The callback runs after the attach attempt whatever its outcome; its store holds
                // the effect instance first and the caller's obj second.
                if (callBack != null)
                {
                    VarStore var = VarStore.CreateVarStore();
                    var.PushParams(goEffect);
                    var.PushParams(obj);
                    callBack(var);
                }
            }, (cObj == ObjectManager.mRole || CNpcObject.bReviveNpc(cObj)));
        }
    }

    /// <summary>
    /// Launches a projectile effect from cObj's position and rotation toward bcobj or dest via
    /// PlayTrackEffect; shakeCamera is the shake id used when the projectile of the main role
    /// lands.
    /// </summary>
    public void PlayEffect(string strEffectName, CGameObject cObj, CGameObject bcobj, SkillInfo skillInfo, string shakeCamera, Vector3 dest)
    {
        if (cObj == null)
        {
            return;
        }

        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null)
        {
            return;
        }

        LoadEffectAsset(info,
                        (varStore) =>
        {
            GameObject goEffect = varStore[0] as GameObject;
            varStore.Collect();

            if (goEffect != null)
            {
                // cObj is checked again because it may have been destroyed while the asset loaded.
                if (cObj == null || info == null)
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }

                goEffect.transform.position = cObj.Position;
                goEffect.transform.rotation = cObj.Rotation;

                PlayTrackEffect(goEffect, cObj, bcobj, info, skillInfo, shakeCamera, dest);
            }
        }, (cObj == ObjectManager.mRole));
    }

    //NPC刷新特效
    public void PlayNpcEffect(string strEffectName, CGameObject cObj, bool ignore, SysUtils.ObjectID strIdent)
    {
        // Dispatches an NPC spawn effect to either the random repeating variant or the single
        // attached variant, based on the config's bNeedRandom flag.
        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null || cObj == null)
        {
            return;
        }

        if (info.bNeedRandom)
        {
            PlayNpcNeedRandomEffect(info, cObj, ignore, strIdent);
        }
        else
        {
            PlayNpcNomalEffect(info, cObj, ignore, strIdent);
        }
    }

    //跳斩特效
    public void PlayParabolaEffect(string strEffectName, CGameObject cObj, Vector3 dest)
    {
        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null || cObj == null)
        {
            return;
        }

        LoadEffectAsset(info,
                        (varStore) =>
        {
            GameObject goEffect = varStore[0] as GameObject;
            varStore.Collect();

            if (goEffect != null)
            {
                if (cObj == null)
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }

                // The arc starts 1.8 units above the caster's position.
                goEffect.transform.position = cObj.Position + Vector3.up * 1.8f;
                goEffect.transform.rotation = cObj.Rotation;

                Parabola parabola = goEffect.AddComponent<Parabola>();

                Vector3 sunrise = Vector3.zero;
                sunrise.x = goEffect.transform.position.x;
                sunrise.y = goEffect.transform.position.y;
                sunrise.z = goEffect.transform.position.z;

                parabola.sunrise = sunrise;
                parabola.sunset = dest;

                // The arc rises 3 units and lasts 0.8 s at linear easing; these are fixed here,
                // not read from config.
                parabola.mfOffsetY = 3.0f;
                parabola.mfTime = 0.8f;
                parabola.mEaseType = iTween.EaseType.linear;
                // On completion the effect goes back through DestroyEffect, so its weight is
                // refunded.
                parabola.OnComplete = (p) =>
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                };
            }
        }, (cObj == ObjectManager.mRole));
    }

    /// <summary>
    /// Picks the own-camp variant of the effect when one is configured and the NPC's Camp property
    /// counts as the same camp as the role; otherwise the normal path is used.
    /// </summary>
    private void PlayNpcNomalEffect(EffectControlEffectInfo info, CGameObject cObj, bool ignore, SysUtils.ObjectID strIdent)
    {
        string path = string.Empty;
        if (string.IsNullOrEmpty(info.OwnCampEffectPath))
        {
            path = info.strEffectPath;
        }
        else
        {
            // Stays -1 if the Camp property cannot be read, and that value is what
            // RelaSameCampByRole then judges.
            int iCamp = -1;
            cObj.mDataObject.QueryPropInt("Camp", ref iCamp);
            if (MapData.RelaSameCampByRole(iCamp))
            {
                path = info.OwnCampEffectPath;
            }
            else
            {
                path = info.strEffectPath;
            }
        }

        if (!string.IsNullOrEmpty(path))
        {
            // This overload loads the chosen path but still charges the weight of info.
            LoadEffectAsset(path, info,
                            (varStore) =>
            {
                GameObject goEffect = varStore[0] as GameObject;
                varStore.Collect();

                if (goEffect != null)
                {
                    if (info == null || cObj == null || cObj.mVisualTrans == null)
                    {
                        DestroyEffect(goEffect);
                        goEffect = null;
                        return;
                    }

                    // Registered under the config name, so a repeat of the same effect on this NPC
                    // replaces the earlier one.
                    AddEffectGo(cObj, info.strName, goEffect);

                    Vector3 Pos = Vector3.zero;
                    Pos.x = info.OffsetX;
                    Pos.y = info.OffsetY;
                    Pos.z = info.OffsetZ;

                    // Parents to the NPC's visual root with the config offset, no rotation and the
                    // config scale.
                    SetNpcEffectPos(goEffect, cObj, Pos, Quaternion.identity, info.fScale);
                }
            }, ignore);
        }
    }

    /// <summary>
    /// Starts a repeating 0.2 s timer per NPC identifier that spawns effects at random spots around
    /// it, plus one spawn right away; if the timer already exists, nothing is done.
    /// </summary>
    private void PlayNpcNeedRandomEffect(EffectControlEffectInfo info, CGameObject cObj, bool ignore, SysUtils.ObjectID strIdent)
    {
        if (info.bNeedRandom)
        {
            string timerName = strIdent + NpcYunShiEffect;
            if (!TimerManager.IsHaveTimer(timerName))
            {
                // The argument array order (info, object, ignore flag, identifier) is what
                // CreatEffect unpacks by index.
                TimerManager.AddTimerRepeat(timerName, 0.2f, CreatEffect, new object[] { info, cObj, ignore, strIdent });
                CreatEffect(info, cObj, ignore, strIdent);
            }
        }
    }

    /// <summary>
    /// Timer callback that spawns one effect at a random local spot on the NPC; it needs at least
    /// four arguments and loads directly through ResourceManager, so the weight cap is not checked,
    /// though the weight is still added.
    /// </summary>
    private void CreatEffect(params object[] args)
    {
        if (args != null && args.Length > 3)
        {
            EffectControlEffectInfo info = args[0] as EffectControlEffectInfo;
            CGameObject cObj = args[1] as CGameObject;

            if (info != null && cObj != null)
            {
                ResourceManager.LoadAsset(info.strEffectPath,
                                          (varStore) =>
                {
                    GameObject goEffectRes = varStore[0] as GameObject;
                    varStore.Collect();

                    if (goEffectRes != null)
                    {
                        GameObject goEffect = CacheObjects.Instantiate(goEffectRes, Vector3.zero, Quaternion.identity) as GameObject;
                        if (cObj != null && goEffect != null)
                        {
                            // Tracked like LoadEffectAsset's instances so DestroyEffect can refund
                            // the weight; it is not put into the per-object map.
                            mDictCastEffects[goEffect] = info;
                            miEffectWeight += info.iWeight;
                            // Local position from UtilTools.GetRandomPos around the local origin
                            // with arguments 0 and 3.0.
                            Vector3 Pos = UtilTools.GetRandomPos(Vector3.zero, 0, 3.0f);
                            SetNpcEffectPos(goEffect, cObj, Pos, Quaternion.identity);
                            // The ignore flag is read back from the boxed argument as text before
                            // parsing.
                            if (UtilTools.BoolParse(args[2] + string.Empty))
                            {
                                string timerName = args[3] + NpcYunShiShakeEffect;
                                // When a shake timer for this NPC already exists it is destroyed;
                                // otherwise one is added that calls OnShakeCamera after 0.2 s.
                                if (TimerManager.IsHaveTimer(timerName))
                                {
                                    TimerManager.DestroyTimer(timerName);
                                }
                                else
                                {
                                    TimerManager.AddTimer(timerName, 0.2f, OnShakeCamera);
                                }
                            }
                        }
                    }

                    // Releases the loaded asset reference after instantiation; this is done even
                    // if the asset failed to load.
                    ResourceManager.UnloadAsset(varStore);
                });
            }
        }
    }

    /// <summary>
    /// Reads the shake config once and caches it; if the config returns empty, it is read again on
    /// the next call.
    /// </summary>
    private void OnShakeCamera()
    {
        if (string.IsNullOrEmpty(mstrShakeCameraYunShi))
        {
            mstrShakeCameraYunShi = GameConfigManager.GetConfigDataById(ShakeCameraYunShi);
        }

        PlayEffectContorl.ShakeCamera(mstrShakeCameraYunShi);
    }

    /// <summary>
    /// Parents an NPC effect to the NPC's visual root with local rotation, position and uniform
    /// scale fScele; if the NPC or its visual root is gone, the effect is destroyed instead.
    /// </summary>
    private void SetNpcEffectPos(GameObject effectGo, CGameObject cObj, Vector3 pos, Quaternion qua, float fScele = 1)
    {
        if (cObj == null || cObj.mVisualTrans == null)
        {
            if (effectGo != null)
            {
                DestroyEffect(effectGo);
            }

            return;
        }

        if (effectGo != null)
        {
            effectGo.transform.parent = cObj.mVisualTrans;
            effectGo.transform.localRotation = qua;
            effectGo.transform.localPosition = pos;
            effectGo.transform.localScale = Vector3.one * fScele;
        }
    }

    /// <summary>
    /// Public entry for callers that only have an effect id: resolves the config and delegates to
    /// the info overload; empty or unknown ids load nothing and never call callBack.
    /// </summary>
    public void LoadEffectAsset(string strEffectName, AssetCallBack callBack, bool ignore = false)
    {
        if (string.IsNullOrEmpty(strEffectName))
        {
            return;
        }

        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null)
        {
            return;
        }

        LoadEffectAsset(info, callBack, ignore);
    }

    private void LoadEffectAsset(string path, EffectControlEffectInfo info, AssetCallBack callBack, bool ignore = false)
    {
        if (info == null)
        {
            return;
        }

        // Weight gate: with weight 95, cap 100 and iWeight 10, 105 exceeds the cap and the load is
        // skipped with no callback. The weight is only added when the asset arrives, so several
        // loads requested in the same moment can each pass this check.
        if (!ignore && miEffectWeight + info.iWeight > miEffectWeightMax)
        {
            return;
        }

        ResourceManager.LoadAsset(path,
                                  (varStore) =>
        {
            GameObject goEffectRes = varStore[0] as GameObject;
            varStore.Collect();

            if (goEffectRes != null)
            {
                GameObject goEffect = CacheObjects.Instantiate(goEffectRes, Vector3.zero, Quaternion.identity) as GameObject;
                if (goEffect != null)
                {
                    // Recording the instance here is what lets DestroyEffect refund the weight
                    // later.
                    mDictCastEffects[goEffect] = info;
                    miEffectWeight += info.iWeight;
                }

                if (callBack != null)
                {
                    // The store passed to callBack holds the instance first and the config second;
                    // callers read slot 0 and call Collect.
                    VarStore var = VarStore.CreateVarStore();
                    var.PushParams(goEffect);
                    var.PushParams(info);
                    callBack(var);
                }
            }

            // The loaded asset reference is released after the callback has run.
            ResourceManager.UnloadAsset(varStore);
        });
    }

    /// <summary>
    /// Shared loader behind every play method that uses the config path: checks the weight cap
    /// unless ignore is set, loads info.strEffectPath, instantiates from the pool, records the
    /// weight and hands the instance to callBack.
    /// </summary>
    private void LoadEffectAsset(EffectControlEffectInfo info, AssetCallBack callBack, bool ignore = false )
    {
        if (info == null)
        {
            return;
        }

        if (!ignore && miEffectWeight + info.iWeight > miEffectWeightMax)
        {
            return;
        }

        ResourceManager.LoadAsset(info.strEffectPath,
                                  (varStore) =>
        {
            GameObject goEffectRes = varStore[0] as GameObject;
            varStore.Collect();

            if (goEffectRes != null)
			{
                GameObject goEffect = CacheObjects.Instantiate(goEffectRes, Vector3.zero, Quaternion.identity) as GameObject;
                if (goEffect != null)
				{
                    mDictCastEffects [goEffect] = info;
					miEffectWeight += info.iWeight;
				}

                if (callBack != null)
                {
                    VarStore var = VarStore.CreateVarStore();
                    var.PushParams(goEffect);
                    var.PushParams(info);
                    callBack(var);
                }
            }

            ResourceManager.UnloadAsset(varStore);
        });
    }

    /// <summary>
    /// Makes a persistent effect stretch toward a target through EffectFlex; needs cObj, info and
    /// target, otherwise the effect is destroyed. The caster turns to face the target unless it is
    /// an NPC set not to rotate on attack.
    /// </summary>
    private void PlaySustainEffect(GameObject goEffect, CGameObject cObj, CGameObject target, EffectControlEffectInfo info, SkillInfo skillInfo, string shakeCamera = null, Vector3 dest = default(Vector3))
    {
        if (goEffect == null)
        {
            return;
        }

        if (cObj == null || info == null || target == null)
        {
            DestroyEffect(goEffect);
            goEffect = null;
            return;
        }


        bool bRot = true;

        if (cObj is CNpcObject)
        {
            CNpcObject cnpcObj = cObj as CNpcObject;
            if (cnpcObj != null && cnpcObj.mNpcInfo != null && cnpcObj.mNpcInfo.AttackDontRotation)
            {
                bRot = false;
            }
        }

        if (bRot && cObj.mVisualTrans != null && target != null)
        {
            cObj.mVisualTrans.LookAt(target.Position);
        }

        // The pooled instance may carry scale from earlier use, so it is reset before EffectFlex
        // takes over.
        goEffect.transform.localScale = Vector3.one;

        EffectFlex mEffectFlex = goEffect.GetComponent<EffectFlex>();
        if (mEffectFlex == null)
        {
            mEffectFlex = goEffect.AddComponent<EffectFlex>();
        }

        if (target == null)
            return;

        if (mEffectFlex != null)
        {
            mEffectFlex.FollowTartget(target);
        }
    }

    /// <summary>
    /// Turns an instantiated effect into a projectile: reuses or adds a Bullet, copies speed,
    /// offset, target and attack distance from config and skill, and sets up what happens on impact
    /// before ReStart launches it.
    /// </summary>
    private void PlayTrackEffect(GameObject goEffect, CGameObject cObj, CGameObject target, EffectControlEffectInfo info, SkillInfo skillInfo, string shakeCamera = null, Vector3 dest = default(Vector3))
    {
        if (goEffect == null)
        {
            return;
        }

        if (cObj == null || info == null)
        {
            DestroyEffect(goEffect);
            goEffect = null;
            return;
        }

        bool bRot = true;
        if (cObj is CNpcObject)
        {
            CNpcObject cnpcObj = cObj as CNpcObject;
            if (cnpcObj != null && cnpcObj.mNpcInfo != null && cnpcObj.mNpcInfo.AttackDontRotation)
            {
                bRot = false;
            }
        }

        // The caster faces the target before launch unless it is an NPC configured not to rotate
        // when attacking.
        if (bRot && cObj.mVisualTrans != null && target != null)
        {
            cObj.mVisualTrans.LookAt(target.Position);
        }

        Bullet bullet = goEffect.GetComponent<Bullet>();
        if (bullet == null)
        {
            bullet = goEffect.AddComponent<Bullet>();
        }

        bullet.Reset();

        // A config speed of zero keeps the Bullet's default speed after Reset.
        if (info.iSpeed != 0)
        {
            bullet.Speed = info.iSpeed;
        }

        Vector3 offsetVector = Vector3.zero;
        offsetVector.x = info.OffsetX;
        offsetVector.y = info.OffsetY;
        offsetVector.z = info.OffsetZ;

        bullet.mOffsetPos = offsetVector;

        bullet.mTarget = target;

        // Without a target object, a non-role caster with a non-zero dest aims at a point 1.8
        // units above dest; a dest of exactly zero is treated as having no destination.
        if (bullet.mTarget == null && !(cObj is CRoleObject) && !dest.Equals(Vector3.zero))
        {
            bullet.TargetIsObj = false;
            bullet.mTarVec = dest + 1.8f * Vector3.up;
        }

        if (skillInfo != null)
        {
            bullet.mfAttackDistance = skillInfo.AtkDistance;
        }

        bullet.transform.rotation = cObj.Rotation;

        // The impact callback is only set when there is a follow-up effect to play or the caster
        // is a role.
        if (!string.IsNullOrEmpty(info.strAddEffect) || cObj is CRoleObject)
        {
            bullet.CompleteWithParams = (bcobj) =>
            {
                if (bullet != null)
                {
                    // The callback clears itself first, so a second completion of the same Bullet
                    // does not run it again.
                    bullet.CompleteWithParams = null;
                }

                if (bullet != null && info != null && !string.IsNullOrEmpty(info.strAddEffect))
                {
                    // The follow-up effect plays at the Bullet's final aim point.
                    PlayEffect(info.strAddEffect, cObj, null, bullet.mTarVec);
                }

                if (cObj != null && cObj is CRoleObject)
                {
                    // Role impacts shake the camera and, for client-side hit skills, compute
                    // damage at the Bullet's position against the object passed to the callback.
                    PlayEffectContorl.ShakeCamera(shakeCamera);

                    if (skillInfo != null && skillInfo.bIsClientHit && bullet != null && bullet.transform != null)
                    {
                        Instance.Get<SkillProcessControl>().CalculateDamage(skillInfo, bullet.transform.position, bcobj);
                    }
                }

                // Dropping the captured references so the closure does not keep the objects alive
                // after it has run.
                cObj = null;
                bcobj = null;
            };
        }

        bullet.ReStart();
    }

    /// <summary>
    /// Sets local position from the config offset plus addHorseHeight on y, e.g. OffsetY 1.2 with
    /// ride height 0.8 gives 2.0, and local pitch from OffsetRX; does nothing if either argument is
    /// null.
    /// </summary>
    private void SetLocalOffset(GameObject fgoEffect, EffectControlEffectInfo finfo, float addHorseHeight = 0)
    {
        if (fgoEffect != null && finfo != null)
        {
            Vector3 Pos = Vector3.zero;
            Pos.x = finfo.OffsetX;
            Pos.y = finfo.OffsetY + addHorseHeight;
            Pos.z = finfo.OffsetZ;

            Vector3 vEffectPos = Pos;
            fgoEffect.transform.localPosition = vEffectPos;
            fgoEffect.transform.localRotation = Quaternion.Euler(finfo.OffsetRX, 0, 0);
        }
    }
    /// <summary>
    /// True only when the caster is not a CRoleObject and its skill's effect has a pre-effect whose
    /// mPreSubType is 1; callers then take the rotation from the passed yaw value instead of the
    /// usual rules.
    /// </summary>
    private bool IsArrowBySkillId_MainRole(SkillInfo skillInfo, CGameObject cobj)
    {
        if ((cobj != null) && (!(cobj is CRoleObject)))//非自己是箭技能
        {
            if (skillInfo != null)
            {
                // The skill is looked up again by ID through SkillControl rather than using the
                // passed object's fields.
                SkillInfo mAttackSkillInfo = Instance.Get<SkillControl>().GetSkillInfo(skillInfo.ID);
                EffectInfo mBaseEffectInfo = Instance.Get<PlayEffectContorl>().GetEffectInfo(mAttackSkillInfo.Effect);
                if (mBaseEffectInfo != null)
                {
                    string preSkillEffect = mBaseEffectInfo.mPreSubEffectId;
                    PreskilleffectDataVo preEffectdata = MRolePreEffect.RoleBaseEffectContorl.RoleInstance.GetPreEffectInfo(preSkillEffect);
                    if (preEffectdata != null)
                    {
                        if (preEffectdata.mPreSubType == 1)//发射箭不用技能配置朝向
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// When the arrow flag is set, this applies the yaw from MathUtils.Rad2Deg of the passed value
    /// and returns false so the caller skips its own rotation; otherwise it changes nothing and
    /// returns true.
    /// </summary>
    private bool IsNoUseArrowRotate(bool fIsArrEffect, GameObject goEffect, float serverPosX)
    {
        if (fIsArrEffect)//非自己是箭技能
        {
            {
                float facingY = MathUtils.Rad2Deg(serverPosX);//服务器朝向
                goEffect.transform.rotation = Quaternion.Euler(0, facingY, 0);
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Places an instantiated effect on or near cObj according to its config: PlayType 1 parents or
    /// positions it relative to the character, any other PlayType puts it at pos plus offset in
    /// world space. Then it applies camera facing and auto size, registers it per object and name,
    /// starts flying or sustained behaviour, and queues head-watch tracking. Every failure path
    /// destroys the effect so nothing is left orphaned.
    /// </summary>
    private void AttachEffectToObject(EffectControlEffectInfo info, CGameObject cObj, CGameObject target, GameObject goEffect, Vector3 pos = default(Vector3), SkillInfo skillInfo = null, float skillRotateY = 0)
    {
        if (goEffect == null)
        {
            return;
        }

        if (cObj == null || info == null)
        {
            DestroyEffect(goEffect);
            goEffect = null;
            return;
        }
        //是否是箭技能
        bool fIsArrEffect = IsArrowBySkillId_MainRole(skillInfo, cObj);

        bool bOnHorse = false;
        Transform mTrans = cObj.mVisualTrans;
        if (!cObj.isOnHorse)
        {
            bOnHorse = false;
        }
        else
        {
            bOnHorse = true;
        }

        if (mTrans == null)
        {
            DestroyEffect(goEffect);
            goEffect = null;
            return;
        }

        GameObjectUtils.SetActive(goEffect, true);

        if (info.PlayType == 1)
        {
            // Bound effects need the character's dynamic unit instance to be active; otherwise the
            // effect is destroyed.
            if (cObj.mDynamicUnit == null || cObj.mDynamicUnit.ins == null || !cObj.mDynamicUnit.ins.activeSelf)
            {
                DestroyEffect(goEffect);
                goEffect = null;
                return;
            }
            // InParent 0 means no parent: the effect goes to a world point found from the offset
            // through GetNoTargetDist with the caster's rotation and position.
            if (info.InParent == 0)
            {
                Vector3 mPos = Vector3.zero;
                mPos.x = info.OffsetX;
                mPos.y = info.OffsetY;
                mPos.z = info.OffsetZ;

                goEffect.transform.position = Bullet.GetNoTargetDist(cObj.Rotation, cObj.Position, mPos);

                if (IsNoUseArrowRotate(fIsArrEffect,goEffect, skillRotateY))
                {
                    goEffect.transform.rotation = cObj.Rotation;
                }

                // A following effect keeps tracking the visual root through FollowTarget instead
                // of being parented to it.
                if (info.bFollow)
                {
                    FollowTarget followTarget = goEffect.GetComponent<FollowTarget>();
                    if (followTarget == null)
                    {
                        followTarget = goEffect.AddComponent<FollowTarget>();
                    }
                    if (followTarget != null)
                    {
                        followTarget.mTarget = mTrans;
                    }
                }

            }
            else if (info.InParent == Slot.SelfBody)
            {
                // SelfBody parents to the visual root; when mounted, it moves to the born node
                // instead with the plain config offset, keeping the local rotation SetLocalOffset
                // gave.
                if (mTrans != null && mTrans.gameObject.activeInHierarchy)
                {
                    goEffect.transform.parent = mTrans;
                    SetLocalOffset(goEffect, info);
                    if (bOnHorse)
                    {
                        Transform parent = cObj.GetBornNode();
                        if (parent != null)
                        {
                            goEffect.transform.parent = parent;
                            Vector3 Pos = Vector3.zero;
                            Pos.x = info.OffsetX;
                            Pos.y = info.OffsetY;
                            Pos.z = info.OffsetZ;

                            Vector3 vEffectPos = Pos;
                            goEffect.transform.localPosition = vEffectPos;
                        }
                    }
                    if (IsNoUseArrowRotate(fIsArrEffect,goEffect,skillRotateY))
                    {
                    }
                }
                else
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }
            }
            else if (info.InParent == Slot.FBX)
            {
                if (cObj.FBX != null && cObj.FBX.activeInHierarchy)
                {
                    // Rotate-around effects hang under one SHIFANG pivot per FBX; the pivot is
                    // created once and queued so LateUpdate can counter-rotate it against the
                    // character's yaw, and later effects reuse it.
                    if (info.bRotateAround)
                    {
                        Transform trans = cObj.FBX.transform.FindChild("SHIFANG");

                        if (trans == null)
                        {
                            GameObject go = new GameObject("SHIFANG");
                            trans = go.transform;
                            trans.parent = cObj.FBX.transform;
                            trans.localPosition = Vector3.zero;
                            trans.localRotation = Quaternion.identity;
                            trans.localScale = Vector3.one;

                            RotateAroundInfo rotateAroundInfo = new RotateAroundInfo();
                            rotateAroundInfo.mShiFangTrans = trans;
                            rotateAroundInfo.mTrans = mTrans;
                            mRotateAroudQueue.Add(rotateAroundInfo);
                        }

                        goEffect.transform.parent = trans;

                        RotateAround rotateAround = goEffect.AddComponent<RotateAround>();
                        rotateAround.cObj = cObj;
                    }
                    else
                    {
                        goEffect.transform.parent = cObj.FBX.transform;
                    }

                    SetLocalOffset(goEffect, info);
                    if (IsNoUseArrowRotate(fIsArrEffect, goEffect, skillRotateY))
                    {
                        
                    }
                }
                else
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }
            }
            else if (info.InParent == Slot.FBX_NoScale)
            {
                // Same as FBX but forces unit local scale, so the effect keeps its own size
                // whatever the FBX is scaled to.
                if (cObj.FBX != null && cObj.FBX.activeInHierarchy)
                {
                    goEffect.transform.parent = cObj.FBX.transform;
                    goEffect.transform.localScale = Vector3.one;

                    SetLocalOffset(goEffect, info);
                }
                else
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }
            }
			else if(info.InParent == Slot.RootNode_HorseHegiht)
			{
				goEffect.transform.parent = cObj.mVisualTrans;
				// Ride height is only added when the character is mounted and has FBX, horse and
				// ride data; mounted without them, no offset is set at all.
				if (bOnHorse)
				{
					if (cObj.FBX != null && cObj.mHorse != null && cObj.mLocalRideVo != null)
					{
						SetLocalOffset(goEffect, info, cObj.mLocalRideVo.fRideHeight);
					}
				}
				else
				{
					SetLocalOffset(goEffect, info);
				}
			}
			else if(info.InParent == Slot.RootNode_NoHegith)
			{
				goEffect.transform.parent = cObj.mVisualTrans;
				SetLocalOffset(goEffect,info);
			}
            else
            {
                // Any other value is treated as a slot and resolved through the attachment point
                // cache; with no matching point the effect is destroyed.
                AttachmentPoint attachTrans = GetAttactPoint(info.InParent, mTrans);

                if (attachTrans != null)
                {
                    attachTrans.AttachEffect(goEffect);
                    SetLocalOffset(goEffect, info);
                }
                else
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }
            }
        }
        else //直接出现
        {
            Vector3 vEffectPos = Vector3.zero;
            vEffectPos.x = pos.x + info.OffsetX;
            vEffectPos.y = pos.y + info.OffsetY;
            vEffectPos.z = pos.z + info.OffsetZ;

            goEffect.transform.position = vEffectPos;

            // iDynamicRot 1 yaws the effect from the caster's yaw minus 136 degrees; otherwise
            // only the config pitch is used.
            if (info.iDynamicRot == 1)
            {
                if (IsNoUseArrowRotate(fIsArrEffect,goEffect,skillRotateY))
                {
                    Vector3 vRotate = cObj.Rotation.eulerAngles;
                    goEffect.transform.rotation = Quaternion.Euler(0, vRotate.y - 136f, 0);
                }
            }
            else
            {
                if (IsNoUseArrowRotate(fIsArrEffect, goEffect, skillRotateY))
                {
                    goEffect.transform.rotation = Quaternion.Euler(info.OffsetRX, 0, 0);
                }
            }

            goEffect.transform.localScale = Vector3.one;
        }

        if (info.bLookAtCamera)
        {
            // Turns the effect toward the main camera's position after placement, overriding the
            // rotation set above.
            goEffect.transform.LookAt(Camera.main.transform.position);
        }

        // Auto size replaces any scale set above with the caster's radius, e.g. radius 1.5 gives
        // (1.5,1.5,1.5).
        if (info.bAutoSize)
        {
            float r = CGameObject.GetObjRadius(cObj);
            goEffect.transform.localScale = Vector3.one * r;
        }

        // Registration happens before the flying and sustain branches, so an effect of the same
        // name already on this object is replaced here.
        AddEffectGo(cObj, info.strName, goEffect);

        if (info.TrackType == (int)EffectControlEffectType.Flying)
        {
            // A non-zero angle makes the bullet fly to a point ahead of the caster at
            // TaiQingAngleDistance, turned by fAngleY through GetDistByAngle.
            if (info.fAngleY != 0)
            {
                if (cObj.mDynamicUnit != null)
                {
                    Bullet bullet = goEffect.GetComponent<Bullet>();
                    if (bullet == null)
                    {
                        bullet = goEffect.AddComponent<Bullet>();
                    }

                    bullet.Reset();
                    Vector3 des = Bullet.GetNoTargetDist(cObj.Rotation, cObj.Position, Vector3.forward * Bullet.TaiQingAngleDistance);
                    bullet.mTarVec = GetDistByAngle(cObj, des, info.fAngleY);
                    bullet.ReStart();
                }
                else
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }

            }
            else
            {
                PlayTrackEffect(goEffect, cObj, target, info, skillInfo, string.Empty, pos);
            }
        }
        else if (info.TrackType == (int)EffectControlEffectType.Attach)
        {
            PlaySustainEffect(goEffect, cObj, target, info, skillInfo, string.Empty, pos);
        }

        // Watched effects follow the head bone under the FBX; if that bone is missing, the effect
        // is still shown but not tracked, and a warning is logged.
        if (info.bWatch && mTrans != null)
        {
            PlayEffectInfo playInfo = new PlayEffectInfo();
            playInfo.mEffect = info;
            playInfo.mTrans = mTrans;
            playInfo.target = goEffect.transform;
            playInfo.bTrans = mTrans.FindChild(AssemblerControl.FBX + "/" + PlayerHeadControl.Bip01_Head);
            if (playInfo.bTrans != null)
            {
                mPlayQueue.Add(playInfo);
            }
            else
            {
                LogSystem.LogWarning("Not Found WatchPoint");
            }
        }
    }

    /// <summary>
    /// Finds the attachment point of a slot under trans: the cache first, then a scan of all
    /// children including inactive ones, where the first match is cached and returned; null if none
    /// matches.
    /// </summary>
    private AttachmentPoint GetAttactPoint(Slot inparent, Transform trans)
    {
        if (trans == null)
        {
            return null;
        }

        AttachmentPoint attachPoint = GetAttachPoint(trans, inparent);

        if (attachPoint != null)
        {
            return attachPoint;
        }

        AttachmentPoint[] attachPoints = trans.GetComponentsInChildren<AttachmentPoint>(true);

        for (int i = 0, l = attachPoints.Length; i < l; i++)
        {
            AttachmentPoint ap = attachPoints[i];
            if (ap.slot == inparent)
            {

                AddAttachPointDic(trans, inparent, ap);
                return ap;
            }
        }
        return null;
    }

	void Update()
	{
		// Drains one weight point for each interval over one second; the counter resets to zero,
		// so the leftover fraction of a frame is dropped.
		_time += Time.deltaTime;
		if(_time > 1.0f)
		{
			_time = 0;
			if(miEffectWeight > 0)
			{
				miEffectWeight -= 1;
			}
		}
	}

    /// <summary>
    /// Runs after Update so watched and rotate-around effects are corrected after the frame's
    /// movement. Both queues are walked backward so RemoveAt does not skip entries. An exception is
    /// logged and ends that frame's pass instead of propagating.
    /// </summary>
    void LateUpdate()
    {
        try
        {
            if (mPlayQueue.Count > 0)
            {
                int length = mPlayQueue.Count;

                for (int i = length - 1; i >= 0; i--)
                {
                    PlayEffectInfo playInfo = mPlayQueue[i];
                    if (playInfo == null)
                    {
                        continue;
                    }
                    if (playInfo.target != null && playInfo.bTrans != null)
                    {
                        // A non-zero OffsetY keeps the effect's own x and z and only sets its
                        // height to head height plus offset, e.g. head at y 2.0 with OffsetY 0.5
                        // gives y 2.5.
                        if (playInfo.mEffect != null && playInfo.mEffect.OffsetY != 0)
                        {
                            Vector3 vect3 = Vector3.zero;
                            vect3.x = playInfo.target.position.x;
                            vect3.y = playInfo.bTrans.position.y + playInfo.mEffect.OffsetY;
                            vect3.z = playInfo.target.position.z;
                            playInfo.target.position = vect3;
                        }
                        else
                        {
                            playInfo.target.position = playInfo.bTrans.position;
                        }
                    }
                    else
                    {
                        // The effect or its head bone has been destroyed, so the entry is no
                        // longer useful.
                        mPlayQueue.RemoveAt(i);
                    }
                    playInfo = null;
                }
            }


            if (mRotateAroudQueue.Count > 0)
            {
                int length = mRotateAroudQueue.Count;

                for (int i = length - 1; i >= 0; i--)
                {
                    RotateAroundInfo rotateInfo = mRotateAroudQueue[i];
                    if (rotateInfo == null)
                    {
                        continue;
                    }
                    if (rotateInfo.mTrans != null && rotateInfo.mShiFangTrans != null)
                    {
                        // Setting the pivot's local yaw to the negative of the character's yaw,
                        // e.g. 90 becomes -90, counter-rotates it by the character's turn.
                        float angle = rotateInfo.mTrans.rotation.eulerAngles.y;
                        rotateInfo.mShiFangTrans.localRotation = Quaternion.Euler(0, -angle, 0);
                    }
                    else
                    {
                        mRotateAroudQueue.RemoveAt(i);
                    }
                    rotateInfo = null;
                }
            }
        }
        catch (System.Exception ex)
        {
            LogSystem.LogError(ex.ToString());
        }
    }

    /// <summary>
    /// 删除跟随特效列表
    /// </summary>
    public bool DelPlayQueue(Transform trans, Transform target)
    {
        // Removes at most one watch entry matching both the owner's transform and the effect's
        // transform; returns whether one was found.
        int length = mPlayQueue.Count;

        for (int i = length - 1; i >= 0; i--)
        {
            PlayEffectInfo playInfo = mPlayQueue[i];
            if (playInfo == null)
            {
                continue;
            }

            if ((playInfo.mTrans == trans) && (playInfo.target == target))
            {
                mPlayQueue.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /***武器特效获取方法，配了效果的武器挂点模型上有效果**/
    public void AttachEffectInWeapon(CGameObject cObj, string effectID, Slot slot)
    {
        Transform mTrans = cObj.mVisualTrans;

        EffectControlEffectInfo info = GetEffectInfo(effectID);
        if (info == null)
        {
            return;
        }

		if (cObj != ObjectManager.mRole && miEffectWeight + info.iWeight > miEffectWeightMax)
		{
			return;
		}

        AttachmentPoint ap = GetAttactPoint(slot, mTrans);
        if (ap != null && ap.mChild != null)
        {
            LoadEffectAsset(info,
                            (varStore) =>
            {
                GameObject go = varStore[0] as GameObject;
                varStore.Collect();

                if (go == null)
                {
                    return;
                }

                // The weapon child may have been removed while the asset loaded; the instance then
                // goes straight back to the pool.
                if (info == null || ap.mChild == null)
                {
                    CacheObjects.DestoryPoolObject(go);
                    return;
                }

                GameObjectUtils.SetActive(go, true);

                // Registered before parenting, so an effect of the same name already on this
                // object is replaced.
                AddEffectGo(cObj, info.strName, go);

                go.transform.parent = ap.mChild.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
            }, (cObj == ObjectManager.mRole));
        }
    }

    /// <summary>
    /// Cache-only lookup in mTransAttachPoint; returns null when the transform or slot was never
    /// cached.
    /// </summary>
    private AttachmentPoint GetAttachPoint(Transform trans, Slot slot)
    {
        if (trans == null)
        {
            return null;
        }

        Dictionary<int, AttachmentPoint> dic;
        if (mTransAttachPoint.TryGetValue(trans, out dic)
            && dic.ContainsKey((int)slot))
        {
            return dic[(int)slot];
        }

        return null;
    }

    /// <summary>
    /// Tells callers whether an effect id is configured to follow the head bone; empty or unknown
    /// ids give false.
    /// </summary>
    public bool IsWatch(string strEffect)
    {
        if (string.IsNullOrEmpty(strEffect))
        {
            return false;
        }
        EffectControlEffectInfo info = GetEffectInfo(strEffect);
        if (info != null)
        {
            return info.bWatch;
        }
        return false;
    }

    /// <summary>
    /// Caches a found attachment point; the first point stored for a transform and slot wins and a
    /// duplicate returns false.
    /// </summary>
    private bool AddAttachPointDic(Transform trans, Slot slot, AttachmentPoint ap)
    {
        if (trans == null)
        {
            return false;
        }

        Dictionary<int, AttachmentPoint> dic;
        if (mTransAttachPoint.TryGetValue(trans, out dic))
        {
            if (dic.ContainsKey((int)slot))
            {
                return false;
            }
            dic.Add((int)slot, ap);
        }
        else
        {
            dic = new Dictionary<int, AttachmentPoint>();
            dic.Add((int)slot, ap);
            mTransAttachPoint.Add(trans, dic);
        }
        return true;
    }

    /// <summary>
    /// Drops a cached point and removes the transform's inner map once it is empty, so the outer
    /// map does not keep dead transforms as keys.
    /// </summary>
    public bool DelAttachPointDic(Transform trans, Slot slot)
    {
        if (trans == null)
        {
            return false;
        }

        Dictionary<int, AttachmentPoint> dic;
        AttachmentPoint attachPoint;
        if (mTransAttachPoint.TryGetValue(trans, out dic) && dic.TryGetValue((int)slot, out attachPoint))
        {
            dic.Remove((int)slot);
            if (dic.Count == 0)
            {
                mTransAttachPoint.Remove(trans);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the point at the caster's horizontal distance to target, placed along the caster's
    /// yaw plus angle, 1.8 units above the caster. Example: target offset (6, 8) on x and z gives a
    /// distance of 10. The yaw goes through MathUtils.Rad3Deg before Sin and Cos, with Sin giving x
    /// and Cos giving z.
    /// </summary>
    private Vector3 GetDistByAngle(CGameObject cObj, Vector3 target, float angle = 0.0f)
    {
        if (cObj == null)
        {
            return Vector3.zero;
        }

        Vector3 vSour = cObj.Position;

        float fY = cObj.Rotation.eulerAngles.y + angle;
        float fDistX = target.x - vSour.x;
        float fDistZ = target.z - vSour.z;
        float fDistSum = Mathf.Sqrt(fDistX * fDistX + fDistZ * fDistZ);
        float fCosY = MathUtils.Rad3Deg(fY);

        float fX = Mathf.Sin(fCosY) * fDistSum + vSour.x;
        float fZ = Mathf.Cos(fCosY) * fDistSum + vSour.z;

        Vector3 snap = Vector3.zero;
        snap.x = fX;
        snap.y = vSour.y + 1.8f;
        snap.z = fZ;
        return snap;
    }

    /// <summary>
    /// Destroys every effect registered for the object and forgets the object; effects still active
    /// are unparented first so the pooled objects leave the character's hierarchy.
    /// </summary>
    public void DestroyObjectEffect(CGameObject cObj)
    {
        if (!mObjEffectDic.ContainsKey(cObj))
        {
            return;
        }

        Dictionary<string, GameObject> mapGo = mObjEffectDic[cObj];

        if (mapGo != null && mapGo.Count > 0)
        {
            foreach (GameObject go in mapGo.Values)
            {
                if (go != null)
                {
                    if (go.activeInHierarchy)
                    {
                        go.transform.parent = null;
                    }

                    DestroyEffect(go);
                }
            }
            // Clearing after the loop keeps the dictionary unchanged while foreach is reading its
            // values.
            mapGo.Clear();
            mObjEffectDic.Remove(cObj);
        }
    }

    /// <summary>
    /// Removes one named effect from the object and destroys it through DestroyBuffEffect, which
    /// also drops any head-watch entry for it.
    /// </summary>
    public void DestroyObjectCurrEffect(CGameObject cObj, string strCurEffect)
    {
        GameObject goCurEffect = RemoveEffectGo(cObj, strCurEffect);
        if (goCurEffect != null)
        {
            if (goCurEffect.activeInHierarchy)
            {
                goCurEffect.transform.parent = null;
            }

            DestroyBuffEffect(goCurEffect, cObj.mVisualTrans);
        }
    }

    /// <summary>
    /// Per-object effects keyed by config name; each object holds at most one instance per name,
    /// and AddEffectGo enforces this by replacing the older one.
    /// </summary>
    private Dictionary<CGameObject, Dictionary<string, GameObject>> mObjEffectDic = new Dictionary<CGameObject, Dictionary<string, GameObject>>();

    /// <summary>
    /// Takes a named effect out of the map without destroying it; the caller then owns the returned
    /// object. Null for an empty name, an unknown object or an unknown name.
    /// </summary>
    public GameObject RemoveEffectGo(CGameObject cObj, string strEffectName)
    {
        if (string.IsNullOrEmpty(strEffectName) || !mObjEffectDic.ContainsKey(cObj))
        {
            return null;
        }

        Dictionary<string, GameObject> mapInfo = mObjEffectDic[cObj];

        GameObject go;
        if (!mapInfo.TryGetValue(strEffectName, out go))
        {
            return null;
        }

        mapInfo.Remove(strEffectName);
        return go;
    }

    /// <summary>
    /// Registers an effect under a name for an object. An empty name or null object fails and
    /// destroys the given object; adding the same object again is a no-op that returns true.
    /// </summary>
    public bool AddEffectGo(CGameObject cObj, string strEffect, GameObject go)
    {
        if (string.IsNullOrEmpty(strEffect) || go == null)
        {
            if (go != null)
            {
                DestroyEffect(go);
            }

            return false;
        }

        if (mObjEffectDic.ContainsKey(cObj))
        {
            Dictionary<string, GameObject> mapGo = mObjEffectDic[cObj];
            
            GameObject goold;
            if (mapGo.TryGetValue(strEffect, out goold))
            {
                if (go == goold)
                {
                    return true;
                }

                // An inactive older instance is only dropped from the map, not destroyed; an
                // active or already destroyed one goes through DestroyEffect before the new one
                // takes the slot.
                if (goold != null && !goold.activeSelf)
                {
                    RemoveEffectGo(cObj, strEffect);
                    mapGo[strEffect] = go;
                }
                else
                {
                    DestroyEffect(goold);
                    mapGo[strEffect] = go;
                }
            }
            else
            {
                mapGo.Add(strEffect, go);
            }
        }
        else
        {
            Dictionary<string, GameObject> mapInfo = new Dictionary<string, GameObject>();
            mapInfo.Add(strEffect, go);
            mObjEffectDic.Add(cObj, mapInfo);
        }

        return true;
    }

    /// <summary>
    /// Read-only lookup of a named effect on an object; null when either is unknown or the name is
    /// empty.
    /// </summary>
    public GameObject GetEffectGo(CGameObject cObj, string strEffect)
    {
        if (string.IsNullOrEmpty(strEffect) || !mObjEffectDic.ContainsKey(cObj))
        {
            return null;
        }

        Dictionary<string, GameObject> mapInfo = mObjEffectDic[cObj];

        GameObject go;
        if (mapInfo.TryGetValue(strEffect, out go))
        {
            return go;
        }
        return null;
    }

    /// <summary>
    /// Destroys all registered effects of an object and removes the object's entry, unparenting
    /// active ones first just like DestroyObjectEffect.
    /// </summary>
    public void ClearEffects(CGameObject cObj)
    {
        if (!mObjEffectDic.ContainsKey(cObj))
        {
            return;
        }

        Dictionary<string, GameObject> mapGo = mObjEffectDic[cObj];

        if (mapGo != null && mapGo.Count > 0)
        {
            foreach (GameObject go in mapGo.Values)
            {
                if (go != null)
                {
                    if (go.activeInHierarchy)
                    {
                        go.transform.parent = null;
                    }

                    DestroyEffect(go);
                }
            }
            mapGo.Clear();

            if (mapGo.Count == 0)
            {
                mObjEffectDic.Remove(cObj);
            }
        }
    }

    // 播放pos特效 能播有武器的效果
    public bool PlayEffectWithWeapon(string strEffectName, CGameObject cObj, CGameObject target = null, Vector3 Pos = default(Vector3), GameObject[] objArr = null, float skillRotateY = 0, SkillInfo skillInfo = null, float fendTime = -1)
    {
        EffectControlEffectInfo info = GetEffectInfo(strEffectName);

        if (info == null)
        {
            return false;
        }

        LoadEffectAsset(info,
                        (varStore) =>
        {
            GameObject goEffect = varStore[0] as GameObject;
            varStore.Collect();

            if (goEffect != null)
            {
                if (info == null)
                {
                    DestroyEffect(goEffect);
                    goEffect = null;
                    return;
                }
                // Same deadline handling as PlayEffect: an effect that loads after fendTime is
                // dropped, otherwise it lives for the remaining seconds.
                if ((fendTime > 0) && (Time.realtimeSinceStartup >= fendTime))
                {
                    DestroyEffect(goEffect);
                    return;
                }
                if (fendTime > Time.realtimeSinceStartup)
                {
                    DestroyForTime desTime = goEffect.GetComponent<DestroyForTime>();
                    if (desTime == null)
                    {
                        desTime = goEffect.AddComponent<DestroyForTime>();
                        desTime.time = fendTime - Time.realtimeSinceStartup;
                    }
                }

                if (objArr != null)
                {
                    MulitAttachmentPoint mulitAP = goEffect.GetComponent<MulitAttachmentPoint>();
                    if (mulitAP != null)
                    {
                        List<Transform> tranParents = mulitAP.mParentTransList;
                        if (tranParents != null)
                        {
                            // objArr must hold at least as many objects as the effect has parent
                            // transforms, since each index in the parent list reads the same index
                            // of objArr.
                            for (int i = 0; i < tranParents.Count; i++)
                            {

                                mulitAP.Attach(i, objArr[i]);
                            }
                        }
                    }
                }
                // Placement runs after the weapon binding, with the same rules as for PlayEffect.
                AttachEffectToObject(info, cObj, target, goEffect, Pos, skillInfo, skillRotateY);
            }
        }, bIgnore(cObj));

        return true;
    }
}

/*
 * Loads action definitions from an XML asset into a table keyed by name, then plays clips on
 * AnimationProxy objects. Each action's play type chooses a direct play or a 0.2 crossfade, and
 * its speed flag chooses which speed is used. When a watched clip (Once or Default wrap mode)
 * reports that it has played, a pooled PlayActionInfo record for that proxy is queued, first
 * replacing any record already queued for the same proxy. LateUpdate moves records whose clip has
 * stopped into a waiting list. It then plays the stored next animation or, if there is none,
 * returns the proxy's root object to run or stand once its current clip is nearly over. The config
 * loads asynchronously from Start, so action lookups fail until its callback has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TinyBinaryXml;
/// <summary>
/// Registered as a shared instance in Awake; the watch state lives in the two lists below.
/// </summary>
public class ActionControl : MonoBehaviour
{
    private const float fCatonSpeed = 0.5f;
    private const float fCatonTime = 0.1f;
    /// <summary>
    /// Holds an Animation with two speeds and a timer; its finalizer only drops the Animation
    /// reference.
    /// </summary>
    public class AniCatonInfo
    {
        public Animation CatonAnimation = null;
        public float fCatonSpeed = 0.5f;
        public float fCatonTime = 0.1f;
        public float fCurTime = 0;
        public string strAnimatId = string.Empty;
        public float fNormalSpeed = 1;

        ~AniCatonInfo()
        {
            CatonAnimation = null;
        }
    }

    /// <summary>
    /// One Property row of the Actions XML, stored in mActions under strName.
    /// </summary>
    public class ActionInfo
    {
        public string strName = string.Empty;
        public float fSpeedAnimation = 1.0f;
        /// <summary>
        /// 1 plays the clip directly; any other value crossfades over 0.2 (see PlayAnimationClip).
        /// </summary>
        public int PlayType = 0;
        /// <summary>
        /// When true, the configured fSpeedAnimation is used instead of the speed the caller
        /// passes.
        /// </summary>
        public bool bSpeedTuning = false;

        public WrapMode Mode = WrapMode.Default;
        /// <summary>
        /// Set at load time only for Once or Default wrap modes; watched clips get a follow-up
        /// queued after they play.
        /// </summary>
        public bool bWatch = false;
    }
    /// <summary>
    /// Pooled follow-up record for one proxy; Reset clears every field before the record is reused.
    /// </summary>
    public class PlayActionInfo:IObject
    {
        public AnimationProxy aAnimalProxy;
        public int PlayType;
        public bool bSpeedTuning;
        public string strName = string.Empty;
        public double fSpeedAnimation;
        /// <summary>
        /// When empty, LateUpdate falls back to the run or stand action instead of a named clip.
        /// </summary>
        public string strNexAnimation = string.Empty;

        public override void Reset()
        {
            aAnimalProxy = null;
            strName = string.Empty;
            PlayType = 0;
            bSpeedTuning = false;
            fSpeedAnimation = 0;
            strNexAnimation = string.Empty;
        }
    }

    private Dictionary<string, ActionInfo> mActions = new Dictionary<string, ActionInfo>();

    /// <summary>
    /// Records waiting for their proxy's clip to stop playing.
    /// </summary>
    private List<PlayActionInfo> mPlayQueue = new List<PlayActionInfo>();
    /// <summary>
    /// Records whose clip has stopped but that have not yet been handled; they stay here across
    /// frames until a branch in LateUpdate removes them.
    /// </summary>
    private List<PlayActionInfo> mWaitExecuteAction = new List<PlayActionInfo>();

    // Use this for initialization
	void Awake()
    {
        Instance.Set<ActionControl>(this, true);
	}
	
    void Start()
    {
        initData();
    }

    void initData()
    {
        // The asset arrives in a callback, so mActions stays empty until that callback runs.
        ResourceManager.LoadAsset(ResourceDefine.XMLPath + "Actions", (VarStore args) =>
        {
            TextAsset textAsset = args.GetParams(0) as TextAsset;
            // The asset is read out of args before args is collected.
            args.Collect();
            if (textAsset != null)
            {
                TbXmlNode node = TbXml.Load(textAsset.bytes).docNode;
                List<TbXmlNode> lst = node.GetNodes("Object/Property");
                if (null != lst)
                {
                    foreach (TbXmlNode one in lst)
                    {
                        ActionInfo aInfo = new ActionInfo();
                        aInfo.strName = one.GetStringValue("ID");
                        // Missing or unparsable values fall back to the given defaults, for
                        // example an absent WrapMode gives 0, which is WrapMode.Default, so bWatch
                        // ends up true.
                        aInfo.PlayType = UtilTools.IntParse(one.GetStringValue("PlayType"), 0);
                        aInfo.bSpeedTuning = UtilTools.BoolParse(one.GetStringValue("SpeedTuning"), false);
                        aInfo.fSpeedAnimation = UtilTools.FloatParse(one.GetStringValue("Speed"), 0f);
                        aInfo.Mode = (WrapMode)UtilTools.IntParse(one.GetStringValue("WrapMode"), 0);
                        aInfo.bWatch = (aInfo.Mode == WrapMode.Once || aInfo.Mode == WrapMode.Default);
                        // On a duplicate ID the first row is kept and later ones are only logged.
                        if (!mActions.ContainsKey(aInfo.strName))
                        {
                            mActions.Add(aInfo.strName, aInfo);
                        }
                        else
                        {
                            LogSystem.LogWarning("have same key: ", aInfo.strName);
                        }
                    }
                }
            }

            // Succeeds only if at least one action was stored.
            bool bOk = LoadActionConfig();
            if (!bOk)
            {
                LogSystem.LogWarning("[Debug]Action load failed!");
            }
            // Runs even when the asset did not load as a TextAsset.
            ResourceManager.UnloadAsset(textAsset);
        }, null);
    }

    bool LoadActionConfig()
    {
        return (mActions.Count > 0);
    }

    /// <summary>
    /// Loads one animation clip by its asset path and hands it to callback (null when missing).
    /// </summary>
    public void LoadAnimClip(string strPath, System.Action<AnimationClip> callback)
    {
        ResourceManager.LoadAsset(strPath, (VarStore args) =>
        {
            AnimationClip clip = args.GetParams(0) as AnimationClip;
            args.Collect();
            if (callback != null)
            {
                callback(clip);
            }
        }, null);
    }

    public ActionInfo GetActionInfo(string strAction)
    {
        if (string.IsNullOrEmpty(strAction))
            return null;

        // A non-empty name that is missing from the table logs a warning and returns null, so
        // callers must null-check.
        if (mActions.ContainsKey(strAction))
            return mActions[strAction];
        LogSystem.LogWarning("GetActionInfo not found! -> ", strAction);
        return null;
    }

    public float GetNormalized(AnimationProxy aAnimalProxy, string strAnimation)
    {
        // A missing proxy, animation or state reports 1.0, the same as a finished clip.
        if (aAnimalProxy == null || aAnimalProxy.mAnimation == null)
            return 1.0f;

        AnimationState aState = aAnimalProxy.mAnimation[strAnimation];
        if (aState != null)
            return aState.normalizedTime;
        return 1.0f;
    }

    public AnimationState GetAnimationState(AnimationProxy aAnimalProxy, string strAnimation)
    {
        if (aAnimalProxy == null || aAnimalProxy.mAnimation == null)
            return null;

        return aAnimalProxy.mAnimation[strAnimation];
    }

    public void SetAnimaNormalized(AnimationProxy aAnimalProxy, string strAnimation, float normalized)
    {
        if (aAnimalProxy == null)
            return;

        // Speed -1 passes no override; fNormalize reaches the proxy only for actions with PlayType
        // 1, because the crossfade branch does not pass it.
        PlayAnimationClip(aAnimalProxy, strAnimation, string.Empty, -1f, normalized);
    }

    public static bool IsAniaNamePlaying(AnimationProxy aAnimalProxy, string strName)
    {
        if (aAnimalProxy == null)
            return false;

        return aAnimalProxy.IsPlaying(strName);
    }

    public void DoAction(CGameObject cObj, string strAnimation, string strNextAnimation = "")
    {
        if (cObj != null)
            DoAction(cObj.mAnimationProxy, strAnimation, strNextAnimation, null);
    }

    public void DoAction(CGameObject cObj, string strAnimation, float fSpeed)
    {
        if (cObj != null)
            DoAction(cObj.mAnimationProxy, strAnimation, fSpeed);
    }

    /// <summary>
    /// Unlike DoAction, this keeps the proxy's queued follow-up; LateUpdate uses it to play
    /// follow-ups.
    /// </summary>
    public void DoActionNext(AnimationProxy aGrounp, string strAnimation)
    {
        PlayAnimationClip(aGrounp, strAnimation);
    }

    public void DoAction(AnimationProxy aGrounp, string strAnimation, float fSpeed)
    {
        if (aGrounp == null)
            return;

        // Drops any pending follow-up for this proxy so the old clip's next action cannot fire
        // over the new one.
        RemoveWatchAnimation(aGrounp);
        PlayAnimationClip(aGrounp, strAnimation, string.Empty, fSpeed);
    }

    public bool DoAction(AnimationProxy aGrounp, string strAnimation, string strNextAnimation = "", OnAnimationPlayCallBack PlayClipCallBack = null)
    {
        if (aGrounp == null)
            return false;

        RemoveWatchAnimation(aGrounp);

        // Returns false when the proxy is null, the action is unknown, or the proxy reports
        // failure.
        return PlayAnimationClip(aGrounp, strAnimation, strNextAnimation, -1f, -1f, PlayClipCallBack);
    }

    public bool IsLoopActionPlay(AnimationProxy aGrounp, string strAnimation)
    {
        // True only when the clip is playing and its configured wrap mode is Loop.
        if (aGrounp.IsPlaying(strAnimation))
        {
            ActionInfo aInfo = GetActionInfo(strAnimation);
            if (aInfo != null && aInfo.Mode == WrapMode.Loop)
                return true;
        }
        return false;
    }

    public bool PlayAnimationClip(AnimationProxy aGrounp, string strAnimation, string strNexAnimation = "", float fSpeed = -1, float fNormalize = -1, OnAnimationPlayCallBack onCallBack = null)
    {
        ActionInfo aInfo = GetActionInfo(strAnimation);
        if (aGrounp == null || aInfo == null)
            return false;

        bool bSuccesss = false;

        // Damage and attack clips are stopped first so that a repeat request plays them again.
        if (aInfo.strName.Equals(ActionName.AC_DAMAGE) || aInfo.strName.Equals(ActionName.AC_ATTACK))
        {
            aGrounp.StopClip(aInfo.strName);
        }

        // The proxy calls this back when the clip has played, which is where watched clips get
        // queued.
        OnWatchAnimationPlayed aWatchPlay = OnAnimationClipPlayed;
        // Direct play passes (speed, normalize); crossfade passes (0.2 fade, speed). For example,
        // a tuned crossfade action with Speed 1.5 sends 0.2 and 1.5, whatever the caller's fSpeed.
        if (aInfo.PlayType == 1)
        {
            if (aInfo.bSpeedTuning)
                bSuccesss = aGrounp.PlayAnimation(aInfo.strName, ActionPlayType.APT_PLAY, aInfo.fSpeedAnimation, fNormalize, strNexAnimation, aWatchPlay, onCallBack);
            else
                bSuccesss = aGrounp.PlayAnimation(aInfo.strName, ActionPlayType.APT_PLAY, fSpeed, fNormalize, strNexAnimation, aWatchPlay, onCallBack);            
        }
        else
        {
            if (aInfo.bSpeedTuning)
                bSuccesss = aGrounp.PlayAnimation(aInfo.strName, ActionPlayType.APT_CROSSFADE, 0.2f, aInfo.fSpeedAnimation, strNexAnimation, aWatchPlay, onCallBack);
            else
                bSuccesss = aGrounp.PlayAnimation(aInfo.strName, ActionPlayType.APT_CROSSFADE, 0.2f, fSpeed, strNexAnimation, aWatchPlay, onCallBack);
        }
        // Runs after the play request whatever its result.
        aGrounp.LoadAnimationClip(aInfo.strName);
        return bSuccesss;
    }

    /// <summary>
    /// Called back by the proxy; queues a follow-up only for watched actions.
    /// </summary>
    void OnAnimationClipPlayed(AnimationProxy aProxy, string strAnimationName, string strNextAnimation)
    {
        ActionInfo aInfo = GetActionInfo(strAnimationName);
        if (aProxy == null || aInfo == null)
            return;

        // Removes one queued record for this proxy before a new one is added, so a second watched
        // clip replaces the first.
        DeleteAnimformList(aProxy);
        if (aInfo.bWatch)
        {
            PlayActionInfo pInfo = PoolManager.PopObject<PlayActionInfo>((int)ObjectPool.ePoolObject.PE_PlayActionInfo);
            pInfo.aAnimalProxy = aProxy;
            pInfo.PlayType = aInfo.PlayType;
            pInfo.bSpeedTuning = aInfo.bSpeedTuning;
            pInfo.fSpeedAnimation = aInfo.fSpeedAnimation;
            pInfo.strName = aInfo.strName;
            pInfo.strNexAnimation = strNextAnimation;
            mPlayQueue.Add(pInfo);
        }
    }

    /// <summary>
    /// Removes the first queued record for the proxy from the list; returns false when there is
    /// none.
    /// </summary>
    bool DeleteAnimformList(AnimationProxy aAnimalProxy)
    {
        if (aAnimalProxy == null)
            return false;
        int nIndex = GetAnimIndexList(aAnimalProxy);
        if (nIndex != -1)
        {

            mPlayQueue.RemoveAt(nIndex);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Linear search; returns the first match, or -1 for a null proxy or no match.
    /// </summary>
    int GetAnimIndexList(AnimationProxy aAnimalProxy)
    {
        if (aAnimalProxy == null)
            return -1;

        for (int i = 0; i < mPlayQueue.Count; i++)
        {
            if (mPlayQueue[i] != null && mPlayQueue[i].aAnimalProxy == aAnimalProxy)
                return i;
        }

        return -1;
    }

    public void Clear()
    {
        // Empties the play queue only; the waiting list keeps its records.
        mPlayQueue.Clear();
    }

    /// <summary>
    /// Returns only the first matching record to the pool and removes it from the queue, then
    /// stops.
    /// </summary>
    public bool RemoveWatchAnimation(AnimationProxy aProxy)
    {
        int nCount = mPlayQueue.Count;
        for (int i = 0; i < nCount; i++)
        {
            PlayActionInfo pInfo = mPlayQueue[i];
            if (pInfo == null || pInfo.aAnimalProxy == null)
                continue;

            if (pInfo.aAnimalProxy == aProxy)
            {
                PoolManager.PushObject<PlayActionInfo>((int)ObjectPool.ePoolObject.PE_PlayActionInfo, pInfo);
                mPlayQueue.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    void LateUpdate()
    {
        if (mPlayQueue == null || mPlayQueue.Count == 0)
        {
            return;
        }

        // A record leaves the queue only once its clip is no longer playing on its proxy.
        for (int i = 0; i < mPlayQueue.Count; i++)
        {
            PlayActionInfo pInfo = mPlayQueue[i];
            if (pInfo == null || pInfo.aAnimalProxy == null)
                continue;

            if (pInfo.aAnimalProxy.IsPlaying(pInfo.strName))
            {
                continue;
            }
            mWaitExecuteAction.Add(pInfo);
            mPlayQueue.RemoveAt(i);
            // Steps back so the element that shifted into slot i is not skipped.
            i--;
        }

        if (mWaitExecuteAction.Count > 0)
        {
            // Walks backwards so that RemoveAt does not shift records that have not been visited
            // yet.
            for (int i = mWaitExecuteAction.Count - 1; i >= 0; i--)
            {
                PlayActionInfo pInfo = mWaitExecuteAction[i];
                if (pInfo == null || pInfo.aAnimalProxy == null)
                {
                    mWaitExecuteAction.RemoveAt(i);
                    continue;
                }

                //执行动作
                try
                {
                    if (!string.IsNullOrEmpty(pInfo.strNexAnimation))
                    {
                        // A stored next animation plays right away without waiting for the current
                        // clip to finish.
                        DoActionNext(pInfo.aAnimalProxy, pInfo.strNexAnimation);
                        mWaitExecuteAction.RemoveAt(i);
                        PoolManager.PushObject<PlayActionInfo>((int)ObjectPool.ePoolObject.PE_PlayActionInfo, pInfo);
                    }
                    else
                    {
                        Transform aParents = null;
                        // Climbs to the topmost transform, which is the key used to look up the
                        // game object.
                        for (Transform aP = pInfo.aAnimalProxy.transform; aP != null; aP = aP.parent)
                        {
                            aParents = aP;
                        }
                        if (aParents != null)
                        {
                            CGameObject cCObj = ObjectManager.FindObject(aParents);
                            if (cCObj != null && !cCObj.Dead)
                            {
                                string strOldAnimaName = AnimationProxy.GetPlayingAnimationName(pInfo.aAnimalProxy);
                                AnimationState pAnimaState = GetAnimationState(pInfo.aAnimalProxy, strOldAnimaName);
                                // Switches only when no state is found or a non-looping,
                                // non-ClampForever clip is past 90 percent. For example, a Once
                                // clip at 0.95 switches, while at 0.5 the record stays and is
                                // checked again next frame.
                                if (pAnimaState == null || (pAnimaState.normalizedTime > 0.9f && pAnimaState.wrapMode != WrapMode.Loop && pAnimaState.wrapMode != WrapMode.ClampForever))
                                {
                                    // Mounted objects use their own names for the run and stand
                                    // actions.
                                    if (cCObj.isOnHorse)
                                    {
                                        string sPao = cCObj.GetActionNums(ActionName.AC_PAO);
                                        string sStand = cCObj.GetActionNums(ActionName.AC_STAND);
                                        DoActionNext(pInfo.aAnimalProxy, cCObj.mMoveState ? sPao : sStand);
                                    }
                                    else
                                    {
                                        DoActionNext(pInfo.aAnimalProxy, cCObj.mMoveState ? ActionName.AC_PAO : ActionName.AC_STAND);
                                    }
                                    mWaitExecuteAction.RemoveAt(i);
                                    PoolManager.PushObject<PlayActionInfo>((int)ObjectPool.ePoolObject.PE_PlayActionInfo, pInfo);
                                }
                            }
                            else
                            {
                                // A dead or unknown object needs no follow-up, so its record goes
                                // back to the pool.
                                mWaitExecuteAction.RemoveAt(i);
                                PoolManager.PushObject<PlayActionInfo>((int)ObjectPool.ePoolObject.PE_PlayActionInfo, pInfo);
                            }
                        }
                        else
                        {
                            // No root transform was found, so the record is returned to the pool.
                            mWaitExecuteAction.RemoveAt(i);
                            PoolManager.PushObject<PlayActionInfo>((int)ObjectPool.ePoolObject.PE_PlayActionInfo, pInfo);
                        }
                    }
                }
                catch (Exception e)
                {
                    // After an exception the record stays in the waiting list and is tried again
                    // next frame.
                    LogSystem.LogError(e.ToString());
                }
            }
        }
    }
}

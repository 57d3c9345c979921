using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a model's actions by name on its Animation. The clips are not part of the model: its
/// config (AnimationProxyInfo, "Config/AnimationInfos/" + modelAcionID) gives each action's clip
/// path, and a clip loads the first time its action is asked for. A play request for a clip still
/// loading waits, the latest one per model, and runs when the clip arrives.
/// </summary>
public class AnimationProxy : MonoBehaviour
{
    public delegate void OnAnimationConfigLoaded(AnimationProxy proxy);

    public delegate void CallLoadAsset(string strFileName, AssetCallBack callback, VarStore store = null);

    [System.Serializable]
    public class AnimationInfo
    {
        public string strName = string.Empty;
        public string strPath = string.Empty;
    }

    private const string ConfigPath = "Config/AnimationInfos/";

    /// <summary>
    /// Shared by every proxy; while null, loading falls back to Resources.
    /// </summary>
    public static CallLoadAsset monLoadAsset = null;

    /// <summary>
    /// Name of the model's config ("Action_..."), set on the prefab.
    /// </summary>
    public string modelAcionID = string.Empty;

    /// <summary>
    /// The model's own standing action, when it has one (set on the prefab).
    /// </summary>
    public AnimationInfo mMainClip;

    public Animation mAnimation;

    private Dictionary<string, AnimationInfo> mInfos = new Dictionary<string, AnimationInfo>();
    private Dictionary<string, AnimationClip> mClips = new Dictionary<string, AnimationClip>();
    private List<string> mLoading = new List<string>();
    private bool mbConfigRequested = false;
    private bool mbConfigLoaded = false;
    private OnAnimationConfigLoaded mOnConfigLoaded;
    private OnAnimationConfigLoaded mOnMainClipLoaded;
    private string mstrMainClipWait = string.Empty;
    private string mstrPlaying = string.Empty;

    private class PlayRequest
    {
        public string strName;
        public ActionPlayType type;
        public float fArg1;
        public float fArg2;
        public string strNext;
        public OnWatchAnimationPlayed watch;
        public OnAnimationPlayCallBack callback;
    }

    private PlayRequest mWaitPlay;

    public static void SetLoadAssetCall(CallLoadAsset call)
    {
        monLoadAsset = call;
    }

    /// <summary>
    /// The action playing now on aProxy, empty if none.
    /// </summary>
    public static string GetPlayingAnimationName(AnimationProxy aProxy)
    {
        return aProxy == null ? string.Empty : aProxy.GetPlayingAnimationName();
    }

    /// <summary>
    /// Name of the clip playing now on aProxy, empty if none.
    /// </summary>
    public static string GetPlayingClipName(AnimationProxy aProxy)
    {
        if (aProxy == null || aProxy.mAnimation == null)
        {
            return string.Empty;
        }
        string strName = aProxy.GetPlayingAnimationName();
        if (string.IsNullOrEmpty(strName))
        {
            return string.Empty;
        }
        AnimationState state = aProxy.mAnimation[strName];
        return state != null && state.clip != null ? state.clip.name : string.Empty;
    }

    public AnimationState this[string strName]
    {
        get { return mAnimation != null ? mAnimation[strName] : null; }
    }

    void Awake()
    {
        RefreshAniComponent();
    }

    void Start()
    {
        LoadConfig();
    }

    /// <summary>
    /// Takes the Animation of the model again (after its parts were rebuilt) and gives it back the
    /// clips already loaded.
    /// </summary>
    public void RefreshAniComponent()
    {
        mAnimation = GetComponent<Animation>();
        if (mAnimation == null)
        {
            mAnimation = GetComponentInChildren<Animation>();
        }
        if (mAnimation == null)
        {
            return;
        }
        foreach (KeyValuePair<string, AnimationClip> pair in mClips)
        {
            if (mAnimation.GetClip(pair.Key) == null)
            {
                mAnimation.AddClip(pair.Value, pair.Key);
            }
        }
    }

    /// <summary>
    /// callback runs once the config has loaded, at once if it has; a later call replaces a
    /// callback still waiting.
    /// </summary>
    public void SetConfigLoadedDelegate(OnAnimationConfigLoaded callback)
    {
        if (mbConfigLoaded)
        {
            if (callback != null)
            {
                callback(this);
            }
            return;
        }
        mOnConfigLoaded = callback;
        LoadConfig();
    }

    /// <summary>
    /// callback runs once the clip of strAction (empty: the main clip's) is on the model, at once
    /// if it is; with neither, once the config has loaded.
    /// </summary>
    public void SetOnMainClipLoaded(OnAnimationConfigLoaded callback, string strAction)
    {
        if (string.IsNullOrEmpty(strAction) && mMainClip != null)
        {
            strAction = mMainClip.strName;
        }
        mOnMainClipLoaded = callback;
        mstrMainClipWait = strAction ?? string.Empty;
        if (mbConfigLoaded)
        {
            LoadAnimationClip(mstrMainClipWait);
        }
        else
        {
            LoadConfig();
        }
        CheckMainClip();
    }

    /// <summary>
    /// Drops the model's own action setup (config, loaded clips, waiting plays) and stops it, so a
    /// clip put on its Animation by the screen is what plays.
    /// </summary>
    public void Clear()
    {
        mInfos.Clear();
        mClips.Clear();
        mLoading.Clear();
        mWaitPlay = null;
        mOnConfigLoaded = null;
        mOnMainClipLoaded = null;
        mstrMainClipWait = string.Empty;
        mstrPlaying = string.Empty;
        mbConfigRequested = true;
        mbConfigLoaded = true;
        if (mAnimation != null)
        {
            mAnimation.Stop();
        }
    }

    public string GetAnimPath(string strName)
    {
        AnimationInfo info = GetInfo(strName);
        return info != null ? info.strPath : string.Empty;
    }

    public void AddClip(AnimationClip clip)
    {
        if (clip == null || mAnimation == null)
        {
            return;
        }
        mAnimation.AddClip(clip, clip.name);
        mClips[clip.name] = clip;
    }

    public void Play(string strName)
    {
        if (mAnimation != null && mAnimation.GetClip(strName) != null)
        {
            mAnimation.Play(strName);
            mstrPlaying = strName;
        }
    }

    public bool IsPlaying(string strName)
    {
        return mAnimation != null && !string.IsNullOrEmpty(strName) && mAnimation.IsPlaying(strName);
    }

    public void StopClip(string strName)
    {
        if (mAnimation != null && mAnimation.GetClip(strName) != null)
        {
            mAnimation.Stop(strName);
        }
    }

    public string GetPlayingAnimationName()
    {
        return IsPlaying(mstrPlaying) ? mstrPlaying : string.Empty;
    }

    /// <summary>
    /// APT_PLAY: fArg1 is the speed and fArg2 the normalized start time; APT_CROSSFADE: fArg1 is
    /// the fade length and fArg2 the speed. Negative speeds and times keep the clip's own. Returns
    /// false when the clip is not on the model yet; the request then runs when it has loaded
    /// (LoadAnimationClip). watch and callback hear of the play once it starts.
    /// </summary>
    public bool PlayAnimation(string strName, ActionPlayType type, float fArg1, float fArg2, string strNext, OnWatchAnimationPlayed watch, OnAnimationPlayCallBack callback)
    {
        PlayRequest request = new PlayRequest();
        request.strName = strName;
        request.type = type;
        request.fArg1 = fArg1;
        request.fArg2 = fArg2;
        request.strNext = strNext;
        request.watch = watch;
        request.callback = callback;

        if (mAnimation == null || mAnimation.GetClip(strName) == null)
        {
            mWaitPlay = request;
            return false;
        }
        mWaitPlay = null;
        DoPlay(request);
        return true;
    }

    /// <summary>
    /// Starts loading the clip of strName unless it is on the model or on its way.
    /// </summary>
    public void LoadAnimationClip(string strName)
    {
        if (string.IsNullOrEmpty(strName) || mLoading.Contains(strName))
        {
            return;
        }
        if (mAnimation != null && mAnimation.GetClip(strName) != null)
        {
            return;
        }
        if (!mbConfigLoaded)
        {
            // Asked again when the config arrives.
            LoadConfig();
            return;
        }
        string strPath = GetAnimPath(strName);
        if (string.IsNullOrEmpty(strPath))
        {
            return;
        }
        mLoading.Add(strName);
        Load(strPath, (VarStore args) =>
        {
            AnimationClip clip = args[0] as AnimationClip;
            args.Collect();
            mLoading.Remove(strName);
            OnClipLoaded(strName, clip);
        });
    }

    private void OnClipLoaded(string strName, AnimationClip clip)
    {
        if (clip == null || this == null)
        {
            return;
        }
        mClips[strName] = clip;
        if (mAnimation == null)
        {
            RefreshAniComponent();
        }
        else if (mAnimation.GetClip(strName) == null)
        {
            mAnimation.AddClip(clip, strName);
        }

        if (mWaitPlay != null && mWaitPlay.strName == strName)
        {
            PlayRequest request = mWaitPlay;
            mWaitPlay = null;
            DoPlay(request);
        }
        CheckMainClip();
    }

    private void DoPlay(PlayRequest request)
    {
        AnimationState state = mAnimation[request.strName];
        if (request.type == ActionPlayType.APT_PLAY)
        {
            if (state != null && request.fArg1 > 0f)
            {
                state.speed = request.fArg1;
            }
            mAnimation.Play(request.strName);
            if (state != null && request.fArg2 >= 0f)
            {
                state.normalizedTime = request.fArg2;
            }
        }
        else
        {
            if (state != null && request.fArg2 > 0f)
            {
                state.speed = request.fArg2;
            }
            mAnimation.CrossFade(request.strName, request.fArg1);
        }
        mstrPlaying = request.strName;

        if (request.watch != null)
        {
            request.watch(this, request.strName, request.strNext);
        }
        if (request.callback != null)
        {
            request.callback(request.strName, this);
        }
    }

    private AnimationInfo GetInfo(string strName)
    {
        if (string.IsNullOrEmpty(strName))
        {
            return null;
        }
        AnimationInfo info;
        if (mInfos.TryGetValue(strName, out info))
        {
            return info;
        }
        if (mMainClip != null && mMainClip.strName == strName)
        {
            return mMainClip;
        }
        return null;
    }

    private void LoadConfig()
    {
        if (mbConfigRequested)
        {
            return;
        }
        mbConfigRequested = true;
        if (string.IsNullOrEmpty(modelAcionID))
        {
            OnConfigLoaded(null);
            return;
        }
        Load(ConfigPath + modelAcionID, (VarStore args) =>
        {
            AnimationProxyInfo config = args[0] as AnimationProxyInfo;
            args.Collect();
            OnConfigLoaded(config);
        });
    }

    private void OnConfigLoaded(AnimationProxyInfo config)
    {
        if (this == null)
        {
            return;
        }
        if (config != null && config.mAnimations != null)
        {
            for (int i = 0; i < config.mAnimations.Length; i++)
            {
                AnimationInfo info = config.mAnimations[i];
                if (info != null && !string.IsNullOrEmpty(info.strName))
                {
                    mInfos[info.strName] = info;
                }
            }
        }
        mbConfigLoaded = true;

        if (mWaitPlay != null)
        {
            LoadAnimationClip(mWaitPlay.strName);
        }
        if (!string.IsNullOrEmpty(mstrMainClipWait))
        {
            LoadAnimationClip(mstrMainClipWait);
        }
        CheckMainClip();

        OnAnimationConfigLoaded callback = mOnConfigLoaded;
        mOnConfigLoaded = null;
        if (callback != null)
        {
            callback(this);
        }
    }

    private void CheckMainClip()
    {
        if (mOnMainClipLoaded == null)
        {
            return;
        }
        bool ready = string.IsNullOrEmpty(mstrMainClipWait)
            ? mbConfigLoaded
            : mAnimation != null && mAnimation.GetClip(mstrMainClipWait) != null;
        if (!ready)
        {
            return;
        }
        OnAnimationConfigLoaded callback = mOnMainClipLoaded;
        mOnMainClipLoaded = null;
        callback(this);
    }

    private static void Load(string strPath, AssetCallBack callback)
    {
        if (monLoadAsset != null)
        {
            monLoadAsset(strPath, callback);
        }
        else
        {
            VarStore store = VarStore.CreateVarStore();
            store.PushParams(Resources.Load(strPath));
            callback(store);
        }
    }
}

// Stand-in for NGUI's UISpriteAnimation: plays the sprites of its UISprite's atlas whose names start
// with namePrefix (in name order) as frames, framesPerSecond a second, over the frames of the game
// loop; without an atlas (no art) the sprite's own sprite is its one frame. A pass that does not
// loop ends on its last frame and calls the game's m_callBack.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] int mFPS = 30;
    [SerializeField] string mPrefix = "";
    [SerializeField] bool mLoop = true;

    /// <summary>Size the sprite to each frame.</summary>
    public bool perfect = false;

    /// <summary>Called when the animation ends.</summary>
    public System.Action m_callBack;

    UISprite mSprite;
    readonly List<string> mFrames = new List<string>();
    float mDelta;
    int mIndex;
    bool mActive = true;
    int mLoopsLeft = -1;

    public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }

    public string namePrefix
    {
        get { return mPrefix; }
        set
        {
            if (mPrefix == value) return;
            mPrefix = value ?? "";
            RebuildFrames();
        }
    }

    /// <summary>Start again after the last frame.</summary>
    public bool loop { get { return mLoop; } set { mLoop = value; } }

    void Start() { RebuildFrames(); }

    void RebuildFrames()
    {
        mFrames.Clear();
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        if (mSprite != null && mSprite.atlas == null) mFrames.Add(mSprite.spriteName);
        if (mSprite == null || mSprite.atlas == null) return;
        foreach (UIAtlas.UISpriteData sd in mSprite.atlas.spriteList)
            if (sd != null && sd.name.StartsWith(mPrefix, System.StringComparison.Ordinal)) mFrames.Add(sd.name);
        mFrames.Sort(string.CompareOrdinal);
        if (mIndex >= mFrames.Count) mIndex = 0;
        ShowFrame();
    }

    void ShowFrame()
    {
        if (mSprite == null || mIndex >= mFrames.Count) return;
        mSprite.spriteName = mFrames[mIndex];
        if (perfect) mSprite.MakePixelPerfect();
    }

    void Update()
    {
        if (!mActive || mFPS <= 0) return;
        bool ends = mLoopsLeft > 0 || (mLoopsLeft < 0 && !mLoop);
        if (mFrames.Count == 0)
        {
            if (ends) Finish();
            return;
        }
        mDelta += Time.deltaTime;
        float rate = 1f / mFPS;
        while (mDelta >= rate)
        {
            mDelta -= rate;
            if (++mIndex >= mFrames.Count)
            {
                if (mLoopsLeft > 0) --mLoopsLeft;
                if (ends && mLoopsLeft <= 0)
                {
                    mIndex = mFrames.Count - 1;
                    Finish();
                    return;
                }
                mIndex = 0;
            }
            ShowFrame();
        }
    }

    void Finish()
    {
        mActive = false;
        if (m_callBack != null) m_callBack();
    }

    /// <summary>Plays from the first frame again, looping as loop says.</summary>
    public void Replay() { Restart(-1); }

    /// <summary>Plays from the first frame again, looping as loop says.</summary>
    public void Reset() { Restart(-1); }

    /// <summary>Plays from the first frame again, `loops` passes (0 or less: as loop says).</summary>
    public void Reset(int loops) { Restart(loops > 0 ? loops : -1); }

    void Restart(int loops)
    {
        mLoopsLeft = loops;
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        if (mFrames.Count == 0) RebuildFrames();
        ShowFrame();
    }
}

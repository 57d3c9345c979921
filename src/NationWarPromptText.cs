/*
 * Shows one colored banner message at a time, taken from a prefab pool seeded with the hidden
 * nationWarObj template. AddNationWar returns any current banner to the pool, pops a new one at
 * local y -200 and sets its text and color. It sizes the backing sprite a frame later and starts a
 * timed effect. That effect is a 0.3 s scale-up, then after 0.4 s a ping-pong alpha between 0.3
 * and 1, then after 3 more seconds the banner returns to the pool. Named timers chain these steps.
 */
using UnityEngine;


public class NationWarPromptText : IView
{
    GameObject nationWarObj = null;

    GameObject mLabelwithBack = null;

    public NationWarPromptText()
        : base("NationWarPromptText")
    {
        uiFlag = (int)GUILevel.BOTTOM_WINDOW;
        isDefault = true;
        isSound = false;
        isGuideDefault = true;
    }


    public override void OnStart()
    {
        nationWarObj = GetChild("offest/nationWarObj");
        nationWarObj.SetActive(false);
        // The pool keyed by GoNationEffectGo is built from the template here and destroyed in
        // OnDestroy.
        PoolManager.CreatePrefabPools((int)GoPrefabPoolList.GoNationEffectGo, nationWarObj, true);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        PoolManager.DestoryPools((int)GoPrefabPoolList.GoNationEffectGo);

        nationWarObj = null;
        mLabelwithBack = null;
    }

    /// <summary>
    /// content 要显示的文字内容
    /// color   文字颜色
    /// </summary>
    public void AddNationWar(string content, Color color)
    {
        if (string.IsNullOrEmpty(content))
            return;

        // Only one banner is kept; one still on screen goes back to the pool before another is
        // popped.
        if (mLabelwithBack != null)
        {
            PoolManager.PushPrefab((int)GoPrefabPoolList.GoNationEffectGo, mLabelwithBack);
            mLabelwithBack = null;
        }

        mLabelwithBack = PoolManager.PopPrefab((int)GoPrefabPoolList.GoNationEffectGo);

        if (mLabelwithBack == null)
        {
            return;
        }

        mLabelwithBack.transform.parent = nationWarObj.transform.parent;

        Vector3 pos = Vector3.zero;
        pos.x = 0;
        pos.y = -200;
        pos.z = 0;
        mLabelwithBack.transform.localPosition = pos;

        // Scale starts at zero so PlayNationEffect grows the banner to full size.
        mLabelwithBack.transform.localScale = Vector3.zero;

        mLabelwithBack.SetActive(true);

        UILabel mLabel = mLabelwithBack.GetComponentInChildren<UILabel>();
        if (mLabel != null)
        {
            mLabel.color = color;
            mLabel.text = content;
        }

        UISprite mSprite = mLabelwithBack.GetComponentInChildren<UISprite>();
        if (mLabel != null && mSprite != null)
        {
            VarStore preStore = VarStore.CreateVarStore();
            preStore.PushParams(mSprite);
            preStore.PushParams(mLabel);
            // The label size is read one frame later, after it has had a frame to take the new
            // text.
            AsyncTrigger.CreateFrameTrigger(1, OnSetFrameWidth, preStore);
        }

        PlayNationEffect();
    }

    public void OnSetFrameWidth(VarStore args)
    {
        // The store is collected on every path, including a wrong parameter count.
        if (args == null || args.GetParamsCount() != 2)
        {
            if (args != null)
                args.Collect();
            return;
        }

        UISprite mSprite = args[0] as UISprite;
        UILabel mLabel = args[1] as UILabel;

        args.Collect();

        if (mSprite == null || mLabel == null)
            return;

        // Example: a 300x40 label gives a 350x50 backing sprite.
        mSprite.width = mLabel.width + 50;
        mSprite.height = mLabel.height + 10;
    }

    void PlayNationEffect()
    {
        if (mLabelwithBack == null)
            return;

        // Cancelling both pending steps stops an older banner's chain from fading or pooling the
        // new banner early.
        if (TimerManager.IsHaveTimer("NationEffectTweenScaleCallBack"))
            TimerManager.DestroyTimer("NationEffectTweenScaleCallBack");
        if (TimerManager.IsHaveTimer("NationWarPromptTextPlayNationEffect"))
            TimerManager.DestroyTimer("NationWarPromptTextPlayNationEffect");

        TweenerManager.Instance.BeginScale(mLabelwithBack, 0.3f, Vector3.one);

        TimerManager.AddTimer("NationEffectTweenScaleCallBack", 0.4f, NationEffectTweenScaleCallBack);
    }

    void NationEffectTweenScaleCallBack()
    {
        if (TimerManager.IsHaveTimer("NationWarPromptTextPlayNationEffect"))
            TimerManager.DestroyTimer("NationWarPromptTextPlayNationEffect");

        if (mLabelwithBack != null)
        {
            CTweenAlpha mAlpha = TweenerManager.Instance.BeginAlpha(mLabelwithBack, 0.8f, 1f);
            mAlpha.from = 0.3f;
            mAlpha.to = 1f;

            mAlpha.style = CTweener.Style.PingPong;
        }

        TimerManager.AddTimer("NationWarPromptTextPlayNationEffect", 3f, NationEffectDestroy);
    }

    void NationEffectDestroy()
    {
        if (mLabelwithBack == null)
            return;
        PoolManager.PushPrefab((int)GoPrefabPoolList.GoNationEffectGo, mLabelwithBack);
        // Clearing the reference keeps a later AddNationWar from pushing the same object into the
        // pool twice.
        mLabelwithBack = null;
    }
}

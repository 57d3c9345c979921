/*
 * Plays a task transition: a pair of edge sprites slides in while the main camera eases out to a
 * fixed offset and back. OnStart must run before OnShow, because it looks up the tweens and sets
 * the top and bottom tween endpoints. OnShow picks the sprite pair from the TaskLoadingVo, takes
 * over the first-person camera, and starts a repeating timer that drives the camera. When the
 * tracked tween finishes, the optional callback runs and the panel hides. OnHide gives camera
 * control back and destroys the timer by the panel name.
 */
using UnityEngine;

/// <summary>
/// 任务过渡加载面板
/// </summary>
public class TaskLoadingPanel : IView
{
    public const string Name = "TaskLoadingPanel";

    public enum TweenStyle
    {
        Horizontally,
        Vertically,
    }

    private const float DURATION = 5;
    /// <summary>
    /// Farthest camera offset, applied before rotating by the saved camera angle.
    /// </summary>
    Vector3 MAXDISTANCE = new Vector3(0, 0, -25);
    #region GameObject fields

    private UISprite mRight;
    private UISprite mLeft;
    private UISprite mBottom;
    private UISprite mTop;
    private TweenPosition mTweenRight;
    private TweenPosition mTweenLeft;
    private TweenPosition mTweenBottom;
    private TweenPosition mTweenTop;
    private TaskLoadingVo mLoadingVo;
    private Transform mCamera;
    private Vector3 mOriginalDis;
    private Vector3 mOriginalAngle;
    private Vector3 mTargetDis;
    private Vector3 mCurDistance;
    #endregion

    #region Init
    public TaskLoadingPanel()
        : base(Name)
    {
        isPop = true;
        isSound = false;
        isHideMainView = true;        
    }

    public override void OnStart()
    {
        mRight = GetChild<UISprite>("right");
        mLeft = GetChild<UISprite>("left");
        mBottom = GetChild<UISprite>("down");
        mTop = GetChild<UISprite>("top");

        // Visible UI height; the top and bottom sprites start half of it from the centre, at the
        // screen edges.
        float rViewHeight = ResolutionConstrain.Instance.height * UICamera.mainCamera.orthographicSize;
        float halfViewHeight = rViewHeight / 2;

        mTweenRight = mRight.gameObject.GetComponent<TweenPosition>();
        mTweenRight.duration = DURATION;

        mTweenLeft = mLeft.gameObject.GetComponent<TweenPosition>();
        mTweenLeft.duration = DURATION;


        mTweenBottom = mBottom.gameObject.GetComponent<TweenPosition>();
        mTweenBottom.duration = DURATION;
        Vector3 formVecB = Vector3.zero;
        Vector3 toVecB = Vector3.zero;
        formVecB.y = - halfViewHeight;
        // Bottom sprite rises by its height minus 2, e.g. halfViewHeight 360 and height 100 give
        // -360 to -262.
        toVecB.y = -halfViewHeight + mBottom.height - 2;
        mTweenBottom.from = formVecB;
        mTweenBottom.to = toVecB;
        
        mTweenTop = mTop.gameObject.GetComponent<TweenPosition>();
        mTweenTop.duration = DURATION;
        Vector3 formVecT = Vector3.zero;
        formVecT.y = halfViewHeight;
        mTweenTop.from = formVecT;
        Vector3 toVecT = Vector3.zero;
        // Mirror of the bottom tween: from +halfViewHeight down by the sprite height minus 2.
        toVecT.y = halfViewHeight - mTop.height + 2;
        mTweenTop.to = toVecT;
    }
    #endregion

    public override void OnShow(object arge)
    {
        base.OnShow();
        mLoadingVo = arge as TaskLoadingVo;
        // Only the right and bottom tweens report completion, one per style, since their partners
        // share the same DURATION.
        mTweenRight.onFinished.Add(new EventDelegate(OnComplete));
        mTweenBottom.onFinished.Add(new EventDelegate(OnComplete));
        SetTweenPostion(mLoadingVo.Style);

        mCamera = Camera.main.transform;
        FirstPersonCameraControl control = mCamera.GetComponent<FirstPersonCameraControl>();
        // Disabled so the timer can position the camera without the control fighting it.
        control.isEnabled = false;
        // The original offset becomes the return target once the camera reaches MAXDISTANCE.
        mOriginalDis = control.distanceSet;
        mOriginalAngle = control.angleSet;

        mCurDistance = mOriginalDis;
        mTargetDis = MAXDISTANCE;

        TimerManager.AddTimerRepeat(Name, 0, OnLoadingUpdate);
    }

    public override void OnHide()
    {
        base.OnHide();
        FirstPersonCameraControl control = mCamera.GetComponent<FirstPersonCameraControl>();
        control.isEnabled = true;
        TimerManager.DestroyTimer(Name);
    }

    public override void OnDestroy()
    {
        mRight = null;
        mLeft = null;
        mBottom = null;
        mTop = null;
        mTweenRight = null;
        mTweenLeft = null;
        mTweenBottom = null;
        mTweenTop = null;
        mLoadingVo = null;
        mCamera = null;
        base.OnDestroy();
    }

    public void SetTweenPostion(TweenStyle style)
    {
        switch(style)
        {
            case TweenStyle.Vertically:
                TweenVertically();
                break;
            case TweenStyle.Horizontally:
                TweenHorizontally();
                break;
            default:
                break;
        }
    }

    //摄像机拉远后再拉回
    private void OnLoadingUpdate()
    {
        // Moves 5% of the remaining gap per call, e.g. z -5 toward -25 gives -6. Within 0.1 of
        // MAXDISTANCE the target switches to the original offset, and it is never switched back.
        mCurDistance = Vector3.Lerp(mCurDistance, mTargetDis, 0.05f);
        if (Vector3.Distance(mCurDistance, MAXDISTANCE) < 0.1f)
        {
            mTargetDis = mOriginalDis;
        }
        Quaternion rotation = Quaternion.Euler(mOriginalAngle);
        Vector3 position = rotation*mCurDistance;
        // With no role there is no anchor, so the camera is left where it is.
        if (ObjectManager.mRole != null)
        {
            mCamera.position = ObjectManager.mRole.mVisualTrans.position + position;
            mCamera.rotation = rotation;
        }
    }


    #region Private Methods

    private void OnComplete()
    {
        if(mLoadingVo != null && mLoadingVo.CallFunction != null)
        {
            mLoadingVo.CallFunction();
        }

        // Cleared so this show's callback cannot run again.
        mLoadingVo = null;

        Hiding();
    }

    private void TweenVertically()
    {
        mBottom.gameObject.SetActive(true);
        mTop.gameObject.SetActive(true);
        mRight.gameObject.SetActive(false);
        mLeft.gameObject.SetActive(false);

        // Reset first so each show replays from the start position.
        mTweenBottom.ResetToBeginning();
        mTweenTop.ResetToBeginning();
        mTweenBottom.PlayForward();
        mTweenTop.PlayForward();
    }

    private void TweenHorizontally()
    {
        mRight.gameObject.SetActive(true);
        mLeft.gameObject.SetActive(true);
        mBottom.gameObject.SetActive(false);
        mTop.gameObject.SetActive(false);
        
        mTweenRight.ResetToBeginning();
        mTweenLeft.ResetToBeginning();
        mTweenRight.PlayForward();
        mTweenLeft.PlayForward();
    }
    #endregion
}

/// <summary>
/// Argument for OnShow: Style picks the sprite pair, and CallFunction, if set, runs when the
/// transition tween ends.
/// </summary>
public class TaskLoadingVo
{
    public TaskLoadingPanel.TweenStyle Style;
    public System.Action CallFunction;

    public TaskLoadingVo(TaskLoadingPanel.TweenStyle style, System.Action callFunction = null)
    {
        Style = style;
        CallFunction = callFunction;
    }
}

/*
 * Drives a tutorial overlay: a darkening mask with rectangular cut-outs, a pointing hand, an icon,
 * chat text, direction-tagged prompt boxes, an orbiting special hand and a new-function unlock
 * card. Most public methods follow one pattern: when cover is true they first call HideAllObject
 * and MaskInit, then show the mask and close button according to the mask flag, place one widget,
 * and hand control back through the callback. Some run the callback at once; others run it from a
 * named TimerManager timer, a tween or a type writer when that finishes. The mask's BoxCollider
 * and MeshCollider are switched as a pair, and each timer is stopped by the same string name it
 * was added with. The unlock card runs as a chain of delay timers that share bClick, bPlayEffect,
 * unLockCallBack and unLockPoint.
 */
using System;
using UnityEngine;

public class GuideViewPanel : IView
{
    #region Prefab属性
    private UILabel mContent;
    private GameObject mChat;
    private UISprite mHand;
    private UISprite mIcon;
    private UISprite mMask;

    private UISprite mMaskKuang1;
    private UISprite mMaskKuang2;

    /// <summary>
    /// Only one of these two colliders on the mask is meant to be enabled at a time: the box
    /// collider covers the whole mask, and the mesh collider takes a mesh that
    /// GuideTool.GenerateColliderMask builds from the cut-out rectangles.
    /// </summary>
    private BoxCollider bCol;
    private MeshCollider mCol;

    private UISprite closedBtn;
    private UISprite waitMask;
    #endregion

    /// <summary>
    /// Indexed by a GuideData.GuideDirection cast to int, so the array length must cover every
    /// direction value that ShowGuidePromptBox can receive.
    /// </summary>
    private GameObject[] guidePromptBox = new GameObject[6]; //six guide prompt boxes

    //New Function Unlock Guide
    private GameObject functionObj;
    private UILabel functionDesc;
    private UISprite functionIcon;
    private UISprite functionPrompt;
    private UISprite functionBack;

    private GameObject speHand; //Special Hand Guide

    /// <summary>
    /// Set to false when each unlock card starts, and set to true by the first click on the card's
    /// back sprite. It keeps FunctionGuideEnd from running twice, once from a click and once from
    /// the delay countdown.
    /// </summary>
    private bool bClick;
    /// <summary>
    /// Set to true by ShowNewFunctionUnLock and set back to false by OnGuideViewFunctionDescWait,
    /// one second after the description appears. While it is true, clicks on the card are ignored.
    /// </summary>
    private bool bPlayEffect;  //unnecessary while playing effect
    /// <summary>
    /// Stored by FunctionDescGuide and cleared after it is invoked, or by OnShow, OnHide or a new
    /// ShowNewFunctionUnLock, so a stale unlock callback cannot fire for a later guide.
    /// </summary>
    private Action unLockCallBack;
    private Vector3 unLockPoint;

    /// <summary>
    /// Seconds elapsed since the current animated mask started; OnGuideMaskTimer adds
    /// Time.deltaTime on each tick and finishes the animation once the total reaches one second.
    /// </summary>
    private float delay_timer;

    /// <summary>
    /// Index into the string array that ShowStaticChatContent is currently showing;
    /// OnShowStaticChatContent advances it on each mouse press.
    /// </summary>
    private int chatIndex;  //chat index

    public GuideViewPanel() : base("GuideViewPanel")
    {
        isDefault = true;
        isSound = false;
        mbHideDestroy = false;
    }

    #region implement base class abstract
    /// <summary>
    /// init，find the child controls of the prefab
    /// </summary>
    public override void OnStart()
    {
        uiFlag = 0x4;
        isGuideDefault = true;

        mContent = GetChild<UILabel>("chat/content");
        mChat = GetChild("chat");
        mHand = GetChild<UISprite>("hand");
        mIcon = GetChild<UISprite>("icon");
        mMask = GetChild<UISprite>("mask");

        waitMask = GetChild<UISprite>("waitMask");

        bCol = mMask.GetComponent<BoxCollider>();
        mCol = mMask.GetComponent<MeshCollider>();

        mMaskKuang1 = GetChild<UISprite>("maskKuang1");
        mMaskKuang2 = GetChild<UISprite>("maskKuang2");

        closedBtn = GetChild<UISprite>("closedBtn");

        // Each slot receives the child object whose name matches its direction, so
        // ShowGuidePromptBox can look a box up directly by its direction value.
        guidePromptBox[(int)GuideData.GuideDirection.LeftBotton] = GetChild("guideLeftBotton");
        guidePromptBox[(int)GuideData.GuideDirection.LeftTop] = GetChild("guideLeftTop");
        guidePromptBox[(int)GuideData.GuideDirection.RightBotton] = GetChild("guideRightBotton");
        guidePromptBox[(int)GuideData.GuideDirection.RightTop] = GetChild("guideRightTop");
        // Left and Right reuse the objects found for RightBotton and LeftTop, so showing either of
        // those directions activates and moves that shared box.
        guidePromptBox[(int)GuideData.GuideDirection.Left] = GetChild("guideRightBotton");
        guidePromptBox[(int)GuideData.GuideDirection.Right] = GetChild("guideLeftTop");

        functionObj = GetChild("Function");
        functionDesc = GetChild<UILabel>("Function/desc");
        functionIcon = GetChild<UISprite>("Function/icon");
        functionPrompt = GetChild<UISprite>("Function/prompt");
        functionBack = GetChild<UISprite>("Function/back");

        speHand = GetChild("HandSpeGuide");
    }

    public override void OnShow() 
    {
        base.OnShow();
        // Starts every showing from a blank overlay and drops any unlock callback left over from a
        // previous showing.
        HideAllObject();
        unLockCallBack = null;
    }

    public override void OnHide()
    {
        base.OnHide();
        unLockCallBack = null;
        // Stops the orbit started by ShowSpeHandRotate; the name must match the one used in
        // AddTimerRepeat.
        TimerManager.DestroyTimer("GuideViewPanel_SpeHandUpdate");
    }

    /// <summary>
    /// Click callback function event handler
    /// </summary>
    /// <param name="sender"></param>
    public override void OnClick(GameObject sender,object param)
    {
        // The close button asks GuideManager to skip the guide; the panel itself does not hide
        // anything here.
        if (sender == closedBtn.gameObject)
        {
            GuideManager.SendSkipGuide();
        }
        else if (sender == functionBack.gameObject)
        {
            //while playing effect,unnecessary guide
            if (bPlayEffect)
            {
                return;
            }

            // Both this path and the countdown in OnGuideViewFunctionUnLockDelay check bClick, so
            // whichever comes first ends the card and the other one does nothing.
            if (false == bClick)
            {
                bClick = true;
                FunctionGuideEnd();
            }
        }
    }

    #endregion

    #region private function

    /// <summary>
    /// hide some gameobject first
    /// </summary>
    private void HideAllObject()
    {
        if (waitMask != null) { waitMask.gameObject.SetActive(false); }
        if (mHand != null) { mHand.gameObject.SetActive(false); }
        if (mIcon != null) { mIcon.gameObject.SetActive(false); }
        if (mMask != null) { mMask.gameObject.SetActive(false); }
        if (mMaskKuang1 != null) { mMaskKuang1.gameObject.SetActive(false); }
        if (mMaskKuang2 != null) { mMaskKuang2.gameObject.SetActive(false); }
        if (mChat != null) { mChat.SetActive(false); }
        if (closedBtn != null) { closedBtn.gameObject.SetActive(false); }
        if (functionObj != null) { functionObj.SetActive(false); }
        if (speHand != null) { speHand.SetActive(false); }

        // Six matches the length of guidePromptBox; every slot is null-checked because a child may
        // not have been found in the prefab.
        for (int index = 0; index < 6; index++)
        {
            if (guidePromptBox[index] != null)
            {
                guidePromptBox[index].SetActive(false);
            }
        }
    }

    /// <summary>
    /// init mask
    /// </summary>
    /// <param name="result"></param>
    private void MaskInit(bool result)
    {
        // Resets the mask to a single cut-out with a zero rectangle, then enables the full-screen
        // box collider and disables the mesh collider, so input is blocked everywhere until a
        // caller installs a cut-out. The result flag only decides whether the mask is visible.
        if (mMask != null)
        {
            //mask default background
            mMask.MaskCount = 1;
            mMask.CustomValue1 = Vector4.zero;
            mMask.gameObject.SetActive(result);
        }

        if (bCol != null)
        {
            bCol.enabled = true;
        }

        if (mCol != null)
        {
            mCol.enabled = false;
        }

        if (waitMask != null)
        {
            waitMask.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// open wait view
    /// </summary>
    public void OpenMaskWaitView()
    {
        if (waitMask != null)
        {
            waitMask.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// close wait view
    /// </summary>
    public void CloseMaskWaitView()
    {
        if (waitMask != null)
        {
            waitMask.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// remove useless component
    /// </summary>
    /// <param name="go"></param>
    private void RemoveUselessComponent(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        // The loop keeps Transform, UISprite, UILabel and UITexture and destroys every other
        // component, such as a UISpriteAnimation or TypeWriterEffect added by an earlier call.
        // This lets the same widget be reused without leftover behaviour.
        Component[] parent = go.GetComponents<Component>();
        if (parent != null)
        {
            string parentName = go.name;
            for (int i = 0, length = parent.Length; i < length; ++i)
            {
                // The check compares text rather than types: Unity's Component.ToString returns
                // the object name followed by the type name in parentheses, so a match depends on
                // the component's type name appearing exactly in this form.
                if (parentName + " (" + "UnityEngine.Transform" + ")" == parent[i].ToString())
                {
                    continue;
                }
                else if (parentName + " (" + "UISprite" + ")" == parent[i].ToString())
                {
                    continue;
                }
                else if (parentName + " (" + "UILabel" + ")" == parent[i].ToString())
                {
                    continue;
                }
                else if (parentName + " (" + "UITexture" + ")" == parent[i].ToString())
                {
                    continue;
                }
                // Object.Destroy takes effect at the end of the frame, so a component destroyed
                // here can still be found with GetComponent later in the same frame.
                UnityEngine.Object.Destroy(parent[i]);
            }
        }
    }

    #region mask api
    /// <summary>
    /// interception,Just showing mask
    /// </summary>
    /// <param name="cover"></param>
    /// <param name="callback"></param>
    public void SetMask(bool cover, Action callback, bool @dynamic, params Vector4[] args)
    {
        if (args == null || this.mMask == null)
        {
            return;
        }

        // Only one or two rectangles are supported; any other count returns without showing
        // anything and without invoking the callback. Each Vector4 holds x, y, width and height.
        if ((args.Length == 1) || (args.Length == 2))
        {
            //close other view
            if (cover)
            {
                HideAllObject();
                MaskInit(true);
            }

            this.mMask.gameObject.SetActive(true);
            // The close button is shown no matter what cover is, so the player can skip while a
            // cut-out is displayed.
            this.closedBtn.gameObject.SetActive(true);
            this.mMask.MaskCount = args.Length;

            //collider switch
            if (bCol != null)
            {
                // A cut-out mask passes input through its hole: the full box collider is turned
                // off and the mesh collider, which later receives a mesh built from the
                // rectangles, is turned on.
                bCol.enabled = false;
            }

            if (mCol != null)
            {
                mCol.enabled = true;
            }

            // With two rectangles, both cut-outs are applied at once, with no animation, and the
            // callback runs straight away.
            if (2 == args.Length)
            {
                //mask range recycle perspective
                this.mMask.CustomValue1 = args[0];
                this.mMask.CustomValue2 = args[1];
                // The collider mesh is rebuilt from the same two rectangles that the mask draws,
                // so clicks land only where the mask is open.
                this.mCol.sharedMesh = GuideTool.GenerateColliderMask(mMask,
                GuideTool.Rect3D.Vector4ToRect3D(this.mMask.CustomValue1),
                GuideTool.Rect3D.Vector4ToRect3D(this.mMask.CustomValue2));

                if (callback != null)
                {
                    callback();
                }
            }
            else if (@dynamic)
            {
                //set an initial value
                Camera cam = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
                // The highlight frame starts the size of the screen as ResolutionConstrain reports
                // it, scaled by the UI camera's orthographic size, and centred on the origin.
                int width = Convert.ToInt32(ResolutionConstrain.Instance.width * cam.orthographicSize);
                int height = Convert.ToInt32(ResolutionConstrain.Instance.height * cam.orthographicSize);

                mMaskKuang1.gameObject.SetActive(true);
                mMaskKuang1.transform.localPosition = Vector2.zero;

                //set inital value
                this.mMaskKuang1.width = width;
                this.mMaskKuang1.height = height;
                // The opening is given as corner plus size: for a 1280×720 start it becomes (-640,
                // -360, 1280, 720), so the cut-out first spans the whole screen.
                mMask.CustomValue1 = new Vector4(-width * 0.5f, -height * 0.5f, width, height);

                if (bCol != null)
                {
                    // The box collider is turned back on for the length of the animation, so
                    // clicks are blocked while the frame shrinks; OnGuideMaskTimer turns it off
                    // again at the end.
                    bCol.enabled = true;
                }

                Vector3 pos = Vector3.zero;
                // The frame's position is its centre, so half the size is added to the corner. For
                // args[0] = (100, 50, 200, 80) the frame moves to (200, 90), while its width and
                // height tween to 215 and 95 over 0.8 s.
                pos.x = args[0].x + args[0].z * 0.5f;
                pos.y = args[0].y + args[0].w * 0.5f;

                // move Outside part plate
                TweenerManager.Instance.BeginPosition(this.mMaskKuang1.gameObject, 0.8f, pos, string.Empty, 0);
                // scale size
                TweenerManager.Instance.BeginHeight(this.mMaskKuang1.gameObject, 0.8f, (int)args[0].w + 15, string.Empty, 0);
                TweenerManager.Instance.BeginWidth(this.mMaskKuang1.gameObject, 0.8f, (int)args[0].z + 15, string.Empty, 0);

                // The timer is passed the callback and the target rectangle in that order, which
                // matches how OnGuideMaskTimer reads args[0] and args[1].
                delay_timer = 0;
                TimerManager.AddTimerRepeat("GuideMask", 0, OnGuideMaskTimer, callback, args[0]);
            }
            else
            {
                //interface-like part plate
                this.mMask.CustomValue1 = args[0];

                if (mCol != null)
                {
                    mCol.sharedMesh = GuideTool.GenerateColliderMask(mMask, GuideTool.Rect3D.Vector4ToRect3D(this.mMask.CustomValue1));
                }

                if (callback != null)
                {
                    callback();
                }
            }
        }
    }

    /// <summary>
    /// dynamic adjust outside-part plate size
    /// </summary>
    /// <param name="args"></param>
    private void OnGuideMaskTimer(params object[] args)
    {
        if (this.mMask == null)
        {
            return;
        }

        // Takes the callback and the final rectangle from the AddTimerRepeat arguments of SetMask.
        Action callback = args[0] as Action;

        Vector4 args_0 = (Vector4)args[1];

        //keep updating
        Vector4 kuangValue = Vector4.zero;
        // Turns the frame's centre and size back into a corner-and-size opening that sits inside
        // the 15-unit border. At the end of the example tween, x = 200 − (215 − 15) × 0.5 = 100
        // and y = 90 − (95 − 15) × 0.5 = 50, which equal the requested corner.
        kuangValue.x = mMaskKuang1.transform.localPosition.x - (mMaskKuang1.width - 15) * 0.5f;
        kuangValue.y = mMaskKuang1.transform.localPosition.y - (mMaskKuang1.height - 15) * 0.5f;
        // The width and height used here are the frame size minus 10, so during the tween the
        // opening is a little larger than the requested rectangle. At one second the opening snaps
        // to the exact rectangle.
        kuangValue.z = mMaskKuang1.width - 10;
        kuangValue.w = mMaskKuang1.height - 10;
        mMask.CustomValue1 = kuangValue;

        // The one-second limit is longer than the 0.8 s tweens, so the frame has stopped moving
        // before the final rectangle is applied.
        delay_timer += Time.deltaTime;

        //guide ending
        if (delay_timer >= 1f)
        {
            //init
            mMask.CustomValue1 = args_0;

            //collider switch
            if (bCol != null)
            {
                // From this point the cut-out behaves like the static case: clicks pass through
                // the hole, using a mesh built from the final rectangle.
                bCol.enabled = false;
            }

            if (mCol != null)
            {
                mCol.enabled = true;
                mCol.sharedMesh = GuideTool.GenerateColliderMask(mMask, GuideTool.Rect3D.Vector4ToRect3D(mMask.CustomValue1));
            }

            // The callback runs after the collider switch and after the timer is destroyed, so a
            // callback that starts a new dynamic mask keeps its own colliders and timer.
            TimerManager.DestroyTimer("GuideMask");

            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// the mask boxs size
    /// </summary>
    /// <param name="args"></param>
    public void SetMaskBox(bool cover, bool mask, Action callback, params Vector4[] args)
    {
        if (args == null || this.mMask == null)
        {
            return;
        }

        // Only draws outline frames around one or two rectangles; it does not change the mask's
        // cut-out values or colliders. As in SetMask, any other rectangle count returns without
        // invoking the callback.
        if ((args.Length == 1) || (args.Length == 2))
        {
            //close other view
            if (cover)
            {
                HideAllObject();
                MaskInit(mask);
            }

            // Unlike SetMask, the close button follows the mask flag here rather than always being
            // shown.
            this.mMask.gameObject.SetActive(mask);
            if (closedBtn != null)
            {
                this.closedBtn.gameObject.SetActive(mask);
            }

            // Here the frame is placed directly at (x, y) and is 15 units larger than the
            // rectangle. For (100, 50, 200, 80) the frame is 215×95 at (100, 50), without the
            // half-size offset that the animated SetMask path adds.
            if (1 == args.Length && this.mMaskKuang1 != null)
            {
                this.mMaskKuang1.gameObject.SetActive(true);
                Vector2 pos = Vector2.zero;
                pos.x = args[0].x;
                pos.y = args[0].y;
                this.mMaskKuang1.transform.localPosition = pos;

                this.mMaskKuang1.width = (int)args[0].z + 15;
                this.mMaskKuang1.height = (int)args[0].w + 15;
            }
            else
            {
                Vector2 pos = Vector2.zero;

                if (this.mMaskKuang1 != null)
                {
                    this.mMaskKuang1.gameObject.SetActive(true);

                    pos.x = args[0].x;
                    pos.y = args[0].y;
                    this.mMaskKuang1.transform.localPosition = pos;

                    this.mMaskKuang1.width = (int)args[0].z + 15;
                    this.mMaskKuang1.height = (int)args[0].w + 15;
                }

                // With two rectangles, the second frame is positioned and sized from args[1] in
                // the same way as the first.
                if (this.mMaskKuang2 != null)
                {
                    this.mMaskKuang2.gameObject.SetActive(true);

                    pos.x = args[1].x;
                    pos.y = args[1].y;
                    this.mMaskKuang2.transform.localPosition = pos;

                    this.mMaskKuang2.width = (int)args[1].z + 15;
                    this.mMaskKuang2.height = (int)args[1].w + 15;
                }
            }

            if (callback != null)
            {
                callback();
            }
        }
    }
    #endregion

    #region hand callback
    /// <summary>
    /// if callback is null, loop
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="duration"></param>
    /// <param name="callback"></param>
    private void MoveHand(Vector3 start, Vector3 end, float duration, CTweener.Style style, EventDelegate.Callback callback)
    {
        // Restarts a position tween on the hand from start to end. A callback is attached only for
        // a Once tween; with Loop the callback argument is ignored.
        CTweenPosition tweenPos = TweenerManager.Instance.BeginPosition(this.mHand.gameObject, duration, end, string.Empty, 0);
        tweenPos.from = start;
        tweenPos.to = end;
        tweenPos.style = style;
        if ((style == CTweener.Style.Once) && callback != null)
        {
            tweenPos.callback = callback;
        }
    }

    #endregion

    #region Hand api
    /// <summary>
    /// hand static
    /// </summary>
    /// <param name="cover"></param>
    /// <param name="mask"></param>
    /// <param name="spriteName"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    public void HandStatic(bool cover, bool mask, string spriteName, Vector3 point, Action callback)
    {
        //close other view
        if (cover)
        {
            HideAllObject();
            MaskInit(mask);
        }

        // The hand methods use mMask, closedBtn and mHand without null checks, so they require
        // OnStart to have run and OnDestroy not to have.
        this.mMask.gameObject.SetActive(mask);
        this.closedBtn.gameObject.SetActive(mask);
        this.mHand.MakePixelPerfect();
        this.mHand.spriteName = spriteName;
        this.mHand.transform.localPosition = point;
        this.mHand.gameObject.SetActive(true);

        // Strips any animation left by HandSingleDynamic or HandDynamicThreePhaseAndMove, so the
        // static sprite set above stays on screen.
        RemoveUselessComponent(this.mHand.gameObject);

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// hand single frame animation
    /// </summary>
    /// <param name="cover"></param>
    /// <param name="mask"></param>
    /// <param name="spriteName"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    public void HandSingleDynamic(bool cover, bool mask, string spriteName, Vector3 point, Action callback)
    {
        if (cover)
        {
            HideAllObject();
            MaskInit(mask);
        }

        this.mMask.gameObject.SetActive(mask);
        this.closedBtn.gameObject.SetActive(mask);
        this.mHand.transform.localPosition = point;
        this.mHand.gameObject.SetActive(true);

        RemoveUselessComponent(this.mHand.gameObject);

        // The fresh animation plays sprites whose names start with spriteName, at 10 frames per
        // second and in a loop, until a later call strips the component.
        UISpriteAnimation spriteAnim = this.mHand.gameObject.AddComponent<UISpriteAnimation>();
        spriteAnim.namePrefix = spriteName;
        spriteAnim.framesPerSecond = 10;
        spriteAnim.loop = true;

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// hand twice clothes, while moving
    /// </summary>
    /// <param name="cover"></param>
    /// <param name="mask"></param>
    /// <param name="name1"></param>
    /// <param name="name2"></param>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="callback"></param>
    public void HandDynamicThreePhaseAndMove(bool cover, bool mask, string name1, string name2,
    Vector3 start, Vector3 end, Action callback)
    {
        if (cover)
        {
            HideAllObject();
            MaskInit(mask);
        }

        this.mMask.gameObject.SetActive(mask);
        this.closedBtn.gameObject.SetActive(mask);

        // selfIndex is captured by the closure and counts finished playbacks, which lets the same
        // handler alternate between the two phases of the cycle.
        int selfIndex = 0;
        this.mHand.gameObject.SetActive(true);
        RemoveUselessComponent(this.mHand.gameObject);
        UISpriteAnimation sAnimation = this.mHand.gameObject.AddComponent<UISpriteAnimation>();
        sAnimation.namePrefix = name1;
        sAnimation.framesPerSecond = 10;
        sAnimation.loop = false;
        // The animation plays once, and this handler runs each time it finishes. An odd count
        // slides the hand from start to end in 0.5 s and then plays name2 there. An even count
        // puts the hand back at start and plays name1 again, so the cycle continues indefinitely.
        sAnimation.m_callBack = () =>
        {
            ++selfIndex;

            //chu shou clothes opened
            if (selfIndex % 2 == 0)
            {
                this.mHand.transform.localPosition = start;
                sAnimation.namePrefix = name1;
                sAnimation.Reset(1);
            }
            else
            {
                // open the nest to play both motion
                MoveHand(start, end, 0.5f, CTweener.Style.Once, () =>
                {
                    sAnimation.namePrefix = name2;
                    sAnimation.Reset(1);
                });
            }

        };

        // The hand is placed at start before the first name1 playback; the caller's callback runs
        // now, not when an animation cycle ends.
        this.mHand.transform.localPosition = start;

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// hand static, while moving
    /// </summary>
    /// <param name="cover"></param>
    /// <param name="mask"></param>
    /// <param name="spriteName"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    public void MoveHandStatic(bool cover, bool mask, string spriteName, Vector3 start, Vector3 end, Action callback)
    {
        // HandStatic runs the callback before the looping tween is created, so a callback that
        // moves the hand is overridden by the loop between start and end.
        HandStatic(cover, mask, spriteName, start, callback);
        MoveHand(start, end, 0.5f, CTweener.Style.Loop, null);
    }

    /// <summary>
    /// hand single clothes, while moving
    /// </summary>
    /// <param name="cover"></param>
    /// <param name="mask"></param>
    /// <param name="spriteName"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    public void MoveHandSingleDynamic(bool cover, bool mask, string spriteName, Vector3 start, Vector3 end, Action callback)
    {
        HandSingleDynamic(cover, mask, spriteName, start, callback);
        MoveHand(start, end, 0.5f, CTweener.Style.Loop, null);
    }
    #endregion

    #region Chat API
    /// <summary>
    /// chat dynamic
    /// </summary>
    /// <param name="str"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    public void ShowDynamicChatContent(bool cover, bool mask, string[] str, Vector3 point, Action callback)
    {
        if (cover)
        {
            HideAllObject();
            MaskInit(mask);
        }

        this.mMask.gameObject.SetActive(mask);
        this.closedBtn.gameObject.SetActive(mask);
        // Unlike ShowStaticChatContent, this method never moves the chat box, so it stays wherever
        // it was last placed.
        this.mChat.gameObject.SetActive(true);
        // Any earlier type writer is removed with the other components, so a fresh one is added
        // on each call.
        RemoveUselessComponent(this.mContent.gameObject);

        // Because the component removed a line earlier is only destroyed at the end of the frame,
        // GetComponent can still return the old type writer. Disabling it stops it from typing
        // into the label alongside the new one.
        TypeWriterEffect typeWriter = mContent.GetComponent<TypeWriterEffect>();
        if (typeWriter != null)
        {
            typeWriter.enabled = false;
        }
        // The type writer shows 60 characters per second.
        typeWriter = mContent.gameObject.AddComponent<TypeWriterEffect>();

        //character output speed
        typeWriter.charsPerSecond = 60;

        // When the type writer finishes all of the strings, it hides the chat box and then runs
        // the caller's callback.
        typeWriter.Init(str, () =>
        {
            mChat.gameObject.SetActive(false);

            if (callback != null)
            {
                callback();
            }
        }, true);
    }

    /// <summary>
    /// chat static
    /// </summary>
    /// <param name="str"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    public void ShowStaticChatContent(bool cover, bool mask, string[] str, Vector3 point, Action callback)
    {
        if (cover)
        {
            HideAllObject();
            MaskInit(mask);
        }

        this.mMask.gameObject.SetActive(mask);

        this.closedBtn.gameObject.SetActive(mask);

        this.mChat.transform.localPosition = point;
        if (this.mChat != null)
        {
            this.mChat.gameObject.SetActive(true);
        }
        RemoveUselessComponent(this.mContent.gameObject);

        // str needs at least one entry, because index 0 is shown before any length check. Each
        // later page is passed through UILabel.ForceBR before it is displayed.
        this.chatIndex = 0;
        this.mContent.text = UILabel.ForceBR(str[this.chatIndex]);

        // Polls for input on each tick rather than using OnClick, so a press anywhere advances the
        // pages, even on the mask.
        TimerManager.AddTimerRepeat("ShowStaticChatContent", 0, OnShowStaticChatContent, str, callback);
    }
    
    private void OnShowStaticChatContent (params object[] args)
    {
        string[] str = args[0] as string[];
        Action callback = args[1] as Action;

        // With three strings: page 0 is shown first, the first press shows page 1, the second
        // shows page 2, and the third press moves chatIndex to 3, which runs the callback and
        // hides the chat.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            ++chatIndex;
            if (chatIndex >= str.Length)
            {
                if (callback != null)
                {
                    callback();
                }
                // Here the callback runs before the timer is destroyed and the chat is hidden,
                // which is the reverse of the order used in OnGuideMaskTimer.
                TimerManager.DestroyTimer("ShowStaticChatContent");

                if (mChat != null)
                {
                    mChat.gameObject.SetActive(false);
                }
            }
            else
            {
                if (mContent != null)
                {
                    mContent.text = UILabel.ForceBR(str[chatIndex]);
                }
            }
        }
    }

    #endregion

    #region icon API
    /// <summary>
    /// icon static
    /// </summary>
    /// <param name="spriteName"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    public void ShowStaticIconPrompt(bool cover, bool mask, string spriteName, Vector3 point, Action callback)
    {
        if (cover)
        {
            HideAllObject();
            MaskInit(mask);
        }

        this.mMask.gameObject.SetActive(mask);
        this.closedBtn.gameObject.SetActive(mask);

        RemoveUselessComponent(this.mIcon.gameObject);
        mIcon.alpha = 1;
        this.mIcon.spriteName = spriteName;
        this.mIcon.MakePixelPerfect();
        this.mIcon.transform.localPosition = point;
        this.mIcon.gameObject.SetActive(true);

        // The callback is passed through the counting timer, which calls OnShowStaticIconPrompt
        // with a count; the callback runs once that count reaches zero or below.
        TimerManager.AddTimerCount("ShowStaticIconPrompt", 3f, OnShowStaticIconPrompt, callback);
	}

    private void OnShowStaticIconPrompt(int iCount, params object[] args)
    {
        Action callback = args[0] as Action;

        if (iCount <= 0)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// icon static, while moving
    /// </summary>
    /// <param name="spriteName"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    public void ShowStaticIconMovePrompt(bool cover, bool mask, string spriteName, Vector3 start, Vector3 end, EventDelegate.Callback callback)
    {
        // The movement starts only after the static prompt's countdown has finished. The icon then
        // moves from start to end over one second while its alpha fades from 1 to 0.3.
        this.ShowStaticIconPrompt(cover, mask, spriteName, start, () =>
        {
            CTweenPosition tweenPos = TweenerManager.Instance.BeginPosition(this.mIcon.gameObject, 1.0f, end, string.Empty, 0);
            tweenPos.from = start;
            tweenPos.to = end;
            tweenPos.style = CTweener.Style.Once;
            // The caller's callback is attached to the movement tween, so it runs when the icon
            // arrives rather than when the countdown ends.
            tweenPos.callback = callback;

            CTweenAlpha tweenAlpha = TweenerManager.Instance.BeginAlpha(this.mIcon.gameObject, 1.0f, 0.3f, string.Empty, 0);
            tweenAlpha.from = 1f;
            tweenAlpha.to = 0.3f;
            tweenAlpha.style = CTweener.Style.Once;
        });
    }

    /// <summary>
    /// icon animation
    /// </summary>
    /// <param name="spriteName"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    public void ShowDynamicIcon(bool cover, bool mask, string spriteName, Vector3 point, Action callback)
    {
        if (cover)
        {
            HideAllObject();
            MaskInit(mask);
        }

        this.mMask.gameObject.SetActive(mask);
        this.closedBtn.gameObject.SetActive(mask);

        RemoveUselessComponent(this.mIcon.gameObject);
        mIcon.alpha = 1;
        this.mIcon.MakePixelPerfect();
        this.mIcon.transform.localPosition = point;
        this.mIcon.gameObject.SetActive(true);

        // Unlike ShowStaticIconPrompt, the icon's sprite is never set directly: the looping
        // animation chooses frames by the spriteName prefix at 10 per second, and the callback
        // runs at once.
        UISpriteAnimation spriteAnim = this.mIcon.gameObject.AddComponent<UISpriteAnimation>();
        spriteAnim.namePrefix = spriteName;
        spriteAnim.framesPerSecond = 10;
        spriteAnim.loop = true;

        if (callback != null)
        {
            callback();
        }
    }
    #endregion

    #region special hand api
    /// <summary>
    /// special hand api
    /// </summary>
    /// <param name="cover"></param>
    /// <param name="mask"></param>
    /// <param name="target"></param>
    /// <param name="radius"></param>
    /// <param name="speed"></param>
    /// <param name="callback"></param>
    public void ShowSpeHandRotate(bool cover, bool mask, Vector3 target, float radius, float speed, Action callback)
    {
        if (cover)
        {
            HideAllObject();
            MaskInit(mask);
        }

        mMask.gameObject.SetActive(mask);
        closedBtn.gameObject.SetActive(mask);

        if (speHand != null)
        {
            //center of bullseye
            speHand.transform.position = target;
            //radius
            Vector3 pos = Vector3.zero;
            // The hand is moved to the world-space target first and then shifted by radius along
            // its local x axis, so the orbit starts to the right of the target.
            pos.x = speHand.transform.localPosition.x + radius;
            pos.y = speHand.transform.localPosition.y;
            pos.z = speHand.transform.localPosition.z;
            speHand.transform.localPosition = pos;

            speHand.SetActive(true);

            // The timer arguments are radius, speed, target and callback in that order, which
            // matches the indices read in SpeHandUpdate. OnHide stops this timer by its name.
            TimerManager.AddTimerRepeat("GuideViewPanel_SpeHandUpdate", 0, SpeHandUpdate, radius, speed, target, callback);
        }
        // The callback runs straight away, while the orbit continues; the timer's own callback
        // path is reached only if speHand becomes null.
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// rotate continuously
    /// </summary>
    /// <param name="args"></param>
    private void SpeHandUpdate(params object[] args)
    {
        float speed = (float)args[1];
        Vector3 target = (Vector3)args[2];
        Action callback = args[3] as Action;

        if (speHand != null)
        {
            // RotateAround takes the angle in degrees, so speed is in degrees per second about the
            // axis through target, scaled by Time.deltaTime for each tick.
            speHand.transform.RotateAround(target, Vector3.back, speed * Time.deltaTime);
            // Resetting the local rotation after each step moves the hand around the circle
            // without letting it turn, so the sprite stays upright.
            speHand.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            // speHand becomes null only after OnDestroy, so this branch ends the orbit and reports
            // completion to the caller.
            TimerManager.DestroyTimer("GuideViewPanel_SpeHandUpdate");

            if (callback != null)
            {
                callback();
            }

        }
    }
    #endregion


    #region guide prompt box api
    /// <summary>
    /// guidePromptBox
    /// </summary>
    /// <param name="point"></param>
    /// <param name="content"></param>
    /// <param name="direction"></param>
    /// <param name="callback"></param>
    public void ShowGuidePromptBox(bool cover, bool mask, string content, GuideData.GuideDirection dir, Vector3 point, Action callback)
    {
        if (cover)
        {
            HideAllObject();
            MaskInit(mask);
        }

        this.mMask.gameObject.SetActive(mask);

        this.closedBtn.gameObject.SetActive(mask);

        // dir indexes guidePromptBox directly; a value of six or more would fall outside the
        // array.
        GameObject go = guidePromptBox[(int)dir];
        if (go != null)
        {
            go.SetActive(true);
            go.transform.localPosition = point;

            // The box is expected to have children named "content" (a label) and "box" (a sprite);
            // the sprite is resized only if the label is found.
            UILabel temp = go.transform.FindChild("content").GetComponent<UILabel>();
            if (temp != null)
            {
                temp.text = content;

                UISprite sprite = go.transform.FindChild("box").GetComponent<UISprite>();
                if (sprite != null)
                {
                    VarStore res = VarStore.CreateVarStore();
                    res.PushParams(sprite);
                    res.PushParams(temp);
                    // The resize waits one frame, so the label can lay out its new text before its
                    // width is read.
                    AsyncTrigger.CreateFrameTrigger(1, OnSetSpriteWidth, res);
                }
            }
        }

        if (callback != null)
        {
            callback();
        }
    }

    public void OnSetSpriteWidth(VarStore args)
    {
        UISprite sprite = args[0] as UISprite;
        UILabel temp = args[1] as UILabel;
        args.Collect();

        if (sprite == null || temp == null)
        {
            return;
        }

        // The box is made 40 units wider than the label: a 200-wide label gives a 240-wide box.
        sprite.width = temp.width + 40;
    }
    #endregion    
    #region new function unlock


    /// <summary>
    /// new function unlock
    /// </summary>
    /// <param name="desc"></param>
    /// <param name="icon"></param>
    /// <param name="delay"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    public void ShowNewFunctionUnLock(string desc, string icon, float delay, Vector3 point, Action callback)
    {
        // Each unlock card starts from a hidden overlay and drops any earlier unlock callback. If
        // a required part is missing, the caller's callback runs at once and the sequence stops.
        HideAllObject();
        unLockCallBack = null;

        if (functionObj == null)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        functionPrompt.alpha = 1;  //because get reused in code, need to resume transparency
        functionObj.SetActive(true);

        if (functionPrompt == null)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        functionPrompt.gameObject.SetActive(false);

        if (functionIcon == null)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        // The icon starts invisible and is placed 60 units up; FunctionIconGuide later fades it
        // in, and FunctionGuideEnd moves it from there to the unlock point.
        functionIcon.alpha = 0;
        functionIcon.spriteName = icon;
        functionIcon.MakePixelPerfect();
        Vector3 temp = Vector3.zero;
        temp.y = 60;
        functionIcon.transform.localPosition = temp;
        functionIcon.gameObject.SetActive(false);

        if (functionDesc == null)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        // The description is faded to 0 by FunctionGuideEnd, so its alpha is restored before a new
        // card is shown.
        functionDesc.alpha = 1;
        functionDesc.text = UILabel.ForceBR(desc);
        functionDesc.gameObject.SetActive(false);

        //whether or not the effects are being played
        bPlayEffect = true;

        bClick = false;

        // Sequence from here: the prompt scales in over 0.5 s; then the icon fades in over 0.5 s;
        // then the description appears and, one second later, clicks are accepted, about two
        // seconds after the start.
        FunctionPromptGuide(delay, point, callback);
    }

    /// <summary>
    /// function icon ianimation
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    private void FunctionPromptGuide(float delay, Vector3 point, Action callback)
    {
        if (functionPrompt == null)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        functionPrompt.gameObject.SetActive(true);

        Vector3 target = Vector3.zero;
        target.x = 1.5f;
        target.y = 1.5f;
        target.z = 1.5f;

        // The prompt scales from zero to 1.5 on every axis over 0.5 s, with ease-in-out.
        CTweenScale scaleTo = TweenerManager.Instance.BeginScale(functionPrompt.gameObject, 0.5f, target, string.Empty, 0);
        scaleTo.from = Vector3.zero;
        target.x = 1.5f;
        target.y = 1.5f;
        target.z = 1.5f;
        scaleTo.to = target;
        scaleTo.method = CTweener.Method.EaseInOut;

        // The delay timer passes delay, point and callback in the order that
        // OnGuideViewFunctionIconGuide unpacks them.
        TimerManager.AddDelayTimer("GuideViewFunctionIconGuide", 0.5f, OnGuideViewFunctionIconGuide, delay, point, callback);

    }

    private void OnGuideViewFunctionIconGuide(params object[] args)
    {
        float delay = (float)args[0];
        Vector3 point = (Vector3)args[1];
        Action callback = args[2] as Action;

        FunctionIconGuide(delay, point, callback);
    }

    /// <summary>
    /// icon ianimation
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    private void FunctionIconGuide(float delay, Vector3 point, Action callback)
    {
        if (functionIcon == null)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        // A sound is played as the icon begins to fade in.
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_all_21);

        functionIcon.gameObject.SetActive(true);

        CTweenAlpha tweenAlpha = TweenerManager.Instance.BeginAlpha(functionIcon.gameObject, 0.5f, 1, string.Empty, 0);
        tweenAlpha.from = 0;
        tweenAlpha.to = 1;

        // The chain continues after 0.5 s, once the icon's fade-in has finished.
        TimerManager.AddDelayTimer("GuideViewFunctionDescGuide", 0.5f, OnGuideViewFunctionDescGuide, delay, point, callback);
    }

    private void OnGuideViewFunctionDescGuide(params object[] args)
    {
        float delay = (float)args[0];
        Vector3 point = (Vector3)args[1];
        Action callback = args[2] as Action;

        FunctionDescGuide(delay, point, callback);
    }


    /// <summary>
    /// desc
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="point"></param>
    /// <param name="callback"></param>
    private void FunctionDescGuide(float delay, Vector3 point, Action callback)
    {

        if (functionDesc == null)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        functionDesc.gameObject.SetActive(true);

        if (callback != null)
        {
            // The callback is kept in a field rather than passed on, because it is invoked later
            // by FunctionGuideEnd or OnGuideViewFunctionGuideEnd, whichever path ends the card.
            unLockCallBack = callback;
        }

        // The point is kept for FunctionGuideEnd, which moves the icon there as the card closes.
        unLockPoint = point;

        //minimum delay for 1s after and give gesture to exit the current guide
        TimerManager.AddDelayTimer("GuideViewFunctionDescWait", 1, OnGuideViewFunctionDescWait);

        // The counting timer lets the card close by itself after `delay` if the player never
        // clicks; its callback receives the remaining count.
        TimerManager.AddTimerCount("GuideViewFunctionUnLockDelay", delay, OnGuideViewFunctionUnLockDelay, null);

    }

    private void OnGuideViewFunctionDescWait()
    {
        // From this point OnClick accepts a press on the card's back sprite.
        bPlayEffect = false;
    }

    private void OnGuideViewFunctionUnLockDelay(int count, params object[] args)
    {
        // When the count runs out without a click, the card closes itself. If the player clicked
        // earlier, FunctionGuideEnd has already run, so the timer is just stopped here.
        if (count <= 0)
        {
            if (bClick == false)
            {
                FunctionGuideEnd();
            }
        }
        else
        {
            //user click to exit the current guide
            if (bClick)
            {
                TimerManager.DestroyTimer("GuideViewFunctionUnLockDelay");
            }
        }
    }

    private void FunctionGuideEnd()
    {
        // If any of the card's parts are gone, the stored callback runs at once and the closing
        // animation is skipped.
        if (functionIcon == null || functionDesc == null || functionPrompt == null)
        {
            if (unLockCallBack != null)
            {
                unLockCallBack();
                unLockCallBack = null;
            }

            return;
        }

        //cancellation timer
        TimerManager.DestroyTimer("GuideViewFunctionUnLockDelay");

        // Closing animation: over 0.8 s the icon moves to unLockPoint while the description and
        // prompt fade to alpha 0.
        TweenerManager.Instance.BeginPosition(functionIcon.gameObject, 0.8f, unLockPoint, string.Empty, 0);

        TweenerManager.Instance.BeginAlpha(functionDesc.gameObject, 0.8f, 0, string.Empty, 0);

        TweenerManager.Instance.BeginAlpha(functionPrompt.gameObject, 0.8f, 0, string.Empty, 0);

        // The callback is delayed by one second, so it runs after the 0.8 s closing tweens have
        // finished.
        TimerManager.AddDelayTimer("GuideViewFunctionGuideEnd", 1.0f, OnGuideViewFunctionGuideEnd);
    }

    private void OnGuideViewFunctionGuideEnd()
    {
        // The callback is cleared after it runs, so it runs once even if another path reaches this
        // point later.
        if (unLockCallBack != null)
        {
            unLockCallBack();
            unLockCallBack = null;
        }
    }
    #endregion
    /// <summary>
    /// Destroyed callback function
    /// </summary>
    public override void OnDestroy()
    {
        // Clearing the cached references makes the methods that null-check them, such as
        // HideAllObject, SetMask and SetMaskBox, return or do nothing if they are called after the
        // panel is destroyed.
        mContent = null;
        mChat = null;
        mHand = null;
        mIcon = null;
        mMask = null;
        mMaskKuang1 = null;
        mMaskKuang2 = null;

        bCol = null;
        mCol = null;

        closedBtn = null;

        waitMask = null;

        functionObj = null;
        functionDesc = null;
        functionIcon = null;
        functionPrompt = null;
        functionBack = null;

        speHand = null;

        for (int i = 0; i < guidePromptBox.Length; i++)
        {
            guidePromptBox[i] = null;
        }

        base.OnDestroy();
    }
    #endregion
}

using System.Collections.Generic;
using UnityEngine;

public class GuideManager
{
    /// <summary>
    /// Sentinel for a 3D position that could not be found. VectorReasonable compares against it
    /// exactly and treats a match as "not ready yet", which schedules a retry. Handlers also assign
    /// it directly to a second point that has no source, such as v32 for pack-data gestures.
    /// </summary>
    public static Vector3 Vector3NULL = new Vector3(-999f, -999f, -999f);
    /// <summary>
    /// Four-component sentinel used for mask rectangles. In the pack-data mask path v42 is set to
    /// this value, so only the single-rectangle mask calls can pass validation there.
    /// </summary>
    public static Vector4 Vector4NULL = new Vector4(-999f, -999f, -999f, -999f);
    private static int waitCount = 0;
    private static GameObject target = null;
    /// <summary>
    /// Deduplicated names of every view that any unit in the current step depends on.
    /// GetCurrentGuideView rebuilds it from Play, and HideUnGuideView reads it to decide which open
    /// views to leave visible.
    /// </summary>
    private static List<string> currentGuideView = new List<string>();
    #region 内部数据定义
    static private int mGuideStep = 0;                            //新手引导阶段编号
    static private int mGuideIndex = 0;                           //新手引导步骤编号
    static private BeginnerGuideInfo.GuideUnit mGuideInfo = null; //当前的新手引导
    /// <summary>
    /// Holds the mask setting of the unit that just finished. GuideCallBack captures it before
    /// advancing, so SendGuideCompleteDate can still read it after mGuideInfo has become null.
    /// </summary>
    static private bool bMask = false;
    // 新手引导状态
    static private bool guiding = false;
    // 新手引导通用框
    static private GuideViewPanel guideView = null;
    #endregion

    public static bool Guiding
    {
        get { return guiding; }
    }

    #region 数据读取
    // 服务器读到新手引导数据后，播放特定阶段的特定引导
    public static void Play(int step, int index)
    {
        if (target != null)
        {
            target = null;
        }
        // step selects the entry in GuideData.guideDatas, and index selects the unit sequence
        // inside that step. Both are kept for later lookups of Next and Pervious.
        mGuideStep = step;
        mGuideIndex = index;
        // GuideData.UnNormalData is asked before the sequence is indexed. If it reports this
        // step/index as abnormal, the failure message goes to the server and nothing is shown.
        if (GuideData.UnNormalData(mGuideStep, mGuideIndex))
        {
            SendGuideUnNormalDate();
            return;
        }
        // Reset rewinds the sequence cursor, so the following Next returns its first unit. Playing
        // the same step and index again therefore starts from the beginning rather than
        // continuing.
        GuideData.guideDatas[mGuideStep][mGuideIndex].Reset();
        mGuideInfo = GuideData.guideDatas[mGuideStep][mGuideIndex].Next;
        // The view list must be built before the first unit runs, because the handlers call
        // HideUnGuideView, which keeps only the views listed here plus those marked as guide
        // defaults.
        GetCurrentGuideView();
        PerformGuide();
    }

    /// <summary>
    /// Seconds spent waiting for the current unit's views to open. It is cleared when polling
    /// starts and grows by 0.1 per tick of the poll timer.
    /// </summary>
    static float delay = 0.0f;
    private static void PerformGuide()
    {
        if (!HasCurGuideView())
        {
            delay = 0;
            // wait till has view
            TimerManager.AddTimerRepeat("GuideManager_HasCurGuideView", 0.1f, OnHasCurGuideViewTimer);
        }
        else
        {
            TimerManager.DestroyTimer("GuideManager_HasCurGuideView");
            ToDoGuide();
        }
    }

    private static void OnHasCurGuideViewTimer()
    {
        // The limit is about 10 seconds, which is roughly 100 ticks of 0.1 seconds. After that,
        // polling stops and the guide is reported as failed instead of waiting forever.
        delay += 0.1f;
        if (delay > 10)
        {
            TimerManager.DestroyTimer("GuideManager_HasCurGuideView");
            SendGuideUnNormalDate();
        }
        else if (HasCurGuideView())
        {
            TimerManager.DestroyTimer("GuideManager_HasCurGuideView");
            ToDoGuide();
        }
    }

    /// <summary>
    /// Checks only the first branch that matches, in this order: pack data, callback view, mask,
    /// gestures, icon, box, special hand. For example, a unit with isCallBack set and a mask path
    /// is judged only by its callback view. A unit matching no branch, or with an empty view name,
    /// counts as ready. A null current unit stops the poll timer and returns false.
    /// </summary>
    private static bool HasCurGuideView()
    {
        if (mGuideInfo != null)
        {
            if (mGuideInfo.bPackData)
            {
                // Pack-data units point at items that are looked up in the character panel, so
                // that panel has to be open whatever other views the unit names.
                IView view = GUIManager.GetView("CharacterPanel");
                if (view == null)
                {
                    return false;
                }
            }
            else if (mGuideInfo.isCallBack)
            {
                if (!string.IsNullOrEmpty(mGuideInfo.callbackViewName))
                {
                    IView callBackView = GUIManager.GetView(mGuideInfo.callbackViewName);
                    if (callBackView == null)
                    {
                        return false;
                    }
                }
            }
            else if (mGuideInfo.maskUnit != null && mGuideInfo.maskUnit.readPath)
            {
                if (!string.IsNullOrEmpty(mGuideInfo.maskUnit.viewName))
                {
                    IView maskView = GUIManager.GetView(mGuideInfo.maskUnit.viewName);
                    if (maskView == null)
                    {
                        return false;
                    }
                }
            }
            else if (mGuideInfo.gesturesUnit != null && mGuideInfo.gesturesUnit.readPathV3)
            {
                if (!string.IsNullOrEmpty(mGuideInfo.gesturesUnit.viewName))
                {
                    IView gesturesView = GUIManager.GetView(mGuideInfo.gesturesUnit.viewName);
                    if (gesturesView == null)
                    {
                        return false;
                    }
                }
            }
            else if (mGuideInfo.iconUnit != null)
            {
                // Icon units can take their start point and end point from two different views.
                // Each flag is checked on its own, and both views must exist before the unit
                // counts as ready.
                if (mGuideInfo.iconUnit.readPath1)
                {
                    if (!string.IsNullOrEmpty(mGuideInfo.iconUnit.viewName1))
                    {
                        IView iconView1 = GUIManager.GetView(mGuideInfo.iconUnit.viewName1);
                        if (iconView1 == null)
                        {
                            return false;
                        }
                    }
                }
                if (mGuideInfo.iconUnit.readPath2)
                {
                    if (!string.IsNullOrEmpty(mGuideInfo.iconUnit.viewName2))
                    {
                        IView iconView2 = GUIManager.GetView(mGuideInfo.iconUnit.viewName2);
                        if (iconView2 == null)
                        {
                            return false;
                        }
                    }
                }
            }
            else if (mGuideInfo.boxUnit != null && mGuideInfo.boxUnit.readPath)
            {
                if (!string.IsNullOrEmpty(mGuideInfo.boxUnit.viewName))
                {
                    IView boxView = GUIManager.GetView(mGuideInfo.boxUnit.viewName);
                    if (boxView == null)
                    {
                        return false;
                    }
                }
            }
            else if (mGuideInfo.speHandUnit != null && mGuideInfo.speHandUnit.readPath)
            {
                if (!string.IsNullOrEmpty(mGuideInfo.speHandUnit.viewName))
                {
                    IView speView = GUIManager.GetView(mGuideInfo.speHandUnit.viewName);
                    if (speView == null)
                    {
                        return false;
                    }
                }
            }
        }
        else
        {
            // With no current unit there is nothing to wait for, so the named poll timer is
            // removed here.
            TimerManager.DestroyTimer("GuideManager_HasCurGuideView");
            return false;
        }
        return true;
    }
    #endregion
    #region 功能函数
    // 引导播放函数
    private static void ToDoGuide()
    {
        if (mGuideInfo == null)
        {
            SendGuideUnNormalDate();
            return;
        }
        // Each newly dispatched unit gets a fresh retry budget. guiding is set before any handler
        // runs, so GuideCallBack accepts the completion even if a handler finishes at once.
        waitCount = 0;
        guiding = true;
        // Every case follows the same pattern. A positive fDelayTimes schedules
        // GuideDelayOrAgainExecute on the "MaskDelay" timer; otherwise the matching handler runs
        // now. A flag value with no case sends the failure message.
        switch (mGuideInfo.flag)
        {
            case (int)GuideData.GuideFlag.MASK_NORMAL:
            case (int)GuideData.GuideFlag.MASK_DYNAMIC:
                {
                    if (mGuideInfo.fDelayTimes > 0)
                    {
                        // All flag kinds share the "MaskDelay" timer name. Destroying the existing
                        // timer first means a delay still pending from a previous unit is replaced
                        // rather than firing alongside the new one.
                        if (TimerManager.IsHaveTimer("MaskDelay"))
                        {
                            TimerManager.DestroyTimer("MaskDelay");
                        }
                        TimerManager.AddDelayTimer("MaskDelay", mGuideInfo.fDelayTimes, GuideDelayOrAgainExecute);
                    }
                    else
                    {
                        MaskToDo(mGuideInfo.flag);
                    }
                }
                return;

            case (int)GuideData.GuideFlag.TALK_NORMAL:
            case (int)GuideData.GuideFlag.TALK_DYNAMIC:
                {
                    if (mGuideInfo.fDelayTimes > 0)
                    {
                        if (TimerManager.IsHaveTimer("MaskDelay"))
                        {
                            TimerManager.DestroyTimer("MaskDelay");
                        }
                        TimerManager.AddDelayTimer("MaskDelay", mGuideInfo.fDelayTimes, GuideDelayOrAgainExecute);
                    }
                    else
                    {
                        ChatContentToDo(mGuideInfo.flag);
                    }
                }
                return;

            case (int)GuideData.GuideFlag.GESTURES_STATIC:
            case (int)GuideData.GuideFlag.GESTURES_DYNAMIC_SINGLE:
            case (int)GuideData.GuideFlag.GESTURES_STATIC_MOVE:
            case (int)GuideData.GuideFlag.GESTURES_DYNAMIC_SINGLE_MOVE:
            case (int)GuideData.GuideFlag.GESTURES_DYNAMIC_THREE:
                {
                    if (mGuideInfo.fDelayTimes > 0)
                    {
                        if (TimerManager.IsHaveTimer("MaskDelay"))
                        {
                            TimerManager.DestroyTimer("MaskDelay");
                        }
                        TimerManager.AddDelayTimer("MaskDelay", mGuideInfo.fDelayTimes, GuideDelayOrAgainExecute);
                    }
                    else
                    {
                        GesturesToDo(mGuideInfo.flag);
                    }
                }
                return;

            case (int)GuideData.GuideFlag.ICON_STATIC:
            case (int)GuideData.GuideFlag.ICON_STATIC_MOVE:
            case (int)GuideData.GuideFlag.ICON_DYNAMIC:
                {
                    if (mGuideInfo.fDelayTimes > 0)
                    {
                        if (TimerManager.IsHaveTimer("MaskDelay"))
                        {
                            TimerManager.DestroyTimer("MaskDelay");
                        }
                        TimerManager.AddDelayTimer("MaskDelay", mGuideInfo.fDelayTimes, GuideDelayOrAgainExecute);
                    }
                    else
                    {
                        IconPromptToDo(mGuideInfo.flag);
                    }
                }
                return;

            case (int)GuideData.GuideFlag.GUIDEBOX_PROMPT:
                {
                    if (mGuideInfo.fDelayTimes > 0)
                    {
                        if (TimerManager.IsHaveTimer("MaskDelay"))
                        {
                            TimerManager.DestroyTimer("MaskDelay");
                        }
                        TimerManager.AddDelayTimer("MaskDelay", mGuideInfo.fDelayTimes, GuideDelayOrAgainExecute);
                    }
                    else
                    {
                        GuideBoxPromptToDo(mGuideInfo.flag);
                    }
                }
                return;

            case (int)GuideData.GuideFlag.FUNCTION_UNLOCK:
                {
                    if (mGuideInfo.fDelayTimes > 0)
                    {
                        if (TimerManager.IsHaveTimer("MaskDelay"))
                        {
                            TimerManager.DestroyTimer("MaskDelay");
                        }
                        TimerManager.AddDelayTimer("MaskDelay", mGuideInfo.fDelayTimes, GuideDelayOrAgainExecute);
                    }
                    else
                    {
                        GuideFunctionToDo(mGuideInfo.flag);
                    }
                }
                return;

            case (int)GuideData.GuideFlag.GUIDE_HAND_SPE:
                {
                    if (mGuideInfo.fDelayTimes > 0)
                    {
                        if (TimerManager.IsHaveTimer("MaskDelay"))
                        {
                            TimerManager.DestroyTimer("MaskDelay");
                        }
                        TimerManager.AddDelayTimer("MaskDelay", mGuideInfo.fDelayTimes, GuideDelayOrAgainExecute);
                    }
                    else
                    {
                        SpeHandToDo(mGuideInfo.flag);
                    }
                }
                return;

            case (int)GuideData.GuideFlag.GEUDIE_NPC:
                {
                    if (mGuideInfo.fDelayTimes > 0)
                    {
                        if (TimerManager.IsHaveTimer("MaskDelay"))
                        {
                            TimerManager.DestroyTimer("MaskDelay");
                        }
                        TimerManager.AddDelayTimer("MaskDelay", mGuideInfo.fDelayTimes, GuideDelayOrAgainExecute);
                    }
                    else
                    {
                        // 配置 NPC引导 强制关闭所有界面
                        BeginnerGuideInfo.GuideUnit preGuide = GuideData.guideDatas[mGuideStep][mGuideIndex].Pervious;

                        // The guide panel is hidden only when the previous unit exists, its flag
                        // value is below GEUDIE_NPC, and this unit has cover set. The NPC marker
                        // is then shown without the previous 2D prompt still on screen.
                        if (preGuide != null && preGuide.flag < (int)GuideData.GuideFlag.GEUDIE_NPC && mGuideInfo.cover == true)
                        {
                            HideGuideView();
                        }

                        NPCToDo(mGuideInfo.flag);
                    }
                }
                return;

            case (int)GuideData.GuideFlag.POSITION_3D:
                {
                    if (mGuideInfo.fDelayTimes > 0)
                    {
                        if (TimerManager.IsHaveTimer("MaskDelay"))
                        {
                            TimerManager.DestroyTimer("MaskDelay");
                        }
                        TimerManager.AddDelayTimer("MaskDelay", mGuideInfo.fDelayTimes, GuideDelayOrAgainExecute);
                    }
                    else
                    {
                        // 配置 3D定位 强制关闭所有界面
                        BeginnerGuideInfo.GuideUnit preGuide = GuideData.guideDatas[mGuideStep][mGuideIndex].Pervious;

                        // Same rule as the NPC case. A covering 3D-position unit that follows a
                        // unit with a lower flag value first hides the guide panel.
                        if (preGuide != null && preGuide.flag < (int)GuideData.GuideFlag.GEUDIE_NPC && mGuideInfo.cover == true)
                        {
                            HideGuideView();
                        }

                        Position3DToDo(mGuideInfo.flag);
                    }
                }
                return;

            default:
                {
                    SendGuideUnNormalDate();
                }
                return;
        }
    }
    private static void GuideDelayOrAgainExecute()
    {
        if (mGuideInfo == null)
        {
            SendGuideUnNormalDate();
            return;
        }
        switch (mGuideInfo.flag)
        {
            case (int)GuideData.GuideFlag.MASK_NORMAL:
            case (int)GuideData.GuideFlag.MASK_DYNAMIC:
                {
                    MaskToDo(mGuideInfo.flag);
                }
                return;

            case (int)GuideData.GuideFlag.TALK_NORMAL:
            case (int)GuideData.GuideFlag.TALK_DYNAMIC:
                {
                    ChatContentToDo(mGuideInfo.flag);
                }
                return;

            case (int)GuideData.GuideFlag.GESTURES_STATIC:
            case (int)GuideData.GuideFlag.GESTURES_DYNAMIC_SINGLE:
            case (int)GuideData.GuideFlag.GESTURES_STATIC_MOVE:
            case (int)GuideData.GuideFlag.GESTURES_DYNAMIC_SINGLE_MOVE:
            case (int)GuideData.GuideFlag.GESTURES_DYNAMIC_THREE:
                {
                    GesturesToDo(mGuideInfo.flag);
                }
                return;

            case (int)GuideData.GuideFlag.ICON_STATIC:
            case (int)GuideData.GuideFlag.ICON_STATIC_MOVE:
            case (int)GuideData.GuideFlag.ICON_DYNAMIC:
                {
                    IconPromptToDo(mGuideInfo.flag);
                }
                return;

            case (int)GuideData.GuideFlag.GUIDEBOX_PROMPT:
                {
                    GuideBoxPromptToDo(mGuideInfo.flag);
                }
                return;

            case (int)GuideData.GuideFlag.FUNCTION_UNLOCK:
                {
                    GuideFunctionToDo(mGuideInfo.flag);
                }
                return;

            case (int)GuideData.GuideFlag.GUIDE_HAND_SPE:
                {
                    SpeHandToDo(mGuideInfo.flag);
                }
                return;

            case (int)GuideData.GuideFlag.GEUDIE_NPC:
                {
                    // 防止在自动开启界面时，把引导界面强制关闭，影响上传
                    BeginnerGuideInfo.GuideUnit preGuide = GuideData.guideDatas[mGuideStep][mGuideIndex].Pervious;

                    if (preGuide != null && preGuide.flag < (int)GuideData.GuideFlag.GEUDIE_NPC && mGuideInfo.cover == true)
                    {
                        HideGuideView();
                    }
                    NPCToDo(mGuideInfo.flag);
                }
                return;

            case (int)GuideData.GuideFlag.POSITION_3D:
                {
                    // 防止在自动开启界面时，把引导界面强制关闭，影响上传
                    BeginnerGuideInfo.GuideUnit preGuide = GuideData.guideDatas[mGuideStep][mGuideIndex].Pervious;

                    if (preGuide != null && preGuide.flag < (int)GuideData.GuideFlag.GEUDIE_NPC && mGuideInfo.cover == true)
                    {
                        HideGuideView();
                    }

                    Position3DToDo(mGuideInfo.flag);
                }
                return;

            default:
                {
                    SendGuideUnNormalDate();
                }
                return;
        }
    }

    /// <summary>
    /// Passes the unit's forceOpenFunction to the main view panel's SetPanelPos. The handlers reach
    /// it only when that value is zero or more and a PlayerMainViewPanel is registered.
    /// </summary>
    static void OnCallPlayerMainViewPanel(IView view, params object[] args)
    {
        PlayerMainViewPanel panel = view as PlayerMainViewPanel;
        if (panel != null)
        {
            panel.SetPanelPos(mGuideInfo.forceOpenFunction);
        }
    }

    /// <summary>
    /// Run by GUIManager.CallViewFunc with the guide panel. args[0] is the flag that MaskToDo
    /// passed, read here as area. An area of 0 uses bottom-left-based rectangles drawn with
    /// SetMask; any other value uses centre-based rectangles drawn with SetMaskBox.
    /// </summary>
    private static void CallMaskToDo(IView view,params object[] args)
    {
        if (args != null)
        {
            int area = (int)args[0];
            // The shared guideView field is refreshed from the panel handed in, so later hides and
            // waits use the same instance.
            guideView = view as GuideViewPanel;
            if (guideView == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.maskUnit == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            // The main view panel is repositioned before any coordinates are read, so the
            // rectangles are measured against its final layout.
            if (mGuideInfo.forceOpenFunction >= 0 && GUIManager.HasView<PlayerMainViewPanel>())
            {
                GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel);
            }

            // v41 and v42 are the mask rectangles. Pack data gives one rectangle around the item,
            // and v42 becomes the sentinel. A readPath unit resolves both rectangles from paths in
            // maskUnit.viewName. Otherwise the configured V1 and V2 are used as they are.
            Vector4 v41;
            Vector4 v42;
            if (mGuideInfo.bPackData)
            {
                if (area == 0)
                {
                    v41 = GuideTool.GetLeftDownV4(mGuideInfo.itemID, guideView);
                }
                else
                {
                    v41 = GuideTool.GetCenterV4(mGuideInfo.itemID, guideView);
                }
                v42 = Vector4NULL;
            }
            else if (mGuideInfo.maskUnit.readPath)
            {
                if (area == 0)
                {
                    v41 = GuideTool.GetLeftDownV4(mGuideInfo.maskUnit.viewName, mGuideInfo.maskUnit.path1, guideView);
                    v42 = GuideTool.GetLeftDownV4(mGuideInfo.maskUnit.viewName, mGuideInfo.maskUnit.path2, guideView);
                }
                else
                {
                    v41 = GuideTool.GetCenterV4(mGuideInfo.maskUnit.viewName, mGuideInfo.maskUnit.path1, guideView);
                    v42 = GuideTool.GetCenterV4(mGuideInfo.maskUnit.viewName, mGuideInfo.maskUnit.path2, guideView);
                }
            }
            else
            {
                v41 = mGuideInfo.maskUnit.V1;
                v42 = mGuideInfo.maskUnit.V2;
            }
            if (area == 0)
            {
                if (mGuideInfo.bPackData)
                {
                    //判断是否为初始值
                    if (!VectorReasonable(v41, "MaskToDo"))
                    {
                        return;
                    }
                    // Unrelated views are hidden only after the rectangle has passed validation. A
                    // retry therefore leaves the screen unchanged until the position resolves.
                    HideUnGuideView();
                    // With isCallBack, completion comes from the event component that
                    // AddEventCallBack attaches, so the panel gets a null callback. Otherwise the
                    // panel itself calls GuideCallBack when its prompt is finished. The handlers
                    // below repeat this choice.
                    if (mGuideInfo.isCallBack)
                    {
                        AddEventCallBack(mGuideInfo);
                        guideView.SetMask(mGuideInfo.cover, null, mGuideInfo.maskUnit.bDynamic, v41);
                    }
                    else
                    {
                        guideView.SetMask(mGuideInfo.cover, GuideCallBack, mGuideInfo.maskUnit.bDynamic, v41);
                    }
                }
                else
                {
                    // maskUnit.count decides whether one or two rectangles are checked and drawn.
                    // A count of 1 ignores v42 completely, so a sentinel or out-of-range second
                    // rectangle does not matter then.
                    if (mGuideInfo.maskUnit.count == 1)
                    {
                        //判断是否为初始值
                        if (!VectorReasonable(v41, "MaskToDo"))
                        {
                            return;
                        }
                        HideUnGuideView();
                        if (mGuideInfo.isCallBack)
                        {
                            AddEventCallBack(mGuideInfo);
                            guideView.SetMask(mGuideInfo.cover, null, mGuideInfo.maskUnit.bDynamic, v41);
                        }
                        else
                        {
                            guideView.SetMask(mGuideInfo.cover, GuideCallBack, mGuideInfo.maskUnit.bDynamic, v41);
                        }
                    }
                    else
                    {
                        //判断是否为初始值
                        if (!VectorReasonable(v41, "MaskToDo")
                           || !VectorReasonable(v42, "MaskToDo"))
                        {
                            return;
                        }
                        HideUnGuideView();
                        if (mGuideInfo.isCallBack)
                        {
                            AddEventCallBack(mGuideInfo);
                            guideView.SetMask(mGuideInfo.cover, null, mGuideInfo.maskUnit.bDynamic, v41, v42);
                        }
                        else
                        {
                            guideView.SetMask(mGuideInfo.cover, GuideCallBack, mGuideInfo.maskUnit.bDynamic, v41, v42);
                        }
                    }
                }
            }
            else
            {
                // The SetMaskBox path also takes the unit's mask flag. Unlike the SetMask path
                // above, it does not call HideUnGuideView.
                if (mGuideInfo.bPackData)
                {
                    //判断是否为初始值
                    if (!VectorReasonable(v41, "MaskToDo"))
                    {
                        return;
                    }
                    if (mGuideInfo.isCallBack)
                    {
                        AddEventCallBack(mGuideInfo);
                        guideView.SetMaskBox(mGuideInfo.cover, mGuideInfo.mask, null, v41);
                    }
                    else
                    {
                        guideView.SetMaskBox(mGuideInfo.cover, mGuideInfo.mask, GuideCallBack, v41);
                    }
                }
                else
                {
                    if (mGuideInfo.maskUnit.count == 1)
                    {
                        //判断是否为初始值
                        if (!VectorReasonable(v41, "MaskToDo"))
                        {
                            return;
                        }
                        if (mGuideInfo.isCallBack)
                        {
                            AddEventCallBack(mGuideInfo);
                            guideView.SetMaskBox(mGuideInfo.cover, mGuideInfo.mask, null, v41);
                        }
                        else
                        {
                            guideView.SetMaskBox(mGuideInfo.cover, mGuideInfo.mask, GuideCallBack, v41);
                        }
                    }
                    else
                    {
                        //判断是否为初始值
                        if (!VectorReasonable(v41, "MaskToDo")
                           || !VectorReasonable(v42, "MaskToDo"))
                        {
                            return;
                        }
                        if (mGuideInfo.isCallBack)
                        {
                            AddEventCallBack(mGuideInfo);
                            guideView.SetMaskBox(mGuideInfo.cover, mGuideInfo.mask, null, v41, v42);
                        }
                        else
                        {
                            guideView.SetMaskBox(mGuideInfo.cover, mGuideInfo.mask, GuideCallBack, v41, v42);
                        }
                    }
                }
            }
        }
    }

    private static void MaskToDo(int flag)
    {
        // The range check relies on the numeric values of MASK_NORMAL and MASK_DYNAMIC, so any
        // flag value between them is accepted too.
        if (flag < (int)GuideData.GuideFlag.MASK_NORMAL || flag > (int)GuideData.GuideFlag.MASK_DYNAMIC)
        {
            SendGuideUnNormalDate();
            return;
        }
        // Showing the panel first gives CallViewFunc a registered GuideViewPanel to call into. The
        // flag travels as the single args entry.
        if (!GUIManager.HasView<GuideViewPanel>())
        {
            GUIManager.ShowView<GuideViewPanel>();
        }
        GUIManager.CallViewFunc<GuideViewPanel>(CallMaskToDo, flag);
    }

    /// <summary>
    /// Run through CallViewFunc with the flag in args[0]. Pack-data and path positions are resolved
    /// with the RightTop direction. TALK_NORMAL shows static text; any other accepted flag shows
    /// dynamic text.
    /// </summary>
    private static void CallChatContentToDo(IView view, params object[] args)
    {
        if (args != null)
        {
            int flag = (int)args[0];
            guideView = view as GuideViewPanel;
            if (guideView == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.chatUnit == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.forceOpenFunction >= 0 && GUIManager.HasView<PlayerMainViewPanel>())
            {
                GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel);
            }

            Vector3 v31;
            if (mGuideInfo.bPackData)
            {
                v31 = GuideTool.GetV3(mGuideInfo.itemID, guideView, GuideData.GuideDirection.RightTop);
            }
            else if (mGuideInfo.chatUnit.readPath)
            {
                v31 = GuideTool.GetV3(mGuideInfo.chatUnit.viewName, mGuideInfo.chatUnit.path, guideView, GuideData.GuideDirection.RightTop);
            }
            else
            {
                v31 = mGuideInfo.chatUnit.point;
            }

            //判断是否为初始值
            if (!VectorReasonable(v31, "ChatContentToDo"))
            {
                return;
            }
            // After the position check, the text variant is chosen only by comparing with
            // TALK_NORMAL, so TALK_DYNAMIC and any other in-range value both reach the dynamic
            // display.
            if (flag == (int)GuideData.GuideFlag.TALK_NORMAL)
            {
                if (mGuideInfo.isCallBack)
                {
                    AddEventCallBack(mGuideInfo);
                    guideView.ShowStaticChatContent(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.chatUnit.content, v31, null);
                }
                else
                {
                    guideView.ShowStaticChatContent(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.chatUnit.content, v31, GuideCallBack);
                }
            }
            else
            {
                if (mGuideInfo.isCallBack)
                {
                    AddEventCallBack(mGuideInfo);
                    guideView.ShowDynamicChatContent(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.chatUnit.content, v31, null);
                }
                else
                {
                    guideView.ShowDynamicChatContent(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.chatUnit.content, v31, GuideCallBack);
                }
            }
        }
    }

    private static void ChatContentToDo(int flag)
    {
        if (flag < (int)GuideData.GuideFlag.TALK_NORMAL || flag > (int)GuideData.GuideFlag.TALK_DYNAMIC)
        {
            SendGuideUnNormalDate();
            return;
        }
        if (!GUIManager.HasView<GuideViewPanel>())
        {
            GUIManager.ShowView<GuideViewPanel>();
        }
        GUIManager.CallViewFunc<GuideViewPanel>(CallChatContentToDo, flag);
    }

    /// <summary>
    /// Run through CallViewFunc with the flag in args[0]. v31 is where the hand starts. v32 is an
    /// explicit second point for GESTURES_DYNAMIC_THREE and start plus offest for every other flag.
    /// This handler does not call HideUnGuideView.
    /// </summary>
    private static void CallGesturesToDo(IView view, params object[] args)
    {
        if (args != null)
        {
            int flag = (int)args[0];
            guideView = view as GuideViewPanel;
            if (guideView == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.gesturesUnit == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.forceOpenFunction >= 0 && GUIManager.HasView<PlayerMainViewPanel>())
            {
                GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel);
            }

            Vector3 v31;
            Vector3 v32;
            if (mGuideInfo.bPackData)
            {
                // With pack data, v32 is the sentinel, which VectorReasonable rejects. The move
                // and three-phase flags therefore need a path or configured points.
                v31 = GuideTool.GetV3(mGuideInfo.itemID, guideView);
                v32 = Vector3NULL;
            }
            else if (mGuideInfo.gesturesUnit.readPathV3)
            {
                v31 = GuideTool.GetV3(mGuideInfo.gesturesUnit.viewName, mGuideInfo.gesturesUnit.path1, guideView);
                if (flag == (int)GuideData.GuideFlag.GESTURES_DYNAMIC_THREE)
                {
                    v32 = GuideTool.GetV3(mGuideInfo.gesturesUnit.viewName, mGuideInfo.gesturesUnit.path2, guideView);
                }
                else
                {
                    // Example: a start of (100, 50, 0) with an offest of (0, -80, 0) gives v32 =
                    // (100, -30, 0).
                    v32 = v31 + mGuideInfo.gesturesUnit.offest;
                }
            }
            else
            {
                v31 = mGuideInfo.gesturesUnit.start;
                if (flag == (int)GuideData.GuideFlag.GESTURES_DYNAMIC_THREE)
                {
                    v32 = mGuideInfo.gesturesUnit.end;
                }
                else
                {
                    v32 = v31 + mGuideInfo.gesturesUnit.offest;
                }
            }
            // The static and single-dynamic hands validate only v31. The two move variants and the
            // three-phase animation need both points to pass.
            if (flag == (int)GuideData.GuideFlag.GESTURES_STATIC)
            {
                if (!VectorReasonable(v31, "GesturesToDo"))
                {
                    return;
                }
                if (mGuideInfo.isCallBack)
                {
                    AddEventCallBack(mGuideInfo);
                    guideView.HandStatic(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.gesturesUnit.spriteName1, v31, null);
                }
                else
                {
                    guideView.HandStatic(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.gesturesUnit.spriteName1, v31, GuideCallBack);
                }
            }
            else if (flag == (int)GuideData.GuideFlag.GESTURES_DYNAMIC_SINGLE)
            {
                if (!VectorReasonable(v31, "GesturesToDo"))
                {
                    return;
                }
                if (mGuideInfo.isCallBack)
                {
                    AddEventCallBack(mGuideInfo);
                    guideView.HandSingleDynamic(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.gesturesUnit.spriteName1, v31, null);
                }
                else
                {
                    guideView.HandSingleDynamic(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.gesturesUnit.spriteName1, v31, GuideCallBack);
                }
            }
            else if (flag == (int)GuideData.GuideFlag.GESTURES_STATIC_MOVE)
            {
                if (!VectorReasonable(v31, "GesturesToDo")
                   || !VectorReasonable(v32, "GesturesToDo"))
                {
                    return;
                }
                if (mGuideInfo.isCallBack)
                {
                    AddEventCallBack(mGuideInfo);
                    guideView.MoveHandStatic(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.gesturesUnit.spriteName1, v31, v32, null);
                }
                else
                {
                    guideView.MoveHandStatic(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.gesturesUnit.spriteName1, v31, v32, GuideCallBack);
                }
            }
            else if (flag == (int)GuideData.GuideFlag.GESTURES_DYNAMIC_SINGLE_MOVE)
            {
                if (!VectorReasonable(v31, "GesturesToDo")
                   || !VectorReasonable(v32, "GesturesToDo"))
                {
                    return;
                }
                if (mGuideInfo.isCallBack)
                {
                    AddEventCallBack(mGuideInfo);
                    guideView.MoveHandSingleDynamic(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.gesturesUnit.spriteName1, v31, v32, null);
                }
                else
                {
                    guideView.MoveHandSingleDynamic(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.gesturesUnit.spriteName1, v31, v32, GuideCallBack);
                }
            }
            else
            {
                if (!VectorReasonable(v31, "GesturesToDo")
                   || !VectorReasonable(v32, "GesturesToDo"))
                {
                    return;
                }
                if (mGuideInfo.isCallBack)
                {
                    AddEventCallBack(mGuideInfo);
                    guideView.HandDynamicThreePhaseAndMove(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.gesturesUnit.spriteName1,
                        mGuideInfo.gesturesUnit.spriteName2, v31, v32, null);
                }
                else
                {
                    guideView.HandDynamicThreePhaseAndMove(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.gesturesUnit.spriteName1,
                        mGuideInfo.gesturesUnit.spriteName2, v31, v32, GuideCallBack);
                }
            }
        }
    }

    private static void GesturesToDo(int flag)
    {
        // The accepted range runs from GESTURES_STATIC to GESTURES_DYNAMIC_THREE by numeric value,
        // so all five gesture flags have to sit inside it.
        if (flag < (int)GuideData.GuideFlag.GESTURES_STATIC || flag > (int)GuideData.GuideFlag.GESTURES_DYNAMIC_THREE)
        {
            SendGuideUnNormalDate();
            return;
        }
        if (!GUIManager.HasView<GuideViewPanel>())
        {
            GUIManager.ShowView<GuideViewPanel>();
        }
        GUIManager.CallViewFunc<GuideViewPanel>(CallGesturesToDo, flag);
    }

    /// <summary>
    /// Run through CallViewFunc with the flag in args[0]. Start and end are each resolved on their
    /// own, from their own view and path or from the configured point. bPackData is not consulted.
    /// Only ICON_STATIC_MOVE uses and validates the end point.
    /// </summary>
    private static void CallIconPromptToDo(IView view, params object[] args)
    {
        if (args != null)
        {
            int flag = (int)args[0];
            guideView = view as GuideViewPanel;
            if (guideView == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.iconUnit == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.forceOpenFunction >= 0 && GUIManager.HasView<PlayerMainViewPanel>())
            {
                GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel);
            }

            Vector3 v31;
            if (mGuideInfo.iconUnit.readPath1)
            {
                v31 = GuideTool.GetV3(mGuideInfo.iconUnit.viewName1, mGuideInfo.iconUnit.startPath, guideView);
            }
            else
            {
                v31 = mGuideInfo.iconUnit.start;
            }

            Vector3 v32;
            if (mGuideInfo.iconUnit.readPath2)
            {
                v32 = GuideTool.GetV3(mGuideInfo.iconUnit.viewName2, mGuideInfo.iconUnit.endPath, guideView);
            }
            else
            {
                v32 = mGuideInfo.iconUnit.end;
            }

            if (flag == (int)GuideData.GuideFlag.ICON_STATIC)
            {
                //判断是否为初始值
                if (!VectorReasonable(v31, "IconPromptToDo"))
                {
                    return;
                }
                HideUnGuideView();
                if (mGuideInfo.isCallBack)
                {
                    AddEventCallBack(mGuideInfo);                  
                    guideView.ShowStaticIconPrompt(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.iconUnit.spriteName, v31, null);
                }
                else
                {
                    guideView.ShowStaticIconPrompt(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.iconUnit.spriteName, v31, GuideCallBack);
                }
            }
            else if (flag == (int)GuideData.GuideFlag.ICON_STATIC_MOVE)
            {
                //判断是否为初始值
                if (!VectorReasonable(v31, "IconPromptToDo")
                   || !VectorReasonable(v32, "IconPromptToDo"))
                {
                    return;
                }
                HideUnGuideView();
                if (mGuideInfo.isCallBack)
                {
                    AddEventCallBack(mGuideInfo);
                    guideView.ShowStaticIconMovePrompt(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.iconUnit.spriteName, v31, v32, null);
                }
                else
                {
                    guideView.ShowStaticIconMovePrompt(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.iconUnit.spriteName, v31, v32, GuideCallBack);
                }
            }
            else
            {
                //判断是否为初始值
                if (!VectorReasonable(v31, "IconPromptToDo"))
                {
                    return;
                }
                HideUnGuideView();
                if (mGuideInfo.isCallBack)
                {
                    AddEventCallBack(mGuideInfo);
                    guideView.ShowDynamicIcon(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.iconUnit.spriteName, v31, null);
                }
                else
                {
                    guideView.ShowDynamicIcon(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.iconUnit.spriteName, v31, GuideCallBack);
                }
            }
        }
    }

    private static void IconPromptToDo(int flag)
    {
        // Like the other handlers, this one assumes the three icon flags are contiguous from
        // ICON_STATIC to ICON_DYNAMIC.
        if (flag < (int)GuideData.GuideFlag.ICON_STATIC || flag > (int)GuideData.GuideFlag.ICON_DYNAMIC)
        {
            SendGuideUnNormalDate();
            return;
        }
        if (!GUIManager.HasView<GuideViewPanel>())
        {
            GUIManager.ShowView<GuideViewPanel>();
        }
        GUIManager.CallViewFunc<GuideViewPanel>(CallIconPromptToDo, flag);
    }

    /// <summary>
    /// The flag is passed in but not read, since GuideBoxPromptToDo accepts only one flag.
    /// boxUnit.dir is used both to choose the anchor when the position is resolved and to lay out
    /// the box when it is shown.
    /// </summary>
    private static void CallGuideBoxPromptToDo(IView view, params object[] args)
    {
        if (args != null)
        {
            guideView = view as GuideViewPanel;
            if (guideView == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.boxUnit == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.forceOpenFunction >= 0 && GUIManager.HasView<PlayerMainViewPanel>())
            {
                GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel);
            }

            Vector3 v31;
            if (mGuideInfo.bPackData)
            {
                v31 = GuideTool.GetV3(mGuideInfo.itemID, guideView, mGuideInfo.boxUnit.dir);
            }
            else if (mGuideInfo.boxUnit.readPath)
            {
                v31 = GuideTool.GetV3(mGuideInfo.boxUnit.viewName, mGuideInfo.boxUnit.path, guideView, mGuideInfo.boxUnit.dir);
            }
            else
            {
                v31 = mGuideInfo.boxUnit.point;
            }

            //判断是否为初始值
            if (!VectorReasonable(v31, "GuideBoxPromptToDo"))
            {
                return;
            }
            HideUnGuideView();
            if (mGuideInfo.isCallBack)
            {
                AddEventCallBack(mGuideInfo);
                guideView.ShowGuidePromptBox(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.boxUnit.content, mGuideInfo.boxUnit.dir, v31, null);
            }
            else
            {
                guideView.ShowGuidePromptBox(mGuideInfo.cover, mGuideInfo.mask, mGuideInfo.boxUnit.content, mGuideInfo.boxUnit.dir, v31, GuideCallBack);
            }
        }
    }

    private static void GuideBoxPromptToDo(int flag)
    {
        if (flag != (int)GuideData.GuideFlag.GUIDEBOX_PROMPT)
        {
            SendGuideUnNormalDate();
            return;
        }
        if (!GUIManager.HasView<GuideViewPanel>())
        {
            GUIManager.ShowView<GuideViewPanel>();
        }
        GUIManager.CallViewFunc<GuideViewPanel>(CallGuideBoxPromptToDo, flag);
    }

    /// <summary>
    /// The position comes from pack data, a view path or the configured point, in that order of
    /// preference. ShowNewFunctionUnLock takes no cover or mask arguments, so those unit settings
    /// have no effect for this flag.
    /// </summary>
    private static void CallGuideFunctionToDo(IView view, params object[] args)
    {
        if (args != null)
        {
            guideView = view as GuideViewPanel;
            if (guideView == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.functionUnit == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.forceOpenFunction >= 0 && GUIManager.HasView<PlayerMainViewPanel>())
            {
                GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel);
            }

            Vector3 v31;
            if (mGuideInfo.bPackData)
            {
                v31 = GuideTool.GetV3(mGuideInfo.itemID, guideView);
            }
            else if (mGuideInfo.functionUnit.readPath)
            {
                v31 = GuideTool.GetV3(mGuideInfo.functionUnit.viewName, mGuideInfo.functionUnit.path, guideView);
            }
            else
            {
                v31 = mGuideInfo.functionUnit.point;
            }

            //判断是否为初始值
            if (!VectorReasonable(v31, "GuideFunctionToDo"))
            {
                return;
            }
            HideUnGuideView();
            if (mGuideInfo.isCallBack)
            {
                AddEventCallBack(mGuideInfo);
                guideView.ShowNewFunctionUnLock(mGuideInfo.functionUnit.desc, mGuideInfo.functionUnit.icon, mGuideInfo.functionUnit.delay,
                    v31, null);
            }
            else
            {
                guideView.ShowNewFunctionUnLock(mGuideInfo.functionUnit.desc, mGuideInfo.functionUnit.icon, mGuideInfo.functionUnit.delay,
                    v31, GuideCallBack);
            }
        }
    }

    private static void GuideFunctionToDo(int flag)
    {
        if (flag != (int)GuideData.GuideFlag.FUNCTION_UNLOCK)
        {
            SendGuideUnNormalDate();
            return;
        }
        if (!GUIManager.HasView<GuideViewPanel>())
        {
            GUIManager.ShowView<GuideViewPanel>();
        }
        GUIManager.CallViewFunc<GuideViewPanel>(CallGuideFunctionToDo, flag);
    }

    /// <summary>
    /// The target's world transform position is used directly, with no screen-space conversion, so
    /// VectorReasonable is not applied. A missing target, or a unit without readPath, fails at once
    /// instead of retrying.
    /// </summary>
    private static void CallSpeHandToDo(IView view, params object[] args)
    {
        if (args != null)
        {
            guideView = view as GuideViewPanel;
            if (guideView == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.speHandUnit == null)
            {
                SendGuideUnNormalDate();
                return;
            }

            if (mGuideInfo.forceOpenFunction >= 0 && GUIManager.HasView<PlayerMainViewPanel>())
            {
                GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel);
            }

            GameObject handTarget = null;
            if (mGuideInfo.speHandUnit.readPath)
            {
                // Nothing else assigns handTarget, so a unit with readPath false always reaches
                // the failure branch below.
                handTarget = GuideTool.GetViewObject(mGuideInfo.speHandUnit.viewName, mGuideInfo.speHandUnit.path);
            }

            if (handTarget == null)
            {
                LogSystem.LogWarning("GuideFunctionToDo----->Guide Data error : vector3 is null");
                SendGuideUnNormalDate();
                return;
            }

            HideUnGuideView();
            if (mGuideInfo.isCallBack)
            {
                AddEventCallBack(mGuideInfo);
                guideView.ShowSpeHandRotate(mGuideInfo.cover, mGuideInfo.mask, handTarget.transform.position,
                    mGuideInfo.speHandUnit.radius, mGuideInfo.speHandUnit.speed, null);
            }
            else
            {
                guideView.ShowSpeHandRotate(mGuideInfo.cover, mGuideInfo.mask, handTarget.transform.position,
                    mGuideInfo.speHandUnit.radius, mGuideInfo.speHandUnit.speed, GuideCallBack);
            }
        }
    }

    private static void SpeHandToDo(int flag)
    {
        if (flag != (int)GuideData.GuideFlag.GUIDE_HAND_SPE)
        {
            SendGuideUnNormalDate();
            return;
        }
        if (!GUIManager.HasView<GuideViewPanel>())
        {
            GUIManager.ShowView<GuideViewPanel>();
        }
        GUIManager.CallViewFunc<GuideViewPanel>(CallSpeHandToDo, flag);
    }

    /// <summary>
    /// NPC自动引导
    /// </summary>
    private static void NPCToDo(int flag)
    {
        // NPC units draw no 2D prompt. After hiding unrelated views, the marker is placed over the
        // NPC. With isCallBack, completion waits for a GuideNpcDeadEvent on the NPC's visual;
        // otherwise GuideCallBack runs once SetGuideNpc has loaded the marker.
        if (flag != (int)GuideData.GuideFlag.GEUDIE_NPC)
        {
            SendGuideUnNormalDate();
            return;
        }

        if (mGuideInfo.npcUnit == null)
        {
            SendGuideUnNormalDate();
            return;
        }

        HideUnGuideView();

        if (mGuideInfo.isCallBack)
        {
            SetGuideNpc(mGuideInfo, null);

            // The NPC is looked up again here because SetGuideNpc returns nothing. A missing NPC
            // or visual transform fails the guide in this mode, whereas SetGuideNpc on its own
            // just returns.
            CGameObject npc = GuideTool.GetNpc(mGuideInfo.npcUnit.npcType);
            if (null == npc || null == npc.mVisualTrans)
            {
                SendGuideUnNormalDate();
                return;
            }

            GuideNpcDeadEvent _npcDead = npc.mVisualTrans.gameObject.AddComponent<GuideNpcDeadEvent>();
            // fAutoTimer is handed to the component along with GuideCallBack. The component then
            // decides when to report completion.
            _npcDead.SetCallBack(GuideCallBack, mGuideInfo.fAutoTimer);
        }
        else
        {
            SetGuideNpc(mGuideInfo, GuideCallBack);
        }
    }

    private static void Position3DToDo(int flag)
    {
        // Like the NPC handler, this needs no panel. isCallBack is passed through, so
        // SetGuidePosition chooses between calling back right after the marker loads and waiting
        // on a Guide3DMoveEvent.
        if (flag != (int)GuideData.GuideFlag.POSITION_3D)
        {
            SendGuideUnNormalDate();
            return;
        }

        if (mGuideInfo.positionUnit == null)
        {
            SendGuideUnNormalDate();
            return;
        }

        HideUnGuideView();
        SetGuidePosition(mGuideInfo, GuideCallBack, mGuideInfo.isCallBack);
    }

    private static void AddEventCallBack(BeginnerGuideInfo.GuideUnit info)
    {
        // Attaches one event component, chosen by callbackFlag, to the target object and gives it
        // GuideCallBack and fAutoTimer. The guide then advances when that component fires. A
        // missing target only logs and returns, so the unit stays on screen with no completion
        // source. An unknown callbackFlag sends the failure message.
        if (!info.isCallBack)
        {
            return;
        }
        switch (info.callbackFlag)
        {
            case (int)GuideData.CallbackFlag.JOYSTICK_DRAG:
                {
                    GameObject callbackObject = GuideTool.GetViewObject(info.callbackViewName, info.callbackPath);
                    if (callbackObject == null)
                    {
                        LogSystem.LogWarning("Guide Data error : AddEventCallBack target is null;view = ", info.callbackViewName, " path = ", info.callbackPath);
                        return;
                    }
                    VCJoystickDragEvent _event = callbackObject.AddComponent<VCJoystickDragEvent>();
                    _event.SetCallBack(GuideCallBack, info.fAutoTimer);
                    // callbackValue is parsed as an integer and cast to
                    // VCJoystickDragEvent.DragDirection. The configured number must match that
                    // enum's value.
                    VCJoystickDragEvent.DragDirection _dir = (VCJoystickDragEvent.DragDirection)UtilTools.IntParse(info.callbackValue);
                    _event.SetDragDirection(_dir);
                }
                break;
            case (int)GuideData.CallbackFlag.BUTTON_CLICK:
                {
                    GameObject callbackObject = null;
                    // Pack-data units attach to the item object taken from the pack instead of a
                    // view path. The log line below still reports the view and path fields.
                    if (info.bPackData)
                    {
                        callbackObject = GuideTool.GetPackItem(info.itemID);
                    }
                    else
                    {
                        callbackObject = GuideTool.GetViewObject(info.callbackViewName, info.callbackPath);
                    }
                    if (callbackObject == null)
                    {
                        LogSystem.LogWarning("Guide Data error : AddEventCallBack target is null;view = ", info.callbackViewName, " path = ", info.callbackPath);
                        return;
                    }
                    // AddComponent is called each time this runs, so the same object can collect
                    // one component per dispatch of a callback unit.
                    ButtonClickEvent _event = callbackObject.AddComponent<ButtonClickEvent>();
                    _event.SetCallBack(GuideCallBack, info.fAutoTimer);
                }
                break;
            case (int)GuideData.CallbackFlag.OBJECT_DRAG:
                {
                    GameObject callbackObject = GuideTool.GetViewObject(info.callbackViewName, info.callbackPath);
                    if (callbackObject == null)
                    {
                        LogSystem.LogWarning("Guide Data error : AddEventCallBack target is null;view = ", info.callbackViewName, " path = ", info.callbackPath);
                        return;
                    }
                    ObjectDragEvent _event = callbackObject.AddComponent<ObjectDragEvent>();
                    _event.SetCallBack(GuideCallBack, info.fAutoTimer);
                }
                break;
            case (int)GuideData.CallbackFlag.BUTTONCLICK_PRESS:
                {
                    GameObject callbackObject = null;
                    if (info.bPackData)
                    {
                        callbackObject = GuideTool.GetPackItem(info.itemID);
                    }
                    else
                    {
                        callbackObject = GuideTool.GetViewObject(info.callbackViewName, info.callbackPath);
                    }
                    if (callbackObject == null)
                    {
                        LogSystem.LogWarning("Guide Data error : AddEventCallBack target is null;view = ", info.callbackViewName, " path = ", info.callbackPath);
                        return;
                    }
                    ButtonClickOrPressEvent _event = callbackObject.AddComponent<ButtonClickOrPressEvent>();
                    _event.SetCallBack(GuideCallBack, info.fAutoTimer);
                }
                break;
            case (int)GuideData.CallbackFlag.BUTTON_PRESS:
                {
                    GameObject callbackObject = null;
                    if (info.bPackData)
                    {
                        callbackObject = GuideTool.GetPackItem(info.itemID);
                    }
                    else
                    {
                        callbackObject = GuideTool.GetViewObject(info.callbackViewName, info.callbackPath);
                    }
                    if (callbackObject == null)
                    {
                        LogSystem.LogWarning("Guide Data error : AddEventCallBack target is null;view = ", info.callbackViewName, " path = ", info.callbackPath);
                        return;
                    }
                    ButtonPressEvent _event = callbackObject.AddComponent<ButtonPressEvent>();
                    _event.SetCallBack(GuideCallBack, info.fAutoTimer);
                }
                break;
            default:
                {
                    SendGuideUnNormalDate();
                }
                break;
        }
    }

    private static bool VectorReasonable(Vector3 v, string functionName)
    {
        // Returns true only when v is not the sentinel and x and y both lie within half the screen
        // size on each side of the centre. For example, with a ScreenWidth of 1280, x must be
        // within [-640, 640], so x = 700 is rejected. z is not checked. On rejection it either
        // schedules a 0.4-second retry, replacing any pending one, or sends the failure once
        // waitCount is past 5.
        if (v == Vector3NULL)
        {
            if (waitCount > 5)
            {
                LogSystem.LogWarning("MaskToDo--->Guide Data error : vector4 is null");
                SendGuideUnNormalDate();
            }
            else
            {
                if (TimerManager.IsHaveTimer("GuideManagerVectorReasonable"))
                {
                    TimerManager.DestroyTimer("GuideManagerVectorReasonable");
                }
                // AddTimer under a fixed name, together with the destroy just above, keeps at most
                // one retry pending for the current unit.
                TimerManager.AddTimer("GuideManagerVectorReasonable", 0.4f, GuideDelayOrAgainExecute);
                waitCount++;
            }
            return false;
        }
        else
        {
            if (v.x < -(GUIManager.ScreenWidth / 2) || v.x > (GUIManager.ScreenWidth / 2) || v.y < -(GUIManager.ScreenHeight / 2) || v.y > (GUIManager.ScreenHeight / 2))
            {
                if (waitCount > 5)
                {
                    LogSystem.LogWarning("Guide Data error : vector3 is null");
                    SendGuideUnNormalDate();
                }
                else
                {
                    if (TimerManager.IsHaveTimer("GuideManagerVectorReasonable"))
                    {
                        TimerManager.DestroyTimer("GuideManagerVectorReasonable");
                    }
                    TimerManager.AddTimer("GuideManagerVectorReasonable", 0.4f, GuideDelayOrAgainExecute);
                    waitCount++;
                }
                return false;
            }
        }
        return true;
    }

    private static bool VectorReasonable(Vector4 v, string functionName)
    {
        // Same rules as the Vector3 overload, applied to a mask rectangle. Only x and y are tested
        // against the screen bounds, and z and w are not checked. functionName appears in the
        // warning text.
        if (v == Vector4NULL)
        {
            if (waitCount > 5)
            {
                LogSystem.LogWarning(functionName, "--->Guide Data error : vector4 is null");
                SendGuideUnNormalDate();
            }
            else
            {
                if (TimerManager.IsHaveTimer("GuideManagerVectorReasonable"))
                {
                    TimerManager.DestroyTimer("GuideManagerVectorReasonable");
                }
                TimerManager.AddTimer("GuideManagerVectorReasonable", 0.4f, GuideDelayOrAgainExecute);
                waitCount++;
            }
            return false;
        }
        else
        {
            if (v.x < -(GUIManager.ScreenWidth / 2) || v.x > (GUIManager.ScreenWidth / 2) || v.y < -(GUIManager.ScreenHeight / 2) || v.y > (GUIManager.ScreenHeight / 2))
            {
                if (waitCount > 5)
                {
                    LogSystem.LogWarning(functionName, "--->Guide Data error : vector4 is null");
                    SendGuideUnNormalDate();
                }
                else
                {
                    if (TimerManager.IsHaveTimer("GuideManagerVectorReasonable"))
                    {
                        TimerManager.DestroyTimer("GuideManagerVectorReasonable");
                    }
                    TimerManager.AddTimer("GuideManagerVectorReasonable", 0.4f, GuideDelayOrAgainExecute);
                    waitCount++;
                }
                return false;
            }
        }
        return true;
    }
    #endregion

    #region
    //用于获取当前新手引导体用到的界面名称
    private static void GetCurrentGuideView()
    {
        // Gathers the units of every sequence in step mGuideStep, not just the one being played,
        // so views needed later in the step stay open. Each unit adds at most one view name,
        // except icon units, which can add two. The first matching branch decides, in the same
        // order as HasCurGuideView, and duplicates are skipped.
        currentGuideView.Clear();
        List<BeginnerGuideInfo.GuideUnit> infoList = new List<BeginnerGuideInfo.GuideUnit>();
        Dictionary<int, BeginnerGuideInfo> stepList = GuideData.guideDatas[mGuideStep];

        // If the step has no entry, the list stays empty. HideUnGuideView would then hide every
        // open view not marked isGuideDefault.
        if (stepList == null)
        {
            return;
        }

        foreach (int key in stepList.Keys)
        {
            if (stepList[key] == null)
                continue;
            List<BeginnerGuideInfo.GuideUnit> curStepInfoList = stepList[key].Units;

            if (curStepInfoList == null)
                continue;

            // j holds the count cached at the start of the loop, the same idiom used throughout
            // this class.
            for (int j = curStepInfoList.Count, i = 0; i < j; ++i)
            {
                if (curStepInfoList[i] != null)
                {
                    infoList.Add(curStepInfoList[i]);
                }
            }
        }

        if (infoList == null || infoList.Count <= 0)
        {
            return;
        }

        for (int j = infoList.Count, i = 0; i < j; ++i)
        {
            BeginnerGuideInfo.GuideUnit g = infoList[i];

            if (g == null)
                continue;

            if (g.bPackData)
            {
                if (!currentGuideView.Contains("CharacterPanel"))
                {
                    currentGuideView.Add("CharacterPanel");
                }
            }
            else if (g.isCallBack)
            {
                if (!string.IsNullOrEmpty(g.callbackViewName))
                {
                    if (!currentGuideView.Contains(g.callbackViewName))
                    {
                        currentGuideView.Add(g.callbackViewName);
                    }
                }
            }
            else if (g.maskUnit != null && g.maskUnit.readPath)
            {
                if (!string.IsNullOrEmpty(g.maskUnit.viewName))
                {
                    if (!currentGuideView.Contains(g.maskUnit.viewName))
                    {
                        currentGuideView.Add(g.maskUnit.viewName);
                    }
                }
            }
            else if (g.gesturesUnit != null && g.gesturesUnit.readPathV3)
            {
                if (!string.IsNullOrEmpty(g.gesturesUnit.viewName))
                {
                    if (!currentGuideView.Contains(g.gesturesUnit.viewName))
                    {
                        currentGuideView.Add(g.gesturesUnit.viewName);
                    }
                }
            }
            else if (g.iconUnit != null)
            {
                if (g.iconUnit.readPath1)
                {
                    if (!string.IsNullOrEmpty(g.iconUnit.viewName1))
                    {
                        if (!currentGuideView.Contains(g.iconUnit.viewName1))
                        {
                            currentGuideView.Add(g.iconUnit.viewName1);
                        }
                    }
                }
                if (g.iconUnit.readPath2)
                {
                    if (!string.IsNullOrEmpty(g.iconUnit.viewName2))
                    {
                        if (!currentGuideView.Contains(g.iconUnit.viewName2))
                        {
                            currentGuideView.Add(g.iconUnit.viewName2);
                        }
                    }
                }
            }
            else if (g.boxUnit != null && g.boxUnit.readPath)
            {
                if (!string.IsNullOrEmpty(g.boxUnit.viewName))
                {
                    if (!currentGuideView.Contains(g.boxUnit.viewName))
                    {
                        currentGuideView.Add(g.boxUnit.viewName);
                    }
                }
            }
            else if (g.speHandUnit != null && g.speHandUnit.readPath)
            {
                if (!string.IsNullOrEmpty(g.speHandUnit.viewName))
                {
                    if (!currentGuideView.Contains(g.speHandUnit.viewName))
                    {
                        currentGuideView.Add(g.speHandUnit.viewName);
                    }
                }
            }
        }
    }

    //隐藏不在新手引导使用到的界面
    private static void HideUnGuideView()
    {
        // Goes over a copy of the view map's keys. Any view that is registered, showing, not
        // marked isGuideDefault and not in currentGuideView is hidden. Afterwards the wait mask is
        // closed and its server-wait timer cancelled, because a new prompt is about to be shown.
        if (GUIManager.mViewMaps == null) return;
        List<string> allView = new List<string>(GUIManager.mViewMaps.Keys);

        for (int j = allView.Count, i = 0; i < j; ++i)
        {
            if (GUIManager.mViewMaps[allView[i]] != null)
            {
                if (GUIManager.mViewMaps[allView[i]].isGuideDefault)
                {
                    continue;
                }
                if (currentGuideView.Contains(allView[i]))
                {
                    continue;
                }
                if (GUIManager.mViewMaps[allView[i]].IsShow())
                {
                    GUIManager.mViewMaps[allView[i]].Hiding();
                }
            }
        }
        CloseMaskWaitView(true);
    }
    //新手引导播放完成
    private static void GuideCallBack()
    {
        // Advances the guide. GuideCallBack is the single completion path used by the panel
        // prompts, the event components and the 3D markers. The mask setting of the finished unit
        // is saved before the cursor moves.
        if (!guiding)
        {
            return;
        }
        if (mGuideInfo == null)
        {
            bMask = false;
        }
        else
        {
            bMask = mGuideInfo.mask;
        }
        // Next moves the sequence cursor forward. A null result means the finished unit was the
        // last one, so completion is reported. Otherwise PerformGuide waits for the next unit's
        // views.
        mGuideInfo = GuideData.guideDatas[mGuideStep][mGuideIndex].Next;
        if (mGuideInfo == null)
        {
            SendGuideCompleteDate();
        }
        else
        {
            PerformGuide();
        }
    }
    #endregion

    #region 服务器交互函数
    //新手引导完成
    private static bool SendGuideCompleteDate()
    {
        // Hides the guide panel. Then, if the finished unit used a mask and the following index is
        // not flagged abnormal, it shows a wait mask that the 5-second timer clears if nothing
        // closes it earlier. It then sends GUIDE_NEXT and returns whether SendCustom succeeded.
        HideGuideView();
        if (bMask && (!GuideData.UnNormalData(mGuideStep, (mGuideIndex + 1))))
        {
            OpenMaskWaitView();
            // Five seconds bounds how long input stays blocked while the client waits for the
            // server to start the next sequence.
            TimerManager.AddDelayTimer("GuideWaitForServer", 5.0f, OnGuideWaitForServer);
        }
        guiding = false;
        if (GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE, (int)GuideType.GUIDE_NEXT))
            return true;
        return false;
    }

    private static void OnGuideWaitForServer()
    {
        // Passes false because the timer that called this has already fired, so there is nothing
        // to cancel.
        CloseMaskWaitView(false);
    }
    //新手引导时发生异常
    private static bool SendGuideUnNormalDate()
    {
        // Every handler's error path comes here. The panel is hidden, guiding is cleared so
        // pending callbacks are ignored, and GUDIE_FAIL is sent. The return value is SendCustom's
        // result.
        HideGuideView();
        guiding = false;
        if (GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE, (int)GuideType.GUDIE_FAIL))
            return true;
        return false;
    }

    //跳过新手引导
    public static bool SendSkipGuide()
    {
        // Public skip path. It hides the panel, clears guiding and reports GUIDE_SUCCESS to the
        // server rather than a failure.
        HideGuideView();
        guiding = false;
        if (GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUIDE, (int)GuideType.GUIDE_SUCCESS))
            return true;
        return false;
    }

    private static void HideGuideView()
    {
        // Fetches the panel again by name rather than trusting the cached guideView, which may
        // still be null if no handler has run.
        guideView = GUIManager.GetView<GuideViewPanel>("GuideViewPanel");
        if (guideView != null && guideView.IsShow())
        {
            guideView.Hiding();
        }
    }
    #endregion

    #region 数据参数定义
    //向服务期发送新手引导数据
    private enum GuideType
    {
        /// <summary>
        /// These are sent as int through SendCustom, so their implicit values 0, 1 and 2 are what
        /// the server receives. Reordering or inserting members changes what is sent.
        /// </summary>
        GUIDE_SUCCESS,
        GUIDE_NEXT,
        GUDIE_FAIL,
    };
    #endregion

    static void CallOpenMaskWaitView(IView view, params object[] args)
    {
        // A params array is empty rather than null when no arguments are passed, as in
        // OpenMaskWaitView, so this check passes for that call.
        if (args != null)
        {
            guideView = view as GuideViewPanel;
            if (guideView != null)
            {
                guideView.OpenMaskWaitView();
            }
        }
    }

    static void OpenMaskWaitView()
    {
        if (!GUIManager.HasView<GuideViewPanel>())
        {
            GUIManager.ShowView<GuideViewPanel>();
        }
        // The panel is shown first if needed, so the wait mask can open even after HideGuideView
        // has hidden it.
        GUIManager.CallViewFunc<GuideViewPanel>(CallOpenMaskWaitView);
    }

    static void CloseMaskWaitView(bool result = false)
    {
        // true also cancels the "GuideWaitForServer" timer; HideUnGuideView passes true. The
        // timer's own handler passes false. The mask is closed only if the panel is currently
        // showing.
        if (result)
        {
            TimerManager.DestroyTimer("GuideWaitForServer");
        }
        guideView = GUIManager.GetView<GuideViewPanel>("GuideViewPanel");
        if (guideView != null && guideView.IsShow())
        {
            guideView.CloseMaskWaitView();
        }
    }

    public static void SetGuideNpc(BeginnerGuideInfo.GuideUnit mGuideInfo, System.Action callback)
    {
        // The parameter hides the static mGuideInfo, so this works on whatever unit the caller
        // passes in. Only a missing unit or npcUnit sends the failure message. A missing NPC or
        // head point returns silently, and the callback is never called.
        if (mGuideInfo == null || mGuideInfo.npcUnit == null)
        {
            SendGuideUnNormalDate();
            return;
        }

        CGameObject cNpc = GuideTool.GetNpc(mGuideInfo.npcUnit.npcType);
        if (cNpc == null)
        {
            return;
        }

        if (cNpc.mFbxHeadPoint == null)
        {
            return;
        }

        Transform point = cNpc.mFbxHeadPoint.transform;

        if (point == null)
        {
            return;
        }

        // The marker loads asynchronously, so the callback runs later, when loading finishes. Any
        // exception while creating the marker is swallowed, and the callback is not called in that
        // case.
        ResourceManager.LoadAsset(mGuideInfo.npcUnit.resources, (VarStore args) =>
        {
            try
            {
                GameObject prefab = args[0] as GameObject;
                GameObject marker = UnityEngine.Object.Instantiate(prefab) as GameObject;
                // Parenting to the head point and then resetting the local position and scale puts
                // the marker exactly on that point, and it moves with the NPC.
                marker.transform.parent = point;
                marker.transform.localPosition = Vector3.zero;
                marker.transform.localScale = Vector3.one;

                if (callback != null)
                    callback();
            }
            catch (System.Exception)
            {
            }
        }, null);
    }

    public static void SetGuidePosition(BeginnerGuideInfo.GuideUnit mGuideInfo, System.Action callback, bool isCallBack)
    {
        // The parameter hides the static mGuideInfo. A unit without positionUnit fails the guide.
        // Otherwise a marker is placed on the ground under the configured x and z.
        if (mGuideInfo == null || mGuideInfo.positionUnit == null)
        {
            SendGuideUnNormalDate();
            return;
        }

        Vector3 v = Vector3.zero;
        v.x = mGuideInfo.positionUnit.position.x;
        // The configured y is not used. The terrain is sampled at x and z, and the sampled height
        // becomes the marker's y. For example, a position of (12, 99, -4) with a sampled height of
        // 3.5 places the marker at (12, 3.5, -4).
        v.y = 0.0f;
        v.z = mGuideInfo.positionUnit.position.z;

        float height = GameScene.mainScene.SampleHeight(v, true);

        v.x = mGuideInfo.positionUnit.position.x;
        v.y = height;
        v.z = mGuideInfo.positionUnit.position.z;

        Vector3 point = v;

        // callbackValue is read here as a float trigger distance. It is applied only when
        // positive, so 0 or unparsable text leaves Guide3DMoveEvent with its own setting.
        float distance = UtilTools.FloatParse(mGuideInfo.callbackValue);

        ResourceManager.LoadAsset(mGuideInfo.positionUnit.resources, (VarStore args) =>
        {
            try
            {
                GameObject prefab = args[0] as GameObject;
                GameObject marker = UnityEngine.Object.Instantiate(prefab) as GameObject;
                marker.transform.position = point;

                // Without isCallBack, the step completes as soon as the marker exists. With it,
                // Guide3DMoveEvent owns the callback and fAutoTimer and decides when to call back.
                if (!isCallBack)
                {
                    if (callback != null)
                        callback();
                }
                else
                {
                    Guide3DMoveEvent _event = marker.AddComponent<Guide3DMoveEvent>();

                    if (distance > 0)
                        _event.SetDistance(distance);

                    _event.SetCallBack(callback, mGuideInfo.fAutoTimer);
                }
            }
            catch (System.Exception)
            {
                // If loading or instantiating fails, an empty GameObject named "Guide3DMove"
                // stands in at the same point. The callback or move event is then set up the same
                // way, so the step can still complete.
                GameObject marker = new GameObject("Guide3DMove");
                marker.transform.position = point;

                if (!isCallBack)
                {
                    if (callback != null)
                        callback();
                }
                else
                {
                    Guide3DMoveEvent _event = marker.AddComponent<Guide3DMoveEvent>();

                    if (distance > 0)
                        _event.SetDistance(distance);

                    _event.SetCallBack(callback, mGuideInfo.fAutoTimer);
                }
            }
        }
        , null);
    }
}

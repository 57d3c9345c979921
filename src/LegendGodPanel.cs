/*
 * Drives a full-screen view for browsing, activating and arranging legend gods. The first page has
 * a selectable god list, a 3D model and four info tabs; the second, matrix page has six slots that
 * other activated gods can occupy. Selecting a row in the first grid sets mNowSelectGod, which
 * most other methods read, loads the model and asks the server for that god's matrix record.
 * Server replies arrive through OnGodListen and property changes through the data manager's
 * delegates, and both rebuild the grids and refresh the sub-panels. Timers drive the per-second
 * cooldown labels, the rotating matrix backgrounds and the idle animation.
 */
using ZenvaLor.Interface;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the sub-panels built in OnStart, forwards clicks that match none of its own widgets to them
/// in OnClick, and destroys them in OnDestroy.
/// </summary>
public class LegendGodPanel : IView
{
    /// <summary>
    /// One occupied matrix slot: the id of the god placed there and the slot index, which matches
    /// the index into mMatrixHeadInfoList. OnGodListen creates these from the record message and
    /// MatrxiListIsContain searches them by mHangIndex; the default of -1 matches no slot.
    /// </summary>
    public class MatrixSelectInfo
    {
        public string mHangGodId = string.Empty;
        public int mHangIndex = -1;
    }

    /// <summary>
    /// Widgets of one of the six matrix slot icons on the second page. OnStart adds them in
    /// itemHeadNode1..6 order, so the list index equals the slot index.
    /// </summary>
    private class MatrixItemInfo
    {
        public UILabel mlbDes;
        public UITexture mspHead;
        public UISprite mspBackQuilty;
    }

    /// <summary>
    /// FirstPanel is the god list page. SecondPanel_One means the matrix page was requested and the
    /// next LEGEND_GOD_MATRIX_RECORD reply should slide it in. SecondPanel_Already means it is
    /// showing, so later records refresh it and blink its prop panel.
    /// </summary>
    private enum ScenePanelState
    {
        FirstPanel,
        SecondPanel_One,
        SecondPanel_Already
    }

    /// <summary>
    /// Left adds rotateSpeed to the stored angle and Right subtracts it, so the two matrix
    /// backgrounds turn in opposite directions.
    /// </summary>
    private enum RotateType
    {
        Left,
        Right
    }

    /// <summary>
    /// Picks the tween in StartMovePanel; Init only toggles page visibility and moves nothing.
    /// </summary>
    private enum MoveState
    {
        MoveToSecond,
        MoveToFirst,
        Init
    }

    /// <summary>
    /// Values 0 to 3 double as indices into mGodPropTags, so this order must match the tag order
    /// assigned in OnStart.
    /// </summary>
    private enum FirstPropTagsType
    {
        Prop,
        Skill,
        MatrixInfo,
        Extract
    }

    private UIButton mCloseBtn;

    private UIButton mHelpBtn;

    private UITexture mModelBG;

    private UITexture mModelTitle;

    private GameObject model;

    private UIWidget mModelTexture;

    private UISprite sp_LeftArrow;

    private UISprite sp_RightArrow;

    private GameObject modelParent;

    private GameObject mDiPanEffect;

    private GameObject mActNode;

    private GameObject mChangeNode;

    private GameObject mResetNode;

    private GameObject mRestNode;

    private UISprite mspRestBtn;

    private UISprite mActivateBtn;

    private UILabel mLbActNeedItem;

    private UISprite mChangeBtn;

    private UISprite mResetBtn;

    private UILabel mLbCoolTime;

    private UIButton mEnterMatrixBtn;

    private GameObject mModelInfoNode;

    private GameObject mMatrixInfoNode;

    private UIButton mEnterMainBtn;

    private UIGrid mGodHeadItemGrid;

    private UIGrid mGodMatrixHeadGrid;

    private GameObject mFirstGridObj;

    private GameObject mSecondGridObj;

    private GameObject mPropNode;

    private GameObject mFirstPropNode;

    private GameObject mFirstPropInfoNode;

    private GameObject mFirstSkillInfoNode;

    private GameObject mFirstMatrixInfoNode;

    private GameObject mSecondTipsInfoNode;

    private GameObject mPackNode;

    private UIButton mClosePackBtn;

    private GameObject mSecondPropNode;

    private UITexture mtxMatrixTitle;

    private UITexture mtxMatrixBack1;

    private GameObject mBack1BackNode;

    private UITexture mtxMatrixBack2;

    private UITexture mspMainHeadIcon;

    private UISprite mspMainHeadBack;

    private LegendGodFirstPropPanel mFirstProp_PropPanel;

    private LegendGodFirstSkillPanel mFirstProp_SkillPanel;

    private LegendGodFirstMatrixPanel mFirstProp_MatrixPanel;

    private LegendGodFirstExtractPanel mFirstProp_ExtractPanel;

    private LegendGodGodTipInfoPanel mSecond_PropTipsPanel;

    private LegendGodMatrixPropPanel mSecond_PropPanel;

    private LegendGodPackPanel mPackPanel;

    /// <summary>
    /// God table shared with LegendGodDataManager and assigned in OnShow. It is looked up with god
    /// ids (mGodId, mHangGodId, mCdList entries) and with the Config string of view objects.
    /// </summary>
    private DictionaryEx<string, LegendGodInfo> mLegendGodInfoDic;

    /// <summary>
    /// The god selected in the first grid, assigned only in ClickGodTabItem. The buttons, the
    /// matrix page, the CD timer and on_cd_change dereference it directly, so a selection must
    /// exist before those paths run.
    /// </summary>
    private LegendGodInfo mNowSelectGod;

    private LegendGodPanel.ScenePanelState mySceneState;

    /// <summary>
    /// Accumulated Z angles in degrees for the two matrix backgrounds. OnRotateSp advances them and
    /// nothing wraps them to 360.
    /// </summary>
    private float matrixBack_1_rotateAngle;

    private float matrixBack_2_rotateAngle;

    /// <summary>
    /// Effect spawned under mBack1BackNode on LEGEND_GOD_MATRIX_UP; OnLoadBackEffectOver stores it
    /// once its load finishes.
    /// </summary>
    private GameObject matrixeffectObj;

    /// <summary>
    /// Target x for the prop-node slide in StartMovePanel. It starts at 0 and this class never
    /// writes it.
    /// </summary>
    private float propNodeEnd_X;

    /// <summary>
    /// Tab sprites indexed by FirstPropTagsType: prop, skill, matrix info, extract.
    /// </summary>
    private UISprite[] mGodPropTags = new UISprite[4];

    /// <summary>
    /// Six slot widget sets. Indices 0 to 5 are the slot positions that
    /// LegendGodConfigManager.GetLockLevel and mHangIndex refer to.
    /// </summary>
    private List<LegendGodPanel.MatrixItemInfo> mMatrixHeadInfoList = new List<LegendGodPanel.MatrixItemInfo>();

    /// <summary>
    /// Matrix occupancy of the selected god. It is cleared on each new selection and rebuilt from
    /// every LEGEND_GOD_MATRIX_RECORD message, and this same list instance is handed to the
    /// sub-panels.
    /// </summary>
    private List<LegendGodPanel.MatrixSelectInfo> mMatrixSelectInfoList = new List<LegendGodPanel.MatrixSelectInfo>();

    /// <summary>
    /// Ids of gods whose rows currently show a cooldown. UpdateShowGodHeadGrid adds them and
    /// OnRefreshGridCD drops them once their cooldown reaches zero.
    /// </summary>
    private List<string> mCdList = new List<string>();

    /// <summary>
    /// Last handled first-grid index, which ClickGodTabItem ignores if it comes again. Every row
    /// redraw resets it to -1, so the same row can be handled again after a grid rebuild.
    /// </summary>
    private int m_iCurTabIndex = -1;

    /// <summary>
    /// Previously selected matrix-grid index, whose background ClickMatrixGodTabItem turns off
    /// before highlighting a new one; row redraws also reset it to -1.
    /// </summary>
    private int m_iMatrixCurIndex = -1;

    /// <summary>
    /// Seconds passed to ButtonCoolTimerManager.Click; a false result from that check drops the
    /// click.
    /// </summary>
    private float buttonClickInterval = 0.2f;

    /// <summary>
    /// Timers are created, checked and destroyed by these string keys, so each key must stay
    /// distinct from other running timers.
    /// </summary>
    private string mgridCdTimerManagerName = "firstGridCdManagerName";

    private string mModelCDTimerName = "MainModelTimeName";

    private string suoSpName = "mijingsuo";

    private string rotateMatrixBackTimeName = "rotateMatrixBack";

    /// <summary>
    /// A 0.03 s tick that adds 0.5 degrees turns each background at about 16.7 degrees per second
    /// (0.5 / 0.03).
    /// </summary>
    private float rotateRepeatTime = 0.03f;

    private float rotateSpeed = 0.5f;

    /// <summary>
    /// Activation slide: over 0.8 s the model node goes from x 371 to x 81 and the prop node from x
    /// 922.77 to x 292.4. InitModelPropNodePos fills in the y values.
    /// </summary>
    private float moveModelTime = 0.8f;

    private float beforeActModelPosX = 371f;

    private float endActModelPosX = 81f;

    private Vector3 beforeModelVec = Vector3.zero;

    private Vector3 endModelVec = Vector3.zero;

    private float beforePropNodePosX = 922.77f;

    private float endPropNodePosX = 292.4f;

    private Vector3 beforePropNodeVec = Vector3.zero;

    private Vector3 endPropNodeVec = Vector3.zero;

    private string moveModelTimerName = "moveModelTimerName";

    /// <summary>
    /// Sprite names for an unselected and a selected tab.
    /// </summary>
    private string yeQianUpName = "yijiyeqianbtn-up";

    private string yeQianDownName = "yijiyeqianbtn-down";

    /// <summary>
    /// Page-switch slide: over 0.7 s the prop node goes from x 598.51 to propNodeEnd_X and the head
    /// grid from x 712 to x -493. SetMovePos builds the vectors.
    /// </summary>
    private float moveNeedTime = 0.7f;

    private float propNodeStart_X = 598.51f;

    private float gridNodeStart_X = 712f;

    private float gridNodeEnd_X = -493f;

    private Vector3 propStartVec = Vector3.zero;

    private Vector3 propEndVec = Vector3.zero;

    private Vector3 gridStartVec = Vector3.zero;

    private Vector3 gridEndVec = Vector3.zero;


    /// <summary>
    /// Sets base view flags: a 1280 by 720 mask, model depth 700, full-screen mode and hiding the
    /// main view while this view is up.
    /// </summary>
    public LegendGodPanel() : base("LegendGodPanel")
    {
        this.bEarlyZ = true;
        Vector3 maskSize = Vector3.zero;
        maskSize.x = 1280f;
        maskSize.y = 720f;
        this.maskSize = maskSize;
        this.bAdaptUIZ = true;
        this.MODEL_Z = 700f;
        this.bFullScreenView = true;
        this.isHideMainView = true;
    }


    /// <summary>
    /// Binds every widget by child path once and loads the fixed background textures. Wires both
    /// head grids to their row-fill and select callbacks, then creates the sub-panels; the matrix
    /// prop panel, tips panel and pack panel start hidden.
    /// </summary>
    public override void OnStart()
    {
        this.mModelInfoNode = this.GetChild("ModelInfo");
        this.modelParent = this.GetChild("ModelInfo/Model");
        this.mModelTexture = this.GetChild<UIWidget>("ModelInfo/Model/ModelTexture");
        this.sp_LeftArrow = this.GetChild<UISprite>("ModelInfo/CircleArrow/LeftArrow");
        this.sp_RightArrow = this.GetChild<UISprite>("ModelInfo/CircleArrow/RightArrow");
        this.mActNode = this.GetChild("ModelInfo/ActiveNode");
        this.mActivateBtn = this.GetChild<UISprite>("ModelInfo/ActiveNode/Activate");
        this.mLbActNeedItem = this.GetChild<UILabel>("ModelInfo/ActiveNode/ActiveItem");
        this.mChangeNode = this.GetChild("ModelInfo/ChangeNode");
        this.mChangeBtn = this.GetChild<UISprite>("ModelInfo/ChangeNode/Change");
        this.mResetNode = this.GetChild("ModelInfo/ResetNode");
        this.mResetBtn = this.GetChild<UISprite>("ModelInfo/ResetNode/Reset");
        this.mRestNode = this.GetChild("ModelInfo/RestNode");
        this.mspRestBtn = this.GetChild<UISprite>("ModelInfo/RestNode/Reset");
        this.mLbCoolTime = this.GetChild<UILabel>("ModelInfo/ResetNode/ColdTime");
        this.mModelBG = this.GetChild<UITexture>("Background");
        this.mModelTitle = this.GetChild<UITexture>("ModelInfo/title");
        UtilTools.SetMainTexture(this.mModelBG, UtilTools.StringBuilder(new object[]
        {
            ResourceDefine.UITexPath, 
            "BackGrounds/fengshenbangbeijing"
        }));
        UtilTools.SetMainTexture(this.mModelTitle, UtilTools.StringBuilder(new object[]
        {
            ResourceDefine.UITexPath, 
            "BackGrounds/fengshenbang"
        }));
        this.mEnterMatrixBtn = this.GetChild<UIButton>("ModelInfo/EnterMatrix");
        this.mEnterMainBtn = this.GetChild<UIButton>("ModelMatrixNode/EnterModel");
        this.mMatrixInfoNode = this.GetChild("ModelMatrixNode");
        this.mtxMatrixTitle = this.GetChild<UITexture>("ModelMatrixNode/title");
        UtilTools.SetMainTexture(this.mtxMatrixTitle, UtilTools.StringBuilder(new object[]
        {
            ResourceDefine.UITexPath, 
            "BackGrounds/yuanshenzhenyuan"
        }));
        this.mtxMatrixBack1 = this.GetChild<UITexture>("ModelMatrixNode/back1");
        this.mBack1BackNode = this.GetChild("ModelMatrixNode/back1/backback");
        UtilTools.SetMainTexture(this.mtxMatrixBack1, UtilTools.StringBuilder(new object[]
        {
            ResourceDefine.UITexPath, 
            "BackGrounds/LegendMatrixBack1"
        }));
        this.mtxMatrixBack2 = this.GetChild<UITexture>("ModelMatrixNode/back2");
        UtilTools.SetMainTexture(this.mtxMatrixBack2, UtilTools.StringBuilder(new object[]
        {
            ResourceDefine.UITexPath, 
            "BackGrounds/LegendMatrixBack2"
        }));
        this.mCloseBtn = this.GetChild<UIButton>("CloseBtn");
        this.mHelpBtn = this.GetChild<UIButton>("HelpBtn");
        this.mFirstGridObj = this.GetChild("GodHeadNode/firstHeadNode");
        this.mGodHeadItemGrid = this.GetChild<UIGrid>("GodHeadNode/firstHeadNode/Grid");
        // UpdateShowGodHeadGrid draws each row and ClickGodTabItem handles selection; both are
        // bound before StartCustom.
        this.mGodHeadItemGrid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.UpdateShowGodHeadGrid));
        this.mGodHeadItemGrid.SelectItem = new UIGrid.OnSelectEvent(this.ClickGodTabItem);
        this.mGodHeadItemGrid.StartCustom();
        // mSecondGridObj and mGodMatrixHeadGrid name the same node, so SetShowWhenClickEnterModel
        // toggles the matrix grid itself.
        this.mSecondGridObj = this.GetChild("GodHeadNode/secondHeadNode/Grid");
        this.mGodMatrixHeadGrid = this.GetChild<UIGrid>("GodHeadNode/secondHeadNode/Grid");
        this.mGodMatrixHeadGrid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.UpdateShowMatrixHeadGrid));
        this.mGodMatrixHeadGrid.SelectItem = new UIGrid.OnSelectEvent(this.ClickMatrixGodTabItem);
        this.mGodMatrixHeadGrid.StartCustom();
        this.mPropNode = this.GetChild("PropNode");
        this.mFirstPropNode = this.GetChild("PropNode/firstNode");
        // Assignment order here must match FirstPropTagsType.
        this.mGodPropTags[0] = this.GetChild<UISprite>("PropNode/firstNode/tagsNode/propbtn");
        this.mGodPropTags[1] = this.GetChild<UISprite>("PropNode/firstNode/tagsNode/skillbtn");
        this.mGodPropTags[2] = this.GetChild<UISprite>("PropNode/firstNode/tagsNode/godMatrixlbtn");
        this.mGodPropTags[3] = this.GetChild<UISprite>("PropNode/firstNode/tagsNode/extractbtn");
        this.mFirstPropInfoNode = this.GetChild("PropNode/firstNode/firstPropNode");
        this.mFirstProp_PropPanel = new LegendGodFirstPropPanel(this.mFirstPropInfoNode);
        this.mFirstSkillInfoNode = this.GetChild("PropNode/firstNode/firstSkillNode");
        this.mFirstProp_SkillPanel = new LegendGodFirstSkillPanel(this.mFirstSkillInfoNode);
        this.mFirstMatrixInfoNode = this.GetChild("PropNode/firstNode/firstMatrixNode");
        this.mFirstProp_MatrixPanel = new LegendGodFirstMatrixPanel(this.mFirstMatrixInfoNode);
        // The extract panel's node is not kept in a field. This panel is shown and hidden through
        // OnShow/OnHide rather than Active.
        this.mFirstProp_ExtractPanel = new LegendGodFirstExtractPanel(this.GetChild("PropNode/firstNode/firstExtractNode"));
        this.mSecondPropNode = this.GetChild("PropNode/secondNode");
        this.mSecond_PropPanel = new LegendGodMatrixPropPanel(this.mSecondPropNode);
        this.mSecond_PropPanel.Active = false;
        this.mSecondTipsInfoNode = this.GetChild("GodTipsInfoNode");
        this.mSecond_PropTipsPanel = new LegendGodGodTipInfoPanel(this.mSecondTipsInfoNode);
        this.mSecond_PropTipsPanel.Active = false;
        this.mPackNode = this.GetChild("PackNode");
        this.mPackPanel = new LegendGodPackPanel(this.mPackNode);
        this.mPackPanel.Active = false;
        this.mClosePackBtn = this.GetChild<UIButton>("ClosePackBtn");
        this.mClosePackBtn.gameObject.SetActive(false);
        this.mspMainHeadIcon = this.GetChild<UITexture>("ModelMatrixNode/headNode/mainHeadNode/head");
        this.mspMainHeadBack = this.GetChild<UISprite>("ModelMatrixNode/headNode/mainHeadNode/headBack");
        // The six slot widget sets are added in node order 1..6. List index i is therefore slot i
        // for MatrxiListIsContain, GetLockLevel and the tips panel's mUpIndex.
        UILabel mlbDes = this.GetChild<UILabel>("ModelMatrixNode/headNode/itemHeadNode1/lb");
        UITexture mspHead = this.GetChild<UITexture>("ModelMatrixNode/headNode/itemHeadNode1/head");
        UISprite mspBackQuilty = this.GetChild<UISprite>("ModelMatrixNode/headNode/itemHeadNode1/headBack");
        LegendGodPanel.MatrixItemInfo item = new LegendGodPanel.MatrixItemInfo();
        item.mlbDes = mlbDes;
        item.mspHead = mspHead;
        item.mspBackQuilty = mspBackQuilty;
        this.mMatrixHeadInfoList.Add(item);
        mlbDes = this.GetChild<UILabel>("ModelMatrixNode/headNode/itemHeadNode2/lb");
        mspHead = this.GetChild<UITexture>("ModelMatrixNode/headNode/itemHeadNode2/head");
        mspBackQuilty = this.GetChild<UISprite>("ModelMatrixNode/headNode/itemHeadNode2/headBack");
        item = new LegendGodPanel.MatrixItemInfo();
        item.mlbDes = mlbDes;
        item.mspHead = mspHead;
        item.mspBackQuilty = mspBackQuilty;
        this.mMatrixHeadInfoList.Add(item);
        mlbDes = this.GetChild<UILabel>("ModelMatrixNode/headNode/itemHeadNode3/lb");
        mspHead = this.GetChild<UITexture>("ModelMatrixNode/headNode/itemHeadNode3/head");
        mspBackQuilty = this.GetChild<UISprite>("ModelMatrixNode/headNode/itemHeadNode3/headBack");
        item = new LegendGodPanel.MatrixItemInfo();
        item.mlbDes = mlbDes;
        item.mspHead = mspHead;
        item.mspBackQuilty = mspBackQuilty;
        this.mMatrixHeadInfoList.Add(item);
        mlbDes = this.GetChild<UILabel>("ModelMatrixNode/headNode/itemHeadNode4/lb");
        mspHead = this.GetChild<UITexture>("ModelMatrixNode/headNode/itemHeadNode4/head");
        mspBackQuilty = this.GetChild<UISprite>("ModelMatrixNode/headNode/itemHeadNode4/headBack");
        item = new LegendGodPanel.MatrixItemInfo();
        item.mlbDes = mlbDes;
        item.mspHead = mspHead;
        item.mspBackQuilty = mspBackQuilty;
        this.mMatrixHeadInfoList.Add(item);
        mlbDes = this.GetChild<UILabel>("ModelMatrixNode/headNode/itemHeadNode5/lb");
        mspHead = this.GetChild<UITexture>("ModelMatrixNode/headNode/itemHeadNode5/head");
        mspBackQuilty = this.GetChild<UISprite>("ModelMatrixNode/headNode/itemHeadNode5/headBack");
        item = new LegendGodPanel.MatrixItemInfo();
        item.mlbDes = mlbDes;
        item.mspHead = mspHead;
        item.mspBackQuilty = mspBackQuilty;
        this.mMatrixHeadInfoList.Add(item);
        mlbDes = this.GetChild<UILabel>("ModelMatrixNode/headNode/itemHeadNode6/lb");
        mspHead = this.GetChild<UITexture>("ModelMatrixNode/headNode/itemHeadNode6/head");
        mspBackQuilty = this.GetChild<UISprite>("ModelMatrixNode/headNode/itemHeadNode6/headBack");
        item = new LegendGodPanel.MatrixItemInfo();
        item.mlbDes = mlbDes;
        item.mspHead = mspHead;
        item.mspBackQuilty = mspBackQuilty;
        this.mMatrixHeadInfoList.Add(item);
        // The effect loads asynchronously under the model parent. OnLoadEffectOver stores it, and
        // SetDiPanEffectPos repositions it each time a model finishes loading.
        UtilTools.InstantiateUIEffectLayer(this.modelParent.transform, "E3000002", Vector3.one, Vector3.zero, new Action<GameObject>(this.OnLoadEffectOver), LayerMask.NameToLayer("UI"), 3);
        LegendGodConfigManager.InitData();
    }


    /// <summary>
    /// Rebuilds state each time the view opens. Slide positions are read before any tween moves the
    /// nodes, and callbacks are registered before the data is read. The god list is rebuilt with
    /// its first row selected, the per-second grid CD timer starts, the first-page layout is
    /// applied and the matrix rotation is stopped.
    /// </summary>
    public override void OnShow()
    {
        // Reads the current y of the model and prop nodes; run after a tween had started, it would
        // capture a moving position.
        this.InitModelPropNodePos();
        this.RegisterServerCall();
        this.RegisterDelegateCall();
        LegendGodDataManager dataManager = Instance.Get<LegendGodDataManager>();
        if (dataManager != null)
        {
            this.mLegendGodInfoDic = dataManager.mLegendGodViewInfo;
        }
        this.UpdataGodFirstHeadInfo();
        this.mGodHeadItemGrid.SetSelect(0);
        this.UpdataGodSecondHeadInfo();
        // One tick per second redraws the cooldown rows listed in mCdList.
        TimerManager.AddTimerRepeat(this.mgridCdTimerManagerName, 1f, new TimerManager.TimerManagerHandler(this.OnRefreshGridCD));
        this.StartMovePanel(LegendGodPanel.MoveState.Init);
        this.RotateMatrxiBackSp(false);
    }


    /// <summary>
    /// Walks mCdList from the end so RemoveAt does not shift entries not yet visited. A god whose
    /// cooldown has reached zero is removed but its row is still redrawn on that tick, so the row
    /// updates once more into its non-cooldown look. Example: with [A, B] and B expired, i=1
    /// removes and redraws B, then i=0 redraws A.
    /// </summary>
    private void OnRefreshGridCD()
    {
        for (int i = this.mCdList.Count - 1; i >= 0; i--)
        {
            if (this.mLegendGodInfoDic.ContainsKey(this.mCdList[i]))
            {
                LegendGodInfo legendGod = this.mLegendGodInfoDic[this.mCdList[i]];
                if (legendGod.GetGodCd() <= 0f)
                {
                    this.mCdList.RemoveAt(i);
                }
                this.mGodHeadItemGrid.UpdateCustomData(legendGod);
            }
        }
    }


    /// <summary>
    /// Routes every click in the view by comparing the sender with known widgets. Every button
    /// except close and close-pack first passes the cooldown check. A click matching nothing falls
    /// through to the matrix slot icons, and then to every sub-panel.
    /// </summary>
    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        if (sender == this.mCloseBtn.gameObject)
        {
            if (GUIManager.HasView<LegendGodPanel>())
            {
                GUIManager.DestroyView<LegendGodPanel>();
            }
        }
        else if (sender == this.mHelpBtn.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mHelpBtn.gameObject, this.buttonClickInterval))
            {
                return;
            }
            if (!GUIManager.HasView<HelpPanel>())
            {
                GUIManager.ShowView<HelpPanel>("ShapeChangePanel");
            }
        }
        else if (sender == this.mEnterMatrixBtn.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mEnterMatrixBtn.gameObject, this.buttonClickInterval))
            {
                return;
            }
            // Requests the selected god's matrix record with subcommand 9. The page slides in only
            // when OnGodListen receives LEGEND_GOD_MATRIX_RECORD while the state is
            // SecondPanel_One.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, new object[]
            {
                9,
                this.mNowSelectGod.mGodId
            });
            this.mySceneState = LegendGodPanel.ScenePanelState.SecondPanel_One;
        }
        else if (sender == this.mEnterMainBtn.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mEnterMainBtn.gameObject, this.buttonClickInterval))
            {
                return;
            }
            // Returning to the first page needs no server round trip: state, layout and rotation
            // change at once.
            this.mySceneState = LegendGodPanel.ScenePanelState.FirstPanel;
            this.StartMovePanel(LegendGodPanel.MoveState.MoveToFirst);
            this.RotateMatrxiBackSp(false);
        }
        else if (sender == this.mActivateBtn.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mActivateBtn.gameObject, this.buttonClickInterval))
            {
                return;
            }
            // Opens the upgrade panel in Active mode for the selected god unless it is already
            // open.
            if (this.mNowSelectGod != null)
            {
                LegendGodUpPanel.GodUpInfo upInfo = new LegendGodUpPanel.GodUpInfo();
                upInfo.mGodInfo = this.mNowSelectGod;
                upInfo.mType = LegendGodUpPanel.ConsumeType.Active;
                if (!GUIManager.HasView<LegendGodUpPanel>())
                {
                    GUIManager.ShowView<LegendGodUpPanel>(upInfo);
                }
            }
        }
        else if (sender == this.mChangeBtn.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mChangeBtn.gameObject, this.buttonClickInterval))
            {
                return;
            }
            // Subcommand 1 with the selected god's id; the rest button below sends subcommand 2
            // the same way.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEGEND_GOD_FIGHT, new object[]
            {
                1,
                this.mNowSelectGod.mGodId
            });
        }
        else if (sender == this.mspRestBtn.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mspRestBtn.gameObject, this.buttonClickInterval))
            {
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEGEND_GOD_FIGHT, new object[]
            {
                2,
                this.mNowSelectGod.mGodId
            });
        }
        else if (sender == this.mResetBtn.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mResetBtn.gameObject, this.buttonClickInterval))
            {
                return;
            }
            // Shows a confirm prompt with the cost embedded in its text. The cost also travels in
            // okParam, so ConfirmClearCD checks the same number the player saw.
            int itemCount = this.mNowSelectGod.GetResetCdNeedConsume();
            string offString = string.Format(TextManager.GetUIString("UI210115"), itemCount);
            PromptType poCDProp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            poCDProp.style = PromptType.Style.CANCEL;
            poCDProp.layer = 3;
            poCDProp.title = string.Empty;
            poCDProp.content = offString;
            poCDProp.callback_ok = new PromptType.CallFunction(this.ConfirmClearCD);
            poCDProp.okParam = itemCount;
            GUIManager.ShowView<SystemPrompt>(poCDProp);
        }
        else if (sender == this.mGodPropTags[0].gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mGodPropTags[0].gameObject, this.buttonClickInterval))
            {
                return;
            }
            this.ShowPropTagsInfo(LegendGodPanel.FirstPropTagsType.Prop);
        }
        else if (sender == this.mGodPropTags[1].gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mGodPropTags[1].gameObject, this.buttonClickInterval))
            {
                return;
            }
            this.ShowPropTagsInfo(LegendGodPanel.FirstPropTagsType.Skill);
        }
        else if (sender == this.mGodPropTags[2].gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mGodPropTags[2].gameObject, this.buttonClickInterval))
            {
                return;
            }
            this.ShowPropTagsInfo(LegendGodPanel.FirstPropTagsType.MatrixInfo);
        }
        else if (sender == this.mGodPropTags[3].gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>().Click(this.mGodPropTags[3].gameObject, this.buttonClickInterval))
            {
                return;
            }
            this.ShowPropTagsInfo(LegendGodPanel.FirstPropTagsType.Extract);
        }
        else if (sender == this.mClosePackBtn.gameObject)
        {
            this.ShowPackInfo(false);
        }
        else
        {
            // A click on a matrix slot icon opens the tips for the god in that slot, with mUpIndex
            // set to the clicked slot. Empty slots and gods missing from the table show nothing.
            // The loop stops at the first matching icon, and only clicks that hit no slot icon
            // reach the sub-panels.
            bool isSelectMatrix = false;
            for (int i = 0; i < this.mMatrixHeadInfoList.Count; i++)
            {
                if (sender == this.mMatrixHeadInfoList[i].mspHead.gameObject)
                {
                    isSelectMatrix = true;
                    int sIdx = this.MatrxiListIsContain(i);
                    if (sIdx != -1 && sIdx < this.mMatrixSelectInfoList.Count && sIdx >= 0 && this.mNowSelectGod != null)
                    {
                        LegendGodPanel.MatrixSelectInfo selectInfo = this.mMatrixSelectInfoList[sIdx];
                        if (selectInfo != null && this.mLegendGodInfoDic.ContainsKey(selectInfo.mHangGodId))
                        {
                            this.mSecond_PropTipsPanel.Active = true;
                            LegendGodGodTipInfoPanel.SelectItemInfo tipInfo = new LegendGodGodTipInfoPanel.SelectItemInfo();
                            tipInfo.mSelectGod = this.mLegendGodInfoDic[selectInfo.mHangGodId];
                            tipInfo.mMainGodId = this.mNowSelectGod.mGodId;
                            tipInfo.mNowIsSelect = true;
                            tipInfo.mUpIndex = i;
                            tipInfo.mOpenNums = this.GetOpenLockNums();
                            tipInfo.mHadHangUp = this.GetHangUpNums();
                            this.mSecond_PropTipsPanel.ShowAllInfo(tipInfo);
                        }
                    }
                    break;
                }
            }
            if (!isSelectMatrix)
            {
                this.mFirstProp_PropPanel.OnClick(sender);
                this.mFirstProp_SkillPanel.OnClick(sender);
                this.mFirstProp_MatrixPanel.OnClick(sender);
                this.mFirstProp_ExtractPanel.OnClick(sender);
                this.mSecond_PropTipsPanel.OnClick(sender);
                this.mPackPanel.OnClick(sender);
            }
        }
    }


    /// <summary>
    /// Stops the grid and model cooldown timers and clears the first grid. The rotation and move
    /// timers and the registered callbacks stay until OnDestroy.
    /// </summary>
    public override void OnHide()
    {
        TimerManager.DestroyTimer(this.mgridCdTimerManagerName);
        if (this.mGodHeadItemGrid != null)
        {
            this.mGodHeadItemGrid.ClearCustomGrid();
        }
        this.mGodHeadItemGrid = null;
        TimerManager.DestroyTimer(this.mModelCDTimerName);
    }


    /// <summary>
    /// Stops the timers that outlive OnHide and destroys each owned sub-panel. Removes the server
    /// and data-manager callbacks so they stop reaching this instance, then drops the widget
    /// references.
    /// </summary>
    public override void OnDestroy()
    {
        if (TimerManager.IsHaveTimer(this.rotateMatrixBackTimeName))
        {
            TimerManager.DestroyTimer(this.rotateMatrixBackTimeName);
        }
        if (TimerManager.IsHaveTimer(this.moveModelTimerName))
        {
            TimerManager.DestroyTimer(this.moveModelTimerName);
        }
        if (this.mFirstProp_PropPanel != null)
        {
            this.mFirstProp_PropPanel.OnDestroy();
            this.mFirstProp_PropPanel = null;
        }
        if (this.mFirstProp_SkillPanel != null)
        {
            this.mFirstProp_SkillPanel.OnDestroy();
            this.mFirstProp_SkillPanel = null;
        }
        if (this.mFirstProp_MatrixPanel != null)
        {
            this.mFirstProp_MatrixPanel.OnDestroy();
            this.mFirstProp_MatrixPanel = null;
        }
        if (this.mSecond_PropTipsPanel != null)
        {
            this.mSecond_PropTipsPanel.OnDestroy();
            this.mSecond_PropTipsPanel = null;
        }
        if (this.mFirstProp_ExtractPanel != null)
        {
            this.mFirstProp_ExtractPanel.OnDestroy();
            this.mFirstProp_ExtractPanel = null;
        }
        if (this.mPackPanel != null)
        {
            this.mPackPanel.OnDestroy();
            this.mPackPanel = null;
        }
        this.UnRegisterServerCall();
        this.UnRegisterDelegateCall();
        this.mModelBG = null;
        this.mModelTitle = null;
        this.model = null;
        this.mModelTexture = null;
        this.sp_LeftArrow = null;
        this.sp_RightArrow = null;
        this.modelParent = null;
        this.mActNode = null;
        this.mChangeNode = null;
        this.mResetNode = null;
        this.mRestNode = null;
        this.mspRestBtn = null;
        this.mActivateBtn = null;
        this.mLbActNeedItem = null;
        this.mChangeBtn = null;
        this.mResetBtn = null;
        this.mLbCoolTime = null;
        this.mEnterMatrixBtn = null;
        this.mModelInfoNode = null;
        this.mMatrixInfoNode = null;
        this.mEnterMainBtn = null;
        this.mGodHeadItemGrid = null;
        this.mGodMatrixHeadGrid = null;
        this.mFirstGridObj = null;
        this.mSecondGridObj = null;
        this.mPropNode = null;
        this.mFirstPropNode = null;
        this.mFirstPropInfoNode = null;
        this.mFirstSkillInfoNode = null;
        this.mFirstMatrixInfoNode = null;
        this.mSecondTipsInfoNode = null;
        this.mSecondPropNode = null;
        this.mtxMatrixTitle = null;
        this.mtxMatrixBack1 = null;
        this.mtxMatrixBack2 = null;
        this.mspMainHeadIcon = null;
        this.mspMainHeadBack = null;
    }


    /// <summary>
    /// Returns the lowest slot index with no god placed, scanning all six slots, or 0 when every
    /// slot is occupied. Example: slots 0 and 1 occupied gives 2. Lock state is not checked here;
    /// the tips panel receives mOpenNums separately.
    /// </summary>
    private int GetUpMatrixIndex()
    {
        for (int i = 0; i < this.mMatrixHeadInfoList.Count; i++)
        {
            int sIdx = this.MatrxiListIsContain(i);
            if (sIdx == -1)
            {
                return i;
            }
        }
        return 0;
    }


    /// <summary>
    /// True when the god id occupies any matrix slot. It drives the placed badge in the matrix grid
    /// and mNowIsSelect in the tips.
    /// </summary>
    private bool IsSelectInMatrix(string strGodId)
    {
        for (int i = 0; i < this.mMatrixSelectInfoList.Count; i++)
        {
            if (this.mMatrixSelectInfoList[i].mHangGodId == strGodId)
            {
                return true;
            }
        }
        return false;
    }


    private int GetHangUpNums()
    {
        return this.mMatrixSelectInfoList.Count;
    }


    /// <summary>
    /// Counts slots whose configured lock level is at or below the selected god's level. Example:
    /// with lock levels 1, 10, 20, 30, 40 and 50 and a level-25 god, slots 0 to 2 are open and the
    /// result is 3.
    /// </summary>
    private int GetOpenLockNums()
    {
        int openCount = 0;
        int godLv = this.mNowSelectGod.mLv;
        for (int i = 0; i < this.mMatrixHeadInfoList.Count; i++)
        {
            int lockLevel = LegendGodConfigManager.GetLockLevel(i);
            if (godLv >= lockLevel)
            {
                openCount++;
            }
        }
        return openCount;
    }


    /// <summary>
    /// The background sprite name is "touxiangdi" followed by quality+1, so quality 2 gives
    /// touxiangdi3. Every head in this class uses that rule, and empty or locked slots use 0.
    /// </summary>
    private void ShowMatrixMainHeadInfo()
    {
        UtilTools.SetMainTexture(this.mspMainHeadIcon, UtilTools.StringBuilder(new object[]
        {
            ResourceDefine.godSkillIconPath, 
            this.mNowSelectGod.mNpcId
        }));
        this.mspMainHeadBack.spriteName = UtilTools.StringBuilder(new object[]
        {
            "touxiangdi", 
            this.mNowSelectGod.mQuality + 1
        });
    }


    /// <summary>
    /// Draws each of the six slots in one of three ways. Below its lock level a slot shows the lock
    /// texture and the required level. Open with a god placed, it shows that god's icon, quality
    /// background and step text. Open and empty, it hides icon and label. An occupied slot whose
    /// god id is missing from the table is left as last drawn.
    /// </summary>
    private void ShowSixMatrixSp()
    {
        for (int i = 0; i < this.mMatrixHeadInfoList.Count; i++)
        {
            int nowGodLv = this.mNowSelectGod.mLv;
            int lockLevel = LegendGodConfigManager.GetLockLevel(i);
            if (nowGodLv >= lockLevel)
            {
                int sIdx = this.MatrxiListIsContain(i);
                if (sIdx != -1)
                {
                    if (sIdx < this.mMatrixSelectInfoList.Count && sIdx >= 0)
                    {
                        LegendGodPanel.MatrixSelectInfo selectInfo = this.mMatrixSelectInfoList[sIdx];
                        if (selectInfo != null)
                        {
                            if (this.mLegendGodInfoDic.ContainsKey(selectInfo.mHangGodId))
                            {
                                this.mMatrixHeadInfoList[i].mspHead.gameObject.SetActive(true);
                                LegendGodInfo godInfo = this.mLegendGodInfoDic[selectInfo.mHangGodId];
                                UtilTools.SetMainTexture(this.mMatrixHeadInfoList[i].mspHead, UtilTools.StringBuilder(new object[]
                                {
                                    ResourceDefine.godSkillIconPath, 
                                    godInfo.mNpcId
                                }));
                                this.mMatrixHeadInfoList[i].mspBackQuilty.spriteName = UtilTools.StringBuilder(new object[]
                                {
                                    "touxiangdi", 
                                    godInfo.mQuality + 1
                                });
                                this.mMatrixHeadInfoList[i].mlbDes.gameObject.SetActive(true);
                                // The step number picks the localized key "ui_DataNums_" plus
                                // mStepLv, whose text is then formatted into UI210082.
                                string stepStr = TextManager.GetUIString(UtilTools.StringBuilder(new object[]
                                {
                                    "ui_DataNums_", 
                                    godInfo.mStepLv
                                }));
                                this.mMatrixHeadInfoList[i].mlbDes.text = TextManager.GetString("UI210082", new object[]
                                {
                                    stepStr
                                });
                            }
                        }
                    }
                }
                else
                {
                    this.mMatrixHeadInfoList[i].mspHead.gameObject.SetActive(false);
                    this.mMatrixHeadInfoList[i].mspBackQuilty.spriteName = UtilTools.StringBuilder(new object[]
                    {
                        "touxiangdi", 
                        0
                    });
                    this.mMatrixHeadInfoList[i].mlbDes.gameObject.SetActive(false);
                }
            }
            else
            {
                // Locked slots keep the icon visible but switch its texture to suoSpName, and the
                // lock level is formatted into the label.
                this.mMatrixHeadInfoList[i].mspHead.gameObject.SetActive(true);
                UtilTools.SetMainTexture(this.mMatrixHeadInfoList[i].mspHead, UtilTools.StringBuilder(new object[]
                {
                    ResourceDefine.godSkillIconPath, 
                    this.suoSpName
                }));
                this.mMatrixHeadInfoList[i].mspBackQuilty.spriteName = UtilTools.StringBuilder(new object[]
                {
                    "touxiangdi", 
                    0
                });
                this.mMatrixHeadInfoList[i].mlbDes.gameObject.SetActive(true);
                this.mMatrixHeadInfoList[i].mlbDes.text = TextManager.GetString("UI_FengShen_LvOpenLock", new object[]
                {
                    lockLevel
                });
            }
        }
    }


    /// <summary>
    /// Maps a slot index to its position in mMatrixSelectInfoList, or -1 when no entry names that
    /// slot. If two entries name the same slot, the first wins.
    /// </summary>
    private int MatrxiListIsContain(int idx)
    {
        for (int i = 0; i < this.mMatrixSelectInfoList.Count; i++)
        {
            if (this.mMatrixSelectInfoList[i].mHangIndex == idx)
            {
                return i;
            }
        }
        return -1;
    }


    /// <summary>
    /// true restarts the repeating rotation timer, replacing any running one so only one tick
    /// handler is active; false just stops it. Angles are kept, so a restart resumes where the
    /// backgrounds stopped.
    /// </summary>
    private void RotateMatrxiBackSp(bool isBegin)
    {
        if (isBegin)
        {
            if (TimerManager.IsHaveTimer(this.rotateMatrixBackTimeName))
            {
                TimerManager.DestroyTimer(this.rotateMatrixBackTimeName);
            }
            TimerManager.AddTimerRepeat(this.rotateMatrixBackTimeName, this.rotateRepeatTime, new TimerManager.TimerManagerHandler(this.OnRotateMatrixBack));
        }
        else if (TimerManager.IsHaveTimer(this.rotateMatrixBackTimeName))
        {
            TimerManager.DestroyTimer(this.rotateMatrixBackTimeName);
        }
    }


    private void OnRotateMatrixBack()
    {
        this.OnRotateSp(this.mtxMatrixBack1, ref this.matrixBack_1_rotateAngle, this.rotateSpeed, LegendGodPanel.RotateType.Left);
        this.OnRotateSp(this.mtxMatrixBack2, ref this.matrixBack_2_rotateAngle, this.rotateSpeed, LegendGodPanel.RotateType.Right);
    }


    /// <summary>
    /// Each call shifts the angle by one step and writes it as an absolute Z rotation. The ref
    /// parameter lets one method update either background's stored angle. Example: starting from 0,
    /// after 10 ticks back1 is at 5 degrees and back2 at -5.
    /// </summary>
    private void OnRotateSp(UITexture mySp, ref float myRotateAngle, float myRotateSpeed, LegendGodPanel.RotateType myType)
    {
        if (myType == LegendGodPanel.RotateType.Left)
        {
            myRotateAngle += myRotateSpeed;
        }
        else
        {
            myRotateAngle -= myRotateSpeed;
        }
        mySp.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, myRotateAngle);
    }


    /// <summary>
    /// OnGodListen handles custom message 0x26D; UnRegisterServerCall in OnDestroy is its
    /// counterpart.
    /// </summary>
    private void RegisterServerCall()
    {
        CustomSystem.RegistCustomCallback(0x26D, new CustomSystem.OnCustom(this.OnGodListen));
    }


    private void UnRegisterServerCall()
    {
        CustomSystem.UnRegistCustomCallback(0x26D, new CustomSystem.OnCustom(this.OnGodListen));
    }


    /// <summary>
    /// Subscribes to the data manager's view add, remove and change events and its CD event,
    /// skipping each delegate that is null; UnRegisterDelegateCall removes the same handlers.
    /// </summary>
    private void RegisterDelegateCall()
    {
        LegendGodDataManager dataManager = Instance.Get<LegendGodDataManager>();
        if (dataManager != null)
        {
            if (dataManager.onViewAddDelegate != null)
            {
                dataManager.onViewAddDelegate.AppendCalls(new UserDelegate.OnCallBack(this.on_view_add));
            }
            if (dataManager.onViewRemoveDelegate != null)
            {
                dataManager.onViewRemoveDelegate.AppendCalls(new UserDelegate.OnCallBack(this.on_view_remove));
            }
            if (dataManager.onViewChangeDelegate != null)
            {
                dataManager.onViewChangeDelegate.AppendCalls(new UserDelegate.OnCallBack(this.on_view_object_property_change));
            }
            if (dataManager.onCDRecordDelegate != null)
            {
                dataManager.onCDRecordDelegate.AppendCalls(new UserDelegate.OnCallBack(this.on_cd_change));
            }
        }
    }


    private void UnRegisterDelegateCall()
    {
        LegendGodDataManager dataManager = Instance.Get<LegendGodDataManager>();
        if (dataManager != null)
        {
            if (dataManager.onViewAddDelegate != null)
            {
                dataManager.onViewAddDelegate.RemoveCalls(new UserDelegate.OnCallBack(this.on_view_add));
            }
            if (dataManager.onViewRemoveDelegate != null)
            {
                dataManager.onViewRemoveDelegate.RemoveCalls(new UserDelegate.OnCallBack(this.on_view_remove));
            }
            if (dataManager.onViewChangeDelegate != null)
            {
                dataManager.onViewChangeDelegate.RemoveCalls(new UserDelegate.OnCallBack(this.on_view_object_property_change));
            }
            if (dataManager.onCDRecordDelegate != null)
            {
                dataManager.onCDRecordDelegate.RemoveCalls(new UserDelegate.OnCallBack(this.on_cd_change));
            }
        }
    }


    /// <summary>
    /// Builds the before and after vectors for the activation slide from fixed x values and the
    /// nodes' current y. z is forced to 0, so the slide is purely horizontal.
    /// </summary>
    private void InitModelPropNodePos()
    {
        this.beforeModelVec.x = this.beforeActModelPosX;
        this.beforeModelVec.y = this.mModelInfoNode.transform.localPosition.y;
        this.beforeModelVec.z = 0f;
        this.endModelVec.x = this.endActModelPosX;
        this.endModelVec.y = this.mModelInfoNode.transform.localPosition.y;
        this.endModelVec.z = 0f;
        this.beforePropNodeVec.x = this.beforePropNodePosX;
        this.beforePropNodeVec.y = this.mPropNode.transform.localPosition.y;
        this.beforePropNodeVec.z = 0f;
        this.endPropNodeVec.x = this.endPropNodePosX;
        this.endPropNodeVec.y = this.mPropNode.transform.localPosition.y;
        this.endPropNodeVec.z = 0f;
    }


    /// <summary>
    /// Plays the activation slide: both nodes tween with ease-in-out over moveModelTime, and a
    /// delay timer of the same length calls OnEndMoveModel. The prop panel's clipping is removed
    /// while the slide runs and set back to soft at the end.
    /// </summary>
    private void MoveActModelPos()
    {
        CTweenPosition tp = TweenerManager.Instance.BeginPosition(this.mModelInfoNode, this.moveModelTime, this.endModelVec, string.Empty, 0f);
        tp.from = this.beforeModelVec;
        tp.to = this.endModelVec;
        tp.method = CTweener.Method.EaseInOut;
        tp.Play();
        CTweenPosition tpProp = TweenerManager.Instance.BeginPosition(this.mPropNode, this.moveModelTime, this.beforePropNodeVec, string.Empty, 0f);
        tpProp.from = this.beforePropNodeVec;
        tpProp.to = this.endPropNodeVec;
        tpProp.method = CTweener.Method.EaseInOut;
        tpProp.Play();
        TimerManager.AddDelayTimer(this.moveModelTimerName, this.moveModelTime, new TimerManager.TimerManagerHandler(this.OnEndMoveModel));
        if (this.mFirstProp_PropPanel != null)
        {
            this.mFirstProp_PropPanel.SetPanelClipNull();
        }
    }


    private void OnEndMoveModel()
    {
        if (this.mFirstProp_PropPanel != null)
        {
            this.mFirstProp_PropPanel.SetPanelClipSoft();
        }
    }


    /// <summary>
    /// Places the model node instantly, without a tween: activated gods at endModelVec (x 81),
    /// others at beforeModelVec (x 371), where the activation slide would leave them. Relies on
    /// InitModelPropNodePos having run in OnShow.
    /// </summary>
    private void SetSelectModelPos()
    {
        if (this.mNowSelectGod.mIsAct)
        {
            this.mModelInfoNode.transform.localPosition = this.endModelVec;
        }
        else
        {
            this.mModelInfoNode.transform.localPosition = this.beforeModelVec;
        }
    }


    /// <summary>
    /// Reads the message type at index 2 and any payload after it, advancing iIdx as it goes.
    /// Matrix up and down refresh the tips and request the record again with subcommand 9, so the
    /// page redraw happens when the following record message arrives.
    /// </summary>
    private void OnGodListen(SysUtils.VarList args)
    {
        int iIdx = 2;
        int idx = args.GetInt(iIdx++);
        switch ((LegendGodTool.LegendGodMsg)idx)
        {
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_ACTIVATE:
                // Activation plays the model and prop slide from the pre-activation positions.
                this.MoveActModelPos();
                break;
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_MATRIX_RECORD:
                // The list is rebuilt from scratch, so any slot absent from the message becomes
                // empty.
                this.mMatrixSelectInfoList.Clear();
                // Entering the matrix page waits for this message; only in SecondPanel_One does it
                // slide the page in and start the rotation.
                if (this.mySceneState == LegendGodPanel.ScenePanelState.SecondPanel_One)
                {
                    this.StartMovePanel(LegendGodPanel.MoveState.MoveToSecond);
                    this.RotateMatrxiBackSp(true);
                }
                // The payload is a count followed by that many god id and slot pairs. Example:
                // count 2, "A", 0, "B", 3 puts A in slot 0 and B in slot 3. A slot of 6 or more is
                // dropped.
                int len = args.GetInt(iIdx++);
                for (int i = 0; i < len; i++)
                {
                    string godId = args.GetString(iIdx++);
                    int pos = args.GetInt(iIdx++);
                    if (pos < this.mMatrixHeadInfoList.Count)
                    {
                        LegendGodPanel.MatrixSelectInfo info = new LegendGodPanel.MatrixSelectInfo();
                        info.mHangGodId = godId;
                        info.mHangIndex = pos;
                        this.mMatrixSelectInfoList.Add(info);
                    }
                }
                if (this.mFirstProp_PropPanel != null)
                {
                    this.mFirstProp_PropPanel.RefreshOnLvUp(this.mNowSelectGod, this.mMatrixSelectInfoList, this.mLegendGodInfoDic);
                }
                // Second-page widgets redraw only while that page is open or opening. On the first
                // record after entering, the state is SecondPanel_One, so nothing blinks. After
                // that it is SecondPanel_Already, and each further record blinks the prop panel.
                if (this.mySceneState != LegendGodPanel.ScenePanelState.FirstPanel)
                {
                    this.mGodMatrixHeadGrid.UpdateCustomView();
                    this.ShowMatrixMainHeadInfo();
                    this.ShowSixMatrixSp();
                    this.mSecond_PropPanel.Active = true;
                    this.mSecond_PropPanel.ShowAllInfo(this.mLegendGodInfoDic, this.mMatrixSelectInfoList, this.mNowSelectGod);
                    if (this.mySceneState == LegendGodPanel.ScenePanelState.SecondPanel_Already)
                    {
                        this.mSecond_PropPanel.BlingEffect();
                    }
                    this.mySceneState = LegendGodPanel.ScenePanelState.SecondPanel_Already;
                }
                break;
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_MATRIX_UP:
                this.mSecond_PropTipsPanel.RefreshInfo();
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, new object[]
                {
                    9,
                    this.mNowSelectGod.mGodId
                });
                // Spawns an effect under the first background on each slot placement.
                // SetMatrixEffectPos then acts on whatever effect OnLoadBackEffectOver has stored
                // so far.
                UtilTools.InstantiateUIEffectLayer(this.mBack1BackNode.transform, "UI_yuanshenjiemian", Vector3.one, Vector3.zero, new Action<GameObject>(this.OnLoadBackEffectOver), -1, 1);
                this.SetMatrixEffectPos();
                break;
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_MATRIX_DOWN:
                this.mSecond_PropTipsPanel.RefreshInfo();
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, new object[]
                {
                    9,
                    this.mNowSelectGod.mGodId
                });
                break;
        }
    }


    private void OnLoadBackEffectOver(GameObject effectObj)
    {
        if (effectObj != null)
        {
            this.matrixeffectObj = effectObj;
        }
    }


    private void SetMatrixEffectPos()
    {
        if (this.matrixeffectObj != null)
        {
            Quaternion qua = this.mtxMatrixBack1.transform.localRotation;
            this.matrixeffectObj.transform.localRotation = Quaternion.Euler(-qua.x, -qua.y, -qua.z);
        }
    }


    /// <summary>
    /// args carry the view type, then the view id, and only type 22 objects are handled. The
    /// object's Config string keys the god table. A match redraws the buttons for that god and
    /// rebuilds both grids.
    /// </summary>
    public void on_view_add(params object[] args)
    {
        int view_type = (int)args[0];
        int view_id = (int)args[1];
        if (view_type == 22)
        {
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_type, view_id);
            if (viewObj != null)
            {
                string godConfig = string.Empty;
                viewObj.QueryPropString("Config", ref godConfig);
                if (this.mLegendGodInfoDic.ContainsKey(godConfig))
                {
                    LegendGodInfo legendGod = this.mLegendGodInfoDic[godConfig];
                    this.RefreshModelInfo(legendGod);
                    this.UpdataGodFirstHeadInfo();
                    this.UpdataGodSecondHeadInfo();
                }
            }
        }
    }


    public void on_view_remove(params object[] args)
    {
    }


    /// <summary>
    /// Same lookup as on_view_add, then dispatches on the changed property's name in args[2].
    /// Level, Order and Privity also refresh an open upgrade panel, passing whether the new level
    /// or step is the maximum.
    /// </summary>
    public void on_view_object_property_change(params object[] args)
    {
        int view_type = (int)args[0];
        int view_id = (int)args[1];
        string changeStr = args[2].ToString();
        if (view_type.Equals(22))
        {
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_type, view_id);
            if (viewObj != null)
            {
                string godConfig = string.Empty;
                viewObj.QueryPropString("Config", ref godConfig);
                if (this.mLegendGodInfoDic.ContainsKey(godConfig))
                {
                    LegendGodInfo legendGod = this.mLegendGodInfoDic[godConfig];
                    if (changeStr == "Level")
                    {
                        if (this.mFirstProp_PropPanel != null)
                        {
                            this.mFirstProp_PropPanel.RefreshOnLvUp(legendGod, this.mMatrixSelectInfoList, this.mLegendGodInfoDic);
                            this.mFirstProp_PropPanel.BlingEffect();
                            this.RefreshUpPanel(legendGod, true, LegendGodConfigManager.IsMaxLevel(legendGod.mLv));
                            this.UpdataGodFirstHeadInfo();
                            this.UpdataGodSecondHeadInfo();
                        }
                    }
                    else if (changeStr == "Ability")
                    {
                        if (this.mFirstProp_PropPanel != null)
                        {
                            this.mFirstProp_PropPanel.ShowPower();
                        }
                    }
                    else if (changeStr == "ChooseSkill")
                    {
                        if (this.mFirstProp_SkillPanel != null)
                        {
                            this.mFirstProp_SkillPanel.UpdataSkillChoose(legendGod);
                        }
                    }
                    else if (changeStr == "Order")
                    {
                        if (this.mFirstProp_MatrixPanel != null)
                        {
                            this.mFirstProp_MatrixPanel.RefreshInfo(legendGod);
                            this.mFirstProp_MatrixPanel.BlingEffect();
                            this.RefreshUpPanel(legendGod, false, LegendGodConfigManager.IsMaxStepLv(legendGod.mStepLv));
                            this.UpdataGodSecondHeadInfo();
                        }
                    }
                    else if (changeStr == "Privity")
                    {
                        if (this.mFirstProp_MatrixPanel != null)
                        {
                            this.mFirstProp_MatrixPanel.RefreshInfo(legendGod);
                            this.RefreshUpPanel(legendGod, false, false);
                            this.UpdataGodSecondHeadInfo();
                        }
                    }
                    else if (changeStr == "Work")
                    {
                        // Only the selected god's buttons follow a Work change; other gods' states
                        // show in the rebuilt grids.
                        if (this.mNowSelectGod != null && legendGod.mGodId == this.mNowSelectGod.mGodId)
                        {
                            this.RefreshModelInfo(legendGod);
                        }
                        this.UpdataGodFirstHeadInfo();
                        this.UpdataGodSecondHeadInfo();
                    }
                }
            }
        }
    }


    /// <summary>
    /// A CD record change redraws the selected god's buttons and both grids, so mNowSelectGod must
    /// already be set.
    /// </summary>
    public void on_cd_change(params object[] args)
    {
        this.RefreshModelInfo(this.mNowSelectGod);
        this.UpdataGodFirstHeadInfo();
        this.UpdataGodSecondHeadInfo();
    }


    /// <summary>
    /// Updates an upgrade panel that is already open rather than opening one. A level change uses
    /// UpLevel; otherwise the step config decides. When mNextStepNeedLimit equals the god's
    /// mRelateLv the mode is Break, else UpRelate. Example: limit 10 with relate level 10 gives
    /// Break, and relate level 7 gives UpRelate.
    /// </summary>
    private void RefreshUpPanel(LegendGodInfo godInfo, bool isShowLevelUp, bool isMaxLv)
    {
        if (godInfo != null)
        {
            if (GUIManager.HasView<LegendGodUpPanel>())
            {
                LegendGodUpPanel.ConsumeType myType = LegendGodUpPanel.ConsumeType.UpLevel;
                if (isShowLevelUp)
                {
                    myType = LegendGodUpPanel.ConsumeType.UpLevel;
                }
                else
                {
                    LegendGodStepClass stepInfo = LegendGodConfigManager.GetGodStepUpInfo(godInfo.mGodId, godInfo.mStepLv);
                    if (stepInfo.mNextStepNeedLimit == godInfo.mRelateLv)
                    {
                        myType = LegendGodUpPanel.ConsumeType.Break;
                    }
                    else
                    {
                        myType = LegendGodUpPanel.ConsumeType.UpRelate;
                    }
                }
                LegendGodUpPanel upPanel = GUIManager.GetView<LegendGodUpPanel>("LegendGodUpPanel");
                if (upPanel != null)
                {
                    LegendGodUpPanel.GodUpInfo of = new LegendGodUpPanel.GodUpInfo();
                    of.mGodInfo = godInfo;
                    of.mType = myType;
                    of.mIsMaxLv = isMaxLv;
                    upPanel.RefreshShowAllInfo(of);
                }
            }
        }
    }


    /// <summary>
    /// Rebuilds the first grid from every god in the table, sorted by FirstGridSort, and keeps the
    /// current selection by matching mGodUid across the rebuild. If there was no selection or it is
    /// gone, the index stays -1 and is passed to ScrollToPostion as is.
    /// </summary>
    private void UpdataGodFirstHeadInfo()
    {
        LegendGodInfo lgInfo = this.mGodHeadItemGrid.GetSelected() as LegendGodInfo;
        string strSelectUid = string.Empty;
        if (lgInfo != null)
        {
            strSelectUid = lgInfo.mGodUid;
        }
        this.mGodHeadItemGrid.ClearCustomGrid();
        List<LegendGodInfo> listNodeTemp = new List<LegendGodInfo>();
        foreach (KeyValuePair<string, LegendGodInfo> pair in this.mLegendGodInfoDic)
        {
            listNodeTemp.Add(pair.Value);
        }
        listNodeTemp.Sort(new Comparison<LegendGodInfo>(this.FirstGridSort));
        int nSetSelectGridIndex = -1;
        for (int i = 0; i < listNodeTemp.Count; i++)
        {
            this.mGodHeadItemGrid.AddCustomData(listNodeTemp[i]);
            if (!string.IsNullOrEmpty(strSelectUid))
            {
                if (strSelectUid.Equals(listNodeTemp[i].mGodUid))
                {
                    nSetSelectGridIndex = i;
                }
            }
        }
        this.mGodHeadItemGrid.UpdateCustomView();
        this.mGodHeadItemGrid.ScrollToPostion(nSetSelectGridIndex, nSetSelectGridIndex);
    }


    /// <summary>
    /// Rebuilds the matrix grid from activated gods only (mIsAct), sorted by SecondGridSort. No
    /// selection is carried over.
    /// </summary>
    private void UpdataGodSecondHeadInfo()
    {
        this.mGodMatrixHeadGrid.ClearCustomGrid();
        List<LegendGodInfo> listNodeTemp = new List<LegendGodInfo>();
        foreach (KeyValuePair<string, LegendGodInfo> pair in this.mLegendGodInfoDic)
        {
            if (pair.Value.mIsAct)
            {
                listNodeTemp.Add(pair.Value);
            }
        }
        listNodeTemp.Sort(new Comparison<LegendGodInfo>(this.SecondGridSort));
        for (int i = 0; i < listNodeTemp.Count; i++)
        {
            this.mGodMatrixHeadGrid.AddCustomData(listNodeTemp[i]);
        }
        this.mGodMatrixHeadGrid.UpdateCustomView();
    }


    /// <summary>
    /// Comparison adapter with the operands swapped: the sort passes (left, right) and rightInfo
    /// compares itself with leftInfo.
    /// </summary>
    private int FirstGridSort(LegendGodInfo leftInfo, LegendGodInfo rightInfo)
    {
        return rightInfo.SortInFirstGrid(leftInfo);
    }


    private int SecondGridSort(LegendGodInfo leftInfo, LegendGodInfo rightInfo)
    {
        return rightInfo.SortInSecondGrid(leftInfo);
    }


    /// <summary>
    /// Fills one first-grid row from its LegendGodInfo. The row needs script slots 0 and 2 to 8 of
    /// the types cast here; if a cast yields null, the row is left untouched. Three switches on
    /// GetGodState set the description, the state badge and the cooldown label. A row in cooldown
    /// also adds its god to mCdList, so OnRefreshGridCD redraws it each second.
    /// </summary>
    private void UpdateShowGodHeadGrid(UIGridItem item)
    {
        LegendGodInfo lgInfo = item.oData as LegendGodInfo;
        if (lgInfo == null)
        {
            return;
        }
        UILabel lbText0 = item.mScripts[0] as UILabel;
        UISprite spBack0 = item.mScripts[2] as UISprite;
        UITexture txIcon1 = item.mScripts[3] as UITexture;
        UISprite spIconBack1 = item.mScripts[4] as UISprite;
        UILabel lbDes1 = item.mScripts[5] as UILabel;
        UISprite spState2 = item.mScripts[6] as UISprite;
        UILabel lbCd3 = item.mScripts[7] as UILabel;
        UISprite spShengJiang4 = item.mScripts[8] as UISprite;
        if (spBack0 == null || lbText0 == null || txIcon1 == null || spIconBack1 == null || lbDes1 == null || spState2 == null || lbCd3 == null || spShengJiang4 == null)
        {
            return;
        }
        if (this.mNowSelectGod != null)
        {
            if (lgInfo.mGodId != this.mNowSelectGod.mGodId)
            {
                spBack0.gameObject.SetActive(false);
            }
            else
            {
                spBack0.gameObject.SetActive(true);
            }
        }
        // Reset on every row draw so that ClickGodTabItem's same-index check does not block the
        // next selection after a rebuild.
        this.m_iCurTabIndex = -1;
        lbText0.text = LabelTool.Quality(TextManager.GetNameString(lgInfo.mNpcId), lgInfo.mQuality + 1);
        UtilTools.SetMainTexture(txIcon1, UtilTools.StringBuilder(new object[]
        {
            ResourceDefine.godSkillIconPath, 
            lgInfo.mNpcId
        }));
        spIconBack1.spriteName = UtilTools.StringBuilder(new object[]
        {
            "touxiangdi", 
            lgInfo.mQuality + 1
        });
        switch (lgInfo.GetGodState())
        {
            case LegendGodTool.ModelNowState.BeforeAct:
                {
                    int haveItemNums = PackageDataManager.Instance.GetItemCountByItemId(lgInfo.mActiveItemId);
                    int needItemNums = lgInfo.mActiveItemNums;
                    // Before activation, the description compares owned and required activation
                    // items. Fewer than required shows red UI210001 and hides spShengJiang4;
                    // otherwise the text is green and the sprite shows.
                    if (haveItemNums < needItemNums)
                    {
                        lbDes1.text = LabelTool.RedString(TextManager.GetUIString("UI210001"));
                        spShengJiang4.gameObject.SetActive(false);
                    }
                    else
                    {
                        lbDes1.text = LabelTool.GreenString(TextManager.GetUIString("UI_FengShen_canActive"));
                        spShengJiang4.gameObject.SetActive(true);
                    }
                    break;
                }
            case LegendGodTool.ModelNowState.BeforeChange_NoCD:
            case LegendGodTool.ModelNowState.BeforeChange_HasCD:
            case LegendGodTool.ModelNowState.NowChange:
                lbDes1.text = UtilTools.StringBuilder(new object[]
                {
                    TextManager.GetUIString("UI210002"),
                    lgInfo.mLv
                });
                spShengJiang4.gameObject.SetActive(false);
                break;
        }
        switch (lgInfo.GetGodState())
        {
            case LegendGodTool.ModelNowState.NowChange:
                spState2.gameObject.SetActive(true);
                spState2.spriteName = "chuzhan2";
                break;
            case LegendGodTool.ModelNowState.BeforeChange_HasCD:
                spState2.gameObject.SetActive(true);
                spState2.spriteName = "lengque";
                if (this.mCdList.Contains(lgInfo.mGodId) == false)
                {
                    this.mCdList.Add(lgInfo.mGodId);
                }
                break;
            case LegendGodTool.ModelNowState.BeforeChange_NoCD:
            case LegendGodTool.ModelNowState.BeforeAct:
                spState2.gameObject.SetActive(false);
                break;
        }
        switch (lgInfo.GetGodState())
        {
            case LegendGodTool.ModelNowState.BeforeAct:
            case LegendGodTool.ModelNowState.BeforeChange_NoCD:
            case LegendGodTool.ModelNowState.NowChange:
                lbCd3.gameObject.SetActive(false);
                break;
            case LegendGodTool.ModelNowState.BeforeChange_HasCD:
                lbCd3.gameObject.SetActive(true);
                lbCd3.text = lgInfo.GetShowNormalCDTime();
                break;
        }
    }


    /// <summary>
    /// Fills one matrix-grid row: name, icon, quality background, a "step_" plus mStepLv tag
    /// sprite, and a badge when the god already occupies a slot. Needs script slots 0 and 2 to 7.
    /// </summary>
    private void UpdateShowMatrixHeadGrid(UIGridItem item)
    {
        LegendGodInfo lgInfo = item.oData as LegendGodInfo;
        if (lgInfo == null)
        {
            return;
        }
        UILabel lbText0 = item.mScripts[0] as UILabel;
        UISprite spBack0 = item.mScripts[2] as UISprite;
        UITexture txIcon1 = item.mScripts[3] as UITexture;
        UISprite spIconBack1 = item.mScripts[4] as UISprite;
        UISprite spTagBack2 = item.mScripts[5] as UISprite;
        UISprite spCardSelectBack3 = item.mScripts[6] as UISprite;
        UILabel lbDes4 = item.mScripts[7] as UILabel;
        if (spBack0 == null || lbText0 == null || txIcon1 == null || spIconBack1 == null || spTagBack2 == null || spCardSelectBack3 == null || lbDes4 == null)
        {
            return;
        }
        lbText0.text = LabelTool.Quality(TextManager.GetNameString(lgInfo.mNpcId), lgInfo.mQuality + 1);
        UtilTools.SetMainTexture(txIcon1, UtilTools.StringBuilder(new object[]
        {
            ResourceDefine.godSkillIconPath, 
            lgInfo.mNpcId
        }));
        spIconBack1.spriteName = UtilTools.StringBuilder(new object[]
        {
            "touxiangdi", 
            lgInfo.mQuality + 1
        });
        spTagBack2.spriteName = UtilTools.StringBuilder(new object[]
        {
            "step_", 
            lgInfo.mStepLv
        });
        bool canSelect = this.IsSelectInMatrix(lgInfo.mGodId);
        if (canSelect)
        {
            spCardSelectBack3.gameObject.SetActive(true);
        }
        else
        {
            spCardSelectBack3.gameObject.SetActive(false);
        }
        this.m_iMatrixCurIndex = -1;
    }


    /// <summary>
    /// Toggles script slot 2, the selection background that the row callbacks draw as spBack0. Does
    /// nothing for a null item.
    /// </summary>
    private void SetHeadGridBtnBackSp(ref UIGridItem item, bool bl)
    {
        if (item != null && item.mScripts.Length > 1)
        {
            UISprite tempSp = item.mScripts[2] as UISprite;
            if (tempSp != null)
            {
                tempSp.gameObject.SetActive(bl);
            }
        }
    }


    /// <summary>
    /// Handles only select events on active rows and ignores a repeat of the current index. Clears
    /// every row's background and highlights the selected one. Then makes its god current: buttons,
    /// Prop tab, model node position, a model load when the resource name differs, and a fresh
    /// matrix record request.
    /// </summary>
    private void ClickGodTabItem(int selectedItem, bool active, bool select)
    {
        if (!active)
        {
            return;
        }
        if (!select)
        {
            return;
        }
        if (this.m_iCurTabIndex == selectedItem)
        {
            return;
        }
        int count = this.mGodHeadItemGrid.mDataSource.Count;
        for (int i = 0; i < count; i++)
        {
            UIGridItem girdItem = this.mGodHeadItemGrid.GetCustomGridItem(i);
            if (girdItem != null)
            {
                this.SetHeadGridBtnBackSp(ref girdItem, false);
            }
        }
        this.m_iCurTabIndex = selectedItem;
        if (this.m_iCurTabIndex < 0)
        {
            return;
        }
        UIGridItem nowGridItem = this.mGodHeadItemGrid.GetSelectedGridItem();
        this.SetHeadGridBtnBackSp(ref nowGridItem, true);
        UIGridItem gridItem = this.mGodHeadItemGrid.GetSelectedGridItem();
        if (gridItem != null)
        {
            LegendGodInfo lgInfo = gridItem.oData as LegendGodInfo;
            if (lgInfo != null)
            {
                this.mNowSelectGod = lgInfo;
                this.RefreshModelInfo(lgInfo);
                this.ShowPropTagsInfo(LegendGodPanel.FirstPropTagsType.Prop);
                this.SetSelectModelPos();
                // OnModeComplete renames the loaded model to the last path segment, so comparing
                // names here skips reloading the same model. Example: path "a/b/c" gives resName
                // "c".
                string resFilePath = NPCManager.GetObjectResouce(lgInfo.mNpcId);
                string[] vResPathSplit = UtilTools.Split(resFilePath, '/');
                string resName = vResPathSplit[vResPathSplit.Length - 1];
                if (this.model == null || this.model.name != resName)
                {
                    ResourceManager.LoadModel(resFilePath, resName, new ResourceManager.ModelCallBackArgs(this.OnModeComplete), true, new object[]
                    {
                        resName, 
                        lgInfo
                    });
                }
                // The occupancy belongs to the previous god until the new record arrives, so it is
                // cleared before subcommand 9 requests it.
                this.mMatrixSelectInfoList.Clear();
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, new object[]
                {
                    9,
                    this.mNowSelectGod.mGodId
                });
            }
        }
    }


    /// <summary>
    /// Clears the previously highlighted matrix row through m_iMatrixCurIndex. Then opens the tips
    /// for the selected god with mUpIndex set to the lowest free slot, plus the open and placed
    /// slot counts.
    /// </summary>
    private void ClickMatrixGodTabItem(int selectedItem, bool active, bool select)
    {
        if (!active)
        {
            return;
        }
        if (!select)
        {
            return;
        }
        UIGridItem ugi = this.mGodMatrixHeadGrid.GetCustomGridItem(this.m_iMatrixCurIndex);
        this.SetHeadGridBtnBackSp(ref ugi, false);
        this.m_iMatrixCurIndex = selectedItem;
        if (this.m_iMatrixCurIndex < 0)
        {
            return;
        }
        UIGridItem gridItem = this.mGodMatrixHeadGrid.GetSelectedGridItem();
        if (gridItem != null)
        {
            LegendGodInfo lgInfo = gridItem.oData as LegendGodInfo;
            if (lgInfo != null)
            {
                this.mSecond_PropTipsPanel.Active = true;
                LegendGodGodTipInfoPanel.SelectItemInfo tipInfo = new LegendGodGodTipInfoPanel.SelectItemInfo();
                tipInfo.mNowIsSelect = this.IsSelectInMatrix(lgInfo.mGodId);
                tipInfo.mMainGodId = this.mNowSelectGod.mGodId;
                tipInfo.mSelectGod = lgInfo;
                tipInfo.mUpIndex = this.GetUpMatrixIndex();
                tipInfo.mOpenNums = this.GetOpenLockNums();
                tipInfo.mHadHangUp = this.GetHangUpNums();
                this.mSecond_PropTipsPanel.ShowAllInfo(tipInfo);
            }
        }
    }


    /// <summary>
    /// The tab sprites and the visible content follow the same type, so they stay in step.
    /// </summary>
    private void ShowPropTagsInfo(LegendGodPanel.FirstPropTagsType type)
    {
        this.SetFirstPropTags(type);
        this.SetFirstPropInfoShow(type);
    }


    /// <summary>
    /// Marks the chosen tab with the down sprite and all others with the up sprite. An out-of-range
    /// type only logs a warning, after which no tab shows as selected.
    /// </summary>
    private void SetFirstPropTags(LegendGodPanel.FirstPropTagsType fTagIdx)
    {
        if ((int)fTagIdx >= this.mGodPropTags.Length)
        {
            LogSystem.LogWarning(new object[]
            {
                "SetFirstPropTags tags index is max!!!"
            });
        }
        for (int i = 0; i < this.mGodPropTags.Length; i++)
        {
            if (i != (int)fTagIdx)
            {
                this.mGodPropTags[i].spriteName = this.yeQianUpName;
            }
            else
            {
                this.mGodPropTags[i].spriteName = this.yeQianDownName;
            }
        }
    }


    /// <summary>
    /// Hides all four content panels, the extract panel through OnHide, then shows the one for the
    /// type with the selected god's data. The extract panel also receives this view as its second
    /// argument.
    /// </summary>
    private void SetFirstPropInfoShow(LegendGodPanel.FirstPropTagsType fTagIdx)
    {
        if ((int)fTagIdx >= this.mGodPropTags.Length)
        {
            LogSystem.LogWarning(new object[]
            {
                "SetFirstPropInfoShow tags index is max!!!"
            });
        }
        this.mFirstProp_SkillPanel.Active = false;
        this.mFirstProp_MatrixPanel.Active = false;
        this.mFirstProp_PropPanel.Active = false;
        this.mFirstProp_ExtractPanel.OnHide();
        switch (fTagIdx)
        {
            case LegendGodPanel.FirstPropTagsType.Prop:
                this.mFirstProp_PropPanel.Active = true;
                this.mFirstProp_PropPanel.ShowAllInfo(this.mNowSelectGod, this.mMatrixSelectInfoList, this.mLegendGodInfoDic);
                break;
            case LegendGodPanel.FirstPropTagsType.Skill:
                this.mFirstProp_SkillPanel.Active = true;
                this.mFirstProp_SkillPanel.RefreshAllInfo(this.mNowSelectGod);
                break;
            case LegendGodPanel.FirstPropTagsType.MatrixInfo:
                this.mFirstProp_MatrixPanel.Active = true;
                this.mFirstProp_MatrixPanel.ShowAllInfo(this.mNowSelectGod);
                break;
            case LegendGodPanel.FirstPropTagsType.Extract:
                this.mFirstProp_ExtractPanel.OnShow(new object[]
                {
                    this.mNowSelectGod,
                    this
                });
                break;
            default:
                LogSystem.LogWarning(new object[]
                {
                    "SetFirstPropInfoShow type choose error!"
                });
                break;
        }
    }


    /// <summary>
    /// Showing the pack hides the first-page tag node and the extract panel and shows the
    /// close-pack button. Closing reverses all three and re-shows the extract panel with no
    /// arguments.
    /// </summary>
    public void ShowPackInfo(bool isShow)
    {
        if (!isShow)
        {
            this.mPackPanel.Active = false;
            this.mPackPanel.CloseAllInfo();
            this.mClosePackBtn.gameObject.SetActive(false);
            this.ShowPackPart(true);
        }
        else
        {
            this.mPackPanel.Active = true;
            this.mPackPanel.ShowAllInfo();
            this.mClosePackBtn.gameObject.SetActive(true);
            this.ShowPackPart(false);
        }
    }


    private void ShowTag(bool isShow)
    {
        this.mFirstPropNode.SetActive(isShow);
    }


    private void ShowPackPart(bool isShow)
    {
        if (isShow)
        {
            this.mFirstProp_ExtractPanel.OnShow(new object[0]);
            this.ShowTag(true);
        }
        else
        {
            this.mFirstProp_ExtractPanel.OnHide();
            this.ShowTag(false);
        }
    }


    /// <summary>
    /// Runs when the prompt is confirmed. Rechecks the cooldown, which may have ended while the
    /// prompt was open, and compares the cost from okParam with MIngot before sending subcommand
    /// 10. Either failure shows a message and sends nothing.
    /// </summary>
    private void ConfirmClearCD(PromptType data)
    {
        if (this.mNowSelectGod.GetGodCd() <= 0f)
        {
            PetTool.Alert(TextManager.GetUIString("UI210108"));
            return;
        }
        int itemCount = (int)data.okParam;
        if (itemCount > Instance.Get<MoneyData>().MIngot)
        {
            SystemText.ShowNoneSystemText(TextManager.GetUIString("UI210103"));
            return;
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, new object[]
        {
            10,
            this.mNowSelectGod.mGodId
        });
    }


    /// <summary>
    /// Writes the remaining time and restarts the one-second model timer, replacing any earlier one
    /// so repeated refreshes keep a single timer.
    /// </summary>
    private void ShowCdText()
    {
        this.mLbCoolTime.text = this.mNowSelectGod.GetShowNormalCDTime();
        if (TimerManager.IsHaveTimer(this.mModelCDTimerName))
        {
            TimerManager.DestroyTimer(this.mModelCDTimerName);
        }
        TimerManager.AddTimerRepeat(this.mModelCDTimerName, 1f, new TimerManager.TimerManagerHandler(this.ShowModelCD));
    }


    /// <summary>
    /// Each tick updates the label. Once the selected god leaves BeforeChange_HasCD, the buttons
    /// are redrawn for the new state and the timer stops itself.
    /// </summary>
    private void ShowModelCD()
    {
        this.mLbCoolTime.text = this.mNowSelectGod.GetShowNormalCDTime();
        if (this.mNowSelectGod.GetGodState() != LegendGodTool.ModelNowState.BeforeChange_HasCD)
        {
            this.RefreshModelInfo(this.mNowSelectGod);
            if (TimerManager.IsHaveTimer(this.mModelCDTimerName))
            {
                TimerManager.DestroyTimer(this.mModelCDTimerName);
            }
        }
    }


    /// <summary>
    /// Sets node visibility first, then the texts, for the same state.
    /// </summary>
    private void RefreshModelInfo(LegendGodInfo fGodInfo)
    {
        this.ShowModelBtn(fGodInfo.GetGodState());
        this.ShowModelBtnInfo(fGodInfo.GetGodState(), fGodInfo);
    }


    /// <summary>
    /// For each state, one of the act, change, reset and rest nodes is shown. The prop node and
    /// enter-matrix button appear in every state except BeforeAct. For BeforeChange_HasCD with no
    /// selection or an expired cooldown it returns early and leaves the nodes as they were.
    /// </summary>
    private void ShowModelBtn(LegendGodTool.ModelNowState fGodState)
    {
        switch (fGodState)
        {
            case LegendGodTool.ModelNowState.BeforeAct:
                this.mPropNode.SetActive(false);
                this.mActNode.SetActive(true);
                this.mChangeNode.SetActive(false);
                this.mResetNode.SetActive(false);
                this.mRestNode.SetActive(false);
                this.mEnterMatrixBtn.gameObject.SetActive(false);
                break;
            case LegendGodTool.ModelNowState.BeforeChange_NoCD:
                this.mPropNode.SetActive(true);
                this.mActNode.SetActive(false);
                this.mChangeNode.SetActive(true);
                this.mResetNode.SetActive(false);
                this.mRestNode.SetActive(false);
                this.mEnterMatrixBtn.gameObject.SetActive(true);
                break;
            case LegendGodTool.ModelNowState.BeforeChange_HasCD:
                if (this.mNowSelectGod == null)
                {
                    return;
                }
                if (this.mNowSelectGod.GetGodCd() <= 0f)
                {
                    return;
                }
                this.mPropNode.SetActive(true);
                this.mActNode.SetActive(false);
                this.mChangeNode.SetActive(false);
                this.mResetNode.SetActive(true);
                this.mRestNode.SetActive(false);
                this.mEnterMatrixBtn.gameObject.SetActive(true);
                break;
            case LegendGodTool.ModelNowState.NowChange:
                this.mPropNode.SetActive(true);
                this.mActNode.SetActive(false);
                this.mChangeNode.SetActive(false);
                this.mResetNode.SetActive(false);
                this.mRestNode.SetActive(true);
                this.mEnterMatrixBtn.gameObject.SetActive(true);
                break;
            default:
                LogSystem.LogWarning(new object[]
                {
                    "ShowModelBtn() god state is Error!!"
                });
                break;
        }
    }


    /// <summary>
    /// BeforeAct writes "item name:have/need", green when have is at least need and red otherwise;
    /// 3 of 5 gives a red "3/5". The cooldown state starts the CD label timer, and the other states
    /// change no text.
    /// </summary>
    private void ShowModelBtnInfo(LegendGodTool.ModelNowState fGodState, LegendGodInfo fSelectGod)
    {
        if (fSelectGod == null)
        {
            return;
        }
        switch (fGodState)
        {
            case LegendGodTool.ModelNowState.BeforeAct:
            {
                int needItemIndex = fSelectGod.mActiveItemNums;
                int haveItemIndex = PackageDataManager.Instance.GetItemCountByItemId(fSelectGod.mActiveItemId);
                string disStr = UtilTools.StringBuilder(new object[]
                {
                    haveItemIndex,
                    "/",
                    needItemIndex
                });
                if (haveItemIndex >= needItemIndex)
                {
                    disStr = LabelTool.GreenString(disStr);
                }
                else
                {
                    disStr = LabelTool.RedString(disStr);
                }
                this.mLbActNeedItem.text = UtilTools.StringBuilder(new object[]
                {
                    TextManager.GetNameString(fSelectGod.mActiveItemId),
                    ":",
                    disStr
                });
                break;
            }
            case LegendGodTool.ModelNowState.BeforeChange_NoCD:
                break;
            case LegendGodTool.ModelNowState.BeforeChange_HasCD:
                this.ShowCdText();
                break;
            case LegendGodTool.ModelNowState.NowChange:
                break;
            default:
                LogSystem.LogWarning(new object[]
                {
                    "ShowModelBtnInfo() god state is Error!!"
                });
                break;
        }
    }


    /// <summary>
    /// Runs when a model load finishes, with args [resName, god info] as passed in ClickGodTabItem.
    /// Replaces any previous model and names the new one after the resource so ClickGodTabItem can
    /// recognise it. Places, rotates and scales it from the god's client config; without that
    /// config the model is stored but not placed.
    /// </summary>
    private void OnModeComplete(GameObject go, params object[] args)
    {
        if (args != null && args.Length > 1)
        {
            string resName = args[0] as string;
            LegendGodInfo sendInfo = args[1] as LegendGodInfo;
            if (sendInfo != null && go != null && !string.IsNullOrEmpty(resName))
            {
                if (this.model != null)
                {
                    // The previous model is destroyed only after the new one arrives, so it stays
                    // visible while the new one loads.
                    DestroyUtils.GameDestory(this.model);
                    this.model = null;
                }
                this.model = go;
                this.model.name = resName;
                LegendGodClientInfoClass cInfo = LegendGodConfigManager.GetGodClientInfo(sendInfo.mGodId);
                if (cInfo != null)
                {
                    // Original x scale, raised to 1 when under 0.01 because scaleFactor below
                    // divides by it.
                    float fScale = this.model.transform.localScale.x;
                    if (fScale < 0.01f)
                    {
                        fScale = 1f;
                    }
                    this.model.transform.parent = this.modelParent.transform;
                    Vector3 pos = Vector3.zero;
                    pos.x = cInfo.mPosX;
                    pos.y = cInfo.mPosY;
                    pos.z = cInfo.mPosZ;
                    this.model.transform.localPosition = pos;
                    this.model.transform.localRotation = Quaternion.Euler(0f, cInfo.mRoateY, 0f);
                    Vector3 scale = Vector3.zero;
                    scale.x = cInfo.mModelScale;
                    scale.y = cInfo.mModelScale;
                    scale.z = cInfo.mModelScale;
                    this.model.transform.localScale = scale;
                    UtilTools.ChangeShader(this.model);
                    Instance.Get<LightShaderConst>().SetLightConst(4);
                    // Ratio of the model's world x scale to its original local scale, used to
                    // resize particles. Example with no Y rotation: parent world scale 0.0025 and
                    // config scale 400 make m00 1, and with an original scale of 1 the factor is
                    // 1. A Y rotation also enters m00 through its cosine.
                    float scaleFactor = Mathf.Abs(this.model.transform.localToWorldMatrix.m00) / fScale;
                    NGUITools.AdjustParticlesToUI(this.model, scaleFactor);
                    ModelLoadEffect[] mLoaders = this.model.GetComponentsInChildren<ModelLoadEffect>(true);
                    if (mLoaders != null && mLoaders.Length != 0)
                    {
                        for (int i = 0; i < mLoaders.Length; i++)
                        {
                            // Effects that finish loading later get the same particle scale and
                            // render queue 2, against the model's queue 1.
                            mLoaders[i].LoadModelComplete = delegate(GameObject effect)
                            {
                                if (effect)
                                {
                                    NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                                    UtilTools.SetModelEffectRenderQueneByUI(effect, 2);
                                }
                            };
                        }
                    }
                    UtilTools.SetLayer(this.model, LayerMask.NameToLayer("UIEffect"));
                    UtilTools.SetModelEffectRenderQueneByUI(this.model, 1);
                    this.model.SetActive(true);
                    SpinWithMouse spin = this.mModelTexture.GetComponent<SpinWithMouse>();
                    if (spin != null)
                    {
                        spin.target = this.model.transform;
                        spin.onDrag = new SpinWithMouse.OnDragHandle(this.OnModelDrag);
                        spin.onPress = new SpinWithMouse.OnPressHandle(this.OnModelPress);
                    }
                    // Stops the old idle loop; OnActionReadyPlay starts a new one once this
                    // model's animation config is ready.
                    if (TimerManager.IsHaveTimer("IdleAction"))
                    {
                        TimerManager.DestroyTimer("IdleAction");
                    }
                    AnimationProxy ap = this.model.GetComponent<AnimationProxy>();
                    // Playback starts in OnActionConfigReady once the animation config has loaded.
                    ap.SetConfigLoadedDelegate(new AnimationProxy.OnAnimationConfigLoaded(this.OnActionConfigReady));
                    this.SetDiPanEffectPos();
                }
            }
        }
    }


    private void OnLoadEffectOver(GameObject effectObj)
    {
        if (effectObj != null)
        {
            this.mDiPanEffect = effectObj;
        }
    }


    /// <summary>
    /// Parents the effect to the model to zero its local transform, then moves it back under
    /// modelParent. Assigning transform.parent keeps the world transform, so the effect ends at the
    /// model's world position, rotation and scale while staying outside the model's hierarchy.
    /// </summary>
    private void SetDiPanEffectPos()
    {
        if (this.mDiPanEffect != null && this.model != null && this.modelParent != null)
        {
            this.mDiPanEffect.transform.parent = this.model.transform;
            this.mDiPanEffect.transform.localPosition = Vector3.zero;
            this.mDiPanEffect.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            this.mDiPanEffect.transform.localScale = Vector3.one;
            this.mDiPanEffect.transform.parent = this.modelParent.transform;
        }
    }


    private void OnActionConfigReady(AnimationProxy ani)
    {
        Instance.Get<ActionControl>().PlayAnimationClip(ani, ActionName.AC_STAND1, string.Empty, -1f, -1f, new OnAnimationPlayCallBack(this.OnActionReadyPlay));
        this.model.SetActive(true);
    }


    /// <summary>
    /// Presses the arrow on the drag side: negative x selects the left arrow's down sprite and
    /// positive x the right one's. Zero leaves both sprites unchanged.
    /// </summary>
    private void OnModelDrag(Vector2 delta)
    {
        if (this.sp_LeftArrow != null && this.sp_RightArrow != null)
        {
            if (delta.x < 0f)
            {
                this.sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_DOWN_NAME;
                this.sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
            }
            else if (delta.x > 0f)
            {
                this.sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
                this.sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_DOWN_NAME;
            }
            this.sp_LeftArrow.MakePixelPerfect();
            this.sp_RightArrow.MakePixelPerfect();
        }
    }


    /// <summary>
    /// Release sets both arrows back to the up sprite; a press changes nothing but the
    /// pixel-perfect resize.
    /// </summary>
    private void OnModelPress(bool isDown)
    {
        if (this.sp_LeftArrow != null && this.sp_RightArrow != null)
        {
            if (!isDown)
            {
                this.sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
                this.sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
            }
            this.sp_LeftArrow.MakePixelPerfect();
            this.sp_RightArrow.MakePixelPerfect();
        }
    }


    /// <summary>
    /// Turns the Animation component off and on before enabling playAutomatically. Then the idle
    /// action runs once now and every 10 seconds under the "IdleAction" timer.
    /// </summary>
    private void OnActionReadyPlay(string strAnimationName, AnimationProxy aProxy)
    {
        aProxy.mAnimation.enabled = false;
        aProxy.mAnimation.enabled = true;
        aProxy.mAnimation.playAutomatically = true;
        this.IdleAction();
        TimerManager.AddTimerRepeat("IdleAction", 10f, new TimerManager.TimerManagerHandler(this.IdleAction));
    }


    /// <summary>
    /// Returns without action when no model is loaded.
    /// </summary>
    private void IdleAction()
    {
        if (this.model != null)
        {
            AnimationProxy ani = this.model.GetComponent<AnimationProxy>();
            Instance.Get<ActionControl>().DoAction(ani, ActionName.AC_STAND1, ActionName.AC_STAND, null);
        }
    }


    /// <summary>
    /// Recomputes the slide vectors from current node positions, flips page visibility, then tweens
    /// the nodes of the page that appears. Both directions use the same start and end x values, so
    /// each incoming page moves from the right-hand start toward the left.
    /// </summary>
    private void StartMovePanel(LegendGodPanel.MoveState fmoveState)
    {
        this.SetMovePos();
        switch (fmoveState)
        {
            case LegendGodPanel.MoveState.MoveToSecond:
            {
                this.SetShowWhenClickEnterModel(false);
                CTweenPosition tp = TweenerManager.Instance.BeginPosition(this.mSecondPropNode, this.moveNeedTime, this.propEndVec, string.Empty, 0f);
                tp.from = this.propStartVec;
                tp.to = this.propEndVec;
                tp.Play();
                CTweenPosition tpGrid = TweenerManager.Instance.BeginPosition(this.mGodMatrixHeadGrid.gameObject, this.moveNeedTime, this.propEndVec, string.Empty, 0f);
                tpGrid.from = this.gridStartVec;
                tpGrid.to = this.gridEndVec;
                tpGrid.Play();
                break;
            }
            case LegendGodPanel.MoveState.MoveToFirst:
            {
                this.SetShowWhenClickEnterModel(true);
                CTweenPosition tpf = TweenerManager.Instance.BeginPosition(this.mFirstPropNode, this.moveNeedTime, this.propEndVec, string.Empty, 0f);
                tpf.from = this.propStartVec;
                tpf.to = this.propEndVec;
                tpf.Play();
                CTweenPosition tpGf = TweenerManager.Instance.BeginPosition(this.mGodHeadItemGrid.gameObject, this.moveNeedTime, this.propEndVec, string.Empty, 0f);
                tpGf.from = this.gridStartVec;
                tpGf.to = this.gridEndVec;
                tpGf.Play();
                break;
            }
            case LegendGodPanel.MoveState.Init:
                this.SetShowWhenClickEnterModel(true);
                break;
        }
    }


    /// <summary>
    /// y and z come from the first-page prop node and first grid in both directions, so the second
    /// page's nodes also slide at those heights and depths.
    /// </summary>
    private void SetMovePos()
    {
        this.propStartVec.x = this.propNodeStart_X;
        this.propStartVec.y = this.mFirstPropNode.transform.localPosition.y;
        this.propStartVec.z = this.mFirstPropNode.transform.localPosition.z;
        this.propEndVec.x = this.propNodeEnd_X;
        this.propEndVec.y = this.mFirstPropNode.transform.localPosition.y;
        this.propEndVec.z = this.mFirstPropNode.transform.localPosition.z;
        this.gridStartVec.x = this.gridNodeStart_X;
        this.gridStartVec.y = this.mGodHeadItemGrid.transform.localPosition.y;
        this.gridStartVec.z = this.mGodHeadItemGrid.transform.localPosition.z;
        this.gridEndVec.x = this.gridNodeEnd_X;
        this.gridEndVec.y = this.mGodHeadItemGrid.transform.localPosition.y;
        this.gridEndVec.z = this.mGodHeadItemGrid.transform.localPosition.z;
    }


    /// <summary>
    /// true shows the first page's model, prop and grid nodes and hides the three matrix-page
    /// nodes; false does the reverse, so only one page's nodes are active at a time.
    /// </summary>
    private void SetShowWhenClickEnterModel(bool enterFirstPanel)
    {
        this.mModelInfoNode.SetActive(enterFirstPanel);
        this.mFirstPropNode.SetActive(enterFirstPanel);
        this.mFirstGridObj.SetActive(enterFirstPanel);
        this.mMatrixInfoNode.SetActive(!enterFirstPanel);
        this.mSecondPropNode.SetActive(!enterFirstPanel);
        this.mSecondGridObj.SetActive(!enterFirstPanel);
    }
}

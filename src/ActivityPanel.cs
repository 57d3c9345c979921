/*
 * Lists activities in a scrollable grid and lets the player enter those available to them. OnShow
 * fills the grid at once from ActivityManager's main data. It then resets ActivityDataManager and
 * passes InitGrid to GetActivityData as a callback, so the grid can be rebuilt with fresh data.
 * OnGridChange decides per row whether it can be entered and binds the click. OnDragFinished shows
 * the left and right arrows from the scroll bar position.
 */
using UnityEngine;
using com.dorlemex.chosen;
using System.Collections.Generic;
using SysUtils;

public class ActivityPanel : IView {
    public const string Name = "ActivityPanel";
    private const int SHOWMAXNUM = 8;//单页面显示最大值
    private UIButton mClose;
    private UIGrid mGrid;
    private UIScrollView mScrollView;
    private UIScrollBar mScrollBar;
    private UISprite rightSprite;
    private UISprite leftSprite;
    public ActivityPanel() : base("ActivityPanel") {
        bBlur = true;
        bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 1020;
        size.y = 560;
        size.z = 0;
        maskSize = size;
        isHideMainView = true;
        isPop = true;
    }

    public override void OnStart() {
        mClose = this.GetChild<UIButton>("UIFrame/CloseButton");
        rightSprite = this.GetChild<UISprite>("UIFrame/right");
        leftSprite = this.GetChild<UISprite>("UIFrame/left");
        leftSprite.gameObject.SetActive(false);
        rightSprite.gameObject.SetActive(false);
        mScrollView = this.GetChild<UIScrollView>("ScrollView");

        mScrollBar = this.GetChild<UIScrollBar>("UIFrame/Scroll Bar");
        mScrollBar.value = 0;
        mScrollView.onDragFinished = OnDragFinished;

        mGrid = this.GetChild<UIGrid>("ScrollView/UIGrid");
        mGrid.enabled = true;
        mGrid.BindCustomCallBack(OnGridChange);
        mGrid.StartCustom();
    }

    /// <summary>
    /// Arrows change only when more than eight entries exist; otherwise they keep their current
    /// state, which OnStart sets to hidden. At scroll value 0 only the right arrow shows, at 1 only
    /// the left, and anywhere between both.
    /// </summary>
    private void OnDragFinished() {
        if(mGrid.mDataSource.Count > SHOWMAXNUM) {
            if(mScrollBar.value == 0) {
                rightSprite.gameObject.SetActive(true);
                leftSprite.gameObject.SetActive(false);
            } else if(mScrollBar.value == 1) {
                rightSprite.gameObject.SetActive(false);
                leftSprite.gameObject.SetActive(true);
            } else {
                rightSprite.gameObject.SetActive(true);
                leftSprite.gameObject.SetActive(true);
            }
        }
    }

    public override void OnShow() {
        base.OnShow();
        InitGrid();
        ActivityDataManager.Init();
        ActivityDataManager.GetActivityData(InitGrid);
    }
    public override void OnShow(object arge) {
        base.OnShow();
        InitGrid();
        ActivityDataManager.Init();
        ActivityDataManager.GetActivityData(InitGrid);
    }

    private void OnGridChange(UIGridItem item) {
        if (item == null) 
            return;
        ActivityVo vo = item.oData as ActivityVo;
        if (vo == null)
            return;
        int idx = 0;
        UITexture photo = item.mScripts[idx++] as UITexture;
        UILabel activityName = item.mScripts[idx++] as UILabel;
        UILabel levelRange = item.mScripts[idx++] as UILabel;
        UILabel descript = item.mScripts[idx++] as UILabel;
        UISprite line = item.mScripts[idx++] as UISprite;
        UISprite tagPrompt = item.mScripts[idx++] as UISprite;
        UISprite transport = item.mScripts[idx++] as UISprite;

        bool canEnter = false;
        // Activities 7, 9, 10, 23, 26 and 31 ask ActivityDataManager whether they are open. The
        // rest can be entered once the role's level reaches the activity level, and never without
        // a role.
        if (vo.id == 7 || 
            vo.id == 9 || 
            vo.id == 10 ||
            vo.id == 23 ||
            vo.id == 26 ||
            vo.id == 31) {
            canEnter = ActivityDataManager.CheckVisibleIcon(vo);
        } else {
            canEnter = false;
            if (ObjectManager.mRole != null) {
                canEnter = ObjectManager.mRole.mLevel >= vo.level;
            }
        }
        tagPrompt.gameObject.SetActive(vo.dangerous);
        // Enterable rows use the photo's _white variant and get the click handler. Other rows get
        // the plain photo and a cleared handler, so a handler set on an earlier refresh of the
        // same row is removed.
        if (canEnter) {
            UtilTools.SetMainTexture(photo, vo.photo + "_white");
            UIEventListener.Get(item.gameObject).onClick = OnEnterClick;
        } else {
            UtilTools.SetMainTexture(photo, vo.photo);
            UIEventListener.Get(item.gameObject).onClick = null;
        }
        // With no role, the level requirement is treated as unmet, as in the level check above.
        levelRange.gameObject.SetActive(ObjectManager.mRole == null || ObjectManager.mRole.mLevel < vo.level);
        activityName.text = TextManager.GetString(vo.name);
        levelRange.text = TextManager.GetString("Activity_Level", vo.level);
        descript.text = TextManager.GetString(vo.des);
        // The line marker follows CheckVisibleIcon for every activity, not only the six checked
        // above.
        bool showLine = ActivityDataManager.CheckVisibleIcon(vo);
        line.gameObject.SetActive(showLine);
        transport.gameObject.SetActive(vo.transport);
    }

    private void OnEnterClick(GameObject go) {
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);
        if (item == null) {
            return;
        }
        ActivityVo vo = item.oData as ActivityVo;
        ActivityDataManager.OnEnterHandler(vo);
    }

    private void InitGrid() {
        List<ActivityVo> voList = ActivityManager.GetActivityMainDatas();
        mGrid.ClearCustomGrid();
        for(int i = 0;i < voList.Count;i++) {
            // Only activity 5 carries the transport flag, taken from
            // ActivityDataManager.bTransporting; every other entry is reset to false before being
            // added.
            if(voList[i].id == 5) {
                voList[i].transport = ActivityDataManager.bTransporting;
            } else {
                voList[i].transport = false;
            }
            mGrid.AddCustomData(voList[i]);
        }
        mGrid.UpdateCustomView();
        // Arrows are re-evaluated after each rebuild, since the entry count may have crossed
        // eight.
        OnDragFinished();
    }

    public override void OnHide() {
        base.OnHide();
        ActivityDataManager.Clear();
    }

    public override void OnClick(UnityEngine.GameObject sender, object param) {
        // Close clears the back stack and destroys the view instead of hiding it.
        if(this.mClose.gameObject == sender) {
            GUIBackManager.Clear();
            GUIManager.DestroyView<ActivityPanel>();
        }
    }

    public override void OnDestroy() {
        mClose = null;
        mGrid = null;
        mScrollView = null;
        mScrollBar = null;
        rightSprite = null;
        leftSprite = null;
        base.OnDestroy();
    }
}

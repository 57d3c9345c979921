/*
 * Builds a rank-progress panel. It parses the server's comma-separated progress string and picks
 * which of four configured rank ranges (tabs) holds the player's rank. Every configured rank in
 * that range becomes a GridInfoClass, and one rank at a time is shown on one of two reusable item
 * views. Dragging or the arrow buttons slide the shown item out and the other item in with
 * position tweens, then swap the two references and step nowGridIndex. A separate pass adds up the
 * property bonuses from the first configured rank up to the player's rank for three labels, and
 * the task buttons open other panels chosen by the task numbers of the player's current rank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ArmyLifePanel : IView
{
    #region [property]	

    //加成属性个数
    private const int addPropLength = 3;

    //标签页个数
    private const int tagLength = 4;

    //标题上的帮助按钮
    private GameObject m_TitleHelpBtn;

    //关闭按钮
    private UIButton closeBtn;

    //当前index
    private int nowGridIndex;

    //当前grid数据
    private UIGridItem curItem;

    //前一个grid数据
    private UIGridItem perviousItem;

    //临时grid数据
    private UIGridItem tempItem;

    //标签页
    private SingleSelectionButton m_HorizontalTab;

    //当前索引标签
    private int m_iCurTabIndex = -1;

    //玩家当前军阶
    private int mNowRankLv = -1;

    //军阶开始值
    private int mMixRankLv = -1;

    //军阶结束值
    private int mMaxRankLv = -1;

    //当前服务器指挥等级任务进度
    private int yangWeiNowLv;

    //当前服务器骚扰等级任务进度
    private int yuanZhuNowLv;

    //当前服务器两馆等级任务进度
    private int liangGuanNowLv;

    //当前服务器指挥次数任务进度
    private int yangWeiNowTimes;

    //当前服务器骚扰次数任务进度
    private int yuanZhuNowTimes;

    //当前服务器两馆次数任务进度
    private int liangGuanNowTimes;

    //列表中军阶集合
    private List<object> mAmryLiftList = new List<object>();

    //列表左右箭头
    private UIButton mRankLeftBtn;
    /// <summary>
    /// Both arrows are shown or hidden by ShowRankArrowBtn from the page index; they are never
    /// disabled, only deactivated.
    /// </summary>
    private UIButton mRankRightBtn;

    //是否在动效中
    private bool isOnTweening = false;

    //动效序号，切换标签页时递增，旧动效的回调不再生效
    private int tweenSerial = 0;

    //任务一的完成按钮
    private UIButton item_btn_1;

    //任务二的完成按钮
    private UIButton item_btn_2;

    //任务三的完成按钮
    private UIButton item_btn_3;
    //任务一的完成按钮
    private UIButton item_btn_1_item2;

    //任务二的完成按钮
    private UIButton item_btn_2_item2;

    //任务三的完成按钮
    private UIButton item_btn_3_item2;

    //当前任务信息
    private GridInfoClass tempNowDoInfo = null;

    //军阶数据
    private UIGridItem[] armyLifeItems = new UIGridItem[2];

    //Lable集合
    private UILabel[] lbAddProp = new UILabel[addPropLength];

    //当前范围加成属性
    private Dictionary<string, int> mAllAddInfoDic = new Dictionary<string, int>();

    //加成属性名
    private string[] addPropNames = new string[addPropLength] { string.Empty, string.Empty, string.Empty };

    //当前军阶的起始配置
    private int[] arrCfgMinLv = new int[tagLength];
    /// <summary>
    /// Upper rank bound per tab, paired index-for-index with arrCfgMinLv; both are parsed in
    /// OnStart from the AmryLifeLv config, written as four "min:max" pairs separated by commas.
    /// </summary>
    private int[] arrCfgMaxLv = new int[tagLength];

    //grid向左动
    private bool isItemGoLeft = true;


    //格子高度
    private float itemHeight = 39.7f;

    //展示格子X点
    private float showItemXPos = -240.3f;

    //格子向右移动目标X点
    private float rightItemXPos = 540.0f;

    //格子向左移动目标X点
    private float leftItemXPos = -1020.6f;

    //动效时间
    private float tweenTime = 0.8f;
    #endregion



    /// <summary>
    /// Passes the view name to the base view and sets its display flags; all widget lookups wait
    /// until OnStart.
    /// </summary>
    public ArmyLifePanel() : base("ArmyLifePanel")
    {
        isHideMainView = true;
        isShowBlackBg = true;
        isDefault = true;

        
    }

    /// <summary>
    /// 每次Show的时候执行该函数[注意：初始化显示为空，赋值受配置表控制]
    /// </summary>
    public override void OnStart()
    {
        //最大军职等级配置[0:90，代表70军职-69军职]
        RankConfigData.SetMaxArmyLifeLv();

        // Every widget below is looked up by path under the panel root, so renaming a node in the
        // prefab leaves the matching field null and breaks OnClick and the arrow logic.
        closeBtn = this.GetChild<UIButton>("back/closeBtn");
        //标签页
        m_HorizontalTab = this.GetChild<SingleSelectionButton>("tab");
        // The tab control reports clicks through onClickTabEvent; SetRankRangeInfoByNow later
        // activates the tab that holds the player's rank.
        m_HorizontalTab.Init(false, null);
        m_HorizontalTab.touchEvent = new TouchEvent(onClickTabEvent);

        armyLifeItems[0] = this.GetChild<UIGridItem>("ScrollView/Item1");
        armyLifeItems[1] = this.GetChild<UIGridItem>("ScrollView/Item2");
        // Item1 starts as the shown item and Item2 as the one waiting off-screen; the roles swap
        // after each finished slide.
        curItem = armyLifeItems[0];
        perviousItem = armyLifeItems[1];

        // Each item view has its own three task buttons, so both sets are kept and OnClick handles
        // either set the same way.
        item_btn_1 = this.GetChild<UIButton>("ScrollView/Item1/p0/FengLu");
        item_btn_2 = this.GetChild<UIButton>("ScrollView/Item1/p1/FengLu");
        item_btn_3 = this.GetChild<UIButton>("ScrollView/Item1/p2/FengLu");


        item_btn_1_item2 = this.GetChild<UIButton>("ScrollView/Item2/p0/FengLu");
        item_btn_2_item2 = this.GetChild<UIButton>("ScrollView/Item2/p1/FengLu");
        item_btn_3_item2 = this.GetChild<UIButton>("ScrollView/Item2/p2/FengLu");


        lbAddProp[0] = this.GetChild<UILabel>("addPropInfo/GameObject/Label1");
        lbAddProp[1] = this.GetChild<UILabel>("addPropInfo/GameObject/Label2");
        lbAddProp[2] = this.GetChild<UILabel>("addPropInfo/GameObject/Label3");

        //初始化各参数信息
        m_TitleHelpBtn = this.GetChild("addPropInfo/Help");

        mRankLeftBtn = this.GetChild<UIButton>("rankLeft");
        mRankRightBtn = this.GetChild<UIButton>("rankRight");

        // From here on any malformed config makes OnStart return early, leaving the unparsed tab
        // ranges at 0 and addPropNames at its defaults, or at the split result when only the name
        // count is wrong.
        string cfg = GameConfigManager.GetConfigDataById("AmryLifeLv");
        if (string.IsNullOrEmpty(cfg))
        {
            return;
        }

        // Exactly tagLength (4) ranges are required, for example "1:10,11:20,21:30,31:40" gives
        // tab 2 the ranks 21 to 30.
        string[] cfgTemp = UtilTools.Split(cfg, ',');
        if (cfgTemp.Length != tagLength)
        {
            return;
        }

        for (int i = 0; i < tagLength; i++)
        {
            string[] cfgItemStr = UtilTools.Split(cfgTemp[i], ':');
            if (cfgItemStr.Length != 2)
            {
                return;
            }
            // Parsed with UtilTools.IntParse, so the bounds are plain integers stored without any
            // ordering check between tabs.
            arrCfgMinLv[i] = UtilTools.IntParse(cfgItemStr[0]);
            arrCfgMaxLv[i] = UtilTools.IntParse(cfgItemStr[1]);
        }

        string addProp = GameConfigManager.GetConfigDataById("AmryLifeAddPropName");
        if (string.IsNullOrEmpty(addProp))
        {
            return;
        }

        // Three names are expected in the same order as the three labels in lbAddProp.
        addPropNames = UtilTools.Split(addProp, ',');
        if (addPropNames.Length != addPropLength)
        {
            return;
        }

    }

    public override void OnShow(object arge)
    {
        // A null argument leaves the panel without data; the base OnShow is not even called.
        if (arge == null)
        {
            return;
        }
        base.OnShow(arge);

        // Activity data is loaded here because DoTaskLink later reads the escort and fire counters
        // from ActivityDataManager; OnHide clears it again.
        ActivityDataManager.Init();
        ActivityDataManager.GetActivityData();

        // Non-string arguments become null and SetServerInfo then rejects them.
        string finfo = arge as string;
        if (!SetServerInfo(finfo))
        {
            return;
        }
        // Order matters: the range must be chosen before GetListInfoByLvRange builds the list for
        // it.
        SetRankRangeInfoByNow();
        GetListInfoByLvRange();

        // Counts the steps from the range start up to the player's rank: with range 11 to 20 and
        // rank 14, findex ends at 3; if the rank lies outside the range the loop runs out and
        // findex becomes max - min + 1.
        int findex = 0;
        int rankLv = mMixRankLv;
        for (int i = 0; i < mMaxRankLv - mMixRankLv + 1; i++)
        {
            if (rankLv == mNowRankLv)
            {
                break;
            }
            rankLv++;
            findex++;
        }


        this.nowGridIndex = findex;

        // When findex is one past the end (rank not found), the last list entry is shown instead.
        if (nowGridIndex < mAmryLiftList.Count)
        {
            ShowCurItemData(curItem, mAmryLiftList[nowGridIndex]);
        }
        else if (nowGridIndex == mAmryLiftList.Count)
        {
            ShowCurItemData(curItem, mAmryLiftList[nowGridIndex - 1]);
        }

        // maxIdx is the offset of the last rank in the range, e.g. 9 for ranks 11 to 20.
        ShowRankArrowBtn(findex, (mMaxRankLv - mMixRankLv));

        //生成加成列表[从起始军阶到目前军阶的全部加成]

        SetAllAddPropDic();

        // Labels are only written for keys that were found; a label whose property never appears
        // keeps its previous text.
        ShowAllAddProp();
    }

    /// <summary>
    /// Adds up the bonuses from the first rank of tab 0 through the player's current rank into
    /// mAllAddInfoDic, keyed by property name; ranks without config are skipped.
    /// </summary>
    private void SetAllAddPropDic()
    {
        mAllAddInfoDic.Clear();

        // A player whose rank is below the first configured rank gets an empty dictionary.
        int startRankLv = arrCfgMinLv[0];
        if (startRankLv <= mNowRankLv)
        {
            for (int i = startRankLv; i <= mNowRankLv; i++)
            {
                // Ranks below the current one are built as AllMax, so their three bonuses are
                // taken at full level.
                GridInfoClass gridInfo = new GridInfoClass(i, mNowRankLv);

                if (gridInfo.LiftInfo != null)
                {
                    //当前只有自己需要特殊计算
                    if (i == mNowRankLv)
                    {
                        //需要设置当前玩家任务进度
                        gridInfo.SetNowTaskLv(yangWeiNowLv, yuanZhuNowLv, liangGuanNowLv);
                        gridInfo.SetNowTaskTimes(yangWeiNowTimes, yuanZhuNowTimes, liangGuanNowTimes);
                        gridInfo.Set_TaskNo_Times_AddProp();
                        //加已经完成的加成
                        SetNowTypeAddProp(gridInfo._ywIsOver, gridInfo.LiftInfo.yangWeiPropName, gridInfo._ywNowAddProp);
                        SetNowTypeAddProp(gridInfo._yzIsOver, gridInfo.LiftInfo.yuanZhuPropName, gridInfo._yzNowAddProp);
                        SetNowTypeAddProp(gridInfo._lgIsOver, gridInfo.LiftInfo.liangGuanPropName, gridInfo._lgNowAddProp);
                        //这部分是当前军阶需要的加成
                        if (gridInfo._ywLastAddProp != 0 && !gridInfo._ywIsOver)
                        {
                            DicAddProp(gridInfo.LiftInfo.yangWeiPropName, gridInfo._ywLastAddProp);
                        }
                        if (gridInfo._yzLastAddProp != 0 && !gridInfo._yzIsOver)
                        {
                            DicAddProp(gridInfo.LiftInfo.yuanZhuPropName, gridInfo._yzLastAddProp);
                        }
                        if (gridInfo._lgLastAddProp != 0 && !gridInfo._lgIsOver)
                        {
                            DicAddProp(gridInfo.LiftInfo.liangGuanPropName, gridInfo._lgLastAddProp);
                        }

                    }
                    else
                    {
                        // AllMax ranks need no player data: Set_TaskNo_Times_AddProp sets every
                        // level to its total before computing the bonus.
                        gridInfo.Set_TaskNo_Times_AddProp();
                        //直接累计加过
                        DicAddProp(gridInfo.LiftInfo.yangWeiPropName, gridInfo._ywNowAddProp);
                        DicAddProp(gridInfo.LiftInfo.yuanZhuPropName, gridInfo._yzNowAddProp);
                        DicAddProp(gridInfo.LiftInfo.liangGuanPropName, gridInfo._lgNowAddProp);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes each summed bonus into the label whose configured property name matches the key; keys
    /// that match none of the three names are ignored.
    /// </summary>
    private void ShowAllAddProp()
    {
        // fnum counts every dictionary entry, matched or not, and the loop stops once it passes
        // addPropLength.
        int fnum = 0;
        foreach (KeyValuePair<string, int> entryItem in mAllAddInfoDic)
        {
            if (fnum > addPropLength)
            {
                
                break;
                
            }
            if (entryItem.Key == addPropNames[0])
            {
                if (lbAddProp[0] != null)
                {
                    // Each label shows the UI210026 text followed by the summed value.
                    lbAddProp[0].text = TextManager.GetUIString("UI210026") + entryItem.Value;
                }
            }
            else if (entryItem.Key == addPropNames[1])
            {
                if (lbAddProp[1] != null)
                {
                    lbAddProp[1].text = TextManager.GetUIString("UI210026") + entryItem.Value;
                }
            }
            else if (entryItem.Key == addPropNames[2])
            {
                if (lbAddProp[2] != null)
                {
                    lbAddProp[2].text = TextManager.GetUIString("UI210026") + entryItem.Value;
                }
            }
            fnum++;
        }
    }

    /// <summary>
    /// Shows the arrows for page nowIdx of 0..maxIdx: on the first page only the right arrow, on
    /// the last only the left, in between both. An index outside the range leaves the arrows as
    /// they were. With a single-page range (maxIdx 0) page 0 takes the first case and the right
    /// arrow stays visible.
    /// </summary>
    private void ShowRankArrowBtn(int nowIdx, int maxIdx)
    {
        //null //left //both //right
        if (nowIdx < 0 || nowIdx > maxIdx)
        {
            return;
        }
        int index;
        if (nowIdx == 0)
        {
            index = 1;
        }
        else if (nowIdx < maxIdx)
        {
            index = 3;
        }
        else
        {
            index = 2;
        }

        switch (index)
        {
            //left
            case 1:
                mRankLeftBtn.gameObject.SetActive(false);
                mRankRightBtn.gameObject.SetActive(true);
                break;
            //right
            case 2:
                mRankLeftBtn.gameObject.SetActive(true);
                mRankRightBtn.gameObject.SetActive(false);
                break;
            //both
            case 3:
                mRankLeftBtn.gameObject.SetActive(true);
                mRankRightBtn.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Adds the bonus only when bl is true; used for the current rank's finished tracks.
    /// </summary>
    private void SetNowTypeAddProp(bool bl, string name, int prop)
    {
        if (bl)
        {
            DicAddProp(name, prop);
        }
    }

    //标签页面的点击事件
    private void onClickTabEvent(int index, GameObject go)
    {

        // Re-clicking the active tab does nothing, so a running slide is only interrupted by a
        // real tab change.
        if (m_iCurTabIndex == index)
        {
            return;
        }

        m_iCurTabIndex = index;
        // A negative index is still stored as the current tab before returning.
        if (m_iCurTabIndex < 0)
        {
            return;
        }
        m_HorizontalTab.Active(m_iCurTabIndex);

        //先根据标签页 设置当前军阶信息
        GetLvInfoByTagIndex(m_iCurTabIndex);
        //再获得列表信息
        GetListInfoByLvRange();
        //默认点击也显示状态处理

        int findex = 0;
        // Picks the starting page: a range above the player's rank opens on its first page, a
        // range below opens on its last page, and a range holding the rank opens on the rank
        // itself. For range 21 to 30 with rank 35, findex is 9.
        if (mMixRankLv > mNowRankLv)
        {
            findex = 0;
        }
        else if (mMaxRankLv < mNowRankLv)
        {
            findex = (mMaxRankLv - mMixRankLv);
        }
        else
        {
            int rankLv = mMixRankLv;
            for (int i = 0; i < mMaxRankLv - mMixRankLv + 1; i++)
            {
                if (rankLv == mNowRankLv)
                {
                    break;
                }
                rankLv++;
                findex++;
            }
        }

        nowGridIndex = findex;
        // If a slide is running, its tweens keep going and the incoming item still ends at
        // showItemXPos, so the references are swapped here to make curItem point at it. Bumping
        // tweenSerial stops the old callback from swapping again and stepping nowGridIndex.
        if (isOnTweening)
        {
            tempItem = curItem;
            curItem = perviousItem;
            perviousItem = tempItem;
            tweenSerial++;
        }
        isOnTweening = false;//正在移动刚点击会为真，导致无法点击左右箭头

        ShowRankArrowBtn(findex, (mMaxRankLv - mMixRankLv));

        // Unlike OnShow there is no fallback for an index past the end of the list; nothing is
        // redrawn in that case.
        if (nowGridIndex < mAmryLiftList.Count)
        {
            ShowCurItemData(curItem, mAmryLiftList[nowGridIndex]);
        }
    }

    /// <summary>
    /// Adds upData to the named total, creating the entry on first use; the same property name
    /// coming from different tracks or ranks is merged into one sum.
    /// </summary>
    private void DicAddProp(string name, int upData)
    {
        if (mAllAddInfoDic.ContainsKey(name))
        {
            mAllAddInfoDic[name] += upData;
        }
        else
        {
            mAllAddInfoDic.Add(name, upData);
        }
    }


    public override void OnDrag(GameObject sender, object param)
    {
        // Drags only count on the currently shown item and while no slide is running.
        if (armyLifeItems == null || perviousItem == null || curItem == null)
        {
            return;
        }


        if (isOnTweening)
        {
            return;
        }
        if (sender == curItem.gameObject)
        {
            // The payload is taken as a Vector2 drag delta; only the sign of x is used, so a
            // purely vertical drag does nothing.
            Vector2 val = (Vector2)param;
            if (val.x < 0)//向左拽
            {
                // Dragging left moves to the next rank, and is refused on the last page (offset
                // max - min).
                if (nowGridIndex + 1 > mMaxRankLv - mMixRankLv)
                {
                    
                    return;
                   
                }
                isItemGoLeft = true;
                UpdataItemShow();

            }
            else if (val.x > 0)//向右拽
            {
                // Dragging right moves to the previous rank, and is refused on the first page.
                if (nowGridIndex - 1 < 0)
                {
                    
                    return;
                    
                }
                isItemGoLeft = false;
                UpdataItemShow();
            }

        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == closeBtn.gameObject)
        {
            GUIManager.DestroyView<ArmyLifePanel>();
        }
        else if (sender == m_TitleHelpBtn)
        {
            GUIManager.ShowView<HelpPanel>("ArmyLifeHelpInfo");
        }
        else if (sender == mRankLeftBtn.gameObject)
        {

            // The arrows mirror the drag: the left arrow moves to the previous rank, the right
            // arrow to the next one, with the same tween and boundary guards.
            if (isOnTweening)
            {
                return;
            }
            if (nowGridIndex - 1 < 0)
            {
                return;
            }

            isItemGoLeft = false;
            UpdataItemShow();
        }
        else if (sender == mRankRightBtn.gameObject)
        {
            if (isOnTweening)
            {
                return;
            }
            if (nowGridIndex + 1 > mMaxRankLv - mMixRankLv)
            {
                return;
            }


            isItemGoLeft = true;
            UpdataItemShow();

        }
        else if (sender == item_btn_1.gameObject)
        {

            // Every task button reads tempNowDoInfo, the player's own rank, not the rank on
            // screen; buttons are only enabled on the Now page (disabled on Gray pages, hidden on
            // AllMax pages), so the two agree.
            DoTaskLink((ArmyLifeTaskType)tempNowDoInfo._ywNowTsNo);

        }
        else if (sender == item_btn_2.gameObject)
        {
            DoTaskLink((ArmyLifeTaskType)tempNowDoInfo._yzNowTsNo);
        }
        else if (sender == item_btn_3.gameObject)
        {
            DoTaskLink((ArmyLifeTaskType)tempNowDoInfo._lgNowTsNo);
        }
        else if (sender == item_btn_1_item2.gameObject)
        {
            DoTaskLink((ArmyLifeTaskType)tempNowDoInfo._ywNowTsNo);
        }
        else if (sender == item_btn_2_item2.gameObject)
        {
            DoTaskLink((ArmyLifeTaskType)tempNowDoInfo._yzNowTsNo);
        }
        else if (sender == item_btn_3_item2.gameObject)
        {
            DoTaskLink((ArmyLifeTaskType)tempNowDoInfo._lgNowTsNo);
        }
    }

    public override void OnHide()
    {
        // Clears the activity data loaded in OnShow, so reopening the panel must go through OnShow
        // again before task links can use it.
        base.OnHide();

        ActivityDataManager.Clear();
    }

    /// <summary>
    /// Drops the references to widgets and data; the list itself is kept, with its entries set to
    /// null.
    /// </summary>
    public override void OnDestroy()
    {
        m_TitleHelpBtn = null;
        closeBtn = null;
        for (int i = 0; i < armyLifeItems.Length; i++)
        {
            armyLifeItems[i] = null;
        }
        curItem = null;
        perviousItem = null;
        tempItem = null;

        for (int i = 0; i < mAmryLiftList.Count; i++)
        {
            mAmryLiftList[i] = null;
        }

        m_HorizontalTab = null;

        for (int i = 0; i < lbAddProp.Length; i++)
        {
            lbAddProp[i] = null;
        }

        mRankLeftBtn = null;
        mRankRightBtn = null;

        mAllAddInfoDic.Clear();

        item_btn_1 = null;
        item_btn_2 = null;
        item_btn_3 = null;
        tempNowDoInfo = null;
    }

    #region [动画]

    /// <summary>
    /// Starts a slide of tweenTime seconds: perviousItem is filled with the neighbouring rank and
    /// moved to showItemXPos, while curItem moves off to the opposite side. Going left, the
    /// incoming item starts at rightItemXPos (540) and the outgoing one ends at leftItemXPos
    /// (-1020.6); going right, it is the reverse.
    /// </summary>
    private void UpdataItemShow()
    {
        if (perviousItem == null || curItem == null)
        {
            return;
        }

        // The serial is captured now; if a tab click bumps tweenSerial before the tween ends, the
        // callback finds a different value and does nothing.
        int serial = tweenSerial;
        UnityEngine.Vector3 fromVec3 = UnityEngine.Vector3.zero;
        fromVec3.y = itemHeight;
        fromVec3.z = 0;

        UnityEngine.Vector3 fromVec3_2 = UnityEngine.Vector3.zero;
        fromVec3_2.y = itemHeight;
        fromVec3_2.z = 0;

        if (isItemGoLeft)
        {
            // On the last page there is no next entry, so the incoming item keeps whatever it
            // showed before; callers block this case with their own boundary checks.
            if (mAmryLiftList.Count > (nowGridIndex + 1))
            {
                ShowCurItemData(perviousItem, mAmryLiftList[nowGridIndex + 1]);
            }

            CTweenPosition tp1 = TweenerManager.Instance.BeginPosition(perviousItem.gameObject, tweenTime, fromVec3);
            tp1.method = CTweener.Method.EaseInOut;

            fromVec3.x = rightItemXPos;
            tp1.from = fromVec3;
            fromVec3.x = showItemXPos;
            tp1.to = fromVec3;
            // Only the outgoing item's tween reports completion; both tweens share the same
            // duration and easing.
            tp1.callback = null;

            CTweenPosition tp2 = TweenerManager.Instance.BeginPosition(curItem.gameObject, tweenTime, fromVec3_2);
            tp2.method = CTweener.Method.EaseInOut;

            fromVec3_2.x = showItemXPos;
            tp2.from = fromVec3_2;
            fromVec3_2.x = leftItemXPos;
            tp2.to = fromVec3_2;

            tp2.callback = () => { if (serial == tweenSerial) SetOnFinishedCall(); };
        }
        else
        {
            // Both bounds are checked because nowGridIndex - 1 is negative on the first page.
            if (0 <= (nowGridIndex - 1) && mAmryLiftList.Count > (nowGridIndex - 1))
            {
                ShowCurItemData(perviousItem, mAmryLiftList[nowGridIndex - 1]);
            }

            CTweenPosition tp1 = TweenerManager.Instance.BeginPosition(perviousItem.gameObject, tweenTime, fromVec3);
            tp1.method = CTweener.Method.EaseInOut;

            fromVec3.x = leftItemXPos;
            tp1.from = fromVec3;
            fromVec3.x = showItemXPos;
            tp1.to = fromVec3;
            tp1.callback = null;

            CTweenPosition tp2 = TweenerManager.Instance.BeginPosition(curItem.gameObject, tweenTime, fromVec3_2);
            tp2.method = CTweener.Method.EaseInOut;

            fromVec3_2.x = showItemXPos;
            tp2.from = fromVec3_2;
            fromVec3_2.x = rightItemXPos;
            tp2.to = fromVec3_2;

            tp2.callback = () => { if (serial == tweenSerial) SetOnFinishedCall(); };
        }

        // Set after the tweens start, so a second drag or click in the same frame is refused.
        isOnTweening = true;
    }

    /// <summary>
    /// Runs when the outgoing tween ends: swaps the two item references so curItem is the one now
    /// on screen, steps nowGridIndex in the slide direction, clears isOnTweening, then refreshes
    /// the arrows and redraws curItem with the same data it was already given.
    /// </summary>
    private void SetOnFinishedCall()
    {
        tempItem = curItem;
        curItem = perviousItem;
        perviousItem = tempItem;

        nowGridIndex = isItemGoLeft ? (nowGridIndex + 1) : (nowGridIndex - 1);

        isOnTweening = false;

        ShowRankArrowBtn(nowGridIndex, (mMaxRankLv - mMixRankLv));

        if (nowGridIndex < mAmryLiftList.Count)
        {
            ShowCurItemData(curItem, mAmryLiftList[nowGridIndex]);
        }

    }
    #endregion

    #region [数据]
    /// <summary>
    /// 设置服务器传回的数据信息 [玩家的军阶目前和军阶任务等级]
    /// </summary>
    /// <param name="finfo"></param>
    /// <returns></returns>
    private bool SetServerInfo(string finfo)
    {
        // Expects seven comma-separated integers in this order: rank, then level and count for
        // each of the three tracks. "12,3,5,2,1,0,0" gives rank 12, levels 3/2/0 and counts 5/1/0.
        if (string.IsNullOrEmpty(finfo))
        {
            return false;
        }
        //军职，军职进度，军职次数，远征进度，远征次数，两馆进度，两馆次数
        string[] tempPanelInfo = UtilTools.Split(finfo, ',');//0:军职 1:军职进度 2:军职次数 3:远征进度 4:远征次数 5:两馆进度 6:两馆次数
        if (tempPanelInfo.Length != 7)
        {
            return false;
        }

        // Values go through UtilTools.IntParse without range checks, so anything it returns is
        // stored as is.
        this.mNowRankLv = UtilTools.IntParse(tempPanelInfo[0]);
        this.yangWeiNowLv = UtilTools.IntParse(tempPanelInfo[1]);
        this.yangWeiNowTimes = UtilTools.IntParse(tempPanelInfo[2]);
        this.yuanZhuNowLv = UtilTools.IntParse(tempPanelInfo[3]);
        this.yuanZhuNowTimes = UtilTools.IntParse(tempPanelInfo[4]);
        this.liangGuanNowLv = UtilTools.IntParse(tempPanelInfo[5]);
        this.liangGuanNowTimes = UtilTools.IntParse(tempPanelInfo[6]);

        //处理自己的军阶数据
        tempNowDoInfo = new GridInfoClass(mNowRankLv, mNowRankLv);
        tempNowDoInfo.SetNowTaskLv(yangWeiNowLv, yuanZhuNowLv, liangGuanNowLv);
        tempNowDoInfo.SetNowTaskTimes(yangWeiNowTimes, yuanZhuNowTimes, liangGuanNowTimes);
        tempNowDoInfo.Set_TaskNo_Times_AddProp();

        return true;
    }

    /// <summary>
    /// Chooses the tab whose range holds the player's rank and sets mMixRankLv, mMaxRankLv and
    /// m_iCurTabIndex from it. The loop does not break, so if ranges overlap the last matching tab
    /// wins; if none match, the three fields keep their earlier values (-1 on a fresh panel).
    /// </summary>
    private void SetRankRangeInfoByNow()
    {
        for (int i = 0; i < tagLength; i++)
        {
            // The initial 90 is always overwritten: the upper check uses the player's rank, except
            // when the rank is one past RankConfigData.mArmyLifeMaxLv, where the maximum itself is
            // used so the player still falls into the last range.
            int upperRankLv = 90;
            if (mNowRankLv != RankConfigData.mArmyLifeMaxLv + 1)
            {
                upperRankLv = mNowRankLv;
            }
            else
            {
                upperRankLv = RankConfigData.mArmyLifeMaxLv;
            }

            if (arrCfgMinLv[i] <= mNowRankLv && arrCfgMaxLv[i] >= upperRankLv)
            {
                this.mMixRankLv = arrCfgMinLv[i];
                this.mMaxRankLv = arrCfgMaxLv[i];
                this.m_iCurTabIndex = i;

                m_HorizontalTab.Active(m_iCurTabIndex);
            }
        }
    }

    /// <summary>
    /// 根据等级范围获得列表充分利用信息
    /// </summary>
    private void GetListInfoByLvRange()
    {
        // Rebuilds the list for the current range; only ranks with config get an entry, so list
        // positions line up with rank offsets only when every rank in the range is configured.
        mAmryLiftList.Clear();

        for (int i = mMixRankLv; i <= mMaxRankLv; i++)
        {
            ArmyLifeInfo tempInfo = RankConfigData.GetArmyLiftInfoByRankLv(i);
            if (tempInfo != null)
            {
                GridInfoClass tempGrid = new GridInfoClass(i, mNowRankLv);
                // Only the player's own rank gets real progress; other ranks take their numbers
                // from their AllMax or Gray state inside Set_TaskNo_Times_AddProp.
                if (i == mNowRankLv)
                {
                    //需要设置当前玩家任务进度
                    tempGrid.SetNowTaskLv(yangWeiNowLv, yuanZhuNowLv, liangGuanNowLv);
                    tempGrid.SetNowTaskTimes(yangWeiNowTimes, yuanZhuNowTimes, liangGuanNowTimes);
                }
                tempGrid.Set_TaskNo_Times_AddProp();
                mAmryLiftList.Add(tempGrid);
            }
        }
    }

    private void GetLvInfoByTagIndex(int idx)
    {
        // Indexes past the last tab leave the range unchanged; negative indexes are already
        // stopped by onClickTabEvent.
        if (idx + 1 > tagLength)
        {
            return;
        }

        this.mMixRankLv = arrCfgMinLv[idx];
        this.mMaxRankLv = arrCfgMaxLv[idx];
    }

    /// <summary>
    /// 展示当前界面数据信息
    /// </summary>
    /// <param name="item"> 数据结构 </param>
    /// <param name="itemInfo"> 配置列表信息 </param>
    private void ShowCurItemData(UIGridItem item, object itemInfo)
    {
        // The item view must expose exactly 28 scripts, all non-null, laid out as three groups of
        // seven (label, slider, count label, button, task label, level label, texture) for the
        // three tracks, then the rank sprite, three completion textures and three backgrounds.
        if (item == null || item.mScripts == null || itemInfo == null)
        {
            return;
        }
        if (item.mScripts.Length != 28)
        {
            return;
        }
        for (int i = 0; i < item.mScripts.Length; i++)
        {
            if (item.mScripts[i] == null)
            {
                return;
            }
        }

        UILabel lbpropAddit1 = item.mScripts[0] as UILabel;
        UISlider slider1 = item.mScripts[1] as UISlider;
        UILabel lbTimes1 = item.mScripts[2] as UILabel;
        UIButton btn1 = item.mScripts[3] as UIButton;
        UILabel lbTask1 = item.mScripts[4] as UILabel;
        UILabel lbLevel1 = item.mScripts[5] as UILabel;
        UITexture texture1 = item.mScripts[6] as UITexture;

        UILabel lbpropAddit2 = item.mScripts[7] as UILabel;
        UISlider slider2 = item.mScripts[8] as UISlider;
        UILabel lbTimes2 = item.mScripts[9] as UILabel;
        UIButton btn2 = item.mScripts[10] as UIButton;
        UILabel lbTask2 = item.mScripts[11] as UILabel;
        UILabel lbLevel2 = item.mScripts[12] as UILabel;
        UITexture texture2 = item.mScripts[13] as UITexture;


        UILabel lbpropAddit3 = item.mScripts[14] as UILabel;
        UISlider slider3 = item.mScripts[15] as UISlider;
        UILabel lbTimes3 = item.mScripts[16] as UILabel;
        UIButton btn3 = item.mScripts[17] as UIButton;
        UILabel lbTask3 = item.mScripts[18] as UILabel;
        UILabel lbLevel3 = item.mScripts[19] as UILabel;
        UITexture texture3 = item.mScripts[20] as UITexture;


        //军阶图片
        UISprite rankSprite = item.mScripts[21] as UISprite;
        //三个完成遮罩
        UITexture overPic1 = item.mScripts[22] as UITexture;
        UITexture overPic2 = item.mScripts[23] as UITexture;
        UITexture overPic3 = item.mScripts[24] as UITexture;
        UISprite Bg1 = item.mScripts[25] as UISprite;
        UISprite Bg2 = item.mScripts[26] as UISprite;
        UISprite Bg3 = item.mScripts[27] as UISprite;



        //显示信息来源
        GridInfoClass gridData = itemInfo as GridInfoClass;
        // Entries other than GridInfoClass, or ranks without config, leave the item showing
        // whatever it showed before.
        if (gridData == null || gridData.LiftInfo == null)
        {
            return;
        }

        //军职等级-1 军职 2 远征 3 两馆 
        string taskStr1 = TextManager.GetUIString(UtilTools.StringBuilder("ui_AmryLifeTaskType_", gridData.LiftInfo.officeLv, "_", "0"));
        string taskStr2 = TextManager.GetUIString(UtilTools.StringBuilder("ui_AmryLifeTaskType_", gridData.LiftInfo.officeLv, "_", "1"));
        string taskStr3 = TextManager.GetUIString(UtilTools.StringBuilder("ui_AmryLifeTaskType_", gridData.LiftInfo.officeLv, "_", "2"));

        lbLevel1.text = UtilTools.StringBuilder(taskStr1, gridData._ywNowLv, "/", gridData.LiftInfo.yangWeiTotalLevel);
        lbLevel2.text = UtilTools.StringBuilder(taskStr2, gridData._yzNowLv, "/", gridData.LiftInfo.yuanZhuTotalLevel);
        lbLevel3.text = UtilTools.StringBuilder(taskStr3, gridData._lgNowLv, "/", gridData.LiftInfo.liangGuanTotalLevel);

        // Task descriptions are looked up by the current task number of each track.
        lbTask1.text = TextManager.GetUIString(UtilTools.StringBuilder("ui_AmryLifeTaskInfo_", gridData._ywNowTsNo.ToString()));
        lbTask2.text = TextManager.GetUIString(UtilTools.StringBuilder("ui_AmryLifeTaskInfo_", gridData._yzNowTsNo.ToString()));
        lbTask3.text = TextManager.GetUIString(UtilTools.StringBuilder("ui_AmryLifeTaskInfo_", gridData._lgNowTsNo.ToString()));

        lbTimes1.text = UtilTools.StringBuilder(gridData._ywNowTimes, "/", gridData._ywMaxTimes);
        lbTimes2.text = UtilTools.StringBuilder(gridData._yzNowTimes, "/", gridData._yzMaxTimes);
        lbTimes3.text = UtilTools.StringBuilder(gridData._lgNowTimes, "/", gridData._lgMaxTimes);

        // Fill ratio is count over required count; a required count of 0 gives a float NaN or
        // infinity here instead of an exception.
        slider1.value = gridData._ywNowTimes / (float)gridData._ywMaxTimes;
        slider2.value = gridData._yzNowTimes / (float)gridData._yzMaxTimes;
        slider3.value = gridData._lgNowTimes / (float)gridData._lgMaxTimes;

        lbpropAddit1.text = UtilTools.StringBuilder(TextManager.GetUIString(gridData.LiftInfo.yangWeiPropName), TextManager.GetUIString("UI210026"), gridData._ywNowAddProp);
        lbpropAddit2.text = UtilTools.StringBuilder(TextManager.GetUIString(gridData.LiftInfo.yuanZhuPropName), TextManager.GetUIString("UI210026"), gridData._yzNowAddProp);
        lbpropAddit3.text = UtilTools.StringBuilder(TextManager.GetUIString(gridData.LiftInfo.liangGuanPropName), TextManager.GetUIString("UI210026"), gridData._lgNowAddProp);

        // The three pictures share a tab-specific path and differ only by the trailing 1, 2 or 3.
        UtilTools.SetMainTexture(texture1, UtilTools.StringBuilder(GetTexturePath(), "1"));
        UtilTools.SetMainTexture(texture2, UtilTools.StringBuilder(GetTexturePath(), "2"));
        UtilTools.SetMainTexture(texture3, UtilTools.StringBuilder(GetTexturePath(), "3"));

        //为军阶图片赋值
        if (rankSprite != null && gridData.LiftInfo != null)
        {
            RankConfigData.SetRankSprite(rankSprite, gridData.LiftInfo.officeLv);

            int width = 0;
            int height = 0;


            //军阶差距位置修正[指挥，骚扰，两馆按钮位置和宽度需要特殊处理]
            //大小设置
            if (m_iCurTabIndex == 0 || m_iCurTabIndex == 1)
            {
                width = 120;
                height = 56;

            }
            else
            {
                width = 142;
                height = 61;

            }

            rankSprite.SetDimensions(width, height);


            //图片内容修正居中
            Transform childSprite = rankSprite.transform.FindChild("icon");
            if (childSprite != null){
                
                Vector3 fpos = Vector3.zero;
                fpos.y = -3.8f;
                if (m_iCurTabIndex == 0){
                    fpos.x = -34.14f;
                }else if (m_iCurTabIndex == 1){
                    fpos.x = -28.9f;
                }else{
                    fpos.x = -26.83f;
                }
                
                childSprite.gameObject.transform.localPosition = fpos;
                UISprite tempsp = childSprite.GetComponent<UISprite>();
                if (tempsp != null){
                    tempsp.SetDimensions(28,24);
                }
            }
        }

        //设置按钮显示或者遮罩显示
        btn1.gameObject.SetActive(true);
        btn2.gameObject.SetActive(true);
        btn3.gameObject.SetActive(true);

        // Gray (a rank above the player's) greys every part, disables the three buttons and hides
        // the completion overlays; both branches set every colour because the view may still carry
        // the other state's colours.
        if (gridData._ShowType == ShowType.Gray)
        {
            //全灰
            UISprite[] tspArr1 = slider1.GetComponentsInChildren<UISprite>();
            foreach (UISprite item1 in tspArr1)
            {
                item1.color = ColorDefine.Grey;
            }
            btn1.isEnabled = false;
            texture1.color = ColorDefine.Grey;//整体

            UISprite[] tspArr2 = slider2.GetComponentsInChildren<UISprite>();
            foreach (UISprite item2 in tspArr2)
            {
                item2.color = ColorDefine.Grey;
            }
            btn2.isEnabled = false;
            texture2.color = ColorDefine.Grey;

            UISprite[] tspArr3 = slider3.GetComponentsInChildren<UISprite>();
            foreach (UISprite item3 in tspArr3)
            {
                item3.color = ColorDefine.Grey;
            }
            btn3.isEnabled = false;
            texture3.color = ColorDefine.Grey;

            rankSprite.color = ColorDefine.Grey;
			//军阶图片内容修正居中
			Transform childsprite1 = rankSprite.transform.FindChild("icon");
			if (childsprite1 != null){
				UISprite tempsp = childsprite1.GetComponent<UISprite>();
				if (tempsp != null){
					tempsp.color = ColorDefine.Grey;
				}
			}
            SetOverPic(false, ref overPic1, ref overPic2, ref overPic3);
            Bg1.color = ColorDefine.Grey;
            Bg2.color = ColorDefine.Grey;
            Bg3.color = ColorDefine.Grey;
        }
        else
        {
            UISprite[] tspArr1 = slider1.GetComponentsInChildren<UISprite>();
            foreach (UISprite item1 in tspArr1)
            {
                item1.color = ColorDefine.White;
            }

            texture1.color = ColorDefine.White;

            UISprite[] tspArr2 = slider2.GetComponentsInChildren<UISprite>();
            foreach (UISprite item2 in tspArr2)
            {
                item2.color = ColorDefine.White;
            }

            texture2.color = ColorDefine.White;

            UISprite[] tspArr3 = slider3.GetComponentsInChildren<UISprite>();
            foreach (UISprite item3 in tspArr3)
            {
                item3.color = ColorDefine.White;
            }

            // The player's own rank decides each track separately: a finished track shows the
            // completion overlay, an unfinished one an enabled button.
            if (gridData._ShowType == ShowType.Now)
            {
                //当前军阶需要个别处理
                SetBtnOrOverPic(gridData._ywIsOver, ref btn1, ref overPic1);
                SetBtnOrOverPic(gridData._yzIsOver, ref btn2, ref overPic2);
                SetBtnOrOverPic(gridData._lgIsOver, ref btn3, ref overPic3);

            }
            else
            {
                //已经通过按钮消失并流入遮罩
                btn1.gameObject.SetActive(false);
                btn2.gameObject.SetActive(false);
                btn3.gameObject.SetActive(false);
                SetOverPic(true, ref overPic1, ref overPic2, ref overPic3);
                //遮罩全部点亮
                UtilTools.SetMainTexture(overPic1, UtilTools.StringBuilder(ResourceDefine.ArmyLiftTextures, "yiwancheng"));
                UtilTools.SetMainTexture(overPic2, UtilTools.StringBuilder(ResourceDefine.ArmyLiftTextures, "yiwancheng"));
                UtilTools.SetMainTexture(overPic3, UtilTools.StringBuilder(ResourceDefine.ArmyLiftTextures, "yiwancheng"));
            }

            texture3.color = ColorDefine.White;

            rankSprite.color = ColorDefine.White;
			//军阶图片内容修正居中
			Transform childsprite = rankSprite.transform.FindChild("icon");
			if (childsprite != null){
				UISprite tempsp = childsprite.GetComponent<UISprite>();
				if (tempsp != null){
					tempsp.color = ColorDefine.White;
				}
			}
            Bg1.color = ColorDefine.White;
            Bg2.color = ColorDefine.White;
            Bg3.color = ColorDefine.White;
        }
        // Task number 4, which DoTaskLink reads as ArmyLifeTaskType.yeWaiKill, never gets a
        // button, whatever the rank's state.
        if (gridData._ywNowTsNo == 4)
        {
            btn1.gameObject.SetActive(false);
        }

        if (gridData._yzNowTsNo == 4)
        {
            btn2.gameObject.SetActive(false);
        }

        if (gridData._lgNowTsNo == 4)
        {
            btn3.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Shows either the completion overlay or an enabled button for one track, never both.
    /// </summary>
    private void SetBtnOrOverPic(bool isOver, ref UIButton btn, ref UITexture overPic)
    {
        if (isOver)
        {
            //显示满级
            btn.gameObject.SetActive(false);
            overPic.gameObject.SetActive(true);
            UtilTools.SetMainTexture(overPic, UtilTools.StringBuilder(ResourceDefine.ArmyLiftTextures, "yiwancheng"));
        }
        else
        {
            btn.gameObject.SetActive(true);
            btn.isEnabled = true;
            overPic.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches all three completion overlays on or off together.
    /// </summary>
    private void SetOverPic(bool bl, ref UITexture p1, ref UITexture p2, ref UITexture p3)
    {
        p1.gameObject.SetActive(bl);
        p2.gameObject.SetActive(bl);
        p3.gameObject.SetActive(bl);
    }

    //获得对应标签页面的textruepath
    private string GetTexturePath()
    {
        // The folder name is a UI string keyed by the current tab, e.g. "ui_AmryLife_2" for the
        // third tab, appended to ResourceDefine.ArmyLiftTextures.
        string itemName = TextManager.GetUIString(UtilTools.StringBuilder("ui_AmryLife_", m_iCurTabIndex));
        string fstrTemp = UtilTools.StringBuilder(ResourceDefine.ArmyLiftTextures, itemName);
        return fstrTemp;
    }
    #endregion


    #region [界面跳转]

    /// <summary>
    /// Opens the screen for a task type. The two activity cases replace any open ActivityPrompt and
    /// return with this panel still showing; the other cases open their panel only if it is not
    /// open yet and then hide this one. yeWaiKill opens nothing but still hides, yeWaiLianSha does
    /// nothing, and values outside the enum fall through to Hiding.
    /// </summary>
    private void DoTaskLink(ArmyLifeTaskType fTaskType)
    {
        if (isOnTweening)
        {
            return;
        }
        switch (fTaskType)
        {
            case ArmyLifeTaskType.JunXuHuSong:
                {
                    //军需护送   
                    ActivityVo activityVo = ActivityManager.GetActivityById((int)ActivityType.E_ACTIVITY_TYPE_TRANSPORT);
                    //选关界面
                    if (GUIManager.HasView<ActivityPrompt>())
                    {
                        GUIManager.DestroyView<ActivityPrompt>();
                    }
                    // The prompt is given the activity plus counters taken from
                    // ActivityDataManager, which OnShow loaded.
                    GUIManager.ShowView<ActivityPrompt>(new object[] { activityVo, ActivityDataManager.escortCurrTask, ActivityDataManager.escortTotalTask, ActivityDataManager.bTransporting });
                    return;

                }
            case ArmyLifeTaskType.Fire:
                {
                    //大营放火 
                    ActivityVo activityVo = ActivityManager.GetActivityById((int)ActivityType.E_ACTIVITY_TYPE_FIRE);
                    //选关界面
                    if (GUIManager.HasView<ActivityPrompt>())
                    {
                        GUIManager.DestroyView<ActivityPrompt>();
                    }
                    GUIManager.ShowView<ActivityPrompt>(new object[] { activityVo, ActivityDataManager.fireCurrTask, ActivityDataManager.fireTotalTask });

                    return;
                }
            case ArmyLifeTaskType.diGuoTaskTimes:
                {
                    //帝国指挥
                    if (!GUIManager.HasView<NationInfoPanel>())
                    {
                        GUIManager.ShowView<NationInfoPanel>();
                    }
                    break;
                }
            case ArmyLifeTaskType.yeWaiKill:
                {
                    //野外击杀	
                    break;
                }
            case ArmyLifeTaskType.bangHuiZhanKill:
                {
                    //攻占公会，击杀帝国刺客									                   		
                    if (GuildDataManager.guildDate.IsJionGuild())
                    {
                        //进入界面
                        if (!GUIManager.HasView<GuildInfoPanel>())
                        {
                            GUIManager.ShowView<GuildInfoPanel>();
                        }
                    }
                    else
                    {
                        //公会列表
                        if (!GUIManager.HasView<GuildListPanel>())
                        {
                            GUIManager.ShowView<GuildListPanel>();
                        }
                    }
                    break;
                }
            case ArmyLifeTaskType.geRenJoin:
            case ArmyLifeTaskType.geRenWin:
                {
                    //个人竞技场						
                    if (!GUIManager.HasView<AthleticsPanel>())
                    {
                        GUIManager.ShowView<AthleticsPanel>();
                    }
                    break;
                }
            case ArmyLifeTaskType.kuaFuJoin:
            case ArmyLifeTaskType.kuaFuWin:
            case ArmyLifeTaskType.kuaFuKill:
                {
                    //跨服									                   			
                    if (!GUIManager.HasView<CrossServerFightMainPanel>())
                    {
                        GUIManager.ShowView<CrossServerFightMainPanel>();
                    }
                    break;
                }
            case ArmyLifeTaskType.guozhan:
                {
                    //国战
                    if (!GUIManager.HasView<ActivitySubPanel>())
                    {
						// ActivitySubPanel is opened with the argument 1.
						GUIManager.ShowView<ActivitySubPanel>(1);
                    }
                    break;
                }
            case ArmyLifeTaskType.yeWaiLianSha:
                {
                    //野外连杀
                    return;
                }
        }
        Hiding();
    }
    #endregion
    #region [枚举]
    //枚举任务类型
    enum ArmyLifeTaskType
    {
        /// <summary>
        /// The values are the task numbers parsed from the track condition config; OnClick casts
        /// _ywNowTsNo and its siblings straight to this enum.
        /// </summary>
        JunXuHuSong = 1,
        Fire = 2,
        diGuoTaskTimes = 3,
        yeWaiKill = 4,
        yeWaiLianSha = 5,
        bangHuiZhanKill = 6,
        geRenJoin = 7,
        geRenWin = 8,
        kuaFuJoin = 9,
        kuaFuWin = 10,
        kuaFuKill = 11,
        guozhan = 12,
    }
    // The three tiles of a rank's picture: the texture names end in 1, 2 and 3 (as in the grid above).
    internal enum UiPositionState
    {
        left = 1,
        middle = 2,
        right = 3,
    }
    internal enum ShowType
    {
        /// <summary>
        /// Set in the GridInfoClass constructor by comparing a rank with the player's: lower ranks
        /// are AllMax, the player's own is Now, higher ones are Gray.
        /// </summary>
        AllMax = 0,
        Now = 1,
        Gray = 2,
    }
    #endregion


    //个人信息
    //军职，军职进度，当前军职次数，远征进度，当前远征次数，两馆进度，当前两馆次数
    public class GridInfoClass
    {
        //军职配置
        private ArmyLifeInfo lifeInfo = null;



        //3个军职当前等级
        public int _ywNowLv = 0;
        public int _yzNowLv = 0;
        public int _lgNowLv = 0;

        //3个军职当前次数
        public int _ywNowTimes = 0;
        public int _yzNowTimes = 0;
        public int _lgNowTimes = 0;

        //3个军职当前任务序号
        public int _ywNowTsNo = 0;
        public int _yzNowTsNo = 0;
        public int _lgNowTsNo = 0;

        //3个军职的加成属性
        public int _ywNowAddProp = 0;
        public int _yzNowAddProp = 0;
        public int _lgNowAddProp = 0;

        //3个军职任务当前满级次数
        public int _ywMaxTimes = 0;
        public int _yzMaxTimes = 0;
        public int _lgMaxTimes = 0;

        //3个军职是否已经满级
        public bool _ywIsOver = false;
        public bool _yzIsOver = false;
        public bool _lgIsOver = false;

        //3个军职的上级任务等级
        public int _ywLastTaskLv = 0;
        public int _yzLastTaskLv = 0;
        public int _lgLastTaskLv = 0;

        //3个军职的上级加成属性
        public int _ywLastAddProp = 0;
        public int _yzLastAddProp = 0;
        public int _lgLastAddProp = 0;


        //是否显示满级，未解锁，正在进行
        private ShowType _showType = ShowType.Gray;

        /// <summary>
        /// Looks up the rank's config and picks the ShowType from how rankLv compares with
        /// nowRankLv; all progress numbers stay 0 until Set_TaskNo_Times_AddProp runs.
        /// </summary>
        public GridInfoClass(int rankLv, int nowRankLv)
        {
            lifeInfo = RankConfigData.GetArmyLiftInfoByRankLv(rankLv);

            if (rankLv > nowRankLv)
            {
                _showType = ShowType.Gray;

            }
            else if (rankLv < nowRankLv)
            {
                _showType = ShowType.AllMax;

            }
            else
            {
                //nowRank
                _showType = ShowType.Now;
            }
        }

        /// <summary>
        /// Null when RankConfigData has no entry for the rank; every calculation below then leaves
        /// its fields at their current values.
        /// </summary>
        public ArmyLifeInfo LiftInfo
        {
            get
            {
                return lifeInfo;
            }
        }


        public ShowType _ShowType
        {
            get
            {
                return _showType;
            }
        }

        /// <summary>
        /// 根据当前任务等级获得任务序号
        /// </summary>
        /// <param name="fnowLv"> 当前任务等级 </param>
        /// <param name="maxLv"> 任务总数量 </param>
        /// <param name="taskCondition"> 任务条件 </param>
        /// <param name="tsNo"> 返回当前任务序号 </param>
        /// <param name="times"> 任务等级最大值</param>
        private void SetTsNo_Times(int fnowLv, int maxLv, string taskCondition, ref int tsNo, ref int times, ref bool isOver)
        {
            // Reads one "taskNo:count" entry from a comma list holding exactly maxLv entries.
            // Level n uses entry n, except that level maxLv reuses the last entry and marks the
            // track finished. For "3:5,6:10,12:1" with maxLv 3, level 1 gives task 6 needing 10,
            // and level 3 gives task 12 needing 1 with isOver true. A level above maxLv or a wrong
            // entry count leaves all outputs untouched.
            if (fnowLv > maxLv)
            {
                return;
            }

            string[] tempArr = UtilTools.Split(taskCondition, ',');
            if (tempArr.Length != maxLv)
            {
                return;
            }

            int fmoveLv = fnowLv == maxLv ? fnowLv - 1 : fnowLv;

            // isOver is already set here, so an entry that does not split into exactly two parts
            // still changes isOver but not tsNo or times.
            if (fnowLv == maxLv)
            {
                isOver = true;
            }
            else
            {
                isOver = false;
            }

            string[] tempSubStr = UtilTools.Split(tempArr[fmoveLv], ':');
            if (tempSubStr.Length != 2)
            {
                return;
            }

            tsNo = UtilTools.IntParse(tempSubStr[0]);
            times = UtilTools.IntParse(tempSubStr[1]);
        }

        /// <summary>
        /// Reads the bonus at a level from a comma list of exactly maxLv values, using the same
        /// index rule as SetTsNo_Times. For "5,10,20", level 0 gives 5 and levels 2 and 3 both give
        /// 20.
        /// </summary>
        private void SetAward(int fnowLv, int maxLv, string fawardStr, ref int awardProp)
        {
            if (fnowLv > maxLv)
            {
                return;
            }

            string[] tempArr = UtilTools.Split(fawardStr, ',');
            if (tempArr.Length != maxLv)
            {
                return;
            }

            int fmoveLv = fnowLv == maxLv ? fnowLv - 1 : fnowLv;

            awardProp = UtilTools.IntParse(tempArr[fmoveLv]);
        }

        #region [获得前一个军阶的加成 ]


        /// <summary>
        /// Works out the bonus of the level before the current one for each track: a finished track
        /// keeps its current bonus and total level, level 0 gives 0, and any other level reads the
        /// award at level - 1. It is only called for the Now state, after GetInfoByTaskLv has set
        /// the finished flags and current bonuses it reads.
        /// </summary>
        private void SetLastAddProp()
        {
            if (_ywIsOver)
            {
                if (lifeInfo != null)
                {
                    this._ywLastAddProp = this._ywNowAddProp;
                    this._ywLastTaskLv = lifeInfo.yangWeiTotalLevel;
                }
            }
            else
            {
                if (this._ywNowLv == 0)
                {
                    this._ywLastAddProp = 0;
                    this._ywLastTaskLv = 0;
                }
                else
                {
                    if (lifeInfo != null)
                    {
                        SetAward(_ywNowLv - 1, lifeInfo.yangWeiTotalLevel, lifeInfo.yangWeiPropAddValue, ref this._ywLastAddProp);
                        _ywLastTaskLv = _ywNowLv;
                    }
                }
            }

            if (_yzIsOver)
            {
                if (lifeInfo != null)
                {
                    this._yzLastAddProp = this._yzNowAddProp;
                    this._yzLastTaskLv = lifeInfo.yuanZhuTotalLevel;
                }
            }
            else
            {
                if (this._yzNowLv == 0)
                {
                    this._yzLastAddProp = 0;
                    this._yzLastTaskLv = 0;
                }
                else
                {
                    if (lifeInfo != null)
                    {
                        SetAward(_yzNowLv - 1, lifeInfo.yuanZhuTotalLevel, lifeInfo.yuanZhuPropAddValue, ref this._yzLastAddProp);
                        _yzLastTaskLv = _yzNowLv;
                    }
                }
            }

            if (_lgIsOver)
            {
                if (lifeInfo != null)
                {
                    this._lgLastAddProp = this._lgNowAddProp;
                    this._lgLastTaskLv = lifeInfo.liangGuanTotalLevel;
                }
            }
            else
            {
                if (this._lgNowLv == 0)
                {
                    this._lgLastAddProp = 0;
                    this._lgLastTaskLv = 0;
                }
                else
                {
                    if (lifeInfo != null)
                    {
                        SetAward(_lgNowLv - 1, lifeInfo.liangGuanTotalLevel, lifeInfo.liangGuanPropAddValue, ref this._lgLastAddProp);
                        _lgLastTaskLv = _lgNowLv;
                    }
                }
            }


        }
        #endregion
        /// <summary>
        /// 根据等级信息计算 [当前军阶的任务序号，累计加成属性值]
        /// </summary>
        private void GetInfoByTaskLv()
        {
            //先初始化当前军阶的任务数值
            if (lifeInfo != null)
            {

                SetTsNo_Times(_ywNowLv, lifeInfo.yangWeiTotalLevel, lifeInfo.yangWeiTaskCondition, ref _ywNowTsNo, ref _ywMaxTimes, ref _ywIsOver);
                SetAward(_ywNowLv, lifeInfo.yangWeiTotalLevel, lifeInfo.yangWeiPropAddValue, ref _ywNowAddProp);

                SetTsNo_Times(_yzNowLv, lifeInfo.yuanZhuTotalLevel, lifeInfo.yuanZhuTaskCondition, ref _yzNowTsNo, ref _yzMaxTimes, ref _yzIsOver);
                SetAward(_yzNowLv, lifeInfo.yuanZhuTotalLevel, lifeInfo.yuanZhuPropAddValue, ref _yzNowAddProp);

                SetTsNo_Times(_lgNowLv, lifeInfo.liangGuanTotalLevel, lifeInfo.liangGuanTaskCondition, ref _lgNowTsNo, ref _lgMaxTimes, ref _lgIsOver);
                SetAward(_lgNowLv, lifeInfo.liangGuanTotalLevel, lifeInfo.liangGuanPropAddValue, ref _lgNowAddProp);
            }
        }

        /// <summary>
        /// 为当前记录设计等级数据
        /// </summary>
        /// <param name="fywLv"></param>
        /// <param name="fyzLv"></param>
        /// <param name="flgLv"></param>
        public void SetNowTaskLv(int fywLv, int fyzLv, int flgLv)
        {
            this._ywNowLv = fywLv;
            this._yzNowLv = fyzLv;
            this._lgNowLv = flgLv;
        }

        /// <summary>
        /// 为当前等级设计进度数据
        /// </summary>
        public void SetNowTaskTimes(int fywTimes, int fyzTimes, int flgTimes)
        {
            this._ywNowTimes = fywTimes;
            this._yzNowTimes = fyzTimes;
            this._lgNowTimes = flgTimes;
        }

        /// <summary>
        /// 设置是否已满
        /// </summary>
        /// <param name="bl"></param>
        private void SetOver(bool bl)
        {
            this._ywIsOver = bl;
            this._yzIsOver = bl;
            this._lgIsOver = bl;
        }

        /// <summary>
        /// Completes the grid according to its ShowType. AllMax sets every level to its total,
        /// computes from there and then sets each count to its required count, so progress bars are
        /// full. Gray resets levels and counts to 0 and clears the finished flags but still reads
        /// the level-0 task and bonus. Now uses the levels and counts the caller set beforehand,
        /// then also computes the previous-level bonuses.
        /// </summary>
        public void Set_TaskNo_Times_AddProp()
        {
            switch (_showType)
            {
                case ShowType.AllMax:
                    {
                        SetOver(true);
                        if (lifeInfo != null)
                        {
                            this.SetNowTaskLv(lifeInfo.yangWeiTotalLevel, lifeInfo.yuanZhuTotalLevel, lifeInfo.liangGuanTotalLevel);
                        }
                        GetInfoByTaskLv();
                        this.SetNowTaskTimes(_ywMaxTimes, _yzMaxTimes, _lgMaxTimes);
                        break;
                    }
                case ShowType.Gray:
                    {
                        SetOver(false);
                        this.SetNowTaskLv(0, 0, 0);
                        GetInfoByTaskLv();
                        this.SetNowTaskTimes(0, 0, 0);
                        break;
                    }
                case ShowType.Now:
                    {
                        // The Now case trusts SetNowTaskLv and SetNowTaskTimes to have been called
                        // first; without them it computes from level 0.
                        GetInfoByTaskLv();
                        SetLastAddProp();
                        break;
                    }
            }
        }
    }
}

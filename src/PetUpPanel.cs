/*
 * Drives a pop-up for upgrading one pet in one of four ways: level, step, star or red star. OnShow
 * takes the upgrade type as an integer and reads the pet record from the open PetTrainPanel. It
 * then makes one module visible and fills it with the next tier's cost, shown as owned/required
 * counts taken from the pet config tables and the package. Upgrade buttons check those costs
 * through PetDataManager and either pop a source link for a missing item or send a pet custom
 * message. Package changes, view-object property changes and pet custom messages, all registered
 * in OnShow and removed in OnHide, write into the shared mTrainPetVo, redraw the modules and play
 * the success animation.
 */
using ZenvaLor;
using ZenvaLor.Interface;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Derives from the IView base and implements IDataView, so ViewSystem can push property changes of
/// view 12 into on_view_object_property_change; the other IDataView members are empty.
/// </summary>
public class PetUpPanel : IView, IDataView
{
    #region 升级 升阶 升星 变量

    /// <summary>
    /// Background shared by the level and step modules; ShowOneInfo shows it for both Lv and Step.
    /// </summary>
    private GameObject mLvStepBackObj;
    /// <summary>
    /// Background for the yellow star module only.
    /// </summary>
    private GameObject mStarBackObj;

    /// <summary>
    /// All three close buttons lead to the same GUIManager.DestroyView call in OnClick.
    /// </summary>
    private UIButton mbtnLvStepClose;
    private UIButton mbtnStarClose;

    /// <summary>
    /// Background and close button for the red star module; this close button has its own path
    /// under nodeRedStar.
    /// </summary>
    private GameObject mRedStarBackObj;
    private UIButton mbtnRedLvStepClose;

    // 升级界面
    private GameObject levelUpModule;
    private UILabel levelUpTitle;
    private UITexture levelUpItemIcon;
    private UISprite levelUpItemQuality;
    private UILabel levelUp_ItemName_ItemCount;
    /// <summary>
    /// Single level-up button; it sends PetUpTimes.One, while btnTenLevelUp sends PetUpTimes.Ten.
    /// </summary>
    private UIButton btnLevelUp;
    private UIButton btnTenLevelUp;
    /// <summary>
    /// Button caption that switches between a lacking-items text and a normal text, and is also the
    /// anchor position for the source link popup.
    /// </summary>
    private UILabel levelUpBtnLabel;

    /// <summary>
    /// Operating part of the level module, hidden once no next level row exists.
    /// </summary>
    private GameObject lvObj;

    // 升阶界面
    private GameObject stepUpModule;
    private UILabel stepUpTitle;
    private UITexture stepUpItemIcon;
    private UISprite stepUpItemQuality;
    private UIButton btnStepUp;
    private UILabel stepUpBtnLabel;
    /// <summary>
    /// Shows the quality-coloured item name followed directly by the owned/required count, for
    /// example name plus "3/5".
    /// </summary>
    private UILabel stepUp_ItemName_ItemCount;
    // 升星界面
    private GameObject starUpModule;
    private UILabel starUpTitle;
    private UITexture starUpItemIcon;
    private UISprite starUpItemQuality;
    /// <summary>
    /// The star module has two cost slots, each with its own icon, quality frame and name/count
    /// label.
    /// </summary>
    private UILabel starUp_ItemName_ItemCount_1;
    private UITexture starUpItemIcon2;
    private UISprite starUpItemQuality2;
    private UILabel starUpBtnLabel;
    private UILabel starUp_ItemName_ItemCount_2;
    private UIButton btnStarUp;

    /// <summary>
    /// Red star module: same two-slot layout as the star module, but filled from the red consume
    /// columns of the star config.
    /// </summary>
    private GameObject redstarUpModule;
    private UITexture redstarUpItemIcon;
    private UISprite redstarUpItemQuality;
    private UILabel redstarUp_ItemName_ItemCount_1;
    private UITexture redstarUpItemIcon2;
    private UISprite redstarUpItemQuality2;
    private UILabel redstarUp_ItemName_ItemCount_2;
    private UILabel redstarUpBtnLabel;
    private UIButton redbtnStarUp;

    /// <summary>
    /// Operating part of the red star module, hidden once no next red star row exists.
    /// </summary>
    private GameObject redStarObj;
    /// <summary>
    /// Holds the six star nodes in order starNode1 to starNode6, so index i stands for red star
    /// level i+1; addRedLbList and subRedLbList are filled in the same order and read with the same
    /// index.
    /// </summary>
    private List<GameObject> redObjList = new List<GameObject>();
    private List<UILabel> addRedLbList = new List<UILabel>();
    private List<UILabel> subRedLbList = new List<UILabel>();

    private GameObject starObj;
    /// <summary>
    /// Max-tier markers, hidden in FindChild and shown only when the next config row is missing.
    /// </summary>
    private GameObject objLvMax;
    private GameObject objStarMax;
    private GameObject objRedStarMax;

    /// <summary>
    /// Success banner, hidden at start and shown by ShowSucceedSprite.
    /// </summary>
    private UISprite succeedSprite;

    /// <summary>
    /// Interval passed to ButtonCoolTimerManager.Click for the level, ten-level, step and star
    /// buttons; when Click returns false the press is dropped.
    /// </summary>
    private float buttonClickInterval = 0.5f;

    /// <summary>
    /// Its integer value is the last argument of the star-up message: OnClickRedStarUp sends red
    /// (1), and OnClickStarUp sends a literal 0, the same value as yellow.
    /// </summary>
    public enum SendStarUpType
    {
        yellow = 0,
        red,
    }

    #endregion

    /// <summary>
    /// Pet being upgraded, taken from PetTrainPanel in OnShow; every refresh reads it, and
    /// on_view_object_property_change writes level, star, red star and step values into it.
    /// </summary>
    private PetInfoVo mTrainPetVo;
    /// <summary>
    /// Set once per OnShow; it picks the visible module in ShowOneInfo and the refresh path in
    /// ShowPetDetailInfo.
    /// </summary>
    private PetUpType mUpType;       // 升级 or 升阶
    /// <summary>
    /// First skillArray index scanned in UpdateAndShowStarInfo, so element 0 is never checked.
    /// </summary>
    private int startIndex = 1;

    /// <summary>
    /// Its integer value is the last argument of the level-up message.
    /// </summary>
    public enum PetUpTimes
    {
        One = 0,        // 一次
        Ten = 1         // 十次
    }

    /// <summary>
    /// Hands the view name to the base class and sets its display flags before the view is used.
    /// </summary>
    public PetUpPanel()
        : base("PetUpPanel")
    {
        isHideMainView = true;
        bAdaptUIZ = true;
        isPop = true;
    }

    /// <summary>
    /// Caches every child widget once; all later handlers dereference these fields.
    /// </summary>
    public override void OnStart()
    {
        this.FindChild();
    }

    /// <summary>
    /// Looks up widgets by path under the panel root; the red star node and label lists are
    /// appended here, one entry per starNode.
    /// </summary>
    private void FindChild()
    {
        // 成功动画图片
        succeedSprite = GetChild<UISprite>("SucceedSprite");
        // Kept hidden until a success message arrives.
        succeedSprite.gameObject.SetActive(false);

        mLvStepBackObj = GetChild("nodeLvStep");
        mbtnLvStepClose = GetChild<UIButton>("nodeLvStep/close1");
        mStarBackObj = GetChild("nodeStar");
        mbtnStarClose = GetChild<UIButton>("nodeStar/close2");

        // 升级
        levelUpModule = GetChild("LevelUp");
        levelUpTitle = GetChild<UILabel>("LevelUp/Title");

        mRedStarBackObj = GetChild("nodeRedStar");
        mbtnRedLvStepClose = GetChild<UIButton>("nodeRedStar/close2");

        levelUpItemIcon = GetChild<UITexture>("LevelUp/OperaPart/Solt/icon");
        levelUpItemQuality = GetChild<UISprite>("LevelUp/OperaPart/Solt/Quality");
        btnLevelUp = GetChild<UIButton>("LevelUp/OperaPart/LevelUpBtn");
        btnTenLevelUp = GetChild<UIButton>("LevelUp/OperaPart/TenLevelUpBtn");
        levelUpBtnLabel = GetChild<UILabel>("LevelUp/OperaPart/LevelUpBtn/Label");
        levelUp_ItemName_ItemCount = GetChild<UILabel>("LevelUp/OperaPart/Solt/name");
        lvObj = GetChild("LevelUp/OperaPart");

        // 升阶
        stepUpModule = GetChild("StepUp");
        stepUpTitle = GetChild<UILabel>("StepUp/Title");

        stepUpItemIcon = GetChild<UITexture>("StepUp/Solt/icon");
        stepUpItemQuality = GetChild<UISprite>("StepUp/Solt/Quality");
        btnStepUp = GetChild<UIButton>("StepUp/StepUpBtn");
        stepUpBtnLabel = GetChild<UILabel>("StepUp/StepUpBtn/Label");
        stepUp_ItemName_ItemCount = GetChild<UILabel>("StepUp/Solt/name");

        // 升星
        starUpModule = GetChild("StarUp");
        starUpTitle = GetChild<UILabel>("StarUp/Title");

        starUpItemIcon = GetChild<UITexture>("StarUp/OperaPart/Solt1/icon");
        starUpItemQuality = GetChild<UISprite>("StarUp/OperaPart/Solt1/Quality");
        starUpItemIcon2 = GetChild<UITexture>("StarUp/OperaPart/Solt2/icon");
        starUpItemQuality2 = GetChild<UISprite>("StarUp/OperaPart/Solt2/Quality");
        starUpBtnLabel = GetChild<UILabel>("StarUp/OperaPart/StarUpBtn/Label");
        btnStarUp = GetChild<UIButton>("StarUp/OperaPart/StarUpBtn");
        starUp_ItemName_ItemCount_1 = GetChild<UILabel>("StarUp/OperaPart/Solt1/name");
        starUp_ItemName_ItemCount_2 = GetChild<UILabel>("StarUp/OperaPart/Solt2/name");
        starObj = GetChild("StarUp/OperaPart");
        // The operating parts start visible; only the max-tier branches of the click and refresh
        // methods hide them.
        starObj.SetActive(true);

        redStarObj = GetChild("RedStarUp/OperaPart");
        redStarObj.SetActive(true);

        // The three max markers start hidden and are turned on by the no-next-row branches.
        objLvMax = GetChild("LevelUp/spMaxLv");
        objLvMax.SetActive(false);
        objStarMax = GetChild("StarUp/spMaxLv");
        objStarMax.SetActive(false);
        objRedStarMax = GetChild("RedStarUp/spMaxLv");
        objRedStarMax.SetActive(false);

        // 红星升星
        redstarUpModule = GetChild("RedStarUp");
        redstarUpItemIcon = GetChild<UITexture>("RedStarUp/OperaPart/Solt1/icon");
        redstarUpItemQuality = GetChild<UISprite>("RedStarUp/OperaPart/Solt1/Quality");
        redstarUp_ItemName_ItemCount_1 = GetChild<UILabel>("RedStarUp/OperaPart/Solt1/name");
        redstarUpItemIcon2 = GetChild<UITexture>("RedStarUp/OperaPart/Solt2/icon");
        redstarUpItemQuality2 = GetChild<UISprite>("RedStarUp/OperaPart/Solt2/Quality");
        redstarUp_ItemName_ItemCount_2 = GetChild<UILabel>("RedStarUp/OperaPart/Solt2/name");
        redbtnStarUp = GetChild<UIButton>("RedStarUp/OperaPart/StarUpBtn");
        redstarUpBtnLabel = GetChild<UILabel>("RedStarUp/OperaPart/StarUpBtn/Label");

        // Node number n is stored at list index n-1; UpdataRedListInfo depends on this order.
        GameObject obj = GetChild("RedStarUp/panel/starNode1");
        redObjList.Add(obj);
        obj = GetChild("RedStarUp/panel/starNode2");
        redObjList.Add(obj);
        obj = GetChild("RedStarUp/panel/starNode3");
        redObjList.Add(obj);
        obj = GetChild("RedStarUp/panel/starNode4");
        redObjList.Add(obj);
        obj = GetChild("RedStarUp/panel/starNode5");
        redObjList.Add(obj);
        obj = GetChild("RedStarUp/panel/starNode6");
        redObjList.Add(obj);

        // The add-value label of each node, in node order, filled with AddHurtRate text.
        UILabel addRedLb = GetChild<UILabel>("RedStarUp/panel/starNode1/addNode/addV");
        addRedLbList.Add(addRedLb);
        addRedLb = GetChild<UILabel>("RedStarUp/panel/starNode2/addNode/addV");
        addRedLbList.Add(addRedLb);
        addRedLb = GetChild<UILabel>("RedStarUp/panel/starNode3/addNode/addV");
        addRedLbList.Add(addRedLb);
        addRedLb = GetChild<UILabel>("RedStarUp/panel/starNode4/addNode/addV");
        addRedLbList.Add(addRedLb);
        addRedLb = GetChild<UILabel>("RedStarUp/panel/starNode5/addNode/addV");
        addRedLbList.Add(addRedLb);
        addRedLb = GetChild<UILabel>("RedStarUp/panel/starNode6/addNode/addV");
        addRedLbList.Add(addRedLb);

        // The sub-value label of each node, in node order, filled with DecHurtRate text.
        UILabel subRedLb = GetChild<UILabel>("RedStarUp/panel/starNode1/subNode/subV");
        subRedLbList.Add(subRedLb);
        subRedLb = GetChild<UILabel>("RedStarUp/panel/starNode2/subNode/subV");
        subRedLbList.Add(subRedLb);
        subRedLb = GetChild<UILabel>("RedStarUp/panel/starNode3/subNode/subV");
        subRedLbList.Add(subRedLb);
        subRedLb = GetChild<UILabel>("RedStarUp/panel/starNode4/subNode/subV");
        subRedLbList.Add(subRedLb);
        subRedLb = GetChild<UILabel>("RedStarUp/panel/starNode5/subNode/subV");
        subRedLbList.Add(subRedLb);
        subRedLb = GetChild<UILabel>("RedStarUp/panel/starNode6/subNode/subV");
        subRedLbList.Add(subRedLb);
    }

    /// <summary>
    /// With a null argument it returns before any callback is registered, so OnHide's removals then
    /// have nothing to undo.
    /// </summary>
    public override void OnShow(object arge)
    {
        if (arge == null) return;

        // The argument is unboxed as an int and cast, so it must hold the integer value of a
        // PetUpType, for example 2 for Star.
        mUpType = (PetUpType)(int)arge;
        // The pet comes from the PetTrainPanel view, so that panel must exist while this one is
        // shown.
        PetTrainPanel mPetTrainPanel = GUIManager.GetView("PetTrainPanel") as PetTrainPanel;
        mTrainPetVo = mPetTrainPanel.PetTrainPetVo;
        // Visibility is set first; the detail refresh may then switch between the level and step
        // modules on its own.
        this.ShowOneInfo();
        this.ShowPetDetailInfo();

        // These three registrations are matched one for one by the removals in OnHide.
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
        ViewSystem.RegistViewCallback(12, this);

        //添加消息接收
        CustomSystem.RegistCustomCallback(434, OnPetMessageCallback);
    }

    /// <summary>
    /// Dispatches on the clicked object: the close buttons destroy the view, the upgrade buttons
    /// run their handlers, and the item slots (each icon's parent) open the item tip for that
    /// slot's item.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnLvStepClose.gameObject)
        {
            // 关闭
            GUIManager.DestroyView<PetUpPanel>();
        }
        else if (sender == mbtnStarClose.gameObject)
        {
            // 关闭
            GUIManager.DestroyView<PetUpPanel>();
        }
        else if (sender == mbtnRedLvStepClose.gameObject)
        {
            GUIManager.DestroyView<PetUpPanel>();
        }
        else if (sender == btnLevelUp.gameObject)
        {
            // A press within the cooldown makes Click return false, and the handler does not run.
            if (!Instance.Get<ButtonCoolTimerManager>()
                .Click(btnLevelUp.gameObject, buttonClickInterval))
                return;

            // 升级
            OnClickLevelUp_OneTime();
        }
        else if (sender == btnTenLevelUp.gameObject)
        {
            if (!Instance.Get<ButtonCoolTimerManager>()
                .Click(btnTenLevelUp.gameObject, buttonClickInterval))
                return;

            // 升级
            OnClickLevelUp_TenTimes();
        }
        else if (sender == btnStepUp.gameObject)
        {
            // 升阶

            if (!Instance.Get<ButtonCoolTimerManager>()
                .Click(btnStepUp.gameObject, buttonClickInterval))
                return;

            OnClickStepUp();
        }
        else if (sender == btnStarUp.gameObject)
        {
            // 升星
            if (!Instance.Get<ButtonCoolTimerManager>()
                .Click(btnStarUp.gameObject, buttonClickInterval))
                return;

            OnClickStarUp();
        }
        else if (sender == redbtnStarUp.gameObject)
        {
            OnClickRedStarUp();
        }
        else if (sender == levelUpItemIcon.transform.parent.gameObject)
        {
            // 经验丹来源
            var petP = PetConfigManager.GetLevelInfoByIDAndLevel(mTrainPetVo.petID, mTrainPetVo.level+1);
            if(petP==null)
            {
                petP = PetConfigManager.GetLevelInfoByIDAndLevel(mTrainPetVo.petID, mTrainPetVo.level);
            }
            ShowItemInfo(petP.consumeItem);
        }
        else if (sender == starUpItemIcon.transform.parent.gameObject)
        {
            // 星魂来源1
            var petP = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.starLevel + 1);
            if (petP == null)
            {
                petP = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.starLevel);
            }
            ShowItemInfo(petP.consumeItem);
        }
        else if (sender == starUpItemIcon2.transform.parent.gameObject)
        {
            // 星魂来源2
            var petP = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.starLevel + 1);
            if (petP == null)
            {
                petP = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.starLevel);
            }
            ShowItemInfo(petP.consumeItem2);
        }
        else if (sender == stepUpItemIcon.transform.parent.gameObject)
        {
            // The step slot uses the step table with the same fallback to the current step row.
            var petP = PetConfigManager.GetStepsInfoByIDAndStepsLevel(mTrainPetVo.petID,mTrainPetVo.stepLevel+1);
            if (petP == null)
            {
                petP = PetConfigManager.GetStepsInfoByIDAndStepsLevel(mTrainPetVo.petID, mTrainPetVo.stepLevel);
            }
            ShowItemInfo(petP.consumeItem);
        }
        else if (sender == redstarUpItemIcon.transform.parent.gameObject)
        {
            // Red star slots index the star config table by reRedStarLv and read its red consume
            // columns.
            var petP = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.reRedStarLv + 1);
            if (petP == null)
            {
                petP = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.reRedStarLv);
            }
            ShowItemInfo(petP.redconsumeItem);
        }
        else if (sender == redstarUpItemIcon2.transform.parent.gameObject)
        {
            var petP = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.reRedStarLv + 1);
            if (petP == null)
            {
                petP = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.reRedStarLv );
            }
            ShowItemInfo(petP.redconsumeItem2);
        }
    }

    /// <summary>
    /// Removes the same three callbacks registered in OnShow, then lets the base class finish
    /// hiding.
    /// </summary>
    public override void OnHide()
    {
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        ViewSystem.UnRegistViewCallback(12, this);

        CustomSystem.UnRegistCustomCallback(434, OnPetMessageCallback);

        base.OnHide();
    }

    /// <summary>
    /// Activates exactly one module and its background for each of the four types; Lv and Step
    /// share the LvStep background. Any other value leaves visibility as it was.
    /// </summary>
    private void ShowOneInfo()
    {
        switch (mUpType)
        {
            case PetUpType.Lv:
                mLvStepBackObj.SetActive(true);
                mStarBackObj.SetActive(false);
                mRedStarBackObj.SetActive(false);
                this.levelUpModule.gameObject.SetActive(true);
                this.stepUpModule.gameObject.SetActive(false);
                this.starUpModule.gameObject.SetActive(false);
                this.redstarUpModule.gameObject.SetActive(false);
                break;

            case PetUpType.Step:
                mLvStepBackObj.SetActive(true);
                mStarBackObj.SetActive(false);
                mRedStarBackObj.SetActive(false);
                this.levelUpModule.gameObject.SetActive(false);
                this.stepUpModule.gameObject.SetActive(true);
                this.starUpModule.gameObject.SetActive(false);
                this.redstarUpModule.gameObject.SetActive(false);
                break;

            case PetUpType.Star:
                mLvStepBackObj.SetActive(false);
                mStarBackObj.SetActive(true);
                mRedStarBackObj.SetActive(false);
                this.levelUpModule.gameObject.SetActive(false);
                this.stepUpModule.gameObject.SetActive(false);
                this.starUpModule.gameObject.SetActive(true);
                this.redstarUpModule.gameObject.SetActive(false);
                break;
            case PetUpType.RedStar:
                mLvStepBackObj.SetActive(false);
                mStarBackObj.SetActive(false);
                mRedStarBackObj.SetActive(true);
                this.levelUpModule.gameObject.SetActive(false);
                this.stepUpModule.gameObject.SetActive(false);
                this.starUpModule.gameObject.SetActive(false);
                this.redstarUpModule.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Any add, remove or change in the package redraws the counts; other update types and all
    /// other arguments are ignored.
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        switch (updataType)
        {
            case UpdataType.ADD:
            case UpdataType.REMOVE:
            case UpdataType.CHANAGE:
                OnPackChange();
                break;
        }
    }

    public void OnPackChange()
    {
        this.ShowPetDetailInfo();
    }

    private void ShowPetDetailInfo()
    {
        // Level and step both run the level refresh and then the step refresh. Each one decides,
        // from the next step's needPetLevel, which of the two modules to show, so a panel opened
        // as Lv can end up showing the step module.
        if (mUpType == PetUpType.Step || mUpType == PetUpType.Lv)
        {
            this.UpdateAndShowLevelInfo();
            this.UpdateAndShowStepInfo();
        }
        else if (mUpType == PetUpType.Star)
        {
            this.UpdateAndShowStarInfo();
        }
        else
        {
            // Every type other than Lv, Step and Star falls through to the red star refresh.
            this.UpdateAndShowRedStarInfo();
            this.UpdataRedListInfo();
        }
    }

    #region 升级

    private void OnClickLevelUp_OneTime()
    {
        OnClickLevelUp(PetUpTimes.One);
    }

    private void OnClickLevelUp_TenTimes()
    {
        OnClickLevelUp(PetUpTimes.Ten);
    }

    /// <summary>
    /// Checks in order: that a next level row exists, that the items are enough (if not, a source
    /// link pops near the button), and the level check (if it fails, an alert shows and nothing is
    /// sent). Only when all pass is the level-up message sent.
    /// </summary>
    private void OnClickLevelUp(PetUpTimes upTimes)
    {
        PetLevelUp nextLv = PetConfigManager.GetLevelInfoByIDAndLevel(mTrainPetVo.petID, mTrainPetVo.level + 1);

        if (nextLv != null)
        {
            if (!PetDataManager.CheckLevelUpConsume(mTrainPetVo))
            {
                this.PopLinkPanel(nextLv.consumeItem, levelUpBtnLabel.transform.position);
            }
            else
            {
                if (!PetDataManager.CheckLevelUpLevel(mTrainPetVo))
                {
                    PetTool.Alert(TextManager.GetUIString("UI210045"));
                    return;
                }
                // Sub-command 1 with the pet's uniqueID and 0 or 1 for one or ten level-ups; the
                // step handler sends 3 and both star handlers send 2.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 1, mTrainPetVo.uniqueID, (int)upTimes);
            }
        }
        else
        {
            // No next level row: the max marker is shown along with an alert.
            objLvMax.SetActive(true);
            PetTool.Alert(TextManager.GetUIString("UI210044"));
        }
    }

    /// <summary>
    /// Hides the level max marker if the field is still set.
    /// </summary>
    private void OnDisableLvMax()
    {
        if (objLvMax != null)
        {
            objLvMax.SetActive(false);
        }
    }

    #endregion

    #region 升阶

    /// <summary>
    /// Same flow as level-up without the level check: a missing next step row raises an alert,
    /// lacking items pop a link, otherwise the message is sent with 0 as the last argument.
    /// </summary>
    private void OnClickStepUp()
    {
        PetStepsUp nextStep = PetConfigManager.GetStepsInfoByIDAndStepsLevel(mTrainPetVo.petID, mTrainPetVo.stepLevel + 1);

        if (nextStep != null)
        {
            if (!PetDataManager.CheckStetUpConsume(mTrainPetVo))
            {
                PopLinkPanel(nextStep.consumeItem, stepUpBtnLabel.transform.position);
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 3, mTrainPetVo.uniqueID, 0);
            }
        }
        else
        {
            PetTool.Alert(TextManager.GetUIString("UI210047"));
        }
    }

    #endregion

    #region 升星

    /// <summary>
    /// Both costs are checked first. If item 1 is short, only its link pops, even when item 2 is
    /// also short. Item 2's link pops only when item 1 is enough.
    /// </summary>
    private void OnClickStarUp()
    {
        PetStarUp nextStar = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.starLevel + 1);

        if (nextStar != null)
        {
            bool isEnough1 = PetDataManager.CheckStarUpConsume1(mTrainPetVo);
            bool isEnough2 = PetDataManager.CheckStarUpConsume2(mTrainPetVo);

            if (!isEnough1 || !isEnough2)
            {
                if (!isEnough1)
                {
                    PopLinkPanel(nextStar.consumeItem, starUpBtnLabel.transform.position);
                }
                else
                {
                    PopLinkPanel(nextStar.consumeItem2, starUpBtnLabel.transform.position);
                }
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 2, mTrainPetVo.uniqueID, 0);
            }
        }
        else
        {
            // At max star the operating part is hidden and the max marker shown, matching what
            // UpdateAndShowStarInfo does.
            objStarMax.SetActive(true);
            starObj.SetActive(false);
            PetTool.Alert(TextManager.GetUIString("UI210046"));
        }
    }
    #endregion

    #region 红星升级
    /// <summary>
    /// 红星升级
    /// </summary>
    private void OnClickRedStarUp()
    {
        // Mirrors OnClickStarUp, but looks up the next row by reRedStarLv and checks and links the
        // red consume items.
        PetStarUp nextStar = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.reRedStarLv + 1);

        if (nextStar != null)
        {
            bool isEnough1 = PetDataManager.CheckRedStarUpConsume1(mTrainPetVo);
            bool isEnough2 = PetDataManager.CheckRedStarUpConsume2(mTrainPetVo);

            if (!isEnough1 || !isEnough2)
            {
                if (!isEnough1)
                {
                    PopLinkPanel(nextStar.redconsumeItem, redstarUpBtnLabel.transform.position);
                }
                else
                {
                    PopLinkPanel(nextStar.redconsumeItem2, redstarUpBtnLabel.transform.position);
                }
            }
            else
            {
                // Uses the same sub-command 2 as the yellow star-up; only the last argument,
                // SendStarUpType.red, tells them apart.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 2, mTrainPetVo.uniqueID, (int)SendStarUpType.red);
            }
        }
        else
        {
            objRedStarMax.SetActive(true);
            redStarObj.SetActive(false);
            PetTool.Alert(TextManager.GetUIString("UI210046"));
        }
    }
    #endregion

    /// <summary>
    /// 展示升阶内容（UI）
    /// </summary>
    private void UpdateAndShowStepInfo()
    {
        // Looks up the next step row. If the pet's level is below its needPetLevel, the level
        // module is shown and the method returns without touching the step labels. Otherwise it
        // shows the step module with its title, cost and icon.
        PetStepsUp nextStep = PetConfigManager.GetStepsInfoByIDAndStepsLevel(mTrainPetVo.petID, mTrainPetVo.stepLevel + 1);
        string consumeCountInfo = string.Empty;
        string consumeItemName = string.Empty;
        if (nextStep != null)
        {
            if (mTrainPetVo.level < nextStep.needPetLevel)
            {
                this.stepUpModule.SetActive(false);
                this.levelUpModule.SetActive(true);
                return;
            }
            else
            {
                this.stepUpModule.SetActive(true);
                this.levelUpModule.SetActive(false);

                // Pets with reLifeLv 0 get a title showing the next step level and maxSL; any
                // other reLifeLv gets a fixed title.
                if (mTrainPetVo.reLifeLv == 0)
                {
                    stepUpTitle.text = string.Format(TextManager.GetUIString("UI210058"),
                        string.Format(TextManager.GetUIString("UI210059"), nextStep.stepLevel, nextStep.maxSL));
                }
                else
                {
                    stepUpTitle.text = TextManager.GetUIString("UI210113");
                }

                int consumeCount = PackageDataManager.Instance.GetItemCountByItemId(nextStep.consumeItem);
                int costCount = nextStep.consumeItemN;
                string costInfo = UtilTools.StringBuilder(consumeCount, "/", costCount);
                // The count is red only when the cost is larger than the amount owned. For
                // example, 3 owned and 5 needed gives a red "3/5" with the lacking caption, while
                // 5 and 5 gives a green "5/5".
                if (costCount > consumeCount)
                {
                    consumeCountInfo = LabelTool.RedString(costInfo);
                    stepUpBtnLabel.text = TextManager.GetUIString("UI210042");
                }
                else
                {
                    consumeCountInfo = LabelTool.GreenString(costInfo);
                    stepUpBtnLabel.text = TextManager.GetUIString("UI210038");
                }

                ItemInfo nextItemInfo = ItemManager.GetItemInfo(nextStep.consumeItem);
                string iconName = nextItemInfo.strPhoto;
                stepUpItemQuality.spriteName = UtilTools.StringBuilder("quality", nextItemInfo.iColorLevel.ToString());
                consumeItemName = LabelTool.Quality(TextManager.GetNameString(nextStep.consumeItem), nextItemInfo.iColorLevel);
                // The icon texture is reloaded only when it is empty or has a different name, so
                // repeated package refreshes do not reload the same icon.
                if (stepUpItemIcon.mainTexture == null || stepUpItemIcon.mainTexture.name != iconName)
                {
                    UtilTools.SetMainTexture(stepUpItemIcon, UtilTools.StringBuilder(ResourceDefine.IconItemPath, iconName));
                }
            }
        }
        else
        {
            // With no next step row, the step module is hidden and the count is "0/0" only when
            // starLevel+1 exceeds maxStarLevel. Otherwise both strings stay empty and the label
            // below is cleared.
            if (mTrainPetVo.starLevel + 1 > mTrainPetVo.maxStarLevel)
            {
                consumeCountInfo = "0/0";
                stepUpModule.SetActive(false);
            }
        }
        // Concatenates name and count; with no next step row the name part is empty.
        this.stepUp_ItemName_ItemCount.text = UtilTools.StringBuilder(consumeItemName, consumeCountInfo);
    }

    /// <summary>
    /// 展示升级内容（UI）
    /// </summary>
    private void UpdateAndShowLevelInfo()
    {
        // Uses the same needPetLevel test as UpdateAndShowStepInfo with the opposite outcome. If
        // the next step is already reachable, it shows the step module and returns; otherwise, or
        // when no next step exists, the level module is shown.
        PetStepsUp nextStep = PetConfigManager.GetStepsInfoByIDAndStepsLevel(mTrainPetVo.petID, mTrainPetVo.stepLevel + 1);
        string consumeCountInfo = string.Empty;
        string consumeItemName = string.Empty;
        if (nextStep != null)
        {
            if (nextStep.needPetLevel <= mTrainPetVo.level)
            {
                this.levelUpModule.SetActive(false);
                this.stepUpModule.SetActive(true);
                return;
            }
        }

        this.levelUpModule.SetActive(true);
        this.stepUpModule.SetActive(false);
        PetLevelUp nextLv = PetConfigManager.GetLevelInfoByIDAndLevel(mTrainPetVo.petID, mTrainPetVo.level + 1);

        if (nextLv != null)
        {
            // When no further step exists, the title gets a fixed argument instead of the next
            // step's needPetLevel.
            if (nextStep == null)
                levelUpTitle.text = string.Format(TextManager.GetUIString("UI210055"), TextManager.GetUIString("UI210112"));
            else
                levelUpTitle.text = string.Format(TextManager.GetUIString("UI210055")
                    , string.Format(TextManager.GetUIString("UI210056"), nextStep.needPetLevel));

            int consumeCount = PackageDataManager.Instance.GetItemCountByItemId(nextLv.consumeItem);
            int costCount = nextLv.consumeItemN;
            // For reborn pets (reLifeLv not 0) the cost is scaled by upRelifeRate and rounded up;
            // for example, a cost of 10 at rate 1.25 gives 12.5, which becomes 13.
            if (mTrainPetVo.reLifeLv != 0)
            {
                float temp = costCount;
                costCount = Convert.ToInt32(Math.Ceiling(temp * nextLv.upRelifeRate));
            }
            string costInfo = UtilTools.StringBuilder(consumeCount, "/", costCount);
            // Same red/green rule as the step cost, using the possibly scaled costCount.
            if (costCount > consumeCount)
            {
                consumeCountInfo = LabelTool.RedString(costInfo);
                levelUpBtnLabel.text = TextManager.GetUIString("UI210042");
            }
            else
            {
                consumeCountInfo = LabelTool.GreenString(costInfo);
                levelUpBtnLabel.text = TextManager.GetUIString("UI210036");
            }
        }
        else
        {
            // No next level row: the title gets the max text, the operating part is hidden, the
            // max marker shown, and an alert raised; this runs on every refresh of a max-level
            // pet.
            levelUpTitle.text = string.Format(TextManager.GetUIString("UI210055"), TextManager.GetUIString("UI210057"));
            lvObj.SetActive(false);
            objLvMax.SetActive(true);

            PetTool.Alert(TextManager.GetUIString("UI210044"));
            return;
        }

        // Item name, quality frame and label are set on each refresh, but the icon texture only
        // when its name changed.
        ItemInfo nextItemInfo = ItemManager.GetItemInfo(nextLv.consumeItem);
        consumeItemName = LabelTool.Quality(TextManager.GetNameString(nextLv.consumeItem), nextItemInfo.iColorLevel);
        levelUpItemQuality.spriteName = UtilTools.StringBuilder("quality", nextItemInfo.iColorLevel.ToString());
        string iconName = nextItemInfo.strPhoto;
        levelUp_ItemName_ItemCount.text = UtilTools.StringBuilder(consumeItemName, consumeCountInfo);
        if (levelUpItemIcon.mainTexture != null && levelUpItemIcon.mainTexture.name == iconName)
        {
            return;
        }
        UtilTools.SetMainTexture(levelUpItemIcon, UtilTools.StringBuilder(ResourceDefine.IconItemPath, iconName));
    }

    /// <summary>
    /// 展示升星内容（UI）
    /// </summary>
    private void UpdateAndShowStarInfo()
    {
        // Finds the first skill, from startIndex on, whose level-1 row has actStarLevel at or
        // above the next star level. For example, with the next star at 3 and skills activating at
        // 2 and then 4, skillMaxLevel becomes 4 and canSkillIndex 2.
        PetStarUp nextStar = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.starLevel + 1);
        string consumeCountInfo1 = string.Empty;
        string consumeCountInfo2 = string.Empty;
        string consumeItemName1 = string.Empty;
        string consumeItemName2 = string.Empty;

        if (nextStar != null)
        {
            int canSkillIndex = 0;
            int skillMaxLevel = 0;
            for (int i = startIndex; i < mTrainPetVo.skillArray.Length; i++)
            {
                PetSkillUp skillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(mTrainPetVo.skillArray[i], 1);
                if (skillUp.actStarLevel >= nextStar.starLevel)
                {
                    skillMaxLevel = skillUp.actStarLevel;
                    canSkillIndex = i;
                    break;
                }
            }
            // 0 means no skill matched, and the plain title is used.
            if (skillMaxLevel != 0)
            {
                starUpTitle.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210060"), string.Format(TextManager.GetUIString("UI210061"), skillMaxLevel, canSkillIndex));
            }
            else
            {
                starUpTitle.text = TextManager.GetUIString("UI210060");
            }

            // Each of the two cost slots gets its own owned/required count with the red/green
            // rule.
            int consumeCount1 = PackageDataManager.Instance.GetItemCountByItemId(nextStar.consumeItem);
            int costCount1 = nextStar.consumeItemN;
            string costInfo1 = UtilTools.StringBuilder(consumeCount1, "/", costCount1);
            if (costCount1 > consumeCount1)
            {
                consumeCountInfo1 = LabelTool.RedString(costInfo1);
            }
            else
            {
                consumeCountInfo1 = LabelTool.GreenString(costInfo1);
            }

            int consumeCount2 = PackageDataManager.Instance.GetItemCountByItemId(nextStar.consumeItem2);
            int costCount2 = nextStar.consumeItemN2;
            string costInfo2 = UtilTools.StringBuilder(consumeCount2, "/", costCount2);
            if (costCount2 > consumeCount2)
            {
                consumeCountInfo2 = LabelTool.RedString(costInfo2);
            }
            else
            {
                consumeCountInfo2 = LabelTool.GreenString(costInfo2);
            }

            // The button shows the lacking caption if either slot is short, matching the two
            // checks in OnClickStarUp.
            if ((costCount1 > consumeCount1 || costCount2 > consumeCount2))
            {
                starUpBtnLabel.text = TextManager.GetUIString("UI210042");
            }
            else
            {
                starUpBtnLabel.text = TextManager.GetUIString("UI210037");
            }
        }
        else
        {
            // No next star row: operating part hidden, max marker shown, alert raised, and the
            // item slots are left as they were.
            starUpTitle.text = TextManager.GetUIString("UI210060");
            this.starObj.SetActive(false);
            objStarMax.SetActive(true);

            PetTool.Alert(TextManager.GetUIString("UI210046"));
            return;
        }


        ItemInfo nextItemInfo1 = ItemManager.GetItemInfo(nextStar.consumeItem);
        string iconName1 = nextItemInfo1.strPhoto;
        consumeItemName1 = LabelTool.Quality(TextManager.GetNameString(nextStar.consumeItem), nextItemInfo1.iColorLevel);
        starUpItemQuality.spriteName = UtilTools.StringBuilder("quality", nextItemInfo1.iColorLevel.ToString());
        // The icon is reloaded only when there is no texture yet or its name differs from the
        // item's photo.
        bool bSetItem1 = false;
        if (starUpItemIcon.mainTexture != null)
        {
            if (starUpItemIcon.mainTexture.name != iconName1)
            {
                bSetItem1 = true;
            }
        }
        else
        {
            bSetItem1 = true;
        }
        if (bSetItem1)
        {
            UtilTools.SetMainTexture(starUpItemIcon, UtilTools.StringBuilder(ResourceDefine.IconItemPath, iconName1));
        }


        ItemInfo nextItemInfo2 = ItemManager.GetItemInfo(nextStar.consumeItem2);
        string iconName2 = nextItemInfo2.strPhoto;
        consumeItemName2 = LabelTool.Quality(TextManager.GetNameString(nextStar.consumeItem2), nextItemInfo2.iColorLevel);
        starUpItemQuality2.spriteName = UtilTools.StringBuilder("quality", nextItemInfo2.iColorLevel.ToString());
        bool bSetItem2 = false;
        if (starUpItemIcon2.mainTexture != null)
        {
            if (starUpItemIcon2.mainTexture.name != iconName2)
            {
                bSetItem2 = true;
            }
        }
        else
        {
            bSetItem2 = true;
        }

        // Both name/count labels are written before the second icon is loaded; the icon load does
        // not depend on them.
        starUp_ItemName_ItemCount_1.text = UtilTools.StringBuilder(consumeItemName1, consumeCountInfo1);
        starUp_ItemName_ItemCount_2.text = UtilTools.StringBuilder(consumeItemName2, consumeCountInfo2);
        if (bSetItem2)
        {
            UtilTools.SetMainTexture(starUpItemIcon2, UtilTools.StringBuilder(ResourceDefine.IconItemPath, iconName2));
        }
    }

    /// <summary>
    /// Same layout logic as UpdateAndShowStarInfo but without a title: the next row is indexed by
    /// reRedStarLv and costs come from the red consume columns.
    /// </summary>
    private void UpdateAndShowRedStarInfo()
    {
        PetStarUp nextStar = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, mTrainPetVo.reRedStarLv + 1);
        string consumeCountInfo1 = string.Empty;
        string consumeCountInfo2 = string.Empty;
        string consumeItemName1 = string.Empty;
        string consumeItemName2 = string.Empty;

        if (nextStar != null)
        {
            int consumeCount1 = PackageDataManager.Instance.GetItemCountByItemId(nextStar.redconsumeItem);
            int costCount1 = nextStar.redconsumeItemN;
            string costInfo1 = UtilTools.StringBuilder(consumeCount1, "/", costCount1);
            if (costCount1 > consumeCount1)
            {
                consumeCountInfo1 = LabelTool.RedString(costInfo1);
            }
            else
            {
                consumeCountInfo1 = LabelTool.GreenString(costInfo1);
            }

            int consumeCount2 = PackageDataManager.Instance.GetItemCountByItemId(nextStar.redconsumeItem2);
            int costCount2 = nextStar.redconsumeItemN2;
            string costInfo2 = UtilTools.StringBuilder(consumeCount2, "/", costCount2);
            if (costCount2 > consumeCount2)
            {
                consumeCountInfo2 = LabelTool.RedString(costInfo2);
            }
            else
            {
                consumeCountInfo2 = LabelTool.GreenString(costInfo2);
            }

            // Either red cost being short gives the lacking caption; otherwise the red star action
            // caption is shown.
            if ((costCount1 > consumeCount1 || costCount2 > consumeCount2))
            {
                redstarUpBtnLabel.text = TextManager.GetUIString("UI210042");
            }
            else
            {
                redstarUpBtnLabel.text = TextManager.GetUIString("uiRelife_hongxingJingLian");
            }
        }
        else
        {
            // No next red star row: the red operating part is hidden, its max marker shown and an
            // alert raised.
            redStarObj.SetActive(false);
            objRedStarMax.SetActive(true);

            PetTool.Alert(TextManager.GetUIString("UI210046"));
            return;
        }


        ItemInfo nextItemInfo1 = ItemManager.GetItemInfo(nextStar.redconsumeItem);
        string iconName1 = nextItemInfo1.strPhoto;
        consumeItemName1 = LabelTool.Quality(TextManager.GetNameString(nextStar.redconsumeItem), nextItemInfo1.iColorLevel);
        redstarUpItemQuality.spriteName = UtilTools.StringBuilder("quality", nextItemInfo1.iColorLevel.ToString());
        bool bSetItem1 = false;
        if (redstarUpItemIcon.mainTexture != null)
        {
            if (redstarUpItemIcon.mainTexture.name != iconName1)
            {
                bSetItem1 = true;
            }
        }
        else
        {
            bSetItem1 = true;
        }
        if (bSetItem1)
        {
            UtilTools.SetMainTexture(redstarUpItemIcon, UtilTools.StringBuilder(ResourceDefine.IconItemPath, iconName1));
        }

        ItemInfo nextItemInfo2 = ItemManager.GetItemInfo(nextStar.redconsumeItem2);
        string iconName2 = nextItemInfo2.strPhoto;
        consumeItemName2 = LabelTool.Quality(TextManager.GetNameString(nextStar.redconsumeItem2), nextItemInfo2.iColorLevel);
        redstarUpItemQuality2.spriteName = UtilTools.StringBuilder("quality", nextItemInfo2.iColorLevel.ToString());
        bool bSetItem2 = false;
        if (redstarUpItemIcon2.mainTexture != null)
        {
            if (redstarUpItemIcon2.mainTexture.name != iconName2)
            {
                bSetItem2 = true;
            }
        }
        else
        {
            bSetItem2 = true;
        }

        redstarUp_ItemName_ItemCount_1.text = UtilTools.StringBuilder(consumeItemName1, consumeCountInfo1);
        redstarUp_ItemName_ItemCount_2.text = UtilTools.StringBuilder(consumeItemName2, consumeCountInfo2);

        if (bSetItem2)
        {
            UtilTools.SetMainTexture(redstarUpItemIcon2, UtilTools.StringBuilder(ResourceDefine.IconItemPath, iconName2));
        }
    }
    /// <summary>
    /// The first loop writes each red star level's damage bonuses into the node labels. The second
    /// loop colours each node by whether the pet's red star level has reached it.
    /// </summary>
    private void UpdataRedListInfo()
    {
        for (int lv = 1; lv <= mTrainPetVo.maxStarLevel; lv++)
        {
            // Caps the level at the number of labels, so with maxStarLevel 8 only levels 1 to 6
            // are written and 7 and 8 are skipped.
            if (lv <= addRedLbList.Count && lv <= subRedLbList.Count)
            {
                PetStarUp nextStar = PetConfigManager.GetStarInfoByIDAndStarLevel(mTrainPetVo.petID, lv);
                if (nextStar != null)
                {
                    // A fresh PropPack for each level is filled by reference from the row's
                    // redmasterWorkRedAP pack, so values from one level never carry into the next.
                    PropPack package = new PropPack();
                    PetConfigManager.GetRedStarPackageByPackId(nextStar.redmasterWorkRedAP, ref package);
                    var redAdd = package.GetPropValue("AddHurtRate");
                    var redSub = package.GetPropValue("DecHurtRate");

                    // Both values must be present; if either is missing, that node keeps its
                    // previous text.
                    if (redAdd != null && redSub != null)
                    {
                        string redAddvalue = redAdd.ToString();
                        string redSubvalue = redSub.ToString();

                        // Level lv goes to list index lv-1, and each value is followed by the
                        // UI210030 suffix text.
                        addRedLbList[lv - 1].text = UtilTools.StringBuilder(redAddvalue, TextManager.GetUIString("UI210030"));
                        subRedLbList[lv - 1].text = UtilTools.StringBuilder(redSubvalue, TextManager.GetUIString("UI210030"));
                    }
                }
            }
        }

        // Node i stands for red star level i+1. With reRedStarLv 2, nodes 1 and 2 turn yellow and
        // nodes 3 to 6 grey.
        for (int i = 0; i < redObjList.Count; i++)
        {
            // Child labels are found by path on each refresh; a missing one stays null and the
            // whole node is skipped by the check below.
            Transform lb1Tr = redObjList[i].transform.FindChild("upNode/lb1");
            UILabel lb1 = null;
            if (lb1Tr != null)
            {
                lb1 = lb1Tr.gameObject.GetComponent<UILabel>();
            }
            Transform lb2Tr = redObjList[i].transform.FindChild("upNode/lb2");
            UILabel lb2 = null;
            if (lb2Tr != null)
            {
                lb2 = lb2Tr.gameObject.GetComponent<UILabel>();
            }
            Transform lb3Tr = redObjList[i].transform.FindChild("addNode/addstring");
            UILabel lb3 = null;
            if (lb3Tr != null)
            {
                lb3 = lb3Tr.gameObject.GetComponent<UILabel>();
            }

            Transform lb4Tr = redObjList[i].transform.FindChild("subNode/substring");
            UILabel lb4 = null;
            if (lb4Tr != null)
            {
                lb4 = lb4Tr.gameObject.GetComponent<UILabel>();
            }

            if (lb1 != null && lb2 != null && lb3 != null && addRedLbList[i] != null
                 && lb4 != null && subRedLbList[i] != null)
            {
                if (mTrainPetVo.reRedStarLv >= (i + 1))
                {
                    SetLbColor(ref lb1, ColorDefine.Yellow);
                    SetLbColor(ref lb2, ColorDefine.Yellow);
                    SetLbColor(ref lb3, ColorDefine.Yellow);
                    UILabel addLbL = addRedLbList[i];
                    SetLbColor(ref addLbL, ColorDefine.Yellow);

                    SetLbColor(ref lb4, ColorDefine.Yellow);
                    UILabel subLbL = subRedLbList[i];
                    SetLbColor(ref subLbL, ColorDefine.Yellow);
                }
                else
                {
                    SetLbColor(ref lb1, ColorDefine.Grey);
                    SetLbColor(ref lb2, ColorDefine.Grey);
                    SetLbColor(ref lb3, ColorDefine.Grey);
                    UILabel addLbL = addRedLbList[i];
                    SetLbColor(ref addLbL, ColorDefine.Grey);

                    SetLbColor(ref lb4, ColorDefine.Grey);

                    UILabel subLbL = subRedLbList[i];
                    SetLbColor(ref subLbL, ColorDefine.Grey);
                }
            }
        }
    }

    /// <summary>
    /// Assigns the colour; callers copy list entries into locals first because a List indexer
    /// result cannot be passed by ref.
    /// </summary>
    private void SetLbColor(ref UILabel lb , Color col)
    {
        lb.color = col;
    }
    /// <summary>
    /// Looks up a link of type 1 for the item. If none exists, an alert is shown instead of the
    /// tip; otherwise the link tip opens at the given world position.
    /// </summary>
    private void PopLinkPanel(string itemID, Vector3 clickPos)
    {
        LinkVo linkVo = LinkDataManager.GetLinkByTypeAndConfigID(1, itemID);
        if (linkVo == null)
        {
            PetTool.Alert(TextManager.GetUIString("UI210110"));
            return;
        }
        LinkTipPanel.Show(linkVo, clickPos, string.Empty, true);
    }

    /// <summary>
    /// The IDataView members up to on_view_object_property_change are empty; only property changes
    /// are handled.
    /// </summary>
    public void on_create_view(int view_id, int capacity)
    {
    }

    public void on_delete_view(int view_id)
    {
    }

    public void on_view_property(int view_id, int count)
    {
    }

    public void on_view_add(int view_id, int obj_index)
    {
    }

    public void on_view_remove(int view_id, int obj_index)
    {
    }

    public void on_view_object_property(int view_id, int obj_index, int count)
    {
    }

    /// <summary>
    /// Handles only view 12 and ignores the change when the view object or the pet record is
    /// missing. For each of four property names, it reads the int value into mTrainPetVo and
    /// redraws the affected modules.
    /// </summary>
    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {

        if (view_id == 12)
        {
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj == null) return;
            if (mTrainPetVo == null)
                return;
            if (name.Equals("Level"))
            {
                int iLevel = 0;
                viewObj.QueryPropInt("Level", ref iLevel);
                mTrainPetVo.level = iLevel;
                // Level and StepLevel both redraw level and step, since the choice between those
                // two modules depends on both values.
                this.UpdateAndShowLevelInfo();
                this.UpdateAndShowStepInfo();
            }
            else if (name.Equals("StarLevel"))
            {
                int iStarLevel = 0;
                viewObj.QueryPropInt("StarLevel", ref iStarLevel);
                mTrainPetVo.starLevel = iStarLevel;
                this.UpdateAndShowStarInfo();
            }
            else if (name.Equals("RebirthStarLevel"))
            {
                int iStarLevel = 0;
                viewObj.QueryPropInt("RebirthStarLevel", ref iStarLevel);
                mTrainPetVo.reRedStarLv = iStarLevel;
                // A red star change also recolours and refills the node list, so newly reached
                // nodes turn yellow.
                this.UpdateAndShowRedStarInfo();
                this.UpdataRedListInfo();
            }
            else if (name.Equals("StepLevel"))
            {
                int iLevel = 0;
                viewObj.QueryPropInt("StepLevel", ref iLevel);
                mTrainPetVo.stepLevel = iLevel;
                this.UpdateAndShowLevelInfo();
                this.UpdateAndShowStepInfo();
            }
        }
    }

    /// <summary>
    /// Drops widget references and empties the three lists so no entry still points at the
    /// destroyed panel's objects, then calls the base.
    /// </summary>
    public override void OnDestroy()
    {
        succeedSprite = null;

        mbtnLvStepClose = null;
        mbtnStarClose = null;

        levelUpModule = null;
        levelUpTitle = null;
        levelUpItemIcon = null;
        levelUpItemQuality = null;
        btnLevelUp = null;
        levelUpBtnLabel = null;
        stepUpModule = null;
        stepUpTitle = null;
        stepUpItemIcon = null;
        stepUpItemQuality = null;
        btnStepUp = null;
        stepUpBtnLabel = null;
        starUpModule = null;
        starUpTitle = null;
        starUpItemIcon = null;
        starUpItemQuality = null;
        starUpItemIcon2 = null;
        starUpItemQuality2 = null;
        starUpBtnLabel = null;
        btnStarUp = null;
        starUp_ItemName_ItemCount_1 = null;
        starUp_ItemName_ItemCount_2 = null;
        stepUp_ItemName_ItemCount = null;
        levelUp_ItemName_ItemCount = null;

        if (addRedLbList != null)
        {
            for (int i = 0; i < addRedLbList.Count; i++)
            {
                addRedLbList[i] = null;
            }
            addRedLbList.Clear();
        }

        if (subRedLbList != null)
        {
            for (int i = 0; i < subRedLbList.Count; i++)
            {
                subRedLbList[i] = null;
            }
            subRedLbList.Clear();
        }

        if (redObjList != null)
        {
            for (int i = 0; i < redObjList.Count; i++)
            {
                redObjList[i] = null;
            }
            redObjList.Clear();
        }
        base.OnDestroy();
    }

    /// <summary>
    /// 物品提示信息(各种材料的获取来源)
    /// </summary>
    /// <param name="itemID"></param>
    private void ShowItemInfo(string itemID)
    {
        GUIManager.CallCreateViewFunc<ItemTipPanel>(OnCallCreateViewFunc);
        PackItemInfo packItemInfo = new PackItemInfo();
        ItemInfo itemInfo = ItemManager.GetItemInfo(itemID);
        packItemInfo.itemId = itemID;
        packItemInfo.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, itemInfo.strPhoto);
        packItemInfo.quality = itemInfo.iColorLevel;
        GUIManager.ShowView<ItemTipPanel>(packItemInfo);
    }

    /// <summary>
    /// Create hook for the tip panel: it sets bHideModel to false on an ItemTipPanel and does
    /// nothing for any other view.
    /// </summary>
    private void OnCallCreateViewFunc(IView pView, params object[] args)
    {
        ItemTipPanel itemTipPanel = pView as ItemTipPanel;
        if (itemTipPanel == null)
        {
            return;
        }
        itemTipPanel.bHideModel = false; //模型父节点动态创建,现在还不知道什么UI需要开启显示,所以先这样做	
    }

    /// <summary>
    /// Reads the event id from argument index 2; four ids each pick a banner sprite and a sound,
    /// and any other id is ignored. Ids 8 and 28 use the same sprite and sound.
    /// </summary>
    private void OnPetMessageCallback(SysUtils.VarList args)
    {
        int eventId = args.GetInt(2);

        if (eventId == 5)
        {
            //突破等级提升
            ShowSucceedSprite("gongxishengjichenggong");
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_004);
        }
        else if (eventId == 8)
        {
            //突破阶级提升
            ShowSucceedSprite("gongxitupochenggong");
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_005);
        }
        else if (eventId == 12)
        {
            //进阶成功
            ShowSucceedSprite("gongxijinjiechenggong");
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_003);
        }
        else if (eventId == 28)
        {
            //红星等级提升
            ShowSucceedSprite("gongxitupochenggong");
            SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_005);
        }
    }

    /// <summary>
    /// Restarts the banner each time it is called: sprite and size are set, alpha is reset to 1 in
    /// case an earlier alpha tween changed it, and the scale tween replays from its start.
    /// </summary>
    private void ShowSucceedSprite(string spriteName)
    {
        succeedSprite.spriteName = spriteName;
        succeedSprite.MakePixelPerfect();
        succeedSprite.alpha = 1f;
        succeedSprite.gameObject.SetActive(true);
        TweenScale ts = succeedSprite.GetComponent<TweenScale>();
        ts.ResetToBeginning();
        ts.PlayForward();
        // SetOnFinished replaces the tween's finished callbacks, so repeated successes do not
        // stack multiple fade calls.
        ts.SetOnFinished(new EventDelegate.Callback(ShowSucceedSpriteEnd));
    }

    private void ShowSucceedSpriteEnd()
    {
        // After the scale tween ends, the alpha tween is replayed from its start if the sprite has
        // one; without it the banner stays at alpha 1.
        TweenAlpha ta = succeedSprite.GetComponent<TweenAlpha>();
        if (ta)
        {
            ta.ResetToBeginning();
            ta.PlayForward();
        }
    }

    /// <summary>
    /// OnShow receives these as integers: 0 Lv, 1 Step, 2 Star, 3 RedStar.
    /// </summary>
    public enum PetUpType
    {
        Lv = 0,     // 升级
        Step,       // 升段
        Star,       // 升星
        RedStar,    // 升红星
    }
}

/*
 * Runs a full-screen view for buying a limited-time pet. On show it asks the server for the pet
 * id, price and remaining count (custom sub-id 2), then fills in the six-star model, name, help
 * text, price and count; the buy and again buttons send sub-id 3. The server answers both requests
 * through custom callback 206. A buy reply is a gift list, which is matched to package items
 * either at once or later in the package-update callback, once every pending uid has arrived. A
 * second scene then shows the first gift alone. If that gift's stack is under 10, the other gifts
 * are laid out through chains of named delay timers; at 10 or more an activation panel opens.
 * LeaveFromRes and OnHide remove the spawned icons and timers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LimitTimePetMsg = PetJunglePanel.LimitTimePetMsg;

/// <summary>
/// One view instance holds both scenes: firstScene is the pet display and secondScene is the reward
/// reveal. Which scene is active depends on the last server sub-message handled.
/// </summary>
public class LimitTimePetPanel : IView {
    //保留原本资源基础背景（NGUI的），直接不做删除，从Bundle中加载
    private UITexture mBackGroundTexture;
    private UITexture mShuiMoDiCeil;
    private UITexture mShuiMoDiFloor;

    //按钮
    private GameObject mbtnClose; //关闭按钮
    //获得精灵的位置
    private const int starLevel = 6; //固定展现的宠物星级时6星精灵

    /// <summary>
    /// JustSetModelPos parents the loaded model under this object, and Set_just_model_show leaves
    /// only this child of firstScene active.
    /// </summary>
    private GameObject modelParent; //宠物位置
    /// <summary>
    /// Holds the currently loaded pet model. LoadPetModel destroys the previous one when a
    /// different model arrives, and SetPetPos and JustSetModelPos dereference it.
    /// </summary>
    private GameObject model; //宠物模型
    /// <summary>
    /// Carries the SpinWithMouse component that rotates the model; its drag and press events drive
    /// the two arrow sprites.
    /// </summary>
    private UITexture mModelTexture;
    private UISprite sp_LeftArrow;
    private UISprite sp_RightArrow;
    private UILabel lbHelp; //帮助label
    private UILabel lbHelpTitle; //帮助label标题
    private UILabel lbBuyPrice; //购买价格
    private UILabel lbTimes; //月剩余次数
    private UILabel lbPetName; //宠物名称
    private GameObject mBuyBtn; //购买按钮

    //把获得星星的数组提出来，以便代码中设置星星（颜色像素、濒危灰色）
    private List<UISprite> starsList = new List<UISprite>();
    private GameObject Stars;

    //第二个界面
    private GameObject firstScene;
    private GameObject secondScene;
    private UISprite mBlackBG; //点开精魂后的屏蔽背景
    private UIButton mbtnBack;
    private UIButton mbtnAgain;
    private UIButton mbtnShare;
    /// <summary>
    /// Shows the first gift of a buy reply. It stays hidden whenever SetSecondSceneShow runs, until
    /// ShowPetSuiPianUp fills and reveals it.
    /// </summary>
    private UIGridItem singleItem; //宠物精魂的item
    private GameObject mIconObj;
    /// <summary>
    /// Holds the gifts after the first one, so rewardList[i] is gift i+1. ShowResIcons,
    /// SetSuiPianDepth(int) and ClickIcon all index it with the same idx as mLotteryIcons.
    /// </summary>
    private List<PackItemInfo> rewardList = new List<PackItemInfo>();
    /// <summary>
    /// Has ten slots for cloned reward icons, indexed like rewardList, so at most ten rewards fit.
    /// LeaveFromRes destroys and nulls every filled slot.
    /// </summary>
    private UIGridItem[] mLotteryIcons = new UIGridItem[10];
    private GameObject meetResUI;
    private UILabel lbGoldNums;
    //暂时缓存需购买宠物精魂数和宠物价格
    private int petSuiPianNums;
    /// <summary>
    /// Price from the last query reply. MoneyEnableTest compares it with the ingot count, and
    /// OnMoneyDataChanged reuses it to recolour the price label.
    /// </summary>
    private int tempPrice;
    //定时器
    string mTime_five_reward = "limitPet_five_reward";
    /// <summary>
    /// Name of the repeating timer that calls IdleAction every idleInterval.
    /// </summary>
    private string PetIdleTimer = "PetIdleTimer";
    /// <summary>
    /// Name of the one-unit delay between ShowPetSuiPian and ShowPetSuiPianUp.
    /// </summary>
    private string limitPet_show_petSuiPian = "limitPet_show_petSuiPian";
    private string limitPet_show_activattPanel = "limitPet_show_activattPanel";
    /// <summary>
    /// Interval passed to the repeating idle timer in LoadPetModel.
    /// </summary>
    private int idleInterval = 10;

    /// <summary>
    /// Reused for every first-gift display; ClickSingleIcon passes this same object to AwardPanel.
    /// </summary>
    private PackItemInfo petSuiPianItemInfo = new PackItemInfo();

    /// <summary>
    /// Only the first query reply loads the model, name and help text; later replies only
    /// reposition the model.
    /// </summary>
    private bool isFirstTimeOpen = true;
    /// <summary>
    /// The pet id from the last query reply; ShowActivatePanel and Set_all_firstScene_child_disable
    /// use it.
    /// </summary>
    private string tempPetId = string.Empty;

    #region alb 确定提示框，返回会写一个PromptType
    private static global::PromptType.CallFunction alb;
    #endregion

    //背景图片 【保留】
    private string mBackGroundPath = string.Empty;
    /// <summary>
    /// Both prefixes are joined with the pet id to build text keys in ShowHelpLabel, for example
    /// prefix plus "P01" gives the key for pet "P01".
    /// </summary>
    private string sysHelpStr = "sys_limit_time_";
    private string sysHelpStrTitle = "ui_limit_time_";

    /// <summary>
    /// Gifts parsed from a buy reply, in server order, with index 0 as the first gift. ShowSixGift
    /// clears the list once the reveal starts.
    /// </summary>
    private List<PetGift> m_tempGiftDataList = new List<PetGift>();

    /// <summary>
    /// Sets view flags before any child exists; the mask covers 1280 by 720.
    /// </summary>
    public LimitTimePetPanel()
        : base("LimitTimePetPanel") {
        this.bEarlyZ = true;
        Vector3 maskTemp = Vector3.zero;
        maskTemp.x = 1280f;
        maskTemp.y = 720f;
        maskSize = maskTemp;
        bClosedOnSenceChange = true;
        bAdaptUIZ = true;
        MODEL_Z = 1200;
        bFullScreenView = true;

        // OnCreate loads this path and OnTextureLoaded compares against it, so both must use the
        // same string.
        mBackGroundPath = ResourceDefine.UITexPath + "BackGrounds/petBackground";
        isHideMainView = true;
    }

    public GameObject Model {
        get {
            return model;
        }
    }

    /// <summary>
    /// Caches children by hierarchy path once; every later method assumes these references are set.
    /// </summary>
    public override void OnStart() {
        firstScene = this.GetChild("Main/MainPart").gameObject;
        secondScene = this.GetChild("Main/SecondPart").gameObject;
        modelParent = this.GetChild("Main/MainPart/Model").gameObject;
        mModelTexture = this.GetChild<UITexture>("Main/MainPart/Model/ModelTexture");
        mBuyBtn = this.GetChild("Main/MainPart/BuyBtn").gameObject;
        lbBuyPrice = this.GetChild<UILabel>("Main/MainPart/BuyBtn/Label");
        mBackGroundTexture = this.GetChild<UITexture>("Background");
        mbtnClose = this.GetChild("CloseButton");

        sp_LeftArrow = this.GetChild<UISprite>("Main/MainPart/CircleArrow/LeftArrow");
        sp_RightArrow = this.GetChild<UISprite>("Main/MainPart/CircleArrow/RightArrow");

        lbHelp = this.GetChild<UILabel>("Main/MainPart/HelpSprite/HelpLabel");
        lbHelpTitle = this.GetChild<UILabel>("Main/MainPart/HelpSprite/HelpLabelTitle");
        lbTimes = this.GetChild<UILabel>("Main/MainPart/TimesLabel");
        lbPetName = this.GetChild<UILabel>("Main/MainPart/PetNameLabel");

        //星星数目，以便代码中设置星星
        Stars = this.GetChild("Main/MainPart/Stars").gameObject;
        UISprite star = null;
        star = this.GetChild<UISprite>("Main/MainPart/Stars/Star_0");
        starsList.Add(star);
        star = this.GetChild<UISprite>("Main/MainPart/Stars/Star_1");
        starsList.Add(star);
        star = this.GetChild<UISprite>("Main/MainPart/Stars/Star_2");
        starsList.Add(star);
        star = this.GetChild<UISprite>("Main/MainPart/Stars/Star_3");
        starsList.Add(star);
        star = this.GetChild<UISprite>("Main/MainPart/Stars/Star_4");
        starsList.Add(star);
        star = this.GetChild<UISprite>("Main/MainPart/Stars/Star_5");
        starsList.Add(star);

        mBlackBG = this.GetChild<UISprite>("BlackBG");
        // Stays hidden until ShowPetSuiPian turns it on; Reward turns it off again before the
        // icons fly in.
        mBlackBG.gameObject.SetActive(false);
        mbtnBack = this.GetChild<UIButton>("Main/SecondPart/BackButton");
        mbtnAgain = this.GetChild<UIButton>("Main/SecondPart/AgainButton");
        mbtnShare = this.GetChild<UIButton>("Main/SecondPart/ShareButton");
        // Hidden by default; SetSuiPianDepth(string) shows it again only for high-colour items of
        // the two checked types.
        mbtnShare.gameObject.SetActive(false);
        singleItem = this.GetChild<UIGridItem>("Main/SecondPart/PetItem");
        lbGoldNums = this.GetChild<UILabel>("Gold/Number");
        meetResUI = this.GetChild("Main/SecondPart");
        // Template cloned once per reward in ShowResIcons; the template itself is never moved.
        mIconObj = this.GetChild("Main/SecondPart/Item");

        mShuiMoDiCeil = this.GetChild<UITexture>("MoshuiPanel/BackWnd2");
        UtilTools.SetMainTexture(mShuiMoDiCeil, ResourceDefine.UITexPath + "BackGrounds/shuimobianshang");

        mShuiMoDiFloor = this.GetChild<UITexture>("MoshuiPanel/BackWnd3");
        UtilTools.SetMainTexture(mShuiMoDiFloor, ResourceDefine.UITexPath + "BackGrounds/shuimobianxia");

        // Keeps the price colour and ingot label current while the view exists; OnHide removes
        // this callback.
        Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);

        rewardList.Clear();
        m_tempGiftDataList.Clear();
        m_uidList.Clear();
    }
    /// <summary>
    /// Resets to the pet scene and registers the package and 206 callbacks, which OnHide removes.
    /// It then sends the query whose reply lands in Get_PetID_Price_Times.
    /// </summary>
    public override void OnShow() {
        SetFirstSceneShow();
        ShowStars();
        SetGoldNums();
        Vector3 effectPos = Vector3.zero;
        effectPos.x = effectPos.y = effectPos.z = 200f;
        UtilTools.InstantiateUIEffect(firstScene.transform, "xianling_UI", effectPos, Vector3.zero);
        //注册背包数据回调, 在页面显示时检测背包数据回调，在隐藏时去掉，这样能保证页面的持续更新包括重建该页面
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
        // Both the query and buy replies arrive here and are told apart by the sub-message id.
        CustomSystem.RegistCustomCallback(206, Get_PetID_Price_Times);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LIMIT_PET, 2);
    }

    private void SetGoldNums() {
        lbGoldNums.text = Instance.Get<MoneyData>().MIngot.ToString();
    }
    #region 背包数据更新处理
    /// <summary>
    /// Only ADD and CHANAGE updates count, and only while uids from a buy reply are still pending.
    /// Each matching update removes one uid. When none remain, the reward list is rebuilt from
    /// every stored gift and the reveal starts. Example: a reply with six gifts where two uids were
    /// not yet in the package leaves two pending. The first matching update leaves one and shows
    /// nothing; the second empties the list and calls ShowSixGift.
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name) {
        switch (updataType) {
            case UpdataType.ADD:
            case UpdataType.CHANAGE:
                if (m_uidList.Count != 0) {
                    PackageItemData temppackageData = PackageDataManager.Instance.GetPackageItemData(sPackViewID);
                    if (temppackageData != null) {
                        PackItemInfo tempinfo = temppackageData.GetPackItemByIndex(obj_index);
                        if (tempinfo != null) {
                            // 将接收到的UID从UID列表中去掉
                            for (int i = 0; i < m_uidList.Count; i++) {
                                if (tempinfo.uniqueId == m_uidList[i]) {
                                    // The break limits each update to removing one uid, even if
                                    // the same uid appears twice in the list.
                                    m_uidList.Remove(m_uidList[i]);
                                    break;
                                }
                            }
                            if (m_uidList.Count == 0) {
                                // 所有UID的物品都接收到了，则生成奖励List并显示
                                rewardList.Clear();
                                for (int i = 0; i < m_tempGiftDataList.Count; i++) {
                                    PackItemInfo info = new PackItemInfo();
                                    // Gifts are looked up again here because their items can now
                                    // be in the package; index 0 only records the stack count.
                                    CreatePackInfo(ref info, m_tempGiftDataList[i]);
                                    GetSixItemData(i, info);      // 第一个是宠物精魂
                                }
                                // ShowSixGift reads element 0, so it is skipped when no gifts are
                                // stored.
                                if (m_tempGiftDataList.Count > 0) {
                                    ShowSixGift();
                                }
                            }
                        }
                    }
                }
                break;
        }
    }
    #endregion
    /// <summary>
    /// store[0] is the loaded file name and store[1] the material; both are read before Collect
    /// releases the store.
    /// </summary>
    public override void OnTextureLoaded(VarStore store) {
        string strFileName = store[0] as string;
        Material mat = store[1] as Material;
        store.Collect();
        //保留代码，资源成功加载后直接赋值，表现与原本一致
        if (mat == null || string.IsNullOrEmpty(strFileName))
            return;
        if (mBackGroundTexture != null && strFileName.Equals(mBackGroundPath))
            mBackGroundTexture.material = mat;
    }

    /// <summary>
    /// Starts the background load; the material arrives later in OnTextureLoaded.
    /// </summary>
    public override void OnCreate(object arge) {
        SetTexture(mBackGroundPath);
    }
    
    /// <summary>
    /// Removes the three callbacks and the timers by name; LeaveFromRes then destroys the cloned
    /// icons and the prefix-named icon timers.
    /// </summary>
    public override void OnHide() {
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        CustomSystem.UnRegistCustomCallback(206, Get_PetID_Price_Times);
        Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);

        if (TimerManager.IsHaveTimer(mTime_five_reward)) {
            TimerManager.Destroy(mTime_five_reward);
        }
        if (TimerManager.IsHaveTimer(PetIdleTimer)) {
            TimerManager.Destroy(PetIdleTimer);
        }
        if (TimerManager.IsHaveTimer(limitPet_show_petSuiPian)) {
            TimerManager.Destroy(limitPet_show_petSuiPian);
        }
        LeaveFromRes();
    }

    /// <summary>
    /// Drops the cached references. rewardList becomes null, and OnOnShowResIconsTS returns early
    /// in that state.
    /// </summary>
    public override void OnDestroy() {
        if (rewardList != null) {
            rewardList.Clear();
            rewardList = null;
        }

        mBackGroundTexture = null;
        mbtnClose = null;
        modelParent = null;
        model = null;
        mModelTexture = null;
        sp_LeftArrow = null;
        sp_RightArrow = null;
        lbHelp = null;
        lbHelpTitle = null;
        lbBuyPrice = null;
        lbTimes = null;
        lbPetName = null;
        mBuyBtn = null;
        if (starsList != null) {
            starsList.Clear();
            starsList = null;
        }
        mBlackBG = null;
        firstScene = null;
        secondScene = null;
        mbtnBack = null;
        mbtnAgain = null;
        mbtnShare = null;
        singleItem = null;
        mIconObj = null;
        meetResUI = null;
    }

    /// <summary>
    /// Reads values by position: the sub-message id is at index 2. A query reply then has the pet
    /// id at 3, price at 4 and remaining count at 5. A buy reply has the gift count at 3, then one
    /// id, uid and stack triple per gift starting at 4.
    /// </summary>
    private void Get_PetID_Price_Times(SysUtils.VarList args) {
        if (args == null) {
            LogSystem.LogWarning("Get_PetID_Price_Times cannot receive data from server!!!");
            return;
        }
        int cnt = 2;
        //返回宠物的子协议
        int childMsgId = args.GetInt(cnt++);
        switch ((LimitTimePetMsg)childMsgId) {
            case LimitTimePetMsg.LIMIT_PET_SUBMSG_QUERY_BASE:
                //返回宠物id
                LeaveFromRes();
                SetFirstSceneShow();
                string petId = args.GetString(cnt++);
                //购买价格
                int price = args.GetInt(cnt++);
                //剩余次数
                int times = args.GetInt(cnt++);
                tempPetId = petId;
                tempPrice = price;
                //只调用一次
                if (isFirstTimeOpen) {
                    ShowHelpLabel(petId);
                    ShowPetName(petId);
                    LoadPetModel(petId);
                    tempPetId = petId;
                    isFirstTimeOpen = false;
                } else {
                    SetPetPos(petId);
                }
                // Runs after tempPrice is updated, so MoneyEnableTest checks the new price.
                ShowPrice(price);
                ShowTimes(times);
                break;
            case LimitTimePetMsg.LIMIT_PET_SUBMSG_OPEN:
                // Re-enables the back button that SetBuyRequste disabled. LockButtons(false) hides
                // Again and Back until OnFiveRewardExtra shows them.
                SetBackBtnEnable(true);
                LockButtons(false);
                LeaveFromRes();
                // Assumes every gift resolves; the first unresolved gift switches to waiting on
                // package updates.
                m_bReceiveIsOk = true;
                m_tempGiftDataList.Clear();
                m_uidList.Clear();
                //写背包
                int giftCount = args.GetInt(3);
                for (int i = 0; i < giftCount; i++) {
                    PetGift tempGift = new PetGift();
                    // Triple layout example: with a count of 3, gift 0 uses indexes 4 to 6, gift 1
                    // uses 7 to 9 and gift 2 uses 10 to 12.
                    tempGift.id = args.GetString(4 + i * 3);
                    tempGift.uid = args.GetString(4 + i * 3 + 1);
                    tempGift.stackNums = args.GetInt(4 + i * 3 + 2);

                    m_tempGiftDataList.Add(tempGift);

                    PackItemInfo info = new PackItemInfo();
                    CreatePackInfo(ref info, tempGift);
                    //确认此次所有物品都已经被接收到，才生成PackItem
                    if (info == null) {
                        m_bReceiveIsOk = false;
                        rewardList.Clear();
                        m_uidList.Add(tempGift.uid);
                    }
                    if (m_bReceiveIsOk)
                        GetSixItemData(i, info);      // 第一个是宠物精魂
                }
                if (m_bReceiveIsOk) {
                    // 如果所有UID都可以找到，则直接显示
                    ShowSixGift();
                }
                break;
            default:
                LogSystem.LogWarning("type error!!");
                break;
        }
    }

    /// <summary>
    /// Stays true while every gift of the current buy reply has been found in the package.
    /// </summary>
    private bool m_bReceiveIsOk = true;
    /// <summary>
    /// Uids from the current buy reply that were not yet in the package.
    /// </summary>
    private List<string> m_uidList = new List<string>();
    /// <summary>
    /// Looks the gift up by uid first. Non-equipment falls back to the first package item with the
    /// same item id, so gifts whose id starts with "Equip" match only by uid. The result is null
    /// when neither lookup finds anything.
    /// </summary>
    private void CreatePackInfo(ref PackItemInfo finfoOrigin, PetGift ftempGift) {
        finfoOrigin = PackageDataManager.Instance.GetItemByUID(ftempGift.uid);
        if (finfoOrigin == null && !ftempGift.id.StartsWith("Equip")) {
            finfoOrigin = PackageDataManager.Instance.GetFirstItemByItemId(ftempGift.id);
        }
    }

    // 打包PetGift中的数据
    private void GetSixItemData(int idx, PackItemInfo infoOrigin) {
        // An index past the stored gifts is logged and ignored, since the count comes from the
        // server.
        if (m_tempGiftDataList.Count < idx + 1) {
            LogSystem.LogWarning("can not find data in limit panel!!!");
            return;
        }

        if (idx == 0) {
            petSuiPianNums = m_tempGiftDataList[idx].stackNums;
        } else {
            PackItemInfo tempPackInfo = new PackItemInfo();
            tempPackInfo.uniqueId = infoOrigin.uniqueId;
            tempPackInfo.itemId = infoOrigin.itemId;
            tempPackInfo.iconPath = infoOrigin.iconPath;
            if (!infoOrigin.itemId.StartsWith("Equip")) {
                tempPackInfo.quality = infoOrigin.quality;
                tempPackInfo.stackNumber = m_tempGiftDataList[idx].stackNums;
            } else {
                tempPackInfo.quality = m_tempGiftDataList[idx].stackNums;
                tempPackInfo.stackNumber = 1;
                tempPackInfo.addPackage = infoOrigin.addPackage;
                tempPackInfo.modifyPackage = infoOrigin.modifyPackage;
                tempPackInfo.battleAbility = infoOrigin.battleAbility; //战力值
            }
            rewardList.Add(tempPackInfo);
        }
    }

    /// <summary>
    /// Shows the first gift. Only when its stack is under 10 does the reward reveal follow two
    /// seconds later. The stored gifts are then cleared, so a later package update cannot rebuild
    /// this reply.
    /// </summary>
    private void ShowSixGift() {
        ShowPetSuiPian(m_tempGiftDataList[0].id, m_tempGiftDataList[0].stackNums);
        if (petSuiPianNums < 10) {
            TimerManager.AddDelayTimer(mTime_five_reward, 2f, Reward);
        }
        m_bReceiveIsOk = true;
        m_tempGiftDataList.Clear();
    }

    #region 多元素的label上贴的数据
    private void ShowTimes(int times) {
        lbTimes.text = TextManager.GetString("UI311015", times.ToString());
    }
    private void ShowPetName(string petId) {
        string petName = string.Empty;
        petName = PetConfigManager.GetPetNameById(petId);
        if (!string.IsNullOrEmpty(petName)) {
            lbPetName.text = TextManager.GetString("UI311016", petName);
        } else {
            LogSystem.LogWarning("can not find petName --ShowPetName");
        }
    }

    /// <summary>
    /// The price turns red when the ingot count is below it.
    /// </summary>
    private void ShowPrice(int price) {
        if (MoneyEnableTest()) {
            lbBuyPrice.text = price.ToString();
        } else {
            lbBuyPrice.text = LabelTool.RedString(price.ToString());
        }
    }
    /// <summary>
    /// The parameter is the pet id passed in from the query reply; missing texts only log and leave
    /// the labels as they were.
    /// </summary>
    private void ShowHelpLabel(string uid) {
        string helpStr = TextManager.GetSysString(this.sysHelpStr + uid);
        if (!string.IsNullOrEmpty(helpStr)) {
            lbHelp.text = UILabel.ForceBR(helpStr);
        } else {
            LogSystem.LogWarning("can not find text in systemText!!!---LimitTimePetPanel ShowHelpLabel");
        }

        string helpTitle = TextManager.GetUIString(this.sysHelpStrTitle + uid);
        if (!string.IsNullOrEmpty(helpTitle)) {
            lbHelpTitle.text = helpTitle;
        } else {
            LogSystem.LogWarning("can not find text in Text!!!---LimitTimePetPanel lbHelpTitle");
        }
    }
    #endregion

    #region 宠物模型
    /// <summary>
    /// Reads the pet's six-star config and loads its model asynchronously, unless a model with that
    /// name is already shown. The callback replaces the old model and places it. It then sets the
    /// stand pose, shaders, particle scale, layer and drag rotation, and starts the idle loop once
    /// the second stand clip has loaded.
    /// </summary>
    private void LoadPetModel(string petId) {
        if (!string.IsNullOrEmpty(petId)) {
            PetStarUp starUp = PetConfigManager.GetStarInfoByIDAndStarLevel(petId, starLevel);
            if (starUp != null) {
                string modelName = starUp.model;
                if (model != null && model.name == modelName) {
                    return;
                }

                ResourceManager.LoadModel(ResourceDefine.PetModelPath + modelName, modelName, (GameObject go) => {
                    if (go != null) {
                        if (model != null) {
                            DestroyUtils.GameDestory(model);
                        }
                        model = go;
                        model.name = modelName;
                        // Read before JustSetModelPos overwrites the scale; values under 0.01 fall
                        // back to 1, for example 0.005 becomes 1, so the division below stays
                        // sane.
                        float localScaleX = model.transform.localScale.x;
                        if (localScaleX < 0.01f) {
                            localScaleX = 1;
                        }

                        JustSetModelPos(starUp);


                        AnimationProxy ap = model.GetComponent<AnimationProxy>();
                        Instance.Get<ActionControl>().DoAction(ap, ActionName.AC_STAND);

                        UtilTools.ChangeShader(model,
                        new string[]{
                            //新增的, 这些shader都是带自发光的
                            "Snail/Bumped Specular Point Light2",
                            "Snail/Bumped Specular Point Light Cutout2",
                            "Snail/Bumped Specular Point Light UV Anima2",
                            "Snail/Bumped Specular Point Light Cutout Add2"
                        });

                        model.AddComponent<PetLightShaderConst>();

                        // Ratio of the world x axis scale to the prefab's own x scale, used to
                        // resize particles to the UI.
                        float scaleFactor = Mathf.Abs(model.transform.localToWorldMatrix.m00) / localScaleX;
                        NGUITools.AdjustParticlesToUI(model, scaleFactor);

                        ModelLoadEffect[] effects = model.GetComponentsInChildren<ModelLoadEffect>(true);
                        if (effects != null && effects.Length != 0) {
                            for (int i = 0; i < effects.Length; i++) {
                                // Effects that finish loading later get the same particle scaling
                                // and render queue when their load completes.
                                effects[i].LoadModelComplete = delegate(GameObject effect) {
                                    if (effect) {
                                        NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                                        UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                                    }
                                };
                            }
                        }
                        UtilTools.SetLayer(model, LayerMask.NameToLayer("UIEffect"));
                        UtilTools.SetModelEffectRenderQueneByUI(model, 1);
                        model.SetActive(true);

                        SpinWithMouse sp = mModelTexture.GetComponent<SpinWithMouse>();
                        if (sp != null) {
                            sp.target = model.transform;
                            sp.onDrag = OnModelDrag;
                            sp.onPress = OnModelPress;
                        }

                        //Action 定时器
                        if (TimerManager.IsHaveTimer(PetIdleTimer)) {
                            TimerManager.Destroy(PetIdleTimer);
                        }

                        AnimationProxy ani = model.GetComponent<AnimationProxy>();
                        Instance.Get<ActionControl>().LoadAnimClip(ani.GetAnimPath(ActionName.AC_STAND1), (AnimationClip clip) => {
                            if (clip != null) {
                                ani.AddClip(clip);
                                // With WrapMode.Once the second stand clip plays through once
                                // instead of looping.
                                ani[ActionName.AC_STAND1].wrapMode = WrapMode.Once;
                                
                                ani.mAnimation.enabled = false;
                                ani.mAnimation.enabled = true;

                                ani.mAnimation.playAutomatically = true;
                                ani.Play(ActionName.AC_STAND);
                                // Plays one idle action immediately, then repeats it every
                                // idleInterval.
                                IdleAction();
                                TimerManager.AddTimerRepeat(PetIdleTimer, idleInterval, IdleAction);
                            }
                        });
                    }
                }, true);
            } else {
                LogSystem.LogWarning("can not find LimitTimePetPos info !!!");
            }
        } else {
            LogSystem.LogWarning("can not receve server petID !!!");
        }
    }

    /// <summary>
    /// Does nothing when no model is loaded, which covers the repeat timer firing before or after a
    /// model exists.
    /// </summary>
    private void IdleAction() {
        if (model != null) {
            AnimationProxy ani = model.GetComponent<AnimationProxy>();

            Instance.Get<ActionControl>().DoAction(ani, ActionName.AC_STAND1, ActionName.AC_STAND, null);
        }
    }

    /// <summary>
    /// Dragging left shows the left arrow pressed and dragging right the right arrow; a zero x
    /// delta leaves the sprites as they are. MakePixelPerfect resizes each sprite to its new image.
    /// </summary>
    private void OnModelDrag(Vector2 delta) {
        if (delta.x < 0) {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_DOWN_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
        } else if (delta.x > 0) {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_DOWN_NAME;
        }
        sp_LeftArrow.MakePixelPerfect();
        sp_RightArrow.MakePixelPerfect();
    }

    /// <summary>
    /// Releasing resets both arrows to the up sprite; pressing down keeps the current sprites.
    /// </summary>
    private void OnModelPress(bool isDown) {
        if (!isDown) {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
        }
        sp_LeftArrow.MakePixelPerfect();
        sp_RightArrow.MakePixelPerfect();
    }
    #endregion

    #region 6星
    /// <summary>
    /// Sets all starLevel stars to the lit sprite, then adds one effect under the star group.
    /// </summary>
    private void ShowStars() {
        for (int i = 0; i < starLevel; i++) {
            starsList[i].spriteName = PetTool.STAR_SPRITE_NAME;
        }
        if (Stars != null) {
            //星星光效
            Vector3 effectPos = Vector3.zero;
            effectPos.x = 252.5f;
            effectPos.y = 200f;
            effectPos.z = 200f;
            Vector3 effectRotation = Vector3.zero;
            effectRotation.x = 45f;
            effectRotation.y = 3f;

            UtilTools.InstantiateUIEffect(Stars.transform, "UI_zhandouli", effectPos, effectRotation);
        }
    }
    #endregion

    #region 界面切换
    private void SetFirstSceneShow() {
        firstScene.SetActive(true);
        secondScene.SetActive(false);
    }
    /// <summary>
    /// The single gift item is hidden here so that it appears only after ShowPetSuiPianUp has
    /// filled it.
    /// </summary>
    private void SetSecondSceneShow() {
        firstScene.SetActive(false);
        secondScene.SetActive(true);
        singleItem.gameObject.SetActive(false);
    }
    #endregion


    /// <summary>
    /// Starts the first-gift reveal with a blocking background, an effect and a sound. The item
    /// itself appears one timer unit later, with the id and count passed as timer arguments.
    /// </summary>
    private void ShowPetSuiPian(string itemId, int nums) {
        SetSecondSceneShow();
        mBlackBG.gameObject.SetActive(true);
        //添加光效
        Vector3 effectPos = Vector3.zero;
        effectPos.x = effectPos.y = effectPos.z = 200f;
        UtilTools.InstantiateUIEffect(m_UIPrefab.transform, "lianhua_UI", effectPos, Vector3.zero);
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_item_18);
        TimerManager.AddDelayTimer(limitPet_show_petSuiPian, 1, ShowPetSuiPianUp, itemId, nums);
    }
    /// <summary>
    /// args[0] is the item id and args[1] the boxed count. When the item config is missing, nothing
    /// is shown. The item starts at (5, -15) and rises to (5, 170) over one second. A count of 10
    /// or more schedules the activation panel one unit later.
    /// </summary>
    private void ShowPetSuiPianUp(params object[] args) {
        string itemId = args[0] as string;
        int nums = (int)args[1];
        ItemInfo itemData = UtilsProp.GetItemInfo(itemId, 0);
        if (itemData == null) {
            return;
        }
        petSuiPianItemInfo.uniqueId = string.Empty;
        petSuiPianItemInfo.itemId = itemData.strID;

        if (itemId.StartsWith("Equip")) {
            EquipItemInfo equipInfo = itemData as EquipItemInfo;
            petSuiPianItemInfo.iconPath = ItemManager.GetEquipPhotoPath(equipInfo);
        } else {
            petSuiPianItemInfo.iconPath = ResourceDefine.IconItemPath + itemData.strPhoto;
        }
        petSuiPianItemInfo.quality = itemData.iColorLevel;
        petSuiPianItemInfo.stackNumber = nums;

        Vector3 pos = Vector3.zero;
        pos.x = 5;
        pos.y = -15;
        singleItem.gameObject.transform.localPosition = pos;
        AwardPanel.ShowItems(petSuiPianItemInfo, singleItem);
        singleItem.gameObject.SetActive(true);
        SetSuiPianDepth(itemId);

        pos.x = 5;
        pos.y = 170;
        TweenPosition.Begin(singleItem.gameObject, 1, pos);
        UIEventListener.Get(singleItem.gameObject).onClick += ClickSingleIcon;

        if (nums >= 10) {
            TimerManager.AddDelayTimer(limitPet_show_activattPanel, 1, ShowActivatePanel);
        }
    }
    /// <summary>
    /// Turns off UI z adaptation for this view and opens the activation panel for the current pet
    /// only if none is open.
    /// </summary>
    private void ShowActivatePanel() {
        bAdaptUIZ = false;
        if (!GUIManager.HasView<LimitTimePetActivatePanel>())
            GUIManager.ShowView<LimitTimePetActivatePanel>(tempPetId);
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_001);

    }
    private void ClickSingleIcon(GameObject sender) {
        AwardPanel.ClickItem(petSuiPianItemInfo);
    }

    /// <summary>
    /// 佣格子来显示所有you's物品 
    /// </summary>
    private void ShowResIcons(params object[] args) {
        if (args == null) {
            return;
        }
        int idx = (int)args[0];
        // 克隆Item
        GameObject go = UnityEngine.Object.Instantiate(mIconObj) as GameObject;
        go.name = "Item" + idx;
        go.transform.parent = meetResUI.transform;
        go.transform.localPosition = mIconObj.transform.localPosition;

        Vector3 rotate = Vector3.zero;
        rotate.x = 0;
        rotate.y = -30;
        rotate.z = 0;
        go.transform.localRotation = Quaternion.Euler(rotate);

        rotate.x = 1.5f;
        rotate.y = 1.5f;
        rotate.z = 1;
        go.transform.localScale = rotate;
        mLotteryIcons[idx] = go.GetComponent<UIGridItem>();
        AwardPanel.ShowItems(rewardList[idx], mLotteryIcons[idx]);
        SetSuiPianDepth(idx);
        UIEventListener.Get(go).onClick += ClickIcon;
        go.SetActive(true);


        int top = -5;
        rotate.x = (idx < 5 ? 1 : -1) * 300;
        rotate.y = top;
        rotate.z = 0;
        TweenPosition.Begin(go, .3f, rotate);
        TimerManager.AddDelayTimer("TPA" + idx, 0.3f, OnShowResIconsTPA, go, idx);
    }
    /// <summary>
    /// For the two item types checked, raises the icon's SuiPianSprite to the highest depth found
    /// under singleItem; other types are left unchanged.
    /// </summary>
    private void SetSuiPianDepth(int i) {
        int petSuiPian = 501;
        int mowu = 901;
        ItemInfo item = UtilsProp.GetItemInfo(rewardList[i].itemId, 0);
        if (item != null) {
            if (item.iItemType == petSuiPian || item.iItemType == mowu) {
                Transform iconTran = mLotteryIcons[i].gameObject.transform.FindChild("Icon");
                if (iconTran != null) {
                    Transform suiPianTran = iconTran.FindChild("SuiPianSprite");
                    if (suiPianTran != null) {
                        UISprite spSuiPian = suiPianTran.GetComponent<UISprite>();
                        if (spSuiPian != null && singleItem != null) {
                            spSuiPian.depth = UtilTools.CalculateMaxDepth(singleItem.gameObject);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same depth rule as the index overload, but for singleItem. For the two checked types it also
    /// shows the share button when the colour level is 4 or more and hides it otherwise.
    /// </summary>
    private void SetSuiPianDepth(string petItemID) {
        int petSuiPian = 501;
        int mowu = 901;
        ItemInfo item = UtilsProp.GetItemInfo(petItemID, 0);
        if (item != null) {
            if (item.iItemType == petSuiPian || item.iItemType == mowu) {
                Transform iconTran = singleItem.gameObject.transform.FindChild("Icon");
                if (iconTran != null) {
                    Transform suiPianTran = iconTran.FindChild("SuiPianSprite");
                    if (suiPianTran != null) {
                        UISprite spSuiPian = suiPianTran.GetComponent<UISprite>();
                        if (spSuiPian != null && singleItem != null) {
                            spSuiPian.depth = UtilTools.CalculateMaxDepth(singleItem.gameObject);
                        }
                    }
                }
                //天色品质以上亮分享按钮
                if (item.iColorLevel >= 4) {
                    mbtnShare.gameObject.SetActive(true);
                } else {
                    mbtnShare.gameObject.SetActive(false);
                }

            }
        }

    }

    /// <summary>
    /// Reads the one character after "Item" in the clone's name, so only indexes 0 to 9 work, for
    /// example "Item3" gives 3. A parse result of -1 is ignored.
    /// </summary>
    private void ClickIcon(GameObject sender) {
        // 获取物品判断物品的类型
        string idxStr = sender.name.Substring(4, 1);
        int idx = UtilTools.IntParse(idxStr);
        if (idx != -1)
            AwardPanel.ClickItem(rewardList[idx]);
    }
    /// <summary>
    /// Rotates the icon back to zero and moves it to its slot over 0.7 seconds. The slot x is sign
    /// times ((idx % 5) * 200 - 400), with sign 1 below index 5 and -1 from 5 on. Example: idx 0
    /// gives -400, idx 1 gives -200, idx 4 gives 400, idx 5 gives 400 and idx 6 gives 200.
    /// </summary>
    private void OnShowResIconsTPA(params object[] args) {
        GameObject go = args[0] as GameObject;
        if (go == null) {
            return;
        }
        int idx = (int)args[1];

        int top = -5;
        Vector3 vvv = Vector3.zero;
        vvv.x = (idx < 5 ? 1 : -1) * 300;
        vvv.y = top;
        vvv.z = 0;

        TweenRotation.Begin(go, .7f, Quaternion.Euler(Vector3.zero));
        int _x = (idx < 5 ? 1 : -1) * (((idx % 5)) * 200 - 400);
        vvv.x = _x;
        vvv.y = top;
        vvv.z = 0;

        TweenPosition.Begin(go, .7f, vvv);
        TimerManager.AddDelayTimer("TPB" + idx, .7f, OnOnShowResIconsTPB, go, _x, top, idx); 
    }

    /// <summary>
    /// Lifts the icon 50 units, to y = 45 when top is -5, and scales it back to one over 0.4
    /// seconds.
    /// </summary>
    private void OnOnShowResIconsTPB(params object[] args) {
        GameObject go = args[0] as GameObject;
        if (go == null) {
            return;
        }
        int _x = (int)args[1];
        int top = (int)args[2];
        int idx = (int)args[3];

        Vector3 vvv = Vector3.zero;

        vvv.x = _x;
        vvv.y = top + 50;
        vvv.z = 0;
        TweenPosition.Begin(go, .4f, vvv);
        TweenScale.Begin(go, .4f, Vector3.one);

        TimerManager.AddDelayTimer("TS" + idx, .4f, OnOnShowResIconsTS, go, idx);
    }

    /// <summary>
    /// Only the icon with the last index triggers OnFiveRewardExtra, which assumes it finishes
    /// after all the others because the start times are staggered.
    /// </summary>
    private void OnOnShowResIconsTS(params object[] args) {
        GameObject go = args[0] as GameObject;
        if (go == null) {
            return;
        }
        int idx = (int)args[1];

        if (rewardList == null)
            return;

        if (idx == rewardList.Count - 1) {
            OnFiveRewardExtra();
        }

    }

    /// <summary>
    /// 五个奖励 额外的
    /// </summary>
    private void OnFiveRewardExtra() {
        GameObject[] icons = new GameObject[5];
        for (int i = 0; i < 5; i++) {
            string path = "Main/SecondPart/Item" + i;
            icons[i] = this.GetChild(path);
            if (icons[i] == null) {
                continue;
            }
        }

        for (int i = 0; i < 5; i++) {
            if (icons[i] != null) {
                Vector3 scale = Vector3.zero;
                scale.x = icons[i].transform.localPosition.x;
                scale.y = icons[i].transform.localPosition.y - 100;
                scale.z = icons[i].transform.localPosition.z;
                TweenPosition.Begin(icons[i], 0.4f, scale);
            }
        }

        LockButtons(true);
    }
    #region 背景宝箱图片的更换,添加定时器，不然有问题
    /// <summary>
    /// Starts one ShowResIcons timer per reward, 0.2 seconds apart; five rewards start at 0, 0.2,
    /// 0.4, 0.6 and 0.8. Timers named "Icon"+i are cleared by prefix in LeaveFromRes.
    /// </summary>
    public void Reward() {
        if (mBlackBG != null) {
            mBlackBG.gameObject.SetActive(false);
            for (int i = 0; i < rewardList.Count; i++) {
                TimerManager.AddTimer("Icon" + i.ToString(), 0.2f * i, ShowResIcons, i);
            }
        }
    }
    #endregion
    #region 费用检测，页面显示检测
    private bool BagEnableTest() {
        return true;
    }
    /// <summary>
    /// A price equal to the ingot count counts as affordable, for example 300 against 300 returns
    /// true.
    /// </summary>
    private bool MoneyEnableTest() {
        if (tempPrice > Instance.Get<MoneyData>().MIngot) {
            return false;
        }
        return true;
    }
    private void ShowNoBag() {
        SystemText.ShowNoneSystemText(TextManager.GetUIString("UI110030"));
    }
    /// <summary>
    /// Uses a pooled prompt whose OK button opens the shop. Any open SystemPrompt is destroyed
    /// first so that only this one shows.
    /// </summary>
    private void ShowYuanBaoForShop() {
        string informStr = string.Empty;
        informStr = TextManager.GetUIString("UIpay000022");
        global::PromptType promptType = global::PoolManager.PopObject<global::PromptType>(global::PoolManager.PoolKey.Object_PromptType);
        promptType.layer = 3;
        promptType.title = global::TextManager.GetUIString("UI50022");
        promptType.content = informStr;
        promptType.style = global::PromptType.Style.CANCEL;
        promptType.callback_ok = delegate(global::PromptType data) {
            global::GUIManager.ShowView<global::ShopUIPanel>();
        };
        if (global::GUIManager.HasView<global::SystemPrompt>())
            global::GUIManager.DestroyView<global::SystemPrompt>();
        global::GUIManager.ShowView<global::SystemPrompt>(promptType);
    }

    #endregion
    #region 资源 以及 定时器等的清理
    /// <summary>
    /// Destroys every cloned reward icon and the named and prefix-named timers; the query reply,
    /// OnHide and the buy reply all call it.
    /// </summary>
    private void LeaveFromRes() {
        rewardList.Clear();
        for (int i = 0; i < mLotteryIcons.Length; i++) {
            if (mLotteryIcons[i] == null) {
                continue;
            }
            DestroyUtils.GameDestory(mLotteryIcons[i].gameObject);
            mLotteryIcons[i] = null;
        }
        if (TimerManager.IsHaveTimer(mTime_five_reward)) {
            TimerManager.Destroy(mTime_five_reward);
        }
        if (TimerManager.IsHaveTimer(PetIdleTimer)) {
            TimerManager.Destroy(PetIdleTimer);
        }
        if (TimerManager.IsHaveTimer(limitPet_show_petSuiPian)) {
            TimerManager.Destroy(limitPet_show_petSuiPian);
        }
        TimerManager.ClearTimerWithPrefix("Icon");
        TimerManager.ClearTimerWithPrefix("TPA");
        TimerManager.ClearTimerWithPrefix("TPB");
        TimerManager.ClearTimerWithPrefix("TS");
    }
    /// <summary>
    /// true shows the Again and Back buttons and false hides them.
    /// </summary>
    private void LockButtons(bool show) {
        mbtnAgain.gameObject.SetActive(show);
        mbtnBack.gameObject.SetActive(show);
    }

    #endregion
    #region 按钮OnClick
    /// <summary>
    /// 点击OnClick
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="param"></param>
    public override void OnClick(GameObject sender, object param) {
        if (sender == mbtnClose) {
            GUIManager.DestroyView<LimitTimePetPanel>();
        } else if (sender == mBuyBtn) {
            SetBuyRequste();
        } else if (sender == mbtnBack.gameObject) {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LIMIT_PET, 2);
        } else if (sender == mbtnAgain.gameObject) {
            SetBuyRequste();
        } else if (sender == mbtnShare.gameObject) {
            if (!GUIManager.HasView<CommonRewardPlanPanel>()) {
                GUIManager.ShowView<CommonRewardPlanPanel>();
                CommonRewardPlanPanel view = GUIManager.GetView<CommonRewardPlanPanel>("CommonRewardPlanPanel");
                if (view != null) {
                    view.OpnePanel(6);
                }
            }
            mbtnShare.gameObject.SetActive(false);
        }
    }
    private void SetBackBtnEnable(bool bl) {
        mbtnBack.isEnabled = bl;
    }
    /// <summary>
    /// Back stays disabled from sending the buy until the buy reply re-enables it. With too few
    /// ingots, a prompt offers the shop instead of sending.
    /// </summary>
    private void SetBuyRequste() {
        if (BagEnableTest() && MoneyEnableTest()) {
            SetBackBtnEnable(false);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LIMIT_PET, 3);
        } else if (!BagEnableTest()) {
            ShowNoBag();
        } else if (!MoneyEnableTest()) {
            ShowYuanBaoForShop();
        }
    }

    /// <summary>
    /// Ignores clear events and null units; only units with flag 1 refresh the price colour and the
    /// ingot label.
    /// </summary>
    private void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row) {
        if (this == null) {
            return;
        }
        if (mode == RecordMode.CLEAR) {
            return;
        }
        if (unit == null) {
            return;
        }
        if (unit.m_flag == 1) {//元宝 
            ShowPrice(tempPrice);
            SetGoldNums();
        }
    }
    #endregion
    #region 只是模型显示
    /// <summary>
    /// Shows firstScene with every child hidden except the model parent.
    /// </summary>
    public void Set_just_model_show() {
        if (firstScene != null) {
            firstScene.SetActive(true);
            for (int i = 0; i < firstScene.transform.childCount; i++) {
                firstScene.transform.GetChild(i).gameObject.SetActive(false);
            }
            modelParent.SetActive(true);
        }
    }
    #endregion
    #region 显示全部
    /// <summary>
    /// Hides firstScene but turns every child back on. PoetSprite stays off for any language other
    /// than China. The pet is then moved to its configured place.
    /// </summary>
    public void Set_all_firstScene_child_disable() {
        if (firstScene != null) {
            firstScene.SetActive(false);
            for (int i = 0; i < firstScene.transform.childCount; i++) {
                firstScene.transform.GetChild(i).gameObject.SetActive(true);
                if (Language.LanguageVersion != Language.LanguageType.China) {
                    //韩文的诗词无法显示（不想增加字体），这里做一下屏蔽
                    if (firstScene.transform.GetChild(i).gameObject.name == "PoetSprite") {
                        firstScene.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            SetPetPos(tempPetId);
        }
    }
    #endregion

    #region 设置宠物模型的位置大小 以及 设置宠物模型的选取
    /// <summary>
    /// If the model carries position or scale tweens, zero-duration tweens snap it to the config
    /// values so a running tween cannot move it. JustSetModelPos then sets the transform directly.
    /// </summary>
    private void SetPetPos(string petID) {
        PetStarUp starUp = PetConfigManager.GetStarInfoByIDAndStarLevel(petID, starLevel);
        if (starUp != null) {
            TweenPosition tweenPos = model.GetComponent<TweenPosition>();
            if (tweenPos != null) {
                Vector3 pos = Vector3.zero;
                pos.x = starUp.posX;
                pos.y = starUp.posY;
                pos.z = starUp.posZ;
                TweenPosition.Begin(model, 0, pos);
            }
            TweenScale tweenScale = model.GetComponent<TweenScale>();
            if (tweenScale != null) {
                Vector3 scale = Vector3.zero;
                scale.x = starUp.scale;
                scale.y = starUp.scale;
                scale.z = starUp.scale;
                TweenScale.Begin(model, 0, scale);
            }
            JustSetModelPos(starUp);
        }
    }

    /// <summary>
    /// 不用设置Model的位置,可以以提高帧率
    /// </summary>
    /// <param name="starUp"></param>
    private void JustSetModelPos(PetStarUp starUp) {
        model.transform.parent = modelParent.transform;
        Vector3 pos = Vector3.zero;
        pos.x = starUp.posX;
        pos.y = starUp.posY;
        pos.z = starUp.posZ;
        model.transform.localPosition = pos;
        model.transform.localScale = Vector3.one * starUp.scale;
        model.transform.localRotation = Quaternion.Euler(0, starUp.rotate, 0);
    }
    #endregion

    #region 数据结构

    /// <summary>
    /// One gift triple from a buy reply. For equipment, stackNums is used as the quality in
    /// GetSixItemData.
    /// </summary>
    class PetGift {
        public string uid;
        public string id;
        public int stackNums;
    }
    #endregion
}

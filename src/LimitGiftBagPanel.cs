/*
 * Shows a popup of limited-time discounted gift packs. The first pack the server lists becomes a
 * featured offer on the left, with its rewards, discount and countdown. The remaining packs are
 * listed on the right, and each row opens a detail panel and then a purchase confirmation. On show
 * it requests the pack list on the dynamic-activity custom message, then asks for each pack's
 * timing (sub-type 1) and rewards (sub-type 2). All replies arrive in OnRegistCallBack, which
 * fills giftBagList, timeDic and mActiviRewardDic before both sides are drawn; claims use sub-type
 * 3 and the plan record callback swaps buy and claim buttons. Separately, a short delay timer
 * loads the player's character and a job-specific wing, then places them for mouse rotation, and
 * isDestory makes loads that finish late tear down instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LibLoader;

public class LimitGiftBagPanel : IView
{
    private const string NAME = "LimitGiftBagPanel";
    /// <summary>
    /// Backing field for itemRecord. OnShow reads itemRecord before sending any request, so this is
    /// set by the time OnShowLeftGiftBagInfo checks it directly.
    /// </summary>
    private PlanPanelRecord planRecord;
    private UIButton closeBtn;
    private UITexture upTex;
    private Material mat;
    private UILabel nameLeft;
    private UINumLabel discountLabel;
    private UILabel countDownTime;
    private UIGrid leftUIGrid;
    private UIGrid rightUIGrid;
    private UIButton sureBuy;
    private UIButton getAward;
    private UILabel moneyOld;
    private UILabel moneyNew;
    private GameObject tipsObj;
    private TipsPanel tipsPanel;
    private GameObject buyObj;
    private BuyPanel buyPanel;
    /// <summary>
    /// data1 is the featured pack (giftBagList[0]), data2 its timing and data3 its reward. All
    /// three are set in OnShowLeftGiftBagInfo; data1 is also read by OnPlanChanged, claim replies,
    /// OnClickGetAward and the buy button.
    /// </summary>
    private ActiviStateList data1;
    private ActiviStateInfo data2;
    private ActiviRewardInfo data3;
    /// <summary>
    /// Pack count read from the most recent list reply.
    /// </summary>
    private int count;
    /// <summary>
    /// Game-activity type from the most recent timing reply; each timing reply overwrites it.
    /// </summary>
    private int mGameActiveType;
    /// <summary>
    /// Pack id to timing info, filled from sub-type 1 replies. Several readers index it directly,
    /// so a pack id with no entry throws KeyNotFoundException there.
    /// </summary>
    public Dictionary<int, ActiviStateInfo> timeDic = new Dictionary<int, ActiviStateInfo>();
    private List<object> leftAwardDataList = new List<object>(); //左侧奖励
    private List<object> rightAwardDataList = new List<object>();//右侧的礼包数据
    private List<ActiviStateList> giftBagList = new List<ActiviStateList>(); //礼包数据信息
    /// <summary>
    /// Pack id to reward info, filled from sub-type 2 replies. Without an entry the left side is
    /// not drawn and a right-side pack gets no row.
    /// </summary>
    private Dictionary<int, ActiviRewardInfo> mActiviRewardDic = new Dictionary<int, ActiviRewardInfo>();
    /// <summary>
    /// Pay-type-3 payment configs keyed by display price; the next field holds the same configs
    /// keyed by config ID.
    /// </summary>
    private Dictionary<string, object> mVIPWelfareList = new Dictionary<string, object>();
    private Dictionary<string, object> mVIPWelfareIdList = new Dictionary<string, object>();
    /// <summary>
    /// Stays -1 until a reward reply arrives. Every reward reply overwrites it, so the value sent
    /// when claiming the featured pack comes from whichever reward reply arrived last.
    /// </summary>
    private int mSecondID = -1;
    /// <summary>
    /// Count of outstanding timing replies. It is -1 before the list arrives, is set to the pack
    /// count, and drops by one per timing reply; reaching 0 triggers the first draw of both sides.
    /// </summary>
    private int len = -1;
    private GameObject mModelParent;
    private GameObject m_newRole;
    private GameObject m_wingObj;
    private SpinWithMouse mSpinWithMouse;
    /// <summary>
    /// Timer key for the delayed model load; the teardown paths destroy this same key.
    /// </summary>
    private string timeManStr = "LimitGiftBagPanel_Mode";
    /// <summary>
    /// Job of the player's current model, captured in OnStart. It selects the model, the wing entry
    /// (index job - 1) and the placement config.
    /// </summary>
    private int tempForJobNo;
    /// <summary>
    /// Set only in OnDestroy. Model and wing callbacks check it, so a load that completes after
    /// destruction releases m_newRole instead of assembling.
    /// </summary>
    private bool isDestory;

    public LimitGiftBagPanel()
        : base(NAME)
    {
        // Sets the inherited flags bBlur, isHideMainView, bEarlyZ, isPop and bAdaptUIZ; how they
        // act is defined in IView.
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        isPop = true;
        bAdaptUIZ = true;
    }

    #region property
    private PlanPanelRecord itemRecord
    {
        get
        {
            // Fetched from Instance on first read and cached, so later reads reuse the same
            // record.
            if (planRecord == null)
                planRecord = Instance.Get<PlanPanelRecord>();
            return planRecord;
        }
    }
    #endregion

    public override void OnStart()
    {
        // Widgets are looked up once by path and any lookup may return null, which is why most
        // later uses are guarded.
        closeBtn = GetChild<UIButton>("back/closeBtn");
        upTex = GetChild<UITexture>("back/BgFrame");
        if (upTex != null)
        {
            // The background material loads asynchronously. It is assigned only if the texture
            // still exists when the load completes, and the asset handle is released right after.
            ResourceManager.LoadAsset(ResourceDefine.UITexPath + "BackGrounds/dazhebeijing", delegate(VarStore args)
            {
                mat = args[0] as Material;
                if (mat != null && upTex != null)
                    upTex.material = mat;
                ResourceManager.UnloadAsset(args);
            });
        }
        mModelParent = GetChild("RoleModel");
        if (mModelParent != null)
        {
            Transform trasn = mModelParent.transform.FindChild("ModelTexture");
            // The SpinWithMouse on the ModelTexture child later gets the character's transform, so
            // dragging rotates the model.
            mSpinWithMouse = trasn.GetComponent<SpinWithMouse>();
        }
        nameLeft = GetChild<UILabel>("Container/LeftParent/name");
        discountLabel = GetChild<UINumLabel>("Container/LeftParent/UpLbl");
        countDownTime = GetChild<UILabel>("Container/LeftParent/Time");
        leftUIGrid = GetChild<UIGrid>("Container/LeftParent/RewardView/Grid");
        if (leftUIGrid != null)
        {
            leftUIGrid.enabled = true;
            // Each left reward cell is filled by UpdateLeftUIGridItem, and selecting a cell opens
            // that item's tip through ClickRechageItem.
            leftUIGrid.BindCustomCallBack(UpdateLeftUIGridItem);
            leftUIGrid.SelectItem = ClickRechageItem;
            leftUIGrid.StartCustom();
        }
        rightUIGrid = GetChild<UIGrid>("Container/RightParent/ScrollView/Grid");
        if (rightUIGrid != null)
        {
            rightUIGrid.enabled = true;
            // Right rows are filled by UpdateRightUIGridItem; each row's button is bound there
            // rather than through a grid selection callback.
            rightUIGrid.BindCustomCallBack(UpdateRightUIGridItem);
            rightUIGrid.StartCustom();
        }
        sureBuy = GetChild<UIButton>("Container/LeftParent/Btn");
        moneyOld = GetChild<UILabel>("Container/LeftParent/Btn/money1");
        moneyNew = GetChild<UILabel>("Container/LeftParent/Btn/money2");
        getAward = GetChild<UIButton>("Container/LeftParent/Btn2");
        tipsObj = GetChild("Container/TipsPanel");
        if (tipsObj != null)
        {
            // Both sub-panels wrap child objects and start hidden. A right-hand row opens
            // TipsPanel, and its buy button opens BuyPanel.
            tipsPanel = new TipsPanel(tipsObj);
            if (tipsPanel != null)
            {
                tipsPanel.JustHide();
            }
        }
        buyObj = GetChild("Container/BuyPanel");
        if (buyObj != null)
        {
            buyPanel = new BuyPanel(buyObj);
            if (buyPanel != null)
            {
                buyPanel.JustHideBuyPanel();
            }
        }
        // The job comes from the current role model once at start; later model and wing choices
        // reuse it even if the role changes.
        tempForJobNo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iJob;
    }

    public override void OnShow()
    {
        // The three caches are cleared before anything is requested, so replies from an earlier
        // showing cannot mix with the new ones.
        giftBagList.Clear();
        timeDic.Clear();
        mActiviRewardDic.Clear();
        base.OnShow();
        // The model load is deferred by 0.1 seconds under timeManStr; it is independent of the
        // gift data requests.
        TimerManager.AddDelayTimer(timeManStr, 0.1f, UpdateSelectRoleModel);
        GetPayRuleInfo();
        // The channel-205 handler and the record callback are registered before the list request
        // is sent. The request payload is sub-type 0 and activity type 6.
        CustomSystem.RegistCustomCallback(205, OnRegistCallBack);
        itemRecord.RegistCallback(OnPlanChanged);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, new object[] { 0, 6 });
    }

    void UpdateSelectRoleModel()
    {
        // Runs from the delay timer and replaces any model still held from an earlier showing.
        if (m_newRole != null)
        {
            CacheObjects.DestoryObject(m_newRole);
        }

        if (!isDestory)
        {
            // Model info is chosen by the stored job plus the current model's sex. The dialogue
            // model and high effect of that entry are then loaded.
            int rolesex = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iSex;
            ModelInfo info = RoleConfigManager.GetModelInfo(tempForJobNo, rolesex);

            if (info != null)
            {
                AssembleFBX(mModelParent, info.strDialogueModelID, info.strHighEffect);
            }
        }
        else
        {
            // When the panel is already destroyed, the model is released, the wing reference
            // dropped and the delay timer killed.
            if (m_newRole != null)
            {
                CacheObjects.DestoryObject(m_newRole);
                m_newRole = null;
            }

            if (m_wingObj != null)
            {
                m_wingObj = null;
            }

            TimerManager.DestroyTimer(timeManStr);
        }
    }

    void AssembleFBX(GameObject root, string strModel, string strEffect)
    {
        if (!isDestory)
        {
            string strPath = string.Empty;
            strPath = ResourceDefine.ObjectPath + strModel;

            // The model and effect ids travel as callback args; the completion handler needs at
            // least two of them and reads the model id first.
            ResourceManager.LoadModel(strPath, strModel, OnLoadShopRightMainModeComplete, false, new object[] { strModel, strEffect });
        }
        else
        {
            if (m_newRole != null)
            {
                CacheObjects.DestoryObject(m_newRole);
                m_newRole = null;
            }

            if (m_wingObj != null)
            {
                m_wingObj = null;
            }

            TimerManager.DestroyTimer(timeManStr);
        }
    }

    void OnLoadShopRightMainModeComplete(GameObject go, params object[] args)
    {
        if (args != null && args.Length >= 2)
        {
            var strModel = args[0] as string;

            if (go != null && !string.IsNullOrEmpty(strModel))
            {
                // The model is kept hidden until SetModelPosRenderQ has placed it, so it never
                // appears at a default position.
                m_newRole = go;
                m_newRole.name = ChooseRolePanel.FBX;
                GameObjectUtils.SetActive(m_newRole, false);

                // The config "ShopUiMain_FaBaoId" is a comma list of wing ids, one per job.
                string[] strs = GameConfigManager.GetConfigDataById("ShopUiMain_FaBaoId").Split(',');

                // Any count other than four leaves the model loaded but hidden, with no wing
                // attached.
                if (strs.Length != 4)
                {
                    return;
                }

                // The entry is picked by job - 1; for example, job 2 with "a,b,c,d" selects "b".
                var wingId = strs[tempForJobNo - 1];

                VarStore var = VarStore.CreateVarStore();

                var.PushParams(wingId);

                // The wing id is passed in a pooled VarStore to AssembleWing one frame later.
                AsyncTrigger.CreateFrameTrigger(1, AssembleWing, var);
            }
        }
    }

    void AssembleWing(VarStore objArgs)
    {
        // Every exit collects the VarStore back to its pool. It exits early if the panel is no
        // longer open, so a late frame trigger does nothing.
        if (!GUIManager.HasView<LimitGiftBagPanel>())
        {
            objArgs.Collect();
            return;
        }

        if (objArgs == null || objArgs.GetParamsCount() < 1)
        {
            objArgs.Collect();

            return;
        }

        var assembleWindId = objArgs[0] as string;

        // Collected before the load starts because only the extracted id string is needed
        // afterwards.
        objArgs.Collect();

        if (!string.IsNullOrEmpty(assembleWindId))
        {
            if (!isDestory)
            {
                // The wing asset path is WeaponPath plus the wing id.
                string strPath = ResourceDefine.WeaponPath + assembleWindId;

                ResourceManager.LoadAsset(strPath, delegate(VarStore args)
               {
                   var go = args[0] as GameObject;

                   if (go != null)
                   {
                       // The instantiated wing is attached to the model's Slot.Shoulders point
                       // only when the model exists; SetModelPosRenderQ then returns early if the
                       // model is gone.
                       m_wingObj = CacheObjects.Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;

                       if (m_newRole != null && m_wingObj != null)
                       {
                           var point = Slot.Shoulders;

                           AssemblerControl.AttachmentPointObj(point, m_newRole, m_wingObj);
                       }

                       SetModelPosRenderQ(mModelParent);
                   }
                   else
                   {
                       m_wingObj = null;
                   }

                   // The loaded asset handle is released whether or not a wing was created.
                   ResourceManager.UnloadAsset(args);
               });
            }
            else
            {
                if (m_newRole != null)
                {
                    CacheObjects.DestoryObject(m_newRole);
                    m_newRole = null;
                }

                if (m_wingObj != null)
                {
                    m_wingObj = null;
                }

                TimerManager.DestroyTimer(timeManStr);
            }
        }
    }

    void SetModelPosRenderQ(GameObject root)
    {
        // Called only from AssembleWing after a wing instance has been created and attached. It
        // later reads m_wingObj's parent, which is the point AttachmentPointObj gave it.
        if (m_newRole == null)
            return;

        Vector3 vec = Vector3.zero;

        vec.x = 0;
        vec.y = 0;
        // Default parent depth; SetPos overwrites it with the config's parentetZ when a placement
        // config exists.
        vec.z = -232;
        // 角色的显示位置

        mModelParent.transform.localPosition = vec;
        // The model is moved under root so that the spinning and placement apply to it.
        m_newRole.transform.parent = root.transform;

        UtilTools.ChangeShader(m_newRole);

        // Applies shader constant set 2 after the shader swap on the model.
        Instance.Get<LightShaderConst>().SetLightConst(2);

        var wingParenTransform = m_wingObj.transform.parent;

        ModelInfo modeInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
        // Both default to 0 when the current model has no info, which fails the WeaponHide
        // condition below.
        int roleSex = 0;
        int jobNumber = 0;
        if (modeInfo != null)
        {
            roleSex = modeInfo.iSex;
            jobNumber = modeInfo.iJob;
        }

        // The UIEffect layer and the UI render-queue offset make the 3D model draw among the UI
        // elements.
        UtilTools.SetLayer(m_newRole, LayerMask.NameToLayer("UIEffect"));
        UtilTools.SetModelEffectRenderQueneByUI(m_newRole, 5);

        // Position, rotation and scale for both model and wing come from per-job and per-sex
        // config, applied before the model is shown.
        SetPos(wingParenTransform, roleSex);

        GameObjectUtils.SetActive(m_newRole, true);

        // Only job 1 with sex 2 gets a WeaponHide component, and it is never added twice.
        if (jobNumber == 1 && roleSex == 2)
        {
            if (m_newRole.GetComponent<WeaponHide>() == null)
            {
                // 角色模型隐藏相应武器的挂载点
                m_newRole.AddComponent<WeaponHide>();
            }
        }

        if (mSpinWithMouse != null)
        {
            // Dragging now rotates the character at speed 1.
            mSpinWithMouse.target = m_newRole.transform;
            mSpinWithMouse.speed = 1;
        }
    }

    /// <summary>
    /// Replaces localPosition with (x, y, z); the rotation helper below uses Euler degrees and the
    /// scale helper sets all three axes as given.
    /// </summary>
    void SetObjLocalPos(Transform transf, float x, float y, float z)
    {
        Vector3 vec = Vector3.zero;
        vec.x = x;
        vec.y = y;
        vec.z = z;
        transf.localPosition = vec;
    }

    void SetObjLocalRotation(Transform transf, float x, float y, float z)
    {
        transf.localRotation = Quaternion.Euler(x, y, z);
    }

    void SetObjTransformLocalScale(Transform transf, float x, float y, float z)
    {
        Vector3 vec = Vector3.zero;
        vec.x = x;
        vec.y = y;
        vec.z = z;
        transf.localScale = vec;
    }

    /// <summary>
    /// Applies a ShouchongmodelDataVo. depthZ goes into MODEL_Z, the parent gets z = parentetZ, and
    /// the model gets position, Y rotation and uniform scale; the wing's parent gets the fabao
    /// values. X and Z rotations are reset to 0 for both.
    /// </summary>
    void SetModelPos(Transform fWingTrans, ShouchongmodelDataVo posInfo)
    {
        MODEL_Z = posInfo.depthZ;
        SetObjLocalPos(mModelParent.transform, 0, 0, posInfo.parentetZ);
        SetObjLocalPos(m_newRole.transform, posInfo.rolePosX, posInfo.rolePosY, posInfo.rolePosZ);
        SetObjLocalRotation(m_newRole.transform, 0, posInfo.roleRotateY, 0);
        SetObjTransformLocalScale(m_newRole.transform, posInfo.roleScale, posInfo.roleScale, posInfo.roleScale);

        SetObjLocalPos(fWingTrans, posInfo.fabaoPosX, posInfo.fabaoPosY, posInfo.fabaoPosZ);
        SetObjLocalRotation(fWingTrans, 0, posInfo.fabaoRotateY, 0);
        SetObjTransformLocalScale(fWingTrans, posInfo.fabaoScale, posInfo.fabaoScale, posInfo.fabaoScale);
    }

    void SetPos(Transform wingParenTransform, int roleSex)
    {
        // Placement is looked up by the stored job and the given sex; when nothing is found,
        // nothing is changed.
        var posInfo = ShopUIMain.GetShouchongData(tempForJobNo, roleSex);

        if (posInfo != null)
        {
            SetModelPos(wingParenTransform, posInfo);
        }
    }
    /// <summary>
    /// 记录变化回调处理
    /// </summary>
    void OnPlanChanged(RecordMode mode, Record<PlanPanelRecord.PlanPanelData> teamData, PlanPanelRecord.PlanPanelData item, int row)
    {
        if (this == null)
        {
            return;
        }
        // This is the record callback. A change for the featured pack copies its count into data1,
        // which the buy confirmation shows as the remaining count. If QueryMemByIdIsRed reports
        // the pack, the claim button is shown and bound; otherwise the buy button returns. Before
        // the first draw data1 is null, so changes go to the else branch.
        if (data1 != null && data1.Id == item.id)
        {
            data1.count = item.count;
            //两种情况：一种是完成却没领取，“领取” 就变成了红色 --->“购买” 灰色 ---> “领取” 红色
            if (itemRecord.QueryMemByIdIsRed(data1.Id))
            {
                if (sureBuy != null)
                {
                    sureBuy.gameObject.SetActive(false);
                }

                if (getAward != null)
                {
                    getAward.gameObject.SetActive(true);
                    UIEventListener.Get(getAward.gameObject).onClick = OnClickGetAward;
                }
            }
            else //一种是已领取 ：“ 已领取” 灰色
            {
                if (sureBuy != null)
                {
                    sureBuy.gameObject.SetActive(true);
                }

                if (getAward != null)
                {
                    getAward.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Other packs are searched from index 1 because index 0 is the featured pack. The
            // result sets isDone, which TipsPanel uses to show claim (true) or buy (false) the
            // next time it opens. An unclaimed result also hides an open TipsPanel.
            if (giftBagList.Count > 1)
            {
                for (int j = 1; j < giftBagList.Count; j++)
                {
                    if (giftBagList[j].Id == item.id)
                    {
                        giftBagList[j].count = item.count;
                        //礼包已领取
                        if (itemRecord.QueryMemByIdIsRed(giftBagList[j].Id))
                        {
                            giftBagList[j].isDone = true;
                            break;
                        }
                        else//礼包未领取，处于显示未领取状态
                        {
                            giftBagList[j].isDone = false;

                            if (tipsPanel != null)
                                tipsPanel.JustHide();

                            break;
                        }
                    }
                }
            }
        }
    }

    void OnClickGetAward(GameObject go)
    {
        // Sends a claim (sub-type 3) with the featured pack id and mSecondID; the outcome comes
        // back as a type-3 reply.
        if (data1 != null)
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, new object[] { 3, data1.Id, mSecondID });
    }

    /// <summary>
    /// 获取价格配置表
    /// </summary>
    private void GetPayRuleInfo()
    {
        // Both maps are rebuilt from pay-type-3 configs. A duplicate price or ID replaces the
        // earlier entry instead of throwing, as Add alone would.
        mVIPWelfareList.Clear();
        mVIPWelfareIdList.Clear();
        List<PaymentConfigData> mGameLevelFundMoney = PaymentManager.Platform.GetPaymentDataByPayType(3);
        foreach (PaymentConfigData data in mGameLevelFundMoney)
        {
            if (data.PayType == 3)
            {
                if (!mVIPWelfareList.ContainsKey(data.ShowPrice))
                {
                    mVIPWelfareList.Add(data.ShowPrice, data);
                }
                else
                {
                    mVIPWelfareList[data.ShowPrice] = data;
                }
                if (!mVIPWelfareIdList.ContainsKey(data.ID))
                {
                    mVIPWelfareIdList.Add(data.ID, data);
                }
                else
                {
                    mVIPWelfareIdList[data.ID] = data;
                }
            }
        }
    }

    void OnRegistCallBack(SysUtils.VarList args)
    {
        // Field 2 is the sub-type. Reading it moves index to 3, and each parser reads its fields
        // in fixed order from there.
        int index = 2;
        int type = 0;
        type = args.GetInt(index++);

        if (type == 0) //动态活动的请求
        {
            int activityType = args.GetInt(3);
            if (activityType == 6) //活动类型是6
                GetGiftBagData(args, index);
        }
        else if (type == 1) //单个动态活动状态详情
        {
            // For sub-type 1, field 6 is the activity type (6, this gift-pack activity); it follows
            // the game-activity type in field 5, which GetCountDownTime stores in mGameActiveType.
            int activeId = args.GetInt(6);
            if (activeId == 6)
                GetCountDownTime(args, index);
        }
        else if (type == 2) //获奖动态活动奖励信息
        {
            GetAward(args, index);
        }
        else if (type == 3) //领取动态活动奖励
        {
            // Claim reply: field 3 is the pack id and field 5 is the success flag. On success for
            // the featured pack the buy button returns and claim hides; for another pack its
            // isDone resets and TipsPanel hides. Both show tip text UI19027.
            int isSuccess = args.GetInt(5);                    //成功状态值
            if (isSuccess == 1)
            {
                int Id = args.GetInt(3);                       //成功后的礼包id
                if (Id == data1.Id)                           //如果是第一次的大额礼包
                {
                    if (sureBuy != null)
                        sureBuy.gameObject.SetActive(true);

                    if (getAward != null)
                        getAward.gameObject.SetActive(false);

                    SystemText.ShowMsgTips(TextManager.GetString("UI19027"), PromptType.Style.OK);
                }
                else
                {
                    if (giftBagList.Count > 1)
                    {
                        for (int j = 1; j < giftBagList.Count; j++)
                        {
                            if (Id == giftBagList[j].Id)
                            {
                                if (tipsPanel != null)
                                {
                                    giftBagList[j].isDone = false;
                                    tipsPanel.JustHide();
                                    SystemText.ShowMsgTips(TextManager.GetString("UI19027"), PromptType.Style.OK);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 动态活动查询数据
    /// </summary>
    void GetGiftBagData(SysUtils.VarList args, int index)
    {
        if (args == null)
            return;

        // A new list replaces the old one. The featured pack is whichever pack the server lists
        // first.
        if (giftBagList.Count > 0)
            giftBagList.Clear();

        // Skips field 3, the activity type already checked by the caller. The count is at field 4,
        // then four fields per pack: id, wide-string name, icon type mapped through GetActiveIcon,
        // and activity type. For example, count 2 puts the packs at fields 5–8 and 9–12.
        index++;
        count = args.GetInt(index++);
        if (count > 0)
        {
            for (int i = 0; i < count; ++i)
            {
                ActiviStateList actstate = new ActiviStateList();
                actstate.Id = args.GetInt(index++);
                actstate.Name = args.GetWideStr(index++);
                actstate.icon = PlanDataManager.GetActiveIcon((PlanDataManager.ActBaseType)args.GetInt(index++));
                actstate.ActiviType = args.GetInt(index++);
                giftBagList.Add(actstate);
            }
        }

        // Arms the draw countdown, then requests timing and rewards for every pack. With a count
        // of 0, len becomes 0 but no request is sent, so nothing is drawn.
        len = giftBagList.Count;
        if (giftBagList.Count > 0)
        {
            for (int i = 0; i < giftBagList.Count; i++)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, new object[] { 1, giftBagList[i].Id });
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, new object[] { 2, giftBagList[i].Id });
            }
        }
    }

    /// <summary>
    /// 获取礼包倒计时信息
    /// </summary>
    void GetCountDownTime(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        ActiviStateInfo actcessTimes = new ActiviStateInfo();
        // The id is at field 3, then base type at 4 and game-activity type at 5. Field 6 is
        // skipped, then come the auto flag, status, name, counter, five start fields, and the end
        // year, month, day, hour and minute at fields 16–20.
        actcessTimes.Id = args.GetInt(index++);
        actcessTimes.activeType = (PlanDataManager.ActBaseType)args.GetInt(index++);
        mGameActiveType = args.GetInt(index++);
        actcessTimes.Type = mGameActiveType;
        index += 1;
        actcessTimes.IsAuto = args.GetInt(index++);
        actcessTimes.Status = args.GetInt(index++);
        actcessTimes.Name = args.GetString(index++);
        actcessTimes.Counter = args.GetString(index++);

        actcessTimes.StartYear = args.GetInt(index++);
        actcessTimes.StarMonth = args.GetInt(index++);
        actcessTimes.StartDay = args.GetInt(index++);
        actcessTimes.StarHour = args.GetInt(index++);
        actcessTimes.StarMins = args.GetInt(index++);

        actcessTimes.EndYear = args.GetInt(index++);
        actcessTimes.EndMonth = args.GetInt(index++);
        actcessTimes.EndDay = args.GetInt(index++);
        actcessTimes.EndHour = args.GetInt(index++);
        actcessTimes.EndMins = args.GetInt(index++);

        // A repeated timing reply for the same pack replaces the earlier one.
        if (timeDic.ContainsKey(actcessTimes.Id))
        {
            timeDic[actcessTimes.Id] = actcessTimes;
        }
        else//没有该key
        {
            timeDic.Add(actcessTimes.Id, actcessTimes);
        }

        // Each type-1 reply lowers len by one, so the left and right sides are drawn only after
        // the last pack's timing has arrived. Type-2 reward replies are not counted; one that
        // arrives after the last timing reply redraws both sides from GetAward.
        len--;
        if (len == 0)
        {
            OnShowLeftGiftBagInfo();
            GetRightGiftBagInfo();
        }
    }

    /// <summary>
    /// 获取对应礼包的字符串
    /// </summary>
    void GetAward(SysUtils.VarList args, int index)
    {
        if (args == null)
            return;
        // The dictionary key is the pack id at field 3, not award.Id. After it come the claim
        // identifier (4), reward id (5), name (6), original price LockNum (7), LockTotal (8), item
        // string (9) and payment config id (10).
        int Id = args.GetInt(index++);
        ActiviRewardInfo award = new ActiviRewardInfo();
        mSecondID = args.GetInt(index++);//作为领取第二个参数标识
        award.Id = args.GetInt(index++);
        award.Name = args.GetString(index++);
        award.LockNum = args.GetInt(index++);
        award.LockTotal = args.GetInt(index++);
        award.ItemId = args.GetString(index++);
        award.ValueId = args.GetString(index++);
        if (mActiviRewardDic.ContainsKey(Id))
            mActiviRewardDic[Id] = award;
        else
            mActiviRewardDic.Add(Id, award);

        // A reward reply arriving after the last timing reply redraws both sides.
        if (len == 0 && giftBagList.Count > 0)
        {
            OnShowLeftGiftBagInfo();
            GetRightGiftBagInfo();
        }
    }

    /// <summary>
    /// Draws the featured pack from index 0. If its reward entry is still missing, data3 stays null
    /// and nothing is drawn; GetAward calls this again once the reward arrives.
    /// </summary>
    private void OnShowLeftGiftBagInfo()
    {
        //添加第一个礼包
        if (giftBagList[0] == null)
        {
            return;
        }

        // Cleared before refilling so that a redraw does not duplicate reward cells.
        leftAwardDataList.Clear();

        if (giftBagList.Count > 0)
        {
            // Index 0 always becomes the featured left-hand pack; its timing entry must already be
            // in timeDic, and without a reward entry the left side waits for the reward reply.
            data1 = giftBagList[0];
            data2 = timeDic[giftBagList[0].Id];
            mActiviRewardDic.TryGetValue(giftBagList[0].Id, out data3);
        }

        if (planRecord != null)
        {
            // Asks the plan record to query its data, whose changes reach OnPlanChanged.
            planRecord.QueryData();
        }

        if (data1 != null && data2 != null && data3 != null)
        {
            if (nameLeft != null)
                nameLeft.text = data1.Name;

            if (discountLabel != null)
            {
                // The discount is ShowPrice divided by the original price, times 10, rounded. For
                // example, ShowPrice "30" with LockNum 100 gives 3, and "68" with 128 gives 5.31,
                // which rounds to 5.
                PaymentConfigData paydata = PaymentManager.Platform.GetPaymentDataById(data3.ValueId);
                if (paydata != null)
                {
                    float itemvalue = UtilTools.FloatParse(paydata.ShowPrice);

                    float origvalue = data3.LockNum;

                    int itemvalue_10 = Mathf.RoundToInt((itemvalue / origvalue) * 10);

                    discountLabel.WriteConstomNumText(itemvalue_10.ToString(), "lv", string.Empty);
                }
            }

            int count_down = CalculateCountDown(data2);

            if (count_down > 0)
            {
                // The timer runs for the remaining minutes times SECOND_FOR_1_MIN, and
                // ActiveCountDwonPrompt updates the label on each tick. An expired or current end
                // time shows zero and destroys the timer.
                TimerManager.AddTimerCount("LimitGiftBagCountDown", count_down * GameDefine.Number.SECOND_FOR_1_MIN, ActiveCountDwonPrompt, new object[] { data2 });
            }
            else
            {
                if (countDownTime != null)
                {
                    countDownTime.text = GameDefine.ConvertCountDownToMinute(0);

                    TimerManager.DestroyTimer("LimitGiftBagCountDown");
                }
            }

            string itemStr = data3.ItemId;

            if (!string.IsNullOrEmpty(itemStr))
            {
                // Splitting on both separators flattens pairs. "A:1,B:2" becomes
                // ["A","1","B","2"], giving 4 / 2 = 2 items, and an odd trailing token is dropped
                // by the integer division.
                string[] strs = itemStr.Split(new char[2] { ':', ',' });

                if (strs.Length > 0)
                {
                    for (int i = 0; i < strs.Length / 2; ++i)  //除以2是因为id与数值成对出现
                    {
                        FristRechageItem item = new FristRechageItem();

                        item.Id = strs[i * 2];  //偶数是id

                        ItemInfo itemInfo = UtilsProp.GetItemInfo(item.Id);

                        if (itemInfo != null)
                        {
                            item.itemId = item.Id;

                            // For ids containing "Equip" the second number is the quality. Other
                            // items take it as the stack count and get their quality from the
                            // item's color level.
                            if (item.Id.Contains("Equip"))
                            {
                                item.quality = UtilTools.IntParse(strs[i * 2 + 1], -1);  //奇数是品质
                            }
                            else
                            {
                                item.stackNumber = UtilTools.IntParse(strs[i * 2 + 1], -1);  //奇数是数量
                                item.quality = itemInfo.iColorLevel;
                            }

                            item.iconPath = UtilsProp.GetItemIconPath(itemInfo);
                        }

                        // The item is added even when no item info is found, in which case it
                        // carries only its id.
                        leftAwardDataList.Add(item);
                    }

                    OnUpdateLeftAwardUIGrid();
                }
            }

            if (moneyOld != null)
            {
                // LockNum is the crossed-out old price, and the payment config's ShowPrice is the
                // price paid.
                moneyOld.text = data3.LockNum.ToString();
            }

            if (moneyNew != null)
            {
                PaymentConfigData paydata = PaymentManager.Platform.GetPaymentDataById(data3.ValueId);
                if (paydata != null)
                    moneyNew.text = paydata.ShowPrice;
            }
        }
    }

    /// <summary>
    /// 倒计时提示
    /// </summary>
    private void ActiveCountDwonPrompt(int count, params object[] args)
    {
        // Timer tick for the featured countdown. count is the remaining value from TimerManager,
        // formatted by ConvertCountDownToMinute, and args[0] is the timing object passed when the
        // timer was added.
        if (args == null)
        {
            return;
        }

        ActiviStateInfo activestateinfo = args[0] as ActiviStateInfo;

        if (activestateinfo == null)
        {
            return;
        }

        if (countDownTime != null)
        {
            countDownTime.text = GameDefine.ConvertCountDownToMinute(count);
        }
    }

    private int CalculateCountDown(ActiviStateInfo info)
    {
        // Returns whole minutes from local time to the end time, truncated toward zero. For
        // example, an end of 12:00 at 10:30:30 gives 89.5, returned as 89; a past end gives 0 or a
        // negative value.
        DateTime current = GameDefine.GetLocalDataTime();

        DateTime end = new DateTime(info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins, 0);

        long srvCurrentTime = end.Ticks - current.Ticks;

        TimeSpan span = new TimeSpan(srvCurrentTime);

        return (int)span.TotalMinutes;
    }
    #region 左侧奖励

    private void OnUpdateLeftAwardUIGrid()
    {
        // Old cells are cleared first; an empty list leaves the grid empty.
        leftUIGrid.ClearCustomGrid();

        if (leftAwardDataList.Count > 0)
        {
            leftUIGrid.AddCustomDataList(leftAwardDataList);
            leftUIGrid.UpdateCustomView();
        }
    }

    private void UpdateLeftUIGridItem(UIGridItem item)
    {
        // Cells with no data or no scripts are skipped. mScripts[0] is expected to be the name
        // label.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        FristRechageItem info = item.oData as FristRechageItem;

        if (info != null)
        {
            Transform slot = item.transform.FindChild("GameSlot");

            if (slot != null)
            {
                // The slot is drawn from the FristRechageItem's id, quality, stack count and icon
                // path.
                ItemObjectShow.SingleItemShow(info, slot, 0, null, false);
            }

            UILabel nameLabel = item.mScripts[0] as UILabel;

            if (nameLabel != null)
            {
                nameLabel.text = TextManager.GetNameString(info.itemId);
            }
        }
    }

    private void ClickRechageItem(int iSelectIndex, bool active, bool select)
    {
        // Reacts only to an active, selected event, so a deselect does not open a tip.
        if (!active || !select)
        {
            return;
        }

        FristRechageItem slot = leftUIGrid.GetSelected() as FristRechageItem;

        if (slot != null)
        {
            // The tip data is built from the item id and quality, so equipment shows at the
            // quality given in the reward string.
            PackItemInfo packInfo = Instance.Get<ShowTip>().GetItemInfo(slot.Id, slot.quality);

            if (packInfo != null)
            {
                AwardPanel.ClickItem(packInfo);
            }
        }
    }
    #endregion

    /// <summary>
    /// 获取礼包右侧信息
    /// </summary>
    void GetRightGiftBagInfo()
    {
        // Builds one row per non-featured pack in server order. A pack without a reward entry is
        // skipped until a later reward reply redraws, and its timing must already be in timeDic.
        // timesDic carries just this pack's timing into TipsPanel.
        rightAwardDataList.Clear();

        if (giftBagList.Count > 1)
        {
            for (int i = 1; i < giftBagList.Count; i++)
            {
                GiftBagInfo info = new GiftBagInfo();
                info.Id = giftBagList[i].Id;
                info.name = giftBagList[i].Name;
                if (!mActiviRewardDic.ContainsKey(giftBagList[i].Id))
                    continue;
                PaymentConfigData paydata = PaymentManager.Platform.GetPaymentDataById(mActiviRewardDic[giftBagList[i].Id].ValueId);
                info.priceOld = mActiviRewardDic[giftBagList[i].Id].LockNum;
                info.priceNew = UtilTools.IntParse(paydata.ShowPrice);
                info.awardItemStr = mActiviRewardDic[giftBagList[i].Id].ItemId;
                info.timesDic.Add(giftBagList[i].Id, timeDic[giftBagList[i].Id]);
                rightAwardDataList.Add(info);
            }

            // Refreshed only when there are two or more packs; with only the featured pack the
            // right grid is left as it was.
            OnUpdateRightAwardUIGrid();
        }
    }
    private void OnUpdateRightAwardUIGrid()
    {
        // Old rows are cleared before the new list is added.
        rightUIGrid.ClearCustomGrid();
        if (rightAwardDataList.Count > 0)
        {
            rightUIGrid.AddCustomDataList(rightAwardDataList);
            rightUIGrid.UpdateCustomView();
        }
    }

    private void UpdateRightUIGridItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        // Row widgets are found by child name under each row on every refresh.
        UILabel nameLabel = IView.GetChild<UILabel>("name", item.gameObject);
        UILabel priceOld = IView.GetChild<UILabel>("money1", item.gameObject);
        UILabel pricenew = IView.GetChild<UILabel>("money2", item.gameObject);
        UILabel countTimes = IView.GetChild<UILabel>("Time", item.gameObject);
        UIButton btn = IView.GetChild<UIButton>("Btn", item.gameObject);

        GiftBagInfo info = item.oData as GiftBagInfo;
        if (info != null)
        {
            if (nameLabel != null)
            {
                nameLabel.text = info.name;
            }
            if (priceOld != null)
            {
                priceOld.text = info.priceOld.ToString();
            }
            if (pricenew != null)
            {
                pricenew.text = info.priceNew.ToString();
            }
            if (countTimes != null)
            {
                // Each row gets its own timer keyed by the pack id string. The row's label is
                // passed along so the callback updates that row only; an expired pack shows zero
                // and has its timer destroyed.
                int count_down = CalculateCountDown(timeDic[info.Id]);
                if (count_down > 0)
                {
                    TimerManager.AddTimerCount(info.Id.ToString(), count_down * GameDefine.Number.SECOND_FOR_1_MIN, ActiveCountDwon, new object[] { timeDic[info.Id], countTimes });
                }
                else if (countTimes != null)
                {
                    countTimes.text = GameDefine.ConvertCountDownToMinute(0);

                    TimerManager.DestroyTimer(info.Id.ToString());
                }
            }
            if (btn != null)
            {
                // Assignment replaces any handler left from an earlier refresh of the same row
                // object.
                UIEventListener.Get(btn.gameObject).onClick = SelectedBtn;
            }
        }
    }
    //剩余时间回调
    private void ActiveCountDwon(int count, params object[] args)
    {
        // Tick for a right-hand row: args[0] is the pack's timing and args[1] is the row's
        // countdown label.
        if (args == null)
            return;

        ActiviStateInfo actstateinfo = args[0] as ActiviStateInfo;

        if (actstateinfo != null)
        {
            UILabel countD = args[1] as UILabel;

            if (countD != null)
            {
                countD.text = GameDefine.ConvertCountDownToMinute(count);
            }
        }
    }

    private void SelectedBtn(GameObject go)
    {
        // The row is found by walking up from the clicked button, and its data identifies the
        // pack.
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);

        if (item == null)
        {
            return;
        }

        GiftBagInfo info = item.oData as GiftBagInfo;

        if (info != null && tipsPanel != null)
        {
            // Shown before it is filled. The match is searched from index 1, and rows exist only
            // for packs that had a reward entry when the list was built.
            tipsPanel.ShowTipsPanel();

            if (giftBagList.Count > 1)
            {
                for (int i = 1; i < giftBagList.Count; i++)
                {
                    if (info.Id == giftBagList[i].Id)
                    {
                        PaymentConfigData paydata = PaymentManager.Platform.GetPaymentDataById(mActiviRewardDic[info.Id].ValueId);
                        // Passes the pack's isDone, so the panel shows buy or claim, plus the
                        // shared BuyPanel and this TipsPanel, so a purchase can hide both.
                        tipsPanel.GetData(info.awardItemStr, info.priceOld, info.priceNew, info.Id, info.timesDic, giftBagList[i].isDone, giftBagList[i], buyPanel, tipsPanel, paydata);
                        break;
                    }
                }
            }
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Close destroys the view only if it is still registered as open.
        if (sender == closeBtn.gameObject)
        {
            if (GUIManager.HasView<LimitGiftBagPanel>())
            {
                GUIManager.DestroyView<LimitGiftBagPanel>();
            }
        }
        else if (sender == sureBuy.gameObject)
        {
            // The buy button opens the confirmation for the featured pack only once its reward
            // info exists; data1.count is shown as the remaining count.
            if (buyPanel != null && data1 != null && mActiviRewardDic.ContainsKey(data1.Id))
            {
                PaymentConfigData paydata = PaymentManager.Platform.GetPaymentDataById(mActiviRewardDic[data1.Id].ValueId);

                buyPanel.ShowBuyPanel();

                buyPanel.GetInfo(data1.Name, tipsPanel, data1.Id, data1.count, paydata);
            }
        }
    }

    public override void OnHide()
    {
        // Removes the record callback and the channel-205 handlers, including those of
        // ServerCustom and ShopRightMain on the same channel.
        itemRecord.UnRegistCallback(OnPlanChanged);
        CustomSystem.UnRegistCustomCallback(205, OnRegistCallBack);
        CustomSystem.UnRegistCustomCallback(205, ServerCustom.OnRegistCallBack);
        CustomSystem.UnRegistCustomCallback(205, ShopRightMain.OnRegistCallBack);
        base.OnHide();
    }

    public override void OnDestroy()
    {
        closeBtn = null;
        nameLeft = null;
        discountLabel = null;
        countDownTime = null;
        leftUIGrid = null;
        rightUIGrid = null;
        sureBuy = null;
        moneyOld = null;
        moneyNew = null;
        // Set before the caches are cleared, so pending model and wing callbacks see it and tear
        // down instead of assembling.
        isDestory = true;

        if (giftBagList.Count > 0)
            giftBagList.Clear();

        mVIPWelfareList.Clear();
        mVIPWelfareIdList.Clear();
        base.OnDestroy();
    }

    /// <summary>
    /// One right-hand row. Prices and id default to -1 and strings to empty until
    /// GetRightGiftBagInfo fills them.
    /// </summary>
    public class GiftBagInfo
    {
        public int Id = -1;
        public string name = string.Empty;
        public int priceOld = -1;
        public int priceNew = -1;
        public string awardItemStr = string.Empty;

        /// <summary>
        /// Holds a single entry, this pack's timing, keyed by its id, because TipsPanel looks it up
        /// by id.
        /// </summary>
        public Dictionary<int, ActiviStateInfo> timesDic = new Dictionary<int, ActiviStateInfo>();
    }

    /// <summary>
    /// 动态活动的信息结构
    /// </summary>
    public class ActiviStateList
    {
        public int Id;
        public string Name;
        public int IsRed;
        public string icon;
        public int ActiviType;
        /// <summary>
        /// When true, TipsPanel shows the claim button instead of buy; OnPlanChanged and claim
        /// replies set it.
        /// </summary>
        public bool isDone;
        /// <summary>
        /// Stays -1 until a record change arrives for this pack; BuyPanel shows it as the remaining
        /// count.
        /// </summary>
        public int count = -1;
    }
    #region 子模块
    /// <summary>
    /// 购买弹出二次确认面板
    /// </summary>
    class BuyPanel
    {
        /// <summary>
        /// Root of the confirmation popup. When the constructor gets null, the root stays null and
        /// showing or hiding does nothing.
        /// </summary>
        private GameObject rootPrefab;
        private UILabel desc;
        private UILabel times;
        private UIButton buyBtn;
        private UIButton cancelBtn;
        private int activityID = -1;
        private TipsPanel tempTips;
        private PaymentConfigData payMentData;

        public BuyPanel(GameObject trans)
        {
            if (trans == null)
            {
                return;
            }

            rootPrefab = trans;

            InitComponent();
        }

        private void InitComponent()
        {
            if (rootPrefab == null)
            {
                return;
            }
            desc = IView.GetChild<UILabel>("Desc", rootPrefab);
            times = IView.GetChild<UILabel>("times", rootPrefab);
            buyBtn = IView.GetChild<UIButton>("SureBtn", rootPrefab);
            cancelBtn = IView.GetChild<UIButton>("CancelBtn", rootPrefab);
        }

        public void ShowBuyPanel()
        {
            if (rootPrefab != null)
            {
                rootPrefab.SetActive(true);
            }
        }

        public void JustHideBuyPanel()
        {
            if (rootPrefab != null)
            {
                rootPrefab.SetActive(false);
            }
        }

        public void GetInfo(string name, TipsPanel tipsObj, int id, int remainCount, PaymentConfigData payMentData)
        {
            // Stores the payment config and pack id for OnClickSureBtn. The description is
            // formatted from "ui_qianggou_1" with the name, and the count line from "UI110068".
            this.payMentData = payMentData;
            activityID = id;
            tempTips = tipsObj;

            if (desc != null)
            {
                desc.text = string.Format(TextManager.GetUIString("ui_qianggou_1"), name);
            }

            if (times != null)
            {
                times.text = string.Format(TextManager.GetUIString("UI110068"), remainCount);
            }

            if (buyBtn != null)
            {
                // Assignment replaces earlier handlers, so each confirmation acts on the most
                // recent GetInfo data.
                UIEventListener.Get(buyBtn.gameObject).onClick = OnClickSureBtn;
            }

            if (cancelBtn != null)
            {
                UIEventListener.Get(cancelBtn.gameObject).onClick = OnClickCancelBtn;
            }
        }

        void OnClickSureBtn(GameObject go)
        {
            // Starts a gift payment with the pack id, the product id, config ID and name from the
            // payment config, and quantity 1; the popup and the detail panel are then hidden.
            PaymentManager.Platform.PayActivity(PaySubType.CS_MSG_PAY_GIFT, activityID, payMentData.ProductID, payMentData.ID, payMentData.Name, 1);

            JustHideBuyPanel();

            if (tempTips != null)
            {
                tempTips.JustHide();
            }
        }

        void OnClickCancelBtn(GameObject go)
        {
            // Cancel just hides both panels and sends nothing.
            JustHideBuyPanel();

            if (tempTips != null)
            {
                tempTips.JustHide();
            }
        }
    }

    /// <summary>
    /// 详情预览界面
    /// </summary>
    class TipsPanel
    {
        /// <summary>
        /// Root of the detail panel; when it is null, showing and hiding do nothing.
        /// </summary>
        private GameObject m_prefab;

        private UILabel countDownTime;
        private UIGrid awardUIGrid;
        public UIButton sureBuy;
        public UIButton getAwardBtn;
        private UILabel moneyOld;
        private UILabel moneyNew;

        private int activityID = -1;
        private UIButton closeBtn;
        private ActiviStateList info;
        private List<object> dataList = new List<object>();//奖励物品列表
        private BuyPanel buyPanel;
        /// <summary>
        /// Set by GetData to the same instance the outer class owns, so it can be handed to
        /// BuyPanel for hiding after a purchase.
        /// </summary>
        private TipsPanel tipsPanel;

        private PaymentConfigData payMentData;

        public TipsPanel(GameObject trans)
        {
            if (trans == null)
            {
                return;
            }
            m_prefab = trans;

            InitComponent();
        }

        private void InitComponent()
        {
            if (m_prefab == null)
            {
                return;
            }

            closeBtn = IView.GetChild<UIButton>("closeBtn", m_prefab);
            if (closeBtn != null)
            {
                UIEventListener.Get(closeBtn.gameObject).onClick = OnClickCloseBtn;
            }

            countDownTime = IView.GetChild<UILabel>("Time", m_prefab);

            awardUIGrid = IView.GetChild<UIGrid>("ScrollView/Grid", m_prefab);

            if (awardUIGrid != null)
            {
                awardUIGrid.enabled = true;
                awardUIGrid.BindCustomCallBack(UpdateUIGridData);
                awardUIGrid.SelectItem = ClickSubItem; //装备能查看具体装备的属性
                awardUIGrid.StartCustom();
            }

            sureBuy = IView.GetChild<UIButton>("Btn", m_prefab);

            getAwardBtn = IView.GetChild<UIButton>("Btn2", m_prefab);

            moneyOld = IView.GetChild<UILabel>("Btn/money1", m_prefab);

            moneyNew = IView.GetChild<UILabel>("Btn/money2", m_prefab);
        }

        private void OnClickCloseBtn(GameObject go)
        {
            JustHide();
        }

        public void ShowTipsPanel()
        {
            if (m_prefab != null)
            {
                m_prefab.SetActive(true);
            }
        }

        public void JustHide()
        {
            if (m_prefab != null)
            {
                m_prefab.SetActive(false);
            }
        }

        public void GetData(string str, int priceOld, int priceNew, int id, Dictionary<int, ActiviStateInfo> timesDic, bool isDone, ActiviStateList data, BuyPanel tmpBuyPanel, TipsPanel tmpTipsPanel, PaymentConfigData payMentData)
        {
            // Each call replaces the previous pack's rewards, id and payment data. The button
            // state comes first, then the countdown, the prices and the reward list.
            dataList.Clear();
            this.payMentData = payMentData;
            activityID = id;
            info = data;
            tipsPanel = tmpTipsPanel;
            buyPanel = tmpBuyPanel;

            BtnState(isDone);
            //时间
            if (countDownTime != null)
            {
                // timesDic must contain this id. A single timer key "TipsPanel" is used whichever
                // pack is shown.
                int count_down = OnCalculateCountDown(timesDic[id]);
                if (count_down > 0)
                {
                    TimerManager.AddTimerCount("TipsPanel", count_down * GameDefine.Number.SECOND_FOR_1_MIN, ActivesCountDwon, new object[] { timesDic[id] });
                }
                else if (countDownTime != null)
                {
                    countDownTime.text = GameDefine.ConvertCountDownToMinute(0);

                    TimerManager.DestroyTimer("TipsPanel");
                }
            }
            //价格
            if (moneyOld != null)
            {
                moneyOld.text = priceOld.ToString();
            }

            if (moneyNew != null)
            {
                moneyNew.text = priceNew.ToString();
            }
            //详情界面             
            if (!string.IsNullOrEmpty(str))
            {
                // Same pair format as the featured rewards: "A:1,B:2" gives two items, and
                // equipment takes the number as its quality.
                string[] strs = str.Split(new char[2] { ':', ',' });

                if (strs.Length > 0)
                {
                    for (int i = 0; i < strs.Length / 2; ++i)  //除以2是因为id与数值成对出现
                    {
                        FristRechageItem item = new FristRechageItem();

                        item.Id = strs[i * 2];  //偶数是id

                        ItemInfo itemInfo = UtilsProp.GetItemInfo(item.Id);

                        if (itemInfo != null)
                        {
                            item.itemId = item.Id;

                            if (item.Id.Contains("Equip"))
                            {
                                item.quality = UtilTools.IntParse(strs[i * 2 + 1], -1);  //奇数是品质
                            }
                            else
                            {
                                item.stackNumber = UtilTools.IntParse(strs[i * 2 + 1], -1);  //奇数是数量
                                item.quality = itemInfo.iColorLevel;
                            }

                            item.iconPath = UtilsProp.GetItemIconPath(itemInfo);
                        }

                        dataList.Add(item);
                    }

                    OnUpdateAwardUIGrid();
                }
            }
        }

        private void ActivesCountDwon(int count, params object[] args)
        {
            if (args == null)
            {
                return;
            }

            ActiviStateInfo info = args[0] as ActiviStateInfo;

            if (info != null)
            {
                if (countDownTime != null)
                {
                    countDownTime.text = GameDefine.ConvertCountDownToMinute(count);
                }
            }
        }

        private int OnCalculateCountDown(ActiviStateInfo info)
        {
            // Same minute calculation as CalculateCountDown, truncated toward zero.
            DateTime current = GameDefine.GetLocalDataTime();

            DateTime end = new DateTime(info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins, 0);

            long srvCurrentTime = end.Ticks - current.Ticks;

            TimeSpan span = new TimeSpan(srvCurrentTime);

            return (int)span.TotalMinutes;
        }

        private void BtnState(bool isDone)
        {
            // false shows buy bound to OnClickSureBtn; true shows claim bound to OnClickGetAward.
            // Nothing changes unless both buttons were found.
            if (!isDone)
            {
                if (sureBuy != null && getAwardBtn != null)
                {
                    sureBuy.gameObject.SetActive(true);
                    getAwardBtn.gameObject.SetActive(false);
                    UIEventListener.Get(sureBuy.gameObject).onClick = OnClickSureBtn;
                }
            }
            else
            {
                if (getAwardBtn != null && sureBuy != null)
                {
                    sureBuy.gameObject.SetActive(false);
                    getAwardBtn.gameObject.SetActive(true);
                    UIEventListener.Get(getAwardBtn.gameObject).onClick = OnClickGetAward;
                }
            }
        }

        private void OnUpdateAwardUIGrid()
        {
            // Old reward cells are cleared before the new list is added.
            awardUIGrid.ClearCustomData();
            if (dataList.Count > 0)
            {
                awardUIGrid.AddCustomDataList(dataList);
                awardUIGrid.UpdateCustomView();
            }
        }

        void OnClickSureBtn(GameObject go)
        {
            // Opens the confirmation with this pack's name, id, count and payment config, then
            // hides this panel; the confirmation's own buttons later hide it again.
            if (buyPanel != null)
            {
                buyPanel.ShowBuyPanel();

                if (info != null && tipsPanel != null)
                {
                    buyPanel.GetInfo(info.Name, tipsPanel, activityID, info.count, payMentData);
                }

                JustHide();
            }
        }

        void OnClickGetAward(GameObject go)
        {
            // Claims this pack with sub-type 3 and a fixed 1 as the third field; the featured
            // claim sends mSecondID there instead.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, new object[] { 3, activityID, 1 });
        }
        #region ui显示
        private void UpdateUIGridData(UIGridItem item)
        {
            // Cells with no data or no scripts are skipped, and mScripts[0] is expected to be the
            // name label.
            if (item == null || item.mScripts == null || item.oData == null)
            {
                return;
            }
            FristRechageItem info = item.oData as FristRechageItem;

            if (info != null)
            {
                Transform slot = item.transform.FindChild("GameSlot");

                if (slot != null)
                {
                    ItemObjectShow.SingleItemShow(info, slot, 0, null, false);
                }

                UILabel nameLabel = item.mScripts[0] as UILabel;

                if (nameLabel != null)
                {
                    nameLabel.text = TextManager.GetNameString(info.itemId);
                }
            }
        }

        private void ClickSubItem(int iSelectIndex, bool active, bool select)
        {
            // Only an active, selected event opens the item tip.
            if (!active || !select)
            {
                return;
            }

            FristRechageItem slot = awardUIGrid.GetSelected() as FristRechageItem;

            if (slot != null)
            {
                PackItemInfo packInfo = Instance.Get<ShowTip>().GetItemInfo(slot.Id, slot.quality);

                if (packInfo != null)
                {
                    AwardPanel.ClickItem(packInfo);
                }
            }
        }
        #endregion

        public void OnDestroyGameObj()
        {
            // Drops widget references; with m_prefab null, ShowTipsPanel and JustHide no longer
            // change anything.
            m_prefab = null;
            countDownTime = null;
            awardUIGrid = null;
            sureBuy = null;
            moneyOld = null;
            moneyNew = null;
        }
    }
    #endregion
}

/*
 * Runs a full-screen panel for a limited-time pet event. The player picks how many pets to
 * challenge for, pays in ingots, and views the featured pet's model and skills. OnShow registers a
 * server reply handler and sends a base query. The reply sets the pet id, the free-try cooldown,
 * the guaranteed count and the free flag, then fills the pet info, the labels and the countdown
 * driven by a one-tick repeating timer. The challenge button prices the chosen count and then
 * confirms, sends to the shop, or sends the open request. The pet model loads asynchronously and
 * then starts a timed idle animation loop.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SysUtils;

public class PetJunglePanel : IView 
{
    /// <summary>
    /// Sub-message codes sent under CLIENT_CUSTOMMSG_LIMIT_PET. A reply carries its code at index
    /// 2, and OnTimeRequest handles only QUERY_BASE. SendChallenge sends OPEN.
    /// </summary>
    public enum LimitTimePetMsg
    {
        LIMIT_PET_SUBMSG_CAN_START = 1,
        LIMIT_PET_SUBMSG_QUERY_BASE = 2,
        LIMIT_PET_SUBMSG_OPEN = 3
    }

    private UITexture mShuiMoDiCeil = null;
    private UITexture mShuiMoDiFloor = null;
    private UITexture mLimitBack = null;
    private GameObject mBtnClose = null;
    private UILabel mGoldNums = null;
    private UILabel mFreeCdTimeLabel = null;
    private UIButton mMinusPetNum = null;
    private UIButton mPlusPetNum = null;
    private UILabel mChallengePetNum = null;
    private UIButton mChallengeBtn = null;
    private UILabel mTicketNum = null;
    private UISprite mBlackBG = null;
    private UILabel lbMustGetPet = null;

    private GameObject LimitDesRtn = null;

    //下面是宠物信息部分
    private UIGrid SkillsGrid = null;

    private UITexture ModelTexture = null;
    private UILabel PetName = null;

    private GameObject SingleSkillObj = null;
    private UILabel SingleLableDes = null;
    private UISprite PetType = null;
    private GameObject model = null;
    private GameObject mDes = null;
    public OnModelLoadedFinish onModelLoaded = null;

    /// <summary>
    /// Index of the skill whose detail popup is open, or -1 when none is open. SkillInfo also uses
    /// it to shift the popup 55 units to the right per index.
    /// </summary>
    private int OldSelect = -1;
    /// <summary>
    /// Base local position of the skill popup. For example, skill index 2 gives x = 262 + 2 * 55 =
    /// 372.
    /// </summary>
    private Vector3 StartPos = new Vector3(262,-173,0);
    private GameObject modelParent;
    private UISprite sp_LeftArrow;
    private UISprite sp_RightArrow;
    /// <summary>
    /// Timer name for the repeating idle animation that OnActionReadyPlay starts. Its interval is
    /// idleInterval, in the units TimerManager uses.
    /// </summary>
    private string PetIdleTimer = "PetIdleTimer";
    private int idleInterval = 10;

    private GameObject RuleColseBtn = null;
    /// <summary>
    /// Seconds left until the next free try, as sent by the server. Each CDUpdate call lowers it by
    /// one while no free try is available.
    /// </summary>
    private long mFreeCDTime = 0;
    /// <summary>
    /// Bounds for mChallengeNum, read from config in OnStart. They stay 0 if any of the three
    /// config values is missing.
    /// </summary>
    private int mMinPetNum = 0;
    private int mMaxPetNum = 0;
    /// <summary>
    /// Ingot price of one pet. The total is mPerPetCost * mChallengeNum.
    /// </summary>
    private int mPerPetCost = 0;
    private int mChallengeNum = 0; 
    /// <summary>
    /// Copied from the free flag in each query reply. It changes both the challenge price and the
    /// cooldown label.
    /// </summary>
    private bool isFree = false; 
    /// <summary>
    /// Set on each challenge click. ShowTipsForMoney and the confirm text in ClickBuyBtn read it
    /// afterwards.
    /// </summary>
    private long mNeedMoney = 0; 
    /// <summary>
    /// Empty until the first query reply arrives. SetPetInfo does nothing while it is empty.
    /// </summary>
    private string PetID = string.Empty;
    private PetBaseInfo petinfovo;

    public  delegate void OnModelLoadedFinish();
    public PetJunglePanel()
        : base("PetJunglePanel")
    {
        // These base-view flags make the panel hide the main view and cover a 1280x720 masked full
        // screen.
        isHideMainView = true;
        bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 1280f;
        size.y = 720f;
        maskSize = size;
        bFullScreenView = true;
    }

    public override void OnStart()
    {
        // Finds child widgets by hierarchy path. A renamed node in the prefab would leave the
        // matching field null.
        mBtnClose = GetChild("CloseButton");
        mBlackBG = GetChild<UISprite>("BlackBG");
        mBlackBG.gameObject.SetActive(false);
        mGoldNums = GetChild<UILabel>("Gold/Number");
        mFreeCdTimeLabel = GetChild<UILabel>("Main/MainPart/FreeCDLabel");
        mMinusPetNum = GetChild<UIButton>("Main/MainPart/PetNumber/Minus");
        mPlusPetNum = GetChild<UIButton>("Main/MainPart/PetNumber/Plus");
        mChallengePetNum = GetChild<UILabel>("Main/MainPart/PetNumber/Num/PetNum");
        mChallengeBtn = GetChild<UIButton>("Main/MainPart/ChallengeBtn");
        mTicketNum = GetChild<UILabel>("Main/MainPart/ChallengeBtn/TicketLabel");

        mShuiMoDiCeil = GetChild<UITexture>("MoshuiPanel/BackWnd2");
        UtilTools.SetMainTexture(mShuiMoDiCeil, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianshang"));
        mShuiMoDiFloor = GetChild<UITexture>("MoshuiPanel/BackWnd3");
        UtilTools.SetMainTexture(mShuiMoDiFloor, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/shuimobianxia"));
        mLimitBack = GetChild<UITexture>("BlackSprite");
        UtilTools.SetMainTexture(mLimitBack, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/xianShiXianLindi"));
        lbMustGetPet = GetChild<UILabel>("Main/MainPart/PetNumber/mustGetTime");

        //下面是宠物信息部分
        LimitDesRtn =  GetChild("PetModelInfo/LimtIntroduce");
        SkillsGrid = GetChild<UIGrid>("PetModelInfo/SkillPanel/UIGrid");
        ModelTexture = GetChild<UITexture>("PetModelInfo/Model/ModelTexture");
        PetName = GetChild<UILabel>("PetModelInfo/petName");

        SingleSkillObj = GetChild("PetModelInfo/SkillDes");
        SingleLableDes = GetChild<UILabel>("PetModelInfo/SkillDes/Label");
        PetType = GetChild<UISprite>("PetModelInfo/PetTypeSprite");
        mDes = GetChild("PetModelInfo/RuleSprite");

        sp_LeftArrow = GetChild<UISprite>("PetModelInfo/CircleArrow/LeftArrow");
        sp_RightArrow = GetChild<UISprite>("PetModelInfo/CircleArrow/RightArrow");
        modelParent = GetChild("PetModelInfo/Model").gameObject;
        RuleColseBtn = GetChild("PetModelInfo/RuleSprite/closeBtn");
        // Keeps the gold label current as money records change. OnHide removes this callback.
        Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
        string minPetNumCostStr = GameConfigManager.GetConfigDataById("heXieLimitPet_Min");
        string maxPetNumCostStr = GameConfigManager.GetConfigDataById("heXieLimitPet_Max");
        string petCostStr = GameConfigManager.GetConfigDataById("heXieLimitPet_Price");
        // With any of the three config values missing, this returns before the rule sprite is
        // hidden and before the skill grid is bound. The grid callbacks and the count bounds are
        // therefore set only when all three values exist.
        if (string.IsNullOrEmpty(minPetNumCostStr) || string.IsNullOrEmpty(maxPetNumCostStr) || string.IsNullOrEmpty(petCostStr))
        {
            return;
        }
        mMinPetNum = UtilTools.IntParse(minPetNumCostStr);
        mMaxPetNum = UtilTools.IntParse(maxPetNumCostStr);
        mPerPetCost = UtilTools.IntParse(petCostStr);
        // The selection starts at the minimum. With a minimum of 1 and a maximum of 10, the plus
        // and minus buttons move it within 1..10.
        mChallengeNum = mMinPetNum;
        mDes.SetActive(false);
        // OnGridChange draws each skill icon and OnClickItem handles taps. Both are assigned
        // before StartCustom is called.
        SkillsGrid.BindCustomCallBack(OnGridChange);
        SkillsGrid.SelectItem = OnClickItem;
        SkillsGrid.StartCustom();
    }

    public override void OnShow()
    {
        // The reply handler is registered before the query goes out, so the reply to this query
        // reaches OnTimeRequest. OnHide unregisters the same id and handler.
        CustomSystem.RegistCustomCallback(
            206,
            OnTimeRequest);
        GameCommand.SendCustom(
            CustomHeader.CLIENT_CUSTOMMSG_LIMIT_PET,
            (int)LimitTimePetMsg.LIMIT_PET_SUBMSG_QUERY_BASE);
        // Ticks CDUpdate repeatedly. OnHide destroys the timer by the same "PetJunglePanel" name.
        TimerManager.AddTimerRepeat("PetJunglePanel", 1, CDUpdate);

        // Fills the labels from local state right away. OnTimeRequest refreshes them once the
        // server data arrives.
        SetGoldNums();
        SetChallengeNumLabel();
        SetTicketNum();

    }

    public override void OnHide()
    {
        // Clears the skill popup and its selection, so a reshown panel starts with no skill open.
        OldSelect = -1;
        SingleSkillObj.SetActive(false);
        SingleLableDes.text = string.Empty;

        Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);
        // The timer is destroyed only if it exists, so hiding twice does not touch a missing
        // timer.
        if (TimerManager.IsHaveTimer("PetJunglePanel"))
        {
            TimerManager.DestroyTimer("PetJunglePanel");
        }
        CustomSystem.UnRegistCustomCallback(
            206,
            OnTimeRequest);
    }

    public override void OnDestroy()
    {
        mBtnClose = null;
        mBlackBG = null;
        mGoldNums = null;
        mFreeCdTimeLabel = null;
        mMinusPetNum = null;
        mPlusPetNum = null;
        mChallengeBtn = null;
        mTicketNum = null;
        mShuiMoDiCeil = null;
        mShuiMoDiFloor = null;

        LimitDesRtn = null;
        //下面是宠物信息部分
        SkillsGrid = null;
        ModelTexture = null;
        PetName = null;

        SingleSkillObj = null;
        SingleLableDes = null;
        PetType = null;
        mDes = null;
        sp_LeftArrow = null;
        sp_RightArrow = null;
        modelParent = null;
        RuleColseBtn = null;
    }

    static PromptType.CallFunction vz;

    /// <summary>
    /// Dispatches by the clicked object. The minus, plus and challenge comparisons read .gameObject
    /// and so rely on OnStart having found those buttons.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mBtnClose)
        {
            GUIManager.DestroyView<PetJunglePanel>();
        }
        else if (sender == mMinusPetNum.gameObject)
        {
            // At the minimum, the count stays put and a notice is shown. For example, with min 1
            // and count 1 the notice appears.
            if (mChallengeNum <= mMinPetNum)
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI_pet_challenge_6"));
            }
            else
            {
                mChallengeNum--;
                SetChallengeNumLabel();
                SetTicketNum();
            }
        }
        else if (sender == mPlusPetNum.gameObject)
        {
            if (mChallengeNum >= mMaxPetNum)
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI_pet_challenge_7"));
            }
            else
            {
                mChallengeNum++;
                SetChallengeNumLabel();
                SetTicketNum();
            }
        }
        else if (sender == mChallengeBtn.gameObject)
        {
            // The price is per-pet cost times count. At 100 per pet and count 3 the need is 300.
            // With a free try and a count above the minimum, one pet is free: 300 - 100 = 200. At
            // exactly the minimum with a free try, the request is sent with no prompt and no
            // balance check.
            long hasMoney = Instance.Get<MoneyData>().MIngot;
            mNeedMoney = mPerPetCost * mChallengeNum;
            if (isFree)
            {
                if (mChallengeNum != mMinPetNum)
                {
                    mNeedMoney = mNeedMoney - mPerPetCost;
                    ShowTipsForMoney(hasMoney);
                }
                else
                {
                    SendChallenge();
                }
            }
            else
            {
                ShowTipsForMoney(hasMoney);
            }
        }
        else if (sender == LimitDesRtn)
        {
            // The rules sprite opens from the introduce node and closes from its own close button.
            mDes.SetActive(true);
        }
        else if (sender == RuleColseBtn)
        {
            mDes.SetActive(false);
        }
    }

    /// <summary>
    /// A balance equal to the need counts as enough and leads to the confirm prompt. Any shortfall
    /// leads to the shop prompt.
    /// </summary>
    private void ShowTipsForMoney(long hasMoney)
    {
        if (mNeedMoney <= hasMoney)
        {
            ClickBuyBtn();
        }
        else
        {
            ShowNeedBuy();
        }
    }

    /// <summary>
    /// Reply layout: index 2 holds the sub-message code, 3 the pet id, 4 the cooldown seconds, 5
    /// the guaranteed count and 6 the free flag (nonzero means free). A null reply is logged and
    /// ignored.
    /// </summary>
    private void OnTimeRequest(VarList args)
    {
        if (args == null)
        {
            LogSystem.LogWarning("Get_PetID_Price_Times cannot receive data from server!!!");
            return;
        }
        int msgType = args.GetInt(2);
        switch ((LimitTimePetMsg)msgType)
        {
            case LimitTimePetMsg.LIMIT_PET_SUBMSG_QUERY_BASE:
                string petID = args.GetString(3);
                // PetID is assigned before SetPetInfo because SetPetInfo reads the field, not the
                // local variable.
                PetID = petID;
                SetPetInfo();
                mFreeCDTime = args.GetInt(4);
                int maxCanSelect = args.GetInt(5);
                int free = args.GetInt(6);
                if (free != 0)
                {
                    // isFree follows each query reply: set when a free try is reported, cleared
                    // when none is left.
                    isFree = true;                   
                }
                else
                {
                    isFree = false;
                }
                SetMustGetTimes(maxCanSelect, petID);
                SetChallengeNumLabel();
                SetTicketNum();
                // Calling CDUpdate directly shows the new cooldown at once rather than on the next
                // tick. In the non-free case this call also takes one second off.
                CDUpdate();
                break;
            default:
                LogSystem.LogWarning("receive msg error!");
                break;
        }
    }

    void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        if(this == null)
        {
            return;
        }
        // Clear events and rows without a unit are ignored. Only units whose m_flag is 1 refresh
        // the gold label.
        if (mode == RecordMode.CLEAR)
        {
            return;
        }
        if (unit == null)
        {
            return;
        }
        if (unit.m_flag == 1)
        {
            SetGoldNums();
        }
    }

    void SetGoldNums()
    {
         mGoldNums.text =  Instance.Get<MoneyData>().MIngot.ToString();
    }

    void SetChallengeNumLabel()
    {
        mChallengePetNum.text = mChallengeNum.ToString();
    }

    void SetMustGetTimes(int times,string petId)
    {
        string realpetName = string.Empty;
        realpetName = PetConfigManager.GetPetNameById(petId);
        // The label stays unchanged when the pet id has no configured name.
        if (!string.IsNullOrEmpty(realpetName))
        {
            lbMustGetPet.text = TextManager.GetString("UI_pet_challenge_12", times,realpetName);
        }
    }

    void SetTicketNum()
    {
        // Shows the full price for the chosen count. This does not include the one-pet deduction
        // that a free try applies on click.
        mTicketNum.text = TextManager.GetString("UI_pet_challenge_4", mPerPetCost * mChallengeNum);
    }

    /// <summary>
    /// When no free try is available, this counts down one second and formats the result as
    /// hh:mm:ss. For example, 3725 drops to 3724, giving hours 1, minutes (3724 - 3600) / 60 = 2
    /// and seconds 3724 % 60 = 4, shown as 01:02:04.
    /// </summary>
    void CDUpdate()
    {
        if (!isFree)
        {
            mFreeCDTime--;		
		    long hours = mFreeCDTime / GameDefine.Number.SECOND_FOR_1_HOUR;
		    string strh = hours.ToString();
		    long minutes = (mFreeCDTime - hours * GameDefine.Number.SECOND_FOR_1_HOUR) / GameDefine.Number.SECOND_FOR_1_MIN;
		    string strm = minutes.ToString();
		    long seconds = mFreeCDTime % GameDefine.Number.SECOND_FOR_1_MIN;
		    string strs = seconds.ToString();

            // Each part is padded to two digits only when it is below 10. Hours of 100 or more
            // print as they are.
            if (hours < 10)
            {
                strh = UtilTools.StringBuilder("0", strh);
            }
            if (minutes < 10)
            {
                strm = UtilTools.StringBuilder("0", strm);
            }
            if (seconds < 10)
            {
                strs = UtilTools.StringBuilder("0", strs);
            }
            mFreeCdTimeLabel.text = TextManager.GetString("UI110018", strh, strm, strs);
        }
        else
        {
            // While a free try is available, the cooldown is held at 0 and the free-text label
            // replaces the timer.
            mFreeCDTime = 0;
            mFreeCdTimeLabel.text = TextManager.GetString("UI110019");
        }
    }

    /// <summary>
    /// Builds a confirm prompt from the pool showing the need and the count. Its OK button routes
    /// through RequestEnterChallenge to SendChallenge.
    /// </summary>
    void ClickBuyBtn()
    {
        string strconten = TextManager.GetString("UI_pet_challenge_9", mNeedMoney, mChallengeNum);
        PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        pt.layer = 3;
        pt.title = TextManager.GetUIString("UI50022");
        pt.content = strconten;
        pt.style = PromptType.Style.CANCEL;
        pt.callback_ok = RequestEnterChallenge;
        pt.okParam = 1;
        GUIManager.ShowView<SystemPrompt>(pt);
    }

    void RequestEnterChallenge(PromptType data)
    {
        SendChallenge();
    }

    /// <summary>
    /// Sends only the chosen count. No local state changes here, and later values come from the
    /// next server reply.
    /// </summary>
    void SendChallenge()
    {
        GameCommand.SendCustom(
            CustomHeader.CLIENT_CUSTOMMSG_LIMIT_PET,
            (int)LimitTimePetMsg.LIMIT_PET_SUBMSG_OPEN,
            mChallengeNum);
    }

    /// <summary>
    /// Any open SystemPrompt is destroyed first, so this shortage prompt replaces it. Its OK button
    /// opens the shop.
    /// </summary>
    void ShowNeedBuy()
    {
        string content = string.Empty;
        content = TextManager.GetUIString("UIpay000022");
        PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        pt.layer = 3;
        pt.title = TextManager.GetUIString("UI50022");
        pt.content = content;
        pt.style = PromptType.Style.CANCEL;
        pt.callback_ok = delegate { GUIManager.ShowView<ShopUIPanel>(); };
        if (GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.DestroyView<SystemPrompt>();
        }
        GUIManager.ShowView<SystemPrompt>(pt);
    }

    //下面是宠物信息部分
    public void SetPetInfo()
    {
        // Loads the pet's config by PetID, sets its name, fills the skill grid and then updates
        // the type sprite and model. It returns early on an empty id or a missing config.
        if (string.IsNullOrEmpty(PetID)) { return; }
        petinfovo = PetConfigManager.GetPetBaseInfoById(PetID);
        if (petinfovo == null)
        {
            LogSystem.Log("petinfovo is null");
            return;
        }
        PetName.text = TextManager.GetNameString(petinfovo.petName);
        List<object> slist = new List<object>();
        // Skill ids with no config are skipped, so the grid can hold fewer items than skillArray.
        foreach (string skillid in petinfovo.skillArray)
        {
            PetSkillInfo si = PetConfigManager.GetSkillInfoByID(skillid);
            if (si != null)
            {
                slist.Add(si);
            }
        }
        // The grid is cleared first, so a repeated query reply does not append the skills a second
        // time.
        SkillsGrid.ClearCustomData();
        SkillsGrid.AddCustomDataList(slist);
        UpdataShowPet_MidInfo();
    }

    private void UpdataShowPet_MidInfo()
    {
        // The model name at star level 1 serves as a key. If the loaded model already carries that
        // name, the reload is skipped, so repeated replies keep the current model.
        PetType.spriteName = PetTool.GetPetTypeSpriteName(petinfovo.petType);
        PetType.MakePixelPerfect();
        PetStarUp currentstarinfo;
        string defaultModel = PetConfigManager.GetStarInfoByIDAndStarLevel(petinfovo.petID, 1).model;
        if (model != null && model.name == defaultModel)
        {
            return;
        }
        currentstarinfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petinfovo.petID, petinfovo.maxStarLevel);
        // Loads the star-1 model and passes the max-star info and the model name through args to
        // OnPetModeComplete.
        ResourceManager.LoadModel(ResourceDefine.PetModelPath + defaultModel, defaultModel, OnPetModeComplete, true, new object[]{currentstarinfo, defaultModel });
    }
    private void OnPetModeComplete(GameObject go,params object[] args)
    {
        // Runs when the model load finishes. It needs both args, a loaded object, the star info
        // and a name before it replaces the old model.
        if (args == null || args.Length < 2)
        {
            return;
        }

        PetStarUp currentstarinfo = args[0] as PetStarUp;
        string defaultModel = args[1] as string;        
        if (go != null && currentstarinfo != null && !string.IsNullOrEmpty(defaultModel))
        {
            if (model != null)
            {
                DestroyUtils.GameDestory(model);
            }

            model = go;
            // Renaming the object to the model name is what lets UpdataShowPet_MidInfo recognise
            // it later.
            model.name = defaultModel;
            float srcModelScale = model.transform.localScale.x;
            // A source scale below 0.01 is treated as 1, which keeps the particle scale factor
            // from dividing by a value near zero.
            if (srcModelScale < 0.01f)
            {
                srcModelScale = 1;
            }
            model.transform.parent = modelParent.transform;
            Vector3 position = Vector3.zero;
            Vector3 modelScale = Vector3.one;
            // Reads per-pet config in the form "x,y,z;scale". For example, "0,-1.5,0;1.2" gives
            // position (0, -1.5, 0) and a uniform scale of 1.2. Without exactly two parts, the
            // model sits at the origin with scale 1. Without three position numbers, only the
            // scale applies.
            string loadPetStr = GameConfigManager.GetConfigDataById(UtilTools.StringBuilder("LimitPet_", PetID));
            string[] data = UtilTools.Split(loadPetStr, ';');
            if (data.Length == 2)
            {
                string[] positionStr = UtilTools.Split(data[0], ',');
                modelScale *= UtilTools.FloatParse(data[1]);
                if (positionStr.Length == 3)
                {
                    position.x = UtilTools.FloatParse(positionStr[0]);
                    position.y = UtilTools.FloatParse(positionStr[1]);
                    position.z = UtilTools.FloatParse(positionStr[2]);
                }
            }

            model.transform.localPosition = position;
            Quaternion rotation = new Quaternion();
            // Turns the model 180 degrees around Y.
            rotation.eulerAngles = new Vector3(0, 180, 0);
            model.transform.localRotation = rotation;
            model.transform.localScale = modelScale;            

            AnimationProxy aniProxy = model.GetComponent<AnimationProxy>();
            Instance.Get<ActionControl>().DoAction(aniProxy, ActionName.AC_STAND, string.Empty, null);         
            UtilTools.ChangeShader(model);
            Instance.Get<LightShaderConst>().SetLightConst(4);
            // The world x scale divided by the source scale gives the factor for particle sizes.
            // Effects that finish loading later receive the same factor through LoadModelComplete.
            float scaleFactor = Mathf.Abs(model.transform.localToWorldMatrix.m00) / srcModelScale;
            NGUITools.AdjustParticlesToUI(model, scaleFactor);
            ModelLoadEffect[] modelEffects = model.GetComponentsInChildren<ModelLoadEffect>(true);
            if (modelEffects != null && modelEffects.Length>0)
            {
                for (int i = 0; i < modelEffects.Length; i++)
                {
                    modelEffects[i].LoadModelComplete = (GameObject effect) =>
                    {
                        if (effect)
                        {
                            NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                            UtilTools.SetModelEffectRenderQueneByUI(effect, 2);
                        }
                    };
                }
            }
                    

            // The model goes on the UIEffect layer with a render-queue offset, so it draws with
            // the UI.
            UtilTools.SetLayer(model, LayerMask.NameToLayer("UIEffect"));
            UtilTools.SetModelEffectRenderQueneByUI(model, 1);
            // The texture's spin component rotates the model. Drag and press update the arrow
            // sprites.
            SpinWithMouse swm = ModelTexture.GetComponent<SpinWithMouse>();
            if (swm != null)
            {
                swm.target = model.transform;
                swm.onDrag = OnModelDrag;
                swm.onPress = OnModelPress;
            }

            AnimationProxy aniProxy2 = model.GetComponent<AnimationProxy>();
            // Once the animation config is ready, OnActionConfigReady shows the model and starts
            // its animation.
            aniProxy2.SetConfigLoadedDelegate(OnActionConfigReady);
            if (onModelLoaded != null)
            {
                onModelLoaded();
            }
        }
    }

    private void OnActionConfigReady(AnimationProxy aProxy)
    {
        // Activates the model and plays AC_STAND1. When the clip is ready, OnActionReadyPlay
        // follows.
        if (model != null)
        {
            GameObjectUtils.SetActive(model, true);
        }
        Instance.Get<ActionControl>().PlayAnimationClip(aProxy,
            ActionName.AC_STAND1, string.Empty, -1, -1, OnActionReadyPlay);
    }

    private void OnActionReadyPlay(string strAnimationName, AnimationProxy aProxy)
    {       
        // Sets the clip to play once, then disables and re-enables the Animation component before
        // IdleAction runs and the repeating idle timer starts.
        aProxy[ActionName.AC_STAND1].wrapMode = WrapMode.Once;
        aProxy.mAnimation.enabled = false;
        aProxy.mAnimation.enabled = true;
        aProxy.mAnimation.playAutomatically = true;
        IdleAction();
        TimerManager.AddTimerRepeat(PetIdleTimer, idleInterval, IdleAction);
    }

    private void IdleAction()
    {
        // Plays AC_STAND1 with AC_STAND passed alongside. It does nothing once no model is loaded.
        if (model != null)
        {
            AnimationProxy aProxy = model.GetComponent<AnimationProxy>();
            Instance.Get<ActionControl>().DoAction(aProxy, ActionName.AC_STAND1, ActionName.AC_STAND, null);            
        }
    }

    private void OnModelDrag(Vector2 delta)
    {
        // The arrow on the side of the drag shows its down sprite. A drag with delta.x of 0 leaves
        // both arrows as they are.
        if (delta.x < 0)
        {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_DOWN_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
        }
        else if (delta.x > 0)
        {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_DOWN_NAME;
        }
        sp_LeftArrow.MakePixelPerfect();
        sp_RightArrow.MakePixelPerfect();
    }
    private void OnModelPress(bool isDown)
    {
        // Releasing the press resets both arrows to their up sprites.
        if (!isDown)
        {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
        }
        sp_LeftArrow.MakePixelPerfect();
        sp_RightArrow.MakePixelPerfect();
    }

    private void OnGridChange(UIGridItem item)
    {
        // Skips items that lack scripts or data. The first script is taken as the icon texture and
        // the item data as a PetSkillInfo.
        if (item == null || item.mScripts == null || item.oData == null) return;
        PetSkillInfo skillInfo = (PetSkillInfo)item.oData;
        UITexture skill = (item.mScripts[0] as UITexture);

        UtilTools.SetMainTexture(skill, UtilTools.StringBuilder(ResourceDefine.PetSkillIconPath, skillInfo.icon));
    }


    private void OnClickItem(int iSelect, bool active, bool select)
    {
        // Only active selections count. Tapping a new skill opens its popup, and tapping the open
        // skill again closes the popup and resets OldSelect to -1.
        if (active && select)
        {
            if (OldSelect != iSelect)
            {
                PetSkillInfo info = (PetSkillInfo)SkillsGrid.GetSelected();
                OldSelect = iSelect;
                SkillInfo(info.skillID);
            }
            else
            {
                SingleSkillObj.SetActive(false);
                SingleLableDes.text = string.Empty;
                OldSelect = -1;
            }
        }
    }

    private void SkillInfo(string skillID)
    {
        if (string.IsNullOrEmpty(skillID))
        { return; }

        // Offsets the popup by OldSelect, which must already hold the new index.
        Vector3 startPos = new Vector3(StartPos.x + OldSelect * 55, StartPos.y, StartPos.z);
        SingleSkillObj.transform.localPosition = startPos;
        string skillName = string.Empty;
        string skillType = TextManager.GetUIString("UI210069");
        string skillDes = string.Empty;
        //清除上次的数据
        SingleLableDes.text = string.Empty;

        PetSkillInfo skillInfo = PetConfigManager.GetSkillInfoByID(skillID);
        PetSkillUp skillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillID, 1);
        // Type, name and description all come from the level-1 upgrade entry of the skill.
        string skillTypeString = PetTool.GetPetSkillTypeName_ReLife(skillUp.skillType);
        string skillNameString = TextManager.GetString(skillInfo.skillName);
        skillName = UtilTools.StringBuilder(skillTypeString, skillNameString);
        skillName = LabelTool.YellowString(skillName);
        skillType = LabelTool.YellowString(skillType);        
        skillDes = TextManager.GetUIString(UtilTools.StringBuilder("UI_", skillUp.skillDes));
        skillDes = LabelTool.WhiteString(skillDes);        
        SingleSkillObj.SetActive(true);
        SingleLableDes.text = UtilTools.StringBuilder(skillName,"\n",skillType,"\n",skillDes);
        Vector4 v = SingleLableDes .drawingDimensions;
        // The background is sized from the rendered label: width plus 20 and height plus 40. The
        // same size is applied again from a 0.1 timer.
        int bgw = (int)Mathf.Abs(v.z) + 20;
        int bgh = (int)Mathf.Abs(v.y) + 40;
        UISprite sp = SingleSkillObj.GetComponentInChildren<UISprite>();
        sp.SetDimensions(bgw, bgh);
        TimerManager.AddTimer("WaitOneFrame", 0.1f, func => { sp.SetDimensions(bgw, bgh); });

    }

    /// <summary>
    /// Sorts the pack and feeds its values, in key order and coloured red, into the format
    /// placeholders. For example, values 5 and 10 fill {0} and {1}. It returns an empty string when
    /// the pack or its keys are null.
    /// </summary>
    private string ShowSkillDes(string uistring, PropPack currentPack)
    {
        string skillDes = string.Empty;
        if (currentPack != null && currentPack.Keys != null)
        {
            currentPack.Sort();
            int keycount = currentPack.Keys.Count;
            string[] parmterString = new string[keycount];
            int i = 0;
            foreach (string key in currentPack.Keys)
            {
                parmterString[i] = LabelTool.RedString(currentPack.GetPropValue(key).ToString());
                i++;
            }
            skillDes = string.Format(uistring, parmterString);
        }
        return skillDes;
    }
}

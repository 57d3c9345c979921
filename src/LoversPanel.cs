/*
 * Runs the lover screen. On show it asks the server for quest and lover data, binds to the
 * player's lover properties, and rebuilds labels, the experience bar and the upgrade button
 * whenever those properties change. An empty lover name hides the controls and shows the
 * placeholder. A non-empty name shows them, starts listening to the task record and fills in the
 * first couple task with its reward grid. Task record changes are batched through one short named
 * timer before the task view is rebuilt. Role models are assembled asynchronously and fitted into
 * the UI layer when they finish, and most clicks become lover custom messages, several behind a
 * confirmation box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoversPanel : IView
{
    /// <summary>
    /// Name of the debounce timer shared by TaskRecordChanged and OnHide; because the name is
    /// shared, at most one task refresh is pending at a time.
    /// </summary>
    private const string RECORDCHANGEDELAY = "RecordChangeDelay";

    /// <summary>
    /// Holds the level rules parsed in OnConfigLoaded, which OnLoverLevelChanged queries per level;
    /// OnHide destroys it.
    /// </summary>
    private LoverDataManager loverDataManager = new LoverDataManager();

    private const string NAME = "LoversPanel";

    /// <summary>
    /// Set only from outside through SetUpGradeLevelValue. Zero or less makes the upgrade button
    /// show a system message instead of a confirmation, and the value fills the upgrade and end
    /// confirmation texts.
    /// </summary>
    private int m_upgradeLevel;

    /// <summary>
    /// Copied from the LoverTransTimes property and shown in the move confirmation text.
    /// </summary>
    private int m_moveValue;

	//主UI
	private UITexture mTexture;
    private UIGrid mgrid;
	private UILabel mlabTime;
    private GameObject mbtnGet;
    private GameObject mbtnTask;
    private GameObject mbtnMove;
    private GameObject mbtnOver;
    private GameObject mbtnUpgrade;
    private UIProgressBar mslider;
	private UILabel mlabExp;
	private UILabel mlabEffectInfo;
	private UILabel mlabTaskInfo;
    private UILabel mlabLevel;
    private UILabel mlabName;
    private GameObject mbtnHelp;

	//主UI控件
    private GameObject mCloseButton;

    //界面的两个模型
    private GameObject mModelLover;
    private GameObject mModelSelf;

    //主UI框架
    private GameObject mControll;
    private GameObject mBackPic;
    private GameObject mLabNothing;

    //专属任务
    private GameObject mTaskContainer;
    /// <summary>
    /// The task last passed to SetCurrTaskInfo, which the task button acts on; it stays null until
    /// a task is shown, and clicks do nothing until then.
    /// </summary>
    private TaskItemData mCurShowTaskData;
    private GameObject mLabTaskNull; 

    public LoversPanel() : base(NAME)
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        isPop = true;
        bAdaptUIZ = true;
    }

	//通用方法--------------start----------------
	public override void OnStart()
	{
        mControll = GetChild("Controll");
        mTaskContainer = GetChild("Controll/Task");
        mBackPic = GetChild("UIFrame/BackPic");
        mLabNothing = GetChild("UIFrame/LabNothing");
        mLabTaskNull = GetChild("Controll/LabTaskNull");
        
		mTexture = GetChild<UITexture>("Controll/Texture");
        mModelLover = GetChild("Controll/Texture/ModelLover");
        mModelSelf = GetChild("Controll/Texture/ModelSelf");
        mlabTime = GetChild<UILabel>("Controll/labTime");
        mlabLevel = GetChild<UILabel>("Controll/labLevel");
        mlabName = GetChild<UILabel>("Controll/labName");
        mbtnGet = GetChild("Controll/btnGet");
        mbtnTask = GetChild("Controll/Task/btnTask");
        mbtnMove = GetChild("Controll/btnMove");
        mbtnOver = GetChild("Controll/btnOver");
        mbtnUpgrade = GetChild("Controll/btnUpgrade");
        mbtnHelp = GetChild("UIFrame/btnHelp");
        mslider = GetChild<UIProgressBar>("Controll/Exp/slider");
        mlabExp = GetChild<UILabel>("Controll/Exp/exp");
		mlabEffectInfo= GetChild<UILabel>("Controll/labEffectInfo");
        mlabTaskInfo = GetChild<UILabel>("Controll/Task/labTaskInfo");

        mCloseButton = GetChild("UIFrame/CloseButton");
        mgrid = GetChild<UIGrid>("Controll/Task/EquipPanel/grid");
        // Each grid cell is drawn by OnUpdateGridData, so the callback is bound here before
        // SetCurrTaskInfo adds any data.
        mgrid.BindCustomCallBack(OnUpdateGridData);
        mgrid.StartCustom();
    }

    public override void OnShow()
    {
        base.OnShow();
        //查询专属任务
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 24, 9);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER, 9);
        CGameObject role = ObjectManager.mRole;
        if (role != null)
        {
            // LoverValue and LoverLevel share one handler because it reads both to draw the level,
            // effect and experience bar. Each bind here has a matching UnBindProp in OnHide with
            // the same handler, so those pairs must change together.
            BindPropManager.BindProp(role, "LoverName", OnLoverNameChanged, true);
            BindPropManager.BindProp(role, "LoverValue", OnLoverLevelChanged, true);
            BindPropManager.BindProp(role, "LoverLevel", OnLoverLevelChanged, true);
            BindPropManager.BindProp(role, "LoverBuffTime", OnLoverBuffTimeChanged, true);
            BindPropManager.BindProp(role, "LoverTransTimes", OnLoverTransTimesChanged, true);
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        loverDataManager.Destroy();
        // Cancels a pending task refresh so InitLoverTask does not run after the panel is hidden.
        TimerManager.DestroyTimer(RECORDCHANGEDELAY);
        CGameObject role = ObjectManager.mRole;
        if (role != null)
        {
            BindPropManager.UnBindProp(role, "LoverName", OnLoverNameChanged);
            BindPropManager.UnBindProp(role, "LoverValue", OnLoverLevelChanged);
            BindPropManager.UnBindProp(role, "LoverLevel", OnLoverLevelChanged);
            BindPropManager.UnBindProp(role, "LoverBuffTime", OnLoverBuffTimeChanged);
            BindPropManager.UnBindProp(role, "LoverTransTimes", OnLoverTransTimesChanged);
            
        }
        // The task callback is removed even when OnShowLoverState never registered it, which is
        // the case when the lover name was empty.
        Instance.Get<TaskRecord>().UnRegistCallback(TaskRecordChanged);
        // Reverts the light setting of 2 that OnAssemblerComplete applies.
        Instance.Get<LightShaderConst>().SetLightConst(-1);
    }

    //--------------- 玩家是否是情侣状态，进行显示隐藏的处理 ------------

    private void OnShowLoverState(bool visible)
    {
        if (visible)
        {
            mControll.SetActive(true);
            mBackPic.SetActive(true);
            mLabNothing.SetActive(false);

            //进入情侣状态再注册关系
            Instance.Get<TaskRecord>().RegistCallback(TaskRecordChanged);
            Instance.Get<TaskRecord>().QueryData();

            string mainTitleTextureName ="Lover/qinglvditu";
            mainTitleTextureName = UtilTools.StringBuilder(ResourceDefine.UITexPath, mainTitleTextureName);
            UtilTools.SetMainTexture(mTexture, mainTitleTextureName);

            //初始化专属任务
            InitLoverTask();
        }
        else
        {
            mControll.SetActive(false);
            mBackPic.SetActive(false);
            mLabNothing.SetActive(true);
        }
    }

    private void OnLoverTransTimesChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        var mainRole = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (mainRole != null)
        {
            mainRole.QueryPropInt("LoverTransTimes", ref m_moveValue);
        }
    }

    private void OnLoverBuffTimeChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        var mainRole = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (mainRole != null)
        {
            int time = 0;
            mainRole.QueryPropInt("LoverBuffTime", ref time);
            // time / 60 is integer division, so 150 becomes 2 and 59 becomes 0 before RoundToInt
            // sees it; the result fills the UI340082 format.
            mlabTime.text = TextManager.GetString("UI340082", Mathf.RoundToInt(time / 60));
        }
    }

    public void SetUpGradeLevelValue(int upgradeLevel)
    {
        m_upgradeLevel = upgradeLevel;
    }

    //初始化属性列表
    public override void OnCreate(object arge)
    {
        // 加载列表文件
        this.SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath, "lover_level_rule"));
    }
    public override void OnConfigLoaded(VarStore store)
    {
        // Entry 1 of the loaded store is read as a text asset, and the reference is kept before
        // Collect. The rule loader runs only when the cast succeeds.
        TextAsset ladderTable =  store[1] as TextAsset;
        store.Collect();
        if (ladderTable != null)
        {
            loverDataManager.Init(ladderTable.bytes);
        }
    }

    private void OnLoverLevelChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
	{
        var mainRole = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (mainRole != null)
        {
            int level = 0;
            mainRole.QueryPropInt("LoverLevel", ref level);

            int loverValue = 0;
            mainRole.QueryPropInt("LoverValue", ref loverValue);

            // Looked up with the current level. Its LoverValue is the requirement, shown as the
            // second experience number and used as the bar's denominator.
            var nextLevelVo = loverDataManager.GetLoverLevelVoByLevel(level);
            // Text keys are built from the level: level 3 reads loverlank3 and loverbuff3.
            mlabLevel.text = TextManager.GetString(UtilTools.StringBuilder("loverlank", level));
            mlabEffectInfo.text = TextManager.GetString(UtilTools.StringBuilder("loverbuff", level));
            // With no rule for this level, the level and effect labels still update, but the exp
            // label, slider and upgrade button keep their old state. A zero requirement likewise
            // leaves the slider and button untouched.
            if (nextLevelVo != null)
            {
                mlabExp.text = TextManager.GetString("UI15036", loverValue.ToString(), nextLevelVo.LoverValue);
                if(nextLevelVo.LoverValue != 0)
                {
                    // Float division gives the fill: 75 of 100 gives 0.75, and a value above the
                    // requirement gives more than 1.
                    mslider.value = loverValue / (float)nextLevelVo.LoverValue;
                    // This is integer division, so the button appears exactly when loverValue is at
                    // least the requirement: 150/100 gives 1 and shows it, 99/100 gives 0 and
                    // hides it.
                    if ((loverValue / nextLevelVo.LoverValue) >= 1)
                    {
                        mbtnUpgrade.SetActive(true);
                    }
                    else
                    {
                        mbtnUpgrade.SetActive(false);
                    }
                }
            }
        }
	}

    private void OnLoverNameChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        var mainRole = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (mainRole != null)
        {
            string name = string.Empty;
            mainRole.QueryPropStringW("LoverName", ref name);
            mlabName.text = name;
            // The name alone decides whether the lover controls or the placeholder are shown.
            OnShowLoverState(!string.IsNullOrEmpty(name));
        }
    }

    #region  专属任务处理

    private void TaskRecordChanged(RecordMode mode, Record<TaskItemData> record, TaskItemData item, int row)
    {
        //记录清空的时候 ui 已经销毁了
        if (this == null)
        {
            return;
        }
        // The first change starts a 0.05 delay. Later changes in that window find the timer
        // already present, so a burst of row updates causes one InitLoverTask.
        if (!TimerManager.IsHaveTimer(RECORDCHANGEDELAY))
        {
            TimerManager.AddDelayTimer(RECORDCHANGEDELAY, .05f, InitLoverTask);
        }
    }

    private void InitLoverTask()
    {
        //专属任务
        List<TaskItemData> taskDataList = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.QUEST_TYPE_COUPLE);
        // Only the first couple task in the list is displayed.
        if (taskDataList.Count > 0)
        {
            mTaskContainer.SetActive(true);
            mLabTaskNull.SetActive(false);
            SetCurrTaskInfo(taskDataList[0]);
        }
        else
        {
            mLabTaskNull.SetActive(true);
            mTaskContainer.SetActive(false);
        }

    }

    // 设置目标任务信息描述
    private void SetCurrTaskInfo(TaskItemData data)
    {
        if (data == null)
            return;

        // Stored before the task lookup, so the button still targets this task when no TaskVo is
        // found and the rest is skipped.
        mCurShowTaskData = data;
        TaskVo taskvo = TaskManager.GetTaskById(data.taskNo);
        if (taskvo == null)
            return;

        // 任务按钮描述
        UILabel taskQuickButtonLabel = IView.GetChild<UILabel>("Label", mbtnTask.gameObject);
        // A task that is neither running nor finished keeps whatever label text the button already
        // had.
        if (data.isRuning)
            taskQuickButtonLabel.text = TextManager.GetString("UI16024");
        else if (data.isFinished)
            taskQuickButtonLabel.text = TextManager.GetString("UI110003");
        
        mlabTaskInfo.text = Instance.Get<TaskRecord>().GetTaskFormatString(taskvo, data); // 任务描述文本

        com.dorlemex.chosen.structs.AwardVo awardVo = TaskManager.GetAwardById(taskvo.AwardID);
        // Without an award, the grid keeps its previous entries.
        if (awardVo != null)
        {
            List<TipContent> tipsList = ToTipContents(ref awardVo, true);
            List<System.Object> gridData = GetObjects(tipsList);
            // Clearing first stops rewards of a previously shown task from staying in the grid.
            mgrid.ClearCustomGrid();
            mgrid.AddCustomDataList(gridData);
            mgrid.UpdateCustomView();
        }
    }

    public List<TipContent> ToTipContents(ref com.dorlemex.chosen.structs.AwardVo vo, bool value =true)
    {
        // vo is only read here; the ref does not change the caller's value.
        List<AwardItem> awardItems = UtilTools.AwardVoToList(vo, value);
        List<TipContent> contentList = new List<TipContent>();
        for (int i = 0; i < awardItems.Count; i++)
        {
            contentList.Add(new TipContent(awardItems[i]));
        }
        return contentList;
    }

    #region 祝福寶箱物件佈列

    private List<object> GetObjects(List<TipContent> list)
    {
        List<object> objects = new List<object>();
        for (int i = 0; i < list.Count; i++)
        {
            objects.Add(list[i]);
        }
        return objects;
    }

    private void OnUpdateGridData(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        // oData holds the TipContent objects that SetCurrTaskInfo added through GetObjects.
        TipContent tip = item.oData as TipContent;
        OnShowIcon(tip.ItemId, tip.value, item.gameObject);
    }

    private void OnShowIcon(string itemId,int value,GameObject parent)
    {
        UITexture icon = IView.GetChild<UITexture>("icon",parent);
        UISprite quality = IView.GetChild<UISprite>("Quality", parent);
        UILabel stackLabel = IView.GetChild<UILabel>("stackNumber", parent);
        PhotoInfo photoInfo = TaskManager.GetPhotoInfo(itemId);
        // With no photo info for the id, the cell is left as it was.
        if (photoInfo != null)
        {
            if (quality != null)
                quality.spriteName = UtilTools.StringBuilder("quality", photoInfo.ColorLevel);
            if (icon != null)
                UtilTools.SetMainTexture(icon, ResourceDefine.IconItemPath + photoInfo.Photo);
            if (stackLabel != null)
            {
                // A count of 1 or less hides the stack number, so a single item shows only its
                // icon and quality.
                if (value > 1)
                {
                    stackLabel.gameObject.SetActive(true);
                    stackLabel.text = value.ToString();
                }
                else
                {
                    stackLabel.gameObject.SetActive(false);
                }
            }
        }
    }

    #endregion

    #endregion

    //---------------------------以下是人物模型的加载和显示------------------------
    public void CreateModelSelf(string modelId, string clothId)
    {
        CreateModels(modelId,clothId,mModelSelf.transform);
    }

    public void CreateModelLover(string modelId, string clothId)
    {
        CreateModels(modelId, clothId,mModelLover.transform);
    }

    /// <summary>
    /// Assembly finishes later in OnAssemblerComplete, which parents the model under this
    /// transform; the weapon id is fixed to 0.
    /// </summary>
    private void CreateModels(string modelId,string clothId,Transform parent)
    {
        //model
        AssemblerControl.AssembleRoleModel(new AssemblerControl.AssembleRole()
            {
                clothId = clothId,
                strModel = modelId,
                weaponId = "0",
                callFunc = OnAssemblerComplete,
                parent = parent
            });
    }

    void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
    {
        // Ignores callbacks for missing or unfinished assemblies.
        if (assemb == null || !assemb.isFinished)
            return;

        string _uid = assemb.uid;
        Transform parent = assemb.parent;
        Vector3 temp = assemb.fbxObj.transform.localScale;
        // The model's x scale before enlarging is kept as the divisor for the particle factor;
        // below 0.01 it is replaced by 1 so the division never uses a near-zero scale.
        float old = temp.x;

        if (old < 0.01f)
        {
            old = 1;
        }
        assemb.fbxObj.transform.parent = parent;
        assemb.fbxObj.name = UtilTools.StringBuilder("FBX-", _uid);
        // Enlarges all axes by 100: an x scale of 0.5 becomes 50.
        assemb.fbxObj.transform.localScale = temp * 100f;

        //旋转180
        Vector3 eulerAngles = Vector3.zero;
        eulerAngles.z = 180 * -1f;

        Vector3 _angles = Vector3.zero;
        _angles.y = 180;

        // Turns the model 180 degrees about y. With an unrotated parent, this makes m00 of its
        // world matrix negative, which is why Abs is applied below.
        assemb.fbxObj.transform.localRotation = Quaternion.Euler(_angles);

        // The local position is (0, 0, -180), held in the vector named eulerAngles.
        assemb.fbxObj.transform.localPosition = eulerAngles;

        UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));

        UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);

        // Ratio of the final world x scale to the original local x scale. An original 0.5 and a
        // world m00 of -0.2 give 0.4, which is the factor particles are resized by.
        var scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / old;

        NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);

        ModelLoadEffect[] loadScripts = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
        if (loadScripts != null && loadScripts.Length > 0)
        {
            for (int i = 0; i < loadScripts.Length; ++i)
            {
                // Effects that finish loading after this point get the same particle scale and
                // render queue through this callback.
                loadScripts[i].LoadModelComplete = (effect) =>
                    {
                        if (effect)
                        {
                            NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                            UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                        }
                    };
            }
        }

        assemb.fbxObj.SetActive(true);
        AnimationProxy animProxy = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();

        UtilTools.ChangeShader(assemb.fbxObj);

        Instance.Get<ActionControl>().DoAction(animProxy, ActionName.AC_EMBRACE, string.Empty, null);

        // OnHide resets this with -1.
        Instance.Get<LightShaderConst>().SetLightConst(2);
    }

    //---------------------------以下是处理点击事件------------------------
    public override void OnClick(GameObject sender, System.Object param)
    {
        if (sender == mCloseButton)
        {
            OnClickCloseButtonHandler();
        }
        else if (sender == mbtnGet)
        {
            OnClickBtnGetHandler();
        }
        else if (sender == mbtnMove)
        {
            OnClickBtnMoveHandler();
        }
        else if (sender == mbtnOver)
        {
            OnClickBtnOverHandler();
        }
        else if (sender == mbtnTask || mlabTaskInfo.gameObject == sender)
        {
            OnClickBtnTaskHandler();
        }
        else if (sender == mbtnUpgrade)
        {
            OnClickBtnUpgradeHandler();
        }
        else if (sender == mbtnHelp)
        {
            OnClickBtnHelpHandler();
        }
    }

    private void OnClickBtnHelpHandler()
    {
        // Passes this panel's name to the help view.
        GUIManager.ShowView<HelpPanel>(NAME);
    }

    private void OnClickRadioButtonHandler()
	{

	}
	
	private void OnClickBtnGetHandler()
	{
        //领取爱情礼包
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER, 5);
	}

    private void OnClickBtnTaskHandler()
    {
        if (mCurShowTaskData != null)
        {
            // A finished task is handed in with its task number; any other task goes through
            // TaskLogic to be started.
            if (mCurShowTaskData.isFinished)
            {
                // 已完成，就发送提交
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 3, mCurShowTaskData.taskNo);
            }
            else
            {
                Instance.Get<TaskLogic>().StartTaskBeforeCheckScene(mCurShowTaskData.taskNo);
            }
        }
    }

    private void OnClickBtnMoveHandler()
    {
        // The confirmation text shows m_moveValue; OnSelectSureMoveLoverHandler sends lover
        // sub-code 6.
        SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI340118", m_moveValue), PromptType.Style.CANCEL, OnSelectSureMoveLoverHandler);
    }

    void OnSelectSureMoveLoverHandler(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER, 6);
    }

    private void OnClickBtnOverHandler()
    {
        // The text shows m_upgradeLevel; OnSelectSureOverHandler sends lover sub-code 2.
        SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI340120", m_upgradeLevel), PromptType.Style.CANCEL, OnSelectSureOverHandler);
    }

    void OnSelectSureOverHandler(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER, 2);
    }

    private void OnClickBtnUpgradeHandler()
    {
        // m_upgradeLevel comes only from SetUpGradeLevelValue, so until a positive value is set, a
        // system message is shown instead of the confirmation.
        if (m_upgradeLevel > 0)
        {
            SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UI340117", m_upgradeLevel), PromptType.Style.CANCEL, OnSelectSureUpgradeHandler);
        }
        else
        {
            SystemText.ShowNoneSystemText(TextManager.GetString("sys_lover_sysinfo_52"));
        }
    }

    void OnSelectSureUpgradeHandler(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOVER, 3);
    }

    private void OnClickCloseButtonHandler()
    {
        Hiding();
    }
}

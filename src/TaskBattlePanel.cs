/*
 * Task UI views and a config loader. TaskBattlePanel listens to the task record and, after a short
 * debounce timer, shows the first battle task's text or hides its strip. TaskCfgManager loads one
 * XML config asynchronously and reports completion through a status array. TaskDialoguePanel
 * receives a reused Dialogue, tweens in, and advances through sentences either on click or on a
 * 0.1 second repeating timer, loading a 3D head model for each sentence. When the sentences run
 * out it tweens out and invokes the Dialogue callback. TaskFinishPanel plays a one-shot completion
 * animation, while TaskFinishPropsTool queues award lists so that TaskFinishPropsPanel shows them
 * one after another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using ZenvaLor.Interface;
using TinyBinaryXml;

/// <summary>
/// Shows one line for the first battle task; it refreshes only while visible, because the record
/// callback is registered in OnShow and removed in OnHide.
/// </summary>
public class TaskBattlePanel : IView
{
	/// <summary>
	/// Also serves as the timer key, so this panel has at most one pending refresh timer under this
	/// name.
	/// </summary>
	public const string Name = "TaskBattlePanel";
	private UILabel mInfo;
	private GameObject mBlack;
	
	public  TaskBattlePanel():base("TaskBattlePanel")
	{
		isDefault = true;
		uiFlag = DefineConst.UI_TYPE_NONE;
	}

	public override void OnStart()
	{
		mInfo = GetChild<UILabel>("offset/black/Info");
		mBlack = GetChild("offset/black");
		// Stays hidden until InitBattleTaskData finds at least one battle task.
		mBlack.SetActive(false);
	}

	public override void OnDestroy()
	{
		mInfo = null;
		mBlack = null;
		base.OnDestroy();
	}

	public override void OnShow()
	{
		base.OnShow();
		// The callback is registered before data is requested, and record changes then reach
		// UpdateGrid, which schedules the refresh.
		Instance.Get<TaskRecord>().RegistCallback(UpdateGrid);
		Instance.Get<TaskRecord>().QueryData();
	}

	public override void OnHide()
	{
		base.OnHide();
		// Drops any pending refresh timer along with the callback, so no refresh is scheduled from
		// this panel after hiding.
		TimerManager.DestroyTimer(Name);
		Instance.Get<TaskRecord>().UnRegistCallback(UpdateGrid);
	}

	#region Record

	/// <summary>
	/// 更新矩阵
	/// </summary>
	private void UpdateGrid(RecordMode mode, Record<TaskItemData> rec, TaskItemData item, int row)
	{
		if (this == null)
		{
			return;
		}

		// Debounce: while the named 0.05 second timer exists, later record events add nothing, so
		// a burst of row updates leads to one refresh instead of one per row.
		if (!TimerManager.IsHaveTimer(Name))
		{
			TimerManager.AddDelayTimer(Name, 0.05f, InitBattleTaskData);
		}
	}

	//当前一条战斗任务信息
	private void InitBattleTaskData()
	{
		// Only the first battle task in the list is displayed; an empty list hides the strip.
		List<TaskItemData> list = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.BATTLE);
		if (mBlack != null)
		{
			if (list.Count > 0 && mInfo != null)
			{
				mBlack.SetActive(true);
				TaskItemData temp = list[0];
				TaskVo vo = TaskManager.GetTaskById(temp.taskNo);
				// If the task id has no TaskVo, the strip is shown but the label keeps its
				// previous text.
				if (vo != null) 
					mInfo.text = Instance.Get<TaskRecord>().GetTaskFormatString(vo, temp);
			}
			else
			{
				mBlack.SetActive(false);
			}
		}
	}

	#endregion
    
	public override void OnClick (GameObject sender, System.Object param)
	{
	}

	private void OnClickInfoHandler()
	{
		
	}
}
/// <summary>
/// Loads one XML config holding two costs; taskInfo stays null until LoadTaskConfig parses at least
/// one Property node.
/// </summary>
public class TaskCfgManager
{
    public class TaskInfo
    {
        /// <summary>
        /// A -1 value remains only on a TaskInfo not filled by the loader; parsed values default to
        /// 0 when the attribute is missing.
        /// </summary>
        public int RefreshStarCost = -1;
        public int nCompleteCost = -1;
    }
    public static TaskInfo taskInfo = null;
    /// <summary>
    /// Number of tracked config files. Static initialisers run in textual order, so loadStatus
    /// below is sized with this value, 1.
    /// </summary>
    private static int totalNums = 1;
    private static bool[] loadStatus = new bool[totalNums];
    private static System.Action mCompleteCallback;
    /// <summary>
    /// The callback is stored before the asynchronous load starts, because LoadTaskConfig reads it
    /// when the asset arrives.
    /// </summary>
    public static void Init(System.Action completeCallback)
    {
        mCompleteCallback = completeCallback;
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.XMLPath, "quest_festival_config"), false, LoadTaskConfig);
    }

    static void LoadTaskConfig(VarStore args)
    {
        TextAsset asset = args[0] as TextAsset;
        // A missing asset still marks its slot as done and reports completion, leaving taskInfo
        // null.
        if (asset == null)
        {
            LogSystem.LogWarning("GuildBuildConfigManager::quest_festival_config data Error!");
            loadStatus[0] = true;
            UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
            return;
        }

        TbXmlNode node = TbXml.Load(asset.bytes).docNode;
        List<TbXmlNode> l = node.GetNodes("Object/Property");
        if (l != null)
        {
            // Each Property node creates a fresh TaskInfo, so with several nodes only the last
            // one's values remain; with none, taskInfo stays null.
            for (int i = 0, _l = l.Count; i < _l; i++)
            {
                TbXmlNode cur = l[i];
                taskInfo = new TaskInfo();
                taskInfo.RefreshStarCost = cur.GetIntValue("RefreshStarCost", 0);
                taskInfo.nCompleteCost = cur.GetIntValue("nCompleteCost", 0);
            }
        }

        // 更新状态
        loadStatus[0] = true;

        // The asset is unloaded after parsing and before the completion callback runs.
        ResourceManager.UnloadAsset(args);
        UtilTools.OnStringFileLoaded(mCompleteCallback, totalNums, loadStatus);
    }
}
/// <summary>
/// 对话管理器
/// 显示任务对话
/// </summary>

public class TaskDialoguePanel : IView 
{
	/// <summary>
	/// Key for every timer this panel starts: the 0.2 s start and end delays and the 0.1 s
	/// auto-advance repeat. DestroyTimer(Name) therefore clears whichever of them is pending.
	/// </summary>
	public const string Name = "TaskDialoguePanel";

	private UILabel	m_nameLabel;				//玩家名字
	private UILabel	m_dialogueLabel;			//对话框
	private UILabel tipLabel;

	private TaskDialogue m_curDialogue;			//当前正在对话的数据
	private Dialogue m_dialogue;				//需要对话数据

	private Transform clickBackGround;
	private Transform mtrnsTopContent;
    /// <summary>
    /// Index of the next sentence to show. NextSentence increments it after displaying, so the
    /// sentence on screen is talkIndex - 1.
    /// </summary>
    private int talkIndex;

	private IGameSceneObj mPlayer;				//当前玩家
	private string m_playerName;
	/// <summary>
	/// Seconds spent on the current sentence in auto mode; Update adds 0.1 per tick, and the value
	/// resets to 0 on each advance.
	/// </summary>
	private float m_fTimeCounter;

	public  GameObject	mModelParent = null;			//头像摆放
	private Transform leftTop;
	private Transform leftBottom;

	/// <summary>
	/// Viewport corners for the head model, in local space. Player sentences use topPos and
	/// bottomPos, NPC sentences the NPC pair.
	/// </summary>
	private Vector3 bottomPos = new Vector3(661, -169, 0);
	private Vector3 topPos = new Vector3(-184f, 500f, 0);
	private Vector3 bottomPosNPC = new Vector3(461, -169, 0);
	private Vector3 topPosNPC = new Vector3(-184f, 326f, 0);
	private GameObject	moHeadModel;					//头像模型
	private ModelUIManager.UIModelInfo mUModelInfo;
    /// <summary>
    /// Gates clicks: it is false while tweening in and after the dialogue ends, and true once
    /// StartDialogue has run.
    /// </summary>
    private bool bClickEvent;

	public TaskDialoguePanel():base("TaskDialoguePanel")
	{
		isEffect = false;
		isSound = false;
	}

	public override void OnStart()
	{
		isDefault = true;
		uiFlag = DefineConst.UI_TYPE_BLACK;
		m_nameLabel    = GetChild<UILabel>("Bottom/BottomContent/nameLabel");
		m_dialogueLabel= GetChild<UILabel>("Bottom/BottomContent/dialogueLabel");
		tipLabel = GetChild<UILabel>("Bottom/BottomContent/tipLabel");
		clickBackGround = m_UIPrefab.transform.FindChild("Bottom/BottomContent");
		mtrnsTopContent = m_UIPrefab.transform.FindChild("Top/TopContent");
		// The player's name is read once at start; "Player" stays if the query does not write the
		// ref.
		mPlayer			= Instance.Get<Game>().mGameClient.GetCurrentPlayer();
		m_playerName	= "Player";
		mPlayer.QueryPropStringW("Name", ref m_playerName);

		mModelParent = GetChild("Bottom/Model3d");
		leftTop = GetChild("Bottom/Model3d/LeftTop").transform;
		leftBottom = GetChild("Bottom/Model3d/LeftBottom").transform;
	}

    /// <summary>
    /// Expects a Dialogue as arg. Clicks are disabled, scene CG mode is switched on, the panels
    /// spring in, and StartDialogue runs 0.2 s later, once the tween-in has had time to play.
    /// </summary>
    public override void OnShow(System.Object arg)
    {
        bClickEvent = false;
		GUIManager.ShowSceneCG(true);
		TaskTweenIn();
		// arg is forwarded to OnStartDialogue as the first element of its params array.
		TimerManager.AddTimer(Name, 0.2f, OnStartDialogue, arg);

        base.OnShow();
        
    }

	private void OnStartDialogue(params object[] args)
	{
		object arg = args[0];
		StartDialogue(arg);
	}

	/// <summary>
	/// Snaps the top content to y 54.08 and the bottom content to y -97.36, then springs them to y
	/// -52.6 and y 97.05 at strength 8, keeping x. TaskTweenOut springs them back to the snapped
	/// positions at strength 18.
	/// </summary>
	private void TaskTweenIn()
	{
		Vector3 postion = Vector3.zero;
		postion.x = mtrnsTopContent.localPosition.x;
		postion.y = 54.08f;
		mtrnsTopContent.transform.localPosition = postion;
		postion.x = clickBackGround.localPosition.x;
		postion.y = -97.36f;
		clickBackGround.transform.localPosition = postion;

		postion.x = mtrnsTopContent.localPosition.x;
		postion.y = -52.6f;
		SpringPosition.Begin(mtrnsTopContent.gameObject, postion, 8f);
		postion.x = clickBackGround.localPosition.x;
		postion.y = 97.05f;
		SpringPosition.Begin(clickBackGround.gameObject, postion, 8f);
	}

	private void TaskTweenOut()
	{
		Vector3 postion = Vector3.zero;
		postion.x = mtrnsTopContent.localPosition.x;
		postion.y = 54.08f;
		SpringPosition.Begin(mtrnsTopContent.gameObject, postion, 18f);
		postion.x = clickBackGround.localPosition.x;
		postion.y = -97.36f;
		SpringPosition.Begin(clickBackGround.gameObject, postion, 18f);
	}


	private void StartDialogue(System.Object arg)
	{
        bClickEvent = true;
        // A null arg casts to null and stops here, and OnClick then ignores every click through
        // its own null check.
        m_dialogue = (Dialogue)arg;
		
        if (m_dialogue == null)
        {
            return;
        }
		
        if (tipLabel != null)
        {
            // The click tip is hidden for CG dialogues and shown otherwise.
            tipLabel.gameObject.SetActive(m_dialogue.isShowCg ? false : true);
        }

        //获得当前读取数据
        m_curDialogue = TaskManager.GetDialogue(m_dialogue.talkId);
        //没有读到对话数据
        if (m_curDialogue == null)
        {
            EndDialogue();
            return;
        }
        InitDialogue();

    }

	/// <summary>
	/// Recursively applies the named layer to go and every descendant; a null go does nothing.
	/// </summary>
	private void SetPanelLayer( string layerName, GameObject go)
	{
		if(go == null)
		{
			return;
		}
		
		go.layer = LayerMask.NameToLayer(layerName);
		if(go.transform.childCount > 0)
		{
			for(int i = 0, count = go.transform.childCount; i < count; i++)
			{
				SetPanelLayer(layerName, go.transform.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// Releases the head model. CG mode stays on only for a CG dialogue while a sequence is still
	/// playing; in every other case the scene CG view is switched off.
	/// </summary>
	public override void OnHide()
	{
        base.OnHide();

		if(mUModelInfo != null)
		{
			ModelUIManager.DestroryUIModel(mUModelInfo);
			mUModelInfo = null;
		}
		
		if (m_dialogue == null || !m_dialogue.isShowCg || !SequenceManager.GetInstance().isPlaying)
		{
			GUIManager.ShowSceneCG(false);
		}

		TimerManager.DestroyTimer(Name);
	}

	public override void OnDestroy()
	{
		// Applies the same CG rule as OnHide, but only when CG display is currently on.
		if (GUIManager.mbShowCG)
		{ 
			//剧情ID，最后一个播放剧情，回调结束对话的funtion中开启了播放（长对话的处理）
			if (m_dialogue == null || !m_dialogue.isShowCg || !SequenceManager.GetInstance().isPlaying)
			{
				 GUIManager.ShowSceneCG(false);
			} 
		}
		m_nameLabel = null;
		m_dialogueLabel = null;
		tipLabel = null;
		clickBackGround = null;
		mtrnsTopContent = null;
		mModelParent = null;
		mPlayer = null;
		leftTop = null;
		leftBottom = null;
		moHeadModel = null;
		mUModelInfo = null;
		TimerManager.DestroyTimer(Name);
		base.OnDestroy();
	}

	public override void OnClick(GameObject sender, System.Object param)
	{
		 // Auto dialogues ignore clicks; in manual dialogues only the bottom content area advances
		 // to the next sentence.
		 if (m_dialogue == null || m_dialogue.b_Auto)
        {
            return;
        }

        if (!bClickEvent)
        {
            return;
        }

		if (sender == clickBackGround.gameObject)
        {
			m_fTimeCounter = 0;
            NextSentence(ref talkIndex);
        }
	}

	//对话初始化
	 void InitDialogue()
	 {
		// An empty sentence list ends the dialogue at once, before any sound or timer starts.
		if(m_curDialogue.Sentences.Count == 0)
		{
			EndDialogue();
			return;
		}


		 SoundControl.PlayUIAudio_TaskDialogue(m_curDialogue.iTaskSound);

		 // Auto mode polls through Update every 0.1 s, and the counter starts from 0 for the first
		 // sentence.
		 if (m_dialogue.b_Auto)
		 {
			 TimerManager.AddTimerRepeat(Name, 0.1f,Update);
			 m_fTimeCounter = 0;
		 }
		talkIndex = 0;
        //显示第一句对话
        NextSentence(ref talkIndex);
	 }

	private void Update()
	{
		m_fTimeCounter += 0.1f;

		try
		{
			//判断当前播放语音的时间读取下一句对话
			TaskSentence tmp = m_curDialogue.Sentences[talkIndex - 1];
			// Advances once the counter reaches the sentence's Time. For example, Time 2.0
			// advances on about the 20th tick. Exceptions are logged, so the repeat timer keeps
			// going.
			if(m_fTimeCounter >= tmp.Time)
			{
				m_fTimeCounter = 0;
				NextSentence(ref talkIndex);
			}
		}
		catch ( Exception ex )
		{
			 LogSystem.LogWarning("exception:",ex.ToString());
		}
	}

	/// <summary>
	/// 对话结束
	/// </summary>
	void EndDialogue()
	{
        // Clicks are disabled before the tween-out, so a late click cannot advance past the end.
        bClickEvent = false;

		if(mUModelInfo != null)
		{
			ModelUIManager.DestroryUIModel(mUModelInfo);
			mUModelInfo = null;
		}

		TaskTweenOut();
		// Waits 0.2 s for the tween-out before destroying the view and calling back.
		TimerManager.AddTimer(Name, 0.2f, OnEndDialogue);

	}

	private void OnEndDialogue()
	{
		// The view is destroyed before the callback runs. The shared auto-advance timer key is
		// cleared only when a callback exists.
		GUIManager.DestroyView<TaskDialoguePanel>();

		if (m_dialogue != null && m_dialogue.callFunction != null)
		{ 
			if (m_dialogue.b_Auto)
			{
                TimerManager.DestroyTimer(Name);
			}
			m_dialogue.callFunction();
		}
	}

	/// <summary>
	/// 读取下一句话
	/// </summary>
	/// <param name="index"></param>
	void NextSentence(ref int index)
	{
		// Releases the previous sentence's head model first, including when this call ends the
		// dialogue.
		if(mUModelInfo != null)
		{
			ModelUIManager.DestroryUIModel(mUModelInfo);
			mUModelInfo = null;
		}

		// Going past the last sentence ends the dialogue; both clicks and the auto timer finish it
		// this way.
		if (index >= m_curDialogue.Sentences.Count)
		{
			EndDialogue();
			return;
		}
	
		TaskSentence data = m_curDialogue.Sentences[index];
		if (data == null) return;

		// Labels are offset from x -236 by the sentence's iLabelPosX. For example, 100 places both
		// labels at x -136, the name at y 37 and the text at y -36.
		int labelPosX = -236 + data.iLabelPosX;

		if (m_nameLabel == null || m_dialogueLabel == null) return;

		Vector3 postion = Vector3.zero; 
		postion.x = labelPosX;
		postion.y = 37;
		m_nameLabel.transform.localPosition = postion;
		
		postion.x = labelPosX;
		postion.y = -36f;
		m_dialogueLabel.transform.localPosition = postion;

		// Player lines use the role's configured dialogue model and pass job and sex, so the job
		// placement overrides the sentence's. NPC lines use the sentence's own model and
		// placement.
		if (data.Type == (int)TASK_DIALOG_TYPE.TDT_PLAYER)	
		{ 
			CRoleObject role = ObjectManager.mRole;
			if (role != null)
			{
				ModelInfo info = RoleConfigManager.GetModelInfo(role.mstrModel);
				if (info != null)
					SetHeadModel3D(ResourceDefine.ObjectPath + info.strDialogueModelID, data, info.iJob, info.iSex);
			}

            // The name label uses the name read in OnStart, while FormatDialogueText substitutes
            // role.Name.
            m_nameLabel.text = this.m_playerName + ":";
            m_dialogueLabel.text = FormatDialogueText(data, role);
		}
		else	
		{
			SetHeadModel3D(data.strResModel, data);
            m_nameLabel.text = TextManager.GetString(data.TalkerName) + ":";
			m_dialogueLabel.text = FormatDialogueText(data, ObjectManager.mRole); 
		}

		index++;
	}

	/// <summary>
	/// Resolves the text key, replaces {Name} with the role's name, then fills {0}, {1} and so on
	/// from ManParams when iSex is 1, otherwise from WomanParams. A null role or missing model info
	/// gives an empty string. On a format error the error is logged, and the text is returned with
	/// only {Name} replaced.
	/// </summary>
	private string FormatDialogueText(TaskSentence data, CRoleObject role)
	{
		if(role == null)
		{
			return string.Empty;
		}
		string playerName = role.Name;
		string content = TextManager.GetString(data.Content);
        string[] p;
        ModelInfo info = RoleConfigManager.GetModelInfo(role.mstrModel);
        if (info == null)
        {
            return string.Empty;
        }

        if (info.iSex == 1)
           p = UtilTools.FormatStringDot(data.ManParams);
        else
           p = UtilTools.FormatStringDot(data.WomanParams);

		if(content.IndexOf("{Name}") > -1)
		{
			content = content.Replace("{Name}", playerName);
		}
		try
		{
			content = string.Format(content,p);
		}
		catch (Exception ex)
		{
			LogSystem.LogError(ex.ToString());
		}
		
		return content;
	}

	/// <summary>
	/// Uses the last path segment as the asset name: "a/b/npc01" loads "npc01", and a path without
	/// "/" is used whole. The sentence, job and sex travel as args to OnLoadTaskModeComplete.
	/// </summary>
	private void SetHeadModel3D(string path, TaskSentence sentencen, int ijob = -1, int isex = -1)
	{
		int lastIndex = path.LastIndexOf("/");
		string fName = string.Empty;
		if(lastIndex < 0)
		{
			fName = path;
		}
		else
		{
			fName = path.Substring(lastIndex + 1);
		}

        ResourceManager.LoadModel(path, fName, OnLoadTaskModeComplete, true, sentencen, ijob, isex);
	}
	
	void OnLoadTaskModeComplete(GameObject go, params object[] args)
	{
        // Args arrive as [sentence, job, sex]; anything shorter is ignored.
        if (args == null || args.Length < 3)
        {
            return;
        }

		var sentence = args[0] as TaskSentence;
        int ijob = (int)args[1];
        int isex = (int)args[2];
		
		 if(go && sentence != null) 
		{
			 // If the panel was hidden while the model loaded, the model is destroyed instead of
			 // shown.
			 if (!IsShow())
			 {
				DestroyUtils.GameDestory(go);
				 return;
			 }

			moHeadModel = go;
			moHeadModel.name = AssemblerControl.FBX;
		   //将模型设置成隐藏，配置摄像头相关之后显示模型，防止图片加载时闪烁
			moHeadModel.SetActive(false);
		    SetHeadModel3D(moHeadModel, sentence, ijob, isex);
		}
	}


	/// <summary>
	/// Builds the UI render of modelObj after destroying any previous one. Placement comes from the
	/// sentence's strings, and GetAllSetPos replaces it when job and sex are given, as for player
	/// lines.
	/// </summary>
	private void SetHeadModel3D(GameObject modelObj, TaskSentence sentence, int ijob = -1, int isex = -1)
	{
		if(mUModelInfo != null)
		{
			ModelUIManager.DestroryUIModel(mUModelInfo);
		}

		if (modelObj == null)
			return;

		Vector3 vRolePos		= UtilTools.ParseVector3(sentence.vRolePos);
		float	fRotationY		= sentence.fRoleRotateY;
		Vector3 vCameraPos		= UtilTools.ParseVector3(sentence.vCameraPos);
		Vector3 vCameraRot		= UtilTools.ParseVector3(sentence.vCameraRot);

		if (ijob != -1 && isex != -1)
		{
			GetAllSetPos(ijob, isex, ref vRolePos,ref fRotationY,ref vCameraPos, ref vCameraRot);

			if (ijob == DefineConst.CONST_SOLDIER && isex == 2 && modelObj.GetComponent<WeaponHide>() == null)
				modelObj.AddComponent<WeaponHide>();
		}

		// The role x is shifted left by 5 / 10 = 0.5. The final argument is true for NPC
		// sentences.
		mUModelInfo = ModelUIManager.CreateUIModel3(modelObj, fRotationY, vRolePos.x - 5 / (float)10, vRolePos.y, vRolePos.z, vCameraPos, vCameraRot, sentence.strShaderPath, sentence.Type != (int)TASK_DIALOG_TYPE.TDT_PLAYER);
		// Scale is applied only when fRoleScale is positive; 0 or a negative value keeps the
		// model's own scale.
		if(sentence.fRoleScale > 0)
		{
			modelObj.transform.localScale = Vector3.one *sentence.fRoleScale;
		}

		// The shared leftTop and leftBottom transforms are moved for every sentence according to
		// its type, so no setting carries over from the previous sentence.
		mUModelInfo.vp.topLeft = leftTop;
		mUModelInfo.vp.bottomRight = leftBottom;

		if (sentence.Type == (int)TASK_DIALOG_TYPE.TDT_PLAYER)
		{
			mUModelInfo.vp.topLeft.localPosition = topPos;
			mUModelInfo.vp.bottomRight.localPosition = bottomPos;
		}
		else
		{
			mUModelInfo.vp.topLeft.localPosition = topPosNPC;
			mUModelInfo.vp.bottomRight.localPosition = bottomPosNPC;
		}	
		mUModelInfo.camera.nearClipPlane = 0.01f;
		mUModelInfo.vp.sourceCamera = GUIManager.GetCurrentCamera();
		AnimationProxy animation = modelObj.GetComponent<AnimationProxy>();

		// The model stays inactive until OnMainClipLoaded activates it once its main clip has
		// loaded.
		if(animation != null)
		{
			if(!string.IsNullOrEmpty(sentence.strAction))
			{
				var logicControl = Instance.Get<ActionControl>();
				if(logicControl != null)
				{ 
					CRoleObject role = ObjectManager.mRole;
					if (role != null)
					{
						// When the player role's job is CONST_SHAMEN, the dialogue action replaces
						// the sentence's action. Because the check reads the player role, this
						// happens on NPC sentences too.
						if (role.job != DefineConst.CONST_SHAMEN)
						{
							animation.SetOnMainClipLoaded(OnMainClipLoaded, sentence.strAction);
							logicControl.DoAction(animation, sentence.strAction, string.Empty, null);
						}
						else
						{
							animation.SetOnMainClipLoaded(OnMainClipLoaded, ActionName.DIALOGUE);
							logicControl.DoAction(animation, ActionName.DIALOGUE, string.Empty, null);
						}
					}
				}
			}
			else
			{
				animation.SetOnMainClipLoaded(OnMainClipLoaded, string.Empty);
			}
		}
	}

	private void OnMainClipLoaded(AnimationProxy ani)
	{
		if(ani != null && ani.gameObject != null)
		{
			GameObjectUtils.SetActive(ani.gameObject, true);
		}
	}

	#region " private method "

	//获得所有的位置
	private bool GetAllSetPos(int ijob, int isex,ref Vector3 rolePos, ref float fRotationY ,ref Vector3 vCameraPos, ref Vector3 vCameraRot)
	{
		// Maps job and sex to a config key. Any sex other than CONST_MALE selects the female key.
		string name = string.Empty;
		if (ijob == DefineConst.CONST_SOLDIER)
		{
			if (isex == DefineConst.CONST_MALE)
				name = "DialogNanQiang";
			else
				name = "DialogNvQiang";
		}
		else if (ijob == DefineConst.CONST_TAOIST)
		{
			if (isex == DefineConst.CONST_MALE)
				name = "DialogNanJing";
			else
				name = "DialogNvJing";
		}
		else if (ijob == DefineConst.CONST_MAGE)
		{
			if (isex == DefineConst.CONST_MALE)
				name = "DialogNanZhang";
			else
				name = "DialogNvZhang";
		}
		else if (ijob == DefineConst.CONST_SHAMEN)
		{
			if (isex == DefineConst.CONST_MALE)
				name = "DialogNanGong";
			else
				name = "DialogNvGong";
		}
		else if (ijob == DefineConst.CONST_LONGXIAODAO)
		{
			if (isex == DefineConst.CONST_MALE)
				name = "DialogNanLong";
			else
				name = "DialogNvLong";
		}
		
		var info = GameConfigManager.GetConfigDataById(name);
		return GetAllSetPos(info, ref rolePos, ref fRotationY, ref vCameraPos, ref vCameraRot);
	}

	/// <summary>
	/// Expects four ";"-separated fields: rotation Y, role position, camera position and camera
	/// rotation. Any other count returns false and leaves the refs unchanged; with four, each ref
	/// is overwritten by its parse.
	/// </summary>
	private bool GetAllSetPos(string info, ref Vector3 rolePos, ref float fRotationY ,ref Vector3 vCameraPos, ref Vector3 vCameraRot)
	{
		if (string.IsNullOrEmpty(info))
			return false;
		string[] readpos = info.Split(new char[] { ';' });
		if (readpos.Length != 4)
		{
			return false;
		}

		fRotationY = UtilTools.FloatParse(readpos[0]);
		UtilTools.TryParseVector3(readpos[1], out rolePos);
		UtilTools.TryParseVector3(readpos[2], out vCameraPos);
		UtilTools.TryParseVector3(readpos[3], out vCameraRot);
		return true;
	}
	#endregion

}

/// <summary>
/// Argument object passed to TaskDialoguePanel's OnShow.
/// </summary>
public class Dialogue
{
	public string		talkId;
	public System.Action	callFunction;
	public bool			b_Auto;
	public bool			isShowCg;

	private Dialogue(string talkId, System.Action call, bool isAuto = false, bool isCg = false)
	{
		this.talkId = talkId;
		this.callFunction = call;
		this.b_Auto = isAuto;
		this.isShowCg = isCg;
	}

	private static Dialogue mDialogue = null;
	/// <summary>
	/// Returns one shared instance, reset to an empty id, no callback, manual mode and no CG.
	/// Callers set the fields after each call, and a later call also resets the instance an open
	/// dialogue panel is holding.
	/// </summary>
	public static Dialogue getInstance()
	{
		if (mDialogue == null)
			mDialogue = new Dialogue(string.Empty, null, false, false);

		mDialogue.talkId = string.Empty;
		mDialogue.callFunction = null;
		mDialogue.b_Auto = false;
		mDialogue.isShowCg = false;
		return mDialogue;
	}
}

/// <summary>
/// Pop-up that animates a finished task's title and destroys itself when the back alpha tween ends.
/// </summary>
public class TaskFinishPanel : IView 
{
	private GameObject mtaskFinish;
	private UILabel mLabel;
	
	public TaskFinishPanel():base("TaskFinishPanel")
	{
		uiFlag = DefineConst.UI_TYPE_TASK_FINISH;
		isPop = true;
	}
	
	public override void OnStart()
	{
		mtaskFinish = GetChild("taskFinish");
		mLabel = GetChild<UILabel>("taskFinish/back/Label");
	}
	
	public override void OnDestroy()
	{
		mtaskFinish = null;
		mLabel = null;
		
		base.OnDestroy();
	}
	
	public override void OnShow()
	{
		base.OnShow();
	}
	
	public override void OnShow(object arge)
	{
		base.OnShow(arge);
		
		// Returns without animating if arge is not a TaskItemData or its task has no TaskVo.
		TaskItemData temp = arge as TaskItemData;
		if(temp == null)
		{
			return;
		}
		
		TaskVo vo = TaskManager.GetTaskById(temp.taskNo);
		if(vo == null)
		{
			return;
		}
		
		mtaskFinish.gameObject.SetActive(true);
		
		mLabel.text = TaskManager.GetString(vo.Title);
		SoundControl.PlayUIAudio((int)UIAudio.GAIN_QUEST);
		
		// Each tween is reset before playing, so repeated shows restart from the beginning.
		TweenScale scaleWhiteMask = IView.GetChild<TweenScale>("whitemask", mtaskFinish);
		scaleWhiteMask.ResetToBeginning();
		scaleWhiteMask.PlayForward();
		
		TweenAlpha alphaWhiteMask = IView.GetChild<TweenAlpha>("whitemask", mtaskFinish);
		alphaWhiteMask.ResetToBeginning();
		alphaWhiteMask.PlayForward();
		
		TweenScale scaleBack = IView.GetChild<TweenScale>("back", mtaskFinish);
		scaleBack.ResetToBeginning();
		scaleBack.PlayForward();
		
		TweenAlpha alphaBack = IView.GetChild<TweenAlpha>("back", mtaskFinish);
		alphaBack.ResetToBeginning();
		alphaBack.PlayForward();
		
		// Only the end of alphaBack triggers destruction of the view.
		alphaBack.SetOnFinished(SetOnFinishedDel);
	}
	
	private void SetOnFinishedDel()
	{
		GUIManager.DestroyView<TaskFinishPanel>();
	}
	
	public override void OnHide()
	{
		base.OnHide();
	}
	public override void OnClick(GameObject sender, System.Object param)
	{
	}
	
	//任务完成的点击事件
	private void OnClickTaskFinishHandler()
	{
	}
	
	
	
	private void OnClickLabelHandler()
	{
	
	}
}

/// <summary>
/// Shows award pop-ups one at a time. Each list is queued and shown at once only when no
/// TaskFinishPropsPanel exists; the panel calls CountinueShow when its close animation ends.
/// </summary>
public class TaskFinishPropsTool
{
	private static Queue<object> mQueue = new Queue<object>();
	
	public static void ShowFinishProps(object arge)
	{
		mQueue.Enqueue(arge);
		if (!GUIManager.HasView<TaskFinishPropsPanel>())
		{
			CountinueShow();
		}
	}
	
	/// <summary>
	/// Destroys the current panel before showing the next list, so each list gets a fresh view; an
	/// empty queue does nothing.
	/// </summary>
	public static void CountinueShow()
	{
		if (mQueue.Count > 0)
		{
			if (GUIManager.HasView<TaskFinishPropsPanel>())
			{
				GUIManager.DestroyView<TaskFinishPropsPanel>();
			}
			GUIManager.ShowView<TaskFinishPropsPanel>(mQueue.Dequeue());
		}
	}
}

/// <summary>
/// Award pop-up; the tweens on the taskFinish object serve as its close animation, which is
/// triggered by a click.
/// </summary>
public class TaskFinishPropsPanel : IView 
{
	//显示框的缩放动画
	private TweenScale taskFinishScale;
    private TweenAlpha taskFinishAlpha;
	/// <summary>
	/// Four item slots, so awards beyond the fourth are not shown.
	/// </summary>
	private GameObject[] mItems = new GameObject[4];
	
	public TaskFinishPropsPanel():base("TaskFinishPropsPanel")
	{
		uiFlag = DefineConst.UI_TYPE_TASK_FINISH;
		isPop = true;
	}
	
	public override void OnStart()
	{
		GameObject mtaskFinish = GetChild("taskFinish");
		taskFinishScale = mtaskFinish.GetComponent<TweenScale>();
		// Both tweens start disabled; OnClick plays them and uses the scale tween's enabled state
		// to detect a running close.
		taskFinishScale.enabled = false;
		
		taskFinishAlpha = mtaskFinish.GetComponent<TweenAlpha>();
		taskFinishAlpha.enabled = false;
		
		mItems[0] = GetChild("taskFinish/Item0");
		mItems[1] = GetChild("taskFinish/Item1");
		mItems[2] = GetChild("taskFinish/Item2");
		mItems[3] = GetChild("taskFinish/Item3");
		
	}
	
	public override void OnShow(object arge)
	{
		base.OnShow(arge);
		
		List<AwardItem> temp = arge as List<AwardItem>;
		
		// The sound plays even when arge is not an award list.
		SoundControl.PlayUIAudio((int)UIAudio.GAIN_QUEST);
		
		if(temp == null) 
		{
			return;
		}
		
		Vector3 postion = Vector3.zero;
		// Centres the items: one at x 0, two at x ±80, three at x -125, 0 and 125, all at y -77.7.
		// With four items the target positions are left as configured.
		if(temp.Count == 1)
		{
			postion.y = -77.7f;
			mItems[0].GetComponent<TweenPosition>().to = postion;
		}
		else if(temp.Count == 2)
		{
			postion.x = -80;
			postion.y = -77.7f;
			mItems[0].GetComponent<TweenPosition>().to = postion;
			
			postion.x = 80;
			postion.y = -77.7f;
			mItems[1].GetComponent<TweenPosition>().to = postion;
		}
		else if(temp.Count == 3)
		{
			postion.x = -125;
			postion.y = -77.7f;
			mItems[0].GetComponent<TweenPosition>().to = postion;
			
			postion.x = 0;
			postion.y = -77.7f;
			mItems[1].GetComponent<TweenPosition>().to = postion;
			
			postion.x = 125;
			postion.y = -77.7f;
			mItems[2].GetComponent<TweenPosition>().to = postion;
		}
		
		
		for(int i = 0; i < mItems.Length; i ++)
		{
			if( i < temp.Count) 
			{
				mItems[i].SetActive(true);
				SetTextureData(mItems[i], temp[i]);
			}
			else
			{
				mItems[i].SetActive(false);
			}
		}
	}
	
	public override void OnHide()
	{
		base.OnHide();
	}
	
	public override void OnDestroy()
	{
		mItems = null;
		taskFinishScale.onFinished.Clear();
		taskFinishScale = null;
		taskFinishAlpha = null;
		
		base.OnDestroy();
	}
	
	public override void OnClick(GameObject sender, System.Object param)
	{
		// Starts the close animation only if the scale tween is not already running, so repeated
		// clicks do not restart it. When it finishes, the panel hides and the next queued list is
		// shown.
		if(!taskFinishScale.isActiveAndEnabled) 
		{
			taskFinishScale.ResetToBeginning();
			taskFinishScale.PlayForward();	
			
			taskFinishAlpha.ResetToBeginning();
			taskFinishAlpha.PlayForward();	
			
			taskFinishScale.SetOnFinished(new EventDelegate(SetOnFinishedHide));
		}
	}
	
	
	private void SetOnFinishedHide()
	{
		Hiding();
		TaskFinishPropsTool.CountinueShow();
	}
	
	//设置纹理
	private void SetTextureData(GameObject item, AwardItem data)
	{
		// Fills one slot by award kind. Value awards show the abbreviated count as the name;
		// equipment and items show a quality-coloured name; items and property values show the
		// count on the label. Quality sprites are named "quality" plus the level, so level 3 gives
		// "quality3".
		UILabel label = IView.GetChild<UILabel>("label", item);
		UILabel name = IView.GetChild<UILabel>("name", item);
		UITexture propTexture =  IView.GetChild<UITexture>("box", item);
		UISprite qualitySprite = IView.GetChild<UISprite>("quality", item);
		
		if(data.isValue)
		{
			name.text = UtilTools.ConvertNumber(data.num);
			qualitySprite.spriteName = UtilTools.StringBuilder("quality" + data.quality);
			qualitySprite.gameObject.SetActive(true);
			UtilTools.SetItemTexture(propTexture, data.itemId);
		}
		else if(data.type == AwardItem.AwardType.Equip)
		{
			qualitySprite.gameObject.SetActive(true);
			qualitySprite.spriteName = UtilTools.StringBuilder("quality" + data.quality);
			UtilTools.SetItemTexture(propTexture, data.itemId);
			name.text = LabelTool.Quality(TextManager.GetNameString(data.itemId), data.quality);	
		}
		else if(data.type == AwardItem.AwardType.Item)
		{
			ItemInfo info = UtilsProp.GetItemInfo(data.itemId, 0);
			qualitySprite.gameObject.SetActive(true);
			qualitySprite.spriteName = UtilTools.StringBuilder("quality" + info.iColorLevel);
			label.text = data.num.ToString();
			UtilTools.SetItemTexture(propTexture, data.itemId);
			name.text = LabelTool.Quality(TextManager.GetNameString(data.itemId), info.iColorLevel);
		}
		else if(data.type == AwardItem.AwardType.PropertyValue)
		{
			PhotoInfo info = TaskManager.GetPhotoInfo(data.itemId);
			qualitySprite.gameObject.SetActive(true);
			qualitySprite.spriteName = UtilTools.StringBuilder("quality" + info.ColorLevel);
			UtilTools.SetMainTexture(propTexture, ResourceDefine.IconItemPath + info.Photo);
			label.text = data.num.ToString();
		}
	}
}

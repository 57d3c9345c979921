/*
 * Hosts the main in-game screen as a set of named child containers built in OnStart and drives
 * them all from the view's lifecycle and input events. Each dispatcher walks containerNameList in
 * registration order, looks each container up in containerList, and catches and logs a failing
 * container's exception so the rest still run. Public helpers fetch one container by its literal
 * child name, often show it if inactive, cast it to its concrete type and forward the call. The
 * view also owns a cross-server-war button whose visibility tracks IsCrossWar. OnDestroy destroys
 * the containers before ClearContainer nulls both collections, after which every dispatcher
 * returns at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMainViewPanel : IView
{
	/// <summary>
	/// Holds the dispatch order, while containerList gives lookup by name; the two hold the same
	/// names, and ClearContainer sets both to null.
	/// </summary>
	private List<string> containerNameList = new List<string>();
	private Dictionary<string, MainViewContainer> containerList = new Dictionary<string, MainViewContainer>();
  
  /// <summary>
  /// CrossWarBtn is still null here and the value is false, so the IsCrossWar setter only stores
  /// the flag and sends no message.
  /// </summary>
  public PlayerMainViewPanel() : base("PlayerMainViewPanel")
  {  
    this.isEffect = false;
    this.isSound = false;
    this.isGuideDefault = true;
    this.isDefault = true;
    this.uiFlag = 0;
    this.isMainView = true;
		this.IsCrossWar = false;
  }

  /// <summary>
  /// 玩家在跨服战地图
  /// </summary>
	private GameObject CrossWarBtn = null;
	/// <summary>
	/// Text label under the cross-war button's "Label" child, set in OnStart and written by
	/// SetAloneButtonTime.
	/// </summary>
	private UILabel AloneLableTime = null;
	private bool _iscrosswar = false;
	/// <summary>
	/// Every assignment of true sends the war-room custom message with argument 3, even if the flag
	/// was already true; false sends nothing. The button is toggled only once OnStart has found it.
	/// </summary>
	public	bool IsCrossWar
	{
		set
		{
			_iscrosswar = value;
			if(CrossWarBtn != null) 
			{ 
				CrossWarBtn.SetActive(_iscrosswar); 
			}
			if(_iscrosswar)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 3);
			}
		}
		get { return _iscrosswar; }
	}

	/// <summary>
	/// Returns false for a null or empty name, a null container or a name already in the list,
	/// leaving both collections unchanged. Collections nulled by ClearContainer are recreated here,
	/// so registration works again after a clear.
	/// </summary>
	private bool AddContainer(string name, MainViewContainer container)
	{
		if(string.IsNullOrEmpty(name) || null == container)
		{
			return false;
		}
		if(null == containerNameList)
		{
			containerNameList = new List<string>();
		}
		if(containerNameList.Contains(name))
		{
			return false;
		}
		containerNameList.Add(name);
		if(null == containerList)
		{
			containerList = new Dictionary<string, MainViewContainer>();
		}
		containerList[name] = container;
		return true;
	}

	/// <summary>
	/// Returns false if either collection is already null. Otherwise it empties and nulls both, so
	/// dispatchers return early and GetViewContainer returns null until AddContainer runs again.
	/// </summary>
	private bool ClearContainer()
	{
		if(null == containerNameList || null == containerList)
		{
			return false;
		}
		containerList.Clear();
		containerNameList.Clear();
		containerList = null;
		containerNameList = null;
		return true;
	}

	/// <summary>
	/// Returns null when the collections are cleared or the name was never registered. The name
	/// must not be null, because Dictionary.TryGetValue throws on a null key.
	/// </summary>
	public MainViewContainer GetViewContainer(string name)
	{
		if(null == containerList)
		{
			return null;
		}
		MainViewContainer container = null;
		containerList.TryGetValue(name, out container);
		return container;
	}

	/// <summary>
	/// Timer callback scheduled by OnRoleEnter and OnContainerShow; it only calls Instance.Get for
	/// RedTipManager and keeps no result.
	/// </summary>
	void OnRedTipManager()
	{
		Instance.Get<RedTipManager>();
	}

	public void OnRoleEnter()
	{
		// The timer is added before the null check, so it is scheduled even when no containers
		// exist. OnContainerShow uses the same timer name.
		TimerManager.AddTimer("RedTipManager", 3f, OnRedTipManager);
        if(null == containerNameList || null == containerList)
		{
			return;	
		}
		// Count is read once; only containers whose Enter flag is true receive OnRoleEnter. An
		// exception is logged under the container's name and the loop moves on.
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				if(containerList[containerNameList[i]].Enter)
					containerList[containerNameList[i]].OnRoleEnter();
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnRoleEnter:error ", ex.ToString());
			}
		}
	}

	/// <summary>
	/// Containers with their Exit flag set get OnSceneExit, then shared state is cleaned. The early
	/// return when the collections are null also skips the RedTipManager, team and nation-war
	/// cleanup below.
	/// </summary>
	public  void OnSceneExit()
	{
            if (null == containerNameList || null == containerList)
            {
                return;
            }
            int instCount = containerNameList.Count;
            for (int i = 0; i < instCount; ++i)
            {
                try
                {
                    if(containerList[containerNameList[i]].Exit)
					containerList[containerNameList[i]].OnSceneExit();
                }
                catch (Exception ex)
                {
                    LogSystem.LogError(containerNameList[i], "---->OnSceneExit:error", ex.ToString());
                }
            }
#region
            // Guarded by IsHave so Clean and the removal from Instance only run when a
            // RedTipManager is registered.
            if (Instance.IsHave<RedTipManager>())
            {
                Instance.Get<RedTipManager>().Clean();
                Instance.Clean<RedTipManager>();
            }
            #region 队伍成员
            // With no team member object there is nothing to destroy; the nation war flag reset
            // below runs either way.
            if (CreateTeamPanel.tMember != null)
            {
                CreateTeamPanel.tMember.Destroy();
                // Cleared after Destroy so a later scene exit does not destroy the same member
                // again.
                CreateTeamPanel.tMember = null;
            }
#endregion

            //国战退出
#region
            if (NationData.BInNationWarFightScene())
            {
                // The cross-war prompt flag is reset only while still in the nation-war fight
                // scene.
                if (ActiveFunctionPrompt.bIsCrossWar)
                    ActiveFunctionPrompt.bIsCrossWar = false;
            }
#endregion

#endregion
	}

	/// <summary>
	/// Only containers whose Default flag is true are shown; the others wait for a helper below to
	/// call their OnShow.
	/// </summary>
	void OnContainerShow()
	{
		TimerManager.AddTimer("RedTipManager", 3f, OnRedTipManager);
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				if(containerList[containerNameList[i]].Default)
					containerList[containerNameList[i]].OnShow();
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnShow:error", ex.ToString());
			}
		}
	}

	/// <summary>
	/// Stops at the first container whose OnClick returns true, so registration order decides who
	/// consumes a click. For example, if CharacterUnit returns true, MapUnit and later containers
	/// never see it. A throwing container is logged and the next one is tried.
	/// </summary>
	void OnContainerClick(GameObject go)
	{
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				if(containerList[containerNameList[i]].OnClick(go))
					break;
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnClick:error", ex.ToString());
			}
		}
	}

	/// <summary>
	/// Every container receives the selection with the raw param; none can stop it from reaching
	/// the rest.
	/// </summary>
	void OnContainerSelect(GameObject go, object param)
	{
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				containerList[containerNameList[i]].OnSelected(go, param);
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnClick:error", ex.ToString());
			}
		}
	}

	/// <summary>
	/// Every container receives the press; the bool comes from OnPress's parse of param.
	/// </summary>
	void OnContainerPress(GameObject go, bool bPress)
	{
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				containerList[containerNameList[i]].OnPress(go, bPress);
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnPress:error", ex.ToString());
			}
		}
	}

	/// <summary>
	/// Same fan-out as OnContainerPress, for 3D presses.
	/// </summary>
	void OnContainer3DPress(GameObject go, bool bPress)
	{
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				containerList[containerNameList[i]].On3DPress(go, bPress);
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->On3DPress:error", ex.ToString());
			}
		}
	}

	/// <summary>
	/// Hides every container regardless of its flags.
	/// </summary>
	void OnContainerHide()
	{
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				containerList[containerNameList[i]].OnHide();
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnHide:error", ex.ToString());
			}
		}
	}

	/// <summary>
	/// Calls OnDestroy on every container; OnDestroy runs this before ClearContainer, which would
	/// otherwise make the loop return at once.
	/// </summary>
	void OnContainerDestroy()
	{
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				containerList[containerNameList[i]].OnDestroy();
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnDestroy:error", ex.ToString());
			}
		}
	}

  /// <summary>
  /// Registers itself with Instance before building the containers. Each child lookup has its own
  /// try, so one failing child does not stop the rest.
  /// </summary>
  public override void OnStart()
  {
    base.OnStart();
	// The shown main screen is the one Instance.Get hands out (CRoleObject sets IsCrossWar there).
	Instance.Set<PlayerMainViewPanel>(this);
	//create child container
	try
	{
		// Registration order below fixes dispatch order and which container consumes clicks first.
		// Keys come from the found object's name, and the helpers look up literals such as
		// "TaskUnit", so the two must match.
		GameObject goContainer = this.GetChild("CharacterUnit");
		if(null != goContainer)
		{
			AddContainer(goContainer.name, new CharacterContainer(goContainer));
		}
	}catch(Exception ex){
		LogSystem.LogError("PlayerMainViewPanel :: CharacterUnit Init Error !  ----", ex.ToString());
	}

	try
	{
		GameObject goContainer = this.GetChild("MapUnit");
		if(null != goContainer)
		{
			AddContainer(goContainer.name, new MapContainer(goContainer));
		}
	}catch(Exception ex){
		LogSystem.LogError("PlayerMainViewPanel :: MapUnit Init Error !  ----", ex.ToString());
	}

	try
	{
		GameObject goContainer = this.GetChild("ChatUnit");
		if(null != goContainer)
		{
			AddContainer(goContainer.name, new ChatContainer(goContainer));
		}
	}catch(Exception ex){
		LogSystem.LogError("PlayerMainViewPanel :: ChatUnit Init Error !  ----", ex.ToString());
	}

	try
	{
		GameObject goContainer = this.GetChild("ThirdRoleUnit");
		if(null != goContainer)
		{
			AddContainer(goContainer.name, new ThirdPlayerContainer(goContainer));
		}
	}catch(Exception ex){
		LogSystem.LogError("PlayerMainViewPanel :: ThirdRoleUnit Init Error !  ----", ex.ToString());
	}

	try
	{
		GameObject goContainer = this.GetChild("TaskUnit");
		if(null != goContainer)
		{
			AddContainer(goContainer.name, new TaskEffectContainer(goContainer));
		}
	}catch(Exception ex){
		LogSystem.LogError("PlayerMainViewPanel :: TaskUnit Init Error !  ----", ex.ToString());
	}

	try
	{
		GameObject goContainer = this.GetChild("SkillUnit");
		if(null != goContainer)
		{
			AddContainer(goContainer.name, new SkillEffectContainer(goContainer));
		}
	}catch(Exception ex){
		LogSystem.LogError("PlayerMainViewPanel :: SkillUnit Init Error !  ----", ex.ToString());
	}

	try
	{
		GameObject goContainer = this.GetChild("LeftTab");
		if(null != goContainer)
		{
			AddContainer(goContainer.name, new LeftFunctionContainer(goContainer));
		}
	}catch(Exception ex){
		LogSystem.LogError("PlayerMainViewPanel :: LeftTab Init Error !  ----", ex.ToString());
	}
	
	try
	{
		GameObject goContainer = this.GetChild("RightTab");
		if(null != goContainer)
		{
			AddContainer(goContainer.name, new RightFunctionContainer(goContainer));
		}
	}catch(Exception ex){
		LogSystem.LogError("PlayerMainViewPanel :: RightTab Init Error !  ----", ex.ToString());
	}

	try
	{
			GameObject goContainer = this.GetChild("SkillControlPanel");
			if (null != goContainer)
			{
				AddContainer(goContainer.name, new SkillButtonContainer(goContainer));
			}
	}
	catch (Exception ex)
	{
			LogSystem.LogError("PlayerMainViewPanel :: SkillControlPanel Init Error !  ----", ex.ToString());
	}

	try
	{
			GameObject goContainer = this.GetChild("Pack");
			if (null != goContainer)
			{
				AddContainer(goContainer.name, new TempPackContainer(goContainer));
			}
	}
	catch (Exception ex)
	{
			LogSystem.LogError("PlayerMainViewPanel :: Pack Init Error !  ----", ex.ToString());
	}

	try
	{
		GameObject goContainer = this.GetChild("FunctionPromptUnit");
		if(null != goContainer)
		{
			AddContainer(goContainer.name, new FunctionPromptContainer(goContainer));
		}
	}catch(Exception ex){
		LogSystem.LogError("PlayerMainViewPanel :: FunctionPromptUnit Init Error !  ----", ex.ToString());
	}

	try
	{
		// The flag is set on the backing field, not the setter, so no war-room message is sent at
		// start; it is true only in a nation-war fight scene with the cross-war prompt flag set. A
		// missing child throws on .gameObject and is logged below.
		CrossWarBtn = this.GetChild("AloneCrossWarButton").gameObject;
		_iscrosswar = NationData.BInNationWarFightScene() && ActiveFunctionPrompt.bIsCrossWar;
		if(CrossWarBtn != null)
		{
			// Runs before SetActive, so an exception from a missing "Label" child skips setting
			// the button's visibility.
			AloneLableTime = CrossWarBtn.transform.FindChild("Label").GetComponent<UILabel>();
			CrossWarBtn.SetActive(_iscrosswar);
		}
	}catch(Exception ex){
		LogSystem.LogError("PlayerMainViewPanel :: FunctionPromptUnit Init Error !  ----", ex.ToString());
	}
  }

  /// <summary>
  /// Base show runs first, then the Default containers are shown.
  /// </summary>
  public override void OnShow()
  {
    base.OnShow();

    OnContainerShow();
  }

  /// <summary>
  /// param must be non-null: its ToString result is parsed to the bool passed to each container.
  /// </summary>
  public override void OnPress(UnityEngine.GameObject sender, object param)
  {
    base.OnPress(sender, param);
    
    if (sender == null)
      return;

    OnContainerPress(sender, UtilTools.BoolParse(param.ToString()));
  }

  public override void OnClick(UnityEngine.GameObject sender, object param)
  {
    base.OnClick(sender, param);
      if (sender == null)
          return;
	  // A click on the cross-war button opens the nation-select panel only in cross-war mode and
	  // only if it is not already open. The click is still forwarded to the containers afterwards.
	  if(CrossWarBtn != null && sender == CrossWarBtn && IsCrossWar && !GUIManager.HasView<CWarSelectNationPanel>())
	  {
		  GUIManager.ShowView<CWarSelectNationPanel>();
	  }
      OnContainerClick(sender);
  }

  /// <summary>
  /// Unlike press, param is forwarded unchanged.
  /// </summary>
  public override void OnSelect(UnityEngine.GameObject sender, object param)
  {
    base.OnSelect(sender, param);
    
    if (sender == null)
      return;

    OnContainerSelect(sender, param);
  }

  public override void On3DPress(UnityEngine.GameObject sender, object param)
  {
    base.On3DPress(sender, param);

    if (sender == null)
      return;

    // Same bool conversion as OnPress, so param must be non-null.
    OnContainer3DPress(sender, UtilTools.BoolParse(param.ToString()));
  }

  /// <summary>
  /// Containers are hidden first, then any registered RedTipManager is cleaned and removed, as on
  /// scene exit.
  /// </summary>
  public override void OnHide()
  {
    base.OnHide();

    OnContainerHide();

    if (Instance.IsHave<RedTipManager>())
    {
      Instance.Get<RedTipManager>().Clean();
      Instance.Clean<RedTipManager>();
    }
  }

  /// <summary>
  /// Unregisters from Instance first. The flag is reset through the field so no message is sent and
  /// the button is not toggled. Containers are destroyed before ClearContainer, and base.OnDestroy
  /// runs last.
  /// </summary>
  public override void OnDestroy()
  {
	  Instance.Clean<PlayerMainViewPanel>();
	  _iscrosswar = false;
	  if(CrossWarBtn != null) { CrossWarBtn = null; }
	  if(AloneLableTime != null) { AloneLableTime = null; }
	OnContainerDestroy();
	ClearContainer();
    base.OnDestroy();
  }

	/// <summary>
	/// 设置孤军奋战退出时间
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetAloneButtonTime(string text)
	{
		// Does nothing until OnStart has found the button's label.
		if(AloneLableTime != null)
		{
			AloneLableTime.text = text;
		}
	}

	#region 玩家第三视点相关接口
	/// <summary>
	/// 锁定目标
	/// </summary>
	/// <param name="selectobj">点击选中的目标</param>
	/// <param name="oldselectobj">上次选中的目标</param>
	public void OnSelectionThirdPlayer(CGameObject selectobj, CGameObject oldselectobj)
	{
		// Ignores a null selection or a missing ThirdRoleUnit. The old selection may be null and
		// is passed through.
		MainViewContainer container = GetViewContainer("ThirdRoleUnit");
		if(container == null || selectobj == null) { return; }
		ThirdPlayerContainer Third = container as ThirdPlayerContainer;
		if(Third != null)
		{
			Third.onSelectionChange(selectobj, oldselectobj);
		}
	}
	/// <summary>
	/// 关闭第三角色界面
	/// </summary>
	public void HidingThirdPlayerView()
	{
		// Hides only the third-role container; the other containers keep their state.
		MainViewContainer container = GetViewContainer("ThirdRoleUnit");
		if(container == null) { return; }
		ThirdPlayerContainer Third = container as ThirdPlayerContainer;
		Third.OnHide();
	}
	/// <summary>
	/// 获得第三角色选中目标标识符
	/// </summary>
	public SysUtils.ObjectID GetThirdPlayerSelecteIdent()
	{
		// Returns ObjectID.zero when the container is missing, inactive or has nothing selected.
		// Otherwise it returns the selected object's mstrIdent.
		MainViewContainer container = GetViewContainer("ThirdRoleUnit");
		if(container == null) { return SysUtils.ObjectID.zero; }
		if (container.Active)
		{
			ThirdPlayerContainer Third = container as ThirdPlayerContainer;
			CGameObject gameobj = Third.mCurSelectObj;
			if (gameobj == null)
				return SysUtils.ObjectID.zero;
			return gameobj.mstrIdent;
		}
		else
		{
			return SysUtils.ObjectID.zero;	
		}
	}
	#endregion

	#region 任务道具使用相关
	/// <summary>
	/// 设置任务道具使用进度条的显示与隐藏
	/// </summary>
	public void SetTaskUseItemVisible(bool visible)
	{
		// Shows the task container even when visible is false, then forwards with fixed flag
		// arguments.
		MainViewContainer container = GetViewContainer("TaskUnit");
		if(container == null) { return; }
		if(!container.Active)
		{
			container.OnShow();
		}
		TaskEffectContainer Task = container as TaskEffectContainer;
		Task.SetTaskUseItemVisible(visible, false, false, true, false, true);
	}
	/// <summary>
	/// 直接显示任务道具Icon信息
	/// </summary>
	/// <param name="isVisible">If set to <c>true</c> is visible.</param>
	/// <param name="strIconPath">String icon path.</param>
	/// <param name="strTxt">String text.</param>
	/// <param name="callFunc">Call func.</param>
	/// <param name="args">Arguments.</param>
	/// <param name="beffvisible">是显示Icon时是否开启特效</param>
	/// <param name="bmaskvisible">Icon上面是否需要遮挡一层灰色</param>
	public void DisplayItemIcon(bool isVisible = false, string strIconPath = "", string strTxt = "", TaskEffectContainer.Callback callFunc = null, object[] args = null, bool beffvisible = true, bool bmaskvisible = false, bool bCanAnswer = true)
	{
		// Unlike SetTaskUseItemVisible, a hide request on an inactive container returns without
		// showing it. Only a show request brings the container up first.
		TaskEffectContainer Task = GetViewContainer("TaskUnit") as TaskEffectContainer;
		if(Task == null) { return; }
		if(!Task.Active)
		{
			if(!isVisible)
				return;
			Task.OnShow();
		}
		// Visible requests pass fixed flags to DisplayIconEx; hide requests use the same fixed
		// flags as SetTaskUseItemVisible(false).
		if(isVisible)
			Task.DisplayIconEx(strIconPath, strTxt, callFunc, args, true, false, true);
		else
			Task.SetTaskUseItemVisible(false,false,false,true, false, true);
	}
	/// <summary>
	/// 任务使用物品
	/// </summary>
	/// <param name="itemId">物品ID</param>
	/// <param name="callFunc">回调</param>
	/// <param name="taskId">任务id</param>
	/// <param name="name">读条时name</param>
	/// <param name="barvisible">是否显示Icon框</param>
	/// <param name="labvisible">是否显示提示文字</param>
	/// <param name="namevisible">是否显示物品名称文字</param>
	public void TaskUseItem(string itemId, CheckPosManager.TaskUseItemFunc callFunc, int taskId, string name, bool barvisible = false, bool labvisible = false, bool namevisible = false)
	{
		// Shows the task container if needed, then starts its progress bar with all arguments
		// forwarded unchanged.
		MainViewContainer container = GetViewContainer("TaskUnit");
		if(container == null) { return; }
		if(!container.Active)
		{
			container.OnShow();
		}
		TaskEffectContainer task = container as TaskEffectContainer;
		task.TaskProgressBar(itemId, callFunc, taskId, name, barvisible, labvisible, namevisible);
	}

  public void StartCaiTime(string itemId, CheckPosManager.TaskUseItemFunc callFunc, int taskId, string name, bool barvisible = false, bool labvisible = false, bool namevisible = false)
  {
    // Same path as TaskUseItem: show the task container if needed, then start TaskProgressBar with
    // the same arguments.
    MainViewContainer container = GetViewContainer("TaskUnit");
    if (container == null) { return; }
    if (!container.Active)
    {
      container.OnShow();
    }
    TaskEffectContainer task = container as TaskEffectContainer;
    task.TaskProgressBar(itemId, callFunc, taskId, name, barvisible, labvisible, namevisible);
  }

  /// <summary>
  /// 中断换车
  /// </summary>
  /// <param name="value"></param>
  public void BreakChangeCar(bool value)
  {
    // Only true acts: it clears the static change-car flag and sends the guild resource battle
    // message with arguments 7 and 6.
    if (value)
    {
      TaskEffectContainer.IsChangeCar = false;
      GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, 7, 6);
    }
  }
  /// <summary>
  /// 中断读条技能
  /// </summary>
  /// <param name="value"></param>
  public void BreakReleaseSkill(bool value)
  {
    // Only true acts; the task container is interrupted without being shown first.
    if (value)
    {
      MainViewContainer container = GetViewContainer("TaskUnit");
      if (container != null)
      {
        TaskEffectContainer task = container as TaskEffectContainer;
        task.BreakReleaseMagic();
      }
    }
  }

	/// <summary>
	/// 中断采集或者使用道具
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void BreakCaiTime(bool value)
	{
		// The task container is shown first in both branches. True interrupts the progress bar;
		// false interrupts a manor collection only while the static gathering flag is set.
		MainViewContainer container = GetViewContainer("TaskUnit");
		if(container == null) { return; }
		if(!container.Active)
		{
			container.OnShow();
		}
		TaskEffectContainer task = container as TaskEffectContainer;
		// 如果是采集中断采集
		if(value) 
		{
			task.BreakProgressBar(value);
		}
		else
		{
			if(TaskEffectContainer.IsGethering) 
			{
				task.BreakManorCollect();
			}
		}
	}
	#endregion

	#region 技能读条进度条使用相关
    /// <summary>
    /// 开始使用技能进度条
    /// </summary>
    /// <param name="time"></param>
	public void StartSkillTime(float time)
	{
		// Shows the skill container if needed, then starts its bar with the given time.
		MainViewContainer container = GetViewContainer("SkillUnit");
		if(container == null) { return; }
		if(!container.Active)
		{
			container.OnShow();
		}
		SkillEffectContainer skill = container as SkillEffectContainer;
		skill.StartSkillTime(time);
	}
    /// <summary>
    /// 打断技能进度条
    /// </summary>
    public void BreakSkillTime()
	{
		// Shows the skill container even just to break its bar.
		MainViewContainer container = GetViewContainer("SkillUnit");
		if(container == null) { return; }
		if(!container.Active)
		{
			container.OnShow();
		}
		SkillEffectContainer skill = container as SkillEffectContainer;
		skill.BreakSkillTime();
	}
	#endregion

    #region 挂机回调函数
    /// <summary>
    /// 挂机回调函数
    /// </summary>
    /// <param name="result"></param>
      public void HangUpClickCallBack(bool result)
      {
          // Shows the right tab if needed and passes the hang-up result through.
          MainViewContainer container = GetViewContainer("RightTab");
          if (container == null) { return; }
          if (!container.Active)
          {
              container.OnShow();
          }
          RightFunctionContainer Right = container as RightFunctionContainer;
          Right.HangUpCallBack(result);
      }
    #endregion

    #region 聊天相关

    /// <summary>
	///添加聊天信息
	/// </summary>
	/// <param name="value"></param>
    public void AddChildInfo(ChatInfo value)
    {
        // Null messages and messages whose sender name is blacklisted are dropped before the chat
        // container is touched.
        if (value == null)
            return;
        if (!BlackNameInfo.IsBlackFriend(value.name))
        {
            MainViewContainer container = GetViewContainer("ChatUnit");
            if (container == null) { return; }
            if (!container.Active)
            {
                container.OnShow();
            }
            ChatContainer Chat = container as ChatContainer;
            Chat.AddAllChatInfoToChatItem(value);
        }
    }

    public void AddSpeakerInfo(ChatInfo value)
    {
        // Unlike AddChildInfo, there is no null check or blacklist filter before the message
        // reaches the chat container.
        MainViewContainer container = GetViewContainer("ChatUnit");
        if (container == null) { return; }
        if (!container.Active)
        {
            container.OnShow();
        }
        ChatContainer Chat = container as ChatContainer;
        Chat.AddAllChatInfoToChatItem(value);
    }
	/// <summary>
	///闪动聊天框
	/// </summary>
	/// <param name="bShow"></param>
	public void SetFlashEnable(bool bShow)
	{
		// Shows the chat container if needed, then sets its flashing state.
		MainViewContainer container = GetViewContainer("ChatUnit");
		if(container == null) { return; }
		if(!container.Active)
		{
			container.OnShow();
		}
		ChatContainer Chat = container as ChatContainer;
		Chat.SetFlashEnable(bShow);
	}

     #endregion

    #region 其他相关
    /// <summary>
    /// target picks what moves: 0 and 1 and 4 and 5 move the portrait area with different arguments,
    /// 2 opens the left buttons, 3 the right tab; any other value does nothing. Inactive containers
    /// are never shown here.
    /// </summary>
    public void SetPanelPos(int target)
    {
        if (target < 0) return;

        // 头像
        if (target == 0)
        {
            MainViewContainer container = GetViewContainer("CharacterUnit");
            if (container == null) { return; }

            if (!container.Active)
            {
                return;
            }
            CharacterContainer Character = container as CharacterContainer;
			Character.ForcedSetPos(true, true, 0);
        }
        // 怪物
        else if (target == 1)
        {
            MainViewContainer container = GetViewContainer("CharacterUnit");
            if (container == null) { return; }

            if (!container.Active)
            {
                return;
            }
            CharacterContainer Character = container as CharacterContainer;
			Character.ForcedSetPos(false, true, 1);
        }
        else if (target == 2)
        {
            MainViewContainer container = GetViewContainer("LeftTab");
            if (container == null) { return; }

            if (!container.Active)
            {
                return;
            }
            LeftFunctionContainer Character = container as LeftFunctionContainer;
            Character.OpenOrHideLeftFunctionBtn(true);
        }
        else if (target == 3)
        {
            MainViewContainer container = GetViewContainer("RightTab");
            if (container == null) { return; }

            if (!container.Active)
            {
                return;
            }
            RightFunctionContainer right = container as RightFunctionContainer;
            right.ForceOpenOrHide(true);
        }
        else if (target == 4) // 召唤兽
        {
            MainViewContainer container = GetViewContainer("CharacterUnit");
            if (container == null) { return; }

            if (!container.Active)
            {
                return;
            }
            CharacterContainer Character = container as CharacterContainer;
			Character.ForcedSetPos(true, false, 4);
        }
		else if(target == 5)
		{
			MainViewContainer container = GetViewContainer("CharacterUnit");
            if (container == null) { return; }

            if (!container.Active)
            {
                return;
            }
            CharacterContainer Character = container as CharacterContainer;
			Character.ForcedSetPos(true, false, 5);
		}
    }
    #endregion

    public void RegistTeamLeader(UserDelegate.OnCallBack callback)
    {
        // Unlike the other helpers, this neither checks Active nor shows the left tab before
        // registering the callback.
        MainViewContainer container = GetViewContainer("LeftTab");
        if (container == null) { return; }
        LeftFunctionContainer Character = container as LeftFunctionContainer;
        Character.RegistTeamLeader(callback);
    }

    #region UIEventListener Call Back
	public override void OnDragStart(GameObject sender, object param)
	{
		base.OnDragStart(sender, param);
		
		// Null senders are dropped after base handling, as in the other drag handlers; drag start
		// forwards only the object.
		if (sender == null)
			return;
		
		OnContainerDragStart(sender);
	}
	
    /// <summary>
    /// 拖拽中，Sender in (SkillDragItem)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="param"></param>
    public override void OnDrag(GameObject sender, object param)
    {
        base.OnDrag(sender, param);

        if (sender == null)
            return;

        // The only drag event that forwards param to the containers.
        OnContainerDrag(sender, param);
    }

	public override void OnDragEnd(GameObject sender, object param)
	{
		base.OnDragEnd(sender, param);

        if (sender == null)
            return;

        OnContainerDragEnd(sender);
	}
	
	public override void OnDragOver(GameObject sender, object param)
    {
        base.OnDragOver(sender, param);

        if (sender == null)
            return;

        OnContainerDragOver(sender);
    }

    public override void OnDragOut(GameObject sender, object param)
    {
        base.OnDragOut(sender, param);

        if (sender == null)
            return;

        OnContainerDragOut(sender);
    }
    #endregion

    #region Container call back
    /// <summary>
    /// Every container receives each drag; none can stop it from reaching the rest.
    /// </summary>
    void OnContainerDrag(GameObject go, object param)
    {
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				containerList[containerNameList[i]].OnDrag(go, param);
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnContainerDrag:error", ex.ToString());
			}
		}
    }

	/// <summary>
	/// Same fan-out as OnContainerDrag, without param.
	/// </summary>
	void OnContainerDragStart(GameObject go)
	{
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				containerList[containerNameList[i]].OnDragStart(go);
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnContainerDragStart:error", ex.ToString());
			}
		}
	}

	/// <summary>
	/// Same fan-out as OnContainerDragStart, for drag end.
	/// </summary>
	void OnContainerDragEnd(GameObject go)
	{
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				containerList[containerNameList[i]].OnDragEnd(go);
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnContainerDragEnd:error", ex.ToString());
			}
		}
	}

	/// <summary>
	/// Same fan-out as OnContainerDragStart, for drag over.
	/// </summary>
	void OnContainerDragOver(GameObject go)
	{
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				containerList[containerNameList[i]].OnDragOver(go);
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnContainerDragOver:error", ex.ToString());
			}
		}	
	}

	/// <summary>
	/// Same fan-out as OnContainerDragStart, for drag out.
	/// </summary>
	void OnContainerDragOut(GameObject go)
	{
        if (null == containerNameList || null == containerList)
		{
			return;	
		}
		int instCount = containerNameList.Count;
		for(int i=0; i<instCount; ++i)
		{
			try
			{
				containerList[containerNameList[i]].OnDragOut(go);
			}catch(Exception ex){
				LogSystem.LogError(containerNameList[i], "---->OnContainerDragOut:error", ex.ToString());
			}
		}	
	}
    #endregion
}

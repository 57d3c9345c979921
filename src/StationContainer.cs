/*
 * Drives a guild station tab with two halves: six guild facilities on the left and the current
 * guild task on the right. OnStart caches the widgets and starts loading the background material.
 * OnShow registers handlers and asks the server for building data and guild task info. Building
 * replies pass through OnRegistCallBackGuildBuild and GetServerMsgRefreshGuildAchitectureInfo into
 * RefreshGuildAchitectureInfo, once per facility, while task record and task info changes redraw
 * the task frame through DisplayTaskInfo. DisplayTaskInfo sets taskState, taskData and the button
 * state, and OnClick reads them to execute the task, walk to a check position, enter the station
 * or show a prompt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.dorlemex.chosen.structs;

/// <summary>
/// OnStart must run before DisplayTaskInfo can touch any widget, because every UI reference below
/// starts as null and is only filled in there.
/// </summary>
public class StationContainer : GuildContainer {

    #region [全局成员]
    private GameObject helpTips = null;
    public CheckPos checkPos = null;
    private UITexture stationTex = null;// 公会占地图

    private GameObject enterStationBtn = null;

    private UILabel taskTile = null;// 任务名称
    private UILabel taskDes = null;// 任务描述
    private UIGrid taskRewardGrid = null;// 任务奖励
    private UILabel remainTime = null;// 剩余时间
    private UIButton taskBtn = null;// 领取按钮
    private UILabel taskBtnLabel = null;// 领取按钮文字

    private GameObject rewardPart = null;
    private GameObject rewardItem1 = null;
    private GameObject rewardItem2 = null;
    private GameObject rewardItem3 = null;

    private GameObject taskDesLink = null;

    /// <summary>
    /// Rebuilt from each building reply with one entry per configured building. The same list
    /// instance is handed to GuildBuildPanel together with the two material counts.
    /// </summary>
    public List<GuildAchitecture> mGuildAchitectureList = new List<GuildAchitecture>();
    /// <summary>
    /// Icon transforms in facility order 0 to 5. A position in this list is the facility index:
    /// RefreshGuildAchitectureInfo uses it to pick the icon texture, and OnClick uses it to map a
    /// clicked object to the panel index.
    /// </summary>
    private List<Transform> mGuildArchitectureSlots = new List<Transform>();

    private UILabel mHallLabel = null;// 总堂
    private UISlider mHallSlider = null;// 总堂建设进度

    private UILabel mMineHollLabel = null;// 矿洞
    private UISlider mMineHollSlider = null;// 矿洞建设进度

    private UILabel mTradePlaceLabel = null;// 交易所
    private UISlider mTradePlaceSlider = null;// 交易所建设进度

    private UILabel mFourSymbolsPavilionLabel = null;// 四象阁
    private UISlider mFourSymbolsPavilionSlider = null;// 四象阁建设进度

    private UILabel mLibraryPavilionLabel = null;// 藏经阁
    private UISlider mLibraryPavilionSlider = null;// 藏经阁建设进度

    private UILabel mDevilDemonPoolLabel = null;// 妖魔池
    private UISlider mDevilDemonPoolSlider = null;// 妖魔池建设进度

    // 设施物资
    private long myMaterial = -1;
    /// <summary>
    /// Both values stay at -1 until the first building reply arrives. They are passed to
    /// GuildBuildPanel unchanged.
    /// </summary>
    private long guildMaterial = -1;

    /// <summary>
    /// Set only from GUILD entries in OnTaskInfoCallBack and shown as a raw number. When it is zero
    /// or below, the task button shows a prompt and an empty task list shows the time-up texts.
    /// </summary>
    private int iRemainTime = 0;

    /// <summary>
    /// Holds -1 when no task is shown or time is up, 0 when there is no guild task but time
    /// remains, and otherwise the status of the first guild task. OnClick acts only on 1 and 2.
    /// </summary>
    private int taskState = -1;
    private List<GameObject> rewardItemList = new List<GameObject>();
    /// <summary>
    /// Set at the end of OnStart. OnShow redraws the task frame only once this is true.
    /// </summary>
    private bool inited = false;

    /// <summary>
    /// First guild task from the latest DisplayTaskInfo call. ExecuteTask uses it when taskState is
    /// 1.
    /// </summary>
    private TaskItemData taskData = null;

    /// <summary>
    /// Filled by the asynchronous background load and assigned to stationTex when both exist.
    /// </summary>
    private Material mat = null;
    #endregion

    #region [内建构造]
    /// <summary>
    /// ///建筑数据
    /// </summary>
    public class GuildAchitecture {
        /// <summary>
        /// Facility position 0 to 5 as sent by the server. RefreshGuildAchitectureInfo draws
        /// nothing for any other value.
        /// </summary>
        public int index;
        /// <summary>
        /// Together with the facility type, this selects the config row that supplies NeedExp and
        /// the icon.
        /// </summary>
        public int lv;
        /// <summary>
        /// Current build progress, shown against NeedExp as text and as the slider fill.
        /// </summary>
        public long exp;
    }
    #endregion

    #region [覆盖方法]

    #region [OnStart]
    /// <summary>
    /// The six slots are added in the same order as the index branches in
    /// RefreshGuildAchitectureInfo. Reordering these lines would change which icon each server
    /// entry updates and which index a click sends to the build panel.
    /// </summary>
    override public void OnStart() {
        Transform slotTra = GetChild("LeftPart/Hall/Sprite").transform;
        mGuildArchitectureSlots.Add(slotTra); // 设施1  
        slotTra = GetChild("LeftPart/MineHoll/Sprite").transform;
        mGuildArchitectureSlots.Add(slotTra); // 设施2
        slotTra = GetChild("LeftPart/TradePlace/Sprite").transform;
        mGuildArchitectureSlots.Add(slotTra); // 设施3
        slotTra = GetChild("LeftPart/FourSymbolSpavilion/Sprite").transform;
        mGuildArchitectureSlots.Add(slotTra); // 设施4
        slotTra = GetChild("LeftPart/LibrarySpavilion/Sprite").transform;
        mGuildArchitectureSlots.Add(slotTra); // 设施5
        slotTra = GetChild("LeftPart/DevilDemonPool/Sprite").transform;
        mGuildArchitectureSlots.Add(slotTra); // 设施6

        mHallLabel = this.GetChild<UILabel>("LeftPart/Hall/LabelLv");
        mHallSlider = this.GetChild<UISlider>("LeftPart/Hall/Progress");
        mMineHollLabel = this.GetChild<UILabel>("LeftPart/MineHoll/LabelLv");
        mMineHollSlider = this.GetChild<UISlider>("LeftPart/MineHoll/Progress");
        mTradePlaceLabel = this.GetChild<UILabel>("LeftPart/TradePlace/LabelLv");
        mTradePlaceSlider = this.GetChild<UISlider>("LeftPart/TradePlace/Progress");
        mFourSymbolsPavilionLabel = this.GetChild<UILabel>("LeftPart/FourSymbolSpavilion/LabelLv");
        mFourSymbolsPavilionSlider = this.GetChild<UISlider>("LeftPart/FourSymbolSpavilion/Progress");
        mLibraryPavilionLabel = this.GetChild<UILabel>("LeftPart/LibrarySpavilion/LabelLv");
        mLibraryPavilionSlider = this.GetChild<UISlider>("LeftPart/LibrarySpavilion/Progress");
        mDevilDemonPoolLabel = this.GetChild<UILabel>("LeftPart/DevilDemonPool/LabelLv");
        mDevilDemonPoolSlider = this.GetChild<UISlider>("LeftPart/DevilDemonPool/Progress");

        helpTips = GetChild("Help");
        enterStationBtn = GetChild("LeftPart/EnterStation");

        taskTile = this.GetChild<UILabel>("RightFrame/Title/Label");
        taskDes = this.GetChild<UILabel>("RightFrame/TaskDes/Label");
        remainTime = this.GetChild<UILabel>("RightFrame/RemainTime");
        taskBtn = this.GetChild<UIButton>("RightFrame/TaskBtn");
        taskBtnLabel = this.GetChild<UILabel>("RightFrame/TaskBtn/Label");
        rewardPart = GetChild("RightFrame/RewardPart");
        rewardItem1 = GetChild("RightFrame/RewardPart/Item0");
        rewardItem2 = GetChild("RightFrame/RewardPart/Item1");
        rewardItem3 = GetChild("RightFrame/RewardPart/Item2");

        stationTex = this.GetChild<UITexture>("LeftPart/backTex");
        // Reward slots follow the award list order in DisplayTaskInfo, so at most three rewards
        // are shown.
        rewardItemList.Add(rewardItem1);
        rewardItemList.Add(rewardItem2);
        rewardItemList.Add(rewardItem3);

        taskDesLink = GetChild("RightFrame/TaskDes");

        // inited does not wait for this load. Once the callback has read the material and assigned
        // it, it hands args back to ResourceManager.UnloadAsset.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/guildstation"), (args) => {
            mat = args[0] as Material;

            if (mat != null && stationTex != null) {
                stationTex.material = mat;
            }
            ResourceManager.UnloadAsset(args);
        });

        inited = true;
    }
    #endregion

    #region [OnShow]
    /// <summary>
    /// The building handler is registered before its request is sent. The task info handler is
    /// appended last, after DisplayTaskInfo has drawn the frame from the data already cached in
    /// TaskRecord.
    /// </summary>
    override public void OnShow() {
        base.OnShow();
        CustomSystem.RegistCustomCallback(471, OnRegistCallBackGuildBuild);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, 0);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, (int)QuestMsg.UPDATE_QUEUE_INFO_BY_TYPE, (int)TaskType.Type.GUILD);
        Instance.Get<TaskRecord>().RegistCallback(UpdateTaskData);

        // DisplayTaskInfo dereferences the cached widgets, so it is skipped if OnStart has not run
        // yet.
        if (inited) {
            DisplayTaskInfo();
        }
        Instance.Get<TaskCustomLogic>().TaskInfoCallBack.AppendCalls(OnTaskInfoCallBack);
    }
    /// <summary>
    /// ///刷新服务器消息堂口建筑
    /// </summary>
    public void OnRegistCallBackGuildBuild(SysUtils.VarList args) {
        // Reading starts at position 2 of the VarList, which holds the sub-message type. After the
        // post-increment, index points at the payload, which starts at 3.
        int index = 2;
        var msgType = (GuildBuildMsgDefine.GuildBuildServerMsgToClient)args.GetInt(index++);
        // Only the GUILD_BUILDING_NONE sub-type is handled; any other sub-type is ignored.
        switch (msgType) {
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.GUILD_BUILDING_NONE://刷新服务器消息堂口建筑
                GetServerMsgRefreshGuildAchitectureInfo(args, index);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// ///获取服务器消息堂口建筑
    /// </summary>
    private void GetServerMsgRefreshGuildAchitectureInfo(SysUtils.VarList args, int index) {
        if (args == null) {
            return;
        }
        //我的物资
        myMaterial = args.GetInt64(index++);
        //堂会公共物资
        guildMaterial = args.GetInt64(index++);
        // Payload layout: my material (int64), guild material (int64), then index (int), level
        // (int) and exp (int64) for each building. The loop count comes from the local config
        // dictionary, not from the message. Example: with 6 config entries the two materials are
        // read at positions 3 and 4, and the buildings at positions 5 to 22.
        mGuildAchitectureList.Clear();
        for (int i = 0; i < GuildCfgManager.guildBuildConfigDataDic.Count; i++) {
            GuildAchitecture guildAchitecture = new GuildAchitecture();
            guildAchitecture.index = args.GetInt(index++);
            guildAchitecture.lv = args.GetInt(index++);
            guildAchitecture.exp = args.GetInt64(index++);
            mGuildAchitectureList.Add(guildAchitecture);
            if (mGuildAchitectureList.Count != 0) {
                // Each entry is drawn as soon as it is read. i is the list position, but the
                // facility that gets updated is chosen by the entry's own index field.
                RefreshGuildAchitectureInfo(mGuildAchitectureList[i].index, mGuildAchitectureList[i].lv, mGuildAchitectureList[i].exp);
            }
        }
    }
    /// <summary>
    /// Every branch does the same steps for a different facility. It looks up the config row by
    /// type and level, writes "progress/NeedExp" into the slider's child Label, sets the fill, sets
    /// "Lv" plus the level, and sets the icon. Example: progress 250, NeedExp 1000 and level 3 give
    /// "250/1000", a fill of 0.25 and "Lv3". A missing config row leaves that facility unchanged.
    /// </summary>
    private void RefreshGuildAchitectureInfo(int index, int lv, long curProgress) {
        if (index == 0) {//总堂
            GuildCfgManager.GuildBuildConfigInfo guildBuildConfigData = GuildCfgManager.GetGuildBuildConfigData(GuildCfgManager.GuildBuildType.HALL, lv);
            if (guildBuildConfigData != null) {
                Transform labelTrans = mHallSlider.transform.FindChild("Label");
                if(labelTrans != null){
                    UILabel curType = labelTrans.GetComponent<UILabel>();
                    if (curType != null) {
                         curType.text = UtilTools.StringBuilder(curProgress, "/", guildBuildConfigData.NeedExp);
                    }
                }
                // Dividing by a NeedExp of 0 would give infinity or NaN, so the fill is forced to
                // 0. Otherwise the long progress is divided in float, so 250 / 1000 gives 0.25.
                if (guildBuildConfigData.NeedExp.Equals(0)) {
                    mHallSlider.value = 0;
                } else {
                    mHallSlider.value = curProgress / (float)guildBuildConfigData.NeedExp;
                }
                if (mHallLabel != null) {
                    mHallLabel.text = UtilTools.StringBuilder("Lv", lv.ToString());
                }
                // The slot list is filled in OnStart. Position 0 is the hall icon, and its texture
                // name comes from this level's config row.
                if (mGuildArchitectureSlots.Count != 0) {
                    UITexture hallTex = mGuildArchitectureSlots[0].gameObject.GetComponent<UITexture>();
                    if (hallTex != null) {
                        UtilTools.SetMainTexture(hallTex, guildBuildConfigData.IconName);
                    }
                }
            }
        } else if (index == 1) {//矿洞
            // Same steps as the hall branch, using the MINEHOLE config, the mine widgets and slot
            // 1.
            GuildCfgManager.GuildBuildConfigInfo guildBuildConfigData = GuildCfgManager.GetGuildBuildConfigData(GuildCfgManager.GuildBuildType.MINEHOLE, lv);
            if (guildBuildConfigData != null) {
                Transform mineHole1 = mMineHollSlider.transform.FindChild("Label");
                if (mineHole1 != null) {
                    UILabel mineHolelabel = mineHole1.GetComponent<UILabel>();
                    if (mineHolelabel != null) {
                        mineHolelabel.text = UtilTools.StringBuilder(curProgress, "/", guildBuildConfigData.NeedExp);
                    }
                }
                if (guildBuildConfigData.NeedExp.Equals(0)) {
                    mMineHollSlider.value = 0;
                } else {
                    mMineHollSlider.value = curProgress / (float)guildBuildConfigData.NeedExp;
                }
                
                if (mMineHollLabel != null) {
                    mMineHollLabel.text = UtilTools.StringBuilder("Lv", lv.ToString());
                }
                if (mGuildArchitectureSlots.Count != 0) {
                    UITexture mineHolltex = mGuildArchitectureSlots[1].gameObject.GetComponent<UITexture>();
                    if (mineHolltex != null) {
                        UtilTools.SetMainTexture(mineHolltex, guildBuildConfigData.IconName);
                    }
                }
            }
        } else if (index == 2) {//交易所
            // Same steps using the TRADEPLACE config, the trade widgets and slot 2.
            GuildCfgManager.GuildBuildConfigInfo guildBuildConfigData = GuildCfgManager.GetGuildBuildConfigData(GuildCfgManager.GuildBuildType.TRADEPLACE, lv);
            if (guildBuildConfigData != null) {
                Transform transactionArea1 = mTradePlaceSlider.transform.FindChild("Label");
                if (transactionArea1 != null) {
                    UILabel transactionArealabel = transactionArea1.GetComponent<UILabel>();
                    if (transactionArealabel != null) {
                        transactionArealabel.text = UtilTools.StringBuilder(curProgress, "/", guildBuildConfigData.NeedExp);
                    }
                }
                if (guildBuildConfigData.NeedExp.Equals(0)) {
                    mTradePlaceSlider.value = 0;
                } else {
                    mTradePlaceSlider.value = curProgress / (float)guildBuildConfigData.NeedExp;
                }
                if (mTradePlaceLabel != null) {
                    mTradePlaceLabel.text = UtilTools.StringBuilder("Lv", lv.ToString());
                }
                if (mGuildArchitectureSlots.Count != 0) {
                    UITexture hallTex = mGuildArchitectureSlots[2].gameObject.GetComponent<UITexture>();
                    if (hallTex != null) {
                        UtilTools.SetMainTexture(hallTex, guildBuildConfigData.IconName);
                    }
                }
            }
        } else if (index == 3) {//四象
            // Same steps using the FOURSYMBOLSPAVILION config, its widgets and slot 3.
            GuildCfgManager.GuildBuildConfigInfo guildBuildConfigData = GuildCfgManager.GetGuildBuildConfigData(GuildCfgManager.GuildBuildType.FOURSYMBOLSPAVILION, lv);
            if (guildBuildConfigData != null) {
                Transform silkThreadPavilion1 = mFourSymbolsPavilionSlider.transform.FindChild("Label");
                if (silkThreadPavilion1 != null) {
                    UILabel silkThreadPavilionlabel = silkThreadPavilion1.GetComponent<UILabel>();
                    if (silkThreadPavilionlabel != null) {
                        silkThreadPavilionlabel.text = UtilTools.StringBuilder(curProgress, "/", guildBuildConfigData.NeedExp);
                    }
                }
                if (guildBuildConfigData.NeedExp.Equals(0)) {
                    mFourSymbolsPavilionSlider.value = 0;
                } else {
                    mFourSymbolsPavilionSlider.value = curProgress / (float)guildBuildConfigData.NeedExp;
                }

                if (mFourSymbolsPavilionLabel != null) {
                    mFourSymbolsPavilionLabel.text = UtilTools.StringBuilder("Lv", lv.ToString());
                }
                if (mGuildArchitectureSlots.Count != 0) {
                    UITexture hallTex = mGuildArchitectureSlots[3].gameObject.GetComponent<UITexture>();
                    if (hallTex != null) {
                        UtilTools.SetMainTexture(hallTex, guildBuildConfigData.IconName);
                    }
                }
            }
        } else if (index == 4) {//藏经阁
            // Same steps using the LIBRARYSPAVILION config, its widgets and slot 4.
            GuildCfgManager.GuildBuildConfigInfo guildBuildConfigData = GuildCfgManager.GetGuildBuildConfigData(GuildCfgManager.GuildBuildType.LIBRARYSPAVILION, lv);
            if (guildBuildConfigData != null) {
                Transform treasurePavilion1 = mLibraryPavilionSlider.transform.FindChild("Label");
                if (treasurePavilion1 != null) {
                    UILabel treasurePavilionlabel = treasurePavilion1.GetComponent<UILabel>();
                    if (treasurePavilionlabel != null) {
                        treasurePavilionlabel.text = UtilTools.StringBuilder(curProgress, "/", guildBuildConfigData.NeedExp);
                    }
                }
                if (guildBuildConfigData.NeedExp.Equals(0)) {
                    mLibraryPavilionSlider.value = 0;
                } else {
                    mLibraryPavilionSlider.value = curProgress / (float)guildBuildConfigData.NeedExp;
                }
                if (mLibraryPavilionLabel != null) {
                    mLibraryPavilionLabel.text = UtilTools.StringBuilder("Lv", lv.ToString());
                }
                if (mGuildArchitectureSlots.Count != 0) {
                    UITexture hallTex = mGuildArchitectureSlots[4].gameObject.GetComponent<UITexture>();
                    if (hallTex != null) {
                        UtilTools.SetMainTexture(hallTex, guildBuildConfigData.IconName);
                    }
                }
            }
        } else if (index == 5) {//妖魔池
            // Same steps using the DEVILDEMONPOOL config, its widgets and slot 5.
            GuildCfgManager.GuildBuildConfigInfo guildBuildConfigData = GuildCfgManager.GetGuildBuildConfigData(GuildCfgManager.GuildBuildType.DEVILDEMONPOOL, lv);
            if (guildBuildConfigData != null) {
                Transform treasurePavilion1 = mDevilDemonPoolSlider.transform.FindChild("Label");
                if (treasurePavilion1 != null) {
                    UILabel treasurePavilionlabel = treasurePavilion1.GetComponent<UILabel>();
                    if (treasurePavilionlabel != null) {
                        treasurePavilionlabel.text = UtilTools.StringBuilder(curProgress, "/", guildBuildConfigData.NeedExp);
                    }
                }
                if (guildBuildConfigData.NeedExp.Equals(0)) {
                    mDevilDemonPoolSlider.value = 0;
                } else {
                    mDevilDemonPoolSlider.value = curProgress / (float)guildBuildConfigData.NeedExp;
                }
                if (mDevilDemonPoolLabel != null) {
                    mDevilDemonPoolLabel.text = UtilTools.StringBuilder("Lv", lv.ToString());
                }
                if (mGuildArchitectureSlots.Count != 0) {
                    UITexture hallTex = mGuildArchitectureSlots[5].gameObject.GetComponent<UITexture>();
                    if (hallTex != null) {
                        UtilTools.SetMainTexture(hallTex, guildBuildConfigData.IconName);
                    }
                }
            }
        }
    }
    /// <summary>
    /// ///跳转到堂口建筑主界面
    /// </summary>
    private void OnShowGuildBuildMainPanelByIndex(int index) {
        // The view arguments are, in order: my material, guild material, the clicked facility
        // index and the building list. An open GuildBuildPanel is destroyed before ShowView is
        // called with these arguments.
        object[] args;
        args = new object[] { myMaterial, guildMaterial, index, mGuildAchitectureList };
        if (GUIManager.HasView<GuildBuildPanel>()) {
            GUIManager.DestroyView<GuildBuildPanel>();
        }
        GUIManager.ShowView<GuildBuildPanel>(args);//新界面
    }
    #endregion

    #region [OnClick]
    /// <summary>
    /// Dispatches on which cached object was clicked. Each branch is exclusive.
    /// </summary>
    override public void OnClick(GameObject go) {

        if (go.Equals(helpTips)) {
            GUIManager.ShowView<HelpPanel>("StationContainer");
        } else if (mGuildArchitectureSlots.Contains(go.transform)) {
            int index = mGuildArchitectureSlots.IndexOf(go.transform);
            if (index != -1) {
                OnShowGuildBuildMainPanelByIndex(index);
            }
        } else if (go.Equals(taskDesLink)) {
            // DisplayTaskInfo disables the task button for state 1, so only the description link
            // reaches ExecuteTask with the cached taskData.
            if (taskState == 1) {
                ExecuteTask(taskData);

            } else if (taskState == 2) {
                // For state 2 inside the station scene, the player walks to the guild check
                // position, or sees the Prompt1 message if none is registered. Outside the station
                // scene, the player enters it.
                if (GameSceneManager.bStationScene) {
                    CheckPos checkPos = CheckPosManager.GetCheckPos(TaskType.Type.GUILD);
                    if (checkPos != null) {
                        FindRoadTool.FindPath(GameSceneManager.sceneID.ToString(), checkPos.targetPos);
                    } else {
                        Prompt1();
                    }
                } else {
                    GuildDataManager.EnterGuildStation();
                }
            }
        } else if (go.Equals(enterStationBtn)) {
            // Inside the station scene only a prompt is shown instead of entering again.
            if (GameSceneManager.bStationScene) {
                Prompt2();
            } else {
                GuildDataManager.EnterGuildStation();
            }
        } else if (go.Equals(taskBtn.gameObject)) {
            // With no remaining time every press shows the Prompt message, whatever the task
            // state. With time left, only state 2 does anything, and it follows the same path as
            // the description link.
            if (iRemainTime <= 0) {
                Prompt();
            } else {
                if (taskState == 2) {
                    if (GameSceneManager.bStationScene) {
                        CheckPos checkPos = CheckPosManager.GetCheckPos(TaskType.Type.GUILD);
                        if (checkPos != null) {
                            FindRoadTool.FindPath(GameSceneManager.sceneID.ToString(), checkPos.targetPos);
                        } else {
                            Prompt1();
                        }
                    } else {
                        GuildDataManager.EnterGuildStation();
                    }
                }
            }
        }
    }
    #endregion

    #region [OnHide]
    /// <summary>
    /// Resetting taskState makes link and button clicks do nothing until DisplayTaskInfo runs
    /// again. Both task callbacks added in OnShow are removed, while the building message handler
    /// stays registered until OnDestroy.
    /// </summary>
    override public void OnHide() {
        base.OnHide();
        taskState = -1;
        Instance.Get<TaskRecord>().UnRegistCallback(UpdateTaskData);
        if (taskRewardGrid != null) {
            taskRewardGrid.ClearCustomGrid();
        }
        Instance.Get<TaskCustomLogic>().TaskInfoCallBack.RemoveCalls(OnTaskInfoCallBack);
    }
    #endregion

    #region [OnDestroy]
    /// <summary>
    /// Runs when the object is destroyed. It removes the task record callback and the building
    /// message handler, and drops cached widgets and lists.
    /// </summary>
    void OnDestroy() {
        Instance.Get<TaskRecord>().UnRegistCallback(UpdateTaskData);
        helpTips = null;
        stationTex = null;
        enterStationBtn = null;
        taskTile = null;
        taskDes = null;
        if (taskRewardGrid) {
            taskRewardGrid.ClearCustomGrid();
        }
        taskRewardGrid = null;
        remainTime = null;
        rewardPart = null;
        rewardItem1 = null;
        rewardItem2 = null;
        stationTex = null;
        mat = null;
        taskDesLink = null;
        rewardItemList.Clear();

        //注销服务器更新堂口建筑
        CustomSystem.UnRegistCustomCallback(471, OnRegistCallBackGuildBuild);

        mGuildAchitectureList.Clear();
        mGuildArchitectureSlots.Clear();
        mHallLabel = null;
        mHallSlider = null;
        mMineHollLabel = null;
        mMineHollSlider = null;
        mTradePlaceLabel = null;
        mTradePlaceSlider = null;
        mFourSymbolsPavilionLabel = null;
        mFourSymbolsPavilionSlider = null;
        mLibraryPavilionLabel = null;
        mLibraryPavilionSlider = null;
    }
    #endregion

    #endregion

    #region [成员方法]

    #region [更新任务信息]
    /// <summary>
    /// Expects args[0] to be a VarList and args[1] to be the read position. The first value is the
    /// task type. Only for GUILD is the next value read as the remaining time, after which the
    /// frame is redrawn. Example: with args[1] = 3, the type is read at 3 and the time at 4.
    /// </summary>
    private void OnTaskInfoCallBack(params object[] args) {
        if (args == null) {
            return;
        }
        SysUtils.VarList dataList = args[0] as SysUtils.VarList;
        if (dataList == null) {
            return;
        }
        int index = (int)args[1];
        int type = dataList.GetInt(index++);
        if (type == (int)TaskType.Type.GUILD) {
            iRemainTime = dataList.GetInt(index++);
            DisplayTaskInfo();
        }
    }
    #endregion

    #region [DisplayTaskInfo]
    /// <summary>
    /// Builds the right frame from the first guild task in TaskRecord, or from fallback texts when
    /// there is none. The button is re-enabled first, so only status 1 leaves it disabled after the
    /// call.
    /// </summary>
    private void DisplayTaskInfo() {
        remainTime.text = iRemainTime.ToString();
        taskBtn.isEnabled = true;
        List<TaskItemData> taskItemDataList = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.GUILD);
        if (taskItemDataList.Count > 0) {
            taskData = taskItemDataList[0];
            // The title comes from the task config found by taskNo. The description is formatted
            // by TaskRecord from that config and the live task data.
            TaskVo task = TaskManager.GetTaskById(taskData.taskNo);
            taskTile.text = TaskManager.GetString(task.Title);
            taskDes.text = Instance.Get<TaskRecord>().GetTaskFormatString(task, taskData);
            taskState = taskData.status;
            // Statuses 1 and 2 use the same label, but only status 1 disables the button. Other
            // statuses keep whatever label text was set before.
            if (taskData.status == 1) {
                taskBtnLabel.text = TextManager.GetUIString("UI20407");
                taskBtn.isEnabled = false;
            } else if (taskData.status == 2) {
                taskBtnLabel.text = TextManager.GetUIString("UI20407");
            }

            rewardPart.SetActive(true);

            // The award list is clipped to the three reward slots. Example: 5 awards fill slots 0
            // to 2, while 2 awards fill slots 0 and 1 and hide slot 2. An empty list returns early
            // and leaves the slots as they were.
            AwardVo awardVo = TaskManager.GetAwardById(task.AwardID);
            if (awardVo != null) {
                List<AwardItem> list = UtilTools.AwardVoToList(awardVo, true);
                int count = list.Count;
                if (count <= 0) {
                    return;
                }
                if (count > rewardItemList.Count) {
                    count = rewardItemList.Count;
                }

                for (int i = 0; i < rewardItemList.Count; i++) {
                    if (rewardItemList[i] != null) {
                        if (i < count) {
                            // A null award entry hides its slot instead of showing an item.
                            if (list[i] != null) {
                                rewardItemList[i].gameObject.SetActive(true);
                                PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(list[i].itemId, list[i].num);
                                ItemObjectShow.SingleItemShow(itemInfo, rewardItemList[i].transform, 0);
                            } else {
                                rewardItemList[i].gameObject.SetActive(false);
                            }
                        } else {
                            rewardItemList[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        } else {
            // No guild task and no time left: the reward part hides and taskState returns to -1.
            // With time left, taskState becomes 0, which no click branch acts on.
            if (iRemainTime <= 0) {//总活动时间到
                taskTile.text = TextManager.GetUIString("UI20411");
                taskDes.text = TextManager.GetUIString("UI20410");
                taskBtnLabel.text = TextManager.GetUIString("UI20411");
                rewardPart.SetActive(false);
                taskState = -1;
            } else {
                taskState = 0;
                taskTile.text = TextManager.GetUIString("UI20411");
                taskDes.text = TextManager.GetUIString("UI20403");
                taskBtnLabel.text = TextManager.GetUIString("UI20406");
                rewardPart.SetActive(false);
            }
        }
    }
    #endregion

    #region [Prompt]
    /// <summary>
    /// Makes sure SystemText is open, then runs OnCallSystemText on it. Prompt1 and Prompt2 follow
    /// the same pattern with different content keys.
    /// </summary>
    private void Prompt() {
        if (!GUIManager.HasView<SystemText>()) {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
    }
    private void OnCallSystemText(IView view, params object[] args) {
        // Takes a PromptType from the pool, sets the title, the content key and the OK style, and
        // queues it through AddText. Nothing is queued if the view is not a SystemText.
        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.top = false;
        prompt.title = TextManager.GetUIString("UI50022");
        prompt.content = TextManager.GetUIString("UI20409");
        prompt.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>()) {
            GUIManager.ShowView<SystemText>();
        }
        SystemText sys = view as SystemText;
        if (sys != null) {
            sys.AddText(prompt);
        }
    }

    /// <summary>
    /// Same as OnCallSystemText, but with the content used by Prompt1 when no guild check position
    /// exists.
    /// </summary>
    private void OnCallSystemText1(IView view, params object[] args) {
        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.top = false;
        prompt.title = TextManager.GetUIString("UI50022");
        prompt.content = TextManager.GetUIString("UI20413");
        prompt.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>()) {
            GUIManager.ShowView<SystemText>();
        }
        SystemText sys = view as SystemText;
        if (sys != null) {
            sys.AddText(prompt);
        }
    }

    //跳进入公会提示
    private void OnCallSystemText2(IView view, params object[] args) {
        // Same pattern, with the content used by Prompt2 when the player is already in the station
        // scene.
        PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        prompt.top = false;
        prompt.title = TextManager.GetUIString("UI50022");
        prompt.content = TextManager.GetUIString("UI20415");
        prompt.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>()) {
            GUIManager.ShowView<SystemText>();
        }
        SystemText sys = view as SystemText;
        if (sys != null) {
            sys.AddText(prompt);
        }
    }

    private void Prompt1() {
        if (!GUIManager.HasView<SystemText>()) {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
    }

    private void Prompt2() {
        if (!GUIManager.HasView<SystemText>()) {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);
    }
    #endregion

    #region [UpdateTaskData]
    /// <summary>
    /// this == null can only be true through an overloaded equality such as UnityEngine.Object's
    /// for destroyed objects, and in that case the callback returns at once. Only changes to
    /// GUILD-type tasks trigger a redraw.
    /// </summary>
    private void UpdateTaskData(RecordMode mode, Record<TaskItemData> rec, TaskItemData item, int row) {
        if (this == null) {
            return;
        }
        if (item == null) {
            return;
        }
        TaskType.Type type = (TaskType.Type)TaskManager.GetTaskTypeById(item.taskNo);
        if (type != TaskType.Type.GUILD) {
            return;
        }
        DisplayTaskInfo();
    }
    #endregion

    #region [IsNearNpc]
    /// <summary>
    /// Returns true only when the check position the player is currently inside belongs to a guild
    /// task.
    /// </summary>
    private bool IsNearNpc() {
        CheckPos checkPos = CheckPosManager.NowEnterCheckPos();
        if (checkPos == null) {
            return false;
        }
        if (checkPos.type == TaskType.Type.GUILD) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only a running task does anything. The task's scene expression is evaluated to a scene ID,
    /// which is 0 when the expression is empty. If that ID matches the current scene, EXECUTE is
    /// sent directly. Otherwise a SystemPrompt asks for confirmation through OnCallDoTask. Whenever
    /// SendCustom returns true, any open NationInfoPanel is destroyed.
    /// </summary>
    private void ExecuteTask(TaskItemData data) {
        if (data == null) {
            return;
        }

        if (data.isRuning) {
            TaskVo task = TaskManager.GetTaskById(data.taskNo);
            if (task != null) {
                int taskSceneID = 0;

                if (string.IsNullOrEmpty(task.scene)) {
                    taskSceneID = 0;
                }
                else {
                    // task.scene is evaluated by Expression.Express and the result is cast to int
                    // to compare with the current scene ID.
                    taskSceneID = (int)Expression.Express(task.scene);
                }

                if (taskSceneID == GameSceneManager.sceneID) {
                    if (GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, (int)QuestMsg.EXECUTE, data.taskNo)) {
                        if (GUIManager.HasView<NationInfoPanel>()) {
                            GUIManager.DestroyView<NationInfoPanel>();
                        }
                    }
                        
                } else {

                    if (!GUIManager.HasView<SystemPrompt>()) {
                        GUIManager.ShowView<SystemPrompt>();
                    }
                    GUIManager.CallViewFunc<SystemPrompt>(OnCallDoTask, taskSceneID, data);
                }
            }
        }
    }

    /// <summary>
    /// Requires exactly two arguments, in the order ExecuteTask passes them. The map name is
    /// "nation •region" when a nation is found and the scene is not a mid scene, coloured green for
    /// the player's own nation and red otherwise. Without a nation, or in a mid scene, only the
    /// region name is used, and the name stays empty if no mapping exists.
    /// </summary>
    private void OnCallDoTask(IView view, params object[] args) {
        if (args == null || args.Length != 2) {
            return;
        }

        int sceneID = (int)args[0];
        TaskItemData data = args[1] as TaskItemData;
        if (data == null) {
            return;
        }

        SystemPrompt sys = view as SystemPrompt;
        if (sys != null) {
            int nation = MapConfigManager.QueryNationIdBySceneId(sceneID);
            SceneIDComparisionData comparisionMapData = MapConfigManager.GetSceneIDComparisionData(sceneID);
            string mapName = string.Empty;
            if (comparisionMapData != null) {
                if (nation != -1 && !MapConfigManager.IsMidScene(sceneID)) {
                    mapName = UtilTools.StringBuilder(NationData.GetNationName(nation), " •", TextManager.GetString(comparisionMapData.regionMapName));
                    if (ObjectManager.mRole != null && ObjectManager.mRole.Nation == nation) {
                        mapName = LabelTool.GreenString(mapName);
                    } else {
                        mapName = LabelTool.RedString(mapName);
                    }
                } else {
                    mapName = TextManager.GetString(comparisionMapData.regionMapName);
                }
            }
            PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            prompt.layer = 3;
            prompt.title = TextManager.GetUIString("UI30108");
            prompt.content = TextManager.GetString("sys_task_nation_prompt", mapName);
            prompt.style = PromptType.Style.CANCEL;
            // The lambda captures data, so the taskNo sent on confirm is the one passed when the
            // prompt opened, even if taskData changes later.
            prompt.callback_ok = (PromptType prompt_1) => {
                if (GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, (int)QuestMsg.EXECUTE, data.taskNo)) {
                    if (GUIManager.HasView<NationInfoPanel>()) {
                        GUIManager.DestroyView<NationInfoPanel>();
                    }
                }
            };
            sys.UpdateContent(prompt);
        }
    }
    #endregion

    #endregion
}

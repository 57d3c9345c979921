/*
 * Drives the main screen of a guild tower-defense activity: it shows the base's health, the round,
 * the monster count, the gold, the wood and a round timer, plus trap buttons and a build view for
 * choosing map slots and towers. OnStart caches child widgets and builds the trap, tower and
 * map-slot sub-objects. OnShow resets per-show state, subscribes to GuildDataManager callbacks and
 * then sends the queries whose answers arrive through those callbacks. The shared TD_data record
 * is filled in by the info and gold handlers and rendered by RefTowerDefenseResourceInfo, which
 * also starts the round countdown timer. OnHide removes every subscription and timer that OnShow
 * or later handlers created, so the two must stay paired.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor.Interface;
using SysUtils;

//国战塔防主界面
public class TowerDefensePanel : IView
{
	const string TOWERDEFENSE_CG = "lingshi";	//塔防水晶塔的特效名称--已废弃


	/// <summary>
	/// 暴击下来袭玩法动效
	/// </summary>
	const string QiangDiLaiXi = "UI_qiangdilaixi_1";

	/// <summary>
	/// Upper bounds of the three health bands used by BloodWaring; they are compared against
	/// TD_data.hp, which is read as a fraction, so 0.3 means 30 percent.
	/// </summary>
	const float prompt1 = 0.1f;		//塔防血量提示一
	const float prompt2 = 0.3f;		//塔防血量提示二
	const float prompt3 = 0.5f;		//塔防血量提示三

    /// <summary>
    /// One health band (minHp, maxHp] that reports true the first time a value falls inside it and
    /// false ever after. This makes each warning fire at most once while its instance lives.
    /// </summary>
    class BloodWaring
    {
        bool bPrompt = false;
        float maxHp = 0f;
        float minHp = 0f;

        public BloodWaring(float min, float max)
        {
            bPrompt = false;
            maxHp = max;
            minHp = min;            
        }

        /// <summary>
        /// Returns true only on the first call whose hp lies in the band. With band (0.1, 0.3], hp
        /// 0.25 returns true, and a later 0.2 returns false because bPrompt is already set. hp 0.1
        /// fails the strict lower test and belongs to the band below.
        /// </summary>
        public bool BPrompt(float hp)
        {
            if (bPrompt)
            {
                return false;
            }

            if (hp <= maxHp && hp > minHp)
            {
                bPrompt = true;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Rebuilt on every OnShow and emptied on OnHide, so the warnings fire again each time the
    /// panel is shown.
    /// </summary>
    List<BloodWaring> waringList = new List<BloodWaring>();     //血量提示



    /// <summary>
    /// True while OnTowerDataChanged is registered with GuildActivityTowerData; it keeps
    /// registration and cleanup from running twice.
    /// </summary>
    bool bRegist;

    //国战数据结构
    GuildActivityData.TDActivityData TD_data = null;

    /// <summary>
    /// Latest tower record for each map slot, keyed by the record's index, which is the same key
    /// used in mapTowerObjects. It is kept even while the build view is closed so that
    /// OpenBuildTowerView can redraw the slots from it.
    /// </summary>
    DictionaryEx<int, GuildActivityData.TowerData> towerDataList = new DictionaryEx<int, GuildActivityData.TowerData>();
   
    public TowerDefensePanel()
        : base("TowerDefensePanel")
    {
        isDefault = true;
    }

    /// <summary>
    /// Last round number shown; -1 means none yet, so the first info update after OnShow always
    /// counts as a round change.
    /// </summary>
    int currentRound = -1;
    /// <summary>
    /// Mirrors whether the build view is open; click routing and the build-view refreshes check
    /// this instead of the GameObject's active state.
    /// </summary>
    bool OpenBuildView = false;

    UIButton bulidBtn = null, closedBulidBtn = null;
    GameObject buildView = null;
    DictionaryEx<int, TrapObject> trapObjects = new DictionaryEx<int, TrapObject>();
    DictionaryEx<int, TowerObject> towerObjects = new DictionaryEx<int, TowerObject>();
    DictionaryEx<int, MapTowerObject> mapTowerObjects = new DictionaryEx<int, MapTowerObject>();

    UIButton quitBtn = null;
    UISlider blood = null;
    UILabel round = null;
    UILabel npcCount = null;
    UILabel gold = null;
    UILabel time = null;
    UISlider buildViewBlood = null;
    UILabel buildViewWood = null;
    /// <summary>
    /// Keeps the pre-round countdown panel to a single opening per show; OnShow resets it.
    /// </summary>
    bool bPromptCountDown = false;
    GameObject bloodPrompt1 = null;
    GameObject bloodPrompt2 = null;
    GameObject qiangdiPrompt = null;
    GameObject topObject = null;
    UITexture map = null;

    /// <summary>
    /// Offers a click to the trap objects, then the tower objects, then the map slots (the slots
    /// only while the build view is open), and stops at the first one whose OnClick claims it. It
    /// returns true if any sub-object handled the click.
    /// </summary>
    bool OnSubUIObjectClick(GameObject go)
    {
        //遍历所有陷阱子ui
        int l = trapObjects.Count;
        for (int i = 0; i < l; i++)
        {
            // DictionaryEx is walked by position, with GetKey(i) giving each key in turn.
            if(trapObjects[trapObjects.GetKey(i)] != null)
            {
                if(trapObjects[trapObjects.GetKey(i)].OnClick(go))
                {
                    return true;
                }
            }
        }
        //遍历所有塔子UI
        l = towerObjects.Count;
        for (int i = 0; i < l; i++)
        {
            if (towerObjects[towerObjects.GetKey(i)] != null)
            {
               if(towerObjects[towerObjects.GetKey(i)].OnClick(go))
               {
                   return true;
               }
            }
        }
        //遍历所有创建塔UI
        if(OpenBuildView)
        {
           l = mapTowerObjects.Count;
           for (int i = 0; i < l; i++)
           {
               if (mapTowerObjects[mapTowerObjects.GetKey(i)] != null)
               {
                  if(mapTowerObjects[mapTowerObjects.GetKey(i)].OnClick(go))
                  {
                      return true;
                  }
               }
            }
        }
       
        return false;
    }

    /// <summary>
    /// Looks up every widget by its path under the panel. A sub-object is created only if its child
    /// exists, so a missing child leaves its key out of the dictionary rather than storing null.
    /// </summary>
    public override void OnStart()
    {
        topObject = GetChild("top");

        quitBtn = GetChild<UIButton>("top/QuitBtn");
        blood = GetChild<UISlider>("top/blood");
        round = GetChild<UILabel>("top/round");
        npcCount = GetChild<UILabel>("top/npcCount");
        time = GetChild<UILabel>("top/time");

        bulidBtn = GetChild<UIButton>("bottom/buildBtn");

        GameObject obj = GetChild("bottom/trap1");
        if (obj != null)
        {
            // The dictionary key matches the id passed as the second argument; OnTrapCDCallBack
            // finds traps by the ids it reads from the server list.
            trapObjects[206] = new TrapObject(obj, 206, 4);          
        }

        obj = GetChild("bottom/trap2");
        if (obj != null)
        {
            trapObjects[207] = new TrapObject(obj, 207, 5);            
        }

        obj = GetChild("bottom/trap3");
        if (obj != null)
        {
            trapObjects[208] = new TrapObject(obj, 208, 6);           
        }

        gold = GetChild<UILabel>("bottom/money");

        buildView = GetChild("BuildView");
        closedBulidBtn = GetChild<UIButton>("BuildView/closeBtn");
        buildViewWood = GetChild<UILabel>("BuildView/woods");
        buildViewBlood = GetChild<UISlider>("BuildView/blood");
        obj = GetChild("BuildView/tower1");
        if (obj != null)
        {
            towerObjects[2] = new TowerObject(obj, 2);
        }
        obj = GetChild("BuildView/tower2");
        if (obj != null)
        {
            towerObjects[3] = new TowerObject(obj, 3);
        }
        obj = GetChild("BuildView/tower3");
        if (obj != null)
        {
            towerObjects[4] = new TowerObject(obj, 4);
        }

        obj = GetChild("BuildView/mapTower1");
        if (obj != null)
        {
            // The map-slot keys 0 to 9 must match the TowerData.index values from the server,
            // because OnTowerDataChanged and OpenBuildTowerView look up slots by that index.
            mapTowerObjects[0] = new MapTowerObject(obj, 0);           
        }
        obj = GetChild("BuildView/mapTower2");
        if (obj != null)
        {
            mapTowerObjects[1] = new MapTowerObject(obj, 1);          
        }
        obj = GetChild("BuildView/mapTower3");
        if (obj != null)
        {
            mapTowerObjects[2] = new MapTowerObject(obj, 2);            
        }
        obj = GetChild("BuildView/mapTower4");
        if (obj != null)
        {
            mapTowerObjects[3] = new MapTowerObject(obj, 3);            
        }
        obj = GetChild("BuildView/mapTower5");
        if (obj != null)
        {
            mapTowerObjects[4] = new MapTowerObject(obj, 4);         
        }
        obj = GetChild("BuildView/mapTower6");
        if (obj != null)
        {
            mapTowerObjects[5] = new MapTowerObject(obj, 5);        
        }
        obj = GetChild("BuildView/mapTower7");
        if (obj != null)
        {
            mapTowerObjects[6] = new MapTowerObject(obj, 6);          
        }
        obj = GetChild("BuildView/mapTower8");
        if (obj != null)
        {
            mapTowerObjects[7] = new MapTowerObject(obj, 7);         
        }
        obj = GetChild("BuildView/mapTower9");
        if (obj != null)
        {
            mapTowerObjects[8] = new MapTowerObject(obj, 8);         
        }
        obj = GetChild("BuildView/mapTower10");
        if (obj != null)
        {
            mapTowerObjects[9] = new MapTowerObject(obj, 9);         
        }
        
        bloodPrompt1 = GetChild("top/bloodEffect");
        bloodPrompt2 = GetChild("BuildView/bloodEffect");
        qiangdiPrompt = GetChild("prompt/Texture");

        map = GetChild<UITexture>("BuildView/map");
        if (map != null)
        {
            UtilTools.SetMainTexture(map, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/towerDefense"));
        }
    }

    //塔防日常面板
    public override void OnShow()
    {
        // Clears the effects and the build view, and resets the round and countdown state, before
        // checking for a role, so a panel that hides itself at once still starts from a clean
        // state.
        base.OnShow();

        bPromptCountDown = false;
      
        buildView.SetActive(false);
        bloodPrompt1.SetActive(false);
        bloodPrompt2.SetActive(false);
        qiangdiPrompt.SetActive(false);

        bRegist = false;
        currentRound = -1;

        // With no player role there is no guild position to bind to, so the panel hides before it
        // registers any callbacks.
        if (ObjectManager.mRole == null)
        {
            Hiding();
            return;
        }
       
        // The bands (0, 0.1], (0.1, 0.3] and (0.3, 0.5] do not overlap, so any hp value matches at
        // most one of them.
        waringList.Add(new BloodWaring(0, prompt1));
        waringList.Add(new BloodWaring(prompt1, prompt2));
        waringList.Add(new BloodWaring(prompt2, prompt3));     
       
        // Every AppendCalls here has a matching RemoveCalls in OnHide; adding one without the
        // other would leave a handler that runs after the panel is hidden.
        MapTowerObject.onSelectedTowerCallBack.AppendCalls(OnSelectedMapTowerCallBack);    //注册选择一个塔后的消息回调  

        BindPropManager.BindProp(ObjectManager.mRole, "GuildPosition", OnPlayerGuildPostChanged, true);
        GuildDataManager.towerPanelDataCallBack.AppendCalls(OnTowerDefenseInfoChange); //监听塔防信息变化           
        GuildDataManager.towerPlayerGoldCallBack.AppendCalls(OnTowerDefensePlayerGoldCallBack);   //监听塔防玩家货币信息变化
        GuildDataManager.TrapCoolTimeCallBack.AppendCalls(OnTrapCDCallBack);   //监听陷阱cd时间    
        GuildDataManager.towerDefenseFinishCallBack.AppendCalls(OnTowerDefenseFinishCallBack);       //监听塔防结束消息
        GuildDataManager.towerPromptCallBack.AppendCalls(OnTowerPromptCallBack);                 //监听塔防提示等消息        


        //发起请求
        GuildDataManager.QueryTowerActivityData();   //查询国战基本数据信息
        // The queries are sent after the listeners are attached, so the replies reach
        // OnTowerDefenseInfoChange, OnTowerDefensePlayerGoldCallBack and OnTrapCDCallBack.
        GuildDataManager.QueryTowerActivityGoldAndWood();   //查询国战玩家货币信息
        GuildDataManager.QueryTrapCD();      //查询cd时间


        //通知陷阱界面显示表现
        int l = trapObjects.Count;
        for (int i = 0; i < l; i++)
        {
            if (trapObjects[trapObjects.GetKey(i)] != null)
            {
                trapObjects[trapObjects.GetKey(i)].OnShow();
            }
        }
    }


    #region 底部界面按钮-创建and退出
    /// <summary>
    /// Undoes OnShow: it empties the warning bands, clears the selected slot, unbinds the
    /// guild-position listener, unregisters the tower-data callback if it was registered, removes
    /// all GuildDataManager listeners and destroys the panel's named timers.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        waringList.Clear();

        //清除选中的tower
        MapTowerObject.selectedTower = null;

        BindPropManager.UnBindProp(ObjectManager.mRole, "GuildPosition", OnPlayerGuildPostChanged);      //解绑人物职位变化
        if (bRegist)
        {
            Instance.Get<GuildActivityTowerData>().UnRegistCallback(OnTowerDataChanged);
            Instance.Clean<GuildActivityTowerData>();       //清理缓存,这样退出time时间为0时，外面定时器倒计时不会受到影响
        }
        MapTowerObject.onSelectedTowerCallBack.RemoveCalls(OnSelectedMapTowerCallBack);  //清理选择一个塔后的消息回调 
        GuildDataManager.towerPanelDataCallBack.RemoveCalls(OnTowerDefenseInfoChange); //取消监听塔防信息变化详细回调           
        GuildDataManager.towerPlayerGoldCallBack.RemoveCalls(OnTowerDefensePlayerGoldCallBack);   //取消监听塔防玩家货币信息变化详情回调
        GuildDataManager.TrapCoolTimeCallBack.RemoveCalls(OnTrapCDCallBack);   //取消监听陷阱cd时间详情变化回调
        GuildDataManager.towerDefenseFinishCallBack.RemoveCalls(OnTowerDefenseFinishCallBack); //取消监听塔防结束消息详情回调
        GuildDataManager.towerPromptCallBack.RemoveCalls(OnTowerPromptCallBack);                 //取消监听塔防提示等消息详情回调

        // Timer names are global strings; the same names are used in RefTowerDefenseResourceInfo
        // and ServerSynTimerCallBack, so renaming one place breaks the cleanup.
        TimerManager.DestroyTimer("TowerDefensePanel");             //释放定时器
        //释放定时器
        TimerManager.DestroyTimer("RefTowerDefenseResourceInfo");
        // Removes every timer whose name starts with this prefix, as used for the trap cooldown
        // timers.
        TimerManager.ClearTimerWithPrefix("TrapObject");
    }


    /// <summary>
    /// Fills the SystemPrompt view with a quit confirmation on layer 3 with a cancel option; only
    /// the OK callback sends the request to leave the activity.
    /// </summary>
    public void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt sys = view as SystemPrompt;
        if (sys != null)
        {
            // The prompt data comes from an object pool rather than being newly built, so every
            // field the dialog reads is set again here.
            PromptType ptype = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            ptype.layer = 3;
            ptype.title = TextManager.GetString("UI00031"); ;  //提示
            ptype.content = TextManager.GetString("sys_GUILD_DEFEND_0018");
            ptype.style = PromptType.Style.CANCEL;
            ptype.callback_ok = (PromptType data2) =>
            {
                GuildDataManager.QueryQuitGuildActivity();     //退出国战活动
            };

            sys.UpdateContent(ptype);
        }
    }

    /// <summary>
    /// Matches the sender against the build, quit and close-build buttons; any other sender is
    /// passed on to the trap, tower and map-slot sub-objects.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == bulidBtn.gameObject)
        {
            //创建塔
            OpenBuildTowerView();
        }
        else if (sender == quitBtn.gameObject)
        {
            // Opens the SystemPrompt view if needed, so that CallViewFunc has a view to fill in.
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }

            //退出
            GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
        }
        else if (sender == closedBulidBtn.gameObject)
        {
            if (buildView != null)
            {
                buildView.SetActive(false);
            }
            OpenBuildView = false;
        }
        else
        {
            OnSubUIObjectClick(sender);
        }
    }
    #endregion

    /// <summary>
    /// Lets other code show or hide the whole top bar (health, round, timer and quit button).
    /// </summary>
    public void HideOrOpenTowerTopView(bool result)
    {
        if(topObject != null)
        {
            topObject.SetActive(result);
        }
    }

    #region 创建塔
    /// <summary>
    /// Opens the build view and redraws it. Slots with a cached record get OnUpdate with it, and
    /// the others get OnShow. The tower buttons show the selected slot's data, or their default
    /// state when no slot is selected. Health and wood are copied in last, and only if TD_data has
    /// arrived.
    /// </summary>
    void OpenBuildTowerView()
    {
        if (buildView != null)
        {
            buildView.SetActive(true);
        }
        OpenBuildView = true;

        int l = mapTowerObjects.Count;
        for (int i = 0; i < l; i++)
        {
            if (mapTowerObjects[mapTowerObjects.GetKey(i)] != null)
            {
                if(towerDataList.ContainsKey(mapTowerObjects.GetKey(i)))
                {
                    mapTowerObjects[mapTowerObjects.GetKey(i)].OnUpdate(towerDataList[mapTowerObjects.GetKey(i)]);
                }
                else
                {
                    mapTowerObjects[mapTowerObjects.GetKey(i)].OnShow();
                }
            }
        }

        l = towerObjects.Count;
        if (MapTowerObject.selectedTower != null)
        {
            for (int i = 0; i < l; i++)
            {
                if(towerObjects[towerObjects.GetKey(i)] != null)
                {
                    towerObjects[towerObjects.GetKey(i)].OnUpdate(MapTowerObject.selectedTower.GetTowerData());
                }
            }
        }
        else
        {
            for (int i = 0; i < l; i++)
            {
                if (towerObjects[towerObjects.GetKey(i)] != null)
                {
                    towerObjects[towerObjects.GetKey(i)].OnShow();
                }
            }
        }

        // The early return comes after the sub-objects are refreshed, so without TD_data the view
        // opens with slots and towers drawn but with the previous health and wood values.
        if (TD_data == null)
        { return; }        

        if (buildViewBlood != null)
        {
            buildViewBlood.value = TD_data.hp;
        }
        if (buildViewWood != null)
        {
            buildViewWood.text = TD_data.woods.ToString();
        }
    }

    //选择一个塔
    void OnSelectedMapTowerCallBack(params object[] args)
    {
        if(!OpenBuildView)
        {
            return;
        }
        if(args == null)
        {
            return;
        }
        GuildActivityData.TowerData mapData = args[0] as GuildActivityData.TowerData;
        if(mapData == null)
        {
            return;
        }
        int l = towerObjects.Count;
        for (int i = 0; i < l; i++)
        {
            if (towerObjects[towerObjects.GetKey(i)] != null)
            {
                towerObjects[towerObjects.GetKey(i)].OnUpdate(mapData);
            }
        }
    }



    /// <summary>
    /// Adds the red "enemy coming" line, formatted with the current round number.
    /// </summary>
    void OnCallNationWarPromptText(IView view, params object[] args)
    {
        NationWarPromptText war = view as NationWarPromptText;

        if (war != null)
        {
            war.AddNationWar(TextManager.GetString("guild_activity_enemycoming", currentRound), Color.red);
        }
    }

    #endregion

    /// <summary>
    //  缓存ui--art默认显示        
    //  currentRound == 0   倒计时
    //  currentRound != 0   出现怪物
    /// </summary>
    void RefTowerDefenseResourceInfo(bool result = true)
    {
        if (TD_data == null)
        { return; }

        if (result)
        {
            if (blood != null)
            {
                blood.value = TD_data.hp;

                //血量提示语句
                BloodWaringPrompt(TD_data.hp);
            }
            if (round != null)
            {
                round.text = UtilTools.StringBuilder(TD_data.curRound, "/", TD_data.totalRound);
            }
            if (npcCount != null)
            {
                npcCount.text = TD_data.npcCount.ToString();
            }

            if (OpenBuildView)
            {
                if (buildViewBlood != null)
                {
                    buildViewBlood.value = TD_data.hp;
                }
            }


            //判断当前轮数是否发生变化
            if (currentRound == TD_data.curRound)
            { return; }
            
            currentRound = TD_data.curRound;
            
            if (GameDefine.SynTimer)
            {
                // roundStartTime is an absolute time and roundEndTime is the round length. For
                // example, start 1000 plus length 60 gives an end of 1060; if the UTC time is now
                // 1010, the timer counts 50 seconds.
                long timeCount = TD_data.roundEndTime + TD_data.roundStartTime;      //当前时间+剩余时间

                int eventTimer = (int)(timeCount - GameDefine.GetUTCTime());
                // A round that has already ended, or ends this second, starts no timer.
                if (eventTimer > 0)
                {
                    TimerManager.AddTimerCount("RefTowerDefenseResourceInfo", eventTimer, OnRefTowerDefenseResourceInfo);
                }
                // The enemy-coming notice shows only within 5 seconds of the round start and never
                // for round 0, so reopening the panel partway through a round does not show it
                // again.
                if (GameDefine.GetUTCTime() - TD_data.roundStartTime < 5 && currentRound > 0)
                {
                    if (!GUIManager.HasView<NationWarPromptText>())
                    {
                        GUIManager.ShowView<NationWarPromptText>();
                    }

                    GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWarPromptText);
                }
            }
            else
            {
                // If the client clock has not been synced yet, the timer setup waits for the
                // CorrectionTime callback; currentRound is already updated, so this branch runs
                // once per round.
                GameDefine.CorrectionTime.AppendCalls(ServerSynTimerCallBack);
            }
        }
        else
        {
            if (gold != null)
            {
                gold.text = TD_data.gold.ToString();
            }

            if (OpenBuildView)
            {
                if (buildViewWood != null)
                {
                    buildViewWood.text = TD_data.woods.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Runs once after the time sync: it unregisters itself first and then repeats the timer and
    /// notice logic from RefTowerDefenseResourceInfo using the now-correct UTC time.
    /// </summary>
    void ServerSynTimerCallBack(object[] args)
    {
        GameDefine.CorrectionTime.RemoveCalls(ServerSynTimerCallBack);

        if (TD_data == null)
        {
            return;
        }
        long timeCount = TD_data.roundEndTime + TD_data.roundStartTime;      //当前时间+剩余时间

        int eventTimer = (int)(timeCount - GameDefine.GetUTCTime());
        if (eventTimer > 0)
        {
            TimerManager.AddTimerCount("RefTowerDefenseResourceInfo", eventTimer, OnRefTowerDefenseResourceInfo);
        }
        if (GameDefine.GetUTCTime() - TD_data.roundStartTime < 5 && currentRound > 0)
        {
            if (!GUIManager.HasView<NationWarPromptText>())
            {
                GUIManager.ShowView<NationWarPromptText>();
            }

            GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWarPromptText);
        }
    }

    //定时器
    void OnRefTowerDefenseResourceInfo(int count, params object[] args)
    {
        if (time != null)
        {
            time.text = GameDefine.ConvertSecsToTime(count);
        }

        if (currentRound == 0 && !bPromptCountDown)
        {
            bPromptCountDown = true;
            // An existing CountDownPanel is destroyed and opened again, so it starts from this
            // tick's count instead of an older one.
            if (GUIManager.HasView<CountDownPanel>())
            {
                GUIManager.DestroyView<CountDownPanel>();
            }
            GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(count, false));
        }
    }

    //提示语句回调
    void CallBloodWaringPrompt(IView view, params object[] args)
    {
        if(args != null && args.Length > 0)
        {
            float hp = (float)args[0];

            NationWarPromptText war = view as NationWarPromptText;

            if (war != null)
            {
                int hpCount = Mathf.RoundToInt(hp * 100);
                war.AddNationWar(TextManager.GetString("guild_activity_storemsg", hpCount), Color.red);
            }
        }
    }

    //冰剑塔血量提示(10%、30%、50%时触发冰剑塔的血量提示)
    void BloodWaringPrompt(float hp)
    {
        if(waringList == null)
        {
            return;
        }
        int l = waringList.Count;
        for(int i = 0; i < l; i++)
        {
            if(waringList[i].BPrompt(hp))
            {
                if(bloodPrompt1 != null)
                {
                    bloodPrompt1.SetActive(true);
                }

                if(bloodPrompt2 != null)
                {
                    bloodPrompt2.SetActive(true);
                }

                // At or below prompt1 no hide timer is set, so the warning effects stay on from
                // then on. Above it they turn off after 2 seconds, and an earlier pending timer is
                // replaced.
                if (hp > prompt1)
                {
                    if (TimerManager.IsHaveTimer("TowerDefenseBloodWaringPrompt"))
                    {
                        TimerManager.DestroyTimer("TowerDefenseBloodWaringPrompt");
                    }
                    TimerManager.AddTimer("TowerDefenseBloodWaringPrompt", 2f, OnTowerDefenseBloodWaringPrompt);
                }

                //播放提示语句
                if (!GUIManager.HasView<NationWarPromptText>())
                {
                    GUIManager.ShowView<NationWarPromptText>();
                }

                GUIManager.CallViewFunc<NationWarPromptText>(CallBloodWaringPrompt, hp);

                // The bands do not overlap, so the break only saves checking the rest of the list.
                break;
            }
        }
    }

    /// <summary>
    /// Timer target that turns both health-warning effects off again.
    /// </summary>
    void OnTowerDefenseBloodWaringPrompt()
    {
        if(bloodPrompt1 != null)
        {
            bloodPrompt1.SetActive(false);
        }
        if (bloodPrompt2 != null)
        {
            bloodPrompt2.SetActive(false);
        }
    }


    //玩家帮会职位改变
    void OnPlayerGuildPostChanged(IGameSceneObj sceneObj)
    {
        if (ObjectManager.mRole.miGuildPosition < 0)
        { return; }

        GuildActivityData.GuildActivityUnit unit = GuildDataManager.activityData.GetActivityUnit(GuildActivityData.GuildActivityMode.TD);
        if (unit == null)
        {
            return;
        }

        //可以解析的国战塔防信息
        if (unit.OpenActivity((GuildData.GuildPosition)ObjectManager.mRole.miGuildPosition))
        {
            if (bulidBtn != null)
            {
                bulidBtn.gameObject.SetActive(true);
            }

            // bRegist stops a repeated position change from adding OnTowerDataChanged a second
            // time and sending another QueryData.
            if (bRegist)
            { return; }            

            //注册国战数据计时器相关回调 第一次加载加载成功
            Instance.Get<GuildActivityTowerData>().RegistCallback(OnTowerDataChanged);
            Instance.Get<GuildActivityTowerData>().QueryData();
            bRegist = true;
        }
        else
        {
            if (bulidBtn != null)
            {
                bulidBtn.gameObject.SetActive(false);
            }


            if (!bRegist)
            { return; }
            //注销国战数据计时器相关回调 第一次加载加载失败后失败
            Instance.Get<GuildActivityTowerData>().UnRegistCallback(OnTowerDataChanged);
            bRegist = false;
        }
    }


    /// <summary>
    /// Per-row callback from the tower-slot record. CLEAR events and null rows are skipped. Each
    /// row is cached by its index, and if the build view is open its slot is redrawn; the tower
    /// buttons are redrawn too when that slot is the one selected.
    /// </summary>
    void OnTowerDataChanged(RecordMode mode, Record<GuildActivityData.TowerData> record, GuildActivityData.TowerData unit, int row)
    {
        if (this == null)
        {
            return;
        }
        if (mode == RecordMode.CLEAR)
        { return; }
        if (unit == null)
        {
            return;
        }
        

        // A later row with the same index replaces the earlier one, so the cache holds only the
        // newest state of each slot.
        towerDataList[unit.index] = unit;

        if (OpenBuildView)
        {
            mapTowerObjects[unit.index].OnUpdate(unit);
            if (MapTowerObject.selectedTower == mapTowerObjects[unit.index])
            {
                int l = towerObjects.Count;
                for (int i = 0; i < l; i++)
                {
                    if (towerObjects[towerObjects.GetKey(i)] != null)
                    {
                        towerObjects[towerObjects.GetKey(i)].OnUpdate(unit);
                    }
                }
            }
        }
    }

    //陷阱cd时间
    void OnTrapCDCallBack(params object[] args)
    {        
        if (args == null || args.Length != 2)
        { return; }

        SysUtils.VarList list = args[0] as SysUtils.VarList;
        if (list == null)
        { return; }

        int index = (int)args[1];
        int count = list.GetCount();
        // With 5 entries and a start index of 1, the loop reads the pairs at 1 and 2, then at 3
        // and 4, and ends with index 5.
        while (index < count)
        {
            int id = list.GetInt(index++);
            long cd = list.GetInt64(index++);
            if(trapObjects.ContainsKey(id))
            {
                trapObjects[id].OnUpdate(cd);
            }
        }
    }
    
    //数据改变
    void OnTowerDefenseInfoChange(params object[] args)
    {
        if (args == null || args.Length != 2)
        { return; }

        SysUtils.VarList list = args[0] as SysUtils.VarList;
        if (list == null)
        { return; }

        int index = (int)args[1];

        if(TD_data == null)
        {
            TD_data = new GuildActivityData.TDActivityData();
        }

        // Fixed layout: current hp, max hp, current round, total rounds, monster count, round
        // start as int64, then round length as int.
        TD_data.curHp = list.GetInt(index++);
        TD_data.maxHp = list.GetInt(index++);
        TD_data.curRound = list.GetInt(index++);
        TD_data.totalRound = list.GetInt(index++);
        TD_data.npcCount = list.GetInt(index++);
        TD_data.roundStartTime = list.GetInt64(index++);
        TD_data.roundEndTime = list.GetInt(index++);

        RefTowerDefenseResourceInfo(true);
    }

    //玩家金币、木头数值改变
    void OnTowerDefensePlayerGoldCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        { return; }

        SysUtils.VarList list = args[0] as SysUtils.VarList;
        if (list == null)
        { return; }

        int index = (int)args[1];

        if (TD_data == null)
        {
            TD_data = new GuildActivityData.TDActivityData();
        }

        TD_data.gold = list.GetInt(index++);
        TD_data.woods = list.GetInt(index++);

        RefTowerDefenseResourceInfo(false);
    }


    //国战活动结束(之前的活动结果移至此处)
    void CallOnTowerDefenseFinishCallBack(IView view, params object[] args)
    {
        if (args != null)
        {
            SysUtils.VarList welfareList = args[0] as SysUtils.VarList;
            int index = (int)args[1];
            TowerDefenseFinishPanel panel = view as TowerDefenseFinishPanel;
            if (panel != null)
            {
                panel.OnTowerDefenseCallBack(welfareList, index);                
            }
        }
    }

    /// <summary>
    /// Opens the results panel if needed and gives it the server's result list starting at the
    /// given index.
    /// </summary>
    void OnTowerDefenseFinishCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        { return; }

        SysUtils.VarList list = args[0] as SysUtils.VarList;
        if (list == null)
        {
            LogSystem.Log("list == null");
            return;
        }

        int index = (int)args[1];

        if (!GUIManager.HasView<TowerDefenseFinishPanel>())
        {
            GUIManager.ShowView<TowerDefenseFinishPanel>();
        }
        GUIManager.CallViewFunc<TowerDefenseFinishPanel>(CallOnTowerDefenseFinishCallBack, list, index);
    }

    /// <summary>
    /// 国战塔防消息、提示
    /// </summary>
    void OnTowerPromptCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
        { return; }

        SysUtils.VarList list = args[0] as SysUtils.VarList;
        if (list == null)
        { return; }

        int index = (int)args[1];

        GuildActivityData.TowerActivityPromptType type = (GuildActivityData.TowerActivityPromptType)list.GetInt(index++);
        switch(type)
        {            
           case GuildActivityData.TowerActivityPromptType.BOSS:
                QiangDiLaiXiEffect();
               break;
            //三路怪物更新
            case GuildActivityData.TowerActivityPromptType.GUILD_DEFEND_LEFT:
                if (!GUIManager.HasView<NationWarPromptText>())
                {
                    GUIManager.ShowView<NationWarPromptText>();
                }

                GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWarPromptTextLeft);
               break;
            case GuildActivityData.TowerActivityPromptType.GUILD_DEFEND_MIDDLE:
                if (!GUIManager.HasView<NationWarPromptText>())
                {
                    GUIManager.ShowView<NationWarPromptText>();
                }

                GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWarPromptTextMiddle);
               break;
            case GuildActivityData.TowerActivityPromptType.GUILD_DEFEND_RIGHT:
                if (!GUIManager.HasView<NationWarPromptText>())
                {
                    GUIManager.ShowView<NationWarPromptText>();
                }

                GUIManager.CallViewFunc<NationWarPromptText>(OnCallNationWarPromptTextRight);
               break;
        }
    }

    void OnCallNationWarPromptTextLeft(IView view, params object[] args)
    {
        NationWarPromptText war = view as NationWarPromptText;

        if (war != null)
        {
            war.AddNationWar(TextManager.GetString("guild_activity_warningleftpath"), Color.white);
        }
    }
    void OnCallNationWarPromptTextMiddle(IView view, params object[] args)
    {
        NationWarPromptText war = view as NationWarPromptText;

        if (war != null)
        {
            war.AddNationWar(TextManager.GetString("guild_activity_warningmiddlepath"), Color.white);
        }
    }
    void OnCallNationWarPromptTextRight(IView view, params object[] args)
    {
        NationWarPromptText war = view as NationWarPromptText;

        if (war != null)
        {
            war.AddNationWar(TextManager.GetString("guild_activity_warningrightpath"), Color.white);
        }
    }

    //国战boss特效
    void QiangDiLaiXiEffect()
    {
        if (qiangdiPrompt == null)
        { return; }
        
        //计算偏移量
		Vector3 eulerAngles = Vector3.zero;
		eulerAngles.x = -350f;
		eulerAngles.y = 350f;
		eulerAngles.z = 350f;
		Vector3 position = Vector3.zero;
		position.y = 1.5f;
		position.z = -8.5f;

        UtilTools.InstantiateUIEffectLayer(qiangdiPrompt.transform, QiangDiLaiXi, eulerAngles, position, (GameObject obj)=>
        {
            qiangdiPrompt.SetActive(true);
            if (TimerManager.IsHaveTimer("TowerDefenseQiangDiLaiXiEffectPrompt"))
            {
                TimerManager.DestroyTimer("TowerDefenseQiangDiLaiXiEffectPrompt");
            }
            TimerManager.AddTimer("TowerDefenseQiangDiLaiXiEffectPrompt", 1.5f, OnTowerDefenseQiangDiLaiXiEffectPrompt);
           }, -1, 1);
    }

    /// <summary>
    /// Timer target that hides the boss-arrival effect holder again.
    /// </summary>
    void OnTowerDefenseQiangDiLaiXiEffectPrompt()
    {
        if(qiangdiPrompt != null)
        {
            qiangdiPrompt.SetActive(false);
        }
    }

    /// <summary>
    /// Drops the cached data and widget references. towerObjects and mapTowerObjects are set to
    /// null as well as emptied, while towerDataList and trapObjects are only emptied.
    /// </summary>
    public override void OnDestroy()
    {
        TD_data = null;
        if (towerDataList != null)
        {
            towerDataList.Clear();
        }
        bulidBtn = null;
        closedBulidBtn = null;
        buildView = null;
        if (trapObjects != null)
        {
            trapObjects.Clear();
        }
        if (towerObjects != null)
        {
            towerObjects.Clear();
            towerObjects = null;
        }
        if (mapTowerObjects != null)
        {
            mapTowerObjects.Clear();
            mapTowerObjects = null;
        }


        quitBtn = null;
        blood = null;
        round = null;
        npcCount = null;
        gold = null;
        time = null;

        buildViewBlood = null;
        buildViewWood = null;

        bloodPrompt1 = null;
        bloodPrompt2 = null;
        qiangdiPrompt = null;

        topObject = null;

        map = null;

        base.OnDestroy();
    }
}

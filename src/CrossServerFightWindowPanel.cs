/*
 * Drives the cross-server battle HUD: it loads two config tables, sends room requests on show, and
 * turns each message on custom callback 2003 into score labels, a match timer, a scrolling kill
 * feed, a queued banner of kill tips, and buffer timers above the player's head.
 * OnReciveDaYanWuInfo reads a state code and hands the rest of the message to one handler. Three
 * named timers and three queues hold the running state, and the two queue timers stop themselves
 * once their queue is empty. OnHide clears the queues, destroys the timers and the pool, and
 * unregisters the callback. mWarCamp, read from the role's WarCamp property, decides which camp
 * sprite and text each kill gets.
 */
using ZenvaLor.Interface;
using SysUtils;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrossServerFightWindowPanel : IView
{
    private enum RoomState
    {
        ROOM_STATE_PREPARE_ING,
        ROOM_STATE_FIGHT_ING,
    }

    /// <summary>
    /// Sprite names for the two camp head frames: LANDUISTRING marks the local player's camp and
    /// HONGDUISTRING the other camp.
    /// </summary>
    private const string LANDUISTRING = "landui";
    private const string HONGDUISTRING = "hongdui";

    /// <summary>
    /// Timer keys. OnHide destroys all three by these names, and the two queue timers are started
    /// only when no timer with their key exists.
    /// </summary>
    private const string CROSSSERVERFIGHTWINDOWTIME = "CrossServerFightWindowTime";
    private const string CROSSSERVERFIGHTCOUNTINUESTIME = "CrossServerFightCountinuesTime";
    private const string CROSSSERVERFIGHTBUFFERQUEUETIMER = "CrossServerFightBufferQueueTimer";

    private UILabel mlabScore_left;
    private UILabel mlabScore_right;
    private UILabel mlabTime;
    private UILabel mlabKill;
    private UILabel mlabDead;
    private GameObject mgrid;
    private GameObject mContinuous;
    private GameObject recordLogo;
    private CrossMap map;
    /// <summary>
    /// Camp of the local player. It stays 0 until OnReciveWarCamp reads the WarCamp property, and
    /// the kill feed and kill tips compare the killer's camp against it.
    /// </summary>
    private int mWarCamp = 0;
    /// <summary>
    /// Repeat interval of the kill-tip banner, read from config in OnStart; each tip stays up for
    /// one interval.
    /// </summary>
    private int countDown = 0;
    /// <summary>
    /// Kill-feed rows on screen, at most two. StartKillTween adds rows and each row's tween-finish
    /// callback removes it.
    /// </summary>
    private List<GameObject> killreminds = new List<GameObject>();
    /// <summary>
    /// Kill events waiting for a free feed row.
    /// </summary>
    private Queue<KillInfo> delaykillreminds = new Queue<KillInfo>();
    /// <summary>
    /// Banner tips; the head of the queue is the tip on screen, and it is removed on the next
    /// banner tick.
    /// </summary>
    private Queue<KillTip> tips = new Queue<KillTip>();
    /// <summary>
    /// Buffer updates, applied one per 0.1 tick of the buffer queue timer.
    /// </summary>
    private Queue<BufferTime> bufferTimeQueue = new Queue<BufferTime>();

    CrossFightPassControl crossfightpasscontrol = new CrossFightPassControl();
    CrossServerFightDataManager crossServerFightDataManager = new CrossServerFightDataManager();

    public CrossServerFightWindowPanel()
        : base("CrossServerFightWindowPanel")
    {
        isDefault = true;
    }

    /// <summary>
    /// Both sides of one kill in message order: killer camp, name, sex and job, then the same four
    /// fields for the dead player.
    /// </summary>
    private class KillInfo
    {
        public int killCamp;
        public string killName;
        public int killSex;
        public int killJob;
        public int dealCamp;
        public string deadName;
        public int deadSex;
        public int deadJob;
    }

    /// <summary>
    /// One buffer update: a time of 0 removes the head timer for id, and any other value starts
    /// one.
    /// </summary>
    private class BufferTime
    {
        public int id;
        public long time;
    }

    /// <summary>
    /// One banner entry: head chosen from sex and job, camp frame sprite name, and the formatted
    /// text.
    /// </summary>
    private class KillTip
    {
        public int sex;
        public int job;
        public string headstr;
        public string info;
    }

    /// <summary>
    /// Caches widgets, hides the banner and record logo, and registers the hidden killContainBase
    /// object as the template of the CROSS_FIGHT_UI pool that StartKillTween pops feed rows from.
    /// </summary>
    public override void OnStart()
    {
        countDown = UtilTools.IntParse(GameConfigManager.GetConfigDataById("CrossServerFight_WindowContinueKill"));
        mlabScore_left = GetChild<UILabel>("offset_center/offset/back/icon/labScore_left");
        mlabScore_right = GetChild<UILabel>("offset_center/offset/back/icon/labScore_right");
        mlabTime = GetChild<UILabel>("offset_center/offset/back/labTime");
        mlabTime.text = "00:00";
        mContinuous = GetChild("offset_center/offset/bottom");
        mContinuous.gameObject.SetActive(false);
        mlabKill = GetChild<UILabel>("offset_left/offset/labKill");
        mlabDead = GetChild<UILabel>("offset_left/offset/labDead");
        mgrid = GetChild("offset_right/offset/Grid");

        // Popped rows are activated later in SetKillTween.
        GameObject baseobj = GetChild("offset_right/offset/killContainBase");
        baseobj.SetActive(false);

        recordLogo = GetChild("offset_leftdown/rec");
        if (null != recordLogo)
        {
            recordLogo.SetActive(false);
        }

        PoolManager.CreatePrefabPools((int)(PoolManager.DefaultPool.CROSS_FIGHT_UI), baseobj);
    }

    public override void OnCreate(object arge)
    {
        // Both loads answer through OnConfigLoaded, which tells them apart by key.
        SetConfig(ResourceDefine.XMLPath + "CrossFightPassConfig");
        SetConfig(ResourceDefine.XMLPath + "DaYanWuRoomBuffer");
    }

    public override void OnConfigLoaded(VarStore store)
    {
        // The store holds the key at 0 and the asset at 1; both are read before store.Collect is
        // called.
        string configkey = store[0] as string;
        TextAsset configValue = store[1] as TextAsset;
        store.Collect();

        if (configValue != null)
        {
            // Keys are matched by substring, so the full path built from ResourceDefine.XMLPath
            // still matches; a missing asset is ignored.
            if (configkey.Contains("CrossFightPassConfig"))
            {
                crossfightpasscontrol.Init(configValue.bytes);
            }
            else if (configkey.Contains("DaYanWuRoomBuffer"))
            {
                crossServerFightDataManager.InitDaYanWuRoomBuffer(configValue.bytes);
            }
        }
    }

    public override void OnShow()
    {
        base.OnShow();

        // Where replay is supported the logo follows the current recording state, and recording
        // starts when OpenReplayKit is set, with OnStartRecord updating the logo on the result;
        // elsewhere the logo stays hidden.
        if (ReplayKitUtil.isSupportReplay())
        {
            if (null != recordLogo)
            {
                recordLogo.SetActive(ReplayKitUtil.Recording);
            }

            if (ReplayKitUtil.OpenReplayKit)
            {
                ReplayKitUtil.StartRecording(OnStartRecord);
            }
        }
        else
        {
            if (null != recordLogo)
            {
                recordLogo.SetActive(false);
            }
        }

        // The first request uses CS_BATTLE_WAR_LEAVE_ROOM, whose value is 0, followed by codes 2
        // and 4.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ROOM_PLAY, (int)CrossServerManager.ClientCrossServerMsg.CS_BATTLE_WAR_LEAVE_ROOM);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ROOM_PLAY, 2);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ROOM_PLAY, 4);
        
        CustomSystem.RegistCustomCallback(2003, OnReciveDaYanWuInfo);

        CGameObject role = ObjectManager.mRole;
        if (null != role)
        {
            // OnReciveWarCamp refreshes mWarCamp through this binding; until it runs, kills
            // compare against 0.
            BindPropManager.BindProp(role, "WarCamp", OnReciveWarCamp, true);
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        // Queues and the row list are emptied so a later show starts without stale tips or buffer
        // updates.
        bufferTimeQueue.Clear();
        killreminds.Clear();
        delaykillreminds.Clear();
        tips.Clear();
        mContinuous.SetActive(false);

        if (null != crossServerFightDataManager)
        {
            crossServerFightDataManager.Clear();
        }

        if (null != crossfightpasscontrol)
        {
            crossfightpasscontrol.Destroy();
        }

        // Destroying the timers here keeps their callbacks from touching widgets or emptied queues
        // after the panel is hidden.
        TimerManager.DestroyTimer(CROSSSERVERFIGHTWINDOWTIME);
        TimerManager.DestroyTimer(CROSSSERVERFIGHTCOUNTINUESTIME);
        TimerManager.DestroyTimer(CROSSSERVERFIGHTBUFFERQUEUETIMER);

        PoolManager.DestoryPools((int)(PoolManager.DefaultPool.CROSS_FIGHT_UI));

        // Removes the same handler registered in OnShow, pairing each show with one hide.
        CustomSystem.UnRegistCustomCallback(2003, OnReciveDaYanWuInfo);
    }

    private void OnReciveWarCamp(IGameSceneObj sceneObj)
    {
        Game game = Instance.Get<Game>();
        if (null != game)
        {
            IGameClient gameClient = game.mGameClient;
            if (null != gameClient)
            {
                IGameSceneObj roleObj = gameClient.GetCurrentPlayer();
                if (null != roleObj)
                {
                    roleObj.QueryPropInt("WarCamp", ref mWarCamp);
                }
            }
        }
    }

    public override void OnClick(GameObject sender, object param)
    {

    }

    private void OnReciveDaYanWuInfo(VarList args)
    {
        // Fields 0 and 1 are the message header and index 2 is the state code, so each handler
        // starts reading at index 3.
        int p = 2;
        int nRoomState = args.GetInt(p++);
        switch (nRoomState)
        {
            case 0:
                {
                    // Rsp请求窗口信息
                    OnSetWindowInfo(args, p);
                }
                break;
            case 1:
                {
                    // 发生一场战斗
                    OnHappenKillEvent(args, p);
                }
                break;
            case 2:
                {
                    // 自己杀敌信息
                    OnReciveSelftKill(args, p);
                }
                break;
            case 3:
                {
                    // 连斩
                    OnReciveContinueKill(args, p);
                }
                break;
            case 4:
                {
                    // 战斗结束
                    OnReciveFightOver(args, p);
                }
                break;
            case 5:
                {
                    // 跨服时间状态位
                    OnResolveTimeState(args, p);
                }
                break;
            case 7:
                {
                    // 中断连斩
                    OnReciveEndContinueKill(args, p);
                }
                break;
            // State 6 and any unknown state are ignored.
            case 6:
            default:
                break;
            case 8:
                {
                    OnReciveBufferInfo(args, p);
                }
                break;
            case 9:
                {
                    OnReciveDeadCountDown(args, p);
                }
                break;
        }
    }

    /// <summary>
    /// On a successful start the logo is shown; on failure it mirrors whatever
    /// ReplayKitUtil.Recording reports.
    /// </summary>
    private void OnStartRecord(bool result)
    {
        if (result)
        {
            if (null != recordLogo)
            {
                recordLogo.SetActive(true);
            }
        }
        else
        {
            if (null != recordLogo)
            {
                recordLogo.SetActive(ReplayKitUtil.Recording);
            }
        }
    }

    /// <summary>
    /// Counterpart of OnStartRecord, used when the fight ends: success hides the logo, failure
    /// mirrors ReplayKitUtil.Recording.
    /// </summary>
    private void OnStopRecord(bool result)
    {
        if (result)
        {
            if (null != recordLogo)
            {
                recordLogo.SetActive(false);
            }
        }
        else
        {
            if (null != recordLogo)
            {
                recordLogo.SetActive(ReplayKitUtil.Recording);
            }
        }
    }

    private void OnReciveDeadCountDown(VarList args, int p)
    {
        // The message carries one 64-bit time. Any open death-count panel is destroyed first, so a
        // fresh one opens with this time and visible set to false.
        long time = args.GetInt64(p++);

        CrossServerFightDeadCountPanel.ServerDeadInfo info = new CrossServerFightDeadCountPanel.ServerDeadInfo();
        info.time = time;
        info.visible = false;

        if (GUIManager.HasView<CrossServerFightDeadCountPanel>())
        {
            GUIManager.DestroyView<CrossServerFightDeadCountPanel>();
        }

        GUIManager.ShowView<CrossServerFightDeadCountPanel>(info);
    }

    /// <summary>
    /// Updates are queued instead of applied at once. The buffer timer starts only if it is not
    /// already running, so a burst of updates is applied one per 0.1 tick in arrival order.
    /// </summary>
    private void OnReciveBufferInfo(VarList args, int p)
    {
        BufferTime buffertime = new BufferTime();
        buffertime.id = args.GetInt(p++);
        buffertime.time = args.GetInt64(p++);

        if (null != bufferTimeQueue)
        {
            bufferTimeQueue.Enqueue(buffertime);
            
            if (!TimerManager.IsHaveTimer(CROSSSERVERFIGHTBUFFERQUEUETIMER))
            {
                TimerManager.AddTimerRepeat(CROSSSERVERFIGHTBUFFERQUEUETIMER, 0.1f, OnReciveBufferQueueTimer);
            }
        }
    }

    private void OnReciveBufferQueueTimer()
    {
        // Example: three updates arriving together are applied over three ticks, and the fourth
        // tick finds the queue empty and destroys the timer.
        if (bufferTimeQueue.Count > 0)
        {
            BufferTime buffertime = bufferTimeQueue.Dequeue();
            if (null != buffertime)
            {
                // A time of 0 removes the head entry keyed by the buffer id.
                if (buffertime.time == 0)
                {
                    HeadManager.Remove(buffertime.id.ToString());
                }
                else
                {
                    // A nonzero time needs the player's head widget; without it the update is
                    // dropped, not retried.
                    if (null != Instance.Get<PlayerHeadControl>().mPlayerHead)
                    {
                        PlayerHeadControl playerheadcontrol = Instance.Get<PlayerHeadControl>();
                        if (null != playerheadcontrol && null != playerheadcontrol.mPlayerHead)
                        {
                            Transform trans = playerheadcontrol.mPlayerHead.mTextContainer;

                            // Buffer definitions come from the DaYanWuRoomBuffer config, and an id
                            // missing there is dropped.
                            DaYanWuBuffer bufferdata = crossServerFightDataManager.GetDaYanWuBuffer(buffertime.id);
                            if (null != bufferdata)
                            {
                                if (null != trans && bufferdata.type == 1 || bufferdata.type == 2)
                                {
                                    // An entry already shown for the same id is kept, so a
                                    // repeated update neither restarts nor replaces it.
                                    if (!HeadManager.Contains(bufferdata.id.ToString()))
                                    {
                                        HeadManager.Add(new CrossServerBufferTimer(trans, bufferdata, buffertime.time));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // stop time
            if (TimerManager.IsHaveTimer(CROSSSERVERFIGHTBUFFERQUEUETIMER))
            {
                TimerManager.DestroyTimer(CROSSSERVERFIGHTBUFFERQUEUETIMER);
            }
        }
    }

    public void OnReciveEndContinueKill(VarList args, int p)
    {
        // The streak count comes first, then the killer and the dead player in the same order
        // OnHappenKillEvent uses.
        KillInfo info = new KillInfo();
        int killSum = args.GetInt(p++);

        info.killCamp = args.GetInt(p++);
        info.killName = args.GetWideStr(p++);
        info.killSex = args.GetInt(p++);
        info.killJob = args.GetInt(p++);

        info.dealCamp = args.GetInt(p++);
        info.deadName = args.GetWideStr(p++);
        info.deadSex = args.GetInt(p++);
        info.deadJob = args.GetInt(p++);

        string heads = string.Empty;
        string body = string.Empty;

        // A killer on the local camp gets UIBattlefield032 with the local camp frame; otherwise
        // UIBattlefield034 with the other frame. Both texts take killer name, dead name and streak
        // count.
        if (info.killCamp == mWarCamp)
        {
            body = TextManager.GetString("UIBattlefield032", new object[]{info.killName,info.deadName,killSum });
            heads = "landui";
        }
        else
        {
            body = TextManager.GetString("UIBattlefield034", new object[]{ info.killName,info.deadName,killSum  });
            heads = "hongdui";
        }

        KillTip kill = new KillTip();
        kill.sex = info.killSex;
        kill.job = info.killJob;
        kill.headstr = heads;
        kill.info = body;

        StartLoopTip(kill);
    }

    /// <summary>
    /// Only a tip that finds no timer running starts the timer and is shown at once. Later tips
    /// wait and OnReciveTimeContinues shows them one per countDown interval; with countDown 3 and
    /// tips A and B queued together, A shows for one interval, then B for one, then the banner
    /// hides.
    /// </summary>
    private void StartLoopTip(KillTip tip)
    {
        tips.Enqueue(tip);
        if (!TimerManager.IsHaveTimer(CROSSSERVERFIGHTCOUNTINUESTIME))
        {
            TimerManager.AddTimerRepeat(CROSSSERVERFIGHTCOUNTINUESTIME, countDown, OnReciveTimeContinues);
            SetContinuesKillRemind(tips.Peek());
        }
    }

    /// <summary>
    /// Any open result panel is replaced. The new one gets a copy of the whole message from index
    /// 0, not from p, and recording stops when OpenReplayKit is set.
    /// </summary>
    private void OnReciveFightOver(VarList args, int p)
    {
        if (GUIManager.HasView<CrossServerFightOverPanel>())
        {
            GUIManager.DestroyView<CrossServerFightOverPanel>();
        }

        VarList sendargs = new VarList();
        sendargs.Copy(args);
        GUIManager.ShowView<CrossServerFightOverPanel>(sendargs);

        if (ReplayKitUtil.OpenReplayKit)
        {
            ReplayKitUtil.StopRecording(OnStopRecord);
        }
    }

    public void OnReciveContinueKill(VarList args, int p)
    {
        //包头  2
        //战斗状态 int
        //杀敌信息名称
        //杀敌方阵营：int
        //杀敌方性别：int
        //杀敌方头像：int（职业在前）
        //当前连斩数：int

        string killName = args.GetString(p++);
        // The name above is read with GetString, while the other kill messages read names with
        // GetWideStr.
        int killCamp = args.GetInt(p++);
        int killsex = args.GetInt(p++);
        int killjob = args.GetInt(p++);
        int killCount = args.GetInt(p++);

        string heads = string.Empty;
        string body = string.Empty;

        // Uses UIBattlefield012 for the local camp and UIBattlefield031 for the other, each with
        // name and streak count.
        if (killCamp == mWarCamp)
        {
            body = TextManager.GetString("UIBattlefield012", new object[] { killName, killCount });
            heads = "landui";
        }
        else
        {
            body = TextManager.GetString("UIBattlefield031", new object[] { killName, killCount });
            heads = "hongdui";
        }

        KillTip kill = new KillTip();
        kill.sex = killsex;
        kill.job = killjob;
        kill.headstr = heads;
        kill.info = body;
        StartLoopTip(kill);
    }

    /// <summary>
    /// After text and heads are set, the background is sized to the bounds of every widget under
    /// mContinuous, and the container is moved so it is centred on x 0 while keeping its y. Bounds
    /// 300 wide give width 300 and x -150, and 301 also gives -150 by integer division.
    /// </summary>
    private void SetContinuesKillRemind(KillTip tip)
    {
        mContinuous.SetActive(true);
        UILabel label = IView.GetChild<UILabel>("labCountinue", mContinuous);
        UISprite sprite = IView.GetChild<UISprite>("head_center_0", mContinuous);
        UISprite spriteicon = IView.GetChild<UISprite>("head_center_0/Head", mContinuous);
        UISprite spritebg = IView.GetChild<UISprite>("countinueKill", mContinuous);
        label.text = tip.info;
        sprite.spriteName = tip.headstr;
        spriteicon.spriteName = GetHeadString(tip.sex, tip.job);

        Bounds bo = NGUIMath.CalculateRelativeWidgetBounds(mContinuous.transform);
        spritebg.width = (int)bo.size.x;
        Vector3 pos = Vector3.zero;
        pos.x = -(spritebg.width / 2);
        pos.y = mContinuous.transform.localPosition.y;
        mContinuous.transform.localPosition = pos;
    }

    /// <summary>
    /// Removes the tip that was on screen, then shows the next one, or stops the timer and hides
    /// the banner so the next StartLoopTip restarts it.
    /// </summary>
    private void OnReciveTimeContinues()
    {
        tips.Dequeue();
        if (tips.Count > 0)
        {
            SetContinuesKillRemind(tips.Peek());
        }
        else
        {
            TimerManager.DestroyTimer(CROSSSERVERFIGHTCOUNTINUESTIME);
            mContinuous.SetActive(false);
        }
    }

    private void OnReciveSelftKill(VarList args, int p)
    {
        // These are running totals, so they replace the label text instead of adding to it.
        int killSum = args.GetInt(p++);
        int deadSum = args.GetInt(p++);
        mlabKill.text = killSum.ToString();
        mlabDead.text = deadSum.ToString();
    }

    public void OnHappenKillEvent(VarList args, int p)
    {
        KillInfo info = new KillInfo();
        info.killCamp = args.GetInt(p++);
        info.killName = args.GetWideStr(p++);
        info.killSex = args.GetInt(p++);
        info.killJob = args.GetInt(p++);

        info.dealCamp = args.GetInt(p++);
        info.deadName = args.GetWideStr(p++);
        info.deadSex = args.GetInt(p++);
        info.deadJob = args.GetInt(p++);

        // When the killer's name equals the local role's name, a personal tip is queued as well;
        // every kill goes to the feed queue.
        if (ObjectManager.mRole != null && info.killName == ObjectManager.mRole.Name)
        {
            KillTip kill = new KillTip();
            kill.sex = info.killSex;
            kill.job = info.killJob;
            kill.headstr = LANDUISTRING;
            kill.info = TextManager.GetString("UIBattlefield011", new object[] { info.deadName });
            StartLoopTip(kill);
        }

        delaykillreminds.Enqueue(info);
        StartKillTween();
    }

    private void StartKillTween()
    {
        // With two rows on screen, a new kill waits in delaykillreminds until a row's tween
        // finishes and calls StartKillTween again.
        if (delaykillreminds.Count > 0 && killreminds.Count < 2)
        {
            KillInfo info = delaykillreminds.Dequeue();
            if (null != info)
            {
                GameObject go = PoolManager.PopPrefab((int)(PoolManager.DefaultPool.CROSS_FIGHT_UI));
                go.transform.parent = mgrid.transform;
                go.transform.localScale = Vector3.one;

                // 调整位置
                Vector3 lastPos = Vector3.zero;
                // Existing rows are set to y 0 and -65 in list order, and the new row gets count
                // times -65, so with one row on screen it goes to -65.
                for (int i = 0; i < killreminds.Count; i++)
                {
                    lastPos.y = i * -65;
                    SetKillLastTween(killreminds[i], lastPos);
                }

                // 表现
                lastPos.y = killreminds.Count * -65;
                SetKillTween(go, lastPos, info);

                // 进入列表
                killreminds.Add(go);
            }
        }
    }

    private void OnResolveTimeState(VarList args, int p)
    {
        // The time is divided by 1000 to get seconds, so 90000 gives 90.
        int roomState = args.GetInt(p++);
        long time = args.GetInt64(p++);
        int timeSecond = (int)time / 1000;

        // State 0 opens collision "10000" and opens the countdown panel with the seconds, or
        // updates that panel if it is already open.
        if (roomState == 0)
        {
            crossfightpasscontrol.OpenCollisition("10000");

            if (!GUIManager.HasView<CrossServerFightCountPanel>())
            {
                CrossServerFightCountPanel.ServerInfo info = new CrossServerFightCountPanel.ServerInfo();
                info.time = timeSecond;

                if (GUIManager.HasView<CrossServerFightCountPanel>())
                {
                    GUIManager.DestroyView<CrossServerFightCountPanel>();
                }

                GUIManager.ShowView<CrossServerFightCountPanel>(info);
            }
            else
            {
                CrossServerFightCountPanel serverfightcountpanel = GUIManager.GetViewRuning<CrossServerFightCountPanel>("CrossServerFightCountPanel");

                if (null != serverfightcountpanel)
                {
                    CrossServerFightCountPanel.ServerInfo info = new CrossServerFightCountPanel.ServerInfo();
                    info.time = timeSecond;
                    serverfightcountpanel.UpdateTime(info);
                }
            }

        }
        else if (roomState == 1)
        {
            // State 1 closes the collision, removes the countdown panel, and starts the window
            // timer that counts timeSecond down through OnTimeCountDown.
            crossfightpasscontrol.CloseCollisition("10000");

            if (GUIManager.HasView<CrossServerFightCountPanel>())
            {
                GUIManager.DestroyView<CrossServerFightCountPanel>();
            }

            TimerManager.AddTimerCount(CROSSSERVERFIGHTWINDOWTIME, timeSecond, OnTimeCountDown);

        }
    }

    private void OnTimeCountDown(int count, params object[] args)
    {
        // The count is added to a zero DateTime and formatted as minutes and seconds, so 125 shows
        // 02:05. Hours are not shown, so 3725 also shows 02:05.
        if (count >= 0)
        {
            DateTime dt = new DateTime();
            DateTime redt = dt.AddSeconds(count);
            mlabTime.text = TextManager.GetString("UIBattlefield023", new object[] { redt.Minute.ToString("00"), redt.Second.ToString("00") });

            // Every count divisible by 5 sends the room message again, e.g. 60, 55, 50, and count
            // 0 also sends it.
            if (count % 5 == 0)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ROOM_PLAY, (int)CrossServerManager.ServerCrossServerMsg.SC_BATTLE_WAR_ENTER_ROOM);
            }
        }
    }

    /// <summary>
    /// Fills a head item with its sprite, level text and HP tween value.
    /// </summary>
    private void OnSetRoleHeadInfo(GameObject item, string strHead, int level, int hp)
    {
        UISprite sprite = IView.GetChild<UISprite>("Head", item);
        UILabel label = IView.GetChild<UILabel>("Bg3/Level", item);
        TweenWidth animation = IView.GetChild<TweenWidth>("bar/HPAnimation", item);

        sprite.spriteName = strHead;
        label.text = level.ToString();
        animation.value = hp;
    }

    private void OnSetWindowInfo(VarList args, int p)
    {
        // Fields are local camp, score_SelfCamp, score_DeadCamp, own kills, own deaths. Camp 1
        // puts the own score left, camp 2 puts it right, and any other value leaves the labels
        // unchanged.
        int warcamp = args.GetInt(p++);
        int score_SelfCamp = args.GetInt(p++);
        int score_DeadCamp = args.GetInt(p++);
        int selfKillSum = args.GetInt(p++);
        int selfDeadSum = args.GetInt(p++);
		if (1 == warcamp)
		{
			mlabScore_left.text = TextManager.GetString("UIBattlefield009", new object[]{score_SelfCamp, selfDeadSum });
			mlabScore_right.text = TextManager.GetString("UIBattlefield009", new object[]{score_DeadCamp, selfDeadSum });
		}
		else if (2 == warcamp)
		{
			mlabScore_left.text = TextManager.GetString("UIBattlefield009", new object[]{score_DeadCamp, selfDeadSum });
			mlabScore_right.text = TextManager.GetString("UIBattlefield009", new object[]{ score_SelfCamp, selfDeadSum });
		}
    }

    /// <summary>
    /// Sets both ends of a row's tween y to the same value, so the row sits at the given y for its
    /// remaining tween.
    /// </summary>
    private void SetKillLastTween(GameObject obj, Vector3 pos)
    {
        TweenPosition tween = obj.GetComponent<TweenPosition>();

        tween.to.y = pos.y;
        tween.from.y = pos.y;
    }

    /// <summary>
    /// The row tween keeps y fixed at pos.y. Its finish callback removes and destroys the row, then
    /// calls StartKillTween so a waiting kill can take the freed slot.
    /// </summary>
    private void SetKillTween(GameObject obj, Vector3 pos, KillInfo info)
    {
        TweenPosition tween = obj.GetComponent<TweenPosition>();

        tween.to.y = pos.y;
        tween.from.y = pos.y;

        tween.gameObject.SetActive(true);
        tween.ResetToBeginning();
        tween.PlayForward();
        tween.SetOnFinished(() =>
        {
            killreminds.Remove(obj);
            if (null != obj)
            {
                DelegateProxy.GameDestory(obj);
            }
            StartKillTween();
        });

        UISprite head1 = IView.GetChild<UISprite>("head_center_0/Head", obj);
        UISprite head2 = IView.GetChild<UISprite>("head_center_1/Head", obj);
        UILabel label1 = IView.GetChild<UILabel>("head_center_0/Name", obj);
        UILabel label2 = IView.GetChild<UILabel>("head_center_1/Name", obj);
        UISprite sprite1 = IView.GetChild<UISprite>("head_center_0", obj);
        UISprite sprite2 = IView.GetChild<UISprite>("head_center_1", obj);
        UISprite sprite3 = IView.GetChild<UISprite>("head_center_0/Name/back", obj);
        UISprite sprite4 = IView.GetChild<UISprite>("head_center_1/Name/back", obj);

        label1.text = info.killName;
        label2.text = info.deadName;

        // Name backgrounds are 50 wider than their labels, so a label 120 wide gets a background
        // 170 wide.
        sprite3.width = label1.width + 50;
        sprite4.width = label2.width + 50;

        head1.spriteName = GetHeadString(info.killSex, info.killJob);
        head2.spriteName = GetHeadString(info.deadSex, info.deadJob);

        // A killer on the local camp gets the LANDUISTRING frame and the dead player
        // HONGDUISTRING; otherwise the two are swapped.
        if (info.killCamp == mWarCamp)
        {
            sprite1.spriteName = LANDUISTRING;
            sprite2.spriteName = HONGDUISTRING;
            
        }
        else
        {
            sprite1.spriteName = HONGDUISTRING;
            sprite2.spriteName = LANDUISTRING;
        }
    }

    /// <summary>
    /// The head sprite is the "touxiang_job" prefix plus a number from job: odd for sex 1, even for
    /// any other sex, so job 3 gives 5 for sex 1 and 6 otherwise.
    /// </summary>
    private string GetHeadString(int sex, int job)
    {
        string head = string.Empty;

        if (sex == 1)
        {
            head = UtilTools.StringBuilder("touxiang_job", (job * 2 - 1).ToString());
        }
        else
        {
            head = UtilTools.StringBuilder("touxiang_job", (job * 2).ToString());
        }
            
        return head;
    }
}

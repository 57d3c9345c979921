/*
 * A pet treasure-hunt window. On show it rebuilds pet head icons from petExploreList, grouped by
 * treasure slot, subscribes to pet property changes and asks the server for the current hunt list.
 * The explore button checks the slot limit and a cooldown timer, then either sends a hunt request
 * while free hunts remain or first asks the player to confirm the price. A repeating timer counts
 * down the time shown under exploring pets, and UpdateExploreProcess recomputes free hunts, cost
 * and slot usage from role properties. PlayItemFlyEffect spawns an effect that arcs to a treasure
 * and then opens the result view.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZenvaLor.Interface;

/// <summary>
/// The explore state fields below are not kept up to date step by step; UpdateExploreProcess
/// recomputes them from the role and petExploreList each time it runs.
/// </summary>
public class PetExploreMain : IView
{
    #region Constant
    /// <summary>
    /// Passed to AddTimerCount as the tick count, and also the starting value of miCoolLeftTime
    /// shown in the cooldown message.
    /// </summary>
    private const int EXPLORE_BTN_CD = 8;
    private const string TIMER_UPDATE_EXPLORE_LEFTTIME = "PetExploreTimerKey";
    /// <summary>
    /// OnTimerCount subtracts this same value from cdRemainSeconds on each tick, so changing it
    /// changes both the timer interval and the countdown step.
    /// </summary>
    private const int TIME_UPDATE_EXPLORE_LEFTTIME = 10;
    private const string TIMER_BTN_COOL_DOWN = "PetExploreBtnCoolDown";
    private const string PET_EXPLORE_EFFECT_NAME = "Soul_Effect_001";
    #endregion

    #region UI Members
    private GameObject exploreBtn;
    private GameObject closeBtn;
    private GameObject helpBtn;
    private UILabel todayCountLabel;
    private UILabel consumeLabel;
    private GameObject consumePart;
    private GameObject basePetItem;
    private UILabel curInExplore;
    private UITexture bgTexture;
    /// <summary>
    /// Anchors of the four treasure slots, indexed by landID and by PetTreasureConfig.location;
    /// OnStart adds them in Treasure1 to Treasure4 order, so list index 0 is Treasure1.
    /// </summary>
    private List<Transform> treasureList = new List<Transform>();
    #endregion

    #region Business Logic
    /// <summary>
    /// Free hunts per day for the role's VIP level, read from the vip_right table by
    /// GetFreeExploreTimes.
    /// </summary>
    private int todayFreeCount = 0;
    /// <summary>
    /// Hunts already made today, read from the role property TodayPetTreasureHuntNum.
    /// </summary>
    private int curExploreCount = 0;
    /// <summary>
    /// Number of pets in petExploreList, compared against maxExplorePetCount before a hunt is
    /// allowed.
    /// </summary>
    private int curExporePetCount = 0;
    private int maxExplorePetCount = 0;
    /// <summary>
    /// Price of the next paid hunt, shown in the label and in the confirm prompt.
    /// </summary>
    private int consumeValue = 0;
    /// <summary>
    /// Remaining cooldown ticks, updated by TimerExploreBtnCoolDown and shown when the button is
    /// pressed too early.
    /// </summary>
    private int miCoolLeftTime = 0;
    /// <summary>
    /// Holds the treasure id between PlayItemFlyEffect and the effect callback, which only receives
    /// the created GameObject.
    /// </summary>
    private int mCurTreasureId = 0;
    private List<PetExploreInfo> petExploreList = new List<PetExploreInfo>();
    /// <summary>
    /// Maps each instantiated head item to its pet config id; it is used for click lookups and
    /// status changes, and RemovePetItems destroys its keys.
    /// </summary>
    private Dictionary<GameObject, string> petItemDic = new Dictionary<GameObject, string>();
    /// <summary>
    /// The exploring pets whose labels count down; ShowExploreDetails rebuilds it, and OnTimerCount
    /// removes entries once they reach zero.
    /// </summary>
    private List<PetExploreInfo> petTimerList = new List<PetExploreInfo>();
    #endregion

    #region VIP Right
    /// <summary>
    /// Config path requested through SetConfig in OnCreate and matched against the url in
    /// OnConfigLoaded.
    /// </summary>
    private string strVipRight = ResourceDefine.XMLPath + "vip_right";
    private VIPRightDataManager mVIPRightDataManager = new VIPRightDataManager();
    #endregion

    /// <summary>
    /// Sets the view flags and a 1010 by 550 mask.
    /// </summary>
    public PetExploreMain() : base(ViewNames.PetExploreMain)
    {
        bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 1010f;
        size.y = 550f;
        maskSize = size;
        isDefault = true;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        exploreBtn = GetChild("Main/ExploreBtn");
        todayCountLabel = GetChild<UILabel>("Main/TodayCountLabel");
        consumeLabel = GetChild<UILabel>("Main/Consume/ConsumeLabel");
        consumePart = GetChild("Main/Consume");
        basePetItem = GetChild("Main/BasePetItem");
        closeBtn = GetChild("UIFrame/CloseButton");
        helpBtn = GetChild("Main/HelpBtn");
        curInExplore = GetChild<UILabel>("Main/CurExplore");
        // Each PetParent transform is added in slot order; the list position becomes the land id
        // used by AddPetItems and CreateEffectCallback.
        Transform tempTran = GetChild("Main/Treasures/Treasure1/PetParent").transform;
        treasureList.Add(tempTran);
        tempTran = GetChild("Main/Treasures/Treasure2/PetParent").transform;
        treasureList.Add(tempTran);
        tempTran = GetChild("Main/Treasures/Treasure3/PetParent").transform;
        treasureList.Add(tempTran);
        tempTran = GetChild("Main/Treasures/Treasure4/PetParent").transform;
        treasureList.Add(tempTran);
        bgTexture = GetChild<UITexture>("UIFrame/Frame/BgTex");
        if (bgTexture != null)
        {
            UtilTools.SetMainTexture(bgTexture, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/tansuodabeijing"));
        }
    }

    public override void OnDestroy()
    {        
        exploreBtn = null;
        todayCountLabel = null;
        consumeLabel = null;
        consumePart = null;
        basePetItem = null;
        closeBtn = null;
        helpBtn = null;
        curInExplore = null;
        treasureList.Clear();
        bgTexture = null;

        // Both timers are destroyed so that their callbacks stop writing to labels of the
        // destroyed view.
        TimerManager.DestroyTimer(TIMER_UPDATE_EXPLORE_LEFTTIME);
        TimerManager.DestroyTimer(TIMER_BTN_COOL_DOWN);

        PetDataManager mPetDataMgr = Instance.Get<PetDataManager>();
        if (mPetDataMgr != null && mPetDataMgr.onViewChangeDelegate != null)
        {
            // Undoes the AppendCalls made in OnShow; without this, pet property changes would
            // still call into this view.
            mPetDataMgr.onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
        }
    }

    public static PetExploreMain GetInstance()
    {
        if (!GUIManager.HasView<PetExploreMain>())
        {
            return null;
        }
        // Returns null when the view is not open, so callers must check before use.
        return GUIManager.GetViewRuning<PetExploreMain>(ViewNames.PetExploreMain);
    }

    public override void OnShow()
    {
        // The heads are first drawn from the list already held; the request below then asks the
        // server for fresh data.
        ShowExploreDetails();
        PetDataManager mPetDataMgr = Instance.Get<PetDataManager>();
        if (mPetDataMgr != null && mPetDataMgr.onViewChangeDelegate != null)
        {
            mPetDataMgr.onViewChangeDelegate.AppendCalls(on_view_object_property_change);
        }
        //查询当前宠物寻宝信息
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, new object[] { (int)PieceCode.PieceCode_GET_PLOTTING_LIST });
    }

    public void on_view_object_property_change(params object[] args)
    {
        // args[0] is the object class and args[1] the property set; only pet objects are handled.
        int nClass = (int)args[0];
        int nPropset = (int)args[1];

        if (nClass.Equals((int)ClassType.class_pet))
        {
            IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(nClass, nPropset);
            if (viewObj != null)
            {
                string strPetId = string.Empty;
                int petState = 0;
                viewObj.QueryPropString("Config", ref strPetId);
                viewObj.QueryPropInt("Work", ref petState);

                // States other than 0, InFight and Exploring are ignored, so queue or other
                // changes do not refresh the window.
                if (petState == 0 || petState == (int)PetFightState.InFight || petState == (int)PetFightState.Exploring)
                {
                    ChangeExplorePetStatus(strPetId, petState);
                }
            }
        }
    }

    private void ClearPetHeadInfo()
    {
        petTimerList.Clear();
        RemovePetItems();
    }

    private void ChangeExplorePetStatus(string strPetId, int petState)
    {
        // Linear scan for the head showing this pet id; if the pet has no head, nothing happens.
        GameObject petObj = null;
        foreach (KeyValuePair<GameObject, string> pair in petItemDic)
        {
            if (strPetId.Equals(pair.Value))
            {
                petObj = pair.Key;
                break;
            }
        }
        if (petObj != null)
        {
            // Handled locally only when this is the last head and the pet left the hunt; every
            // other change asks the server for the full list again.
            if (petItemDic.Count == 1 && petState == (int)PetFightState.NotInFight)
            {
                ClearPetHeadInfo();
                if (petExploreList != null)
                {
                    // Only the first matching entry is removed, and the loop breaks right away, so
                    // the shifting indexes do not matter.
                    for (int i = 0, max = petExploreList.Count; i < max; ++i )
                    {
                        if (petExploreList[i].petID.Equals(strPetId))
                        {
                            petExploreList.Remove(petExploreList[i]);
                            break;
                        }
                    }
                    UpdateExploreProcess();
                }
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, new object[] { (int)PieceCode.PieceCode_GET_PLOTTING_LIST });
            }
        }
    }

    public override void OnCreate(object arge)
    {
        SetConfig(strVipRight);
    }

    public override void OnConfigLoaded(VarStore store)
    {
        // store[0] holds the requested url and store[1] the loaded asset; the store is collected
        // right after both are read.
        string url = store[0] as string;
        TextAsset text = store[1] as TextAsset;
        store.Collect();

        if (text == null)
            return;

        if (url.Equals(strVipRight))
        {
            mVIPRightDataManager.ParseVIPRightData(text.bytes);
        }
    }

    /// <summary>
    /// ValueArray is a comma-separated list of free hunt counts indexed by VIP level; levels past
    /// its end use the last value. For example, with "0,1,2", level 1 gives 1 and level 5 gives 2.
    /// A negative level, a missing entry or an empty string give 0.
    /// </summary>
    private int GetFreeExploreTimes(int nVipLevel)
    {
        if (nVipLevel < 0) return 0;

        VIPRightInfo mInfo = mVIPRightDataManager.GetVIPRightInfoByID("Pet_Treasure_Hunt_Free_Num");
        if (mInfo != null)
        {
            string valueString = mInfo.ValueArray;
            if (!string.IsNullOrEmpty(valueString))
            {
                string[] valueStr = UtilTools.Split(valueString, SysConstType.Comma);
                if (valueStr == null || valueStr.Length <= 0) return 0;
                int freeTimes = 0;
                if (nVipLevel < valueStr.Length)
                {
                    freeTimes = UtilTools.IntParse(valueStr[nVipLevel]);
                }
                else
                {
                    freeTimes = UtilTools.IntParse(valueStr[valueStr.Length - 1]);
                }
                return freeTimes;
            }
        }
        return 0;
    }
        
    /// <summary>
    /// Returns the list itself, not a copy, so changes made by callers show up in the next
    /// ShowExploreDetails.
    /// </summary>
    public List<PetExploreInfo> GetExploreList() { return petExploreList; }

    /////////////////
    //宠物探索出对话框时添加魂颗粒效果
    /////////////////
    public void PlayItemFlyEffect(int nTreasureId)
    {
        mCurTreasureId = nTreasureId;
        // The effect is created under basePetItem's parent at basePetItem's local position, scaled
        // by 600, on the UI layer.
        UtilTools.InstantiateUIEffectLayer(basePetItem.transform.parent, PET_EXPLORE_EFFECT_NAME, Vector3.one * 600f, basePetItem.transform.localPosition, CreateEffectCallback,
            LayerMask.NameToLayer("UI"), 1);
    }

    private void CreateEffectCallback(GameObject gameobj)
    {
        PetTreasureConfig info = PetTreasureManager.GetTreasureConfigByID(mCurTreasureId);
        if (info == null) return;
        // The target is the parent of the slot anchor (the TreasureN object), raised 100 units;
        // info.location must be a valid index of treasureList.
        Vector3 end_pos = (treasureList[info.location]).parent.localPosition;
        end_pos.y += 100f;
        ItemFlyToTarget(gameobj, basePetItem.transform.parent.localPosition, end_pos, mCurTreasureId);
    }
    private void ItemFlyToTarget(GameObject gameobj, Vector3 from, Vector3 to, int nTreasureId)
    {
        if (gameobj != null)
        {
            // From and to are passed straight to StartPlay along with the raised midpoint.
            Vector3[] points = new Vector3[3];
            points[0] = from;
            points[2] = to;
            // The midpoint is raised 100 units so the path arcs; for example, from (0,0) to
            // (200,100) gives (100,150).
            Vector3 middle_pos = (from + to) * 0.5f;
            middle_pos.y += 100;

            iTweenSnail snail = gameobj.AddComponent<iTweenSnail>();
            if (snail != null)
            {
                // Passes the effect object and treasure id so that ItemFlyComplete can destroy one
                // and open the result view with the other.
                snail.StartPlay(from, middle_pos, to, 6, true, ItemFlyComplete, new object[] { gameobj, nTreasureId });
            }
        }
    }
    private void ItemFlyComplete(object[] args)
    {
        // Expects exactly the two values packed in ItemFlyToTarget; anything else is ignored.
        if (args != null && args.Length == 2)
        {
            GameObject gameObj = (GameObject)args[0];
            if (gameObj != null)
            {
                UnityEngine.Object.DestroyObject(gameObj);
                gameObj = null;
            }
            int curTreasureId = (int)args[1];
            // The result view is opened only if it is not already open.
            if (!GUIManager.HasView<PetExploreResult>())
            {
                GUIManager.ShowView(ViewNames.PetExploreResult, curTreasureId);
            }
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender.Equals(closeBtn))
        {
            GUIManager.DestroyView<PetExploreMain>();
        }
        else if (sender.Equals(exploreBtn))
        {
            // Checks are made in this order: slot limit, then button cooldown, then free or paid
            // hunt.
            if (curExporePetCount < maxExplorePetCount)
            {
                // While the cooldown timer exists, another press only shows the remaining ticks.
                if (TimerManager.IsHaveTimer(TIMER_BTN_COOL_DOWN))
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("UI210087", miCoolLeftTime));
                    return;
                }
                // With 3 free hunts and 2 made, the hunt is sent at once; once 3 are made, the
                // player is asked to confirm paying consumeValue.
                if (todayFreeCount > curExploreCount)
                {
                    SendHuntRequest();
                }
                else
                {
                    SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("ExplorePromot004", consumeValue), PromptType.Style.CANCEL, Confirm);
                }
            }
            else
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("ExplorePromot001"));
            }
        }
        else if (sender.Equals(helpBtn))
        {
            GUIManager.ShowView<HelpPanel>("PetExploreHelp");
        }
    }

    /////////////////
    //发送请求
    /////////////////
    private void SendHuntRequest()
    {
        // The cooldown starts as soon as the request is sent, without waiting for any reply.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, new object[] { (int)PieceCode.PieceCode_HUNT });

        miCoolLeftTime = EXPLORE_BTN_CD;
        TimerManager.AddTimerCount(TIMER_BTN_COOL_DOWN, EXPLORE_BTN_CD, TimerExploreBtnCoolDown);
    }
    private void TimerExploreBtnCoolDown(int count, params object[] args)
    {
        // At zero the timer is destroyed, so IsHaveTimer turns false and the button works again.
        if (count <= 0)
        {
            TimerManager.DestroyTimer(TIMER_BTN_COOL_DOWN);
            miCoolLeftTime = 0;
        }
        else
        {
            miCoolLeftTime = count;
        }
    }
    private void Confirm(PromptType data)
    {
        // Sends the hunt without looking at the prompt data.
        SendHuntRequest();
    }
    public void OnClickPetHead(GameObject go)
    {
        string strPetId = string.Empty;
        if (petItemDic.TryGetValue(go, out strPetId))
        {
            PetDataManager mPetData = Instance.Get<PetDataManager>();
            if (mPetData != null)
            {
                PetInfoVo petInfoVo = mPetData.GetPetInfoVoByPetID(strPetId);
                if (petInfoVo != null)
                {
                    // Queries the hunt info for this pet by its unique id, with -1L passed as the
                    // second value.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, new object[] { (int)PieceCode.PieceCode_QUERY_INFO, -1L, petInfoVo.uniqueID });
                }
            }
        }
    }

    public override void OnHide()
    {
    }
    
    /////////////////
    //刷新探险信息
    /////////////////
    public void UpdateExploreProcess()
    {
        // Reset to 0 so that a missing role counts as no hunts made; the other fields then keep
        // their earlier values.
        curExploreCount = 0;
        CRoleObject role = ObjectManager.mRole;
        if (role != null)
        {
            role.mDataObject.QueryPropInt("TodayPetTreasureHuntNum", ref curExploreCount);
            todayFreeCount = GetFreeExploreTimes(role.VipLevel);
            maxExplorePetCount = PetTreasureManager.GetPetHuntNumberLimitByGuildLevel(role.GuildLevel);
            curExporePetCount = petExploreList.Count;
        }
        // The number of hunts made past the free ones: with 3 free and 5 made it is 2, so the
        // price is GetHuntPrice(2); with 1 made it is -2, so the label shows 2 free hunts left. A
        // value of 0 means the free hunts are used up and the first paid hunt is priced.
        int restExploreCount = curExploreCount - todayFreeCount;
        if (restExploreCount >= 0)
        {
            consumeValue = PetTreasureManager.GetHuntPrice(restExploreCount);
            consumeLabel.text = consumeValue.ToString();
            consumePart.SetActive(true);
            todayCountLabel.gameObject.SetActive(false);
            consumeLabel.text = TextManager.GetString("UIPExplore003", consumeValue.ToString());
        }
        else
        {
            consumePart.SetActive(false);
            todayCountLabel.gameObject.SetActive(true);
            todayCountLabel.text = TextManager.GetString("UIPExplore002", (-restExploreCount).ToString());
        }

        // Shows slot usage as pets in the hunt over the guild-level limit.
        curInExplore.text = TextManager.GetString("UIPExplore015", curExporePetCount, maxExplorePetCount);
    }

    /////////////////
    //刷新探险宠物信息
    /////////////////
    public void ShowExploreDetails()
    {
        // Old heads and timer entries are cleared first so that repeated calls do not stack
        // duplicate items.
        ClearPetHeadInfo();

        for (int i = 0; i < treasureList.Count; i++)
        {
            if (HasPetInThisTreasure(i))
            {
                List<PetExploreInfo> tempPetList = GetPetListByLandID(i);                
                if (tempPetList.Count == 0) continue;
                AddPetItems(tempPetList, i);
            }
        }

        // The repeat timer is destroyed before it is added again, so calling this more than once
        // keeps only one countdown timer running.
        if (petTimerList.Count > 0)
        {
            TimerManager.DestroyTimer(TIMER_UPDATE_EXPLORE_LEFTTIME);
            TimerManager.AddTimerRepeat(TIMER_UPDATE_EXPLORE_LEFTTIME, TIME_UPDATE_EXPLORE_LEFTTIME, OnTimerCount);
        }
        UpdateExploreProcess();
    }
    private void AddPetItems(List<PetExploreInfo> tempList, int nLandId)
    {
        // Heads are laid out in rows of up to 3 with 80-unit steps, rows going up from y 0. With 5
        // pets there are 2 rows: row 0 gets x -120, -40, 40 and row 1 gets x -80, 0 at y 80.
        int nPetItemMaxHeight = 80;
        int nPetItemMaxWidth = 80;
        int maxRow = 3;
        Transform tran = treasureList[nLandId];
        int fromY = 0;
        int offsetY = nPetItemMaxHeight;
        int offsetX = nPetItemMaxWidth;
        int petCount = tempList.Count;
        int lineCount = Mathf.CeilToInt(petCount / (float)maxRow);
        int curCount = 0;
        for(int row = 0; row < lineCount; row++)
        {
            curCount = petCount - row * maxRow;
            if(curCount > maxRow) curCount = maxRow;
            for(int j = 0; j < curCount; j++)
            {
                PetExploreInfo petInfo = tempList[row * maxRow + j];
                GameObject go = UnityEngine.Object.Instantiate(basePetItem) as GameObject;
                go.transform.parent = tran;
                go.transform.localScale = Vector3.one;

                Vector3 pos = Vector3.zero;
                // Integer math shifts each row left by half its width before stepping right by one
                // cell per item.
                pos.x = offsetX * curCount / 2 * (-1) + offsetX * j;
                pos.y = fromY + offsetY * row;
                go.transform.localPosition = pos;
                go.SetActive(true);

                Transform tempGo = go.transform.FindChild("PetHead");
                if (tempGo != null)
                {
                    UITexture tempHead = tempGo.GetComponent<UITexture>();
                    if (tempHead != null)
                    {
                        PetStarUp starUpInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petInfo.petID, 1);
                        if (starUpInfo != null)
                        {
                            UtilTools.SetMainTexture(tempHead, UtilTools.StringBuilder(ResourceDefine.IconPeteadPath, starUpInfo.headPic));
                        }
                    }
                }

                // The click handler looks up the pet id in petItemDic by this same object.
                UIEventListener.Get(go.gameObject).onClick = OnClickPetHead;
                if (!petItemDic.ContainsKey(go))
                {
                    petItemDic.Add(go, petInfo.petID);
                }

                // The label is stored on the info object so that OnTimerCount can update it later.
                UILabel tempLabel = go.transform.Find("StateLabel").GetComponent<UILabel>();
                petInfo.petStateLabel = tempLabel;

                if (petInfo.petState == PetFightState.Exploring)
                {
                    // The remaining time is clamped: 1 to 59 seconds becomes 60, and negative
                    // values become 0. A pet at 0 still joins petTimerList and drops out on the
                    // first tick.
                    petInfo.cdRemainSeconds = PetTreasureManager.CalculateTreasureLeftTime(petInfo.treasureID, petInfo.createTime);
                    if (petInfo.cdRemainSeconds > 0 && petInfo.cdRemainSeconds < 60)
                    {
                        petInfo.cdRemainSeconds = 60;
                    }
                    else if (petInfo.cdRemainSeconds < 0)
                    {
                        petInfo.cdRemainSeconds = 0;
                    }
                    tempLabel.text = GameDefine.ConvertSecsToMinute(petInfo.cdRemainSeconds);
                    petTimerList.Add(petInfo);
                }
                else if (petInfo.petState == PetFightState.Queuing)
                {
                    // Queued pets show their queue number instead of a time.
                    tempLabel.text = TextManager.GetString("UIPExplore034", petInfo.queueNo);
                }
                else
                {
                    tempLabel.text = PetTool.GetPetFightStateString((int)petInfo.petState);
                }
            }
        }
    }
    private void RemovePetItems()
    {
        // Keys that are already destroyed are skipped before the dictionary is cleared.
        foreach (KeyValuePair<GameObject, string> pair in petItemDic)
        {
            if (pair.Key != null)
            {
                UnityEngine.Object.Destroy(pair.Key);
            }
        }
        petItemDic.Clear();
    }

    /////////////////
    //通过宠物探险时间做倒计时显示
    /////////////////
    private void OnTimerCount()
    {
        // Iterates backwards because finished entries are removed during the loop.
        for (int i = petTimerList.Count - 1; i >= 0; i--)
        {
            PetExploreInfo mPetInfo = petTimerList[i];
            // Example: 75 shows 65 after one tick; the next tick gives 55, which shows as 60. The
            // display stays at 60 until the value is at or below 0, and then the label shows the
            // Exploring state text.
            mPetInfo.cdRemainSeconds -= TIME_UPDATE_EXPLORE_LEFTTIME;
            if (mPetInfo.cdRemainSeconds >= 60)
            {
                mPetInfo.petStateLabel.text = GameDefine.ConvertSecsToMinute(mPetInfo.cdRemainSeconds);
            }
            else if (mPetInfo.cdRemainSeconds > 0)
            { 
                //为了避免出现秒数跳动问题，如果时间大于0但小于60秒，就强制显示成60秒
                mPetInfo.petStateLabel.text = GameDefine.ConvertSecsToMinute(60);
            }
            else
            {
                petTimerList.Remove(mPetInfo);
                mPetInfo.petStateLabel.text = PetTool.GetPetFightStateString((int)PetFightState.Exploring);
            }                                
        }
    }

    /////////////////
    //是否此宝物内有正在探险的宠物
    /////////////////
    private bool HasPetInThisTreasure(int nLandId)
    {
        // True as soon as any pet in the list has this land id.
        for (int i = 0; i < petExploreList.Count; i++)
        {
            if (petExploreList[i].landID == nLandId)
            {
                return true;
            }
        }
        return false;
    }

    /////////////////
    //获取此宝物内正在探险的宠物
    /////////////////
    private List<PetExploreInfo> GetPetListByLandID(int landID)
    {
        // Keeps the order of petExploreList, and that order decides each pet's grid position in
        // AddPetItems.
        List<PetExploreInfo> tempPetList = new List<PetExploreInfo>();
        for (int i = 0, max = petExploreList.Count; i < max; i++)
        {
            if (petExploreList[i].landID == landID)
            {
                tempPetList.Add(petExploreList[i]);
            }
        }
        return tempPetList;
    }
}

/*
 * Runs a timed reward-roll panel. OnShow expects a List<object> of team number, an "itemId:count"
 * string, a countdown length in seconds and a round number. It shows the reward and starts a
 * one-second countdown that hides the panel when it runs out. Pressing the lottery button sends a
 * roll request, stops the countdown and animates the button. WorldBossManager.rollAwardCallBack
 * then delivers the result, which is shown no sooner than two seconds after the click, and the
 * panel hides three seconds later. Closing before rolling sends a give-up message and queues a
 * prompt on the SystemText view.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossLotteryPanel : IView {
    UIGridItem mIconObj;
    UISprite mbtnClose;
    UISprite mspLottery;
    UISprite mProgressBar;
    UILabel[] mRound = new UILabel[2];
    UILabel mlblTime;
    UILabel mlblRes;
    /// <summary>
    /// Starts as an empty item so the icon click handler can read itemId before any reward is
    /// shown.
    /// </summary>
    PackItemInfo mItem = new PackItemInfo();
    /// <summary>
    /// Zero while no roll has been clicked during this showing; otherwise the realtime of the
    /// click. The close button only sends the give-up message while it is still zero.
    /// </summary>
    float click_timer = 0.0f;
    /// <summary>
    /// Set to 1 in OnShow and handed to the five-second fallback timer; the response handler uses
    /// its own roll argument instead.
    /// </summary>
    int roll;
    /// <summary>
    /// Remaining seconds, counted down from totalTime by OnBossLottery.
    /// </summary>
    int startTime;
    int totalTime;
    public BossLotteryPanel() : base("BossLotteryPanel") {
        isDefault = true;
        isBgReceiveEvent = false;
        isShowBlackBg = true;
    }
    public override void OnStart() {
        mIconObj = GetChild<UIGridItem>("ItemIcon");
        mbtnClose = GetChild<UISprite>("CloseButton");
        mspLottery = GetChild<UISprite>("LotteryButton");
        mProgressBar = GetChild<UISprite>("ProgressBar");
        mlblTime = GetChild<UILabel>("ProgressBar/Time");
        mRound[0] = GetChild<UILabel>("Round1");
        mRound[1] = GetChild<UILabel>("Round2");
        mlblRes = GetChild<UILabel>("Result");
    }
    public override void OnShow(object arge) {
        base.OnShow(arge);
        // Undo the state left by an earlier roll click: drop the spinning animation, re-enable the
        // collider and restore the static sprite.
        if (mspLottery != null) {
            UISpriteAnimation anim = mspLottery.gameObject.GetComponent<UISpriteAnimation>();
            if (anim != null) {
                GameObject.Destroy(anim);
            }
            if (mspLottery.GetComponent<Collider>() != null) {
                mspLottery.GetComponent<Collider>().enabled = true;
            }
            mspLottery.spriteName = "010001";
        }
        // Registered before the argument checks, so even an early return leaves the listener
        // attached until OnHide removes it.
        WorldBossManager.rollAwardCallBack.AppendCalls(RespondBossLotteryListen);
        List<object> args = arge as List<object>;
        if (args == null || args.Count == 0) {
            return;
        }
        // Argument layout: [0] team, [1] "itemId:count", [2] countdown seconds, [3] round.
        int team = (int)args[0];
        string itemStr = args[1] as string;
        if (string.IsNullOrEmpty(itemStr))
            return;
        string[] itemArray = itemStr.Split(':');
        string itemId = itemArray[0];
        // The count after the colon is parsed with 1 as the fallback value.
        int count = UtilTools.IntParse(itemArray[1], 1);
        if (string.IsNullOrEmpty(itemId))
            return;
        totalTime = (int)args[2];
        startTime = totalTime;
        int round = (int)args[3];
        mRound[0].text = string.Format(TextManager.GetUIString("UI200003"), team);
        mRound[1].text = string.Format(TextManager.GetUIString("UI200004"), round);
        mItem = Instance.Get<ShowTip>().GetItemInfo(itemId, count);
        if (mItem == null) {
            return;
        }
        AwardPanel.ShowItems(mItem, mIconObj);
        mspLottery.gameObject.SetActive(true);
        mlblRes.gameObject.SetActive(false);
        click_timer = 0f;
        roll = 1;
        // Repeats every second; OnClick and the response handler destroy it by the same name.
        TimerManager.AddTimerRepeat("BossLottery", 1f, OnBossLottery);
    }
    void OnBossLottery() {
        // With totalTime 10, ticks show 9 down to 1 and the tick after that hides, so the panel
        // lasts about ten seconds.
        if (startTime <= 1) {
            Hiding();
            return;
        }
        --startTime;
        mlblTime.text = startTime.ToString();
        mProgressBar.gameObject.SetActive(true);
        // The bar scales linearly to a full width of 395; for example startTime 9 of 10 gives
        // (int)355.5 = 355.
        mProgressBar.width = (int)((float)startTime / totalTime * 395);
    }
    public override void OnHide() {
        TimerManager.DestroyTimer("BossLottery");
        WorldBossManager.rollAwardCallBack.RemoveCalls(RespondBossLotteryListen);
        base.OnHide();
    }
    public void OnCallSystemText(IView view, params object[] args) {
        SystemText sysText = view as SystemText;
        if (sysText != null) {
            PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            promptType.top = false;
            promptType.content = TextManager.GetString("ui_form_world_boss_choujiang_giveup");
            promptType.style = PromptType.Style.NONE;
            sysText.AddText(promptType);
        }
    }
    public override void OnClick(GameObject sender, object param) {
        if (sender == mbtnClose.gameObject) {
            if (click_timer <= 0f) {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOT_AWARD, 0, 0);
                if (!GUIManager.HasView<SystemText>()) {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
            }
            Hiding();
        } else if (sender == mspLottery.gameObject) {
            // The button cool-down manager rejects repeat clicks within 0.5 seconds.
            if (Instance.Get<ButtonCoolTimerManager>().Click(mspLottery.gameObject, 0.5f)) {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LOT_AWARD, 0, 1);
                // Stops the countdown so the panel cannot hide itself while the result is pending.
                TimerManager.DestroyTimer("BossLottery");
                click_timer = Time.realtimeSinceStartup;
                if (mspLottery != null) {
                    if (mspLottery.GetComponent<Collider>() != null) {
                        mspLottery.GetComponent<Collider>().enabled = false;
                    }
                    UISpriteAnimation anim = mspLottery.gameObject.GetComponent<UISpriteAnimation>();
                    if (anim == null) {
                        anim = mspLottery.gameObject.AddComponent<UISpriteAnimation>();
                    }
                    anim.loop = true;
                    anim.namePrefix = "0100";
                    anim.perfect = true;
                    anim.framesPerSecond = 30;
                    // If no response clears it first, this shows the roll value after five
                    // seconds.
                    TimerManager.AddDelayTimer("WaitLotteryDestroy", 5f, OnWaitLotteryDestroy, roll);
                }
            }
        } else if (sender == mIconObj.gameObject) {//显示奖品tips
            if (string.IsNullOrEmpty(mItem.itemId))
                return;
            AwardPanel.ClickItem(mItem);
        }
    }
    void RespondBossLotteryListen(params object[] args) {
        if (args == null) {
            return;
        }
        TimerManager.DestroyTimer("BossLottery");
        int roll = (int)args[0];
        // Keeps the spin on screen for at least two seconds: a reply 0.5 s after the click waits
        // another 1.5 s. The clamp guards against a negative elapsed time.
        float outTime = Time.realtimeSinceStartup - click_timer;
        outTime = outTime < 0f ? 0f : outTime;
        if (outTime >= 2f) {
            ShowRollContent(roll);
        } else {
            TimerManager.AddDelayTimer("WaitLotteryDestroy", 2f - outTime, OnWaitLotteryDestroy, roll);
        }
    }
    void OnWaitLotteryDestroy(params object[] args) {
        int roll = (int)args[0];
        ShowRollContent(roll);
    }
    void ShowRollContent(int roll) {
        // Cancels the pending fallback so the result is not shown a second time.
        TimerManager.DestroyTimer("WaitLotteryDestroy");
        if (mspLottery != null) {
            mspLottery.gameObject.SetActive(false);
        }
        if (mlblRes != null) {
            mlblRes.text = roll.ToString();
        }
        if (mlblRes != null) {
            mlblRes.gameObject.SetActive(true);
        }
        // The result stays visible for three seconds before the panel hides.
        TimerManager.AddDelayTimer("LotteryDestroy", 3f, OnLotteryDestroy);
    }
    void OnLotteryDestroy() {
        Hiding();
    }

    public override void OnDestroy() {
        mIconObj = null;
        mbtnClose = null;
        mspLottery = null;
        mProgressBar = null;
        for (int i = 0; i < 2; i++) {
            this.mRound[i] = null;
        }
        this.mRound = null;
        mlblTime = null;
        mlblRes = null;
        mItem = null;
        base.OnDestroy();
    }
}

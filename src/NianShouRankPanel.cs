/*
 * Shows a boss-event damage ranking beside two purchasable traps, silver and gold. OnShow loads
 * each trap's config, resets its labels and sends an active request with code 5. Outside callers
 * then push data through UpdateRankInfo and UpdateBufferInfo. Each trap shows its layer count, its
 * cost and a cooldown fill. The cooldown is driven by a named repeating timer, and that timer's
 * existence is what blocks further trap purchases in OnClick. OnHide destroys both timers.
 */
using System.Collections.Generic;
using UnityEngine;
using SysUtils;
public class NianShouRankPanel : IView {
    public const string NAME = "NianShouRankPanel";
    /// <summary>
    /// One grid row; isShow marks the local player's own entry, which uses a different format
    /// string.
    /// </summary>
    class Info {
        public int index;
        public string name;
        public long hurt;
        public bool isShow;
    }

    class BufferInfo {
        public int type;
        public int money;
        public float coefficient;
        /// <summary>
        /// Parses "type,money[,coefficient]": fewer than two fields leaves all three at zero, and
        /// coefficient is set only when a third field exists. For example "2,100,0.05" gives type
        /// 2, money 100 and coefficient 0.05.
        /// </summary>
        public BufferInfo(string value) {
            string[] split = UtilTools.Split(value, ',');
            if (split.Length >= 2) {
                type = UtilTools.IntParse(split[0], 0);
                money = UtilTools.IntParse(split[1], 0);
                if (split.Length >= 3) {
                    coefficient = UtilTools.FloatParse(split[2], 0.0f);
                }
            }
        }
    }
    const string BUFFER_SILVER_TIMER = "Buffer_Silver_Timer";
    const string BUFFER_GOLD_TIMER = "Buffer_Gold_Timer";

    GameObject mHideButton;
    GameObject mShowButton;

    GameObject mShowObj;
    GameObject mHideObj;

    GameObject mTrapObj_Silver;
    GameObject mTrapObj_Gold;

    UILabel mlabTotalInfo;

    UISprite mCool_Silver;
    UISprite mCool_Gold;

    /// <summary>
    /// 等级、名称、总伤害
    /// </summary>
    UIGrid mgrid;

    BufferInfo bufferInfo_silver;
    BufferInfo bufferInfo_gold;

    /// <summary>
    /// Cooldown length captured when each timer starts, used as the denominator of the fill ratio.
    /// </summary>
    float GOLDTIMETOTAL;
    float SILVERTIMETOTAL;

    float GoldTime;
    float SilverTime;

    List<object> list = new List<object>();

    public NianShouRankPanel()
        : base(NAME) {
            isDefault = true;
    }

    public override void OnStart() {
        mShowObj = GetChild("anchor/offset/show");
        mShowButton = GetChild("anchor/offset/hide/left");

        mHideObj = GetChild("anchor/offset/hide");
        mHideButton = GetChild("anchor/offset/show/BG/CloseButton");

        mlabTotalInfo = GetChild<UILabel>("bottom/offset/labTotalInfo");

        // Starts in the expanded state; the "hide/left" child is the button that re-expands the
        // panel.
        mHideObj.SetActive(false);

        mTrapObj_Silver = GetChild("bottom/offset/trap1");
        mTrapObj_Gold = GetChild("bottom/offset/trap2");

        mCool_Silver = GetChild<UISprite>("bottom/offset/trap1/cool");
        mCool_Gold = GetChild<UISprite>("bottom/offset/trap2/cool");

        mgrid = GetChild<UIGrid>("anchor/offset/show/scrollView/grid");
        mgrid.enabled = true;
        // The grid calls OnGridChange for each row it fills from the data added in UpdateRankInfo.
        mgrid.BindCustomCallBack(OnGridChange);
        mgrid.StartCustom();
    }

    void OnGridChange(UIGridItem item) {
        if (item == null || item.mScripts == null || item.oData == null) {
            return;
        }

        Info info = item.oData as Info;
        int index = 0;
        // Row prefab order: script slot 0 is the rank and name label, slot 1 the damage label.
        UILabel lablevel = item.mScripts[index++] as UILabel;
        UILabel labhurt = item.mScripts[index++] as UILabel;
        if (info.isShow) {
            lablevel.text = TextManager.GetString("UI200026", info.index, info.name);
        } else {
            lablevel.text = TextManager.GetString("UI200028", info.index, info.name);
        }

        labhurt.text = TextManager.GetString("UI200027", info.hurt);
    }

    public override void OnShow() {
        base.OnShow();

        // Must run before UpdateBufferInfo or OnSetMoneyInfo, which dereference both configs.
        bufferInfo_silver = new BufferInfo(GameConfigManager.GetConfigDataById("NianShouBuffer_0"));
        bufferInfo_gold = new BufferInfo(GameConfigManager.GetConfigDataById("NianShouBuffer_1"));

        OnSetMoneyInfo(0, 0);
        OnSetLayerInfo(0, 0);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_BOSS_ACTIVE, 5);
    }

    public override void OnHide() {
        base.OnHide();
        TimerManager.DestroyTimer(BUFFER_GOLD_TIMER);
        TimerManager.DestroyTimer(BUFFER_SILVER_TIMER);
    }

    /// <summary>
    /// 更新Buffer数量和倒数时间
    /// </summary>
    public void UpdateBufferInfo(int silverlayer, int goldlayer, long silvertime, long goldtime) {
        // Total bonus percent is the sum of layers times coefficient for each trap, times 100;
        // gold 2 × 0.05 plus silver 3 × 0.02 gives 16.
        float goldbuffer = goldlayer * bufferInfo_gold.coefficient;
        float silverbuffer = silverlayer * bufferInfo_silver.coefficient;

        float totalBuffer = (goldbuffer + silverbuffer) * 100;
        mlabTotalInfo.text = TextManager.GetString("UI200025", Mathf.RoundToInt(totalBuffer));

        OnSetLayerInfo(silverlayer, goldlayer);
        // Times arrive in milliseconds and become whole seconds: 4500 becomes 4.
        OnStartCountDownTimer((int)silvertime / 1000, (int)goldtime / 1000);
        OnSetMoneyInfo(silverlayer, goldlayer);
    }

    public void UpdateRankInfo(VarList varList) {
        // Layout: index 3 holds the player's own "rank-damage" string, followed by triples of rank
        // int, wide-string name and int64 damage up to GetCount.
        int varindex = 3;
        string myRank = varList.GetString(varindex++);
        int statCount = varList.GetCount();

        Info myInfo = null;
        if (ObjectManager.mRole != null) {
            // No own entry is added when there is no role; the own damage is parsed as an int.
            string[] info = UtilTools.Split(myRank, '-');
            myInfo = new Info();
            myInfo.name = ObjectManager.mRole.Name;
            myInfo.index = UtilTools.IntParse(info[0], 0);
            myInfo.hurt = UtilTools.IntParse(info[1], 0);
            myInfo.isShow = true;
        }

        list.Clear();
        while (varindex < statCount) {
            Info info = new Info();
            info.index = varList.GetInt(varindex++);
            info.name = varList.GetWideStr(varindex++);
            info.hurt = varList.GetInt64(varindex++);
            info.isShow = false;
            list.Add(info);
        }
        // Sorted ascending by rank before the own entry is appended, so the player's line always
        // sits last.
        list.Sort(RankCompare);

        if (myInfo != null) {
            list.Add(myInfo);
        }
        mgrid.ClearCustomGrid();
        mgrid.AddCustomDataList(list);
    }

    void OnSetLayerInfo(int silverLayer, int goldLayer) {
        UILabel mLabSilverLayer = IView.GetChild<UILabel>("lablayer", mTrapObj_Silver);
        UILabel mLabGoldLayer = IView.GetChild<UILabel>("lablayer", mTrapObj_Gold);
        mLabSilverLayer.text = silverLayer.ToString();
        mLabGoldLayer.text = goldLayer.ToString();
    }

    void OnSetMoneyInfo(int silverLayer, int goldLayer) {
        UILabel mLabSilverMoney = IView.GetChild<UILabel>("money", mTrapObj_Silver);
        UILabel mLabGoldMoney = IView.GetChild<UILabel>("money", mTrapObj_Gold);

        // Cost shown is money times (layer + 1): money 100 at layer 2 displays 300.
        mLabSilverMoney.text = (bufferInfo_silver.money * (silverLayer + 1)).ToString();
        mLabGoldMoney.text = (bufferInfo_gold.money * (goldLayer + 1)).ToString();
    }

    /// <summary>
    /// 开始冷却倒数
    /// </summary>
    void OnStartCountDownTimer(int silverTime, int goldTime) {
        //银鱼的冷却
        if (silverTime > 0) {
            // Remaining time is refreshed on every update, but the total is only captured when no
            // timer is running, so a running fill keeps its original scale. Zero or negative times
            // leave existing timers alone.
            SilverTime = silverTime;
            if (!TimerManager.IsHaveTimer(BUFFER_SILVER_TIMER)) {
                SILVERTIMETOTAL = silverTime;
                TimerManager.AddTimerRepeat(BUFFER_SILVER_TIMER, 0f, OnBufferSilverTimer);
            }
        }
        if (goldTime > 0) {
            GoldTime = goldTime;
            if (!TimerManager.IsHaveTimer(BUFFER_GOLD_TIMER)) {
                GOLDTIMETOTAL = goldTime;
                TimerManager.AddTimerRepeat(BUFFER_GOLD_TIMER, 0f, OnBufferGoldTimer);
            }
        }
    }

    /// <summary>
    /// Nulls sort first, then ascending by index; equal indexes compare as 0.
    /// </summary>
    int RankCompare(object x, object y) {
        Info a = x as Info;
        Info b = y as Info;

        if (a == null) {
            return -1;
        }
        if (b == null) {
            return 1;
        }

        if (a.index < b.index) {
            return -1;
        } else if (a.index > b.index) {
            return 1;
        }
        return 0;
    }

    public override void OnClick(GameObject sender, object param) {
        if (mHideButton == sender) {
            mShowObj.SetActive(false);
            mHideObj.SetActive(true);
        } else if (mShowButton == sender) {
            mShowObj.SetActive(true);
            mHideObj.SetActive(false);
        } else if (mTrapObj_Silver == sender) {
            // While the cooldown timer exists, a purchase is refused with a message instead of a
            // request.
            if (!TimerManager.IsHaveTimer(BUFFER_SILVER_TIMER)) {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_BOSS_ACTIVE, 4, bufferInfo_silver.type);
            } else {
                SystemText.ShowNoneSystemText(TextManager.GetString("UI200031"));
            }
        } else if (mTrapObj_Gold == sender) {
            if (!TimerManager.IsHaveTimer(BUFFER_GOLD_TIMER)) {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WORLD_BOSS_ACTIVE, 4, bufferInfo_gold.type);
            } else {
                SystemText.ShowNoneSystemText(TextManager.GetString("UI200031"));
            }
        }
    }

    void OnBufferGoldTimer() {
        GoldTime -= Time.deltaTime;

        // Fill falls from 1 toward 0: with a total of 10 s and 2.5 s elapsed, the fill is 0.75.
        mCool_Gold.fillAmount = GoldTime / GOLDTIMETOTAL;

        // Removing the timer is what re-enables gold purchases in OnClick.
        if (GoldTime <= 0) {
            TimerManager.DestroyTimer(BUFFER_GOLD_TIMER);
        }
    }

    void OnBufferSilverTimer() {
        SilverTime -= Time.deltaTime;

        mCool_Silver.fillAmount = SilverTime / SILVERTIMETOTAL;

        if (SilverTime <= 0) {
            TimerManager.DestroyTimer(BUFFER_SILVER_TIMER);
        }
    }
}

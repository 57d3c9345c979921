/*
 * Shows the end-of-match results for a guild tower-defense activity: win or lose banner, guild
 * experience gain, member stats and reward items, then a leave countdown. OnTowerDefenseCallBack
 * parses a server VarList into a SettlementData and starts a chain of named timers: ShowWinOrLose,
 * then ShowExpUnit and DynamicExp, then ShowItem and ShowMember, then CountdownLeave. Each stage
 * runs the next directly when its UI object is missing, and otherwise after a 0.5 s timer that
 * matches its tween. Clicks are ignored until CountdownLeave sets bClick. LeaveEvent and HideAll
 * cancel the countdown, experience and item timers by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Result panel built on IView; the UI child references are looked up once in OnStart and cleared
/// in OnDestroy.
/// </summary>
public class TowerDefenseFinishPanel : IView
{
    /// <summary>
    /// Banner roots chosen by SettlementData.win, plus the experience block and the member-list
    /// header, all found by child path in OnStart.
    /// </summary>
    private GameObject win;
    private GameObject lose;
    private GameObject Exp;
    private GameObject Label;

    private UILabel guildLv;
    private UILabel guildExp;
    private UISlider expSlider;
    private UILabel leaveBtn;

    /// <summary>
    /// Hidden template for one reward item; ShowItem clones it under the same parent.
    /// </summary>
    private Transform item;
    /// <summary>
    /// Clones made by OnTowerDefenseFinishPanelShowItem; HideAll destroys and clears them, so a new
    /// result never stacks on old items.
    /// </summary>
    private List<GameObject> itemClones = new List<GameObject>();
    private UIGrid memberGrid;

    /// <summary>
    /// Horizontal spacing between item clones and their fixed local y position.
    /// </summary>
    private float w = 150.0f;
    private float h = -220.0f;

    /// <summary>
    /// Latest parsed result; stays null until OnTowerDefenseCallBack runs, and most stages return
    /// early while it is null.
    /// </summary>
    private SettlementData data = null;
    /// <summary>
    /// Gate for OnClick, false from OnShow until CountdownLeave runs.
    /// </summary>
    private bool bClick = false;

    /// <summary>
    /// Animation state for the experience bar, seeded by DynamicExp and advanced each tick by its
    /// timer callback.
    /// </summary>
    private int currentDynamicExp = 0;
    private int showCurrentMaxExp = 0;
    private int showCurrentLv = 0;
    private int frameAddExp = 0;
    /// <summary>
    /// Experience already counted into the animation; it starts at addExp % 180 so that whole steps
    /// of frameAddExp end exactly on addExp.
    /// </summary>
    private int count = 0;
    /// <summary>
    /// Next item to reveal, reset to 0 by ShowItem. The index parameter of OnTowerDefenseCallBack
    /// shadows it.
    /// </summary>
    private int index = 0;

    public TowerDefenseFinishPanel() : base("TowerDefenseFinishPanel")
    {
        isDefault = true;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        win = this.GetChild("win");
        lose = this.GetChild("lose");
        Exp = this.GetChild("Exp");
        Label = this.GetChild("LabelList");
        guildLv = this.GetChild<UILabel>("Exp/lv");
        guildExp = this.GetChild<UILabel>("Exp/exp");
        expSlider = this.GetChild<UISlider>("Exp/slider");
        leaveBtn = this.GetChild<UILabel>("LeaveBtn");

        GameObject itemObj = this.GetChild("item");
        if (itemObj != null)
        {
            item = itemObj.transform;
        }

        memberGrid = this.GetChild<UIGrid>("memberContent/grid");
    }

    /// <summary>
    /// Each show starts with every result element hidden and clicks locked, and turns the scene CG
    /// on; OnHide turns it off again.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        bClick = false;
        HideAll();
        GUIManager.ShowSceneCG(true);
    }

    public override void OnHide()
    {
        base.OnHide();
        GUIManager.ShowSceneCG(false);
    }

    /// <summary>
    /// Only the leave button reacts, and only after the countdown stage has unlocked clicks.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (!bClick)
        {
            return;
        }

        if (leaveBtn == null)
        {
            return;
        }

        if (sender == leaveBtn.gameObject)
        {
            LeaveEvent();
        }
    }

    /// <summary>
    /// Reads fields in a fixed order starting at index: win flag (nonzero means win), previous
    /// guild level, previous guild exp, added exp, member count, then per member name, job, sex,
    /// level, fight and kills, then item count, then per item id string and count. Any change to
    /// the server layout must change this order too.
    /// </summary>
    public void OnTowerDefenseCallBack(SysUtils.VarList args, int index)
    {
        data = new SettlementData();

        data.win = (args.GetInt(index++) != 0);
        data.preGuildLv = args.GetInt(index++);
        data.preGuildExp = args.GetInt(index++);
        data.addExp = args.GetInt(index++);

        //membersnum,memberlist
        int memberNum = args.GetInt(index++);
        // A member count of zero or less skips the loop, so memberList stays empty.
        for (int i = 0; i < memberNum; ++i)
        {
            MemberData memberData = new MemberData();

            memberData.name = args.GetWideStr(index++);
            memberData.job = args.GetInt(index++);
            memberData.sex = args.GetInt(index++);
            memberData.lv = args.GetInt(index++);

            memberData.fight = args.GetInt(index++);
            memberData.killed = args.GetInt(index++);

            data.memberList.Add(memberData);
        }

        //itemnum,itemlist
        int itemNum = args.GetInt(index++);
        for (int i = 0; i < itemNum; ++i)
        {
            ItemData itemData = new ItemData();
            itemData.id = args.GetString(index++);
            itemData.count = args.GetInt(index++);

            data.itemList.Add(itemData);
        }

        // Clears any previous result and its timers before the reveal sequence starts.
        HideAll();
        ShowWinOrLose();
    }

    /// <summary>
    /// Hides every result element and destroys earlier item clones. It cancels the countdown, exp
    /// and item timers; the two 0.5 s stage-delay timers are not named here.
    /// </summary>
    private void HideAll()
    {
        if (win != null)
        {
            win.SetActive(false);
        }

        if (lose != null)
        {
            lose.SetActive(false);
        }

        if (Exp != null)
        {
            Exp.SetActive(false);
        }

        if (Label != null)
        {
            Label.SetActive(false);
        }

        if (leaveBtn != null)
        {
            leaveBtn.gameObject.SetActive(false);
        }

        if(item != null)
        {
            item.gameObject.SetActive(false);
        }

        for (int i = 0; i < itemClones.Count; ++i)
        {
            if (itemClones[i] != null)
            {
                UnityEngine.Object.Destroy(itemClones[i]);
            }
        }
        itemClones.Clear();

        if (memberGrid != null)
        {
            memberGrid.gameObject.SetActive(false);
        }

        TimerManager.DestroyTimer("TowerDefenseFinishPanel_CountdownLeave");
        TimerManager.DestroyTimer("TowerDefenseFinishPanel_DynamicExp");
        TimerManager.DestroyTimer("TowerDefenseFinishPanel_ShowItem");
    }

    /// <summary>
    /// Sends the quit request, stops the running timers, and hides the panel. It is reached by the
    /// button click or by the countdown reaching zero.
    /// </summary>
    private void LeaveEvent()
    {
        GuildDataManager.QueryQuitGuildActivity();

        TimerManager.DestroyTimer("TowerDefenseFinishPanel_CountdownLeave");
        TimerManager.DestroyTimer("TowerDefenseFinishPanel_DynamicExp");
        TimerManager.DestroyTimer("TowerDefenseFinishPanel_ShowItem");

        Hiding();
    }

    /// <summary>
    /// Final stage: unlocks clicks even when there is no leave button, then shows the button and
    /// starts a count timer.
    /// </summary>
    private void CountdownLeave()
    {
        bClick = true;

        if (leaveBtn == null)
        {
            return;
        }

        leaveBtn.gameObject.SetActive(true);
        TimerManager.AddTimerCount("TowerDefenseFinishPanel_CountdownLeave", 10.0f, OnTowerDefenseFinishPanel_CountdownLeave);
    }

    /// <summary>
    /// Each tick writes the remaining count into the button label through a localized format. A
    /// count of zero leaves automatically.
    /// </summary>
    private void OnTowerDefenseFinishPanel_CountdownLeave(int count, params object[] args)
    {
        if (count == 0)
        {
            LeaveEvent();
        }
        else
        {
            if (leaveBtn != null)
            {
                leaveBtn.text = LabelTool.BoldUnderline(TextManager.GetString("sys_GUILD_DEFEND_1001", count));
            }
        }
    }

    /// <summary>
    /// Pops the matching banner in by scaling it from zero to one over 0.5 s, then waits the same
    /// 0.5 s before the exp stage. Without a banner object the exp stage runs at once.
    /// </summary>
    private void ShowWinOrLose()
    {
        if (data == null)
        {
            return;
        }

        if (data.win)
        {
            if (win != null)
            {
                win.SetActive(true);
                CTweenScale tweenScale = TweenerManager.Instance.BeginScale(win, 0.5f, Vector3.one, string.Empty, 0);
                tweenScale.from = Vector3.zero;
                tweenScale.to = Vector3.one;
            }
            else
            {
                ShowExpUnit();
                return;
            }
        }
        else
        {
            if (lose != null)
            {
                lose.SetActive(true);
                CTweenScale tweenScale = TweenerManager.Instance.BeginScale(lose, 0.5f, Vector3.one, string.Empty, 0);
                tweenScale.from = Vector3.zero;
                tweenScale.to = Vector3.one;
            }
            else
            {
                ShowExpUnit();
                return;
            }
        }

        TimerManager.AddTimer("TowerDefenseFinishPanel_ShowWinOrLose", 0.5f, OnTowerDefenseFinishPanel_ShowWinOrLose);
    }

    private void OnTowerDefenseFinishPanel_ShowWinOrLose()
    {
        ShowExpUnit();
    }

    /// <summary>
    /// Starts the exp animation before the fade-in, so the labels already hold values when they
    /// appear. The item stage follows 0.5 s later, or at once if there is no exp block.
    /// </summary>
    private void ShowExpUnit()
    {
        if (Exp != null)
        {
            DynamicExp();
            Exp.SetActive(true);
            CTweenAlpha tweenAlpha = TweenerManager.Instance.BeginAlpha(Exp, 0.5f, 1.0f, string.Empty, 0);
            tweenAlpha.from = 0.0f;
            tweenAlpha.to = 1.0f;
        }
        else
        {
            ShowItem();
            return;
        }

        TimerManager.AddTimer("TowerDefenseFinishPanel_ShowExpUnit", 0.5f, OnTowerDefenseFinishPanel_ShowExpUnit);
    }

    private void OnTowerDefenseFinishPanel_ShowExpUnit()
    {
        ShowItem();
    }

    /// <summary>
    /// Animates the bar across at most one level-up. If the gain also passes the next level's
    /// requirement, or no next level is defined, the final state is not animated: the bar shows the
    /// old level and old exp statically.
    /// </summary>
    private void DynamicExp()
    {
        if (data == null)
        {
            return;
        }

        if (guildLv == null || guildExp == null || expSlider == null)
        {
            return;
        }

        // Example: level 3 needs 500, previous exp 100, gain 1000, and level 4 needs 1200. Here
        // exp is 1100, over 500, and 1100 - 500 = 600 is not over 1200, so totalExp becomes 1200.
        int exp = data.preGuildExp + data.addExp;
        GuildData.GuildUpLevelData tempData = null;
        // If the level is not in the table, the bar shows preGuildExp over itself, which is full.
        if (GuildDataManager.guildDate.guildUpLvList.TryGetValue(data.preGuildLv, out tempData))
        {
            int totalExp = tempData.exp;
            //本次活动增加的经验足以升级
            if (exp > tempData.exp)
            {
                GuildData.GuildUpLevelData nextLevelData = null;
                if (GuildDataManager.guildDate.guildUpLvList.TryGetValue(data.preGuildLv + 1, out nextLevelData))
                {
                    //增加的经验连续
                    if ((exp - tempData.exp) > nextLevelData.exp)
                    {
                        DisPlayGuildExp(data.preGuildLv, data.preGuildExp, tempData.exp, data.addExp);
                        return;
                    }
                    else
                    {
                        totalExp = nextLevelData.exp;
                    }
                }
                else
                {
                    DisPlayGuildExp(data.preGuildLv, data.preGuildExp, tempData.exp, data.addExp);
                    return;
                }
            }

            // Splits the gain into about 180 ticks. With gain 1000, count = 100 is applied at once
            // and frameAddExp = 5, so 180 ticks of 5 bring count to exactly 1000. A gain under 180
            // is applied up front and the step is forced to 1.
            count = data.addExp % 180;

            showCurrentLv = data.preGuildLv;
            currentDynamicExp = data.preGuildExp;
            showCurrentMaxExp = tempData.exp;
            frameAddExp = data.addExp / 180;

            currentDynamicExp = currentDynamicExp + count;
            if (frameAddExp < 1)
            {
                frameAddExp = 1;
            }

            DisPlayGuildExp(showCurrentLv, currentDynamicExp, showCurrentMaxExp, data.addExp);
            // Repeats with a 0.0 interval and passes totalExp, the requirement shown after a
            // level-up.
            TimerManager.AddTimerRepeat("TowerDefenseFinishPanel_DynamicExp", 0.0f, OnTowerDefenseFinishPanel_DynamicExp, totalExp);
        }
        else
        {
            DisPlayGuildExp(data.preGuildLv, data.preGuildExp, data.preGuildExp, data.addExp);
        }
    }

    /// <summary>
    /// Adds one step and handles at most the level wrap. Continuing the example, exp crosses 500,
    /// becomes level 4 and ends at 600/1200.
    /// </summary>
    private void OnTowerDefenseFinishPanel_DynamicExp(params object[] args)
    {
        int totalExp = (int)args[0];

        if (data == null)
        {
            return;
        }

        currentDynamicExp = currentDynamicExp + frameAddExp;
        if (currentDynamicExp >= showCurrentMaxExp)
        {
            // At the maximum guild level the level and exp are not wrapped; only the shown
            // requirement changes.
            if (showCurrentLv < GuildDataManager.guildDate.maxGuildLv)
            {
                showCurrentLv++;
                currentDynamicExp = currentDynamicExp - showCurrentMaxExp;
            }
            
            // Without a level-up, totalExp equals the current level's requirement, so this
            // assignment changes nothing.
            showCurrentMaxExp = totalExp;
        }

        count = count + frameAddExp;
        // Any overshoot past addExp is taken back from the shown exp before the timer stops. For a
        // gain under 180 this happens on the first tick, with an overshoot of 1.
        if (count >= data.addExp)
        {
            currentDynamicExp = currentDynamicExp - (count - data.addExp);
            TimerManager.DestroyTimer("TowerDefenseFinishPanel_DynamicExp");
        }

        DisPlayGuildExp(showCurrentLv, currentDynamicExp, showCurrentMaxExp, data.addExp);
    }

    /// <summary>
    /// Writes the level, a "cur/max  +gain" label with the gain in green, and the slider fraction.
    /// It does not check the three widgets for null; DynamicExp checks them before any call.
    /// </summary>
    private void DisPlayGuildExp(int lv, float curExp, float maxExp, int addExp)
    {
        guildLv.text = "Lv " + lv;
        string addexp = LabelTool.GreenString(addExp.ToString());
        guildExp.text = curExp + "/" + maxExp + "  +" + addexp;
        expSlider.value = curExp / maxExp;
    }

    /// <summary>
    /// Fills the member grid first, so members appear even when there is no item template. With no
    /// items it goes straight to the countdown.
    /// </summary>
    private void ShowItem()
    {
        if (data == null)
        {
            return;
        }
        ShowMember();

        if (item == null)
        {
            return;
        }

        int itemCount =  data.itemList.Count;
        if (itemCount == 0)
        {
            CountdownLeave();
            return;
        }

        Vector3 itemPos = Vector3.zero;
        // Centres the row: with 3 items x starts at -150, and the clones sit at -150, 0 and 150.
        itemPos.x = -w / 2 * (itemCount - 1);
        itemPos.y = h;
        index = 0;
        // Reveals one item every 0.5 s and passes the start position and the total count to each
        // tick.
        TimerManager.AddTimerRepeat("TowerDefenseFinishPanel_ShowItem", 0.5f, OnTowerDefenseFinishPanelShowItem, itemPos, itemCount);
    }

    /// <summary>
    /// Clones the template, parents it next to the template, places it by index, fills it from the
    /// item id and count, and fades it in.
    /// </summary>
    private void OnTowerDefenseFinishPanelShowItem(params object[] args)
    {
        Vector3 pos = (Vector3)args[0];
        int itemCount = (int)args[1];

        if (item == null)
        {
            return;
        }
        GameObject itemClone = UnityEngine.Object.Instantiate(item.gameObject) as GameObject;
        itemClones.Add(itemClone);

        itemClone.transform.parent = item.parent;
        itemClone.transform.localScale = Vector3.one;

        Vector3 newPos = Vector3.zero;
        newPos.x = pos.x + w * index;
        newPos.y = pos.y;
        itemClone.transform.localPosition = newPos;
        itemClone.SetActive(true);

        //ITEM
        PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(data.itemList[index].id, data.itemList[index].count);
        ItemObjectShow.SingleItemShow(itemInfo, itemClone.transform);

        CTweenAlpha alpha = TweenerManager.Instance.BeginAlpha(itemClone, 0.5f, 1.0f, string.Empty, 0);
        alpha.from = 0.0f;
        alpha.to = 1.0f;

        // After the last item the timer stops and the leave countdown begins.
        index++;
        if (index >= itemCount)
        {
            TimerManager.DestroyTimer("TowerDefenseFinishPanel_ShowItem");
            CountdownLeave();
        }
    }

    /// <summary>
    /// Binds the row callback before the data is added, so each added member is drawn by
    /// OnUpdateDataRow.
    /// </summary>
    private void ShowMember()
    {
        if (Label != null)
        {
            Label.SetActive(true);
        }

        if (memberGrid != null)
        {
            memberGrid.gameObject.SetActive(true);
            memberGrid.BindCustomCallBack(OnUpdateDataRow);
            memberGrid.StartCustom();

            int memberCount = data.memberList.Count;
            if (memberCount > 0)
            {
                List<object> memberList = new List<object>();
                for (int i = 0; i < memberCount; ++i)
                {
                    memberList.Add(data.memberList[i]);
                }
                memberGrid.AddCustomDataList(memberList);
            }
        }
    }

    private void OnUpdateDataRow(UIGridItem item)
    {
        // Rows must carry exactly five scripts, in order: job icon, name, level, fight, kills. Any
        // other layout is skipped.
        if (item == null || item.mScripts == null || item.mScripts.Length != 5)
        {
            return;
        }

        MemberData memberData = item.oData as MemberData;
        if (memberData == null)
        {
            return;
        }

        // The player's own row is found by name equality with the local role and drawn in green.
        bool isSelf = false;
        if (ObjectManager.mRole != null && memberData.name == ObjectManager.mRole.RoleName)
        {
            isSelf = true;
        }

        // The icon sprite comes from the model info for the member's job and sex, and is left
        // unchanged when there is none.
        ModelInfo info = RoleConfigManager.GetModelInfo(memberData.job, memberData.sex);
        UISprite icon = item.mScripts[0] as UISprite;
        if (info != null && icon != null)
        {
            icon.spriteName = "touxiang_job" + info.strIcon;
        }

        UILabel nameLabel = item.mScripts[1] as UILabel;
        if (nameLabel != null)
        {
            if (isSelf)
            {
                nameLabel.text = LabelTool.GreenString(memberData.name);
            }
            else
            {
                nameLabel.text = memberData.name;
            }
        }

        UILabel lvLabel = item.mScripts[2] as UILabel;
        if (lvLabel != null)
        {
            if (isSelf)
            {
                lvLabel.text = LabelTool.GreenString("Lv " + memberData.lv);
            }
            else
            {
                lvLabel.text = "Lv " + memberData.lv;
            }
        }

        UILabel fightLabel = item.mScripts[3] as UILabel;
        if (fightLabel != null)
        {
            if (isSelf)
            {
                fightLabel.text = LabelTool.GreenString(memberData.fight.ToString());
            }
            else
            {
                fightLabel.text = memberData.fight.ToString();
            }
        }

        UILabel killLabel = item.mScripts[4] as UILabel;
        if (killLabel != null)
        {
            if (isSelf)
            {
                killLabel.text = LabelTool.GreenString(memberData.killed.ToString());
            }
            else
            {
                killLabel.text = memberData.killed.ToString();
            }
        }
    }

    /// <summary>
    /// Drops the UI and data references before the base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        win = null;
        lose = null;
        Exp = null;
        Label = null;
        guildLv = null;
        guildExp = null;
        expSlider = null;
        leaveBtn = null;
        item = null;
        memberGrid = null;
        data = null;
        base.OnDestroy();
    }

    /// <summary>
    /// One parsed settlement, filled only by OnTowerDefenseCallBack.
    /// </summary>
    public class SettlementData
    {
        public bool win;
        public int preGuildLv;
        public int preGuildExp;
        public int addExp;
        public List<ItemData> itemList = new List<ItemData>();
        public List<MemberData> memberList = new List<MemberData>();
    }

    /// <summary>
    /// Per-member row data, bound to grid rows as oData.
    /// </summary>
    public class MemberData
    {
        public int job;
        public int sex;
        public string name;
        public int lv;
        public int fight;
        public int killed;
    }

    /// <summary>
    /// One reward entry, looked up by id and shown with its count.
    /// </summary>
    public class ItemData
    {
        public string id;
        public int count;
    }
}

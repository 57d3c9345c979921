/*
 * Shows the end-of-battle summary for a nation war, or for its guide battle, as a chain of timed
 * reveals. NationWarFinish or NationWarGuideFinish reads the server's VarList into the labels, the
 * evaluation sprite and awardItems, sets flag, and then calls StartEffect. StartEffect fades in
 * the result banner chosen by flag, and each 0.5 second timer then calls OrderEffect for the next
 * step. After the stat rows and the evaluation stamp, SetEquipOverAni adds the rewards to the grid
 * one by one and sets b_effectEnd. Only once b_effectEnd is set does a click close the panel.
 */
using System;
using System.Collections.Generic;
using SysUtils;
using UnityEngine;

/// <summary>
///  战功总评界面
/// </summary>
public class NWarFinishPanel : IView
{
    /// <summary>
    /// Sprite names for the evaluation stamp, indexed by evaluation - 1, so evaluation must lie in
    /// 1..Length.
    /// </summary>
    private String[] mApperiseNames = new string[] { "jia", "yi", "bing" };
    /// <summary>
    ///  总评标志
    /// </summary>
    private UISprite mEvaluationSP;

    /// <summary>
    ///  杀敌数
    /// </summary>
    private UILabel m_killsCountLbl;

    /// <summary>
    ///  击杀水晶数
    /// </summary>
    private UILabel m_contribCountLbl;

    /// <summary>
    ///  总击杀数
    /// </summary>
    private UILabel m_totleCountLbl;

    /// <summary>
    ///  损兵数
    /// </summary>
    private UILabel m_deadCountLbl;
    /// <summary>
    ///  背景图片
    /// </summary>
    private UITexture back;

    /// <summary>
    /// 战损
    /// </summary>
    private GameObject unit1;

    /// <summary>
    /// 战损
    /// </summary>
    private GameObject unit2;

    /// <summary>
    /// 战损
    /// </summary>
    private GameObject unit3;

    /// <summary>
    /// 战损
    /// </summary>
    private GameObject unit4;

    /// <summary>
    /// 战损
    /// </summary>
    private GameObject unit5;

    /// <summary>
    /// 战损
    /// </summary>
    private GameObject unit6;

    /// <summary>
    /// 胜利结果文字
    /// </summary>
    private GameObject win;

    /// <summary>
    /// 失败结果文字
    /// </summary>
    private GameObject lose;

    /// <summary>
    /// 平局结果文字
    /// </summary>
    private GameObject deuce;

    /// <summary>
    /// 险胜结果文字
    /// </summary>
    private GameObject smallWin;

    /// <summary>
    /// 完胜结果文字
    /// </summary>
    private GameObject bigWin;

    /// <summary>
    /// 险败结果文字
    /// </summary>
    private GameObject smallLose;

    /// <summary>
    /// 惨败结果文字
    /// </summary>
    private GameObject bigLose;

    /// <summary>
    /// 描述
    /// </summary>
    private UILabel desc;

    /// <summary>
    /// Reward grid; UpdateChangeItem draws each cell from the Item stored as its data.
    /// </summary>
    private UIGrid mgrid;

    /// <summary>
    /// Sparkle animation played over each reward slot as SetEquipOverAni reveals it.
    /// </summary>
    private UISpriteAnimation equipEffect;

    /// <summary>
    ///  胜负标记
    /// </summary>
    private int flag;

    /// <summary>
    ///  特效是否播放完成
    /// </summary>
    private bool b_effectEnd;

    /// <summary>
    /// Grade sent by the server, clamped to 1..3; a value of 1 also makes EvaluationEffectEnd shake
    /// the panel.
    /// </summary>
    private int evaluation;  //评价
    /// <summary>
    /// Step counter for OrderEffect. Values 0 to 4 pick an entry of units, 5 is the evaluation
    /// stamp and anything above 5 starts the rewards.
    /// </summary>
    private int index;

    /// <summary>
    /// Rows that OrderEffect fades in order; OnStart fills it in the fixed Unit1..Unit6 order, and
    /// that order is the reveal order.
    /// </summary>
    private List<GameObject> units = new List<GameObject>();
    /// <summary>
    /// Rewards to show. The three fixed currency entries come first, then any extras from
    /// ParseItem; SetEquipOverAni reads it in list order.
    /// </summary>
    private List<Item> awardItems = new List<Item>();

    public NWarFinishPanel()
        : base("NWarFinishPanel")
    {
        isDefault = true;
        isHideMainView = true;
        uiFlag = 3;
    }

    public override void OnStart()
    {
        desc = this.GetChild<UILabel>("Desc");
        mEvaluationSP = this.GetChild<UISprite>("evaluation");
        m_killsCountLbl = this.GetChild<UILabel>("Unit2/killsCount");
        m_deadCountLbl = this.GetChild<UILabel>("Unit3/deadCount");
        m_contribCountLbl = this.GetChild<UILabel>("Unit4/contribCount");
        m_totleCountLbl = this.GetChild<UILabel>("Unit5/totleCount");
        back = this.GetChild<UITexture>("back2");
        // Loads the background material asynchronously; the panel works without it, and on a null
        // result the texture keeps its prefab material.
        ResourceManager.LoadAsset(ResourceDefine.UIBGTexPath + "guozhandi", delegate (VarStore objs)
        {
            if (objs != null)
            {
                Material mat = objs[0] as Material;
                back.material = mat;
                ResourceManager.UnloadAsset(objs);
            }
        }, null);
        win = this.GetChild("win");
        lose = this.GetChild("lose");
        deuce = this.GetChild("deuce");
        smallWin = this.GetChild("smallWin");
        bigWin = this.GetChild("bigWin");
        smallLose = this.GetChild("smallLose");
        bigLose = this.GetChild("bigLose");
        unit1 = this.GetChild("Unit1");
        unit2 = this.GetChild("Unit2");
        unit3 = this.GetChild("Unit3");
        unit4 = this.GetChild("Unit4");
        unit5 = this.GetChild("Unit5");
        unit6 = this.GetChild("Unit6");
        units = new List<GameObject>();
        units.Add(unit1);
        units.Add(unit2);
        units.Add(unit3);
        units.Add(unit4);
        units.Add(unit5);
        units.Add(unit6);

        mgrid = this.GetChild<UIGrid>("box/EquipPanel/grid");
        // The grid renders through UpdateChangeItem, so the cells appear only as SetEquipOverAni
        // adds data.
        mgrid.BindCustomCallBack(UpdateChangeItem);
        mgrid.StartCustom();

        equipEffect = this.GetChild<UISpriteAnimation>("box/EquipPanel/grid/effect");
    }

    /// <summary>
    /// Resets the panel before each result so nothing from an earlier showing stays visible.
    /// Clearing the prefixed timers stops a reveal chain that is still pending from calling
    /// OrderEffect again.
    /// </summary>
    private void HideAll()
    {
        win.SetActive(false);
        lose.SetActive(false);
        deuce.SetActive(false);
        smallWin.SetActive(false);
        bigWin.SetActive(false);
        smallLose.SetActive(false);
        bigLose.SetActive(false);
        unit1.SetActive(false);
        unit2.SetActive(false);
        unit3.SetActive(false);
        unit4.SetActive(false);
        unit5.SetActive(false);
        unit6.SetActive(false);
        desc.gameObject.SetActive(false);
        mEvaluationSP.gameObject.SetActive(false);
        TimerManager.ClearTimerWithPrefix("NWarFinishPanel");
    }

    public override void OnShow()
    {
        base.OnShow();
        GUIManager.ShowSceneCG(true);
    }

    #region NationWarHelper.MessageHandle.OnNationWarFinish
    /// <summary>
    /// 国战结算界面
    /// </summary>
    public void NationWarFinish(VarList args)
    {
        // Starts from the default of flag 1 (plain win banner and win sound), which stays in place
        // if level matches none of the switch cases.
        HideAll();
        b_effectEnd = false;
        evaluation = 1;
        flag = 1;
        /// 1.查询杀敌数
        int idx = 3;
        m_killsCountLbl.text = args.GetInt(idx++).ToString();

        /// 2.查询损兵数
        m_deadCountLbl.text = args.GetInt(idx++).ToString();

        /// 3.查询击杀水晶数
        int value = args.GetInt(idx++);

        /// 4.查询总击杀数
        m_totleCountLbl.text = args.GetInt(idx++).ToString();

        /// 5.总评
        evaluation = args.GetInt(idx++);
        // Clamps to the sprite range 1..3. For example, 0 becomes 1 (the first sprite) and 7
        // becomes 3 (the last).
        if (evaluation < 1)
        {
            evaluation = 1;
        }
        else if (evaluation > this.mApperiseNames.Length - 1 + 1)
        {
            evaluation = this.mApperiseNames.Length - 1 + 1;
        }
        mEvaluationSP.spriteName = mApperiseNames[evaluation - 1];

        /// 6.军功点 经验 历官职勋章
        awardItems.Clear();
        awardItems.Add(new Item("CapitalCopper", args.GetInt(idx++)));
        awardItems.Add(new Item("Exp", args.GetInt(idx++)));
        awardItems.Add(new Item("CapitalPublicOffice", args.GetInt(idx++)));

        /// 6.国家
        int cid = args.GetInt(idx++);
        int level = args.GetInt(idx++);
        int killState = args.GetInt(idx++);
        int killContribute = args.GetInt(idx++);
        // Extra rewards arrive as one string and are added after the three fixed entries.
        string awardItemStr = args.GetString(idx++);
        ParseItem(awardItemStr);

        /// 显示击杀水晶数
        if (killState > 0 && killContribute > 0)
        {
            // With a crystal count of 4 and a kill contribution of 2, the label reads "4 + 2("
            // plus the localized suffix plus ")".
            m_contribCountLbl.text = value + " + " + killContribute + "(" + TextManager.GetUIString("UI310112") + ")";
        }
        else
        {
            m_contribCountLbl.text = value.ToString();
        }

        /// 8.胜负结果
        if(ActiveFunctionPrompt.bIsCrossWar)
        {
            // In cross-server war, a result reported for QIN is mirrored by 6 - level, which turns
            // 1 into 5 and 2 into 4 and leaves 3 unchanged.
            if (cid == (int)NationData.Nation.QIN)
            {
                level = 6 - level;
            }
        }
        else
        {
            // With no role loaded, the player is treated as nation 1 for this comparison.
            int nation = 1;
            if (ObjectManager.mRole != null)
            {
                nation = ObjectManager.mRole.Nation;
            }

            //国家
            if (cid != nation)
            {
                // The result is mirrored when the reported nation is not the player's, by the same
                // 6 - level arithmetic as above.
                level = 6 - level;
            }
        }

        // Maps the battle result to a flag from 2 to 6. StartEffect uses that flag to pick the
        // banner and the sound check uses it too.
        switch ((NationData.emBattleResult)level)
        {
            case NationData.emBattleResult.BattleResult_BigFail:
                flag = 2;
                break;
            case NationData.emBattleResult.BattleResult_SmallFail:
                flag = 3;
                break;
            case NationData.emBattleResult.BattleResult_Deuce:
                flag = 4;
                break;
            case NationData.emBattleResult.BattleResult_SmallWin:
                flag = 5;
                break;
            case NationData.emBattleResult.BattleResult_BigWin:
                flag = 6;
                break;
            default:
                break;
        }

        // Starts the reveal chain; the rest of the animation runs from timers and callbacks after
        // this method returns.
        StartEffect();
        if (Camera.main != null)
        {
            // Flags 1, 5 and 6 play the win sound; defeats and draws (2 to 4) play
            // the lose sound.
            Instance.Get<SoundControl>().PlayObjectAudio(Camera.main.gameObject, (flag == 1 || flag == 5 || flag == 6) ? "win" : "lose");
        }
    }
    #endregion

    #region NationWarHelper.MessageHandle.OnNationWarGuideFinish
    /// <summary>
    /// 国战新手教学结算界面
    /// </summary>
    public void NationWarGuideFinish(VarList args)
    {
        HideAll();
        int idx = 3;
        b_effectEnd = false;
        evaluation = 1;
        // The guide result only has win (flag 1) or lose (flag 0), which selects the plain win or
        // lose banner.
        flag = (args.GetInt(idx++) == 1 ? 1 : 0);

        m_killsCountLbl.text = args.GetInt(idx++).ToString();
        m_deadCountLbl.text = args.GetInt(idx++).ToString();
        // The guide result shows the crystal count alone, with no kill-contribution suffix.
        m_contribCountLbl.text = args.GetInt(idx++).ToString();
        m_totleCountLbl.text = args.GetInt(idx++).ToString();

        /// 5.总评
        evaluation = args.GetInt(idx++);
        if (evaluation < 1)
        {
            evaluation = 1;
        }
        else if (evaluation > this.mApperiseNames.Length - 1 + 1)
        {
            evaluation = this.mApperiseNames.Length - 1 + 1;
        }
        mEvaluationSP.spriteName = mApperiseNames[evaluation - 1];

        /// 6.军功点 经验 历官职勋章
        awardItems.Clear();
        awardItems.Add(new Item("CapitalCopper", args.GetInt(idx++)));
        awardItems.Add(new Item("Exp", args.GetInt(idx++)));
        awardItems.Add(new Item("CapitalPublicOffice", args.GetInt(idx++)));

        StartEffect();
        // Stops the background music before the result sound, which only the guide path does.
        Instance.Get<SoundControl>().StopMusicBack();
        if (Camera.main != null)
        {
            Instance.Get<SoundControl>().PlayObjectAudio(Camera.main.gameObject, flag == 1 ? "win" : "lose");
        }
    }
    #endregion

    /// <summary>
    /// Parses entries in the form "id:value" separated by commas and appends one Item per entry;
    /// empty entries such as the middle of "a:3,,b:5" are skipped.
    /// </summary>
    private void ParseItem(string items)
    {
        if (string.IsNullOrEmpty(items))
        {
            return;
        }
        string[] datas = items.Split(',');
        for (int i = 0; i < datas.Length; i++)
        {
            if (string.IsNullOrEmpty(datas[i]))
            {
                continue;
            }
            // An entry with no colon has only one part, so reading pair[1] would throw here.
            string[] pair = datas[i].Split(':');
            string id = pair[0];
            int value = UtilTools.IntParse(pair[1], -1);
            awardItems.Add(new Item(id, value));
        }
    }

    /// <summary>
    /// Resets the step counter, then shows the banner for flag. If no banner matches, it logs a
    /// warning and goes straight to OrderEffect so the chain still finishes.
    /// </summary>
    private void StartEffect()
    {
        index = 0;
        GameObject go = null;
        switch (flag)
        {
            case 0:
                go = lose;
                break;
            case 1:
                go = win;
                break;
            case 2:
                go = bigLose;
                break;
            case 3:
                go = smallLose;
                break;
            case 4:
                go = deuce;
                break;
            case 5:
                go = smallWin;
                break;
            case 6:
                go = bigWin;
                break;
            default:
                break;
        }
        if (go == null)
        {
            LogSystem.LogWarning("NWarFinishPanel-->StartEffect,Gameobject is Null");
            OrderEffect();
        }
        else
        {
            go.SetActive(true);
            CTweenAlpha result = TweenerManager.Instance.BeginAlpha(go, 0.5f, 1f, string.Empty, 0f);
            result.from = 0f;
            result.to = 1f;
            result.method = CTweener.Method.EaseOut;
            // The timer length matches the 0.5 second fade. Its name carries the panel prefix so
            // HideAll and OnHide can cancel it.
            TimerManager.AddTimer("NWarFinishPanel" + "_StartEffect", 0.5f, OrderEffect);
        }
    }

    /// <summary>
    /// Called by each finished step. It fades in units[index] for index 0 to 4, runs
    /// EvaluationEffect at index 5, and after that starts the reward reveal at slot 0.
    /// </summary>
    private void OrderEffect()
    {
        if (index > 5)
        {
            SetEquipOverAni(0, awardItems);
        }
        else if (index == 5)
        {
            //玩家评价，特殊处理一下
            index++;
            EvaluationEffect();
        }
        else
        {
            // index is increased before the fade, so the next timer call moves to the next row.
            GameObject go = units[index++];
            if (go != null)
            {
                go.SetActive(true);
                CTweenAlpha result = TweenerManager.Instance.BeginAlpha(go, 0.5f, 1f, string.Empty, 0f);
                result.from = 0f;
                result.to = 1f;
                result.method = CTweener.Method.EaseOut;
                TimerManager.AddTimer("NWarFinishPanel" + "_OrderEffect", 0.5f, OrderEffect);
            }
            else
            {
                LogSystem.LogWarning("NWarFinishPanel-->OrderEffect,target is Null :: index = ", index);
                // A missing row is skipped at once and the chain moves on without waiting 0.5
                // seconds.
                OrderEffect();
            }
        }
    }

    /// <summary>
    /// 动画结束掉用下一个动画播放
    /// </summary>
    /// <param name="index"></param>
    void SetEquipOverAni(int index, List<Item> list)
    {
        // Reveals rewards recursively. Each of the first five plays a sound and the sparkle at x =
        // index * cellWidth, and the next slot starts only when the animation callback runs. Items
        // from the sixth on are added at once.
        if (index < list.Count)
        {
            if (index < 5)
            {
                SoundControl.PlayUIAudio(49);
                equipEffect.gameObject.SetActive(true);
                var pos = Vector3.zero;
                pos.x = index * mgrid.cellWidth;
                equipEffect.transform.localPosition = pos;
                var data = list[index];
                mgrid.AddCustomData(data);
                mgrid.UpdateCustomView();
                equipEffect.Replay();
                equipEffect.m_callBack = delegate ()
                {
                    equipEffect.gameObject.SetActive(false);
                    // ++index updates the captured parameter, so the callback continues with the
                    // following slot.
                    SetEquipOverAni(++index, list);
                };
            }
            else
            {
                var data = list[index];
                mgrid.AddCustomData(data);
                mgrid.UpdateCustomView();
                SetEquipOverAni(++index, list);
            }
        }
        else
        {
            // Reaching the end of the list is what allows OnClick to close the panel.
            b_effectEnd = true;

            //显示胜利后对NPC评价
            if (flag > 1 && ObjectManager.mRole != null && (int)ObjectManager.mRole.mOfficial > 0 && desc != null)
            {
                desc.text = TextManager.GetString("ui_nation_finish_" + (int)ObjectManager.mRole.mOfficial);
                desc.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Drops the evaluation stamp from (320,160) to (190,-50) while it shrinks from three times its
    /// size to normal over 0.3 seconds. A timer of the same length then continues the chain.
    /// </summary>
    void EvaluationEffect()
    {
        if (mEvaluationSP != null)
        {
            mEvaluationSP.gameObject.SetActive(true);

            var from = Vector3.zero;
            from.x = 190f;
            from.y = -50f;
            from.z = 0f;
            CTweenPosition result = TweenerManager.Instance.BeginPosition(mEvaluationSP.gameObject, 0.3f, from, string.Empty, 0f);
            from.x = 320f;
            from.y = 160f;
            from.z = 0f;
            result.from = from;
            from.x = 190f;
            from.y = -50f;
            from.z = 0f;
            result.to = from;
            result.method = CTweener.Method.EaseIn;
            TimerManager.AddTimer("NWarFinishPanel" + "_EvaluationEffect", 0.3f, EvaluationEffectEnd);
            CTweenScale _tmpScale = TweenerManager.Instance.BeginScale(mEvaluationSP.gameObject, 0.3f, Vector3.one, string.Empty, 0f);
            _tmpScale.from = Vector3.one * 3f;
            _tmpScale.to = Vector3.one;
            _tmpScale.method = CTweener.Method.EaseIn;
        }
        else
        {
            LogSystem.LogWarning("NWarFinishPanel-->OrderEffect,mEvaluationSP is Null !");
            EvaluationEffectEnd();
        }
    }

    /// <summary>
    /// OrderEffect runs first, so the reward reveal starts while the optional shake plays.
    /// </summary>
    void EvaluationEffectEnd()
    {
        OrderEffect();
        if (evaluation == 1)
        {
            //玩家时间评价为最优时，整体界面抖动
            Finished();
        }
    }

    /// <summary>
    /// Shakes the whole panel prefab locally by 0.05 on x and y for half a second.
    /// </summary>
    void Finished()
    {
        if (m_UIPrefab != null)
        {
            var amount = Vector3.zero;
            amount.x = 0.05f;
            amount.y = 0.05f;
            amount.z = 1f;
            iTween.ShakePosition(m_UIPrefab, iTween.Hash("amount", amount, "time", 0.5f, "islocal", true, "speed", 0.5f));
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        GUIManager.ShowSceneCG(false);
        // Cancels every pending step of the reveal chain so no timer fires after the panel is
        // hidden.
        TimerManager.ClearTimerWithPrefix("NWarFinishPanel");
    }

    /// <summary>
    /// Grid callback that turns one cell's Item into tooltip item info and draws it in that cell.
    /// </summary>
    private void UpdateChangeItem(UIGridItem griditem)
    {
        if (griditem == null)
            return;

        Item itr = griditem.oData as Item;
        PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(itr.itemId, itr.value);
        ItemObjectShow.SingleItemShow(info, griditem.transform);
    }

    public override void OnDestroy()
    {
        mEvaluationSP = null;
        m_killsCountLbl = null;
        m_contribCountLbl = null;
        m_totleCountLbl = null;
        m_deadCountLbl = null;
        back = null;
        unit1 = null;
        unit2 = null;
        unit3 = null;
        unit4 = null;
        unit5 = null;
        unit6 = null;
        win = null;
        lose = null;
        deuce = null;
        smallWin = null;
        bigWin = null;
        smallLose = null;
        bigLose = null;
        desc = null;
        if (units != null)
        {
            units.Clear();
        }
        if (mgrid != null)
        {
            // Clears the grid's custom data before the reference is dropped.
            mgrid.ClearCustomGrid();
            mgrid = null;
        }
        equipEffect = null;
    }

    /// <summary>
    /// Clicks are ignored until the reward reveal has finished. A click after that destroys the
    /// panel and, inside the guide battle scene, also leaves that scene.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (b_effectEnd)
        {
            GUIManager.DestroyView<NWarFinishPanel>();
            if (DailyFightData.BInGuideFightScene())
            {
                DailyFightManager.LeaveDailyFightGuideSence();
            }
        }
    }

    /// <summary>
    /// One reward entry: an item id string with its amount, stored as grid data.
    /// </summary>
    class Item
    {
        public string itemId;
        public int value;
        public Item(string id, int value)
        {
            this.itemId = id;
            this.value = value;
        }
    }
}

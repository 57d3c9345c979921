/*
 * Shows one rune place in a pop-up window and keeps it current. OnShow stores the place,
 * subscribes to the wing record change and the wing server message, and draws once; OnHide removes
 * both subscriptions. Either event reruns Display, which reads the rune and its record from
 * WingDataManager each time, so mRuneIndex is the only rune state the panel keeps. The strengthen
 * click reads the same data again and repeats the next-level and wing-limit checks, so it acts on
 * current values rather than on what was last drawn.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 符文强化详情: opened from the rune tips with the rune's place (PackItemInfo.index). Shows the worn
/// rune's strength level and experience (wing record row of the place), its stats at that level and
/// at the next (fuwen_proptery_pack), what the next level takes (FuwenLevel: experience, the wing's
/// strength level); strengthen sends the wing strengthen request with the place, and the server's
/// answer (613) and the record's change show the new level.
/// </summary>
public class RuneStrengthenPanel : IView
{
    private UIButton mclose = null;
    private GameObject mStrengthenBtn = null;
    private UILabel mRuneName = null;
    private UILabel mLevel = null;
    private UILabel mExp = null;
    private UILabel mNeedWingLevel = null;
    private GameObject mNextProps = null;
    private List<UILabel> mCurPropList = new List<UILabel>();
    private List<UILabel> mNextPropList = new List<UILabel>();
    /// <summary>
    /// -1 means no place; it is used when the show argument is not an int.
    /// </summary>
    private int mRuneIndex = -1;

    public RuneStrengthenPanel() : base("RuneStrengthenPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
        mStrengthenBtn = GetChild("StrengthenBtn");
        mRuneName = GetChild<UILabel>("RuneName");
        mLevel = GetChild<UILabel>("Level");
        mExp = GetChild<UILabel>("Exp");
        mNeedWingLevel = GetChild<UILabel>("NeedWingLevel");
        mNextProps = GetChild("NextProps");
        // Each side has three stat labels, Prop1 to Prop3 under CurProps and NextProps, and the
        // lists keep that order for DisplayProps.
        for (int i = 1; i <= 3; i++)
        {
            mCurPropList.Add(GetChild<UILabel>("CurProps/Prop" + i));
            mNextPropList.Add(GetChild<UILabel>("NextProps/Prop" + i));
        }
    }

    public override void OnShow(object args)
    {
        // Only a boxed int is taken; any other argument, null included, leaves -1.
        mRuneIndex = args is int ? (int)args : -1;
        // Subscribed on show and removed in OnHide, so refreshes arrive only while the window is
        // open.
        Instance.Get<WingDataManager>().onRecordChangeDelegate.AppendCalls(OnRecordChange);
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_WING_SYSTEM, OnWingMessageCallback);
        Display();
    }

    public override void OnHide()
    {
        Instance.Get<WingDataManager>().onRecordChangeDelegate.RemoveCalls(OnRecordChange);
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_WING_SYSTEM, OnWingMessageCallback);
        base.OnHide();
    }

    private void OnRecordChange(params object[] args)
    {
        Display();
    }

    // The strengthen answer (613, the request's number): the record holds the new level.
    private void OnWingMessageCallback(SysUtils.VarList args)
    {
        // Slot 2 holds the sub-command; every other wing sub-message is ignored here.
        if (args.GetInt(2) == (int)WingC2SMessage.WING_C2S_STRENGTHEN_FUWEN)
        {
            Display();
        }
    }

    private void Display()
    {
        RuneObjInfo rune = Instance.Get<WingDataManager>().GetRuneObjInfoByIndex(mRuneIndex);
        RuneRecordItem record = Instance.Get<WingDataManager>().GetRuneRecordByIndex(mRuneIndex);
        // When either the rune or its record is missing, the labels keep what they showed before.
        if (rune == null || record == null)
        {
            return;
        }

        // Gold runes skip the quality colouring; SetGoldRuneColor styles their name instead.
        bool isGoldRune = WingTool.IsGoldRune(rune.quality);
        if (isGoldRune)
        {
            mRuneName.text = TextManager.GetNameString(rune.itemId);
        }
        else
        {
            mRuneName.text = LabelTool.Quality(TextManager.GetNameString(rune.itemId), rune.quality);
        }
        WingTool.SetGoldRuneColor(mRuneName, isGoldRune);
        mLevel.text = UtilTools.StringBuilder("+", record.strenLevel);
        WingTool.DisplayProps(GetPack(record.strenLevel, rune, isGoldRune), ref mCurPropList);

        // The next level is looked up by level plus one and the rune's quality. For example, a
        // record at +5 looks up level 6; if there is none, the rune is at its top, so the next
        // stats, the button and the wing requirement are hidden and the experience label shows the
        // UIWing0038 text in place of a ratio.
        RuneLevelConfig next = WingConfigManager.GetRuneLevelConfigByID(record.strenLevel + 1, rune.quality);
        mNextProps.SetActive(next != null);
        mStrengthenBtn.SetActive(next != null);
        mNeedWingLevel.gameObject.SetActive(next != null);
        if (next == null)
        {
            mExp.text = TextManager.GetUIString("UIWing0038");
            return;
        }
        mExp.text = UtilTools.StringBuilder(record.exp, "/", next.needExp);
        string needWingLevel = UtilTools.StringBuilder("+", next.wingLevelLimit);
        // The requirement is red while the wing is below it and green otherwise; for example, a
        // limit of 10 with the wing at +8 shows a red "+10".
        mNeedWingLevel.text = Instance.Get<WingDataManager>().wingStrenLevel < next.wingLevelLimit ? LabelTool.RedString(needWingLevel) : LabelTool.GreenString(needWingLevel);
        WingTool.DisplayProps(GetPack(record.strenLevel + 1, rune, isGoldRune), ref mNextPropList);
    }

    // Gold runes show their stats unmerged, as the rune tip does.
    private static PropPack GetPack(int level, RuneObjInfo rune, bool isGoldRune)
    {
        return isGoldRune ? WingConfigManager.GetRuneTotalPackageNoCombine(level, rune) : WingConfigManager.GetRuneTotalPackage(level, rune);
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclose != null && sender == mclose.gameObject)
        {
            Hiding();
        }
        else if (sender == mStrengthenBtn)
        {
            RuneObjInfo rune = Instance.Get<WingDataManager>().GetRuneObjInfoByIndex(mRuneIndex);
            RuneRecordItem record = Instance.Get<WingDataManager>().GetRuneRecordByIndex(mRuneIndex);
            // These values are read again rather than cached, so a record change since the last
            // Display is taken into account.
            RuneLevelConfig next = rune != null && record != null ? WingConfigManager.GetRuneLevelConfigByID(record.strenLevel + 1, rune.quality) : null;
            if (next == null)
            {
                return;
            }
            // The wing's strength level must reach the next rune level's limit.
            if (Instance.Get<WingDataManager>().wingStrenLevel < next.wingLevelLimit)
            {
                SystemText.ShowNoneSystemText(TextManager.GetString("sys_info_rune_stren_wing_level", next.wingLevelLimit));
                return;
            }
            // Nothing is changed locally; the panel redraws when the answer or the record change
            // arrives.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, (int)WingC2SMessage.WING_C2S_STRENGTHEN_FUWEN, mRuneIndex);
        }
    }
}

/// <summary>
/// 阵营改变界面
/// </summary>

using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Panel that lists the conditions for moving to the other nation and colors each one green or red.
/// It counts the met conditions in conditionNum and enables the confirm button only when all of
/// them are met. It sends CLIENT_CUSTOMSG_CHANGE_NATION requests and redraws itself from the
/// server's replies, which arrive through RegistCallBack.
/// </summary>
public class ChangeCampPanel : IView
{
    static readonly string NAME = "ChangeCampPanel";
    /// <summary>
    /// Duration passed to TweenerManager.BeginPosition when OnClick slides a first layer aside.
    /// </summary>
    static readonly float endureTime = 0.5f;
    /// <summary>
    /// Number of condition labels each description list must hold. ShowCurrentData skips every
    /// condition check for a side whose list does not have exactly this many.
    /// </summary>
    static readonly int labelNum = 6;
    /// <summary>
    /// Set to ChangeCampLover.NOLOVER or HASLOVER by ShowCurrentData from loverName, and sent with
    /// the begin-change request. It stays -1 until ShowCurrentData has run once.
    /// </summary>
    private int hasLovers = -1;
    /// <summary>
    /// Number of met conditions, rebuilt from zero by ShowCurrentData. There are six base
    /// conditions, and the checked lover toggle adds a seventh. SetBtnState compares this count
    /// with 6 or 7.
    /// </summary>
    private int conditionNum = 0;
    /// <summary>
    /// These seven values come in the same order from OnShow's argument array and from the server
    /// reply read in GetChangeCampCondition.
    /// </summary>
    private int militaryPowerSelf = -1;
    private int strengthDifferentValue = -1;
    private int curPlayerNum = -1;
    private int playerSum = -1;
    /// <summary>
    /// Any value above zero fails the time condition and starts the named countdown timer. Zero or
    /// less counts as met.
    /// </summary>
    private long countDownTime = -1;
    private int kingCandidate = -1;
    /// <summary>
    /// Item the player must hold: one of it without a lover, two with one.
    /// </summary>
    private string itemID = string.Empty;

    private UISprite closeBtn;

    #region 楚阵营
    /// <summary>
    /// Controls of the node shown to a QI player; its button asks for a change with CHU as the
    /// target nation.
    /// </summary>
    private GameObject chuNode;
    private UISlider chuSlider;
    private UILabel chuMyLbl;
    private UILabel chuOtherLbl;
    private GameObject chuFirstLayer;
    /// <summary>
    /// Filled in OnStart in the order lbl1, lbl2, lbl3, lbl4, lbl7, lbl8. ShowCurrentData therefore
    /// reads index 0 as strength, 1 as guild, 2 as free seats, 3 as king candidate, 4 as item and 5
    /// as countdown.
    /// </summary>
    private List<UILabel> chuDescLbl = new List<UILabel>();
    private UIToggle chuToggle;
    private UIButton chuBtn;
    #endregion

    #region 秦阵营
    /// <summary>
    /// Controls of the node shown to a CHU player; its button asks for a change with QI as the
    /// target nation.
    /// </summary>
    private GameObject qiNode;
    private UISlider qiSlider;
    private UILabel qiMyLbl;
    private UILabel qiOtherLbl;
    private GameObject qiFirstLayer;
    private List<UILabel> qiDescLbl = new List<UILabel>();
    private UIToggle qiToggle;
    private UIButton qiBtn;
    #endregion

    /// <summary>
    /// Filled by QueryPlayerProperty from the role's data object. mRoleNation picks which node and
    /// which controls are used, and a non-empty loverName switches on the lover rules.
    /// </summary>
    private int mRoleNation = -1;
    private string loverName = string.Empty;
    private int guildPosition = -1;
    private int mOfficial = -1;

    public ChangeCampPanel()
        : base(ChangeCampPanel.NAME)
    {
        bBlur = true;
        isHideMainView = true;
        bEarlyZ = true;
        isPop = true;
        bAdaptUIZ = true;
    }

    public override void OnStart()
    {
        // Looks up each child control by path. Both sides start with a clickable first layer, an
        // unchecked hidden lover toggle and a disabled confirm button. ShowCurrentData later
        // decides what is enabled.
        closeBtn = GetChild<UISprite>("Bg/CloseBtn");

        #region 楚
        chuNode = GetChild("Controller/chuNode");
        chuSlider = GetChild<UISlider>("Controller/chuNode/chuSlider");
        chuMyLbl = GetChild<UILabel>("Controller/chuNode/chuSlider/myLbl");
        chuOtherLbl = GetChild<UILabel>("Controller/chuNode/chuSlider/otherLbl");
        chuFirstLayer = GetChild("Controller/chuNode/chuContext/rootUIPanel/root");
        if (chuFirstLayer != null)
        {
            // The collider lets OnClick receive clicks on the first layer. OnClick turns it off
            // after the first slide.
            chuFirstLayer.GetComponent<BoxCollider>().enabled = true;
        }
        // The order of these Add calls fixes the index of each label in chuDescLbl. Reordering
        // them changes which condition each label shows.
        UILabel lbl1 = GetChild<UILabel>("Controller/chuNode/chuContext/rootUIPanel/root/root2/lbl1");
        chuDescLbl.Add(lbl1);
        UILabel lbl2 = GetChild<UILabel>("Controller/chuNode/chuContext/rootUIPanel/root/root2/lbl2");
        chuDescLbl.Add(lbl2);
        UILabel lbl3 = GetChild<UILabel>("Controller/chuNode/chuContext/rootUIPanel/root/root2/lbl3");
        chuDescLbl.Add(lbl3);
        UILabel lbl4 = GetChild<UILabel>("Controller/chuNode/chuContext/rootUIPanel/root/root2/lbl4");
        chuDescLbl.Add(lbl4);
        UILabel lbl7 = GetChild<UILabel>("Controller/chuNode/chuContext/rootUIPanel/root/root2/lbl7");
        chuDescLbl.Add(lbl7);
        UILabel lbl8 = GetChild<UILabel>("Controller/chuNode/chuContext/rootUIPanel/root/root2/lbl8");
        chuDescLbl.Add(lbl8);
        chuToggle = GetChild<UIToggle>("Controller/chuNode/chuContext/rootUIPanel/root/root2/Toggle");
        if (chuToggle != null)
        {
            chuToggle.value = false;
            chuToggle.gameObject.SetActive(false);
        }
        chuBtn = GetChild<UIButton>("Controller/chuNode/chuContext/rootUIPanel/root/root2/OKBtn");
        if (chuBtn != null)
        {
            chuBtn.isEnabled = false;
        }
        #endregion

        #region 秦
        qiNode = GetChild("Controller/qiNode");
        qiSlider = GetChild<UISlider>("Controller/qiNode/qiSlider");
        qiMyLbl = GetChild<UILabel>("Controller/qiNode/qiSlider/myLbl");
        qiOtherLbl = GetChild<UILabel>("Controller/qiNode/qiSlider/otherLbl");
        qiFirstLayer = GetChild("Controller/qiNode/qiContext/rootUIPanel/root");
        if (qiFirstLayer != null)
        {
            qiFirstLayer.GetComponent<BoxCollider>().enabled = true;
        }
        // Same order as the CHU list, so both lists share one index layout.
        UILabel lbl11 = GetChild<UILabel>("Controller/qiNode/qiContext/rootUIPanel/root/root2/lbl1");
        qiDescLbl.Add(lbl11);
        UILabel lbl12 = GetChild<UILabel>("Controller/qiNode/qiContext/rootUIPanel/root/root2/lbl2");
        qiDescLbl.Add(lbl12);
        UILabel lbl13 = GetChild<UILabel>("Controller/qiNode/qiContext/rootUIPanel/root/root2/lbl3");
        qiDescLbl.Add(lbl13);
        UILabel lbl14 = GetChild<UILabel>("Controller/qiNode/qiContext/rootUIPanel/root/root2/lbl4");
        qiDescLbl.Add(lbl14);
        UILabel lbl17 = GetChild<UILabel>("Controller/qiNode/qiContext/rootUIPanel/root/root2/lbl7");
        qiDescLbl.Add(lbl17);
        UILabel lbl18 = GetChild<UILabel>("Controller/qiNode/qiContext/rootUIPanel/root/root2/lbl8");
        qiDescLbl.Add(lbl18);
        qiToggle = GetChild<UIToggle>("Controller/qiNode/qiContext/rootUIPanel/root/root2/Toggle");
        if (qiToggle != null)
        {
            qiToggle.value = false;
            qiToggle.gameObject.SetActive(false);
        }
        qiBtn = GetChild<UIButton>("Controller/qiNode/qiContext/rootUIPanel/root/root2/OKBtn");
        if (qiBtn != null)
        {
            qiBtn.isEnabled = false;
        }
        #endregion
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // An argument that is not null and not an object[] makes this cast throw
        // InvalidCastException.
        object[] args = (object[])arge;
        // A null array returns before the server callback is registered or the query is sent.
        if (args == null)
        {
            return;
        }
        // The callback is registered before the query below is sent, so the reply reaches
        // RegistCallBack. OnHide removes it.
        CustomSystem.RegistCustomCallback((int)UserCustomHeader.RetCustomCustom, RegistCallBack);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NATION, (int)ChangeCampMsgDefine.ChangeCampClientMsgToServer.CS_CHANGE_NATION_CONDITION_STATE);
        // Expected layout: military power, strength difference, current player count, player
        // limit, countdown as a long, king-candidate flag, and item ID. These values are shown now
        // and later replaced by the server's reply.
        militaryPowerSelf = (int)args[0];
        strengthDifferentValue = (int)args[1];
        curPlayerNum = (int)args[2];
        playerSum = (int)args[3];
        countDownTime = (long)args[4];
        kingCandidate = (int)args[5];
        itemID = args[6] as string;
        // Must run before the nation checks below, because they read mRoleNation.
        QueryPlayerProperty();
        // A CHU player sees the QI node and a QI player sees the CHU node. Any other nation value
        // leaves both nodes as they were.
        if (mRoleNation.Equals((int)ROLENATION.CHU))
        {
            if (qiNode != null && chuNode != null)
            {
                qiNode.SetActive(true);
                chuNode.SetActive(false);
            }
        }
        else if (mRoleNation.Equals((int)ROLENATION.QI))
        {
            if (qiNode != null && chuNode != null)
            {
                qiNode.SetActive(false);
                chuNode.SetActive(true);
            }
        }
        // Adds to each toggle a change handler that moves conditionNum between 6 and 7.
        SetToggleState();
        ShowCurrentData();
    }

    /// <summary>
    /// Recomputes every condition for the visible side only, adds one to conditionNum for each met
    /// condition, then updates the button through SetBtnState. The CHU and QI branches do the same
    /// work on different controls.
    /// </summary>
    private void ShowCurrentData()
    {
        conditionNum = 0;
        // Count held in the package. Both the item condition and its label text use it.
        int hasItemNum = PackageDataManager.Instance.GetItemCountByItemId(itemID);
        if (mRoleNation.Equals((int)ROLENATION.CHU))
        {
            if (qiMyLbl != null && qiOtherLbl != null)
            {
                // For example, a value of 60 shows "60%" and "40%" and puts the slider at 0.6.
                qiMyLbl.text = UtilTools.StringBuilder(militaryPowerSelf, "%");
                qiOtherLbl.text = UtilTools.StringBuilder((100 - militaryPowerSelf), "%");
                if (qiSlider != null)
                {
                    qiSlider.value = militaryPowerSelf / 100.0f;
                }
            }
            if (qiDescLbl != null && qiDescLbl.Count == labelNum)
            {
                UILabel lbl_Strength = qiDescLbl[0];
                if (lbl_Strength != null)
                {
                    // Passes when the player's own share minus the other share reaches
                    // strengthDifferentValue. With 60 and 15: 60 - 40 - 15 = 5, so it passes. With
                    // 55: 55 - 45 - 15 = -5, so it fails.
                    if (militaryPowerSelf - (100 - militaryPowerSelf) - strengthDifferentValue >= 0)
                    {
                        lbl_Strength.color = Color.green;
                        conditionNum++;
                    }
                    else
                    {
                        lbl_Strength.color = Color.red;
                    }
                }

                UILabel lbl_Guild = qiDescLbl[1];
                if (lbl_Guild != null)
                {
                    // Any guild position other than 0 passes.
                    if (guildPosition != 0)
                    {
                        lbl_Guild.color = Color.green;
                        conditionNum++;
                    }
                    else
                    {
                        lbl_Guild.color = Color.red;
                    }
                }
                UILabel lbl_RemaindSeat = qiDescLbl[2];
                if (lbl_RemaindSeat != null)
                {
                    // Free seats = playerSum - curPlayerNum. The test is true only when
                    // at least one seat is free. For example, 10 of 50 taken gives 40 > 0, which passes.
                    if ((playerSum - curPlayerNum) > 0)
                    {
                        lbl_RemaindSeat.color = Color.green;
                        conditionNum++;
                    }
                    else
                    {
                        lbl_RemaindSeat.color = Color.red;
                    }
                    // The format receives the free seat count and the total; 10 of 50 taken gives
                    // 40 and 50.
                    lbl_RemaindSeat.text = string.Format(TextManager.GetUIString("Ui_ChangeCamp3"), (playerSum - curPlayerNum), playerSum);
                }
                // Index 5 is the countdown label. A positive countdown leaves this condition
                // unmet, shows the label in red and starts a timer that calls
                // ChangeCampTimeCountDown with this label. Zero or less counts as met, hides the
                // label and removes any running timer.
                UILabel lbl_Time = qiDescLbl[5];
                if (lbl_Time != null)
                {
                    if (countDownTime > 0)
                    {
                        lbl_Time.gameObject.SetActive(true);
                        lbl_Time.color = Color.red;
                        TimerManager.AddTimerCount("ChangeCampTimeCountDown", countDownTime, ChangeCampTimeCountDown, lbl_Time);
                    }
                    else
                    {
                        lbl_Time.gameObject.SetActive(false);
                        conditionNum++;
                        TimerManager.DestroyTimer("ChangeCampTimeCountDown");
                    }
                }

                UILabel lbl_KingCandidate = qiDescLbl[3];
                if (lbl_KingCandidate != null)
                {
                    // Passes only when both the nation post and the king-candidate flag are 0.
                    if (mOfficial == 0 && kingCandidate == 0)
                    {
                        lbl_KingCandidate.color = Color.green;
                        conditionNum++;
                    }
                    else
                    {
                        lbl_KingCandidate.color = Color.red;
                    }
                }
                UILabel lbl_Item = qiDescLbl[4];
                if (lbl_Item != null)
                {
                    // Without a lover one item is needed, with a lover two. The last format
                    // argument is that required count: holding 1 item with a lover shows 1 of 2 in
                    // red.
                    if (string.IsNullOrEmpty(loverName))
                    {
                        if (hasItemNum > 0)
                        {
                            lbl_Item.color = Color.green;
                            conditionNum++;
                        }
                        else
                        {
                            lbl_Item.color = Color.red;
                        }
                        lbl_Item.text = string.Format(TextManager.GetUIString("Ui_ChangeCamp7"), TextManager.GetNameString(itemID), hasItemNum, 1);
                    }
                    else
                    {
                        if (hasItemNum >= 2)
                        {
                            lbl_Item.color = Color.green;
                            conditionNum++;
                        }
                        else
                        {
                            lbl_Item.color = Color.red;
                        }
                        lbl_Item.text = string.Format(TextManager.GetUIString("Ui_ChangeCamp7"), TextManager.GetNameString(itemID), hasItemNum, 2);
                    }
                }
                // Toggle visibility and hasLovers follow loverName. The toggle's checked state is
                // counted only by the handler from SetToggleState, so this recount reaches at most
                // 6 for a player with a lover.
                if (qiToggle != null)
                {
                    if (string.IsNullOrEmpty(loverName))
                    {
                        qiToggle.gameObject.SetActive(false);
                        hasLovers = (int)ChangeCampLover.NOLOVER;
                    }
                    else
                    {
                        qiToggle.gameObject.SetActive(true);
                        hasLovers = (int)ChangeCampLover.HASLOVER;
                    }
                }
            }
        }
        else if (mRoleNation.Equals((int)ROLENATION.QI))
        {
            // Same checks as the branch above, applied to the CHU-side controls that a QI player
            // sees.
            if (chuMyLbl != null && chuOtherLbl != null)
            {
                chuMyLbl.text = UtilTools.StringBuilder(militaryPowerSelf, "%");
                chuOtherLbl.text = UtilTools.StringBuilder((100 - militaryPowerSelf), "%");
                if (chuSlider != null)
                {
                    chuSlider.value = militaryPowerSelf / 100.0f;
                }
            }
            if (chuDescLbl != null && chuDescLbl.Count == labelNum)
            {
                UILabel lbl_Strength = chuDescLbl[0];
                if (lbl_Strength != null)
                {
                    if (militaryPowerSelf - (100 - militaryPowerSelf) - strengthDifferentValue >= 0)
                    {
                        lbl_Strength.color = Color.green;
                        conditionNum++;
                    }
                    else
                    {
                        lbl_Strength.color = Color.red;
                    }
                }

                UILabel lbl_Guild = chuDescLbl[1];
                if (lbl_Guild != null)
                {
                    if (guildPosition != 0)
                    {
                        lbl_Guild.color = Color.green;
                        conditionNum++;
                    }
                    else
                    {
                        lbl_Guild.color = Color.red;
                    }
                }
                UILabel lbl_RemaindSeat = chuDescLbl[2];
                if (lbl_RemaindSeat != null)
                {
                    // Same free-seat rule as the QI side.
                    if ((playerSum - curPlayerNum) > 0)
                    {
                        lbl_RemaindSeat.color = Color.green;
                        conditionNum++;
                    }
                    else
                    {
                        lbl_RemaindSeat.color = Color.red;
                    }
                    lbl_RemaindSeat.text = string.Format(TextManager.GetUIString("Ui_ChangeCamp3"), (playerSum - curPlayerNum), playerSum);
                }
                UILabel lbl_Time = chuDescLbl[5];
                if (lbl_Time != null)
                {
                    if (countDownTime > 0)
                    {
                        lbl_Time.gameObject.SetActive(true);
                        lbl_Time.color = Color.red;
                        TimerManager.AddTimerCount("ChangeCampTimeCountDown", countDownTime, ChangeCampTimeCountDown, lbl_Time);
                    }
                    else
                    {
                        lbl_Time.gameObject.SetActive(false);
                        conditionNum++;
                        TimerManager.DestroyTimer("ChangeCampTimeCountDown");
                    }
                }

                UILabel lbl_KingCandidate = chuDescLbl[3];
                if (lbl_KingCandidate != null)
                {
                    if (mOfficial == 0 && kingCandidate == 0)
                    {
                        lbl_KingCandidate.color = Color.green;
                        conditionNum++;
                    }
                    else
                    {
                        lbl_KingCandidate.color = Color.red;
                    }
                }
                UILabel lbl_Item = chuDescLbl[4];
                if (lbl_Item != null)
                {
                    if (string.IsNullOrEmpty(loverName))
                    {
                        if (hasItemNum > 0)
                        {
                            lbl_Item.color = Color.green;
                            conditionNum++;
                        }
                        else
                        {
                            lbl_Item.color = Color.red;
                        }
                        lbl_Item.text = string.Format(TextManager.GetUIString("Ui_ChangeCamp7"), TextManager.GetNameString(itemID), hasItemNum, 1);
                    }
                    else
                    {
                        if (hasItemNum >= 2)
                        {
                            lbl_Item.color = Color.green;
                            conditionNum++;
                        }
                        else
                        {
                            lbl_Item.color = Color.red;
                        }
                        lbl_Item.text = string.Format(TextManager.GetUIString("Ui_ChangeCamp7"), TextManager.GetNameString(itemID), hasItemNum, 2);
                    }
                }
                if (chuToggle != null)
                {
                    if (string.IsNullOrEmpty(loverName))
                    {
                        chuToggle.gameObject.SetActive(false);
                        hasLovers = (int)ChangeCampLover.NOLOVER;
                    }
                    else
                    {
                        chuToggle.gameObject.SetActive(true);
                        hasLovers = (int)ChangeCampLover.HASLOVER;
                    }
                }
            }
        }
        // Called after either branch. With any other nation value, SetBtnState changes nothing.
        SetBtnState();
    }

    /// <summary>
    /// Timer tick. args[0] is the label given to AddTimerCount. While count is above zero the label
    /// shows it through ConvertSecsToHours. At zero the panel asks the server for fresh conditions,
    /// and the reply reruns ShowCurrentData with the new countdown.
    /// </summary>
    private void ChangeCampTimeCountDown(int count, params object[] args)
    {
        if (args == null)
        {
            return;
        }
        UILabel lbl_Time = args[0] as UILabel;
        if (lbl_Time != null)
        {
            if (count > 0)
            {
                lbl_Time.gameObject.SetActive(true);
                lbl_Time.text = GameDefine.ConvertSecsToHours(count);
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NATION, (int)ChangeCampMsgDefine.ChangeCampClientMsgToServer.CS_CHANGE_NATION_CONDITION_STATE);
                lbl_Time.gameObject.SetActive(false);
                TimerManager.DestroyTimer("ChangeCampTimeCountDown");
            }
        }
    }

    /// <summary>
    /// Enables the visible side's confirm button only when every condition is counted: 6 without a
    /// lover, or 7 with one (the six plus the checked toggle). If the Background sprite lookup
    /// gives null, the button state is left as it was.
    /// </summary>
    private void SetBtnState()
    {
        if (mRoleNation.Equals((int)ROLENATION.QI))
        {
            if (chuBtn != null)
            {
                UISprite bg_Btn = chuBtn.transform.FindChild("Background").GetComponent<UISprite>();
                if (bg_Btn != null)
                {
                    if (string.IsNullOrEmpty(loverName))
                    {
                        if (conditionNum == 6)
                        {
                            chuBtn.isEnabled = true;
                        }
                        else
                        {
                            chuBtn.isEnabled = false;
                        }
                    }
                    else
                    {
                        if (conditionNum == 7)
                        {
                            chuBtn.isEnabled = true;
                        }
                        else
                        {
                            chuBtn.isEnabled = false;
                        }
                    }
                }
            }
        }
        else if (mRoleNation.Equals((int)ROLENATION.CHU))
        {
            if (qiBtn != null)
            {
                UISprite bg_Btn = chuBtn.transform.FindChild("Background").GetComponent<UISprite>();
                if (bg_Btn != null)
                {
                    if (string.IsNullOrEmpty(loverName))
                    {
                        if (conditionNum == 6)
                        {
                            qiBtn.isEnabled = true;
                        }
                        else
                        {
                            qiBtn.isEnabled = false;
                        }
                    }
                    else
                    {
                        if (conditionNum == 7)
                        {
                            qiBtn.isEnabled = true;
                        }
                        else
                        {
                            qiBtn.isEnabled = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies nation, lover name, guild position and nation post from the role's data object. If
    /// the role or its data is missing, the fields keep their previous values, which start as -1 or
    /// empty.
    /// </summary>
    private void QueryPlayerProperty()
    {
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropInt("Nation", ref mRoleNation);
            ObjectManager.mRole.mDataObject.QueryPropStringW("LoverName", ref loverName);
            ObjectManager.mRole.mDataObject.QueryPropInt("GuildPosition", ref guildPosition);
            ObjectManager.mRole.mDataObject.QueryPropInt("NationPost", ref mOfficial);
        }
    }

    /// <summary>
    /// When checked, each handler turns its toggle label green and raises conditionNum from exactly
    /// 6 to 7. When cleared, it turns the label red and lowers it from exactly 7 to 6. Then it
    /// refreshes the button. The exact-value checks mean that with only 5 conditions met, checking
    /// the toggle leaves 5 and the button stays disabled.
    /// </summary>
    private void SetToggleState()
    {
        if (chuToggle != null)
        {
            chuToggle.onChange.Add(new EventDelegate(
                delegate()
                {
                    if (chuToggle.value)
                    {
                        UILabel lblTrue = chuToggle.transform.FindChild("Label").GetComponent<UILabel>();
                        if (lblTrue != null)
                        {
                            lblTrue.color = Color.green;
                            if (conditionNum == 6)
                            {
                                conditionNum++;
                            }
                            SetBtnState();
                        }
                    }
                    else
                    {
                        UILabel lblFalse = chuToggle.transform.FindChild("Label").GetComponent<UILabel>();
                        if (lblFalse != null)
                        {
                            lblFalse.color = Color.red;
                            if (conditionNum == 7)
                            {
                                conditionNum--;
                            }
                            SetBtnState();
                        }
                    }
                }));
        }
        if (qiToggle != null)
        {
            qiToggle.onChange.Add(new EventDelegate(
                delegate()
                {
                    if (qiToggle.value)
                    {
                        UILabel lblTrue = qiToggle.transform.FindChild("Label").GetComponent<UILabel>();
                        if (lblTrue != null)
                        {
                            lblTrue.color = Color.green;
                            if (conditionNum == 6)
                            {
                                conditionNum++;
                            }
                            SetBtnState();
                        }
                    }
                    else
                    {
                        UILabel lblFalse = qiToggle.transform.FindChild("Label").GetComponent<UILabel>();
                        if (lblFalse != null)
                        {
                            lblFalse.color = Color.red;
                            if (conditionNum == 7)
                            {
                                conditionNum--;
                            }
                            SetBtnState();
                        }
                    }
                }));
        }
    }

    /// <summary>
    /// The reply subtype sits right after the operator-type slot. The index just past it goes to
    /// the handler, which reads its own fields from there. Only condition and result replies are
    /// handled; the lover-request type and any other value fall to default.
    /// </summary>
    private void RegistCallBack(SysUtils.VarList args)
    {
        int index = (int)UserCustomValue.OperatorType + 1;
        ChangeCampMsgDefine.ChangeCampServerMsgToClient changeCampType = (ChangeCampMsgDefine.ChangeCampServerMsgToClient)args.GetInt(index++);
        switch (changeCampType)
        {
            case ChangeCampMsgDefine.ChangeCampServerMsgToClient.SC_CHANGE_NATION_CONDITION_STATE:
                {
                    GetChangeCampCondition(args, index);
                }
                break;
            case ChangeCampMsgDefine.ChangeCampServerMsgToClient.SC_CHANGE_NATION_RETURN_RESULT:
                {
                    GetChangeCampResult(args, index);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reads the seven condition values in the same order as OnShow's arguments, with the countdown
    /// read as a 64-bit int. It then refreshes the player properties and recomputes the display.
    /// </summary>
    private void GetChangeCampCondition(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        militaryPowerSelf = args.GetInt(index++);
        strengthDifferentValue = args.GetInt(index++);
        curPlayerNum = args.GetInt(index++);
        playerSum = args.GetInt(index++);
        countDownTime = args.GetInt64(index++);
        kingCandidate = args.GetInt(index++);
        itemID = args.GetString(index++);
        QueryPlayerProperty();
        ShowCurrentData();
        // After the recount, both lover toggles are unchecked with red labels, so a player with a
        // lover must tick the toggle again after every refresh before the button can enable.
        // Without a lover, both toggles are hidden and unchecked.
        if (!string.IsNullOrEmpty(loverName))
        {
            chuToggle.gameObject.SetActive(true);
            qiToggle.gameObject.SetActive(true);
            if (chuToggle != null)
            {
                UILabel lbl_chuToggle = chuToggle.transform.FindChild("Label").GetComponent<UILabel>();
                if (lbl_chuToggle != null)
                {
                    lbl_chuToggle.color = Color.red;
                }
                chuToggle.value = false;
            }
            if (qiToggle != null)
            {
                UILabel lbl_qiToggle = qiToggle.transform.FindChild("Label").GetComponent<UILabel>();
                if (lbl_qiToggle != null)
                {
                    lbl_qiToggle.color = Color.red;
                }
                qiToggle.value = false;
            }
        }
        else
        {
            chuToggle.gameObject.SetActive(false);
            chuToggle.value = false;
            qiToggle.gameObject.SetActive(false);
            qiToggle.value = false;
        }
    }

    /// <summary>
    /// Success closes this panel and the nation info panel. Failure asks the server for the
    /// conditions again, so the display and the buttons are rebuilt. Any other result value does
    /// nothing.
    /// </summary>
    private void GetChangeCampResult(SysUtils.VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        int result = args.GetInt(index++);
        if (result.Equals((int)ChangeCampResult.ChangeNationSuccess))
        {
            if (GUIManager.HasView<ChangeCampPanel>())
            {
                GUIManager.DestroyView<ChangeCampPanel>();
            }
            if (GUIManager.HasView<NationInfoPanel>())
            {
                GUIManager.DestroyView<NationInfoPanel>();
            }
        }
        else if (result.Equals((int)ChangeCampResult.ChangeNationFail))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NATION, (int)ChangeCampMsgDefine.ChangeCampClientMsgToServer.CS_CHANGE_NATION_CONDITION_STATE);          
        }
    }

    /// <summary>
    /// The close button destroys the panel and a click on a first layer slides it aside. Each
    /// confirm button opens a prompt whose OK passes that button's target nation to
    /// ConfirmChangeCamp.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender.Equals(closeBtn.gameObject))
        {
            if (GUIManager.HasView<ChangeCampPanel>())
            {
                GUIManager.DestroyView<ChangeCampPanel>();
            }
        }
        else if (sender.Equals(chuFirstLayer))
        {
            if (chuFirstLayer != null)
            {
                // The collider is disabled first so that a second click cannot start the slide
                // again.
                chuFirstLayer.GetComponent<BoxCollider>().enabled = false;
                // Slides the layer from x = -23 to x = -356, 333 units left, keeping its current y
                // and z. from and to are set again on the returned tween before it plays.
                Vector3 vecFrom = Vector3.zero;
                vecFrom.x = -23f;
                vecFrom.y = chuFirstLayer.transform.localPosition.y;
                vecFrom.z = chuFirstLayer.transform.localPosition.z;
                Vector3 vecTo = Vector3.zero;
                vecTo.x = -356f;
                vecTo.y = chuFirstLayer.transform.localPosition.y;
                vecTo.z = chuFirstLayer.transform.localPosition.z;
                var tween = TweenerManager.Instance.BeginPosition(chuFirstLayer, endureTime, vecFrom, string.Empty, 0);
                if (tween != null)
                {
                    tween.from = vecFrom;
                    tween.to = vecTo;
                    tween.PlayForward();
                }
            }
        }
        else if (sender.Equals(qiFirstLayer))
        {
            if (qiFirstLayer != null)
            {
                qiFirstLayer.GetComponent<BoxCollider>().enabled = false;
                Vector3 vecFrom = Vector3.zero;
                vecFrom.x = -23f;
                vecFrom.y = qiFirstLayer.transform.localPosition.y;
                vecFrom.z = qiFirstLayer.transform.localPosition.z;
                Vector3 vecTo = Vector3.zero;
                vecTo.x = -356f;
                vecTo.y = qiFirstLayer.transform.localPosition.y;
                vecTo.z = qiFirstLayer.transform.localPosition.z;
                var tween = TweenerManager.Instance.BeginPosition(qiFirstLayer, endureTime, vecFrom, string.Empty, 0);
                if (tween != null)
                {
                    tween.from = vecFrom;
                    tween.to = vecTo;
                    tween.PlayForward();
                }
            }
        }
        else if (sender.Equals(chuBtn.gameObject))
        {
            // The CHU button carries CHU as the target; this is the node a QI player sees.
            SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("Ui_ChangeCamp9"), PromptType.Style.CANCEL, new PromptType.CallFunction(ConfirmChangeCamp), (int)ROLENATION.CHU, null, null);
        }
        else if (sender.Equals(qiBtn.gameObject))
        {
            SystemPrompt.ShowMsgBox(string.Empty, TextManager.GetUIString("Ui_ChangeCamp9"), PromptType.Style.CANCEL, new PromptType.CallFunction(ConfirmChangeCamp), (int)ROLENATION.QI, null, null);
        }
    }

    /// <summary>
    /// okParam holds the nation given in OnClick. The method sends the begin-change request with
    /// that nation and hasLovers, then disables both buttons so the request is not repeated. They
    /// are enabled again only by a later condition refresh.
    /// </summary>
    private void ConfirmChangeCamp(PromptType data)
    {
        int _roleNation = (int)data.okParam;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_CHANGE_NATION, (int)ChangeCampMsgDefine.ChangeCampClientMsgToServer.CS_CHANGE_NATION_BEGIN_CHANGE, _roleNation, hasLovers);
        chuBtn.isEnabled = false;
        qiBtn.isEnabled = false;
    }

    /// <summary>
    /// Removes the server callback registered in OnShow.
    /// </summary>
    public override void OnHide()
    {
        CustomSystem.UnRegistCustomCallback((int)UserCustomHeader.RetCustomCustom, RegistCallBack);
        base.OnHide();
    }

    /// <summary>
    /// Drops the control references and stops the named countdown timer, so later ticks no longer
    /// reach this panel's label.
    /// </summary>
    public override void OnDestroy()
    {
        closeBtn = null;
        chuSlider = null;
        chuMyLbl = null;
        chuOtherLbl = null;
        chuFirstLayer = null;
        chuDescLbl.Clear();
        chuToggle = null;
        chuBtn = null;
        qiSlider = null;
        qiMyLbl = null;
        qiOtherLbl = null;
        qiFirstLayer = null;
        qiDescLbl.Clear();
        qiToggle = null;
        qiBtn = null;
        if (TimerManager.IsHaveTimer("ChangeCampTimeCountDown"))
        {
            TimerManager.DestroyTimer("ChangeCampTimeCountDown");
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Result codes compared by GetChangeCampResult.
    /// </summary>
    private enum ChangeCampResult
    {
        ChangeNationFail = 0,    //转阵营失败
        ChangeNationSuccess = 1, //转阵营成功
    }
}

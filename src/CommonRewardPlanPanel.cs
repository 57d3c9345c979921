/*
 * Drives a pop-up that lists the reward tiers of one dynamic activity and lets the player claim
 * them, or shows a fixed share-reward panel. OnShow registers a record callback and a
 * custom-message handler, then asks the server for the activity list. Replies are chained through
 * RespondActivityListen by their type field: the list reply picks the first activity and asks for
 * its details, and the details reply asks for its rewards. The rewards reply filters, groups and
 * sorts the tiers into the grid. Claims go back to the server, and a success reply or a record
 * change re-reads claim states from PlanPanelRecord through RefData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//读取控件时所用


/******************************************************************/
/*                  主要作用：专有活动领取奖励界面实现类
 *******************************************************************/
public class CommonRewardPlanPanel :IView
{
    UISprite mCloseBtn;
    UILabel mBuyBtnLabel;
    /// <summary>
    /// Claim state of one reward tier, read from PlanPanelRecord rows and compared against
    /// ActiviRewardInfo.IsPick; rows with no record entry are treated as 0.
    /// </summary>
    public enum GetAwardState
    {
        ACT_AWARD_STATE_UNKOWN = 0,
        ACT_AWARD_STATE_CANNOT = 1,//不满足
        ACT_AWARD_STATE_GOT = 2,//已领取
        ACT_AWARD_STATE_CAN = 3,//可领取
    };
    #region 变量
    /// <summary>
    /// Cache behind the itemRecord property, filled on first access.
    /// </summary>
    PlanPanelRecord planRecord;
    UIGrid mNormalView;
    /// <summary>
    /// Status text from the activity-details reply, appended in yellow brackets to tier names; an
    /// empty value leaves names unadorned.
    /// </summary>
    private string m_StatusName = string.Empty;
    private GameObject m_pan1;
    private GameObject m_pan2;
    private UIButton btnShare;
    /// <summary>
    /// Set by OpnePanel. Values 3 and 4 select the share panel, and the value also filters reward
    /// tiers by LockNum and is sent with share messages. OnHide resets it to 0.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Scratch list of parsed reward pairs shared by RefSpNormalItem and UpdateActiviNormalItem;
    /// each call clears it before refilling, so it only holds the most recent row's rewards.
    /// </summary>
    List<object> mTempReward = new List<object>();

    /// <summary>
    /// Keyed by tier Id so that a repeated Id in one reply keeps only the last record.
    /// </summary>
    Dictionary<int, object> mActiviStateList = new Dictionary<int, object>();
    List<object> mActiviStateDatas = new List<object>();
    Dictionary<int, object> mActiviRewardList = new Dictionary<int, object>();
    /// <summary>
    /// Final display order of tiers handed to the grid; the three numbered lists below are
    /// per-state scratch buckets rebuilt on every regroup.
    /// </summary>
    List<object> mActiviRewardDatas = new List<object>();
    List<object> mActiviRewardDatas1 = new List<object>();
    List<object> mActiviRewardDatas2 = new List<object>();
    List<object> mActiviRewardDatas3 = new List<object>();

    /// <summary>
    /// Name labels Title0..Title5 of the share panel, matched by index to the GameSlot0..GameSlot5
    /// transforms in RefSpNormalItem.
    /// </summary>
    private UILabel[] mItem = new UILabel[6];
    /// <summary>
    /// Both the claim-result path and the rewards reply only refresh the grid while this equals 1,
    /// its starting value.
    /// </summary>
    private int mActiviType = 1;
    /// <summary>
    /// Id of the activity being shown, taken from the list reply and used in every later details,
    /// rewards and claim request and in record lookups.
    /// </summary>
    private int mActiviID = 0;
    /// <summary>
    /// Set from the details reply. A value of 29 hides all reward slots in each row, and 32
    /// switches the claim button and record-change handling to the share-aware path.
    /// </summary>
    private int mGameActiveType = 0; //活动类型
    #endregion

    #region 基础
    /// <summary>
    /// Configures the base view as a blurred pop-up that hides the main view, with a fixed mask
    /// size.
    /// </summary>
    public CommonRewardPlanPanel()
        : base("CommonRewardPlanPanel")
    {
        bBlur = true;
        isPop = true;
        isHideMainView = true;
        bEarlyZ = true;
        Vector3 temp = Vector3.zero;
        temp.x = 1010;
        temp.y = 570;
        maskSize = temp;
    }

    public override void OnCreate(object arge)
    {
        // Background texture path is built per language version, so each version needs its own
        // copy under that folder.
        SetTexture("Textures/Interface/" + Language.LanguageVersion + "/" +
                  "BackGrounds/" + "yiyuanlibaobeijing");//yiyuanlibaobeijing
    }

    /// <summary>
    /// Looks up widgets once the view exists; must run before OpnePanel or any server reply, since
    /// those dereference these fields.
    /// </summary>
    public override void OnStart()
    {
        mCloseBtn = this.GetChild<UISprite>("UIFrame/CloseButton");
        mNormalView = GetChild<UIGrid>("ActiviStatePanel/ActiviStateType1/Panel/Grid");
        mNormalView.enabled = true;
        // The grid calls UpdateActiviNormalItem to render each row and ClickActiviNormalItem when
        // a sub-widget in a row is clicked.
        mNormalView.BindCustomCallBack(UpdateActiviNormalItem);
        mNormalView.fnonClickSubItem = ClickActiviNormalItem;
        mNormalView.StartCustom();
        m_pan1 = GetChild("ActiviStatePanel");
        m_pan2 = GetChild("Item");
        btnShare = GetChild<UIButton>("Item/BuyBtn");
        // Hidden until OpnePanel selects the share mode.
        btnShare.gameObject.SetActive(false);
        mItem[0] = GetChild<UILabel>("Item/Title0");
        mItem[1] = GetChild<UILabel>("Item/Title1");
        mItem[2] = GetChild<UILabel>("Item/Title2");
        mItem[3] = GetChild<UILabel>("Item/Title3");
        mItem[4] = GetChild<UILabel>("Item/Title4");
        mItem[5] = GetChild<UILabel>("Item/Title5");
    }
    /// <summary>
    /// Chooses between the two panels. Indexes 3 and 4 show the item panel with the share button
    /// and fill it from config; any other index shows the activity list and hides the share button.
    /// </summary>
    public void OpnePanel(int index)
    {
        m_index = index;
        if (m_index == 4 || m_index == 3)
        {
            m_pan1.SetActive(false);
            m_pan2.SetActive(true);
            btnShare.gameObject.SetActive(true);
            RefSpNormalItem();
        }
        else
        {
            m_pan1.SetActive(true);
            m_pan2.SetActive(false);
            btnShare.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Registers listeners before sending the request so that neither the reply nor later record
    /// updates are missed; OnHide removes both.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        //注册一个数量监听
        itemRecord.RegistCallback(OnPlanChanged);
        // Handler for custom message 205; the request sent right after this uses sub-command 0,
        // whose reply arrives here with type 0.
        CustomSystem.RegistCustomCallback(205, RespondActivityListen);
        //请求数据
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 0, 4);  
    }
    /// <summary>
    /// Undoes OnShow's registrations and resets the activity id, index and all cached tier data so
    /// a reopened panel starts from a fresh server round trip.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        mActiviID = 0;
        itemRecord.UnRegistCallback(OnPlanChanged);
        m_index = 0;
        CustomSystem.UnRegistCustomCallback(205, RespondActivityListen);
        mActiviStateList.Clear();
        mActiviRewardDatas.Clear();
        mActiviRewardDatas1.Clear();
        mActiviRewardDatas2.Clear();
        mActiviRewardDatas3.Clear();
        mActiviStateDatas.Clear();
        mActiviRewardList.Clear();
        mNormalView = null;
    }
    /// <summary>
    /// Clears the same collections as OnHide before the base teardown, guarding each against null.
    /// </summary>
    public override void OnDestroy()
    {
        mCloseBtn = null;
        mActiviID = 0;
        m_index = 0;
        if (mActiviStateList != null)
        {
            mActiviStateList.Clear();
        }

        if (mActiviRewardList != null)
        {
            mActiviRewardList.Clear();
        }

        if (mActiviStateDatas != null)
        {
            mActiviStateDatas.Clear();
        }

        if (mActiviRewardDatas != null)
        {
            mActiviRewardDatas.Clear();
        }
        if (mActiviRewardDatas1 != null)
        {
            mActiviRewardDatas1.Clear();
        }
        if (mActiviRewardDatas2 != null)
        {
            mActiviRewardDatas2.Clear();
        }
        if (mActiviRewardDatas3 != null)
        {
            mActiviRewardDatas3.Clear();
        }
        base.OnDestroy();
    }
    #endregion

    #region 鼠标事件
    /// <summary>
    /// The close button destroys the view. The share button first tells the server which index was
    /// shared, then opens the share plugin, then closes the view.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mCloseBtn.gameObject)
        {
            GUIManager.DestroyView<CommonRewardPlanPanel>();
        }
        else if (sender == btnShare.gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACEBOOK_SHARE, 1, m_index);
            SnailPluginsUtils.getInstance.ShareFaceBookLevel(Config.FaceBook_Share_strTitle, Config.FaceBook_Share_strContent, Config.FaceBook_Share_imageUrl, Config.FaceBook_Share_contentUrl);
            GUIManager.DestroyView<CommonRewardPlanPanel>();
        }
               
    }
    private void ClickItem(GameObject sender)
    {

    }

    /// <summary>
    /// Requests details for mActiviID (sub-command 1); the reply comes back as type 1 and is
    /// handled by ShowActiviStateInfo.
    /// </summary>
    public void ClickActiviStateBtnItem()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 1, mActiviID);
    }
    #endregion

    #region 设置物品图标及名称
    /// <summary>
    /// 设置Item图标和名称
    /// </summary>
    public static void ShowItems(PackItemInfo info, UIGridItem item)
    {
        //设置图标
        Transform trans = item.transform.FindChild("Icon");
        // Without an Icon child nothing is drawn, and the name label is left untouched too.
        if (trans == null)
        {
            return;
        }
        // mScripts slot 3 is expected to be the name label. Quality 0 to 5 picks a fixed colour,
        // and any other value falls back to white.
        ItemObjectShow.SingleItemShow(info, trans, 0);
        //设置品质颜色和名称
        UILabel label = item.mScripts[3] as UILabel;
        if (label != null)
        {
            switch (info.quality)
            {
                case 0:
                    label.color = Color.white;
                    break;
                case 1:
                    label.color = new Color(0.42f, 0.84f, 0.0f);
                    break;
                case 2:
                    label.color = new Color(0.067f, 0.533f, 1.0f);
                    break;
                case 3:
                    label.color = new Color(0.500f, 0.0f, 0.500f);
                    break;
                case 4:
                    label.color = new Color(1.0f, 0.380f, 0.0f);
                    break;
                case 5:
                    label.color = new Color(1.0f, 0.75f, 0.0f);
                    break;
                default:
                    label.color = Color.white;
                    break;

            }
            label.text = TextManager.GetNameString(info.itemId);
        }

    }
    #endregion

    /// <summary>
    /// Fills the share panel's six slots from a config reward string: index 4 uses share_Gift_1,
    /// and other indexes use share_Gift_2.
    /// </summary>
    private void RefSpNormalItem()
    {
        mTempReward.Clear();
        string[] reward;
        if (m_index == 4)
        {
            reward = Config.share_Gift_1.Split(new char[] { ',', ':' });
        }
        else if (m_index == 3)
        {
            reward = Config.share_Gift_2.Split(new char[] { ',', ':' });
        }
        else
        {
            reward = Config.share_Gift_2.Split(new char[] { ',', ':' });
        }
        // The string is split on both commas and colons, so entries come out as alternating id and
        // number. For example "X:3,EquipY:2" gives four tokens and two pairs, and a trailing odd
        // token is ignored by the Length / 2 bound.
        for (int j = 0; j < reward.Length / 2; ++j)
        {
            ActiviRewardItem temp = new ActiviRewardItem();
            temp.Id = reward[j * 2];
            ItemInfo curData = UtilsProp.GetItemInfo(temp.Id);//物品信息
            if (curData != null)
            {
                temp.itemId = temp.Id;
                // For ids containing "Equip" the number is taken as quality; for other items it is
                // the stack count and quality comes from the item table. An unknown id still
                // produces an entry carrying only its Id.
                if (temp.Id.Contains("Equip"))
                {
                    temp.quality = UtilTools.IntParse(reward[j * 2 + 1]);
                }
                else
                {
                    temp.stackNumber = UtilTools.IntParse(reward[j * 2 + 1]);
                    temp.quality = curData.iColorLevel;
                }
                temp.iconPath = UtilsProp.GetItemIconPath(curData);
            }
            mTempReward.Add(temp);
        }
        // With no parsed rewards the slots keep whatever they showed before.
        if (mTempReward.Count > 0)
        {
            for (int i = 0;i < 6;i++)
            {
                // Slots beyond the reward count, and labels whose slot transform is missing, are
                // hidden. Five rewards leave GameSlot5 and Title5 hidden.
                Transform curSlod = m_pan2.transform.FindChild("GameSlot"+i);
                if (curSlod != null)
                {
                    if ( i < mTempReward.Count)
                    {
                        ActiviRewardItem curReward = mTempReward[i] as ActiviRewardItem;
                        if (curReward != null)
                        {
                            ItemObjectShow.SingleItemShow(curReward, curSlod, 0);
                            mItem[i].text = TextManager.GetNameString(curReward.Id);
                            curSlod.gameObject.SetActive(true);
                            mItem[i].gameObject.SetActive(true);                  
                        }
                        else
                        {
                            curSlod.gameObject.SetActive(false);
                            mItem[i].gameObject.SetActive(false);                  
                        }                    
                    }
                    else
                    {
                        curSlod.gameObject.SetActive(false);
                        mItem[i].gameObject.SetActive(false);                          
                    }                   
                }
                else
                {
                    mItem[i].gameObject.SetActive(false);                  
                }          
            }
        }
    }

    /// <summary>
    /// 更新物品
    /// </summary>
    /// <param name="item">物品</param>
    private void UpdateActiviNormalItem(UIGridItem item)
    {
        // Row renderer bound in OnStart. mScripts 0 to 5 are the slot name labels, 6 the claim
        // button, 7 the condition label, 8 the button caption and 9 the time label.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        ActiviRewardInfo data = item.oData as ActiviRewardInfo;
        // Uses the shared scratch list, so each row rebuilds its reward pairs from scratch in the
        // same id/number format as RefSpNormalItem.
        mTempReward.Clear();
        if (data.ItemId != string.Empty)
        {
            string[] reward = data.ItemId.Split(new char[] { ',', ':' }); //Id、
            for (int j = 0; j < reward.Length / 2; ++j)
            {
                ActiviRewardItem temp = new ActiviRewardItem();
                temp.Id = reward[j * 2];
                ItemInfo curData = UtilsProp.GetItemInfo(temp.Id);//物品信息
                if (curData != null)
                {
                    temp.itemId = temp.Id;
                    if (temp.Id.Contains("Equip"))
                    {
                        temp.quality = UtilTools.IntParse(reward[j * 2 + 1]);
                    }
                    else
                    {
                        temp.stackNumber = UtilTools.IntParse(reward[j * 2 + 1]);
                        temp.quality = curData.iColorLevel;
                    }
                    temp.iconPath = UtilsProp.GetItemIconPath(curData);
                }
                mTempReward.Add(temp);
            }
        }

        if (mTempReward.Count > 0)
        {
            // For activity type 29 every existing slot and its label are hidden, even when rewards
            // were parsed.
            if (mGameActiveType == 29)
            {
                for (int i = 0; i < 6; ++i)
                {
                    Transform curSlod = item.transform.FindChild("GameSlot" + i);
                    UILabel curLabel = item.mScripts[i] as UILabel;
                    if (curSlod != null)
                    {
                        curSlod.gameObject.SetActive(false);
                        curLabel.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Rewards fill slots in order; extra slots are hidden. A slot is shown whenever
                // its index is within the reward count.
                for (int i = 0; i < 6; ++i)
                {
                    Transform curSlod = item.transform.FindChild("GameSlot" + i);
                    UILabel curLabel = item.mScripts[i] as UILabel;
                    if (curSlod != null)
                    {
                        if (i < mTempReward.Count)
                        {
                            ActiviRewardItem curReward = mTempReward[i] as ActiviRewardItem;
                            if (curReward != null)
                            {
                                ItemObjectShow.SingleItemShow(curReward, curSlod, 0);
                                curLabel.text = TextManager.GetNameString(curReward.Id);
                            }
                            curSlod.gameObject.SetActive(true);
                            curLabel.gameObject.SetActive(true);
                        }
                        else
                        {
                            curSlod.gameObject.SetActive(false);
                            curLabel.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        curLabel.gameObject.SetActive(false);
                    }
                }
            }
        }

        // The slot lookups above run only when rewards parsed, but these widget reads and the
        // state handling below run for every row.
        UIButton btn = item.mScripts[6] as UIButton;
        UILabel btnName = item.mScripts[8] as UILabel;
        UILabel conditionName = item.mScripts[7] as UILabel;
        UILabel time = item.mScripts[9] as UILabel;
        // IsPick was filled from PlanPanelRecord when the tiers were built or regrouped, not taken
        // from the row widget.
        int status = data.IsPick;
        //首充礼包特殊判断
        if (mGameActiveType == 32)
        {
            // Under type 32 a claimable tier shows the claim caption, and the button stays
            // enabled.
            if (status == (int)GetAwardState.ACT_AWARD_STATE_CAN)
            {
                btn.isEnabled = true;
                btnName.text = TextManager.GetUIString("UI110003");
                if (m_StatusName != string.Empty)
                {
                    conditionName.text = data.Name + LabelTool.YellowString("(" + m_StatusName + ")");
                }
                else
                {
                    conditionName.text = data.Name;
                }
            }
            else if (status == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
            {
                // Under type 32 an unmet tier still keeps the button enabled with a different
                // caption, because ClickActiviNormalItem turns that click into a share instead of
                // a claim.
                btn.isEnabled = true;
                btnName.text = TextManager.GetUIString("UIFB008");
                if (m_StatusName != string.Empty)
                {
                    conditionName.text = data.Name + LabelTool.YellowString("(" + m_StatusName + ")");
                }
                else
                {
                    conditionName.text = data.Name;
                }
            }
            else if (status == (int)GetAwardState.ACT_AWARD_STATE_GOT)
            {
                btn.isEnabled = false;
                btnName.text = TextManager.GetUIString("UI110004");
                conditionName.text = data.Name;
            }
        }
        else
        {
            // Only this branch clears the time label; type 32 rows leave it as it was.
            time.text = string.Empty;
            if (status == (int)GetAwardState.ACT_AWARD_STATE_CAN)
            {
                btn.isEnabled = true;
                btnName.text = TextManager.GetUIString("UI110003");
                if (m_StatusName != string.Empty)
                {
                    conditionName.text = data.Name + LabelTool.YellowString("(" + m_StatusName + ")");
                }
                else
                {
                    conditionName.text = data.Name;
                }
            }
            else
            {
                // Outside type 32 the button is enabled only for claimable tiers. Unmet tiers show
                // the claim caption disabled, and claimed ones show the claimed caption.
                btn.isEnabled = false;
                if (status == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
                {
                    btnName.text = TextManager.GetUIString("UI110003");
                    if (m_StatusName != string.Empty)
                    {
                        conditionName.text = data.Name + LabelTool.YellowString("(" + m_StatusName + ")");
                    }
                    else
                    {
                        conditionName.text = data.Name;
                    }
                }
                else if (status == (int)GetAwardState.ACT_AWARD_STATE_GOT)
                {
                    btnName.text = TextManager.GetUIString("UI110004");
                    conditionName.text = data.Name;
                }
            }
        }
    }

    /// <summary>
    /// Grid click handler. Children named BuyBtn claim or share, and children named GameSlotN show
    /// a tip for the Nth reward of that row.
    /// </summary>
    public void ClickActiviNormalItem(UIGridItem item, GameObject subItem)
    {
        ActiviRewardInfo data = item.oData as ActiviRewardInfo;
        int status = data.IsPick;
        // Except under type 32, the button always sends sub-command 3 with the activity and tier
        // ids; its enabled state in UpdateActiviNormalItem is what limits this to claimable tiers.
        // The server's answer arrives as type 3.
        if (subItem.name == "BuyBtn")
        {
            if (data != null)
            {
                //首充礼包单独处理
                if (mGameActiveType == 32)
                {
                    if (status == (int)GetAwardState.ACT_AWARD_STATE_CAN)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 3, mActiviID, data.Id); //领取
                    }
                    else if (status == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
                    {
                        // Unmet tiers under type 32 report the share to the server with m_index,
                        // open a share plugin and close the panel.
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACEBOOK_SHARE, 1, m_index);
                        // The Russian language version shares through VK; every other version uses
                        // the Facebook share.
                        if (Language.LanguageVersion == Language.LanguageType.Russia)
                        {
                            SnailPluginsUtils.getInstance.ShareVK(Config.VK_Share_strTitle, Config.VK_Share_strContent, Config.VK_Share_imageUrl, Config.VK_Share_contentUrl);
                        }
                        else
                        {
                            SnailPluginsUtils.getInstance.ShareFaceBookLevel(Config.FaceBook_Share_strTitle, Config.FaceBook_Share_strContent, Config.FaceBook_Share_imageUrl, Config.FaceBook_Share_contentUrl);
                        }
                        GUIManager.DestroyView<CommonRewardPlanPanel>();
                    }
                }
                else //其他
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 3, mActiviID, data.Id); //领取
                }               
            }
        }
        else if (subItem.name.StartsWith("GameSlot"))
        {
            // Strips the eight characters of "GameSlot" to get the slot number, so "GameSlot2"
            // yields 2.
            int index = UtilTools.IntParse(subItem.name.Remove(0, 8));
            if (data.ItemId != string.Empty)
            {
                string[] reward = data.ItemId.Split(new char[] { ',', ':' }); //Id、
                for (int j = 0; j < reward.Length / 2; ++j)
                {
                    ActiviRewardItem temp = new ActiviRewardItem();
                    temp.Id = reward[j * 2];
                    ItemInfo curData = UtilsProp.GetItemInfo(temp.Id);//物品信息
                    if (curData != null)
                    {
                        temp.itemId = temp.Id;
                        if (temp.Id.Contains("Equip"))
                        {
                            temp.quality = UtilTools.IntParse(reward[j * 2 + 1]);
                        }
                        else
                        {
                            temp.stackNumber = UtilTools.IntParse(reward[j * 2 + 1]);
                            temp.quality = curData.iColorLevel;
                        }
                        temp.iconPath = UtilsProp.GetItemIconPath(curData);
                    }
                    // Rebuilds the same pairs as the row renderer and stops at the pair whose
                    // position equals the slot number; a slot number past the last pair finds
                    // nothing.
                    if (index == j)
                    {
                        // The tip shows only when ShowTip resolves the item id and quality into a
                        // PackItemInfo.
                        PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(temp.itemId, temp.quality);
                        if (info == null)
                        {
                            break;
                        }
                        AwardPanel.ClickItem(info);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 处理活动消息的回应
    /// </summary>
    /// <param name="args"></param>
    private void RespondActivityListen(SysUtils.VarList args)
    {
        // Index 2 holds the reply type, so every handler receives p = 3 and reads its own fields
        // from there.
        int p = 2;
        // Types 0 to 3 are dispatched and any other type is ignored. Types 0, 1 and 2 form the
        // load chain, and type 3 answers a claim.
        int type = args.GetInt(p++);
        if (type == 0)
        {
            //服务器返回活动列表
            ShowActiviStateList(p, args);
        }
        else if (type == 1)
        {
            //返回一个值过来
            ShowActiviStateInfo(p, args);
        }
        else if (type == 2)
        {
            //显示后端发送过来的奖励
            ShowActiviRewardInfo(p, args);
        }
        else if (type == 3)
        {
            //当领取到奖励
            ShowActiviRewardResult(p, args);
        }
    }

    /// <summary>
    ///  显示领取到的奖励
    ///  如果为1，领取成功，重新刷新一下列表，否则领取失败
    /// </summary>
    /// <param name="p"></param>
    /// <param name="args"></param>
    private void ShowActiviRewardResult(int p, SysUtils.VarList args)
    {
        // Skips indexes 3 and 4; the result flag sits at index 5, and only 1 counts as success.
        p++;
        p++;
        int result = args.GetInt(p++);
        if (result == 1)
        {
            // On success the states are re-read from PlanPanelRecord rather than requested again,
            // so the record must already reflect the claim.
            if (mActiviType == 1)
            {
                RefData();
            }

        }
    }

    /// <summary>
    /// Comparison for List.Sort that orders tiers by ascending Id. Both arguments must be
    /// ActiviRewardInfo, or the casts throw.
    /// </summary>
    int IsShowRankList(object x, object y)
    {
        ActiviRewardInfo rowx = (ActiviRewardInfo)x;
        ActiviRewardInfo rowy = (ActiviRewardInfo)y;
        if (rowx.Id < rowy.Id)//升序 小前 大后
        {
            return -1;
        }
        else if (rowx.Id > rowy.Id)
        {
            return 1;
        }
        return 0;
    }

    private void ShowActiviStateList(int p, SysUtils.VarList args)
    {
        // Skips indexes 3 and 4. The first record then occupies indexes 5 to 8: Id, name, icon
        // base type and activity type.
        p++;
        p++;
        mActiviStateDatas.Clear();
        mActiviStateList.Clear();
        ActiviStateList data = new ActiviStateList();

        data.Id = args.GetInt(p++);
        // For these five language versions the server text goes through ResolveMoreLanguage; other
        // versions use it as sent.
        if (Language.LanguageVersion == Language.LanguageType.NorthAmerica ||
            Language.LanguageVersion == Language.LanguageType.Russia ||
            Language.LanguageVersion == Language.LanguageType.China ||
            Language.LanguageVersion == Language.LanguageType.Thailand ||
            Language.LanguageVersion == Language.LanguageType.Indonesia)
        {
            data.Name = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetWideStr(p++));
        }
        else
        {
            data.Name = args.GetWideStr(p++);
        }

        data.icon = PlanDataManager.GetActiveIcon((PlanDataManager.ActBaseType)args.GetInt(p++));
        data.ActiviType = args.GetInt(p++);
        //第一个活动
        mActiviID = data.Id;
        // Of the record read, only its Id is kept, and only the first activity in the reply is
        // followed up with a details request.
        ClickActiviStateBtnItem();
    }

    /// <summary>
    /// Reads, starting at index 3: Id, base type and game type. Index 6 is skipped. Then come
    /// IsAuto, Status, Name and Counter, five start fields, five end fields and the status name at
    /// index 21.
    /// </summary>
    private void ShowActiviStateInfo(int p, SysUtils.VarList args)
    {
        ActiviStateInfo data = new ActiviStateInfo();
        data.Id = args.GetInt(p++);
        data.activeType = (PlanDataManager.ActBaseType)args.GetInt(p++);
        // This value decides slot visibility and claim behaviour for every row rendered
        // afterwards.
        mGameActiveType = args.GetInt(p++);
        data.Type = mGameActiveType;
        p++;
        data.IsAuto = args.GetInt(p++);
        data.Status = args.GetInt(p++);
        // Name and Counter are plain strings here, while the list reply reads its name as a wide
        // string; both go through the same per-language resolution.
        if (Language.LanguageVersion == Language.LanguageType.NorthAmerica ||
            Language.LanguageVersion == Language.LanguageType.Russia ||
            Language.LanguageVersion == Language.LanguageType.China ||
            Language.LanguageVersion == Language.LanguageType.Thailand ||
            Language.LanguageVersion == Language.LanguageType.Indonesia)
        {
            data.Name = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetString(p++));
            data.Counter = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetString(p++));
        }
        else
        {
            data.Name = args.GetString(p++);
            data.Counter = args.GetString(p++);
        }
        data.StartYear = args.GetInt(p++);
        data.StarMonth = args.GetInt(p++);
        data.StartDay = args.GetInt(p++);
        data.StarHour = args.GetInt(p++);
        data.StarMins = args.GetInt(p++);
        data.EndYear = args.GetInt(p++);
        data.EndMonth = args.GetInt(p++);
        data.EndDay = args.GetInt(p++);
        data.EndHour = args.GetInt(p++);
        data.EndMins = args.GetInt(p++);
        // Overwritten on every details reply, so the bracketed suffix always reflects the latest
        // activity.
        m_StatusName = string.Empty;
        m_StatusName = args.GetWideStr(p++);

        // Asks for the reward tiers with sub-command 2 for mActiviID; the reply is handled by
        // ShowActiviRewardInfo as type 2.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 2, mActiviID); //单个活动信息
    }

    private void ActiveCountDwonPrompt(int count, params object[] args)
    {
        if (args == null)
        {
            return;
        }

        ActiviStateInfo data = args[0] as ActiviStateInfo;
        if (data == null)
        {
            return;
        }
    }

    /// <summary>
    /// Record-change callback registered in OnShow. Only type 32 regroups the grid here; other
    /// types keep the states they had when the list was built.
    /// </summary>
    void OnPlanChanged(RecordMode mode, Record<PlanPanelRecord.PlanPanelData> teamData, PlanPanelRecord.PlanPanelData item, int row)
    {
        if (this == null)
            return;
        if (mGameActiveType == 32)
        {
            RefData();
            return;
        }
					   
    }

    /// <summary>
    /// 计算倒计时函数
    /// 计算当前时间到活动结束时间的剩余分钟数
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private int CalculateCountDown(ActiviStateInfo info)
    {

        // Returns whole minutes from local time to the activity end, truncated toward zero and
        // negative once the end has passed. An end of 10:30 with a current time of 10:00:30 gives
        // 29.5, which becomes 29.
        System.DateTime dt = GameDefine.GetLocalDataTime();
        System.DateTime endTime = new System.DateTime(info.EndYear, info.EndMonth, info.EndDay, info.EndHour, info.EndMins,
                                  0);
        long lEndTime = endTime.Ticks - dt.Ticks;
        // The DateTime constructor throws if the end fields form an invalid date, for example a
        // month of 0.
        return (int)new System.TimeSpan(lEndTime).TotalMinutes;
    }

    /// <summary>
    /// Re-reads each cached tier's state from PlanPanelRecord and rebuilds the grid in the same
    /// order as the rewards reply: claimable, then unmet, then the rest, each ascending by Id.
    /// </summary>
    private void RefData()
    {
        int amDatas = mActiviRewardDatas.Count;
        mActiviRewardDatas1.Clear();
        mActiviRewardDatas2.Clear();
        mActiviRewardDatas3.Clear();
        if (amDatas > 0)
        {
            for (int i = 0; i < amDatas; ++i)
            {
                ActiviRewardInfo arid = mActiviRewardDatas[i] as ActiviRewardInfo;
                if (arid != null)
                {
                    // A tier with no record entry is reset to 0, which lands it in the last group.
                    if (itemRecord.QueryMemByName(mActiviID, arid.Id) != null)
                    {
                        arid.IsPick = itemRecord.QueryMemByName(mActiviID, arid.Id).state;
                    }
                    else
                    {
                        arid.IsPick = 0;
                    }
                    // Here list 3 collects claimable tiers and list 1 the rest, the reverse of the
                    // naming in ShowActiviRewardInfo; only the concatenation order matters.
                    if (arid.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CAN)
                    {
                        mActiviRewardDatas3.Add(arid);
                    }
                    else if (arid.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
                    {
                        mActiviRewardDatas2.Add(arid);
                    }
                    else
                    {
                        mActiviRewardDatas1.Add(arid);
                    }
                }
            }
            // With states 2:CAN, 7:CANNOT, 5:GOT and 1:CAN the result is 1, 2, 7, 5.
            mActiviRewardDatas3.Sort(IsShowRankList);
            mActiviRewardDatas2.Sort(IsShowRankList);
            mActiviRewardDatas1.Sort(IsShowRankList);
            List<object> temp = new List<object>();
            temp.Clear();
            int l1 = mActiviRewardDatas3.Count;
            int l2 = mActiviRewardDatas2.Count;
            int l3 = mActiviRewardDatas1.Count;
            if (l1 > 0)
            {
                for (int i = 0; i < l1; ++i)
                {
                    ActiviRewardInfo arid = mActiviRewardDatas3[i] as ActiviRewardInfo;
                    if (arid != null)
                    {
                        temp.Add(arid);
                    }
                }
            }

            if (l2 > 0)
            {
                for (int i = 0; i < l2; ++i)
                {
                    ActiviRewardInfo arid = mActiviRewardDatas2[i] as ActiviRewardInfo;
                    if (arid != null)
                    {
                        temp.Add(arid);
                    }
                }
            }
            if (l3 > 0)
            {
                for (int i = 0; i < l3; ++i)
                {
                    ActiviRewardInfo arid = mActiviRewardDatas1[i] as ActiviRewardInfo;
                    if (arid != null)
                    {
                        temp.Add(arid);
                    }
                }
            }
            // The grid is replaced only when at least one tier exists, and mActiviRewardDatas
            // keeps its old order.
            if (temp.Count > 0)
            {
                mNormalView.ClearCustomGrid();
                mNormalView.AddCustomDataList(temp);
            }
        }
    }

    private void ShowActiviRewardInfo(int p, SysUtils.VarList args)
    {
        //第几个数据对应第几个活动
        int id = args.GetInt(p++);
        // Replies for any other activity are dropped, so a late reply cannot overwrite the current
        // list.
        if (mActiviID != id)
        {
            return;
        }
        // A count at index 4 is followed by six fields per tier: Id, Name, LockNum, LockTotal,
        // ItemId and ValueId.
        int ActiviNum = args.GetInt(p++);
        mActiviRewardList.Clear();
        for (int i = 0; i < ActiviNum; ++i)
        {
            ActiviRewardInfo asi = new ActiviRewardInfo();
            asi.Id = args.GetInt(p++);
            // Initial state comes from PlanPanelRecord, not from the reply; a missing entry gives
            // 0.
            if (itemRecord.QueryMemByName(id,asi.Id) != null)
            {
                asi.IsPick = itemRecord.QueryMemByName(id,asi.Id).state;
            }
            else
            {
                asi.IsPick = 0;
            }
            if (Language.LanguageVersion == Language.LanguageType.NorthAmerica ||
                Language.LanguageVersion == Language.LanguageType.Russia ||
                Language.LanguageVersion == Language.LanguageType.China ||
                Language.LanguageVersion == Language.LanguageType.Thailand ||
                Language.LanguageVersion == Language.LanguageType.Indonesia)
            {
                asi.Name = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetString(p++));
            }
            else
            {
                asi.Name = args.GetString(p++);
            }

            int LockNum = args.GetInt(p++);
            asi.LockNum = LockNum;    //——————在此设置是不是可以领取——————
            asi.LockTotal = args.GetInt(p++);
            asi.ItemId = args.GetString(p++);
            asi.ValueId = args.GetString(p++);
            // Only tiers whose LockNum equals m_index are kept. With the default index 0, only
            // LockNum 0 tiers appear.
            if (LockNum == m_index)
            {
                if (mActiviRewardList.ContainsKey(asi.Id) == false)
                {
                    mActiviRewardList.Add(asi.Id, asi);
                }
                else
                {
                    mActiviRewardList[asi.Id] = asi;
                }
            }           
        }

        // All buckets are rebuilt from the dictionary, so tiers from a previous reply never
        // linger.
        mActiviRewardDatas.Clear();
        mActiviRewardDatas1.Clear();
        mActiviRewardDatas2.Clear();
        mActiviRewardDatas3.Clear();
        // Groups claimable tiers first, unmet second and everything else, including state 0, last.
        foreach (ActiviRewardInfo aai in mActiviRewardList.Values)
        {
            if (aai.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CAN)
            {
                mActiviRewardDatas1.Add(aai);
            }
            else if (aai.IsPick == (int)GetAwardState.ACT_AWARD_STATE_CANNOT)
            {
                mActiviRewardDatas2.Add(aai);
            }
            else
            {
                mActiviRewardDatas3.Add(aai);
            }
        }
        // Each group is sorted by ascending Id before being concatenated into mActiviRewardDatas.
        mActiviRewardDatas1.Sort(IsShowRankList);
        mActiviRewardDatas2.Sort(IsShowRankList);
        mActiviRewardDatas3.Sort(IsShowRankList);
        int s1 = mActiviRewardDatas1.Count;
        int s2 = mActiviRewardDatas2.Count;
        int s3 = mActiviRewardDatas3.Count;
        if (s1 > 0)
        {
            for (int i = 0; i < s1; ++i)
            {
                ActiviRewardInfo aai1 = mActiviRewardDatas1[i] as ActiviRewardInfo;
                if (aai1 != null)
                {
                    mActiviRewardDatas.Add(aai1);
                }
            }
        }
        if (s2 > 0)
        {
            for (int i = 0; i < s2; ++i)
            {
                ActiviRewardInfo aai2 = mActiviRewardDatas2[i] as ActiviRewardInfo;
                if (aai2 != null)
                {
                    mActiviRewardDatas.Add(aai2);
                }
            }
        }
        if (s3 > 0)
        {
            for (int i = 0; i < s3; ++i)
            {
                ActiviRewardInfo aai3 = mActiviRewardDatas3[i] as ActiviRewardInfo;
                if (aai3 != null)
                {
                    mActiviRewardDatas.Add(aai3);
                }
            }
        }

        // The null check skips the grid refresh when mNormalView is missing.
        if (mActiviType == 1 && mNormalView != null)
        {
            mNormalView.ClearCustomGrid();
            mNormalView.AddCustomDataList(mActiviRewardDatas);
        }
    }
    /// <summary>
    /// Fetches the PlanPanelRecord instance on first access and reuses it; the same instance is
    /// used for callbacks and state lookups.
    /// </summary>
    PlanPanelRecord itemRecord
    {
        get
        {
            if (planRecord == null)
            {
                planRecord = Instance.Get<PlanPanelRecord>();
            }
            return planRecord;
        }
    }
    /// <summary>
    /// Shows this panel again together with the shop panel, whatever the prompt data holds.
    /// </summary>
    void ConfirmQuit(PromptType data)
    {
        GUIManager.ShowView<CommonRewardPlanPanel>();
        GUIManager.ShowView<ShopUIPanel>();
    }
}

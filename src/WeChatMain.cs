/*
 * A pop-up view that shows the reward for sharing to WeChat and starts the share. On creation it
 * requests the share_award config, and OnConfigLoaded parses it into WeChatDataManager. Showing
 * the view binds to the role's ShareWithFriendsTimes property, and each change rebuilds the reward
 * list from the "first_time" or "everyday" entry and refills the grid. The grid's change callback
 * then draws each reward into its slot. Hiding and destroying both unbind, and hiding also clears
 * the shared table. The share button checks that WeChat is installed and that a title and content
 * are set, then schedules the plugin share call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor;

public class WeChatMain : IView
{
    /// <summary>
    /// The record the grid receives as item data; Id holds the item ID token taken from the award
    /// string.
    /// </summary>
    public class FristRechageItem : Item
    {
        public string Id = null;
        public string ItemNum = null;
    }

    /// <summary>
    /// The reward list handed to the grid; it is cleared and refilled on every rebuild.
    /// </summary>
    List<System.Object> mFirstChargeList = new List<System.Object>();
    UIButton m_btnWeChat;
    UIGrid rewardGrid;
    private String m_shareName = string.Empty;
    private string m_shareTitle = string.Empty;
    private string m_shareContent = string.Empty;
    ZenvaLor.Interface.IGameSceneObj mPlayer = null;
    UIButton m_btnclose;
    UILabel m_lblName;
    String strShareAward = ResourceDefine.XMLPath + "share_award";
    public WeChatMain()
        : base("WeChatMain")
    {
        // Configures the base view as a pop-up drawn over a black background.
        isPop = true;
        uiFlag = 2;
        isShowBlackBg = true;
    }

    public override void OnCreate(object arge)
    {
        SetConfig(strShareAward);
    }

    //数据解析

    public override void OnConfigLoaded(VarStore store)
    {
        // The config text is taken from slot 1 of the store. The store is collected before the
        // null check, so it is released even when no TextAsset came back.
        TextAsset text = store[1] as TextAsset;
        store.Collect();
        if (text == null)
        {
            return;
        }
        WeChatDataManager.ParseWeChatData(text.bytes);
    }

    public override void OnStart()
    {
        m_lblName = GetChild<UILabel>("BG/Label44");

        m_btnclose = GetChild<UIButton>("CloseButton");
        m_btnWeChat = GetChild<UIButton>("FunBtn1");

        rewardGrid = GetChild<UIGrid>("RewardView/Grid");
        // The grid runs in custom mode: the change callback and selection handler must be attached
        // before StartCustom.
        rewardGrid.enabled = true;
        rewardGrid.BindCustomCallBack(OnGridRewardChange);
        rewardGrid.SelectItem = OnSelectRewardGridItem;
        rewardGrid.StartCustom();
    }

    public override void OnShow()
    {
        base.OnShow();
        // From here on, the reward list is rebuilt whenever the role's share count changes.
        OnRoleEnter();
        return;
    }

    public override void OnHide()
    {
        OnSceneExit();
        // Because the static table is emptied, a later GetWeChatInfo finds it empty and blanks the
        // label unless the config has been parsed again.
        WeChatDataManager.ClearWeChatData();
        return;
    }

    public override void OnDestroy()
    {
        OnSceneExit();
        m_btnWeChat = null;
        rewardGrid = null;
        if (mFirstChargeList!=null)
        {
            mFirstChargeList.Clear();
        }
        m_btnclose = null;
        m_lblName = null;
        mPlayer = null;
        base.OnDestroy();
        return;
    }

    public void OnSelectRewardGridItem(int iSelectIndex, bool active, bool select)
    {
        return;
    }

    public void OnRoleEnter()
    {
        if (ObjectManager.mRole != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, "ShareWithFriendsTimes", OnTimeChanged, true);
        }
    }

    public void OnSceneExit()
    {
        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "ShareWithFriendsTimes", OnTimeChanged);
        }
    }

    void OnTimeChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        GetWeChatInfo();
    }

    void GetWeChatInfo()
    {
        // With no parsed config, nothing can be shown, so the label is blanked and the grid is
        // left as it was.
        if (WeChatDataManager.mWeChatData.Count < 1)
        {
            m_lblName.text = string.Empty;
            LogSystem.Log("------------------GetWeChatInfo     weichat.xml is not load");
            return;
        }

        // Both counters stay 0 when there is no current player, which selects the "first_time"
        // entry below.
        int ShareWithFriendsTimes = 0;
        int ShareWithFriendsMoment = 0;
        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("ShareWithFriendsTimes", ref ShareWithFriendsTimes);
            mPlayer.QueryPropInt("ShareWithFriendsMoment", ref ShareWithFriendsMoment);
        }

        string strAward = string.Empty;
        mFirstChargeList.Clear();
        // A player who has shared at least once (times > 0) is shown the "everyday" reward; at 0
        // the "first_time" reward is shown.
        if (ShareWithFriendsTimes > 0)
        {
            if (WeChatDataManager.mWeChatData.ContainsKey("everyday"))
            {
                WeChatInfo info = WeChatDataManager.mWeChatData["everyday"] as WeChatInfo;
                if (info != null)
                {
                    strAward = info.Award;
                    m_shareName = info.Desc;
                    m_shareTitle = info.Title;
                    m_shareContent = info.Content;
                }
            }
        }
        else
        {
            if (WeChatDataManager.mWeChatData.ContainsKey("first_time"))
            {
                WeChatInfo info = WeChatDataManager.mWeChatData["first_time"] as WeChatInfo;
                if (info != null)
                {
                    strAward = info.Award;
                    m_shareName = info.Desc;
                    m_shareTitle = info.Title;
                    m_shareContent = info.Content;
                }
            }
        }
        // If the chosen key was missing, the share fields keep whatever values an earlier call
        // set.
        m_lblName.text = m_shareName;
        // The award string holds ID and number pairs separated by commas and colons. For example,
        // "A:1,B:2" splits to [A,1,B,2], which gives 4/2 = 2 rewards. An empty award splits to one
        // empty token and gives 1/2 = 0 rewards. An odd trailing token is dropped.
        string[] allitemid = strAward.Split(new char[2] { ',', ':' });
        for (int id = 0; id < allitemid.Length / 2; id++)
        {
            FristRechageItem pack = new FristRechageItem();
            pack.Id = allitemid[id*2];
            ItemInfo i = UtilsProp.GetItemInfo(pack.Id,0);
            if (i != null)
            {
                pack.itemId = pack.Id;
                // For equipment, the paired number is the quality. For other items it is the stack
                // count, and quality comes from the item's colour level. A number that fails to
                // parse becomes -1.
                if (pack.Id.Contains("Equip"))
                {
                    pack.quality = UtilTools.IntParse(allitemid[id*2+1], -1);
                }
                else
                {
                    pack.stackNumber = UtilTools.IntParse(allitemid[id*2+1], -1);
                    pack.quality = i.iColorLevel;
                }
                pack.iconPath = UtilsProp.GetItemIconPath(i);
            }
            // The entry is added even when no item info was found, in which case only Id is set.
            mFirstChargeList.Add(pack);
        }

        // When the list is empty, the grid is not cleared, so it keeps showing the previous
        // rewards.
        if (mFirstChargeList.Count > 0)
        {
            rewardGrid.ClearCustomGrid();
            rewardGrid.AddCustomDataList(mFirstChargeList);
        }
    }

    public void OnGridRewardChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        FristRechageItem displayItem = item.oData as FristRechageItem;
        // The reward is drawn only when the grid item has a GameSlot child.
        Transform GameSlot = item.transform.FindChild("GameSlot");
        if (GameSlot != null)
        {
            ItemObjectShow.SingleItemShow(displayItem,GameSlot);
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_btnclose.gameObject)
        {
            Hiding();
        }
        else if (sender == m_btnWeChat.gameObject)
        {
            // Without the WeChat client, a prompt is queued on the SystemText view, creating that
            // view first if needed, and no share is attempted.
            if (!SnailPluginsUtils.getInstance.IsInstallWechat)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>((view, args) =>
                {
                    SystemText systemText = view as SystemText;
                    if (systemText != null)
                    {
                        // The prompt object comes from the pool rather than being constructed.
                        PromptType mPromptType = PoolManager.PopObject<PromptType>(PoolManager.PoolKey.Object_PromptType);
                        mPromptType.top = true;
                        mPromptType.content = TextManager.GetString("请您先安装微信客户端");
                        mPromptType.style = PromptType.Style.NONE;
                        systemText.AddText(mPromptType);
                    }
                });
                return;
            }
            // Title and content are filled only by GetWeChatInfo, so sharing is refused until a
            // config entry has been applied.
            if (m_shareTitle == string.Empty || m_shareContent == string.Empty)
                return;
            // The share runs 0.2 seconds later through a timer named "U3DWeChatShare" instead of
            // directly in the click handler.
            TimerManager.AddTimer("U3DWeChatShare", 0.2f, U3DWeChatShareHandle);
        }
    }

    private void U3DWeChatShareHandle()
    {
        // The app ID is registered again before every share call.
        SnailPluginsUtils.getInstance.U3DRegisterWeChat(Config.wxAndroidId);
        SnailPluginsUtils.getInstance.U3DWeChatShare(m_shareTitle, m_shareContent, "wxTianZi.png", Config.Weixin_Link_Url);
    }
}

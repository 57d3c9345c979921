/*
 * Shows one day's login reward as a panel with up to four item slots and a claim button. OnStart
 * looks up the button, its label and the slot and name widgets. OnShow and OnUpdate then take an
 * award state and a LoginAwardData, and ShowLoginContent fills the slots and sets the button from
 * them. A click on the button asks LoginAwardManager to claim the stored day. A click on a filled
 * slot opens a tip for the item at that slot's index in itemInfos, so slot order and itemInfos
 * order must stay aligned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginAwardContainer : SubUIObject
{
    private UIButton receiveBtn;
    private UILabel receiveLbl;

    /// <summary>
    /// Slot i here, itemNameList[i] and itemInfos[i] describe the same reward. A child that is not
    /// found leaves its entry null, and the later code skips that entry.
    /// </summary>
    private Transform[] itemList = new Transform[4];
    private UILabel[] itemNameList = new UILabel[4];

    private LoginAwardManager.LoginAwardData loginData = null;
    /// <summary>
    /// Holds the items that pass the job filter and is rebuilt on each ShowLoginContent call. Only
    /// the first four entries are drawn.
    /// </summary>
    private List<PackItemInfo> itemInfos = new List<PackItemInfo>();

    /// <summary>
    /// Starts as not claimable, so the button stays disabled until OnShow or OnUpdate supplies a
    /// state.
    /// </summary>
    private LoginAwardManager.AwardState loginAwardReult = LoginAwardManager.AwardState.SD_AWARD_STATE_CANNOT;

    public LoginAwardContainer(GameObject go) :
        base(go)
    {
    }

    public override void OnStart()
    {
        receiveBtn = GetChild<UIButton>("Button");
        receiveLbl = GetChild<UILabel>("Button/Label");

        GameObject go = null;
        go = GetChild("item1");
        if (go != null)
        {
            itemList[0] = go.transform;
        }
        go = GetChild("item2");
        if (go != null)
        {
            itemList[1] = go.transform;
        }
        go = GetChild("item3");
        if (go != null)
        {
            itemList[2] = go.transform;
        }
        go = GetChild("item4");
        if (go != null)
        {
            itemList[3] = go.transform;
        }

        UILabel lb = null;
        lb = GetChild<UILabel>("name1");
        if (lb != null)
        {
            itemNameList[0] = lb;
        }
        lb = GetChild<UILabel>("name2");
        if (lb != null)
        {
            itemNameList[1] = lb;
        }
        lb = GetChild<UILabel>("name3");
        if (lb != null)
        {
            itemNameList[2] = lb;
        }
        lb = GetChild<UILabel>("name4");
        if (lb != null)
        {
            itemNameList[3] = lb;
        }
    }

    public override void OnUpdate(params object[] args)
    {
        // Callers must pass exactly [AwardState, LoginAwardData]. Any other count is ignored and
        // the panel stays as it was. OnShow below repeats these same steps.
        if (args == null || args.Length != 2)
        {
            return;
        }

        if (!Active)
        {
            Active = true;
        }

        loginAwardReult = (LoginAwardManager.AwardState)args[0];
        // If the second argument has another type, this gives null and ShowLoginContent returns at
        // once without redrawing.
        loginData = args[1] as LoginAwardManager.LoginAwardData;
        ShowLoginContent();
    }

    public override void OnShow(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }

        if (!Active)
        {
            Active = true;
        }

        loginAwardReult = (LoginAwardManager.AwardState)args[0];
        loginData = args[1] as LoginAwardManager.LoginAwardData;
        ShowLoginContent();
    }
    public override bool OnClick(GameObject go)
    {
        if (go == receiveBtn.gameObject)
        {
            if (loginData != null)
            {
                // This only sends the request and does not change the panel. The new state has to
                // come back through OnUpdate before the button changes.
                LoginAwardManager.ReceiveAward(LoginAwardManager.SevenDaysType.SEVEN_DAYS_TYPE_LOGIN, loginData.day);
            }
            return true;
        }
        // Item slots are checked only after the button. A click on an unrelated object returns
        // false so that the caller can handle it.
        if (bClickItem(go))
        {
            return true;
        }

        return false;
    }

    public override void OnHide()
    {
        Active = false;
    }
    
    public override void OnDestroy()
    {
        receiveBtn = null;
        itemList = null;
        itemNameList = null;
        loginData = null;
        itemInfos = null;
    }

    bool bClickItem(GameObject go)
    {
        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i] != null && itemList[i].gameObject == go)
            {
                // A slot past the filtered count still counts as handled but shows no tip.
                if (i < itemInfos.Count)
                {
                    Instance.Get<ShowTip>().ShowItemTip(itemInfos[i]);
                }
                return true;
            }
        }

        return false;
    }

    void ShowLoginContent()
    {
        if (loginData == null)
        {
            return;
        }

        // Each early return below leaves the slots and the button as the last successful call drew
        // them.
        List<object> itemLists = MailPanel.GetAttachmentsInfo(loginData.itemList,string.Empty);
        if (itemLists == null || itemLists.Count <= 0)
        {
            return;
        }

        if (ObjectManager.mRole == null)
            return;
        int roleJob = ObjectManager.mRole.job;
        itemInfos.Clear();
        for (int i = 0; i < itemLists.Count;i++ )
        {
            PackItemInfo itemInfo = itemLists[i] as PackItemInfo;
            if (itemInfo != null)
            {
                ItemInfo info = UtilsProp.GetItemInfo(itemInfo.itemId);
                // Equipment is kept only when CheckSuitEquip accepts the role's job against the
                // item's class limit, and any non-equipment item is kept. For example, three
                // attachments where one is unsuitable equipment leave two entries, so slots 0 and
                // 1 are filled and slots 2 and 3 are hidden.
                if (info.IsEquip())
                {
                    EquipItemInfo equipInfo = info as EquipItemInfo;
                    if (equipInfo != null && UtilsProp.CheckSuitEquip(roleJob,equipInfo.iClasslimit))
                    {
                        itemInfos.Add(itemInfo);
                    }
                }
                else
                {
                    itemInfos.Add(itemInfo);
                }
            }
        }

        // The loop walks the four slots rather than itemInfos, so a fifth reward is never drawn.
        // Unused slots are hidden so they do not keep an earlier day's items.
        for (int i = 0; i < itemList.Length; i++)
        {
            if (i < itemInfos.Count)
            {
                if (itemList[i] != null)
                {
                    itemList[i].gameObject.SetActive(true);
                    ItemObjectShow.SingleItemShow(itemInfos[i], itemList[i], 0, null);
                }
                if (itemNameList[i] != null)
                {
                    itemNameList[i].gameObject.SetActive(true);
                    itemNameList[i].text = LabelTool.Quality(TextManager.GetNameString(itemInfos[i].itemId), itemInfos[i].quality);
                }
            }
            else
            {
                if (itemList[i] != null)
                {
                    itemList[i].gameObject.SetActive(false);
                }
                if (itemNameList[i] != null)
                {
                    itemNameList[i].gameObject.SetActive(false);
                }
            }
        }

        // The claimable state enables the button. The claimed state disables it and switches the
        // label key. Every other state, including unknown, disables the button but keeps the
        // claimable label key.
        if (loginAwardReult == LoginAwardManager.AwardState.SD_AWARD_STATE_CAN)
        {
            if (receiveLbl != null)
            {
                receiveLbl.text = TextManager.GetUIString("UI110003");
            }
            if (receiveBtn != null)
            {
                receiveBtn.isEnabled = true;
            }
        }
        else if (loginAwardReult == LoginAwardManager.AwardState.SD_AWARD_STATE_GOT)
        {
            if (receiveLbl != null)
            {
                receiveLbl.text = TextManager.GetUIString("UI110004");
            }
            if (receiveBtn != null)
            {
                receiveBtn.isEnabled = false;
            }
        }
        else
        {
            if (receiveLbl != null)
            {
                receiveLbl.text = TextManager.GetUIString("UI110003");
            }
            if (receiveBtn != null)
            {
                receiveBtn.isEnabled = false;
            }
        }
    }
}

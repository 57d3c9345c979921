/*
 * Shows one day's recharge reward: the required amount, the role's paid total against it, up to
 * four item slots and a claim button. OnStart caches the widgets, and OnShow and OnUpdate store an
 * award state and a RechargeAwardData and then call ShowRechargeContent to redraw. OnClick sends a
 * pay-type claim for the stored day or opens a tip for a clicked slot. Slot i, itemNameList[i] and
 * itemInfos[i] are kept aligned by index, which is how bClickItem finds the item behind a clicked
 * slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RechargeAwardContainer : SubUIObject
{
    private UIButton receiveBtn;
    private UILabel receiveLbl;
    private UILabel rechargeContent;
    /// <summary>
    /// The progress label, showing the paid total over the required amount.
    /// </summary>
    private UILabel rechargeMoney;

    private Transform[] itemList = new Transform[4];
    private UILabel[] itemNameList = new UILabel[4];

    private LoginAwardManager.RechargeAwardData rechargeData = null;
    private List<PackItemInfo> itemInfos = new List<PackItemInfo>();

    /// <summary>
    /// Defaults to not claimable, so the button stays disabled until a state arrives.
    /// </summary>
    private LoginAwardManager.AwardState rechargeAwardReult = LoginAwardManager.AwardState.SD_AWARD_STATE_CANNOT;

    public RechargeAwardContainer(GameObject go) :
        base(go)
    {
    }

    public override void OnStart()
    {
        receiveBtn = GetChild<UIButton>("Button");
        receiveLbl = GetChild<UILabel>("Button/Label");
        rechargeContent = GetChild<UILabel>("content");
        rechargeMoney = GetChild<UILabel>("Recharge");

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
        // Expects exactly [AwardState, RechargeAwardData], and any other count is ignored. OnShow
        // below repeats these steps.
        if (args == null || args.Length != 2)
        {
            return;
        }

        if (!Active)
        {
            Active = true;
        }

        rechargeAwardReult = (LoginAwardManager.AwardState)args[0];
        // If the second argument has another type, this becomes null and ShowRechargeContent then
        // draws nothing.
        rechargeData = args[1] as LoginAwardManager.RechargeAwardData;
        ShowRechargeContent();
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

        rechargeAwardReult = (LoginAwardManager.AwardState)args[0];
        rechargeData = args[1] as LoginAwardManager.RechargeAwardData;
        ShowRechargeContent();
    }
    public override bool OnClick(GameObject go)
    {
        if (go == receiveBtn.gameObject)
        {
            if (rechargeData != null)
            {
                // Claims under the pay type with the stored day. The redraw waits for a new state
                // to arrive through OnUpdate.
                LoginAwardManager.ReceiveAward(LoginAwardManager.SevenDaysType.SEVEN_DAYS_TYPE_PAY, rechargeData.day);
            }
            return true;
        }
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
        rechargeData = null;
        rechargeContent = null;
        rechargeMoney = null;
        itemInfos = null;
    }

    bool bClickItem(GameObject go)
    {
        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i] != null && itemList[i].gameObject == go)
            {
                // Index i in the slot array matches index i in itemInfos. A slot past the filtered
                // count is handled without showing a tip.
                if (i < itemInfos.Count)
                {
                    Instance.Get<ShowTip>().ShowItemTip(itemInfos[i]);
                }
                return true;
            }
        }

        return false;
    }

    void ShowRechargeContent()
    {
        if (rechargeData == null)
        {
            return;
        }

        // The amount texts are set before the item checks. They therefore update even when the
        // item list is empty or the role is missing and the method returns early.
        if (rechargeContent != null)
        {
            rechargeContent.text = TextManager.GetString("sys_deposit_reward", rechargeData.recharge);
        }
        if (rechargeMoney != null)
        {
            int recharge = 0;
            // With no role or data object, the paid total stays 0. For example, a paid total of
            // 300 against a target of 600 is written as 300, a slash, and 600.
            if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
            {
                ObjectManager.mRole.mDataObject.QueryPropInt("TotalPayReal", ref recharge);
            }
            rechargeMoney.text = UtilTools.StringBuilder(recharge, "/", rechargeData.recharge);
        }

        // Each return below keeps the slots and the button from the previous draw.
        List<object> itemLists = MailPanel.GetAttachmentsInfo(rechargeData.itemList,string.Empty);
        if (itemLists == null || itemLists.Count <= 0)
        {
            return;
        }

        if (ObjectManager.mRole == null)
            return;

        int roleJob = ObjectManager.mRole.job;
        itemInfos.Clear();
        for (int i = 0; i < itemLists.Count; i++)
        {
            PackItemInfo itemInfo = itemLists[i] as PackItemInfo;
            if (itemInfo != null)
            {
                ItemInfo info = UtilsProp.GetItemInfo(itemInfo.itemId);
                // Equipment whose class limit does not suit the role's job is dropped. The rest
                // are kept in attachment order, and the slot loop draws only the first four.
                if (info.IsEquip())
                {
                    EquipItemInfo equipInfo = info as EquipItemInfo;
                    if (equipInfo != null && UtilsProp.CheckSuitEquip(roleJob, equipInfo.iClasslimit))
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

        // Slots beyond the filtered count are hidden, so a day with fewer rewards does not show
        // stale items.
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

        // Only the claimable state enables the button. The claimed state switches the label key,
        // while unknown and not-claimable disable the button under the claimable label key.
        if (rechargeAwardReult == LoginAwardManager.AwardState.SD_AWARD_STATE_CAN)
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
        else if (rechargeAwardReult == LoginAwardManager.AwardState.SD_AWARD_STATE_GOT)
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

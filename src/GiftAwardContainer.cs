/*
 * Drives a discounted gift panel showing the original and discount prices, a receive button and a
 * hideable grid of the gift's items. OnShow and OnUpdate both store an award state and gift data,
 * then call ShowGiftContent. ShowGiftContent fills giftItems, leaving out equipment the role's job
 * can't use, and sets the button's label and enabled state. Opening the tips loads giftItems into
 * the grid, which calls OnUpdateDataRow to draw each row and OnSelectEvent to show item tips. The
 * receive button opens a system prompt that either confirms the purchase or sends the player to
 * the shop.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftAwardContainer : SubUIObject
{
    private GameObject giftObject;

    private GameObject giftTips;
    private UIGrid giftGrid;
    private UISprite giftTipsClosedBtn;

    private UILabel discountLbl;
    private UILabel originalLbl;
    private UIButton receiveBtn;
    private UILabel receiveLbl;
    private UITexture back;

    /// <summary>
    /// Filtered items for the tips grid; rebuilt by ShowGiftContent and handed to the grid each
    /// time the tips open.
    /// </summary>
    private List<System.Object> giftItems = new List<System.Object>();

    private LoginAwardManager.GiftAwardData giftData = null;
    /// <summary>
    /// Holds the cannot-receive state until OnShow or OnUpdate supplies one.
    /// </summary>
    private LoginAwardManager.AwardState giftAwardReult = LoginAwardManager.AwardState.SD_AWARD_STATE_CANNOT;

    public GiftAwardContainer(GameObject go) : base(go) { }

    public override void OnStart()
    {
        receiveBtn = GetChild<UIButton>("Button");
        receiveLbl = GetChild<UILabel>("Button/Label");

        originalLbl = GetChild<UILabel>("Original");
        discountLbl = GetChild<UILabel>("Discount");

        giftTipsClosedBtn = GetChild<UISprite>("GiftTips/closedBtn");
        giftGrid = GetChild<UIGrid>("GiftTips/scrollView/table");
        // The row renderer and selection handler are bound before StartCustom, so the grid uses
        // them from its first build.
        giftGrid.BindCustomCallBack(OnUpdateDataRow);
        giftGrid.SelectItem = OnSelectEvent;
        giftGrid.StartCustom();

        giftTips = GetChild("GiftTips");
        // The tips start hidden and are shown only by clicking the gift icon.
        giftTips.SetActive(false);

        giftObject = GetChild("giftIcon");

        back = GetChild<UITexture>("back");

        if (back != null)
        {
            UtilTools.SetMainTexture(back, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/banjialibaobeijing"));
        }
    }

    public override void OnUpdate(params object[] args)
    {
        // Expects exactly two arguments: args[0] a boxed int award state, where the unboxing cast
        // throws on any other boxed type, and args[1] the gift data. Any other count leaves the
        // panel unchanged.
        if (args == null || args.Length != 2)
            return;

        if (!Active)
        {
            Active = true;
        }
        
        giftAwardReult = (LoginAwardManager.AwardState)((int)args[0]);
        // A second argument that isn't GiftAwardData yields null, and ShowGiftContent then returns
        // without touching the UI.
        giftData = args[1] as LoginAwardManager.GiftAwardData;
        ShowGiftContent();
    }

    public override void OnShow(params object[] args)
    {
        if (args == null || args.Length != 2)
            return;

        if (!Active)
        {
            Active = true;
        }

        // The same handling as OnUpdate, so showing and refreshing the panel produce identical
        // content.
        giftAwardReult = (LoginAwardManager.AwardState)((int)args[0]);
        giftData = args[1] as LoginAwardManager.GiftAwardData;
        ShowGiftContent();
    }

    public override bool OnClick(GameObject go)
    {
        // The receive click is consumed even when no gift data is set, so no later check handles
        // it.
        if (go == receiveBtn.gameObject)
        {
            //发送领取礼包
            if (giftData != null)
            {
                bBuyDiscountGift();
            }

            return true;
        }

        if (go == giftObject)
        {
            OpenOrCloseGitfTips(true);
            return true;
        }

        if (go == giftTipsClosedBtn.gameObject)
        {
            OpenOrCloseGitfTips(false);
            return true;
        }
        return false;
    }

    public override void OnHide()
    {
        this.Active = false;
        // Also hides the tips, so the panel comes back with them closed.
        OpenOrCloseGitfTips(false);
    }

    public override void OnDestroy()
    {
        receiveBtn = null;
        receiveLbl = null;

        originalLbl = null;
        discountLbl = null;

        giftTipsClosedBtn = null;
        giftGrid = null;

        giftTips = null;

        giftObject = null;

        back = null;
    }

    private void ShowGiftContent()
    {
        if (giftData == null)
            return;

        if (originalLbl != null)
        {
            originalLbl.text = giftData.original.ToString();
        }

        if (discountLbl != null)
        {
            discountLbl.text = giftData.discount.ToString();
        }

        // Converts the gift's item list into display entries; only PackItemInfo entries are kept
        // below.
        List<System.Object> items = MailPanel.GetAttachmentsInfo(giftData.itemList, string.Empty);

        giftItems.Clear();

        // giftItems is cleared before this check, so with no role the grid list stays empty and
        // the button keeps its previous label and state.
        if (ObjectManager.mRole == null)
            return;

        int characterType = ObjectManager.mRole.job;

        for (int i = 0; i < items.Count; ++i)
        {
            PackItemInfo containerItem = items[i] as PackItemInfo;
            if (containerItem == null)
                continue;

            ItemInfo tmpItem = UtilsProp.GetItemInfo(containerItem.itemId);
            if (tmpItem.IsEquip())
            {
                EquipItemInfo equipItemInfo = tmpItem as EquipItemInfo;
                if (equipItemInfo == null)
                {
                    continue;
                }
                // Equipment stays only when its class limit fits the role's job, while
                // non-equipment always stays. For example, gear limited to another job is dropped,
                // so the grid shows fewer entries than itemList.
                if (true == UtilsProp.CheckSuitEquip(characterType, equipItemInfo.iClasslimit))
                {
                    giftItems.Add(containerItem);
                }
            }
            else
            {
                giftItems.Add(containerItem);
            }
        }

        // CAN enables the button, and GOT shows its own label and disables it. Every other state
        // keeps the CAN label but disables the button.
        if (giftAwardReult == LoginAwardManager.AwardState.SD_AWARD_STATE_CAN)
        {
            if (receiveLbl != null)
            {
                receiveLbl.text = TextManager.GetUIString("UI270003");
            }

            if (receiveBtn != null)
            {
                receiveBtn.isEnabled = true;
            }
        }
        else if (giftAwardReult == LoginAwardManager.AwardState.SD_AWARD_STATE_GOT)
        {
            if (receiveLbl != null)
            {
                receiveLbl.text = TextManager.GetUIString("UI270004");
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
                receiveLbl.text = TextManager.GetUIString("UI270003");
            }

            if (receiveBtn != null)
            {
                receiveBtn.isEnabled = false;
            }
        }

        // The tips close after each refresh, so new content reaches the grid only on the next
        // open.
        OpenOrCloseGitfTips(false);
    }

    private void OpenOrCloseGitfTips(bool result)
    {
        if (giftTips != null)
        {
            giftTips.SetActive(result);
        }
        
        // Only opening reloads the grid; closing just hides the panel and leaves the grid data as
        // it was.
        if (giftGrid != null && result && giftItems != null)
        {
            giftGrid.AddCustomDataList(giftItems);
            giftGrid.StartCustom();
        }
    }

    public void OnSelectEvent(int iSelect, bool active, bool select)
    {
        // Reacts only when the row is both active and selected and the index falls within
        // giftItems, so an index outside the current list is ignored.
        if (!active || !select)
            return;

        if (giftItems == null)
            return;

        int iCount = giftItems.Count;
        if (iSelect < 0 || iSelect >= iCount)
            return;

        PackItemInfo pToolInfo = giftItems[iSelect] as PackItemInfo;
        if (pToolInfo == null)
        {
            return;
        }
        Instance.Get<ShowTip>().ShowItemTip(pToolInfo);
    } 

    public void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null)
            return;

        PackItemInfo itemInfo = item.oData as PackItemInfo;
        if (itemInfo == null)
            return;

        if (item.transform != null)
        {
            // Draws the item into the row's own transform; a row whose data isn't PackItemInfo is
            // left as it was.
            ItemObjectShow.SingleItemShow(itemInfo, item.transform);
        }
    }

    /// <summary>
    /// 购买折扣礼包
    /// </summary>
    private void bBuyDiscountGift()
    {
        if (giftData == null)
            return;
        // Makes sure the prompt view exists before asking GUIManager to run the callback on it.
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(bBuyDiscountGift_CallSystem);
    }

    private void bBuyDiscountGift_CallSystem(IView view, params object[] args)
    {
        if(view == null)
            return;
        SystemPrompt sysView = (view as SystemPrompt);
        if (sysView != null)
        {
            // The prompt data is taken from the object pool instead of being newly allocated.
            PromptType tmp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);  //使用对象池获取
            tmp.layer = 3;
            tmp.title = TextManager.GetUIString("UI30108");
            // Affordability decides the OK action. With a discount of 300 and 250 ingots, the else
            // branch runs and OK opens the shop; with 300 or more ingots, OK sends the purchase.
            if (Instance.Get<MoneyData>().MIngot >= giftData.discount)
            {
                tmp.content = TextManager.GetString("sys_buy_gift", giftData.discount);
                tmp.callback_ok = ClickPromptForBuyGift;
            }
            else
            {
                tmp.content = TextManager.GetUIString("UIpay000022");
                tmp.callback_ok = ClickPromptForShop;
            }
            tmp.style = PromptType.Style.CANCEL;

            sysView.UpdateContent(tmp);
        }
    }

    private void ClickPromptForShop(PromptType data)
    {
        GUIManager.ShowView<ShopUIPanel>();
    }

    private void ClickPromptForBuyGift(PromptType data)
    {
        // Reads giftData at click time, so an OnUpdate between building the prompt and the click
        // changes which day is sent.
        LoginAwardManager.ReceiveAward(LoginAwardManager.SevenDaysType.SEVEN_DAYS_TYPE_GIFT, giftData.day);
    }
}

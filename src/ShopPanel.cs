/*
 * Runs a two-tier challenge purchase panel: a rare tier paid in gold and a legendary tier paid in
 * ingots. The player sets a count for each tier with add and reduce buttons. Each tier's price is
 * worked out after taking off the server-reported present count and any one-use and five-use free
 * items in the bag. OnShow loads textures, reads item counts and money, and sends a query for each
 * tier. Replies reach MonsterChallengeListen, which stores each tier's cooldown and present count,
 * updates the sprites and starts a one-second timer for each tier. Each timer counts its cooldown
 * down and queries the server again at zero, and OnHide destroys both timers.
 */
using UnityEngine;
using SysUtils;

public class ShopPanel : IView
{
    /// <summary>
    /// Sub-message codes sent as the second argument of SendCustom under
    /// CLIENT_CUSTOMMSG_NEW_TREASURE, and compared with the subtype read back in
    /// MonsterChallengeListen.
    /// </summary>
    public enum ServerQuery
    {
        CS_SUB_NEW_TREASURE_QUERY       = 1,                    // 1   查询挑战信息
        CS_SUB_NEW_TREASURE_CHALLENGE   = 2,                    // 2   挑战
        CS_SUB_NEW_TREASURE_OUT         = 3,
        CS_SUB_NEW_TREASURE_OUT_NOW     = 4,
    }

    /// <summary>
    /// Tier selector used in query and challenge messages; in a query reply any data type other
    /// than RARE_CHALLENGE is handled as legendary.
    /// </summary>
    public enum ChallengeType
    {
        RARE_CHALLENGE = 0,         // 稀有挑战
        LEGENDARY_CHALLENGE = 1,        // 传说挑战
    }

    /// <summary>
    /// Gold cost of one paid rare challenge, multiplied by the paid count that GetCostCount
    /// returns.
    /// </summary>
    private const int RarePrice = 100000;                        // 稀有支付价格
    private const int LegendaryPrice = 280;                      // 传说支付价格
    /// <summary>
    /// Upper bound that both add buttons clamp the selected count to.
    /// </summary>
    private const int BuyLimit = 30;                             // 购买限制数量
    /// <summary>
    /// Sizes the mRarePresent slot array and is the present count at which a zero rare cooldown
    /// shows a text instead of an empty label.
    /// </summary>
    private const int RarePresentLimit = 5;                      // 稀有赠送限制数量
    private const int LegendaryPresentLimit = 1;                 // 传说赠送限制数量
    private const string ShowZero = "0";                         // 显示零

    /// <summary>
    /// Step used by the add and reduce buttons once the count has passed 1, giving the sequence 0,
    /// 1, 5, 10, 15 and so on.
    /// </summary>
    private const int  ChangeNum = 5;                                    // 加减 数量
    /// <summary>
    /// Number of challenges one five-use free item covers in GetCostCount, and also the paid count
    /// at which the discount starts in RareShow and LegendaryShow.
    /// </summary>
    private const int FreeFiveItem = 5;
    /// <summary>
    /// Price multiplier applied once the paid count reaches FreeFiveItem; for rare, (int)(100000 *
    /// 0.9) gives 90000 per challenge.
    /// </summary>
    private const float Discount = 0.9f;                                  // 折扣
    private const int DiscountNum = 5;                                    // 折扣限制数量
    private const int RareTime = 600;                                    // 基本惊喜秒数
    private const int SurePresentTime = 5;                               // 确定赠送惊喜CD秒数
    private UISprite mLegendaryPresent;
    /// <summary>
    /// One sprite per rare present slot, filled in OnStart and recoloured by MonsterChallengeListen
    /// according to mRarePresentNum.
    /// </summary>
    private UISprite[] mRarePresent = new UISprite[RarePresentLimit];    // 稀有领取数量UI


    private UISprite mCloseBtn;
    private UIButton mRareBtn;
    private UIButton mLegendaryBtn;
    private UILabel mlblRareCD;
    private UILabel mlblLegendaryCD;
    private UILabel mlblRareNum;
    private UILabel mlblLegendaryNum;
    private UILabel mRoleGold;
    private UILabel mRoleIngot;
    private UILabel mCostGold;
    private UILabel mCostIngot;
    private UIButton mPreviewBtn;
    private UIButton mRareAddBtn;
    private UIButton mRareReduceBtn;
    private UIButton mLegendaryAddBtn;
    private UIButton mLegendaryReduceBtn;
    private UITexture mRareBg;
    private UITexture mLegendaryBg;
    private UILabel mlblRareOne;
    private UILabel mlblRareFive;
    private UILabel mlblLegendaryOne;
    private UILabel mlblLegendaryFive;
    private UITexture mRareFiveIcon;
    private UITexture mRareOneIcon;
    private UITexture mLegendaryOneIcon;
    private UITexture mLegendaryFiveIcon;

    /// <summary>
    /// Count chosen with the add and reduce buttons; it is reset to 0 after a challenge is sent.
    /// </summary>
    private int mRareBuyNum;                      // 稀有购买数量
    private int mLegendaryBuyNum;                // 传说购买数量
    /// <summary>
    /// Present count from the latest server reply; GetCostCount subtracts it from the buy count
    /// before charging.
    /// </summary>
    private int mRarePresentNum;                   // 稀有赠送数量
    private int mLegendaryPresentNum;            // 传说赠送数量
    /// <summary>
    /// Seconds left on the rare cooldown, set by a reply and decremented once per tick by
    /// UpdateRareCDTime.
    /// </summary>
    private int mRareCD;                         // 稀有CD时间
    private int mLegendaryCD;                    // 传说CD时间

    /// <summary>
    /// Bag counts of the four free-use items, read in OnShow and fed to GetCostCount as the one-use
    /// and five-use stock of each tier.
    /// </summary>
    private int mRareOneNum;
    private int mRareFiveNum;
    private int mLegendaryOneNum;
    private int mLegendaryFiveNum;
    /// <summary>
    /// Positions of the five-use labels captured in OnShow, so each label can go back to its own
    /// place after being moved into the empty one-use slot.
    /// </summary>
    private Vector3 mRareFivePos;
    private Vector3 mLegendaryFivePos;
    /// <summary>
    /// Passes the view name to the base constructor and sets three inherited view flags.
    /// </summary>
    public ShopPanel():base("ShopPanel")
    {
        bBlur = true;
        isPop = true;
        isHideMainView = true;
    }

    /// <summary>
    /// Resolves every widget by its hierarchy path, with Immortal0 holding the rare tier and
    /// Immortal1 the legendary tier; the four free-item labels start hidden until a cost
    /// calculation uses a free item.
    /// </summary>
    public override void OnStart()
    {
        for (int i = 0; i < mRarePresent.Length;i++ )
        {
            // Appends the loop index to the path, giving Monster0 to Monster4 for the five rare
            // slots.
            mRarePresent[i] = GetChild<UISprite>(UtilTools.StringBuilder("UIRaid/MeetUI/Immortal/Immortal0/PresentList/Monster", i));
        }
        mLegendaryPresent = GetChild<UISprite>("UIRaid/MeetUI/Immortal/Immortal1/PresentList/Monster");

        mCloseBtn = GetChild<UISprite>("UIFrame/CloseButton");
        mRareBtn = GetChild<UIButton>("UIRaid/MeetUI/Immortal/Immortal0/ChallengeBtn");
        mLegendaryBtn = GetChild<UIButton>("UIRaid/MeetUI/Immortal/Immortal1/ChallengeBtn");
        mCostGold = GetChild<UILabel>("UIRaid/MeetUI/Immortal/Immortal0/Gold/GoldCost");
        mCostIngot = GetChild<UILabel>("UIRaid/MeetUI/Immortal/Immortal1/Gold/GoldCost");

        mlblRareCD = GetChild<UILabel>("UIRaid/MeetUI/Immortal/Immortal0/CooldownTime");
        mlblLegendaryCD = GetChild<UILabel>("UIRaid/MeetUI/Immortal/Immortal1/CooldownTime");
        mlblRareNum = GetChild<UILabel>("UIRaid/MeetUI/Immortal/Immortal0/MonsterNum");
        mlblLegendaryNum = GetChild<UILabel>("UIRaid/MeetUI/Immortal/Immortal1/MonsterNum");

        mRoleGold = GetChild<UILabel>("UIRaid/MeetUI/Money/Gold1/Number");
        mRoleIngot = GetChild<UILabel>("UIRaid/MeetUI/Money/Gold2/Number");

        mPreviewBtn = GetChild<UIButton>("UIFrame/PreviewButton");
        mRareAddBtn = GetChild<UIButton>("UIRaid/MeetUI/Immortal/Immortal0/AddBtn");
        mLegendaryAddBtn = GetChild<UIButton>("UIRaid/MeetUI/Immortal/Immortal1/AddBtn");
        mRareReduceBtn = GetChild<UIButton>("UIRaid/MeetUI/Immortal/Immortal0/ReduceBtn");
        mLegendaryReduceBtn = GetChild<UIButton>("UIRaid/MeetUI/Immortal/Immortal1/ReduceBtn");

        mRareBg = GetChild<UITexture>("UIRaid/MeetUI/Immortal/Immortal0/RareBg/Texture");
        mLegendaryBg = GetChild<UITexture>("UIRaid/MeetUI/Immortal/Immortal1/LegendaryBg/Texture");
        mlblRareOne = GetChild<UILabel>("UIRaid/MeetUI/Immortal/Immortal0/OneFreeItem");
        mlblRareOne.gameObject.SetActive(false);
        mlblRareFive = GetChild<UILabel>("UIRaid/MeetUI/Immortal/Immortal0/FiveFreeItem");
        mlblRareFive.gameObject.SetActive(false);
        mlblLegendaryOne = GetChild<UILabel>("UIRaid/MeetUI/Immortal/Immortal1/OneFreeItem");
        mlblLegendaryOne.gameObject.SetActive(false);
        mlblLegendaryFive = GetChild<UILabel>("UIRaid/MeetUI/Immortal/Immortal1/FiveFreeItem");
        mlblLegendaryFive.gameObject.SetActive(false);

        mRareOneIcon = GetChild<UITexture>("UIRaid/MeetUI/Immortal/Immortal0/OneFreeItem/Texture");
        mRareFiveIcon = GetChild<UITexture>("UIRaid/MeetUI/Immortal/Immortal0/FiveFreeItem/Texture");
        mLegendaryOneIcon = GetChild<UITexture>("UIRaid/MeetUI/Immortal/Immortal1/OneFreeItem/Texture");
        mLegendaryFiveIcon = GetChild<UITexture>("UIRaid/MeetUI/Immortal/Immortal1/FiveFreeItem/Texture");
    }

    public override void OnShow()
    {
        base.OnShow();
        UtilTools.SetMainTexture(mRareBg, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/a2"));
        UtilTools.SetMainTexture(mLegendaryBg, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/a1"));

        UtilTools.SetMainTexture(mRareOneIcon,UtilTools.StringBuilder(ResourceDefine.IconItemPath,"306/PItem3060001"));
        UtilTools.SetMainTexture(mRareFiveIcon,UtilTools.StringBuilder(ResourceDefine.IconItemPath,"307/PItem3070001"));
        UtilTools.SetMainTexture(mLegendaryOneIcon,UtilTools.StringBuilder(ResourceDefine.IconItemPath,"308/PItem3080001"));
        UtilTools.SetMainTexture(mLegendaryFiveIcon,UtilTools.StringBuilder(ResourceDefine.IconItemPath,"309/PItem3090001"));

        // Must run before any RareShow or LegendaryShow call, because those methods can move the
        // five-use labels and later restore them to these saved positions.
        mRareFivePos = mlblRareFive.transform.position;
        mLegendaryFivePos = mlblLegendaryFive.transform.position;
        // Without a package manager the method returns here, so item counts, money labels and both
        // server queries are skipped for this showing.
        if (PackageDataManager.Instance == null)
        {
            return;
        }
        mRareOneNum = PackageDataManager.Instance.GetItemCountByItemId("Item3060001");
        mRareFiveNum = PackageDataManager.Instance.GetItemCountByItemId("Item3070001");
        mLegendaryOneNum = PackageDataManager.Instance.GetItemCountByItemId("Item3080001");
        mLegendaryFiveNum = PackageDataManager.Instance.GetItemCountByItemId("Item3090001");

        long ingot = Instance.Get<MoneyData>().MIngot;
        long gold = Instance.Get<MoneyData>().MGold;
        
        mRoleGold.text = gold.ToString();
        mRoleIngot.text = ingot.ToString();

        // One query per tier; each reply arrives separately in MonsterChallengeListen and fills
        // that tier's cooldown and present count.
        GameCommand.SendCustom(
                CustomHeader.CLIENT_CUSTOMMSG_NEW_TREASURE,
                (int)ShopPanel.ServerQuery.CS_SUB_NEW_TREASURE_QUERY, (int)ShopPanel.ChallengeType.RARE_CHALLENGE);

        GameCommand.SendCustom(
            CustomHeader.CLIENT_CUSTOMMSG_NEW_TREASURE,
            (int)ShopPanel.ServerQuery.CS_SUB_NEW_TREASURE_QUERY, (int)ShopPanel.ChallengeType.LEGENDARY_CHALLENGE);
    }
    

    /// <summary>
    /// Routes each click by comparing the sender with the stored widgets. The cost values are
    /// parsed back from the cost labels, so they hold whatever RareShow or LegendaryShow last wrote
    /// there.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        long ingot = Instance.Get<MoneyData>().MIngot;
        long gold = Instance.Get<MoneyData>().MGold;
        int cGold = UtilTools.IntParse(mCostGold.text);
        int cIngot = UtilTools.IntParse(mCostIngot.text);

        if (sender == mCloseBtn.gameObject)
        {
            // Returns to the previous view first and then destroys this panel.
            GUIBackManager.ShowBack();
            GUIManager.DestroyView<ShopPanel>();
        }

        else if (sender == mPreviewBtn.gameObject)
        {
            // Opens the preview only when it is not already open, so repeated clicks do not stack
            // copies.
            if( !GUIManager.HasView<LotteryPreview>())
            {
                GUIManager.ShowView<LotteryPreview>();
            }
        }

        else if (sender == mRareBtn.gameObject)
        {
            // When gold falls short of the shown cost, the purchase is not sent; a hint text and a
            // link tip are shown instead, but only if a link entry is found.
            if (gold < cGold)
            {
                LinkVo vo = LinkDataManager.GetLinkByTypeAndConfigID(link_type.EQUIP, "CapitalCopper");
                if (vo == null)
                {
                    return;
                }

                // Registers the creation callback with mRareBtn as its argument before the tip is
                // shown, so Execu_CallBack_LinkTipPanel can place the tip at the button and tag
                // this panel as its source.
                GUIManager.CallCreateViewFunc<LinkTipPanel>(Execu_CallBack_LinkTipPanel, mRareBtn);

                if ( !GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, "UI110020");

                if (!GUIManager.HasView<LinkTipPanel>())
                {
                    GUIManager.ShowView<LinkTipPanel>(vo);
                }
            }
            else if (mRareBuyNum > 0 && CheckPackage())
            {
                GameCommand.SendCustom(
                CustomHeader.CLIENT_CUSTOMMSG_NEW_TREASURE,
                (int)ShopPanel.ServerQuery.CS_SUB_NEW_TREASURE_CHALLENGE, (int)ShopPanel.ChallengeType.RARE_CHALLENGE, mRareBuyNum);
                
                // After sending, the count goes back to 0, the cost is recalculated for that
                // count, and OnHide destroys both cooldown timers.
                mRareBuyNum = 0;
                mlblRareNum.text = mRareBuyNum.ToString();
                RareShow();
                OnHide();
            }

        }

        else if (sender == mLegendaryBtn.gameObject)
        {
            // When ingots fall short, a pooled prompt with cancel style is built; its confirm
            // callback ConfirmQuit opens ShopUIPanel.
            if (ingot < cIngot)
            {
                string tip = string.Empty;
                tip = TextManager.GetUIString("UIpay000022");

                PromptType data = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
                data.layer = 3;
                data.title = TextManager.GetUIString("UI50022");
                data.content = tip;
                data.style = PromptType.Style.CANCEL;
                data.callback_ok = ConfirmQuit;
                // Any open SystemPrompt is destroyed first so the new data is the one shown.
                if( GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.DestroyView<SystemPrompt>();
                }
                GUIManager.ShowView<SystemPrompt>(data);
            }
            else if(mLegendaryBuyNum > 0 && CheckPackage())
            {
                GameCommand.SendCustom(
                CustomHeader.CLIENT_CUSTOMMSG_NEW_TREASURE,
                (int)ShopPanel.ServerQuery.CS_SUB_NEW_TREASURE_CHALLENGE, (int)ShopPanel.ChallengeType.LEGENDARY_CHALLENGE, mLegendaryBuyNum);
                
                mLegendaryBuyNum = 0;
                mlblLegendaryNum.text = mLegendaryBuyNum.ToString();
                LegendaryShow();
                OnHide();
            }

        }

        else if (sender == mRareAddBtn.gameObject)
        {
            // Steps 0 to 1, then 1 to 5, then adds 5 each time; from 30 the next value is 35,
            // which the clamp below brings back to 30.
            if(mRareBuyNum == 0)
            {
                mRareBuyNum = 1;
            }
            else if(mRareBuyNum == 1)
            {
                mRareBuyNum = ChangeNum;
            }
            else
            {
                mRareBuyNum += ChangeNum;
            }
            
            if (mRareBuyNum > BuyLimit)
            {
                mRareBuyNum = BuyLimit;
            }
            //刷新购买数量
            mlblRareNum.text = mRareBuyNum.ToString();
            //刷新花费
            RareShow();
        }

        else if (sender == mRareReduceBtn.gameObject)
        {
            // Walks back down the add sequence: 5 goes to 1, and other values lose 5. For example
            // 10 goes to 5, and 1 becomes -4, which is clamped to 0.
            if(mRareBuyNum == 5)
            {
                mRareBuyNum = 1;
            }
            else
            {
                mRareBuyNum -= ChangeNum;
            }

            if (mRareBuyNum < 0)
            {
                mRareBuyNum = 0;
            }

            //刷新购买数量
            mlblRareNum.text = mRareBuyNum.ToString();

            //刷新花费
            RareShow();
        }


        else if (sender == mLegendaryAddBtn.gameObject)
        {
            // Same step sequence and BuyLimit clamp as the rare add button.
            if (mLegendaryBuyNum == 0)
            {
                mLegendaryBuyNum = 1;
            }
            else if (mLegendaryBuyNum == 1)
            {
                mLegendaryBuyNum = ChangeNum;
            }
            else
            {
                mLegendaryBuyNum += ChangeNum;
            }
            
            if (mLegendaryBuyNum > BuyLimit)
            {
                mLegendaryBuyNum = BuyLimit;
            }

            //刷新购买数量
            mlblLegendaryNum.text = mLegendaryBuyNum.ToString();

            //刷新花费
            LegendaryShow();
        }
        else if (sender == mLegendaryReduceBtn.gameObject)
        {
            // Same step-down and clamp to 0 as the rare reduce button.
            if (mLegendaryBuyNum == 5)
            {
                mLegendaryBuyNum = 1;
            }
            else
            {
                mLegendaryBuyNum -= ChangeNum;
            }
            if(mLegendaryBuyNum < 0)
            {
                mLegendaryBuyNum = 0;
            }

            //刷新购买数量
            mlblLegendaryNum.text = mLegendaryBuyNum.ToString();

            //刷新花费
            LegendaryShow();
        }
    }


    /// <summary>
    /// Recalculates the rare cost label and the free-item labels for the current count. For
    /// example, a count of 12 with 2 presents, one five-use item and three one-use items uses both
    /// kinds of item and charges 2 challenges, so the label gets 200000.
    /// </summary>
    private void RareShow()
    {
        //刷新花费
        int nOne, nFive;
        int totalCout = GetCostCount(mRareBuyNum, mRarePresentNum, mRareOneNum, mRareFiveNum, out nOne, out nFive);
        
        if(totalCout < 0)
        {
            totalCout = 0;
        }

        //增加免费道具显示
        if(nOne > 0)
        {
            // Shows how many one-use items this count would use, and puts the five-use label back
            // in its own place.
            mlblRareOne.text = nOne.ToString();
            mlblRareOne.gameObject.SetActive(true);
            mlblRareFive.transform.position = mRareFivePos;
        }
        else
        {
            mlblRareOne.gameObject.SetActive(false);
        }

        if(nFive > 0)
        {
            mlblRareFive.text = nFive.ToString();
            mlblRareFive.gameObject.SetActive(true);
            // When only five-use items are used, the five-use label moves into the hidden one-use
            // label's place so no gap is left.
            if(nOne == 0)
            {
                mlblRareFive.transform.position = mlblRareOne.transform.position;
            }
        }
        else
        {
            mlblRareFive.gameObject.SetActive(false);
        }
        // Below FreeFiveItem paid challenges the full price applies; at 5 or more each challenge
        // costs the truncated discounted price, so 5 paid challenges give 450000.
        if (totalCout < FreeFiveItem)
        {
            mCostGold.text = UtilTools.ConvertNumber(totalCout * RarePrice);
        }
        else
        {
            mCostGold.text = UtilTools.ConvertNumber(totalCout * (int)(RarePrice * Discount)
                                                    );
        }
    }

    /// <summary>
    /// Legendary counterpart of RareShow, with the same label placement rules, reading ingots and
    /// the legendary free-item counts.
    /// </summary>
    private void LegendaryShow()
    {
        //刷新花费
        int n1, n5;
        int totalCout = GetCostCount(mLegendaryBuyNum, mLegendaryPresentNum, mLegendaryOneNum, mLegendaryFiveNum, out n1, out n5);
        
        if(totalCout < 0)
        {
            totalCout = 0;
        }
        if( n1 > 0)
        {
            mlblLegendaryOne.text = n1.ToString();
            mlblLegendaryOne.gameObject.SetActive(true);
            mlblLegendaryFive.transform.position = mLegendaryFivePos;
        }
        else
        {
            mlblLegendaryOne.gameObject.SetActive(false);
        }
        if(n5 > 0)
        {
            mlblLegendaryFive.text = n5.ToString();
            mlblLegendaryFive.gameObject.SetActive(true);
            if(n1 == 0)
            {
                mlblLegendaryFive.transform.position = mlblLegendaryOne.transform.position;
            }
        }
        else
        {
            mlblLegendaryFive.gameObject.SetActive(false);
        }
        
        if(totalCout < FreeFiveItem)
        {
            mCostIngot.text = (totalCout * LegendaryPrice).ToString();
        }
        else
        {
            // The product here is a float and is written with ToString; 5 paid challenges give
            // about 1260, from 1400 scaled by 0.9.
            mCostIngot.text = (totalCout * LegendaryPrice * Discount).ToString();
        }
    }

    /// <summary>
    /// buynum：购买
    /// presentnum：赠送
    /// onenum：单次免费使用
    /// fivenum：5次免费使用
    /// onecost：计算出使用的单次免费道具数量
    /// fivecost：计算出使用的五次免费道具数量
    /// 返回需要付费的次数
    /// </summary>
    private int GetCostCount(int buynum ,int presentnum,int onenum,int fivenum,out int onecost,out int fivecost)
    {
        // All three outputs stay 0 when the buy count does not exceed the present count, so
        // presents alone cover the whole purchase.
        int nCost = 0;
        //计算需要付费的次数
        onecost = 0;
        fivecost = 0;
        if (buynum > presentnum)
        {
            // Branch for when the remaining count needs more full groups of five than there are
            // five-use items. Every five-use item is used, and one-use items then cover what is
            // left. For example, 10 remaining with 1 five-use item and 3 one-use items uses both
            // kinds of item and leaves 2 to pay.
            if( ((buynum - presentnum) / FreeFiveItem) > fivenum )
            {
                fivecost = fivenum;
                if (buynum - presentnum -FreeFiveItem*fivenum > onenum)
                {
                    onecost = onenum;
                    nCost = buynum - presentnum - FreeFiveItem * fivenum - onenum;
                }
                else
                {
                    onecost = buynum - presentnum - FreeFiveItem * fivenum;
                    nCost = 0;
                }
            }
            else
            {
                // Branch for when the five-use items are enough. Only whole groups of five use
                // them, and one-use items cover the remainder. For example, 7 remaining with 3
                // five-use items and 1 one-use item uses one of each kind and leaves 1 to pay; a
                // partial group never uses a spare five-use item.
                fivecost = (buynum - presentnum) / FreeFiveItem;
                if ((buynum - presentnum) %FreeFiveItem > onenum)
                {
                    onecost = onenum;
                    nCost = (buynum - presentnum) % FreeFiveItem - onenum;
                }
                else
                {
                    onecost = (buynum - presentnum) % FreeFiveItem;
                    nCost = 0;
                }
            }
        }

        return nCost;
    }

    /// <summary>
    /// Returns true only when the package manager exists and reports at least one free bag slot;
    /// when the bag is full it also shows a text before returning false.
    /// </summary>
    private bool CheckPackage()
    {
        if (PackageDataManager.Instance == null)
        {
            return false;
        }
        //检查背包是否空间足够
        if (PackageDataManager.Instance.FreePackBoxCount < 1)
        {
            if( !GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, "UI110030");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Creation callback for LinkTipPanel; it does nothing unless the view is a LinkTipPanel and
    /// the first argument is a UIButton, whose position becomes the tip's click position.
    /// </summary>
    private void Execu_CallBack_LinkTipPanel(IView view, params object[] args)
    {
        if (view == null || args == null)
        {
            return;
        }
        if (args.Length < 1)
        {
            return;
        }

        LinkTipPanel widget = view as LinkTipPanel;
        UIButton btn = args[0] as UIButton;
        if (widget != null && btn != null)
        {
            widget.ClickPositon = btn.transform.position;
            widget.SourcePaneName = "ShopPanel";
        }
    }

    /// <summary>
    /// Builds a pooled OK-style entry from the text key in the first argument and adds it to the
    /// given SystemText view; it returns early when that argument is null or is not a string.
    /// </summary>
    public void OnCallSystemText(IView view, params object[] args)
    {
        PromptType data = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
        string s = string.Empty;
        if (args != null)
        {
            if (args[0] == null)
            {
                return;
            }
            s = args[0] as string;
        }
        data.top = false;
        if (s == null)
        {
            return;
        }
        data.content = TextManager.GetString(s);
        data.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText system = view as SystemText;
        if (system != null)
            system.AddText(data);
    }
    
    /// <summary>
    /// Confirm callback of the ingot-shortage prompt; it opens ShopUIPanel if it is not already
    /// shown and ignores the prompt data.
    /// </summary>
    private void ConfirmQuit(PromptType data)
    {
        if (!GUIManager.HasView<ShopUIPanel>())
        {
            GUIManager.ShowView<ShopUIPanel>();
        }
    }

    /// <summary>
    /// Stops both cooldown timers by name; a later reply with a non-zero cooldown creates them
    /// again.
    /// </summary>
    public override void OnHide()
    {
        TimerManager.DestroyTimer("UpdateRareCDTime");
        TimerManager.DestroyTimer("UpdateLegendaryCDTime");
        base.OnHide();
    }

    /// <summary>
    /// Drops every widget reference and resets the counters, cooldowns and saved label positions
    /// before the base teardown.
    /// </summary>
    public override void OnDestroy()
    {

        for (int i = 0; i < mRarePresent.Length; i++)
        {
            mRarePresent[i] = null;
        }

        mLegendaryPresent = null;
        mCloseBtn = null;
        mRareBtn = null;
        mLegendaryBtn = null;
        mlblRareCD = null;
        mlblLegendaryCD = null;
        mlblRareNum = null;
        mlblLegendaryNum = null;
        mRoleGold = null;
        mRoleIngot = null;
        mCostGold = null;
        mCostIngot = null;
        mPreviewBtn = null;
        mRareAddBtn = null;
        mRareReduceBtn = null;
        mLegendaryAddBtn = null;
        mLegendaryReduceBtn = null;
        mlblLegendaryFive = null;
        mlblLegendaryOne = null;
        mlblRareOne = null;
        mlblRareFive = null;
        mLegendaryBg = null;
        mRareBg = null;
        mRareFiveIcon = null;
        mRareOneIcon = null;
        mLegendaryOneIcon = null;
        mLegendaryFiveIcon = null;

        mRareBuyNum = 0;
        mLegendaryBuyNum = 0;
        mRarePresentNum = 0;
        mLegendaryPresentNum = 0;
        mRareCD = 0;
        mLegendaryCD = 0;
        mRareOneNum = 0;
        mRareFiveNum = 0;
        mLegendaryOneNum = 0;
        mLegendaryFiveNum = 0;
        mLegendaryFivePos = Vector3.zero;
        mRareFivePos = Vector3.zero;
        base.OnDestroy();
    }

    /// <summary>
    /// Reads a reply whose subtype sits at index 2 and tier at index 3, followed by the cooldown,
    /// the present count and, for legendary only, a ratio value. Only the query subtype is handled.
    /// </summary>
    public void MonsterChallengeListen(VarList args)
    {
        int begin = 2;
        int subType = args.GetInt(begin++);
        if (subType == (int)ServerQuery.CS_SUB_NEW_TREASURE_QUERY)
        {
            //信息类型：0 稀有挑战 1 传说挑战
            int dataType = args.GetInt(begin++);

            //这里的信息同时按稀有和传说区分！
            if (dataType == (int)ChallengeType.RARE_CHALLENGE)
            {
                mRareCD = args.GetInt(begin++);
                mRarePresentNum = args.GetInt(begin++);
                // Slots with an index below the present count get one sprite and the rest get
                // another, so a present count of 2 marks slots 0 and 1.
                if(mRarePresent != null)
                {
                    for (int i = 0; i < mRarePresent.Length; ++i)
                    {
                        if (i < mRarePresentNum)
                        {
                            mRarePresent[i].spriteName = "zi";
                        }
                        else
                        {
                            mRarePresent[i].spriteName = "kulouhui1";
                        }
                    }
                }
                // The rare cooldown is shown as two fields, the cooldown divided by 60 and the
                // remainder, each padded to two digits; 125 becomes 02:05.
                int hour = mRareCD/60;
                string sHour = hour.ToString();
                if (hour < 10)
                {
                    sHour = UtilTools.StringBuilder("0", sHour);
                }
                int sec = mRareCD%60;
                string sSec = sec.ToString();
                if (sec < 10)
                {
                    sSec = UtilTools.StringBuilder("0", sSec);
                }
                mlblRareCD.text = UtilTools.StringBuilder(sHour, ":", sSec);
                // At zero the label shows a UI text when all five present slots are filled and is
                // cleared otherwise, and the countdown timer is stopped.
                if (mRareCD == 0 )
                {
                    if (mRarePresentNum == RarePresentLimit)
                    {
                        mlblRareCD.text = TextManager.GetUIString("UI_pet_challenge_13");
                    }
                    else
                    {
                        mlblRareCD.text  = string.Empty;
                    }
                    if(TimerManager.IsHaveTimer("UpdateRareCDTime"))
                    {
                        TimerManager.DestroyTimer("UpdateRareCDTime");
                    }
                }
                else if (!TimerManager.IsHaveTimer("UpdateRareCDTime"))
                {
                    TimerManager.AddTimerRepeat("UpdateRareCDTime", 1f, UpdateRareCDTime);
                }
            }
            else
            {
                mLegendaryCD = args.GetInt(begin++);
                mLegendaryPresentNum = args.GetInt(begin++);
                int qualRatio = args.GetInt(begin++);
                

                // The ratio value picks the legendary sprite: with presents, a value of 5 picks
                // one sprite and any other value picks another; without presents, a value of 1
                // picks a third sprite and other values a fourth.
                if (mLegendaryPresentNum > 0)
                {
                    mLegendaryPresent.gameObject.SetActive(true);
                    if (qualRatio == 5)
                    {
                        mLegendaryPresent.spriteName = "gaojihuang";
                    }
                    else
                    {
                        mLegendaryPresent.spriteName = "huang";
                    }
                }
                else
                {
                    if (qualRatio == 1)
                    {
                        mLegendaryPresent.spriteName = "kulouhui2";
                    }
                    else
                    {
                        mLegendaryPresent.spriteName = "kulouhui1";
                    }
                }

                // Splits the legendary cooldown into hours, minutes and seconds with two-digit
                // padding; 3725 seconds becomes 01:02:05.
                int hour = mLegendaryCD / 3600;
                string sHour = hour.ToString();
                int min = ( mLegendaryCD - hour * 3600) / 60;
                string sMin = min.ToString();
                int sec = mLegendaryCD % 60;
                string sSec = sec.ToString();
                if (hour < 10)
                {
                    sHour = UtilTools.StringBuilder("0", sHour);
                }
                if (min < 10)
                {
                    sMin = UtilTools.StringBuilder("0", sMin);
                }
                if (sec < 10)
                {
                    sSec = UtilTools.StringBuilder("0", sSec);
                }
                mlblLegendaryCD.text = UtilTools.StringBuilder(sHour, ":", sMin,":",sSec);
                // A zero cooldown shows a UI text and stops the timer; otherwise a timer is
                // started if none exists.
                if (mLegendaryCD == 0)
                {
                    mlblLegendaryCD.text = TextManager.GetUIString("UI_pet_challenge_13");
                    if (TimerManager.IsHaveTimer("UpdateLegendaryCDTime"))
                    {
                        TimerManager.DestroyTimer("UpdateLegendaryCDTime");
                    }
                }
                else if (!TimerManager.IsHaveTimer("UpdateLegendaryCDTime"))
                {
                    TimerManager.AddTimerRepeat("UpdateLegendaryCDTime", 1f, UpdateLegendaryCDTime);
                }
            }
        }
    }
    
    /// <summary>
    /// Each tick takes one second off and reformats the label as hh:mm:ss. At zero it sends a
    /// legendary query on every tick until a reply with a zero cooldown destroys the timer in
    /// MonsterChallengeListen.
    /// </summary>
    private void UpdateLegendaryCDTime()
    {
        if (mLegendaryCD > 0)
        {
            mLegendaryCD--;
            int hour = mLegendaryCD / 3600;
            string sHour = hour.ToString();
            int min = (mLegendaryCD - hour * 3600) / 60;
            string sMin = min.ToString();
            int sec = mLegendaryCD % 60;
            string sSec = sec.ToString();
            if (hour < 10)
            {
                sHour = UtilTools.StringBuilder("0", sHour);
            }
            if (min < 10)
            {
                sMin = UtilTools.StringBuilder("0", sMin);
            }
            if (sec < 10)
            {
                sSec = UtilTools.StringBuilder("0", sSec);
            }
            mlblLegendaryCD.text = UtilTools.StringBuilder(sHour, ":", sMin, ":", sSec);
        }
        else
        {
            GameCommand.SendCustom(
                CustomHeader.CLIENT_CUSTOMMSG_NEW_TREASURE,
                (int)ShopPanel.ServerQuery.CS_SUB_NEW_TREASURE_QUERY, (int)ShopPanel.ChallengeType.LEGENDARY_CHALLENGE);
        }
    }

    private void UpdateRareCDTime()
    {
        // When the cooldown is over and every present slot is filled, the timer stops itself and
        // sends a single query instead of querying on every tick.
        if (mRareCD == 0 && mRarePresentNum == mRarePresent.Length)
        {
            if(TimerManager.IsHaveTimer("UpdateRareCDTime"))
            {
                TimerManager.DestroyTimer("UpdateRareCDTime");
            }
            GameCommand.SendCustom(
            CustomHeader.CLIENT_CUSTOMMSG_NEW_TREASURE,
            (int)ShopPanel.ServerQuery.CS_SUB_NEW_TREASURE_QUERY, (int)ShopPanel.ChallengeType.RARE_CHALLENGE);
            return;
        }
        // Decrements and shows the rare cooldown as two padded fields, so 61 becomes 60 and shows
        // 01:00. At zero with slots still open it queries on every tick until a reply stops the
        // timer.
        if (mRareCD > 0)
        {
            mRareCD--;
            int min = mRareCD / 60;
            string sMin = min.ToString();
            if (min < 10)
            {
                sMin = UtilTools.StringBuilder("0", sMin);
            }
            int sec = mRareCD % 60;
            string sSec = sec.ToString();
            if (sec < 10)
            {
                sSec = UtilTools.StringBuilder("0", sSec);
            }
            mlblRareCD.text = UtilTools.StringBuilder(sMin, ":", sSec);
        }
        else
        {
            GameCommand.SendCustom(
            CustomHeader.CLIENT_CUSTOMMSG_NEW_TREASURE,
            (int)ShopPanel.ServerQuery.CS_SUB_NEW_TREASURE_QUERY, (int)ShopPanel.ChallengeType.RARE_CHALLENGE);
        }
    }
}

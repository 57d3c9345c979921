/*
 * Lets the player choose how many of one shop item or gift package to buy, prices that amount, and
 * sends the purchase to the server. OnCreate requests the VIP rule and VIP right files, and
 * OnConfigLoaded parses each one as it arrives. OnShow picks the shop-item path or the gift path
 * by argument type; both reset the count to 1, set the cap in canBuyMaxCount, load the icon and
 * price the count. Every later count change ends in GetItemPirce, which writes the count and cost
 * back to the labels. Confirm either sends the purchase or, when ingots are short, offers the
 * shop.
 */
using ZenvaLor.Interface;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MulityShopUsePanel : IView
{

    UIButton mbtnSure;
    UIButton mbtnCancel;

    UITexture mtItemIcon;
    UISprite mspItemQuality;
    UILabel mblMoneyCost;

    /// <summary>
    /// Holds the id of the shown shop item or gift. It is used to find the shop entry and purchase
    /// record, and it is sent with the purchase.
    /// </summary>
    string m_Id = string.Empty;
    ShopItemRecord shopItemRecord;
    /// <summary>
    /// Holds comma-separated tier prices, copied from the matching shop entry in GetShopItemInfo.
    /// Gifts use pGiftInfo.iPrice instead.
    /// </summary>
    string m_PriceRule = string.Empty;
    /// <summary>
    /// Chooses the pricing, icon, quality and pay-way branch everywhere in the panel.
    /// </summary>
    private bool bGiftItem = false;//是否礼包物品

    ShopItemInfo pInfo;//商城道具的信息结构
    PackageGiftItem pGiftInfo;//礼包的信息结构

    UIInput mInput;
    UILabel mlblInputNum;
    UIButton mbtnPlus;
    UIButton mbtnMinus;
    UIButton mbtnPlus2;
    UIButton mbtnMinus2;

    string strVipRight = ResourceDefine.XMLPath + "vip_right";
    string strVipRule = ResourceDefine.XMLPath + "vip_rule";

    /// <summary>
    /// Set only by the VipLevel binding. GetShopItemInfo uses it to index the VIP right values.
    /// </summary>
    private int tempVIPLv = 0;  //当前VIP等级
    private int useCount = 0;   // 使用数量
    /// <summary>
    /// Counts how many times the item was already bought, according to ShopItemRecord. It shifts
    /// the starting tier in SetItemPrice and lowers the cap.
    /// </summary>
    private int buyTimes = 0;   // 购买次数
    /// <summary>
    /// Upper bound for the count. For shop items it is the VIP allowance minus buyTimes; for gifts
    /// it is iLimitNum minus iBuyNum.
    /// </summary>
    private int canBuyMaxCount = 0; //最大购买数量

    private VIPRightDataManager mVIPRightDataManager = new VIPRightDataManager();

    /// <summary>
    /// Total cost of the current count. Both price setters recompute it, and the confirm button
    /// compares it with the ingot balance.
    /// </summary>
    private int moneyCost = 0;     //物品消耗

    public MulityShopUsePanel()
        : base("MulityShopUsePanel")
    {
        isPop = true;
        isSound = false;
    }

    public override void OnCreate(object arge)
    {
        // Both files are requested here, and each answer comes back through OnConfigLoaded.
        SetConfig(strVipRule);
        SetConfig(strVipRight);
        return;
    }

    public override void OnConfigLoaded(VarStore store)
    {
        // The store holds the requested path at index 0 and the loaded asset at index 1. Both
        // values are read out before Collect is called.
        string strfileName = store[0] as string;
        TextAsset taFile = store[1] as TextAsset;
        store.Collect();
        if (taFile == null)
        {
            return;
        }

        // The path is compared with the same strings passed to SetConfig to decide which parser
        // gets the bytes.
        if (strfileName.Equals(strVipRule))
        {
            VIPRuleDataManager.ParseVIPRule(taFile.bytes);
        }
        else if (strfileName.Equals(strVipRight))
        {
            mVIPRightDataManager.ParseVIPRightData(taFile.bytes);
        }
    }
    public override void OnStart()
    {

        mbtnSure = GetChild<UIButton>("sure");
        mbtnCancel = GetChild<UIButton>("cancel");

        mtItemIcon = GetChild<UITexture>("Item/Icon");
        mspItemQuality = GetChild<UISprite>("Item/Quality");
        mblMoneyCost = GetChild<UILabel>("Input2/Number");
        mInput = GetChild<UIInput>("Input");
        mlblInputNum = GetChild<UILabel>("Input/Number");
        mbtnPlus = GetChild<UIButton>("Input/Plus");
        mbtnMinus = GetChild<UIButton>("Input/Minus");
        mbtnPlus2 = GetChild<UIButton>("Input/Plus2");
        mbtnMinus2 = GetChild<UIButton>("Input/Minus2");

        // Typing in the field goes through OnAddInputChange, which clamps the value and reprices
        // it.
        EventDelegate.Add(mInput.onChange, OnAddInputChange);
    }


    private void OnAddInputChange()
    {
        // The value is clamped to the range 1 to canBuyMaxCount. With a cap of 5, "0" becomes 1
        // and "9" becomes 5. The upper clamp runs last, so a cap below 1 overrides the lower
        // bound.
        int val = UtilTools.IntParse(mInput.value, 0);
        if (val < 1)
        {
            val = 1;
            useCount = 1;
        }
        if (val > canBuyMaxCount)
        {
            val = canBuyMaxCount;
            useCount = canBuyMaxCount;
        }
        mInput.value = val.ToString();
        useCount = val;
        GetItemPirce();
    }
    public override void OnShow(object arge)
    {
        base.OnShow();
        // Only ShopItemInfo and PackageGiftItem are accepted. Any other argument hides the panel
        // at once.
        if (arge is ShopItemInfo)
        {
            bGiftItem = false;
            pInfo = arge as ShopItemInfo;
            SetItemInfo();
        }
        else if (arge is PackageGiftItem)
        {
            bGiftItem = true;
            pGiftInfo = arge as PackageGiftItem;
            SetGiftInfo();
        }
        else
        {
            Hiding();
            return;
        }
    }
    private void SetItemInfo()
    {
        if (pInfo == null)
        {
            Hiding();
            return;
        }
        useCount = 1;
        mlblInputNum.text = "1";
        
        m_Id = pInfo.ID;

        // The VIP level binding is made before GetShopItemInfo, which reads tempVIPLv to choose
        // the cap.
        OnRoleEnter();
        GetShopItemInfo();
        ShowIcon();
        GetItemPirce();
    }

    private void SetGiftInfo()
    {
        if (pGiftInfo == null)
        {
            Hiding();
            return;
        }

        useCount = 1;
        mlblInputNum.text = "1";
        m_Id = pGiftInfo.strID;
        buyTimes = 0;
        // The gift cap is what remains of the purchase limit. For example, a limit of 5 with 2
        // bought allows 3. buyTimes is zeroed because gift pricing does not use it.
        canBuyMaxCount = pGiftInfo.iLimitNum - pGiftInfo.iBuyNum;
        
        ShowIcon();
        GetItemPirce();
    }

    public void OnRoleEnter()
    {
        if (ObjectManager.mRole != null)
        {
            // VipLevel changes on the role are reported to OnRoleVIVLvChanged; OnSceneExit removes
            // this binding.
            BindPropManager.BindProp(ObjectManager.mRole, "VipLevel", OnRoleVIVLvChanged, true);
        }
    }

    public void OnSceneExit()
    {
        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "VipLevel", OnRoleVIVLvChanged);
        }
    }

    private void OnRoleVIVLvChanged(IGameSceneObj sceneObj)
    {
        int vipLevel = 0;
        sceneObj.QueryPropInt("VipLevel", ref vipLevel);
        tempVIPLv = vipLevel;
    }

    /// <summary>
    /// 通过XML获取最大购买的数值
    /// </summary>
    private void GetShopItemInfo()
    {
        // Scans every shop entry for the one whose ID equals m_Id. If none matches, m_PriceRule,
        // buyTimes and canBuyMaxCount keep their previous values.
        for (int i = 0; i < PaymentManager.Platform.GetShopItemCount; i++)
        {
            ShopItemInfo itemInfo = PaymentManager.Platform.GetShopItemAt(i);
            if (m_Id == itemInfo.ID)
            {
                //2. 保存物品公式配置
                m_PriceRule = itemInfo.Rule;
                //3. 获取物品购买数量
                if (itemRecord.QueryMemByName(itemInfo.ID) != null)
                {
                    buyTimes = itemRecord.QueryMemByName(itemInfo.ID).itemCount;
                }
                else
                {
                    buyTimes = 0;
                }
                //4. 获得VIP权限表设置的最大购买量
                string strCanBuyNumVIPKey = itemInfo.CanBuyNumVipKey;
                int VIPBuyMaxCount = 0;

                // The list comes from the vip_right file parsed in OnConfigLoaded. While it is
                // null, the cap is 0.
                List<VIPRightInfo> lstVIPRightInfo = mVIPRightDataManager.mVIPRightData;
                if (lstVIPRightInfo != null)
                {
                    Int32 nInfoCount = lstVIPRightInfo.Count;

                    for (int nIndex = 0; nIndex < nInfoCount; ++nIndex)
                    {
                        VIPRightInfo stVIPRightInfo = lstVIPRightInfo[nIndex];
                        if (stVIPRightInfo != null)
                        {
                            if (stVIPRightInfo.ID == strCanBuyNumVIPKey)
                            {
                                // ValueArray holds one allowance per VIP level, separated by
                                // commas. Example with "5,10,20,30" (nIndexMax 3) and buyTimes 0:
                                // level 0 gives 5, level 1 gives 10, level 2 gives 20. Level 3
                                // gives 30 through the else branch, and level 7 also gives 30.
                                string[] strarr = stVIPRightInfo.ValueArray.Split(',');
                                Int32 nLen = strarr.Length;
                                Int32 nIndexMax = nLen - 1;
                                // VIP等级 大于 0
                                if (tempVIPLv > 0)
                                {
                                    // VIP等级 在 配置权限长度 之内
                                    if (nIndexMax - 1 >= tempVIPLv)
                                    {
                                        VIPBuyMaxCount = UtilTools.IntParse(strarr[tempVIPLv], 0) - buyTimes;
                                    }
                                    // VIP等级 超出 配置权限长度
                                    else
                                    {
                                        VIPBuyMaxCount = UtilTools.IntParse(strarr[nIndexMax], 0) - buyTimes;
                                    }
                                    // Units already bought are subtracted, so the cap can reach 0
                                    // or go below it.
                                    canBuyMaxCount = VIPBuyMaxCount;
                                }
                                // VIP等级 小于等于 0
                                else
                                {
                                    canBuyMaxCount = UtilTools.IntParse(strarr[0], 0) - buyTimes;
                                }
                            }
                        }
                    }
                }
                else
                {
                    canBuyMaxCount = 0;
                }
            }
        }

    }
    public override void OnHide()
    {
        // Only the shop entry is dropped here. Counts, cap and gift data stay as they were.
        pInfo = null;
        base.OnHide();
    }
    public override void OnClick(GameObject sender, object param)
    {
        long mMoney = 0;//元宝
        //储存元宝数
        mMoney = Instance.Get<MoneyData>().MIngot;
        if (sender == mbtnCancel.gameObject)
        {

            GUIManager.DestroyView<MulityShopUsePanel>();

        }
        else if (sender == mbtnSure.gameObject)
        {
            // When ingots are short, a prompt is shown and this panel stays open. The prompt's
            // confirm callback, ConfirmQuit, opens the shop panel.
            if (moneyCost > mMoney)
            {
                //元宝不足跳到充值界面
                string innerText = string.Empty;
                innerText = TextManager.GetUIString("UIpay000022");

                PromptType ptData = PoolManager.PopObject<PromptType>((int)POOLTYPE.POOL_PROMPT_VALUE);
                ptData.layer = GUIZORDER.LAYER2;
                ptData.title = TextManager.GetUIString("UI50022");
                ptData.content = innerText;
                ptData.style = PromptType.Style.CANCEL;
                ptData.callback_ok = ConfirmQuit;
                // Any existing SystemPrompt is destroyed first so that this prompt replaces it.
                if (GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.DestroyView<SystemPrompt>();
                }
                GUIManager.ShowView<SystemPrompt>(ptData);

                return;
            }
            else if (useCount > 0)
            {
                // Gifts and shop items are sent on the same message and told apart by the pay way.
                if (bGiftItem)
                {
                    //礼包
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHOP, (int)Shop.PayWay.GiftItem, m_Id, useCount);
                    moneyCost = 0;
                }
                else
                {
                    //一般道具
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHOP, (int)Shop.PayWay.Ingot, m_Id, useCount);
                    moneyCost = 0;
                }
            }
            // Reached after a send, and also when the count is 0 or less, in which case nothing
            // was sent.
            GUIManager.DestroyView<MulityShopUsePanel>();
        }
        else if (sender == mbtnPlus.gameObject)
        {
            // The buttons reread the count from the label, which the price setters keep in step
            // with useCount. Adding 1 is capped at canBuyMaxCount.
            useCount = int.Parse(mlblInputNum.text);
            useCount += 1;
            if (useCount >= canBuyMaxCount)
            {
                useCount = canBuyMaxCount;
            }
            if (useCount <= canBuyMaxCount)
            {
                GetItemPirce();
            }

        }
        else if (sender == mbtnPlus2.gameObject)
        {
            // Adds 10 under the same cap. For example, a count of 3 with a cap of 8 becomes 8.
            useCount = int.Parse(mlblInputNum.text);
            useCount = useCount + 10;
            if (useCount >= canBuyMaxCount)
            {
                useCount = canBuyMaxCount;
            }
            if (useCount <= canBuyMaxCount)
            {
                GetItemPirce();
            }

        }

        else if (sender == mbtnMinus.gameObject)
        {
            useCount = int.Parse(mlblInputNum.text);
            // Subtracting 1 never takes the count below 1.
            useCount = Math.Max(useCount - 1, 1);
            if (useCount > 0)
            {
                GetItemPirce();
            }
        }
        else if (sender == mbtnMinus2.gameObject)
        {
            useCount = int.Parse(mlblInputNum.text);
            // Subtracts 10 with a floor of 1. For example, a count of 4 becomes 1.
            useCount = useCount - 10;
            if (useCount <= 0)
            {
                useCount = 1;
                mlblInputNum.text = "1";
            }
            if (useCount > 0)
            {
                GetItemPirce();
            }
        }
	}

    private void GetItemPirce()
    {
        if (bGiftItem)
        {
            SetGiftItemPrice();
        }
        else
        {
            SetItemPrice();
        }
    }

    private void SetGiftItemPrice()
    {
        moneyCost = 0;
        if (pGiftInfo != null)
        {
            // Gift cost is a flat price per unit. For example, a price of 20 with a count of 3
            // costs 60.
            moneyCost = pGiftInfo.iPrice * useCount;
        }
        mlblInputNum.text = useCount.ToString();  // 输入框值
        mblMoneyCost.text = moneyCost.ToString();       // 输入框值
    }

    private void SetItemPrice()
    {
        // Each unit is priced from the m_PriceRule tiers, one tier further per unit, and the last
        // tier repeats once the list runs out. With "10,20,40": no record and a count of 4 costs
        // 10+20+40+40=110. buyTimes 1 with a count of 3 starts at index 1 and costs 20+40+40=100.
        // buyTimes 3 or more prices every unit at 40. The buyTimes offset applies only when
        // ShopItemRecord has an entry for m_Id.
        Int32 nMaxIndex = useCount;
        string[] strArr = m_PriceRule.Split(',');
        Int32 nLen = strArr.Length;
        moneyCost = 0;
        for (int i = 0; i < nMaxIndex; i++)
        {
            // Fix Parameter int.Parse is null
            if (nLen > 0)
            {
                if (itemRecord.QueryMemByName(m_Id) != null)
                {
                    if (buyTimes > 0)
                    {
                        if (buyTimes < nLen)
                        {
                            int nPrice = buyTimes + i;
                            if (nPrice >= nLen - 1)
                            {
                                nPrice = nLen - 1;
                            }
                            moneyCost += UtilTools.IntParse(strArr[nPrice], 0);
                        }
                        else
                        {
                            int nPrice = nLen - 1;
                            moneyCost += UtilTools.IntParse(strArr[nPrice], 0);
                        }
                    }
                    else
                    {
                        if (i < nLen)
                        {
                            moneyCost += UtilTools.IntParse(strArr[i], 0);
                        }
                        else
                        {
                            int nPrice = nLen - 1;
                            moneyCost += UtilTools.IntParse(strArr[nPrice], 0);
                        }
                    }
                }
                else
                {
                    if (i < nLen)
                    {
                        moneyCost += UtilTools.IntParse(strArr[i], 0);
                    }
                    else
                    {
                        int nPrice = nLen - 1;
                        moneyCost += UtilTools.IntParse(strArr[nPrice], 0);
                    }
                }
            }
        }

        // Writing the count back to the label lets the plus and minus buttons read it again on the
        // next click.
        mlblInputNum.text = useCount.ToString();
        mblMoneyCost.text = moneyCost.ToString();
    }

    public override void OnDestroy()
    {
        // Removes the input listener added in OnStart.
        EventDelegate.Remove(mInput.onChange, OnAddInputChange);
        mbtnSure = null;
        mbtnCancel = null;
        mtItemIcon = null;
        mspItemQuality = null;
        pInfo = null;
        pGiftInfo = null;
        mInput = null;
        mlblInputNum = null;
        mbtnPlus = null;
        mbtnMinus = null;
        shopItemRecord = null;
        mbtnPlus2 = null;
        mbtnMinus2 = null;
        tempVIPLv = -1;
        useCount = 0;
        base.OnDestroy();
    }

    /// <summary>
    /// Fetches the ShopItemRecord instance on first use and keeps it until OnDestroy clears the
    /// field.
    /// </summary>
    ShopItemRecord itemRecord
    {
        get
        {
            if (shopItemRecord == null)
            {
                shopItemRecord = Instance.Get<ShopItemRecord>();
            }
            return shopItemRecord;
        }
    }


    /// <summary>
    /// 设置道具icon
    /// </summary>
    void ShowIcon()
    {
        // The icon loads asynchronously. The callback puts a Texture on mainTexture and any other
        // asset on material, clears the material when nothing loaded, and then unloads the
        // callback arguments.
        ResourceManager.LoadAsset(GetIconPath(), args =>
        {
            if (args[0] != null)
            {
                if (args[0] is Texture)
                {
                    mtItemIcon.mainTexture = args[0] as Texture;
                }
                else
                {
                    mtItemIcon.material = args[0] as Material;
                }
            }
            else
            {
                mtItemIcon.material = null;
            }
            ResourceManager.UnloadAsset(args);
            return;
        }, null);
        // The quality sprite name is built from "quality" and the grade number returned by
        // GetQuality.
        mspItemQuality.spriteName = UtilTools.StringBuilder("quality", GetQuality().ToString());
    }

    /// <summary>
    /// 获取道具品质
    /// </summary>
    /// <returns></returns>
    private int GetQuality()
    {
        if (bGiftItem)
        {
            if (pGiftInfo != null)
            {
                return pGiftInfo.iGrade;
            }
        }
        else
        {
            if (pInfo != null)
            {
                return pInfo.quality;
            }
        }
        // Returns 0 when the data for the active branch is null.
        return 0;
    }

    private string GetIconPath()
    {
        string strIconPath = string.Empty;
        if (bGiftItem)
        {
            if (pGiftInfo != null)
            {
                // Gift icon paths get ResourceDefine.IconItemPath in front, while a shop entry's
                // iconPath is used as given.
                strIconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, pGiftInfo.strIconPath);
            }
        }
        else
        {
            if (pInfo != null)
            {
                strIconPath = pInfo.iconPath;
            }
        }
        return strIconPath;
    }

    /// <summary>
    /// 弹出购买元宝确认界面
    /// </summary>
    /// <param name="data"></param>
    void ConfirmQuit(PromptType data)
    {
        // Opens the shop panel only if it is not already shown.
        if (GUIManager.HasView<ShopUIPanel>() == false)
        {
            GUIManager.ShowView<ShopUIPanel>();
        }
    }
}

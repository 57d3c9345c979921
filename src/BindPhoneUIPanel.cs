//绑定手机送东西界面
using System;
using System.Collections.Generic;
using UnityEngine;

public class BindPhoneUIPanel : IView 
{
    private UIButton mbtnClose;
    private UIButton mbtnSure;
    private UIGrid mgridReward;
    private List<object> mFirstChargeList = new List<object>();
    /// <summary>
    /// Config path requested in OnCreate; OnConfigLoaded parses it into the static
    /// PhoneShareDataManager.mPhoneShareData, which GetWeChatInfo reads on each show.
    /// </summary>
    private string strShareAward = ResourceDefine.XMLPath + "phone_reward";
    public BindPhoneUIPanel()
        : base("BindPhoneUIPanel")
    {
        isPop = true;
        isShowBlackBg = true;
    }

    public override void OnCreate(object arge)
    {
        SetConfig(strShareAward);
    }

    /// <summary>
    /// Takes the asset from slot 1 of the store before calling Collect; if no TextAsset is there,
    /// nothing is parsed and GetWeChatInfo later logs and returns without rows.
    /// </summary>
    public override void OnConfigLoaded(VarStore store)
    {
        var config = store[1] as TextAsset;
        store.Collect();
        if (config != null)
        {
            PhoneShareDataManager.ParsePhoneShareData(config.bytes);
        }
    }

    public override void OnStart()
    {
        mbtnClose = GetChild<UIButton>("closeBtn");
        mbtnSure = GetChild<UIButton>("BuyBtn");
        mgridReward = GetChild<UIGrid>("RewardView/Grid");//V2.2-绑定手机获取奖励

        mgridReward.BindCustomCallBack(OnGridRewardChange);
        mgridReward.fnonClickSubItem = ClickGrowUpSubItem;
        mgridReward.StartCustom();
    }
    
    public override void OnShow()
    {
        base.OnShow();
        GetWeChatInfo();
    }

    /// <summary>
    ///  V2.2-绑定手机增加领取奖励，只添加一个物品Icon
    /// </summary>
    private void ClickGrowUpSubItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }        
    }

    public  void OnGridRewardChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        // data and fristData are the same object; the GameSlot child shows the item icon and
        // mScripts[0] shows the item name.
        FristRechageItem data = item.oData as FristRechageItem;
        //头顶图标
        Transform iconTransform = item.transform.FindChild("GameSlot");
        if (iconTransform != null)
        {
            ItemObjectShow.SingleItemShow(data, iconTransform, 0);
        }

        FristRechageItem fristData = item.oData as FristRechageItem;
        //Name
        var label = item.mScripts[0] as UILabel;
        label.text = TextManager.GetNameString(fristData.Id);
    }

    /// <summary>
    /// Builds the reward rows from the Award string of the last non-null entry in mPhoneShareData,
    /// because the loop overwrites strAward on each pass.
    /// </summary>
    private void GetWeChatInfo()
    {
        if (PhoneShareDataManager.mPhoneShareData.Count < 1)
        {
            LogSystem.Log("------------------GetWeChatInfo     weichat.xml is not load");
            return;
        }
        string strAward = string.Empty;
        mFirstChargeList.Clear();

        foreach (PhoneShareDate cfg in PhoneShareDataManager.mPhoneShareData.Values)
        {
            if (cfg == null)
            {
                continue;
            }
            strAward = cfg.Award;
        }

        // Splitting on both commas and colons flattens id:amount pairs into one array, so
        // "A:3,Equip_B:2" gives A, 3, Equip_B, 2 and two items; an odd trailing token is dropped
        // by the integer division.
        string[] addItem = strAward.Split(',', ':');
        for (int i = 0; i < addItem.Length / 2; i++)
        {
            FristRechageItem config = new FristRechageItem();
            config.Id = addItem[i * 2];
            ItemInfo item = UtilsProp.GetItemInfo(config.Id);
            if (item != null)
            {
                config.itemId = config.Id;
                // For ids containing Equip the number becomes the quality; otherwise it is the
                // stack count and the quality comes from the item's colour level, with -1 passed
                // to IntParse as its default.
                if (config.Id.Contains("Equip"))
                {
                    config.quality = UtilTools.IntParse(addItem[i * 2 + 1], -1);
                }
                else
                {
                    config.stackNumber = UtilTools.IntParse(addItem[i * 2 + 1], -1);
                    config.quality = item.iColorLevel;
                }
                config.iconPath = UtilsProp.GetItemIconPath(item);
            }
            // Items whose info lookup fails are still added, with only Id set.
            mFirstChargeList.Add(config);
        }

        // The grid is cleared and refilled only when at least one pair was parsed, so an empty
        // award string leaves the earlier rows in place.
        if (mFirstChargeList.Count > 0)
        {
            mgridReward.ClearCustomGrid();
            mgridReward.AddCustomDataList(mFirstChargeList);
        }
    }

    private void ClickGrowUpSubItem(UIGridItem item, GameObject subItem)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
       
    }

    /// <summary>
    /// The close button and the confirm button both only destroy the view.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnClose.gameObject)
        {
            GUIManager.DestroyView<BindPhoneUIPanel>();
        }
        else if (sender == mbtnSure.gameObject)
        {
            GUIManager.DestroyView<BindPhoneUIPanel>();
        }
    }

    public override void OnDestroy()
    {
        mbtnClose = null;
        mbtnSure = null;
        mgridReward = null;
        if (mFirstChargeList != null)
        {
            mFirstChargeList.Clear();
        }
    }
}

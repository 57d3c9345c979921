/*
 * Shows a popup with a caption naming a player and a pet, a grid of reward items, and an OK button
 * that asks the server to claim those rewards for that pet's uid. OnStart fetches the widgets and
 * binds the grid's per-item drawing callback, so it must run before ReceiveServerMsgCallBack. That
 * callback then sets the caption, stores the uid, parses the reward string into claimAwardDataList
 * and rebuilds the grid from it. OK first checks the role's daily counter against the help limit
 * and may defer the request to a confirmation prompt. OK and close both destroy the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HelpOtherClaimAwardPanel : IView
{
    private const string NAME = "HelpOtherClaimAwardPanel";

    private UIButton closeBtn;
    private UIButton OkBtn;
    private UIGrid mAwardUIGrid;
    private UILabel mLabText;
    /// <summary>
    /// Parsed rewards. New entries are appended to what is already here, so the list grows with
    /// each ReceiveServerMsgCallBack call until OnDestroy clears it.
    /// </summary>
    private List<PackItemInfo> claimAwardDataList = new List<PackItemInfo>();
    /// <summary>
    /// Uid sent with the claim request. It is empty until the server callback sets it, and OK does
    /// nothing while it is empty.
    /// </summary>
    private string mstrPetUid = string.Empty;

    public HelpOtherClaimAwardPanel()
        : base(NAME)
    {
        bBlur = true;
        isPop = true;
        isSound = false;
        isHideMainView = true;
        bEarlyZ = true;

        bAdaptUIZ = true;
    }

    public override void OnStart()
    {
        closeBtn = GetChild<UIButton>("Bg/CloseBtn");
        OkBtn = GetChild<UIButton>("Controller/OKBtn");
        mLabText = GetChild<UILabel>("Controller/LabelText");

        mAwardUIGrid = GetChild<UIGrid>("Controller/ClaimAwardsPanel/Grid");
        if(mAwardUIGrid != null)
        {
            mAwardUIGrid.enabled = true;
            // The callback is bound before StartCustom so that every item the grid builds is drawn
            // by OnUpdateClaimAwardUIGridItemData.
            mAwardUIGrid.BindCustomCallBack(OnUpdateClaimAwardUIGridItemData);
            mAwardUIGrid.StartCustom();
        }
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    //-------------------------------------------
    //物品tip界面
    //-----------------------------------------
    void OnUpdateClaimAwardUIGridItemData(UIGridItem item)
    {
        // oData is expected to be the PackItemInfo passed to AddCustomData. Items lacking scripts
        // or data are left undrawn.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        UITexture ClaimIcon = GetChild<UITexture>("icon", item.gameObject);
        UISprite Quality = GetChild<UISprite>("Quality", item.gameObject);
        UILabel stackNumber = GetChild<UILabel>("stackNumber", item.gameObject);
        PackItemInfo itemInfo = item.oData as PackItemInfo;

        if (ClaimIcon != null)
        {
            string iconPath = UtilsProp.GetItemIconPath(itemInfo.itemId);
            if (iconPath != null)
            {
                UtilTools.SetMainTexture(ClaimIcon, iconPath);
            }
        }
        if (Quality != null)
        {
            ItemInfo itemData = UtilsProp.GetItemInfo(itemInfo.itemId, 0);
            if (itemData != null)
            {
                // The frame sprite name joins the "quality" prefix with the item's colour level
                // from the item table.
                Quality.spriteName = UtilTools.StringBuilder("quality", itemData.iColorLevel);
            }
        }
        //节点显示，个数多于1才会显示
        if (stackNumber != null)
        {
            int stackNum = itemInfo.stackNumber;
            if (stackNum > 1)
            {
                stackNumber.gameObject.SetActive(true);
                stackNumber.text = stackNum.ToString();
            }
            else
            {
                stackNumber.gameObject.SetActive(false);
            }
        }
        // Assigning onClick instead of adding to it means a reused grid item keeps a single click
        // handler.
        UIEventListener.Get(item.gameObject).onClick = OnShowClaimAwardInfo;
    }

    //显示奖励tip
    void OnShowClaimAwardInfo(GameObject go)
    {
        // The clicked object may be a child widget such as the icon, so the owning UIGridItem is
        // searched for upward.
        UIGridItem item = NGUITools.FindInParents<UIGridItem>(go);
        if (item == null)
        {
            return;
        }
        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(packItemInfo);
        }
    }

    //接收服务器数据
    public void ReceiveServerMsgCallBack(string petUid, string playerName, string petName, string awardData)
    {
        // mLabText comes from OnStart. The format string takes the player name as {0} and the pet
        // name as {1}.
        mLabText.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_3_1"), playerName, petName);
        mstrPetUid = petUid;
        GetClaimAwardData(awardData);
        OnUpdateClaimAwardUIGrid();
    }

    void GetClaimAwardData(string awardData)
    {
        // Entries are id:count pairs separated by commas. For example, "1001:2,1002:5" splits into
        // four parts, which gives two items. A trailing odd part is ignored by the Length / 2
        // bound.
        string[] strTemp = awardData.Split(new char[] { ':', ',' });
        for (int i = 0; i < strTemp.Length / 2; i++)
        {
            PackItemInfo packItemInfo = new PackItemInfo();
            string itequipemId = strTemp[i * 2];
            int itemCount = UtilTools.IntParse(strTemp[i * 2 + 1]);
            packItemInfo = Instance.Get<ShowTip>().GetItemInfo(itequipemId, itemCount);
            // Items whose looked-up info has no icon path are dropped. A count of 0 is not
            // filtered out here.
            if (string.IsNullOrEmpty(packItemInfo.iconPath))
                continue;
            claimAwardDataList.Add(packItemInfo);
        }
    }

    //更新奖励列表
    void OnUpdateClaimAwardUIGrid()
    {
        // The grid is cleared and then refilled from the whole list. With an empty list it stays
        // cleared and UpdateCustomView is not called.
        mAwardUIGrid.ClearCustomGrid();
        if (claimAwardDataList.Count > 0)
        {
            int iSize = claimAwardDataList.Count;
            for (int i = 0; i < iSize; i++)
            {
                mAwardUIGrid.AddCustomData(claimAwardDataList[i]);
            }
            mAwardUIGrid.UpdateCustomView();
        }
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == closeBtn.gameObject)
        {
           OnClickCloseBtn();
        }
        else if (sender == OkBtn.gameObject)
        {
            OnClickOKBtn();
        }
    }

    void OnClickCloseBtn()
    {
        GUIManager.DestroyView<HelpOtherClaimAwardPanel>();
    }

    void OnClickOKBtn()
    {
        if(string.IsNullOrEmpty(mstrPetUid))
        {
            return;
        }
        if (ObjectManager.mRole != null)
        {
            int todayCantHelpCount = 0;
            // The counter starts at 0 in case the query leaves it unchanged.
            ObjectManager.mRole.mDataObject.QueryPropInt("TodayDeputyPetClaim", ref todayCantHelpCount);
            if (todayCantHelpCount >= PetTreasureManager.GetHelpLimit())
            {
                // At or over the limit, nothing is sent here and the panel stays open. The
                // prompt's callback, ConfirmClaim, sends the same request.
                SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UIPExplore033"), PromptType.Style.CANCEL,
                    ConfirmClaim, null, null, null);
                return;
            }
        }
        // This is also reached when no role object exists, in which case the limit check is
        // skipped.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, new object[] { 5, mstrPetUid });//向服务器发送：自动领取奖励
        GUIManager.DestroyView<HelpOtherClaimAwardPanel>();//销毁本界面
    }

    void ConfirmClaim(PromptType data)
    {
        // This is the same request as the direct OK path, sent once the limit prompt calls back.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, new object[] { 5, mstrPetUid });//向服务器发送：自动领取奖励
        OnClickCloseBtn();//销毁本界面
    }

        

    /// <summary>
    /// 界面隐藏
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
    }
    /// <summary>
    /// 界面销毁
    /// </summary>
    public override void OnDestroy()
    {
        // References are dropped and the list is cleared before base.OnDestroy, so a later call
        // that touches these fields would hit null.
        closeBtn = null;
        OkBtn = null;
        mLabText = null;
        mAwardUIGrid = null;
        mstrPetUid = null;
        if (claimAwardDataList != null)
        {
            claimAwardDataList.Clear();
        }
        base.OnDestroy();
    }
}

/*
 * Pop-up that lists up to four reward items for the SecretItem passed to OnShow, with a claim
 * button whose label and enabled state follow that item's star count. Each slot stores a
 * TipContent on its UIGridItem, and OnShowTip reads it on click to open the item tip. The claim
 * button sends SECRET_SCENE_GET_AWARD for the currently selected SecretItem. SecretEnterPanel's
 * OnGetFirstAwardSuccess handles the reply.
 */
using UnityEngine;
using System.Collections.Generic;
public class SecretFirstStarPanel : IView
{
    private UIButton mBtnStart;
    private UIButton mclosedBtn;

    private GameObject mbox;
    /// <summary>
    /// There are four fixed slots; items after the fourth are not shown because the loop breaks.
    /// </summary>
    private GameObject[] equips = new GameObject[4];

    public SecretFirstStarPanel() : base("SecretFirstStarPanel")
    {
        this.isPop = true;
        this.uiFlag = 3;
        this.isShowBlackBg = true;
    }
    public override void OnStart()
    {
        this.mBtnStart = this.GetChild<UIButton>("Controll/BtnStart");
        this.mclosedBtn = this.GetChild<UIButton>("Controll/closedBtn");
        this.mbox = this.GetChild("Controll/boxs");

        equips[0] = this.GetChild("Controll/boxs/equipItem0");
        UIEventListener.Get(equips[0].gameObject).onClick = OnShowTip;
        equips[1] = this.GetChild("Controll/boxs/equipItem1");
        UIEventListener.Get(equips[1].gameObject).onClick = OnShowTip;
        equips[2] = this.GetChild("Controll/boxs/equipItem2");
        UIEventListener.Get(equips[2].gameObject).onClick = OnShowTip;
        equips[3] = this.GetChild("Controll/boxs/equipItem3");
        UIEventListener.Get(equips[3].gameObject).onClick = OnShowTip;
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        SecretItem data = arge as SecretItem;
        if (data == null)
            return;
        UILabel label = GetChild<UILabel>("Label", mBtnStart.gameObject);
        // Star mapping: only exactly 3 enables the button, while below 3 and above 3 disable it.
        // Values up to 3 use the UI110003 label and values above 3 use UI110004.
        if (data.SecretSceneStar < 3)
        {
            label.text = TextManager.GetUIString("UI110003");
            mBtnStart.isEnabled = false;
        }
        if (data.SecretSceneStar == 3)
        {
            label.text = TextManager.GetUIString("UI110003");
            mBtnStart.isEnabled = true;
        }
        else if (data.SecretSceneStar > 3)
        {
            label.text = TextManager.GetUIString("UI110004");
            mBtnStart.isEnabled = false;
        }

        // The scene's items string is parsed into item id to count pairs; the dictionary's
        // enumeration order decides which slot each item gets.
        Dictionary<string, int> item_ = UtilTools.FormatKeyNumber(data.data.items);
        
        GameObject itemObj;
        // All slots are hidden first, so slots left from an earlier show with more items do not
        // stay visible.
        for (int i = 0; i < equips.Length; i++)
        {
            itemObj = equips[i].gameObject;
            itemObj.SetActive(false);
        }
        int index = 0;
        foreach (KeyValuePair<string, int> item in item_)
        {
            if (equips.Length > index)
            {

                itemObj = equips[index].gameObject;
                if (itemObj != null)
                {
                    itemObj.SetActive(true);
                    ItemInfo info = UtilsProp.GetItemInfo(item.Key, 0);
                    // The TipContent is kept on the slot's UIGridItem so OnShowTip can find the id
                    // and count on click.
                    TipContent tList = new TipContent(info.strID, item.Value);
                    PackItemInfo packInfo = Instance.Get<ShowTip>().GetItemInfo(info.strID, item.Value);
                    UIGridItem itemgrid = itemObj.GetComponent<UIGridItem>();
                        itemgrid.oData = tList;
                    ItemObjectShow.SingleItemShow(packInfo, itemObj.transform, 0, null);
                }
            }
            else
            {
                break;
            }
            index++;
        }

        Vector3 temp = Vector3.zero;
        // The box shifts left 55 units for each item beyond the first, e.g. 3 items give x = -110
        // and 0 or 1 items give 0; y is kept.
        temp.x =  -55 * Mathf.Max(0, item_.Count - 1);
        temp.y = mbox.transform.localPosition.y;
        mbox.transform.localPosition = temp;


    }

    public override void OnHide()
    {
        base.OnHide();

    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mclosedBtn.gameObject == sender)
        {
            Hiding();
        }
        else if (mBtnStart.gameObject == sender)
        {
            OnGetFirstAward(sender);
        }
    }

    protected void OnGetFirstAward(GameObject go)
    {
        SecretItem data = SecretItem.GetSelectedItem();
        // The scene id comes from SecretItem.GetSelectedItem, not from the item passed to OnShow.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_GET_AWARD, data.data.sceneId);
    }

    protected virtual void OnShowTip(GameObject go)
    {
        if (go != null)
        {
            UIGridItem item = go.GetComponent<UIGridItem>();
            if (item != null)
            {
                TipContent data = item.oData as TipContent;
                Instance.Get<ShowTip>().ShowItemTip(data.ItemId, data.value);
            }
        }
    }

    public override void OnDestroy()
    {
        mBtnStart = null;
        mclosedBtn = null;
        mbox = null;
        for (int i = 0; i < equips.Length; i++)
        {
            equips[i] = null;
        }
        base.OnDestroy();
    }
}

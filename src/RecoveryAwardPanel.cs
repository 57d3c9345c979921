/*
 * Shows the rewards for recovering a pet. OnStart binds the labels and up to four item slots, and
 * hides the slots. ReceiveServerMsgCallBack later fills the text and shows one slot for each
 * parsed reward that has an icon. That callback writes through the fields OnStart set, so it must
 * run after OnStart. Clicking a shown slot opens that item's tip, either button destroys the
 * panel, and OnDestroy drops every widget reference and empties the reward list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 回收宠物得到的奖励页面
/// </summary>
public class RecoveryAwardPanel : IView
{

    #region Fields & Method

    UIButton closeBtn;									//关闭按钮
    UIButton OkBtn;										//确定按钮
    UILabel contentUp;									//回收的最上面的一条提示文字
    /// <summary>
    /// Index 0 holds the bonus line chosen from the pet uid, and index 1 holds the bonus line
    /// chosen from militaryPower.
    /// </summary>
    UILabel[] contentMid = new UILabel[2];				//回收的中间两条提示文字
    Transform[] itemTrans = new Transform[4];           //物品的transform位置
    /// <summary>
    /// Rewards in slot order: entry j is drawn in itemTrans[j] and is looked up again by index when
    /// that slot is clicked.
    /// </summary>
    List<PackItemInfo> itemInfos = new List<PackItemInfo>();//物品的信息

    //构造方法
    public RecoveryAwardPanel()
        : base("RecoveryAwardPanel")
    {
        isPop = true;
        isSound = false;
        isHideMainView = true;
        bEarlyZ = true;
    }

    //启动函数
    public override void OnStart()
    {
        closeBtn = GetChild<UIButton>("Bg/CloseBtn");
        OkBtn = GetChild<UIButton>("OKBtn");
        contentUp = GetChild<UILabel>("Content_Up");
        contentMid[0] = GetChild<UILabel>("Content_Mid_1");
        contentMid[1] = GetChild<UILabel>("Content_Mid_2");
        // A missing slot leaves its itemTrans entry null, and every later use of itemTrans checks
        // for null, so the panel still works with fewer than four slots.
        GameObject slot1 = GetChild("DataSlot/Slot1");
        if (slot1 != null)
        {
            slot1.gameObject.SetActive(false);
            itemTrans[0] = slot1.transform;
        }
        GameObject slot2 = GetChild("DataSlot/Slot2");
        if (slot2 != null)
        {
            slot2.gameObject.SetActive(false);
            itemTrans[1] = slot2.transform;
        }
        GameObject slot3 = GetChild("DataSlot/Slot3");
        if (slot3 != null)
        {
            slot3.gameObject.SetActive(false);
            itemTrans[2] = slot3.transform;
        }
        GameObject slot4 = GetChild("DataSlot/Slot4");
        if (slot4 != null)
        {
            slot4.gameObject.SetActive(false);
            itemTrans[3] = slot4.transform;
        }
    }

    //显示
    public override void OnShow(object args)
    {
        base.OnShow();
    }

    //接收服务器发送下来的消息
    public void ReceiveServerMsgCallBack(string strPetUid, long grubTreasureTime, int militaryPower, string itemInfoBaseAward)
    {
        //计算小时和分钟
        int hour = Convert.ToInt16(grubTreasureTime % (24 * 3600) / 3600);
        // Whole days are dropped before splitting: 5400 seconds gives hour 1 and minute 30, while
        // 90000 seconds gives hour 1 and minute 0.
        int minute = Convert.ToInt16(grubTreasureTime % (24 * 3600) % 3600 / 60);
        //根据伙伴时间设置文本内容
        if (hour < 1 && minute != 0)
        {
            // Under an hour only minutes are shown. When hour and minute are both 0, none of the
            // three branches runs and contentUp keeps the text it already had.
            contentUp.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_11"), minute);
        }
        else if (hour >= 1 && minute == 0)
        {
            contentUp.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_3"), hour);
        }
        else if (hour >= 1 && minute != 0)
        {
            contentUp.text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_2"), hour, minute);
        }
        //根据加成字段类型是否是神兽设置文本内容
        if (strPetUid.Equals("pet101018"))
        {
            // Only the uid equal to this one literal gets 10 in the first bonus line; every other
            // pet gets 0.
            contentMid[0].text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_5"), 10);
        }
        else
        {
            contentMid[0].text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_5"), 0);
        }
        //根据英雄积分设置文本内容
        if (militaryPower >= 20000 && militaryPower < 50000)
        {
            // militaryPower picks the second bonus: below 20000 gives 0, 20000 to 49999 gives 10,
            // and 50000 or more gives 20.
            contentMid[1].text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_6"), 10);
        }
        else if (militaryPower >= 50000)
        {
            contentMid[1].text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_6"), 20);
        }
        else
            contentMid[1].text = string.Format(TextManager.GetUIString("ui_PetTreasureHunt_2_6"), 0);

        // Splitting on both ':' and ',' flattens the pairs into one array: "a:3,b:1" becomes [a,
        // 3, b, 1], which is read two at a time below. An odd trailing element is ignored by the
        // integer division.
        string[] baseAward = itemInfoBaseAward.Split(':', ',');
        for (int i = 0; i < baseAward.Length / 2; i ++)
        {
            PackItemInfo iteminfo = new PackItemInfo();
            string stritemId = baseAward[i * 2];
            int iStackNum = UtilTools.IntParse(baseAward[i * 2 + 1]);
            // ShowTip resolves the id and count into item info. Entries whose icon path is null or
            // empty are not kept, so the later rewards move up to fill the slots.
            iteminfo = Instance.Get<ShowTip>().GetItemInfo(stritemId, iStackNum);
            //如果图片为空则移除掉
            if (!string.IsNullOrEmpty(iteminfo.iconPath))
            {
                itemInfos.Add(iteminfo);
            }           
        }
        //设置icon，至多4个icon
        for (int icount = itemTrans.Length, j = 0; j < icount; ++j)
        {
            //物品存在则显示
            if(j < itemInfos.Count){
                if (itemTrans[j] != null)
                {
                    itemTrans[j].gameObject.SetActive(true);
                    //设置物品显示
                    ItemObjectShow.SingleItemShow(itemInfos[j], itemTrans[j], 0, null);

                    if (itemTrans[j] != null)
                    {
                        UIEventListener.Get(itemTrans[j].gameObject).onClick = OnShowItemTip;
                    }
                }
            }else{
                if (itemTrans[j] != null)
                {
                    // Slots past the reward count are hidden. With more than four rewards, the
                    // extras stay in itemInfos but have no slot.
                    itemTrans[j].gameObject.SetActive(false);
                }
            }

        }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="go"> 物品的object </param>
    public void OnShowItemTip(GameObject go)
    {
        //查找被点击的物品并显示提示
        for (int icount = itemTrans.Length, j = 0; j < icount; ++j)
        {
            // The j < itemInfos.Count check keeps a click on an empty slot from indexing past the
            // reward list.
            if (itemTrans[j] != null && itemTrans[j].gameObject == go && j < itemInfos.Count)
            {
                Instance.Get<ShowTip>().ShowItemTip(itemInfos[j]);
            }
        }
    }

    //点击事件的回调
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

    //点击关闭按钮
    private void OnClickCloseBtn()
    {
        GUIManager.DestroyView<RecoveryAwardPanel>();
    }
    //点击确定按钮
    private void OnClickOKBtn()
    {
        GUIManager.DestroyView<RecoveryAwardPanel>();
    }

    //隐藏
    public override void OnHide()
    {
        base.OnHide();
    }

    //销毁
    public override void OnDestroy()
    {
        // Widget references and slot entries are cleared and the reward list is emptied before
        // base.OnDestroy runs.
        closeBtn = null;
        OkBtn = null;
        contentUp = null;
        if (contentMid.Length > 0)
        {
            for (int i = contentMid.Length, j = 0; j < i; j++)
                contentMid[j] = null;
        }
        if (itemTrans.Length > 0)
        {
            for (int i = itemTrans.Length, j = 0; j < i; j++)
                itemTrans[j] = null;
        }
        if (itemInfos != null)
            itemInfos.Clear();
		base.OnDestroy();
    }
    #endregion
}

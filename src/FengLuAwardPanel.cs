/*
 * Shows the daily salary reward panel. OnShow(object) parses an item-list string into grid
 * entries, and the claim button follows the role's PublicOfficeEveryDayAward property. OnStart
 * binds the grid callbacks and a property watcher that calls SetSalary; OnHide unbinds the
 * watcher. Pressing the claim button sends the award request and sets isClick, so when the
 * property later reports the reward as taken, the panel closes itself. Clicking a reward item
 * opens its details through AwardPanel.ClickItem.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvaLor;
using ZenvaLor.Interface;

/// <summary>
/// 封禄界面
/// </summary>
class FengLuAwardPanel : IView
{
    #region 数据类型
    /// <summary>
    /// UI的数据项
    /// </summary>
    class FengLuItem
    {
        public string itemId = null;
        public int stackNums = 0;
    }
    #endregion

    private UIGrid m_Reward_Grid = null;
    ///// <summary>
    ///// 封禄预览--关闭
    ///// </summary>
    private UIButton mclose = null;
    /// <summary>
    /// 封禄领取 title
    /// </summary>
    private UIButton msure = null;
    private UILabel msureLabel = null;
    /// <summary>
    /// Set when the claim request is sent. It lets SetSalary tell a fresh claim apart from a panel
    /// that was opened after the reward had already been taken.
    /// </summary>
    private bool isClick;


    #region 界面
    public FengLuAwardPanel() : base("FengLuAwardPanel")
    {
        isHideMainView = true; ;
        isDefault = true;
    }

    public override void OnStart()
    {
        mclose = GetChild<UIButton>("close");
        msure = GetChild<UIButton>("sure");
        msureLabel = GetChild<UILabel>("sure/Label");
        m_Reward_Grid = GetChild<UIGrid>("RoleView/Grid");
        m_Reward_Grid.BindCustomCallBack(OnUpdateDataRow);
        m_Reward_Grid.SelectItem = ClickSubItem;
        m_Reward_Grid.StartCustom();
        if (ObjectManager.mRole != null)
        {

            // SetSalary does not use the scene object it receives; it re-reads the property from
            // ObjectManager.mRole.
            BindPropManager.BindProp(ObjectManager.mRole, "PublicOfficeEveryDayAward", SetSalary, true);          
        }
    }
    private void SetSalary(IGameSceneObj sceneObj)
    {
        // -1 remains if the query writes no value. Only 0 and 1 change the button; any other value
        // leaves it as it was.
        int isReceive = -1;
        ObjectManager.mRole.mDataObject.QueryPropInt("PublicOfficeEveryDayAward", ref isReceive);
        if (isReceive == 0)
        {
            msure.isEnabled = true;
            msureLabel.text = TextManager.GetUIString("UI15020");
        }
        else if (isReceive == 1)//已领取
        {
            msure.isEnabled = false;
            UISprite mUISPrite = msure.gameObject.GetComponent<UISprite>();
            if (mUISPrite != null)
            {
                mUISPrite.color = ColorDefine.Grey;
            }
            msureLabel.text = TextManager.GetUIString("UI20504");
            // The panel closes only when the change to 1 follows this panel's own claim click.
            // Opening a panel whose reward is already claimed just shows the greyed button.
            if (isClick == true)//领取之后为关闭
            {
                GUIManager.DestroyView<FengLuAwardPanel>();
            }
        }
    }
    /// <summary>
    /// custom list 回调函数
    /// </summary>
    /// <param name="item"></param>
    public void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null)
            return;

        FengLuItem rankItem = item.oData as FengLuItem;

        if (rankItem != null)
        {
            PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(rankItem.itemId, rankItem.stackNums);
            ItemObjectShow.SingleItemShow(itemInfo, item.transform, 0);
        }
    }
    private void ClickSubItem(int iSelect, bool active, bool select)
    {
        // Only an event that both activates and selects an item opens its details; inactive or
        // deselect events are ignored.
        if (!active)
            return;

        if (!select)
            return;

        if (m_Reward_Grid == null)
            return;

        FengLuItem info = m_Reward_Grid.GetSelected() as FengLuItem;

        if (info == null)
            return;

        PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(info.itemId, info.stackNums);

        AwardPanel.ClickItem(itemInfo);
    }
    public override void OnShow()
    {
        base.OnShow(); 
    }
    public override void OnShow(object arge)
    {
        // A null argument returns before base.OnShow(arge) runs.
        if (arge == null)
            return;
        base.OnShow(arge);
        

        string stateStr = arge as string;
        System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();

        if (string.IsNullOrEmpty(stateStr))
            return;

        // Expects "id:count,id:count". For example, "A:2,B:5" yields two items with stack counts 2
        // and 5.
        string[] rankSplit = UtilTools.Split(stateStr,',');

        for (int i = 0; i < rankSplit.Length; i++)
        {
            FengLuItem data = new FengLuItem();
            string[] subSplit = UtilTools.Split(rankSplit[i], ':');
            // One malformed segment abandons the whole parse before the grid is cleared, so the
            // grid keeps its previous entries.
            if (subSplit.Length < 2)
            {
                return;
            }

            data.itemId = subSplit[0];
            data.stackNums = UtilTools.IntParse(subSplit[1]);

            list.Add(data);
        }

        // Clearing first makes each valid argument replace the grid contents rather than append to
        // them.
        m_Reward_Grid.ClearCustomGrid();
        m_Reward_Grid.AddCustomDataList(list);
    }


    public override void OnHide()
    {
        CGameObject roleObj = ObjectManager.mRole;
        if (roleObj != null)
        {
            BindPropManager.UnBindProp(roleObj, "PublicOfficeEveryDayAward",SetSalary);
        }
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mclose.gameObject)
        {
            GUIManager.DestroyView<FengLuAwardPanel>();
        }
        else if (sender == msure.gameObject)
        {
            // Only the request is sent here. The button changes later, when the property changes
            // and SetSalary runs.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PUBLIC_OFFICE, new object[]{(int)PUBLIC_OFFICE.PUBLIC_OFFICE_GET_EVERYDAY_AWARD});
            isClick = true;
        }
    }
    public override void OnDestroy()
    {
        msure = null;
        mclose = null;
        m_Reward_Grid = null;
        base.OnDestroy();
    }
    #endregion
}

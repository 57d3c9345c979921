/*
 * Lists a set of rewards in a grid and drives a confirm button, working against the open
 * WanLingPetViewPanel. OnStart finds that panel, reads three star values from config and binds the
 * grid. OnShow parses an "id:count" list into grid rows and sets the button from the flag chosen
 * by the panel's receiveFlag and bReLifeTab. It also registers ShowGiftBox for custom callback
 * 434, which OnHide removes. Confirm sends a message carrying the star value at receiveFlag; a
 * successful callback marks that same flag as 3, notifies the panel and destroys this view.
 */
using UnityEngine;
using System.Collections.Generic;

class WanLingAwardPanel : IView
{
    private UIGrid m_Reward_Grid = null;
    private UIButton mclose = null;
    private UIButton msure = null;
    private UILabel msureLabel = null;

    private WanLingPetViewPanel wanLingPanel = null;
    /// <summary>
    /// Three star values from the WanLingStarsLv config, indexed by receiveFlag 0 to 2 when the
    /// confirm message is sent.
    /// </summary>
    private int[] starsLv = new int[3];

    /// <summary>
    /// One parsed reward entry, holding an item id and a stack count, stored as a grid row's data.
    /// </summary>
    class FengLuItem
    {
        public string itemId;
        public int stackNums;

        public FengLuItem()
        {
        }
    }

    public WanLingAwardPanel()
        : base("WanLingAwardPanel")
    {
        // 是否隐藏其它UI模型
        isHideMainView = true;

        // 是否采用ngui默认的UIPanel
        isDefault = true;
    }

    public override void OnStart()
    {
        // Without the pet view panel, or without exactly three config values below, OnStart
        // returns before binding any widget, and the buttons, label and grid stay null.
        wanLingPanel = GUIManager.GetView("WanLingPetViewPanel") as WanLingPetViewPanel;
        if (wanLingPanel == null)
        {
            return;
        }

        string str = GameConfigManager.GetConfigDataById("WanLingStarsLv");
        string[] starsLvArrary = UtilTools.Split(str, ',');
        if (starsLvArrary.Length != 3)
        {
            return;
        }
        for (int i = 0; i < starsLvArrary.Length; ++i)
        {
            starsLv[i] = UtilTools.IntParse(starsLvArrary[i]);
        }

        mclose = GetChild<UIButton>("close");
        msure = GetChild<UIButton>("sure");
        msureLabel = GetChild<UILabel>("sure/Label");
        m_Reward_Grid = GetChild<UIGrid>("RoleView/Grid");

        // Rows are drawn by OnUpdateDataRow and selections go to ClickSubItem; StartCustom is
        // called only after both are bound.
        m_Reward_Grid.BindCustomCallBack(OnUpdateDataRow);
        m_Reward_Grid.SelectItem = ClickSubItem;

        // 开始根据每页的数据个数创建subItem
        m_Reward_Grid.StartCustom();
    }

    public void OnUpdateDataRow(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        FengLuItem data = item.oData as FengLuItem;
        if (data != null)
        {
            PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(data.itemId, data.stackNums);
            ItemObjectShow.SingleItemShow(packItemInfo, item.transform, 0, null);
            // The row's first script is used as its name label and coloured by the item's quality.
            UILabel uiLabel = item.mScripts[0] as UILabel;
            if (uiLabel != null)
            {
                SetLabelColor(ref uiLabel, packItemInfo.quality);
                uiLabel.text = TextManager.GetNameString(data.itemId);
            }
        }
    }

    void SetLabelColor(ref UILabel lbl, int quality)
    {
        // Quality 0, and any value outside 0 to 5, gives white; 1 to 5 each map to a fixed RGB
        // colour.
        switch (quality)
        {
            case 0:
                lbl.color = Color.white;
                break;
            case 1:
                lbl.color = new Color(0.42f, 0.84f, 0);
                break;
            case 2:
                lbl.color = new Color(0.067f, 0.533f, 1);
                break;
            case 3:
                lbl.color = new Color(0.5f, 0, 0.5f);
                break;
            case 4:
                lbl.color = new Color(1, 0.38f, 0);
                break;
            case 5:
                lbl.color = new Color(1, 0.75f, 0);
                break;
            default:
                lbl.color = Color.white;
                break;
        }
    }

    // 点击激活某个item的时候触发
    private void ClickSubItem(int iSelect, bool active, bool select)
    {
        // Only a click that is both active and selected opens the item tip.
        if (!active || !select)
        {
            return;
        }

        // 防止选择空的item
        if (m_Reward_Grid == null)
        {
            return;
        }

        FengLuItem data = m_Reward_Grid.GetSelected() as FengLuItem;

        if (data == null)
        {            
            return;
        }
        PackItemInfo packItemInfo = Instance.Get<ShowTip>().GetItemInfo(data.itemId, data.stackNums);
        AwardPanel.ClickItem(packItemInfo);
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    public override void OnShow(object arge)
    {
        // A null argument returns before base.OnShow, so the grid, the button and the callback
        // registration are all left untouched.
        if (arge == null)
        {
            return;
        }

        base.OnShow(arge);

        List<object> uiList = new List<object>();

        string str = arge as string;
        // The argument is a comma list of id:count pairs, so "a:5,b:1" gives two rows. An entry
        // without a count makes the whole method return before the grid is refilled and before
        // callback 434 is registered.
        string[] arrary = UtilTools.Split(str, ',');
        for (int i = 0; i < arrary.Length; i++)
        {
            FengLuItem data = new FengLuItem();
            string[] infoarry = UtilTools.Split(arrary[i], ':');
            if (infoarry.Length < 2)
            {
                return;
            }
            data.itemId = infoarry[0];
            data.stackNums = UtilTools.IntParse(infoarry[1]);
            uiList.Add(data);
        }

        // The grid is cleared first so rows from an earlier show do not remain.
        m_Reward_Grid.ClearCustomGrid();
        m_Reward_Grid.AddCustomDataList(uiList);

        // receiveFlag 0, 1 or 2 together with bReLifeTab selects one of six flags on the pet view
        // panel, and SetBtn styles the button from it. Any other receiveFlag leaves the button as
        // it was.
        if (wanLingPanel.receiveFlag == 0)
        {
            if (WanLingPetViewPanel.bReLifeTab)
            {
                SetBtn(wanLingPanel.recGiftReLifeFlag_1);
            }
            else
            {
                SetBtn(wanLingPanel.recGiftNoReLifeFlag_1);
            }
        }
        else if (wanLingPanel.receiveFlag == 1)
        {
            if (WanLingPetViewPanel.bReLifeTab)
            {
                SetBtn(wanLingPanel.recGiftReLifeFlag_2);
            }
            else
            {
                SetBtn(wanLingPanel.recGiftNoReLifeFlag_2);
            }
        }
        else if (wanLingPanel.receiveFlag == 2)
        {
            if (WanLingPetViewPanel.bReLifeTab)
            {
                SetBtn(wanLingPanel.recGiftReLifeFlag_3);
            }
            else
            {
                SetBtn(wanLingPanel.recGiftNoReLifeFlag_3);
            }
        }
		// Paired with the removal in OnHide.
		CustomSystem.RegistCustomCallback(434, ShowGiftBox);
    }

    /// <summary>
    /// State 1 greys and disables the button with text UI15020. State 2 enables it with the same
    /// text. State 3 greys and disables it with text UI20504. Any other value leaves the button
    /// unchanged.
    /// </summary>
    private void SetBtn(int state)
    {
        if (state == 1)
        {
            msure.isEnabled = false;
            UISprite us = msure.gameObject.GetComponent<UISprite>();
            if (us != null)
            {
                us.color = ColorDefine.Grey;
            }
            msureLabel.text = TextManager.GetUIString("UI15020");
        }
        else if (state == 2)
        {
            msure.isEnabled = true;
            msureLabel.text = TextManager.GetUIString("UI15020");     
        }
        else if (state == 3)
        {
            msure.isEnabled = false;
            UISprite us = msure.gameObject.GetComponent<UISprite>();
            if (us != null)
            {
                us.color = ColorDefine.Grey;
            }
            msureLabel.text = TextManager.GetUIString("UI20504");     
        }
    }

	private void ShowGiftBox(SysUtils.VarList args)
	{
        if (wanLingPanel == null)
        {
            return;
        }
		// Argument 2 must be 27 and argument 4 must be 0 for anything to happen; any other reply
		// is ignored.
		int result = args.GetInt(2);
		if (result == 27)
		{
			int param = args.GetInt(4);
            //发放奖励成功
			if (param == 0)
			{
                // The flag set to 3 is chosen by the same receiveFlag and bReLifeTab pair that
                // OnShow read. 3 is SetBtn's greyed UI20504 state, which matches the label text
                // set below.
                if (wanLingPanel.receiveFlag == 0)
                {
                    if (WanLingPetViewPanel.bReLifeTab)
                    {
                        wanLingPanel.recGiftReLifeFlag_1 = 3;
                    }
                    else
                    {
                        wanLingPanel.recGiftNoReLifeFlag_1 = 3;
                    }
                }
                else if (wanLingPanel.receiveFlag == 1)
                {
                    if (WanLingPetViewPanel.bReLifeTab)
                    {
                        wanLingPanel.recGiftReLifeFlag_2 = 3;
                    }
                    else
                    {
                        wanLingPanel.recGiftNoReLifeFlag_2 = 3;
                    }
                }
                else if (wanLingPanel.receiveFlag == 2)
                {
                    if (WanLingPetViewPanel.bReLifeTab)
                    {
                        wanLingPanel.recGiftReLifeFlag_3 = 3;
                    }
                    else
                    {
                        wanLingPanel.recGiftNoReLifeFlag_3 = 3;
                    }
                }

                // The pet view panel is given the claimed index before this panel is destroyed.
                wanLingPanel.SetOneGiftBack(wanLingPanel.receiveFlag);
                msureLabel.text = TextManager.GetUIString("UI20504");
				GUIManager.DestroyView<WanLingAwardPanel>();
			}
		}
	}

    public override void OnHide()
    {
		// Removing the handler on hide stops callback 434 from reaching ShowGiftBox while the
		// panel is hidden.
		CustomSystem.UnRegistCustomCallback(434, ShowGiftBox);
        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mclose.gameObject)
        {
            GUIManager.DestroyView<WanLingAwardPanel>();
        }
        else if (sender == msure.gameObject)
        {
            if (wanLingPanel.receiveFlag == 0)
            {
                // The message carries sub id 13, the pet panel's tab index made 1-based, the star
                // value for the current receiveFlag, and 1 when bReLifeTab is set or 0 otherwise.
                // No flag changes here; ShowGiftBox updates them.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 13, wanLingPanel.m_iCurTabIndex + 1, starsLv[0], WanLingPetViewPanel.bReLifeTab ? 1 : 0);
            }
            else if (wanLingPanel.receiveFlag == 1)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 13, wanLingPanel.m_iCurTabIndex + 1, starsLv[1], WanLingPetViewPanel.bReLifeTab ? 1 : 0);
            }
            else if (wanLingPanel.receiveFlag == 2)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 13, wanLingPanel.m_iCurTabIndex + 1, starsLv[2], WanLingPetViewPanel.bReLifeTab ? 1 : 0);
            }
        }
    }

    public override void OnDestroy()
    {
        msure = null;
        mclose = null;
        m_Reward_Grid = null;

        base.OnDestroy();
    }
}


/// <summary>
/// Asks the player to confirm a VIP purchase of the type and cost given in a SysUtils.VarList.
/// OnShow reads the type, cost and counts from fixed positions and keeps the remaining entries in
/// cusList. When sure is clicked, the player's MIngot is compared with the cost. With too little, a
/// SystemPrompt is shown whose ok callback ConfirmQuit opens this view and ShopUIPanel. With
/// enough, the type and cusList are sent as a custom buy message and the view hides.
/// </summary>
public class SystemShopPrompt : IView
{
	private UIButton mcancel;
	private UIButton msure;
	private UILabel mlabTitle;
	private UILabel mlabVip;
	private UILabel mlabNum;

    
    /// <summary>
    /// Read in OnShow from the VarList and compared with MoneyData.MIngot when sure is clicked.
    /// </summary>
    private int costMoney = 0;

    private VIP_BUY_TYPE curType;

    /// <summary>
    /// Entries after the first six of the show arguments, sent unchanged with the buy message. Any
    /// previous list is collected before a new one replaces it.
    /// </summary>
    private SysUtils.VarList cusList;

    /// <summary>
    /// Vip购买类型
    /// </summary>
    public enum VIP_BUY_TYPE
    {
        VIP_BUY_COMMON_SECRET = 1,  //神秘商店
        VIP_BUY_MINE_SECRET = 2,    //漠北金矿神秘商店
        VIP_BUY_PET_SECRET = 3,     //化妖池商店
        VIP_BUY_BATTLE = 4,     //购买战役次数
        VIP_BUY_FIRE = 5,   //熔炉精炼次数
        VIP_BUY_CARRIAGE = 6,   //马车银币运镖次数
        VIP_BUY_CHALLENGE = 7,  //购买挑战次数
        VIP_BUY_PET_SKILLPOINT = 8,    //化妖池加速
        VIP_BUY_FREE_REVIVE = 9,      //免费复活
        VIP_BUY_SWEEP_SECRET = 12,
        VIP_BUY_ITEMCHANGE = 14, //材料换物

        VIP_BUY_ORESHOP_REFRESH = 18,   //矿石商店刷新
    }

	public SystemShopPrompt():base("SystemShopPrompt")
	{
		isPop = true;
		isBgReceiveEvent = false;
		isShowBlackBg = true;
        uiFlag = 3;
	}
	
	public override void OnStart()
    {
		mcancel = GetChild<UIButton>("cancel");
		msure = GetChild<UIButton>("sure");
		mlabTitle = GetChild<UILabel>("labTitle");
		mlabVip = GetChild<UILabel>("labVip");
		mlabNum = GetChild<UILabel>("labNum");
    }
	
	public override void OnShow(object args)
    {
		base.OnShow();

        // Example: for args [a0, a1, 18, 100, 2, 5, x, y], vipType is 18, costMoney is 100,
        // curCount is 2 and maxCount is 5. preLen ends at 6, so cusList gets the 8-6=2 entries x
        // and y. Entries 0 and 1 are never read.
        int preLen = 2;
        SysUtils.VarList vl = args as SysUtils.VarList;
        int vipType = vl.GetInt(preLen++);
        curType = (VIP_BUY_TYPE)vipType;
        costMoney = vl.GetInt(preLen++);

        int curCount = vl.GetInt(preLen++);
        int maxCount = vl.GetInt(preLen++);

        if (cusList != null)
        {
            cusList.Collect();
        }
        cusList = SysUtils.VarList.GetVarList();
        UtilTools.CopyVarList(ref vl, ref cusList, preLen, vl.GetCount() - preLen);

        // The title key is built from the numeric type, so type 18 gives "SystemShopPrompt_18",
        // formatted with the cost.
        mlabTitle.text = TextManager.GetString("SystemShopPrompt_" + vipType, costMoney);

        mlabNum.text = TextManager.GetString("UI320002", curCount);

        // The VIP line is filled only when a role exists; otherwise it keeps its previous text.
        if (ObjectManager.mRole != null)
        {
            mlabVip.text = TextManager.GetString("UI320003", ObjectManager.mRole.VipLevel, maxCount);
        }
	}
	
	public override void OnHide()
    {
		base.OnHide();
	}

	public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        long money = 0;
		if (mcancel.gameObject == sender)
        {
			Hiding();		
		} 
        else if(msure.gameObject == sender)  //购买
        {
            //检查钻石是否足够
            money = Instance.Get<MoneyData>().MIngot;
            // Only a strict shortfall stops the purchase: 100 ingots against a cost of 100 goes on
            // to send the buy message.
            if (money < costMoney)
            {
                string strMessage = string.Empty;
                strMessage = TextManager.GetUIString("UIpay000022");
                PromptType msgInfo = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
                msgInfo.layer = 3;
                msgInfo.title = TextManager.GetUIString("UI50022");
                msgInfo.content = strMessage;
                // CANCEL style shows both buttons, but only ok has a callback. The prompt is
                // passed as ShowView's argument, where SystemPrompt.OnShow picks it up. Layer 3
                // makes it be handled like a ShowMsgBox prompt.
                msgInfo.style = PromptType.Style.CANCEL;
                msgInfo.callback_ok = ConfirmQuit;

                GUIManager.ShowView<SystemPrompt>(msgInfo);

            }
            else
            {
                OnClickSureHandler();
            }

		}

	}
    /// <summary>
    /// 确定操作
    /// </summary>
    private void OnClickSureHandler()
    {
        // Sends the purchase type as an int together with the extra entries copied in OnShow, then
        // closes this view.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_BUY_INFO, (int)curType, cusList);
        Hiding();
    }

	public override void OnDestroy() {
		mcancel = null;
		msure = null;
		mlabTitle = null;
		mlabVip = null;
		mlabNum = null;
        cusList = null;
		base.OnDestroy();
	}


    private void ConfirmQuit(PromptType data)
    {
        // Runs when ok is pressed on the insufficient-funds prompt; it opens this view again
        // together with the shop panel.
        GUIManager.ShowView<SystemShopPrompt>();
        GUIManager.ShowView<ShopUIPanel>();
    }
}

/*
 * Popup that shows what it costs to return a mount to its initial state: up to three material
 * items with counts and a total ingot price. OnShow takes the mount's level, step, quality and
 * star data, fills the item slots through ShowTwoItem and the price through ShowYuanBao, and
 * colours the price by whether the player's ingots cover it. The confirm button opens either a
 * prompt that sends the ride command with the mount's index, or a recharge prompt leading to the
 * shop. A money callback registered in OnShow and removed in OnHide re-checks the price and closes
 * the panel when the ingot balance changes.
 */
using UnityEngine;
using System;

public class TuiHuaRidePanel : IView
{
	//button
	UIButton mbtnClose;
	UIButton mbtnTuiHua_Complete;
	//left item的数据
	UIGridItem leftItem;
	UIGridItem rightItem;
	UIGridItem middleItem;
	//右侧第二个需要的数据
	UILabel lv_all_daoYuanDan_consume;
	UILabel step_all_jinJieDan_consume;
	UILabel star_all_jinJieDan_consume;
	/// <remarks>
	/// 1.进来先获取所有的材料，并展示，依据材料的数量，动态设置展示的位置。
	/// 2.展示材料的时候需要和钱币的条件比对，钱币足够，才开启兑换或者弹出购买提示
	/// </remarks>

	string mLianYuanId = String.Empty;
	string mJinJieId = String.Empty;
	string starId = String.Empty;

	int mLv;
	int mLianYuanDanNums;
	int mStepDanNums;
	int mStepLv;

	int mstarlv;

	/// <summary>
	/// Set by ShowYuanBao and read by the confirmation text and by SetYuanBaoColor.
	/// </summary>
	int mYuanBao_right;//最终价格

	//上面等级分阶 右侧元宝消耗
	UILabel complete_yuanBao_nums;
	/// <summary>
	/// Set by SetYuanBaoColor; it decides whether the confirm button opens the confirmation or the
	/// recharge prompt.
	/// </summary>
	bool rightIsOk;
	
	int RideQualityLevel;
	int RideStarLevel;
	string RideId = String.Empty;
	
	MountsPanel.RemoteRideVo mCurRemoteRideVo;//坐骑实例对象

	//左侧道元丹小item
	PackItemInfo pInfoLeft;
	PackItemInfo pInfoMiddle;
	PackItemInfo pInfoRight;

	public TuiHuaRidePanel()
		: base("TuiHuaRidePanel")
	{
		isPop = true;
		isShowBlackBg = true;
		isBgReceiveEvent = true;
	}

	//确认使用元宝
	static PromptType.CallFunction vd;

	public override void OnStart ()
	{
		//close button
		mbtnClose = this.GetChild<UIButton>("close");

		//退坐骑回到初始状态button
		mbtnTuiHua_Complete = this.GetChild<UIButton>("GameObject/sure (1)");
		//右侧完全reset，消耗的元宝的数量
		complete_yuanBao_nums = this.GetChild<UILabel>("GameObject/rightYuanBaoNums");
		
		//lefat
		leftItem = this.GetChild<UIGridItem>("GameObject (1)/Item0");
		lv_all_daoYuanDan_consume = this.GetChild<UILabel>("GameObject (1)/Item0/nums");
		//middle
		middleItem = GetChild<UIGridItem>("GameObject (1)/Item1");
		step_all_jinJieDan_consume = this.GetChild<UILabel>("GameObject (1)/Item1/nums");
		//right
		rightItem = GetChild<UIGridItem>("GameObject (1)/Item2");
		star_all_jinJieDan_consume = this.GetChild<UILabel>("GameObject (1)/Item2/nums");
		
		// Clicking an item slot shows the tip for the PackItemInfo that ShowTwoItem stored for
		// that slot.
		UIEventListener.Get(leftItem.gameObject).onClick = OnClickShowLeftItemInfo;
		UIEventListener.Get(middleItem.gameObject).onClick = OnClickShowMiddleItemInfo;
		UIEventListener.Get(rightItem.gameObject).onClick = OnClickShowRightItemInfo;

		//初始化
		mLianYuanId = MountManager.Get_Lv_ConsumeId();
		mJinJieId = MountManager.Get_Step_ConsumeId();

		
	}

	void OnClickShowLeftItemInfo(GameObject go)
	{
		if(leftItem.gameObject == go)
		{
			Instance.Get<ShowTip>().ShowItemTip(pInfoLeft);
		}
	}
	void OnClickShowMiddleItemInfo(GameObject go)
	{
		if(middleItem.gameObject == go)
		{
			Instance.Get<ShowTip>().ShowItemTip(pInfoMiddle);
		}
	}
	void OnClickShowRightItemInfo(GameObject go)
	{
		if(rightItem.gameObject == go)
		{
			Instance.Get<ShowTip>().ShowItemTip(pInfoRight);
		}
	}

	/// <summary>
	/// Expects an object[] with the TuiHuaNeedInfo at [0] and the RemoteRideVo at [1].
	/// </summary>
	public override void OnShow (object arge)
	{
		if(arge == null)
			return;

		//提取数据
		object[] data = (object[])arge;
		//坐骑单个实例的数据(级别，阶段级别，)
		mCurRemoteRideVo = data[1] as MountsPanel.RemoteRideVo;
		// The callback is registered before the vo check, so it stays registered when the method
		// returns early; OnHide removes it.
		Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
		
		MountsPanel.TuiHuaNeedInfo vo = data[0] as MountsPanel.TuiHuaNeedInfo;
		
		if(vo == null)
		return;
		
		//提取数据==》用于查询数据表的数据
		//坐骑等级
		 mLv = vo.mLv ;
		//阶级
		 mStepLv = vo.mStepLv;
		//坐骑ID
		 RideId = mCurRemoteRideVo.rideId;
		//品质品级
		 RideQualityLevel = mCurRemoteRideVo.qualityLevel;
		//星星等级
		 RideStarLevel = mCurRemoteRideVo.starLvel;
		//星星所需消耗的道具id
		 starId = MountManager.Get_UpStarCostItemID(RideId,RideQualityLevel,1);
		
		//显示
		//先显示左边需要消耗的道具
		if(ShowTwoItem() == -1)
		return;
		//再显示右边需要消耗的元宝
		if(ShowYuanBao() == -1)
		return;
		//设置颜色
		SetYuanBaoColor();
		
	}

	public override void OnClick (GameObject sender, object param)
	{
		if(sender == mbtnClose.gameObject)
		{
			GUIManager.DestroyView<TuiHuaRidePanel>();
		}
		else if(sender == mbtnTuiHua_Complete.gameObject)
		{
			//元宝足够 true，不足 false
			if(rightIsOk)
			{
				//弹出提示框
				PopUpTipsForSure();
			}else
			{
				//弹出购买
				ShowToMoney();
			}
		}
	}


	/// <summary>
	/// Puts mYuanBao_right into the localized text; only the OK callback sends anything.
	/// </summary>
	void PopUpTipsForSure()
	{

		string cost = String.Empty;
		//目前按照客户端计算
		cost = string.Format(   TextManager.GetUIString("UIRideDegenerate"),mYuanBao_right);
		
		PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
		pt.layer = 3;
		pt.title = TextManager.GetUIString("UI50022");
		pt.content = cost;
		pt.style = PromptType.Style.CANCEL;
		pt.callback_ok = ConfirmSendRideIndex;
		
		GUIManager.ShowView<SystemPrompt>( pt);
	}
	//发送实例信息
	void ConfirmSendRideIndex (PromptType data)
	{
		//发送
		GameCommand.SendCustom(
			CustomHeader.CLIENT_CUSTOMMSG_RIDE, 
			new object[]{5,mCurRemoteRideVo.index,2}
			);
	}

	public override void OnHide ()
	{
		Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);

		base.OnHide ();
	}

	public override void OnDestroy ()
	{
		mbtnClose = null;
		mbtnTuiHua_Complete = null;
		leftItem = null;
		rightItem = null;
		

		lv_all_daoYuanDan_consume =null;
		step_all_jinJieDan_consume = null;
		
		base.OnDestroy ();
	}

	/// <summary>
	///    显示三个item----》修改未根据数量动态设置显示位置
	/// </summary>
	int ShowTwoItem()
	{
		//获取等级和阶段 需要消耗的道具
		mLianYuanDanNums = MountManager.GetAllResumeDaoYuanDanByLv(mLv);
		mStepDanNums = MountManager.GetAllResumeJinJieDanByStepLv(mStepLv);
		mstarlv = MountManager.GetAllResumeStarCostCount(RideId,RideQualityLevel,RideStarLevel);
		
		// Only a -1 from the level or step lookup aborts with -1, before any slot is filled.
		if(mLianYuanDanNums == -1 || mStepDanNums == -1)
		return -1;

		pInfoLeft = new PackItemInfo();
		pInfoLeft = Instance.Get<ShowTip>().GetItemInfo(mLianYuanId,1);
		AwardPanel.ShowItems(pInfoLeft,leftItem);
		lv_all_daoYuanDan_consume.text = UtilTools.StringBuilder ("x",mLianYuanDanNums);

		//获取最后一个，然后向左边,动态显示
		int _num = 0;
		if(mStepDanNums > 0)
		{
			middleItem.gameObject.SetActive(true);
			pInfoMiddle = new PackItemInfo();
			pInfoMiddle = Instance.Get<ShowTip>().GetItemInfo(mJinJieId,1);
			AwardPanel.ShowItems(pInfoMiddle,middleItem);
			step_all_jinJieDan_consume.text = UtilTools.StringBuilder ("x",mStepDanNums);
			_num ++;
		}
		else
		{
			middleItem.gameObject.SetActive(false);
		}

		if(mstarlv > 0)
		{
			rightItem.gameObject.SetActive(true);
			pInfoRight = new PackItemInfo();
			pInfoRight = Instance.Get<ShowTip>().GetItemInfo(starId,1);
			AwardPanel.ShowItems(pInfoRight,rightItem);
			star_all_jinJieDan_consume.text = UtilTools.StringBuilder ("x",mstarlv);
			_num ++;
		}
		else
		{
			rightItem.gameObject.SetActive(false);
		}

		AutoUpdatePosition(_num);
		
		return 1;
	}
	/// <summary>
	/// Lays out the visible items centred on the panel: 0 puts left at x 0; 1 puts left at -90 and
	/// middle at 90; 2 spreads left, middle and right at -130, 0 and 130, all at y 25.
	/// </summary>
	void AutoUpdatePosition(int count)
	{
		if(count < 0 || count > 2)
		return;

		switch (count) {
		case 0:
			leftItem.transform.localPosition = new Vector3(0,25,0);
			break;
		case 1:
			leftItem.transform.localPosition = new Vector3(-90,25,0);
			middleItem.transform.localPosition = new Vector3(90,25,0);
			break;
		case 2:
			leftItem.transform.localPosition = new Vector3(-130,25,0);
			middleItem.transform.localPosition = new Vector3(0,25,0);
			rightItem.transform.localPosition = new Vector3(130,25,0);
		
				break;
		}

		
	}


	/// <summary>
	/// 显示右侧退化到初始状态需要消耗的元宝数量
	/// </summary>
	int ShowYuanBao()
	{
		int mOrdinaryLv = MountManager.Get_Ordinary_AllYuanBaoBy_Lv(mLv);
		int mOrdinaryLvLv = MountManager.Get_Ordinary_AllYuanBaoBy_StepLv(mStepLv);
		int mCompleteLv = MountManager.Get_Complete_AllYuanBaoBy_Lv(mLv);
		int mCompleteStepLv = MountManager.Get_Complete_AllYuanBaoBy_StepLv(mStepLv);

		if(mOrdinaryLv == -1 || mOrdinaryLvLv == -1 || mCompleteLv == -1 || mCompleteStepLv == -1)
		return -1;

		//得出最终需要消耗的元宝数量
		mYuanBao_right = mCompleteLv + mCompleteStepLv;

		complete_yuanBao_nums.text = UtilTools.StringBuilder ("x",mYuanBao_right);
		
		return 1;
	}

	/// <summary>
	/// Wraps the current label text in white when the balance covers the price (equal counts as
	/// enough), otherwise in red, and records the result in rightIsOk.
	/// </summary>
	void SetYuanBaoColor()
	{
		
		
		long voucher = Instance.Get<MoneyData>().MIngot;//角色拥有的元宝的数据
		
		string speed_need_num = complete_yuanBao_nums.text;	
		
		if(voucher >= mYuanBao_right)
		{
			complete_yuanBao_nums.text = LabelTool.WhiteString(speed_need_num);
			rightIsOk = true;
		}
		else
		{
			complete_yuanBao_nums.text = LabelTool.RedString(speed_need_num);
			rightIsOk = false;
		}
	}






	/// <summary>
	/// CLEAR events and null units are ignored. For a unit with m_flag 1 the colour is recomputed,
	/// and then the panel is destroyed if it is still shown.
	/// </summary>
	private void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
	{
		if (this == null) 
			return;		
		
		if(mode == RecordMode.CLEAR){
			return;
		}
		
		if (unit == null) 
			return;
		
		if (unit.m_flag == 1)
		{
			SetYuanBaoColor();
			//但是当元宝数量改变时，需要删除ShowView
		if(GUIManager.HasView<TuiHuaRidePanel>())
		GUIManager.DestroyView<TuiHuaRidePanel>();
		}
	}

	/// <summary>
	/// Any open SystemPrompt is destroyed first so this prompt replaces it; OK opens the shop view.
	/// </summary>
	void ShowToMoney()
	{
		string cost = String.Empty;
		//UIpay000022你当前的元宝不足，是否需要{0}充值。
		cost = TextManager.GetUIString("UIpay000022");
		
		PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
		pt.layer = 3;
		pt.title = TextManager.GetUIString("UI50022");
		pt.content = cost;
		pt.style = PromptType.Style.CANCEL;
		pt.callback_ok =( ( data )=> { GUIManager.ShowView<ShopUIPanel>();}) ;
		
		if(GUIManager.HasView<SystemPrompt>())
		GUIManager.DestroyView<SystemPrompt>();
		
		GUIManager.ShowView<SystemPrompt>( pt);
	}
}

/*
 * Drives the equipment refine tab. The constructor's OnStart binds the prefab's child widgets and
 * builds the equipment view and three consume rows. It reads the role's BaptiseNum refine count
 * and registers record, custom message, money and package callbacks. It copies the saved refine
 * records into oldDataDict and starts in the not-refinable state. OnSelectItem switches equipment
 * and, for purple or orange items at a high enough strength level, calls ShowAllInfo, which
 * refreshes the view and costs. OnSaveSuccessData resumes auto refining after a save.
 * TempRefineData pairs an index with four ints.
 */
using System;
using UnityEngine;

public partial class StrengthenPanel : IView
{
	public class TempRefineData
	{
		public int index;
		public int[] refineData = new int[4];
	}

	/// <summary>
	/// 洗练界面处理类
	/// </summary>
	public partial class RefineExecutor : IStrengthenPanelTab
	{
		private UnityEngine.GameObject m_prefab;
		private UnityEngine.GameObject canRefinePart;
		private UnityEngine.GameObject canNotRefinePart;
		private UnityEngine.GameObject originalEquipObj;
		private UnityEngine.GameObject gaoJiCopperConsume;
		private UnityEngine.GameObject gaoJiItemConsume;
		private UnityEngine.GameObject zhizunYuanBaoConsume;
		private UnityEngine.Transform m_itemSlot;
		private UIButton refineButton;
		private UIButton autoRefineButton;
		private UILabel m_lblautoRefineButton;		
		private UIPanel m_maskPanel;
		private UIButton saveButton;
		private UIButton cancalButton;
		private UILabel lbRefineTimes;
		/// <summary>
		/// One lock button per refine line; OnStart assigns indices 0 to 3.
		/// </summary>
		private UIButton[] locks = new UIButton[RoleRefinProInfo.lineSums];
		private UIButton[] guangHuansBtn = new UIButton[3];
		private UISprite[] _guangHuanSprites = new UISprite[3];
		/// <summary>
		/// 保存之前的
		/// </summary>
		private DictionaryEx<int, RefineMemberData> oldDataDict = new DictionaryEx<int, RefineMemberData>();
		
		private string suoStr = "suo1";
		private string kaiStr = "kai2";
		
		EquipRefineInfo originalEquipInfo;
		EquipRefineConsume gaoJiCopperInfo;
		EquipRefineConsume gaoJiItemInfo;
		EquipRefineConsume zhiZunYuanbaoInfo;

		private RefineApplyRecord mRefineRecord;
		public RefineClickType mClickType;
		public ChooseRefineType mNowRefineType = ChooseRefineType.GaoJi;

		/// <summary>
		/// Starts at -2, so the first selection of a real item index passes the nowEquIndex !=
		/// index check.
		/// </summary>
		private int nowEquIndex = -2;
		
		private int mCanLockNums;
		
		// 临时数据
		private TempRefineData tempData = new TempRefineData();
		
		/// <summary>
		/// Split on commas from configuration when the executor is constructed.
		/// </summary>
		private string[] lockConsumeRates = UtilTools.Split(GameConfigManager.GetConfigDataById("RefineConsumeRateByLock"),',');
		
		private string[] lockVipLevels = UtilTools.Split(GameConfigManager.GetConfigDataById("RefineVipForLock"),',');
		
		/// <summary>
		/// Falls back to 0 when the config value does not parse, which lets any strength level
		/// through.
		/// </summary>
		private int stengthRefineLvMin = UtilTools.IntParse(GameConfigManager.GetConfigDataById("RefineStengthLv"), 0) ;
		/// <summary>
		/// Filled from the saved lockData of the selected equipment.
		/// </summary>
		private int[] blLockStates = new int[4];
		/// <summary>
		/// Stays -1 until BaptiseNum is read. Below the maximum it then holds the count plus one;
		/// at or above the maximum it is clamped to the maximum.
		/// </summary>
		private int mRefineNum = -1;
		private bool blIsFirstSaveBtn = true;

		private bool blIsClickLock = false;
		
		private int mMaxRefineTimes;

		public bool isAuto;

		public RefineExecutor(Transform Trans)
		{ 
			// A null transform is only logged here.
			if (Trans == null)
			{
				LogSystem.LogWarning("RefineExecutor.cs transform " + " is null," + "please check StrengthenPanel prefab!");
			}
			m_prefab = Trans.gameObject;
			OnStart();
		}

		// Use this for initialization
		void OnStart()
		{
			m_prefab.SetActive(true);
			m_itemSlot = GetChild("CanRefinetPart/OriginalEquip/itemSlot", m_prefab).transform;
			canRefinePart = GetChild("CanRefinetPart", m_prefab);
			canNotRefinePart = GetChild("CanNotRefinetPart", m_prefab);
			originalEquipObj = GetChild("CanRefinetPart/OriginalEquip", m_prefab);
			gaoJiCopperConsume = GetChild("CanRefinetPart/Consume2", m_prefab);
			gaoJiItemConsume = GetChild("CanRefinetPart/Consume3", m_prefab);
			zhizunYuanBaoConsume = GetChild("CanRefinetPart/Consume4", m_prefab);
			refineButton = GetChild<UIButton>("CanRefinetPart/RefineBtn", m_prefab);
			autoRefineButton = GetChild<UIButton>("CanRefinetPart/AtuoRefineBtn", m_prefab);
			m_lblautoRefineButton = GetChild<UILabel>("CanRefinetPart/AtuoRefineBtn/Label",m_prefab);
			m_maskPanel = GetChild<UIPanel>("mask", m_prefab);
			// The mask is placed at depth 300 and starts hidden.
			m_maskPanel.depth = 300;
			m_maskPanel.gameObject.SetActive(false);
			saveButton = GetChild<UIButton>("CanRefinetPart/SaveBtn", m_prefab);
			cancalButton = GetChild<UIButton>("CanRefinetPart/CancalBtn", m_prefab);
			locks[0] = GetChild<UIButton>("CanRefinetPart/lock1", m_prefab);
			locks[1] = GetChild<UIButton>("CanRefinetPart/lock2", m_prefab);
			locks[2] = GetChild<UIButton>("CanRefinetPart/lock3", m_prefab);
			locks[3] = GetChild<UIButton>("CanRefinetPart/lock4", m_prefab);
			guangHuansBtn[0] = GetChild<UIButton>("CanRefinetPart/costGuang1", m_prefab);
			guangHuansBtn[1] = GetChild<UIButton>("CanRefinetPart/costGuang2", m_prefab);
			guangHuansBtn[2] = GetChild<UIButton>("CanRefinetPart/costGuang3", m_prefab);
			_guangHuanSprites[0] = GetChild<UISprite>("CanRefinetPart/costGuang1/spriteGuang1", m_prefab);
			_guangHuanSprites[1] = GetChild<UISprite>("CanRefinetPart/costGuang2/spriteGuang2", m_prefab);
			_guangHuanSprites[2] = GetChild<UISprite>("CanRefinetPart/costGuang3/spriteGuang3", m_prefab);
			lbRefineTimes = GetChild<UILabel>("CanRefinetPart/lbtimes",m_prefab);
			// A RefineMax value that does not parse becomes 0.
			mMaxRefineTimes = UtilTools.IntParse(GameConfigManager.GetConfigDataById("RefineMax"),0);
			originalEquipInfo = new EquipRefineInfo(originalEquipObj);
			gaoJiCopperInfo = new EquipRefineConsume(gaoJiCopperConsume);
			gaoJiItemInfo = new EquipRefineConsume(gaoJiItemConsume);
			zhiZunYuanbaoInfo = new EquipRefineConsume(zhizunYuanBaoConsume);
			mRefineRecord = Instance.Get<RefineApplyRecord>();
			mRefineRecord.RegistCallback(OnRefineRecordChanged);

            // Message 609 delivers temporary refine data and message 610 reports a successful
            // save.
            CustomSystem.RegistCustomCallback(609, OnTempRefineData);
			CustomSystem.RegistCustomCallback(610, OnSaveSuccessData);
			Game gameTemp = Instance.Get<Game>();
			ZenvaLor.Interface.IGameSceneObj sceneObj = gameTemp.mGameClient.GetSceneObj(ObjectManager.mRole.mstrIdent);
			if (sceneObj == null)
			{ 
				LogSystem.LogWarning("sceneObj is null! in refineExecutor.cs");
				return;
			}
			// For example, with a maximum of 10, BaptiseNum 3 gives mRefineNum 4 and the label
			// "3/10". BaptiseNum 12 is clamped to 10, shows "10/10" and stops auto refining.
			if (sceneObj.QueryPropInt("BaptiseNum", ref mRefineNum))
			{
				if (mRefineNum >= mMaxRefineTimes)
				{
					mRefineNum = mMaxRefineTimes;
					lbRefineTimes.text = UtilTools.StringBuilder((mRefineNum) + "/" + mMaxRefineTimes);
					StopAutoRefineExcutor();
				}
				else
				{
					mRefineNum = mRefineNum + 1;
					lbRefineTimes.text = UtilTools.StringBuilder((mRefineNum - 1) + "/" + mMaxRefineTimes);
				}
			}
			// Consume prices are looked up by mRefineNum only while the refine count is below the
			// maximum.
			if (mRefineNum - 1 < mMaxRefineTimes)
			{
				gaoJiItemInfo.GetConsumeByTimes(mRefineNum, ChooseRefineType.GaoJi, RefineConsumeType.GaoJiStone);
				gaoJiCopperInfo.GetConsumeByTimes(mRefineNum, ChooseRefineType.GaoJi, RefineConsumeType.GaoJiCopper);
				zhiZunYuanbaoInfo.GetConsumeByTimes(mRefineNum, ChooseRefineType.ZhiZun, RefineConsumeType.ZhiZunYuanBao);
			}
			mCanLockNums = GetCanLockNums();

			// Later changes to BaptiseNum reach OnGetEveryDayRefineNums.
			BindPropManager.BindProp(ObjectManager.mRole, "BaptiseNum", OnGetEveryDayRefineNums, true);
 			Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
 			PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
			// Rebuilt from the current record so lock states survive reopening the tab.
			oldDataDict.Clear();
			for (int i = 0; i < mRefineRecord.Data.Count; i++)
			{
				oldDataDict.Add(mRefineRecord.Data[i].equIndex, mRefineRecord.Data[i]);
			}
			refineButton.gameObject.SetActive(true);
			autoRefineButton.gameObject.SetActive(true);
			
			saveButton.gameObject.SetActive(false);
			cancalButton.gameObject.SetActive(false);

			// Of the three cost highlights, only the second is shown at start.
			_guangHuanSprites[0].gameObject.SetActive(false);
			_guangHuanSprites[1].gameObject.SetActive(true);
			_guangHuanSprites[2].gameObject.SetActive(false);
			OnShowSecondPanel();
		}

		/// <summary>
		/// 初始化界面的显示信息
		/// </summary>
		private void OnShowSecondPanel()
		{
			if (canNotRefinePart != null && canRefinePart != null)
			{
				canNotRefinePart.SetActive(true);
				canRefinePart.SetActive(false);
				mClickType = RefineClickType.NoRefine;
			}
		}

		/// <summary>
		/// 装备包裹的重置Call
		/// </summary>
		/// <param name="sPackViewID">包裹ID</param>
		/// <param name="updataType">更新类型</param>
		/// <param name="obj_index">操作包裹格子号</param>
		/// <param name="name">操作名字</param>
		public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
		{
			// Every update type handled refreshes the item cost; other types are ignored.
			switch (updataType)
			{ 
				case UpdataType.ADD:
					RefreshItemConsume();
					break;
				case UpdataType.REMOVE:
					RefreshItemConsume();
					break;
				case UpdataType.CHANAGE:
					RefreshItemConsume();
					break;
			}
		}
		
		/// <summary>
		/// 上边item的点击后调用
		/// </summary>
		/// <param name="index">点击item的container的index</param>
		public void OnSelectItem(int index, PackItemInfo packinfo)
		{
			// Selecting the item that is already selected changes nothing.
			if (nowEquIndex != index)
			{
				originalEquipInfo.SetHideOnClickCancel();
				
				//重置按钮是否可以点击
				for (int i = 0; i< RoleRefinProInfo.lineSums; i++)
				{
					locks[i].isEnabled = true;
				}
				blIsFirstSaveBtn = true;
				nowEquIndex = index;
				int strengthLv =  Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(index);
				// The purple and orange branches do the same work; both need strength ≥
				// stengthRefineLvMin. For example, with a minimum of 5, a purple item at level 4
				// falls to the not-refinable branch.
				if (packinfo.quality == (int)ItemStandard.Color.Purple && strengthLv >= stengthRefineLvMin)
				{
					canNotRefinePart.SetActive(false);
					canRefinePart.SetActive(true);
					refineButton.gameObject.SetActive(true);
					autoRefineButton.gameObject.SetActive(true);
					saveButton.gameObject.SetActive(false);
					cancalButton.gameObject.SetActive(false);
				
					
					//try to load data from server
					if (oldDataDict.ContainsKey(nowEquIndex))
					{
						for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
						{
							blLockStates[i] = oldDataDict[nowEquIndex].lockData[i];
						}
						ShowAllInfo(index,packinfo, strengthLv, false);
					}
					else
					{
						ShowAllInfo(index, packinfo, strengthLv, true);
					}
				}
				else if (packinfo.quality == (int)ItemStandard.Color.Orange && strengthLv >= stengthRefineLvMin)
				{
					canNotRefinePart.SetActive(false);
					canRefinePart.SetActive(true);
					
					refineButton.gameObject.SetActive(true);
					autoRefineButton.gameObject.SetActive(true);
					
					saveButton.gameObject.SetActive(false);
					cancalButton.gameObject.SetActive(false);
					
					
					//try to load data from server
					if (oldDataDict.ContainsKey(nowEquIndex))
					{
						for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
						{
							blLockStates[i] = oldDataDict[nowEquIndex].lockData[i];
						}
						ShowAllInfo(index, packinfo, strengthLv, false);
					}
					else
					{
						ShowAllInfo(index, packinfo, strengthLv, true);
					}
				}
				else
				{
					canNotRefinePart.SetActive(true);
					canRefinePart.SetActive(false);
					mClickType = RefineClickType.NoRefine;
				}
			}
		}

		/// <summary>
		/// 显示所有的信息
		/// </summary>
		/// <param name="index">装备index</param>
		/// <param name="packinfo">装备的整个的packinfo</param>
		/// <param name="strengthLv">装备强化的等级</param>
		/// <param name="isFirst">传进的数据是否是第一次打开</param>
		private void ShowAllInfo(int index,PackItemInfo packinfo, int strengthLv, bool isFirst)
		{
			
			//显示锁所对应的状态
			ShowAllLock();
			
			originalEquipInfo.OnSetEquInfo(index, packinfo, oldDataDict, isFirst, mNowRefineType, mClickType);

			// The lock rate is computed once and applied to all three cost rows.
			int lockRate = GetLockConsumeRate();
			
			// Copper is checked against MGold, the stone against the bag count of refineStroneID,
			// and the ingot row against MIngot.
			gaoJiCopperInfo.OnRefresh(refineCopperID, mRefineNum, strengthLv.ToString(), 
				ChooseRefineType.GaoJi, RefineConsumeType.GaoJiCopper, Instance.Get<MoneyData>().MGold, lockRate);
			
			gaoJiItemInfo.OnRefresh(refineStroneID, mRefineNum, strengthLv.ToString(), 
				ChooseRefineType.GaoJi, RefineConsumeType.GaoJiStone, PackageDataManager.Instance.GetItemCountByItemId(refineStroneID), lockRate);
			
			zhiZunYuanbaoInfo.OnRefresh(refineYuanBaoID, mRefineNum, strengthLv.ToString(), 
				ChooseRefineType.ZhiZun, RefineConsumeType.ZhiZunYuanBao, Instance.Get<MoneyData>().MIngot, lockRate);
		}



		private void OnSaveSuccessData(SysUtils.VarList args)
		{
			// Outside auto mode a save confirmation does nothing here. In auto mode it restarts
			// auto refining and re-enables every lock button.
			if (isAuto)
			{
				SrartAutoRefineExcutor();
				for (int i = 0; i< RoleRefinProInfo.lineSums; i++)
				{
					locks[i].isEnabled = true;
				}
			}
		}
	}
}

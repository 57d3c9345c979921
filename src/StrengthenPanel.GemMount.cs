/*
 * Runs the gem mount tab of StrengthenPanel and also holds helper methods of FourStageSoulPanel's
 * soul recast view. GemMountExecutor finds the tab's child transforms, builds the action, gem slot
 * and gem pack controllers, and registers for custom message 603. The panel's OnSelectItem then
 * switches them on for one equipment index, clicks go to the first active controller that claims
 * them, and replies play the mount effect or unlock slot five. GemSlotsPanelController draws the
 * five slots of that equipment from RoleEquipmentInfo, tracks the selected slot, redraws on
 * equipment change events and sends request 304 to open slot five.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using SysUtils;

public partial class StrengthenPanel : IView
{
	private partial class FourStageSoulPanel: IStrenChildPanelController
	{
		#region 四阶灵魂需求，共用panel
		/// <summary>
		/// Shows a cancel-style message box whose three buttons each call one of the given actions.
		/// The actions are invoked directly, so none of them may be null.
		/// </summary>
		public void ShowFourStageSoulPrompt(Action callBackSure, Action callBackCancel, Action callBackClose)
		{
			SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI00031"), TextManager.GetUIString("UIFourStageSoul_5"),
				TextManager.GetUIString("UI170029"), TextManager.GetUIString("UI_ChangeSoulTips"), PromptType.Style.CANCEL, data1=>
				{
					callBackSure();
				}, null,
				data2 =>
				{
					callBackCancel();
				}, null,
				data3=>
				{
					callBackClose();
				}, null);
		}

		private void OnConfirmClose()
		{
			GUIManager.DestroyView<SystemPrompt>();
		}

		private void OnConfirmSave()
		{
			SaveRecast();
		}

		public void OnConfirmCancel()
		{
			// Zeroing both values makes IsNeedShowPrompt return false until new totals are
			// recorded.
			m_NewTotalBattleAblity = m_LastTotalBattleAblity = 0;
		}

		public bool IsNeedShowPrompt()
		{
			// True only when the new total battle ability is strictly higher, so equal values give
			// false.
			return m_NewTotalBattleAblity > m_LastTotalBattleAblity;
		}

		private void UpdateBtnRecastStatus(bool isShowRecastBtn)
		{
			// Recast and the restore/save pair exclude each other: one group is shown and the
			// other hidden.
			m_btnRecast.SetActive(isShowRecastBtn);
			m_btnRestore.SetActive(!isShowRecastBtn);
			m_btnSave.SetActive(!isShowRecastBtn);
		}

		public override void Dispose()
		{

			// Resets m_IsInit and drops the cached widgets and equip position. m_CharacterAtlas
			// and the consume ids are kept.
			m_IsInit = false;
			m_lblSoulName = null;
			m_lblSoulLvl = null;
			m_lblConsumeItemCount = null;
			m_lblConsumeCopperCount = null;
			m_lblProp = null;
			m_texConsumeItem = null;
			m_btnRecast = null;
			m_btnRestore = null;
			m_btnSave = null;
			m_EquipPos = 0;
		}

		public void UpdateConsumeItemCount()
		{
			long count = 0;
			count = PackageDataManager.Instance.GetItemCountByItemId(m_ConsumItemId1);
			// Enough items shows a plain "count/need". A shortfall shows the count in red, so 3
			// owned of 5 gives a red 3 followed by "/5".
			if (count >= m_ConsumeItemCount1)
			{
				m_lblConsumeItemCount.text = UtilTools.StringBuilder(count, "/", m_ConsumeItemCount1);
			}
			else
			{
				m_lblConsumeItemCount.text = UtilTools.StringBuilder(LabelTool.RedString(count.ToString()), "/", m_ConsumeItemCount1);
			}

			// The same variable is reused for the copper balance.
			count = Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyData.CapitalType.CAPITAL_COPPER);
			if (count >= m_ConsumeItemCount2)
			{
				// Only the enough-copper branch passes both numbers through ConvertNumber. The
				// short branch shows them unconverted, with the balance in red.
				m_lblConsumeCopperCount.text = UtilTools.StringBuilder(UtilTools.ConvertNumber(count), "/", UtilTools.ConvertNumber(m_ConsumeItemCount2));
			}
			else
			{
				m_lblConsumeCopperCount.text = UtilTools.StringBuilder(LabelTool.RedString(count.ToString()), "/", m_ConsumeItemCount2);
			}
		}

		private void UpdatePropInfo(string strSoulId)
		{
			// Puts the soul name in white, then opens the FDC726 colour that the appended stat
			// brackets use.
			String strName = UtilTools.StringBuilder("[FFFFFF]", TextManager.GetNameString(strSoulId), ":[-][FDC726]");
			List<object> listProp = UtilsProp.GetSoulBaseProperty(strSoulId);
			if (listProp != null && listProp.Count > 0)
			{
				for (int i = 0; i < listProp.Count; ++i)
				{
					BasePackInfo cell = listProp[i] as BasePackInfo;
					// Appends one bracketed entry per base property, made of the stat name, "+"
					// and its value. Each list element must be a BasePackInfo.
					strName = UtilTools.StringBuilder(strName, "[", TextManager.GetUIString(cell.ValueName), "+", cell.ValueNum, "]");
				}
			}

			// The built text is written only when m_soulInfo is set. Otherwise the label keeps its
			// previous text.
			if(null != m_soulInfo)
				m_lblSoulLvl.text = strName;
		}

		private UIAtlas GetCharacterAtlas()
		{
			// Returns the cached atlas. On the first call it starts loading CharacterAtlas and
			// returns whatever the field holds once LoadAsset returns.
			if (m_CharacterAtlas != null)
				return m_CharacterAtlas;
			String strFile = UtilTools.StringBuilder(ResourceDefine.UIAtlas, "CharacterAtlas");
			ResourceManager.LoadAsset(strFile, objs =>
			{
				// The loaded asset's UIAtlas component is cached, and the loaded objects are
				// handed back to UnloadAsset right after.
				GameObject atlas = objs[0] as GameObject;
				if (atlas != null)
				{
					m_CharacterAtlas = atlas.GetComponent<UIAtlas>();
				}
				ResourceManager.UnloadAsset(objs);
			});
			return m_CharacterAtlas;
		}
		#endregion
	}

    // 镶嵌类
    private class GemMountExecutor : IStrengthenPanelTab
	{

        #region MSGTYPE
        /// <summary>
        /// Request codes placed first in the argument list of custom request 304, as ConfirmQuit
        /// does with value 6.
        /// </summary>
        public enum MSGTYPE
        {
            CS_EQUIP_JEWEL_INLAY = 1,			//镶嵌宝石
            CS_EQUIP_JEWEL_INLAY_ALL = 2,      //一键镶嵌宝石
            CS_EQUIP_JEWEL_DISMANTLE = 3,	    //拆卸宝石
            CS_EQUIP_JEWEL_UP = 4,			//宝石升级
            CS_EQUIP_JEWEL_UP_TOOLBOX = 5,      //宝石升级存入工具箱
            CS_EQUIP_JEWEL_OPEN_JEWEL5_SLOT = 6,    //打开宝石5孔
        }
        #endregion

        #region MSGCALLBACK
        /// <summary>
        /// Reply codes read at position 2 of custom reply 603 in GemOperationCallBack. No value 5
        /// is defined.
        /// </summary>
        public enum MSGCALLBACK
        {
            SC_EQUIP_JEWEL_INLAY_SUC = 1,			    //镶嵌宝石
            SC_EQUIP_JEWEL_INLAY_ALL_SUC = 2,         //一键镶嵌宝石
            SC_EQUIP_JEWEL_DISMANTLE_SUC = 3,	        //拆卸宝石
            SC_EQUIP_JEWEL_UP_SUC = 4,			    //宝石升级
            SC_EQUIP_JEWEL_OPEN_JEWEL5_SLOT = 6,      //打开宝石5孔
        }
        #endregion

		/// <summary>
		/// Custom message id whose replies reach GemOperationCallBack. It is registered in the
		/// constructor and removed in Dispose.
		/// </summary>
		private const int EQUIP_JEWEL_CALLBACK_MSG = 603;

		private Transform m_gemSolt_1, m_gemSolt_2, m_gemSolt_3, m_gemSolt_4,m_gemSolt_5;
        private bool inited = false;


		#region 宝石镶嵌部分
		private Transform m_MainTransform;
		/// <summary>
		/// Slot index from the last mount event of the action panel. It places the effect of the
		/// next successful inlay reply.
		/// </summary>
		private int m_curMountIndex = 0;
		private UISpriteAnimation m_MountEffect;

		private Transform m_DescriptionPanel;
		private Transform m_GemSlotsPanel;
		private Transform m_ActionPanel;
		private Transform m_GemPack;
		private List<IStrenChildPanelController>	m_ListChildPanel;
		private GemSlotsPanelController				gemSlotsPanelController;
		private ActionPanelController				actionPanelController;
		private GemPackController					gemPackController;

		/// <summary>
		/// Equipment box index from OnSelectItem, -1 until one arrives. It is combined with the gem
		/// index to look up the mounted gem.
		/// </summary>
		private int m_selectedEquipIndex = -1;
		private int m_selectedGemIndex = -1;
		public GemMountExecutor( Transform gemMountTran )
		{
			// A missing root stops construction, so no child panels, callback or effect are set
			// up.
			if (gemMountTran == null)
			{
				LogSystem.Log("GemMountTransform is null");
				return;
			}

			m_MainTransform = gemMountTran;
			m_MainTransform.gameObject.SetActive(true);

			// InitChildPanels returns false at the first missing child, which leaves the later
			// controllers unbuilt and the 603 callback unregistered.
			if (!InitChildPanels())
			{
				LogSystem.Log("init child Panel error");
				return;
			}
            if (!inited)
            {
				inited = true;
            }
			// Registered only after every child exists, because GemOperationCallBack uses
			// gemSlotsPanelController and m_gemSolt_5.
			CustomSystem.RegistCustomCallback( EQUIP_JEWEL_CALLBACK_MSG, GemOperationCallBack );
			InitEffects();
			OnStart();
		}

		// 初始化子面板
		private bool InitChildPanels()
		{
			m_gemSolt_1 = m_MainTransform.FindChild("GemSlotsPanel/gemSlot1");
			if (m_gemSolt_1 == null)
				return false;
			m_gemSolt_2 = m_MainTransform.FindChild("GemSlotsPanel/gemSlot2");
			if (m_gemSolt_2 == null)
				return false;
			m_gemSolt_3 = m_MainTransform.FindChild("GemSlotsPanel/gemSlot3");
			if (m_gemSolt_3 == null)
				return false;
			m_gemSolt_4 = m_MainTransform.FindChild("GemSlotsPanel/gemSlot4");
			if (m_gemSolt_4 == null)
				return false;
			m_gemSolt_5 = m_MainTransform.FindChild("GemSlotsPanel/gemSlot5");
			if (m_gemSolt_5 == null)
			    return false;
            // With special gems off, the first four slots move into a 2x2 grid (x 40 or 160, y 29
            // or -85) and slot five is hidden.
            if(Config.IsSpecialGemOpen == "0")
            {
                m_gemSolt_1.localPosition = new Vector3(40f, 29f, 0f);
                m_gemSolt_2.localPosition = new Vector3(40f, -85f, 0f);
                m_gemSolt_3.localPosition = new Vector3(160f, 29f, 0f);
                m_gemSolt_4.localPosition = new Vector3(160f, -85f, 0f);
                m_gemSolt_5.gameObject.SetActive(false);
            }
			m_DescriptionPanel = m_MainTransform.FindChild("DescriptionPanel");
			if (m_DescriptionPanel == null)
				return false;
			// The order of adding (action, slots, pack) is the order in which OnClick offers
			// clicks to the controllers.
			m_ListChildPanel = new List<IStrenChildPanelController>();

			m_ActionPanel = m_MainTransform.FindChild("ActionPanel");
			if (m_ActionPanel == null)
				return false;
			actionPanelController = new ActionPanelController( m_ActionPanel	);
            m_ListChildPanel.Add( actionPanelController	);
			actionPanelController.onMountEvent = OnMountAction;

			m_GemSlotsPanel = m_MainTransform.FindChild("GemSlotsPanel");
			if (m_GemSlotsPanel == null)
				return false;
			gemSlotsPanelController = new GemSlotsPanelController( m_GemSlotsPanel );
			m_ListChildPanel.Add( gemSlotsPanelController );
			gemSlotsPanelController.onSelectGemSlot = OnSelectGemSlot;

			m_GemPack = m_MainTransform.FindChild("GemPackPanel");
			if (m_GemPack == null)
				return false;
			gemPackController = new GemPackController( m_GemPack );
			m_ListChildPanel.Add( gemPackController );
			gemPackController.onSelectGemSlot = this.OnSelectGemPackSlot;

			// Lets the slot controller refresh the gem pack when the shown equipment changes.
			gemSlotsPanelController.gemPackController = gemPackController;
			return true;
		}

		private bool InitEffects()
		{
			Transform trans = m_MainTransform.FindChild("Effect/MountEffect");
			m_MountEffect = (trans != null)? trans.GetComponent<UISpriteAnimation>() : null;
			if (m_MountEffect == null)
			{
				LogSystem.Log("Effect/MountEffect is null");
				return false;
			}
			// 只让特效循环2次
			SpriteAnimationer.InitLimitLoopSrpiteAnimation(m_MountEffect, 2);
			return true;
		}

		private void OnStart()
		{
			// The tab starts with only the description shown, and the controllers wait for an
			// equipment selection.
			m_DescriptionPanel.gameObject.SetActive(true);
			gemSlotsPanelController.Active = false;
			actionPanelController.Active = false;
			gemPackController.Active = false;
		}

		//选中宝石
		private void OnSelectGemSlot( int index )
		{
			// The action panel is switched on even when the slot turns out to be empty, and in
			// that case it keeps its earlier data.
			actionPanelController.Active = true;
			m_selectedGemIndex = index;
			string gemId = Instance.Get<RoleEquipmentInfo>().GetBoxGemIdByIndex(m_selectedEquipIndex, m_selectedGemIndex);
			if (string.IsNullOrEmpty(gemId))
				return;
			// Slot and pack selections exclude each other. Choosing a mounted gem clears the pack
			// selection, and OnSelectGemPackSlot clears the slot selection.
			gemPackController.CancelSelect();
			actionPanelController.SetDataInfo( ActionPanelController.STYLE.GEMSLOT, gemId, m_selectedGemIndex, string.Empty );
		}

		// 选中宝石包
		private void OnSelectGemPackSlot( string gemId, string uid  )
		{
			actionPanelController.Active = true;
			// Pack gems carry their uid and a gem index of 0, while slot gems carry the slot index
			// and no uid.
			actionPanelController.SetDataInfo( ActionPanelController.STYLE.GEMPACK, gemId, 0, uid );
			gemSlotsPanelController.CancelSelect();
		}

		//确定操作  镶嵌 卸载 等
		private void OnMountAction( int mountIndex )
		{
			m_curMountIndex = mountIndex;
		}

		// 回调处理
		private void GemOperationCallBack( VarList args )
		{
			int nParamCount = args.GetCount();
			// Only position 2 is tested, and the loop just walks up to it. Example: a four-value
			// reply with 1 at position 2 and 1 at position 3 plays the effect.
			for ( int i = 0; i < nParamCount; i++ )
			{
				int iParam = args.GetInt(i);
				if ( i == 2  && iParam == (int)MSGCALLBACK.SC_EQUIP_JEWEL_INLAY_SUC )
				{
					// An inlay reply plays the effect only when a fourth value equal to 1 is
					// present. Otherwise it just ends the scan.
					if ( nParamCount >= 4 && args.GetInt(3) == 1 )
					{
                        // The effect goes to the mounted slot's world position, then shifts 10
                        // right and 50 up in local units.
                        m_MountEffect.transform.position = gemSlotsPanelController.GetSlotPosition(m_curMountIndex);
                        Vector3 effectOffset = Vector3.zero;
                        effectOffset.x = 10.0f;
                        effectOffset.y = 50.0f;
                        effectOffset.z = 0.0f;
                        m_MountEffect.transform.localPosition += effectOffset;
                        SpriteAnimationer.PlayAnimation(m_MountEffect);
						
						SoundControl.PlayUIAudio( (int)SoundControl.UIAudioName.UIButton );
					}
					break;
				}
				else if ( i == 2 && (int)MSGTYPE.CS_EQUIP_JEWEL_OPEN_JEWEL5_SLOT == iParam && nParamCount >= 4 )
				{
					// Value 6 at position 2 with at least four values is the slot-five unlock
					// reply. Position 3 compared with RESULT_TYPE.SUCCESS picks the success or
					// failure text.
					if (args.GetInt(3) == (int)RESULT_TYPE.SUCCESS)
					{
						SystemText.ShowNoneSystemText(TextManager.GetUIString("UI600097"));
						// On success, slot five swaps to backPic, the same pair ShowGemIcon uses
						// for an opened fifth slot.
						Transform backPic = m_gemSolt_5.FindChild("itemFrame/backPic");
						Transform backPic1 = m_gemSolt_5.FindChild("itemFrame/backPic1");
						backPic.gameObject.SetActive(true);
						backPic1.gameObject.SetActive(false);
					}
					else
					{
						SystemText.ShowNoneSystemText(TextManager.GetUIString("UI10087"));
					}
				}
			}
		}

		public void OnSelectItem( int index, PackItemInfo packinfo )
		{
			// The index is stored even for a null item, and a null item resets the tab to its
			// description view.
			m_selectedEquipIndex = index;
			if (packinfo != null)
			{
				m_DescriptionPanel.gameObject.SetActive(false);
				gemSlotsPanelController.Active = true;
				// 更新各个宝石镶嵌槽
				gemSlotsPanelController.ReNewSlots(index);
				actionPanelController.Active = true;
				gemPackController.Active = true;
				actionPanelController.SetEquipIndex(m_selectedEquipIndex);
				gemPackController.SetIndex(m_selectedEquipIndex);
			}
			else
			{
				m_DescriptionPanel.gameObject.SetActive(true);
				gemSlotsPanelController.Active = false;
				actionPanelController.Active = false;
				gemPackController.Active = false;
			}
		}

		public void OnClick( GameObject sender, object param )
		{
			// Inactive controllers are skipped, and the first one returning true stops the
			// dispatch.
			foreach (var childController in m_ListChildPanel)
			{
				if (childController.Active)
				{
					if ( childController.OnClick( sender, param ) )
						break;
				}
			}
		}

		public TABNAME GetTabType
		{
			get
			{
				return TABNAME.GEMMOUNT;
			}
		}

		public void Dispose()
		{
			// Hides the tab, disposes each child controller, then drops the 603 callback so
			// replies no longer reach this instance.
			m_MainTransform.gameObject.SetActive(false);
			foreach (var childController in m_ListChildPanel)
			{
				childController.Dispose();
			}
			
			CustomSystem.UnRegistCustomCallback( EQUIP_JEWEL_CALLBACK_MSG, GemOperationCallBack );
		}
		
		/// <summary>
		/// The finalizer only drops transform references. Callbacks are released in Dispose.
		/// </summary>
		~GemMountExecutor()
		{
			m_gemSolt_1 = null;
			m_gemSolt_2 = null;
			m_gemSolt_3 = null;
			m_gemSolt_4 = null;
			m_gemSolt_5 = null;
			m_MainTransform = null;

			m_MountEffect = null;
			m_DescriptionPanel = null;
			m_GemSlotsPanel = null;
			m_ActionPanel = null;
			m_GemPack = null;
		}
        #endregion // 宝石镶嵌部分
	}

	// 宝石槽
    private partial class GemSlotsPanelController : IStrenChildPanelController
	{
		/// <summary>
		/// Custom request id that ConfirmQuit uses to ask for slot five to open.
		/// </summary>
		private const int EQUIP_JEWEL_REQUEST_MSG = 304;

		public GemPackController gemPackController;

		//宝石槽管理类
		private Transform m_gemSlot_1, m_gemSlot_2, m_gemSlot_3, m_gemSlot_4, m_gemSolt_5;
		//宝石槽名称
		private UILabel lb_equipName;
		// 主装备图片
		private Transform m_mainEquip;
        //装备星星
        private List<UISprite> starList = new List<UISprite>();
        //装备数据
        private PackItemInfo m_equipData;
        /// <summary>
        /// Passed to ShowStars as the maximum red star level.
        /// </summary>
        private const int maxRedStarLv = 10;

		// 宝石选择框
		private Transform m_selectFrame;
		// 宝石槽列表
		private Dictionary<Transform, SlotInfo> m_DicSlotInfo;
		// 选中事件
		public OnSelectGemSlot onSelectGemSlot;
		private int m_selectedSlotIndex = 0; // 已选装备索引 1-5  0代表未选
		private Transform m_selectedSlotTrans = null;

		/// <summary>
		/// Equipment index the slots show. ReNewSlots sets it, EmptySlots resets it to 0, and
		/// OnDataChange compares against it.
		/// </summary>
		private int i_equipIndex;
		private STATE state_GemSlots;
        public static bool isClickFifthGem = false;
		public GemSlotsPanelController( Transform t ) : base(t)
		{
			// A null root or any missing child logs and skips OnStart, so the slot dictionary and
			// the change subscription are never set up.
			if ( t == null || !AssignTransform() )
			{
				LogSystem.Log("assign GemSlotsPanelController error");
				return;
			}
			OnStart();
		}

		bool AssignTransform()
		{
			m_gemSlot_1 = m_MainTransform.FindChild("gemSlot1");
			if (m_gemSlot_1 == null)
				return false;
			m_gemSlot_2 = m_MainTransform.FindChild("gemSlot2");
			if (m_gemSlot_2 == null)
				return false;
			m_gemSlot_3 = m_MainTransform.FindChild("gemSlot3");
			if (m_gemSlot_3 == null)
				return false;
			m_gemSlot_4 = m_MainTransform.FindChild("gemSlot4");
			if (m_gemSlot_4 == null)
				return false;
			m_gemSolt_5 = m_MainTransform.FindChild("gemSlot5");
			if (m_gemSolt_5 == null)
				return false;
			m_mainEquip = m_MainTransform.FindChild("EquipSlot");
			if (m_mainEquip == null)
				return false;

			Transform tLBName = m_MainTransform.FindChild("EquipName");
			lb_equipName = (tLBName == null)? null : tLBName.GetComponent<UILabel>();
			if (lb_equipName == null)
				return false;

			m_selectFrame = m_MainTransform.FindChild("SelectFrame");
			if (m_selectFrame == null)
			{
				return false;
			}
			return true;
		}

		private void OnStart()
		{
			m_DicSlotInfo = new Dictionary<Transform, SlotInfo>();
			ClearSlots();
			SelectIndex = 0;
			state_GemSlots = STATE.LOCK;

			m_selectFrame.gameObject.SetActive(false);
            // After this subscription, OnDataChange redraws whenever the shown equipment changes.
            Instance.Get<RoleEquipmentInfo>().m_OnChangeEquipment += OnDataChange;
		}

		private int SelectIndex
		{
			set
			{
				// Acts only on a change. A non-zero index moves the frame to m_selectedSlotTrans,
				// so that transform must be set before the index is assigned.
				if (m_selectedSlotIndex != value)
				{
					m_selectedSlotIndex = value;
					if (m_selectedSlotIndex != 0)
					{
						m_selectFrame.gameObject.SetActive(true);
						m_selectFrame.localPosition = m_selectedSlotTrans.localPosition;
					}
					else
					{
						m_selectedSlotTrans = null;
						m_selectFrame.gameObject.SetActive(false);
					}
				}
			}

			get
			{
				return m_selectedSlotIndex;
			}
		}

		// 取消选中
		public void CancelSelect()
		{
			SelectIndex = 0;
		}

		//将所有宝石槽设置为空
		private void ClearSlots()
		{
			// One empty item is drawn in every slot. Each slot's dictionary entry is added if
			// missing and overwritten otherwise, with indexes 1 to 5 and no item.
			PackItemInfo itemInfo = new PackItemInfo();

			SlotInfo slotInfo;
			{
				slotInfo = new SlotInfo();
				slotInfo.itemInfo = null;
				slotInfo.index = 1;
				ItemObjectShow.SingleItemShow( itemInfo, m_gemSlot_1, 0 );
                if( !m_DicSlotInfo.ContainsKey(m_gemSlot_1))m_DicSlotInfo.Add(m_gemSlot_1, slotInfo );
                if( m_DicSlotInfo.ContainsKey(m_gemSlot_1))m_DicSlotInfo[m_gemSlot_1] = slotInfo;
				slotInfo.index = 2;
				ItemObjectShow.SingleItemShow( itemInfo, m_gemSlot_2, 0 );
                if( !m_DicSlotInfo.ContainsKey(m_gemSlot_2))m_DicSlotInfo.Add(m_gemSlot_2, slotInfo );
                if( m_DicSlotInfo.ContainsKey(m_gemSlot_2))m_DicSlotInfo[m_gemSlot_2] = slotInfo;
				slotInfo.index = 3;
				ItemObjectShow.SingleItemShow( itemInfo, m_gemSlot_3, 0 );
                if( !m_DicSlotInfo.ContainsKey(m_gemSlot_3))m_DicSlotInfo.Add(m_gemSlot_3, slotInfo );
                if( m_DicSlotInfo.ContainsKey(m_gemSlot_3))m_DicSlotInfo[m_gemSlot_3] = slotInfo;
				slotInfo.index = 4;
				ItemObjectShow.SingleItemShow( itemInfo, m_gemSlot_4, 0 );
                if( !m_DicSlotInfo.ContainsKey(m_gemSlot_4))m_DicSlotInfo.Add(m_gemSlot_4, slotInfo );
                if( m_DicSlotInfo.ContainsKey(m_gemSlot_4))m_DicSlotInfo[m_gemSlot_4] = slotInfo;
				slotInfo.index = 5;
				ItemObjectShow.SingleItemShow( itemInfo, m_gemSolt_5, 0 );
                if( !m_DicSlotInfo.ContainsKey(m_gemSolt_5))m_DicSlotInfo.Add(m_gemSolt_5, slotInfo );
                if( m_DicSlotInfo.ContainsKey(m_gemSolt_5))m_DicSlotInfo[m_gemSolt_5] = slotInfo;
			}
		}

		public void EmptySlots()
		{
			// LOCK with equipment index 0 marks that no equipment is shown. ReNewSlots sets NORMAL
			// and the real index.
			state_GemSlots = STATE.LOCK;
			i_equipIndex = 0;
			SelectIndex = 0;
			ClearSlots();
		}

		// 根据装备index刷新宝石槽
		public void ReNewSlots( int boxIndex)
		{
			state_GemSlots = STATE.NORMAL;
			i_equipIndex = boxIndex;
			SelectIndex = 0;
			// The selection is cleared before the slots and the main equipment are drawn, so the
			// frame is hidden rather than left on a slot of the previous equipment.
			RefreshGemSlotsByIndex(boxIndex);
			ShowMainEquip(boxIndex);
		}

		//刷新宝石槽
		private void RefreshGemSlotsByIndex(int boxIndex)
		{
			SetGemSlotsByIndex(boxIndex, 1, m_gemSlot_1);
			SetGemSlotsByIndex(boxIndex, 2, m_gemSlot_2);
			SetGemSlotsByIndex(boxIndex, 3, m_gemSlot_3);
			SetGemSlotsByIndex(boxIndex, 4, m_gemSlot_4);
			SetGemSlotsByIndex(boxIndex, 5, m_gemSolt_5);
        }
		// 装备图片
		private void ShowMainEquip(int index)
		{
            PackItemInfo data = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(index);
            m_equipData = data;
            // A null equipment leaves the icon, badge, stars and name as they were.
            if (data != null)
            {
                ItemObjectShow.SingleItemShow(data, m_mainEquip, 0);
                // Only orange equipment shows the red stage badge and stars. Other qualities hide
                // both.
                if (data.quality == (int)Item_Color.ORANGE)
                {
                    Transform t_Script = m_mainEquip.FindChild("script");
                    if (t_Script != null)
                    {
                        if (data.redStageLevel > 0)
                        {
                            t_Script.gameObject.SetActive(true);
                            UISprite s_Jieshu = t_Script.FindChild("jieshu").GetComponent<UISprite>();
                            if (s_Jieshu != null)
                            {
                                // The badge sprite is named by the stage number itself, so stage 3
                                // uses sprite "3".
                                s_Jieshu.spriteName = data.redStageLevel.ToString();
                                s_Jieshu.MakePixelPerfect();
                            }
                        }
                        else
                        {
                            t_Script.gameObject.SetActive(false);
                        }
                    }

                    Transform t_Star = m_mainEquip.FindChild("Star");
                    if (t_Star != null)
                    {
                        t_Star.gameObject.SetActive(true);
                        // The list is rebuilt from star1 to star5 each time. Without a Star child,
                        // it keeps the sprites found on the last draw.
                        starList.Clear();
                        UISprite star1 = t_Star.FindChild("star1").GetComponent<UISprite>();
                        starList.Add(star1);
                        UISprite star2 = t_Star.FindChild("star2").GetComponent<UISprite>();
                        starList.Add(star2);
                        UISprite star3 = t_Star.FindChild("star3").GetComponent<UISprite>();
                        starList.Add(star3);
                        UISprite star4 = t_Star.FindChild("star4").GetComponent<UISprite>();
                        starList.Add(star4);
                        UISprite star5 = t_Star.FindChild("star5").GetComponent<UISprite>();
                        starList.Add(star5);
                    }

                    if (starList.Count > 0)
                    {
                        ShowStars(data.redStarLevel, maxRedStarLv, starList);
                    }
                }
                else
                {
                    Transform t_Script = m_mainEquip.FindChild("script");
                    if (t_Script != null)
                    {
                        t_Script.gameObject.SetActive(false);
                    }

                    Transform t_Star = m_mainEquip.FindChild("Star");
                    if (t_Star != null)
                    {
                        t_Star.gameObject.SetActive(false);
                    }
                }
            }
			if (data != null)
				lb_equipName.text = LabelTool.Quality( TextManager.GetNameString( data.itemId ), data.quality );
		}

        /// <summary>
        /// All stars reset to xing1, then the first curStarLv of them become xing3. Level 3 of five
        /// lights stars 1 to 3, and a level beyond the star count lights them all.
        /// </summary>
        void ShowStars(int curStarLv, int maxStarLv, List<UISprite> starList)
        {
            for (int i = 0; i < starList.Count; i++)
            {
                starList[i].spriteName = "xing1";
            }

            for (int i = 0; i < curStarLv && i < starList.Count; i++)
            {
                starList[i].spriteName = "xing3";
            }
        }

		// 显示宝石槽图片
		private void ShowGemIcon(int boxIndex, int gemIndex, Transform slotTrans)
		{
			Transform backPic = slotTrans.FindChild("itemFrame/backPic");
			if (backPic == null)
			{
				return;
			}
			// Slot five shows backPic once the box's isGemId_5 is 1 and backPic1 otherwise. With
			// no extra-prop entry for the box, it keeps its current look.
			if (gemIndex == 5)
			{
				Transform backPic1 = slotTrans.FindChild("itemFrame/backPic1");
				if (backPic1 == null)
				{
					return;
				}
                if (Instance.Get<RoleEquipmentInfo>().m_ItemExtraPropDatas.ContainsKey(boxIndex))
                {
                    if (Instance.Get<RoleEquipmentInfo>().m_ItemExtraPropDatas[boxIndex].isGemId_5 == 1)
                    {
                        backPic1.gameObject.SetActive(false);
                        backPic.gameObject.SetActive(true);
                    }
                    else
                    {
                        backPic1.gameObject.SetActive(true);
                        backPic.gameObject.SetActive(false);
                    }
                }
			}
			else
			{
				// Slots one to four always show backPic.
				backPic.gameObject.SetActive(true);
			}
		}
		// 设置宝石槽 显示
		private void SetGemSlotsByIndex(int boxIndex, int gemIndex, Transform slotTrans)
		{
			String unmountGemId = Instance.Get<RoleEquipmentInfo>().GetBoxGemItemId(boxIndex, gemIndex);
			SlotInfo slotInfo;
			slotInfo = new SlotInfo();
			// An empty gem id draws a blank item and records the slot with no item.
			if ( string.IsNullOrEmpty(unmountGemId) )
			{
				slotInfo.index = gemIndex;
				slotInfo.itemInfo = null;
				ItemObjectShow.SingleItemShow( new PackItemInfo(), slotTrans, 0 );
				ShowGemIcon(boxIndex, gemIndex, slotTrans);
			}
			else
			{
				PackItemInfo itemInfo = new PackItemInfo();
				slotInfo.index = gemIndex;
				ItemInfo info = UtilsProp.GetItemInfo(unmountGemId);
                // An unknown item id still draws a blank item but records no item, so OnDataChange
                // treats the slot as empty.
                if(info != null)
                {
				    itemInfo.itemId = info.strID;
                    itemInfo.quality = info.iColorLevel;
                    itemInfo.iconPath = UtilsProp.GetItemIconPath(info);
				    slotInfo.itemInfo = itemInfo;
                }
                else
                {
                    slotInfo.itemInfo = null;
                }
				
				ItemObjectShow.SingleItemShow( itemInfo, slotTrans, 0 );
				ShowGemIcon(boxIndex, gemIndex, slotTrans);
			}
			// Only keys added by ClearSlots are updated, and an unknown transform is ignored.
			if ( m_DicSlotInfo.ContainsKey(slotTrans) )
				m_DicSlotInfo[slotTrans] = slotInfo;
		}

		public Vector3 GetSlotPosition( int index )
		{
			Vector3 result;
			// Returns a world position. An index outside 1 to 5 logs and falls back to slot one.
			switch (index)
			{
			case 1:
				result = m_gemSlot_1.position;
				break;
			case 2:
				result = m_gemSlot_2.position;
				break;
			case 3:
				result = m_gemSlot_3.position;
				break;
			case 4:
				result = m_gemSlot_4.position;
				break;
			case 5:
				result = m_gemSolt_5.position;
				break;
			default:
				result = m_gemSlot_1.position;
				LogSystem.Log("[GetSlotPosition]index should between 1-5: ", index);
				break;
			}
			return result;
		}
		private void OnDataChange(int index)
		{
			// Only a change to the shown equipment redraws the slots and the gem pack.
			if (i_equipIndex == index)
			{
				RefreshGemSlotsByIndex(i_equipIndex);
				if (gemPackController != null)
				{
					gemPackController.OnGemPackChange();
				}
			}

			// A selection that still holds a gem is announced again so the action panel shows the
			// new gem. One that became empty is cleared.
			if (m_selectedSlotTrans != null)
			{
				if (m_DicSlotInfo.ContainsKey(m_selectedSlotTrans))
				{
					if (m_DicSlotInfo[m_selectedSlotTrans].itemInfo != null)
					{
						if (onSelectGemSlot != null)
						{
							onSelectGemSlot(m_selectedSlotIndex);
						}
					}
					else
					{
						SelectIndex = 0;
					}
				}
			}
		}

		private void ConfirmQuit( PromptType data )
		{
			List<object> arr = new List<object>();
			// The request holds code 6 and then the shown equipment index.
			// GemMountExecutor.GemOperationCallBack handles replies with 6 at position 2.
			arr.Add( (int)GemMountExecutor.MSGTYPE.CS_EQUIP_JEWEL_OPEN_JEWEL5_SLOT );
			arr.Add( i_equipIndex); 
			GameCommand.SendCustom( EQUIP_JEWEL_REQUEST_MSG, arr.ToArray() );
		}
	}
}

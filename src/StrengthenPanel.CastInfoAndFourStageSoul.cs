/*
 * Drives three parts of the strengthen panel: the equipment card (name, icon, base and extra
 * property lines, success effect), a consume line that compares the bag count with the amount
 * needed, and the four-stage soul recast sub-panel. The soul panel keeps two parallel skill lists:
 * m_NewListSkillData is what the rows show, and m_LastListSkillData is a cloned snapshot of the
 * saved state. The snapshot is built from the first server result after OnShow. OnShow initialises
 * the widgets once, loads the list and sends sub-command 9. Results reaching ParseRecastData mark
 * the equipped entries and sum battle ability. Recast sends 7, SaveRecast sends 8 and copies new
 * into last, and OnConfirmRestore copies last back into new.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using FSoulAPI = FourStageSoulDataMgr;

/// <summary>
/// 强化界面
/// </summary>
public partial class StrengthenPanel : IView
{
	/// <summary>
	/// 装备强化信息
	/// </summary>
	public partial class EquipCastInfo
	{
		/// <param name="equipIndex">装备位</param>
		/// <param name="equipID">装备ID</param>
		/// <param name="quality">装备品质</param>
		/// <param name="isNewEquip">是否按给定品质新建装备(true-按给定品质新建装备，false-使用已穿戴的装备数据)</param>
		public void OnRefresh(int equipIndex, string equipID, int quality, bool isNewEquip)
		{
			// The main role is needed for role.job in the icon path below, so without it nothing
			// on the card is updated.
			CRoleObject role = ObjectManager.mRole;
			if(role == null)
			{
				LogSystem.LogWarning("Main role is missing!!!");
				return;
			}
			
			//装备名字
			EquipItemInfo equipInfo = ItemManager.GetEquipItemInfo(equipID);
			// The name colour comes from the quality passed in, not from any quality stored in
			// equipInfo.
			equipName.text = LabelTool.Quality(TextManager.GetNameString(equipID), quality);
			
			// A bare Item with only icon path, id and quality is enough for the display helpers to
			// draw the slot without a real bag item.
			Item curEquipItemInfo = new Item();
			// Positions 1 and 11 read icons straight from IconEquipPath; every other position
			// looks in a subfolder named after the job, e.g. job 2 gives IconEquipPath + "2/" +
			// strPhoto.
			if (equipIndex == 1 || equipIndex == 11)
			{
				curEquipItemInfo.iconPath = ResourceDefine.IconEquipPath + equipInfo.strPhoto;
			}
			else
			{
				curEquipItemInfo.iconPath = ResourceDefine.IconEquipPath + role.job + "/" + equipInfo.strPhoto;
			}
			curEquipItemInfo.itemId = equipInfo.strID;
			curEquipItemInfo.quality = quality;
			
			// Quality 6 is drawn by hand (icon, frame, stack label, star) instead of through
			// SingleItemShow, because its frame sprite has to be remapped by ParseRedEquipQuality.
			if (quality == 6)
			{
				//装备头像
				UITexture icon = equipTrans.FindChild("Icon").GetComponent<UITexture>();
				if (icon != null)
				{
					UtilTools.SetMainTexture(icon, curEquipItemInfo.iconPath);
				}
				
				//装备品质
				UISprite quaSprite = equipTrans.FindChild("Quality").GetComponent<UISprite>();
				if (quaSprite != null)
				{
					// Quality 6 maps to sprite "quality5".
					quaSprite.spriteName = "quality" + ParseRedEquipQuality(quality);
				}
				
				//叠加数量
				UILabel equip = equipTrans.FindChild("StackNum").GetComponent<UILabel>();
				if (equip != null)
				{
					// An equipment slot shows no stack number, so the label is emptied.
					equip.text = string.Empty;
				}
				
				Transform starTrans = equipTrans.FindChild("Star");
				if (starTrans != null)
				{
					starTrans.gameObject.SetActive(true);
				}
			}
			else
			{
				// Other qualities hide the star and let SingleItemShow draw icon and frame.
				Transform starTrans = equipTrans.FindChild("Star");
				if (starTrans != null)
				{
					starTrans.gameObject.SetActive(false);
				}
				
				ItemObjectShow.SingleItemShow(curEquipItemInfo, equipTrans, 0, null);
			}
			
			//装备基础属性
			if (quality == 6)
			{
				// Only the first property entry is shown; an empty list leaves basePropLabel with
				// its previous text.
				List<object> lstRealProp = UtilsProp.GetEquipBaseProperty(equipID, quality);
				if (lstRealProp.Count > 0)
				{
					BasePackInfo realPackInfo = lstRealProp[0] as BasePackInfo;
					if (realPackInfo != null)
					{
						// The name is wrapped in an NGUI colour tag closed by [-], and the value
						// follows two spaces and the UI210026 text, coloured green.
						string valueName = "[FEBE00]" + TextManager.GetUIString(realPackInfo.ValueName) + "[-]";
						string valueNum = LabelTool.GreenString("  " + TextManager.GetString("UI210026") + realPackInfo.ValueNum);
						
						basePropLabel.color = Color.white;
						basePropLabel.text = valueName + valueNum;
					}
				}
				
				// The red-cast line comes from the RedPackage of the red cast config; when no
				// config exists for this equipment, basePropLabel2 is neither shown nor hidden
				// here and keeps its previous state.
				RedCastConfigData redConfigData = EquipStrengthenConfiger.GetRedCastConfigByEquipID(equipID);
				if (redConfigData != null)
				{
					List<object> redPartLstProp = UtilsProp.GetRedEquipBaseProperty(redConfigData.RedPackage.ToString());
					if (redPartLstProp.Count > 0)
					{
						BasePackInfo redPackInfo = redPartLstProp[0] as BasePackInfo;
						if (redPackInfo != null)
						{
							string valueName = "[FEBE00]" + TextManager.GetUIString(redPackInfo.ValueName) + "[-]";
							string valueNum = LabelTool.RedString("  " + TextManager.GetString("UI210026") + redPackInfo.ValueNum);
							
							if (basePropLabel2 != null)
							{
								basePropLabel2.gameObject.SetActive(true);
								basePropLabel2.color = Color.red;
								basePropLabel2.text = valueName + valueNum;
							}
						}
					}
				}
			}
			else
			{
				List<object> lstProp = UtilsProp.GetEquipBaseProperty(equipID, quality);
				if (lstProp.Count > 0)
				{
					BasePackInfo packInfo = lstProp[0] as BasePackInfo;
					if (packInfo != null)
					{
						string valueName = "[FEBE00]" + TextManager.GetUIString(packInfo.ValueName) + "[-]";
						string valueNum = LabelTool.GreenString("  " + TextManager.GetString("UI210026") + packInfo.ValueNum);
						
						basePropLabel.color = Color.white;
						basePropLabel.text = valueName + valueNum;
					}
				}
				
				// Below quality 6 the second line is hidden so a red line from an earlier refresh
				// does not linger.
				if (basePropLabel2 != null)
				{
					basePropLabel2.gameObject.SetActive(false);
				}
			}
			
			//装备附加属性--创建新的装备
			if (isNewEquip)
			{
				PackItemInfo packItem = new PackItemInfo();
				packItem.itemId = equipID;
				packItem.quality = quality;
				packItem.addPackage = UtilTools.IntParse(equipInfo.strAddPackage, 0) + quality * 1000;
				int modifyPackageID = UtilTools.IntParse(equipInfo.strModifyLevel, 0) + quality * 1000;
				packItem.modifyPackage = modifyPackageID.ToString();
				
				List<object> lstEquipExtraRealProp = UtilsProp.GetEquipExtraPropRange(packItem);
				// Entries beyond addPropList.Count are skipped, and labels past the entry count
				// keep their old text.
				for (int iProp = 0; iProp < lstEquipExtraRealProp.Count; ++iProp)
				{
					BasePackInfo packInfo = lstEquipExtraRealProp[iProp] as BasePackInfo;
					
					string valueName = "[FEBE00]" + TextManager.GetUIString(packInfo.ValueName) + "[-]";
					string valueNum = LabelTool.GreenString("  " + TextManager.GetString("UI210026") + packInfo.ValueNum);
					
					if (iProp < addPropList.Count)
					{
						addPropList[iProp].color = Color.white;
						addPropList[iProp].text = valueName + valueNum;
					}
				}
			}
			else
			{
				//装备附加属性
				PackItemInfo equipData = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(equipIndex);
				
				// For worn equipment the real extra properties are read from the data at
				// equipIndex.
				List<object> lstEquipExtraProp = UtilsProp.GetEquipExtraProp(equipData);
				for (int iProp = 0; iProp < lstEquipExtraProp.Count; ++iProp)
				{
					BasePackInfo packInfo = lstEquipExtraProp[iProp] as BasePackInfo;
					
					string valueName = "[FEBE00]" + TextManager.GetUIString(packInfo.ValueName) + "[-]";
					string valueNum = LabelTool.GreenString("  " + TextManager.GetString("UI210026") + packInfo.ValueNum);
					
					if (iProp < addPropList.Count)
					{
						addPropList[iProp].color = Color.white;
						addPropList[iProp].text = valueName + valueNum;
					}
				}
			}
		}
		
		/// <summary>
		/// Only quality 6 changes, to 5; every other value passes through, e.g. 3 stays 3.
		/// </summary>
		private int ParseRedEquipQuality(int iQuality)
		{
			if (iQuality == 6)
			{
				return 5;
			}
			
			return iQuality;
		}
		
		/// <summary>
		/// 强化成功后的基础属性和附加属性的特效
		/// </summary>
		public void OnSucceed()
		{
			// Plays the "UI_shengji" effect at scale 300 on the equipment slot, then the bling on
			// the base label and on each additional label; each label needs a LabelBlingEffect
			// component.
			Vector3 size = Vector3.one * 300;
			UtilTools.InstantiateUIEffectLayer(equipTrans, "UI_shengji", size, Vector3.zero);
			
			basePropLabel.GetComponent<LabelBlingEffect>().PlayEffect();
			for(int i = 0; i < addPropList.Count; ++i)
			{
				addPropList[i].GetComponent<LabelBlingEffect>().PlayEffect();
			}
		}
        
        /// <summary>
        /// Drops the prefab and label references and empties addPropList; OnRefresh and OnSucceed
        /// must not be called on this instance afterwards.
        /// </summary>
        public void OnDestroy()
        {
            m_prefab = null;
            equipName = null;
            equipTrans = null;
            basePropLabel = null;
            addPropLabel1 = null;
            addPropLabel2 = null;
            addPropLabel3 = null;
            addPropLabel4 = null;
            addPropList.Clear();
        }
	};
	
	/// <summary>
	/// 装备强化消耗
	/// </summary>
	public class EquipCastConsume
	{
		private GameObject m_prefab;
		
		private UILabel consumeLabel;//消耗信息
		private Transform icon;//消耗图标
		
		//当前已有的数量
		private long bagHasCount;
		
		//需要消耗的数量
		private int needConsume;
		private string pNeedItemID;
		
		/// <summary>
		/// With a null object the constructor returns before OnStart, so the label and icon stay
		/// unset.
		/// </summary>
		public EquipCastConsume(GameObject go)
		{
			if(go == null)
			{
				return;
			}
			
			m_prefab = go;
			
			OnStart();
		}
		
		public void OnStart()
		{
			// Looks up the "ConsumeLabel" label and the "Item" child under the prefab; these must
			// exist before any OnRefresh.
			consumeLabel = IView.GetChild<UILabel>("ConsumeLabel", m_prefab);
			icon = IView.GetChild("Item", m_prefab).transform;
		}
		
		/// <summary>
		/// Stores item id, need and bag count so that OnRefresh(long) and CheckCastCondition can
		/// reuse them later.
		/// </summary>
		public void OnRefresh(string itemID, int pNeed, long pBagCount)
		{
			PackItemInfo curItemInfo = Instance.Get<ShowTip>().GetItemInfo(itemID);
			
			this.needConsume = pNeed;
			this.bagHasCount = pBagCount;
			this.pNeedItemID = itemID;
			
			// A shortfall shows the bag count in red, e.g. need 5 with 3 in the bag gives a red
			// "3" then "/5"; with 7 in the bag it is plain "7/5".
			if (needConsume > bagHasCount)
			{
				consumeLabel.text = LabelTool.RedString(pBagCount.ToString()) + "/" + pNeed.ToString();	
			}
			else
			{
				consumeLabel.text = pBagCount + "/" + pNeed;
			}
			
			ItemObjectShow.SingleItemShow(curItemInfo, icon, 0, null);
		}
		
		/// <summary>
		/// Updates only the bag count, reusing the last item and need; before the first full
		/// refresh pNeedItemID is null and nothing happens.
		/// </summary>
		public void OnRefresh(long pBagCount)
		{
			if(!string.IsNullOrEmpty(pNeedItemID))
			{
				OnRefresh(pNeedItemID, needConsume, pBagCount);
			}
		}
		
		/// <summary>
		/// Uses the last stored counts; before any refresh both are 0, so the result is true.
		/// </summary>
		public bool CheckCastCondition()
		{
			return bagHasCount >= needConsume;
		}
		
		public void OnDestroy()
		{
			m_prefab = null;
			consumeLabel = null;
			icon = null;
		}
	};

    #region 魂符强化面板
    private partial class FourStageSoulPanel : IStrenChildPanelController
    {
        /// <summary>
        /// Number of skill rows, RecastData/Item1 to Item5.
        /// </summary>
        const int ITEM_COUNT = 5;
        
        Transform m_transSoul = null;//装备魂符图标
        UILabel m_lblSoulName = null;//魂符名字
        UILabel m_lblSoulLvl = null;//魂符等级
        UILabel m_lblConsumeItemCount = null;//洗练消耗物品的数量
        UILabel m_lblConsumeCopperCount = null;//洗练消耗铜钱的数量
        UILabel m_lblProp = null;//魂符属性
        
        UITexture m_texConsumeItem = null;//洗练消耗的道具
        
        GameObject m_btnRecast = null;//洗练按钮
        GameObject m_btnRestore = null;//恢复按钮
        GameObject m_btnSave = null;//保留按钮
        GameObject m_btnHelp = null;//帮助按钮
        
        UIAtlas m_CharacterAtlas = null;
        
        GameObject m_objTips;//说明文字
        UILabel m_lblTips = null;//说明
        
        /// <summary>
        /// Guards OnStart so widget lookups and the click binding run only once.
        /// </summary>
        bool m_IsInit = false;
        /// <summary>
        /// Position of the soul currently shown; 0 means none, and OnShow skips its work when asked
        /// for the same position again.
        /// </summary>
        int m_EquipPos = 0;
        int m_LastTotalBattleAblity = 0;
        int m_NewTotalBattleAblity = 0;
        string m_ConsumItemId1 = string.Empty;
        string m_ConsumItemId2 = string.Empty;
        int m_ConsumeItemCount1 = 0;
        int m_ConsumeItemCount2 = 0;
        /// <summary>
        /// True from Recast until the next result is handled; it switches SetData to the two-column
        /// layout and blocks another recast.
        /// </summary>
        bool m_IsRecastStatus = false;
        string m_RoleJob = string.Empty;
        SoulItemInfo m_soulInfo = null;
        
        /// <summary>
        /// Snapshot of the saved state, filled with clones so edits to the new list do not change
        /// it.
        /// </summary>
        List<FSoulAPI.stSkillData> m_LastListSkillData = new List<FSoulAPI.stSkillData>();
        /// <summary>
        /// Current entries bound to the rows by index.
        /// </summary>
        List<FSoulAPI.stSkillData> m_NewListSkillData = new List<FSoulAPI.stSkillData>();
        List<Transform> m_ListTrans = new List<Transform>();
        
        public FourStageSoulPanel(Transform t):base(t)
        {
            
        }
        
        /// <summary>
        /// Finds every widget under the main transform and binds the consume icon click; the rows
        /// must be collected before UpdateWndData or OnClickSkill can work.
        /// </summary>
        void OnStart()
        {
            this.m_transSoul = m_MainTransform.FindChild("EquipSlot");
            this.m_lblSoulName = IView.GetChild<UILabel>("EquipName", m_MainTransform.gameObject);
            this.m_lblSoulLvl = IView.GetChild<UILabel>("EquipLvl", m_MainTransform.gameObject);
            this.m_btnRecast = IView.GetChild("BtnRecast", m_MainTransform.gameObject);
            this.m_btnRestore = IView.GetChild("BtnRestore", m_MainTransform.gameObject);
            this.m_btnSave = IView.GetChild("BtnSave", m_MainTransform.gameObject);
            this.m_btnHelp = IView.GetChild("BtnHelp", m_MainTransform.gameObject);
            this.m_texConsumeItem = IView.GetChild<UITexture>("Consume/Item1/pic", m_MainTransform.gameObject);
            
            UIEventListener.Get(m_texConsumeItem.gameObject).onClick = OnClickItem;
            
            this.m_lblConsumeItemCount = IView.GetChild<UILabel>("Consume/Item1/lblCount", m_MainTransform.gameObject);
            this.m_lblConsumeCopperCount = IView.GetChild<UILabel>("Consume/Item2/lblCount", m_MainTransform.gameObject);
            this.m_lblProp = IView.GetChild<UILabel>("InfoLabel/PropLabel", m_MainTransform.gameObject);
            
            this.m_objTips = IView.GetChild("RecastData/Tips", m_MainTransform.gameObject);
            // The tip stays hidden until a passive skill icon is clicked.
            this.m_objTips.SetActive(false);
            
            this.m_lblTips = IView.GetChild<UILabel>("RecastData/Tips/Label", m_MainTransform.gameObject);
            
            m_ListTrans.Clear();
            Transform transItem = null;
            // Rows are stored in order Item1 to Item5, so row index i matches entry i of
            // m_NewListSkillData; OnClickSkill relies on this.
            for(int i = 0; i < ITEM_COUNT; i++)
            {
                transItem = IView.GetChild("RecastData/Item" + (i + 1), m_MainTransform.gameObject).transform;
                m_ListTrans.Add(transItem);
            }
            
            this.m_IsInit = true;
        }
        
        /// <summary>
        /// Binds each entry to the row with the same index and stops when rows run out; rows
        /// without an entry keep what they showed before.
        /// </summary>
        void UpdateWndData()
        {
            for(int i = 0; i < this.m_NewListSkillData.Count; i++)
            {
                if(i >= this.m_ListTrans.Count)
                {
                    return;
                }
                
                Transform transItem = m_ListTrans[i];
                
                SetData(transItem, this.m_NewListSkillData[i]);
            }
        }
        
        /// <summary>
        /// In normal state only the first column shows; in recast state the second icon, arrow and
        /// background appear and SetSkillRecastData decides both label states.
        /// </summary>
        void SetData(Transform trans, FSoulAPI.stSkillData skillData)
        {
            UISprite spSkill1 = trans.FindChild("skill1").GetComponent<UISprite>();
            UISprite spSkill2 = trans.FindChild("skill2").GetComponent<UISprite>();
            UISprite spPoint = trans.FindChild("hr_arrow").GetComponent<UISprite>();
            
            UISprite spBackground1 = trans.FindChild("back1").GetComponent<UISprite>();
            UISprite spBackground2 = trans.FindChild("back2").GetComponent<UISprite>();
            
            UILabel lblDesc1 = trans.FindChild("lblDesc1").GetComponent<UILabel>();
            UILabel lblDesc2 = trans.FindChild("lblDesc2").GetComponent<UILabel>();
            
            // Active checks avoid redundant SetActive calls on each redraw.
            if(!this.m_IsRecastStatus)
            {
                if(spSkill2.gameObject.activeInHierarchy)
                {
                    spSkill2.gameObject.SetActive(false);
                }
                if(spBackground2.gameObject.activeInHierarchy)
                {
                    spBackground2.gameObject.SetActive(false);
                }
                
                if(spPoint.gameObject.activeInHierarchy)
                {
                    spPoint.gameObject.SetActive(false);
                }
                
                if(lblDesc2.gameObject.activeInHierarchy)
                {
                    lblDesc2.gameObject.SetActive(false);
                }
                
                if(!lblDesc1.gameObject.activeInHierarchy)
                {
                    lblDesc1.gameObject.SetActive(true);
                }
                
                SetSkillData(skillData, spSkill1, lblDesc1);
            }
            else
            {
                if(!spSkill2.gameObject.activeInHierarchy)
                {
                    spSkill2.gameObject.SetActive(true);
                }
                if(!spPoint.gameObject.activeInHierarchy)
                {
                    spPoint.gameObject.SetActive(true);
                }
                if(!spBackground2.gameObject.activeInHierarchy)
                {
                    spBackground2.gameObject.SetActive(true);
                }
                
                SetSkillRecastData(skillData, spSkill2, lblDesc1, lblDesc2);
            }
        }
        
        /// <summary>
        /// The entry kind is chosen by the first non-empty id in the order XinfaId, PassiveSkillId,
        /// PropPackageId. Passive icons get OnClickSkill and property icons have their click
        /// removed. A null entry leaves the row unchanged.
        /// </summary>
        void SetSkillData(FSoulAPI.stSkillData _skillData, UISprite spSkill, UILabel lblDesc)
        {
            string strDesc = string.Empty;
            bool bHaveProp = false;
            if(_skillData != null)
            {
                if(!string.IsNullOrEmpty(_skillData.XinfaId))
                {
                    spSkill.atlas = SkillData.currentData.m_SkillAtlas;
                    spSkill.spriteName = _skillData.SkillPicName;
                    strDesc = TextManager.GetString("UIFourStageSoul_1", _skillData.SkillName, _skillData.XinfaAddLvl);
                    
                }
                else if(!string.IsNullOrEmpty(_skillData.PassiveSkillId))
                {
                    spSkill.atlas = SkillData.currentData.m_PassivityAtlas;
                    spSkill.spriteName = _skillData.SkillPicName;
                    strDesc = TextManager.GetString("UIFourStageSoul_11", _skillData.SkillName,
                        (int)(_skillData.AddValue), _skillData.Level, _skillData.MaxLevel);
                    UIEventListener.Get(spSkill.gameObject).onClick = OnClickSkill;
                    bHaveProp = true;
                }
                else if(!string.IsNullOrEmpty(_skillData.PropPackageId))
                {
                    spSkill.atlas = GetCharacterAtlas();
                    spSkill.spriteName = _skillData.PropImg;
                    
                    // Property values go through GetPropValueStr, so rates are shown as
                    // percentages.
                    string strAddValue = GetPropValueStr(_skillData.AddValue, _skillData.IsRate);
                    strDesc = TextManager.GetString("UIFourStageSoul_2", _skillData.PropName,
                        strAddValue, _skillData.Level, _skillData.MaxLevel);
                    
                    UIEventListener.Get(spSkill.gameObject).onClick = null;
                    bHaveProp = true;
                }
                
                // Equipped passive and property entries use a level-specific text template, e.g.
                // level 3 gives "UIFourStageSoul_PropColor3"; equipped Xinfa entries are plain
                // white, and unequipped entries grey both text and icon.
                if(_skillData.IsEquiped)
                {
                    if(bHaveProp)
                    {
                        lblDesc.text = TextManager.GetString("UIFourStageSoul_PropColor" + _skillData.Level, strDesc);
                    }
                    else
                    {
                        lblDesc.text = LabelTool.WhiteString(strDesc);
                    }
                    spSkill.color = Color.white;
                }
                else
                {
                    lblDesc.text = LabelTool.GreyString(strDesc);
                    spSkill.color = Color.grey;
                }
            }
        }
        
        /// <summary>
        /// Fills the second column after a recast. For Xinfa entries strDesc stays empty and
        /// lblDesc1 is hidden, so lblDesc2 gets only an empty coloured string. Passive and property
        /// entries show both labels.
        /// </summary>
        void SetSkillRecastData(FSoulAPI.stSkillData _skillData, UISprite spSkill, UILabel lblDesc1, UILabel lblDesc2)
        {
            string strDesc = string.Empty;
            bool bHaveProp = false;
            
            if(!string.IsNullOrEmpty(_skillData.XinfaId))
            {
                spSkill.atlas = SkillData.currentData.m_SkillAtlas;
                spSkill.spriteName = _skillData.SkillPicName;
                if(lblDesc1.gameObject.activeInHierarchy)
                {
                    lblDesc1.gameObject.SetActive(false);
                }
            }
            else if(!string.IsNullOrEmpty(_skillData.PassiveSkillId))
            {
                spSkill.atlas = SkillData.currentData.m_PassivityAtlas;
                spSkill.spriteName = _skillData.SkillPicName;
                strDesc = TextManager.GetString("UIFourStageSoul_11", _skillData.SkillName,
                        (int)(_skillData.AddValue), _skillData.Level, _skillData.MaxLevel);
                if(!lblDesc1.gameObject.activeInHierarchy)
                {
                    lblDesc1.gameObject.SetActive(true);
                }
                if(!lblDesc2.gameObject.activeInHierarchy)
                {
                    lblDesc2.gameObject.SetActive(true);
                }
                bHaveProp = true;
            }
            else if(!string.IsNullOrEmpty(_skillData.PropPackageId))
            {
                spSkill.atlas = GetCharacterAtlas();
                spSkill.spriteName = _skillData.PropImg;
                    
                string strAddValue = GetPropValueStr(_skillData.AddValue, _skillData.IsRate);
                strDesc = TextManager.GetString("UIFourStageSoul_2", _skillData.PropName,
                    strAddValue, _skillData.Level, _skillData.MaxLevel);
                
                if(!lblDesc1.gameObject.activeInHierarchy)
                {
                    lblDesc1.gameObject.SetActive(true);
                }
                if(!lblDesc2.gameObject.activeInHierarchy)
                {
                    lblDesc2.gameObject.SetActive(true);
                }
                bHaveProp = true;
            }
            
            // Same colour rule as SetSkillData, but it is written to lblDesc2 with the label
            // colour forced to white when equipped.
            if(_skillData.IsEquiped)
            {
                if(bHaveProp)
                {
                    lblDesc2.text = TextManager.GetString("UIFourStageSoul_PropColor" + _skillData.Level, strDesc);
                    lblDesc2.color = Color.white;
                }
                else
                {
                    lblDesc2.text = LabelTool.WhiteString(strDesc);
                    lblDesc2.color = Color.white;
                }
                
                spSkill.color = Color.white;
            }
            else
            {
                lblDesc2.text = LabelTool.GreyString(strDesc);
                spSkill.color = Color.grey;
            }
        }
        
        /// <summary>
        /// Finds the row whose transform is the parent of the clicked icon and uses the entry at
        /// that index. For a passive skill each click toggles the tip with its description; any
        /// other kind hides the tip.
        /// </summary>
        private void OnClickSkill(GameObject obj)
        {
            if(obj != null)
            {
                Transform t = obj.transform.parent;
                for(int i = 0; i < m_ListTrans.Count; i ++)
                {
                    if(t == m_ListTrans[i])
                    {
                        if(i < m_NewListSkillData.Count)
                        {
                            FSoulAPI.stSkillData skillData = m_NewListSkillData[i];
                            
                            if(skillData != null && !string.IsNullOrEmpty(skillData.PassiveSkillId))
                            {
                                if(m_objTips.activeInHierarchy)
                                {
                                    m_objTips.SetActive(false);
                                }
                                else
                                {
                                    m_lblTips.text = TextManager.GetString(skillData.SkillDesc);
                                    m_objTips.SetActive(true);
                                }
                            }
                            else
                            {
                                m_objTips.SetActive(false);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Opens the item tip for the first consume item; an open tip view is destroyed first, so
        /// only one is shown.
        /// </summary>
        private void OnClickItem(GameObject go)
        {
            var packInfo = Instance.Get<ShowTip>().GetItemInfo(m_ConsumItemId1);
			if(GUIManager.HasView<ItemTipPanel>())
			{
				GUIManager.DestroyView<ItemTipPanel>();
			}
			
			GUIManager.ShowView<ItemTipPanel>(packInfo);
        }
        
        /// <summary>
        /// Rate values count 100 per percent: 250 has remainder 50, so it gives "2.5%"; 300 gives
        /// "3%". Plain values are truncated toward zero, e.g. 12.7 gives "12".
        /// </summary>
        public string GetPropValueStr(float fPropValue, bool isRate)
        {
            int iPropValue = (int)fPropValue;
            if(isRate)
            {
                if(iPropValue%100 != 0)
                {
                    return UtilTools.StringBuilder(string.Format("{0:N1}", fPropValue * 1.0f / 100.0f), "%");
                }
                else
                {
                    return UtilTools.StringBuilder(iPropValue/100, "%");
                }
            }
            else
            {
                return iPropValue.ToString();
            }
        }

        /// <summary>
        /// Returns early for the position already shown; OnHide resets the position to 0, so
        /// reopening the same soul reloads it.
        /// </summary>
        public void OnShow(int nEquipPos)
        {
            if(nEquipPos == m_EquipPos)
            {
                return;
            }
            
            if (!m_IsInit)
            {
				OnStart();
            }
            
            // Each fresh show starts in normal (non-recast) layout.
            m_IsRecastStatus = false;
            m_EquipPos = nEquipPos;
            Active = true;
            
            var soulId = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(nEquipPos);
            m_soulInfo = ItemManager.GetSoulItemInfo(soulId);
            
            m_lblSoulLvl.text = string.Empty;
            //加载对应的装备图标
            var equipData = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(nEquipPos);
            ItemObjectShow.SingleItemShow(equipData, m_transSoul, 0, null);
            m_lblSoulName.text = TextManager.GetString("UIFourStageSoul_7", TextManager.GetNameString(equipData.itemId));
            
            // Emptying the snapshot makes the next UpdateSkillListData rebuild it from the first
            // result for this position.
            if(m_LastListSkillData != null)
            {
                m_LastListSkillData.Clear();
            }

            if(m_NewListSkillData != null)
            {
                m_NewListSkillData.Clear();
            }
            
            // The new list comes from FSoulAPI for this position; rows are drawn only when
            // UpdateSkillListData runs.
            m_NewListSkillData = FSoulAPI.GetSkillPackInfo(nEquipPos);
            
            // Sends sub-command 9 for the shown position; the rows fill in once a result for this
            // position reaches ParseRecastData.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SOUL_INLAY, 9, m_EquipPos);
            
            m_LastTotalBattleAblity = 0;
            m_NewTotalBattleAblity = 0;
            
            // The config is split on both ',' and ':', so "A:3,B:5000" becomes A, 3, B, 5000: item
            // 1 and its count, then id 2 and its count. With fewer than four parts the previous
            // ids and counts are kept.
            string strConsumeItemInfo = GameConfigManager.GetConfigDataById("FourStageSoul_Recast_Consume");
            string[] strValues = strConsumeItemInfo.Split(new char[]{',', ':'});
            if(strValues != null && strValues.Length >= 4)
            {
                m_ConsumItemId1 = strValues[0];
                m_ConsumeItemCount1 = UtilTools.IntParse(strValues[1]);
                m_ConsumItemId2 = strValues[2];
                m_ConsumeItemCount2 = UtilTools.IntParse(strValues[3]);
                
                UtilTools.SetMainTexture(m_texConsumeItem, Instance.Get<ShowTip>().GetItemInfo(m_ConsumItemId1).iconPath);
            }
            
            UpdateConsumeItemCount();
            
            UpdateBtnRecastStatus(true);
            
            UpdatePropInfo(soulId);
            
            // The job string is passed to IsEquipedPack when results are matched.
            m_RoleJob = ObjectManager.mRole.job.ToString();
        }
        
        
        /// <summary>
        /// Reads from index 2: message type, then equipment position, then exactly five pack ids.
        /// Other message types and results for another position are ignored.
        /// </summary>
        public void ParseRecastData(SysUtils.VarList args)
        {
            int paramIndex = 2;
            
            SoulMountExecutor.ServerMsgType serverMsgType = (SoulMountExecutor.ServerMsgType)(args.GetInt(paramIndex++));
            
            if (serverMsgType == SoulMountExecutor.ServerMsgType.EQUP_SOUL_RECAST_RESULT)
            {
                int nEquipPos = args.GetInt(paramIndex++);
                if(nEquipPos == m_EquipPos)
                {
                    int nCount = 5;
                    List<int> listPackId = new List<int>();
                    for(int nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        listPackId.Add(args.GetInt(paramIndex++));
                    }
                    
                    UpdateSkillListData(listPackId);
                }
            }
        }
        
        /// <summary>
        /// Marks entries as equipped by matching them against the received pack ids and sums the
        /// battle ability of equipped entries into m_NewTotalBattleAblity. Each matched id is
        /// removed, so one id marks at most one entry.
        /// </summary>
        private void UpdateSkillListData(List<int> listPackId)
        {
            UpdateConsumeItemCount();
            
            bool bPackIdNeedToCheid = false;
            float fPropValue = 0.0f;
            int nBattleAblity = 0;
            int nLevel = 0;
            
            bool bIsEquipedPack = false;
            
            int nIndex = 0;
            
            FSoulAPI.stSkillData skillData = null;
            
            m_LastTotalBattleAblity = 0;
            m_NewTotalBattleAblity = 0;
            
            for(int i = 0; i < m_NewListSkillData.Count; i++)
            {
                skillData = m_NewListSkillData[i];
                
                skillData.IsEquiped = false;
                    
                if(skillData != null)
                {
                    //被动技能以及洗练属性
                    if(!string.IsNullOrEmpty(skillData.PassiveSkillId) || !string.IsNullOrEmpty(skillData.PropPackageId))
                    {
                        for(int j = 0; j < listPackId.Count; j ++)
                        {
                            bIsEquipedPack = FSoulAPI.IsEquipedPack(listPackId[j], m_RoleJob, ref bPackIdNeedToCheid, ref fPropValue, ref nBattleAblity, ref nLevel);
                            
                            if(bPackIdNeedToCheid && bIsEquipedPack)
                            {
                                skillData.AddValue = fPropValue;
                                skillData.BattleAbility = nBattleAblity;
                                skillData.Level = nLevel;

                                skillData.IsEquiped = bIsEquipedPack;
                                
                                listPackId.RemoveAt(j);
                                
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Other entries, such as Xinfa, match only an id equal to their own PkgId
                        // and take just the equipped flag.
                        for(int j = 0; j < listPackId.Count; j ++)
                        {
                            if(skillData.PkgId == listPackId[j])
                            {
                                skillData.IsEquiped = FSoulAPI.IsEquipedPack(listPackId[j], m_RoleJob, ref bPackIdNeedToCheid, ref fPropValue, ref nBattleAblity, ref nLevel);
                            
                                listPackId.RemoveAt(j);
                                
                                break;
                            }
                        }
                    }
                    
                    if(skillData.IsEquiped)
                    {
                        m_NewTotalBattleAblity += skillData.BattleAbility;
                    }
                }
            }
            
            //技能列表
            if(m_LastListSkillData.Count == 0)
            {
                for(int i = 0; i < m_NewListSkillData.Count; i ++)
                {
                    skillData = m_NewListSkillData[i];
                    
                    if(skillData != null)
                    {
                        m_LastListSkillData.Add(skillData.Clone());
                    }
                }
                m_LastTotalBattleAblity = m_NewTotalBattleAblity;
            }
            else
            {
                for(int i = 0; i < m_LastListSkillData.Count; i ++)
                {
                    skillData = m_LastListSkillData[i];
                
                    if(skillData != null && skillData.IsEquiped)
                        m_LastTotalBattleAblity += skillData.BattleAbility;
                }
            }
            
            // Rows are redrawn while m_IsRecastStatus is still true, so a recast result appears in
            // the two-column layout; the flag is cleared only afterwards.
            UpdateWndData();
            
            if(m_IsRecastStatus)
            {
                UpdateBtnRecastStatus(false);
                m_IsRecastStatus = false;
            }
        }

        /// <summary>
        /// Resetting the position to 0 lets the next OnShow reload even the same soul.
        /// </summary>
        public void OnHide()
        {
            Active = false;
            m_EquipPos = 0;
        }

        /// <summary>
        /// Any click outside the fifth row hides the tip first. Every branch returns false.
        /// </summary>
        public override bool OnClick(GameObject sender, object param)
        {
            if(!sender.transform.IsChildOf(m_ListTrans[4]))
            {
                if(m_objTips.activeInHierarchy)
                {
                    m_objTips.SetActive(false);
                }
            }
            
            if (sender == m_btnRecast)
            {
                if(!CanRecast())
                    return false;
                Recast();
            }
            else if (sender == m_btnRestore)
            {
                // When IsNeedShowPrompt holds, a prompt offers save, restore and close; otherwise
                // the restore runs directly.
                if(IsNeedShowPrompt())
                {
                    ShowFourStageSoulPrompt(OnConfirmSave, OnConfirmRestore, OnConfirmClose);
                }
                else
                {
                    OnConfirmRestore();
                }
            }
            else if (sender == m_btnSave)
            {
                SaveRecast();
            }
            else if(sender == m_btnHelp)
            {
                GUIManager.ShowView<HelpPanel>("FourStageSoulPanel");
            }
            return false;
        }
        
        /// <summary>
        /// Checks item 1 against its count, then copper against the second count, and shows a link
        /// tip at the recast button when a link exists. A pending recast is checked last, so a
        /// shortage tip can still appear while a result is awaited.
        /// </summary>
        private bool CanRecast()
        {
            long dCount = PackageDataManager.Instance.GetItemCountByItemId(m_ConsumItemId1);
            if(dCount<m_ConsumeItemCount1)
            {
                LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID((int)LinkType.ITEM, m_ConsumItemId1);
                if (link == null) return false;
                LinkTipPanel.Show(link, m_btnRecast.transform.position, "StrengthenPanel", true);
                return false;
            }

            dCount = Instance.Get<MoneyData>().GetMoneyValueByType((int)MoneyData.CapitalType.CAPITAL_COPPER);
            if(dCount < m_ConsumeItemCount2)
            {
                LinkVo link = LinkDataManager.GetLinkByTypeAndConfigID((int)LinkType.ITEM, refineCopperID);
                if (link == null) return false;
                LinkTipPanel.Show(link, m_btnRecast.transform.position, "StrengthenPanel", true);
                return false;
            }
            
            if(m_IsRecastStatus)
            {
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// The flag is set before sending sub-command 7, so the result handled in
        /// UpdateSkillListData is drawn in recast layout.
        /// </summary>
        private void Recast()
        {
            m_IsRecastStatus = true;

            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SOUL_INLAY, 7, m_EquipPos);
        }
        
        /// <summary>
        /// Sends sub-command 8 and copies the current values into the snapshot, pair by pair up to
        /// the shorter list. The old total then matches the new one.
        /// </summary>
        public void  SaveRecast()
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SOUL_INLAY, 8, m_EquipPos);
            
            UpdateBtnRecastStatus(true);
            
            for(int i = 0; i < m_LastListSkillData.Count && i < m_NewListSkillData.Count; i ++)
            {
                FSoulAPI.stSkillData skillData = m_NewListSkillData[i];
                
                FSoulAPI.stSkillData skillDataLast = m_LastListSkillData[i];
                
                skillDataLast.IsEquiped = skillData.IsEquiped;
                skillDataLast.AddValue = skillData.AddValue;
                skillDataLast.BattleAbility = skillData.BattleAbility;
                skillDataLast.Level = skillData.Level;
                skillDataLast.MaxLevel = skillData.MaxLevel;
            }
            
            m_IsRecastStatus = false;
            
            m_LastTotalBattleAblity = m_NewTotalBattleAblity;
        }
        
        /// <summary>
        /// Copies the snapshot back into the current entries, up to the shorter list. The flag is
        /// cleared before UpdateWndData, so rows return to the single-column layout before
        /// OnConfirmCancel runs.
        /// </summary>
        private void OnConfirmRestore()
        {
            for(int i = 0; i < m_LastListSkillData.Count && i < m_NewListSkillData.Count; i ++)
            {
                FSoulAPI.stSkillData skillDataLast = m_LastListSkillData[i];
                
                FSoulAPI.stSkillData skillData = m_NewListSkillData[i];
                
                skillData.IsEquiped = skillDataLast.IsEquiped;
                skillData.AddValue = skillDataLast.AddValue;
                skillData.BattleAbility = skillDataLast.BattleAbility;
                skillData.Level = skillDataLast.Level;
                skillData.MaxLevel = skillDataLast.MaxLevel;
            }
            
            m_IsRecastStatus = false;
            
            UpdateWndData();
            
            UpdateBtnRecastStatus(true);
            
            OnConfirmCancel();
        }
    };
    #endregion
}

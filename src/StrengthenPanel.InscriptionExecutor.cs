/*
 * Builds, toggles and tears down the inscription tab's all-attributes panel and its eight-piece
 * suit text. ShowAllPropLabel reads mAllPropDic and clones a template label through CreateLabel
 * for each nonzero attribute, in two columns. It records the labels in allPropLbNameList, which
 * OnClickBtnShowPropLabels and Dispose later destroy. ShowIs_8SuitProp takes suit counts from
 * suitTypeDic and checks them against suitDataDic pieces and suit pack IDs. The result picks the
 * level and the text shown. The file also updates the refresh button label, positions the suit
 * grid, removes effect children and, in Dispose, unregisters callbacks and drops references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public partial class StrengthenPanel : IView
{
	/// 元神篇 
	public partial class InscriptionExecutor:IStrengthenPanelTab
	{
		private void ShowAllPropLabel()
		{
			// Rows are 22 units apart. Both columns start at y 100 and step down before placing a
			// label, so the first row sits at y 78. Names are at x -182 and values at x -80 on the
			// left; on the right they are at x 8 and x 110.
			int yDistance = 22;
			Vector3 leftNamePos = Vector3.zero;
			leftNamePos.x = -182;
			leftNamePos.y = 100;
			Vector3 leftValuePos = Vector3.zero;
			leftValuePos.x = -80;
			leftValuePos.y = 100;
			Vector3 rightNamePos = Vector3.zero;
			rightNamePos.x = 8;
			rightNamePos.y = 100;
			Vector3 rightValuePos = Vector3.zero;
			rightValuePos.x = 110;
			rightValuePos.y = 100;
			string nameStr = string.Empty;
			string valueStr = string.Empty;
			// A null or empty dictionary creates no labels.
			if (mAllPropDic!=null && mAllPropDic.Count>0)
			{
				// index counts only the entries that are shown, so zero values leave no gap. Even
				// counts go to the left column and odd counts to the right. For example, values 0,
				// 5, 0, 3 put 5 on the left and 3 on the right, both in the first row.
				int index = 0;
				for (int i=0; i<mAllPropDic.Count; i++)
				{
					UILabel nameLb = null;
					UILabel valueLb = null;
					string attrID = mAllPropDic.GetKey(i);
					float valNum = mAllPropDic.GetValue(i);
					// Only an exact 0 is skipped.
					if(!valNum.Equals(0.0f))
					{
						// A key containing "Rate" is shown as valNum × 0.01 followed by "%", so
						// 250 displays as "+2.5%". Any other key shows the raw value after "+".
						if (attrID.Contains("Rate"))
						{
							nameStr = TextManager.GetUIString(attrID);
							valueStr = UtilTools.StringBuilder("+", valNum*0.01f, "%");
						}
						else
						{
							nameStr = TextManager.GetUIString(attrID);
							valueStr = UtilTools.StringBuilder("+", valNum);
						}
						if(index%2 == 0)
						{
							leftNamePos.y -= yDistance;
							leftValuePos.y -= yDistance;
							nameLb = CreateLabel(leftNamePos,nameStr,"LabelNameObj",UIWidget.Pivot.TopLeft);
							valueLb = CreateLabel(leftValuePos,valueStr,"LabelValObj",UIWidget.Pivot.TopLeft);
						}
						else
						{
							rightNamePos.y -= yDistance;
							rightValuePos.y -= yDistance;
							nameLb = CreateLabel(rightNamePos,nameStr,"LabelNameObj",UIWidget.Pivot.TopLeft);
							valueLb = CreateLabel(rightValuePos,valueStr,"LabelValObj",UIWidget.Pivot.TopLeft);
						}
						index ++;
						// The name and value labels both go into allPropLbNameList, which the
						// destroy loops walk.
						allPropLbNameList.Add(nameLb);
						allPropLbNameList.Add(valueLb);
					}
				}
			}
		}
		
		private UILabel CreateLabel(Vector3 vTemp,string content,string labelName = "LabelObj",UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft)
		{
			// Clones the allPropLblObj template and parents it under allPropLblParent. Scale is
			// reset to one after reparenting, before it is positioned. If the clone is not a
			// UILabel, the method returns null.
			UILabel label = UnityEngine.GameObject.Instantiate(allPropLblObj) as UILabel;
			if(null != label)
			{			 
				label.pivot = pivot;
				label.transform.parent = allPropLblParent.transform;
				label.transform.localScale = Vector3.one;
				label.transform.localPosition = vTemp;
				label.text = content;
				label.gameObject.name = labelName;
				label.gameObject.SetActive(true);
				label.MakePixelPerfect();
				return label;
			}
			return null;
		}	

		/// <summary>
		/// Returns true only when the box list is non-empty and every entry's strengthLevel equals
		/// maxLv. An empty list or a missing manager gives false.
		/// </summary>
		private bool IsMaxLvTotalBox()
		{
			if (inscriptionDataManagerObj!=null)
			{
				int equipmentlevel = 0;
				List<InscriptionBagInfo> equipments = inscriptionDataManagerObj.GetInscriptionBoxInfos();
				if (equipments.Count > 0)
				{
					for (int i = 0; i < equipments.Count; i++)
					{
						if (equipments[i].strengthLevel.Equals(maxLv))
						{
							equipmentlevel++;
						}
					}
					if (equipmentlevel.Equals(equipments.Count))
					{
						return true;
					}
				}
			}
			return false;
		}

		private void ShowIs_8SuitProp()
		{
			// If several suit types reach 8, the last one in dictionary order wins.
			int maxSameNumType = -1;
			foreach (KeyValuePair<int, int> itemDic in suitTypeDic)
			{
				if(itemDic.Value >= 8)
				{
					maxSameNumType = itemDic.Key;
				}
			}
			
			if(maxSameNumType == -1)
			{
				allPropDescLbl.text = TextManager.GetUIString("ui_Inscription_044");
				return;
			}
			// If neither level check passes, maxLvNum stays 0 and the text shows "+0". maxLvNum
			// can never be -1 here, so the null return of GetEightTextBySuitType is not reached
			// from this call.
			int maxLvNum = 0;
			if (IsHas8thMaxLvSuit(maxSameNumType))
			{
				maxLvNum = maxLv;
			}
			else if (IsHas8thLowLvSuit(maxSameNumType))
			{
				maxLvNum = minLv;
			}
			allPropDescLbl.text = GetEightTextBySuitType(maxSameNumType,maxLvNum);
		}
		
		/// <summary>
		/// A suitLevel of -1 yields null. An unknown suit type yields an empty string. Every case shares
		/// the "eight pieces at +suitLevel" prefix, then appends the set-specific bonus text, with a
		/// separate key for maxLv.
		/// </summary>
		private string GetEightTextBySuitType(int fSuitType,int suitLevel)
		{
			if(suitLevel == -1)
				return null;
			
			string maxLvStr = UtilTools.StringBuilder("+",suitLevel);
			string returnStr = string.Empty;
			switch(fSuitType)
			{
			case (int)SuitType.hundun:
				if (suitLevel.Equals(maxLv))
				{
					returnStr = UtilTools.StringBuilder(TextManager.GetString("ui_Inscription_034", 8, maxLvStr), "  ",TextManager.GetUIString("ui_Inscription_059"));
				}
				else
				{
					returnStr = UtilTools.StringBuilder(TextManager.GetString("ui_Inscription_034", 8, maxLvStr), "  ",TextManager.GetUIString("ui_Inscription_037"));
				}
			    break;
			case (int)SuitType.qiongqi:
				if (suitLevel.Equals(maxLv))
				{
					returnStr = UtilTools.StringBuilder(TextManager.GetString("ui_Inscription_034", 8, maxLvStr), "  ",TextManager.GetUIString("ui_Inscription_061"));
				}
				else
				{
					returnStr = UtilTools.StringBuilder(TextManager.GetString("ui_Inscription_034", 8, maxLvStr), "  ",TextManager.GetUIString("ui_Inscription_039"));
				}
				break;
			case (int)SuitType.taotie:
				if (suitLevel.Equals(maxLv))
				{
					returnStr = UtilTools.StringBuilder(TextManager.GetString("ui_Inscription_034", 8, maxLvStr), "  ",TextManager.GetUIString("ui_Inscription_058"));
				}
				else
				{
					returnStr = UtilTools.StringBuilder(TextManager.GetString("ui_Inscription_034", 8, maxLvStr), "  ",TextManager.GetUIString("ui_Inscription_036"));
				}				
				break;
			case (int)SuitType.taowu:
				if (suitLevel.Equals(maxLv))
				{
					returnStr = UtilTools.StringBuilder(TextManager.GetString("ui_Inscription_034", 8, maxLvStr), "  ",TextManager.GetUIString("ui_Inscription_060"));
				}
				else
				{
					returnStr = UtilTools.StringBuilder(TextManager.GetString("ui_Inscription_034", 8, maxLvStr), "  ",TextManager.GetUIString("ui_Inscription_038"));
				}				
				break;
			}
			return returnStr;
		}
		
		/// <summary>
		/// GetSameSuitTypeMaxLvNum returns -1 for an absent type, which fails this test.
		/// </summary>
		private bool IsHas8thMaxLvSuit(int type)
		{
			int maxNum = GetSameSuitTypeMaxLvNum(type);
			if (maxNum >= 8)
			{
				return true;
			}
			return false;
		}
		
		private bool IsHas8thLowLvSuit(int type)
		{
			int minSameNum = GetSameSuitTypeLowLvNum(type);
			if (minSameNum >= 8)
			{
				return true;
			}
			return false;
		}

		private int GetSameTypeMaxLvNum(int type)
		{
			int typeNum = 0;
			List<InscriptionBagInfo> infos = new List<InscriptionBagInfo>();
			foreach (KeyValuePair<int, List<InscriptionBagInfo>> suits in suitDataDic)
			{
				if (suits.Key.Equals(type))
				{
					List<InscriptionBagInfo> infosList = suits.Value;
					for (int i=0;i<infosList.Count;i++)
					{
						if (infosList[i].strengthLevel.Equals(maxLv))
						{
							infos.Add(infosList[i]);
						}
					}
					return infos.Count;
				}
			}
			return typeNum;
		}

		/// <summary>
		/// First collects the type's pieces whose strengthLevel is exactly maxLv. It then returns
		/// the largest piece count that has a suit pack at maxLv, 0 if none does, or -1 if the type
		/// is not in suitDataDic. For example, 9 max-level pieces with packs for 2, 4, 6 and 8
		/// returns 8.
		/// </summary>
		private int GetSameSuitTypeMaxLvNum(int type)
		{
			int suitPieceCount = 0;
			List<InscriptionBagInfo> infos = new List<InscriptionBagInfo>();
			foreach (KeyValuePair<int, List<InscriptionBagInfo>> suits in suitDataDic)
			{
				if (suits.Key.Equals(type))
				{
					List<InscriptionBagInfo> infosList = suits.Value;
					for (int i=0;i<infosList.Count;i++)
					{
						if (infosList[i].strengthLevel.Equals(maxLv))
						{
							infos.Add(infosList[i]);
						}
					}
					// Checks every count from 1 to n rather than stopping at the first hit, so suitPieceCount
					// keeps the highest j that has a pack.
					for (int j=1;j<=infos.Count;j++)
					{
						int packID = InscriptionDataManager.GetInscriptionSuitPackID(suits.Key, j, maxLv);
						if (packID != -1)
						{
							suitPieceCount = j;
							// A 10-piece pack is reported as 8, which still passes the callers' ≥
							// 8 tests.
							if (suitPieceCount.Equals(10))
							{
								suitPieceCount = 8;
							}
						}
					}
					return suitPieceCount;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the number of box entries, or 0 when the manager or the list is null or empty.
		/// </summary>
		private int GetCurInscriptionBoxNum()
		{
			if (inscriptionDataManagerObj!= null)
			{
				List<InscriptionBagInfo> infos = inscriptionDataManagerObj.GetInscriptionBoxInfos();
				if (infos!=null && infos.Count>0)
				{
					int curBoxNum = 0;
					for (int i = 0; i < infos.Count; i ++)
					{
						curBoxNum ++;
					}
					return curBoxNum;
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns -1 when the type is absent or its list is null.
		/// </summary>
		private int GetSameSuitTotalNum(int type)
		{
			int totalNum = -1;
			if (suitDataDic.ContainsKey(type))
			{
				List<InscriptionBagInfo> infoList = suitDataDic[type];
				if (infoList != null)
				{
					totalNum = infoList.Count;
					return totalNum;
				}
			}
			return totalNum;
		}
		
		/// <summary>
		/// Mirrors GetSameSuitTypeMaxLvNum, but it counts pieces strictly below maxLv and looks up
		/// packs at level 0. It returns -1 for an absent type.
		/// </summary>
		private int GetSameSuitTypeLowLvNum(int type)
		{
			List<InscriptionBagInfo> infos = new List<InscriptionBagInfo>();
			foreach (KeyValuePair<int, List<InscriptionBagInfo>> suits in suitDataDic)
			{
				if (suits.Key.Equals(type))
				{
					int suitPieceCount = 0;
					List<InscriptionBagInfo> infosList = suits.Value;
					for (int i=0;i<infosList.Count;i++)
					{
						if (infosList[i].strengthLevel < maxLv)
						{
							infos.Add(infosList[i]);
						}
					}
					for (int j=1;j<=infos.Count;j++)
					{
						int packID = InscriptionDataManager.GetInscriptionSuitPackID(suits.Key, j, 0);
						if (packID != -1)
						{
							suitPieceCount = j;
							if (suitPieceCount.Equals(10))
							{
								suitPieceCount = 8;
							}
						}
					}
					return suitPieceCount;
				}
			}
			return -1;
		}
		
		/// <summary>
		///全属性判断
		/// </summary>
		
		private bool IsShow
		{
			// activeInHierarchy is also false while any parent of the panel is inactive.
			get
			{
				return allPropPanel.activeInHierarchy;
			}
		}
		
		/// <summary>
		/// Hiding the panel destroys every tracked label at once. Showing it only activates the
		/// panel and creates no labels here.
		/// </summary>
		private void OnClickBtnShowPropLabels()
		{
			if (IsShow)
			{
				allPropPanel.gameObject.SetActive(false);
				for (int i=0;i<allPropLbNameList.Count;i++)
				{
					UILabel label = allPropLbNameList[i];
					if(label != null)
					{
						DelegateProxy.DestroyObjectImmediate(label);
					}
				}
				for (int i=0;i<allPropLbValList.Count;i++)
				{
					UILabel label = allPropLbValList[i];
					if(label != null)
					{
						DelegateProxy.DestroyObjectImmediate(label);
					}
				}
			}
			else
			{
				allPropPanel.gameObject.SetActive(true);
			}
		}

		public TABNAME GetTabType
		{
			get
		    {
				return TABNAME.INSCRIPTION;
			}
		}

		/// <summary>
		/// Detaches this tab from the container manager's view delegates, the money callbacks and
		/// custom message 624. It then destroys the attribute labels, nulls the UI references and
		/// empties the dictionaries and lists.
		/// </summary>
		public void Dispose()
		{
			if (Instance.Get<InscriptionContainerManager>() != null)
			{
				if (Instance.Get<InscriptionContainerManager>().onViewAddDelegate != null)
				{
					Instance.Get<InscriptionContainerManager>().onViewAddDelegate.RemoveCalls(on_view_add);
				}
				if (Instance.Get<InscriptionContainerManager>().onViewRemoveDelegate != null)
				{
					Instance.Get<InscriptionContainerManager>().onViewRemoveDelegate.RemoveCalls(on_view_remove);
				}
				if (Instance.Get<InscriptionContainerManager>().onViewChangeDelegate != null)
				{
					Instance.Get<InscriptionContainerManager>().onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
				}

				// The container-count delegate is only unhooked while the
				// InscriptionContainerManager instance exists.
				if (inscriptionDataManagerObj.onViewContainerNum!=null)
				{
					inscriptionDataManagerObj.onViewContainerNum.RemoveCalls(GetViewContainerNum);
				}
			}
			Instance.Get<MoneyData>().UnRegistCallback(OnSoulCryStalDataChanged);
			Instance.Get<MoneyData>().UnRegistCallback(OnIngotDataChanged);
			CustomSystem.UnRegistCustomCallback(624, RegistCallBackAndSynData);

			// Unlike the toggle, this uses Destroy on each label's GameObject, which Unity carries
			// out at the end of the frame.
			for (int i=0;i<allPropLbNameList.Count;i++)
			{
				UILabel label = allPropLbNameList[i];
				if(label != null)
				{
					UnityEngine.GameObject.Destroy(label.gameObject);
				}
			}
			for (int i=0;i<allPropLbValList.Count;i++)
			{
				UILabel label = allPropLbValList[i];
				if(label != null)
				{
					UnityEngine.GameObject.Destroy(label.gameObject);
				}
			}

			boxCollider = null;
			boxcolider1 = null;
			m_prefab = null;
			allPropBtn = null;
			allPropPanel = null;
			allPropBg = null;
			allPropDescLbl = null;
			allPropLblObj = null;
			propStringList.Clear();
			itemSlotsDic.Clear();
			mAllPropDic.Clear();
			tmpAllPropDic.Clear();
			tmpAllAddPropDic.Clear();
			suitTypeDic.Clear();
			suitDataDic.Clear();
			suitUIGrid = null;
			suitBtn = null;
			numLbl = null;
			desc = null;
			bagUIGrid = null;
			freshBtn = null;
			tsRoot = null;
			allBtn = null;
			hundunBtn = null;
			qiongqiBtn = null;
			taotieBtn = null;
			taowuBtn = null;
			hundunLbl = null;
			qiongqiLbl = null;
			taotieLbl = null;
			taowuLbl = null;
			m_selectFrame = null;
			soulCrystalParent = null;
			soulCrystalNum = null;
			decomposeBtn = null;
			sealSoulSuitBtn = null;
		}

		public class PropData
		{
			public string propName;
			public float propValue;
		}

		public class SuitData
		{
			public string suitName;
			public int num;
		}
		
		public enum itemState
		{
			New = 0,
			Locked = 1,
			None = 2
		}

		enum AutoDecompose
		{
			Close = 0,
			Open = 1
		}

		enum OpenSuitNum
		{
			OneSuit = 1,
			TwoSuit = 2,
			ThreeSuit = 3,
		}
		
		/// <summary>
		/// Values 1–4 are the int keys that the switches compare against after casting.
		/// </summary>
		enum SuitType
		{
			hundun = 1,
			qiongqi = 2,
			taotie = 3,
			taowu = 4
		}

		/// <summary>
		/// While mIsInitBtnLabel is false, the label follows mSelectSuitType, and any other value,
		/// including -1, uses ui_Inscription_003. While it is true, one call sets
		/// ui_Inscription_002 and clears the flag, so the next call uses the suit text.
		/// </summary>
		private void SetFreshBtnLabel()
		{
			if (!mIsInitBtnLabel)
			{
				switch(mSelectSuitType)
				{
				case (int)SuitType.hundun:	
					mlbFsreshBtn.text = TextManager.GetUIString("Inscription1");
					break;
				case (int)SuitType.qiongqi:
					mlbFsreshBtn.text = TextManager.GetUIString("Inscription2");
					break;
				case (int)SuitType.taotie:
					mlbFsreshBtn.text = TextManager.GetUIString("Inscription3");				
					break;
				case (int)SuitType.taowu:
					mlbFsreshBtn.text = TextManager.GetUIString("Inscription4");
					break;
				default:
					mlbFsreshBtn.text = TextManager.GetUIString("ui_Inscription_003");
					break;				
				}
				return;
			}
			
			mlbFsreshBtn.text = TextManager.GetUIString("ui_Inscription_002");
			mIsInitBtnLabel = false;
		}

		/// <summary>
		/// -1 clears both the equipment-type and suit-type selection before the label is refreshed.
		/// </summary>
		private void ResetSelectInfo()
		{
			_curSelectedEquipType = -1;
			mSelectSuitType = -1;
			SetFreshBtnLabel();
		}

		/// <summary>
		/// Counts 1, 2, 3 and 4 map to fixed x offsets; the case for 4 is written with
		/// SuitType.taowu, whose value is 4. Any other count leaves the grid where it is.
		/// </summary>
		private void SetSuitGridPos(int fShowNums)
		{
			switch(fShowNums)
			{
			case (int)OpenSuitNum.OneSuit:
				SetSuitGridNode(0f);
				break;
			case (int)OpenSuitNum.TwoSuit:
				SetSuitGridNode(-36.9f);
				break;
			case (int)OpenSuitNum.ThreeSuit:
				SetSuitGridNode(-84.2f);
				break;
			case (int)SuitType.taowu:
				SetSuitGridNode(-134.06f);
				break;
			}
		}

		/// <summary>
		/// Keeps the grid's current y, sets x and resets z to 0.
		/// </summary>
		private void SetSuitGridNode(float fX)
		{
			Vector3 vTemp = Vector3.zero;
			vTemp.x = fX;
			vTemp.y = suitUIGrid.transform.localPosition.y;
			suitUIGrid.transform.localPosition = vTemp;
		}
		
		private void SetSelectShow(bool isShow)
		{
			if(m_selectFrame  != null)
			{
				m_selectFrame.gameObject.SetActive(isShow);
			}
		}
		
		/// <summary>
		/// Removes only a direct child with that exact name. It does nothing if the transform is
		/// null, the name is empty or the child is missing.
		/// </summary>
		private void DestroyOneEffect(Transform fTran,string fEffectName)
		{
			if(fTran != null && !string.IsNullOrEmpty(fEffectName))
			{
				Transform fzEffect = fTran.FindChild(fEffectName);
				if(fzEffect != null)
				{
					DelegateProxy.DestroyObjectImmediate(fzEffect.gameObject);	
				}
			}
		}
		
		/// <summary>
		/// Tries every name listed in InscriptionDataManager.effectNames on the same transform.
		/// </summary>
		private void DestroyNodeEffect(Transform effect)
		{
			for(int i=0;i<InscriptionDataManager.effectNames.Length;i++)
			{
				DestroyOneEffect(effect,InscriptionDataManager.effectNames[i]);
			}
		}
	}
}

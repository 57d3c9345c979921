/*
 * Shows the forging options for the equipment the player selects in the strengthen panel.
 * OnSelectItem picks a layout from the item's quality, star level and stage. Quality 4 items get
 * an ordinary cast view or a red-cast view. Quality 6 items get a maxed view, a stage-advance view
 * or an infuse-soul view. Any other quality gets the cannot-cast panel. OnSelectItem first stores
 * equipIndex and castData, and the helpers then fill the old slot (oldTran) with the material and
 * the new slot (newTran) with the output. The helpers also write shared fields
 * (mBloodCastStoneCount, data, isMax), and most paths finish by calling OnShowXueHunValue to show
 * or hide the blood-soul balance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class StrengthenPanel : IView
{
	public partial class CastExecutor : IStrengthenPanelTab
	{
		/// <summary>
		/// Stores the slot index and hides the arrow button, then switches panels based on
		/// packinfo.quality. A null packinfo only logs a warning and leaves every panel and field
		/// as it was.
		/// </summary>
		public void OnSelectItem(int index, PackItemInfo packinfo)
		{
			if (packinfo == null)
			{
				LogSystem.LogWarning("StrengthenPanel+CastExecutor.OnSelectItem : packinfo is null ");
			}
			else
			{
				equipIndex = index;
				if (ArrowBtn != null)
				{
					ArrowBtn.gameObject.SetActive(false);
				}
				// Quality 4 looks up castData with the item as the cast material first. If that
				// finds nothing it retries with the item as a cast output, so an item on either
				// side of a cast row finds it.
				if (packinfo.quality == 4)
				{
					castData = EquipStrengthenConfiger.GetCastConfigByEquip(packinfo.itemId);
					if (castData == null)
					{
						castData = EquipStrengthenConfiger.GetCastConfigByOutEquip(packinfo.itemId);
					}
					// Items whose limit level reaches RedCfgManager.s_RedInfo.MinLevel take the
					// red-cast layout. Example: with MinLevel 60, an item of level 60 goes here
					// and one of level 59 takes the ordinary cast branch below.
					int iLimitLevel = ItemManager.GetEquipItemInfo(packinfo.itemId).iLimitLevel;
					if (iLimitLevel >= RedCfgManager.s_RedInfo.MinLevel)
					{
						canNotCastPart.SetActive(false);
						canCastPart.SetActive(false);
						canCastRedtPart.SetActive(true);
						infuseSoulParent.SetActive(false);
						castParent.SetActive(false);
						parent.SetActive(false);
						redEquipParent.SetActive(true);
						// The old slot shows the material and the new slot shows the output.
						// Passing true as the last argument makes ShowCastData fill the new-side
						// labels with red properties.
						ShowCastData(packinfo, index, castData.MaterialEquip, castData.MaterialColor, oldTran);
						ShowCastData(packinfo, index, castData.OutputEquip, castData.OutputColor, newTran, true);
						if (luckyLbl != null)
						{
							luckyLbl.gameObject.SetActive(true);
							luckyLbl.text = string.Format(TextManager.GetUIString("UI17020"), castData.luckyRate);
						}
						if (bloodCastBtn != null)
						{
							bloodCastBtn.gameObject.SetActive(false);
						}
						if (raiseStarBtn != null)
						{
							raiseStarBtn.gameObject.SetActive(false);
						}
						if (changeSoulBtn != null)
						{
							changeSoulBtn.gameObject.SetActive(false);
						}
						// Of the four action buttons, only the red-cast button stays visible in
						// this layout.
						if (redCastBtn != null)
						{
							redCastBtn.gameObject.SetActive(true);
						}
					}
					else
					{
						// A missing cast row returns at once with only the cannot-cast panel
						// shown. This is the one quality-4 path that skips the OnShowXueHunValue
						// call below.
						if (castData == null)
						{
							canNotCastPart.SetActive(true);
							canCastPart.SetActive(false);
							canCastRedtPart.SetActive(false);
							return;
						}
						canNotCastPart.SetActive(false);
						canCastPart.SetActive(true);
						canCastRedtPart.SetActive(false);
						originalEquipInfo.OnRefresh(index, castData.MaterialEquip, castData.MaterialColor, false);
						outEquipInfo.OnRefresh(index, castData.OutputEquip, castData.OutputColor, true);
						// The owned count of the accessory is passed next to the required
						// AccessoryCount so the consume widget can show both. The smelt currency
						// is passed the same way, as the cost against the MoneyData balance.
						int itemCountByItemId = PackageDataManager.Instance.GetItemCountByItemId(castData.Accessory);
						cosumeItemInfo.OnRefresh(castData.Accessory, castData.AccessoryCount, itemCountByItemId);
						cosumeCorpperInfo.OnRefresh("CapitalSmelt", castData.SmeltPoint, Instance.Get<MoneyData>().MSmelt);
						if (luckyLabel != null)
						{
							luckyLabel.text = string.Format(TextManager.GetUIString("UI17019"), castData.luckyRate);
						}
					}
					// Both quality-4 layouts that get this far show the blood-soul icon and count.
					OnShowXueHunValue(true);
					return;
				}
				// Quality 6 is split three ways. Full stage and full star gives the maxed view,
				// full star alone gives the stage-advance view, and anything else gives the
				// infuse-soul view.
				if (packinfo.quality == 6)
				{
					castData = EquipStrengthenConfiger.GetCastConfigByEquip(packinfo.itemId);
					if (castData == null)
					{
						castData = EquipStrengthenConfiger.GetCastConfigByOutEquip(packinfo.itemId);
					}
					// Maxed equipment shows the blood-cast and change-soul buttons and hides
					// raise-star, red-cast and the infuse-soul help. OnShowCurMax then draws both
					// slots at the top stage.
					if (packinfo.redStageLevel == RedCfgManager.s_RedInfo.StageMax && packinfo.redStarLevel == RedCfgManager.s_RedInfo.FullStar)
					{
						canNotCastPart.SetActive(false);
						canCastPart.SetActive(false);
						infuseSoulParent.SetActive(false);
						castParent.SetActive(false);
						parent.SetActive(false);
						canCastRedtPart.SetActive(true);
						redEquipParent.SetActive(true);
						if (luckyLbl != null)
						{
							luckyLbl.gameObject.SetActive(true);
							luckyLbl.text = string.Format(TextManager.GetUIString("UI17020"), castData.luckyRate);
						}
						if (bloodCastBtn != null)
						{
							bloodCastBtn.gameObject.SetActive(true);
						}
						if (changeSoulBtn != null)
						{
							changeSoulBtn.gameObject.SetActive(true);
						}
						if (raiseStarBtn != null)
						{
							raiseStarBtn.gameObject.SetActive(false);
						}
						if (redCastBtn != null)
						{
							redCastBtn.gameObject.SetActive(false);
						}
						if (mInfuseSoulHelpBtn != null)
						{
							mInfuseSoulHelpBtn.gameObject.SetActive(false);
						}
						OnShowCurMax(packinfo, equipIndex, castData.MaterialEquip, castData.MaterialColor, oldTran);
						OnShowCurMax(packinfo, equipIndex, castData.OutputEquip, castData.OutputColor, newTran, true);
						OnShowChangeSoulData(packinfo, equipIndex);
						OnShowXueHunValue(true);
						return;
					}
					canNotCastPart.SetActive(false);
					canCastPart.SetActive(false);
					canCastRedtPart.SetActive(true);
					// Stars are full but the stage is not at StageMax, so OnShowAdvanceData draws
					// the material and the output for moving to the next stage.
					if (packinfo.redStarLevel == RedCfgManager.s_RedInfo.FullStar)
					{
						if (mInfuseSoulHelpBtn != null)
						{
							mInfuseSoulHelpBtn.gameObject.SetActive(false);
						}
						infuseSoulParent.SetActive(false);
						castParent.SetActive(false);
						parent.SetActive(false);
						redEquipParent.SetActive(true);
						OnShowAdvanceData(packinfo, equipIndex, castData.MaterialEquip, castData.MaterialColor, oldTran, false);
						OnShowAdvanceData(packinfo, equipIndex, castData.OutputEquip, castData.OutputColor, newTran, true);
						OnShowChangeSoulData(packinfo, equipIndex);
						if (luckyLbl != null)
						{
							luckyLbl.gameObject.SetActive(true);
							luckyLbl.text = string.Format(TextManager.GetUIString("UI17020"), castData.luckyRate);
						}
						if (bloodCastBtn != null)
						{
							bloodCastBtn.gameObject.SetActive(true);
						}
						if (changeSoulBtn != null)
						{
							changeSoulBtn.gameObject.SetActive(true);
						}
						if (raiseStarBtn != null)
						{
							raiseStarBtn.gameObject.SetActive(false);
						}
						if (redCastBtn != null)
						{
							redCastBtn.gameObject.SetActive(false);
						}
						OnShowXueHunValue(true);
					}
					else
					{
						// Stars are not yet full, so this is the infuse-soul view. Raise-star and
						// change-soul are shown, blood-cast is hidden, and
						// OnShowXueHunValue(false) is the only call on this path that hides the
						// blood-soul display.
						if (mInfuseSoulHelpBtn != null)
						{
							mInfuseSoulHelpBtn.gameObject.SetActive(true);
						}
						infuseSoulParent.SetActive(false);
						castParent.SetActive(false);
						parent.SetActive(false);
						redEquipParent.SetActive(true);
						OnShowInfuseSoulData(packinfo, equipIndex, castData.MaterialEquip, castData.MaterialColor, oldTran);
						OnShowInfuseSoulData(packinfo, equipIndex, castData.MaterialEquip, castData.MaterialColor, newTran, true);
						if (luckyLbl != null)
						{
							luckyLbl.gameObject.SetActive(true);
							luckyLbl.text = string.Format(TextManager.GetUIString("UI17020"), castData.luckyRate);
						}
						if (bloodCastBtn != null)
						{
							bloodCastBtn.gameObject.SetActive(false);
						}
						if (raiseStarBtn != null)
						{
							raiseStarBtn.gameObject.SetActive(true);
						}
						if (changeSoulBtn != null)
						{
							changeSoulBtn.gameObject.SetActive(true);
						}
						if (redCastBtn != null)
						{
							redCastBtn.gameObject.SetActive(false);
						}
						OnShowChangeSoulData(packinfo, equipIndex);
						OnShowXueHunValue(false);
					}
				}
				else
				{
					// Any quality other than 4 or 6 can't be cast, but the blood-soul balance is
					// still shown.
					canNotCastPart.SetActive(true);
					canCastPart.SetActive(false);
					canCastRedtPart.SetActive(false);
					OnShowXueHunValue(true);
				}
			}
		}

		/// <summary>
		/// Toggles the blood-soul icon and label together. Because activeSelf is read right after
		/// SetActive(isShow), the texture and text are refreshed only when isShow is true. A
		/// missing item info or icon path leaves the old texture in place.
		/// </summary>
		private void OnShowXueHunValue(bool isShow)
		{
			if (xuehunTex != null)
			{
				xuehunTex.gameObject.SetActive(isShow);
				if (xuehunTex.gameObject.activeSelf)
				{
					ItemInfo itemInfo = UtilsProp.GetItemInfo("CapitalBloodSoul");
					if (itemInfo != null)
					{
						string itemIconPath = UtilsProp.GetItemIconPath(itemInfo.strID);
						if (itemIconPath != null)
						{
							UtilTools.SetMainTexture(xuehunTex, itemIconPath);
						}
					}
				}
			}
			// A missing label ends the method here, but the icon has already been handled on its
			// own above.
			if (!(xuehunLbl != null))
			{
				return;
			}
			xuehunLbl.gameObject.SetActive(isShow);
			if (xuehunLbl.gameObject.activeSelf)
			{
				xuehunLbl.text = Instance.Get<MoneyData>().MBloodSoul.ToString();
			}
		}

		/// <summary>
		/// Draws one slot for maxed red equipment. The icon path, item id and quality are written
		/// onto the object returned by info.Clone(), not onto info itself, before ItemObjectShow
		/// renders it.
		/// </summary>
		private void OnShowCurMax(PackItemInfo info, int selectedEquipIndex, string equipID, int quality, Transform equipTran, bool isNewEquip = false)
		{
			if (info == null)
			{
				return;
			}
			CRoleObject mRole = ObjectManager.mRole;
			if (mRole == null)
			{
				return;
			}
			EquipItemInfo equipItemInfo = ItemManager.GetEquipItemInfo(equipID);
			PackItemInfo packItemInfo = info.Clone();
			// Slots 1 and 11 take the icon straight from IconEquipPath. Every other slot adds the
			// role's job as a folder, e.g. job 2 gives IconEquipPath + "2/" + strPhoto.
			if (selectedEquipIndex == 1 || selectedEquipIndex == 11)
			{
				packItemInfo.iconPath = UtilTools.StringBuilder(ResourceDefine.IconEquipPath, equipItemInfo.strPhoto);
			}
			else
			{
				packItemInfo.iconPath = UtilTools.StringBuilder(ResourceDefine.IconEquipPath, mRole.job, "/", equipItemInfo.strPhoto);
			}
			packItemInfo.itemId = equipItemInfo.strID;
			packItemInfo.quality = quality;
			ItemObjectShow.SingleItemShow(packItemInfo, equipTran, 0);
			if (oldStackNum != null)
			{
				oldStackNum.gameObject.SetActive(false);
			}
			if (isNewEquip)
			{
				// The new slot's step sprite is redStageLevel + 1 while the old slot's is
				// redStageLevel. Example: level 2 gives step "3" on the new side and "2" on the
				// old side.
				if (info.redStageLevel >= 0)
				{
					if (newSubScript != null)
					{
						newSubScript.gameObject.SetActive(true);
						UISprite stepSprite = newSubScript.transform.FindChild("step").GetComponent<UISprite>();
						if (stepSprite != null)
						{
							stepSprite.spriteName = (info.redStageLevel + 1).ToString();
							stepSprite.MakePixelPerfect();
						}
					}
					if (newStars != null)
					{
						newStars.SetActive(true);
						// Every star on the new side is set to "xing1", while the old side below
						// uses "xing3" for all of its stars.
						for (int i = 0; i < newStarList.Count; i++)
						{
							newStarList[i].spriteName = "xing1";
						}
					}
					newName.text = LabelTool.Quality(TextManager.GetNameString(equipID), quality);
					// For the same level, the new side uses the stage sprite the old side uses for
					// the next level: level 2 gives "sanjie" here and "erjie" below. A level
					// outside 1 to 3 keeps whatever sprite was set before.
					if (info.redStageLevel == 1)
					{
						newStage.spriteName = "erjie";
					}
					else if (info.redStageLevel == 2)
					{
						newStage.spriteName = "sanjie";
					}
					else if (info.redStageLevel == 3)
					{
						newStage.spriteName = "sijie";
					}
					newStage.MakePixelPerfect();
					if (newAddDics != null)
					{
						newAddDics.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				if (info.redStageLevel >= 0)
				{
					if (oldSubScript != null)
					{
						oldSubScript.gameObject.SetActive(true);
						UISprite stepSprite = oldSubScript.transform.FindChild("step").GetComponent<UISprite>();
						if (stepSprite != null)
						{
							stepSprite.spriteName = info.redStageLevel.ToString();
							stepSprite.MakePixelPerfect();
						}
					}
					if (oldStars != null)
					{
						oldStars.SetActive(true);
						for (int j = 0; j < oldStarList.Count; j++)
						{
							oldStarList[j].spriteName = "xing3";
						}
					}
					oldName.text = LabelTool.Quality(TextManager.GetNameString(equipID), quality);
					if (info.redStageLevel == 1)
					{
						oldStage.spriteName = "yijie";
					}
					else if (info.redStageLevel == 2)
					{
						oldStage.spriteName = "erjie";
					}
					else if (info.redStageLevel == 3)
					{
						oldStage.spriteName = "sanjie";
					}
					oldStage.MakePixelPerfect();
				}
				if (oldAddDics != null)
				{
					oldAddDics.gameObject.SetActive(false);
				}
			}
			// The cast row is looked up again from info.itemId, material side first and then
			// output side, to fill the accessory icon, the stone count and the smelt cost. If
			// neither lookup finds a row, all of this and the property display are skipped.
			CastConfigData castConfigData = EquipStrengthenConfiger.GetCastConfigByEquip(info.itemId);
			if (castConfigData == null)
			{
				castConfigData = EquipStrengthenConfiger.GetCastConfigByOutEquip(info.itemId);
			}
			if (castConfigData != null)
			{
				if (itemConsumeIcon != null)
				{
					ItemInfo itemInfo = UtilsProp.GetItemInfo(castConfigData.Accessory);
					if (itemInfo != null)
					{
						string itemIconPath = UtilsProp.GetItemIconPath(itemInfo.strID);
						if (itemIconPath != null)
						{
							UtilTools.SetMainTexture(itemConsumeIcon, itemIconPath);
						}
					}
				}
				// The owned stone count is kept in the mBloodCastStoneCount field, not a local, so
				// other members of the class can read it after this call.
				mBloodCastStoneCount = PackageDataManager.Instance.GetItemCountByItemId(castConfigData.Accessory);
				OnRefreshBloodCastStone(castConfigData.Accessory, castConfigData.AccessoryCount, mBloodCastStoneCount);
				if (corpperIcon != null)
				{
					ItemInfo capitalInfo = UtilsProp.GetItemInfo("CapitalSmelt");
					if (capitalInfo != null)
					{
						string capitalIconPath = UtilsProp.GetItemIconPath(capitalInfo.strID);
						if (capitalIconPath != null)
						{
							UtilTools.SetMainTexture(corpperIcon, capitalIconPath);
						}
					}
				}
				OnUpdateSmeltValue(castConfigData.SmeltPoint, Instance.Get<MoneyData>().MSmelt);
				OnShowCastProp(info, castConfigData.MaterialEquip, castConfigData.MaterialColor, equipIndex, false);
				// isMax is set between the two OnShowCastProp calls, so the material-side call
				// runs with whatever value it had before and the output-side call always sees
				// true.
				isMax = true;
				OnShowCastProp(info, castConfigData.OutputEquip, castConfigData.OutputColor, equipIndex, true);
			}
		}

		/// <summary>
		/// Maps quality 6 to 5 and returns every other value unchanged, e.g. 6 gives 5 and 4 gives
		/// 4. It is used only for the icon quality in ShowCastData; the name label there still uses
		/// the raw quality.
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
		/// Fills one slot of the red-cast preview. The new side shows the output's base, red and
		/// extra properties, and the old side shows the base property plus the extra properties of
		/// the equipment currently worn in selectedEquipIndex.
		/// </summary>
		private void ShowCastData(PackItemInfo info, int selectedEquipIndex, string equipID, int quality, Transform equipTran, bool isNewEquip = false)
		{
			if (info == null)
			{
				return;
			}
			CRoleObject mRole = ObjectManager.mRole;
			if (mRole == null)
			{
				return;
			}
			EquipItemInfo equipItemInfo = ItemManager.GetEquipItemInfo(equipID);
			PackItemInfo packItemInfo = info.Clone();
			if (selectedEquipIndex == 1 || selectedEquipIndex == 11)
			{
				packItemInfo.iconPath = UtilTools.StringBuilder(ResourceDefine.IconEquipPath, equipItemInfo.strPhoto);
			}
			else
			{
				packItemInfo.iconPath = UtilTools.StringBuilder(ResourceDefine.IconEquipPath, mRole.job, "/", equipItemInfo.strPhoto);
			}
			packItemInfo.itemId = equipItemInfo.strID;
			packItemInfo.quality = ParseRedEquipQuality(quality);
			ItemObjectShow.SingleItemShow(packItemInfo, equipTran, 0);
			if (isNewEquip)
			{
				// The red-cast row for the output item supplies RedPackage, which selects the red
				// property list shown further down.
				RedCastConfigData redCastConfigByEquipID = EquipStrengthenConfiger.GetRedCastConfigByEquipID(equipID);
				newSubScript.gameObject.SetActive(false);
				if (newStars != null)
				{
					newStars.SetActive(true);
					for (int i = 0; i < newStarList.Count; i++)
					{
						newStarList[i].spriteName = "xing1";
					}
				}
				newName.text = LabelTool.Quality(TextManager.GetNameString(equipID), quality);
				if (newStage != null)
				{
					newStage.spriteName = "weijinjie";
					newStage.MakePixelPerfect();
				}
				List<object> equipBaseProperty = UtilsProp.GetEquipBaseProperty(equipID, quality);
				// Only the first base property is shown, and an empty list leaves newBase1 with
				// its previous text.
				if (equipBaseProperty.Count > 0)
				{
					BasePackInfo basePackInfo = equipBaseProperty[0] as BasePackInfo;
					if (basePackInfo != null)
					{
						string baseName = UtilTools.StringBuilder("[FEBE00]", TextManager.GetUIString(basePackInfo.ValueName), "[-]");
						string baseValue = LabelTool.GreenString(UtilTools.StringBuilder("  ", TextManager.GetString("UI210026"), basePackInfo.ValueNum));
						newBase1.color = Color.white;
						newBase1.text = UtilTools.StringBuilder(baseName, baseValue);
					}
				}
				// All red-property labels are cleared first, so an item with fewer properties than
				// the last one leaves no stale lines behind.
				for (int j = 0; j < newBasePropList.Count; j++)
				{
					newBasePropList[j].text = string.Empty;
				}
				int shownCount = 0;
				List<object> redEquipBaseProperty = UtilsProp.GetRedEquipBaseProperty(redCastConfigByEquipID.RedPackage.ToString());
				// shownCount counts labels actually filled. Null entries are skipped without using
				// up a label, and entries beyond newBasePropList.Count are dropped.
				for (int k = 0; k < redEquipBaseProperty.Count; k++)
				{
					BasePackInfo redProp = redEquipBaseProperty[k] as BasePackInfo;
					if (redProp == null || shownCount >= newBasePropList.Count)
					{
						continue;
					}
					string propName = TextManager.GetUIString(redProp.ValueName);
					string propValue = string.Empty;
					// Rate properties are divided by 100 and shown with a percent sign, so a
					// ValueNum of "1500" displays as 15%.
					if (redProp.ValueName.Contains("AddHurtRate") || redProp.ValueName.Contains("DecHurtRate") || redProp.ValueName.Contains("HealRate"))
					{
						float percent = UtilTools.FloatParse(redProp.ValueNum) / 100f;
						propValue = LabelTool.RedString(UtilTools.StringBuilder("  ", TextManager.GetString("UI210026"), percent.ToString(), "%"));
					}
					else
					{
						propValue = LabelTool.RedString(UtilTools.StringBuilder("  ", TextManager.GetString("UI210026"), redProp.ValueNum));
					}
					newBasePropList[shownCount].color = Color.red;
					newBasePropList[shownCount].text = UtilTools.StringBuilder(propName, propValue);
					shownCount++;
				}
				PackItemInfo previewItem = new PackItemInfo();
				previewItem.itemId = equipID;
				previewItem.quality = quality;
				// The preview item's addPackage is strAddPackage plus quality times 1000, e.g.
				// "12" with quality 6 gives 6012. modifyPackage is built the same way from
				// strModifyLevel but stored as a string.
				previewItem.addPackage = UtilTools.IntParse(equipItemInfo.strAddPackage) + quality * 1000;
				int rawModify = UtilTools.IntParse(equipItemInfo.strModifyLevel) + quality * 1000;
				previewItem.modifyPackage = rawModify.ToString();
				List<object> equipExtraPropRange = UtilsProp.GetEquipExtraPropRange(previewItem);
				for (int l = 0; l < equipExtraPropRange.Count; l++)
				{
					BasePackInfo extraProp = equipExtraPropRange[l] as BasePackInfo;
					string extraName = UtilTools.StringBuilder("[FEBE00]", TextManager.GetUIString(extraProp.ValueName), "[-]");
					string extraValue = LabelTool.GreenString(UtilTools.StringBuilder("  ", TextManager.GetString("UI210026"), extraProp.ValueNum));
					// Extra properties beyond the number of labels are dropped. Labels past the
					// property count keep their previous state, because this loop never hides
					// them.
					if (l < newAddPropList.Count)
					{
						newAddPropList[l].gameObject.SetActive(true);
						newAddPropList[l].color = Color.white;
						newAddPropList[l].text = UtilTools.StringBuilder(extraName, extraValue);
					}
				}
				if (newAddDics != null)
				{
					newAddDics.gameObject.SetActive(false);
				}
			}
			else
			{
				// The old side hides the step badge and the stars and blanks the stage sprite.
				oldSubScript.gameObject.SetActive(false);
				oldStars.SetActive(false);
				oldName.text = LabelTool.Quality(TextManager.GetNameString(equipID), quality);
				oldStage.spriteName = string.Empty;
				List<object> equipBaseProperty = UtilsProp.GetEquipBaseProperty(equipID, quality);
				if (equipBaseProperty.Count > 0)
				{
					BasePackInfo basePackInfo = equipBaseProperty[0] as BasePackInfo;
					if (basePackInfo != null)
					{
						string baseName = UtilTools.StringBuilder("[FEBE00]", TextManager.GetUIString(basePackInfo.ValueName), "[-]");
						string baseValue = LabelTool.GreenString(UtilTools.StringBuilder("  ", TextManager.GetString("UI210026"), basePackInfo.ValueNum));
						oldBase1.color = Color.white;
						oldBase1.text = UtilTools.StringBuilder(baseName, baseValue);
					}
				}
				for (int m = 0; m < oldBasePropList.Count; m++)
				{
					oldBasePropList[m].text = string.Empty;
				}
				// Extra properties on the old side come from the equipment worn in
				// selectedEquipIndex via RoleEquipmentInfo, not from the info argument.
				PackItemInfo equipDataByIndex = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(selectedEquipIndex);
				List<object> equipExtraProp = UtilsProp.GetEquipExtraProp(equipDataByIndex);
				for (int n = 0; n < equipExtraProp.Count; n++)
				{
					BasePackInfo extraProp = equipExtraProp[n] as BasePackInfo;
					string extraName = UtilTools.StringBuilder("[FEBE00]", TextManager.GetUIString(extraProp.ValueName), "[-]");
					string extraValue = LabelTool.GreenString(UtilTools.StringBuilder("  ", TextManager.GetString("UI210026"), extraProp.ValueNum));
					if (n < oldAddPropList.Count)
					{
						oldAddPropList[n].gameObject.SetActive(true);
						oldAddPropList[n].color = Color.white;
						oldAddPropList[n].text = UtilTools.StringBuilder(extraName, extraValue);
					}
				}
				if (oldAddDics != null)
				{
					oldAddDics.gameObject.SetActive(false);
				}
			}
			// Refreshes the accessory icon, the stone count and the smelt cost the same way
			// OnShowCurMax does, but without drawing any cast properties.
			CastConfigData castConfigData = EquipStrengthenConfiger.GetCastConfigByEquip(info.itemId);
			if (castConfigData == null)
			{
				castConfigData = EquipStrengthenConfiger.GetCastConfigByOutEquip(info.itemId);
			}
			if (castConfigData != null)
			{
				if (itemConsumeIcon != null)
				{
					ItemInfo itemInfo = UtilsProp.GetItemInfo(castConfigData.Accessory);
					if (itemInfo != null)
					{
						string itemIconPath = UtilsProp.GetItemIconPath(itemInfo.strID);
						if (itemIconPath != null)
						{
							UtilTools.SetMainTexture(itemConsumeIcon, itemIconPath);
						}
					}
				}
				mBloodCastStoneCount = PackageDataManager.Instance.GetItemCountByItemId(castConfigData.Accessory);
				OnRefreshBloodCastStone(castConfigData.Accessory, castConfigData.AccessoryCount, mBloodCastStoneCount);
				if (corpperIcon != null)
				{
					ItemInfo capitalInfo = UtilsProp.GetItemInfo("CapitalSmelt");
					if (capitalInfo != null)
					{
						string capitalIconPath = UtilsProp.GetItemIconPath(capitalInfo.strID);
						if (capitalIconPath != null)
						{
							UtilTools.SetMainTexture(corpperIcon, capitalIconPath);
						}
					}
				}
				OnUpdateSmeltValue(castConfigData.SmeltPoint, Instance.Get<MoneyData>().MSmelt);
			}
		}

		/// <summary>
		/// Draws one slot of the infuse-soul view and refreshes the consume and cost widgets for
		/// the next star. The data field is set from info.itemId before the role check, so it is
		/// updated even when the method then returns early.
		/// </summary>
		private void OnShowInfuseSoulData(PackItemInfo info, int selectedEquipIndex, string equipID, int quality, Transform equipTran, bool isNewEquip = false)
		{
			if (info == null)
			{
				return;
			}
			data = EquipStrengthenConfiger.GetRedCastConfigByEquipID(info.itemId);
			CRoleObject mRole = ObjectManager.mRole;
			if (mRole == null)
			{
				return;
			}
			EquipItemInfo equipItemInfo = ItemManager.GetEquipItemInfo(equipID);
			PackItemInfo packItemInfo = info.Clone();
			if (selectedEquipIndex == 1 || selectedEquipIndex == 11)
			{
				packItemInfo.iconPath = UtilTools.StringBuilder(ResourceDefine.IconEquipPath, equipItemInfo.strPhoto);
			}
			else
			{
				packItemInfo.iconPath = UtilTools.StringBuilder(ResourceDefine.IconEquipPath, mRole.job, "/", equipItemInfo.strPhoto);
			}
			packItemInfo.itemId = equipItemInfo.strID;
			packItemInfo.quality = quality;
			ItemObjectShow.SingleItemShow(packItemInfo, equipTran, 0);
			if (oldStackNum != null)
			{
				oldStackNum.gameObject.SetActive(false);
			}
			if (isNewEquip)
			{
				// The step badge appears only when redStageLevel is above 0 (OnShowCurMax uses >=
				// 0). At level 0 the badge is hidden.
				if (info.redStageLevel > 0)
				{
					if (newSubScript != null)
					{
						newSubScript.gameObject.SetActive(true);
						UISprite stepSprite = newSubScript.transform.FindChild("step").GetComponent<UISprite>();
						if (stepSprite != null)
						{
							stepSprite.spriteName = info.redStageLevel.ToString();
							stepSprite.MakePixelPerfect();
						}
					}
				}
				else if (newSubScript != null)
				{
					newSubScript.gameObject.SetActive(false);
				}
				if (newStars != null)
				{
					newStars.SetActive(true);
					// The new side shows the next star level, capped at FullStar. Example: with
					// FullStar 5, a redStarLevel of 3 shows 4 stars, and a redStarLevel of 5 stays
					// at 5.
					if (info.redStarLevel + 1 > RedCfgManager.s_RedInfo.FullStar)
					{
						ShowStars(RedCfgManager.s_RedInfo.FullStar, maxRedStarLv, newStarList);
					}
					else
					{
						ShowStars(info.redStarLevel + 1, maxRedStarLv, newStarList);
					}
				}
				newName.text = LabelTool.Quality(TextManager.GetNameString(equipID), quality);
				// _stageLv is indexed by redStageLevel. An index past its end logs an error and
				// leaves the stage sprite unchanged instead of throwing.
				if (_stageLv != null && _stageLv.Length > 0)
				{
					if (info.redStageLevel >= _stageLv.Length)
					{
						LogSystem.LogError("Index out of range~!");
					}
					else
					{
						newStage.spriteName = _stageLv[info.redStageLevel];
						newStage.MakePixelPerfect();
					}
				}
				// The add-dics panel is shown and every extra-property label on this side is
				// hidden.
				if (newAddDics != null)
				{
					newAddDics.gameObject.SetActive(true);
				}
				if (newAddPropList != null)
				{
					for (int i = 0; i < newAddPropList.Count; i++)
					{
						newAddPropList[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				if (info.redStageLevel > 0)
				{
					if (oldSubScript != null)
					{
						oldSubScript.gameObject.SetActive(true);
						UISprite stepSprite = oldSubScript.transform.FindChild("step").GetComponent<UISprite>();
						if (stepSprite != null)
						{
							stepSprite.spriteName = info.redStageLevel.ToString();
							stepSprite.MakePixelPerfect();
						}
					}
				}
				else if (oldSubScript != null)
				{
					oldSubScript.gameObject.SetActive(false);
				}
				if (oldStars != null)
				{
					oldStars.SetActive(true);
					// The old side shows the current redStarLevel, with no cap.
					ShowStars(info.redStarLevel, maxRedStarLv, oldStarList);
				}
				oldName.text = LabelTool.Quality(TextManager.GetNameString(equipID), quality);
				if (_stageLv != null && _stageLv.Length > 0)
				{
					if (info.redStageLevel >= _stageLv.Length)
					{
						LogSystem.LogError("Index out of range~!");
					}
					else
					{
						oldStage.spriteName = _stageLv[info.redStageLevel];
						oldStage.MakePixelPerfect();
					}
				}
				if (oldAddDics != null)
				{
					oldAddDics.gameObject.SetActive(true);
				}
				if (oldAddPropList != null)
				{
					for (int j = 0; j < oldAddPropList.Count; j++)
					{
						oldAddPropList[j].gameObject.SetActive(false);
					}
				}
			}
			// The cost row is the red package for equipID at the next star (redStarLevel + 1). Its
			// ConsumItem and Capital fill the consume and currency icons, and CapitalAmount is
			// checked against the MBloodSoul balance.
			RedCastConfigData redCastConfigByRedPackage = EquipStrengthenConfiger.GetRedCastConfigByRedPackage(equipID, info.redStarLevel + 1);
			if (redCastConfigByRedPackage != null)
			{
				if (itemConsumeIcon != null)
				{
					ItemInfo itemInfo = UtilsProp.GetItemInfo(redCastConfigByRedPackage.ConsumItem);
					if (itemInfo != null)
					{
						string itemIconPath = UtilsProp.GetItemIconPath(itemInfo.strID);
						if (itemIconPath != null)
						{
							UtilTools.SetMainTexture(itemConsumeIcon, itemIconPath);
						}
					}
				}
				OnUpdateBloodCastStoneValue(redCastConfigByRedPackage);
				if (corpperIcon != null)
				{
					ItemInfo capitalInfo = UtilsProp.GetItemInfo(redCastConfigByRedPackage.Capital);
					if (capitalInfo != null)
					{
						string capitalIconPath = UtilsProp.GetItemIconPath(capitalInfo.strID);
						if (capitalIconPath != null)
						{
							UtilTools.SetMainTexture(corpperIcon, capitalIconPath);
						}
					}
				}
				if (redCastConfigByRedPackage != null)
				{
					OnUpdateBloodSoulValue(redCastConfigByRedPackage.CapitalAmount, Instance.Get<MoneyData>().MBloodSoul);
				}
			}
			// Properties are refreshed for both sides even when no cost row was found. These calls
			// pass info.itemId and info.quality, not the equipID and quality arguments.
			OnShowInfuseSoulProp(info, info.itemId, info.quality, equipIndex, false);
			OnShowInfuseSoulProp(info, info.itemId, info.quality, equipIndex, true);
		}
	}
}

/*
 * Fills the cast tab's labels and widgets from configuration and bag counts: consumable counters
 * in a have/need form, a side-by-side old versus new equipment view, and the change-soul view.
 * OnShowAdvanceData drives the cast view. It looks up the cast config for the item, then calls
 * OnShowCastProp twice: first for the material equipment into the old widgets, then for the output
 * equipment into the new ones. OnShowChangeSoulData drives the change-soul view the same way
 * through OnShowChangeSoulProp. Each counter method stores its required amount in a field, so its
 * one-argument overload can later redraw the label from a new bag count alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class StrengthenPanel : IView
{
    public partial class CastExecutor : StrengthenPanel.IStrengthenPanelTab
    {
        /// <summary>
        /// Shows the blood cast stone counter for a red cast config: the bag count of
        /// info.ConsumItem against info.ConsumCount. The bag count, the config and the required
        /// count are stored only when itemConsumeLabel exists; with a null label nothing is updated
        /// at all.
        /// </summary>
        private void OnUpdateBloodCastStoneValue(RedCastConfigData info)
        {
            if (info == null)
            {
                return;
            }
            if (this.itemConsumeLabel != null)
            {
                this.bloodCastStoneCount = PackageDataManager.Instance.GetItemCountByItemId(info.ConsumItem);
                this.infuseSoulRedData = info;
                if (this.infuseSoulRedData != null)
                {
                    this.curBloodCastStone = this.infuseSoulRedData.ConsumCount;
                    // The bag figure turns red only when strictly short. A need of 5 with 3 in the
                    // bag gives a red 3 then /5, while 5 in the bag gives a plain 5/5.
                    if (info.ConsumCount > this.bloodCastStoneCount)
                    {
                        this.itemConsumeLabel.text = UtilTools.StringBuilder(new object[]
						{
							LabelTool.RedString(this.bloodCastStoneCount.ToString()),
							"/",
							this.infuseSoulRedData.ConsumCount.ToString()
						});
                    }
                    else
                    {
                        this.itemConsumeLabel.text = UtilTools.StringBuilder(new object[]
						{
							this.bloodCastStoneCount.ToString(),
							"/",
							this.infuseSoulRedData.ConsumCount.ToString()
						});
                    }
                }
            }
        }
        /// <summary>
        /// Writes the have/need text for a capital amount into corpperLabel. OnUpdateSmeltValue
        /// writes the same label, so whichever of the two ran last decides what it shows. Both
        /// values are kept only when the label exists.
        /// </summary>
        private void OnUpdateBloodSoulValue(int capitalAmount, long pBagCount)
        {
            if (this.corpperLabel != null)
            {
                this.mCapitalAmount = capitalAmount;
                this.mBloodSoul = pBagCount;
                // Red only when the required amount is greater than the bag count; equal values
                // show plain.
                if (this.mCapitalAmount > pBagCount)
                {
                    this.corpperLabel.text = UtilTools.StringBuilder(new object[]
					{
						LabelTool.RedString(pBagCount.ToString()),
						"/",
						this.mCapitalAmount.ToString()
					});
                }
                else
                {
                    this.corpperLabel.text = UtilTools.StringBuilder(new object[]
					{
						pBagCount.ToString(),
						"/",
						this.mCapitalAmount.ToString()
					});
                }
            }
        }
        /// <summary>
        /// Redraws from a new bag count using the requirement stored by the last two-argument call.
        /// Before any such call, mCapitalAmount holds whatever value the field started with.
        /// </summary>
        private void OnUpdateBloodSoulValue(long pBagCount)
        {
            this.OnUpdateBloodSoulValue(this.mCapitalAmount, pBagCount);
        }
        /// <summary>
        /// Fills either the new or the old property column for infusing soul. Each side puts the
        /// first base property into its first base label in white with a green value, blanks every
        /// red property label, then writes red properties from the top in red. The new side reads
        /// red properties for the next red package of the equipment in slot this.equipIndex, while
        /// the old side reads them from info. selectedEquipIndex is not read in either branch.
        /// </summary>
        private void OnShowInfuseSoulProp(PackItemInfo info, string equipID, int quality, int selectedEquipIndex, bool isNewEquip)
        {
            if (info == null)
            {
                return;
            }
            if (isNewEquip)
            {
                List<object> equipBaseProperty = UtilsProp.GetEquipBaseProperty(equipID, quality);
                // Only the first base property is shown; when the list is empty, the base label
                // keeps its previous text.
                if (equipBaseProperty.Count > 0)
                {
                    BasePackInfo basePackInfo = equipBaseProperty[0] as BasePackInfo;
                    if (basePackInfo != null)
                    {
                        string baseName = UtilTools.StringBuilder(new object[]
						{
							"[FEBE00]",
							TextManager.GetUIString(basePackInfo.ValueName),
							"[-]"
						});
                        // The name and value are joined with two spaces and the UI210026 text
                        // between them, a layout repeated for every property row in this file.
                        string baseValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
						{
							"  ",
							TextManager.GetString("UI210026"),
							basePackInfo.ValueNum
						}));
                        this.newBase1.color = Color.white;
                        this.newBase1.text = UtilTools.StringBuilder(new object[]
						{
							baseName,
							baseValue
						});
                    }
                }
                // All red labels are blanked first, so rows left over from an equipment with more
                // red properties do not linger when this one has fewer.
                for (int i = 0; i < this.newBasePropList.Count; i++)
                {
                    this.newBasePropList[i].text = string.Empty;
                }
                // The slot comes from the field equipIndex, not from the selectedEquipIndex
                // argument. If that slot holds nothing, the red labels stay blank.
                PackItemInfo equipDataByIndex = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(this.equipIndex);
                if (equipDataByIndex != null)
                {
                    int shownCount = 0;
                    // The preview uses the following red package: a redPackage of 4 looks up the
                    // property set for "5".
                    int redPack = equipDataByIndex.redPackage + 1;
                    List<object> redEquipBaseProperty = UtilsProp.GetRedEquipBaseProperty(redPack.ToString());
                    for (int j = 0; j < redEquipBaseProperty.Count; j++)
                    {
                        BasePackInfo redProp = redEquipBaseProperty[j] as BasePackInfo;
                        // shownCount counts only entries actually written. It stops at the label count,
                        // so extra properties are dropped rather than overflowing the list.
                        if (redProp != null && shownCount < this.newBasePropList.Count)
                        {
                            string strPropName = TextManager.GetUIString(redProp.ValueName);
                            string data = string.Empty;
                            // Rate properties are matched by substring of ValueName and shown as a
                            // percentage: the raw value divided by 100, so a ValueNum of "250"
                            // shows as 2.5 followed by %. Other properties show ValueNum as is.
                            // FloatParse is passed 0f as its fallback.
                            if (redProp.ValueName.Contains("AddHurtRate") || redProp.ValueName.Contains("DecHurtRate") || redProp.ValueName.Contains("HealRate"))
                            {
                                float percent = (float)UtilTools.FloatParse(redProp.ValueNum, 0f) / 100f;
                                data = LabelTool.RedString(UtilTools.StringBuilder(new object[]
								{
									"  ",
									TextManager.GetString("UI210026"),
									percent.ToString(),
									"%"
								}));
                            }
                            else
                            {
                                data = LabelTool.RedString(UtilTools.StringBuilder(new object[]
								{
									"  ",
									TextManager.GetString("UI210026"),
									redProp.ValueNum
								}));
                            }
                            this.newBasePropList[shownCount].color = Color.red;
                            this.newBasePropList[shownCount].text = UtilTools.StringBuilder(new object[]
							{
								strPropName,
								data
							});
                            shownCount++;
                        }
                    }
                }
            }
            else
            {
                // The old side mirrors the new one but writes oldBase1 and oldBasePropList, and
                // reads the red properties from info itself, so it shows what the item has now.
                List<object> equipBaseProperty = UtilsProp.GetEquipBaseProperty(equipID, quality);
                if (equipBaseProperty.Count > 0)
                {
                    BasePackInfo basePackInfo = equipBaseProperty[0] as BasePackInfo;
                    if (basePackInfo != null)
                    {
                        string baseName = UtilTools.StringBuilder(new object[]
						{
							"[FEBE00]",
							TextManager.GetUIString(basePackInfo.ValueName),
							"[-]"
						});
                        string baseValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
						{
							"  ",
							TextManager.GetString("UI210026"),
							basePackInfo.ValueNum
						}));
                        this.oldBase1.color = Color.white;
                        this.oldBase1.text = UtilTools.StringBuilder(new object[]
						{
							baseName,
							baseValue
						});
                    }
                }
                // Blanking every old red label first keeps rows from a previously shown equipment
                // from remaining when this one has fewer red properties.
                for (int k = 0; k < this.oldBasePropList.Count; k++)
                {
                    this.oldBasePropList[k].text = string.Empty;
                }
                List<object> redEquipBaseProperty = UtilsProp.GetRedEquipBaseProperty(info);
                int shownCount = 0;
                for (int l = 0; l < redEquipBaseProperty.Count; l++)
                {
                    BasePackInfo redProp = redEquipBaseProperty[l] as BasePackInfo;
                    if (redProp != null && shownCount < this.oldBasePropList.Count)
                    {
                        string strPropName = TextManager.GetUIString(redProp.ValueName);
                        string data = string.Empty;
                        // Same percentage rule as the new side: a ValueNum of "1200" shows as 12
                        // followed by %.
                        if (redProp.ValueName.Contains("AddHurtRate") || redProp.ValueName.Contains("DecHurtRate") || redProp.ValueName.Contains("HealRate"))
                        {
                            float percent = (float)UtilTools.FloatParse(redProp.ValueNum, 0f) / 100f;
                            data = LabelTool.RedString(UtilTools.StringBuilder(new object[]
							{
								"  ",
								TextManager.GetString("UI210026"),
								percent.ToString(),
								"%"
							}));
                        }
                        else
                        {
                            data = LabelTool.RedString(UtilTools.StringBuilder(new object[]
							{
								"  ",
								TextManager.GetString("UI210026"),
								redProp.ValueNum
							}));
                        }
                        this.oldBasePropList[shownCount].color = Color.red;
                        this.oldBasePropList[shownCount].text = UtilTools.StringBuilder(new object[]
						{
							strPropName,
							data
						});
                        shownCount++;
                    }
                }
            }
        }
        /// <summary>
        /// Sets up the cast view for one equipment: the icon into equipTran; the stage, stars and
        /// name for the old or new side; then the consumable icons and counters and both property
        /// columns. It returns without drawing when info is null, when info.itemId has no red cast
        /// config, or when no role object exists. The per-side block depends on isNewEquip, but the
        /// cast config part after it always fills both columns.
        /// </summary>
        private void OnShowAdvanceData(PackItemInfo info, int selectedEquipIndex, string equipID, int quality, Transform equipTran, bool isNewEquip)
        {
            if (info == null)
            {
                return;
            }
            // isMax is cleared before anything reads it, so the OnShowCastProp calls below take
            // their concrete-value branches instead of the ??? placeholders.
            this.isMax = false;
            // The red cast config only gates this method; the cast config used for counters and
            // properties is looked up separately further down.
            this.data = EquipStrengthenConfiger.GetRedCastConfigByEquipID(info.itemId);
            if (this.data == null)
            {
                return;
            }
            CRoleObject mRole = ObjectManager.mRole;
            if (mRole == null)
            {
                return;
            }
            EquipItemInfo equipItemInfo = ItemManager.GetEquipItemInfo(equipID);
            // The icon, id and quality are written to the object returned by info.Clone(), not to
            // info. The shown item takes the id of equipID and the given quality.
            PackItemInfo packItemInfo = info.Clone();
            // Slot indices 1 and 11 take the icon straight from the equipment icon folder. Every
            // other slot inserts the role's job and a slash, giving the folder, the job, a slash,
            // then the photo name.
            if (selectedEquipIndex == 1 || selectedEquipIndex == 11)
            {
                packItemInfo.iconPath = UtilTools.StringBuilder(new object[]
				{
					ResourceDefine.IconEquipPath,
					equipItemInfo.strPhoto
				});
            }
            else
            {
                packItemInfo.iconPath = UtilTools.StringBuilder(new object[]
				{
					ResourceDefine.IconEquipPath,
					mRole.job,
					"/",
					equipItemInfo.strPhoto
				});
            }
            packItemInfo.itemId = equipItemInfo.strID;
            packItemInfo.quality = quality;
            ItemObjectShow.SingleItemShow(packItemInfo, equipTran, 0, null, false, 0f, 0f);
            if (this.oldStackNum != null)
            {
                this.oldStackNum.gameObject.SetActive(false);
            }
            if (isNewEquip)
            {
                // Only stage levels of 0 or above draw the stage widgets; a negative level leaves
                // the new side's stage, stars and name untouched.
                if (info.redStageLevel >= 0)
                {
                    if (this.newSubScript != null)
                    {
                        this.newSubScript.gameObject.SetActive(true);
                        UISprite stepSprite = this.newSubScript.transform.FindChild("step").GetComponent<UISprite>();
                        if (stepSprite != null)
                        {
                            // The new side previews the next stage, so a redStageLevel of 2 sets
                            // the step sprite to "3".
                            stepSprite.spriteName = (info.redStageLevel + 1).ToString();
                            stepSprite.MakePixelPerfect();
                        }
                    }
                    if (this.newStars != null)
                    {
                        this.newStars.SetActive(true);
                        // Every new star gets the same sprite name. The old side instead draws its
                        // stars through ShowStars with the current star level.
                        for (int i = 0; i < this.newStarList.Count; i++)
                        {
                            this.newStarList[i].spriteName = "xing1";
                        }
                    }
                    // The name is coloured by quality from the passed quality argument, not from
                    // info.quality.
                    this.newName.text = LabelTool.Quality(TextManager.GetNameString(equipID), quality);
                    if (StrengthenPanel.CastExecutor._stageLv != null && StrengthenPanel.CastExecutor._stageLv.Length > 0)
                    {
                        // The stage sprite table is indexed at redStageLevel + 1 for the new side.
                        // With five entries, level 3 reads index 4, while level 4 logs the error
                        // and leaves newStage unchanged.
                        if (info.redStageLevel + 1 >= StrengthenPanel.CastExecutor._stageLv.Length)
                        {
                            LogSystem.LogError(new object[]
							{
								"Index out of range~!"
							});
                        }
                        else
                        {
                            this.newStage.spriteName = StrengthenPanel.CastExecutor._stageLv[info.redStageLevel + 1];
                            this.newStage.MakePixelPerfect();
                        }
                    }
                    if (this.newAddDics != null)
                    {
                        this.newAddDics.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // The old side shows the current stage, so the step sprite and stage table use
                // redStageLevel without the + 1 offset used for the preview.
                if (info.redStageLevel >= 0)
                {
                    if (this.oldSubScript != null)
                    {
                        this.oldSubScript.gameObject.SetActive(true);
                        UISprite stepSprite = this.oldSubScript.transform.FindChild("step").GetComponent<UISprite>();
                        if (stepSprite != null)
                        {
                            stepSprite.spriteName = info.redStageLevel.ToString();
                            stepSprite.MakePixelPerfect();
                        }
                    }
                    if (this.oldStars != null)
                    {
                        this.oldStars.SetActive(true);
                        this.ShowStars(info.redStarLevel, maxRedStarLv, this.oldStarList);
                    }
                    this.oldName.text = LabelTool.Quality(TextManager.GetNameString(equipID), quality);
                    if (StrengthenPanel.CastExecutor._stageLv != null && StrengthenPanel.CastExecutor._stageLv.Length > 0)
                    {
                        // With five table entries, levels 0 through 4 are drawn and level 5 logs
                        // the error.
                        if (info.redStageLevel >= StrengthenPanel.CastExecutor._stageLv.Length)
                        {
                            LogSystem.LogError(new object[]
							{
								"Index out of range~!"
							});
                        }
                        else
                        {
                            this.oldStage.spriteName = StrengthenPanel.CastExecutor._stageLv[info.redStageLevel];
                            this.oldStage.MakePixelPerfect();
                        }
                    }
                }
                // Unlike the new side, oldAddDics is hidden whether or not the stage level is
                // negative.
                if (this.oldAddDics != null)
                {
                    this.oldAddDics.gameObject.SetActive(false);
                }
            }
            // The cast config lookup first treats the item as a cast input, then falls back to
            // looking it up as an output equipment. With neither, the counters and property
            // columns are left as they were.
            CastConfigData castConfigData = EquipStrengthenConfiger.GetCastConfigByEquip(info.itemId);
            if (castConfigData == null)
            {
                castConfigData = EquipStrengthenConfiger.GetCastConfigByOutEquip(info.itemId);
            }
            if (castConfigData != null)
            {
                if (this.itemConsumeIcon != null)
                {
                    // The accessory icon is set only when its item info and icon path both
                    // resolve; otherwise the texture keeps its previous image.
                    ItemInfo itemInfo = UtilsProp.GetItemInfo(castConfigData.Accessory, 0);
                    if (itemInfo != null)
                    {
                        string itemIconPath = UtilsProp.GetItemIconPath(itemInfo.strID);
                        if (itemIconPath != null)
                        {
                            UtilTools.SetMainTexture(this.itemConsumeIcon, itemIconPath);
                        }
                    }
                }
                // The bag count is read here and passed on, which also stores the item id and
                // requirement for the one-argument OnRefreshBloodCastStone overload.
                this.mBloodCastStoneCount = PackageDataManager.Instance.GetItemCountByItemId(castConfigData.Accessory);
                this.OnRefreshBloodCastStone(castConfigData.Accessory, castConfigData.AccessoryCount, mBloodCastStoneCount);
                if (this.corpperIcon != null)
                {
                    // The smelt counter icon always uses the item id CapitalSmelt, whatever the
                    // config holds.
                    ItemInfo itemInfo2 = UtilsProp.GetItemInfo("CapitalSmelt", 0);
                    if (itemInfo2 != null)
                    {
                        string itemIconPath2 = UtilsProp.GetItemIconPath(itemInfo2.strID);
                        if (itemIconPath2 != null)
                        {
                            UtilTools.SetMainTexture(this.corpperIcon, itemIconPath2);
                        }
                    }
                }
                // Smelt points come from the cast config and the player's current smelt value from
                // MoneyData; both are drawn into corpperLabel.
                this.OnUpdateSmeltValue(castConfigData.SmeltPoint, Instance.Get<MoneyData>().MSmelt);
                // The old column shows the material equipment and the new column the output. Both
                // receive info for their red data and this.equipIndex for the equipped slot
                // lookup.
                this.OnShowCastProp(info, castConfigData.MaterialEquip, castConfigData.MaterialColor, this.equipIndex, false);
                this.OnShowCastProp(info, castConfigData.OutputEquip, castConfigData.OutputColor, this.equipIndex, true);
            }
        }
        /// <summary>
        /// Stores the item id, requirement and bag count, then draws them as have/need into
        /// itemConsumeLabel, with the bag count red when it is below the requirement.
        /// </summary>
        public void OnRefreshBloodCastStone(string itemID, int pNeed, long pBagCount)
        {
            this.needConsume = pNeed;
            this.bagHasCount = pBagCount;
            this.pNeedItemID = itemID;
            if (this.needConsume > this.bagHasCount)
            {
                this.itemConsumeLabel.text = UtilTools.StringBuilder(new object[]
				{
					LabelTool.RedString(pBagCount.ToString()),
					"/",
					pNeed.ToString()
				});
            }
            else
            {
                this.itemConsumeLabel.text = UtilTools.StringBuilder(new object[]
				{
					pBagCount.ToString(),
					"/",
					pNeed.ToString()
				});
            }
        }
        /// <summary>
        /// Redraws the counter from a new bag count, reusing the item id and requirement stored by
        /// the last three-argument call.
        /// </summary>
        public void OnRefreshBloodCastStone(long bagCount)
        {
            this.OnRefreshBloodCastStone(this.pNeedItemID, this.needConsume, bagCount);
        }
        /// <summary>
        /// Like OnUpdateBloodSoulValue but for smelt points, keeping mSmeltAmount and mSmeltValue.
        /// Since both methods write corpperLabel, the last caller wins. Example: a smeltAmount of
        /// 200 with 150 owned gives a red 150 then /200.
        /// </summary>
        private void OnUpdateSmeltValue(int smeltAmount, long pBagCount)
        {
            if (this.corpperLabel != null)
            {
                this.mSmeltAmount = smeltAmount;
                this.mSmeltValue = pBagCount;
                if (this.mSmeltAmount > pBagCount)
                {
                    this.corpperLabel.text = UtilTools.StringBuilder(new object[]
					{
						LabelTool.RedString(pBagCount.ToString()),
						"/",
						this.mSmeltAmount.ToString()
					});
                    return;
                }
                this.corpperLabel.text = UtilTools.StringBuilder(new object[]
				{
					pBagCount.ToString(),
					"/",
					this.mSmeltAmount.ToString()
				});
            }
        }
        /// <summary>
        /// Redraws smelt with a new owned value and the smeltAmount stored by the last two-argument
        /// call.
        /// </summary>
        private void OnUpdateSmeltValue(long pBagCount)
        {
            this.OnUpdateSmeltValue(this.mSmeltAmount, pBagCount);
        }
        /// <summary>
        /// Fills one column of the cast comparison. The new column shows the target equipment's
        /// base property, its red properties and the ranges of its extra properties, replacing
        /// every value with ??? when isMax is set. The old column shows the base property, the red
        /// properties read from info, and the extra properties of the equipment in slot
        /// selectedEquipIndex. Nothing is drawn when info is null or equipID has no equipment info.
        /// </summary>
        private void OnShowCastProp(PackItemInfo info, string equipID, int quality, int selectedEquipIndex, bool isNewEquip)
        {
            if (info == null)
            {
                return;
            }
            EquipItemInfo equipItemInfo = ItemManager.GetEquipItemInfo(equipID);
            if (equipItemInfo != null)
            {
                if (isNewEquip)
                {
                    List<object> equipBaseProperty = UtilsProp.GetEquipBaseProperty(equipID, quality);
                    if (equipBaseProperty.Count > 0)
                    {
                        BasePackInfo basePackInfo = equipBaseProperty[0] as BasePackInfo;
                        if (basePackInfo != null)
                        {
                            string newBaseName = UtilTools.StringBuilder(new object[]
							{
								"[FEBE00]",
								TextManager.GetUIString(basePackInfo.ValueName),
								"[-]"
							});
                            string newBaseValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
							{
								"  ",
								TextManager.GetString("UI210026"),
								basePackInfo.ValueNum
							}));
                            this.newBase1.color = Color.white;
                            // At max, the property name stays and its value becomes a ???
                            // placeholder.
                            if (this.isMax)
                            {
                                this.newBase1.text = UtilTools.StringBuilder(new object[]
								{
									newBaseName,
									LabelTool.GreenString(UtilTools.StringBuilder(new object[]
									{
										"  ",
										TextManager.GetString("UI210026"),
										"???"
									}))
								});
                            }
                            else
                            {
                                this.newBase1.text = UtilTools.StringBuilder(new object[]
								{
									newBaseName,
									newBaseValue
								});
                            }
                        }
                    }
                    int newShownCount = 0;
                    for (int i = 0; i < this.newBasePropList.Count; i++)
                    {
                        this.newBasePropList[i].text = string.Empty;
                    }
                    List<object> newRedProps = new List<object>();
                    // The new red properties come from the red package in the output equipment's
                    // red cast config when one exists; otherwise they are read from info, the item
                    // currently shown.
                    RedCastConfigData redCastConfigByEquipID = EquipStrengthenConfiger.GetRedCastConfigByEquipID(equipID);
                    if (redCastConfigByEquipID == null)
                    {
                        newRedProps = UtilsProp.GetRedEquipBaseProperty(info);
                    }
                    else
                    {
                        newRedProps = UtilsProp.GetRedEquipBaseProperty(redCastConfigByEquipID.RedPackage.ToString());
                    }
                    for (int j = 0; j < newRedProps.Count; j++)
                    {
                        BasePackInfo redProp = newRedProps[j] as BasePackInfo;
                        if (redProp != null && newShownCount < this.newBasePropList.Count)
                        {
                            string strPropName = TextManager.GetUIString(redProp.ValueName);
                            string data = string.Empty;
                            if (redProp.ValueName.Contains("AddHurtRate") || redProp.ValueName.Contains("DecHurtRate") || redProp.ValueName.Contains("HealRate"))
                            {
                                float percent = (float)UtilTools.FloatParse(redProp.ValueNum, 0f) / 100f;
                                data = LabelTool.RedString(UtilTools.StringBuilder(new object[]
								{
									"  ",
									TextManager.GetString("UI210026"),
									percent.ToString(),
									"%"
								}));
                            }
                            else
                            {
                                data = LabelTool.RedString(UtilTools.StringBuilder(new object[]
								{
									"  ",
									TextManager.GetString("UI210026"),
									redProp.ValueNum
								}));
                            }
                            // In the isMax branch, the name and placeholder are both wrapped in
                            // red text and the label colour is not set, so the label keeps
                            // whatever colour it last had.
                            if (this.isMax)
                            {
                                this.newBasePropList[newShownCount].text = UtilTools.StringBuilder(new object[]
								{
									LabelTool.RedString(strPropName),
									LabelTool.RedString(UtilTools.StringBuilder(new object[]
									{
										"  ",
										TextManager.GetString("UI210026"),
										"???"
									}))
								});
                            }
                            else
                            {
                                this.newBasePropList[newShownCount].text = UtilTools.StringBuilder(new object[]
								{
									strPropName,
									data
								});
                                this.newBasePropList[newShownCount].color = Color.red;
                            }
                            newShownCount++;
                        }
                    }
                    // A temporary item is built for the output equipment so its extra property
                    // ranges can be read without an owned item. Both package values are offset by
                    // quality times 1000: a strAddPackage of 50 at quality 3 gives 3050.
                    PackItemInfo packItemInfo = new PackItemInfo();
                    packItemInfo.itemId = equipID;
                    packItemInfo.quality = quality;
                    packItemInfo.addPackage = UtilTools.IntParse(equipItemInfo.strAddPackage, 0) + quality * 1000;
                    int rawModify = UtilTools.IntParse(equipItemInfo.strModifyLevel, 0) + quality * 1000;
                    packItemInfo.modifyPackage = rawModify.ToString();
                    List<object> equipExtraPropRange = UtilsProp.GetEquipExtraPropRange(packItemInfo);
                    for (int k = 0; k < equipExtraPropRange.Count; k++)
                    {
                        BasePackInfo extraProp = equipExtraPropRange[k] as BasePackInfo;
                        // extraProp is dereferenced without a null check, unlike the red-stat
                        // loops.
                        string extraName = UtilTools.StringBuilder(new object[]
						{
							"[FEBE00]",
							TextManager.GetUIString(extraProp.ValueName),
							"[-]"
						});
                        string extraValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
						{
							"  ",
							TextManager.GetString("UI210026"),
							extraProp.ValueNum
						}));
                        // Only as many extra rows as newAddPropList holds are shown, each made
                        // active; entries past that count are formatted but not displayed.
                        if (k < this.newAddPropList.Count)
                        {
                            this.newAddPropList[k].gameObject.SetActive(true);
                            this.newAddPropList[k].color = Color.white;
                            if (this.isMax)
                            {
                                this.newAddPropList[k].text = UtilTools.StringBuilder(new object[]
								{
									extraName,
									LabelTool.GreenString(UtilTools.StringBuilder(new object[]
									{
										"  ",
										TextManager.GetString("UI210026"),
										"??? ~ ???"
									}))
								});
                            }
                            else
                            {
                                this.newAddPropList[k].text = UtilTools.StringBuilder(new object[]
								{
									extraName,
									extraValue
								});
                            }
                        }
                    }
                    return;
                }
                // Old column, reached only when isNewEquip is false, because the new branch
                // returns above.
                List<object> oldBaseProperty = UtilsProp.GetEquipBaseProperty(equipID, quality);
                if (oldBaseProperty.Count > 0)
                {
                    BasePackInfo oldBase = oldBaseProperty[0] as BasePackInfo;
                    if (oldBase != null)
                    {
                        string oldBaseName = UtilTools.StringBuilder(new object[]
						{
							"[FEBE00]",
							TextManager.GetUIString(oldBase.ValueName),
							"[-]"
						});
                        string oldBaseValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
						{
							"  ",
							TextManager.GetString("UI210026"),
							oldBase.ValueNum
						}));
                        this.oldBase1.color = Color.white;
                        this.oldBase1.text = UtilTools.StringBuilder(new object[]
						{
							oldBaseName,
							oldBaseValue
						});
                    }
                }
                for (int l = 0; l < this.oldBasePropList.Count; l++)
                {
                    this.oldBasePropList[l].text = string.Empty;
                }
                int oldShownCount = 0;
                // The old red properties come from info, as in the infuse view, so they reflect
                // the item's current red data.
                List<object> redEquipBaseProperty = UtilsProp.GetRedEquipBaseProperty(info);
                for (int m = 0; m < redEquipBaseProperty.Count; m++)
                {
                    BasePackInfo oldRedProp = redEquipBaseProperty[m] as BasePackInfo;
                    if (oldRedProp != null && oldShownCount < this.oldBasePropList.Count)
                    {
                        string oldPropName = TextManager.GetUIString(oldRedProp.ValueName);
                        string oldData = string.Empty;
                        if (oldRedProp.ValueName.Contains("AddHurtRate") || oldRedProp.ValueName.Contains("DecHurtRate") || oldRedProp.ValueName.Contains("HealRate"))
                        {
                            float oldPercent = (float)UtilTools.FloatParse(oldRedProp.ValueNum, 0f) / 100f;
                            oldData = LabelTool.RedString(UtilTools.StringBuilder(new object[]
							{
								"  ",
								TextManager.GetString("UI210026"),
								oldPercent.ToString(),
								"%"
							}));
                        }
                        else
                        {
                            oldData = LabelTool.RedString(UtilTools.StringBuilder(new object[]
							{
								"  ",
								TextManager.GetString("UI210026"),
								oldRedProp.ValueNum
							}));
                        }
                        this.oldBasePropList[oldShownCount].color = Color.red;
                        this.oldBasePropList[oldShownCount].text = UtilTools.StringBuilder(new object[]
						{
							oldPropName,
							oldData
						});
                        oldShownCount++;
                    }
                }
                // The extra properties come from the equipment currently in slot
                // selectedEquipIndex, not from info.
                PackItemInfo equipDataByIndex = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(selectedEquipIndex);
                List<object> equipExtraProp = UtilsProp.GetEquipExtraProp(equipDataByIndex);
                for (int n = 0; n < equipExtraProp.Count; n++)
                {
                    BasePackInfo oldExtraProp = equipExtraProp[n] as BasePackInfo;
                    string oldExtraName = UtilTools.StringBuilder(new object[]
					{
						"[FEBE00]",
						TextManager.GetUIString(oldExtraProp.ValueName),
						"[-]"
					});
                    string oldExtraValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
					{
						"  ",
						TextManager.GetString("UI210026"),
						oldExtraProp.ValueNum
					}));
                    if (n < this.oldAddPropList.Count)
                    {
                        this.oldAddPropList[n].gameObject.SetActive(true);
                        this.oldAddPropList[n].color = Color.white;
                        this.oldAddPropList[n].text = UtilTools.StringBuilder(new object[]
						{
							oldExtraName,
							oldExtraValue
						});
                    }
                }
            }
        }
        /// <summary>
        /// Sets up the change-soul view for one item: the consume stone icon and counter; the red
        /// equipment icon, name, stage and stars; the optional add-soul stone slot; then both
        /// property columns. The stone icon and the red equipment parts each depend on their own
        /// config lookup. A missing role object returns before the add-soul slot and property
        /// columns are drawn.
        /// </summary>
        private void OnShowChangeSoulData(PackItemInfo info, int equipIndex)
        {
            if (info == null)
            {
                return;
            }
            RedChangeSoulConfigData redChangeSoulConfigByEquipID = EquipStrengthenConfiger.GetRedChangeSoulConfigByEquipID(info.itemId);
            if (redChangeSoulConfigByEquipID != null)
            {
                if (this.changeSoulStoneItemQuality != null)
                {
                    ItemInfo itemInfo = UtilsProp.GetItemInfo(redChangeSoulConfigByEquipID.ConsumItem, 0);
                    if (itemInfo != null)
                    {
                        // Quality frame sprite names are the word quality followed by the item's
                        // colour level, for example quality3 for level 3.
                        this.changeSoulStoneItemQuality.spriteName = UtilTools.StringBuilder(new object[]
						{
							"quality",
							itemInfo.iColorLevel
						});
                        this.changeSoulStoneItemQuality.MakePixelPerfect();
                    }
                }
                if (this.changeSoulStoneItemTex != null)
                {
                    ItemInfo itemInfo2 = UtilsProp.GetItemInfo(redChangeSoulConfigByEquipID.ConsumItem, 0);
                    if (itemInfo2 != null)
                    {
                        string itemIconPath = UtilsProp.GetItemIconPath(itemInfo2.strID);
                        if (itemIconPath != null)
                        {
                            UtilTools.SetMainTexture(this.changeSoulStoneItemTex, itemIconPath);
                        }
                    }
                }
            }
            // The stone counter refresh runs even when no change-soul config was found; it then
            // only stores the null config and draws nothing.
            this.OnRefreshChangeSoulStoneValue(info);
            RedCastConfigData redCastConfigByEquipID = EquipStrengthenConfiger.GetRedCastConfigByEquipID(info.itemId);
            if (redCastConfigByEquipID != null)
            {
                CRoleObject mRole = ObjectManager.mRole;
                if (mRole == null)
                {
                    return;
                }
                EquipItemInfo equipItemInfo = ItemManager.GetEquipItemInfo(redCastConfigByEquipID.Equip);
                if (equipItemInfo != null)
                {
                    Item item = new Item();
                    // Same icon path rule as the cast view: slots 1 and 11 skip the job folder.
                    if (equipIndex == 1 || equipIndex == 11)
                    {
                        item.iconPath = UtilTools.StringBuilder(new object[]
						{
							ResourceDefine.IconEquipPath,
							equipItemInfo.strPhoto
						});
                    }
                    else
                    {
                        item.iconPath = UtilTools.StringBuilder(new object[]
						{
							ResourceDefine.IconEquipPath,
							mRole.job,
							"/",
							equipItemInfo.strPhoto
						});
                    }
                    if (this.changeSoulRedItemQuality != null)
                    {
                        // The frame sprite name is quality followed by whatever
                        // ParseRedEquipQuality returns for info.quality.
                        this.changeSoulRedItemQuality.spriteName = UtilTools.StringBuilder(new object[]
						{
							"quality",
							this.ParseRedEquipQuality(info.quality)
						});
                    }
                    if (this.changeSoulRedItemTex != null)
                    {
                        UtilTools.SetMainTexture(this.changeSoulRedItemTex, item.iconPath);
                    }
                    if (this.redEquipmentName != null)
                    {
                        this.redEquipmentName.text = LabelTool.Quality(TextManager.GetNameString(redCastConfigByEquipID.Equip), info.quality);
                    }
                }
                // Here a stage of 0 hides the subscript, whereas the cast view draws its subscript
                // for 0 as well.
                if (info.redStageLevel > 0)
                {
                    if (this.changeSoulSubScript != null)
                    {
                        this.changeSoulSubScript.gameObject.SetActive(true);
                        if (this.changeSoulSoulStep != null)
                        {
                            this.changeSoulSoulStep.spriteName = info.redStageLevel.ToString();
                            this.changeSoulSoulStep.MakePixelPerfect();
                        }
                    }
                }
                else if (this.changeSoulSubScript != null)
                {
                    this.changeSoulSubScript.gameObject.SetActive(false);
                }
                if (this.changeSoulStarParent != null)
                {
                    this.changeSoulStarParent.SetActive(true);
                    this.ShowStars(info.redStarLevel, maxRedStarLv, this.changeSoulStarsList);
                }
            }
            // The add-soul slot shows the AddItem only while the stone was clicked and the slot is
            // active, and then only when the bag holds at least one Item2030003. Otherwise it
            // resets to the + 1 sprite with the texture hidden.
            if (this.isClickStone && this.isAddSoulStoneActive)
            {
                this.OnShowAddSoulStone(PackageDataManager.Instance.GetItemCountByItemId("Item2030003"));
            }
            else
            {
                if (this.addSoulStoneQuality != null)
                {
                    this.addSoulStoneQuality.spriteName = "+ 1";
                }
                if (this.addSoulStoneTex != null)
                {
                    this.addSoulStoneTex.gameObject.SetActive(false);
                }
            }
            // The old column is filled first from the equipped item in equipIndex, then the new
            // column with the ranges of info.itemId at info.quality.
            this.OnShowChangeSoulProp(info.itemId, info.quality, equipIndex, false);
            this.OnShowChangeSoulProp(info.itemId, info.quality, equipIndex, true);
        }
        /// <summary>
        /// Reloads the change-soul config for info.itemId into changeSoulRedData either way. The
        /// bag count is read into StoneBag and drawn as have/need, red when short, only when both
        /// the config and the counter label exist.
        /// </summary>
        private void OnRefreshChangeSoulStoneValue(PackItemInfo info)
        {
            if (info == null)
            {
                return;
            }
            this.changeSoulRedData = EquipStrengthenConfiger.GetRedChangeSoulConfigByEquipID(info.itemId);
            if (this.changeSoulRedData != null && this.changeSoulStoneItemNum != null)
            {
                this.StoneBag = PackageDataManager.Instance.GetItemCountByItemId(this.changeSoulRedData.ConsumItem);
                if (this.changeSoulRedData.ConsumCount > this.StoneBag)
                {
                    this.changeSoulStoneItemNum.text = UtilTools.StringBuilder(new object[]
					{
						LabelTool.RedString(this.StoneBag.ToString()),
						"/",
						this.changeSoulRedData.ConsumCount.ToString()
					});
                    return;
                }
                this.changeSoulStoneItemNum.text = UtilTools.StringBuilder(new object[]
				{
					this.StoneBag.ToString(),
					"/",
					this.changeSoulRedData.ConsumCount.ToString()
				});
            }
        }
        /// <summary>
        /// With a positive count, shows the quality frame and icon of
        /// RedCfgManager.s_RedInfo.AddItem; the icon texture is activated only once its path
        /// resolves. With zero or less, resets the frame to + 1 and hides the icon.
        /// </summary>
        private void OnShowAddSoulStone(int addSoulStoneNum)
        {
            if (addSoulStoneNum > 0)
            {
                if (this.addSoulStoneQuality != null)
                {
                    ItemInfo itemInfo = UtilsProp.GetItemInfo(RedCfgManager.s_RedInfo.AddItem, 0);
                    if (itemInfo != null)
                    {
                        this.addSoulStoneQuality.spriteName = UtilTools.StringBuilder(new object[]
						{
							"quality",
							itemInfo.iColorLevel
						});
                        this.addSoulStoneQuality.MakePixelPerfect();
                    }
                }
                if (this.addSoulStoneTex != null)
                {
                    ItemInfo itemInfo2 = UtilsProp.GetItemInfo(RedCfgManager.s_RedInfo.AddItem, 0);
                    if (itemInfo2 != null)
                    {
                        string itemIconPath = UtilsProp.GetItemIconPath(itemInfo2.strID);
                        if (itemIconPath != null)
                        {
                            this.addSoulStoneTex.gameObject.SetActive(true);
                            UtilTools.SetMainTexture(this.addSoulStoneTex, itemIconPath);
                            return;
                        }
                    }
                }
            }
            else
            {
                if (this.addSoulStoneQuality != null)
                {
                    this.addSoulStoneQuality.spriteName = "+ 1";
                }
                if (this.addSoulStoneTex != null)
                {
                    this.addSoulStoneTex.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Fills one change-soul column and records equipID and quality in curEquipId and
        /// curQuality. The new column shows the extra property ranges for equipID at quality, built
        /// as in OnShowCastProp. The old column shows the extra properties of the equipment in slot
        /// selectedEquipIndex and records them in changeSoulDic.
        /// </summary>
        private void OnShowChangeSoulProp(string equipID, int quality, int selectedEquipIndex, bool isNewEquip)
        {
            this.curEquipId = equipID;
            this.curQuality = quality;
            EquipItemInfo equipItemInfo = ItemManager.GetEquipItemInfo(equipID);
            if (equipItemInfo != null)
            {
                if (isNewEquip)
                {
                    PackItemInfo packItemInfo = new PackItemInfo();
                    packItemInfo.itemId = equipID;
                    packItemInfo.quality = quality;
                    // Same offset as in OnShowCastProp: quality times 1000 is added to both the
                    // add and modify package values.
                    packItemInfo.addPackage = UtilTools.IntParse(equipItemInfo.strAddPackage, 0) + quality * 1000;
                    int rawModify = UtilTools.IntParse(equipItemInfo.strModifyLevel, 0) + quality * 1000;
                    packItemInfo.modifyPackage = rawModify.ToString();
                    List<object> equipExtraPropRange = UtilsProp.GetEquipExtraPropRange(packItemInfo);
                    for (int i = 0; i < equipExtraPropRange.Count; i++)
                    {
                        BasePackInfo basePackInfo = equipExtraPropRange[i] as BasePackInfo;
                        string extraName = UtilTools.StringBuilder(new object[]
						{
							"[FEBE00]",
							TextManager.GetUIString(basePackInfo.ValueName),
							"[-]"
						});
                        string extraValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
						{
							"  ",
							TextManager.GetString("UI210026"),
							basePackInfo.ValueNum
						}));
                        if (i < this.changeNewList.Count)
                        {
                            this.changeNewList[i].color = Color.white;
                            this.changeNewList[i].text = UtilTools.StringBuilder(new object[]
							{
								extraName,
								extraValue
							});
                        }
                    }
                    return;
                }
                // changeSoulDic is rebuilt on every old-column call. It ends up holding ValueName
                // to ValueNum pairs for only those rows that fit into changeOriginalList.
                this.changeSoulDic.Clear();
                PackItemInfo equipDataByIndex = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(selectedEquipIndex);
                List<object> equipExtraProp = UtilsProp.GetEquipExtraProp(equipDataByIndex);
                for (int j = 0; j < equipExtraProp.Count; j++)
                {
                    BasePackInfo oldExtraProp = equipExtraProp[j] as BasePackInfo;
                    string oldExtraName = UtilTools.StringBuilder(new object[]
					{
						"[FEBE00]",
						TextManager.GetUIString(oldExtraProp.ValueName),
						"[-]"
					});
                    string oldExtraValue = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
					{
						"  ",
						TextManager.GetString("UI210026"),
						oldExtraProp.ValueNum
					}));
                    if (j < this.changeOriginalList.Count)
                    {
                        this.changeOriginalList[j].color = Color.white;
                        this.changeOriginalList[j].text = UtilTools.StringBuilder(new object[]
						{
							oldExtraName,
							oldExtraValue
						});
                        this.changeSoulDic.Add(oldExtraProp.ValueName, oldExtraProp.ValueNum);
                    }
                }
            }
        }
    }
}

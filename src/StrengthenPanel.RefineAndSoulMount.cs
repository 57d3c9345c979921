/*
 * Drives two tabs of the strengthening panel. EquipRefineInfo binds four property rows from its
 * prefab. It fills them with each row's refine range and current value, toggles the mMan marker
 * and arrow sprites against the cached caps, and tells callers through ClickRefine whether a
 * refine may go ahead. EquipRefineConsume turns a refine count, consume type and lock count into a
 * cost, then colours it against the bag count and remembers whether it is affordable.
 * SoulMountExecutor builds its child controllers from named transforms and wires their selection
 * callbacks to each other. It switches between the normal soul panels and the four-stage panel for
 * the selected equipment, and it registers custom callback 604 on construction and unregisters it
 * in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public partial class StrengthenPanel : IView
{
    public partial class EquipRefineInfo
    {
        public void OnStart()
        {
            // Binds every row widget by path under m_prefab. Every other method of this class
            // indexes these arrays, so OnStart has to run before any of them.
            this.mEquipName = IView.GetChild<UILabel>("Labels/itemName2", this.m_prefab);
            this.mCastLv = IView.GetChild<UILabel>("Labels/strengthenLabelObj/strengthenLvNum", this.m_prefab);
            this.equipTrans = IView.GetChild("itemSlot", this.m_prefab).transform;
            this.mPropName[0] = IView.GetChild<UILabel>("Labels/propSlots/prop_1/propLabel", this.m_prefab);
            this.mPropValue[0] = IView.GetChild<UILabel>("Labels/propSlots/prop_1/propNum", this.m_prefab);
            this.mPropUpValue[0] = IView.GetChild<UILabel>("Labels/propSlots/prop_1/propAddNum", this.m_prefab);
            this.mPropRange[0] = IView.GetChild<UILabel>("Labels/propSlots/prop_1/propRange", this.m_prefab);
            this.mPropArrow[0] = IView.GetChild<UISprite>("Labels/propSlots/prop_1/arrow1", this.m_prefab);
            this.mMan[0] = IView.GetChild<UISprite>("Labels/propSlots/prop_1/man1", this.m_prefab);
            this.mPropName[1] = IView.GetChild<UILabel>("Labels/propSlots/prop_2/propLabel", this.m_prefab);
            this.mPropValue[1] = IView.GetChild<UILabel>("Labels/propSlots/prop_2/propNum", this.m_prefab);
            this.mPropUpValue[1] = IView.GetChild<UILabel>("Labels/propSlots/prop_2/propAddNum", this.m_prefab);
            this.mPropRange[1] = IView.GetChild<UILabel>("Labels/propSlots/prop_2/propRange", this.m_prefab);
            this.mPropArrow[1] = IView.GetChild<UISprite>("Labels/propSlots/prop_2/arrow2", this.m_prefab);
            this.mMan[1] = IView.GetChild<UISprite>("Labels/propSlots/prop_2/man2", this.m_prefab);
            this.mPropName[2] = IView.GetChild<UILabel>("Labels/propSlots/prop_3/propLabel", this.m_prefab);
            this.mPropValue[2] = IView.GetChild<UILabel>("Labels/propSlots/prop_3/propNum", this.m_prefab);
            this.mPropUpValue[2] = IView.GetChild<UILabel>("Labels/propSlots/prop_3/propAddNum", this.m_prefab);
            this.mPropRange[2] = IView.GetChild<UILabel>("Labels/propSlots/prop_3/propRange", this.m_prefab);
            this.mPropArrow[2] = IView.GetChild<UISprite>("Labels/propSlots/prop_3/arrow3", this.m_prefab);
            this.mMan[2] = IView.GetChild<UISprite>("Labels/propSlots/prop_3/man3", this.m_prefab);
            this.mPropName[3] = IView.GetChild<UILabel>("Labels/propSlots/prop_4/propLabel", this.m_prefab);
            this.mPropValue[3] = IView.GetChild<UILabel>("Labels/propSlots/prop_4/propNum", this.m_prefab);
            this.mPropUpValue[3] = IView.GetChild<UILabel>("Labels/propSlots/prop_4/propAddNum", this.m_prefab);
            this.mPropRange[3] = IView.GetChild<UILabel>("Labels/propSlots/prop_4/propRange", this.m_prefab);
            this.mPropArrow[3] = IView.GetChild<UISprite>("Labels/propSlots/prop_4/arrow4", this.m_prefab);
            this.mMan[3] = IView.GetChild<UISprite>("Labels/propSlots/prop_4/man4", this.m_prefab);
            // Rows 0 to 3 are bound above, and this loop visits RoleRefinProInfo.lineSums rows. It
            // hides each row's arrow and marker and clears the change text, so no row shows a
            // change before the first refine.
            int lineIndex = 0;
            while (lineIndex < RoleRefinProInfo.lineSums)
            {
                this.mPropArrow[lineIndex].gameObject.SetActive(false);
                this.mMan[lineIndex].gameObject.SetActive(false);
                this.mPropUpValue[lineIndex].text = string.Empty;
                lineIndex++;
            }
        }

        public void OnSetEquInfo(int index, PackItemInfo packinfo, DictionaryEx<int, RefineMemberData> newDic, bool isFirst, StrengthenPanel.ChooseRefineType refineType, StrengthenPanel.RefineClickType mType)
        {
            // The box level of slot index serves two purposes: it is the cast level shown in
            // green, and, as a string, it is half of the key for the refine id lookup below.
            int equipBoxLvByIndex = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(index);
            this.mCastLv.text = LabelTool.GreenString(TextManager.GetString("UI600026", new object[]
			{
				equipBoxLvByIndex.ToString()
			}));
            ItemObjectShow.SingleItemShow(packinfo, this.equipTrans, 0, null, false, 0f, 0f);
            // Only quality 6 shows the stage badge and the star row. Every other quality hides
            // both, if they exist under the item slot.
            if (packinfo.quality == 6)
            {
                Transform stageBadge = this.equipTrans.FindChild("script");
                if (stageBadge != null)
                {
                    // The badge sprite is named after the stage number. For example, redStageLevel
                    // 3 selects sprite "3". A stage of 0 or less hides the badge.
                    if (packinfo.redStageLevel > 0)
                    {
                        stageBadge.gameObject.SetActive(true);
                        UISprite stageSprite = stageBadge.FindChild("jieshu").GetComponent<UISprite>();
                        if (stageSprite != null)
                        {
                            stageSprite.spriteName = packinfo.redStageLevel.ToString();
                            stageSprite.MakePixelPerfect();
                        }
                    }
                    else
                    {
                        stageBadge.gameObject.SetActive(false);
                    }
                }
                Transform starTransform = this.equipTrans.FindChild("Star");
                if (starTransform != null)
                {
                    starTransform.gameObject.SetActive(true);
                    // The list is cleared and refilled with star1 to star5 on each call, so
                    // repeated calls never grow it past five sprites.
                    this.starList.Clear();
                    UISprite star = starTransform.FindChild("star1").GetComponent<UISprite>();
                    this.starList.Add(star);
                    star = starTransform.FindChild("star2").GetComponent<UISprite>();
                    this.starList.Add(star);
                    star = starTransform.FindChild("star3").GetComponent<UISprite>();
                    this.starList.Add(star);
                    star = starTransform.FindChild("star4").GetComponent<UISprite>();
                    this.starList.Add(star);
                    star = starTransform.FindChild("star5").GetComponent<UISprite>();
                    this.starList.Add(star);
                }
                // Stars are drawn only when the list holds sprites. If the "Star" child is
                // missing, the list keeps whatever an earlier call collected.
                if (this.starList.Count > 0)
                {
                    this.ShowStars(packinfo.redStarLevel, maxRedStarLv, this.starList);
                }
            }
            else
            {
                Transform stageBadge = this.equipTrans.FindChild("script");
                if (stageBadge != null)
                {
                    stageBadge.gameObject.SetActive(false);
                }
                Transform starTransform = this.equipTrans.FindChild("Star");
                if (starTransform != null)
                {
                    starTransform.gameObject.SetActive(false);
                }
            }
            this.mEquipName.text = LabelTool.Quality(TextManager.GetNameString(packinfo.itemId), packinfo.quality);
            CRoleObject mRole = ObjectManager.mRole;
            // Without the main role, only the cast level, icon, badge and name change. The row
            // labels keep their previous text.
            if (mRole == null)
            {
                LogSystem.LogWarning(new object[]
				{
					"refineExecutor.cs  Main role is missing!!!"
				});
            }
            else
            {
                string refineId = string.Empty;
                // The refine id is keyed by box level and slot index. An empty id leaves every
                // row, cap and marker as they were.
                refineId = RefineDataManager.GetRefineIDInfo(equipBoxLvByIndex.ToString(), index);
                if (!string.IsNullOrEmpty(refineId))
                {
                    // Per-job row data: mPro[i] is the text key of row i's property. An empty key
                    // leaves that row's name and value untouched.
                    RoleRefinProInfo itemInfoByJob = RefineDataManager.GetItemInfoByJob(index.ToString(), mRole.job);
                    for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
                    {
                        if (itemInfoByJob != null)
                        {
                            string propKey = itemInfoByJob.mPro[i];
                            if (!string.IsNullOrEmpty(propKey))
                            {
                                this.mPropName[i].text = LabelTool.OrangeString(TextManager.GetUIString(propKey));
                            }
                        }
                        // Four empty strings are the default, so a missing range entry reaches
                        // FloatParse with 0f as its fallback and is shown as "(0~0)".
                        string[] rangeParts = new string[]
						{
							string.Empty,
							string.Empty,
							string.Empty,
							string.Empty
						};
                        RefineRangeInfo refineRangeInfo = RefineDataManager.GetRefineRangeInfo(refineId);
                        if (refineRangeInfo != null)
                        {
                            // A range string such as "10-50" splits into min 10 and max 50, giving
                            // the label "(10~50)".
                            rangeParts = UtilTools.Split(refineRangeInfo.mRange[i], '-');
                        }
                        float rangeMin = 0f;
                        rangeMin = UtilTools.FloatParse(rangeParts[0], 0f);
                        float rangeMax = 0f;
                        rangeMax = UtilTools.FloatParse(rangeParts[1], 0f);
                        // The truncated maximum is cached per row. ShowisMan, ClickRefine and
                        // ShowRefineAndUpdata compare values against it, so it must be set before
                        // they run. For example, "10-50.7" gives a cap of 50.
                        this.mMaxRange[i] = (int)rangeMax;
                        this.mPropRange[i].text = LabelTool.OrangeString(UtilTools.StringBuilder(new object[]
						{
							"(" + (int)rangeMin + "~" + (int)rangeMax + ")"
						}));
                        if (itemInfoByJob != null)
                        {
                            string propKey = itemInfoByJob.mPro[i];
                            if (!string.IsNullOrEmpty(propKey))
                            {
                                // On the first display every row shows "+0" and its current value
                                // is reset to 0. Otherwise newDic must hold an entry for index.
                                // For example, a refineData[i] of 30 gives "+30" and
                                // mNowPropValue[i] = 30.
                                if (!isFirst)
                                {
                                    this.mPropValue[i].text = RefineDataManager.GetRangeColorStr(propKey, newDic[index].refineData[i], UtilTools.StringBuilder(new object[]
									{
										"+" + newDic[index].refineData[i].ToString()
									}));
                                    this.mNowPropValue[i] = newDic[index].refineData[i];
                                }
                                else
                                {
                                    this.mPropValue[i].text = RefineDataManager.GetRangeColorStr("0", 0, UtilTools.StringBuilder(new object[]
									{
										"+0"
									}));
                                    this.mNowPropValue[i] = 0;
                                }
                            }
                        }
                    }
                    // Runs after every row's cap and current value are set, so the markers reflect
                    // the new numbers.
                    this.ShowisMan(mType);
                }
            }
        }

        private void ShowStars(int curStarLv, int maxStarLv, List<UISprite> starList)
        {
            // Every star is reset to "xing1" first, so a lower level than last time also unlights
            // stars. For example, curStarLv 3 gives "xing3" on stars 1 to 3 and "xing1" on stars 4
            // and 5.
            for (int i = 0; i < starList.Count; i++)
            {
                starList[i].spriteName = "xing1";
            }
            // Only the first curStarLv sprites are lit, up to the five stars collected; zero or a
            // negative value leaves every star unlit. maxStarLv is not read here.
            for (int j = 0; j < curStarLv && j < starList.Count; j++)
            {
                starList[j].spriteName = "xing3";
            }
        }

        /// <summary>
        /// Re-reads the range for the slot's current box level, refreshes the range labels and
        /// caps, then reapplies the markers. refineType is not read here.
        /// </summary>
        public void OnSetRangeData(int index, StrengthenPanel.ChooseRefineType refineType, StrengthenPanel.TempRefineData refineD, StrengthenPanel.RefineClickType mClickType)
        {
            int equipBoxLvByIndex = Instance.Get<RoleEquipmentInfo>().GetEquipBoxLvByIndex(index);
            string refineId = string.Empty;
            refineId = RefineDataManager.GetRefineIDInfo(equipBoxLvByIndex.ToString(), index);
            if (!string.IsNullOrEmpty(refineId))
            {
                RefineRangeInfo refineRangeInfo = RefineDataManager.GetRefineRangeInfo(refineId);
                for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
                {
                    string[] rangeParts = new string[]
					{
						string.Empty,
						string.Empty,
						string.Empty,
						string.Empty
					};
                    // Unlike OnSetEquInfo, an empty range entry is skipped here, so that row
                    // parses as 0~0 with a cap of 0.
                    if (refineRangeInfo != null && !string.IsNullOrEmpty(refineRangeInfo.mRange[i]))
                    {
                        rangeParts = UtilTools.Split(refineRangeInfo.mRange[i], '-');
                    }
                    float rangeMin = 0f;
                    rangeMin = UtilTools.FloatParse(rangeParts[0], 0f);
                    float rangeMax = 0f;
                    rangeMax = UtilTools.FloatParse(rangeParts[1], 0f);
                    this.mMaxRange[i] = (int)rangeMax;
                    this.mPropRange[i].text = LabelTool.OrangeString(UtilTools.StringBuilder(new object[]
					{
						"(" + (int)rangeMin + "~" + (int)rangeMax + ")"
					}));
                    // The pending value must exceed the cap strictly here. ShowisMan below then
                    // sets every mMan from mNowPropValue, so the marker set here stays only if the
                    // current value also reaches the cap. The hidden arrow stays hidden.
                    if (refineD.refineData[i] > this.mMaxRange[i])
                    {
                        this.mMan[i].gameObject.SetActive(true);
                        this.mPropArrow[i].gameObject.SetActive(false);
                    }
                }
                this.ShowisMan(mClickType);
            }
        }

        /// <summary>
        /// i must be one of the bound rows, 0 to 3.
        /// </summary>
        public void HideArrow(int i)
        {
            this.mPropArrow[i].gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the red arrow and hides the marker on row i, so the two never show together on
        /// that row.
        /// </summary>
        public void ShowRedArrow(int i)
        {
            this.mMan[i].gameObject.SetActive(false);
            this.mPropArrow[i].gameObject.SetActive(true);
            this.mPropArrow[i].spriteName = "hongjiantou";
        }

        /// <summary>
        /// Decides marker visibility from mNowPropValue against mMaxRange. For example, a value of
        /// 50 against a cap of 50 shows the marker, and 49 hides it.
        /// </summary>
        public void ShowisMan(StrengthenPanel.RefineClickType clickType)
        {
            // For BeforeRefineBtn every arrow is hidden first. Other click types leave arrows on
            // uncapped rows as they were and hide them only on capped rows.
            if (clickType == StrengthenPanel.RefineClickType.BeforeRefineBtn)
            {
                for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
                {
                    this.mPropArrow[i].gameObject.SetActive(false);
                    if (this.mNowPropValue[i] >= this.mMaxRange[i])
                    {
                        this.mMan[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        this.mMan[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int j = 0; j < RoleRefinProInfo.lineSums; j++)
                {
                    if (this.mNowPropValue[j] >= this.mMaxRange[j])
                    {
                        this.mMan[j].gameObject.SetActive(true);
                        this.mPropArrow[j].gameObject.SetActive(false);
                    }
                    else
                    {
                        this.mMan[j].gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when any unlocked row (lock state 0) already has its current value at or
        /// above its cap, and true otherwise. Both click types apply the same test, and
        /// blLockStates needs at least lineSums entries.
        /// </summary>
        public bool ClickRefine(StrengthenPanel.RefineClickType clickType, int[] blLockStates)
        {
            List<int> capFlags = new List<int>();
            capFlags.Clear();
            if (clickType == StrengthenPanel.RefineClickType.BeforeRefineBtn)
            {
                for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
                {
                    int lockState = blLockStates[i];
                    if (lockState == 0)
                    {
                        // Example: locks {0,1,0,0}, values {50,50,10,10}, caps all 50. Row 0 is
                        // unlocked and capped, so the result is false. With row 0 locked as well,
                        // the result would be true.
                        if (this.mNowPropValue[i] >= this.mMaxRange[i])
                        {
                            capFlags.Add(1);
                        }
                        else
                        {
                            capFlags.Add(0);
                        }
                    }
                    else
                    {
                        capFlags.Add(0);
                    }
                }
            }
            else
            {
                for (int j = 0; j < RoleRefinProInfo.lineSums; j++)
                {
                    int lockState = blLockStates[j];
                    if (lockState == 0)
                    {
                        if (this.mNowPropValue[j] >= this.mMaxRange[j])
                        {
                            capFlags.Add(1);
                        }
                        else
                        {
                            capFlags.Add(0);
                        }
                    }
                    else
                    {
                        capFlags.Add(0);
                    }
                }
            }
            int count = capFlags.Count;
            // Any flag of 1 rejects the refine. An empty flag list, when lineSums is 0, returns
            // true.
            for (int k = 0; k < count; k++)
            {
                if (capFlags[k] > 0)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetTag(bool tag)
        {
            this.autoTag = tag;
        }

        /// <summary>
        /// Shows each row's change from Updatas[i] next to its value. index and newDic are not read
        /// here.
        /// </summary>
        public void ShowRefineAndUpdata(int index, DictionaryEx<int, RefineMemberData> newDic, int[] Updatas, StrengthenPanel.TempRefineData refineD, StrengthenPanel.RefineClickType clickType, int[] lockState)
        {
            for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
            {
                // On a row whose pending value has reached its cap, the marker is turned on. The
                // arrow sprite is switched but not activated, so its visibility stays as it was.
                if (refineD.refineData[i] >= this.mMaxRange[i])
                {
                    this.mMan[i].gameObject.SetActive(true);
                    // A positive change gives the green arrow and green text, for example 5
                    // becomes "+5". A negative change gives the red arrow and red text, and
                    // int.ToString already carries the sign, so -3 becomes "-3". Zero gives "+0".
                    if (Updatas[i] > 0)
                    {
                        this.mPropArrow[i].spriteName = "lvjiantou";
                        this.mPropUpValue[i].text = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
						{
							"+",
							Updatas[i].ToString()
						}));
                    }
                    else if (Updatas[i] < 0)
                    {
                        this.mPropArrow[i].spriteName = "hongjiantou";
                        this.mPropUpValue[i].text = LabelTool.RedString(Updatas[i].ToString());
                    }
                    else
                    {
                        this.mPropUpValue[i].text = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
						{
							"+" + Updatas[i].ToString()
						}));
                    }
                }
                else
                {
                    // On uncapped rows the arrow is turned on. It is turned off again only when
                    // the change is zero.
                    this.mPropArrow[i].gameObject.SetActive(true);
                    if (Updatas[i] > 0)
                    {
                        this.mPropArrow[i].spriteName = "lvjiantou";
                        this.mPropUpValue[i].text = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
						{
							"+",
							Updatas[i].ToString()
						}));
                    }
                    else if (Updatas[i] < 0)
                    {
                        this.mPropArrow[i].spriteName = "hongjiantou";
                        this.mPropUpValue[i].text = LabelTool.RedString(Updatas[i].ToString());
                    }
                    else
                    {
                        this.mPropUpValue[i].text = LabelTool.GreenString(UtilTools.StringBuilder(new object[]
						{
							"+" + Updatas[i].ToString()
						}));
                        this.mPropArrow[i].gameObject.SetActive(false);
                    }
                }
            }
            // Lock states are applied first. ShowisMan then has the last word on markers, based on
            // mNowPropValue rather than on the pending refineD values.
            this.SetShowOnClickRefine(lockState);
            this.ShowisMan(clickType);
        }

        public void SetLabelEffect()
        {
            for (int i = 0; i < RoleRefinProInfo.lineSums; i++)
            {
                // Plays on every row's value label. Each label needs a LabelBlingEffect component.
                this.mPropValue[i].GetComponent<LabelBlingEffect>().PlayEffect();
            }
        }

        public void OnSucceed()
        {
        }

        /// <summary>
        /// Drops every widget reference across the full length of each row array, and drops the
        /// prefab. Any later call into this object would dereference nulls, so it must come last.
        /// </summary>
        public void OnDestroy()
        {
            this.mEquipName = null;
            this.mCastLv = null;
            this.equipTrans = null;
            for (int i = 0; i < this.mPropName.Length; i++)
            {
                this.mPropName[i] = null;
            }
            for (int j = 0; j < this.mPropValue.Length; j++)
            {
                this.mPropValue[j] = null;
            }
            for (int k = 0; k < this.mPropUpValue.Length; k++)
            {
                this.mPropUpValue[k] = null;
            }
            for (int l = 0; l < this.mPropRange.Length; l++)
            {
                this.mPropRange[l] = null;
            }
            for (int m = 0; m < this.mPropArrow.Length; m++)
            {
                this.mPropArrow[m] = null;
            }
            for (int n = 0; n < this.mMan.Length; n++)
            {
                this.mMan[n] = null;
            }
            this.m_prefab = null;
        }
    }

    /// <summary>
    /// Shows the item cost of one refine, scaled by the number of locks. It keeps the last
    /// affordability result for GetMoneyIsOK.
    /// </summary>
    public class EquipRefineConsume
    {
        private GameObject m_prefab;

        private UILabel consumeLabel;

        private Transform icon;

        /// <summary>
        /// The cost last computed by GetConsumeByTimes, and, after SetNeedCountByLockNums,
        /// multiplied by the lock count.
        /// </summary>
        private int needCountByTimes;

        private string pNeedItemID;

        /// <summary>
        /// Set only by ShowConsumeNums. It is false until the first call.
        /// </summary>
        private bool mMoneyIsOk;

        public EquipRefineConsume(GameObject go)
        {
            // A null object leaves m_prefab unset and OnStart not run, so the label and icon stay
            // null.
            if (go == null)
            {
                return;
            }
            this.m_prefab = go;
            this.OnStart();
        }

        public void OnStart()
        {
            this.consumeLabel = IView.GetChild<UILabel>("cost1", this.m_prefab);
            this.icon = IView.GetChild("itemSlot1", this.m_prefab).transform;
        }

        /// <summary>
        /// Picks the count field that matches the consume type from the table row for this refine
        /// type and count. A null row or an unknown type leaves needCountByTimes at its previous
        /// value.
        /// </summary>
        public void GetConsumeByTimes(int time, StrengthenPanel.ChooseRefineType typeChoose, StrengthenPanel.RefineConsumeType typeConsume)
        {
            RefineTimesConsume conusmeByTime = RefineDataManager.GetConusmeByTime(typeChoose, time);
            if (conusmeByTime != null)
            {
                switch (typeConsume)
                {
                    case StrengthenPanel.RefineConsumeType.GaoJiStone:
                        this.needCountByTimes = conusmeByTime.itemConsumeNum;
                        break;

                    case StrengthenPanel.RefineConsumeType.GaoJiCopper:
                        this.needCountByTimes = conusmeByTime.copperConsumeNum;
                        break;

                    case StrengthenPanel.RefineConsumeType.ZhiZunYuanBao:
                        this.needCountByTimes = conusmeByTime.yuanBaoConsumeNum;
                        break;

                    default:
                        LogSystem.LogWarning(new object[]
						{
							"not find type !GetConsumeByTimes RefineConsumeType "
						});
                        break;
                }
            }
        }

        /// <summary>
        /// GetConsumeByTimes is repeated inside SetNeedCountByLockNums, so the cost shown is the
        /// lock-scaled one. itemID only selects the icon, and strengthLv is not read.
        /// </summary>
        public void OnRefresh(string itemID, int time, string strengthLv, StrengthenPanel.ChooseRefineType typeChoose, StrengthenPanel.RefineConsumeType type, long pBagCount, int lockNums)
        {
            this.GetConsumeByTimes(time, typeChoose, type);
            this.SetNeedCountByLockNums(lockNums, time, typeChoose, type);
            PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemID, 1);
            ItemObjectShow.SingleItemShow(itemInfo, this.icon, 0, null, false, 0f, 0f);
            this.ShowConsumeNums(pBagCount);
        }

        public void SetNeedCountByLockNums(int lockNums, int time, StrengthenPanel.ChooseRefineType typeChoose, StrengthenPanel.RefineConsumeType type)
        {
            // The lookup reruns before multiplying, so calling this method again does not compound
            // the factor.
            this.GetConsumeByTimes(time, typeChoose, type);
            // Example: a base cost of 20 with 3 locks gives 60, and 0 locks gives 0.
            this.needCountByTimes = lockNums * this.needCountByTimes;
        }

        public void ShowConsumeNums(long hadCount)
        {
            // Compares the int cost with the long bag count. For example, a need of 60 with 45
            // held shows a red "x60" and sets mMoneyIsOk to false. With 60 held it shows a plain
            // "x60" and sets true.
            int needCount = this.needCountByTimes;
            if (needCount > hadCount)
            {
                this.consumeLabel.text = LabelTool.RedString(UtilTools.StringBuilder(new object[]
				{
					"x" + needCount
				}));
                this.mMoneyIsOk = false;
            }
            else
            {
                this.consumeLabel.text = UtilTools.StringBuilder(new object[]
				{
					"x" + needCount
				});
                this.mMoneyIsOk = true;
            }
        }

        public bool GetMoneyIsOK()
        {
            return this.mMoneyIsOk;
        }

        public void OnDestroy()
        {
            this.m_prefab = null;
            this.consumeLabel = null;
            this.icon = null;
        }
    }

    private partial class SoulMountExecutor : StrengthenPanel.IStrengthenPanelTab
    {
        /// <summary>
        /// Values run from 1 to 5, then from 7 to 10, and no member has the value 6. The checks in
        /// SoulOperationCallBack use literals: 1 equals EQUIP_SOUL_INLAY, 3 equals EQUIP_SOUL_UP,
        /// and 5 equals EQUIP_SOUL_ADVANCE.
        /// </summary>
        public enum MSGTYPE
        {
            EQUIP_SOUL_INLAY = 1,
            EQUIP_SOUL_INLAY_ALL,
            EQUIP_SOUL_UP,
            EQUIP_SOUL_DISMANTLE,
            EQUIP_SOUL_ADVANCE,
            EQUIP_SOUL_BAPTISE = 7,
            EQUIP_SOUL_SAVE_BAPTISE,
            EQUIP_SOUL_BAPTISE_QUERY,
            EQUIP_SOUL_BAPTISE_ADVANCE
        }

        /// <summary>
        /// OnSoulPackChanged and OnSelectItem test the literals 35 and 3, which equal
        /// MAX_SOUL_LEVEL and SOUL_THREE_STAGE: a soul class above 3 at level 35 or more opens the
        /// four-stage panel.
        /// </summary>
        public const int MAX_SOUL_LEVEL = 35;

        public const int SOUL_THREE_STAGE = 3;

        /// <summary>
        /// True only after every required child panel was found. It gates Dispose, and only then is
        /// callback 604 registered.
        /// </summary>
        private bool inited;

        private Transform m_MainTransform;

        private UISpriteAnimation m_MountEffect;

        private Transform m_DescriptionPanel;

        private Transform m_SoulSlotsPanel;

        private Transform m_SoulPackPanel;

        private Transform m_SoulBtnControllerPanel;

        private Transform m_TransFourStageSoulPanel;

        /// <summary>
        /// List order is the click priority used by OnClick: slots, buttons, pack, then the
        /// four-stage panel.
        /// </summary>
        private List<StrengthenPanel.IStrenChildPanelController> m_ListChildPanel;

        private StrengthenPanel.SoulSlotPanelController m_soulSlotPanelController;

        private StrengthenPanel.SoulBtnController m_soulBtnController;

        private StrengthenPanel.SoulPackController m_soulPackController;

        public StrengthenPanel.FourStageSoulPanel m_FourStageSoulPanel;

        /// <summary>
        /// -1 means no equipment is selected. OnSoulPackChanged also ignores index 0.
        /// </summary>
        private int m_selectedEquipIndex = -1;


        /// <summary>
        /// Construction order: build the child panels, register callback 604, set up the mount
        /// effect, then show the main and description panels. A missing transform or child panel
        /// only logs, and leaves inited false with nothing registered.
        /// </summary>
        public SoulMountExecutor(Transform soulMountTran)
        {
            this.inited = false;
            if (soulMountTran == null)
            {
                LogSystem.Log(new object[]
				{
					"soulMountTransform is null"
				});
            }
            else
            {
                this.m_MainTransform = soulMountTran;
                if (!this.InitChildPanels())
                {
                    LogSystem.Log(new object[]
					{
						"init child Panel error"
					});
                }
                else
                {
                    this.inited = true;
                    CustomSystem.RegistCustomCallback(604, new CustomSystem.OnCustom(this.SoulOperationCallBack));
                    // The result is ignored. If the effect is missing, m_MountEffect stays null,
                    // and the rest of construction still completes.
                    this.InitEffects();
                    this.OnStart();
                }
            }
        }

        /// <summary>
        /// Returns false at the first missing required child. Controllers created before that point
        /// stay in the list. The four-stage transform is passed on without a null check.
        /// </summary>
        private bool InitChildPanels()
        {
            this.m_ListChildPanel = new List<StrengthenPanel.IStrenChildPanelController>();
            this.m_DescriptionPanel = this.m_MainTransform.FindChild("DescriptionPanel");
            if (this.m_DescriptionPanel == null)
            {
                return false;
            }
            this.m_SoulSlotsPanel = this.m_MainTransform.FindChild("SoulSlotsPanel");
            if (this.m_SoulSlotsPanel == null)
            {
                return false;
            }
            this.m_soulSlotPanelController = new StrengthenPanel.SoulSlotPanelController(this.m_SoulSlotsPanel);
            this.m_ListChildPanel.Add(this.m_soulSlotPanelController);
            // A slot selection and a pack selection each cancel the other's selection, so only one
            // of them drives the button panel at a time.
            this.m_soulSlotPanelController.onSelectSoulSlot = new StrengthenPanel.SoulSlotPanelController.OnSelectSoulSlot(this.OnSelectSoulSlot);
            this.m_SoulBtnControllerPanel = this.m_MainTransform.FindChild("SoulBtnPanel");
            if (this.m_SoulBtnControllerPanel == null)
            {
                return false;
            }
            this.m_soulBtnController = new StrengthenPanel.SoulBtnController(this.m_SoulBtnControllerPanel);
            this.m_ListChildPanel.Add(this.m_soulBtnController);
            this.m_SoulPackPanel = this.m_MainTransform.FindChild("SoulPackPanel");
            if (this.m_SoulPackPanel == null)
            {
                return false;
            }
            this.m_soulPackController = new StrengthenPanel.SoulPackController(this.m_SoulPackPanel);
            this.m_ListChildPanel.Add(this.m_soulPackController);
            this.m_soulPackController.onSelectSoulSlot = new StrengthenPanel.SoulPackController.OnSelectSoulSlot(this.OnSelectSoulPackItem);
            // Selecting the soul the equipment already wears in the pack moves the selection to
            // the slot panel.
            this.m_soulPackController.onSelectEquipSoul = new Action(this.m_soulSlotPanelController.SetSelect);
            this.m_soulPackController.OnSoulPackChanged = new Action(this.OnSoulPackChanged);
            // The button controller receives the pack controller directly, so its actions can
            // reach the pack.
            this.m_soulBtnController.soulPackController = this.m_soulPackController;
            this.m_TransFourStageSoulPanel = this.m_MainTransform.FindChild("FourStageSoulPanel");
            this.m_FourStageSoulPanel = new StrengthenPanel.FourStageSoulPanel(this.m_TransFourStageSoulPanel);
            this.m_ListChildPanel.Add(this.m_FourStageSoulPanel);
            return true;
        }

        private void OnSoulPackChanged()
        {
            // No refresh happens until OnSelectItem has chosen an index greater than 0.
            if (this.m_selectedEquipIndex <= 0)
            {
                return;
            }
            string boxSoulByIndex = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.m_selectedEquipIndex);
            SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(boxSoulByIndex);
            if (soulItemInfo == null)
            {
                LogSystem.LogWarning(new object[]
				{
					"SoulMountExecutor::OnSoulPackChanged() sInfo==null equipSoulId=",
					boxSoulByIndex
				});
            }
            else if (soulItemInfo.iSoulClass > 3 && soulItemInfo.iLevel >= 35)
            {
                if (this.m_DescriptionPanel.gameObject.activeInHierarchy)
                {
                    this.m_DescriptionPanel.gameObject.SetActive(false);
                }
                if (this.m_soulBtnController.Active)
                {
                    this.m_soulBtnController.Active = false;
                }
                if (this.m_soulSlotPanelController.Active)
                {
                    this.m_soulSlotPanelController.Active = false;
                }
                if (this.m_soulPackController.Active)
                {
                    this.m_soulPackController.Active = false;
                }
                this.m_FourStageSoulPanel.OnShow(this.m_selectedEquipIndex);
            }
        }

        private bool InitEffects()
        {
            Transform transform = this.m_MainTransform.FindChild("Effect/MountEffect");
            this.m_MountEffect = ((transform != null) ? transform.GetComponent<UISpriteAnimation>() : null);
            if (this.m_MountEffect == null)
            {
                LogSystem.Log(new object[]
				{
					"Effect/MountEffect is null"
				});
                return false;
            }
            // Configures the effect with a loop limit of 1. SoulOperationCallBack then replays it
            // through SpriteAnimationer.PlayAnimation.
            SpriteAnimationer.InitLimitLoopSrpiteAnimation(this.m_MountEffect, 1);
            return true;
        }

        private void OnStart()
        {
            this.m_MainTransform.gameObject.SetActive(true);
            this.m_DescriptionPanel.gameObject.SetActive(true);
        }

        private void OnSelectSoulSlot(string soulId)
        {
            // Clears the pack's selection so the button panel acts on the slot soul only.
            this.m_soulPackController.CancelSelect();
            this.m_soulBtnController.SetDataInfo(StrengthenPanel.SoulBtnController.STYLE.SOULSLOT, soulId, string.Empty);
        }

        private void OnSelectSoulPackItem(string soulId, string uid)
        {
            this.m_soulSlotPanelController.CancelSelect();
            this.m_soulBtnController.SetDataInfo(StrengthenPanel.SoulBtnController.STYLE.SOULPACK, soulId, uid);
        }

        /// <summary>
        /// Branches on the integer at position 2 of the callback arguments. Values 1 and 5 play the
        /// mount effect and UI sound 24. Value 3 clears, refreshes and closes a running
        /// MainDevourPanel. Every other value goes to the four-stage panel only while it is active.
        /// </summary>
        private void SoulOperationCallBack(SysUtils.VarList args)
        {
            int @int = args.GetInt(2);
            if (@int == 1)
            {
                SpriteAnimationer.PlayAnimation(this.m_MountEffect);
                SoundControl.PlayUIAudio(24);
            }
            else if (@int == 5)
            {
                SpriteAnimationer.PlayAnimation(this.m_MountEffect);
                SoundControl.PlayUIAudio(24);
            }
            else if (@int == 3)
            {
                if (GUIManager.HasView<MainDevourPanel>() && GUIManager.GetViewRuning<MainDevourPanel>("MainDevourPanel") != null)
                {
                    GUIManager.GetViewRuning<MainDevourPanel>("MainDevourPanel").mSelectedSouls.Clear();
                    GUIManager.GetViewRuning<MainDevourPanel>("MainDevourPanel").FreshMainUI();
                    GUIManager.GetViewRuning<MainDevourPanel>("MainDevourPanel").ClosePanel();
                }
            }
            else if (this.m_FourStageSoulPanel != null && this.m_FourStageSoulPanel.Active)
            {
                this.m_FourStageSoulPanel.ParseRecastData(args);
            }
        }

        /// <summary>
        /// Only drops references. Dispose, not this finalizer, hides the panel, disposes the
        /// children and unregisters callback 604.
        /// </summary>
        ~SoulMountExecutor()
        {
            this.m_MainTransform = null;
            this.m_MountEffect = null;
            this.m_DescriptionPanel = null;
            this.m_SoulSlotsPanel = null;
            this.m_SoulPackPanel = null;
            this.m_SoulBtnControllerPanel = null;
            this.m_TransFourStageSoulPanel = null;
        }

        /// <summary>
        /// Chooses which panels to show for equipment slot index. Each branch below sets every
        /// panel's visibility, so no earlier state leaks into the new selection.
        /// </summary>
        public void OnSelectItem(int index, PackItemInfo packinfo)
        {
            this.m_selectedEquipIndex = index;
            if (packinfo != null)
            {
                string boxSoulByIndex = Instance.Get<RoleEquipmentInfo>().GetBoxSoulByIndex(this.m_selectedEquipIndex);
                SoulItemInfo soulItemInfo = ItemManager.GetSoulItemInfo(boxSoulByIndex);
                // A null soul info (no soul mounted, or an id not in the soul table) shows the
                // normal panels and selects the first pack item.
                if (soulItemInfo == null)
                {
                    this.m_FourStageSoulPanel.OnHide();
                    this.m_DescriptionPanel.gameObject.SetActive(false);
                    this.m_soulBtnController.Active = true;
                    this.m_soulBtnController.SetEquipIndex(this.m_selectedEquipIndex);
                    this.m_soulSlotPanelController.Active = true;
                    this.m_soulSlotPanelController.SetEquipIndex(index);
                    this.m_soulPackController.Active = true;
                    this.m_soulPackController.SetEquipIndex(this.m_selectedEquipIndex);
                    this.m_soulPackController.SelectFirstItem();
                }
                else if (soulItemInfo.iSoulClass > 3 && soulItemInfo.iLevel >= 35)
                {
                    this.m_DescriptionPanel.gameObject.SetActive(false);
                    this.m_soulBtnController.Active = false;
                    this.m_soulSlotPanelController.Active = false;
                    this.m_soulPackController.Active = false;
                    this.m_FourStageSoulPanel.OnShow(this.m_selectedEquipIndex);
                }
                else
                {
                    this.m_FourStageSoulPanel.OnHide();
                    this.m_DescriptionPanel.gameObject.SetActive(false);
                    this.m_soulBtnController.Active = true;
                    this.m_soulBtnController.SetEquipIndex(this.m_selectedEquipIndex);
                    this.m_soulSlotPanelController.Active = true;
                    this.m_soulSlotPanelController.SetEquipIndex(index);
                    this.m_soulPackController.Active = true;
                    this.m_soulPackController.SetEquipIndex(this.m_selectedEquipIndex);
                    if (string.IsNullOrEmpty(boxSoulByIndex))
                    {
                        this.m_soulPackController.SelectFirstItem();
                    }
                    else
                    {
                        PackItemInfo equipDataByIndex = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(index);
                        if (equipDataByIndex == null)
                        {
                            LogSystem.Log(new object[]
							{
								"no equip on this part of body,equipIndex:",
								index
							});
                        }
                        else
                        {
                            string equipType = string.Empty;
                            // The equipment type comes from EquipmentInfo.strEquipType when
                            // additional holds one. Otherwise additional is cast to string.
                            EquipmentInfo equipmentInfo = equipDataByIndex.additional as EquipmentInfo;
                            if (equipmentInfo != null)
                            {
                                equipType = equipmentInfo.strEquipType;
                            }
                            else
                            {
                                equipType = (string)equipDataByIndex.additional;
                            }
                            // Class 2 and above select the slot. Below class 2, the pack is
                            // searched for a class-2 soul with the same equipment type.
                            if (soulItemInfo.iSoulClass >= 2)
                            {
                                this.m_soulSlotPanelController.SetSelect();
                            }
                            else
                            {
                                Dictionary<string, PackItemInfo> certainKindOfItems = PackageDataManager.Instance.GetCertainKindOfItems("Soul");
                                if (null == certainKindOfItems)
                                {
                                    LogSystem.Log(new object[]
									{
										"gem pack data is null"
									});
                                }
                                else
                                {
                                    // The first pass keeps only pack items that have soul table
                                    // data. The second pass stops at the first class-2 match for
                                    // this equipment type.
                                    List<object> soulItems = new List<object>();
                                    using (Dictionary<string, PackItemInfo>.Enumerator enumerator = certainKindOfItems.GetEnumerator())
                                    {
                                        while (enumerator.MoveNext())
                                        {
                                            KeyValuePair<string, PackItemInfo> current = enumerator.Current;
                                            PackItemInfo packItem = current.Value;
                                            SoulItemInfo packSoulInfo = ItemManager.GetSoulItemInfo(packItem.itemId);
                                            if (packSoulInfo != null)
                                            {
                                                soulItems.Add(current.Value);
                                            }
                                        }
                                    }
                                    for (int i = 0; i < soulItems.Count; i++)
                                    {
                                        PackItemInfo packItemInfo = soulItems[i] as PackItemInfo;
                                        SoulItemInfo packSoulInfo = ItemManager.GetSoulItemInfo(packItemInfo.itemId);
                                        if (packSoulInfo != null && equipType == packSoulInfo.strEquipType && packSoulInfo.iSoulClass == 2)
                                        {
                                            // Example: a class 1 soul is mounted and the pack
                                            // holds a class-2 soul with the same strEquipType, so
                                            // the pack's first item is selected instead of the
                                            // slot.
                                            this.m_soulPackController.SelectFirstItem();
                                            return;
                                        }
                                    }
                                    this.m_soulSlotPanelController.SetSelect();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With no item, all soul controllers and the four-stage panel are hidden and only
                // the description shows.
                this.m_FourStageSoulPanel.OnHide();
                this.m_soulSlotPanelController.Active = false;
                this.m_soulPackController.Active = false;
                this.m_soulBtnController.Active = false;
                this.m_DescriptionPanel.gameObject.SetActive(true);
            }
        }

        public void OnClick(GameObject sender, object param)
        {
            // Offers the click to active children in list order and stops at the first that
            // reports it handled the click.
            using (List<StrengthenPanel.IStrenChildPanelController>.Enumerator enumerator = this.m_ListChildPanel.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    StrengthenPanel.IStrenChildPanelController childPanel = enumerator.Current;
                    if (childPanel.Active && childPanel.OnClick(sender, param))
                    {
                        break;
                    }
                }
            }
        }

        public StrengthenPanel.TABNAME GetTabType
        {
            get
            {
                return StrengthenPanel.TABNAME.SOUL;
            }
        }

        /// <summary>
        /// Does nothing if construction failed. Otherwise it hides the main panel and disposes
        /// every child.
        /// </summary>
        public void Dispose()
        {
            if (!this.inited)
            {
                return;
            }
            this.m_MainTransform.gameObject.SetActive(false);
            using (List<StrengthenPanel.IStrenChildPanelController>.Enumerator enumerator = this.m_ListChildPanel.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    StrengthenPanel.IStrenChildPanelController childPanel = enumerator.Current;
                    childPanel.Dispose();
                }
            }
            // Passes a new delegate for the same instance and method. .NET delegates with the same
            // target and method compare equal.
            CustomSystem.UnRegistCustomCallback(604, new CustomSystem.OnCustom(this.SoulOperationCallBack));
        }
    }
}

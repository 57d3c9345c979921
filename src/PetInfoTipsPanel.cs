/*
 * Shows the stats and skill icons of the pet currently selected in the "PetPanel" view, and pops
 * up a tooltip when a skill icon is clicked. OnStart looks up every widget once by its fixed
 * hierarchy path. OnShow calls RefreshInfo, which blanks the labels, fetches the pet, and then
 * runs RefreshProp for the stat labels and SetSkillIcon for the skill slots. There are two skill
 * layouts: the "old" group is used when reLifeLv is 0 and the "new" group otherwise. OnClick
 * matches the clicked object against the visible group and asks SkillInfo to build that skill's
 * tooltip through the shared ShowPetIconTips helper.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PetInfoTipsPanel : SubUIObject
{
    /// <summary>
    /// Old layout: the group root and up to four slots. Each slot that exists is wrapped in a
    /// container and added to both lists at the same time, so position i in skillContainerList_old
    /// and oldSkillObjList always refers to the same slot.
    /// </summary>
    GameObject mObj_Skills_old;
    GameObject skill1Container_old;
    GameObject skill2Container_old;
    GameObject skill3Container_old;
    GameObject skill4Container_old;
    List<PetSkillContainer_PetTips> skillContainerList_old = new List<PetSkillContainer_PetTips>();
    List<GameObject> oldSkillObjList = new List<GameObject>();

    /// <summary>
    /// New layout: up to six slots, paired across the two lists in the same way as the old group.
    /// </summary>
    GameObject mObj_Skills_new;
    GameObject skill1Container_new;
    GameObject skill2Container_new;
    GameObject skill3Container_new;
    GameObject skill4Container_new;
    GameObject skill5Container_new;
    GameObject skill6Container_new;
    List<PetSkillContainer_PetTips> skillContainerList_new = new List<PetSkillContainer_PetTips>();
    List<GameObject> newSkillObjList = new List<GameObject>(); 
   
    /// <summary>
    /// Tooltip label and background sprite for each group. SkillInfo passes the matching pair to
    /// SetLbShow, and OnClick and SetSkillTipsDisable hide the labels again.
    /// </summary>
    UILabel oldLbTip;
    UISprite oldBackSp;
    UILabel newLbTip;
    UISprite newBackSp;

    /// <summary>
    /// One helper serves both groups; it receives the label list and the target label on every
    /// call.
    /// </summary>
    private ShowPetIconTips iconTips = new ShowPetIconTips();

    /// <summary>
    /// Offset between a slot's position and the skill index it shows. Old slot i gets index i+1,
    /// SkillInfo reads skillArray[i+1], and in the new layout skilllDic entry number c fills slot
    /// c-1. In each case the first skill entry is never given a slot.
    /// </summary>
    private int startIndex = 1;

    public PetInfoTipsPanel(GameObject go)
        : base(go)
    {
        Active = true;
    }

    public override void OnStart()
    {
        // Slots that are missing from the prefab are skipped by the checks below. The two group
        // roots and the tip labels are used later without checks, so they must exist in the
        // hierarchy.
        mObj_Skills_old = GetChild("skillpart/Skills_old");

        PetSkillContainer_PetTips skillContainer;
        skill1Container_old = GetChild("skillpart/Skills_old/Skill1");
        // A UnityEngine.Object converts to false when the object is missing or destroyed. A null
        // result from GetChild therefore adds nothing to either list.
        if (skill1Container_old)
        {
            skillContainer = new PetSkillContainer_PetTips(skill1Container_old);
            skillContainerList_old.Add(skillContainer);
            oldSkillObjList.Add(skill1Container_old);
        }
        skill2Container_old = GetChild("skillpart/Skills_old/Skill2");
        if (skill2Container_old)
        {
            skillContainer = new PetSkillContainer_PetTips(skill2Container_old);
            skillContainerList_old.Add(skillContainer);
            oldSkillObjList.Add(skill2Container_old);
        }
        skill3Container_old = GetChild("skillpart/Skills_old/Skill3");
        if (skill3Container_old)
        {
            skillContainer = new PetSkillContainer_PetTips(skill3Container_old);
            skillContainerList_old.Add(skillContainer);
            oldSkillObjList.Add(skill3Container_old);
        }
        skill4Container_old = GetChild("skillpart/Skills_old/Skill4");
        if (skill4Container_old)
        {
            skillContainer = new PetSkillContainer_PetTips(skill4Container_old);
            skillContainerList_old.Add(skillContainer);
            oldSkillObjList.Add(skill4Container_old);
        }

        mObj_Skills_new = GetChild("skillpart/Skills_new");

        skill1Container_new = GetChild("skillpart/Skills_new/Skill1");
        if (skill1Container_new)
        {
            skillContainer = new PetSkillContainer_PetTips(skill1Container_new);
            skillContainerList_new.Add(skillContainer);
            newSkillObjList.Add(skill1Container_new);
        }
        skill2Container_new = GetChild("skillpart/Skills_new/Skill2");
        if (skill2Container_new)
        {
            skillContainer = new PetSkillContainer_PetTips(skill2Container_new);
            skillContainerList_new.Add(skillContainer);
            newSkillObjList.Add(skill2Container_new);
        }
        skill3Container_new = GetChild("skillpart/Skills_new/Skill3");
        if (skill3Container_new)
        {
            skillContainer = new PetSkillContainer_PetTips(skill3Container_new);
            skillContainerList_new.Add(skillContainer);
            newSkillObjList.Add(skill3Container_new);
        }
        skill4Container_new = GetChild("skillpart/Skills_new/Skill4");
        if (skill4Container_new)
        {
            skillContainer = new PetSkillContainer_PetTips(skill4Container_new);
            skillContainerList_new.Add(skillContainer);
            newSkillObjList.Add(skill4Container_new);
        }
        skill5Container_new = GetChild("skillpart/Skills_new/Skill5");
        if (skill5Container_new)
        {
            skillContainer = new PetSkillContainer_PetTips(skill5Container_new);
            skillContainerList_new.Add(skillContainer);
            newSkillObjList.Add(skill5Container_new);
        }
        skill6Container_new = GetChild("skillpart/Skills_new/Skill6");
        if (skill6Container_new)
        {
            skillContainer = new PetSkillContainer_PetTips(skill6Container_new);
            skillContainerList_new.Add(skillContainer);
            newSkillObjList.Add(skill6Container_new);
        }

        oldLbTip = this.GetChild<UILabel>("skillpart/Skills_old/lbOldIconTips");
        oldBackSp = this.GetChild<UISprite>("skillpart/Skills_old/lbOldIconTips/back");
        newLbTip = this.GetChild<UILabel>("skillpart/Skills_new/lbNewIconTips");
        newBackSp = this.GetChild<UISprite>("skillpart/Skills_new/lbNewIconTips/back");
        attackLabel = this.GetChild<UILabel>("propScoll/PropInfo/SanJiao/Atk/AtkPropLabel");
        hitLabel = this.GetChild<UILabel>("propScoll/PropInfo/SanJiao/Hit/HitPropLabel");
        critLabel = this.GetChild<UILabel>("propScoll/PropInfo/SanJiao/Crit/CritPropLabel");
        strLabel = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/StrValueLabel");
        intLabel = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/IntValueLabel");
        dexLabel = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/DexValueLabel");
        staLabel = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/StaValueLabel");
        lbLeft_1 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/left_1");
        lbRight_1 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/right_1");
        lbLeft_2 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/left_2");
        lbRight_2 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/right_2");
        lbLeft_3 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/left_3");
        lbRight_3 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/right_3");
        lbLeft_4 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/left_4");
        lbRight_4 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/right_4");
        lbLeft_5 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/left_5");
        lbRight_5 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/right_5");
        lbLeft_6 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/left_6");
        lbRight_6 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/right_6");
        lbLeft_7 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/left_7");
        lbRight_7 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/right_7");
        lbLeft_8 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/left_8");
        lbRight_8 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/right_8");
        lbLeft_9 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/left_9");
        lbRight_9 = this.GetChild<UILabel>("propScoll/PropInfo/FightProps/right_9");

        // The order of insertion is the order in which RefreshProp fills labels. The four stat
        // labels come first (str, dex, sta, int), then the left/right pairs row by row, for 22
        // labels in all. Display entry 0 lands in strLabel and entry 4 lands in lbLeft_1.
        propLabelList.Add(strLabel);
        propLabelList.Add(dexLabel);
        propLabelList.Add(staLabel);
        propLabelList.Add(intLabel);

        propLabelList.Add(lbLeft_1);
        propLabelList.Add(lbRight_1);
        propLabelList.Add(lbLeft_2);
        propLabelList.Add(lbRight_2);
        propLabelList.Add(lbLeft_3);
        propLabelList.Add(lbRight_3);
        propLabelList.Add(lbLeft_4);
        propLabelList.Add(lbRight_4);
        propLabelList.Add(lbLeft_5);
        propLabelList.Add(lbRight_5);
        propLabelList.Add(lbLeft_6);
        propLabelList.Add(lbRight_6);
        propLabelList.Add(lbLeft_7);
        propLabelList.Add(lbRight_7);
        propLabelList.Add(lbLeft_8);
        propLabelList.Add(lbRight_8);
        propLabelList.Add(lbLeft_9);
        propLabelList.Add(lbRight_9);

        // Two fixed name/value slots. RefreshProp writes the first two keys of the permanent-bonus
        // pack into them.
        foreverProp1Label = this.GetChild<UILabel>("propScoll/PropInfo/ForeverProps/StrValueLabel");
        foreverProp2Label = this.GetChild<UILabel>("propScoll/PropInfo/ForeverProps/DexValueLabel");
        foreverProp1StringLabel = this.GetChild<UILabel>("propScoll/PropInfo/ForeverProps/StrLabel");
        foreverProp2StringLabel = this.GetChild<UILabel>("propScoll/PropInfo/ForeverProps/DexLabel");

        m_go_propScoll = this.GetChild<UIPanel>("propScoll");
    }

    public override void OnShow(params object[] args)
    {
        // The arguments are ignored; the pet is always read from PetPanel.
        RefreshInfo();
    }

   

    /// <summary>
    /// Fills the attack, hit and crit labels from the pet's fight package. If any of the three
    /// values is missing, it writes none of them. ClearOldData does not touch these labels, so
    /// after an early return they keep whatever they showed before.
    /// </summary>
    private void Refresh_Triangle(PetInfoVo petVo)
    {
        PropPack pack = new PropPack();
        PetConfigManager.GetFightPackageByPetInfo(petVo, ref pack);
        // The pack is passed by ref, so the callee may replace it with null; this check covers
        // that case.
        if (pack == null)
            return;
        object tempAtkobj = pack.GetPropValue("Attack");
        object tempHitobj = pack.GetPropValue("Hit");
        object tempCrtiobj = pack.GetPropValue("Crit");
        if (tempAtkobj == null || tempHitobj == null || tempCrtiobj == null)
            return;
        attackLabel.text = UtilTools.StringBuilder(tempAtkobj);//战力
        hitLabel.text = UtilTools.StringBuilder(tempHitobj);//命中
        critLabel.text = UtilTools.StringBuilder(tempCrtiobj);//暴击
    }

    /// <summary>
    /// Blanks the four stat labels and the four permanent-bonus labels. The left/right list labels
    /// are not cleared here; RefreshProp hides them instead when the pet is activated.
    /// </summary>
    private void ClearOldData()
    {
        SetLbEmpty(ref strLabel);
        SetLbEmpty(ref intLabel);
        SetLbEmpty(ref dexLabel);
        SetLbEmpty(ref staLabel);
        SetLbEmpty(ref foreverProp1Label);
        SetLbEmpty(ref foreverProp2Label);
        SetLbEmpty(ref foreverProp1StringLabel);
        SetLbEmpty(ref foreverProp2StringLabel);
    }

    private void SetLbEmpty(ref UILabel lb)
    {
        // Labels that were not found in OnStart are skipped.
        if (lb != null)
        {
            lb.text = string.Empty;
        }
    }

    public void RefreshInfo()
    {
        // Clearing comes first, so a missing pet leaves blank labels rather than the previous
        // pet's values.
        ClearOldData();
        PetInfoVo petVo = null;
        GetPetInfoVo(ref petVo);
        if (petVo != null)
        {
        	RefreshProp(ref petVo);
            SetSkillIcon(ref petVo);
        }
    }

    /// <summary>
    /// Caches PetPanel in the field and reads its CurOperatePet. When the view or the pet is
    /// missing, it logs a warning and leaves petVo as the caller passed it (null in both callers).
    /// </summary>
    private void GetPetInfoVo(ref PetInfoVo petVo)
    {
        petPanel = (GUIManager.GetView("PetPanel") as PetPanel);
        if (petPanel == null)
        {
            LogSystem.LogWarning("Pet panel is null!");
            return;
        }

        petVo = petPanel.CurOperatePet;
        if (petVo == null)
        {
            LogSystem.LogWarning("Current petVo is null!");
            return;
        }
    }

    /// <summary>
    /// One row of the bonus list: the summed value, and whether to draw it in red with the red-star
    /// suffix instead of in green.
    /// </summary>
    public struct ShowAddDataInfo
    {
        public float dValue;
        public bool isRed;
    }
    PetPanel petPanel;
    UILabel lbLeft_1;
    UILabel lbRight_1;
    UILabel lbLeft_2;
    UILabel lbRight_2;
    UILabel lbLeft_3;
    UILabel lbRight_3;
    UILabel lbLeft_4;
    UILabel lbRight_4;
    UILabel lbLeft_5;
    UILabel lbRight_5;
    UILabel lbLeft_6;
    UILabel lbRight_6;
    UILabel lbLeft_7;
    UILabel lbRight_7;
    UILabel lbLeft_8;
    UILabel lbRight_8;
    UILabel lbLeft_9;
    UILabel lbRight_9;

    UILabel strLabel;	                //力量
    UILabel intLabel;	                //智力
    UILabel dexLabel;	                //敏捷
    UILabel staLabel;	                //体力
    UILabel foreverProp1Label;
    UILabel foreverProp2Label;
    UILabel foreverProp1StringLabel;
    UILabel foreverProp2StringLabel;

    UIPanel m_go_propScoll;

    UILabel attackLabel;
    UILabel hitLabel;
    UILabel critLabel;

    List<UILabel> propLabelList = new List<UILabel>();

    /// <summary>
    /// Builds the bonus list from the fight-add pack plus, for reborn pets, two red-star rates. It
    /// then writes that list into propLabelList and the permanent bonuses into the two fixed slots,
    /// and finally relays out the scroll view.
    /// </summary>
    private void RefreshProp(ref PetInfoVo petVo)
    {
        PropPack fightPack = new PropPack();
        PetConfigManager.GetFightAddPackageByPetInfo(petVo,ref fightPack);

        PropPack foreverPack = new PropPack();
        PetConfigManager.GetAddPackageByPetInfo(petVo, ref foreverPack);

        Refresh_Triangle(petVo);

        // For a pet that is not activated, nothing below changes the labels apart from the layout
        // refresh at the end. The stat and permanent labels stay blank from ClearOldData.
        if (petVo.isActivated)//宠物已激活
        {
            // Hide all 22 labels first; the display loop below re-enables one label for each entry
            // it writes, so leftover rows from an earlier pet disappear.
            for (int i = 0; i < propLabelList.Count; i++)
            {
                propLabelList[i].gameObject.SetActive(false);
            }

            Dictionary<string, ShowAddDataInfo> propDic = new Dictionary<string, ShowAddDataInfo>();

            int index = 0;
            // Reads at most propLabelList.Count keys. Each value goes through UtilTools.IntParse
            // with 0 as the fallback and is stored as a float so red-star rates can be added to
            // it. For example, Attack "120" becomes dValue 120 and isRed false.
            foreach (string key in fightPack.Keys)
            {
                if (index >= propLabelList.Count)
                    break;
                int value = UtilTools.IntParse(fightPack.GetPropValue(key).ToString(), 0);
                if (!propDic.ContainsKey(key))
                {
                    ShowAddDataInfo addDataInfo = new ShowAddDataInfo();
                    addDataInfo.dValue = value;
                    addDataInfo.isRed = false;
                    propDic.Add(key, addDataInfo);
                }
                else
                {
                    // ShowAddDataInfo is a struct, so the dictionary hands back a copy. The copy
                    // must be changed and stored back, or the sum would be lost.
                    ShowAddDataInfo tempinfo = propDic[key];
                    float tempvalue = propDic[key].dValue + value;
                    tempinfo.dValue = tempvalue;
                    propDic[key] = tempinfo;
                }
                index++;
            }



            // Only reborn pets (reLifeLv not 0) get the red-star extras, looked up by petID and
            // reRedStarLv. These entries are added after the 22-key cap above, so propDic can grow
            // beyond 22, and the display loop drops any surplus.
            if (petVo.reLifeLv != 0)
            {
                PetStarUp starUpInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.reRedStarLv);//获取星级升级信息
                if (starUpInfo != null)
                {
                    PropPack redStarPack = new PropPack();
                    PetConfigManager.GetRedStarPackageByPackId(starUpInfo.redmasterWorkRedAP, ref redStarPack);

                    object addHurtRate = redStarPack.GetPropValue("AddHurtRate");
                    if (addHurtRate != null)
                    {
                        // A new key is marked red. If the fight pack already had the key, the rate
                        // is summed into that entry and isRed stays false. For example, a fight
                        // value of 5 plus a red-star value of 2.5 shows as a single green row with
                        // 7.5.
                        if (!propDic.ContainsKey("AddHurtRate"))
                        {
                            ShowAddDataInfo addDataInfo = new ShowAddDataInfo();
                            addDataInfo.dValue = UtilTools.FloatParse(addHurtRate.ToString(), 0.00f);
                            addDataInfo.isRed = true;
                            propDic.Add("AddHurtRate", addDataInfo);
                        }
                        else
                        {
                            ShowAddDataInfo tempinfo = propDic["AddHurtRate"];
                            float tempvalue = propDic["AddHurtRate"].dValue + UtilTools.FloatParse(addHurtRate.ToString(), 0.00f);
                            tempinfo.dValue = tempvalue;
                            propDic["AddHurtRate"] = tempinfo;
                        }
                    }

                    object decHurtRate = redStarPack.GetPropValue("DecHurtRate");
                    if (decHurtRate != null)
                    {
                        if (!propDic.ContainsKey("DecHurtRate"))
                        {
                            ShowAddDataInfo addDataInfo = new ShowAddDataInfo();
                            addDataInfo.dValue = UtilTools.FloatParse(decHurtRate.ToString(), 0.00f);
                            addDataInfo.isRed = true;
                            propDic.Add("DecHurtRate", addDataInfo);

                        }
                        else
                        {
                            ShowAddDataInfo tempinfo = propDic["DecHurtRate"];
                            float tempvalue = propDic["DecHurtRate"].dValue + UtilTools.FloatParse(decHurtRate.ToString(), 0.00f);
                            tempinfo.dValue = tempvalue;
                            propDic["DecHurtRate"] = tempinfo;
                        }
                    }
                }
            }


            // Writes the entries in the dictionary's enumeration order. Each key doubles as the UI
            // string id for its name. Green rows read as name, UI210026 text, then the value; red
            // rows read as name, the value, then UI210030 text.
            index = 0;
            foreach (var kvp in propDic)
            {
                if (index >= propLabelList.Count)
                    break;
                propLabelList[index].gameObject.SetActive(true);
                if (!kvp.Value.isRed)
                {
                    propLabelList[index].text = LabelTool.GreenString(UtilTools.StringBuilder(TextManager.GetUIString(kvp.Key), TextManager.GetUIString("UI210026"), kvp.Value.dValue));
                }
                else
                {
                    propLabelList[index].text = LabelTool.RedString(UtilTools.StringBuilder(TextManager.GetUIString(kvp.Key), kvp.Value.dValue, TextManager.GetUIString("UI210030")));
                }
                index++;
            }

            // The index is incremented before the test, so the first key fills slot 1 and the
            // second fills slot 2; any further keys are ignored. With fewer than two keys, the
            // unused slot keeps the blank text from ClearOldData.
            index = 0;
            foreach (string key in foreverPack.Keys)
            {
                index++;
                if (index == 1)
                {
                    foreverProp1StringLabel.text = TextManager.GetUIString(key);
                    foreverProp1Label.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), foreverPack.GetPropValue(key));
                }
                else if (index == 2)
                {
                    foreverProp2StringLabel.text = TextManager.GetUIString(key);
                    foreverProp2Label.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), foreverPack.GetPropValue(key));
                }
            }
        }
        else//宠物未激活
        {
            
        }
        // Which labels are active has just changed. The UITable under PropInfo must reposition so
        // that hidden rows collapse, and then the scroll panel is refreshed to match. This runs
        // whether or not the pet is activated.
        Transform trans = m_go_propScoll.gameObject.transform.FindChild("PropInfo");
        if (trans != null)
        {
            UITable table = trans.GetComponent<UITable>();
            if (table != null)
            {
                table.Reposition();
            }
        }
        m_go_propScoll.Refresh();
    }

    /// <summary>
    /// Only the four stat labels are blanked on hide; the other labels keep their text until the
    /// next RefreshInfo.
    /// </summary>
    public override void OnHide()
    {
        strLabel.text = string.Empty;
        intLabel.text = string.Empty;
        dexLabel.text = string.Empty;
        staLabel.text = string.Empty;
    }

    /// <summary>
    /// Drops the stat and permanent label references and empties the fill list. The remaining
    /// widget fields and the skill lists are left as they are.
    /// </summary>
    public override void OnDestroy()
    {
        strLabel = null;
        intLabel = null;
        dexLabel = null;
        staLabel = null;
        foreverProp1Label = null;
        foreverProp2Label = null;
        foreverProp1StringLabel = null;
        foreverProp2StringLabel = null;
        propLabelList.Clear();
    }

    /// <summary>
    /// Sizes the BoxCollider on the label's parent to fit the label, so the label's parent must
    /// carry one. A label height of 100 gives a collider height of 140, with the centre 50 below
    /// the origin.
    /// </summary>
    private void ResetCollider(UILabel label)
    {
        BoxCollider tempCollider = label.transform.parent.GetComponent<BoxCollider>();
        Vector3 tempSize = tempCollider.size;
        tempSize.y = label.height + 40;
        tempCollider.size = tempSize;
        Vector3 tempCenter = tempCollider.center;
        tempCenter.y = label.height * (-0.5f);
        tempCollider.center = tempCenter;
    }

    /// <summary>
    /// Sorts the pack and then turns its values into red strings in key order. These fill the {0},
    /// {1}, ... placeholders of uistring in that order; for example, sorted values 10 and 20
    /// produce red "10" and red "20". A null pack gives an empty string. string.Format throws if
    /// uistring refers to more placeholders than the pack has keys.
    /// </summary>
    private string ShowSkillDes(string uistring , PropPack currentPack)
    {
        string outStr = string.Empty;
        if (currentPack != null && currentPack.Keys != null)
        {
            currentPack.Sort();
            int keyCount = currentPack.Keys.Count;
            string[] stringArr = new string[keyCount];
            int index = 0;
            foreach (var key in currentPack.Keys)
            {
                stringArr[index] = LabelTool.RedString(currentPack.GetPropValue(key).ToString());
                index++;
            }
            outStr = string.Format(uistring, stringArr);
        }
        return outStr;
    }

    /// <summary>
    /// Hides both tooltips, but only when both labels were found.
    /// </summary>
    public void SetSkillTipsDisable()
    {
        if (oldLbTip != null && newLbTip != null)
        {
            if (oldLbTip.gameObject.activeSelf)
                oldLbTip.gameObject.SetActive(false);

            if (newLbTip.gameObject.activeSelf)
                newLbTip.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Returns true when the click hit a slot in the group that matches the pet's reLifeLv. If that
    /// group's tooltip is already showing, any slot click hides it instead of switching to another
    /// skill, because the tooltip is shared per group. Clicks anywhere else, or with no pet, hide
    /// both tooltips and return false.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        PetInfoVo infoVo = null;
        GetPetInfoVo(ref infoVo);
        if (infoVo != null)
        {
            if (infoVo.reLifeLv == 0)
            {
                for (int i = 0; i < oldSkillObjList.Count; i++)
                {
                    // The match position i is passed to SkillInfo as the skill index, which relies
                    // on the slot pairing built in OnStart.
                    if (go == oldSkillObjList[i])
                    {
                        if (oldLbTip.gameObject.activeSelf)
                        {
                            oldLbTip.gameObject.SetActive(false);
                        }
                        else
                        {
                            SkillInfo(true, ref infoVo, i, ref go);
                        }
                        return true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < newSkillObjList.Count; i++)
                {
                    if (go == newSkillObjList[i])
                    {
                        if (newLbTip.gameObject.activeSelf)
                        {
                            newLbTip.gameObject.SetActive(false);
                        }
                        else
                        {
                            SkillInfo(false, ref infoVo, i, ref go);
                        }
                        return true;
                    }
                }

            }
        }

        SetSkillTipsDisable();
        return false;
    }
    /// <summary>
    /// Builds the tooltip lines for slot skillIndex and shows them on the group's tip label,
    /// anchored to the clicked object. The old layout reads skillArray and the new one reads
    /// skillIndexDic, both at skillIndex+1.
    /// </summary>
    private void SkillInfo(bool isOld ,ref PetInfoVo petVo, int skillIndex,ref GameObject obj)
    {
        if (skillIndex == -1)
            return;

        List<ShowPetIconTips.LbInfo> tipslist = new List<ShowPetIconTips.LbInfo>();
        string nameString = string.Empty;
        string skillLvString = string.Empty;
        string descString = TextManager.GetUIString("UI210069");
        string needLvString = string.Empty;

        if (isOld)
        {
            // For example, with skillArray length 4, slots 0 to 2 read entries 1 to 3, and slot 3
            // returns without a tooltip.
            if (skillIndex + 1 >= petVo.skillArray.Length)
                return;

            string skillId = petVo.skillArray[skillIndex+1];
            PetSkillInfo skillInfo = PetConfigManager.GetSkillInfoByID(skillId);
            // For a learned skill (one present in skilllDic), the tooltip shows the type plus
            // name, the level line, the UI210069 heading and the description. The description's
            // numbers come from the pack with id "skillId_level", so skill S10 at level 3 reads
            // pack "S10_3".
            if(petVo.skilllDic.ContainsKey(skillId))
            {
                PetSkillUp skillUpInfo = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillId, petVo.skilllDic[skillId]);
                string typeString = PetTool.GetPetSkillTypeName_ReLife(skillUpInfo.skillType);
                string oriName = TextManager.GetString(skillInfo.skillName);
                nameString = UtilTools.StringBuilder(typeString , oriName);
                iconTips.AddLabelInfo(ref tipslist, nameString, ShowPetIconTips.LbColorType.yellow);
                skillLvString = TextManager.GetString("uiReLife_SkillLv", petVo.skilllDic[skillId]);
                iconTips.AddLabelInfo(ref tipslist, skillLvString, ShowPetIconTips.LbColorType.yellow);
                iconTips.AddLabelInfo(ref tipslist, descString, ShowPetIconTips.LbColorType.yellow);
                string packid = UtilTools.StringBuilder(skillId , "_" , petVo.skilllDic[skillId]);
                PropPack currentPack = PropManager.GetSkillDescPropPack(packid);
                needLvString = ShowSkillDes(TextManager.GetString(skillUpInfo.skillDes) , currentPack);
                iconTips.AddLabelInfo(ref tipslist, needLvString, ShowPetIconTips.LbColorType.white);
                iconTips.SetLbShow(ref obj, ref oldLbTip,ref oldBackSp, ref tipslist, 300, 20, 20,ShowPetIconTips.ShowDirection.Left ,10);
            }
            else
            {
                // For an unlearned skill, only the name is shown, plus a red requirement line.
                // That line is built from UI210029 using the level-1 entry's actStarLevel.
                PetSkillUp skillUpInfo = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillId, 1);
                nameString = TextManager.GetString(skillInfo.skillName);
                iconTips.AddLabelInfo(ref tipslist, nameString, ShowPetIconTips.LbColorType.yellow);
                needLvString = LabelTool.RedString(string.Format(TextManager.GetUIString("UI210029"), skillUpInfo.actStarLevel));
                iconTips.AddLabelInfo(ref tipslist, needLvString, ShowPetIconTips.LbColorType.red);
                iconTips.SetLbShow(ref obj, ref oldLbTip, ref oldBackSp, ref tipslist, 300, 20, 20,ShowPetIconTips.ShowDirection.Left, 10);
            }
        }
        else
        {
            // In the new layout, the key skillIndex+1 must be below skillIndexDic.Count. An
            // unlearned skill in this layout gets no tooltip at all.
            if (skillIndex + 1 >= petVo.skillIndexDic.Count)
                return;

            
            string skillId = petVo.skillIndexDic[skillIndex+1];
            PetSkillInfo skillInfo = PetConfigManager.GetSkillInfoByID(skillId);
            if(petVo.skilllDic.ContainsKey(skillId))
            {
                RelifeSkillUpInfo realifeSkillUpInfo = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillId, petVo.skilllDic[skillId]);
                string typeString = PetTool.GetPetSkillTypeName_ReLife(realifeSkillUpInfo.petType);
                string oriName = TextManager.GetString(skillInfo.skillName);
                nameString = UtilTools.StringBuilder(typeString, oriName);
                iconTips.AddLabelInfo(ref tipslist, nameString, ShowPetIconTips.LbColorType.yellow);
                skillLvString = TextManager.GetString("uiReLife_SkillLv", petVo.skilllDic[skillId]);
                iconTips.AddLabelInfo(ref tipslist, skillLvString, ShowPetIconTips.LbColorType.yellow);
                iconTips.AddLabelInfo(ref tipslist, descString, ShowPetIconTips.LbColorType.yellow);
                string packId = UtilTools.StringBuilder(skillId , "_" , petVo.skilllDic[skillId]);
                PropPack currentpack = PropManager.GetSkillDescPropPack(packId);
                needLvString = ShowSkillDes(TextManager.GetString(realifeSkillUpInfo.skillDes) ,currentpack);
                iconTips.AddLabelInfo(ref tipslist, needLvString, ShowPetIconTips.LbColorType.white);
                iconTips.SetLbShow(ref obj, ref newLbTip, ref newBackSp, ref tipslist, 300, 20, 20,ShowPetIconTips.ShowDirection.Left, 10);
            }
        }
    }
    /// <summary>
    /// 设置图标
    /// </summary>
    private void SetSkillIcon(ref PetInfoVo petVo)
    {
        // The player's PetSkillPoint starts at 0 and is passed to every old-layout container.
        // Without a current player, no slot is updated and the layout is not switched.
        if (petVo != null)
        {
            ZenvaLor.Interface.IGameSceneObj player = null;
            player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (player != null)
            {
                int tempSkillPoint = 0;
                player.QueryPropInt("PetSkillPoint", ref tempSkillPoint);

                if (petVo.reLifeLv == 0)
                {
                    SetOldSkillActive(true);
                    // Old layout: slot i shows index i+1 and counts as learned when that index is
                    // below skilllDic.Count. With 3 learned skills, endIndex is 2, so slots 0 and
                    // 1 (indices 1 and 2) are learned and slots 2 and 3 are not.
                    int endIndex = petVo.skilllDic.Count - 1;
                    for (int i = 0 , iMax = skillContainerList_old.Count; i < iMax; i++ )
                    {
                        int index = startIndex + i;
                        bool isLearned = endIndex >= index;
                        skillContainerList_old[i].OnShow(new object[] { petVo, index, tempSkillPoint, isLearned });
                    }
                }
                else
                {
                    SetOldSkillActive(false);
                    // New layout: the first skilllDic entry in enumeration order is skipped, and
                    // entry c fills slot c-1. Entries past the last slot are ignored, and slots
                    // beyond the entry count are not touched.
                    int count = 0;
                    foreach (var kvp in petVo.skilllDic)
                    {
                        if (count >= 1)
                        {
                            int index = count - startIndex;
                            if (index < skillContainerList_new.Count)
                                skillContainerList_new[index].OnShow(new object[] { petVo, kvp.Key });
                        }
                        count++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows exactly one of the two skill groups and hides the other.
    /// </summary>
    private void SetOldSkillActive(bool bl)
    {
        mObj_Skills_old.SetActive(bl);
        mObj_Skills_new.SetActive(!bl);
    }
}

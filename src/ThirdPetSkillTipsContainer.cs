/*
 * Fills a pet tip view with the pet's skills and stat bonuses. OnStart looks up every label by its
 * child path, packs them into parallel lists and hides the view. OnShow takes a pet record and a
 * job number and passes them to RefreshInfo, which writes the skill rows, the strengthening
 * bonuses and two permanent properties. Skill text comes from config lookups by skill ID and
 * level, and ShowSkillDes fills the numbers inside a description from a property pack. The scroll
 * panel's position, captured once in OnStart, is restored on every refresh.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public class ThirdPetSkillTipsContainer:SubUIObject
{
    private UILabel skillName1;//技能1的名字
    private UILabel skillDes1;//技能1的描述
    private UILabel skillName2;//技能2的名字
    private UILabel skillDes2;//技能2的描述
    private UILabel skillName3;//技能3的名字
    private UILabel skillDes3;//技能3的描述
    private UILabel skillName4;//技能4的名字
    private UILabel skillDes4;//技能4的描述
    private UILabel skillName5;//技能5的名字
    private UILabel skillDes5;//技能5的描述
    private UILabel skillName6;//技能6的名字
    private UILabel skillDes6;//技能6的描述

    private UILabel strLabel;//力量文字提示
    private UILabel intLabel;//智力文字提示
    private UILabel dexLabel;//灵敏文字提示
    private UILabel staLabel;//体力文字提示

    private UILabel strStringLabel;//力量的具体描述
    private UILabel intStringLabel;//智力的具体描述
    private UILabel dexStringLabel;//灵敏的具体描述
    private UILabel staStringLabel;//体力的具体描述

    private UILabel foreverProp1Label;//永久属性1 文字提示
    private UILabel foreverProp2Label;//永久属性2 文字提示

    private UILabel foreverProp1StringLabel;//永久属性1 具体数字
    private UILabel foreverProp2StringLabel;//永久属性2 具体数字

    /// <summary>
    /// Offset added to the loop index when reading skillArray and the keys of skillIndexDic, so
    /// entry 0 of skillArray is never shown and slot keys start at 1.
    /// </summary>
    private int startIndex = 1;


    /// <summary>
    /// Six rows each, filled in slot order 1 to 6 by OnStart; index i of both lists belongs to the
    /// same skill row.
    /// </summary>
    private List<UILabel> skillNameList = new List<UILabel>();
    private List<UILabel> skillDesList = new List<UILabel>();

    private UITable skillTable;
    private UIPanel skillDesPanel;
    private int job;//职业

    /// <summary>
    /// Scroll panel position and clip offset as found in OnStart, written back at the start of each
    /// RefreshInfo.
    /// </summary>
    private Vector3 panelPos = Vector3.zero;
    private Vector2 panelOffset = Vector2.zero;

    /// <summary>
    /// Parallel lists of twelve labels each, values and names in the same order (strength,
    /// dexterity, stamina, intelligence, then the left and right pairs 1 to 4), so one index
    /// addresses a matching name and value.
    /// </summary>
    private List<UILabel> propStrLabelList = new List<UILabel>();
    private List<UILabel> propLabelList = new List<UILabel>();
    public ThirdPetSkillTipsContainer(GameObject go)
        : base(go)
    { 
    
    }
    public override void OnStart()
    {
        skillName1 = GetChild<UILabel>("Scroll View/Table/SkillInfo_1/SkillLevelLabel");
        skillDes1 = GetChild<UILabel>("Scroll View/Table/SkillInfo_1/SkillDesLabel");
        skillNameList.Add(skillName1);
        skillDesList.Add(skillDes1);

        skillName2 = GetChild<UILabel>("Scroll View/Table/SkillInfo_2/SkillLevelLabel");
        skillDes2 = GetChild<UILabel>("Scroll View/Table/SkillInfo_2/SkillDesLabel");
        skillNameList.Add(skillName2);
        skillDesList.Add(skillDes2);

        skillName3 = GetChild<UILabel>("Scroll View/Table/SkillInfo_3/SkillLevelLabel");
        skillDes3 = GetChild<UILabel>("Scroll View/Table/SkillInfo_3/SkillDesLabel");
        skillNameList.Add(skillName3);
        skillDesList.Add(skillDes3);

        skillName4 = GetChild<UILabel>("Scroll View/Table/SkillInfo_4/SkillLevelLabel");
        skillDes4 = GetChild<UILabel>("Scroll View/Table/SkillInfo_4/SkillDesLabel");
        skillNameList.Add(skillName4);
        skillDesList.Add(skillDes4);

        skillName5 = GetChild<UILabel>("Scroll View/Table/SkillInfo_5/SkillLevelLabel");
        skillDes5 = GetChild<UILabel>("Scroll View/Table/SkillInfo_5/SkillDesLabel");
        skillNameList.Add(skillName5);
        skillDesList.Add(skillDes5);

        skillName6 = GetChild<UILabel>("Scroll View/Table/SkillInfo_6/SkillLevelLabel");
        skillDes6 = GetChild<UILabel>("Scroll View/Table/SkillInfo_6/SkillDesLabel");
        skillNameList.Add(skillName6);
        skillDesList.Add(skillDes6);

        skillTable = GetChild<UITable>("Scroll View/Table");
        skillDesPanel = GetChild<UIPanel>("Scroll View");

        // Saved before any refresh moves the panel, so RefreshInfo can undo scrolling left over
        // from a previous pet.
        panelPos = skillDesPanel.transform.localPosition;
        panelOffset = skillDesPanel.clipOffset;

        strLabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/StrValueLabel");
        intLabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/IntValueLabel");
        dexLabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/DexValueLabel");
        staLabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/StaValueLabel");
        // Value labels go in str, dex, sta, int order, which differs from the field order;
        // propStrLabelList below uses the same order so the indices line up.
        propLabelList.Add(strLabel);//力量数值
        propLabelList.Add(dexLabel);//灵敏数值
        propLabelList.Add(staLabel);//体力数值
        propLabelList.Add(intLabel);//智力数值
        UILabel label = GetChild<UILabel>( "propScoll/PropInfo/FightProps/leftV_1");
        propLabelList.Add(label);
        label = GetChild<UILabel>("propScoll/PropInfo/FightProps/rightV_1");
        propLabelList.Add(label);
        label = GetChild<UILabel>("propScoll/PropInfo/FightProps/leftV_2");
        propLabelList.Add(label);
        label = GetChild<UILabel>("propScoll/PropInfo/FightProps/rightV_2");
        propLabelList.Add(label);
        label = GetChild<UILabel>("propScoll/PropInfo/FightProps/leftV_3");
        propLabelList.Add(label);
        label = GetChild<UILabel>("propScoll/PropInfo/FightProps/rightV_3");
        propLabelList.Add(label);
        label = GetChild<UILabel>("propScoll/PropInfo/FightProps/leftV_4");
        propLabelList.Add(label);
        label = GetChild<UILabel>("propScoll/PropInfo/FightProps/rightV_4");
        propLabelList.Add(label);

        strStringLabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/StrLabel");
        dexStringLabel =  GetChild<UILabel>("propScoll/PropInfo/FightProps/DexLabel");
        intStringLabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/IntLabel");
        staStringLabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/StaLabel");

        propStrLabelList.Add(strStringLabel);//力量label
        propStrLabelList.Add(dexStringLabel);//灵敏label
        propStrLabelList.Add(staStringLabel);//体力label
        propStrLabelList.Add(intStringLabel);//智力label
        UILabel slabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/leftname_1");
        propStrLabelList.Add(slabel);
        slabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/rightName_1");
        propStrLabelList.Add(slabel);
        slabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/leftname_2");
        propStrLabelList.Add(slabel);
        slabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/rightName_2");
        propStrLabelList.Add(slabel);
        slabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/leftname_3");
        propStrLabelList.Add(slabel);
        slabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/rightName_3");
        propStrLabelList.Add(slabel);
        slabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/leftname_4");
        propStrLabelList.Add(slabel);
        slabel = GetChild<UILabel>("propScoll/PropInfo/FightProps/rightName_4");
        propStrLabelList.Add(slabel);

        foreverProp1Label = GetChild<UILabel>("propScoll/PropInfo/ForeverProps/StrValueLabel");
        foreverProp2Label = GetChild<UILabel>("propScoll/PropInfo/ForeverProps/DexValueLabel");

        foreverProp1StringLabel = GetChild<UILabel>("propScoll/PropInfo/ForeverProps/StrLabel");
        foreverProp2StringLabel = GetChild<UILabel>("propScoll/PropInfo/ForeverProps/DexLabel");
        // Starts hidden; OnShow turns it on only when given a pet record.
        Active = false;
    }
    public override void OnDestroy()
    {
        skillName1 = null;//技能1的名字
        skillDes1 = null;//技能1的描述
        skillName2 = null;//技能2的名字
        skillDes2 = null;//技能2的描述
        skillName3 = null;//技能3的名字
        skillDes3 = null;//技能3的描述
        skillName4 = null;//技能4的名字
        skillDes4 = null;//技能4的描述
        strLabel = null;//力量文字提示
        intLabel = null;//智力文字提示
        dexLabel = null;//灵敏文字提示
        staLabel = null;//体力文字提示

        strStringLabel = null;//力量的具体描述
        intStringLabel = null;//智力的具体描述
        dexStringLabel = null;//灵敏的具体描述
        staStringLabel = null;//体力的具体描述

        foreverProp1Label = null;//永久属性1 文字提示
        foreverProp2Label = null;//永久属性2 文字提示

        foreverProp1StringLabel = null;//永久属性1 具体数字
        foreverProp2StringLabel = null;//永久属性2 具体数字

        skillTable = null;
        skillDesPanel = null;

        skillNameList.Clear();
        skillDesList.Clear();

        propLabelList.Clear();
        propStrLabelList.Clear();
    }
    public override void OnShow(params object[] args)
    {
        // A null argument array, or a first argument that is not a PetInfoVo, hides the view
        // instead of refreshing it.
        if (args == null) { Active = false; return; }
        PetInfoVo petInfoVo = args[0] as PetInfoVo;
        if (petInfoVo == null) { Active = false; return; }
        Active = true;
        // The second argument must be a boxed int; it is the job passed on when computing
        // strengthening bonuses.
        job = (int)args[1];
        RefreshInfo(petInfoVo);
    }
    public void RefreshInfo(PetInfoVo petVo)
    {
        skillDesPanel.transform.localPosition = panelPos;
        skillDesPanel.clipOffset = panelOffset;
        PetSkillInfo skillInfo = null;
        // Number of trailing skill rows (slots 5 and 6) that are hidden and skipped when the pet
        // has no rebirth level.
        int bufferCount = 2;//二技能特殊处理
        // With reLifeLv 0 the four normal skills come from skillArray; otherwise six rebirth
        // skills come from skillIndexDic, with their levels from skilllDic.
        if (petVo.reLifeLv == 0)
        {
            //先判断是否1次或者2次觉醒,显示6或还是4格技能
            PetSkillUp currentSkillUp = null;
            SetTwoSkillInfoActive(false);
            // Needs at least 1 + 6 - 2 = 5 entries because indices 1 to 4 are read; with a shorter
            // array all four rows keep their previous text.
            if (petVo.skillArray.Length >= startIndex + skillNameList.Count - bufferCount)
            {
                for (int i = 0, count = skillNameList.Count - bufferCount; i < count; i++)
                {
                    // Example: i = 0 reads skillArray[1] and i = 3 reads skillArray[4].
                    string petSkillID = petVo.skillArray[startIndex + i];
                    // The level 1 record is fetched for every skill, learned or not, because
                    // unlearned skills show its actStarLevel; a missing record stops the loop and
                    // leaves the later rows unchanged.
                    currentSkillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(petSkillID, 1);
                    skillInfo = PetConfigManager.GetSkillInfoByID(petSkillID);
                    if (currentSkillUp == null || skillInfo == null)
                    {
                        break;
                    }

                    // A skill present in skilllDic is learned, and its value is the current level.
                    if (petVo.skilllDic.ContainsKey(petSkillID))
                    {
                        // Fetched again at the learned level so the description matches that
                        // level; a missing record stops the loop.
                        currentSkillUp = PetConfigManager.GetSkillUpInfoByIDAndLevel(petSkillID, petVo.skilllDic[petSkillID]);
                        if (currentSkillUp == null)
                        {
                            break;
                        }
                        skillNameList[i].text = UtilTools.StringBuilder(TextManager.GetString(skillInfo.skillName), string.Format(TextManager.GetUIString("UI210028"), petVo.skilllDic[petSkillID]));
                        // The property pack key joins skill ID and level with an underscore, e.g.
                        // skill X at level 3 gives "X_3".
                        string sKillAndLevel = UtilTools.StringBuilder(petSkillID, "_", petVo.skilllDic[petSkillID]);
                        PropPack pack = PropManager.GetSkillDescPropPack(sKillAndLevel);
                        skillDesList[i].text =  ShowSkillDes(TextManager.GetString(currentSkillUp.skillDes), pack); //具体技能描述
                    }
                    else
                    {
                        skillNameList[i].text = TextManager.GetString(skillInfo.skillName);
                        // Unlearned skills show the plain name and, in red, the actStarLevel of
                        // the level 1 record formatted through UI string UI210029.
                        skillDesList[i].text = LabelTool.RedString(string.Format(TextManager.GetUIString("UI210029"), currentSkillUp.actStarLevel));
                    }
                }
            }

        }
        else
        {
            //再生技能顯示
            SetTwoSkillInfoActive(true);
            // Requires skilllDic to hold at least 1 + 6 = 7 entries; with fewer, none of the six
            // rows is rewritten.
            if (petVo.skilllDic.Count >= startIndex + skillNameList.Count)
            {
                RelifeSkillUpInfo relifeSkill = null;
                for (int i = 0, count = skillNameList.Count; i < count; i++)
                {
                    // Rows past the size of skillIndexDic are skipped and keep their old text.
                    if (i < petVo.skillIndexDic.Count)
                    {
                        // skillIndexDic is keyed by slot number starting at startIndex; slots whose
                        // skill ID is not in skilllDic are skipped.
                        string petSkillID = petVo.skillIndexDic[startIndex + i];
                        // Slots whose skill is not learned are skipped rather than shown as
                        // locked, unlike the branch above.
                        if (!petVo.skilllDic.ContainsKey(petSkillID)) continue;
                        // Rebirth skills take their description from the rebirth upgrade table at
                        // the learned level; a missing record or skill info stops the loop.
                        relifeSkill = PetConfigManager.GetRelifeSkillUpInfoBySkillId(petSkillID, petVo.skilllDic[petSkillID]);
                        skillInfo = PetConfigManager.GetSkillInfoByID(petSkillID);
                        if (relifeSkill == null || skillInfo == null)
                        {
                            break;
                        }
                        if (petVo.skilllDic.ContainsKey(petSkillID))
                        {
                            relifeSkill = PetConfigManager.GetRelifeSkillUpInfoBySkillId(petSkillID, petVo.skilllDic[petSkillID]);
                            if (relifeSkill == null)
                            {
                                break;
                            }
                            skillNameList[i].text = UtilTools.StringBuilder(TextManager.GetString(skillInfo.skillName), string.Format(TextManager.GetUIString("UI210028"), petVo.skilllDic[petSkillID]));
                            string sKillAndLevel = UtilTools.StringBuilder(petSkillID, "_", petVo.skilllDic[petSkillID]);
                            PropPack pack = PropManager.GetSkillDescPropPack(sKillAndLevel);
                            skillDesList[i].text = ShowSkillDes(TextManager.GetString(relifeSkill.skillDes), pack); //具体技能描述
                        }
                    }
                }
            }
        }

        // Lay the table out again, since row visibility and text lengths may have changed.
        skillTable.Reposition();

        //计算数据
        PropPack packLevel = new PropPack();
        // packLevel holds the strengthening bonuses for this job and pet; packAllStar below holds
        // the pet's fixed properties, of which only the first two keys are shown.
        PetConfigManager.GetFightAddPackageByPetInfo(job, petVo, ref packLevel);


        PropPack packAllStar = new PropPack();
        PetConfigManager.GetAddPackageByPetInfo(petVo, ref packAllStar);//宠物固有属性不变


        // Activated pets show the bonuses in green plus red rebirth damage rates; other pets show
        // the bonus names and values in grey.
        if (petVo.isActivated)
        {
            Dictionary<string, PetInfoTipsPanel.ShowAddDataInfo> tipDic = new Dictionary<string, PetInfoTipsPanel.ShowAddDataInfo>();
            //强化需要亮的属性以及值
            int index = 0;
            // Hide every bonus row first; only the rows filled from tipDic are turned back on.
            for (int i = 0; i < propStrLabelList.Count; i++)
            {
                propStrLabelList[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < propLabelList.Count; i++)
            {
                propLabelList[i].gameObject.SetActive(false);
            }

            float tipValue = 0;//加强增加的属性
            // Each bonus name in packLevel becomes one entry holding its value, at most twelve
            // because that is the number of rows.
            foreach (string name in packLevel.Keys)
            {
                if (index >= propLabelList.Count) break;
                tipValue = packLevel.GetPropValue(name);
                // A name already in tipDic has the new value added to it instead of getting a
                // second entry.
                if (!tipDic.ContainsKey(name))
                {
                    PetInfoTipsPanel.ShowAddDataInfo info = new PetInfoTipsPanel.ShowAddDataInfo();
                    info.dValue = tipValue;
                    info.isRed = false;
                    tipDic.Add(name, info);
                }
                else
                {
                    PetInfoTipsPanel.ShowAddDataInfo temInfo = tipDic[name];
                    float value = tipDic[name].dValue + tipValue;
                    temInfo.dValue = value;
                    tipDic[name] = temInfo;
                }
                index++;
            }

            // Pets with a rebirth level add the AddHurtRate and DecHurtRate values from the
            // red-star package for their reRedStarLv.
            if (petVo.reLifeLv != 0)
            {
                //再生属性

                PetStarUp tipsStarUp = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.reRedStarLv);
                if (tipsStarUp != null)
                {
                    PropPack redPack = new PropPack();
                    PetConfigManager.GetRedStarPackageByPackId(tipsStarUp.redmasterWorkRedAP, ref redPack);
                    object redHurt = redPack.GetPropValue("AddHurtRate");
                    if (redHurt != null)
                    {
                        // A new key is marked red. If the name already came from packLevel, the
                        // red value is summed into that green entry, e.g. a green 5 plus a red 3
                        // shows as a green 8.
                        if (!tipDic.ContainsKey("AddHurtRate"))
                        {
                            PetInfoTipsPanel.ShowAddDataInfo info = new PetInfoTipsPanel.ShowAddDataInfo();
                            info.dValue = UtilTools.FloatParse(redHurt.ToString(), 0);
                            info.isRed = true;
                            tipDic.Add("AddHurtRate", info);
                        }
                        else
                        {
                            PetInfoTipsPanel.ShowAddDataInfo temInfo = tipDic["AddHurtRate"];
                            float value = tipDic["AddHurtRate"].dValue + UtilTools.FloatParse(redHurt.ToString(), 0);
                            temInfo.dValue = value;
                            tipDic["AddHurtRate"] = temInfo;
                        }
                    }

                    object redAddHurtValue = redPack.GetPropValue("DecHurtRate");
                    if (redAddHurtValue != null)
                    {
                        if (!tipDic.ContainsKey("DecHurtRate"))
                        {
                            PetInfoTipsPanel.ShowAddDataInfo info = new PetInfoTipsPanel.ShowAddDataInfo();
                            info.dValue = UtilTools.FloatParse(redAddHurtValue.ToString(), 0);
                            info.isRed = true;
                            tipDic.Add("DecHurtRate", info);
                        }
                        else
                        {
                            PetInfoTipsPanel.ShowAddDataInfo temInfo = tipDic["DecHurtRate"];
                            float value = tipDic["DecHurtRate"].dValue + UtilTools.FloatParse(redAddHurtValue.ToString(), 0);
                            temInfo.dValue = value;
                            tipDic["DecHurtRate"] = temInfo;
                        }
                    }

                }
            }

            int labelIndex = 0;
            // Rows are filled in tipDic's enumeration order, one name label and one value label
            // per entry.
            foreach (var item in tipDic)
            {
                // tipDic can gain up to two red entries after the cap of 12; entries past the
                // label lists are not shown.
                if (labelIndex >= propLabelList.Count) break;
                propStrLabelList[labelIndex].gameObject.SetActive(true);
                propLabelList[labelIndex].gameObject.SetActive(true);
                if (!item.Value.isRed)
                {
                    // Green names use the UI string key built from the prefix uiRelife_jiacheng_
                    // and the property name; values are shown unchanged.
                    propStrLabelList[labelIndex].text = LabelTool.GreenString(TextManager.GetUIString(UtilTools.StringBuilder("uiRelife_jiacheng_", item.Key)));
                    propLabelList[labelIndex].text = LabelTool.GreenString(item.Value.dValue.ToString());
                }
                else
                {
                    // Red names use the property name itself as the UI string key, and the value
                    // gets the UI210030 text appended.
                    propStrLabelList[labelIndex].text = LabelTool.RedString(TextManager.GetUIString(item.Key));
                    propLabelList[labelIndex].text = LabelTool.RedString(UtilTools.StringBuilder(item.Value.dValue.ToString(),TextManager.GetUIString("UI210030")));
                }
                labelIndex++;
            }

            //永久属性 属性值
            int keyCount = 0;
            // Only the first two keys of packAllStar are shown, each value prefixed with the
            // UI210026 text; with fewer than two keys the unused pair keeps its previous text.
            foreach (string name in packAllStar.Keys)
            {
                keyCount++;
                if (keyCount == 1)
                {
                    foreverProp1StringLabel.text = TextManager.GetUIString(name);
                    foreverProp1Label.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), packAllStar.GetPropValue(name));
                }
                else if (keyCount == 2)
                {
                    foreverProp2StringLabel.text = TextManager.GetUIString(name);
                    foreverProp2Label.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), packAllStar.GetPropValue(name));
                }
            }
        }
        else
        {
            int i = 0;
            // Unactivated pets list the packLevel bonuses in grey, with names looked up through
            // GetNameString rather than the UI string table, up to the twelve rows.
            foreach (string name in packLevel.Keys)//强化要点亮的属性
            {
                if (i >= propStrLabelList.Count) break;
                propStrLabelList[i].gameObject.SetActive(true);
                propLabelList[i].gameObject.SetActive(true);
                propStrLabelList[i].text = LabelTool.GreyString(TextManager.GetNameString(name));
                propStrLabelList[i].color = Color.white;
                propLabelList[i].color = Color.white;
                propLabelList[i].text = LabelTool.GreyString(UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), packLevel.GetPropValue(name)));
                i++;
            }
            // i continues from where the loop stopped, so every row without a bonus is hidden.
            for (; i < propStrLabelList.Count; i++)
            {
                propStrLabelList[i].gameObject.SetActive(false);
                propLabelList[i].gameObject.SetActive(false);
            }

            foreverProp1StringLabel.color = Color.white;
            foreverProp2StringLabel.color = Color.white;
            //永久属性 属性值
            i = 0;
            // Shows the same two permanent properties as the activated branch, wrapped in grey.
            foreach (string name in packAllStar.Keys)
            {

                i++;
                if (i == 1)
                {
                    foreverProp1StringLabel.text = LabelTool.GreyString(TextManager.GetUIString(name));
                    foreverProp1Label.text = LabelTool.GreyString(UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), packAllStar.GetPropValue(name)));
                }
                else if (i == 2)
                {
                    foreverProp2StringLabel.text = LabelTool.GreyString(TextManager.GetUIString(name));
                    foreverProp2Label.text = LabelTool.GreyString(UtilTools.StringBuilder(TextManager.GetUIString("UI210026"), packAllStar.GetPropValue(name)));
                }
            }
            foreverProp1Label.color = Color.white;
            foreverProp2Label.color = Color.white;

        }
    }
    /// <summary>
    /// Clears only the four main stat value labels; the other rows keep their text until the next
    /// refresh.
    /// </summary>
    public override void OnHide()
    {
        strLabel.text = string.Empty;
        intLabel.text = string.Empty;
        dexLabel.text = string.Empty;
        staLabel.text = string.Empty;
        Active = false;
    }
    /// <summary>
    /// 用技能属性包中的数值（按排序后的顺序，红色显示）格式化技能描述
    /// </summary>
    /// <param name="uistring"></param>
    /// <param name="currentPack"></param>
    /// <returns></returns>
    private string ShowSkillDes(string uistring, PropPack currentPack)
    {
        string description = string.Empty;
        if (currentPack != null)
        {
            // Sorting reorders the given pack itself before it is read, and that order decides
            // which value fills {0}, {1} and so on.
            currentPack.Sort();
            int count = currentPack.Keys.Count;
            string[] values = new string[count];
            int i = 0;
            foreach (string key in currentPack.Keys)
            {
                values[i] = LabelTool.RedString(currentPack.GetPropValue(key).ToString());
                i++;
            }
            // Example: "Deals {0} damage for {1} seconds" with sorted values 120 and 3 gives both
            // numbers in red. string.Format throws a FormatException if the text names an index
            // beyond the value count. A null pack yields an empty string, not the raw text.
            description = string.Format(uistring, values);
        }
        return description;
    }
    /// <summary>
    /// Shows or hides the name and description labels of slots 5 and 6 together.
    /// </summary>
    private void SetTwoSkillInfoActive(bool showLastTwo)
    {
        skillName6.gameObject.SetActive(showLastTwo);
        skillDes6.gameObject.SetActive(showLastTwo);
        skillName5.gameObject.SetActive(showLastTwo);
        skillDes5.gameObject.SetActive(showLastTwo);
    }
}

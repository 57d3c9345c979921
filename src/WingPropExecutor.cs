/*
 * Shows one wing-property tab under a given UI root. The constructor finds every label and table
 * by a fixed child path, so it must run before Refresh. Each Refresh with a non-null wing record
 * rebuilds the view in order. AddStarProp first clones star rows from a hidden template until
 * there are as many as the star level. DisplayWingInfo then fills the name, level, the twelve
 * bonus labels and the per-star rows, and Refresh re-lays out the outer table. Star rows are kept
 * and reused across refreshes, and Dispose destroys them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class WingPropExecutor : IWingPanelTab
{

    /// <summary>
    /// Root of the tab; DisplayWingInfo shows it and JustHide hides it.
    /// </summary>
    private GameObject m_prefab;


    private UILabel wingNameLabel;
    private UILabel wingLevelLabel;
    /// <summary>
    /// Template row; every star row is a clone of this object.
    /// </summary>
    private GameObject basePropObj;
    private UITable propTable;
    private UITable starPropTable;
    private WingInfoVo curWingVo;

    /// <summary>
    /// Holds the labels Prop1 to Prop12 in that order, all handed together to
    /// WingTool.DisplayProps.
    /// </summary>
    private List<UILabel> propList = new List<UILabel>();
    /// <summary>
    /// Star rows that persist between refreshes. A row created at position i is named with i as two
    /// digits, for example "03" for i = 3.
    /// </summary>
    private List<GameObject> starPropList = new List<GameObject>();

    public WingPropExecutor(GameObject propTrans, WingInfoVo wingInfoVo)
    {
        // A null root is only logged; construction still goes on and OnStart is called with it.
        if (propTrans == null)
        {
            LogSystem.LogWarning("Cast transform is null,please check StrengthenPanel prefab!");
        }
        m_prefab = propTrans;
        curWingVo = wingInfoVo;
        OnStart();
    }

    private void OnStart()
    {

        wingNameLabel = IView.GetChild<UILabel>("Table/InfoPart/WingName", m_prefab);
        wingLevelLabel = IView.GetChild<UILabel>("Table/InfoPart/WingLevel", m_prefab);


        UILabel tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop1", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop2", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop3", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop4", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop5", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop6", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop7", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop8", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop9", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop10", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop11", m_prefab);
        propList.Add(tempLabel);
        tempLabel = IView.GetChild<UILabel>("Table/WingAddPart/Prop12", m_prefab);
        propList.Add(tempLabel);

        basePropObj = IView.GetChild("Table/StarPropPart/StarProps/BaseProp", m_prefab);
        // The template stays hidden so it never shows as a row itself; each clone is set active
        // after Instantiate.
        basePropObj.SetActive(false);

        propTable = IView.GetChild<UITable>("Table", m_prefab);

        starPropTable = IView.GetChild<UITable>("Table/StarPropPart/StarProps", m_prefab);

    }
    public void OnClick(GameObject sender, object param)
    {

    }


    public void Refresh(WingInfoVo wingInfoVo)
    {
        curWingVo = wingInfoVo;
        // A null record returns early and leaves the current display as it is, but curWingVo is
        // now null.
        if (curWingVo == null)
        {
            return;
        }
        // This order is needed: AddStarProp creates at least starLevel rows before DisplayWingInfo
        // indexes starPropList.
        AddStarProp();
        DisplayWingInfo();
        // The outer table is re-laid out only after rows and sections have been toggled, so hidden
        // parts take no space.
        propTable.Reposition();
    }


    #region IWingPanelTab 成员

    public WingTool.WingTabKey GetTabType
    {
        get { return WingTool.WingTabKey.Wing; }
    }


    public WingTool.SubTabKey GetSubTabType
    {
        get { return WingTool.SubTabKey.WingProp; }
    }


    /// <summary>
    /// Only the root is hidden; labels and star rows stay in place for the next Refresh.
    /// </summary>
    public void JustHide()
    {
        m_prefab.SetActive(false);
    }


    /// <summary>
    /// Labels are only dropped, while star rows are destroyed. Once the list is empty, star rows
    /// are made again by clones in the next AddStarProp.
    /// </summary>
    public void Dispose()
    {
        wingNameLabel = null;
        wingLevelLabel = null;

        for (int i = 0; i < propList.Count; i++)
        {
            propList[i] = null;
        }
        propList.Clear();

        for (int i = 0; i < starPropList.Count; i++)
        {
            DestroyUtils.GameDestory(starPropList[i]);
            starPropList[i] = null;
        }
        starPropList.Clear();
    }

    #endregion

    private void AddStarProp()
    {
        // Example: with 2 rows and starLevel 5, rows "02", "03" and "04" are cloned. With 5 rows
        // and starLevel 3, rows 3 and 4 are hidden but kept.
        if (starPropList.Count < curWingVo.starLevel)
        {
            int len = starPropList.Count;
            for (int i = len; i < curWingVo.starLevel; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(basePropObj) as GameObject;
                go.SetActive(true);
                go.name = string.Format("{0:D2}", i);
                // Each clone goes under the star table so that starPropTable.Reposition places it,
                // and its scale and position are reset.
                go.transform.parent = starPropTable.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                starPropList.Add(go);
            }
        }
        else
        {
            for (int i = curWingVo.starLevel; i < starPropList.Count; i++)
            {
                starPropList[i].SetActive(false);
            }
        }
    }



    private void DisplayWingInfo()
    {
        m_prefab.SetActive(true);
        wingNameLabel.text = WingTool.TurnGlodYellow(TextManager.GetNameString(curWingVo.wingName));
        int curWingStrenLevel = Instance.Get<WingDataManager>().wingStrenLevel;
        // A stored strength level of 0 is shown as 1.
        if (curWingStrenLevel == 0)
        {
            curWingStrenLevel = 1;
        }
        wingLevelLabel.text = WingTool.TurnGlodYellow(curWingStrenLevel.ToString());
        PropPack curAddProps = WingConfigManager.GetWingAddPackage(curWingVo);
        WingTool.DisplayProps(curAddProps, ref propList, -1);

        //星阶信息刷新
        if (curWingVo.starLevel > 0)
        {
            starPropTable.transform.parent.gameObject.SetActive(true);
            int index = 0;
            // i runs over star levels 1 to starLevel, while index counts the rows actually filled.
            // Index falls behind i for any star that adds no new property.
            for (int i = 1; i <= curWingVo.starLevel; i++)
            {
                if (i > starPropList.Count)
                {
                    //容错处理，避免出现越界，抛出异常的情况
                    break;
                }
                UILabel starLabel = starPropList[index].GetComponent<UILabel>();
                PropPack curStarProp = WingConfigManager.GetWingStarPackage(curWingVo, i);
                if (curStarProp != null)
                {
                    float propValue = 0f;
                    string propName = string.Empty;
                    // For each star, the first key with a positive value that is missing from the
                    // previous star's pack is chosen. If the previous pack is null, the first
                    // positive key is chosen.
                    PropPack lastStarProp = WingConfigManager.GetWingStarPackage(curWingVo, i - 1);
                    foreach (string key in curStarProp.Keys)
                    {
                        propValue = curStarProp.GetPropValue(key);
                        if (propValue > 0)
                        {
                            if (lastStarProp != null)
                            {
                                if (!lastStarProp.Keys.Contains(key))
                                {
                                    //下星奖励里面没有
                                    propName = key;
                                    break;
                                }
                            }
                            else
                            {

                                //没有下星奖励
                                propName = key;
                                break;
                            }
                        }
                    }
                    // When no key is chosen, propValue may still hold the last key's value, so the
                    // empty propName is what stops the row from being written.
                    if (propValue > 0 && !string.IsNullOrEmpty(propName))
                    {
                        starPropList[index].gameObject.SetActive(true);
                        string tempValue = TextManager.GetUIString(propName);
                        string tempProp = string.Empty;
                        // Keys containing "Rate" are divided by 100 and shown as a percent, so 250
                        // becomes "+2.5%". Any other key shows "+250".
                        if (propName.Contains("Rate"))
                        {
                            tempProp = UtilTools.StringBuilder("+", (propValue / 100f).ToString(), "%");
                        }
                        else
                        {
                            tempProp = UtilTools.StringBuilder("+", propValue.ToString());
                        }
                        tempValue = UtilTools.StringBuilder(tempValue, WingTool.TurnGlodYellow(tempProp));
                        starLabel.text = tempValue;
                        index++;
                    }
                }
                else
                {
                    // With no pack for star i, the row at position i - 1 is hidden.
                    starPropList[i - 1].SetActive(false);
                }
            }


            //只有第一阶的时候，starPropList容器长度会刚好等于容量，后面并不会多
            if (index + 1 >= starPropList.Count)
            {
                GameObject go = UnityEngine.Object.Instantiate(basePropObj) as GameObject;
                go.SetActive(true);
                go.name = string.Format("{0:D2}", curWingVo.starLevel);
                go.transform.parent = starPropTable.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                starPropList.Add(go);
            }
            UILabel skillStarLabel = starPropList[index].GetComponent<UILabel>();
            WingStarConfig starConfig = WingConfigManager.GetStarConfigByStarLevel(curWingVo, curWingVo.starLevel);
            if (starConfig != null)
            {
                // The skill id joins the wing's SkillID, "_" and the star config's skillLevel; a
                // skillLevel of 3 gives SkillID followed by "_3".
                string skillID = UtilTools.StringBuilder(curWingVo.SkillID, "_", starConfig.skillLevel);
                PropPack curSkillInfo = PropManager.GetSkillDescPropPack(skillID);
                string tempSkillDes = WingTool.GetSkillDes(TextManager.GetString(curWingVo.skillDesID), curSkillInfo);
                starPropList[index].SetActive(true);
                skillStarLabel.text = tempSkillDes;
                index++;
            }

            // Rows left over from a higher star level in an earlier refresh are hidden here.
            for (int i = index; i < starPropList.Count; i++)
            {
                starPropList[i].SetActive(false);
            }

            starPropTable.Reposition();

        }
        else
        {
            // With star level 0 or below, the whole star section, the parent of starPropTable, is
            // hidden.
            starPropTable.transform.parent.gameObject.SetActive(false);
        }
    }
}

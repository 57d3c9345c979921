/*
 * Shows a popup with bonus text for four inscription suit types on one of two pages, the level-0
 * values or the maxLv (15) values, and each type has four labels for its 2-, 4-, 6- and 8-piece
 * tiers. OnShow takes a box count, a map from suit type key to that type's items, and a total-max
 * flag, and opens on the max page when any type passes IsReachMaxLvWithAllSameSuitType, otherwise
 * on the level-0 page. Building a page first rewrites the label text through the Get*SuitData
 * methods, which take pack IDs from InscriptionDataManager and names and values from PropManager.
 * It then grays every label and whitens the ones earned by the counts in suitDataDic. On the
 * level-0 page, HandleSameSuitTypeLowLvNum folds the total and max-level counts into one code, and
 * the highlight switch decodes that code into a label pattern. The left and right buttons switch
 * between the pages, and building a page shows only the button that leads to the other page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every method that touches labels indexes positions 0 to 3 of the lists that OnStart fills, so
/// OnStart must have run before any page is built. suitDataDic is the shared state that all
/// counting helpers read.
/// </summary>
public class InscriptionSuitPanel : IView
{
    /// <summary>
    /// Each value is cast to int to look up its type's list in suitDataDic, and the same numbers 1
    /// to 4 are the case labels in both highlight switches, so a value here and its dictionary key
    /// must agree.
    /// </summary>
    private enum SuitType
    {
        hundun = 1,
        qiongqi = 2,
        taotie = 3,
        taowu = 4

    }

    /// <summary>
    /// Passed to the base constructor to identify this view.
    /// </summary>
    private static readonly string NAME = "InscriptionSuitPanel";
    /// <summary>
    /// Items exactly at this strength level count toward the max-level tiers, and items below it
    /// count toward the level-0 tiers. It is also the level passed for max-page pack lookups and
    /// the level that selects the max-page 8-piece text.
    /// </summary>
    private static readonly int maxLv = 15;
    /// <summary>
    /// OnClick matches the clicked GameObject against these three. Building a page leaves only one
    /// of leftBtn and rightBtn active.
    /// </summary>
    private UIButton closeBtn;
    private UIButton leftBtn;
    private UIButton rightBtn;
    /// <summary>
    /// Index i holds the desc(i+1) label, which shows the 2*(i+1)-piece tier. For example, index 3
    /// is the 8-piece line.
    /// </summary>
    private List<UILabel> hundunList = new List<UILabel>();
    private List<UILabel> qiongqiList = new List<UILabel>();
    private List<UILabel> taotieList = new List<UILabel>();
    private List<UILabel> taowuList = new List<UILabel>();

    /// <summary>
    /// Set by OnShow and read only by IsReachMaxLvWithAllSameSuitType, where a type whose max-level
    /// count equals this value minus one opens the max page.
    /// </summary>
    private int curInscriptionBoxNum;

    /// <summary>
    /// Maps a suit type key to that type's items, and OnShow replaces it as a whole. Several
    /// helpers read it through the indexer, so they may only be called for keys it actually holds.
    /// </summary>
    private Dictionary<int, List<InscriptionBagInfo>> suitDataDic = new Dictionary<int, List<InscriptionBagInfo>>();

    /// <summary>
    /// When true, any suit type present in suitDataDic makes OnShow open on the max page.
    /// </summary>
    private bool isTotalMaxLv;

    /// <summary>
    /// Pack IDs for the 2-, 4- and 6-piece tiers of the page built last, filled at indices 0 to 2
    /// by the matching Get*SuitData method. The 8-piece tier never gets an entry.
    /// </summary>
    private List<int> _hundunList = new List<int>();
    private List<int> _qiongqiList = new List<int>();
    private List<int> _taotieList = new List<int>();
    private List<int> _taowuList = new List<int>();

    /// <summary>
    /// Sets inherited view flags before the view is first shown.
    /// </summary>
    public InscriptionSuitPanel() : base(NAME)
    {
        isPop = true;
        isSound = false;
        isShowBlackBg = true;
        isBgReceiveEvent = false;
    }

    /// <summary>
    /// Collects the three buttons and the sixteen tier labels by child path. Taowu labels are read
    /// before taotie labels, but each goes into its own list, so the list index, not the load
    /// order, ties a label to its tier.
    /// </summary>
    public override void OnStart()
    {
        // Buttons sit under Bg and container, and the labels below follow container/<type>/desc1
        // to desc4.
        closeBtn = GetChild<UIButton>("Bg/closeBtn");
        leftBtn = GetChild<UIButton>("container/LeftBtn");
        rightBtn = GetChild<UIButton>("container/RightBtn");
        UILabel label = GetChild<UILabel>("container/hundun/desc1");
        hundunList.Add(label);
        label = GetChild<UILabel>("container/hundun/desc2");
        hundunList.Add(label);
        label = GetChild<UILabel>("container/hundun/desc3");
        hundunList.Add(label);
        label = GetChild<UILabel>("container/hundun/desc4");
        hundunList.Add(label);
        label = GetChild<UILabel>("container/qiongqi/desc1");
        qiongqiList.Add(label);
        label = GetChild<UILabel>("container/qiongqi/desc2");
        qiongqiList.Add(label);
        label = GetChild<UILabel>("container/qiongqi/desc3");
        qiongqiList.Add(label);
        label = GetChild<UILabel>("container/qiongqi/desc4");
        qiongqiList.Add(label);
        label = GetChild<UILabel>("container/taowu/desc1");
        taowuList.Add(label);
        label = GetChild<UILabel>("container/taowu/desc2");
        taowuList.Add(label);
        label = GetChild<UILabel>("container/taowu/desc3");
        taowuList.Add(label);
        label = GetChild<UILabel>("container/taowu/desc4");
        taowuList.Add(label);
        label = GetChild<UILabel>("container/taotie/desc1");
        taotieList.Add(label);
        label = GetChild<UILabel>("container/taotie/desc2");
        taotieList.Add(label);
        label = GetChild<UILabel>("container/taotie/desc3");
        taotieList.Add(label);
        label = GetChild<UILabel>("container/taotie/desc4");
        taotieList.Add(label);
    }

    /// <summary>
    /// Stores the three arguments and builds the starting page. The page choice rests only on
    /// IsReachMaxLvWithAllSameSuitType, and whichever page is built, the button leading to the
    /// other page is shown.
    /// </summary>
    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // With no argument nothing is stored or built, so the labels keep their current text and
        // color and the buttons are not toggled.
        if (arge == null)
        {
            return;
        }
        // The argument must be an object[] with at least three items: position 0 is the int box
        // count, 1 is the dictionary, and 2 is the bool flag. Unboxing a wrong type throws
        // InvalidCastException.
        object[] objs = (object[])arge;
        curInscriptionBoxNum = (int)objs[0];
        suitDataDic = (Dictionary<int, List<InscriptionBagInfo>>)objs[1];
        isTotalMaxLv = (bool)objs[2];
        // A null dictionary returns after the fields are stored, because every counting method
        // below enumerates or indexes it. A later button click would then reach those methods with
        // the stored null.
        if (suitDataDic == null)
        {
            return;
        }
        // The checks short-circuit, so the first suit type that qualifies is enough to open the
        // max page. A type missing from the dictionary never qualifies.
        if (IsReachMaxLvWithAllSameSuitType(SuitType.hundun)
            || IsReachMaxLvWithAllSameSuitType(SuitType.qiongqi)
            || IsReachMaxLvWithAllSameSuitType(SuitType.taotie)
            || IsReachMaxLvWithAllSameSuitType(SuitType.taowu))
        {
            // Max page: texts at maxLv and colors from the max-level tiers. The left button is
            // shown so the user can go back to the level-0 page.
            SetMaxLvSuitData();
            SetMaxLvSuitDataHightLight();
            ShowLeftBtn(true);
            ShowRightBtn(false);
        }
        else
        {
            // Level-0 page: texts at level 0 and colors from HandleSameSuitTypeLowLvNum. The right
            // button is shown so the user can reach the max page.
            SetLowLvSuitData();
            SetLowLvSuitDataHighLight();
            ShowLeftBtn(false);
            ShowRightBtn(true);
        }
    }

    /// <summary>
    /// Returns -1 when the type is not a key. If any of the type's items is at or above maxLv, it
    /// returns the type's total item count. Otherwise it returns the largest count from 1 to the
    /// item count that has a level-0 pack (an ID other than -1), with 10 reported as 8. Example: 4
    /// items all below 15, with packs only for counts 2 and 4, gives 4.
    /// </summary>
    private int GetSameSuitTypeLowLvNum(SuitType type)
    {
        int lowLvNum = 0;
        // Collects the items still below maxLv, and only the size of this list is used.
        List<InscriptionBagInfo> list = new List<InscriptionBagInfo>();
        // A dictionary holds at most one entry per key, so the first matching entry decides the
        // result and returns from inside the loop.
        foreach (var data in suitDataDic)
        {
            if (data.Key.Equals((int)type))
            {
                List<InscriptionBagInfo> temp = data.Value;
                for (int i = 0; i < temp.Count; i++)
                {
                    if (temp[i].strengthLevel < maxLv)
                    {
                        list.Add(temp[i]);
                    }
                }

                // Fewer items below maxLv than items in total means at least one item is at or
                // above maxLv. Example: levels 5, 15 and 2 give 2 < 3, so 3 is returned with no
                // pack lookup.
                if (list.Count < temp.Count)
                {
                    return temp.Count;
                }
                else
                {
                    // Tries every count from 1 upward. A count with no pack is skipped without
                    // resetting the result, so gaps at counts such as 3 or 5 leave the last valid
                    // count in place.
                    for (int i = 1; i <= list.Count; i++)
                    {
                        // Level 0 is the level the level-0 page shows, so this asks whether a
                        // level-0 pack exists for i pieces of this type.
                        int suitID = InscriptionDataManager.GetInscriptionSuitPackID(data.Key, i, 0);
                        if (suitID != -1)
                        {
                            lowLvNum = i;
                            // A count of 10 is reported as 8, the piece count of the fourth label.
                            // With packs at 2, 4, 6, 8 and 10, ten items end at 8.
                            if (lowLvNum.Equals(10))
                            {
                                lowLvNum = 8;
                            }
                        }
                    }
                    return lowLvNum;
                }
            }
        }
        // Reached only when the type is not a key of suitDataDic.
        return -1;
    }

    /// <summary>
    /// Runs the same search as GetSameSuitTypeLowLvNum, but over items exactly at maxLv and with
    /// packs at level maxLv. It returns the largest valid count (10 reported as 8), or 0 when there
    /// is none. The indexer throws KeyNotFoundException for a missing type, so callers reach it
    /// only from cases for keys the dictionary holds. Example: 5 items at 15, with max-level packs
    /// at 2 and 4, gives 4.
    /// </summary>
    private int GetSameSuitTypeMaxLvNum(SuitType type)
    {
        int maxLvNum = 0;
        List<InscriptionBagInfo> list = new List<InscriptionBagInfo>();
        List<InscriptionBagInfo> temp = suitDataDic[(int)type];
        // A key that maps to a null list yields 0.
        if (temp != null)
        {
            for (int i = 0; i < temp.Count; i++)
            {
                // Only items exactly at maxLv count. A level above maxLv is ignored here, while
                // GetSameSuitTypeLowLvNum treats it as not below maxLv.
                if (temp[i].strengthLevel.Equals(maxLv))
                {
                    list.Add(temp[i]);
                }
            }
            for (int i = 1; i <= list.Count; i++)
            {
                // Looks up packs at level maxLv, not level 0, so the tiers can differ from the
                // level-0 ones.
                int suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)type, i, maxLv);
                if (suitID != -1)
                {
                    maxLvNum = i;
                    // 10 becomes 8, matching the level-0 search, so both tier results share the
                    // same top value.
                    if (maxLvNum.Equals(10))
                    {
                        maxLvNum = 8;
                    }
                }
            }

        }
        return maxLvNum;
    }

    /// <summary>
    /// Plain count of items exactly at maxLv, with no pack lookup and no 10-to-8 change. It throws
    /// for a missing key like the other indexer-based helpers.
    /// </summary>
    private int GetSameSuitMaxLvNum(SuitType type)
    {
        int maxLvNum = 0;
        List<InscriptionBagInfo> tempList = suitDataDic[(int)type];
        // Null or empty lists give 0, so both return paths hand back the same counter.
        if (tempList != null && tempList.Count > 0)
        {
            for (int i = 0; i < tempList.Count; i++)
            {
                if (tempList[i].strengthLevel.Equals(maxLv))
                {
                    maxLvNum++;
                }
            }
            return maxLvNum;
        }
        return maxLvNum;
    }

    /// <summary>
    /// Returns the type's item count, or -1 when its list is null. It throws for a missing key.
    /// </summary>
    private int GetSameSuitTotalNum(SuitType type)
    {
        int totalNum = -1;
        List<InscriptionBagInfo> tempList = suitDataDic[(int)type];
        if (tempList != null)
        {
            totalNum = tempList.Count;
            return totalNum;
        }
        return totalNum;
    }

    /// <summary>
    /// Builds the code that SetLowLvSuitDataHighLight decodes for one type. With no max-level tier,
    /// the code is GetSameSuitTypeLowLvNum's result unchanged. Otherwise the total item count and
    /// the tier pick an even code from the tables below. Any pair not listed leaves -1, which
    /// matches no decoding branch, so all four labels stay gray.
    /// </summary>
    private int HandleSameSuitTypeLowLvNum(SuitType type)
    {
        int totalNum = GetSameSuitTotalNum(type);
        // Raw count of items at maxLv, used only to split the case of a total of 10 with tier 8.
        int maxLvNum = GetSameSuitMaxLvNum(type);

        int handleSameSuitTypeLowLvNum = GetSameSuitTypeLowLvNum(type);
        // Chooses the branch. 0 means no max-level count had a pack.
        int suitMaxLvNum = GetSameSuitTypeMaxLvNum(type);
        // Stays -1 whenever no table row below matches the total and tier.
        int stateCode = -1;
        // No max-level tier: the level-0 result passes through and is read by the threshold branch
        // of the highlight code.
        if (suitMaxLvNum.Equals(0))
        {
            stateCode = handleSameSuitTypeLowLvNum;
        }
        else if (totalNum.Equals(10))
        {
            switch (suitMaxLvNum)
            {
                case 2:
                    stateCode = 20;
                    break;
                case 4:
                    stateCode = 16;
                    break;
                case 6:
                    stateCode = 10;
                    break;
                case 8:
                    // With all 10 items at maxLv the code is 0 and every label stays gray. With
                    // tier 8 but fewer than 10 items at maxLv the code is 2, which lights only the
                    // 2-piece label.
                    if (maxLvNum.Equals(10))
                    {
                        stateCode = 0;
                    }
                    else
                    {
                        stateCode = 2;
                    }
                    break;

            }
        }
        else if (totalNum >= 8)
        {
            switch (suitMaxLvNum)
            {

                case 2:
                    stateCode = 18;
                    break;
                case 4:
                    stateCode = 14;
                    break;
                case 6:
                    stateCode = 8;
                    break;
                case 8:
                    stateCode = 0;
                    break;

            }


        }
        else if (totalNum >= 6)
        {
            switch (suitMaxLvNum)
            {

                case 2:
                    stateCode = 10;
                    break;
                case 4:
                    stateCode = 6;
                    break;
                case 6:
                    stateCode = 0;
                    break;

            }
        }
        else if (totalNum >= 4)
        {
            switch (suitMaxLvNum)
            {
                case 2:
                    stateCode = 4;
                    break;
                case 4:
                    stateCode = 0;
                    break;
            }
        }
        else if (totalNum >= 2)
        {
            switch (suitMaxLvNum)
            {
                case 2:
                    stateCode = 0;
                    break;
            }
        }
        return stateCode;


    }

    /// <summary>
    /// Returns false when the type is not a key. A present type qualifies when its count of items
    /// exactly at maxLv is 8 or more, when isTotalMaxLv is set, or when that count equals
    /// curInscriptionBoxNum - 1. Example: with curInscriptionBoxNum 5, a type holding 4 items at 15
    /// qualifies.
    /// </summary>
    private bool IsReachMaxLvWithAllSameSuitType(SuitType type)
    {
        int maxLvCount = 0;
        foreach (var data in suitDataDic)
        {
            if (data.Key.Equals((int)type))
            {
                List<InscriptionBagInfo> list = data.Value;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].strengthLevel.Equals(maxLv))
                    {
                        maxLvCount++;
                    }
                }
                // Eight or more max-level items qualify whatever the box count is.
                if (maxLvCount >= 8)
                {
                    return true;
                }
                // Checked after counting but independent of the count: when the flag is set, any
                // present type qualifies.
                if (isTotalMaxLv)
                {
                    return true;
                }
                // With curInscriptionBoxNum 1 this matches a count of 0, so a present type with no
                // max-level items qualifies.
                if (maxLvCount.Equals(curInscriptionBoxNum - 1))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Rewrites the four hundun label texts for level lv, which the callers pass as 0 or maxLv.
    /// Each of the 2-, 4- and 6-piece labels joins three parts: the ui_Inscription_034 format
    /// filled with the piece count and the level string, two spaces, and the ui_Inscription_035
    /// format filled with the UI string of the pack's property name and its value. The 8-piece
    /// label has no pack lookup and shows a fixed text chosen by whether lv equals maxLv.
    /// </summary>
    private void GetHundunSuitData(int lv)
    {
        // Cleared first so that indices 0 to 2 hold this call's pack IDs, not the IDs of the other
        // page.
        _hundunList.Clear();
        string name = string.Empty;
        float suitValue = 0f;
        string suitLv = UtilTools.StringBuilder("+", lv);

        // Piece counts 2, 4 and 6 are queried in that order, which fixes the index each ID takes
        // and the label it feeds.
        int suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.hundun, 2, lv);
        _hundunList.Add(suitID);
        suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.hundun, 4, lv);
        _hundunList.Add(suitID);
        suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.hundun, 6, lv);
        _hundunList.Add(suitID);

        name = GetSuitName(_hundunList[0]);
        suitValue = GetSuitValue(_hundunList[0]);
        hundunList[0].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 2, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));
        name = GetSuitName(_hundunList[1]);
        suitValue = GetSuitValue(_hundunList[1]);
        hundunList[1].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 4, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));
        name = GetSuitName(_hundunList[2]);
        suitValue = GetSuitValue(_hundunList[2]);
        hundunList[2].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 6, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));

        // The 8-piece line uses a different text key on the max page than on the level-0 page.
        if (lv.Equals(maxLv))
        {
            hundunList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLv), "  ", TextManager.GetUIString("ui_Inscription_059"));
        }
        else
        {
            hundunList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLv), "  ", TextManager.GetUIString("ui_Inscription_037"));
        }
    }

    /// <summary>
    /// Same steps as GetHundunSuitData, applied to the qiongqi labels and IDs. Only the 8-piece
    /// text keys differ.
    /// </summary>
    private void GetQiongQiSuitData(int lv)
    {
        _qiongqiList.Clear();
        string name = string.Empty;
        float suitValue = 0f;
        string suitLv = UtilTools.StringBuilder("+", lv);

        int suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.qiongqi, 2, lv);
        _qiongqiList.Add(suitID);
        suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.qiongqi, 4, lv);
        _qiongqiList.Add(suitID);
        suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.qiongqi, 6, lv);
        _qiongqiList.Add(suitID);


        name = GetSuitName(_qiongqiList[0]);
        suitValue = GetSuitValue(_qiongqiList[0]);
        qiongqiList[0].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 2, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));
        name = GetSuitName(_qiongqiList[1]);
        suitValue = GetSuitValue(_qiongqiList[1]);
        qiongqiList[1].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 4, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));
        name = GetSuitName(_qiongqiList[2]);
        suitValue = GetSuitValue(_qiongqiList[2]);
        qiongqiList[2].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 6, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));

        if (lv.Equals(maxLv))
        {
            qiongqiList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLv), "  ", TextManager.GetUIString("ui_Inscription_061"));
        }
        else
        {
            qiongqiList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLv), "  ", TextManager.GetUIString("ui_Inscription_039"));
        }
    }

    /// <summary>
    /// Same steps as GetHundunSuitData, applied to the taotie labels and IDs, with taotie's own
    /// 8-piece text keys.
    /// </summary>
    private void GetTaoTieSuitData(int lv)
    {
        _taotieList.Clear();
        string name = string.Empty;
        float suitValue = 0f;
        string suitLv = UtilTools.StringBuilder("+", lv);

        int suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.taotie, 2, lv);
        _taotieList.Add(suitID);
        suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.taotie, 4, lv);
        _taotieList.Add(suitID);
        suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.taotie, 6, lv);
        _taotieList.Add(suitID);

        name = GetSuitName(_taotieList[0]);
        suitValue = GetSuitValue(_taotieList[0]);
        taotieList[0].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 2, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));
        name = GetSuitName(_taotieList[1]);
        suitValue = GetSuitValue(_taotieList[1]);
        taotieList[1].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 4, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));
        name = GetSuitName(_taotieList[2]);
        suitValue = GetSuitValue(_taotieList[2]);
        taotieList[2].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 6, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));

        if (lv.Equals(maxLv))
        {
            taotieList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLv), "  ", TextManager.GetUIString("ui_Inscription_058"));
        }
        else
        {
            taotieList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLv), "  ", TextManager.GetUIString("ui_Inscription_036"));
        }
    }

    /// <summary>
    /// Same steps as GetHundunSuitData, applied to the taowu labels and IDs, with taowu's own
    /// 8-piece text keys.
    /// </summary>
    private void GetTaoWuSuitData(int lv)
    {
        _taowuList.Clear();
        string name = string.Empty;
        float suitValue = 0f;
        string suitLv = UtilTools.StringBuilder("+", lv);

        int suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.taowu, 2, lv);
        _taowuList.Add(suitID);
        suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.taowu, 4, lv);
        _taowuList.Add(suitID);
        suitID = InscriptionDataManager.GetInscriptionSuitPackID((int)SuitType.taowu, 6, lv);
        _taowuList.Add(suitID);

        name = GetSuitName(_taowuList[0]);
        suitValue = GetSuitValue(_taowuList[0]);
        taowuList[0].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 2, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));
        name = GetSuitName(_taowuList[1]);
        suitValue = GetSuitValue(_taowuList[1]);
        taowuList[1].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 4, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));
        name = GetSuitName(_taowuList[2]);
        suitValue = GetSuitValue(_taowuList[2]);
        taowuList[2].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 6, suitLv), "  ", string.Format(TextManager.GetUIString("ui_Inscription_035"), TextManager.GetUIString(name), suitValue));

        if (lv.Equals(maxLv))
        {
            taowuList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLv), "  ", TextManager.GetUIString("ui_Inscription_060"));
        }
        else
        {
            taowuList[3].text = UtilTools.StringBuilder(string.Format(TextManager.GetUIString("ui_Inscription_034"), 8, suitLv), "  ", TextManager.GetUIString("ui_Inscription_038"));
        }
    }

    /// <summary>
    /// Returns the first non-empty key of the inscription property pack, or null when there is no
    /// pack or no such key. GetSuitValue walks the keys the same way, so a label's name and value
    /// come from one property as long as the pack lists its keys in the same order on both lookups.
    /// </summary>
    private string GetSuitName(int packID)
    {
        // Pack IDs are looked up by their decimal string; for example, 1203 is looked up as
        // "1203".
        PropPack pack = PropManager.GetInscriptionPropPack(packID.ToString());
        if (pack != null)
        {
            foreach (string key in pack.Keys)
            {
                string propKey = key;
                if (!string.IsNullOrEmpty(propKey))
                {
                    return propKey;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the value of the first non-empty key divided by 100, or 0 when there is no pack or
    /// no usable key. Example: a stored 250 becomes 2.5, which the 035 format then receives as a
    /// float.
    /// </summary>
    private float GetSuitValue(int packID)
    {
        PropPack pack = PropManager.GetInscriptionPropPack(packID.ToString());
        if (pack != null)
        {
            foreach (string key in pack.Keys)
            {
                string propKey = key;
                if (!string.IsNullOrEmpty(propKey))
                {
                    return pack.GetPropValue(propKey) / 100f;
                }
            }
        }
        return 0f;
    }

    /// <summary>
    /// Resets all sixteen labels to gray. Both highlight methods call it first, so only the labels
    /// they whiten end up white, and types absent from the dictionary stay gray. Each list must
    /// hold four labels.
    /// </summary>
    private void InitSuitLblState()
    {
        for (int i = 0; i < 4; i++)
        {
            hundunList[i].color = Color.gray;
            qiongqiList[i].color = Color.gray;
            taotieList[i].color = Color.gray;
            taowuList[i].color = Color.gray;
        }
    }

    /// <summary>
    /// Writes level-0 texts for all four types, including types that have no entry in the
    /// dictionary.
    /// </summary>
    private void SetLowLvSuitData()
    {
        GetHundunSuitData(0);
        GetQiongQiSuitData(0);
        GetTaoTieSuitData(0);
        GetTaoWuSuitData(0);
    }


    /// <summary>
    /// Writes maxLv texts for all four types, including types that have no entry in the dictionary.
    /// </summary>
    private void SetMaxLvSuitData()
    {
        GetHundunSuitData(maxLv);
        GetQiongQiSuitData(maxLv);
        GetTaoTieSuitData(maxLv);
        GetTaoWuSuitData(maxLv);
    }

    /// <summary>
    /// Grays everything, then picks a pattern for each suit type key that is present. With no
    /// max-level tier the code is a piece count and the labels light cumulatively; for example, 5
    /// lights the 2- and 4-piece labels. With a max-level tier the code comes from
    /// HandleSameSuitTypeLowLvNum, and each listed value maps to a fixed label set. Codes not
    /// listed, including -1, leave the type gray.
    /// </summary>
    private void SetLowLvSuitDataHighLight()
    {
        InitSuitLblState();
        // With an empty dictionary there is nothing to enumerate, and every label keeps the gray
        // set just above.
        if (suitDataDic.Count > 0)
        {
            foreach (var data in suitDataDic)
            {
                // Keys select the suit type, and keys other than 1 to 4 are skipped. The
                // indexer-based helpers in each case cannot miss, because the key comes from the
                // dictionary being enumerated.
                switch (data.Key)
                {
                    case 1:
                        // Both helpers recount from suitDataDic each time, so the tier is computed
                        // twice, once inside HandleSameSuitTypeLowLvNum and once on the next line.
                        int hundunNum = HandleSameSuitTypeLowLvNum(SuitType.hundun);
                        // The tier decides whether the code is read as a threshold count or as an
                        // exact table code.
                        int hundunMaxLvNum = GetSameSuitTypeMaxLvNum(SuitType.hundun);
                        // Cumulative thresholds: for example, a code of 6 or 7 lights the first
                        // three labels. -1 fails every test, including the >= 0 test, and keeps
                        // the type gray.
                        if (hundunMaxLvNum.Equals(0))
                        {
                            if (hundunNum >= 8)
                            {
                                hundunList[0].color = Color.white;
                                hundunList[1].color = Color.white;
                                hundunList[2].color = Color.white;
                                hundunList[3].color = Color.white;
                            }
                            else if (hundunNum >= 6)
                            {
                                hundunList[0].color = Color.white;
                                hundunList[1].color = Color.white;
                                hundunList[2].color = Color.white;
                                hundunList[3].color = Color.gray;
                            }
                            else if (hundunNum >= 4)
                            {
                                hundunList[0].color = Color.white;
                                hundunList[1].color = Color.white;
                                hundunList[2].color = Color.gray;
                                hundunList[3].color = Color.gray;
                            }
                            else if (hundunNum >= 2)
                            {
                                hundunList[0].color = Color.white;
                                hundunList[1].color = Color.gray;
                                hundunList[2].color = Color.gray;
                                hundunList[3].color = Color.gray;
                            }
                            else if (hundunNum >= 0)
                            {
                                hundunList[0].color = Color.gray;
                                hundunList[1].color = Color.gray;
                                hundunList[2].color = Color.gray;
                                hundunList[3].color = Color.gray;
                            }
                        }
                        else
                        {
                            // Exact codes, each mapped to one label set. For example, 16 lights
                            // indices 0, 2 and 3, and 18 lights indices 1, 2 and 3.
                            if (hundunNum == 0)
                            {
                                hundunList[0].color = Color.gray;
                                hundunList[1].color = Color.gray;
                                hundunList[2].color = Color.gray;
                                hundunList[3].color = Color.gray;
                            }
                            else if (hundunNum == 2)
                            {
                                hundunList[0].color = Color.white;
                                hundunList[1].color = Color.gray;
                                hundunList[2].color = Color.gray;
                                hundunList[3].color = Color.gray;
                            }
                            else if (hundunNum == 4)
                            {
                                hundunList[0].color = Color.gray;
                                hundunList[1].color = Color.white;
                                hundunList[2].color = Color.gray;
                                hundunList[3].color = Color.gray;
                            }
                            else if (hundunNum == 6)
                            {
                                hundunList[0].color = Color.gray;
                                hundunList[1].color = Color.gray;
                                hundunList[2].color = Color.white;
                                hundunList[3].color = Color.gray;
                            }
                            else if (hundunNum == 8)
                            {
                                hundunList[0].color = Color.gray;
                                hundunList[1].color = Color.gray;
                                hundunList[2].color = Color.gray;
                                hundunList[3].color = Color.white;
                            }
                            else if (hundunNum == 10)
                            {
                                // Code 10 comes from two table rows: a total of 10 with tier 6, or
                                // a total of 6 or 7 with tier 2. The total count tells them apart.
                                int hundunTotalNum = GetSameSuitTotalNum(SuitType.hundun);
                                if (hundunTotalNum.Equals(10))
                                {
                                    hundunList[0].color = Color.white;
                                    hundunList[1].color = Color.gray;
                                    hundunList[2].color = Color.gray;
                                    hundunList[3].color = Color.white;
                                }
                                else
                                {
                                    hundunList[0].color = Color.gray;
                                    hundunList[1].color = Color.white;
                                    hundunList[2].color = Color.white;
                                    hundunList[3].color = Color.gray;
                                }
                            }
                            else if (hundunNum == 14)
                            {
                                hundunList[0].color = Color.gray;
                                hundunList[1].color = Color.gray;
                                hundunList[2].color = Color.white;
                                hundunList[3].color = Color.white;
                            }
                            else if (hundunNum == 16)
                            {
                                hundunList[0].color = Color.white;
                                hundunList[1].color = Color.gray;
                                hundunList[2].color = Color.white;
                                hundunList[3].color = Color.white;
                            }
                            else if (hundunNum == 18)
                            {
                                hundunList[0].color = Color.gray;
                                hundunList[1].color = Color.white;
                                hundunList[2].color = Color.white;
                                hundunList[3].color = Color.white;
                            }
                            else if (hundunNum == 20)
                            {
                                hundunList[0].color = Color.white;
                                hundunList[1].color = Color.white;
                                hundunList[2].color = Color.white;
                                hundunList[3].color = Color.white;
                            }
                        }
                        break;
                    case 2:
                        // Same decoding as the hundun case, applied to the qiongqi labels.
                        int qiongqiNum = HandleSameSuitTypeLowLvNum(SuitType.qiongqi);
                        int qiongqiMaxLvNum = GetSameSuitTypeMaxLvNum(SuitType.qiongqi);
                        if (qiongqiMaxLvNum.Equals(0))
                        {
                            if (qiongqiNum >= 8)
                            {
                                qiongqiList[0].color = Color.white;
                                qiongqiList[1].color = Color.white;
                                qiongqiList[2].color = Color.white;
                                qiongqiList[3].color = Color.white;
                            }
                            else if (qiongqiNum >= 6)
                            {
                                qiongqiList[0].color = Color.white;
                                qiongqiList[1].color = Color.white;
                                qiongqiList[2].color = Color.white;
                                qiongqiList[3].color = Color.gray;
                            }
                            else if (qiongqiNum >= 4)
                            {
                                qiongqiList[0].color = Color.white;
                                qiongqiList[1].color = Color.white;
                                qiongqiList[2].color = Color.gray;
                                qiongqiList[3].color = Color.gray;
                            }
                            else if (qiongqiNum >= 2)
                            {
                                qiongqiList[0].color = Color.white;
                                qiongqiList[1].color = Color.gray;
                                qiongqiList[2].color = Color.gray;
                                qiongqiList[3].color = Color.gray;
                            }
                            else if (qiongqiNum >= 0)
                            {
                                qiongqiList[0].color = Color.gray;
                                qiongqiList[1].color = Color.gray;
                                qiongqiList[2].color = Color.gray;
                                qiongqiList[3].color = Color.gray;
                            }
                        }
                        else
                        {
                            if (qiongqiNum == 0)
                            {
                                qiongqiList[0].color = Color.gray;
                                qiongqiList[1].color = Color.gray;
                                qiongqiList[2].color = Color.gray;
                                qiongqiList[3].color = Color.gray;
                            }
                            else if (qiongqiNum == 2)
                            {
                                qiongqiList[0].color = Color.white;
                                qiongqiList[1].color = Color.gray;
                                qiongqiList[2].color = Color.gray;
                                qiongqiList[3].color = Color.gray;
                            }
                            else if (qiongqiNum == 4)
                            {
                                qiongqiList[0].color = Color.gray;
                                qiongqiList[1].color = Color.white;
                                qiongqiList[2].color = Color.gray;
                                qiongqiList[3].color = Color.gray;
                            }
                            else if (qiongqiNum == 6)
                            {
                                qiongqiList[0].color = Color.gray;
                                qiongqiList[1].color = Color.gray;
                                qiongqiList[2].color = Color.white;
                                qiongqiList[3].color = Color.gray;
                            }
                            else if (qiongqiNum == 8)
                            {
                                qiongqiList[0].color = Color.gray;
                                qiongqiList[1].color = Color.gray;
                                qiongqiList[2].color = Color.gray;
                                qiongqiList[3].color = Color.white;
                            }
                            else if (qiongqiNum == 10)
                            {
                                // As in the hundun case, a total of 10 means tier 6, and any other
                                // total means the total-6 or total-7 row with tier 2.
                                int qiongqiTotalNum = GetSameSuitTotalNum(SuitType.qiongqi);
                                if (qiongqiTotalNum.Equals(10))
                                {
                                    qiongqiList[0].color = Color.white;
                                    qiongqiList[1].color = Color.gray;
                                    qiongqiList[2].color = Color.gray;
                                    qiongqiList[3].color = Color.white;
                                }
                                else
                                {
                                    qiongqiList[0].color = Color.gray;
                                    qiongqiList[1].color = Color.white;
                                    qiongqiList[2].color = Color.white;
                                    qiongqiList[3].color = Color.gray;
                                }
                            }
                            else if (qiongqiNum == 14)
                            {
                                qiongqiList[0].color = Color.gray;
                                qiongqiList[1].color = Color.gray;
                                qiongqiList[2].color = Color.white;
                                qiongqiList[3].color = Color.white;
                            }
                            else if (qiongqiNum == 16)
                            {
                                qiongqiList[0].color = Color.white;
                                qiongqiList[1].color = Color.gray;
                                qiongqiList[2].color = Color.white;
                                qiongqiList[3].color = Color.white;
                            }
                            else if (qiongqiNum == 18)
                            {
                                qiongqiList[0].color = Color.gray;
                                qiongqiList[1].color = Color.white;
                                qiongqiList[2].color = Color.white;
                                qiongqiList[3].color = Color.white;
                            }
                            else if (qiongqiNum == 20)
                            {
                                qiongqiList[0].color = Color.white;
                                qiongqiList[1].color = Color.white;
                                qiongqiList[2].color = Color.white;
                                qiongqiList[3].color = Color.white;
                            }
                        }
                        break;
                    case 3:
                        // Same decoding as the hundun case, applied to the taotie labels.
                        int taotieNum = HandleSameSuitTypeLowLvNum(SuitType.taotie);
                        int taotieMaxLvNum = GetSameSuitTypeMaxLvNum(SuitType.taotie);
                        if (taotieMaxLvNum.Equals(0))
                        {
                            if (taotieNum >= 8)
                            {
                                taotieList[0].color = Color.white;
                                taotieList[1].color = Color.white;
                                taotieList[2].color = Color.white;
                                taotieList[3].color = Color.white;
                            }
                            else if (taotieNum >= 6)
                            {
                                taotieList[0].color = Color.white;
                                taotieList[1].color = Color.white;
                                taotieList[2].color = Color.white;
                                taotieList[3].color = Color.gray;
                            }
                            else if (taotieNum >= 4)
                            {
                                taotieList[0].color = Color.white;
                                taotieList[1].color = Color.white;
                                taotieList[2].color = Color.gray;
                                taotieList[3].color = Color.gray;
                            }
                            else if (taotieNum >= 2)
                            {
                                taotieList[0].color = Color.white;
                                taotieList[1].color = Color.gray;
                                taotieList[2].color = Color.gray;
                                taotieList[3].color = Color.gray;
                            }
                            else if (taotieNum >= 0)
                            {
                                taotieList[0].color = Color.gray;
                                taotieList[1].color = Color.gray;
                                taotieList[2].color = Color.gray;
                                taotieList[3].color = Color.gray;
                            }
                        }
                        else
                        {
                            if (taotieNum == 0)
                            {
                                taotieList[0].color = Color.gray;
                                taotieList[1].color = Color.gray;
                                taotieList[2].color = Color.gray;
                                taotieList[3].color = Color.gray;
                            }
                            else if (taotieNum == 2)
                            {
                                taotieList[0].color = Color.white;
                                taotieList[1].color = Color.gray;
                                taotieList[2].color = Color.gray;
                                taotieList[3].color = Color.gray;
                            }
                            else if (taotieNum == 4)
                            {
                                taotieList[0].color = Color.gray;
                                taotieList[1].color = Color.white;
                                taotieList[2].color = Color.gray;
                                taotieList[3].color = Color.gray;
                            }
                            else if (taotieNum == 6)
                            {
                                taotieList[0].color = Color.gray;
                                taotieList[1].color = Color.gray;
                                taotieList[2].color = Color.white;
                                taotieList[3].color = Color.gray;
                            }
                            else if (taotieNum == 8)
                            {
                                taotieList[0].color = Color.gray;
                                taotieList[1].color = Color.gray;
                                taotieList[2].color = Color.gray;
                                taotieList[3].color = Color.white;
                            }
                            else if (taotieNum == 10)
                            {
                                // A total of 10 separates the tier-6 row from the tier-2 row, the
                                // two sources of code 10.
                                int taotieTotalNum = GetSameSuitTotalNum(SuitType.taotie);
                                if (taotieTotalNum.Equals(10))
                                {
                                    taotieList[0].color = Color.white;
                                    taotieList[1].color = Color.gray;
                                    taotieList[2].color = Color.gray;
                                    taotieList[3].color = Color.white;
                                }
                                else
                                {
                                    taotieList[0].color = Color.gray;
                                    taotieList[1].color = Color.white;
                                    taotieList[2].color = Color.white;
                                    taotieList[3].color = Color.gray;
                                }
                            }
                            else if (taotieNum == 14)
                            {
                                taotieList[0].color = Color.gray;
                                taotieList[1].color = Color.gray;
                                taotieList[2].color = Color.white;
                                taotieList[3].color = Color.white;
                            }
                            else if (taotieNum == 16)
                            {
                                taotieList[0].color = Color.white;
                                taotieList[1].color = Color.gray;
                                taotieList[2].color = Color.white;
                                taotieList[3].color = Color.white;
                            }
                            else if (taotieNum == 18)
                            {
                                taotieList[0].color = Color.gray;
                                taotieList[1].color = Color.white;
                                taotieList[2].color = Color.white;
                                taotieList[3].color = Color.white;
                            }
                            else if (taotieNum == 20)
                            {
                                taotieList[0].color = Color.white;
                                taotieList[1].color = Color.white;
                                taotieList[2].color = Color.white;
                                taotieList[3].color = Color.white;
                            }
                        }
                        break;
                    case 4:
                        // Same decoding as the hundun case, applied to the taowu labels.
                        int taowuNum = HandleSameSuitTypeLowLvNum(SuitType.taowu);
                        int taowuMaxLvNum = GetSameSuitTypeMaxLvNum(SuitType.taowu);
                        if (taowuMaxLvNum.Equals(0))
                        {
                            if (taowuNum >= 8)
                            {
                                taowuList[0].color = Color.white;
                                taowuList[1].color = Color.white;
                                taowuList[2].color = Color.white;
                                taowuList[3].color = Color.white;
                            }
                            else if (taowuNum >= 6)
                            {
                                taowuList[0].color = Color.white;
                                taowuList[1].color = Color.white;
                                taowuList[2].color = Color.white;
                                taowuList[3].color = Color.gray;
                            }
                            else if (taowuNum >= 4)
                            {
                                taowuList[0].color = Color.white;
                                taowuList[1].color = Color.white;
                                taowuList[2].color = Color.gray;
                                taowuList[3].color = Color.gray;
                            }
                            else if (taowuNum >= 2)
                            {
                                taowuList[0].color = Color.white;
                                taowuList[1].color = Color.gray;
                                taowuList[2].color = Color.gray;
                                taowuList[3].color = Color.gray;
                            }
                            else if (taowuNum >= 0)
                            {
                                taowuList[0].color = Color.gray;
                                taowuList[1].color = Color.gray;
                                taowuList[2].color = Color.gray;
                                taowuList[3].color = Color.gray;
                            }
                        }
                        else
                        {

                            if (taowuNum == 0)
                            {
                                taowuList[0].color = Color.gray;
                                taowuList[1].color = Color.gray;
                                taowuList[2].color = Color.gray;
                                taowuList[3].color = Color.gray;
                            }
                            else if (taowuNum == 2)
                            {
                                taowuList[0].color = Color.white;
                                taowuList[1].color = Color.gray;
                                taowuList[2].color = Color.gray;
                                taowuList[3].color = Color.gray;
                            }
                            else if (taowuNum == 4)
                            {
                                taowuList[0].color = Color.gray;
                                taowuList[1].color = Color.white;
                                taowuList[2].color = Color.gray;
                                taowuList[3].color = Color.gray;
                            }
                            else if (taowuNum == 6)
                            {
                                taowuList[0].color = Color.gray;
                                taowuList[1].color = Color.gray;
                                taowuList[2].color = Color.white;
                                taowuList[3].color = Color.gray;
                            }
                            else if (taowuNum == 8)
                            {
                                taowuList[0].color = Color.gray;
                                taowuList[1].color = Color.gray;
                                taowuList[2].color = Color.gray;
                                taowuList[3].color = Color.white;
                            }
                            else if (taowuNum == 10)
                            {
                                // The total count separates the two rows that both produce code
                                // 10.
                                int taowuTotalNum = GetSameSuitTotalNum(SuitType.taowu);
                                if (taowuTotalNum.Equals(10))
                                {
                                    taowuList[0].color = Color.white;
                                    taowuList[1].color = Color.gray;
                                    taowuList[2].color = Color.gray;
                                    taowuList[3].color = Color.white;
                                }
                                else
                                {
                                    taowuList[0].color = Color.gray;
                                    taowuList[1].color = Color.white;
                                    taowuList[2].color = Color.white;
                                    taowuList[3].color = Color.gray;
                                }
                            }
                            else if (taowuNum == 14)
                            {
                                taowuList[0].color = Color.gray;
                                taowuList[1].color = Color.gray;
                                taowuList[2].color = Color.white;
                                taowuList[3].color = Color.white;
                            }
                            else if (taowuNum == 16)
                            {
                                taowuList[0].color = Color.white;
                                taowuList[1].color = Color.gray;
                                taowuList[2].color = Color.white;
                                taowuList[3].color = Color.white;
                            }
                            else if (taowuNum == 18)
                            {
                                taowuList[0].color = Color.gray;
                                taowuList[1].color = Color.white;
                                taowuList[2].color = Color.white;
                                taowuList[3].color = Color.white;
                            }
                            else if (taowuNum == 20)
                            {
                                taowuList[0].color = Color.white;
                                taowuList[1].color = Color.white;
                                taowuList[2].color = Color.white;
                                taowuList[3].color = Color.white;
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Grays everything, then lights each present type's labels cumulatively from its max-level
    /// tier; for example, tier 6 lights the 2-, 4- and 6-piece lines. Only tiers of exactly 2, 4, 6
    /// or 8 change anything, so a tier of 0 or an odd tier such as 3 leaves that type gray.
    /// </summary>
    private void SetMaxLvSuitDataHightLight()
    {
        InitSuitLblState();
        if (suitDataDic.Count > 0)
        {
            foreach (var data in suitDataDic)
            {
                // Only keys 1 to 4 have cases, and each case reads only its own type's labels and
                // tier.
                switch (data.Key)
                {
                    case 1:
                        // The max page uses only the tier. Neither the total count nor any level-0
                        // pack affects these colors.
                        int hundunMaxLvNum = GetSameSuitTypeMaxLvNum(SuitType.hundun);
                        if (hundunMaxLvNum == 2)
                        {
                            hundunList[0].color = Color.white;
                            hundunList[1].color = Color.gray;
                            hundunList[2].color = Color.gray;
                            hundunList[3].color = Color.gray;
                        }
                        else if (hundunMaxLvNum == 4)
                        {
                            hundunList[0].color = Color.white;
                            hundunList[1].color = Color.white;
                            hundunList[2].color = Color.gray;
                            hundunList[3].color = Color.gray;
                        }
                        else if (hundunMaxLvNum == 6)
                        {
                            hundunList[0].color = Color.white;
                            hundunList[1].color = Color.white;
                            hundunList[2].color = Color.white;
                            hundunList[3].color = Color.gray;
                        }
                        else if (hundunMaxLvNum == 8)
                        {
                            hundunList[0].color = Color.white;
                            hundunList[1].color = Color.white;
                            hundunList[2].color = Color.white;
                            hundunList[3].color = Color.white;
                        }
                        break;
                    case 2:
                        int qiongqiMaxLvNum = GetSameSuitTypeMaxLvNum(SuitType.qiongqi);
                        if (qiongqiMaxLvNum == 2)
                        {
                            qiongqiList[0].color = Color.white;
                            qiongqiList[1].color = Color.gray;
                            qiongqiList[2].color = Color.gray;
                            qiongqiList[3].color = Color.gray;
                        }
                        else if (qiongqiMaxLvNum == 4)
                        {
                            qiongqiList[0].color = Color.white;
                            qiongqiList[1].color = Color.white;
                            qiongqiList[2].color = Color.gray;
                            qiongqiList[3].color = Color.gray;
                        }
                        else if (qiongqiMaxLvNum == 6)
                        {
                            qiongqiList[0].color = Color.white;
                            qiongqiList[1].color = Color.white;
                            qiongqiList[2].color = Color.white;
                            qiongqiList[3].color = Color.gray;
                        }
                        else if (qiongqiMaxLvNum == 8)
                        {
                            qiongqiList[0].color = Color.white;
                            qiongqiList[1].color = Color.white;
                            qiongqiList[2].color = Color.white;
                            qiongqiList[3].color = Color.white;
                        }
                        break;
                    case 3:
                        int taotieMaxLvNum = GetSameSuitTypeMaxLvNum(SuitType.taotie);
                        if (taotieMaxLvNum == 2)
                        {
                            taotieList[0].color = Color.white;
                            taotieList[1].color = Color.gray;
                            taotieList[2].color = Color.gray;
                            taotieList[3].color = Color.gray;
                        }
                        else if (taotieMaxLvNum == 4)
                        {
                            taotieList[0].color = Color.white;
                            taotieList[1].color = Color.white;
                            taotieList[2].color = Color.gray;
                            taotieList[3].color = Color.gray;
                        }
                        else if (taotieMaxLvNum == 6)
                        {
                            taotieList[0].color = Color.white;
                            taotieList[1].color = Color.white;
                            taotieList[2].color = Color.white;
                            taotieList[3].color = Color.gray;
                        }
                        else if (taotieMaxLvNum == 8)
                        {
                            taotieList[0].color = Color.white;
                            taotieList[1].color = Color.white;
                            taotieList[2].color = Color.white;
                            taotieList[3].color = Color.white;
                        }
                        break;
                    case 4:
                        int taowuMaxLvNum = GetSameSuitTypeMaxLvNum(SuitType.taowu);
                        if (taowuMaxLvNum == 2)
                        {
                            taowuList[0].color = Color.white;
                            taowuList[1].color = Color.gray;
                            taowuList[2].color = Color.gray;
                            taowuList[3].color = Color.gray;
                        }
                        else if (taowuMaxLvNum == 4)
                        {
                            taowuList[0].color = Color.white;
                            taowuList[1].color = Color.white;
                            taowuList[2].color = Color.gray;
                            taowuList[3].color = Color.gray;
                        }
                        else if (taowuMaxLvNum == 6)
                        {
                            taowuList[0].color = Color.white;
                            taowuList[1].color = Color.white;
                            taowuList[2].color = Color.white;
                            taowuList[3].color = Color.gray;
                        }
                        else if (taowuMaxLvNum == 8)
                        {
                            taowuList[0].color = Color.white;
                            taowuList[1].color = Color.white;
                            taowuList[2].color = Color.white;
                            taowuList[3].color = Color.white;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing while leftBtn is null, as it is after OnDestroy.
    /// </summary>
    private void ShowLeftBtn(bool isShow)
    {
        if (leftBtn != null)
        {
            // Hides or shows the whole button GameObject, not just its label.
            leftBtn.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// Does nothing while rightBtn is null, as it is after OnDestroy.
    /// </summary>
    private void ShowRightBtn(bool isShow)
    {
        if (rightBtn != null)
        {
            rightBtn.gameObject.SetActive(isShow);
        }
    }


    /// <summary>
    /// Each comparison reads a button's gameObject, so closeBtn, leftBtn and rightBtn must be set,
    /// which is true between OnStart and OnDestroy. The tests run in order, close first.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender.Equals(closeBtn.gameObject))
        {
            // Destroys the view only if GUIManager still holds one of this type.
            if (GUIManager.HasView<InscriptionSuitPanel>())
            {
                GUIManager.DestroyView<InscriptionSuitPanel>();
            }
        }
        else if (sender.Equals(leftBtn.gameObject))
        {
            // Left rebuilds the level-0 page from the stored suitDataDic, then hides itself and
            // shows the right button. This relies on OnShow having stored a non-null dictionary.
            SetLowLvSuitData();
            SetLowLvSuitDataHighLight();
            ShowLeftBtn(false);
            ShowRightBtn(true);
        }
        else if (sender.Equals(rightBtn.gameObject))
        {
            // Right rebuilds the max page the same way, then swaps the buttons back.
            SetMaxLvSuitData();
            SetMaxLvSuitDataHightLight();
            ShowLeftBtn(true);
            ShowRightBtn(false);
        }
    }

    /// <summary>
    /// Drops the button references and empties all eight lists, so a later text or highlight call
    /// would index empty label lists until OnStart refills them. The base cleanup runs last.
    /// </summary>
    public override void OnDestroy()
    {
        closeBtn = null;
        leftBtn = null;
        rightBtn = null;

        hundunList.Clear();
        qiongqiList.Clear();
        taotieList.Clear();
        taowuList.Clear();
        _hundunList.Clear();
        _qiongqiList.Clear();
        _taotieList.Clear();
        _taowuList.Clear();
        base.OnDestroy();
    }

}

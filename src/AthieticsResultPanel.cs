/*
 * Shows the outcome of an arena fight from a VarList of values read at fixed positions. OnShow
 * parses the obtained items into TempItem entries in mList, then shows either the win or the
 * failed section with its currency labels and item grid. Both grids share UpdateChangeItem, which
 * draws each TempItem as a scaled item icon. A sign and a breakthrough reward section are shown
 * when seq_no_user is below seq_no_target or the target rank is 0. The scene CG is turned on in
 * OnShow and off in OnHide.
 */
using UnityEngine;
using System;
using SysUtils;
using System.Collections.Generic;
public class AthieticsResultPanel : IView
{  
    GameObject mWin;
    GameObject mFailed;

    GameObject mBreakthrough;
    GameObject mSign;
    UIGrid mwinGrid;
    UIGrid mFailGrid;
    /// <summary>
    /// Items parsed from the latest result; both grids take their data from this one list.
    /// </summary>
    List<object> mList = new List<object>();
    /// <summary>
    /// Item id and count taken from one id:count pair.
    /// </summary>
    class TempItem
    {
        public string itemId;
        public int value;
    }

    public AthieticsResultPanel()
        : base("AthieticsResultPanel")
    {
        isBgReceiveEvent = false;
    }

    public override void OnStart()
    {
        mWin = GetChild("offset/win");
        mFailed = GetChild("offset/failed");


        mBreakthrough = GetChild("offset/win/Breakthrough");
        mSign = GetChild("offset/win/Sign");

        mwinGrid = GetChild<UIGrid>("offset/win/EquipPanel/grid");      
        mwinGrid.BindCustomCallBack(UpdateChangeItem);
        mwinGrid.StartCustom();



        mFailGrid = GetChild<UIGrid>("offset/failed/EquipPanel/grid");      
        mFailGrid.BindCustomCallBack(UpdateChangeItem);
        mFailGrid.StartCustom();

        // Both extra sections start hidden, and OnShow decides their state again on every show.
        mBreakthrough.SetActive(false);
        mSign.SetActive(false);
    }

    public override void OnShow(object args)
    {
        base.OnShow();
        GUIManager.ShowSceneCG(true);
        VarList vars = args as VarList;
        // args must be a VarList. Layout: 3 win flag, 5 win points, 6 arena rewards, 7 obtained
        // items, 9 user rank, 10 target rank, 11 breakthrough rewards. The bare increments skip
        // positions 4 and 8.
        int usedIndex = 3;     
        int iswin = vars.GetInt(usedIndex++);  
        usedIndex++;
        int nWinPoints = vars.GetInt(usedIndex++);
        string arenaItem = vars.GetString(usedIndex++);
        string gotItems = vars.GetString(usedIndex++);
        usedIndex++;
        int seq_no_user = vars.GetInt(usedIndex++);
        int seq_no_target = vars.GetInt(usedIndex++);
        string changeItem = vars.GetString(usedIndex++);

        mList.Clear();
        // gotItems is a comma list of id:count pairs, so "id1:2,id2:5" gives two entries with
        // counts 2 and 5. Pieces that do not split into exactly two parts are dropped.
        string[] itemList = UtilTools.Split(gotItems, ',');
        for (int i = 0; i < itemList.Length; i++)
        { 
            string[] subItemList = UtilTools.Split(itemList[i], ':');
            if (subItemList.Length == 2)
            {
                TempItem item = new TempItem();
                item.itemId = subItemList[0];
                item.value = UtilTools.IntParse(subItemList[1]);
                // mList is cleared before parsing, so only the items of this result are shown.
                mList.Add(item);
            }
        }
        // A win flag of 0 selects the win section; any other value shows the failed section.
        if (iswin == 0)
        {

            // arenaItem is parsed into a name-to-amount dictionary, and a currency missing from it
            // is shown as 0.
            Dictionary<string, int> itemDic = UtilTools.FormatKeyNumberDot2(arenaItem);
            mWin.gameObject.SetActive(true);
            mFailed.gameObject.SetActive(false);
            UILabel goulValue = IView.GetChild<UILabel>("goulValue", mWin);
            UILabel moneyValue = IView.GetChild<UILabel>("moneyValue", mWin);
            UILabel labRank = IView.GetChild<UILabel>("labRank", mWin);
            UILabel soulValue = IView.GetChild<UILabel>("soulValue", mWin);

            // The win section's goulValue label shows the win points.
            goulValue.text = nWinPoints.ToString();
            if (itemDic.ContainsKey("CapitalCopper") == true)
            { moneyValue.text = itemDic["CapitalCopper"].ToString(); }
            else { moneyValue.text = "0"; }
            if (itemDic.ContainsKey("CapitalBattleSoul") == true)
            { soulValue.text = itemDic["CapitalBattleSoul"].ToString(); }
            else { soulValue.text = "0"; }
            labRank.text = TextManager.GetString("UI230019",seq_no_user);       

            // The grid is cleared before mList is added, so entries from an earlier show do not
            // pile up.
            mwinGrid.ClearCustomGrid();        
            mwinGrid.AddCustomDataList(mList);
            mwinGrid.UpdateCustomView();
            SoundControl.PlayUIAudio(53);
        }
        else
        {
            mWin.gameObject.SetActive(false);
            mFailed.gameObject.SetActive(true);
        
            // The failed section shows only the battle-soul amount besides the item grid.
            Dictionary<string, int> itemDicfailed = UtilTools.FormatKeyNumberDot2(arenaItem);
            UILabel soulValuefailed = IView.GetChild<UILabel>("soulValuefailed", mFailed);
            if (itemDicfailed.ContainsKey("CapitalBattleSoul") == true)
            { soulValuefailed.text = itemDicfailed["CapitalBattleSoul"].ToString(); }
            else { soulValuefailed.text = "0"; }
            mFailGrid.ClearCustomGrid();
            mFailGrid.AddCustomDataList(mList);
            mFailGrid.UpdateCustomView();
            SoundControl.PlayUIAudio(54);
        }

        // Both are reset first, so state from an earlier show does not remain when the condition
        // below is false.
        mSign.SetActive(false);
        mBreakthrough.gameObject.SetActive(false);
        // User rank 4 against target 7 passes, while 7 against 4 does not. A target rank of 0
        // always passes.
        if (seq_no_user < seq_no_target || seq_no_target == 0)
        {
            mSign.SetActive(true);

            Dictionary<string, int> breakThoughItems = UtilTools.FormatKeyNumberDot2(changeItem);
            
            // mSign and mBreakthrough sit under the win section, so in Unity they are visible only
            // while the win section is active.
            UILabel soulValue = IView.GetChild<UILabel>("soulValue", mBreakthrough);
            UILabel moneyValue = IView.GetChild<UILabel>("moneyValue", mBreakthrough);
            UILabel goldValue = IView.GetChild<UILabel>("goldValue", mBreakthrough);
            int valueMoney = 0;
            int valueSoul = 0;
            int valueGold = 0;
            if (breakThoughItems != null && breakThoughItems.Count != 0)
            {
                if (breakThoughItems.ContainsKey("CapitalCopper") == true)
                { valueMoney = breakThoughItems["CapitalCopper"]; }
                if (breakThoughItems.ContainsKey("CapitalBattleSoul") == true)
                { valueSoul = breakThoughItems["CapitalBattleSoul"]; }
                // The CapitalSilver amount is shown in the goldValue label.
                if (breakThoughItems.ContainsKey("CapitalSilver") == true)
                { valueGold = breakThoughItems["CapitalSilver"]; }
                // The breakthrough rewards panel appears only if at least one of the three
                // currencies is non-zero. If the parsed dictionary is empty, it stays hidden.
                bool show = valueMoney != 0 || valueSoul != 0 || valueGold != 0;
                    mBreakthrough.gameObject.SetActive(show);
                if (show)
                {                 
                     moneyValue.text = valueMoney.ToString();
                     soulValue.text = valueSoul.ToString();
                     goldValue.text = valueGold.ToString();
                }
            }  
        }    
     
    }

    public override void OnHide()
    {
        base.OnHide();
        GUIManager.ShowSceneCG(false);
    }

    public override void OnClick(GameObject sender, object param)
    {

    }

    /// <summary>
    /// Draws one TempItem: it gets item info for the id and count from ShowTip, scales the row to
    /// 0.8 on each axis and shows the icon under the row's transform. The row data must be a
    /// TempItem, since item is not null-checked.
    /// </summary>
    void UpdateChangeItem(UIGridItem griditem)
    {
        if (griditem == null)
        {
            return;
        }

        TempItem item = griditem.oData as TempItem;

        PackItemInfo info = Instance.Get<ShowTip>().GetItemInfo(item.itemId, item.value);
        Vector3 size = Vector3.zero;
        size.x = 0.8f;
        size.y = 0.8f;
        size.z = 0.8f;
        griditem.transform.localScale = size;
        ItemObjectShow.SingleItemShow(info, griditem.transform);
    }

    void OnClickIconHandler()
    {
    }

    public override void OnDestroy()
    {
        // Only the section objects are released here; the grids and mList keep their references.
        mWin = null;
        mFailed = null;
        mBreakthrough = null;
        mSign = null;        
        base.OnDestroy();
    }
}

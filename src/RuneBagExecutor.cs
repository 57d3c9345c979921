/*
 * Shows the player's rune items in a bag grid and filters them by suit through a drop-down list of
 * suit names. The constructor runs OnStart, which binds both grids and fills the bag once. Later,
 * Refresh, JustHide and the clicks go through RefreshRuneBag, which calls SortBagItems to rebuild
 * objList and then pushes it into the bag grid. The active filter is kept only as the text of
 * mSiftSuitLabel. Clicking a filled slot opens RuneTipsPanel with that item.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Linq;

/// <summary>
/// Wing panel tab for the rune bag. Its state lives in the grids, the filter label and objList,
/// which SortBagItems rebuilds on each refresh.
/// </summary>
public class RuneBagExecutor : IWingPanelTab
{
    private GameObject m_prefab = null;
    
    private UIGrid bagGrid;
    private UISprite mAllShowBtn = null;
    private UISprite mSiftSuitBtn = null;
    private UIGrid      mSuitNameGrid;
    private UILabel     mSiftSuitLabel;
    private GameObject  mSuitNameView;

    /// <summary>
    /// Only the value 1, together with a selected position, changes the sort order in SortBagItems.
    /// </summary>
    private int         enterType = 0;
    /// <summary>
    /// Number of rows the bag is padded to. Multiplied by the grid's maxPerLine, it gives the
    /// minimum slot count.
    /// </summary>
    private int         pageCount = 5;
    /// <summary>
    /// Data bound to the bag grid: the sorted runes, followed by empty PackItemInfo placeholders.
    /// </summary>
    private List<object> objList = new List<object>();
    /// <summary>
    /// Replaced by a new dictionary on every GetAllFuwenItems call.
    /// </summary>
    private Dictionary<string, PackItemInfo> runeBagDic = new Dictionary<string, PackItemInfo>();

    /// <summary>
    /// -1 means no position is selected, so runes are not grouped by position.
    /// </summary>
    private int curSelectPos = -1;

    public RuneBagExecutor(GameObject bagTrans)
    {
        // A null prefab is only logged, and construction continues.
        if (bagTrans == null)
            LogSystem.LogWarning("Cast transform is null,please check StrengthenPanel prefab!");

        this.m_prefab = bagTrans;

        // Runs last, so that m_prefab is already assigned when children are looked up.
        OnStart();
    }

    public int EnterType
    {
        set
        {
            enterType = value;
        }
    }

    public int CurSelectPos
    {
        get
        {
            return curSelectPos;
        }
        set
        {
            curSelectPos = value;
        }
    }

    void OnStart()
    {
        mAllShowBtn = IView.GetChild<UISprite>("AllShowBtn", this.m_prefab);
        mSiftSuitBtn = IView.GetChild<UISprite>("SiftSuitBtn", this.m_prefab);

        mSiftSuitLabel = IView.GetChild<UILabel>("SiftSuitBtn/Label", this.m_prefab);
        // This "all" text is what SortBagItems treats as no filter.
        mSiftSuitLabel.text = TextManager.GetUIString("UIwingfuwen002");

        mSuitNameView = IView.GetChild("SuitNamesContainer", this.m_prefab);
        // Hidden until the sift button toggles it.
        mSuitNameView.gameObject.SetActive(false);
        mSuitNameGrid = IView.GetChild<UIGrid>("SuitNamesContainer/SuitNames/Grid", this.m_prefab);
        mSuitNameGrid.BindCustomCallBack(this.UpdateSuitNameGrid);
        mSuitNameGrid.SelectItem = this.ClickSuitNameGridItem;
        mSuitNameGrid.StartCustom();

        bagGrid = IView.GetChild<UIGrid>("BagView/Grid", this.m_prefab);
        bagGrid.BindCustomCallBack(this.UpdatePetGrid);
        bagGrid.SelectItem = this.ClickBagItem;
        bagGrid.StartCustom();

        // Must follow both grid setups, because it reads bagGrid.maxPerLine and the suit grid
        // selection.
        SortBagItems();

        bagGrid.ClearCustomGrid();
        // The first fill adds the data. Later refreshes use UpdateCustomDataListAll instead.
        bagGrid.AddCustomDataList(objList);
    }

    public void OnClick(GameObject sender, object param)
    {
        if (sender == mAllShowBtn.gameObject)
        {
            // Restoring the "all" text clears the filter before the rebuild.
            mSiftSuitLabel.text = TextManager.GetUIString("UIwingfuwen002");
            mSuitNameView.gameObject.SetActive(false);
            RefreshRuneBag();
            return;
        }

        if (sender == mSiftSuitBtn.gameObject)
        {
            // Toggles the list. Suit data is reloaded only when the list opens.
            mSuitNameView.gameObject.SetActive(!mSuitNameView.gameObject.activeSelf);
            if (mSuitNameView.gameObject.activeSelf)
            {
                AddSuitNameData();

                //播放动画
                TweenScale ts = mSuitNameView.GetComponent<TweenScale>();
                if (ts != null)
                {
                    // Resetting first makes the open animation start from its beginning on every
                    // opening.
                    ts.ResetToBeginning();
                    ts.PlayForward();
                }
                TweenPosition tp = mSuitNameView.GetComponent<TweenPosition>();
                if (tp != null)
                {
                    tp.ResetToBeginning();
                    tp.PlayForward();
                }
            } 
        }
    }

    public WingTool.WingTabKey GetTabType
    {
        get
        {
            return WingTool.WingTabKey.Rune;
        }
    }

    public WingTool.SubTabKey GetSubTabType
    {
        get
        {
            return WingTool.SubTabKey.RuneBag;
        }
    }


    public void Dispose()
    {
        this.m_prefab = null;

        if (bagGrid != null)
        {
            bagGrid.ClearCustomGrid();
            bagGrid = null;
        }

        if (mSuitNameGrid != null)
        {
            mSuitNameGrid.ClearCustomGrid();
            mSuitNameGrid = null;
        }

        objList.Clear();
    }

    public void Refresh(WingInfoVo wingInfoVo)
    {
        // Shows the tab and rebuilds the bag with the current filter.
        this.m_prefab.SetActive(true);
        RefreshRuneBag();
    }

    public void JustHide()
    {
        // Clears the position and the filter, so the next showing starts unfiltered.
        curSelectPos = -1;
        this.m_prefab.SetActive(false);

        mSiftSuitLabel.text = TextManager.GetUIString("UIwingfuwen002");
        mSuitNameView.gameObject.SetActive(false);
        RefreshRuneBag();
    }

    void GetAllFuwenItems()
    {
        // "Fuwen" items are taken first. "FuwenItem" entries are added only for keys not already
        // present, so on a duplicate key the "Fuwen" entry is kept.
        runeBagDic = PackageDataManager.Instance.GetCertainKindOfItems("Fuwen");
        DictionaryEx<string, PackItemInfo> runeItemInfos = PackageDataManager.Instance.GetCertainKindOfItems("FuwenItem");
        for (int i = 0; i < runeItemInfos.Count; i++)
        {
            if (!runeBagDic.ContainsKey(runeItemInfos.mList[i]))
                runeBagDic.Add(runeItemInfos.mList[i], runeItemInfos[runeItemInfos.mList[i]]);
        }
    }

    void SortBagItems()
    {
        //获取所有符文
        GetAllFuwenItems();
        List<PackItemInfo> list = new List<PackItemInfo>();

        var item = mSuitNameGrid.GetSelectedGridItem();
        SuitInfo selectedSuitInfo = null;
        if (item != null)
        {
            selectedSuitInfo = item.oData as SuitInfo;
        }
        #region 根据选择的套装来显示
        foreach (var info in runeBagDic)
        {
            PackItemInfo runeInfo = info.Value;
            RuneConfigInfo runeConfigInfo = WingConfigManager.GetRuneConfigByID(runeInfo.itemId, runeInfo.quality);

            // Items without a rune config are left out of the bag.
            if (runeConfigInfo == null)
                continue;

            // Builds the suit name with the same quality markup used for non-gold labels, so an
            // exact match is possible.
            string name = LabelTool.Quality(TextManager.GetNameString(WingTool.GetSuitNameString(runeConfigInfo.suitType)), runeConfigInfo.iColorLevel);
            // An item is kept if the label is "all", or if the label equals or is contained in the
            // name. Gold suits set the label to the plain name, which the Contains test still
            // finds inside the marked-up name.
            if (name != mSiftSuitLabel.text && mSiftSuitLabel.text != TextManager.GetUIString("UIwingfuwen002") &&
                !name.Contains(mSiftSuitLabel.text))
                continue;
            list.Add(runeInfo);
        }
        #endregion



        List<PackItemInfo> sortRuneList = new List<PackItemInfo>();
        // With enterType 1 and a selected position, runes whose config pos equals curSelectPos
        // form a first group. Each group is sorted by SortRuneBag.
        if (enterType == 1 && curSelectPos != -1)
        {
            List<PackItemInfo> sortShowList = new List<PackItemInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                RuneConfigInfo runeConfigInfo = WingConfigManager.GetRuneConfigByID(list[i].itemId, list[i].quality);
                if (runeConfigInfo != null && runeConfigInfo.pos == curSelectPos)
                {
                    sortShowList.Add(list[i]);
                    continue;
                }

                sortRuneList.Add(list[i]);
            }

            sortShowList.Sort(WingConfigManager.SortRuneBag);
            sortRuneList.Sort(WingConfigManager.SortRuneBag);

            // Places the matching group in front of the rest.
            sortRuneList.InsertRange(0, sortShowList);
        }
        else
        {
            sortRuneList.AddRange(list);
            sortRuneList.Sort(WingConfigManager.SortRuneBag);
        }

        objList.Clear();
        for (int i = 0; i < sortRuneList.Count; i++)
        {
            objList.Add(sortRuneList[i]);
        }

        int j = 0;
        // Example: with pageCount 5 and maxPerLine 4, there are 20 slots, so 13 runes get 7 empty
        // placeholders. With 25 runes, none are added.
        int count = pageCount * bagGrid.maxPerLine;
        if (sortRuneList.Count < count)
        {
            j = count - sortRuneList.Count;
        }
        for (int i = 0; i < j; i++)
        {
            objList.Add(new PackItemInfo());
        }

    }

    //刷新背包
    void RefreshRuneBag()
    {
        SortBagItems();

        bagGrid.ClearCustomGrid();
        bagGrid.UpdateCustomDataListAll(objList);
    }

    void UpdatePetGrid(UIGridItem item)
    {
        if (item == null || item.mScripts == null) return;
        PackItemInfo pi = item.oData as PackItemInfo;
        // Placeholders reach here too and are drawn through the same call.
        PropPack prop = PropManager.GetRunePropPack(pi.modifyPackage);
        ItemObjectShow.SingleItemShow(pi, item.transform, 0, prop, false, 0f, 0f);
    }

    void ClickBagItem(int selectedItem, bool active, bool select)
    {
        // Reacts only to selection events on active items.
        if (!active || !select) return;
        // While the suit list is open, a bag click just closes it and opens no tips.
        if (mSuitNameView.activeSelf)
        {
            mSuitNameView.SetActive(false);
            return;
        }

        var item = bagGrid.GetSelectedGridItem();
        if (item != null && item.oData != null)
        {
            PackItemInfo info = item.oData as PackItemInfo;
            // An empty itemId marks a padding placeholder, so nothing opens.
            if (string.IsNullOrEmpty(info.itemId))
                return;

            GUIManager.ShowView<RuneTipsPanel>();

            // The item is passed as the single argument that OnCallRuneTipsPanel requires.
            GUIManager.CallViewFunc<RuneTipsPanel>(OnCallRuneTipsPanel, info);
        }
    }

    void OnCallRuneTipsPanel(IView view, params object[] args)
    {
        // Ignores calls that do not carry exactly one argument.
        if (args == null || args.Length != 1)
            return;
       
        PackItemInfo packItem = (PackItemInfo)args[0];
        RuneTipsPanel runeTipsPanel = view as  RuneTipsPanel;
        if (runeTipsPanel != null)
            runeTipsPanel.InitTipsPanel(packItem, 2);
    }

    void UpdateSuitNameGrid(UIGridItem item)
    {
        if (item == null || item.mScripts == null) return;
        SuitInfo info = item.oData as SuitInfo;
        // The first bound script of a suit row is its name label.
        UILabel Name = item.mScripts[0] as UILabel;
        if (info != null)
        {
            // Gold suits show their plain name with gold colouring. Other suits get quality markup
            // from LabelTool.Quality.
            if (WingTool.IsGoldRune(info.Quality))
            {
                Name.text = info.Name;
                WingTool.SetGoldRuneColor(Name, true);
            }
            else
            {
                WingTool.SetGoldRuneColor(Name, false);
                Name.text = LabelTool.Quality(info.Name, info.Quality);
            }
        }
    }

    void ClickSuitNameGridItem(int selectedItem, bool active, bool select)
    {
        if (!active || !select) return;

        var item = mSuitNameGrid.GetSelectedGridItem();
        if (item != null && item.oData != null)
        {
            SuitInfo info = item.oData as SuitInfo;
            if (WingTool.IsGoldRune(info.Quality))
            {
                // This label text becomes the filter key that SortBagItems compares against.
                mSiftSuitLabel.text = info.Name;
                WingTool.SetGoldRuneColor(mSiftSuitLabel, true);
            }
            else
            {
                WingTool.SetGoldRuneColor(mSiftSuitLabel, false);
                mSiftSuitLabel.text = LabelTool.Quality(info.Name, info.Quality);
            }

            // Closes the list, then rebuilds the bag with the new filter.
            mSuitNameView.gameObject.SetActive(false);

            RefreshRuneBag();
        }
    }


    void AddSuitNameData()
    {
        mSuitNameGrid.ClearCustomGrid();
        // The suit list is reloaded from config each time it opens.
        mSuitNameGrid.AddCustomDataList(WingConfigManager.GetSuitInfoList());
    }

}

/// <summary>
/// Data for one suit row. Name is displayed and Quality picks its colour. SuitType is not read in
/// this class.
/// </summary>
public class SuitInfo
{
    public string Name = string.Empty;
    public int Quality = 0;
    public int SuitType = 0;
}

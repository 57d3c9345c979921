/*
 * Pop-up that lists equipment from the bag view with ID 18 and lets the player pick up to six
 * pieces to hand to the EquipmenetMain view. OnShow registers this object for view callbacks and
 * fetches the bag view. After that, add and remove notifications rebuild the list: each slot's
 * properties are read, non-wing equipment is kept, the entries are sorted by quality and level
 * limit, and the grid is refilled. Choices live in a dictionary keyed by unique ID, so they
 * outlast every rebuild and are reapplied as each entry's selected flag.
 */
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

public class ChooseEquipmentPanel : IView, IDataView
{
    /// <summary>
    /// Server view ID of the bag this panel reads. Every view callback ignores other IDs, and the
    /// bag data is fetched under the same ID.
    /// </summary>
    const int mViewID = 18;
    /// <summary>
    /// Set in OnShow. RefreshEquipData does nothing while this is null, so no list is built until
    /// the panel has been shown.
    /// </summary>
    private ZenvaLor.Interface.IGameView mEquipView;
    private UIButton m_btnClose;
    private UIButton m_btnSure;
    private UIGrid mEquipGrid;
    /// <summary>
    /// Holds PackItemInfo objects typed as object so the list can go straight to the grid. It is
    /// rebuilt from scratch on each refresh.
    /// </summary>
    public List<object> mEquipList = new List<object>();//背包数据
    //已经选择的数据
    private Dictionary<string, PackItemInfo> m_IsChooseEquipData = new Dictionary<string, PackItemInfo>();

    public ChooseEquipmentPanel()
        : base("ChooseEquipmentPanel")
    {
        isPop = true;
        isShowBlackBg = true;
    }

    public override void OnStart()
    {
        m_btnClose = GetChild<UIButton>("CloseButton");
        m_btnSure = GetChild<UIButton>("SureBtn");
        mEquipGrid = GetChild<UIGrid>("EquipView/Grid");
        mEquipGrid.enabled = true;
        // Rows are drawn by OnEquipUpdateDataRow and taps are routed to OnSelectGridItem.
        mEquipGrid.BindCustomCallBack(OnEquipUpdateDataRow);
        mEquipGrid.SelectItem = OnSelectGridItem;
        mEquipGrid.StartCustom();
    }

    void SetEquipVauleInfo()
    {

    }

    private int IsShowEquipRank(object x, object y)
    {
        PackItemInfo xInfo = (PackItemInfo)x;
        PackItemInfo yInfo = (PackItemInfo)y;

        if (xInfo != null && yInfo != null)
        {
            if (xInfo.quality > yInfo.quality)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        return -1;
    }
    /// <summary>
    /// Comparison used to sort the list in ascending order: lower quality comes first, and within
    /// equal quality the lower level limit comes first. Example: qualities 3 and 2 return 1, so the
    /// quality-2 item comes first. Two quality-4 items with limits 30 and 40 return -1, so the
    /// level-30 item stays ahead.
    /// </summary>
    private int IsShowLevelRank(object x, object y)
    {
        PackItemInfo xInfo = (PackItemInfo)x;
        PackItemInfo yInfo = (PackItemInfo)y;
        EquipItemInfo xEquipInfo = ItemManager.GetEquipItemInfo(xInfo.itemId);
        EquipItemInfo yEquipInfo = ItemManager.GetEquipItemInfo(yInfo.itemId);

        if (xInfo.quality > yInfo.quality)
        {
            return 1;
        }
        else if (xInfo.quality < yInfo.quality)
        {
            return -1;
        }
        else
        {
            if (xEquipInfo.iLimitLevel > yEquipInfo.iLimitLevel)
            {
                return 1;
            }
            else if (xEquipInfo.iLimitLevel < yEquipInfo.iLimitLevel)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
    /// <summary>
    /// Re-sorts the entries and replaces the grid's contents with them. It is called only at the
    /// end of RefreshEquipData.
    /// </summary>
    private void RefEquipData()
    {
        mEquipList.Sort(IsShowLevelRank);
        mEquipGrid.ClearCustomGrid();
        mEquipGrid.AddCustomDataList(mEquipList);
    }

    /// <summary>
    /// Seeds the selection with pieces chosen elsewhere, replacing any earlier choice, then
    /// rebuilds the list so those rows appear selected. Unique IDs in the input must not repeat,
    /// because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void AddEquip(List<PackItemInfo> equipData)
    {
        m_IsChooseEquipData.Clear();
        if (equipData.Count > 0)
        {
            foreach (PackItemInfo pack in equipData)
            {
                m_IsChooseEquipData.Add(pack.uniqueId, pack);
            }
        }
        //重置列表显示
        RefreshEquipData();
    }
    public void on_create_view(int view_id, int capacity)
    {

    }

    public void on_delete_view(int view_id)
    {
        // Deleting the bag view closes the panel.
        this.Hiding();
    }

    public void on_view_property(int view_id, int count)
    {
        if (view_id == mViewID)
        {

        }
    }

    public void on_view_add(int view_id, int obj_index)
    {
        // Any item added to or removed from the bag triggers a full rebuild rather than a
        // single-row update.
        if (view_id == mViewID)
        {
            RefreshEquipData();
        }
    }

    public void on_view_remove(int view_id, int obj_index)
    {
        if (view_id == mViewID)
        {
            RefreshEquipData();
        }
    }

    public void on_view_object_property(int view_id, int obj_index, int count)
    {

    }

    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
        if (view_id == mViewID)
        {

        }
    }

    /// <summary>
    /// 刷新列表数据
    /// </summary>
    private void RefreshEquipData()
    {
        if (mEquipView == null)
        {
            return;
        }
        // Clearing happens only once a bag view is known, so an early return before OnShow leaves
        // the earlier contents in place. Slots that yield no view object are skipped.
        mEquipList.Clear();
        PackageItemData packageData = PackageDataManager.Instance.GetPackageItemData(mViewID);
        if (packageData == null)
            return;
        int max = packageData.mCapactity;
        for (int i = 0; i < max; i++)
        {
            // View objects are looked up by a 1-based index, from 1 to the bag's capacity.
            IGameViewObj GameViewObj = mEquipView.GetViewObjByIdent(i + 1);
            if (GameViewObj != null)
            {
                string things = string.Empty;
                GameViewObj.QueryPropString("Script", ref things);
                // Only objects whose Script property is Equipment become entries; other item kinds
                // are ignored.
                if (things == "Equipment")
                {
                    PackItemInfo Info = new PackItemInfo();
                    GameViewObj.QueryPropString("Config", ref Info.itemId);
                    Info.itemType = things;
                    GameViewObj.QueryPropString("Config", ref Info.itemId);
                    GameViewObj.QueryPropInt("ColorLevel", ref Info.quality);
                    GameViewObj.QueryPropString("UniqueID", ref Info.uniqueId);
                    GameViewObj.QueryPropInt("AddPackage", ref Info.addPackage);
                    GameViewObj.QueryPropString("ModifyAddPackage", ref Info.modifyPackage);
                    GameViewObj.QueryPropInt("BattleAbility", ref Info.battleAbility);

                    // Records the 1-based slot and the view ID with the entry so it can be traced
                    // back to its place in the bag.
                    Info.index = i + 1;
                    Info.viewid = mViewID;

                    //装备部位
                    EquipItemInfo equipItem = ItemManager.GetEquipItemInfo(Info.itemId);
                    if (equipItem != null)
                    {
                        Info.iconPath = ItemManager.GetEquipPhotoPath(equipItem);
                    }

                    // Restores the selected mark by unique ID, because each rebuild creates new
                    // PackItemInfo objects and the old flags are lost.
                    if (m_IsChooseEquipData.Count > 0 && m_IsChooseEquipData.ContainsKey(Info.uniqueId))
                    {
                        Info.isSelected = true;
                    }

                    // A second config lookup decides inclusion. Items with no equipment config, or
                    // of type Wing, are left out of the list even if the selection dictionary
                    // holds them.
                    EquipItemInfo InfoEquipInfo = ItemManager.GetEquipItemInfo(Info.itemId);
                    //只能是公共装备 不能是翅膀
                    if (InfoEquipInfo != null && InfoEquipInfo.strEquipType != "Wing")
                    {
                        mEquipList.Add(Info);
                    }
                }
            }
        }
        //刷新界面数据
        RefEquipData();
    }

    /// <summary>
    /// Toggles one tapped row. A new pick is added to the selection and its two check marks are
    /// shown; an existing pick is removed and its marks are hidden. Calls with active or select
    /// false are ignored. A seventh distinct pick is refused with an OK-only prompt and leaves the
    /// selection unchanged.
    /// </summary>
    public void OnSelectGridItem(int iSelectIndex, bool active, bool select)
    {
        if (!active || !select)
        {
            return;
        }
        PackItemInfo Info = mEquipGrid.GetSelected() as PackItemInfo;
        // The row transform may be null. In that case only the dictionary and the flag change, and
        // the marks follow the flag when the row is next drawn.
        Transform transItem = mEquipGrid.GetCustomTransItem(iSelectIndex);
        if (!m_IsChooseEquipData.ContainsKey(Info.uniqueId))
        {
            if (m_IsChooseEquipData.Count >= 6)
            {
                PromptType PromptInfo = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                PromptInfo.layer = 5;
                PromptInfo.title = TextManager.GetUIString("UI50022");
                PromptInfo.content = TextManager.GetString("equip_smelt_011");
                PromptInfo.style = PromptType.Style.OK;
                // The prompt's OK button only closes the prompt.
                PromptInfo.callback_ok = OnPromptTypeOk;
                GUIManager.ShowView<SystemPrompt>(PromptInfo);
                return;
            }

            m_IsChooseEquipData.Add(Info.uniqueId, Info);
            Info.isSelected = true;
            if (transItem != null)
            {
                transItem.transform.Find("Content/Choice/checkBox_top").gameObject.SetActive(true);
                transItem.transform.Find("Content/Choice/checkBox_tag").gameObject.SetActive(true);
            }
        }
        else
        {
            m_IsChooseEquipData.Remove(Info.uniqueId);
            Info.isSelected = false;
            if (transItem != null)
            {
                transItem.transform.Find("Content/Choice/checkBox_top").gameObject.SetActive(false);
                transItem.transform.Find("Content/Choice/checkBox_tag").gameObject.SetActive(false);
            }
        }
    }

    private void OnPromptTypeOk(PromptType data = null)
    {
        GUIManager.DestroyView<SystemPrompt>();
    }
    /// <summary>
    /// 列表中物品更新数据
    /// </summary>
    /// <param name="item"></param>
    public void OnEquipUpdateDataRow(UIGridItem item)
    {

        // Draws one grid row from its PackItemInfo. mScripts holds the row's widgets by fixed
        // index: 0 name, 1 icon, 2 quality frame, 3 classes, 4 level, 5 battle power, 6 base
        // property, 7 to 14 four name/value pairs, 15 and 17 check marks, 18 comparison arrow, 19
        // level lock. Rows whose item has no equipment config are left untouched.
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        PackItemInfo IteInfo = item.oData as PackItemInfo;
        EquipItemInfo Info = ItemManager.GetEquipItemInfo(IteInfo.itemId);
        if (Info != null)
        {
            #region 设置装备的属性
            //姓名
            UILabel itemName = item.mScripts[0] as UILabel;
            string sQuality = TextManager.GetNameString(IteInfo.itemId);
            itemName.text = LabelTool.Quality(sQuality, IteInfo.quality);

            UISprite sameNameIcon = item.mScripts[18] as UISprite;
            UISprite sameLabelIcon = item.mScripts[19] as UISprite;

            // Both icons are hidden first. If either widget is missing, the rest of the row is
            // left as it was.
            if (sameLabelIcon != null)
            {
                sameLabelIcon.gameObject.SetActive(false);
            }
            else
            {
                return;
            }

            if (sameNameIcon != null)
            {
                sameNameIcon.gameObject.SetActive(false);
            }
            else
            {
                return;
            }

            // Looks up what the role has equipped in the same slot type and compares battle power.
            // Higher shows the arrow with one sprite, lower shows it with the other, and equal or
            // an empty slot hides it.
            int equipPos = UtilsProp.GetEquipPosition(Info.strEquipType);
            PackItemInfo Equipinfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(equipPos);

            if (Equipinfo == null)
            {
                sameNameIcon.gameObject.SetActive(false);
            }
            else
            {
                if (IteInfo.battleAbility > Equipinfo.battleAbility)
                {
                    sameNameIcon.gameObject.SetActive(true);
                    sameNameIcon.spriteName = "lvjiantou";
                }
                else if (IteInfo.battleAbility < Equipinfo.battleAbility)
                {
                    sameNameIcon.gameObject.SetActive(true);
                    sameNameIcon.spriteName = "hongjiantou";
                }
                else
                {
                    sameNameIcon.gameObject.SetActive(false);
                }
            }
            //判断装备是否可穿戴
            sameLabelIcon.gameObject.SetActive((ObjectManager.mRole.mLevel < Info.iLimitLevel ? true : false));
            //路径
            string Path = string.Empty;
            Path = ItemManager.GetEquipPhotoPath(Info);
            UITexture itemIcon = item.mScripts[1] as UITexture;
            UtilTools.SetMainTexture(itemIcon, Path);
            //颜色
            UISprite iconSprite = item.mScripts[2] as UISprite;
            // The frame sprite name is built from "quality" and the quality number.
            iconSprite.spriteName = UtilTools.StringBuilder("quality", (IteInfo.quality));
            // 职业
            UILabel lbl_job = item.mScripts[3] as UILabel;
            //主角职业信息
            int iCareer = 1;//默认是战士
            if (ObjectManager.mRole != null)
            {
                ModelInfo modeltemp = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
                if (modeltemp != null)
                {
                    iCareer = modeltemp.iJob;
                }
            }
            if (UtilsProp.CheckSuitEquip(iCareer, Info.iClasslimit) == false)
            {
                lbl_job.color = Color.red;
            }
            string sTempJob = string.Empty;
            // Each decimal digit of the class limit names one class. For example, 13 yields the
            // texts for Job1 and Job3, joined by a space.
            string temptemp = Info.iClasslimit.ToString();

            for (int i = 0; i < temptemp.Length; ++i)
            {
                int index = temptemp[i] - '0';
                if (i != 0)
                {
                    sTempJob += " ";
                }
                sTempJob += TextManager.GetString(UtilTools.StringBuilder("Job", index));
            }

            lbl_job.text = sTempJob;
            //等级显示
            UILabel levelLabel = item.mScripts[4] as UILabel;
            levelLabel.text = Info.iLimitLevel.ToString();
            //通过对比改变等级颜色
            IGameSceneObj CurrentPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (CurrentPlayer != null)
            {
                int Level = 0;
                CurrentPlayer.QueryPropInt("Level", ref Level);
                if (Level < Info.iLimitLevel)
                {
                    levelLabel.color = Color.red;
                }
            }


            //战斗力
            UINumLabel zhanDouLi = item.mScripts[5] as UINumLabel;
            zhanDouLi.WriteConstomNumText(IteInfo.battleAbility.ToString(), "zdl");

            //基础属性
            UILabel baseSpecialty = item.mScripts[6] as UILabel;
            // Only the first base property is shown.
            List<object> proplist = UtilsProp.GetEquipBaseProperty(IteInfo.itemId, IteInfo.quality);

            //装备的基础属性
            if (proplist != null && proplist.Count > 0)
            {
                BasePackInfo basepack = proplist[0] as BasePackInfo;
                baseSpecialty.text = TextManager.GetUIString(basepack.ValueName) + basepack.ValueNum;
            }

            //是否选中状态
            UISprite choiceTop = item.mScripts[15] as UISprite;

            UISprite choiceTag = item.mScripts[17] as UISprite;

            // The check marks follow the isSelected flag set by RefreshEquipData or
            // OnSelectGridItem.
            if (IteInfo.isSelected)
            {
                choiceTop.gameObject.SetActive(true);
                choiceTag.gameObject.SetActive(true);
            }
            else
            {
                choiceTop.gameObject.SetActive(false);
                choiceTag.gameObject.SetActive(false);
            }

            UILabel[] extraName = new UILabel[4];
            UILabel[] extraSku = new UILabel[4];

            extraName[0] = item.mScripts[7] as UILabel;
            extraSku[0] = item.mScripts[8] as UILabel;
            extraName[1] = item.mScripts[9] as UILabel;
            extraSku[1] = item.mScripts[10] as UILabel;
            extraName[2] = item.mScripts[11] as UILabel;
            extraSku[2] = item.mScripts[12] as UILabel;
            extraName[3] = item.mScripts[13] as UILabel;
            extraSku[3] = item.mScripts[14] as UILabel;
            // All four name/value pairs are blanked first, so a reused row that now holds an item
            // with fewer extra properties shows no leftover text.
            for (int i = 0; i < 4; i++)
            {
                extraName[i].text = string.Empty;
                extraSku[i].text = string.Empty;
            }
            int Index = 0;
            //附加属性
            List<object> extralist = UtilsProp.GetEquipExtraProp(IteInfo);

            // Extra properties fill the pairs in order, each coloured by the item's quality.
            foreach (BasePackInfo item_b in extralist)
            {
                extraName[Index].text = LabelTool.Quality(TextManager.GetUIString(item_b.ValueName), IteInfo.quality);
                extraSku[Index].text = LabelTool.Quality(TextManager.GetUIString(item_b.ValueNum), IteInfo.quality);
                Index++;
            }
            #endregion
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        // Registers for view 18 callbacks and caches the bag view. OnHide undoes the registration,
        // so a hidden panel receives no refreshes.
        ViewSystem.RegistViewCallback(mViewID, this);

        mEquipView = Instance.Get<Game>().mGameClient.GetView(mViewID);

    }

    public override void OnHide()
    {
        base.OnHide();
        ViewSystem.UnRegistViewCallback(mViewID, this);

    }

    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        if (sender == m_btnClose.gameObject)
        {
            this.Hiding();
        }
        else if (sender == m_btnSure.gameObject)
        {
            // Hands the selection dictionary to the running EquipmenetMain view, then clears it.
            // The next opening starts empty unless AddEquip seeds it.
            EquipmenetMain equitmain = GUIManager.GetViewRuning<EquipmenetMain>("EquipmenetMain");
            equitmain.SetEquipInfo(m_IsChooseEquipData);
            m_IsChooseEquipData.Clear();
            this.Hiding();
        }
    }

    public override void OnDestroy()
    {
        // Drops widget references and empties both collections before the base teardown.
        mEquipView = null;
        m_btnClose = null;
        m_btnSure = null;
        mEquipGrid = null;
        if (mEquipList != null)
            mEquipList.Clear();
        if (m_IsChooseEquipData != null)
            m_IsChooseEquipData.Clear();
        base.OnDestroy();
    }
}

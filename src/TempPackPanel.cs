/*
 * Popup that lists the contents of game view 13 in a custom grid and lets the player claim them.
 * OnShow registers for view 13 callbacks, reads the view's capacity and feeds every slot through
 * on_view_add, so mItems holds one PackItemInfo per 1-based object ident, at position ident minus
 * 1. Later add, remove and property callbacks edit those entries in place and push them to the
 * grid, whose callback UpdateItemsView draws each cell. Removal blanks an entry rather than
 * deleting it, which keeps positions aligned, and the panel hides itself when the view empties.
 */
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

public class TempPackPanel : IView, IDataView
{
    /// <summary>
    /// Must match the view id TempPackContainer listens on.
    /// </summary>
    private const int TempPackID = 13;

    private UISprite mbtnClose;
    private UIButton mbtnReceieve;

    private UILabel mlblCurrentAmount;
    private UILabel mlblAllAmount;

    private UIGrid mGrid;

    private IGameView mPackView;

    private int currentAmount;
    private int allAmount;

    /// <summary>
    /// Entries are PackItemInfo; position i holds the object with ident i+1.
    /// </summary>
    private List<object> mItems = new List<object>();

    /// <summary>
    /// Indexed by an inscription's equipType to pick its property sprite name.
    /// </summary>
    private string[] _equipNames = InscriptionDataManager.GetEquipNamesByJob();

    public TempPackPanel()
        : base("TempPackPanel")
    {
        isPop = true;
        bEarlyZ = true;
        Vector3 size = Vector3.zero;
        size.x = 485;
        size.y = 450;
        maskSize = size;
    }

    public override void OnStart()
    {
        mbtnClose = GetChild<UISprite>("UIFrame/CloseButton");
        mbtnReceieve = GetChild<UIButton>("UIFrame/ReceieveButton");
        mlblCurrentAmount = GetChild<UILabel>("UIFrame/Amount/CAmount");
        mlblAllAmount = GetChild<UILabel>("UIFrame/Amount/AAmount");

        mGrid = GetChild<UIGrid>("ItemsDisplay/Grid");
        // The grid draws each cell from its bound data through UpdateItemsView and reports clicks
        // to ClickItem, which reads mItems by cell index.
        mGrid.BindCustomCallBack(UpdateItemsView);
        mGrid.SelectItem = ClickItem;
        mGrid.StartCustom();
    }

    public override void OnShow()
    {
        base.OnShow();
        // The labels first show the values left from the previous showing (0 on first show) and
        // are overwritten below once the view is found.
        SetAmount(mlblCurrentAmount, currentAmount);
        SetAmount(mlblAllAmount, allAmount);

        // The callback stays registered even when the view is missing and nothing is listed;
        // OnHide removes it.
        ViewSystem.RegistViewCallback(TempPackID, this);

        mPackView = Instance.Get<Game>().mGameClient.GetView(TempPackID);
        if (mPackView == null)
        {
            return;
        }
        allAmount = mPackView.GetCapacity();
        SetAmount(mlblAllAmount, allAmount);
        // Capacity, not object count, drives the loop, so every slot gets an entry and empty slots
        // get a blank PackItemInfo. This works because on_view_add appends only when ident minus 1
        // reaches the list length. Example: capacity 3 on an empty list appends idents 1, 2 and 3
        // at positions 0, 1 and 2.
        for (int index = 0; index < allAmount; index++)
        {
            on_view_add(TempPackID, index + 1);
        }
        if (mGrid != null)
        {
            mGrid.UpdateCustomView();
        }
    }

    public override void OnHide()
    {
        ViewSystem.UnRegistViewCallback(TempPackID, this);
        mPackView = null;
        // Clearing the list makes the next OnShow append fresh entries rather than treat every
        // slot as a property change.
        mItems.Clear();

        base.OnHide();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mbtnClose.gameObject)
        {
            GUIManager.DestroyView<TempPackPanel>();
        }
        else if (sender == mbtnReceieve.gameObject)
        {
            // Receive only sends a custom message to the server; no local state changes here.
            GameCommand.SendCustom( CustomHeader.CLIENT_CUSTOMMSG_OUTLINE_INFO,5);
        }
    }

    public void on_create_view(int view_id, int capacity)
    {

    }

    public void on_delete_view(int view_id)
    {

    }

    public void on_view_property(int view_id, int count)
    {

    }

    public void on_view_object_property(int view_id, int obj_index, int count)
    {

    }

    public void on_view_add(int view_id, int obj_index)
    {
        if (view_id != TempPackID)
        {
            return;
        }

        PackItemInfo item = new PackItemInfo();

        int traIndex = obj_index;
        if (traIndex < 1)
        {
            return;
        }

        // Appends when the ident is one past the end of the list; otherwise it refreshes the
        // existing entry. Example: with 3 entries, ident 4 gives 3 >= 3 and appends at position 3,
        // while ident 2 gives 1 < 3 and refetches position 1. An append with no object at that
        // ident still adds a blank entry, so later positions stay aligned.
        if (traIndex - 1 >= mItems.Count)
        {
            IGameViewObj obj = mPackView.GetViewObjByIdent(obj_index);
            if (obj != null)
            {
                FetchData(item, obj);
            }
            mItems.Add(item);
            mGrid.AddCustomData(item);
        }
        else
        {
            on_view_object_property_change(TempPackID, obj_index, "Change");
        }
        // The current-amount label shows the view's object count, not the number of list entries.
        currentAmount = mPackView.GetViewObjCount();
        SetAmount(mlblCurrentAmount, currentAmount);
    }

    public void on_view_remove(int view_id, int obj_index)
    {
        if (view_id != TempPackID)
        {
            return;
        }

        int traIndex = obj_index;
        if (traIndex < 1)
        {
            return;
        }
        // The entry is blanked in place, and the same object is re-sent to the grid so its cell
        // redraws as empty.
        ClearPackItem(traIndex - 1);
        currentAmount = mPackView.GetViewObjCount();
        SetAmount(mlblCurrentAmount, currentAmount);
        mGrid.UpdateCustomData((PackItemInfo)mItems[traIndex - 1]);
        // Hiding closes the panel once the view holds no objects.
        if (currentAmount <= 0)
        {
            Hiding();
        }
    }

    /// <summary>
    /// Refetches server properties into the existing entry. The name argument is not read, and an
    /// absent object leaves the entry unchanged.
    /// </summary>
    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {
        if (view_id != TempPackID)
        {
            return;
        }

        int traIndex = obj_index;
        if (traIndex < 1)
        {
            return;
        }

        IGameViewObj obj = mPackView.GetViewObjByIdent(obj_index);
        if (obj == null)
        {
            return;
        }
        FetchData((PackItemInfo)mItems[traIndex - 1], obj);
        mGrid.UpdateCustomData((PackItemInfo)mItems[traIndex - 1]);
    }

    private void SetAmount(UILabel lbl, int amount)
    {
        lbl.text = amount.ToString();
    }

    /// <summary>
    /// Grid callback that draws one cell from its PackItemInfo. Inscriptions use their own
    /// overlays: strength level, effect, rare glow, marker, frame and property icon. All other
    /// types hide those overlays and defer to ItemObjectShow.
    /// </summary>
    private void UpdateItemsView(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        UITexture icon = GetChild<UITexture>("Icon/Icon", item.gameObject);
        UISprite quality = GetChild<UISprite>("Icon/Quality", item.gameObject);
        UILabel number = GetChild<UILabel>("Icon/Number", item.gameObject);
        UILabel strengthLv = GetChild<UILabel>("Icon/strengthLv", item.gameObject);
        Transform effect = GetChild("Icon/effect", item.gameObject).transform;
        Transform diejai = GetChild("Icon/Effect", item.gameObject).transform;
        UISprite script = GetChild<UISprite>("Icon/script", item.gameObject);
        UISprite kuang = GetChild<UISprite>("Icon/quan", item.gameObject);
        UISprite prop = GetChild<UISprite>("Icon/prop", item.gameObject);//铭文属性图标

        PackItemInfo packItem = item.oData as PackItemInfo;

        if (packItem == null)
        {
            return;
        }
        //铭文的特殊处理
        if (packItem.itemType.Equals("Inscription"))
        {
            InscriptionBagInfo insBadInfo = packItem.additional as InscriptionBagInfo;
             if (insBadInfo == null)
            {
                return;
            }
           
            quality.gameObject.SetActive(false);
            if (strengthLv != null)
            {
                // The strength label appears as +N only for levels above 0; for example, level 3
                // shows +3.
                if (insBadInfo.strengthLevel > 0)
                {
                    strengthLv.gameObject.SetActive(true);
                    strengthLv.text = UtilTools.StringBuilder("+", insBadInfo.strengthLevel.ToString());
                }
                else
                {
                    strengthLv.gameObject.SetActive(false);
                }
            }

            if (effect != null)
            {
                InscriptionDataVo data = InscriptionDataManager.GetInscriptionConfigByID(packItem.itemId);
                if (data != null)
                {
                    // Effect objects left under this cell are destroyed before the configured
                    // effect is instantiated. The loop starts at 1, so the name at position 0 is
                    // not removed.
                    for (int i = 1; i < InscriptionDataManager.effectNames.Length; i++)
                    {
                        Transform insChild = effect.FindChild(InscriptionDataManager.effectNames[i]);
                        if (insChild != null)
                        {
                            DelegateProxy.DestroyObjectImmediate(insChild.gameObject);
                        }
                    }
                    UtilTools.InstantiateUIPanelEffect(effect, kuang, data.Effect, Vector3.one * 120f, Vector3.one, null,
                        LayerMask.NameToLayer("UI"), 1, 1, true);
                }
            }


            if (diejai != null)
            {
                // RareMarker 1 shows the glow and 0 hides it. A pack without config counts as 0,
                // and any other marker leaves the glow as it was.
                int index = -1;
                Add_grow_packDataVo vo = InscriptionDataManager.GetInscriptionpack(insBadInfo.mainPropPack);
                if (vo != null)
                {
                    index = vo.RareMarker;
                }
                else
                {
                    index = 0;
                }
                if (index == 1)//金光闪闪
                {
                    diejai.gameObject.SetActive(true);
                }
                else if (index == 0)
                {
                    diejai.gameObject.SetActive(false);
                }
            }
            if (script != null)
            {
                script.gameObject.SetActive(true);
                // The marker sprite is shown only when curInsState is 0.
                if (insBadInfo.curInsState == 0)
                {
                    script.spriteName = "xin";
                }
                else
                {
                    script.gameObject.SetActive(false);
                }
                script.MakePixelPerfect();
            }
            //设置背景框的显
            if (kuang != null)
            {
                kuang.gameObject.SetActive(true);
            }
            if (prop != null)
            {
                prop.gameObject.SetActive(true);
                prop.spriteName = _equipNames[insBadInfo.equipType];
            }

        }
        else
        {
            // All inscription-only overlays are hidden and quality is shown before ItemObjectShow
            // fills the Icon node.
            quality.gameObject.SetActive(true);
            strengthLv.gameObject.SetActive(false);
            diejai.gameObject.SetActive(false);
            script.gameObject.SetActive(false);
            kuang.gameObject.SetActive(false);
            prop.gameObject.SetActive(false);

            Transform iconTraform = item.transform.FindChild("Icon");
            if (iconTraform == null)
            {
                return;
            }
            ItemObjectShow.SingleItemShow(packItem, iconTraform, 0, null, false, 0f, 0f);
        }

    }

    /// <summary>
    /// Acts only on a click that is both active and selected. Blanked entries (empty itemId) are
    /// ignored, inscriptions open a tip, and other items go to AwardPanel.
    /// </summary>
    private void ClickItem(int index, bool active, bool select)
    {
        if (active && select)
        {
            if (string.IsNullOrEmpty(((PackItemInfo) mItems[index]).itemId))
            {
                return;
            }
            if (((PackItemInfo)mItems[index]).itemType.Equals("Inscription"))
            {
                Instance.Get<ShowTip>().ShowItemTip((PackItemInfo)mItems[index]);
            }
            else
            {

                AwardPanel.ClickItem((PackItemInfo) mItems[index]);
            }
        }
    }

    /// <summary>
    /// Copies common properties into the item, then branches on Script type. Equipment and Fuwen
    /// also read package data and battle ability, and Inscription fills an InscriptionBagInfo in
    /// additional. Every type resolves iconPath from its own config source, leaving it unchanged
    /// when the config is missing. The ValidBeginTime property is stored in endTime.
    /// </summary>
    private void FetchData(PackItemInfo item, IGameViewObj vObj)
    {
        vObj.QueryPropString("UniqueID", ref item.uniqueId);
        vObj.QueryPropString("Config", ref item.itemId);
        vObj.QueryPropString("Script", ref item.itemType);
        vObj.QueryPropInt("Amount", ref item.stackNumber);
        vObj.QueryPropInt("ColorLevel", ref item.quality);
        vObj.QueryPropInt("ValidBeginTime", ref item.endTime);

        if (item.itemType == "Equipment")
        {
            //装备
            EquipItemInfo config = ItemManager.GetEquipItemInfo(item.itemId);
            if (config != null)
            {
                item.iconPath = ItemManager.GetEquipPhotoPath(config);
            }
            vObj.QueryPropInt("AddPackage", ref item.addPackage);
            vObj.QueryPropString("ModifyAddPackage", ref item.modifyPackage);
            vObj.QueryPropInt("BattleAbility", ref item.battleAbility);
        }
        else if (item.itemType == "Fuwen")
        {
            //符文
            RuneConfigInfo config = WingConfigManager.GetRuneConfigByID(item.itemId, item.quality);
            if (config != null)
            {
                item.iconPath = ResourceDefine.IconItemPath + config.strPhoto;
            }
            RuneBagInfo info = new RuneBagInfo();
            vObj.QueryPropInt("BasePackage", ref info.addPackage);
            item.addPackage = info.addPackage;
            vObj.QueryPropInt("RandomPackage", ref info.modifyPackage);
            // Fuwen keeps the RandomPackage integer in the string field modifyPackage as its
            // decimal text, and the whole RuneBagInfo in additional.
            item.modifyPackage = info.modifyPackage.ToString();
            vObj.QueryPropInt("BattleAbility", ref item.battleAbility);
            item.additional = info;
        }
        else if (item.itemType == "Inscription")
        {
            //铭文
            InscriptionDataVo config = InscriptionDataManager.GetInscriptionConfigByID(item.itemId);
            if (config != null)
            {
                item.iconPath = ResourceDefine.IconItemPath + config.Photo;
            }

            InscriptionBagInfo info = new InscriptionBagInfo();

            vObj.QueryPropInt("EquipType", ref info.equipType);
            vObj.QueryPropInt("StrengthLevel", ref info.strengthLevel);
            vObj.QueryPropInt("CurStrExp", ref info.curStrExp);
            vObj.QueryPropInt("CurInsState", ref info.curInsState);
            vObj.QueryPropInt("SuitType", ref info.suitType);
            vObj.QueryPropInt("MainPropPack", ref info.mainPropPack);

            item.additional = info;

        }
        else
        {
            ItemInfo config = UtilsProp.GetItemInfo(item.itemId, 0);
            if (config != null)
            {
                item.iconPath = UtilsProp.GetItemIconPath(config);
            }
        }
    }

    /// <summary>
    /// Blanks the entry at a 0-based position: strings become empty and these numbers become -1.
    /// The slot keeps its position, while ClickItem sees an empty itemId and skips it.
    /// </summary>
    private void ClearPackItem(int index)
    {
        ((PackItemInfo)mItems[index]).uniqueId = string.Empty;
        ((PackItemInfo)mItems[index]).itemId = string.Empty;
        ((PackItemInfo)mItems[index]).itemType = string.Empty;
        ((PackItemInfo)mItems[index]).itemTag = -1;
        ((PackItemInfo)mItems[index]).iconPath = string.Empty;
        ((PackItemInfo)mItems[index]).addPackage = -1;
        ((PackItemInfo)mItems[index]).modifyPackage = string.Empty;
        ((PackItemInfo)mItems[index]).stackNumber = -1;
        ((PackItemInfo)mItems[index]).quality = -1;
        ((PackItemInfo)mItems[index]).endTime = -1;
    }

    /// <summary>
    /// Drops widget and view references and empties the list before the base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        mbtnClose = null;
        mbtnReceieve = null;
        mlblCurrentAmount = null;
        mlblAllAmount = null;
        mGrid = null;
        mPackView = null;
        if (mItems != null)
            mItems.Clear();

        base.OnDestroy();
    }
}

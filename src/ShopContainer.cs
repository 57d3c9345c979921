/*
 * Runs the guild shop panel: it lists exchangeable items, lets the player choose a quantity, and
 * sends purchases that are paid for with guild contribution. OnStart caches child widgets and
 * binds the grid callbacks. OnShow either requests shop data or redraws the cached list. OnUpdate
 * receives the shop list, guild info and a refresh flag, fills in missing item details, then
 * rebuilds or refreshes the grid. Clicking a row's exchange button selects that unit and opens the
 * quantity view; the add, reduce and max buttons then move buyCount within limitNum and the
 * contribution, and OK sends the request.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopContainer : GuildContainer
{
    #region 界面变量

    /// <summary>
    /// 商品滚动条
    /// </summary>
    UIGrid shopGrid;
    /// <summary>
    /// 公会贡献值
    /// </summary>
    UILabel contribLbl;
    /// <summary>
    /// 更新时间
    /// </summary>
    UILabel updateTimeLbl;

    /// <summary>
    /// 购买界面
    /// </summary>
    GameObject exChangeView;
    /// <summary>
    /// 物品
    /// </summary>
    GameObject ex_item;
    /// <summary>
    /// 数量
    /// </summary>
    UILabel ex_buyNumLbl;
    /// <summary>
    /// 贡献值
    /// </summary>
    UILabel ex_contribLbl;
    /// <summary>
    /// 消耗
    /// </summary>
    UILabel ex_costNumLbl;
    /// <summary>
    /// 加按钮
    /// </summary>
    UIButton ex_addBtn;
    /// <summary>
    /// 减按钮
    /// </summary>
    UIButton ex_reducteBtn;
    /// <summary>
    /// 最大加按钮
    /// </summary>
    UIButton ex_maxBtn;
    /// <summary>
    /// 确认按钮
    /// </summary>
    UIButton ex_okBtn;
    /// <summary>
    /// 取消按钮
    /// </summary>
    UIButton ex_cancleBtn;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    UIButton ex_closedBtn;
    #endregion

    /// <summary>
    /// 商店数据
    /// </summary>
    List<object> shopDatas;
    /// <summary>
    /// 公会信息
    /// </summary>
    GuildData.GuildInfo guildInfo;
    /// <summary>
    /// 当前选择兑换物品
    /// </summary>
    GuildData.GuildShopUnit currentSelectedUnit;
    /// <summary>
    /// 购买数量
    /// </summary>
    int buyCount;

    /// <summary>
    /// 前一次公会等级
    /// </summary>
    int perviousGuildLv;

    public override void OnStart()
    {
        // Paths are relative to this container and must match the hierarchy names exactly, or the
        // field stays unset and later null checks skip that widget.
        shopGrid = GetChild<UIGrid>("ScrollView/Grid");
        contribLbl = GetChild<UILabel>("num");
        updateTimeLbl = GetChild<UILabel>("time");

        exChangeView = GetChild("ExChangeView");
        ex_item = GetChild("ExChangeView/Slot");
        ex_buyNumLbl = GetChild<UILabel>("ExChangeView/BuyCostNum");
        ex_contribLbl = GetChild<UILabel>("ExChangeView/contribnum");
        ex_costNumLbl = GetChild<UILabel>("ExChangeView/costNum");
        ex_addBtn = GetChild<UIButton>("ExChangeView/addBtn");
        ex_reducteBtn = GetChild<UIButton>("ExChangeView/ReducteBtn");
        ex_maxBtn = GetChild<UIButton>("ExChangeView/maxBtn");
        ex_okBtn = GetChild<UIButton>("ExChangeView/okBtn");
        ex_cancleBtn = GetChild<UIButton>("ExChangeView/cancleBtn");
        ex_closedBtn = GetChild<UIButton>("ExChangeView/ex_closedBtn");

        perviousGuildLv = -1;

        // Runs after shopGrid is assigned because BindGrid does nothing while the grid is null.
        BindGrid();
    }

    public override void OnShow()
    {
        base.OnShow();

        // Hides the quantity view on every show so a purchase left open earlier does not reappear.
        exChangeView.SetActive(false);

        // A new query is sent when there is no cached list or guild info, or when the guild level
        // differs from perviousGuildLv; otherwise the cached rows are drawn again without a
        // request.
        if (shopDatas == null || shopDatas.Count <= 0 || guildInfo == null || perviousGuildLv != guildInfo.level)
        {
            GuildDataManager.QueryGuildShop();
        }
        else
        {
            ShowShopInfo();
        }
    }

    public override void OnUpdate(params object[] args)
    {
        // Expects args[0] as a List of GuildShopUnit objects, args[1] as GuildInfo and args[2] as
        // a bool; any other types make the casts throw.
        if (args == null) return;

        shopDatas = (List<object>)args[0];
        guildInfo = (GuildData.GuildInfo)args[1];

        // Fills missing names before any row is drawn, so rows show the item-table name and
        // quality.
        SetShopUnitDataSecond();

        // True refreshes the existing rows in place, while false restarts the grid and adds the
        // list again.
        bool isUpdate = (bool)args[2];
        if (isUpdate)
        {
            UpdateShopInfo();
        }
        else
        {
            ShowShopInfo();
        }
    }

    /// <summary>
    /// 再买一个但贡献值不足
    /// </summary>
    public void OnCallSystemText(IView view, params object[] args)
    {
        // If the view is not a SystemText, no prompt is shown; the prompt object is taken from the
        // pool and queued at the top.
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType content = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            content.top = true;
            content.content = TextManager.GetString("ui_form_guild_23");
            content.style = PromptType.Style.NONE;
            systemText.AddText(content);
        }
    }

    /// <summary>
    /// 购买贡献值不足
    /// </summary>
    public void OnCallSystemText1(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType content = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            content.top = true;
            content.content = TextManager.GetString("ui_form_guild_21");
            content.style = PromptType.Style.NONE;
            systemText.AddText(content);
        }
    }

    public override void OnClick(GameObject go)
    {
        // Each branch matches the clicked object against a cached button, and every branch does
        // nothing until a unit has been selected.
        if (go == ex_maxBtn.gameObject)
        {
            if (currentSelectedUnit == null) return;

            // Integer division gives the affordable count, which is then capped by limitNum; for
            // example, contribution 250 and cost 60 give 4, which limitNum 3 reduces to 3.
            buyCount = guildInfo.contribution / currentSelectedUnit.cost;
            buyCount = buyCount > currentSelectedUnit.limitNum ? currentSelectedUnit.limitNum : buyCount;
            UpdateBuyView();
        }
        else if (go == ex_addBtn.gameObject)
        {
            if (currentSelectedUnit == null) return;

            // At the limit the count is clamped and the limit prompt is shown instead of
            // incrementing.
            if (buyCount >= currentSelectedUnit.limitNum)
            {
                buyCount = currentSelectedUnit.limitNum;
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                return;
            }

            // Checks that one more unit is affordable; for example, buyCount 3, cost 60 and
            // contribution 200 give 240 > 200, so the shortage prompt appears and the count stays
            // 3.
            if ((buyCount + 1) * currentSelectedUnit.cost > guildInfo.contribution)
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
                return;
            }

            ++buyCount;
            UpdateBuyView();
        }
        else if (go == ex_reducteBtn.gameObject)
        {
            if (currentSelectedUnit == null) return;

            // Keeps the count at one or more; a count of 0 set by OpenBuyView also stays 0 here.
            if (buyCount <= 1) return;
            --buyCount;
            UpdateBuyView();
        }
        else if (go == ex_okBtn.gameObject)
        {
            if (currentSelectedUnit == null) return;

            // The view closes before the count check, so OK with a zero count just dismisses it
            // without sending anything.
            exChangeView.SetActive(false);
            if (buyCount <= 0) return;

            // Sends the unit's index, not its itemID, together with the chosen quantity.
            GuildDataManager.BuyGuildShopItem(currentSelectedUnit.index, buyCount);
        }
        else if (go == ex_cancleBtn.gameObject)
        {
            if (currentSelectedUnit == null) return;

            exChangeView.SetActive(false);
        }
        else if (go == ex_closedBtn.gameObject)
        {
            if (currentSelectedUnit == null) return;

            exChangeView.SetActive(false);
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        // Clears the selection and the grid rows, but keeps shopDatas so the next OnShow can
        // redraw without a query.
        currentSelectedUnit = null;

        if (shopGrid != null)
        {
            shopGrid.ClearCustomGrid();
        }
    }

    public override bool OnClosed()
    {
        // The cached list is dropped only when the base class agrees to close, yet this method
        // reports true in every case.
        if (base.OnClosed())
        {
            if (shopGrid != null)
            {
                shopGrid.ClearCustomGrid();
            }
            currentSelectedUnit = null;
            if (shopDatas != null)
            {
                shopDatas.Clear();
                shopDatas = null;
            }
        }
        return true;
    }

    /// <summary>
    /// 更新项
    /// </summary>
    /// <param name="item"></param>
    void OnUpdateDataRow(UIGridItem item)
    {
        // Fills one grid row; the mScripts indices follow the widget order set up on the row
        // prefab.
        if (null == item || null == item.oData || null == item.mScripts) return;

        GuildData.GuildShopUnit data = item.oData as GuildData.GuildShopUnit;
        if (data == null) return;

        //icon
        UIWidget iconLbl = item.mScripts[0] as UIWidget;
        if (iconLbl != null)
        {
            // Builds item info from itemID and quality and draws the item under the icon widget's
            // transform.
            PackItemInfo mInfo = Instance.Get<ShowTip>().GetItemInfo(data.itemID, data.quality);
            ItemObjectShow.SingleItemShow(mInfo, iconLbl.transform);
        }
        //name
        UILabel nameLbl = item.mScripts[1] as UILabel;
        if (nameLbl != null)
        {
            nameLbl.text = LabelTool.Quality(data.name, data.quality);
        }
        //cost
        UILabel costLbl = item.mScripts[2] as UILabel;
        //num
        UILabel numLbl = item.mScripts[3] as UILabel;
        //limitNum
        UILabel limitNumLbl = item.mScripts[4] as UILabel;
        //description
        UILabel descLbl = item.mScripts[6] as UILabel;
        //feng
        UILabel fengLbl = item.mScripts[9] as UILabel;
        //ExchangeBtn
        UIButton exChangeBtn = item.mScripts[8] as UIButton;
        //lock 
        UILabel lockLbl = item.mScripts[7] as UILabel;

        // A unit is usable once the guild level reaches its unlock level; for example, unlock 3 at
        // level 2 hides cost and exchange and shows the lock text built with 3.
        if (data.unlock <= guildInfo.level)
        {
            limitNumLbl.gameObject.SetActive(true);
            descLbl.gameObject.SetActive(true);
            fengLbl.gameObject.SetActive(true);
            costLbl.gameObject.SetActive(true);
            exChangeBtn.gameObject.SetActive(true);
            lockLbl.gameObject.SetActive(false);

            // Concatenating with string.Empty converts the numbers to label text.
            numLbl.text = data.num + string.Empty;
            limitNumLbl.text = data.limitNum + string.Empty;
            costLbl.text = data.cost + string.Empty;
            // When limitNum is zero or negative the exchange button is greyed out but stays
            // visible.
            if (data.limitNum <= 0) exChangeBtn.isEnabled = false;
            else exChangeBtn.isEnabled = true;
        }
        else
        {
            limitNumLbl.gameObject.SetActive(false);
            descLbl.gameObject.SetActive(false);
            fengLbl.gameObject.SetActive(false);
            costLbl.gameObject.SetActive(false);
            exChangeBtn.gameObject.SetActive(false);
            lockLbl.gameObject.SetActive(true);

            lockLbl.text = TextManager.GetString("ui_guild_011", data.unlock);
        }

    }

    /// <summary>
    /// 选择回掉
    /// </summary>
    /// <param name="iSelect"></param>
    /// <param name="active"></param>
    /// <param name="select"></param>
    void OnClickItem(int iSelect, bool active, bool select)
    {
    }

    /// <summary>
    /// 兑换点击回调
    /// </summary>
    /// <param name="oItem"></param>
    /// <param name="OSubItem"></param>
    void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        // Stores the clicked row's unit as the selection before any affordability check, so the
        // buttons act on it.
        if (oItem == null || OSubItem == null) return;

        GuildData.GuildShopUnit data = oItem.oData as GuildData.GuildShopUnit;
        currentSelectedUnit = data;

        if (currentSelectedUnit == null) return;

        // The buy view opens only if at least one unit is affordable; otherwise the shortage
        // prompt is shown.
        if (currentSelectedUnit.cost <= guildInfo.contribution)
        {
            OpenBuyView();
        }
        else
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);
        }
    }

    /// <summary>
    /// 绑定
    /// </summary>
    void BindGrid()
    {
        // Registers the row fill, selection and sub-item click callbacks before starting the grid.
        if (shopGrid != null)
        {
            shopGrid.BindCustomCallBack(OnUpdateDataRow);
            shopGrid.SelectItem = OnClickItem;
            shopGrid.fnonClickSubItem = OnClickSubItem;
            shopGrid.StartCustom();
        }
    }

    /// <summary>
    /// 设置商店数据（排除由于Excel配置变动导致的物品为空）
    /// </summary>
    void SetShopUnitDataSecond()
    {
        // Only units with an empty name are filled from the item table; units whose itemID has no
        // ItemInfo are left as they are.
        if (shopDatas == null) return;

        int count = shopDatas.Count;
        for (int i = 0; i < count; ++i)
        {
            // Direct cast, so any element that is not a GuildShopUnit throws here.
            GuildData.GuildShopUnit unit = (GuildData.GuildShopUnit)shopDatas[i];
            if (string.IsNullOrEmpty(unit.name))
            {
                ItemInfo itemInfo = ItemManager.GetItemInfo(unit.itemID);
                if (itemInfo != null)
                {
                    unit.path = ResourceDefine.IconItemPath + itemInfo.strPhoto;
                    unit.name = TextManager.GetNameString(unit.itemID);
                    unit.quality = itemInfo.iColorLevel;
                }
            }
        }
    }

    void ShowShopInfo()
    {
        // StartCustom restarts the grid and the whole list is added again, then the contribution
        // and update-time labels are set.
        if (shopGrid != null && shopDatas != null)
        {
            shopGrid.StartCustom();
            shopGrid.AddCustomDataList(shopDatas);
        }
        if (contribLbl != null)
        {
            contribLbl.text = guildInfo.contribution + string.Empty;
        }
        if (updateTimeLbl != null)
        {
            // The update-time text is read as-is from the GuildUpdateTime config entry.
            updateTimeLbl.text = GameConfigManager.GetConfigDataById("GuildUpdateTime");
        }
    }

    void UpdateShopInfo()
    {
        if (shopGrid != null && shopDatas != null)
        {
            // Unlike ShowShopInfo, this updates the existing rows in place without restarting the
            // grid.
            shopGrid.UpdateCustomDataListAll(shopDatas);
        }
        if (contribLbl != null)
        {
            contribLbl.text = guildInfo.contribution + string.Empty;
        }
        if (updateTimeLbl != null)
        {
            updateTimeLbl.text = GameConfigManager.GetConfigDataById("GuildUpdateTime");
        }
    }

    void OpenBuyView()
    {
        // Activated first because UpdateBuyView returns early while the view is hidden.
        exChangeView.SetActive(true);

        // Starts at one unit, or zero when limitNum is 0; a single unit costing more than the
        // contribution also sets it to 0, for example cost 60 against contribution 50.
        buyCount = currentSelectedUnit.limitNum == 0 ? 0 : 1;
        buyCount = buyCount * currentSelectedUnit.cost > guildInfo.contribution ? 0 : buyCount;
        if (ex_item != null)
        {
            PackItemInfo mInfo = Instance.Get<ShowTip>().GetItemInfo(currentSelectedUnit.itemID, currentSelectedUnit.quality);
            ItemObjectShow.SingleItemShow(mInfo, ex_item.transform);
        }

        UpdateBuyView();
    }

    void UpdateBuyView()
    {
        // Skips label updates while the view is closed, so the count buttons only refresh it while
        // it is open.
        if (!exChangeView.activeSelf) return;

        if (ex_buyNumLbl != null)
        {
            ex_buyNumLbl.text = buyCount + string.Empty;
        }
        if (ex_contribLbl != null)
        {
            ex_contribLbl.text = guildInfo.contribution + string.Empty;
        }
        if (ex_costNumLbl != null)
        {
            // Shows the total cost; for example, 3 units at cost 60 display 180.
            ex_costNumLbl.text = buyCount * currentSelectedUnit.cost + string.Empty;
        }
    }


    void OnDestroy()
    {
        // Drops the cached widget references so the container no longer holds them after
        // destruction.
        shopGrid = null;
        contribLbl = null;
        updateTimeLbl = null;

        exChangeView = null;
        ex_item = null;
        ex_buyNumLbl = null;
        ex_contribLbl = null;
        ex_costNumLbl = null;
        ex_addBtn = null;
        ex_reducteBtn = null;
        ex_maxBtn = null;
        ex_okBtn = null;
        ex_cancleBtn = null;
        ex_closedBtn = null;
    }
}

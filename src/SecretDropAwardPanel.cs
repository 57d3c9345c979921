/*
 * Shows a pop-up grid of reward items parsed from a string argument. It keeps equipment only when
 * it suits the current role's class, and it lists every non-equipment item. OnStart binds
 * OnGridChange as the grid's per-row callback, so OnShow has to run after OnStart. OnShow builds a
 * list of TipContent entries and hands it to the grid. The grid then calls OnGridChange for each
 * row, which draws the item and attaches a click handler that opens the item tip. The close button
 * hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
public class SecretDropAwardPanel : IView
{
    private UIGrid mUIGrid;

    private GameObject mclosedBtn;

    public SecretDropAwardPanel() : base("SecretDropAwardPanel")
    {
        this.isBgReceiveEvent = true;
        this.isShowBlackBg = true;
        this.isPop = true;
        this.uiFlag = 3;
    }
    public override void OnStart()
    {
        this.mclosedBtn = this.GetChild("Controll/closedBtn");
        this.mUIGrid = this.GetChild<UIGrid>("Controll/ScrollView/UIGrid");

        this.mUIGrid.enabled = true;
        // Every row that AddCustomDataList later adds passes through OnGridChange, which reads the
        // row's oData as a TipContent.
        this.mUIGrid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(OnGridChange));
        this.mUIGrid.StartCustom();
    }

    private void OnGridChange(UIGridItem item)
    {
        if (item == null)
            return;
        TipContent dataGrid = item.oData as TipContent;
        PackItemInfo packInfo = Instance.Get<ShowTip>().GetItemInfo(dataGrid.ItemId, dataGrid.value);
        ItemObjectShow.SingleItemShow(packInfo, item.transform, 0, null);

        // Assigning onClick replaces any earlier handler, so a row that the grid refreshes keeps a
        // single listener.
        UIEventListener.Get(item.gameObject).onClick = OnShowTip;
    }

    private void OnShowTip(GameObject go)
    {
        UIGridItem itemgrid = go.GetComponent<UIGridItem>();
        TipContent data = itemgrid.oData as TipContent;
        Instance.Get<ShowTip>().ShowItemTip(data.ItemId, data.value);
    }

    public override void OnShow(object args)
    {
        base.OnShow(args);
        string GetItemIpsid = args as string;
        // FormatKeyNumber turns the argument into item id to count pairs. The class of the role's
        // model decides which equipment passes the filter below.
        Dictionary<string, int> Item_ = UtilTools.FormatKeyNumber(GetItemIpsid);
        ModelInfo Model_ = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
        // Without model info the grid keeps its previous rows, because this early return skips
        // ClearCustomGrid.
        if (Model_ == null)
        {
            return;
        }
        int Class_ = Model_.iJob;
        TipContent data;
        List<object> list = new List<object>();
        foreach (KeyValuePair<string, int> item in Item_)
        {
            data = new TipContent(item.Key, item.Value);
            if (data != null)
            {
                ItemInfo info = UtilsProp.GetItemInfo(item.Key, 0);
                ItemInfo.Type type = UtilsProp.GetTypeByItemId(item.Key);
                // Equipment is kept only when CheckSuitEquip accepts the role class against the
                // item's class limit; every other item type is always listed.
                if (type == ItemInfo.Type.Equip)
                {
                    EquipItemInfo equip = info as EquipItemInfo;
                    if (UtilsProp.CheckSuitEquip(Class_, equip.iClasslimit))
                    {
                        list.Add(data);
                    }
                }else
                {
                    list.Add(data);
                }
            }
        }
        // Clearing before adding makes each OnShow replace the rows rather than append to them.
        this.mUIGrid.ClearCustomGrid();
        this.mUIGrid.AddCustomDataList(list);
    }

    public override void OnHide()
    {
        base.OnHide();

    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mclosedBtn)
        {
            this.Hiding();
        }
    }

    private void OnClickUIGridHandler()
    {

    }

    public override void OnDestroy()
    {
        this.mUIGrid = null;
        this.mclosedBtn = null;
        base.OnDestroy();
    }
}

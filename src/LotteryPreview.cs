/*
 * Shows a popup grid of lottery preview awards limited to the player's job. OnCreate requests the
 * Figuresign config, OnConfigLoaded parses it into awardDataManager, and OnStart binds the grid's
 * row and select callbacks before starting it. Each OnShow reads the job from the role's model
 * info and refills the grid with the matching entries. Selecting a row opens an item tip, and the
 * close button destroys the view.
 */
using System.Collections.Generic;
using UnityEngine;

public class LotteryPreview : IView {
    private UISprite mbtnClose;

    private UIGrid mDisplayGrid;

    /// <summary>
    /// Job number taken from the role's model info; it keeps its last value, 0 at first, when the
    /// role or model info is missing, and then only entries with classLimit "0" match.
    /// </summary>
    private int mPlayerClass;

    private AwardDataManager awardDataManager = new AwardDataManager();

    public LotteryPreview()
        : base("LotteryPreview") {
        isPop = true;
        isHideMainView = true;
    }

    public override void OnStart() {
        this.mbtnClose = base.GetChild<UISprite>("UIFrame/closeBtn");
        this.mDisplayGrid = base.GetChild<UIGrid>("ItemsDisplay/Panel/Grid");
        this.mDisplayGrid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.UpdateGridItem));
        this.mDisplayGrid.SelectItem = new UIGrid.OnSelectEvent(this.ClickGirdItem);
        this.mDisplayGrid.enabled = true;
        this.mDisplayGrid.StartCustom();
    }

    public override void OnShow() {
        base.OnShow();
        this.GetClass();
        // Cleared first so that showing the view again does not stack new rows on top of earlier
        // ones.
        this.mDisplayGrid.ClearCustomGrid();
        this.mDisplayGrid.AddCustomDataList(this.SelectCurrentClassItems());
    }

    public override void OnDestroy() {
        this.mbtnClose = null;
        this.mDisplayGrid = null;
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param) {
        if (sender == this.mbtnClose.gameObject) {
            GUIManager.DestroyView<LotteryPreview>();
        }
    }

    private void GetClass() {
        if (ObjectManager.mRole != null) {
            ModelInfo modelInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
            if (modelInfo != null) {
                this.mPlayerClass = modelInfo.iJob;
            }
        }
    }

    public override void OnCreate(object arge) {
        base.SetConfig(UtilTools.StringBuilder(new object[]
		{
			ResourceDefine.XMLPath, 
			"Figuresign"
		}));
    }

    public override void OnConfigLoaded(VarStore store) {
        TextAsset textAsset = store[1] as TextAsset;
        store.Collect();
        if (textAsset != null) {
            this.awardDataManager.InitLotteryData(textAsset.bytes);
        }
    }

    private List<object> SelectCurrentClassItems() {
        List<object> list = new List<object>();
        // Keys are built as "1" through Count, so with 3 entries the lookups are "1", "2" and "3",
        // and the grid order follows that numbering.
        for (int i = 0; i < this.awardDataManager.mLotteryData.Count; i++) {
            // An entry is kept when classLimit equals the job as text or is "0": for job 2,
            // entries limited to "2" and "0" pass and "3" does not.
            if (this.awardDataManager.mLotteryData[(i + 1).ToString()].classLimit == this.mPlayerClass.ToString() || this.awardDataManager.mLotteryData[(i + 1).ToString()].classLimit == "0") {
                list.Add(this.awardDataManager.mLotteryData[(i + 1).ToString()]);
            }
        }
        return list;
    }

    private void UpdateGridItem(UIGridItem item) {
        if (item == null || item.mScripts == null || item.oData == null) {
            return;
        }
        LocalAwardPreviewData localAwardPreviewData = item.oData as LocalAwardPreviewData;
        // itemNumber is text parsed with int.Parse, so a non-numeric value throws here.
        AwardPanel.ShowItems(Instance.Get<ShowTip>().GetItemInfo(localAwardPreviewData.itemID, int.Parse(localAwardPreviewData.itemNumber)), item);
    }

    private void ClickGirdItem(int index, bool active, bool select) {
        if (!active || !select) {
            return;
        }
        LocalAwardPreviewData localAwardPreviewData = this.mDisplayGrid.mDataSource[index] as LocalAwardPreviewData;
        Instance.Get<ShowTip>().ShowItemTip(localAwardPreviewData.itemID, int.Parse(localAwardPreviewData.itemNumber));
    }
}

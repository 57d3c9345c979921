/*
 * Shows a pop-up listing every pet relife quality range in a custom UIGrid. OnStart finds the
 * close button and grid and registers UpdateGrid as the per-item callback. OnShow loads the full
 * quality list from PetConfigManager into the grid. UpdateGrid then fills each item's label and
 * five diamond sprites. The close button destroys the view, and OnDestroy clears the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetRelifeAllQualityPanel : IView
{
    GameObject mCloseBtn;
    UIGrid mGrid;

    public PetRelifeAllQualityPanel()
        : base("PetRelifeAllQualityPanel")
    {
        isPop = true;
        isDefault = true;
        isBgReceiveEvent = true;
    }

    public override void OnStart()
    {
        mCloseBtn = GetChild("CloseBtn");
        mGrid = GetChild<UIGrid>("BackFrame/ScrollView/Grid");
        // The callback is bound here, before OnShow adds data, so the grid can call it for each
        // item.
        mGrid.BindCustomCallBack(UpdateGrid);
        mGrid.StartCustom();
    }

    public override void OnShow()
    {
        AddDataToGrid();
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mCloseBtn)
        {
            GUIManager.DestroyView("PetRelifeAllQualityPanel");
        }
    }

    public override void OnHide()
    {

    }

    public override void OnDestroy()
    {
        mCloseBtn = null;
        // mGrid is only set in OnStart, so it can still be null if the view is destroyed before
        // starting.
        if (mGrid != null)
        {
            mGrid.ClearCustomGrid();
            mGrid = null;
        }
    }

    private void UpdateGrid(UIGridItem item)
    {
        if(item == null || item.mScripts == null)
        {
            return;
        }

        PetGrowupRangeInfo data = item.oData as PetGrowupRangeInfo;
        // Each item's mScripts holds the label at index 0 and the five diamond sprites at indices
        // 1 to 5.
        UILabel tmpLabel = item.mScripts[0] as UILabel;
        List<UISprite> tmpDiamondList = new List<UISprite>();

        for(int i = 1; i <= 5; i++)
        {
            UISprite tmpSprite = item.mScripts[i] as UISprite;
            tmpDiamondList.Add(tmpSprite);
        }

        string tmpQualityName = TextManager.GetUIString(UtilTools.StringBuilder("uiReLife_quailty_new_", data.lv));
        string tmpQualityVale = string.Empty;

        // A negative nextQualityId, such as "-1", shows the upper bound cast to int, dropping any
        // fraction. Otherwise max is passed unchanged.
        if(UtilTools.IntParse(data.nextQualityId, 0) < 0)
        {
            //洗练资质预览  0=资质名  1=数值下限  2=数值上限
            tmpQualityVale = TextManager.GetString("uiReLife_quality_preview_value", tmpQualityName, data.min, (int)data.max);
        }
        else
        {
            tmpQualityVale = TextManager.GetString("uiReLife_quality_preview_value", tmpQualityName, data.min, data.max);
        }

        //添加颜色
        tmpLabel.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)data.colorValue, tmpQualityVale);

        // The level picks the diamond sprite, so lv "3" gives "diamond_quality_3" on all five
        // diamonds.
        ShowDiamonds(tmpDiamondList, UtilTools.IntParse(data.lv, 0));
    }

    private void AddDataToGrid()
    {
        mGrid.AddCustomDataList(PetConfigManager.GetPetRelifeAllQuality());
    }


    //显示钻石颜色
    private void ShowDiamonds(List<UISprite> DiamondList,int color)
    {
        for (int i = 0; i < DiamondList.Count; i++)
        {
            DiamondList[i].spriteName = UtilTools.StringBuilder("diamond_quality_", color); 
        }
    }
}

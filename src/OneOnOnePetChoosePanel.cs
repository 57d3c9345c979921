/*
 * Lists the player's pets or legend gods so one can be picked for the one-on-one fight panel. The
 * int passed on show sets the mode, and AddDataToGrid builds the data list for that mode (2 for
 * gods, anything else for pets). The grid draws each cell through UpdatePetGrid, which marks the
 * cell whose id matches OneOnOneFightPanel.mSelectedPetId at that mode index. Clicking a cell's
 * select button passes the item to the open fight panel's SelectPet and then destroys this view.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneOnOnePetChoosePanel : IView
{
    private UIGrid mGrid = null;
    private GameObject mCloseBtn = null;
    private UILabel mlblChoose = null;

    private int nCurPetOrGod = 0;

    public OneOnOnePetChoosePanel()
        : base("OneOnOnePetChoosePanel")
    {
        bBlur = true;
        bEarlyZ = true;
        maskSize = new Vector3(1200, 720, 0);
        isDefault = true;
        isHideMainView = true;
    }

    public override void OnStart()
    {
        mCloseBtn = this.GetChild("Main/CloseButton");
        mGrid = this.GetChild<UIGrid>("Main/FightList/UIGrid");
        mlblChoose = this.GetChild<UILabel>("Main/TitleLabel");
        // UpdatePetGrid draws each cell, and ClickPetGridItem handles clicks on objects inside a
        // cell.
        mGrid.BindCustomCallBack(UpdatePetGrid);
        mGrid.fnonClickSubItem = ClickPetGridItem;
        mGrid.StartCustom();
    }

    public override void OnShow(object arge)
    {
        base.OnShow(arge);
        // The argument must be a boxed int; any other type throws on this unboxing cast.
        nCurPetOrGod = (int)arge;
        AddDataToGrid(nCurPetOrGod);
    }

    public override void OnClick(GameObject sender, object param)
    {

        if (sender == mCloseBtn)
        {
            GUIManager.DestroyView<OneOnOnePetChoosePanel>();
        }
        base.OnClick(sender, param);
    }

    public override void OnDestroy()
    {
        mGrid = null;
        nCurPetOrGod = 0;
        base.OnDestroy();
    }

    public void AddDataToGrid(int index)
    {
        if (mGrid == null)
        {
            return;
        }
        // Old data is cleared first, so a new call replaces the list instead of appending to it.
        mGrid.ClearCustomData();
        nCurPetOrGod = index;

        List<object> ResultData = new List<object>();

        if (nCurPetOrGod == 2)
        {
            mlblChoose.text = TextManager.GetString("UI231138");
            LegendGodDataManager mDataController = Instance.Get<LegendGodDataManager>();
            if (mDataController != null)
            {
                DictionaryEx<string, LegendGodInfo> legendGodInfo = mDataController.mLegendGodViewInfo;
                if (legendGodInfo != null)
                {
                    // Only activated gods are kept, and they are sorted by ascending objIndex.
                    // Pets below are filtered by isActivated and added in dictionary enumeration
                    // order without sorting.
                    List<LegendGodInfo> sortTempData = new List<LegendGodInfo>();
                    foreach (var item in legendGodInfo)
                    {
                        if (item.Value.mIsAct)
                        {
                            sortTempData.Add(item.Value);
                        }
                    }
                    sortTempData.Sort(SortByIndex);

                    if (sortTempData.Count > 0)
                    {
                        for (int i = 0; i < sortTempData.Count; i++)
                        {
                            ResultData.Add(sortTempData[i]);
                        }
                    }
                }
            }
        }
        else
        {
            mlblChoose.text = TextManager.GetString("UI231103");
            Dictionary<string, PetInfoVo> dic_PetInfos = Instance.Get<PetDataManager>().petVoDic;
            // Without a pet dictionary the method returns after clearing, so the grid stays empty.
            if (dic_PetInfos == null) 
                return;
            foreach (KeyValuePair<string, PetInfoVo> pair in dic_PetInfos)
            {
                if (pair.Value.isActivated)
                {
                    ResultData.Add(pair.Value);
                }
            }
        }

        mGrid.AddCustomDataList(ResultData);
    }

    private int SortByIndex(LegendGodInfo leftInfo, LegendGodInfo rightInfo)
    {
        int resultIndex = 0;
        resultIndex = leftInfo.objIndex.CompareTo(rightInfo.objIndex);
        return resultIndex;
    }

    private void UpdatePetGrid(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        if (nCurPetOrGod == 1)
        {
            PetInfoVo tempData = item.oData as PetInfoVo;
            UITexture icon = item.mScripts[0] as UITexture;
            UILabel lblSelect = item.mScripts[2] as UILabel;
            UISprite background = item.mScripts[3] as UISprite;

            ItemInfo petActiteInfo = ItemManager.GetItemInfo(tempData.activeItem);
            // The background sprite name is built from a quality number. For a pet it is the
            // activation item's colour level; for a god it is mQuality plus one, so an mQuality of
            // 2 gives "quality3".
            background.spriteName = "quality" + petActiteInfo.iColorLevel.ToString();
            PetStarUp petStarUpInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(tempData.petID, tempData.starLevel);
            if (icon != null)
            {
                UtilTools.SetMainTexture(icon, ResourceDefine.IconPeteadPath + petStarUpInfo.headPic);
            }
            // The selection array is indexed by the mode, so slot 1 is compared with the pet uid
            // and, below, the mode slot with the god uid.
            if (OneOnOneFightPanel.mSelectedPetId[nCurPetOrGod].Equals(tempData.uniqueID))
            {
                lblSelect.text = TextManager.GetUIString("UI310076");
            }
            else
            {
                lblSelect.text = TextManager.GetUIString("UI231122");
            }
        }
        else
        {
            LegendGodInfo tempData = item.oData as LegendGodInfo;
            UITexture icon = item.mScripts[0] as UITexture;
            UILabel lblSelect = item.mScripts[2] as UILabel;
            UISprite background = item.mScripts[3] as UISprite;

            background.spriteName = "quality" + (tempData.mQuality + 1).ToString();

            if (icon != null)
            {
                UtilTools.SetMainTexture(icon, ResourceDefine.godSkillIconPath + tempData.mNpcId);
            }
            if (OneOnOneFightPanel.mSelectedPetId[nCurPetOrGod].Equals(tempData.mGodUid))
            {
                lblSelect.text = TextManager.GetUIString("UI310076");
            }
            else
            {
                lblSelect.text = TextManager.GetUIString("UI231122");
            }
        }
    }

    private void ClickPetGridItem(UIGridItem item, GameObject subItem)
    {
        UILabel lblSelect = item.mScripts[2] as UILabel;

        if (item == null || subItem == null || lblSelect == null)
        {
            return;
        }
        // A click counts as a pick only when it lands on the select label's parent object and the
        // fight panel is open. Other sub-item clicks do nothing.
        if (subItem == lblSelect.transform.parent.gameObject && GUIManager.HasView<OneOnOneFightPanel>())
        {
            OneOnOneFightPanel frg = GUIManager.GetViewRuning<OneOnOneFightPanel>("OneOnOneFightPanel");
            if (frg != null)
            {
                frg.SelectPet(item.oData);
                GUIManager.DestroyView<OneOnOnePetChoosePanel>();
            }
            return;
        }
    }
}

/*
 * Drives the appearance part of the character panel, with two bag grids of FashionInfo items and
 * two "dic" grids of CharacterappearanceDataVo entries, each pair split into a weapon slot and a
 * cloth slot. Index 0 means weapon and index 1 means cloth in all the shared slot arrays:
 * m_currentPuton, m_currentLock, m_normalFashion, m_dicSelectStr and m_dicSelectAppearanceData.
 * Grid fill callbacks draw each cell from these arrays, and click callbacks update the selection,
 * the left-side icons and the save/restore buttons, then rebuild the preview through
 * AssembleModelDic. LoadAllAppearanceData fills the dic lists and seeds the selection from the
 * role's equipped model properties, and the dic click handlers read that state. ShowClothView
 * refreshes the bag grids, the stats, the left icons, the lock label and the model, in that order.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class CharacterPanel : IView, IDataView, IRecord
{
    public CharacterTagType GetCurrentMainTag()
    {
        return mCurrentMainTag;
    }
    
    /// <summary>
    /// 背包数据初始化
    /// </summary>
    /// <param name="item"></param>
    private void OnClothDataChange(UIGridItem item)
    {
        // The grid can call this for an empty cell, so the method returns before any widget is
        // touched and the cell keeps its previous visuals.
        if (item == null || item.mScripts == null || item.oData == null)
            return;

        // Only FashionInfo data is drawn here; any other payload returns early.
        FashionInfo info = item.oData as FashionInfo;
        if (info == null)
            return;

        bool selectItem = false;
        if (info.type.Equals(EQUIPTYPE_WEAPON))
        {
            GameObject lockParent = null;
            // The weapon lock marker is moved onto the grid cell named Item0 at x offset 70
            // whenever a weapon lock id is set, whatever item this cell holds. It is hidden when
            // there is no lock or that cell can't be found.
            lockParent = this.GetChild("SubUI/Cloth/bag/right/weapon/Sprite/listView/Grid/Item0");
            if ( m_currentLock[0] != string.Empty && lockParent != null)
            {
                lockWeapon.transform.parent = lockParent.transform;
                lockWeapon.transform.localPosition = new Vector3(70, 0, 0);
                lockWeapon.SetActive(true);
            }
            else
            {
                lockWeapon.SetActive(false);
            }

            // A cell counts as selected when its ID equals the weapon currently put on (slot 0).
            if (!string.IsNullOrEmpty(m_currentPuton[0]) && m_currentPuton[0] == info.ID)
            {
                selectItem = true;
            }
        }
        else if (info.type.Equals(EQUIPTYPE_CLOTH))
        {
            GameObject lockParent = null;
            // Same lock-marker handling as the weapon branch, using the cloth grid's Item0 and the
            // cloth lock in slot 1.
            lockParent = this.GetChild("SubUI/Cloth/bag/right/cloth/Sprite/listView/Grid/Item0");
            if (m_currentLock[1] != string.Empty && lockParent != null)
            {
                lockCloth.transform.parent = lockParent.transform;
                lockCloth.transform.localPosition = new Vector3(70, 0, 0); 
                lockCloth.SetActive(true);
            }
            else
            {
                lockCloth.SetActive(false);
            }

            // The cloth cell counts as selected when its ID equals m_currentPuton[1].
            if (!string.IsNullOrEmpty(m_currentPuton[1]) && m_currentPuton[1] == info.ID)
            {
                selectItem = true;
            }
        }

        // The cell prefab must keep this script order: 0 border sprite, 1 icon texture, 2 name
        // label, 3 sprite used as the selection highlight.
        UISprite boarder = item.mScripts[0] as UISprite;
        UITexture photo = item.mScripts[1] as UITexture;
        UILabel name = item.mScripts[2] as UILabel;
        UISprite quality = item.mScripts[3] as UISprite;
        if (selectItem)
        {
            quality.gameObject.SetActive(true);
        }
        else
        {
            quality.gameObject.SetActive(false); 
        }
        // The border sprite name is "quality" followed by the color text, so color "3" gives
        // "quality3".
        boarder.spriteName = UtilTools.StringBuilder("quality", info.color); 
        UtilTools.SetMainTexture(photo, UtilTools.StringBuilder(ResourceDefine.IconEquipPath, info.picpath)); 
        // Color 0, or text that fails to parse (IntParse falls back to 0), shows the plain
        // localized name.
        if (UtilTools.IntParse(info.color, 0) == 0)
        {
            name.text = TextManager.GetString(info.ID);
        }
        else
        {
            // Colors above 4 return here, so the name label keeps whatever text the reused cell
            // had before. Colors 1 to 4 index into colorLv.
            if(UtilTools.IntParse(info.color, 0) > 4)
                return;
            // For color "2" the text becomes colorLv[2] + name + "[-]", where the trailing "[-]"
            // closes the color tag.
            name.text = UtilTools.StringBuilder(colorLv[UtilTools.IntParse(info.color, 0)], TextManager.GetString(info.ID), "[-]");
        }
    }

    /// <summary>
    /// 右侧已装备数据
    /// </summary>
    /// <param name="item"></param>
    void OnClothDataChangeDic(UIGridItem item)
    { 
        // Draws one entry of the right-side dic grid, covering its class badge, owned tint,
        // selection highlight and the equipped marker.
        if (item == null || item.mScripts == null || item.oData == null)
            return;

        CharacterappearanceDataVo info = item.oData as CharacterappearanceDataVo; 
        // Script order for dic cells: 0 border, 1 icon, 2 name, 3 highlight, 4 level sprite, 5
        // level icon, 6 equipped marker.
        UISprite boarder = item.mScripts[0] as UISprite;
        UITexture photo = item.mScripts[1] as UITexture;
        UILabel name = item.mScripts[2] as UILabel;
        UISprite choose = item.mScripts[3] as UISprite;
        UISprite level = item.mScripts[4] as UISprite;
        UISprite level_icon = item.mScripts[5] as UISprite;
        UISprite equipState = item.mScripts[6] as UISprite;

        Transform script = item.transform.FindChild("script");

        // Only UNIQUE-class entries show the "script" child and the level sprite. The level sprite
        // is named after RedStageLevel, so level 3 uses sprite "3".
        if (info.EquipClass == (int)eEquipClass.UNIQUE)
        {
            script.gameObject.SetActive(true);
            level.spriteName = info.RedStageLevel.ToString();
            level.gameObject.SetActive(true);
            level_icon.gameObject.SetActive(true);
        }
        else
        {
            script.gameObject.SetActive(false);
            level.gameObject.SetActive(false);
            level_icon.gameObject.SetActive(false);
        }

        boarder.spriteName = UtilTools.StringBuilder("quality", info.ColorLevel);
        UtilTools.SetMainTexture(photo, UtilTools.StringBuilder(ResourceDefine.IconEquipPath, info.Photo));

        // The owned check must come after the border is set above, because unowned entries
        // overwrite it with "quality0" and tint both border and icon grey.
        if (info.IsHave)
        {
            boarder.color = Color.white;
            photo.color = Color.white;
        }
        else
        {
            boarder.spriteName = "quality0";
            boarder.color = Color.grey;
            photo.color = Color.grey;
        }

        name.text = TextManager.GetString(info.ID);
        // 是否选中
        if (info.EquipType == EQUIPTYPE_WEAPON)
        {
            // The highlight follows the stored weapon selection by ID rather than by the grid's
            // own selection state.
            if (m_dicSelectAppearanceData[0] != null && info.ID == m_dicSelectAppearanceData[0].ID)
            {
                choose.gameObject.SetActive(true);
            }
            else
            {
                choose.gameObject.SetActive(false);
            }

            // 是否正在装备中
            string strCurEquipedModel = string.Empty;
            // The equipped marker shows when the role's live weapon model property equals this
            // entry's model for the role's sex.
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_WEAPON, ref strCurEquipedModel);
            string strModel = GetModelBySex(info, ObjectManager.mRole.sex);
            if (strModel == strCurEquipedModel)
            {
                equipState.gameObject.SetActive(true);
            }
            else
            {
                equipState.gameObject.SetActive(false);
            }
        }
        else if (info.EquipType == EQUIPTYPE_CLOTH)
        {
            // The cloth branch mirrors the weapon branch using slot 1 and the cloth model
            // property.
            if (m_dicSelectAppearanceData[1] != null && info.ID == m_dicSelectAppearanceData[1].ID)
            {
                choose.gameObject.SetActive(true);
            }
            else
            {
                choose.gameObject.SetActive(false);
            }

            // 是否正在装备中
            string strCurEquipedModel = string.Empty;
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_CLOTH, ref strCurEquipedModel);
            string strModel = GetModelBySex(info, ObjectManager.mRole.sex);
            if (strModel == strCurEquipedModel)
            {
                equipState.gameObject.SetActive(true);
            }
            else
            {
                equipState.gameObject.SetActive(false);
            }
        }  
    }

    /// <summary>
    /// 单击物品栏物品
    /// </summary>
    /// <param name="item"></param>
    /// <param name="subItem"></param>
    private void OnClickSubItemW(UIGridItem item, GameObject subItem)
    {
        // Count < index + 1 means the index is past the end of the weapon list, so stale clicks
        // are ignored.
        if(m_bagWeaponList.Count < item.GetIndex()+1)
            return;

        FashionInfo info = m_bagWeaponList[item.GetIndex()] as FashionInfo;
        if (info == null)
            return;

        // ClickClothBox gets a mode code: 2 for the item currently put on, 1 for the locked item.
        // The checks below choose 3, 1 or 0 for any other item.
        if(info.ID.Equals(m_currentPuton[0]))
        {
            ClickClothBox(info, 2, null);
            return;
        }
        if (info.ID.Equals(m_currentLock[0]))
        {
            ClickClothBox(info, 1, null);
            return;
        }

        // The comparison item is the locked weapon first, then the put-on weapon. With neither
        // found, the mode is 1 when nothing is put on and 0 otherwise.
        FashionInfo tempInfo = ItemManager.GetFashionDataByID(m_currentLock[0]);
        if (tempInfo == null)
        {
            tempInfo = ItemManager.GetFashionDataByID(m_currentPuton[0]);
        }
        if (tempInfo != null)
        {
            ClickClothBox(info, 3, tempInfo);
        }
        else
        {
            if (m_currentPuton[0] == string.Empty)
                ClickClothBox(info, 1, null);
            else
                ClickClothBox(info, 0, null);
        }
    }

    /// <summary>
    /// Mirrors OnClickSubItemW for the cloth bag grid, using m_bagClothList and slot 1 of the
    /// put-on and lock arrays.
    /// </summary>
    private void OnClickSubItemC(UIGridItem item, GameObject subItem)
    {
        if (m_bagClothList.Count < item.GetIndex() + 1)
            return;

        FashionInfo info = m_bagClothList[item.GetIndex()] as FashionInfo;
        if (info == null)
            return;

        if (info.ID.Equals(m_currentPuton[1]))
        {
            ClickClothBox(info, 2, null);
            return;
        }
        if (info.ID.Equals(m_currentLock[1]))
        {
            ClickClothBox(info, 1, null);
            return;
        }

        FashionInfo tempInfo = ItemManager.GetFashionDataByID(m_currentLock[1]);
        if (tempInfo == null)
        {
            tempInfo = ItemManager.GetFashionDataByID(m_currentPuton[1]);
        }
        if (tempInfo != null)
        {
            ClickClothBox(info, 3, tempInfo);
        }
        else
        {
            if (m_currentPuton[1] == string.Empty)
                ClickClothBox(info, 1, null);
            else
                ClickClothBox(info, 0, null);
        }
    }

    /// <summary>
    /// The highlight is switched on before any check, so it stays on even when the method returns
    /// early below.
    /// </summary>
    private void OnClickSubItemDicW(UIGridItem item, GameObject subItem)
    {
        UISprite choose = item.mScripts[3] as UISprite;
        if (choose != null)
        {
            choose.gameObject.SetActive(true);
        }
        CharacterappearanceDataVo info = item.oData as CharacterappearanceDataVo;
        if (info == null)
            return;

        // The left weapon icon is updated before the index bounds check, so it changes even for an
        // out-of-range click.
        setLeftEquip(m_dicEquipW.transform, CopyAppearanceData(info), false);
        if (m_dicWeaponList.Count < item.GetIndex() + 1)
            return;

        string modelWeapon = string.Empty;
        string modelCloth = string.Empty;
        // Despite its name, modelWeapon takes the cloth selection's model here, and modelCloth
        // later takes the weapon model. The call at the end therefore passes (weapon, cloth), the
        // same order as OnClickSubItemDicC and AssemModelFashion.
        modelWeapon = GetModelBySex(m_dicSelectAppearanceData[1], ObjectManager.mRole.sex);
        // SelectDicWeapon writes m_dicSelectStr[0], which the owned branch below reads. It returns
        // false when the same entry is clicked again, which skips the model rebuild.
        bool useDefaultModel = SelectDicWeapon(info);
        // If either default fashion slot is empty, save is shown enabled. Otherwise it is enabled
        // only when both this entry and the selected cloth are owned.
        if (!IsEquipedWeaponAndCloth())
        {
            UpdateBtnSaveAppearanceStatus(true, true);
        }
        else if (info.IsHave && (m_dicSelectAppearanceData[1] != null && m_dicSelectAppearanceData[1].IsHave))// 有道具
        {
            UpdateBtnSaveAppearanceStatus(true, true);
        }
        else
        {
            UpdateBtnSaveAppearanceStatus(true, false);
        }
        // For an unowned entry a tip is shown, but the preview still uses its model.
        if (!info.IsHave)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString(info.Tips), PromptType.Style.OK);
            modelCloth = GetModelBySex(info, ObjectManager.mRole.sex);
        }
        else
        {
            string curEquipedWeaponModel = string.Empty;
            string curEquipedClothModel = string.Empty;
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_WEAPON, ref curEquipedWeaponModel);
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_CLOTH, ref curEquipedClothModel);
            // When the appearance has already been changed and the live weapon and cloth
            // properties equal this selection, restore replaces save.
            if (CharacterDataManager.IsChangedAppearance() && curEquipedWeaponModel == m_dicSelectStr[0] && curEquipedClothModel == modelWeapon)
            {
                UpdateBtnSaveAppearanceStatus(false, true);
            }
            modelCloth = m_dicSelectStr[0];
        }

        if (useDefaultModel)
        {
            // 创造模型
            AssembleModelDic(modelCloth, modelWeapon);
        }
    }

    private bool IsEquipedWeaponAndCloth()
    {
        // True only when both default fashion models, weapon and cloth, are non-empty strings.
        return !string.IsNullOrEmpty(m_normalFashion[0]) && !string.IsNullOrEmpty(m_normalFashion[1]);
    }

    /// <summary>
    /// Cloth counterpart of OnClickSubItemDicW. Here SelectDicCloth runs before the weapon model is
    /// read, and the arguments keep their literal meaning.
    /// </summary>
    private void OnClickSubItemDicC(UIGridItem item, GameObject subItem)
    {
        UISprite choose = item.mScripts[3] as UISprite;
        if (choose != null)
        {
            choose.gameObject.SetActive(true);
        }
        CharacterappearanceDataVo info = item.oData as CharacterappearanceDataVo;
        if (info == null)
            return;

        // The left cloth icon is refreshed before the bounds check, as in the weapon handler.
        setLeftEquip(m_dicEquipC.transform, CopyAppearanceData(info), false);     
        if (m_dicClothList.Count < item.GetIndex() + 1)
            return;

        string modelWeapon = string.Empty;
        string modelCloth = string.Empty;
        bool useDefaultModel = SelectDicCloth(info);
        // This reads the weapon model of the current weapon selection; an empty selection yields
        // an empty string.
        modelWeapon = GetModelBySex(m_dicSelectAppearanceData[0], ObjectManager.mRole.sex);
        if (!IsEquipedWeaponAndCloth())
        {
            UpdateBtnSaveAppearanceStatus(true, true);
        }
        else if (info.IsHave && (m_dicSelectAppearanceData[0] != null && m_dicSelectAppearanceData[0].IsHave))// 有道具
        {
            UpdateBtnSaveAppearanceStatus(true, true);
        }
        else
        {
            UpdateBtnSaveAppearanceStatus(true, false);
        }
        if (!info.IsHave)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString(info.Tips), PromptType.Style.OK);
            modelCloth = GetModelBySex(info, ObjectManager.mRole.sex);
        }
        else
        {            
            // This stores the same model SelectDicCloth already wrote, so slot 1 holds this owned
            // entry's model before the comparison below.
            m_dicSelectStr[1] = GetModelBySex(info, ObjectManager.mRole.sex);

            string curEquipedWeaponModel = string.Empty;
            string curEquipedClothModel = string.Empty;
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_WEAPON, ref curEquipedWeaponModel);
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_CLOTH, ref curEquipedClothModel);
            // Restore is shown instead of save when the changed appearance already matches the
            // selected weapon and this cloth.
            if (CharacterDataManager.IsChangedAppearance() && curEquipedWeaponModel == modelWeapon && curEquipedClothModel == m_dicSelectStr[1])
            {
                UpdateBtnSaveAppearanceStatus(false, true);
            }
            modelCloth = m_dicSelectStr[1];
        }

        if (useDefaultModel)
        {
             // 创造模型
            AssembleModelDic(modelWeapon, modelCloth);
        }
    }

    /// <summary>
    /// With an entry, stores its model for the role's sex and returns true only if the stored entry
    /// changes. With null, seeds both slot values from the role's live weapon property and always
    /// returns true.
    /// </summary>
    private bool  SelectDicWeapon(CharacterappearanceDataVo dataVo)
    {
        if (dataVo != null)
        {
            m_dicSelectStr[0] = GetModelBySex(dataVo, ObjectManager.mRole.sex);
            // This is a reference comparison, so the same object clicked twice returns false even
            // though m_dicSelectStr[0] was rewritten.
            if (m_dicSelectAppearanceData[0] != dataVo)
            {
                m_dicSelectAppearanceData[0] = dataVo;
                return true;
            }
            return false;
        }
        else
        {
            string curEquipedWeaponModel = string.Empty;
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_WEAPON, ref curEquipedWeaponModel);
            m_dicSelectStr[0] = curEquipedWeaponModel;
            // The lookup may return null when no listed entry matches the equipped model, which
            // leaves the weapon selection empty.
            m_dicSelectAppearanceData[0] = GetAppearanceDataByModelId(curEquipedWeaponModel, EQUIPTYPE_WEAPON);
            return true;
        }
    }

    /// <summary>
    /// Cloth twin of SelectDicWeapon, writing slot 1 of m_dicSelectStr and
    /// m_dicSelectAppearanceData.
    /// </summary>
    private bool SelectDicCloth(CharacterappearanceDataVo dataVo)
    {
        if (dataVo != null)
        {
            m_dicSelectStr[1] = GetModelBySex(dataVo, ObjectManager.mRole.sex);
            if (m_dicSelectAppearanceData[1] != dataVo)
            {
                m_dicSelectAppearanceData[1] = dataVo;
                return true;
            }
            return false;
        }
        else
        {
            string curEquipedClothModel = string.Empty;
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_CLOTH, ref curEquipedClothModel);
            m_dicSelectStr[1] = curEquipedClothModel;
            m_dicSelectAppearanceData[1] = GetAppearanceDataByModelId(curEquipedClothModel, EQUIPTYPE_CLOTH);
            return true;
        }
    }

    /// <summary>
    /// Sex 1 picks OriMaleModel and any other value picks OriFemaleModel. A null entry gives an
    /// empty string, which callers compare against the live model properties.
    /// </summary>
    private string GetModelBySex(CharacterappearanceDataVo fashionData, int nSex)
    {
        if (fashionData == null)
        {
            return string.Empty;
        }
        if (nSex == 1)
        {
            return fashionData.OriMaleModel;
        }
        else
        {
            return fashionData.OriFemaleModel;
        }
    }

    /// <summary>
    /// 右侧已装备某个SubItem回调 武器相关区
    /// </summary>
    /// <param name="iSelect"></param>
    /// <param name="active"></param>
    /// <param name="select"></param>
    private void OnSelectSubItemDicW(int iSelect, bool active, bool select)
    {
        // Only a select event on an active item is handled; deselect events are ignored.
        if (!active || !select)
            return;
        // Turns off the highlight of every data item that currently has a cell, then replays the
        // click for the grid's selected item, which switches its own highlight back on.
        for (int i = 0; i < m_dicWeaponGrid.mDataSource.Count; i++)
        {
            if (m_dicWeaponGrid.mDataSource[i] != null && m_dicWeaponGrid.mDataToTrans.ContainsKey(m_dicWeaponGrid.mDataSource[i]))
            {
                UISprite choose = m_dicWeaponGrid.mDataToTrans[m_dicWeaponGrid.mDataSource[i]].GetComponent<UIGridItem>().mScripts[3] as UISprite;
                if (choose.gameObject.activeInHierarchy)
                    choose.gameObject.SetActive(false);
            }
        }
        UIGridItem selectItem = m_dicWeaponGrid.GetSelectedGridItem();
        OnClickSubItemDicW(selectItem, null);
    }

    private void OnSelectItem(int iSelect, bool active, bool select)
    {
        if (!active || !select)
            return;
    }

    /// <summary>
    /// 右侧已装备某个SubItem回调 服饰相关区
    /// </summary>
    /// <param name="iSelect"></param>
    /// <param name="active"></param>
    /// <param name="select"></param>
    private void OnSelectSubItemDicC(int iSelect, bool active, bool select)
    {
        // Same handling as OnSelectSubItemDicW, for the cloth dic grid.
        if (!active || !select)
            return;
        for (int i = 0; i < m_dicClothGrid.mDataSource.Count; i ++)
        {
            if (m_dicClothGrid.mDataSource[i] != null && m_dicClothGrid.mDataToTrans.ContainsKey(m_dicClothGrid.mDataSource[i]))
            {
                UISprite choose = m_dicClothGrid.mDataToTrans[m_dicClothGrid.mDataSource[i]].GetComponent<UIGridItem>().mScripts[3] as UISprite;
                if (choose.gameObject.activeInHierarchy)
                    choose.gameObject.SetActive(false);
            }
        }
        UIGridItem selectItem = m_dicClothGrid.GetSelectedGridItem();
        OnClickSubItemDicC(selectItem, null);
    }

    /// <summary>
    /// Exactly one of the two buttons is visible afterwards, and isEnabled applies to whichever one
    /// is shown.
    /// </summary>
    private void UpdateBtnSaveAppearanceStatus(bool bShowBtnSave, bool isEnabled = true)
    {
        if (bShowBtnSave) // 显示保存按钮
        {
            m_BtnSaveAppearance.gameObject.SetActive(true);
            m_BtnSaveAppearance.isEnabled = isEnabled;
            m_BtnRestoreAppearance.gameObject.SetActive(false);
        }
        else // 显示取消按钮
        {
            m_BtnSaveAppearance.gameObject.SetActive(false);
            m_BtnRestoreAppearance.gameObject.SetActive(true);
            m_BtnRestoreAppearance.isEnabled = isEnabled;
        }
    }

    /// <summary>
    /// Needs a "bg" child with a UISprite and a "pic" child with a UITexture. If any is missing,
    /// nothing changes, including the clear branch's reset of the selection models.
    /// </summary>
    private void setLeftEquip(Transform _transform, FashionInfo info, bool clear = false)
    {
        Transform bgTrans = _transform.FindChild("bg");
        if (bgTrans == null)
        {
            return;
        }
        UISprite bgSprite = bgTrans.GetComponent<UISprite>();
        if (bgSprite == null)
        {
            return;
        }

        Transform picTrans = _transform.FindChild("pic");
        if (picTrans == null)
        {
            return;
        }
        UITexture picTexture = picTrans.GetComponent<UITexture>();

        if (picTexture == null)
        {
            return;
        }

        // Clearing also empties both m_dicSelectStr slots. Every call in this file passes false or
        // the default.
        if (clear)
        {
            bgSprite.spriteName = "quality0";
            picTexture.material = null;

            m_dicSelectStr[0] = string.Empty;
            m_dicSelectStr[1] = string.Empty;
            return;
        }

        if (info != null)
        {
            // The border sprite follows the same "quality" + color naming as the bag cells.
            bgSprite.spriteName = UtilTools.StringBuilder("quality", info.color);
            UtilTools.SetMainTexture(picTexture, UtilTools.StringBuilder(ResourceDefine.IconEquipPath, info.picpath));
        }
        else
        {
            // A null info shows the "quality0" border and removes the icon material.
            bgSprite.spriteName = UtilTools.StringBuilder("quality", "0"); 
            picTexture.material = null;
        }
    }

    /// <summary>
    /// 系统飘字
    /// </summary>
    /// <param name="view"></param>
    /// <param name="args"></param>
    void OnCallSystemText(IView view, params object[] args)
    {
        // Expects exactly one argument, used as the message text; any other argument count does
        // nothing.
        if (args == null || args.Length != 1)
            return;

        // The prompt data object comes from the pool rather than being newly created.
        PromptType tempData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        tempData.top = false;
        tempData.content = (string)args[0];
        tempData.style = PromptType.Style.OK;

        SystemText systemText = view as SystemText;
        if (systemText != null)
            systemText.AddText(tempData);
    }

    private void OnClickLocker()
    {
        // When neither slot has an item put on: in state 0 only a tip is shown, and in any other
        // state the server gets message 5 with argument 0.
        if (m_currentPuton[0] == string.Empty && m_currentPuton[1] == string.Empty)
        {
            if (lockerState == 0)
            {
                // The SystemText view is created first so CallViewFunc has a view to deliver the
                // text to.
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UIFashion008"));
            }
            else
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[]{ 5, 0 });
            }
            return;
        }

        // When something is put on, state 0 opens a confirm prompt whose OK callback is
        // ConfirmLock. Any other state sends message 5 with argument 0 directly.
        if (lockerState == 0)
        {
            string content = TextManager.GetString("UIFashion009");
            PromptType datastyle = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            datastyle.layer = 3;
            datastyle.title = TextManager.GetUIString("UI50022");
            datastyle.content = content;
            datastyle.style = PromptType.Style.CANCEL;
            datastyle.callback_ok = ConfirmLock;  
            GUIManager.ShowView<SystemPrompt>(datastyle);
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[]{ 5, 0 });
        }
    }

    void ConfirmLock(PromptType data)
    {
        // Reached only from the prompt's OK callback; it sends message 5 with argument 1.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[]{ 5, 1 });
    }

    private void OnShowAblity(){
        // Each slot prefers the locked ID and falls back to the put-on ID; an empty result means
        // that slot contributes no stats.
        string weaponId = m_currentLock[0] == string.Empty ? m_currentPuton[0] : m_currentLock[0];
        string clothId = m_currentLock[1] == string.Empty ? m_currentPuton[1] : m_currentLock[1];

        //属性没添加的时候
		List<object> weaponAbility = new List<object>();
		List<object> clothAbility = new List<object>();
		List<object> weaponPhantomAbility = new List<object>();
		List<object> clothPhantomAbility = new List<object>();

        if (weaponId == string.Empty)
        {
            weaponAbility.Clear();
        }
        else
        {
            FashionInfo weaponInfo = ItemManager.GetFashionDataByID(weaponId);
            if (weaponInfo == null)
			{
				weaponAbility.Clear();
			}
			else
			{
				// Phantom properties are gathered only when the slot's phantom flag is set;
				// otherwise that list stays empty.
				weaponAbility = ClothTipPanel.GetFashionProp(weaponInfo.property);
                if (m_IsWeaponPhantomValid)
                {
                    weaponPhantomAbility = ClothTipPanel.GetFashionPhantomProp(weaponInfo.PhantomPackage);
                } 
            } 
        }

        if (clothId == string.Empty)
        {
            clothAbility.Clear();
        }
        else
        {
            FashionInfo clothInfo = ItemManager.GetFashionDataByID(clothId);
            if (clothInfo == null)
			{
				clothAbility.Clear();
			}
			else
			{
				clothAbility = ClothTipPanel.GetFashionProp(clothInfo.property);
                if (m_IsClothPhantomValid)
                {
                    clothPhantomAbility = ClothTipPanel.GetFashionPhantomProp(clothInfo.PhantomPackage);
                }
            }
        }

		// addProperty merges the cloth list into the weapon list object and returns it, so
		// weaponAbility and countAbility are the same list afterwards.
		List<object> countAbility = addProperty(weaponAbility, clothAbility);
		List<object> countPhantomAbility = addProperty(weaponPhantomAbility, clothPhantomAbility);   // 幻兽
        
        string phantomValue = "0";
        for (int i = 0; i < countAbility.Count; i++)
        {
            BasePackInfo _countAbility = countAbility[i] as BasePackInfo;
            // The suffix is reset for each property and set only when a phantom entry has the same
            // ValueName. If several match, the last one wins.
            phantomValue = string.Empty;
            if (_countAbility == null)
                continue;
            if (countPhantomAbility != null && countPhantomAbility.Count > 0)  // 有幻兽属性
            {
                for (int j = 0; j < countPhantomAbility.Count; j++)
                {
                    BasePackInfo _countPhantomAbility = countPhantomAbility[j] as BasePackInfo;
                    if (_countPhantomAbility != null && _countPhantomAbility.ValueName == _countAbility.ValueName)
                    {
                        // A phantom value of "5" gives the suffix "(+5)".
                        phantomValue = UtilTools.StringBuilder("(+", _countPhantomAbility.ValueNum, ")");
                    }
                }
            }

            // Only six labels exist. With more than six merged properties, the method returns at
            // the seventh, so the clearing loop and setLabelPos below don't run.
            if (i > 5)
                return;
            // Format: the name in FFC300, then "+value" in green with the phantom suffix appended.
            m_clothAbilty[i].text = UtilTools.StringBuilder("[FFC300]", TextManager.GetString(_countAbility.ValueName), "[-]", "    [00FF00]+[-]", "[00FF00]", _countAbility.ValueNum, phantomValue, "[-]");
        }

        // Labels from the property count up to index 5 are blanked, so none keeps old text.
        for (int i = countAbility.Count; i < 6; i++)    // 其余置空
        {
            m_clothAbilty[i].text = string.Empty;
        }
        //自动向上拼接属性
        setLabelPos(countAbility.Count);
    }

    private void setLabelPos(int num)
    {
        // With exactly 3 or 4 properties, the block moves down 20 units from its default position;
        // any other count uses the default.
        if (num == 3 || num == 4)
        {
            m_clothAblityObj.transform.localPosition = m_ablityDefaultPos + new Vector3(0f,-20f,0f);
        }
        else
        {
            m_clothAblityObj.transform.localPosition = m_ablityDefaultPos;
        }
        return;
    }

    /// <summary>
    /// For each list2 entry, the first list1 entry with the same ValueName absorbs its value. The
    /// result is a percent if either value had '%': "5%" + "3" gives "8%", while "10" + "7" gives
    /// "17". Unparsable text counts as 0. Both input lists and their entries are modified, and
    /// list1 is returned.
    /// </summary>
    private List<object> addProperty(List<object> list1, List<object> list2)
    {
        List<object> removeList = new List<object>();
        removeList.Clear();
        bool isPercent = false;
        //同种属性叠加
        for (int j = 0; j < list2.Count; j++)
        {
            for (int i = 0; i < list1.Count;i++)
            {
                BasePackInfo packInfo1 = list1[i] as BasePackInfo;
                BasePackInfo packInfo2 = list2[j] as BasePackInfo;
                if (packInfo1.ValueName.Equals(packInfo2.ValueName))
                {
                    isPercent = false;
                    if (packInfo1.ValueNum.Contains("%"))
                    {
                        // Only the last '%' is removed before parsing.
                        packInfo1.ValueNum = packInfo1.ValueNum.Remove(packInfo1.ValueNum.LastIndexOf('%'), 1);
                        isPercent = true;
                    }
                    if (packInfo2.ValueNum.Contains("%"))
                    {
                        packInfo2.ValueNum = packInfo2.ValueNum.Remove(packInfo2.ValueNum.LastIndexOf('%'), 1);
                        isPercent = true;
                    }
                    if (isPercent)
                    {
                        packInfo1.ValueNum = UtilTools.StringBuilder(UtilTools.IntParse(packInfo1.ValueNum, 0) + UtilTools.IntParse(packInfo2.ValueNum, 0), "%");
                    }
                    else
                    {
                        packInfo1.ValueNum = ((UtilTools.IntParse(packInfo1.ValueNum, 0) + UtilTools.IntParse(packInfo2.ValueNum, 0)).ToString());
                    }
                    removeList.Add(list2[j]);
                    // The break stops a list2 entry from being merged into more than one list1
                    // entry.
                    break;
                }
            }          
        }

        // Merged entries are removed after the loops, so the indices stay valid while iterating.
        // Unmatched entries are then appended.
        for (int i = 0; i < removeList.Count; i++)
        {
            list2.Remove(removeList[i]);
        }

        list1.AddRange(list2);

        return list1;
    }

    private void ShowClothView()
    {
        // Grid data and scroll positions are refreshed before the stats and icons that depend on
        // the same put-on and lock state.
        UpdateClothViewdData();
        // 处理已装备的时装装备
        OnShowAblity();
        
        string clothidL = string.Empty;
        string clothidR = string.Empty;
        // Both ids start empty because GetEquipedFashionId only assigns them when a match or
        // fallback exists; an unresolved id leaves the left icon blank.
        GetEquipedFashionId(ref clothidL, ref clothidR);
        setLeftEquip(m_ClothWbtn.transform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(clothidL)));
        setLeftEquip(m_ClothCbtn.transform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(clothidR)));
        
        // If the lock label is missing, the method returns here and the model assembly at the end
        // is skipped.
        Transform lockTextTrans = m_clothLock.transform.FindChild("Label");
        if (lockTextTrans == null)
        {
            return;
        }
        UILabel lockText = lockTextTrans.GetComponent<UILabel>();
        if (lockText == null)
        {
            return;
        }
        // State 1 and state 0 each pick their own text; any other state leaves the label
        // unchanged.
        if (lockerState == 1)
        {
            lockText.text = TextManager.GetString("UIFashion004");            
        }
        else if (lockerState == 0)
        {
            lockText.text = TextManager.GetString("UIFashion003");
        }

        // 组装模型
        AssemModelFashion();
    }

    private void UpdateClothViewdData()
    {
        // Each grid is scrolled to the index of its put-on item, or to 0 when none matches.
        m_bagWeaponGrid.AddCustomDataList(m_bagWeaponList);
        m_bagClothGrid.AddCustomDataList(m_bagClothList);
        int localIndex = 0;
        for (int i = 0; i < m_bagWeaponList.Count; i++)
        {
            FashionInfo fashionInfo = m_bagWeaponList[i] as FashionInfo;
            if (fashionInfo != null && fashionInfo.ID == m_currentPuton[0])
            {
                localIndex = i;
                break;
            }
        }

        m_bagWeaponGrid.ScrollToPostion(localIndex, -1);

        localIndex = 0;
        for (int i = 0; i < m_bagClothList.Count; i++)
        {
            FashionInfo fashionInfo = m_bagClothList[i] as FashionInfo;
            if (fashionInfo != null && fashionInfo.ID == m_currentPuton[1])
            {
                localIndex = i;
                break;
            }
        }

         m_bagClothGrid.ScrollToPostion(localIndex, -1);
    }

    private void AssemModelFashion(  )
    {
        string strWeaponModel = string.Empty;
        string strClothModel = string.Empty;
        // Picks the weapon and cloth models first, then builds the preview in weapon, cloth order.
        GetWeaponAndClothModel(ref strWeaponModel, ref strClothModel);
        AssembleModelDic(strWeaponModel, strClothModel);
    }

    private void GetWeaponAndClothModel(ref string strWeaponModel, ref string strClothEquip)
    {
        // After an appearance change, the role's live model properties are used; otherwise the
        // models come from the put-on fashion or the default fashion.
        if ( CharacterDataManager.IsChangedAppearance() )
        {
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_WEAPON, ref strWeaponModel);
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_CLOTH, ref strClothEquip);
        }
        else
        {
            strWeaponModel = GetEquipedWeaponModel();
            strClothEquip = GetEquipedCloth();
        }
    }

    /// <summary>
    /// Returns model1 for sex 1 and model2 otherwise, from the put-on weapon fashion. If no fashion
    /// is found, it returns the default weapon model, and an empty string when there is no role.
    /// </summary>
    private string GetEquipedWeaponModel()
    {
        CRoleObject pRole = ObjectManager.mRole;
        if (pRole == null)
        {
            return string.Empty;
        }
        string strModel = string.Empty;
        FashionInfo fashionInfo = ItemManager.GetFashionDataByID(m_currentPuton[0]);
        if (pRole.sex == 1)
        {
            strModel = fashionInfo == null ? m_normalFashion[0] : fashionInfo.model1;
        }
        else
        {
            strModel = fashionInfo == null ? m_normalFashion[0] : fashionInfo.model2;
        }
        return strModel;
    }

    private void GetEquipedFashionId(ref string strWeaponFashionId, ref string strClothFashionId)
    {
        string strWeaponModelCurEquiped = string.Empty;
        string strClothModelCurEquiped = string.Empty;
        ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_WEAPON, ref strWeaponModelCurEquiped);
        ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_CLOTH, ref strClothModelCurEquiped);
        // In changed-appearance mode, each live model property is matched against the dic list
        // entries' models for the role's sex, and the first match's ID is used.
        if (CharacterDataManager.IsChangedAppearance())
        {
            string strModel = string.Empty;
            for (int i = 0; i < m_dicWeaponList.Count; i++)
            {
                strModel = GetModelBySex(m_dicWeaponList[i], ObjectManager.mRole.sex);
                if (strWeaponModelCurEquiped == strModel)
                {
                    strWeaponFashionId = m_dicWeaponList[i].ID;
                    break;
                }
            }
            for (int j = 0; j < m_dicClothList.Count; j++)
            {
                strModel = GetModelBySex(m_dicClothList[j], ObjectManager.mRole.sex);
                if (strClothModelCurEquiped == strModel)
                {
                    strClothFashionId = m_dicClothList[j].ID;
                    break;
                }
            }

            // With no dic match, falls back to the put-on ID, but only if it resolves to a fashion
            // entry; otherwise the ID is empty.
            if (string.IsNullOrEmpty(strWeaponFashionId ))
            { 
                FashionInfo fashionInfo = ItemManager.GetFashionDataByID(m_currentPuton[0]);
                if (fashionInfo != null)
                {
                    strWeaponFashionId = m_currentPuton[0];
                }
                else
                {
                    strWeaponFashionId = string.Empty;
                }
            }

            if( string.IsNullOrEmpty(strClothFashionId) )
            {
                FashionInfo fashionInfo = ItemManager.GetFashionDataByID(m_currentPuton[1]);
                if (fashionInfo != null)
                {
                    strClothFashionId = m_currentPuton[1];
                }
                else
                {
                    strClothFashionId = string.Empty;
                }
            }
        }
        else
        {
            // Without an appearance change, the put-on IDs are used directly when they resolve;
            // otherwise they are empty.
            FashionInfo fashionInfo = ItemManager.GetFashionDataByID(m_currentPuton[0]);
            if (fashionInfo != null)
            {
                strWeaponFashionId = m_currentPuton[0];
            }
            else
            {
                strWeaponFashionId = string.Empty;
            }
            FashionInfo fashionClothInfo = ItemManager.GetFashionDataByID(m_currentPuton[1]);
            if (fashionClothInfo != null)
            {
                strClothFashionId = m_currentPuton[1];
            }
            else
            {
                strClothFashionId = string.Empty;
            }
        }
    }

    private CharacterappearanceDataVo GetAppearanceDataByModelId(string strModelId, string strEquipType)
    {
        string strModel = string.Empty;
        // Accepts an entry whose model equals the id or the id with "_1" appended, so id "X"
        // matches "X" or "X_1". Returns null for an unknown type or no match.
        string strModelWithSuffix = UtilTools.StringBuilder(strModelId, "_1");
        if (strEquipType == EQUIPTYPE_WEAPON)
        {
            for (int i = 0; i < m_dicWeaponList.Count; i++)
            {
                strModel = GetModelBySex(m_dicWeaponList[i], ObjectManager.mRole.sex);
                if (strModel == strModelId || strModel == strModelWithSuffix)
                {
                    return m_dicWeaponList[i];
                }
            }  
        }
        else if (strEquipType == EQUIPTYPE_CLOTH)
        {
            for (int i = 0; i < m_dicClothList.Count; i++)
            {
                strModel = GetModelBySex(m_dicClothList[i], ObjectManager.mRole.sex);
                if (strModel == strModelId || strModel == strModelWithSuffix)
                {
                    return m_dicClothList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Cloth twin of GetEquipedWeaponModel, using slot 1 of the put-on and default fashion arrays.
    /// </summary>
    private string GetEquipedCloth()
    {
        CRoleObject pRole = ObjectManager.mRole;
        if (pRole == null)
        {
            return string.Empty;
        }
        string strModel = string.Empty;
        FashionInfo fashionInfo = ItemManager.GetFashionDataByID(m_currentPuton[1]);
        if (pRole.sex == 1)
        {
            strModel = fashionInfo == null ? m_normalFashion[1] : fashionInfo.model1;
        }
        else
        {
            strModel = fashionInfo == null ? m_normalFashion[1] : fashionInfo.model2;
        }
        return strModel;
    }

    private void LoadAllAppearanceData()
    {
        CharacterappearanceDataVo[] appearanceData = CharacterDataManager.GetAppearanceData();
        if (appearanceData != null)
        {
            CRoleObject role = ObjectManager.mRole;
            if (role == null)
            {
                // Without a role, the method returns before the selection is seeded and before the
                // class filter event runs.
                return;
            }
            // An entry is kept only when its ClassLimit text contains the role's job number as a
            // string.
            string strRoleJob = role.job.ToString();

            if (m_dicWeaponList == null)
            {
                m_dicWeaponList = new List<CharacterappearanceDataVo>();
            }
            // The lists are created when needed and then cleared, so reloading replaces their
            // contents instead of appending to them.
            m_dicWeaponList.Clear();

            if (m_dicClothList == null)
            {
                m_dicClothList = new List<CharacterappearanceDataVo>();
            }
            m_dicClothList.Clear();

            for (int i = 0; i < appearanceData.Length; i++)
            {
                if (appearanceData[i].EquipType.Equals(EQUIPTYPE_WEAPON)) // 武器
                {
                    if (appearanceData[i].ClassLimit.Contains(strRoleJob))   // 和当前职业相符
                    {
                        // CheckIsHaveAppearance runs on each kept entry before it is added to its
                        // list.
                        CheckIsHaveAppearance(appearanceData[i]);
                        m_dicWeaponList.Add(appearanceData[i]);
                    } 
                }
                else if (appearanceData[i].EquipType.Equals(EQUIPTYPE_CLOTH)) // 服饰
                {
                    if (appearanceData[i].ClassLimit.Contains(strRoleJob))   // 和当前职业相符
                    {
                        CheckIsHaveAppearance(appearanceData[i]);
                        m_dicClothList.Add(appearanceData[i]);
                    }
                }
            }
        }
        // Seeding from the live properties comes after the lists are built, because
        // GetAppearanceDataByModelId searches them. The ALL class filter is then applied through
        // OnSelectAppearanceEvt.
        SelectDicWeapon(null);
        SelectDicCloth(null);
        OnSelectAppearanceEvt(m_DicEquipClass[eEquipClass.ALL].gameObject);
    }
}

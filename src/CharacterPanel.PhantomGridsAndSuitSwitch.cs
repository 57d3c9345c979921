/*
 * Drives the phantom and appearance pages of the character panel and a three-way appearance switch
 * popup. NGUI grid callbacks read each cell's oData and fill its labels, textures and tints.
 * Clicking a weapon or cloth phantom node selects it in its grid and opens the effect chooser
 * through ShowEffectChooseWnd, which rebuilds m_GridPhantomChoose from that node's list.
 * OnClickGridPhantomEffectItem reads the chooser's selection, so the chooser must be filled first.
 * The appearance catalog re-sorts its weapon and cloth lists for each equip class.
 * CharacterSuitSwitch shows and hides a popup whose buttons reflect the role's "Appearance"
 * property.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenvaLor;
using ZenvaLor.Interface;

public partial class CharacterPanel : IView, IDataView, IRecord
{
	#region //时装与幻化变量及数据

	//幻化装备数据
	private class stFashionPhantomNode
	{
		//幻光pos
		public int nEffectPos; //1ָ watt主武器，2ָ watt副武器 3为wand主武器 ，4为wand副武器
		public int nSelFashionIndex;
		/// <summary>
		/// When false, OnGridPhantomChanged hides the cell, and both click handlers ignore the
		/// node, so the effect chooser never opens for it.
		/// </summary>
		public bool isFunOpen;
		//当前选择幻光的时装
		public FashionphantomDataVo m_CurSelectFashionDataVo;
        //时装幻化集合，只包含 幻化类型， Weapon, Cloth
        public List<FashionphantomDataVo> list = new List<FashionphantomDataVo>();
	}

	//充值时装背包数据
	class stRechargeBagItem : PackItemInfo
	{
		//是否解锁
		public bool isUnlock = false;
        public string strFashionId = string.Empty;
        public string strItemType = string.Empty;
        public string strAddTime = string.Empty;
	}

	#endregion

    //时装幻化解锁网格数据填充方法
    void OnGridPhantomPropChanged(UIGridItem item)
    {
        if (item == null)
            return;
        if (item.mScripts == null)
            return;
        if (item.oData == null)
            return;
        // oData must be an object[] with at least three entries: [0] gives the bonus name and
        // value, [1] gives the number shown in the suffix, and [2] is the fit flag.
        object[] data = (object[])item.oData;
        if (data == null)
            return;
        if (data.Length < 3)
            return;
        BasePackInfo basePack = data[0] as BasePackInfo;
        BasePackInfo basePlayer = data[1] as BasePackInfo;
        // The direct unboxing cast requires the third entry to be a boxed bool; a null there
        // throws instead of returning.
        bool isFit = (bool)data[2];
        if (basePack == null || basePlayer == null)
            return;
        // The finished line is built as gold name, green "+", green value, then the coloured
        // suffix, all in NGUI colour markup.
        UILabel lbl1 = item.mScripts[0] as UILabel;
        if (lbl1 != null)
        {
            string attachStr = string.Empty;

            // The suffix text is the same in both branches and uses basePlayer.ValueNum; isFit
            // only picks green or grey.
            if (isFit)
            {

                attachStr = LabelTool.GreenString(TextManager.GetString("UICharacter_Appearance31", basePlayer.ValueNum));
            }
            else
            {
                attachStr = LabelTool.GreyString(TextManager.GetString("UICharacter_Appearance31", basePlayer.ValueNum));
            }
            //"加上 攻击力＋5  对应 对应颜色"
            lbl1.text = UtilTools.StringBuilder("[FFC300]", TextManager.GetString(basePack.ValueName), "[-]", "    [00FF00]+[-]", "[00FF00]", basePack.ValueNum, attachStr, "[-]");
        }
    }
    //时装幻化
    void OnGridPhantomChanged(UIGridItem item)
    {
        if (item == null)
            return;
        if (item.mScripts == null)
            return;
        if (item.oData == null)
            return;
        stFashionPhantomNode fashionNode = item.oData as stFashionPhantomNode;
        if (fashionNode != null)
        {
            // Script slots here are 1 icon texture, 2 weapon description, 3 placeholder label and
            // 4 added description; slot 0 is not read.
            UITexture texTexture1 = item.mScripts[1] as UITexture;
            UILabel lblWeaponDesc = item.mScripts[2] as UILabel;
            UILabel lbl1 = item.mScripts[3] as UILabel;
            UILabel lblDescAdd = item.mScripts[4] as UILabel;
            if (texTexture1 != null)
            {
                FashionphantomDataVo fashionData = fashionNode.m_CurSelectFashionDataVo;
                // The cell is shown only when a current effect exists and the feature is open. The
                // icon path is the skill phantom folder plus Icon, and EffectDesc is split into
                // the two description labels.
                if (fashionData != null && fashionNode.isFunOpen)
                {
                    item.gameObject.SetActive(true);
                    UtilTools.SetMainTexture(texTexture1, UtilTools.StringBuilder(ResourceDefine.interfaceSkillPhantomPath, fashionData.Icon));
                    string addDesc=string.Empty;
                    string weaponDesc=string.Empty;
                    SplitPhantomEffectDesc(fashionData.EffectDesc, ref addDesc, ref weaponDesc);
                    lblDescAdd.text = addDesc;
                    lblWeaponDesc.text = weaponDesc;
                    lbl1.gameObject.SetActive(false);
                }
                else
                {
                    // Otherwise the cell's GameObject is deactivated, the placeholder label is
                    // switched on, and the weapon label gets a fixed UI string.
                    item.gameObject.SetActive(false);
                    lbl1.gameObject.SetActive(true);
                    lblWeaponDesc.text = TextManager.GetUIString("UICharacter_Appearance32");
                }
            }
        }
    }

    /// <summary>
    /// Splits an effect description on commas. For "a,b", addDesc gets the UI text for a and weaponDesc gets
    /// the UI text for b. Anything after the second part is ignored. With a single part, only addDesc
    /// is filled. A null split result leaves both strings empty.
    /// </summary>
    private void SplitPhantomEffectDesc(string desc, ref string addDesc, ref string weaponDesc)
    {
        string[] vecDesc = UtilTools.Split(desc, ',');
        // Both outputs are cleared before the split is examined, so any values passed in by ref
        // are always overwritten.
        addDesc = string.Empty;
        weaponDesc = string.Empty;
        if (vecDesc != null)
        {
            if (vecDesc.Length >= 2)
            {
                if (!string.IsNullOrEmpty(vecDesc[0]))
                {
                    addDesc = TextManager.GetUIString(vecDesc[0]);
                }
                if (!string.IsNullOrEmpty(vecDesc[1]))
                {
                    weaponDesc = TextManager.GetUIString(vecDesc[1]);
                }
            }
            else if (vecDesc.Length == 1)
            {
                // Unlike the two-part branch, a single part is looked up even when it is an empty
                // string.
                addDesc = TextManager.GetUIString(vecDesc[0]);
            }
        }
    }

    //时装解锁数据填充
    void OnGridPhantomUnlockChanged(UIGridItem item)
    {
        if (item == null)
            return;
        if (item.mScripts == null)
            return;
        if (item.oData == null)
            return;
        // oData is a global item id string. It is used both for the display lookup and for the
        // owned-count check below.
        string strItemGlobalId = item.oData as string;
        UISprite frameSprite = item.mScripts[0] as UISprite;
        UITexture iconTexture = item.mScripts[1] as UITexture;
        UILabel lblName = item.mScripts[2] as UILabel;
        if (frameSprite == null || iconTexture == null || lblName == null)
            return;
        // The item is shown with a count of 1, whatever the player actually holds.
        PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(strItemGlobalId, 1);
        ItemObjectShow.SingleItemShow(itemInfo, item.transform);
        lblName.text = TextManager.GetNameString(itemInfo.itemId);
        // Owned items keep a white frame and icon. Unowned ones switch the frame to the "quality0"
        // sprite and tint both grey.
        if (PackageDataManager.Instance.GetItemCountByItemId(strItemGlobalId) > 0)
        {
            frameSprite.color = Color.white;
            iconTexture.color = Color.white;
        }
        else
        {
            frameSprite.spriteName = "quality0";
            frameSprite.color = Color.grey;
            iconTexture.color = Color.grey;
        }
    }

    //@ 充值时装背包，Grid 填充数据
    void OnGridPhantomRechargeChanged(UIGridItem item)
    {
        if (item == null)
            return;
        if (item.mScripts == null)
            return;
        if (item.oData == null)
            return;
        // stRechargeBagItem derives from PackItemInfo, so it can be passed straight to
        // SingleItemShow without a lookup.
        stRechargeBagItem itemInfo = item.oData as stRechargeBagItem;
        if (itemInfo != null)
        {
            UISprite frameSprite = item.mScripts[0] as UISprite;
            UITexture iconTexture = item.mScripts[1] as UITexture;
            UILabel lblName = item.mScripts[2] as UILabel;
            ItemObjectShow.SingleItemShow(itemInfo, item.transform);
            lblName.text = TextManager.GetNameString(itemInfo.itemId);
            // Locked recharge items get a red icon tint and unlocked ones white; the frame sprite
            // is fetched but left unchanged.
            if (!itemInfo.isUnlock)
            {
                iconTexture.color = Color.red;
            }
            else
            {
                iconTexture.color = Color.white;
            }
        }
    }

    //@ 点击addPhantom充值板块的item
    void OnClickGridPhantomRechargeItem(UIGridItem item, GameObject subItem)
    {
        stRechargeBagItem itemInfo = item.oData as stRechargeBagItem;
        if (itemInfo != null)
        {
            // The time text is filled from the "FashionPhantomRechargeTime" config value each time
            // a cell is clicked.
            m_LblAddPhantomTime.text = TextManager.GetString("UICharacter_Appearance26", GameConfigManager.GetConfigDataById("FashionPhantomRechargeTime"));
            // The shared highlight is reparented under the clicked cell and its local position
            // zeroed, so it sits exactly on that cell.
            m_RechargeItemSelect.transform.parent = item.transform;
            m_RechargeItemSelect.transform.localPosition = Vector3.zero;
            if (!m_RechargeItemSelect.activeInHierarchy)
            {
                m_RechargeItemSelect.SetActive(true);
            }
        }
    }
    //时装幻化Grid点击事件
    void OnClickGridPhantomItem(UIGridItem item, GameObject subItem)
    {
        //滚动列表选项点击事件处理逻辑-时装幻化
        stFashionPhantomNode fashionNode = item.oData as stFashionPhantomNode;
        if (fashionNode != null)
        {
            if (fashionNode.isFunOpen)
            {
                // The weapon grid is checked first, and only one of the two grids is handled per
                // click. Nodes are matched by reference, so the loop selects the clicked node's
                // index.
                if (m_GridPhantomWeapon.gameObject.activeInHierarchy)
                {
                    for (int n = 0; n < m_GridPhantomWeapon.mDataSource.Count; n++)
                    {
                        if (fashionNode == m_GridPhantomWeapon.mDataSource[n])
                        {
                            m_GridPhantomWeapon.SetSelect(n);
                        }
                    }
                }
                else if (m_GridPhantomCloth.gameObject.activeInHierarchy)
                {
                    for (int n = 0; n < m_GridPhantomCloth.mDataSource.Count; n++)
                    {
                        if (fashionNode == m_GridPhantomCloth.mDataSource[n])
                        {
                            m_GridPhantomCloth.SetSelect(n);
                        }
                    }
                }
                // The grid selection has already changed before this check, so it stays changed
                // even when the chooser is refused below.
                if (fashionNode.m_CurSelectFashionDataVo != null)
                {
                    // A weapon effect needs UnlockSkill before the chooser opens; otherwise an OK
                    // tip is shown. Cloth and other types open the chooser directly.
                    if (fashionNode.m_CurSelectFashionDataVo.EquipType == EQUIPTYPE_WEAPON)
                    {
                        if (fashionNode.m_CurSelectFashionDataVo.UnlockSkill)
                        {
                            ShowEffectChooseWnd(true, fashionNode.list, fashionNode.m_CurSelectFashionDataVo);
                        }
                        else
                        {
                            SystemText.ShowMsgTips(TextManager.GetUIString("UICharacter_Appearance17"), PromptType.Style.OK);
                        }
                    }
                    else
                    {
                        ShowEffectChooseWnd(true, fashionNode.list, fashionNode.m_CurSelectFashionDataVo);
                    }
                }
            }
        }
    }

    //@ 显示幻光特效
    void ShowEffectChooseWnd(bool bShow, List<FashionphantomDataVo> listData = null, FashionphantomDataVo fashionDataVo = null)
    {
        // The unlock button is hidden on every call. It reappears only when
        // OnClickGridPhantomEffectItem selects a locked, non-default effect.
        m_BtnOpenEffectUnlock.SetActive(false);
        // The window is toggled only when its state differs from the request.
        if (m_ObjEffectChooseWnd.activeInHierarchy != bShow)
        {
            m_ObjEffectChooseWnd.SetActive(bShow);
        }
        // index stays 0 when fashionDataVo is null or not in the list, so the first entry is
        // selected. For example, with [A, B, C] and current B, index becomes 1; with duplicate
        // entries the last match wins.
        int index = 0;
        if (bShow)
        {   //@点击选择幻化特效，要将幻化特效缩显示
            m_GridPhantomChoose.ClearCustomGrid();
            if (listData != null)
            {
                for (int i = 0; i < listData.Count; i++)
                {
                    if (listData[i] == fashionDataVo)
                    {
                        index = i;
                    }
                    m_GridPhantomChoose.AddCustomData(listData[i]);
                }
            }
            // The view is rebuilt from the freshly added data before SetSelect, so the selection
            // index refers to the new entries.
            m_GridPhantomChoose.UpdateCustomView();
            m_GridPhantomChoose.SetSelect(index);
        }
        else
        {   //隐藏幻光特效选择界面，如果当前选择的幻光特效是默认的幻光，则隐藏特效。幻化729休眠，解决武器与幻光共存问题。
            // On hide, when a model is loaded, the role's phantom effect is assembled again on
            // mModelParent. This follows any preview loads made while browsing choices.
            if (moFBX != null)
            {
                AssemblerControl.AssemFashionPhantomEffect(ObjectManager.mRole, mModelParent, AssemFashionPhantomEffectCompelete);
            }
        }
    }

    //@ 幻光特效选择界面
    void OnGridPhantomEffectChooseChanged(UIGridItem item)
    {
        //@ 幻光特效的item
        if (item == null)
            return;
        if (item.mScripts == null)
            return;
        if (item.oData == null)
            return;
        // Script slots are 1 icon texture and 2 selection mark.
        FashionphantomDataVo fashionDataVo = item.oData as FashionphantomDataVo;
        if (fashionDataVo != null)
        {
            UITexture frameTexture = item.mScripts[1] as UITexture;
            UISprite selSprite = item.mScripts[2] as UISprite;
            if (frameTexture != null)
            {
                UtilTools.SetMainTexture(frameTexture, UtilTools.StringBuilder(ResourceDefine.interfaceSkillPhantomPath, fashionDataVo.Icon));
            }
            // frameTexture is tinted even when the null check above skipped its icon.
            if (fashionDataVo.UnlockEffect == true)
            {
                frameTexture.color = Color.white;
            }
            else
            {
                frameTexture.color = Color.grey;
            }

            // The mark is shown when this entry's ID equals the current effect of the node
            // selected in the matching weapon or cloth grid. For any other EquipType, the mark
            // keeps its previous state.
            if (fashionDataVo.EquipType == EQUIPTYPE_WEAPON)
            {
                stFashionPhantomNode fashionNode = m_GridPhantomWeapon.GetSelected() as stFashionPhantomNode;
                if (fashionNode != null && fashionNode.m_CurSelectFashionDataVo != null
                    &&fashionNode.m_CurSelectFashionDataVo.ID == fashionDataVo.ID)
                {
                    selSprite.gameObject.SetActive(true);
                }
                else
                {
                    selSprite.gameObject.SetActive(false);
                }
            }
            else if (fashionDataVo.EquipType == EQUIPTYPE_CLOTH)
            {
                stFashionPhantomNode fashionNode = m_GridPhantomCloth.GetSelected() as stFashionPhantomNode;
                if (fashionNode != null && fashionNode.m_CurSelectFashionDataVo != null
                    && fashionNode.m_CurSelectFashionDataVo.ID == fashionDataVo.ID)
                {
                    selSprite.gameObject.SetActive(true);
                }
                else
                {
                    selSprite.gameObject.SetActive(false);
                }
            }
        }
    }
    //@ 点击幻光特效界面中的选装。 通过查询到，已经解锁的时装的前缀来添加上。如果卸载之前解锁的，但是当前装备的是默认的。 如果已经装备了解锁的默认的，则卸载当前装备的，佩戴全部解锁的当时装备的特效。  
    void OnClickClothCombineItem(UIGridItem item, GameObject subItem)
    {
        //时装幻化Grid点击事件
        stFashionPhantomNode fashionNode = item.oData as stFashionPhantomNode;
        // Opens the chooser like OnClickGridPhantomItem, but without changing grid selection and
        // without the weapon UnlockSkill check.
        if (fashionNode != null && fashionNode.isFunOpen == true)
        {
            ShowEffectChooseWnd(true, fashionNode.list, fashionNode.m_CurSelectFashionDataVo);
        }
    }

    /// <summary>
    /// Reacts only to events that are both active and selected. It moves the highlight, fills the
    /// name and unlock labels, picks which button shows, previews cloth effects and sets whether
    /// the choose button can be clicked.
    /// </summary>
    void OnClickGridPhantomEffectItem(int iSelectIndex, bool active, bool select)
    {
        //时装幻化
        if (!active || !select)
            return;
        Transform selObj = m_GridPhantomChoose.GetSelectedItem();
        if (selObj != null)
        {
            // The shared highlight is parented under the selected cell and centred on it.
            if (!m_PhantamChooseSelect.gameObject.activeInHierarchy)
            {
                m_PhantamChooseSelect.gameObject.SetActive(true);
            }
            m_PhantamChooseSelect.transform.parent = selObj;
            m_PhantamChooseSelect.transform.localPosition = Vector3.zero;
        }
        FashionphantomDataVo fashionDataVo = m_GridPhantomChoose.GetSelected() as FashionphantomDataVo;
        if (fashionDataVo != null)
        {
            string strDesc = string.Empty;
            string strFashionDesc = string.Empty;
            SplitPhantomEffectDesc(fashionDataVo.EffectDesc, ref strDesc, ref strFashionDesc);
            //@ 显示幻光特效
            m_LblEffectName.text = TextManager.GetString("UICharacter_Appearance18", strDesc, strFashionDesc);
            if (fashionDataVo.UnlockEffect)
            {
                m_LblEffectName.color = Color.white;
                m_LblEffectUnlock.color = Color.white;
            }
            else
            {
                m_LblEffectName.color = Color.grey;
                m_LblEffectUnlock.color = Color.grey;
            }
            //@ 默认幻化id
            if (fashionDataVo.ID.ToUpper().Contains(DEFAULT_EFFECT_FASHIONID))
            {
                m_BtnEffectChoose.SetActive(true);
                m_BtnOpenEffectUnlock.SetActive(false);
                m_LblEffectUnlock.text = string.Empty; //不显示
            }
            else
            {   //@ 非默认幻化id
                // For non-default IDs, an unlocked effect shows the choose button and a locked one
                // shows the unlock button. Both show the same box and item text.
                if (fashionDataVo.UnlockEffect)
                {
                    m_BtnEffectChoose.SetActive(true);
                    m_BtnOpenEffectUnlock.SetActive(false);
                    m_LblEffectUnlock.text = TextManager.GetString("UICharacter_Appearance12", TextManager.GetNameString(fashionDataVo.FashionBox), TextManager.GetNameString(fashionDataVo.FashionItem));
                }
                else
                {
                    m_BtnEffectChoose.SetActive(false);
                    m_BtnOpenEffectUnlock.SetActive(true);
                    m_LblEffectUnlock.text = TextManager.GetString("UICharacter_Appearance12", TextManager.GetNameString(fashionDataVo.FashionBox), TextManager.GetNameString(fashionDataVo.FashionItem));
                }
            }
            //@悄悄加载特效。
            if (fashionDataVo.EquipType == EQUIPTYPE_CLOTH)
            {
                // Only cloth effects are previewed on the model. A non-empty PhantomEffectId loads
                // by ID with the completion callback; otherwise an empty id is loaded with no
                // callback.
                if (!string.IsNullOrEmpty(fashionDataVo.PhantomEffectId))
                {
                    AssemblerControl.LoadFashionPhantomEffect(mModelParent, fashionDataVo.ID, AssemFashionPhantomEffectCompelete);
                }
                else
                {
                    AssemblerControl.LoadFashionPhantomEffect(mModelParent, string.Empty, null);
                }

                //@ 当前选择的特效是否被装备上了，如果是则点击按钮不可用。
                object selData = m_GridPhantomCloth.GetSelected();
                if (selData != null)
                {
                    stFashionPhantomNode fashionNode = selData as stFashionPhantomNode;
                    var btn = m_BtnEffectChoose.GetComponent<UIButton>();
                    // Equality here is by reference, not by ID as in the grid cell mark. If the
                    // grid has no selection, the button keeps whatever enabled state it had.
                    if (fashionNode != null && fashionNode.m_CurSelectFashionDataVo == fashionDataVo)
                    {
                        btn.isEnabled = false;
                    }
                    else
                    {
                        btn.isEnabled = true;
                        
                    }
                }
            }
            else if (fashionDataVo.EquipType == EQUIPTYPE_WEAPON)
            {
                // The weapon branch sets the choose button the same way but loads no preview.
                object selData = m_GridPhantomWeapon.GetSelected();
                if (selData != null)
                {
                    stFashionPhantomNode fashionNode = selData as stFashionPhantomNode;
                    var btn = m_BtnEffectChoose.GetComponent<UIButton>();
                    if (fashionNode != null && fashionNode.m_CurSelectFashionDataVo == fashionDataVo)
                    {
                        btn.isEnabled = false;
                    }
                    else
                    {
                        btn.isEnabled = true;

                    }
                }
            }
        }
    }

    //@ 时装幻化解锁选择
    void OnClickGridPhantomUnlockItem(int iSelectIndex, bool active, bool select)
    {
        Transform selObj = m_GridPhantomUnlock.GetSelectedItem();
        // A deselect or inactive event hides the highlight. Otherwise it is moved onto the
        // selected cell fetched above.
        if (!active || !select)
        {
            m_PhantomUnlockItemSelect.SetActive(false);
            return;
        }

        m_PhantomUnlockItemSelect.transform.parent = selObj;
        m_PhantomUnlockItemSelect.transform.localPosition = Vector3.zero;
        if (!m_PhantomUnlockItemSelect.activeInHierarchy)
        {
            m_PhantomUnlockItemSelect.SetActive(true);
        }
    }

    #region //查看外观图鉴

    void OnSelectAppearanceEvt(GameObject _gameObject)
    {
        // The keys are copied into a list so the dictionary can be indexed while walking every
        // class button.
        List<eEquipClass> keysList = new List<eEquipClass>(m_DicEquipClass.Keys);
        UIButton temp_btn = null;

        for (int i = 0; i < keysList.Count; i++)
        {
            temp_btn = m_DicEquipClass[keysList[i]];
            // Only the button whose GameObject sent the event is checked and its class loaded. If
            // no button matches, all are unchecked and no data changes.
            if (temp_btn.gameObject == _gameObject)
            {
                SetBtnCheckStatus(temp_btn, true);
                UpdateAppearanceDataByEquipClass(keysList[i]);
            }
            else
            {
                SetBtnCheckStatus(temp_btn, false);
            }
        }
    }
    /// <summary>
    /// 根据部件分类更新滚动列表数据
    /// </summary>
    /// <param name="eClass"></param>
    void UpdateAppearanceDataByEquipClass(eEquipClass eClass)
    {
        // -1 means the stored selection is absent from the new list, and that value is what
        // ScrollToPostion receives.
        int selectedWeaponIndex = -1;
        int selectedClothIndex = -1;
        List<CharacterappearanceDataVo> weaponList = ChooseAppearanceDataByEquipClass(m_dicWeaponList, eClass);
        List<CharacterappearanceDataVo> clothList = ChooseAppearanceDataByEquipClass(m_dicClothList, eClass);

        // Each class uses its own comparer: NULL by equip class, EQUIP by limit level, FASHION by
        // ID, RED_EQUIP by red stage, SOUL_FACADE by soul stage. Any other class keeps the order
        // ChooseAppearanceDataByEquipClass returned.
        if (eClass == eEquipClass.NULL)
        {
            weaponList.Sort(SortAppearanceDataByEquipClass);
            clothList.Sort(SortAppearanceDataByEquipClass);
        }
        else if (eClass == eEquipClass.EQUIP)
        {
            weaponList.Sort(SortAppearanceDataByLimitLevel);
            clothList.Sort(SortAppearanceDataByLimitLevel);
        }
        else if (eClass == eEquipClass.FASHION)
        {
            weaponList.Sort(SortAppearanceDataByID);
            clothList.Sort(SortAppearanceDataByID);
        }
        else if (eClass == eEquipClass.RED_EQUIP)
        {
            weaponList.Sort(SortAppearanceDataByRedStage);
            clothList.Sort(SortAppearanceDataByRedStage);
        }
        else if (eClass == eEquipClass.SOUL_FACADE)
        {
            weaponList.Sort(SortAppearanceDataBySoulStage);
            clothList.Sort(SortAppearanceDataBySoulStage);
        }

        //更新武器图鉴列表
        m_dicWeaponGrid.ClearCustomData();
        for (int i = 0; i < weaponList.Count; i++)
        {
            // The stored weapon selection is found by ID in the sorted list. If IDs repeat, the
            // last matching index is kept.
            if (m_dicSelectAppearanceData[(int)eEquipPos.WEAPON] != null && m_dicSelectAppearanceData[(int)eEquipPos.WEAPON].ID == weaponList[i].ID)
            {
                selectedWeaponIndex = i;
            }
            m_dicWeaponGrid.AddCustomData(weaponList[i]);
        }
        m_dicWeaponGrid.UpdateCustomView();

        //更新服装图鉴列表
        m_dicClothGrid.ClearCustomData();
        for (int i = 0; i < clothList.Count; i++)
        {
            // Same lookup for the cloth selection, using the CLOTH slot of
            // m_dicSelectAppearanceData.
            if (m_dicSelectAppearanceData[(int)eEquipPos.CLOTH] != null && m_dicSelectAppearanceData[(int)eEquipPos.CLOTH].ID == clothList[i].ID)
            {
                selectedClothIndex = i;
            }
            m_dicClothGrid.AddCustomData(clothList[i]);
        }
        m_dicClothGrid.UpdateCustomView();

        // Scrolling happens only after both views are rebuilt, so the indexes refer to the sorted
        // lists just added.
        m_dicWeaponGrid.ScrollToPostion(selectedWeaponIndex, selectedWeaponIndex);
        m_dicClothGrid.ScrollToPostion(selectedClothIndex, selectedClothIndex);
    }
    /// <summary>
    /// 设置部件按钮选中状态
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="isCheck"></param>
    void SetBtnCheckStatus(UIButton btn, bool isCheck)
    {
        // Only normalSprite changes; the pressed and disabled sprites of the tab button stay as
        // they are.
        if (isCheck)
        {
			btn.normalSprite = "yijiyeqianbtn-down";
        }
        else
        {
            btn.normalSprite = "yijiyeqianbtn-up";
        }
    }

    #endregion

    #region 数据处理

	/// <summary>
	/// Pairs the weapon and cloth strings that are to be worn together.
	/// </summary>
	struct stAssemble
	{
		// 将穿戴的装备
		public string strWeapon;
		public string strCloth;

		public stAssemble(string weapon, string cloth)
		{
			strWeapon = weapon;
			strCloth = cloth;
		}
	};

    #endregion

	#region 时装幻化
	//时装勾芡状态码
	enum FashionPhantomStatus
	{
		FASHION_SUCCESS = 1,
		FASHION_FAILED = 2,		
	}
	/// <summary>
	/// Backed by byte, so values are limited to 0–255; the members count up from None = 0.
	/// </summary>
	private enum eFashionWndType : byte
	{
		None = 0,

		Fashion,				// 时装
		Appearance,			    // 时装外观页
		Appearance_Weapon,		// 时装外观页-武器部分 
		Appearance_Cloth,		// 时装外观页-服装部分 

		Phantom,				// 时装幻化页
		Phantom_Weapon,		    // 时装幻化页-武器部分 
		Phantom_Cloth,		    // 时装幻化页-服装部分
		Effect_Choose,          // 时装幻化页-幻光特效的选择
        Phantom_Effect_Unlock,  // 时装幻化页-幻光特效的解锁 暂时弃用
        Phantom_Recharge_Bag,    // 时装幻化页-充值时装背包　暂时弃用

	}
	//幻光特效位置
	enum ePhantomEffectPos
	{
		//武器特效
		weapon_index_1 = 1,
		weapon_index_2 = 2,
		weapon_index_3 = 3,
		weapon_index_4 = 4,
		/// <summary>
		/// weapon_index_max shares value 4 with weapon_index_4, marking the top of weapon positions
		/// 1–4. The cloth position starts separately at 11.
		/// </summary>
		weapon_index_max = 4,
		//衣服特效
		cloth_index1 = 11,
	}
	#endregion


	#region //帮会王城爵位

    public enum CSPublicOfficeMsg : int
	{
		CS_PUBLIC_OFFICE_SHOW_PUBLIC_OFFICE	=	1,//帮主请求爵位合并列表	C->S
		CS_PUBLIC_OFFICE_UPGRADE_PUBLIC_OFFICE	=	2,//帮主做升级爵位合并申请	C->S
		CS_PUBLIC_OFFICE_MAX	=	3,
		CS_PUBLIC_OFFICE_GET_AWARD	=	4,//请求帮会王城领取爵位奖励	C->S
		CS_PUBLIC_OFFICE_GET_CUR_MEDAL_STATE	=	5,//请求我的勋章情况	C->S
    }
    

    /// <summary>
    /// These values start at 0, so the three upgrade result strings take 0–2 and MAX is 3, the same
    /// number as in the client-to-server enum.
    /// </summary>
    public enum SCPublicOfficeMsg : int
	{
		SC_PUBLIC_OFFICE_UPGRADE_RES_STRING_1	=	0,	// 返回升级爵位申请结构
		SC_PUBLIC_OFFICE_UPGRADE_RES_STRING_2	=	1,	// 返回升级爵位申请结构
		SC_PUBLIC_OFFICE_UPGRADE_RES_STRING_3	=	2,	// 返回升级爵位申请结构(平民雪提)
		SC_PUBLIC_OFFICE_MAX	=	3,
		SC_PUBLIC_OFFICE_GET_CUR_MEDAL_STATE	=	4,//请求我的勋章情况	S->C
		SC_PUBLIC_OFFICE_finish_one_task	=	5,//完成一个启功爵位的前置任务	S->C
    }

	#endregion


    /// <summary>
    /// FaBaoUp and Fashion both equal 5, so converting 5 back to a name gives only one of them.
    /// </summary>
    public enum CharacterTagType
    {
        NULL = -1,
        Person = 0,
		Pack = 1,
		Rank = 2,
		FashionCloth = 3,
		Designation = 4,
		FaBaoUp = 5,
		Fashion = 5,   //最后一个标签，定标签数组的大小
    }
}



public class FacedeDefine
{
	public enum FACEDEMODE
	{
		// 非时装、幻化相关
		SWITCHMODEL = 1,
		
		// 时装相关
		DRESSFASHION = 2,
		UNDRESSFASHION = 3,
		FIRSTACTIVESOULSUIT = 4,
		FASHIONLOCK = 5,
		FASHIONAVAILABLE = 6,

		// 时装、幻化相关
		AVAILABLE = 7,
		// 时装相关的一些子消息，暂时只在抬头面中使用
		FASHION_SUB_MSG_UNINSPECTED_FASHION = 8,
		FASHION_SUB_MSG_FASHION_INSPECTED = 9,

		// 幻化相关
		FASHION_SUB_MSG_UNLOCK_PHANTOM = 10,
		FASHION_SUB_MSG_PHANTOM_ENERGIZE = 11,
		FASHION_SUB_MSG_PHANTOM_STATE = 12,
		FASHION_SUB_MSG_SELECT_PHANTOM_EFFECT = 13,
	}

	/// <summary>
	/// APPEARANCE_FREE is the fourth switch mode after NORMAL, FASHION and SOUL; NONE is 0.
	/// </summary>
	public enum SWITCHSUIT
	{
		NONE = 0,
		NORMAL	= 1,
		FASHION	= 2,
		SOUL	= 3,
		APPEARANCE_FREE	= 4,					// 不参与时装红点计算
	}
}


// 时装灵魂换装控制类
public class CharacterSuitSwitch : System.IDisposable
{
	/// <summary>
	/// The fashion button uses the same sprite for normal and pressed in each state, unlike the
	/// soul button below.
	/// </summary>
	private const string strFashionSuitBtnUnselected		= "shizhuangbtn1";
	private const string strFashionSuitBtnUnselectedPress	= "shizhuangbtn1";
	private const string strFashionSuitBtnSelected			= "shizhuangbtn2";
	private const string strFashionSuitBtnSelectedPress		= "shizhuangbtn2";
	private const string strFashionSuitBtnDisabled			= "shizhuangbtn3";

	private const string strSoulSuitBtnUnselected			= "xianshizhuangbeiup";
	private const string strSoulSuitBtnUnselectedPress		= "xianshizhuangbeidown";
	private const string strSoulSuitBtnSelected				= "linghunbtn1";
	private const string strSoulSuitBtnSelectedPress		= "linghunbtn2";
	private const string strSoulSuitBtnDisabled				= "linghunbtn0";

	/// <summary>
	/// Wraps a sprite and its UIButton, tracking whether the button is active and selected. Sprite
	/// changes are applied only while it is active.
	/// </summary>
	private class BtnObj
	{
		private UISprite m_sp;
		private string strUnselected		= string.Empty;
		private string strUnselectedPress	= string.Empty;
		private string strSelected			= string.Empty;
		private string strSelectedPress		= string.Empty;

		private bool isActive;					// 未激活按钮消息无效
		private bool isSelect;					// 按钮被选中
		private UIButton uiButtonCom;

		/// <summary>
		/// The disabled sprite and white colours are applied only when this constructor adds the
		/// UIButton; an existing UIButton keeps its own settings.
		/// </summary>
		public BtnObj(UISprite sp, string unselected, string selected, string disabled, string unselectedPress, string selectedPress)
		{
			m_sp					= sp;
			strUnselected			= unselected;
			strUnselectedPress		= unselectedPress;
			strSelected				= selected;
			strSelectedPress		= selectedPress;

			// 默认激活
			isActive				= true;

			if (m_sp != null)
			{
				uiButtonCom = m_sp.gameObject.GetComponent<UIButton>();
				if (uiButtonCom == null)
				{
					uiButtonCom = m_sp.gameObject.AddComponent<UIButton>();
					// 父class共用颜色本来就是默认设置为(1, 1, 1, 1)，这边扩增子class的时候再进行设置
					uiButtonCom.hover = new Color(1, 1, 1, 1);
					uiButtonCom.pressed = new Color(1, 1, 1, 1);
					uiButtonCom.disabledColor = new Color(1, 1, 1, 1);
					uiButtonCom.disabledSprite = disabled;
				}
			}
		}

		// flag为ture表示该按钮响应消息，否则不响应消息
		public void Active(bool active)
		{
			isActive = active;
			// Also writes the static StrengthenRoleController.g_IsEnable, so the last Active call
			// on any BtnObj decides that shared flag.
			uiButtonCom.isEnabled = active;

			StrengthenRoleController.g_IsEnable = active;
		}

		public bool IsSelect
		{
			get{return isSelect;}
		}

		public bool IsActive
		{
			get{return isActive;}
		}

		public void SetSelected()
		{
			// While inactive, only the flag clears and the sprites stay as they were.
			if (isActive)
			{
				uiButtonCom.normalSprite	= strUnselected;
				uiButtonCom.pressedSprite	= strUnselectedPress;
				isSelect					= true;
			}
			else
			{
				isSelect					= false;
			}
		}
		
		public void SetUnselected()
		{
			if (isActive)
			{
				uiButtonCom.normalSprite	= strSelected;
				uiButtonCom.pressedSprite	= strSelectedPress;
				isSelect					= false;
			}
			else
			{
				isSelect					= false;
			}
		}

		/// <summary>
		/// Shows targetSp at the button's local position offset by (-40, 20, 0). A button at (100,
		/// 0, 0) puts it at (60, 20, 0). Both values are local coordinates.
		/// </summary>
		public void LocateSprite(UISprite targetSp)
		{
			if (targetSp == null)
			{
				return;
			}

			targetSp.gameObject.SetActive(true);

			Vector3 offset	= Vector3.zero;
			offset.x		= -40.0f;
			offset.y		= 20.0f;
			offset.z		= 0.0f;

			targetSp.transform.localPosition = m_sp.transform.localPosition + offset;
		}
	};

	private Transform m_transBtnMain;					// 相关UI
	private UISprite m_spSoulSuitBtn;					// 灵魂装备按钮
	private Transform point;
	/// <summary>
	/// Set true only after a non-null button root is stored; OnStart refuses to run while it is
	/// false.
	/// </summary>
	private bool init;									// 初始化状态

	IGameSceneObj SceneObj;

	/// <summary>
	/// A null root logs and returns early, so neither InitComponents nor OnStart runs and init
	/// stays false.
	/// </summary>
	public CharacterSuitSwitch(Transform btns)
	{
		init = false;

		// 检查UI
		if (btns == null)
		{
			LogSystem.Log("CharacterSuitSwitch btns root is null");
			return;
		}

		m_transBtnMain			= btns;

		InitComponents();

		init = true;
		OnStart();
	}
	/// <summary>
	/// 初始化组件
	/// </summary>
	void InitComponents()
	{
		if (m_transBtnMain != null)
		{
			// The soul button sprite is taken from the root transform itself, not from a child.
			m_spSoulSuitBtn = m_transBtnMain.GetComponent<UISprite>();
		}

		// A null scene object is only logged; nothing else in the class reads SceneObj.
		SceneObj = ObjectManager.GetRoleDataObj();
		if (SceneObj == null)
		{
			LogSystem.Log("SuitDisplayerControler::SceneObj is null");
			return;
		}
	}


	void OnStart()
	{
		if (init == false)
		{
			LogSystem.Log("CharacterSuitSwitch::OnStart() init failed");
			return;
		}

		// Building the BtnObj makes sure the soul sprite's GameObject carries a UIButton with the
		// soul sprites. With a null sprite, no button is touched.
		BtnObj Soul = new BtnObj(m_spSoulSuitBtn, strSoulSuitBtnUnselected, strSoulSuitBtnSelected, strSoulSuitBtnDisabled, strSoulSuitBtnUnselectedPress, strSoulSuitBtnSelectedPress);

		if (Soul == null)
		{
			return;
		}
	}

	// 灵魂装备外形按钮状态更新
	bool UpdateSoulBtnState()
	{
		// Returns true only when all equipment is worn, the role exists, its model info is found
		// and SuitManager reports a suit level above 0.
		RoleEquipmentInfo info = Instance.Get<RoleEquipmentInfo>();

		// 如果全身装备都有
		if (info.IsAllEquiped() && ObjectManager.mRole != null)
		{
			// The query uses the unified soul level and class across the whole outfit, together
			// with the job and sex from the role's model.
			int iLevel = info.UnifiedSoulLevel;
			int iClass = info.UnifiedSoulClass;

			ModelInfo modelInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
			if(modelInfo == null)
			{
				LogSystem.Log("can not get job sex info");
				return false;
			}

			int iJob = modelInfo.iJob;
			int iGender = modelInfo.iSex;

			// 查询是否可以可以激活灵魂外形外形
			SuitManager.SoulSuitQuery query = SuitManager.GetCurrentSuitLv(iJob, iGender, iLevel, iClass);

			return (query.curSuitLv > 0 ? true : false);
		}

		return false;
	}

	private bool CheckFashion()
	{
		// CharacterPanel is preferred over StrengthenPanel. If CharacterPanel is registered but
		// not running, the result is false without checking StrengthenPanel.
		if ( GUIManager.HasView<CharacterPanel>() )
		{
			if (GUIManager.GetViewRuning<CharacterPanel>("CharacterPanel") != null)
				return GUIManager.GetViewRuning<CharacterPanel>("CharacterPanel").checkFashionFlag();
			
		}
		else if ( GUIManager.HasView<StrengthenPanel>() ) 
		{
			if ( GUIManager.GetViewRuning<StrengthenPanel>("StrengthenPanel")!= null )
				return GUIManager.GetViewRuning<StrengthenPanel>("StrengthenPanel").checkFashionFlag();
		}
			
		return false;
	}
	
	void UpdateBtnDisplay(FacedeDefine.SWITCHSUIT type)
	{
	}

	/// <summary>
	/// Runs when the closing scale tween ends, hiding the popup that OnClick stored in point.
	/// </summary>
	private void onTweenFinished()
	{
		point.gameObject.SetActive(false);
	}
	
	public bool OnClick(GameObject sender, object param)
	{
		// The popup is the sender's "Sprite" child. It is kept in point so the close tween's
		// callback can hide it.
		point = sender.transform.FindChild("Sprite");
		if (point == null)
		{
			return false;
		}
		
		// A visible popup is closed by tweening its scale to 1 over 0.3 s, then hiding it in
		// onTweenFinished.
		if (point.gameObject.activeSelf)
		{
			CTweenScale ts = TweenerManager.Instance.BeginScale(point.gameObject, 0.3f, Vector3.one, "CharacterSuitSwitch", 0.0f);
			ts.callback = this.onTweenFinished;
			
			return true;
		}
		// The popup is activated before its three buttons are looked up. If any of them is
		// missing, the method returns false with the popup left active.
		point.gameObject.SetActive(true);

		Transform normal = point.FindChild("normal");
		if (normal == null)
		{
			return false;
		}

		UIButton nomalbtn = normal.GetComponent<UIButton>();
		if (nomalbtn == null)
		{
			return false;
		}

		Transform fashion = point.FindChild("fashion");
		if (fashion == null)
		{
			return false;
		}

		UIButton fashionbtn = fashion.GetComponent<UIButton>();
		if (fashionbtn == null)
		{
			return false;
		}

		Transform soul = point.FindChild("soul");
		if (soul == null)
		{
			return false;
		}

		UIButton soulbtn = soul.GetComponent<UIButton>();
		if (soulbtn == null)
		{
			return false;
		}

		

		int appearanceType = 0;
		if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
		{
			// The role's "Appearance" property stays 0 when the role or its data object is
			// missing.
			ObjectManager.mRole.mDataObject.QueryPropInt("Appearance", ref appearanceType);
		}

		// 0 highlights normal, 2 fashion and 3 soul with the "down" sprite. Any other value leaves
		// all three sprites as they were.
		if (appearanceType == 0)
		{
			nomalbtn.normalSprite = "down";
			fashionbtn.normalSprite = "up";
			soulbtn.normalSprite = "up";
		}
		else if (appearanceType == 2)
		{
			nomalbtn.normalSprite = "up";
			fashionbtn.normalSprite = "down";
			soulbtn.normalSprite = "up";
		}
		else if (appearanceType == 3)
		{
			nomalbtn.normalSprite = "up";
			fashionbtn.normalSprite = "up";
			soulbtn.normalSprite = "down";
		}
		// Normal is always enabled. Fashion and soul depend on CheckFashion and
		// UpdateSoulBtnState.
		nomalbtn.isEnabled = true;
		fashionbtn.isEnabled = CheckFashion();
		soulbtn.isEnabled = UpdateSoulBtnState();
		
		// The opening tween scales the popup to 20 over 0.3 s. The callback is cleared so
		// finishing this tween does not hide the popup.
		CTweenScale tsOpen = TweenerManager.Instance.BeginScale(point.gameObject, 0.3f, Vector3.one * 20f, "CharacterSuitSwitch", 0.0f);
		tsOpen.callback = null;
		
		return true;
	}

	public void Dispose()
	{
	}

	~CharacterSuitSwitch()
	{
	}
}

/*
 * Drives two parts of the character panel: the army-life rank pictures with their tap-to-show
 * tips, and the fashion "phantom" windows for weapon and cloth. The army-life helpers compare a
 * level against the armyLifeStartLv..armyLifeEndLv range and the current army-life level, then set
 * textures, grey tint and tip text; the tips come from an ArmyLifePanel.GridInfoClass built per
 * tap. ShowFashionWnd is the entry point for the fashion side and switches sub-windows through
 * ShowSubWnd. It then refreshes the grids, which read m_ListWeaponCombineData and
 * m_ListClothCombineData, filled lazily by InitFashionCfgData. Several methods pick weapon or
 * cloth by which grid GameObject is active in the hierarchy, so the sub-window toggling must
 * happen before those refreshes run.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System;

public partial class CharacterPanel : IView, IDataView, IRecord
{    
    /// <summary>
    /// Only acts when lv lies in the inclusive range armyLifeStartLv..armyLifeEndLv; outside it the
    /// three pictures are left exactly as they were, neither hidden nor cleared. All three use the
    /// same level path, distinguished by the left, middle and right position values of
    /// ArmyLifePanel.UiPositionState.
    /// </summary>
    void LoadArmyLifePic(ref UITexture pic1, ref UITexture pic2, ref UITexture pic3, int lv)
    {
        // Both bounds are parsed from their stored strings on every call.
        if (lv >= UtilTools.IntParse(armyLifeStartLv) && lv <= UtilTools.IntParse(armyLifeEndLv))
        {
            pic1.gameObject.SetActive(true);
            pic2.gameObject.SetActive(true);
            pic3.gameObject.SetActive(true);

            UtilTools.SetMainTexture(pic1, UtilTools.StringBuilder(GetTexturePathByLv(lv),(int)ArmyLifePanel.UiPositionState.left));
            UtilTools.SetMainTexture(pic2, UtilTools.StringBuilder(GetTexturePathByLv(lv), (int)ArmyLifePanel.UiPositionState.middle));
            UtilTools.SetMainTexture(pic3, UtilTools.StringBuilder(GetTexturePathByLv(lv), (int)ArmyLifePanel.UiPositionState.right));
        }
    }

    /// <summary>
    /// Tints the three pictures grey when rankLv is strictly above armyLifeLv and white otherwise,
    /// so equal levels count as not grey. The same outcome is written back through isGay for the
    /// caller to reuse.
    /// </summary>
    void Set_PicGrey(ref UITexture pic1, ref UITexture pic2, ref UITexture pic3, int rankLv, int armyLifeLv, ref bool isGay)
    {
        if (rankLv > armyLifeLv)
        {
            pic1.color = ColorDefine.Grey;
            pic2.color = ColorDefine.Grey;
            pic3.color = ColorDefine.Grey;
            isGay = true;
        }
        else
        {
            pic1.color = ColorDefine.White;
            pic2.color = ColorDefine.White;
            pic3.color = ColorDefine.White;
            isGay = false;
        }
    }

    /// <summary>
    /// Acts as a toggle: a tap while the tip label is visible only hides it, and a tap while it is
    /// hidden fills, positions and shows it. The GridInfoClass is still built on both paths.
    /// Nothing happens if the picture has no parent transform.
    /// </summary>
    void SetClickGreyTipsText(ref UITexture pic,int lv,int idx,bool isOld)
    {
        Transform parentInitialPos = pic.gameObject.transform.parent;

        if (parentInitialPos != null)
        {
            // The info object compares the tapped level lv with nowArmyLifeLv to choose its
            // _ShowType.
            ArmyLifePanel.GridInfoClass info = new ArmyLifePanel.GridInfoClass(lv, nowArmyLifeLv);

            // Only the level currently in progress is given the live task numbers and counts
            // before the added properties are computed. Other levels compute them from their own
            // data alone.
            if (info._ShowType == ArmyLifePanel.ShowType.Now)
            {
                info.SetNowTaskLv(_ywTsNo,_yzTsNo,_lgTsNo);
                info.SetNowTaskTimes(_ywTsTimes,_yzTsTimes,_lgTsTimes);
                info.Set_TaskNo_Times_AddProp();
            }
            else
            {
                info.Set_TaskNo_Times_AddProp();
            }

            if (lbArmyLifeTips.gameObject.activeSelf)
            {
                lbArmyLifeTips.gameObject.SetActive(false);
            }
            else
            {
                // Padding for the tip background: the background ends up 15 units wider and 10
                // units taller than the label.
                int indicatorsBackY = 15;

                int width = 10;

                lbArmyLifeTips.gameObject.SetActive(true);

                var pos = Vector3.zero;

                // Adds the parent's local offset to the picture's local position. For example, a
                // picture at (20, 5) under a parent at (100, -40) places the tip at (120, -35); z
                // stays 0.
                pos.x = pic.transform.localPosition.x;
                pos.y = pic.transform.localPosition.y;
                pos.x += parentInitialPos.localPosition.x;
                pos.y += parentInitialPos.localPosition.y;

                lbArmyLifeTips.transform.localPosition = pos;
                // The text has to be set before the background is sized, because the size is read
                // from the label's width and height after the new text is in.
                SetArmyLifeIconClickText(idx,lv,ref info, ref lbArmyLifeTips);
                spTipsBack.SetDimensions(lbArmyLifeTips.width + indicatorsBackY, lbArmyLifeTips.height + width);
            }
        }
    }
   

    /// <summary>
    /// Maps the tapped icon index to the matching set of per-task fields (yangwei, yuanzhu or
    /// liangguan) on the info object. Any other index, or a null info or LiftInfo, leaves the label
    /// text unchanged.
    /// </summary>
    void SetArmyLifeIconClickText(int idx, int lv, ref ArmyLifePanel.GridInfoClass info, ref UILabel lb)
    {
        if (info != null && info.LiftInfo != null)
        {
            switch (idx)
            {
                case (int)IconType.yangwei:
                    SetTipsInfo(ref info, ref lb, (int)IconType.yangwei, lv, info.LiftInfo.yangWeiPropName, info._ywLastTaskLv, info._ywNowLv, info._ywLastAddProp, info._ywNowAddProp);
                    break;
                case (int)IconType.yuanzhu:
                    SetTipsInfo(ref info, ref lb, (int)IconType.yuanzhu, lv, info.LiftInfo.yuanZhuPropName, info._yzLastTaskLv, info._yzNowLv, info._yzLastAddProp, info._yzNowAddProp);
                    break;
                case (int)IconType.liangguan:
                    SetTipsInfo(ref info, ref lb, (int)IconType.liangguan, lv, info.LiftInfo.liangGuanPropName, info._lgLastTaskLv, info._lgNowLv, info._lgLastAddProp, info._lgNowAddProp);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Writes two lines into the label. The first is the task-type name, looked up by a key built
    /// from lv and taskNo, followed by the formatted task level. The second is the property name
    /// followed by its added amount.
    /// </summary>
    void SetTipsInfo(ref ArmyLifePanel.GridInfoClass info,ref UILabel lb,int taskNo,int lv,string name,int lastTaskLv,int nowTaskLv,int LastAddProp,int nowAddProp)
    {
        var typeName = TextManager.GetUIString(UtilTools.StringBuilder("ui_AmryLifeTaskType_", lv, "_", taskNo));
        string taskNoText;
        string addProp;

        // The level in progress shows the last completed task level and its bonus. AllMax shows
        // the current level and its bonus. Any other show type shows the current task level with a
        // bonus of 0.
        if (info._ShowType == ArmyLifePanel.ShowType.Now)
        {
            taskNoText = UtilTools.StringBuilder(typeName, string.Format(TextManager.GetUIString("UI600026"), lastTaskLv));
            addProp = UtilTools.StringBuilder(TextManager.GetUIString(name), TextManager.GetUIString("UI210026"), LastAddProp);
            lb.text = UILabel.ForceBR(UtilTools.StringBuilder(taskNoText, "\n", addProp));
        }
        else if (info._ShowType == (int)ArmyLifePanel.ShowType.AllMax)
        {
            taskNoText = UtilTools.StringBuilder(typeName, string.Format(TextManager.GetUIString("UI600026"), nowTaskLv));
            addProp = UtilTools.StringBuilder(TextManager.GetUIString(name), TextManager.GetUIString("UI210026"), nowAddProp);
            lb.text = UILabel.ForceBR(UtilTools.StringBuilder(taskNoText, "\n", addProp));
        }
        else
        {
            taskNoText = UtilTools.StringBuilder(typeName, string.Format(TextManager.GetUIString("UI600026"), nowTaskLv));
            addProp = UtilTools.StringBuilder(TextManager.GetUIString(name), TextManager.GetUIString("UI210026"), 0);
            lb.text = UILabel.ForceBR(UtilTools.StringBuilder(taskNoText, "\n", addProp));
        }
    }

    /// <summary>
    /// The salary button is hidden only when selfRankIndex is 0, and shown for every other rank
    /// index.
    /// </summary>
    void SetFengLvBtn()
    {
        if (selfRankIndex == 0)
        {
            fengLuBtn.gameObject.SetActive(false);
        }
        else
        {
            fengLuBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Below the army-life start level, the covering front object is shown and the button is
    /// disabled. From the start level upward, the cover is removed and the button is enabled.
    /// </summary>
    void SetArmyLifeBtn()
    {
        if (selfRankIndex < UtilTools.IntParse(armyLifeStartLv))
        {
            amryLifeClickFront.SetActive(true);
            amryLifeBtn.isEnabled = false;
        }
        else
        {
            amryLifeClickFront.SetActive(false);
            amryLifeBtn.isEnabled = true;
        }
    }

    void OnDragFinished()
    {
    }

    /// <summary>
    /// Counts the equipment as present whenever the equipment-info lookup for the EquipDLFaBao slot
    /// returns a non-null entry.
    /// </summary>
    bool IsHasFabaoEqu()
    {
        var packInfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(PlayerEquipKind.EquipDLFaBao);
        if (packInfo == null)
            return false;

        return true;
    }

    /// <summary>
    /// Shows or hides the FaBao main tag sprite. The sub-panel is created or re-initialised only
    /// when the equipment exists.
    /// </summary>
    void SetFabaoEqu()
    {
        if (IsHasFabaoEqu())
        {
            mMainTagSprites[(int)MainTagIndex.FaBao].gameObject.SetActive(true);
            CreateFabaoPanel();
        }
        else
        {
            mMainTagSprites[(int)MainTagIndex.FaBao].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The MagicWeaponPanel is constructed once. Later calls re-run InitPanel on the same instance
    /// with the FaBao sub-UI transform instead of building a new panel.
    /// </summary>
    void CreateFabaoPanel()
    {
        if (mFaBaoPanel == null)
        {
            mFaBaoPanel = new MagicWeaponPanel(mSubUI[(int)MainTagIndex.FaBao].transform);
        }
        else
        {
            mFaBaoPanel.InitPanel(mSubUI[(int)MainTagIndex.FaBao].transform);
        }
    }

    /// <summary>
    /// When the Rank tag sprite is hidden, the cloth, designation and FaBao objects move up one
    /// slot (third, fourth, fifth). When it is shown, they sit at fourth, fifth and sixth. The Rank
    /// tag's active state must therefore be set before this is called.
    /// </summary>
    void IfRankOpen()
    {
        if (!mMainTagSprites[(int)MainTagIndex.Rank].gameObject.activeSelf)
        {
            clothObj.transform.localPosition = thirdPos;
            designationObj.transform.localPosition = forthPos;
            mFaBaoObj.transform.localPosition = fifthPos;
        }
        else
        {
            clothObj.transform.localPosition = forthPos;
            designationObj.transform.localPosition = fifthPos;
            mFaBaoObj.transform.localPosition = sixPos;
        }
    }


    private void RequestPhantomStatus()
    {
        // Sends a facade custom message carrying only the GET_PHANTOM_STATUS operation code.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { (int)OperateFacade.CLIENT_FACADE_GET_PHANTOM_STATUS });
    }

    /// <summary>
    /// With bShow false, only the named sub-window is hidden, and no data or buttons are touched.
    /// With bShow true, each window type sets its own mix of sibling windows, left-hand buttons and
    /// data refreshes.
    /// </summary>
    private void ShowFashionWnd(eFashionWndType eWndType, bool bShow)
    {
        if (bShow)
        {
            if (eWndType == eFashionWndType.Fashion)
            {
                // The Fashion view uses the plain weapon and cloth buttons and hides the
                // dictionary equip objects. The Appearance view swaps these two sets.
                LoadAllAppearanceData();
                m_ClothCbtn.SetActive(true);
                m_ClothWbtn.SetActive(true);
                m_dicEquipW.SetActive(false);
                m_dicEquipC.SetActive(false);

                ShowSubWnd(eFashionWndType.Fashion, true);
                ShowSubWnd(eFashionWndType.Appearance, false);
                ShowSubWnd(eFashionWndType.Phantom, false);
                if (!m_ClothDicBtn.activeInHierarchy)
                {
                    m_ClothDicBtn.SetActive(true);
                }

                // Asks for a fresh phantom status each time the Fashion window opens.
                RequestPhantomStatus();
                OnShowAblity();

                // Starts from empty ids, fills them with the equipped weapon and cloth fashion
                // ids, and resolves each to its appearance data. The left slots receive copies
                // made by CopyAppearanceData rather than the looked-up objects.
                string strWeaponFashionId = string.Empty;
                string strClothFashionId = string.Empty;
                GetEquipedFashionId(ref strWeaponFashionId, ref strClothFashionId);
                CharacterappearanceDataVo weaponData = CharacterDataManager.GetAppearanceDataById(strWeaponFashionId);
                CharacterappearanceDataVo clothData = CharacterDataManager.GetAppearanceDataById(strClothFashionId);
                setLeftEquip(m_ClothWbtn.transform, CopyAppearanceData(weaponData), false);
                setLeftEquip(m_ClothCbtn.transform, CopyAppearanceData(clothData), false);
            }
            else if (eWndType == eFashionWndType.Appearance)
            {
                ShowSubWnd(eFashionWndType.Fashion, false);
                ShowSubWnd(eFashionWndType.Appearance, true);

                m_ClothCbtn.SetActive(false);
                m_ClothWbtn.SetActive(false);
                m_dicEquipW.SetActive(true);
                m_dicEquipC.SetActive(true);

                LoadAllAppearanceData();
            }
            else if (eWndType == eFashionWndType.Phantom)
            {
                // Opening Phantom defaults to the weapon tab: the weapon sub-window is shown, the
                // cloth and recharge-bag windows are hidden, and the tab check states are set to
                // match. This must come before UpdatePhantomWeaponData and UpdatePhantomPropData,
                // which choose weapon or cloth from the active grid.
                ShowSubWnd(eFashionWndType.Fashion, false);
                ShowSubWnd(eFashionWndType.Phantom, true);
                ShowSubWnd(eFashionWndType.Phantom_Weapon, true);
                ShowSubWnd(eFashionWndType.Phantom_Cloth, false);
                ShowSubWnd(eFashionWndType.Phantom_Recharge_Bag, false);

                UpdatePhantomWeaponData();
                UpdatePhantomPropData();
                ShowEffectChooseWnd(false);

                SetBtnCheckStatus(m_TabPhantomWeapon, true);
                SetBtnCheckStatus(m_TabPhantomCloth, false);
                if (!m_BtnCloseCombine.activeInHierarchy)
                {
                    m_BtnCloseCombine.SetActive(true);
                }
                // Recomputes which combine nodes are open, using the configured open list and the
                // player's shortcut skills.
                UpdatePhantomOpenStatus();
            }
            else if (eWndType == eFashionWndType.Phantom_Weapon)
            {
                ShowSubWnd(eFashionWndType.Phantom_Weapon, true);
                ShowSubWnd(eFashionWndType.Phantom_Cloth, false);

                UpdatePhantomWeaponData();
                UpdatePhantomPropData();
                ShowEffectChooseWnd(false);

                SetBtnCheckStatus(m_TabPhantomWeapon, true);
                SetBtnCheckStatus(m_TabPhantomCloth, false);

                // Re-applies the stored weapon finish timestamp, so the remaining-time text is
                // recomputed against the current local time whenever the tab is shown.
                UpdatePhantomLeftTime(EQUIPTYPE_WEAPON, m_lPhantomWeaponFinishTime);
            }
            else if (eWndType == eFashionWndType.Phantom_Cloth)
            {
                ShowSubWnd(eFashionWndType.Phantom_Weapon, false);
                ShowSubWnd(eFashionWndType.Phantom_Cloth, true);

                UpdatePhantomClothData();
                UpdatePhantomPropData();
                ShowEffectChooseWnd(false);

                SetBtnCheckStatus(m_TabPhantomWeapon, false);
                SetBtnCheckStatus(m_TabPhantomCloth, true);

                // Same as the weapon tab, but with the stored cloth finish timestamp.
                UpdatePhantomLeftTime(EQUIPTYPE_CLOTH, m_lPhantomClothFinishTime);
            }
            else if (eWndType == eFashionWndType.Phantom_Effect_Unlock)
            {
                ShowSubWnd(eFashionWndType.Phantom_Effect_Unlock, true);

                UpdateCombineUnlockData();
            }
            else if (eWndType == eFashionWndType.Phantom_Recharge_Bag)
            {
                ShowSubWnd(eFashionWndType.Phantom_Recharge_Bag, true);

                UpdateRechargeBagData();
            }
        }
        else
        {
            ShowSubWnd(eWndType, false);
        }
    }

    /// <summary>
    /// Window types not registered in m_DicFashionWnd are ignored. SetActive is only called when
    /// the hierarchy-active state differs from the requested one.
    /// </summary>
    private void ShowSubWnd(eFashionWndType eWndType, bool bShow)
    {
        if (m_DicFashionWnd.ContainsKey(eWndType) && m_DicFashionWnd[eWndType].activeInHierarchy != bShow)
        {
            m_DicFashionWnd[eWndType].SetActive(bShow);
        }
    }

    /// <summary>
    /// Stores the timestamp for the given equip type and refreshes that type's "phantom" child,
    /// both remaining-time labels, the invalid tip and the validity flag. Any other strEquipType
    /// changes nothing. A timestamp of 0 or below marks the phantom as invalid.
    /// </summary>
    private void UpdatePhantomLeftTime(string strEquipType, long lFinishTimeStamp)
    {
        if (strEquipType == EQUIPTYPE_WEAPON)
        {
            m_lPhantomWeaponFinishTime = lFinishTimeStamp;
            // Assumes the weapon button has a child named "phantom".
            Transform trans = m_ClothWbtn.transform.FindChild("phantom");

            if (m_lPhantomWeaponFinishTime <= 0)
            {
                trans.gameObject.SetActive(false);
                m_LblPhantomLeftTimeW.gameObject.SetActive(false);
                m_LblWeaponPhantomLeftTime.gameObject.SetActive(false);
                m_ObjWPhantomInvalidTip.SetActive(true);
                m_IsWeaponPhantomValid = false;
            }
            else
            {
                m_ObjWPhantomInvalidTip.SetActive(false);

                trans.gameObject.SetActive(true);
                m_LblWeaponPhantomLeftTime.gameObject.SetActive(true);
                m_LblPhantomLeftTimeW.gameObject.SetActive(true);

                DateTime finishtime = GameDefine.ConvertSecsToDateTime(lFinishTimeStamp);
                DateTime nowtime = GameDefine.GetLocalDataTime();
                TimeSpan leftTimeSpan = finishtime.Subtract(nowtime);

                string strShowText = string.Empty;
                // Picks the unit from the remaining span. Whole days are shown when at least one
                // full day is left, for example 2 days 5 hours shows 2. Otherwise whole hours are
                // shown, for example 3 h 20 min shows 3. Under one hour shows "< 1", and so does a
                // finish time already passed, because its Hours value is negative.
                if ((long)leftTimeSpan.TotalDays > 0)
                {
                    strShowText = TextManager.GetString("UICharacter_Appearance28", (long)leftTimeSpan.TotalDays);
                }
                else if (leftTimeSpan.Hours > 0)
                {
                    strShowText = TextManager.GetString("UICharacter_Appearance29", (long)leftTimeSpan.TotalHours);
                }
                else
                {
                    strShowText = TextManager.GetString("UICharacter_Appearance29", "< 1");
                }

                m_LblPhantomLeftTimeW.text = strShowText;
                // The long label puts a UI prefix string in front of the same text the short label
                // shows.
                m_LblWeaponPhantomLeftTime.text = UtilTools.StringBuilder(TextManager.GetUIString("UICharacter_Appearance33"), strShowText);

                m_IsWeaponPhantomValid = true;
            }
        }
        else if (strEquipType == EQUIPTYPE_CLOTH)
        {
            m_lPhantomClothFinishTime = lFinishTimeStamp;
            // Mirrors the weapon branch using the cloth button, cloth labels, cloth invalid tip
            // and m_IsClothPhantomValid.
            Transform trans = m_ClothCbtn.transform.FindChild("phantom");

            if (m_lPhantomClothFinishTime <= 0)
            {
                trans.gameObject.SetActive(false);
                m_LblPhantomLeftTimeC.gameObject.SetActive(false);
                m_LblClothPhantomLeftTime.gameObject.SetActive(false);
                m_ObjCPhantomInvalidTip.SetActive(true);
                m_IsClothPhantomValid = false;
            }
            else
            {
                m_ObjCPhantomInvalidTip.SetActive(false);

                trans.gameObject.SetActive(true);
                m_LblClothPhantomLeftTime.gameObject.SetActive(true);
                m_LblPhantomLeftTimeC.gameObject.SetActive(true);

                DateTime finishtime = GameDefine.ConvertSecsToDateTime(lFinishTimeStamp);
                DateTime nowtime = GameDefine.GetLocalDataTime();
                TimeSpan leftTimeSpan = finishtime.Subtract(nowtime);

                string strShowText = string.Empty;
                // Same day, hour and "< 1" choice as the weapon branch.
                if ((long)leftTimeSpan.TotalDays > 0)
                {
                    strShowText = TextManager.GetString("UICharacter_Appearance28", (long)leftTimeSpan.TotalDays);
                }
                else if (leftTimeSpan.Hours > 0)
                {
                    strShowText = TextManager.GetString("UICharacter_Appearance29", (long)leftTimeSpan.TotalHours);
                }
                else
                {
                    strShowText = TextManager.GetString("UICharacter_Appearance29", "< 1");
                }

                m_LblPhantomLeftTimeC.text = strShowText;
                m_LblClothPhantomLeftTime.text = UtilTools.StringBuilder(TextManager.GetUIString("UICharacter_Appearance33"), strShowText);

                m_IsClothPhantomValid = true;
            }
        }
    }

    /// <summary>
    /// Rebuilds the weapon grid from the combine list, building the list from config first if it is
    /// empty. If nothing is selected after the view update, the first row is selected. The effect
    /// refresh then acts on whichever row is selected.
    /// </summary>
    private void UpdatePhantomWeaponData()
    {
        m_GridPhantomWeapon.ClearCustomGrid();
        if (m_ListWeaponCombineData.Count == 0)
        {
            InitFashionCfgData();
        }

        for (int i = 0; i < m_ListWeaponCombineData.Count; ++i)
        {
            m_GridPhantomWeapon.AddCustomData(m_ListWeaponCombineData[i]);
        }

        m_GridPhantomWeapon.UpdateCustomView();

        if (m_GridPhantomWeapon.GetSelected() == null)
        {
            m_GridPhantomWeapon.SetSelect(0);
        }
        UpdatePhantomEffect(eFashionWndType.Phantom_Weapon);
    }

    /// <summary>
    /// Cloth counterpart of UpdatePhantomWeaponData, using the cloth grid and
    /// m_ListClothCombineData.
    /// </summary>
    private void UpdatePhantomClothData()
    {
        m_GridPhantomCloth.ClearCustomGrid();
        if (m_ListClothCombineData.Count == 0)
        {
            InitFashionCfgData();
        }

        for (int i = 0; i < m_ListClothCombineData.Count; ++i)
        {
            m_GridPhantomCloth.AddCustomData(m_ListClothCombineData[i]);
        }

        m_GridPhantomCloth.UpdateCustomView();

        if (m_GridPhantomCloth.GetSelected() == null)
        {
            m_GridPhantomCloth.SetSelect(0);
        }
        UpdatePhantomEffect(eFashionWndType.Phantom_Cloth);
    }

    /// <summary>
    /// Clears and rebuilds both combine lists from config. Weapon gets four nodes, one per effect
    /// position from 1 to 4. Cloth gets one node, at the EquipDLFashionCloth position. A node is
    /// added even when its config list is null or empty, and in that case its selection and
    /// nEffectPos are left unset.
    /// </summary>
    private void InitFashionCfgData()
    {
        m_ListWeaponCombineData.Clear();
        for (int i = 1; i <= 4; ++i)
        {
            stFashionPhantomNode node = new stFashionPhantomNode();
            node.list = CharacterDataManager.GetFashionphantomDataByIndexAndType(EQUIPTYPE_WEAPON, i);
            if (node.list != null && node.list.Count > 0)
            {
                // Skills count as unlocked for the whole position when a shortcut skill id is
                // bound to that same position index.
                bool isUnlockSkill = !string.IsNullOrEmpty(SkillData.GetShortCutSkill(i));
                for (int j = 0; j < node.list.Count; ++j)
                {
                    // Entries whose upper-cased ID contains DEFAULT_EFFECT_FASHIONID always start
                    // with their effect unlocked.
                    if (node.list[j].ID.ToUpper().Contains(DEFAULT_EFFECT_FASHIONID))
                    {
                        node.list[j].UnlockEffect = true;
                    }
                    node.list[j].UnlockSkill = isUnlockSkill;
                }
                // The first config entry is the initial selection for each non-empty node.
                node.m_CurSelectFashionDataVo = node.list[0];
                node.nEffectPos = i;
            }

            m_ListWeaponCombineData.Add(node);
        }

        m_ListClothCombineData.Clear();
        // This loop runs exactly once, because the start and end bounds are the same value.
        for (int i = (int)EnumEquipDL.EquipDLFashionCloth; i <= (int)EnumEquipDL.EquipDLFashionCloth; ++i)
        {
            stFashionPhantomNode node = new stFashionPhantomNode();
            node.list = CharacterDataManager.GetFashionphantomDataByIndexAndType(EQUIPTYPE_CLOTH, i);
            if (node.list != null && node.list.Count > 0)
            {
                node.m_CurSelectFashionDataVo = node.list[0];
                node.nEffectPos = i;
            }
            m_ListClothCombineData.Add(node);
        }
    }

    /// <summary>
    /// Applies a comma-separated list of unlocked effect ids to the one combine node at nEffectPos.
    /// It also makes the entry whose ID equals strCurFashionId that node's current selection.
    /// Positions at or above EquipDLFashionCloth search the cloth list, and lower positions search
    /// the weapon list.
    /// </summary>
    private void SetUnlockEffectInfo(int nEffectPos, string strUnlockEffects,string strCurFashionId)
    {
        // After InitFashionCfgData, the weapon list always holds four nodes and the cloth list
        // one, so this rebuild only runs when one of them has never been filled or has been
        // cleared.
        if (m_ListWeaponCombineData.Count == 0 || m_ListClothCombineData.Count == 0)
        {
            InitFashionCfgData();
        }

        if (nEffectPos >= (int)EnumEquipDL.EquipDLFashionCloth)
        {
            stFashionPhantomNode node = null;
            for (int i = 0; i < m_ListClothCombineData.Count; ++i)
            {
                node = m_ListClothCombineData[i];
                if (node != null && node.nEffectPos == nEffectPos)
                {
                    string[] arrUnlockEffectIds = UtilTools.Split(strUnlockEffects, ',');
                    if (arrUnlockEffectIds != null && arrUnlockEffectIds.Length > 0)
                    {
                        List<FashionphantomDataVo> phantomList = node.list;
                        FashionphantomDataVo vo = null;
                        for (int j = 0; j < phantomList.Count; ++j)
                        {
                            vo = phantomList[j];
                            // Cloth entries also unlock whenever their ID contains the default
                            // marker. The inner loop stops at the first matching id, so duplicate
                            // ids in the list have no extra effect.
                            for (int n = 0; n < arrUnlockEffectIds.Length; n++)
                            {
                                if (vo.ID.ToUpper().Contains(DEFAULT_EFFECT_FASHIONID) || vo.ID == arrUnlockEffectIds[n])
                                {
                                    vo.UnlockEffect = true;
                                    break;
                                }
                            }
                            // When several entries could match, the last matching entry in list
                            // order becomes the selection. Selections from earlier calls stay in
                            // place if no entry matches strCurFashionId.
                            if (vo.ID == strCurFashionId)
                            {
                                node.m_CurSelectFashionDataVo = vo;
                            }
                        }
                    }

                    // Falls back to the node's first entry when nothing has been selected yet.
                    if (node.m_CurSelectFashionDataVo == null)
                    {
                        node.m_CurSelectFashionDataVo = node.list[0];
                    }
                    // Stops after the first node with the requested position.
                    break;
                }
            }
        }
        else
        {
            stFashionPhantomNode node = null;
            for (int i = 0; i < m_ListWeaponCombineData.Count; ++i)
            {
                node = m_ListWeaponCombineData[i];
                if (node != null && node.nEffectPos == nEffectPos)
                {
                    string[] arrUnlockEffectIds = UtilTools.Split(strUnlockEffects, ',');

                    if (arrUnlockEffectIds != null && arrUnlockEffectIds.Length > 0)
                    {
                        List<FashionphantomDataVo> phantomList = node.list;
                        FashionphantomDataVo vo = null;
                        for (int j = 0; j < phantomList.Count; ++j)
                        {
                            vo = phantomList[j];
                            // Weapon entries are matched only against the given ids.
                            // Default-marker entries already had their effect unlocked in
                            // InitFashionCfgData.
                            for (int n=0;n<arrUnlockEffectIds.Length;n++)
                            {
                                if (vo.ID == arrUnlockEffectIds[n])
                                {
                                    vo.UnlockEffect = true;
                                    break;
                                }
                            }
                            if (vo.ID == strCurFashionId)
                            {
                                node.m_CurSelectFashionDataVo = vo;
                            }
                        }
                    }

                    if (node.m_CurSelectFashionDataVo == null)
                    {
                        node.m_CurSelectFashionDataVo = node.list[0];
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Lists what unlocks the entry selected in the effect-choose grid: its FashionBox first, then
    /// its FashionItem, skipping empty ones, and then selects the first row. If neither the weapon
    /// grid nor the cloth grid is active, or nothing is selected, the unlock grid is left
    /// unchanged.
    /// </summary>
    private void UpdateCombineUnlockData()
    {
        FashionphantomDataVo chooseVo = null;
        if (m_GridPhantomWeapon.gameObject.activeInHierarchy)
        {
            chooseVo = m_GridPhantomChoose.GetSelected() as FashionphantomDataVo;
        }
        else if (m_GridPhantomCloth.gameObject.activeInHierarchy)
        {
            chooseVo = m_GridPhantomChoose.GetSelected() as FashionphantomDataVo;
        }

        if (chooseVo != null)
        {
            m_GridPhantomUnlock.ClearCustomGrid();
            if (!string.IsNullOrEmpty(chooseVo.FashionBox))
            {
                m_GridPhantomUnlock.AddCustomData(chooseVo.FashionBox);
            }
            if (!string.IsNullOrEmpty(chooseVo.FashionItem))
            {
                m_GridPhantomUnlock.AddCustomData(chooseVo.FashionItem);
            }
            m_GridPhantomUnlock.UpdateCustomView();
            m_GridPhantomUnlock.SetSelect(0);
        }
    }

    /// <summary>
    /// Fills the recharge grid with box-kind pack items that belong to a phantom fashion of the
    /// active equip type. Each row is flagged by whether that fashion id is already in the unlocked
    /// bag list for that type. The confirm button is shown only when at least one row was added.
    /// </summary>
    private void UpdateRechargeBagData()
    {
        m_RechargeItemSelect.SetActive(false);

        List<FashionphantomDataVo> phantomList = CharacterDataManager.GetFashionphantomDataByJob();
        FashionphantomDataVo dataVo = null;
        m_GridPhantomRecharge.ClearCustomGrid();
        bool isUnlock = false;
        Dictionary<string, PackItemInfo> dicCertainKindItems = PackageDataManager.Instance.GetCertainKindOfItems("BoxItem");
        List<string> keyList = new List<string>(dicCertainKindItems.Keys);

        List<object> unlockedList = null;
        string strEquipType = string.Empty;
        // The active grid decides both the unlocked list and the equip type that phantom entries
        // must match.
        if (m_GridPhantomWeapon.gameObject.activeInHierarchy)
        {
            unlockedList = m_bagWeaponList;
            strEquipType = CharacterPanel.EQUIPTYPE_WEAPON;
        }
        else if (m_GridPhantomCloth.gameObject.activeInHierarchy)
        {
            unlockedList = m_bagClothList;
            strEquipType = CharacterPanel.EQUIPTYPE_CLOTH;
        }

        // For each pack item, the first non-default config entry of the right type whose
        // FashionItem or FashionBox id equals the item id produces one row, so each pack item
        // yields at most one row. For example, a pack item whose id matches only some entry's
        // FashionBox gets one row tied to that entry's fashion id.
        for (int i = 0; i < keyList.Count; ++i)
        {
            PackItemInfo packItem = dicCertainKindItems[keyList[i]];
            for (int j = 0; j < phantomList.Count; ++j)
            {
                dataVo = phantomList[j];
                // Default-effect entries and entries of the other equip type are never offered for
                // recharge.
                if (dataVo.ID.ToUpper().Contains(DEFAULT_EFFECT_FASHIONID) || dataVo.EquipType != strEquipType)
                {
                    continue;
                }

                isUnlock = false;
                for (int k = 0; k < unlockedList.Count; ++k)
                {
                    FashionInfo unlockedDataVo = unlockedList[k] as FashionInfo;
                    if (unlockedDataVo != null && unlockedDataVo.ID == dataVo.ID)
                    {
                        isUnlock = true;
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(dataVo.FashionItem) && packItem.itemId == dataVo.FashionItem)
                {
                    // The row copies the pack item's identity and icon and takes the fashion id,
                    // type and unlock time bonus from the config entry. It starts unselected.
                    stRechargeBagItem rechargeItem = new stRechargeBagItem { itemId = packItem.itemId, uniqueId = packItem.uniqueId, quality = packItem.quality, iconPath = packItem.iconPath, isUnlock = isUnlock };
                    rechargeItem.strFashionId = dataVo.ID;
                    rechargeItem.strItemType = dataVo.EquipType;
                    rechargeItem.isSelected = false;
                    rechargeItem.strAddTime = dataVo.UnLockGiveTime;

                    m_GridPhantomRecharge.AddCustomData(rechargeItem);
                    break;
                }
                else if (!string.IsNullOrEmpty(dataVo.FashionBox) && packItem.itemId == dataVo.FashionBox)
                {
                    stRechargeBagItem rechargeItem = new stRechargeBagItem { itemId = packItem.itemId, uniqueId = packItem.uniqueId, quality = packItem.quality, iconPath = packItem.iconPath, isUnlock = isUnlock };
                    rechargeItem.strFashionId = dataVo.ID;
                    rechargeItem.strItemType = dataVo.EquipType;
                    rechargeItem.isSelected = false;
                    rechargeItem.strAddTime = dataVo.UnLockGiveTime;

                    m_GridPhantomRecharge.AddCustomData(rechargeItem);
                    break;
                }
            }
            // The grid view is refreshed once per pack item, inside the outer loop.
            m_GridPhantomRecharge.UpdateCustomView();
        }


        // The added-time label starts at 0 when rows exist. Otherwise a no-items message replaces
        // it.
        if (m_GridPhantomRecharge.mDataSource!=null && m_GridPhantomRecharge.mDataSource.Count > 0)
        {
            m_BtnRechargeConfirm.SetActive(true);
            m_LblAddPhantomTime.text = TextManager.GetString("UICharacter_Appearance26",0);
        }
        else
        {
            m_BtnRechargeConfirm.SetActive(false);
            m_LblAddPhantomTime.text = TextManager.GetString("UICharacter_Appearance40");
        }
    }

    /// <summary>
    /// Hides the effect-choose window and then replays the currently selected grid item of the
    /// requested tab through OnGridPhantomChanged, so the effect display follows the selection.
    /// Nothing further happens if that grid has no selected item.
    /// </summary>
    private void UpdatePhantomEffect(eFashionWndType eWndType)
    {
        ShowEffectChooseWnd(false);
        Transform selectedTran = null;
        if (eWndType == eFashionWndType.Phantom_Weapon)
        {
            selectedTran = m_GridPhantomWeapon.GetSelectedItem();
        }
        else if (eWndType == eFashionWndType.Phantom_Cloth)
        {
            selectedTran = m_GridPhantomCloth.GetSelectedItem();
        }

        if (selectedTran != null)
        {
            UIGridItem fashionItem = selectedTran.GetComponent<UIGridItem>();
            OnGridPhantomChanged(fashionItem);
        }
    }

    private void UpdatePhantomPropData()
    {
        // Slot 0 is the weapon and slot 1 is the cloth. A locked fashion id takes priority, and
        // the worn one is used only when the locked entry is exactly an empty string.
        string strWeaponId = m_currentLock[0] == string.Empty ? m_currentPuton[0] : m_currentLock[0];
        string strClothId = m_currentLock[1] == string.Empty ? m_currentPuton[1] : m_currentLock[1];

        m_GridPhantomProp.ClearCustomGrid();

        List<object> listbaseProp = new List<object>();
        List<object> listPhantomProp = new List<object>();

        // The enable flag shown on every row is the validity computed by UpdatePhantomLeftTime for
        // the active type, so that method needs to have run first for current values.
        bool isEnable = false;
        if (m_GridPhantomWeapon.gameObject.activeInHierarchy)
        {
            if (!string.IsNullOrEmpty(strWeaponId))
            {
                FashionInfo weaponFashion = ItemManager.GetFashionDataByID(strWeaponId);
                if (weaponFashion != null)
                {
                    listbaseProp = ClothTipPanel.GetFashionProp(weaponFashion.property);
                    listPhantomProp = ClothTipPanel.GetFashionPhantomProp(weaponFashion.PhantomPackage);
                }
            }

            isEnable = m_IsWeaponPhantomValid;
        }
        else if (m_GridPhantomCloth.gameObject.activeInHierarchy)
        {
            if (!string.IsNullOrEmpty(strClothId))
            {
                FashionInfo clothFashion = ItemManager.GetFashionDataByID(strClothId);
                if (clothFashion != null)
                {
                    listbaseProp = ClothTipPanel.GetFashionProp(clothFashion.property);
                    listPhantomProp = ClothTipPanel.GetFashionPhantomProp(clothFashion.PhantomPackage);
                }
            }
            isEnable = m_IsClothPhantomValid;
        }

        // Pairs base and phantom properties by ValueName into rows of [base, phantom, enabled]. A
        // base property without a phantom partner gets a phantom value of "0". Matched phantom
        // entries are removed so they are not listed again. For example, base {Atk 100, Def 50}
        // and phantom {Atk 20, Hp 30} give the rows (Atk 100, Atk 20), (Def 50, Def 0) and (Hp 0,
        // Hp 30).
        for (int i = 0; i < listbaseProp.Count; ++i)
        {
            object[] rowData = new object[3];
            BasePackInfo packItem = listbaseProp[i] as BasePackInfo;
            BasePackInfo matchedPackItem = null;
            if (packItem != null)
            {
                for (int j = 0; j < listPhantomProp.Count; ++j)
                {
                    BasePackInfo phantomPackItem = listPhantomProp[j] as BasePackInfo;
                    if (phantomPackItem.ValueName == packItem.ValueName)
                    {
                        matchedPackItem = phantomPackItem;
                        listPhantomProp.RemoveAt(j);
                    }
                }
            }

            if (matchedPackItem == null)
            {
                matchedPackItem = new BasePackInfo();
                matchedPackItem.ValueName = packItem.ValueName;
                matchedPackItem.ValueNum = "0";
            }

            rowData[0] = packItem;
            rowData[1] = matchedPackItem;
            rowData[2] = isEnable;
            m_GridPhantomProp.AddCustomData(rowData);
        }

        // Phantom properties left unmatched are listed after the base rows, each with a base value
        // of "0".
        for (int i = 0; i < listPhantomProp.Count; ++i)
        {
            object[] rowData = new object[3];
            BasePackInfo packItem = listPhantomProp[i] as BasePackInfo;
            if (packItem != null)
            {
                BasePackInfo emptyPackItem = new BasePackInfo();
                emptyPackItem.ValueName = packItem.ValueName;
                emptyPackItem.ValueNum = "0";
                rowData[0] = emptyPackItem;
                rowData[1] = packItem;
                rowData[2] = isEnable;
                m_GridPhantomProp.AddCustomData(rowData);
            }
        }
        m_GridPhantomProp.UpdateCustomView();
    }

    /// <summary>
    /// Reads the comma-separated "FashionPhantomOpen" config of effect positions and recomputes
    /// isFunOpen on every combine node. When the config value is empty, existing flags are left
    /// untouched. For example, with "1,3" only weapon nodes 1 and 3 can open, and each does so only
    /// if its shortcut skill resolves to skill info.
    /// </summary>
    private void UpdatePhantomOpenStatus()
    {
        string strConfigPhantomOpenId = GameConfigManager.GetConfigDataById("FashionPhantomOpen");

        if (!string.IsNullOrEmpty(strConfigPhantomOpenId))
        {
            string[] arrOpenKey = UtilTools.Split(strConfigPhantomOpenId, ',');

            if (m_ListWeaponCombineData.Count == 0 || m_ListClothCombineData.Count == 0)
            {
                InitFashionCfgData();
            }

            if (arrOpenKey != null && arrOpenKey.Length > 0)
            {
                for (int i = 0; i < m_ListWeaponCombineData.Count; ++i)
                {
                    // Each flag is reset before the check, so positions no longer listed in the
                    // config close again.
                    m_ListWeaponCombineData[i].isFunOpen = false;
                    for (int j = 0; j < arrOpenKey.Length; ++j)
                    {
                        if (UtilTools.IntParse(arrOpenKey[j]) == m_ListWeaponCombineData[i].nEffectPos)
                        {
                            // A weapon position needs both a listing in the config and a
                            // resolvable skill in the matching shortcut slot.
                            string strSkillId = SkillData.GetShortCutSkill(m_ListWeaponCombineData[i].nEffectPos);
                            SkillData.SkillInfo info = SkillData.GetSkillInfo(strSkillId);
                            if (info != null)
                            {
                                m_ListWeaponCombineData[i].isFunOpen = true;
                            }
                            break;
                        }
                    }
                }

                for (int i = 0; i < m_ListClothCombineData.Count; ++i)
                {
                    m_ListClothCombineData[i].isFunOpen = false;
                    for (int j = 0; j < arrOpenKey.Length; ++j)
                    {
                        // Cloth nodes need only be listed. No skill check applies to them.
                        if (UtilTools.IntParse(arrOpenKey[j]) == m_ListClothCombineData[i].nEffectPos)
                        {
                            m_ListClothCombineData[i].isFunOpen = true;
                            break;
                        }
                    }
                }
            }
        }
    }
}

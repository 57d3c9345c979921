/*
 * Handles clicks and drags on the character panel, and keeps the gold, ingot and bag views in step
 * with server record and pack notifications. OnClick first hides popups the click should dismiss
 * (the ability tip, the switch-button sprite, the title chooser). It then compares the sender by
 * reference against each widget in one long if/else chain, so only the first match acts. Most
 * branches open or close views, or send GameCommand.SendCustom requests whose object arrays carry
 * numeric codes. The record callbacks look up the current player on first use and read the
 * "capital_rec" rows into mGold and mIngot. The pack callback updates mLAPackItemInfo and the
 * grid, but does nothing while b_packRefreshLock is set, and the clear-up button sets that flag.
 */
using System;
using SysUtils;
using UnityEngine;

public partial class CharacterPanel : IView, IDataView, IRecord
{
    /// <summary>
    /// Single click entry point for every widget on the panel. The popup-hiding steps at the top
    /// run before dispatch, whatever was clicked. Any click that matches no widget falls through to
    /// the last branch, which forwards it to the FaBao panel only while that tab is current.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        // The ability tip is hidden on every click. The ability branch below turns it back on when
        // an ability icon was the sender.
        if (mAblityTip != null)
            mAblityTip.SetActive(false);

        // Any click other than the switch button resets the switch button's "Sprite" child to unit
        // scale and hides it.
        if (sender != mSwitchBtns.gameObject)
        {
            Transform outNothingSprite = mSwitchBtns.FindChild("Sprite");
            // If the switch button has no "Sprite" child, the whole click is dropped here, so no
            // branch below runs for any sender other than the switch button.
            if (outNothingSprite == null)
            {
                return;
            }
            if (outNothingSprite.gameObject.activeSelf == true)
            {
                outNothingSprite.transform.localScale = Vector3.one;
                outNothingSprite.gameObject.SetActive(false);
            }
        }

        // The title chooser closes on any click except its own toggle button. That button's branch
        // further down opens and closes it itself.
        if (sender != m_chooseTitle)
        {
            if (m_chooseFatherPoint.activeSelf == true)
            {
                m_chooseFatherPoint.SetActive(false);
            }
        }

        if (sender == mbtnClose.gameObject)
        {
            GUIManager.DestroyView<CharacterPanel>();
        }
        else if (sender == m_soulSpriteBtn.gameObject)
        {
            // On the fashion tab the soul button shows the appearance description, fed with the
            // current counts of bag weapons and bag clothes. On other tabs it shows the soul
            // attributes. In both cases the model display is then set with false.
            if (mCurrentMainTag == CharacterTagType.FashionCloth)
            {
                //外观描述
                SoulDescriptionTip.ShowAppearanceDescription(m_soulDescriptionPanel, m_panelKey, m_bagWeaponList.Count, m_bagClothList.Count);//显示
            }
            else
            {
                SoulDescriptionTip.ShowSoulDescription(m_soulDescriptionPanel, m_panelKey);      //元神属性
            }
            ModelDisplayAssembler.ShowModel(m_panelKey, false);                                   //角色的模型显示设置
        }
        else if (sender == m_BtnAppearanceProp)
        {
            SoulDescriptionTip.ShowAppearanceDescription(m_soulDescriptionPanel, m_panelKey, m_bagWeaponList.Count, m_bagClothList.Count);//显示
        }
        else if (sender == m_soulDescriptionPanel.gameObject)
        {
            SoulDescriptionTip.Close(m_panelKey);                                    //元神属性
        }
        else if (null != m_dicEquipBoxes && m_dicEquipBoxes.ContainsKey(sender.transform))
        {
            ClickEquipmentIcon(m_dicEquipBoxes[sender.transform]);
        }
        else if (sender == mMainTagSprites[0].gameObject)
        {
            ClickMainTag(CharacterTagType.Person);   //主页
        }
        else if (sender == mMainTagSprites[1].gameObject)
        {
            ClickMainTag(CharacterTagType.Pack);     //背包
        }
        else if (sender == mMainTagSprites[2].gameObject)
        {
            ClickMainTag(CharacterTagType.Rank);      //军阶
        }
        else if (sender == mMainTagSprites[3].gameObject)
        {
            ClickMainTag(CharacterTagType.FashionCloth);  //时装
        }
        else if (sender == mMainTagSprites[4].gameObject)
        {
            ClickMainTag(CharacterTagType.Designation);  //称号
        }
        else if (sender == mMainTagSprites[5].gameObject)
        {
            ClickMainTag(CharacterTagType.FaBaoUp);      //法宝
        }
        else if (sender == mSwitchBtns.gameObject)
        {
            OpenAppearanceWnd();
        }
        else if (sender == mBtnClearUp.gameObject)
        {
            // The clear-up request uses container code 3 with the name of the current pack tag.
            // The refresh lock then makes OnPackDataUpdataCallBack ignore pack updates while it is
            // set.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CONTAINER,
                new object[] { 3, GetPackTagName(mCurrentPackTag) });
            b_packRefreshLock = true;
        }
        else if (sender == mPackTagSprites[0].gameObject)
        {
            ClickPackTag(0);
        }
        else if (sender == mPackTagSprites[1].gameObject)
        {
            ClickPackTag(1);
        }
        else if (sender == mPackTagSprites[2].gameObject)
        {
            ClickPackTag(2);
        }
        else if (sender == mPackTagSprites[3].gameObject)
        {
            ClickPackTag(3);
        }
        else if (sender == mRankLeftBtn.gameObject)
        {
            // Rank paging is ignored while a tween runs. Left paging stops at index 0 and passes
            // true; right paging stops at rankMaxCount and passes false. The drag handler applies
            // the same limits.
            if (itweening) return;
            if (rankIndex <= 0) return;
            UpdateRankIconInfo(true);
        }
        else if (sender == mRankRightBtn.gameObject)
        {
            if (itweening) return;
            if (rankIndex >= rankMaxCount) return;
            UpdateRankIconInfo(false);
        }
        else if (sender == mUpRankBtn.gameObject)
        {
            // The promotion runs only when the cool-timer manager accepts this click; it is passed
            // a 0.5 second interval for this button.
            if (Instance.Get<ButtonCoolTimerManager>().Click(mUpRankBtn.gameObject, .5f))  //爵位提升
            {
                // Reads the config of the next rank (selfRankIndex + 1). If there is no next rank,
                // nothing happens. If it needs no items, the upgrade request (code 2) is sent
                // directly; otherwise RankPrompt(0) is shown.
                RankUnit unit = RankConfigData.GetRankUnit(selfRankIndex + 1);
                if (null != unit)
                {
                    if (unit.itemCount == 0)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PUBLIC_OFFICE, new object[] { 2 });//升级请求
                    }
                    else
                    {
                        RankPrompt(0);
                    }
                }
            }
        }
        else if (sender == helpBtn.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("RankHelpPanel");
        }
        else if (sender == mBtnFengYin.gameObject)
        {
            // The first click, or any click while no seal reply has been recorded, sends the
            // level-lock request and shows the countdown text when it is positive. Otherwise the
            // click only clears the received flag and hides the seal box, so the next click asks
            // again.
            if (!isRecivedFengYin || isFirstClick)
            {
                isFirstClick = false;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEVEL_LOCK);
                int countDown = CalculateCountDown();
                if (countDown > 0)
                {
                    mObjFengYin.SetActive(true);
                    // The seal text takes three values: the count of players, the current max
                    // level, and the countdown converted to minutes.
                    mlblFengYin.text = TextManager.GetString("UILvSeal001", new string[] { M_hasPeopleNum.ToString(), M_currentMaxLevel.ToString(), GameDefine.ConvertCountDownToMinute(countDown) });
                }
                else
                {
                    mObjFengYin.SetActive(false);
                    mlblFengYin.text = string.Empty;
                }
            }
            else
            {
                isRecivedFengYin = false;
                mObjFengYin.SetActive(false);
            }
        }
        else if (null != mAblity && mAblity.Contains(sender))
        {
            // The tip key is built from the icon's position in mAblity. Indices below 10 get an
            // extra "0" argument ahead of the index, so one- and two-digit indices produce keys of
            // the same width.
            string tipKey = "UIAblity000";
            int index = mAblity.IndexOf(sender);
            if (index < 10)
            {
                tipKey = UtilTools.StringBuilder(tipKey, "0", index);
            }
            else
            {
                tipKey = UtilTools.StringBuilder(tipKey, index);
            }
            if (mAblityTip != null && index < mAblity.Count)
            {
                mAblityTip.SetActive(true);
                // The tip is reparented under the clicked ability icon and placed at local offset
                // (-40, -36), so it follows that icon.
                mAblityTip.transform.parent = mAblity[index].transform;
                Vector3 pos = Vector3.zero;
                pos.x = -40;
                pos.y = -36;
                mAblityTip.transform.localPosition = pos;
                string tipText = TextManager.GetString(tipKey);
                {
                    mAblityTiptxt.text = tipText;
                    int xSize = 100;
                    // The height grows with the text length at 19 units per character over a
                    // 100-unit width. For example, 12 characters give col = 228 / 100 = 2, a
                    // background 66 high (22 * 3) and a label 57 high (19 * 3).
                    int col = (19 * tipText.Length) / xSize;
                    mAblityTipbg.SetRect(0, 0, xSize, 22 * (col + 1));
                    mAblityTiptxt.SetRect(0, 0, xSize, 19 * (col + 1));
                    // The same sizes are applied again 0.1 seconds later through a timer named
                    // "subitemtip". The lambda captures xSize and col from this click.
                    TimerManager.AddTimer("subitemtip", 0.1f, new TimerManager.TimerManagerHandlerArgs((object[] func) =>
                    {
                        mAblityTipbg.SetRect(0, 0, xSize, 22 * (col + 1));
                        mAblityTiptxt.SetRect(0, 0, xSize, 19 * (col + 1));
                    }));
                }
            }
        }
        else if (sender == mStrengthAblity.gameObject)
        {
            // Opens the ability-check panel only if it is not already shown. This panel is
            // destroyed before that one is shown.
            if (GUIManager.HasView<CheckAblityPanel>() == false)
            {
                GUIManager.DestroyView<CharacterPanel>();
                GUIManager.ShowView<CheckAblityPanel>();
            }
        }
        else if (sender == m_clothLock)  //锁定按钮
        {
            OnClickLocker();
        }
        else if (sender == m_helpBtn)
        {
            GUIManager.ShowView<HelpPanel>("FashionHelpPanel");    //帮助
        }
        else if (sender == m_ClothDicBtn)
        {
            ShowFashionWnd(eFashionWndType.Appearance, true);
        }
        else if (sender == closeDic)
        {
            // Leaving the dictionary window rebuilds the fashion model first, then returns to the
            // fashion window.
            AssemModelFashion();
            ShowFashionWnd(eFashionWndType.Fashion, true);
        }
        else if (sender == m_BtnSaveAppearance.gameObject)
        {
            SaveAppearance();
        }
        else if (sender == m_BtnRestoreAppearance.gameObject)
        {
            // Restore resets both selections to what is actually equipped (slot 0 weapon, slot 1
            // cloth), rebuilds the model from them, sends facade code 1 with 2 and 1, and returns
            // to the fashion window.
            m_dicSelectStr[0] = GetEquipedWeaponModel();
            m_dicSelectStr[1] = GetEquipedCloth();
            AssembleModelDic(m_dicSelectStr[0], m_dicSelectStr[1]);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { 1, 2, 1 });
            ShowFashionWnd(eFashionWndType.Fashion, true);
        }
        else if (sender == m_BtnOpenPhantomWnd)
        {
            // Asks the server for phantom data before the phantom window is shown.
            RequestPhantomStatus();  //返回幻灵数据
            ShowFashionWnd(eFashionWndType.Phantom, true);
        }
        else if (sender == m_TabPhantomWeapon.gameObject)
        {
            ShowFashionWnd(eFashionWndType.Phantom_Weapon, true);  //幻灵外观－武器
        }
        else if (sender == m_TabPhantomCloth.gameObject)
        {
            ShowFashionWnd(eFashionWndType.Phantom_Cloth, true);  //幻灵外观－衣服
        }
        else if (sender == m_BtnEffectChoose)  //替换
        {
            stFashionPhantomNode phantomNode = null;
            FashionphantomDataVo newPhantom = null;
            // The replace target comes from whichever phantom grid, weapon or cloth, is active in
            // the hierarchy. The request sends facade code 13 with the chosen phantom's equip
            // type, effect position and ID. If neither grid is active or nothing is chosen, no
            // request is sent.
            if (m_GridPhantomWeapon.gameObject.activeInHierarchy)
            {
                newPhantom = m_GridPhantomChoose.GetSelected() as FashionphantomDataVo;     //显示的时装
                if (newPhantom != null)
                {
                    phantomNode = m_GridPhantomWeapon.GetSelected() as stFashionPhantomNode;     //记录的时装
                }
            }
            else if (m_GridPhantomCloth.gameObject.activeInHierarchy)
            {
                newPhantom = m_GridPhantomChoose.GetSelected() as FashionphantomDataVo;
                if (newPhantom != null)
                {
                    phantomNode = m_GridPhantomCloth.GetSelected() as stFashionPhantomNode;
                }
            }

            if (newPhantom != null)
            {
                //替换幻灵时装 
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { 13, newPhantom.EquipType, newPhantom.EffectPos, newPhantom.ID });
            }
        }
        else if (sender == m_BtnEffectClose)
        {
            ShowEffectChooseWnd(false, null, null);
        }
        else if (sender == m_BtnCombineUnlock)  //解锁
        {
            // Unlocking needs a chosen phantom. The active grid decides whether the bag weapon or
            // bag cloth list is searched for a FashionInfo with the same ID.
            FashionphantomDataVo newPhantom = m_GridPhantomChoose.GetSelected() as FashionphantomDataVo;
            if (newPhantom != null)
            {
                bool found = false;
                FashionInfo appInfo = null;
                if (m_GridPhantomWeapon.gameObject.activeInHierarchy)
                {
                    // The search does not stop at the first match; found only goes from false to
                    // true.
                    for (int i = 0; i < m_bagWeaponList.Count; ++i)
                    {
                        appInfo = m_bagWeaponList[i] as FashionInfo;
                        if (appInfo != null && appInfo.ID == newPhantom.ID)
                        {
                            found = true;
                        }
                    }
                }
                else if (m_GridPhantomCloth.gameObject.activeInHierarchy)
                {
                    for (int i = 0; i < m_bagClothList.Count; ++i)
                    {
                        appInfo = m_bagClothList[i] as FashionInfo;
                        if (appInfo != null && appInfo.ID == newPhantom.ID)
                        {
                            found = true;
                        }
                    }
                }

                // The unlock item comes from the unlock grid's selection. The item-count check
                // runs before the ownership check, so a missing item shows its own message even
                // when the fashion is also not owned.
                string strUnlockItemID = m_GridPhantomUnlock.GetSelected() as string;
                if (PackageDataManager.Instance.GetItemCountByItemId(strUnlockItemID) <= 0)
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild053"), PromptType.Style.OK);
                    return;
                }

                if (found == false)
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UICharacter_Appearance19"), PromptType.Style.OK);
                    return;
                }

                //解锁幻灵特效
                if (!string.IsNullOrEmpty(strUnlockItemID))
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { 10, newPhantom.EffectPos, newPhantom.ID, strUnlockItemID });
                }
            }
        }
        else if (sender == m_BtnOpenEffectUnlock)  //解锁
        {
            ShowFashionWnd(eFashionWndType.Phantom_Effect_Unlock, true);
        }
        else if (sender == m_BtnCloseCombineUnlock)  //解锁
        {
            ShowFashionWnd(eFashionWndType.Phantom_Effect_Unlock, false);
        }
        else if (sender == m_BtnRecharge)  //充值
        {
            ShowFashionWnd(eFashionWndType.Phantom_Recharge_Bag, true);
        }
        else if (sender == m_BtnRechargeConfirm)  //充值
        {
            // A recharge needs a selected bag item that the player holds at least one of, and that
            // is already unlocked. Each failed check shows its own message and stops. The request
            // sends facade code 11 with the item type, window type 1, the item's unique id and its
            // fashion id.
            stRechargeBagItem appInfo = m_GridPhantomRecharge.GetSelected() as stRechargeBagItem;
            if (appInfo != null)
            {
                if (PackageDataManager.Instance.GetItemCountByItemId(appInfo.itemId) <= 0)
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild053"), PromptType.Style.OK);
                    return;
                }
                if (appInfo.isUnlock == false)
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UICharacter_Appearance25"), PromptType.Style.OK);
                    return;
                }

                int winType = 1;
                //充值
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { 11, appInfo.strItemType, winType, appInfo.uniqueId, appInfo.strFashionId });
            }
        }
        else if (sender == m_BtnCloseRecharge)  //充值
        {
            ShowFashionWnd(eFashionWndType.Phantom_Recharge_Bag, false);
        }
        else if (sender == m_BtnCloseCombine)
        {
            ShowFashionWnd(eFashionWndType.Fashion, true);
        }
        else if (sender == m_ClothWbtn) //武器下装
        {
            // Slot 0 of m_currentPuton holds the worn weapon fashion ID and slot 1 the cloth.
            // Take-off is refused while CharacterDataManager reports a changed appearance, and
            // also when the ID has no fashion data. It then goes through ClickClothBox with mode
            // 2.
            if (m_currentPuton[0] != string.Empty)
            {
                if (CharacterDataManager.IsChangedAppearance())
                {
                    return;
                }
                else
                {
                    FashionInfo appInfo = ItemManager.GetFashionDataByID(m_currentPuton[0]);
                    if (appInfo == null)
                        return;
                    ClickClothBox(appInfo, 2, null);
                }
            }
        }
        else if (sender == m_ClothCbtn)//服装下装
        {
            if (m_currentPuton[1] != string.Empty)
            {
                if (CharacterDataManager.IsChangedAppearance())
                {
                    return;
                }
                else
                {
                    FashionInfo appInfo = ItemManager.GetFashionDataByID(m_currentPuton[1]);
                    if (appInfo == null)
                        return;
                    ClickClothBox(appInfo, 2, null);
                }
            }
        }
        else if (sender == m_normalAppear)//普通外形
        {
            // The three appearance buttons send facade code 1 with 0 for normal, 2 for fashion and
            // 3 for soul.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { 1, 0 });
        }
        else if (sender == m_fashionAppear)//时装外形
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { 1, 2 });
        }
        else if (sender == m_soulAppear)//元神
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { 1, 3 });
        }
        else if (sender == m_designationPutOnBtn)  //佩戴称号
        {
            if (null != m_designationCtrl)
                m_designationCtrl.OnClickPutOn();
        }
        else if (sender == m_chooseTitle)  //选择称号
        {
            // Toggles the title chooser: an open chooser closes. A closed one first has its
            // entries highlighted for the role's current title type, then the designation control
            // opens it under m_chooseFatherPoint.
            if (m_chooseFatherPoint.activeSelf == true)
            {
                m_chooseFatherPoint.SetActive(false);
            }
            else
            {
                if (null != m_designationCtrl)
                {
                    setCurrentShowTitle();
                    m_designationCtrl.OnClickChooseBtn(m_chooseFatherPoint);
                }
            }
        }
        else if (sender == m_chooseNone)  //无称号
        {
            // Choice indices 0, 1 and 2 (none, rank, designation) are the same values
            // setCurrentShowTitle reads from the role's title type.
            if (null != m_designationCtrl)
                m_designationCtrl.OnClickChooseChild(0);
        }
        else if (sender == m_chooseRank)  //军阶称号
        {
            if (null != m_designationCtrl)
                m_designationCtrl.OnClickChooseChild(1);
        }
        else if (sender == m_chooseDesignation)  //经验称号
        {
            if (null != m_designationCtrl)
                m_designationCtrl.OnClickChooseChild(2);
        }
        else if (sender == m_TitleHelpBtn)
        {
            GUIManager.ShowView<HelpPanel>("TitleHelpInfo");
        }
        else if (sender == fengLuBtn.gameObject)
        {
            // Salary rewards need the role. The reward text is looked up by the role's army rank
            // and passed to the reward panel, which opens only if it is not already shown.
            if (ObjectManager.mRole == null)
                return;
            int armyRank = ObjectManager.mRole.mArmyRank;
            string fengLu = RankConfigData.GetFengLuByRankLv(armyRank);
            if (!GUIManager.HasView<FengLuAwardPanel>())
            {
                GUIManager.ShowView<FengLuAwardPanel>(fengLu);
            }
        }
        else if (sender == amryLifeBtn.gameObject)
        {
            //军阶生涯
            openJunLvShengYa = true;
            // The army-life flag is set before the request (public office code 5) is sent.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PUBLIC_OFFICE, new object[] { 5 });
        }
        else if (sender == amryLifeClickFront)
        {
            SystemText.ShowNoneSystemText(TextManager.GetString("ui_AmryLifeNotOpen"));
        }
        else if (sender == oldRank_pic_1.gameObject)
        {
            //点击喽当前军阶有好多小细节
            SetClickGreyTipsText(ref oldRank_pic_1, selfRankIndex, 0, true);
        }
        else if (sender == oldRank_pic_2.gameObject)
        {
            //点击喽当前军阶有好多小细节
            SetClickGreyTipsText(ref oldRank_pic_2, selfRankIndex, 1, true);
        }
        else if (sender == oldRank_pic_3.gameObject)
        {
            //点击喽当前军阶有好多小细节
            SetClickGreyTipsText(ref oldRank_pic_3, selfRankIndex, 2, true);
        }
        else if (sender == newRank_pic_1.gameObject)
        {
            //点击未获得军阶有好多小细节
            SetClickGreyTipsText(ref newRank_pic_1, rankIndex, 0, false);
        }
        else if (sender == newRank_pic_2.gameObject)
        {
            //点击未获得军阶有好多小细节
            SetClickGreyTipsText(ref newRank_pic_2, rankIndex, 1, false);
        }
        else if (sender == newRank_pic_3.gameObject)
        {
            //点击未获得军阶有好多小细节
            SetClickGreyTipsText(ref newRank_pic_3, rankIndex, 2, false);
        }
        else if (mCurrentMainTag == CharacterTagType.FaBaoUp && null != mFaBaoPanel)
        {
            // Clicks that matched nothing above reach the FaBao panel only while that tab is
            // current and its panel exists.
            mFaBaoPanel.OnClick(sender);  //点击法宝面板
        }
    }

    /// <summary>
    /// 外观保存按钮事件
    /// </summary>
    private void SaveAppearance()
    {
        //发送服务器切换时装的数据

        //武器服装都未佩戴时候不予提交
        if (!IsEquipedWeaponAndCloth())
        {
            // Both a weapon and a cloth must be equipped before any appearance is submitted.
            SystemText.ShowMsgTips(TextManager.GetUIString("UICharacter_Appearance45"), PromptType.Style.OK);
            return;
        }

        string weaponFashionID = m_dicSelectStr[0];
        string clothFashionID = m_dicSelectStr[1];
        // If neither slot was selected, nothing is sent. If only one is empty, that slot falls
        // back to the fashion ID stored on the role's equip-type property. Both-empty has already
        // returned, so the else-if covers the only remaining case.
        if (string.IsNullOrEmpty(weaponFashionID) && string.IsNullOrEmpty(clothFashionID))
        {
            return;
        }
        if (string.IsNullOrEmpty(weaponFashionID))
        {
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_WEAPON, ref weaponFashionID);
        }
        else if (string.IsNullOrEmpty(clothFashionID))
        {
            ObjectManager.mRole.mDataObject.QueryPropString(EQUIPTYPE_CLOTH, ref clothFashionID);
        }

        // Facade code 1 with 4 carries the weapon and cloth IDs; the window then goes back to the
        // fashion view.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { 1, 4, weaponFashionID, clothFashionID });
        ShowFashionWnd(eFashionWndType.Fashion, true);
    }

    /// <summary>
    /// Confirmation callback for leaving the appearance window. The prompt result is not inspected;
    /// it always saves.
    /// </summary>
    private void OnConfirmCloseAppearance(PromptType data)
    {
        //发送服务器切换时装的数据
        SaveAppearance();
    }

    /// <summary>
    /// 复制时装数据
    /// </summary>
    /// <param name="appearanceDataVo"></param>
    private FashionInfo CopyAppearanceData(CharacterappearanceDataVo appearanceDataVo)
    {
        // One FashionInfo instance is created on the first call and reused after that, so every
        // call overwrites the object an earlier call returned. A null input returns null but
        // leaves that instance as it was.
        if (null == m_TempFashionInfoData)
        {
            m_TempFashionInfoData = new FashionInfo();
        }

        if (appearanceDataVo != null)
        {
            m_TempFashionInfoData.ID = appearanceDataVo.ID;
            m_TempFashionInfoData.name = appearanceDataVo.Name;
            m_TempFashionInfoData.limitJob = appearanceDataVo.ClassLimit;
            m_TempFashionInfoData.color = appearanceDataVo.ColorLevel;
            m_TempFashionInfoData.model1 = appearanceDataVo.OriMaleModel;   //男模型
            m_TempFashionInfoData.model2 = appearanceDataVo.OriFemaleModel; //女模型
            m_TempFashionInfoData.picpath = appearanceDataVo.Photo;           //头像
            m_TempFashionInfoData.property = appearanceDataVo.BasePackage;   //属性
            m_TempFashionInfoData.type = appearanceDataVo.EquipType;
            m_TempFashionInfoData.ablity = appearanceDataVo.BattleAbility;
            return m_TempFashionInfoData;
        }
        return null;
    }

    //设置当前选择的称号位置
    private void setCurrentShowTitle()
    {
        CRoleObject role = ObjectManager.mRole;
        if (role == null)
            return;
        // The entry for the role's title type (0 none, 1 rank, 2 designation) gets the "-down"
        // sprite and the other two get "-up". Any other type leaves the sprites as they are.
        int titleType = role.mTitleType;
        if (titleType == 0)
        {
            m_chooseNone.GetComponent<UISprite>().spriteName = "zuobianyeqian-down";
            m_chooseRank.GetComponent<UISprite>().spriteName = "zuobianyeqian-up";
            m_chooseDesignation.GetComponent<UISprite>().spriteName = "zuobianyeqian-up";
        }
        else if (titleType == 1)
        {
            m_chooseNone.GetComponent<UISprite>().spriteName = "zuobianyeqian-up";
            m_chooseRank.GetComponent<UISprite>().spriteName = "zuobianyeqian-down";
            m_chooseDesignation.GetComponent<UISprite>().spriteName = "zuobianyeqian-up";
        }
        else if (titleType == 2)
        {
            m_chooseNone.GetComponent<UISprite>().spriteName = "zuobianyeqian-up";
            m_chooseRank.GetComponent<UISprite>().spriteName = "zuobianyeqian-up";
            m_chooseDesignation.GetComponent<UISprite>().spriteName = "zuobianyeqian-down";
        }
    }

    //军阶生涯  接收军阶生涯人数
    private void OnReceiveAmryLifeInfo(VarList list)
    {
        // Only reply type 9 with state 1 opens the army-life panel, passing the count string, and
        // only if that panel is not already open.
        int type = list.GetInt(2);
        if (type == 9)//军阶生涯查询人数
        {
            int state = list.GetInt(3);
            if (state == 1)
            {
                string countText = list.GetString(4);
                if (!GUIManager.HasView<ArmyLifePanel>())
                {
                    GUIManager.ShowView<ArmyLifePanel>(countText);
                }
            }
        }
    }

    public override void OnDrag(GameObject sender, object param)
    {
        // Dragging pages through ranks only on the first two rank items, and never while a tween
        // runs. param is unboxed as a Vector2.
        if (rankItems == null)
            return;
        if (itweening)
            return;
        if (sender == rankItems[0].gameObject || sender == rankItems[1].gameObject)
        {
            Vector2 delta = (Vector2)param;
            // A leftward drag (negative x) pages with false, bounded by rankMaxCount. A rightward
            // drag pages with true, bounded by 0. A drag with zero x does nothing.
            if (delta.x < 0)
            {
                if (rankIndex >= rankMaxCount)
                    return;
                UpdateRankIconInfo(false);
            }
            else if (delta.x > 0)
            {
                if (rankIndex <= 0)
                    return;
                UpdateRankIconInfo(true);
            }
        }
    }

    #region 包裹变更通知

    #region 钻石与金币变化通知

    /// <summary>
    ///	     表格打开(当表格打开时会触发此指令)
    //    表格主要用于checkbox(此指令会有参数:
    //        1. Record名,
    //        2. 行数
    //        3. 列数)	
    /// </summary>
    /// <param name="nRecordCount"></param>
    public void on_record_table(int nRecordCount)
    {

    }

    /// <summary>
    ///	表格添加行（当在表格增加一行时会触发此指令
    //    此指令会有参数：
    //    1. Record名,
    //        2. 起始行数,
    //        3. 行数
    //一笔增加通知的人数不会大于RECORD总排数再加5!！！）
    /// </summary>
    public void on_record_add_row(string strRecordName, int nRow, int nRows)
    {
        // The player is looked up on first use and cached in mPlayer. If there is still no player,
        // the notification is ignored.
        if (null == mPlayer)
        {
            mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (mPlayer == null)
            {
                return;
            }
        }
        // If the named record is not found, both currencies and their labels reset to 0, whatever
        // record was named.
        if (false == mPlayer.FindRecord(strRecordName))
        {
            mGold = 0;
            mLblGold.text = "0";
            mIngot = 0;
            mLblIngot.text = "0";
            return;
        }
        if ("capital_rec" == strRecordName)
        {
            // Every added row from nRow to nRow + nRows - 1 is read. For example, nRow 2 with
            // nRows 3 reads rows 2, 3 and 4. Column 1 holds the currency type (0 gold, 1 ingot)
            // and column 2 its 64-bit amount.
            for (int i = nRow; i < nRow + nRows; i++)
            {
                int type = -1;
                mPlayer.QueryRecordInt(strRecordName, i, 1, ref type);
                Var val = mPlayer.QueryRecord("capital_rec", i, 2);
                if (0 == type)
                {
                    mGold = val.GetInt64();
                    mLblGold.text = mGold.ToString();
                }
                else if (1 == type)
                {
                    mIngot = val.GetInt64();
                    mLblIngot.text = mIngot.ToString();
                }
            }
        }
    }

    /// <summary>
    ///	表格删除行（当在表格删除一行时会触发此指令
    //    此指令会有参数：
    //    1. Record名,
    //        2. 起始行数
    //)
    /// </summary>
    public void on_record_remove_row(string strRecordName, int nRow)
    {
        if (null == mPlayer)
        {
            mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (mPlayer == null)
            {
                return;
            }
        }
        if (false == mPlayer.FindRecord(strRecordName))
        {
            mGold = 0;
            mLblGold.text = "0";
            mIngot = 0;
            mLblIngot.text = "0";
            return;
        }
        if ("capital_rec" == strRecordName)
        {
            // Column 1 of row nRow decides which currency is zeroed. If the type read stays -1 or
            // is any other value, neither counter changes.
            int type = -1;
            mPlayer.QueryRecordInt(strRecordName, nRow, 1, ref type);
            if (0 == type)
            {
                mGold = 0;
                mLblGold.text = "0";
            }
            else if (1 == type)
            {
                mIngot = 0;
                mLblIngot.text = "0";
            }
        }
    }

    /// <summary>
    ///	表格改变(当表格内容有很多改变时会触发此事件)	
    /// </summary>
    /// <param name="strRecordName"></param>
    public void on_record_grid(string strRecordName, int nCount)
    {

    }

    /// <summary>
    ///	表格体改变(当表格的其中一格内容改变时会触发此事件	)
    /// </summary>
    /// <param name="strRecordName"></param>
    /// <param name="nRow"></param>
    /// <param name="nCol"></param>
    public void on_record_single_grid(string strRecordName, int nRow, int nCol)
    {
        if (null == mPlayer)
        {
            mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
            if (mPlayer == null)
            {
                return;
            }
        }
        if (false == mPlayer.FindRecord(strRecordName))
        {
            mGold = 0;
            mLblGold.text = "0";
            mIngot = 0;
            mLblIngot.text = "0";
            return;
        }
        if ("capital_rec" == strRecordName)
        {
            // Whichever column changed, the whole row is read again: its type from column 1 and
            // its amount from column 2.
            int type = -1;
            mPlayer.QueryRecordInt(strRecordName, nRow, 1, ref type);
            Var val = mPlayer.QueryRecord("capital_rec", nRow, 2);
            if (0 == type)
            {
                mGold = val.GetInt64();
                mLblGold.text = mGold.ToString();
            }
            else if (1 == type)
            {
                mIngot = val.GetInt64();
                mLblIngot.text = mIngot.ToString();
            }
        }
    }

    /// <summary>
    ///	表格清空(当表格清空时会触发此指令
    //    此指令会有参数：
    //    1. Record名
    //)
    /// </summary>
    public void on_record_clear(string strRecordName)
    {

    }

    #endregion

    /// <summary>
    /// 这个回调就是 Pack系列中的  IPackDataUpdata接口
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        // While the clear-up lock is set, every pack update is ignored, including deletes.
        if (b_packRefreshLock)
            return;
        // Updates for a view id with no package data are dropped.
        PackageItemData packItemData = PackageDataManager.Instance.GetPackageItemData(sPackViewID);
        if (null == packItemData)
        {
            return;
        }
        switch (updataType)
        {
            case UpdataType.CREATE:
                {
                    break;
                }
            case UpdataType.DELETE:
                {
                    // Deleting the pack view hides this panel, as on_delete_view does.
                    Hiding();      //关闭界面
                    break;
                }
            case UpdataType.ADD:
                {
                    int index = obj_index;
                    PackItemInfo pInfo = packItemData.GetPackItemByIndex(index);
                    if (pInfo != null)
                    {
                        // Writes go into the list of the current pack tag, not into the tag the
                        // view id belongs to. An out-of-range tag or index leaves the lists
                        // unchanged, but the view and soul red dot are still refreshed.
                        if (mCurrentPackTag < mLAPackItemInfo.Length)
                        {
                            // Pack indices arrive 1-based, so slot index-1 is written; the upper
                            // check allows index up to the count, so the last list slot is also
                            // written. For example, with 40 slots, index 40 is written to slot 39.
                            if ((index - 1) >= 0 && index <= mLAPackItemInfo[mCurrentPackTag].Count)
                            {
                                mLAPackItemInfo[mCurrentPackTag][index - 1] = pInfo;
                            }
                        }
                    }

                    UpdatePackTagView(false);
                    RefSoulRed();
                    break;
                }
            case UpdataType.REMOVE:
                {
                    int index = obj_index;
                    // The cleared slot uses the tag derived from the view id. The grid refresh
                    // reads the current tag's list, and its upper bound is strict: with 40 slots,
                    // indices 1 to 39 refresh the grid.
                    ClearPackItem(GetPackTag(sPackViewID), index - 1);
                    if (mCurrentPackTag < mLAPackItemInfo.Length)
                    {
                        if ((index - 1) >= 0 && index < mLAPackItemInfo[mCurrentPackTag].Count)
                        {
                            mPackGrid.UpdateCustomData(mLAPackItemInfo[mCurrentPackTag][index - 1]);
                        }
                    }
                    RefSoulRed();
                    if (mPackAmount[0] != null)
                    {
                        // Label 0 shows the used item amount. After a property update, label 1
                        // shows capacity minus locked grids; for example 60 capacity with 10
                        // locked shows 50.
                        mPackAmount[0].text = packItemData.mAllAmount.ToString();
                    }
                    break;
                }
            case UpdataType.PROPERTY:
                {
                    //更新背包属性
                    if (mPackAmount[0] != null && mPackAmount[1] != null)
                    {
                        mPackAmount[0].text = packItemData.mAllAmount.ToString();
                        mPackAmount[1].text = (packItemData.mCapactity - packItemData.mLockedGrid).ToString();
                    }
                    UpdatePackTagView(false);
                    break;
                }
            case UpdataType.CHANAGE:
                {
                    // A changed item replaces its slot (index - 1) in the current tag's list. The
                    // grid is redrawn through UpdateOnPropChange, and the soul red dot is
                    // refreshed only when the write happens.
                    int index = obj_index;
                    PackItemInfo pInfo = packItemData.GetPackItemByIndex(index);
                    if (pInfo != null)
                    {
                        if (mCurrentPackTag < mLAPackItemInfo.Length)
                        {
                            if ((index - 1) >= 0 && index <= mLAPackItemInfo[mCurrentPackTag].Count)
                            {
                                mLAPackItemInfo[mCurrentPackTag][index - 1] = pInfo;
                                UpdateOnPropChange((PackItemInfo)mLAPackItemInfo[mCurrentPackTag][index - 1]);
                                RefSoulRed();
                            }
                        }
                    }
                    break;
                }
        }
    }
    /// <summary>
    /// 准备废弃
    /// </summary>
    public void on_create_view(int view_id, int capacity)
    {

    }

    /// <summary>
    /// Deleting the data view hides the panel.
    /// </summary>
    public void on_delete_view(int view_id)
    {
        Hiding();
    }

    /// <summary>
    /// IDataView 接口
    /// </summary>
    /// <param name="view_id"></param>
    /// <param name="count"></param>
    public void on_view_property(int view_id, int count)
    {

    }
    public void on_view_add(int view_id, int obj_index)
    {
    }

    public void on_view_remove(int view_id, int obj_index)
    {
    }

    public void on_view_object_property(int view_id, int obj_index, int count)
    {

    }

    public void on_view_object_property_change(int view_id, int obj_index, string name)
    {

    }
    #endregion

    /// <summary>
    /// 刷新装备属性
    /// </summary>
    /// <param name="pInfo"></param>
    private void UpdateOnPropChange(PackItemInfo pInfo)
    {
        // Grid items are redrawn only while the Pack tab is current. A null item is skipped.
        if (CharacterTagType.Pack != mCurrentMainTag)
            return;
        if (null == pInfo)
            return;
        mPackGrid.UpdateCustomData(pInfo);
    }
}

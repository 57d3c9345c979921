/*
 * Keeps the character panel's combat-stat labels and its inventory pack tabs in step with game
 * data. The stat handlers each read one integer property from mPlayer into mRoleInfo and show it
 * as a percentage, or as "0" when the value is negative. The pack code rebuilds one list of
 * PackItemInfo per tab in mLAPackItemInfo from PackageDataManager and feeds it to mPackGrid. Tab
 * clicks, server pack callbacks and equipment changes all go through FreshPackData and
 * FreshPackView. mCurrentPackTag and mCurrentPackageData are the shared state, and ClickPackTag
 * must set them before a refresh can do anything.
 */
using System.Text;
using UnityEngine;
using ZenvaLor.Interface;

public partial class CharacterPanel : IView, IDataView, IRecord
{
    /// <summary>
    /// Reads DecCritDamage in hundredths of a percent and shows it scaled down. For example, 1234
    /// becomes 12.34 before UtilTools.GetFloatOneLast and then gets a "%" suffix.
    /// </summary>
    private void DecCritDamageRateChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("DecCritDamage", ref mRoleInfo.DecCritDamage);

            // A negative stat shows a bare "0" with no percent sign. The early return skips the
            // scaling.
            if (mRoleInfo.DecCritDamage < 0)
            {
                mlbDecCritDamageRate.text = "0";
                return;
            }
            float tempDecCritDamageRate = mRoleInfo.DecCritDamage * 0.01f;
            float decDamageRate = UtilTools.GetFloatOneLast(tempDecCritDamageRate);
            mlbDecCritDamageRate.text = UtilTools.StringBuilder(
            decDamageRate.ToString(string.Empty), "%");
        }
    }

    /// <summary>
    /// Does the same as the crit handler for AddDamageRate, but scales through decimal. 250 becomes
    /// 2.50m, and that is cast to float before rounding.
    /// </summary>
    private void AddDamageRateChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("AddDamageRate", ref mRoleInfo.AddDamageRate);

            if (mRoleInfo.AddDamageRate < 0)
            {
                mlbAddDamageRate.text = "0";
                return;
            }
            decimal tempAddDamageRate = mRoleInfo.AddDamageRate * 0.01m;
            float decDamageRate = UtilTools.GetFloatOneLast((float)tempAddDamageRate);
            mlbAddDamageRate.text = UtilTools.StringBuilder(
            decDamageRate.ToString(string.Empty), "%");
        }
    }

    /// <summary>
    /// Mirrors AddDamageRateChange for DecDamageRate, with the same hundredths scaling and
    /// negative-to-"0" rule.
    /// </summary>
    private void DecDamageRateChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("DecDamageRate", ref mRoleInfo.DecDamageRate);

            if (mRoleInfo.DecDamageRate < 0)
            {
                mlbDecDamageRate.text = "0";
                return;
            }
            decimal tempDecDamageRate = mRoleInfo.DecDamageRate * 0.01m;
            float decDamageRate = UtilTools.GetFloatOneLast((float)tempDecDamageRate);
            mlbDecDamageRate.text = UtilTools.StringBuilder(
            decDamageRate.ToString(string.Empty), "%");
        }
    }

    /// <summary>
    /// Shows the raw VertigoHit value as a whole percentage with no scaling. A stored value of 15
    /// displays as "15%".
    /// </summary>
    private void VertigoHitChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("VertigoHit", ref mRoleInfo.VertigoHit);
            if (mRoleInfo.VertigoHit < 0)
            {
                mlbVertigoHit.text = "0";
            }
            else
            {
                mlbVertigoHit.text = UtilTools.StringBuilder(mRoleInfo.VertigoHit.ToString(string.Empty), "%");
            }
        }
    }

    /// <summary>
    /// Shows the raw SilentHit value as a whole percentage with no scaling, and shows "0" when it
    /// is negative.
    /// </summary>
    private void SilentHitChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("SilentHit", ref mRoleInfo.SilentHit);
            if (mRoleInfo.SilentHit < 0)
            {
                mlbSilentHit.text = "0";
            }
            else
            {
                mlbSilentHit.text = UtilTools.StringBuilder(mRoleInfo.SilentHit.ToString(string.Empty), "%");
            }
        }
    }
    /// <summary>
    /// Shows the raw DecSpeedHit value as a whole percentage with no scaling, and shows "0" when it
    /// is negative.
    /// </summary>
    private void DecSpeedHitChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("DecSpeedHit", ref mRoleInfo.DecSpeedHit);
            if (mRoleInfo.DecSpeedHit < 0)
            {
                mlbDecSpeedHit.text = "0";
            }
            else
            {
                mlbDecSpeedHit.text = UtilTools.StringBuilder(mRoleInfo.DecSpeedHit.ToString(string.Empty), "%");
            }
        }
    }
    /// <summary>
    /// Shows the raw RestrictHit value as a whole percentage with no scaling, and shows "0" when it
    /// is negative.
    /// </summary>
    private void RestrictHitChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("RestrictHit", ref mRoleInfo.RestrictHit);
               
            if (mRoleInfo.RestrictHit < 0)
            {
                mlbRestrictHit.text = "0";
            }
            else
            {
                mlbRestrictHit.text = UtilTools.StringBuilder(mRoleInfo.RestrictHit.ToString(string.Empty), "%");
            }
        }
    }
    /// <summary>
    /// Shows the raw BanRestroeHPHit value as a whole percentage, under the same negative-to-"0"
    /// rule.
    /// </summary>
    private void BanRestroeHPHitChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("BanRestroeHPHit", ref mRoleInfo.BanRestroeHPHit);
            if (mRoleInfo.BanRestroeHPHit < 0)
            {
                mlbBanRestroeHPHit.text = "0";
            }
            else
            {
                mlbBanRestroeHPHit.text = UtilTools.StringBuilder(mRoleInfo.BanRestroeHPHit.ToString(string.Empty), "%");
            }
        }
    }
    /// <summary>
    /// Shows the raw ResistBanRestroeHP value as a whole percentage, under the same negative-to-"0"
    /// rule.
    /// </summary>
    private void ResistBanRestroeHPChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("ResistBanRestroeHP", ref mRoleInfo.ResistBanRestroeHP);
            if (mRoleInfo.ResistBanRestroeHP < 0)
            {
                mlbResistBanRestroeHP.text = "0";
            }
            else
            {
                mlbResistBanRestroeHP.text = UtilTools.StringBuilder(mRoleInfo.ResistBanRestroeHP.ToString(string.Empty), "%");
            }
        }
    }
    /// <summary>
    /// Shows the raw DecBanRestroeHP value as a whole percentage, under the same negative-to-"0"
    /// rule.
    /// </summary>
    private void DecBanRestroeHPChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("DecBanRestroeHP", ref mRoleInfo.DecBanRestroeHP);
            if (mRoleInfo.DecBanRestroeHP < 0)
            {
                mlbDecBanRestroeHP.text = "0";
            }
            else
            {
                mlbDecBanRestroeHP.text = UtilTools.StringBuilder(mRoleInfo.DecBanRestroeHP.ToString(string.Empty), "%");
            }
        }
    }
    /// <summary>
    /// Truncates to one decimal place rather than rounding. For example, 12.37 becomes 123.7, the
    /// int cast makes it 123, and dividing by 10 gives 12.3, shown as "12.3%". Callers filter out
    /// negative values, so the cast never truncates toward zero from below.
    /// </summary>
    private void KeepOnePointNum(UILabel lable, float vaule)
    {
        vaule = vaule * 10;
        float temp = (int)vaule * 1.0f / 10;
        lable.text = UtilTools.StringBuilder(temp, "%");
    }

    /// <summary>
    /// Maps the BreakDefendRate property into mRoleInfo.RA. The value is in hundredths, so 1537
    /// shows as "15.3%" through KeepOnePointNum.
    /// </summary>
    private void OnRAChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("BreakDefendRate", ref mRoleInfo.RA);
        if (mRoleInfo.RA < 0)
        {
            mlblRA.text = "0";
            return;
        }
        float tempRA = mRoleInfo.RA * 0.01f;
        KeepOnePointNum(mlblRA, tempRA);
    }
    /// <summary>
    /// Reads HealRate into mRoleInfo.RECOVER and shows it with the same hundredths scaling and
    /// one-decimal truncation as the RA handler.
    /// </summary>
    private void OnRECOVERChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("HealRate", ref mRoleInfo.RECOVER);
        if (mRoleInfo.RECOVER < 0)
        {
            mlblRECOVER.text = "0";
            return;
        }
        float tempAD = mRoleInfo.RECOVER * 0.01f;
        KeepOnePointNum(mlblRECOVER, tempAD);
    }

    /// <summary>
    /// Reads AddHurtRate into mRoleInfo.ADD. 999 becomes 9.99 and then "9.9%".
    /// </summary>
    private void OnADDChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("AddHurtRate", ref mRoleInfo.ADD);
        if (mRoleInfo.ADD < 0)
        {
            mlblADD.text = "0";
            return;
        }
        float tempAD = mRoleInfo.ADD * 0.01f;
        KeepOnePointNum(mlblADD, tempAD);
    }
    /// <summary>
    /// Reads DecHurtRate into mRoleInfo.REDUCE, using the same scaling and truncation as the other
    /// hurt-rate handlers.
    /// </summary>
    private void OnREDUCEChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("DecHurtRate", ref mRoleInfo.REDUCE);
        if (mRoleInfo.REDUCE < 0)
        {
            mlblREDUCE.text = "0";
            return;
        }
        float tempAD = mRoleInfo.REDUCE * 0.01f;
        KeepOnePointNum(mlblREDUCE, tempAD);
    }
    /// <summary>
    /// The resist and reduce handlers from here down show their property unscaled as a whole
    /// percentage. A negative value shows a bare "0".
    /// </summary>
    private void OnRDIZZINESSChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("ResistVertigo", ref mRoleInfo.RDIZZINESS);
        if (mRoleInfo.RDIZZINESS < 0)
        {
            mlblRDIZZINESS.text = "0";
            return;
        }
        mlblRDIZZINESS.text = UtilTools.StringBuilder(
           mRoleInfo.RDIZZINESS.ToString(string.Empty), "%");
    }
    /// <summary>
    /// Reads ResistSilent into mRoleInfo.RSILENT and shows it unscaled with a "%" suffix.
    /// </summary>
    private void OnRSILENTChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("ResistSilent", ref mRoleInfo.RSILENT);
        if (mRoleInfo.RSILENT < 0)
        {
            mlblRSILENT.text = "0";
            return;
        }
        mlblRSILENT.text = UtilTools.StringBuilder(
            mRoleInfo.RSILENT.ToString(string.Empty), "%");
    }
    /// <summary>
    /// Reads ResistDecSpeed into mRoleInfo.RRETARD and shows it unscaled with a "%" suffix.
    /// </summary>
    private void OnRRETARDChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("ResistDecSpeed", ref mRoleInfo.RRETARD);
        if (mRoleInfo.RRETARD < 0)
        {
            mlblRRETARD.text = "0";
            return;
        }
        mlblRRETARD.text = UtilTools.StringBuilder(
            mRoleInfo.RRETARD.ToString(string.Empty), "%");
    }
    /// <summary>
    /// Reads ResistRestrict into mRoleInfo.RRESTRICTION and shows it unscaled with a "%" suffix.
    /// </summary>
    private void OnRRESTRICTIONChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("ResistRestrict", ref mRoleInfo.RRESTRICTION);
        if (mRoleInfo.RRESTRICTION < 0)
        {
            mlblRRESTRICTION.text = "0";
            return;
        }
        mlblRRESTRICTION.text = UtilTools.StringBuilder(
            mRoleInfo.RRESTRICTION.ToString(string.Empty), "%");
    }
    /// <summary>
    /// Reads DecVertigo into mRoleInfo.TDIZZINESS and shows it unscaled with a "%" suffix.
    /// </summary>
    private void OnTDIZZINESSChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("DecVertigo", ref mRoleInfo.TDIZZINESS);
        if (mRoleInfo.TDIZZINESS < 0)
        {
            mlblTDIZZINESS.text = "0";
            return;
        }
        mlblTDIZZINESS.text = UtilTools.StringBuilder(
            mRoleInfo.TDIZZINESS.ToString(string.Empty), "%");
    }
    /// <summary>
    /// Reads DecSilent into mRoleInfo.TSILENT and shows it unscaled with a "%" suffix.
    /// </summary>
    private void OnTSILENTChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("DecSilent", ref mRoleInfo.TSILENT);
        if (mRoleInfo.TSILENT < 0)
        {
            mlblTSILENT.text = "0";
            return;
        }
        mlblTSILENT.text = UtilTools.StringBuilder(
            mRoleInfo.TSILENT.ToString(string.Empty), "%");
    }
    /// <summary>
    /// Reads DecDecSpeed into mRoleInfo.TRETARD and shows it unscaled with a "%" suffix.
    /// </summary>
    private void OnTRETARDChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("DecDecSpeed", ref mRoleInfo.TRETARD);
        if (mRoleInfo.TRETARD < 0)
        {
            mlblTRETARD.text = "0";
            return;
        }
        mlblTRETARD.text = UtilTools.StringBuilder(
            mRoleInfo.TRETARD.ToString(string.Empty), "%");
    }
    /// <summary>
    /// Reads DecRestrict into mRoleInfo.TRESTRICTION and shows it unscaled with a "%" suffix.
    /// </summary>
    private void OnTRESTRICTIONChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("DecRestrict", ref mRoleInfo.TRESTRICTION);
        if (mRoleInfo.TRESTRICTION < 0)
        {
            mlblTRESTRICTION.text = "0";
            return;
        }
        mlblTRESTRICTION.text = UtilTools.StringBuilder(
            mRoleInfo.TRESTRICTION.ToString(string.Empty), "%");
    }

    /// <summary>
    /// Highlights one pack tab. Every tab is first reset to the "-up" sprite with its label at y
    /// -8. Then the chosen tab gets the "-down" sprite, a white label and y -4. tag must be a valid
    /// index into both mPackTagSprites and mPackTagLabels, or the array access throws.
    /// </summary>
    private void ShowPackTag(int tag)
    {
        for (int i = 0; i < mPackTagSprites.Length; i++)
        {
            mPackTagSprites[i].spriteName = "yijiyeqianbtn-up";
            Vector3 posLabel = Vector3.zero;
            posLabel.x = 0.0f;
            posLabel.y = -8f;
            posLabel.z = 0.0f;
            mPackTagLabels[i].transform.localPosition = posLabel;
        }
        mPackTagSprites[tag].spriteName = "yijiyeqianbtn-down";
        mPackTagLabels[tag].color = Color.white;
        Vector3 posLabel1 = Vector3.zero;
        posLabel1.x = 0.0f;
        posLabel1.y = -4f;
        posLabel1.z = 0.0f;
        mPackTagLabels[tag].transform.localPosition = posLabel1;
    }

    /// <summary>
    /// Copies one pack entry's dynamic properties from the view object into item. It then branches
    /// on the Script type string to fill the icon path, item code, tab and a type-specific
    /// additional record.
    /// </summary>
    private void FetchPackData(PackItemInfo item, ZenvaLor.Interface.IGameViewObj vObj)
    {
        vObj.QueryPropString("UniqueID", ref item.uniqueId);
        vObj.QueryPropString("Config", ref item.itemId);
        vObj.QueryPropString("Script", ref item.itemType);
        vObj.QueryPropInt("Amount", ref item.stackNumber);
        // Quality is zeroed before the query, so it stays 0 if the query does not write it.
        item.quality = 0;
        vObj.QueryPropInt("ColorLevel", ref item.quality);

        // The ValidBeginTime property is stored in item.endTime.
        vObj.QueryPropInt("ValidBeginTime", ref item.endTime);

        // For equipment, each property is written to item and copied into the EquipmentInfo kept
        // in item.additional, so both objects carry the same values.
        if (item.itemType == "Equipment")
        {
            EquipmentInfo tInfo = new EquipmentInfo();
            //Config中的静态数据
            EquipItemInfo staticEquipInfo = ItemManager.GetEquipItemInfo(item.itemId);

            if (staticEquipInfo != null)
            {
                item.iconPath = ItemManager.GetEquipPhotoPath(staticEquipInfo);
            }
            item.itemCode = 0; //暂时设成0，没有用途
            item.itemTag = GetPackTagName(mCurrentPackTag);
            vObj.QueryPropInt("AddPackage", ref item.addPackage);  //强化等级
            tInfo.addPackage = item.addPackage;
            vObj.QueryPropString("ModifyAddPackage", ref item.modifyPackage);  //强化内容
            tInfo.modifyPackage = item.modifyPackage;
            vObj.QueryPropInt("BattleAbility", ref item.battleAbility);  //战斗力
            tInfo.battleAbility = item.battleAbility;

            vObj.QueryPropInt("RedPackage", ref item.redPackage);  //红装等级
            tInfo.redPackage = item.redPackage;
            vObj.QueryPropInt("redStageLevel", ref item.redStageLevel);  //红装阶级
            tInfo.redStageLevel = item.redStageLevel;
            vObj.QueryPropInt("redStarLevel", ref item.redStarLevel);    //红装星级
            tInfo.redStarLevel = item.redStarLevel;

            item.additional = tInfo;
        }
        else if (item.itemType == "Fuwen")
        {
            // The rune lookup uses item.quality as well as the id. ColorLevel must therefore be
            // queried above before this lookup runs.
            RuneConfigInfo staticEquipInfo = WingConfigManager.GetRuneConfigByID(item.itemId, item.quality);

            if (staticEquipInfo != null)
            {
                item.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, staticEquipInfo.strPhoto);
            }
            RuneBagInfo info = new RuneBagInfo();
            vObj.QueryPropInt("BasePackage", ref info.addPackage);
            item.addPackage = info.addPackage;
            // RandomPackage is read as an int into the rune record and stored on item as its
            // decimal string.
            vObj.QueryPropInt("RandomPackage", ref info.modifyPackage);
            item.modifyPackage = info.modifyPackage.ToString();
            vObj.QueryPropInt("BattleAbility", ref item.battleAbility);  //战斗力
            item.additional = info;
        }
        else if (item.itemType == "Inscription")
        {
            // Inscriptions only set the icon path and the InscriptionBagInfo fields. itemCode and
            // itemTag are not assigned in this branch.
            InscriptionDataVo staticEquipInfo = InscriptionDataManager.GetInscriptionConfigByID(item.itemId);
            if (staticEquipInfo != null)
            {
                item.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, staticEquipInfo.Photo);
            }

            InscriptionBagInfo itemAdditional = new InscriptionBagInfo();

            vObj.QueryPropInt("EquipType", ref itemAdditional.equipType);
            vObj.QueryPropInt("StrengthLevel", ref itemAdditional.strengthLevel);
            vObj.QueryPropInt("CurStrExp", ref itemAdditional.curStrExp);
            vObj.QueryPropInt("CurInsState", ref itemAdditional.curInsState);
            vObj.QueryPropInt("SuitType", ref itemAdditional.suitType);
            vObj.QueryPropInt("MainPropPack", ref itemAdditional.mainPropPack);

            item.additional = itemAdditional;
        }
        else
        {
            //Config中的静态数据
            ItemInfo staticItemInfo = UtilsProp.GetItemInfo(item.itemId);

            if (staticItemInfo != null)
            {
                item.iconPath = UtilsProp.GetItemIconPath(staticItemInfo);

                // Ids starting with Item, Jewel or Soul take their code from the config's
                // iItemType. Any other prefix gets -1, which later marks the entry as having no
                // tab.
                if (item.itemId.StartsWith("Item"))
                {
                    item.itemCode = staticItemInfo.iItemType;
                }
                else if(item.itemId.StartsWith("Jewel"))
                {
                    item.itemCode = staticItemInfo.iItemType;
                }
                else if (item.itemId.StartsWith("Soul"))
                {
                    item.itemCode = staticItemInfo.iItemType;
                }
                else
                {
                    item.itemCode = -1;
                }
            }
            // If the config lookup failed, itemCode was not assigned in this call, so the tag
            // depends on whatever value itemCode already held.
            if (item.itemCode == -1)
            {
                item.itemTag = -1;
            }
            else
            {
                item.itemTag = GetPackTagName(mCurrentPackTag);
            }
        }
    }

    /// <summary>
    /// Redraws one grid cell from its PackItemInfo. mScripts slots 2, 3 and 4 are used as the lock
    /// sprite, the up/down arrow and the red marker.
    /// </summary>
    private void UpdatePackItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        PackItemInfo info = item.oData as PackItemInfo;

        //显示高低箭头
        UISprite spUpAndDown = item.mScripts[3] as UISprite;
        // Both markers are hidden first, so a reused cell never keeps a marker from its previous
        // item.
        UISprite spRed = item.mScripts[4] as UISprite;
        
        if (spRed != null)
        {
            spRed.gameObject.SetActive(false);
        }

        if (spUpAndDown != null)
        {
            spUpAndDown.gameObject.SetActive(false);
        }

        //显示物品图标和强化等级红点
        ItemObjectShow.SingleItemShow(info, item.transform, 0, null, false);

        //显示物品是否锁定
        if (info.index > mCurrentPackageData.mCapactity - mCurrentPackageData.mLockedGrid)
        {
            // Slots beyond the unlocked count are locked. With capacity 50 and 10 locked grids,
            // indices 41 to 50 get the lock sprite and lose their item effects.
            UISprite spLock = item.mScripts[2] as UISprite;
            spLock.spriteName = "tongyongsuo"; ;
            spLock.MakePixelPerfect();

            //清除特效
            ItemObjectShow.CleanItemObjectEffect(item.transform);
            ItemObjectShow.CleanItemSuiPian(item.transform);

        }
        //显示高低箭头
        else if (spUpAndDown != null && spRed != null)
        {
            // Only usable equipment gets comparison arrows. Battle ability is compared against
            // what the role wears in the same slot: higher gets one arrow, lower gets the other,
            // and equal or nothing worn gets none.
            if (info.itemId.StartsWith("Equip"))
            {
                EquipItemInfo itemInfo = ItemManager.GetEquipItemInfo(info.itemId);
                if (itemInfo != null && ObjectManager.mRole!=null)
                {
                    ModelInfo staticmodelInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
                    int iClassLimit = staticmodelInfo.iJob;
                    if (UtilsProp.CheckSuitEquip(iClassLimit, itemInfo.iClasslimit))
                    {
                        spRed.gameObject.SetActive(false);
                        int equipIndex = UtilsProp.GetEquipPosition(itemInfo.strEquipType);
                        if (equipIndex != (int)EQUIPINDEXDEFINE.NONE)
                        {
                            PackItemInfo rEquipInfo = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(equipIndex);
                            if (rEquipInfo != null)
                            {
                                if (info.battleAbility > rEquipInfo.battleAbility)
                                {
                                    spUpAndDown.gameObject.SetActive(true);
                                    spUpAndDown.spriteName = "lvjiantou";
                                }
                                else if (info.battleAbility < rEquipInfo.battleAbility)
                                {
                                    spUpAndDown.gameObject.SetActive(true);
                                    spUpAndDown.spriteName = "hongjiantou";
                                }
                                else
                                {
                                    spUpAndDown.gameObject.SetActive(false);
                                }
                            }
                            else
                            {
                                spUpAndDown.gameObject.SetActive(false);
                            }
                            // The red marker shows when the role's level is below the item's level
                            // limit.
                            spRed.gameObject.SetActive(mRoleInfo.level < itemInfo.iLimitLevel ? true : false);
                        }
                        else
                        {
                            LogSystem.Log("CharacterPanel:: can not get equipIndex");
                        }
                    }
                    else
                    {
                        // If the role's class cannot use the item, the red marker shows and no
                        // arrow is drawn.
                        spRed.gameObject.SetActive(true);
                        spUpAndDown.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Blanks the entry in place instead of removing it, so the tab list keeps one entry per slot
    /// and the indices stay aligned with grid cells. The call is skipped for a negative tab or an
    /// index past the list's count.
    /// </summary>
    private void ClearPackItem(int sPackViewID, int index)
    {
        if (sPackViewID < 0 || mLAPackItemInfo[sPackViewID].Count <= index)
        {
            return;
        }
        ((PackItemInfo)mLAPackItemInfo[sPackViewID][index]).uniqueId = string.Empty;
        ((PackItemInfo)mLAPackItemInfo[sPackViewID][index]).itemId = string.Empty;
        ((PackItemInfo)mLAPackItemInfo[sPackViewID][index]).itemType = string.Empty;
        ((PackItemInfo)mLAPackItemInfo[sPackViewID][index]).itemTag = -1;
        ((PackItemInfo)mLAPackItemInfo[sPackViewID][index]).iconPath = string.Empty;
        ((PackItemInfo)mLAPackItemInfo[sPackViewID][index]).addPackage = -1;
        ((PackItemInfo)mLAPackItemInfo[sPackViewID][index]).modifyPackage = string.Empty;
        ((PackItemInfo)mLAPackItemInfo[sPackViewID][index]).stackNumber = -1;
        ((PackItemInfo)mLAPackItemInfo[sPackViewID][index]).quality = -1;
        ((PackItemInfo)mLAPackItemInfo[sPackViewID][index]).endTime = -1;
    }

    /// <summary>
    /// Handles a grid click only when it is both active and selected. Clicks on locked slots open
    /// an unlock prompt; other clicks open the tips panel for the item's type.
    /// </summary>
    private void ClickPackGridItem(int selectedItem, bool active, bool select)
    {
        if (!active || !select)
        {
            return;
        }

        //解锁背包
        if (selectedItem >= mCurrentPackageData.mCapactity - mCurrentPackageData.mLockedGrid)
        {
            // Unlocking covers every locked slot up to the one clicked. With 40 unlocked slots,
            // selectedItem 42 gives times = 42 - 40 + 1 = 3, and cost is three times mUnlockCost.
            int times = selectedItem - (mCurrentPackageData.mCapactity - mCurrentPackageData.mLockedGrid) + 1;

            int cost = mUnlockCost * times;
            string promptText = TextManager.GetString("UI00012", new object[2] { cost.ToString(), times.ToString() });
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
            data.layer = GUILayerManager.LAYER_EFFECT_SHOW;
            data.style = PromptType.Style.CANCEL;
            data.title = string.Empty;

            long mIngot = Instance.Get<MoneyData>().MIngot;
            // When the player has too few ingots, the prompt text is replaced and OK leads to
            // ConfirmQuit instead of the unlock request.
            if (mIngot >= cost)
            {
                data.callback_ok = ConfirmUnLockGrid;
            }
            else
            {
                data.callback_ok = ConfirmQuit;
                promptText = TextManager.GetUIString("UIpay000022");
            }

            data.content = promptText;
            // okParam carries the clicked position through the prompt to ConfirmUnLockGrid.
            data.okParam = selectedItem;
            GUIManager.ShowView<SystemPrompt>(data);
        }
        else
        {
            PackItemInfo itemInfo = mPackGrid.GetSelected() as PackItemInfo;
            // Empty placeholder slots have no itemId, so clicking them does nothing.
            if (itemInfo.itemId == string.Empty || itemInfo.itemId == null)
            {
                return;
            }

            // Any open tips panel of the three kinds is destroyed first, so only the panel for
            // this item stays shown.
            if (GUIManager.GetView<ItemTipPanel>("ItemTipPanel") != null)
            {
                GUIManager.DestroyView<ItemTipPanel>();
            }

            if (GUIManager.GetView<EquipmentTipsPanel>("EquipmentTipsPanel") != null)
            {
                GUIManager.DestroyView<EquipmentTipsPanel>();
            }

            if (GUIManager.GetView<RuneTipsPanel>("RuneTipsPanel") != null)
            {
                GUIManager.DestroyView<RuneTipsPanel>();
            }
            
            if (itemInfo.itemType == "Equipment")
            {
                GUIManager.ShowView<EquipmentTipsPanel>();
                GUIManager.CallViewFunc<EquipmentTipsPanel>(OnCallEquipmentTipsPanelOne, itemInfo);
            }
            else if (itemInfo.itemType == "Fuwen" || itemInfo.itemType == "FuwenItem")
            {
                GUIManager.ShowView<RuneTipsPanel>();
                GUIManager.CallViewFunc<RuneTipsPanel>(OnCallRuneTipsPanel, itemInfo);
            }
            else
            {
                // The generic item panel receives the item through ShowView. The equipment and
                // rune panels get it as the single argument to their callback.
                GUIManager.ShowView<ItemTipPanel>(itemInfo);
                GUIManager.CallViewFunc<ItemTipPanel>(OnCallItemTipPanel);
            }
        }
    }
    /// <summary>
    /// Expects exactly one argument, the PackItemInfo. Anything else returns without touching the
    /// view.
    /// </summary>
    private void OnCallRuneTipsPanel(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }
        PackItemInfo packItemInfo = (PackItemInfo)args[0];
        RuneTipsPanel runeTipsPanel = view as RuneTipsPanel;
        if (runeTipsPanel != null)
        {
            runeTipsPanel.InitTipsPanel(packItemInfo, (int)ItemTipDef.Style.BAG);
        }
    }
    /// <summary>
    /// Expects exactly one PackItemInfo argument and opens the equipment tips in bag style.
    /// </summary>
    private void OnCallEquipmentTipsPanelOne(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }
        PackItemInfo packItemInfo = (PackItemInfo)args[0];
        EquipmentTipsPanel equipmentTipsPanel = view as EquipmentTipsPanel;
        if (equipmentTipsPanel != null)
        {
            equipmentTipsPanel.InitTipsPanel(packItemInfo, (int)ItemTipDef.Style.BAG);
        }
    }
    /// <summary>
    /// Only sets up the item tip panel's buttons. The item itself was passed when the view was
    /// shown.
    /// </summary>
    private void OnCallItemTipPanel(IView view, params object[] args)
    {
        ItemTipPanel tipPanel = view as ItemTipPanel;
        if (tipPanel != null)
        {
            tipPanel.SetButtons();
        }
    }

    /// <summary>
    /// Opens the shop when the player lacks ingots to unlock, unless a shop view already exists.
    /// </summary>
    private void ConfirmQuit(PromptType data)
    {
        if (!GUIManager.HasView<ShopUIPanel>())
        {
            GUIManager.ShowView<ShopUIPanel>();
        }
    }

    /// <summary>
    /// okParam is the position stored by ClickPackGridItem. For 40 unlocked slots and a click at
    /// 42, the request carries 43 with the current tab's pack name.
    /// </summary>
    private void ConfirmUnLockGrid(PromptType data)
    {
        int lockGrid = (int)data.okParam;

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_TOOL_BOX,
                               2,               // command id on server side
                               lockGrid + 1,    // the one grid index which we are opening
                               GetPackTagName(mCurrentPackTag));
    }

    /// <summary>
    /// Empties one tab's list when the index is in range; out-of-range indices are ignored.
    /// </summary>
    private void ClearPackItemInfo(int iIndex)
    {
        if (iIndex >= 0 && iIndex < mLAPackItemInfo.Length)
        {
            mLAPackItemInfo[iIndex].Clear();
        }
    }

    /// <summary>
    /// Empties the lists of every tab.
    /// </summary>
    private void ClearPackItemInfo()
    {
        for (int i = 0; i < mLAPackItemInfo.Length; i++)
        {
            mLAPackItemInfo[i].Clear();
        }
    }

    /// <summary>
    /// Rebuilds the current tab's list with one entry per slot, from 1 to capacity. Empty slots get
    /// placeholders with quality -1, stack 0 and no icon, so the grid always has capacity cells. It
    /// does nothing until ClickPackTag has loaded mCurrentPackageData.
    /// </summary>
    private void FreshPackData()
    {
        if (mCurrentPackageData == null || mCurrentPackageData.mPackView == null)
        {
            return;
        }
        ClearPackItemInfo(mCurrentPackTag);
        int capacity = mCurrentPackageData.mCapactity;
        for (int i = 0; i < capacity; i++)
        {
            PackItemInfo itemInfo = null;
            // Package data is addressed by 1-based slot index, hence i + 1.
            itemInfo = mCurrentPackageData.GetPackItemByIndex(i + 1);
            if (itemInfo == null)
            {
                itemInfo = new PackItemInfo();
                itemInfo.index = i + 1;
                itemInfo.quality = -1;
                itemInfo.stackNumber = 0;
                itemInfo.viewid = mCurrentPackageData.mPackViewID;
                itemInfo.iconPath = string.Empty;
            }
            if (mCurrentPackTag >= 0 && mCurrentPackTag < mLAPackItemInfo.Length)
            {
                mLAPackItemInfo[mCurrentPackTag].Add(itemInfo);
            }
        }

        //刷新宝石篓红点
        RefSoulRed();

        //背包清理按钮
        mBtnClearUp.gameObject.SetActive(true);

        //设置背包数量
        mPackAmount[0].text = mCurrentPackageData.mAllAmount.ToString();
        // The second amount label shows unlocked slots, for example capacity 50 minus 10 locked
        // gives 40.
        mPackAmount[1].text = (mCurrentPackageData.mCapactity - mCurrentPackageData.mLockedGrid).ToString();
    }

    /// <summary>
    /// Replaces all grid data with the tab's list. An out-of-range tab leaves the grid empty.
    /// </summary>
    private void FreshPackView(int viewTag)
    {
        mPackGrid.ClearCustomGrid();

        if (viewTag >= 0 && viewTag < mLAPackItemInfo.Length)
        {
            mPackGrid.AddCustomDataList(mLAPackItemInfo[viewTag]);
        }
    }

    /// <summary>
    /// Dispatches pack messages from the server on the opcode at argument 2. Other opcodes are
    /// ignored.
    /// </summary>
    private void OnPackCallback(SysUtils.VarList args)
    {
        int iOPCode = args.GetInt(2);   

        switch (iOPCode)
        {
            case 2:
                // Opcode 2 clears a run of slots ending at startIndex. With startIndex 5 and
                // amount 3, list positions 4, 3 and 2 are blanked and pushed to the grid.
                int startIndex = args.GetInt(3);
                int amount = args.GetInt(4);
                int packclass = args.GetInt(6);

                PackageItemData packItemData = PackageDataManager.Instance.GetPackageItemData(packclass);

                if (amount == 0 || packItemData == null)
                {
                    return;
                }

                // The server's pack class is mapped back to a tab index. An unknown class gives
                // -1, and ClearPackItem and the update guard then skip every slot.
                int sPackViewID = GetPackTag(packclass);
                for (int i = startIndex - 1; i >= startIndex - amount; i--)
                {
                    ClearPackItem(sPackViewID, i);
                    if (sPackViewID >= 0 && mCurrentPackTag < mLAPackItemInfo.Length && i >= 0 && i < mLAPackItemInfo[sPackViewID].Count)
                    {
                        mPackGrid.UpdateCustomData(mLAPackItemInfo[sPackViewID][i]);
                    }
                }
                break;
            //改
            case 3:
                // Opcode 3 releases the refresh lock that makes ClickPackTag ignore tab clicks.
                // When argument 3 equals 1 it also rebuilds and redraws the tab without restoring
                // the scroll position.
                b_packRefreshLock = false;
                if (args.GetCount() >= 4)
                {
                    int drawGrid = args.GetInt(3);

                    if (drawGrid == 1)
                    {
                        FreshPackData();

                        UpdatePackTagView(true);
                    }
                }
                break;
            //消耗背包空间
            case 6:
                // Opcodes 6 and 8 only show a system text when their flag argument is 0. They use
                // different flag positions, 5 and 4.
                if (args.GetInt(5) == 0)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetUIString("UI00014"));
                }
                break;
            //不使用背包空间
            case 8:
                if (args.GetInt(4) == 0)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetUIString("UI00015"));
                }
                break;
        }
    }

    /// <summary>
    /// Queues the UI00014 message on a SystemText view as an OK-style prompt taken from the pool.
    /// </summary>
    private void OnCallSystemText2(IView view)
    {
        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
        promptType.top = false;
        promptType.title = TextManager.GetUIString("UI50022");
        promptType.content = TextManager.GetUIString("UI00014");
        promptType.style = PromptType.Style.OK;
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(promptType);
        }
    }

    /// <summary>
    /// Queues the UI00015 message on a SystemText view the same way.
    /// </summary>
    private void OnCallSystemText3(IView view)
    {
        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjHandleType.PromptType);
        promptType.top = false;
        promptType.title = TextManager.GetUIString("UI50022");
        promptType.content = TextManager.GetUIString("UI00015");
        promptType.style = PromptType.Style.OK;
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(promptType);
        }
    }

    /// <summary>
    /// Sets the marker on the pack at tab 3 from its contents. The marker is hidden when that pack
    /// has no data.
    /// </summary>
    private void RefSoulRed()
    {
        if (PartItemPoint != null)
        {
            PackageItemData TempPackageItemData = PackageDataManager.Instance.GetPackageItemData(GetPackTagName(3));
            if (TempPackageItemData == null)
            {
                PartItemPoint.gameObject.SetActive(false);
                return;
            }

            // The loop stops at the first slot whose stack reaches its merge amount, leaving the
            // marker on. Empty slots and items without merge info switch it off. A mergeable item
            // below its amount leaves the marker as it was.
            for (int i = 0; i < TempPackageItemData.mCapactity; i++)
            {
                PackItemInfo itemInfo = null;
                itemInfo = TempPackageItemData.GetPackItemByIndex(i + 1);
                if (PartItemPoint != null)
                {
                    if (itemInfo != null)
                    {
                        MergeItemInfo tMergeInfo = ItemManager.GetMergeInfo(itemInfo.itemId);
                        if (tMergeInfo != null)
                        {
                            if (itemInfo.stackNumber >= tMergeInfo.amount)
                            {
                                PartItemPoint.gameObject.SetActive(true);
                                break;
                            }
                        }
                        else
                        {
                            PartItemPoint.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        PartItemPoint.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Switches the pack tab. The switch is ignored while b_packRefreshLock is set.
    /// </summary>
    private void ClickPackTag(int viewTag)
    {
        if (b_packRefreshLock)
        {
            return;
        }
        mCurrentPackTag = viewTag;
        // The tab is recorded in both the panel and PackageDataManager, then its data is fetched
        // by pack name.
        PackageDataManager.Instance.mCurrentPackTag = viewTag;
        mCurrentPackageData = PackageDataManager.Instance.GetPackageItemData(GetPackTagName(mCurrentPackTag));
        if (mCurrentPackageData == null || mCurrentPackageData.mPackView == null)
        {
            // Missing data is only logged. FreshPackData then returns early, and FreshPackView
            // shows whatever list that tab already holds.
            LogSystem.LogWarning("CharacterPanel mCurrentPackageData is null! " + "mCurrentPackTag:" + mCurrentPackTag);
        }

        // Scrolling is reset to the top before redrawing.
        mPackContainer.transform.localPosition = Vector3.zero;
        mPackContainer.clipOffset = Vector2.zero;
        ShowPackTag(mCurrentPackTag);
        FreshPackData();
        FreshPackView(viewTag);
    }

    /// <summary>
    /// Maps a tab index to its pack name. Negative indices are treated as 0, and indices past the
    /// table return -1; with four names, 4 gives -1.
    /// </summary>
    private int GetPackTagName(int viewTag)
    {
        if (viewTag < 0)
        {
            viewTag = 0;
        }
        if (mPackTagName.Length <= viewTag)
        {
            return -1;
        }
        return mPackTagName[viewTag];
    }

    /// <summary>
    /// Reverse lookup from pack name to tab index. It returns the first match, or -1 when the name
    /// is absent.
    /// </summary>
    private int GetPackTag(int packtag)
    {
        for (int i = 0; i < mPackTagName.Length; i++)
        {
            if (mPackTagName[i].Equals(packtag))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Refreshes the pack grid only while the Pack main tag is shown. It finds the container panel
    /// lazily and gives up with a log entry if the panel is missing.
    /// </summary>
    private void UpdatePackTagView(bool rePos = false)
    {
        if (mCurrentMainTag != CharacterTagType.Pack)
        {
            return;
        }
        if (mPackContainer == null)
        {
            mPackContainer = GetChild<UIPanel>("SubUI/Pack/ContainerPanel");
            if (mPackContainer == null)
            {
                LogSystem.Log("mPackContainer is null");
                return;
            }
        }
        // The scroll position and clip offset are saved before the rebuild. They are put back
        // afterwards unless rePos is true, so a routine refresh does not jump the list.
        Vector3 containerPos = mPackContainer.transform.localPosition;
        Vector3 containerOffset = mPackContainer.clipOffset;
        FreshPackData();
        FreshPackView(mCurrentPackTag);
        if (!rePos)
        {
            mPackContainer.transform.localPosition = containerPos;
            mPackContainer.clipOffset = containerOffset;
        }
    }

    /// <summary>
    /// Runs after an equipment change. It calls SetFabaoEqu and then refreshes the pack grid,
    /// keeping its scroll position.
    /// </summary>
    private void OnRoleEquipInfoAdd(int index)
    {
        SetFabaoEqu();
        UpdatePackTagView();
    }
}

/*
 * Binds the character panel's scene objects to fields when the view starts. It walks fixed child
 * paths for the close button, the role info area, the main tags and each sub-screen: attributes,
 * pack, rank, cloth, designation and FaBao. Most list grids are wired by binding a data callback
 * and a click or select handler and then calling StartCustom, so the cloth, appearance, phantom
 * and recharge lists all run through handlers defined elsewhere in the class. Cloth-related
 * windows are registered in m_DicFashionWnd under an eFashionWndType, and OnStart ends by showing
 * the Fashion window unless both army-life config values are empty. DeSelectInputPlayerSign runs
 * when the signature input loses focus and sends a changed signature to the server.
 */
using System;
using System.Text;
using LibLoader;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class CharacterPanel : IView, IDataView, IRecord
{
    /// <summary>
    /// Lookups are by path strings under this view, so moving or renaming a node in the prefab
    /// means changing the matching string here. Most of the method only stores references, hides a
    /// few markers and wires grid callbacks. ShowFashionWnd is called last, so by then the map
    /// already holds all the windows added above. The army-life check just before it can end the
    /// method early.
    /// </summary>
    public override void OnStart()
    {
        mbtnClose = this.GetChild<UIButton>("UIFrame/CloseButton");

        // The switch-suit button and its three appearance sprites (normal, fashion, soul) are all
        // found under RoleInfo/SwitchSuitBtn, so they move together in the prefab.
        mSwitchBtns = this.GetChild("RoleInfo/SwitchSuitBtn").transform;
        m_normalAppear = this.GetChild("RoleInfo/SwitchSuitBtn/Sprite/normal");
        m_fashionAppear = this.GetChild("RoleInfo/SwitchSuitBtn/Sprite/fashion");
        m_soulAppear = this.GetChild("RoleInfo/SwitchSuitBtn/Sprite/soul");
        equipObjs = this.GetChild("RoleInfo/Equipments");
        // The tag arrays are indexed by casting MainTagIndex to int, so each array must be at
        // least as long as the largest index used here. The sprite and label for one tag always
        // share the same slot.
        mMainTagSprites[(int)MainTagIndex.Attribution] = this.GetChild<UISprite>("Tags/Info/Button");
        mMainTagLabels[(int)MainTagIndex.Attribution] = this.GetChild<UILabel>("Tags/Info/Button/Label");

        mMainTagSprites[(int)MainTagIndex.Package] = this.GetChild<UISprite>("Tags/Pack/Button");
        mMainTagLabels[(int)MainTagIndex.Package] = this.GetChild<UILabel>("Tags/Pack/Button/Label");

        mMainTagSprites[(int)MainTagIndex.Rank] = this.GetChild<UISprite>("Tags/Rank/Button");
        mMainTagLabels[(int)MainTagIndex.Rank] = this.GetChild<UILabel>("Tags/Rank/Button/Label");
        rankObj = GetChild("Tags/Rank");
        // The Rank tag's local position is read into thirdPos before anything in this method moves
        // it. fifthPos, forthPos and sixPos below do the same for the Designation, Cloth and FaBao
        // tags, so these fields hold the prefab's layout.
        thirdPos = rankObj.transform.localPosition;

        mMainTagSprites[(int)MainTagIndex.Designation] = this.GetChild<UISprite>("Tags/Designation/Button");
        mMainTagLabels[(int)MainTagIndex.Designation] = this.GetChild<UILabel>("Tags/Designation/Button/Label");
        designationObj = GetChild("Tags/Designation");
        fifthPos = designationObj.transform.localPosition;
        mMainTagSprites[(int)MainTagIndex.Cloth] = this.GetChild<UISprite>("Tags/Cloth/Button");
        mMainTagLabels[(int)MainTagIndex.Cloth] = this.GetChild<UILabel>("Tags/Cloth/Button/Label");
        m_clothRed = this.GetChild("Tags/Cloth/Button/red");
        // The cloth tag's red marker starts hidden, and nothing later in OnStart turns it back on.
        m_clothRed.SetActive(false);

        //法宝页签
        mMainTagSprites[(int) MainTagIndex.FaBao] = this.GetChild<UISprite>("Tags/FaBao/Button");
        mMainTagLabels[(int) MainTagIndex.FaBao] = this.GetChild<UILabel>("Tags/FaBao/Button/Label");
        mFaBaoObj = GetChild("Tags/FaBao");
        sixPos = mFaBaoObj.transform.localPosition;
        // FaBao's sub-screen is bound here, next to its tag. The other mSubUI slots are filled
        // further down, together with the Attribution to Designation roots.
        mSubUI[(int) MainTagIndex.FaBao] = this.GetChild("SubUI/FaBao");

        clothObj = GetChild("Tags/Cloth");
        forthPos = clothObj.transform.localPosition;

        // The local fashionWnd is reused to hold each window object just before it is registered
        // under its eFashionWndType. m_DicFashionWnd is filled with Add and is not cleared in this
        // method, unlike m_DicEquipClass below.
        GameObject fashionWnd = null;

        fashionWnd = this.GetChild("SubUI/Cloth/bag");
        m_DicFashionWnd.Add(eFashionWndType.Fashion, fashionWnd);

        fashionWnd = this.GetChild("SubUI/Cloth/dic");
        m_DicFashionWnd.Add(eFashionWndType.Appearance, fashionWnd);

        // The help and dictionary buttons live inside the Fashion bag window, so they show and
        // hide with that window.
        m_helpBtn = this.GetChild("SubUI/Cloth/bag/left/help");
        m_ClothDicBtn = this.GetChild("SubUI/Cloth/bag/left/dic");

        m_BtnOpenPhantomWnd = this.GetChild("SubUI/Cloth/bag/btnOpenCombine");

        // Binds the six cloth ability labels named Label1 to Label6. For i = 0 the path becomes
        // .../Labels/Label1, and for i = 5 it becomes .../Labels/Label6. They are stored at
        // m_clothAbilty[0] to [5], so that array needs at least six slots.
        for (int i = 0; i < 6; i++)
        {
            m_clothAbilty[i] = this.GetChild<UILabel>(UtilTools.StringBuilder(
                "SubUI/Cloth/bag/left/Labels/Label",
                (i + 1).ToString()));
        }
        m_clothAblityObj = this.GetChild("SubUI/Cloth/bag/left/Labels");
        // Keeps the labels container's starting local position in m_ablityDefaultPos, read from
        // the prefab before this method changes anything under it.
        m_ablityDefaultPos = m_clothAblityObj.transform.localPosition;

        m_clothLock = this.GetChild("SubUI/Cloth/bag/left/lock");

        // The bag grids follow the same steps: enable the grid, bind the data callback that fills
        // its cells, set the click handler, then call StartCustom once the handlers are in place.
        // Both bag grids share OnClothDataChange but get separate click handlers, OnClickSubItemW
        // and OnClickSubItemC, for weapon and cloth.
        m_bagWeaponGrid = this.GetChild<UIGrid>("SubUI/Cloth/bag/right/weapon/Sprite/listView/Grid");
        m_bagWeaponGrid.enabled = true;
        m_bagWeaponGrid.BindCustomCallBack(OnClothDataChange);
        m_bagWeaponGrid.fnonClickSubItem = OnClickSubItemW;

        m_bagWeaponGrid.StartCustom();

        m_bagClothGrid = this.GetChild<UIGrid>("SubUI/Cloth/bag/right/cloth/Sprite/listView/Grid");
        m_bagClothGrid.enabled = true;
        m_bagClothGrid.BindCustomCallBack(OnClothDataChange);

        m_bagClothGrid.fnonClickSubItem = OnClickSubItemC;
        m_bagClothGrid.StartCustom();

        m_ClothWbtn = this.GetChild("SubUI/Cloth/weapon");
        m_ClothCbtn = this.GetChild("SubUI/Cloth/cloth");
        m_ObjAppearanceChanged = this.GetChild("SubUI/Cloth/picChanged");
        fashionWnd = this.GetChild("SubUI/Cloth/dic/weapon");
        m_DicFashionWnd.Add(eFashionWndType.Appearance_Weapon, fashionWnd);

        fashionWnd = this.GetChild("SubUI/Cloth/dic/cloth");
        m_DicFashionWnd.Add(eFashionWndType.Appearance_Cloth, fashionWnd);

        closeDic = this.GetChild("SubUI/Cloth/dic/close");
        m_dicEquipW = this.GetChild("SubUI/Cloth/dic/weaponL");
        m_dicEquipC = this.GetChild("SubUI/Cloth/dic/clothL");

        // The lock pictures sit inside each bag grid's own hierarchy, one for the weapon list and
        // one for the cloth list.
        lockWeapon = this.GetChild("SubUI/Cloth/bag/right/weapon/Sprite/listView/Grid/lockpic");
        lockCloth = this.GetChild("SubUI/Cloth/bag/right/cloth/Sprite/listView/Grid/lockpic");

        // The dictionary grids share OnClothDataChangeDic and use SelectItem rather than
        // fnonClickSubItem. OnSelectSubItemDicW and OnSelectSubItemDicC keep weapon selection
        // apart from cloth selection.
        m_dicWeaponGrid = this.GetChild<UIGrid>("SubUI/Cloth/dic/weapon/Sprite/listView/Grid");
        m_dicWeaponGrid.enabled = true;
        m_dicWeaponGrid.BindCustomCallBack(OnClothDataChangeDic);
        m_dicWeaponGrid.SelectItem = OnSelectSubItemDicW;

        m_dicWeaponGrid.StartCustom();

        m_dicClothGrid = this.GetChild<UIGrid>("SubUI/Cloth/dic/cloth/Sprite/listView/Grid");
        m_dicClothGrid.enabled = true;
        m_dicClothGrid.BindCustomCallBack(OnClothDataChangeDic);
        m_dicClothGrid.SelectItem = OnSelectSubItemDicC;

        m_dicClothGrid.StartCustom();

        // Save and restore act on the appearance dictionary window; both are plain UIButton
        // references, and no handler is attached to them here.
        m_BtnSaveAppearance = this.GetChild<UIButton>("SubUI/Cloth/dic/btnSave");
        m_BtnRestoreAppearance = this.GetChild<UIButton>("SubUI/Cloth/dic/btnRestore");

        m_TabPhantomWeapon = this.GetChild<UIButton>("SubUI/Cloth/phantom/right/btnWeapon");
        m_TabPhantomCloth = this.GetChild<UIButton>("SubUI/Cloth/phantom/right/btnCloth");
        fashionWnd = this.GetChild("SubUI/Cloth/phantom");
        m_DicFashionWnd.Add(eFashionWndType.Phantom, fashionWnd);

        m_BtnCloseCombine = this.GetChild("SubUI/Cloth/phantom/left/btnReturn");

        // The phantom property list binds only a data callback, with no click or select handler.
        m_GridPhantomProp = this.GetChild<UIGrid>("SubUI/Cloth/phantom/left/listViewProp/Grid");
        m_GridPhantomProp.BindCustomCallBack(OnGridPhantomPropChanged);
        m_GridPhantomProp.StartCustom();

        fashionWnd = this.GetChild("SubUI/Cloth/phantom/right/weapon");
        m_DicFashionWnd.Add(eFashionWndType.Phantom_Weapon, fashionWnd);
        fashionWnd = this.GetChild("SubUI/Cloth/phantom/right/cloth");
        m_DicFashionWnd.Add(eFashionWndType.Phantom_Cloth, fashionWnd);

        // The effect-choose panel's select marker, buttons and two labels are all stored here;
        // none of them is hidden or given text in this method.
        m_ObjEffectChooseWnd = this.GetChild("SubUI/Cloth/phantom/right/effectChoose");
        m_PhantamChooseSelect = GetChild("SubUI/Cloth/phantom/right/effectChoose/select");
        m_BtnEffectChoose = this.GetChild("SubUI/Cloth/phantom/right/effectChoose/btnChoose");
        m_BtnEffectClose = this.GetChild("SubUI/Cloth/phantom/right/effectChoose/btnClose");
        m_BtnOpenEffectUnlock = this.GetChild("SubUI/Cloth/phantom/right/effectChoose/btnUnlock");
        m_LblEffectName = this.GetChild<UILabel>("SubUI/Cloth/phantom/right/effectChoose/lblEffectName");
        m_LblEffectUnlock = this.GetChild<UILabel>("SubUI/Cloth/phantom/right/effectChoose/lblUnLockCondition");

        // The weapon and cloth phantom grids share both OnGridPhantomChanged and
        // OnClickGridPhantomItem, so those handlers receive items from either list.
        m_GridPhantomWeapon = this.GetChild<UIGrid>("SubUI/Cloth/phantom/right/weapon/Sprite/listView/Grid");
        m_GridPhantomWeapon.BindCustomCallBack(OnGridPhantomChanged);
        m_GridPhantomWeapon.fnonClickSubItem = OnClickGridPhantomItem;
        m_GridPhantomWeapon.StartCustom();

        m_GridPhantomCloth = this.GetChild<UIGrid>("SubUI/Cloth/phantom/right/cloth/Sprite/listView/Grid");
        m_GridPhantomCloth.BindCustomCallBack(OnGridPhantomChanged);
        m_GridPhantomCloth.fnonClickSubItem = OnClickGridPhantomItem;
        m_GridPhantomCloth.StartCustom();

        // The effect-choose grid uses SelectItem with OnClickGridPhantomEffectItem, unlike the
        // weapon and cloth phantom grids above, which use fnonClickSubItem.
        m_GridPhantomChoose = this.GetChild<UIGrid>("SubUI/Cloth/phantom/right/effectChoose/listView/Grid");
        m_GridPhantomChoose.BindCustomCallBack(OnGridPhantomEffectChooseChanged);
        m_GridPhantomChoose.SelectItem = OnClickGridPhantomEffectItem;
        m_GridPhantomChoose.StartCustom();

        // The effect-unlock window is registered as its own eFashionWndType, separate from the
        // phantom window that contains it in the hierarchy.
        fashionWnd = this.GetChild("SubUI/Cloth/phantom/right/unLockEffect");
        m_DicFashionWnd.Add(eFashionWndType.Phantom_Effect_Unlock, fashionWnd);
        m_GridPhantomUnlock = this.GetChild<UIGrid>("SubUI/Cloth/phantom/right/unLockEffect/listView/Grid");
        m_GridPhantomUnlock.BindCustomCallBack(OnGridPhantomUnlockChanged);
        m_GridPhantomUnlock.SelectItem = OnClickGridPhantomUnlockItem;
        m_GridPhantomUnlock.StartCustom();
        m_BtnCloseCombineUnlock = this.GetChild("SubUI/Cloth/phantom/right/unLockEffect/btnClose");
        m_BtnCombineUnlock = this.GetChild("SubUI/Cloth/phantom/right/unLockEffect/btnUnlock");

        m_PhantomUnlockItemSelect = this.GetChild("SubUI/Cloth/phantom/right/unLockEffect/select");

        fashionWnd = this.GetChild("SubUI/Cloth/phantom/right/rechargeBag");
        m_DicFashionWnd.Add(eFashionWndType.Phantom_Recharge_Bag, fashionWnd);
        m_BtnRechargeConfirm = this.GetChild("SubUI/Cloth/phantom/right/rechargeBag/btnConfirm");
        m_LblAddPhantomTime = this.GetChild<UILabel>("SubUI/Cloth/phantom/right/rechargeBag/lblAddTime");
        // The added-time label starts from the localized UICharacter_Appearance26 text formatted
        // with 0.
        m_LblAddPhantomTime.text = TextManager.GetString("UICharacter_Appearance26", 0);

        m_RechargeItemSelect = this.GetChild("SubUI/Cloth/phantom/right/rechargeBag/select");
        m_BtnCloseRecharge = this.GetChild("SubUI/Cloth/phantom/right/rechargeBag/btnClose");

        m_LblWeaponPhantomLeftTime = this.GetChild<UILabel>("SubUI/Cloth/phantom/right/weapon/lblLeftTime");
        m_ObjWPhantomInvalidTip = this.GetChild("SubUI/Cloth/phantom/right/weapon/invalid_tip");
        m_LblClothPhantomLeftTime = this.GetChild<UILabel>("SubUI/Cloth/phantom/right/cloth/lblLeftTime");
        m_ObjCPhantomInvalidTip = this.GetChild("SubUI/Cloth/phantom/right/cloth/invalid_tip");

        m_LblPhantomLeftTimeW = this.GetChild<UILabel>("SubUI/Cloth/weapon/phantom_left_time");
        // Both phantom left-time labels on the weapon and cloth buttons start hidden.
        m_LblPhantomLeftTimeW.gameObject.SetActive(false);
        m_LblPhantomLeftTimeC = this.GetChild<UILabel>("SubUI/Cloth/cloth/phantom_left_time");
        m_LblPhantomLeftTimeC.gameObject.SetActive(false);

        // The recharge grid is the last phantom grid wired, with OnGridPhantomRechargeChanged
        // filling cells and OnClickGridPhantomRechargeItem on click.
        m_GridPhantomRecharge = this.GetChild<UIGrid>("SubUI/Cloth/phantom/right/rechargeBag/listView/Grid");
        m_GridPhantomRecharge.BindCustomCallBack(OnGridPhantomRechargeChanged);
        m_GridPhantomRecharge.fnonClickSubItem = OnClickGridPhantomRechargeItem;
        m_GridPhantomRecharge.StartCustom();
        m_BtnRecharge = this.GetChild("SubUI/Cloth/phantom/right/btnRecharge");
        // m_DicEquipClass is cleared before the five tabs are added, so after OnStart it holds
        // exactly these entries. All five tabs share OnSelectAppearanceEvt as their click handler.
        // The map from eEquipClass to button is what ties each button to its class here.
        m_DicEquipClass.Clear();
        UIButton btnTemp = this.GetChild<UIButton>("SubUI/Cloth/dic/TabAll");
        UIEventListener.Get(btnTemp.gameObject).onClick = OnSelectAppearanceEvt;
        m_DicEquipClass.Add(eEquipClass.ALL, btnTemp);
        btnTemp = this.GetChild<UIButton>("SubUI/Cloth/dic/TabEquip");
        UIEventListener.Get(btnTemp.gameObject).onClick = OnSelectAppearanceEvt;
        m_DicEquipClass.Add(eEquipClass.EQUIP, btnTemp);
        btnTemp = this.GetChild<UIButton>("SubUI/Cloth/dic/TabFashion");
        UIEventListener.Get(btnTemp.gameObject).onClick = OnSelectAppearanceEvt;
        m_DicEquipClass.Add(eEquipClass.FASHION, btnTemp);
        btnTemp = this.GetChild<UIButton>("SubUI/Cloth/dic/TabSoulFacade");
        UIEventListener.Get(btnTemp.gameObject).onClick = OnSelectAppearanceEvt;
        m_DicEquipClass.Add(eEquipClass.SOUL_FACADE, btnTemp);
        btnTemp = this.GetChild<UIButton>("SubUI/Cloth/dic/TabRedEquip");
        UIEventListener.Get(btnTemp.gameObject).onClick = OnSelectAppearanceEvt;
        m_DicEquipClass.Add(eEquipClass.RED_EQUIP, btnTemp);
        m_soulSpriteBtn = GetChild("RoleInfo/SoulSpriteBtn").transform;
        m_BtnAppearanceProp = GetChild("RoleInfo/btnAppearanceProp");
        m_soulDescriptionPanel = GetChild("RoleInfo/SoulDescriptionPanel").transform;
        mlblName = this.GetChild<UILabel>("RoleInfo/Name");
        mlblLevel = this.GetChild<UINumLabel>("RoleInfo/Level");
        mlblBattlePower = this.GetChild<UINumLabel>("RoleInfo/BattlePower");
        mRankSprite = this.GetChild<UISprite>("RoleInfo/RankSprite");
        mspNation = this.GetChild<UISprite>("RoleInfo/Nation/Value");
        mspClass = this.GetChild<UISprite>("RoleInfo/Class/Value");

        PartItemPoint = GetChild<UISprite>("SubUI/Pack/Tags/ChipBox/point");

        InitEquipSlots();

        mModelParent = GetChild("RoleInfo/Model");
        // The FindChild result is used without a check, so RoleInfo/Model must contain a
        // ModelTexture child. The SpinWithMouse component on that child is optional; without it,
        // the model gets no drag or press handlers.
        Transform tr = mModelParent.transform.FindChild("ModelTexture");
        mSpinWithMouse = tr.GetComponent<SpinWithMouse>();
        if (mSpinWithMouse != null)
        {
            mSpinWithMouse.onDrag = new SpinWithMouse.OnDragHandle(OnModelDrag);
            mSpinWithMouse.onPress = new SpinWithMouse.OnPressHandle(OnModelPress);
        }

        // The arrow sprites are read through GetComponent on the found objects rather than through
        // the typed GetChild used elsewhere.
        sp_LeftArrow = GetChild("RoleInfo/CircleArrow/LeftButton").GetComponent<UISprite>();
        sp_RightArrow = GetChild("RoleInfo/CircleArrow/RightButton").GetComponent<UISprite>();

        m_designRed = GetChild("Tags/Designation/Button/red");
        // The designation red marker starts hidden, like the cloth one above.
        m_designRed.SetActive(false);
        m_designationPutOnBtn = this.GetChild("SubUI/Designation/bg2/PutOn");
        m_chooseTitle = this.GetChild("SubUI/Designation/bg2/choose");
        m_chooseNone = this.GetChild("SubUI/Designation/bg2/choose/child/btns/none");
        m_chooseRank = this.GetChild("SubUI/Designation/bg2/choose/child/btns/rank");
        m_chooseDesignation = this.GetChild("SubUI/Designation/bg2/choose/child/btns/designation");
        m_chooseFatherPoint = this.GetChild("SubUI/Designation/bg2/choose/child");
        m_TitleHelpBtn = this.GetChild("SubUI/Designation/bg2/help");

        // Sub-screen roots use the same MainTagIndex slots as their tags, so one tab's sprite,
        // label and sub-screen sit at the same index across the three arrays.
        mSubUI[(int)MainTagIndex.Attribution] = this.GetChild("SubUI/Attribution");
        mSubUI[(int)MainTagIndex.Package] = this.GetChild("SubUI/Pack");
        mSubUI[(int)MainTagIndex.Rank] = this.GetChild("SubUI/Rank");
        mSubUI[(int)MainTagIndex.Cloth] = this.GetChild("SubUI/Cloth");

        mSubUI[(int)MainTagIndex.Designation] = this.GetChild("SubUI/Designation");

        tex_roleBg = this.GetChild<UITexture>("UIFrame/Flower1");

        m_rightBgObj = this.GetChild("UIFrame/Flower2");
        m_leftEquipObj = this.GetChild("RoleInfo");

        mInputPlayerSign = this.GetChild<UIInput>("SubUI/Attribution/SpritePlayerSign/inputPlayerSign");
        // When the signature input loses focus, control goes to DeSelectInputPlayerSign below,
        // which decides whether to send anything.
        mInputPlayerSign.CustomOnDeselectEvent = DeSelectInputPlayerSign;

        mspHPBar = this.GetChild<UISprite>("SubUI/Attribution/Bars/HPBar/HP");
        mlblHPValue = this.GetChild<UILabel>("SubUI/Attribution/Bars/HPBar/Value");

        mspEXPBar = this.GetChild<UISprite>("SubUI/Attribution/Bars/EXPBar/EXP");
        mlblEXPValue = this.GetChild<UILabel>("SubUI/Attribution/Bars/EXPBar/Value");

        mBtnFengYin = this.GetChild<UIButton>("SubUI/Attribution/BtnFengYin");
        // The FengYin button and its group start hidden, and the value label is cleared to an
        // empty string.
        mBtnFengYin.gameObject.SetActive(false);
        mlblFengYin = this.GetChild<UILabel>("SubUI/Attribution/GameObject/Value");
        mlblFengYin.text = string.Empty;
        mObjFengYin = this.GetChild("SubUI/Attribution/GameObject");
        mObjFengYin.SetActive(false);
        //============ Scroll View ===================
        mlblSTR = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/BaseProp/STR/Value");
        mlblINT = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/BaseProp/INT/Value");
        mlblAGL = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/BaseProp/AGL/Value");
        mlblSTA = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/BaseProp/STA/Value");
        mlblATK = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/BaseProp/ATK/Value");
        mlblDEF = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/BaseProp/DEF/Value");

        mlblHIT = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/HIT/Value");
        mlblDODGE = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/DODGE/Value");
        mlblCRT = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/CRT/Value");
        mlblCRTR = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/CRTR/Value");
        mlblRA = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/RA/Value");
        mlblRECOVER = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/RECOVER/Value");
        mlblADD = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/ADD/Value");
        mlblREDUCE = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/REDUCE/Value");
        mlbExtraCritDamageRate = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/ExtraCritDamageRate/Value");
        mlbDecCritDamageRate = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/DecCritDamageRate/Value");
        mlbAddDamageRate = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/AddDamageRate/Value");
        mlbDecDamageRate = this.GetChild<UILabel>("SubUI/Attribution/Scroll View/GrowProp/DecDamageRate/Value");

        mlblRDIZZINESS = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/Resistance/DIZZINESS/Value");
        mlblRSILENT = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/Resistance/SILENT/Value");
        mlblRRETARD = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/Resistance/RETARD/Value");
        mlblRRESTRICTION = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/Resistance/RESTRICTION/Value");

        mlblTDIZZINESS = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/Tenacity/DIZZINESS/Value");
        mlblTSILENT = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/Tenacity/SILENT/Value");
        mlblTRETARD = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/Tenacity/RETARD/Value");
        mlblTRESTRICTION = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/Tenacity/RESTRICTION/Value");

        mlbVertigoHit = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/hit/DIZZINESS/Value");
        mlbSilentHit = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/hit/SILENT/Value");
        mlbDecSpeedHit = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/hit/RETARD/Value");
        mlbRestrictHit = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/hit/RESTRICTION/Value");

        mlbResistBanRestroeHP = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/Resistance/BanRestroe/Value");
        mlbDecBanRestroeHP = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/Tenacity/BanRestroe/Value");
        mlbBanRestroeHPHit = GetChild<UILabel>("SubUI/Attribution/Scroll View/StateProp/hit/BanRestroe/Value");

        mPropScrollView = this.GetChild<UIScrollView>("SubUI/Attribution/Scroll View");
        // The scroll view reports the end of a drag to OnDragFinished; the scroll bar is only
        // stored here.
        mPropScrollView.onDragFinished = OnDragFinished;
        mScrollBar = this.GetChild<UIScrollBar>("SubUI/Attribution/Scroll Bar");

        // mAblity collects GameObjects rather than labels: the attribute rows, the state property
        // column headers and the three state group roots, in this fixed order.
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/BaseProp/STR"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/BaseProp/INT"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/BaseProp/AGL"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/BaseProp/STA"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/BaseProp/ATK"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/BaseProp/DEF"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/HIT"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/DODGE"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/CRT"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/CRTR"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/RA"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/RECOVER"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/ADD"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/REDUCE"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Resistance/DIZZINESS"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Resistance/SILENT"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Resistance/RETARD"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Resistance/RESTRICTION"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Tenacity/DIZZINESS"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Tenacity/SILENT"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Tenacity/RETARD"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Tenacity/RESTRICTION"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Tenacity/RETARD"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Tenacity/RESTRICTION"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/ExtraCritDamageRate"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/DecCritDamageRate"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/AddDamageRate"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/GrowProp/DecDamageRate"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/leftTitle/DIZZINESS"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/leftTitle/SILENT"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/leftTitle/RETARD"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/leftTitle/RESTRICTION"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/leftTitle/BanRestroe"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Resistance"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/Tenacity"));
        mAblity.Add(this.GetChild("SubUI/Attribution/Scroll View/StateProp/hit"));

        mAblityTip = this.GetChild("SubUI/Attribution/Tip");
        mAblityTiptxt = this.GetChild<UILabel>("SubUI/Attribution/Tip/Tiptxt");
        mAblityTipbg = this.GetChild<UISprite>("SubUI/Attribution/Tip/Tipbg");
        // The attribute tip starts hidden; its label and background are stored so they can be
        // filled later.
        mAblityTip.SetActive(false);
        mStrengthAblity = this.GetChild<UIButton>("SubUI/Attribution/StrengtnAblity");

        mBtnClearUp = this.GetChild<UIButton>("SubUI/Pack/ClearButton");
        mLblGold = this.GetChild<UILabel>("SubUI/Pack/Gold/Number");
        mLblIngot = this.GetChild<UILabel>("SubUI/Pack/Ingot/Number");

        // The pack tags use index 0 to 3 for ItemBox, PowerBox, BadgeBox and ChipBox, and each
        // sprite shares its index with its label.
        mPackTagSprites[0] = this.GetChild<UISprite>("SubUI/Pack/Tags/ItemBox");
        mPackTagLabels[0] = this.GetChild<UILabel>("SubUI/Pack/Tags/ItemBox/Label");
        mPackTagSprites[1] = this.GetChild<UISprite>("SubUI/Pack/Tags/PowerBox");
        mPackTagLabels[1] = this.GetChild<UILabel>("SubUI/Pack/Tags/PowerBox/Label");
        mPackTagSprites[2] = this.GetChild<UISprite>("SubUI/Pack/Tags/BadgeBox");
        mPackTagLabels[2] = this.GetChild<UILabel>("SubUI/Pack/Tags/BadgeBox/Label");
        mPackTagSprites[3] = this.GetChild<UISprite>("SubUI/Pack/Tags/ChipBox");
        mPackTagLabels[3] = this.GetChild<UILabel>("SubUI/Pack/Tags/ChipBox/Label");

        mPackAmount[0] = this.GetChild<UILabel>("SubUI/Pack/Amount/Label0");
        mPackAmount[1] = this.GetChild<UILabel>("SubUI/Pack/Amount/Label1");

        mPackContainer = this.GetChild<UIPanel>("SubUI/Pack/ContainerPanel");
        // Zeroes both the NGUI panel's local position and its clipOffset. Scrolling shifts these
        // two against each other, so resetting both together returns the pack list to its starting
        // scroll position.
        mPackContainer.transform.localPosition = Vector3.zero;
        mPackContainer.clipOffset = Vector2.zero;

        mPackGrid = this.GetChild<UIGrid>("SubUI/Pack/ContainerPanel/Grid");
        // The pack grid gets UpdatePackItem for cell data and ClickPackGridItem on selection.
        mPackGrid.BindCustomCallBack(UpdatePackItem);
        mPackGrid.SelectItem = ClickPackGridItem;

        // mPlayer is taken from the game client's current player before ReadXML runs.
        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();

        ReadXML();

        mSelfRankName = this.GetChild<UILabel>("SubUI/Rank/selfrankName");
        mSelfContrib = this.GetChild<UILabel>("SubUI/Rank/selfrankContrib");
        mBar = this.GetChild<UISlider>("SubUI/Rank/exp");
        fengLuBtn = this.GetChild<UIButton>("SubUI/Rank/FengLu");
        fengLuRed = this.GetChild<UISprite>("SubUI/Rank/FengLu/red");
        amryLifeBtn = this.GetChild<UIButton>("SubUI/Rank/JunLuShengYa");
        amryLifeClickFront = this.GetChild("SubUI/Rank/JunLuShengYaClick");
        mUpRankBtn = this.GetChild<UIButton>("SubUI/Rank/rankUp");
        oldRank_pic_1 = this.GetChild<UITexture>("SubUI/Rank/oldRankTexture/pic");
        oldRank_pic_2 = this.GetChild<UITexture>("SubUI/Rank/oldRankTexture/pic (1)");
        oldRank_pic_3 = this.GetChild<UITexture>("SubUI/Rank/oldRankTexture/pic (2)");
        newRank_pic_1 = this.GetChild<UITexture>("SubUI/Rank/newRankTexture/pic");
        newRank_pic_2 = this.GetChild<UITexture>("SubUI/Rank/newRankTexture/pic (1)");
        newRank_pic_3 = this.GetChild<UITexture>("SubUI/Rank/newRankTexture/pic (2)");
        lbArmyLifeTips = this.GetChild<UILabel>("SubUI/Rank/lbArmyLifeTips");
        spTipsBack = this.GetChild<UISprite>("SubUI/Rank/lbArmyLifeTips/back");
        mRankLeftBtn = this.GetChild<UIButton>("SubUI/Rank/rankLeft");
        mRankRightBtn = this.GetChild<UIButton>("SubUI/Rank/rankRight");
        mRankHp = this.GetChild<UILabel>("SubUI/Rank/newValueShow/GameObject/hp");
        mRankDefense = this.GetChild<UILabel>("SubUI/Rank/newValueShow/GameObject/defense");
        mRankAttack = this.GetChild<UILabel>("SubUI/Rank/newValueShow/GameObject/attack");
        rankItems[0] = this.GetChild<UIGridItem>("SubUI/Rank/scrollView/item1");
        rankItems[1] = this.GetChild<UIGridItem>("SubUI/Rank/scrollView/item2");
        // The two rank scroll items start with item1 as currentObj and item2 as perviousObj.
        currentObj = rankItems[0];
        perviousObj = rankItems[1];
        mSelfRankHp = this.GetChild<UILabel>("SubUI/Rank/oldVauleShow/GameObject/selfhp");
        mSelfRankDefense = this.GetChild<UILabel>("SubUI/Rank/oldVauleShow/GameObject/selfdefense");
        mSelfRankAttack = this.GetChild<UILabel>("SubUI/Rank/oldVauleShow/GameObject/selfattack");
        mSelfRankItem = this.GetChild<UIGridItem>("SubUI/Rank/selfItem");
        helpBtn = this.GetChild<UIButton>("SubUI/Rank/help");
        rankRed = this.GetChild<UISprite>("Tags/Rank/Button/red");

        // rankMaxCount is copied from RankConfigData once, here.
        rankMaxCount = RankConfigData.RankMaxCount;

        // Both army-life bounds come back from GameConfigManager as strings keyed by config id.
        armyLifeStartLv = GameConfigManager.GetConfigDataById("AmryLifeStartLv");
        armyLifeEndLv = GameConfigManager.GetConfigDataById("AmryLifeEndLv");

        // Returns early only when both bounds are null or empty, which also skips opening the
        // Fashion window. For example, an empty start with a non-empty end still goes on to the
        // line below.
        if (string.IsNullOrEmpty(armyLifeStartLv) && string.IsNullOrEmpty(armyLifeEndLv))
        {
            return;
        }

        // By this point every window this method registered is in m_DicFashionWnd, and the cloth
        // area opens on the Fashion bag window.
        ShowFashionWnd(eFashionWndType.Fashion, true);
    }

    // 签名输入框失去焦点：签名有改动就发给服务器
    void DeSelectInputPlayerSign()
    {
        // Two values count as unchanged and send nothing: the sign already stored in
        // mRoleInfo.mstrPlayerSign, and the localized UI311001 text. Any other value is sent,
        // including an empty string when it differs from both.
        string strSign = mInputPlayerSign.value;
        if (strSign == mRoleInfo.mstrPlayerSign || strSign == TextManager.GetUIString("UI311001"))
        {
            return;
        }
        // The text goes through FilterManager.FilterWords and WideString.ToWideString before it is
        // sent as a CLIENT_CUSTOMMSG_SIGN custom message. The check above compares the unfiltered
        // text, and mRoleInfo.mstrPlayerSign is not updated here.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SIGN, WideString.ToWideString(FilterManager.FilterWords(strSign)));
    }
}

/*
 * Drives the equipment casting tab of the strengthen panel, including its soul-infusing, casting
 * and soul-changing sub-views. OnStart looks up each widget by its hierarchy path under m_prefab
 * and loads a background material asynchronously. It then wraps the CanCastPart nodes in helper
 * info objects, registers callbacks for money changes, custom message 608, package updates and
 * equipment events, and finally shows only the cannot-cast part. A 608 message goes through
 * ChangeSoulSuccessCallBack to GetChangeSoulData, which sets changeSoulState and swaps the change
 * button for the confirm/cancel pair. Equipment view changes either re-select the item after an
 * effect, or rebuild the change-soul labels and swap the buttons back.
 */
using UnityEngine;

public partial class StrengthenPanel : IView {
    public partial class CastExecutor : StrengthenPanel.IStrengthenPanelTab {
        /// <summary>
        /// Meant to run once per instance: every list below is filled with Add and every callback
        /// is registered again on each call, so a second run would double list entries and make
        /// each handler fire twice per event.
        /// </summary>
        private void OnStart() {
            m_prefab.SetActive(true);
            // Three sibling roots are kept: CanCastPart, CanNotCastPart and CanCastRedtPart
            // (fetched further down). OnShowSecondPanel switches between them.
            canCastPart = IView.GetChild("CanCastPart", m_prefab);
            canNotCastPart = IView.GetChild("CanNotCastPart", m_prefab);
            xuehunTex = IView.GetChild<UITexture>("xuhunValue/Icon", m_prefab);
            xuehunLbl = IView.GetChild<UILabel>("xuhunValue/lbl", m_prefab);
            redEquipParent = IView.GetChild("CanCastRedtPart/RedCastPart", m_prefab);
            oldTran = IView.GetChild("CanCastRedtPart/RedCastPart/OriginalEquip/Item/Icon", m_prefab).transform;
            oldTex = IView.GetChild<UITexture>("CanCastRedtPart/RedCastPart/OriginalEquip/Item/Icon/Icon", m_prefab);
            oldStackNum = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/Item/Icon/StackNum", m_prefab);
            oldStars = IView.GetChild("CanCastRedtPart/RedCastPart/OriginalEquip/Item/Icon/Star", m_prefab);
            // Stars are appended in order star1 to star5, so list index i holds the sprite for
            // star i+1. The same order is used for every star list in this method.
            oldStarList.Add(IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OriginalEquip/Item/Icon/Star/star1", m_prefab));
            oldStarList.Add(IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OriginalEquip/Item/Icon/Star/star2", m_prefab));
            oldStarList.Add(IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OriginalEquip/Item/Icon/Star/star3", m_prefab));
            oldStarList.Add(IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OriginalEquip/Item/Icon/Star/star4", m_prefab));
            oldStarList.Add(IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OriginalEquip/Item/Icon/Star/star5", m_prefab));
            oldSubScript = IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OriginalEquip/Item/Icon/subScript", m_prefab);
            oldName = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/EquipName", m_prefab);
            oldStage = IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OriginalEquip/EquipStage", m_prefab);
            // oldBase1 is kept only as a field and is not added to oldBasePropList. That list
            // therefore holds PropLabel1 to PropLabel3, so its index 0 is PropLabel1, not
            // PropLabel0.
            oldBase1 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/BasePropTitle/PropLabel0", m_prefab);
            oldBase2 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/BasePropTitle/PropLabel1", m_prefab);
            oldBasePropList.Add(oldBase2);
            oldBase3 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/BasePropTitle/PropLabel2", m_prefab);
            oldBasePropList.Add(oldBase3);
            oldBase4 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/BasePropTitle/PropLabel3", m_prefab);
            oldBasePropList.Add(oldBase4);
            // Unlike the base list, oldAddPropList holds all four RaiseStageSet labels,
            // 1_PropLabel to 4_PropLabel, at indices 0 to 3.
            oldAdd1 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/AddPropTitle/RaiseStageSet/1_PropLabel", m_prefab);
            oldAddPropList.Add(oldAdd1);
            oldAdd2 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/AddPropTitle/RaiseStageSet/2_PropLabel", m_prefab);
            oldAddPropList.Add(oldAdd2);
            oldAdd3 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/AddPropTitle/RaiseStageSet/3_PropLabel", m_prefab);
            oldAddPropList.Add(oldAdd3);
            oldAdd4 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/AddPropTitle/RaiseStageSet/4_PropLabel", m_prefab);
            oldAddPropList.Add(oldAdd4);
            // The RaiseStar label is kept apart from the numbered add-property labels, so it is
            // not part of oldAddPropList.
            oldAddDics = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OriginalEquip/AddPropTitle/RaiseStar", m_prefab);
            // The OutEquip side mirrors the OriginalEquip paths. newBasePropList gets PropLabel1
            // to PropLabel3 and newAddPropList gets all four add labels, so code that indexes the
            // old and new lists in parallel lines up.
            newTran = IView.GetChild("CanCastRedtPart/RedCastPart/OutEquip/Item/Icon", m_prefab).transform;
            newTex = IView.GetChild<UITexture>("CanCastRedtPart/RedCastPart/OutEquip/Item/Icon/Icon", m_prefab);
            newStars = IView.GetChild("CanCastRedtPart/RedCastPart/OutEquip/Item/Icon/Star", m_prefab);
            newStarList.Add(IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OutEquip/Item/Icon/Star/star1", m_prefab));
            newStarList.Add(IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OutEquip/Item/Icon/Star/star2", m_prefab));
            newStarList.Add(IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OutEquip/Item/Icon/Star/star3", m_prefab));
            newStarList.Add(IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OutEquip/Item/Icon/Star/star4", m_prefab));
            newStarList.Add(IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OutEquip/Item/Icon/Star/star5", m_prefab));
            newSubScript = IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OutEquip/Item/Icon/subScript", m_prefab);
            newName = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OutEquip/EquipName", m_prefab);
            newStage = IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/OutEquip/EquipStage", m_prefab);
            newBase1 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OutEquip/BasePropTitle/PropLabel0", m_prefab);
            newBase2 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OutEquip/BasePropTitle/PropLabel1", m_prefab);
            newBasePropList.Add(newBase2);
            newBase3 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OutEquip/BasePropTitle/PropLabel2", m_prefab);
            newBasePropList.Add(newBase3);
            newBase4 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OutEquip/BasePropTitle/PropLabel3", m_prefab);
            newBasePropList.Add(newBase4);
            newAdd1 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OutEquip/AddPropTitle/RaiseStageSet/1_PropLabel", m_prefab);
            newAddPropList.Add(newAdd1);
            newAdd2 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OutEquip/AddPropTitle/RaiseStageSet/2_PropLabel", m_prefab);
            newAddPropList.Add(newAdd2);
            newAdd3 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OutEquip/AddPropTitle/RaiseStageSet/3_PropLabel", m_prefab);
            newAddPropList.Add(newAdd3);
            newAdd4 = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OutEquip/AddPropTitle/RaiseStageSet/4_PropLabel", m_prefab);
            newAddPropList.Add(newAdd4);
            newAddDics = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/OutEquip/AddPropTitle/RaiseStar", m_prefab);
            // Item and copper consumption widgets for the red cast view. These are separate from
            // the CanCastPart consumption nodes wrapped at the end of the method.
            itemConsumeIcon = IView.GetChild<UITexture>("CanCastRedtPart/RedCastPart/ItemConsume/Icon", m_prefab);
            itemConsumeLabel = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/ItemConsume/ConsumeLabel", m_prefab);
            corpperIcon = IView.GetChild<UITexture>("CanCastRedtPart/RedCastPart/CorpperConsume/Icon", m_prefab);
            corpperLabel = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/CorpperConsume/ConsumeLabel", m_prefab);
            luckyLbl = IView.GetChild<UILabel>("CanCastRedtPart/RedCastPart/LuckyLabel", m_prefab);
            // Button sprites are looked up by name here; their click wiring is not set up in this
            // method.
            changeSoulBtn = IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/ChangeSoulBtn", m_prefab);
            raiseStarBtn = IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/RaiseBtn", m_prefab);
            bloodCastBtn = IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/CastBtn", m_prefab);
            redCastBtn = IView.GetChild<UISprite>("CanCastRedtPart/RedCastPart/CastButton", m_prefab);
            ArrowBtn = IView.GetChild<UISprite>("CanCastRedtPart/ArrowBtn", m_prefab);
            canCastRedtPart = IView.GetChild("CanCastRedtPart", m_prefab);
            // BgTexture is the only widget null-checked before use in this method, and only it
            // gets the asynchronously loaded background.
            BgTexture = IView.GetChild<UITexture>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/BgTexture", m_prefab);
            if (BgTexture != null) {
                // The asset path is built by concatenating ResourceDefine.UITexPath with a
                // relative background path. The callback runs after loading completes, not inline.
                ResourceManager.LoadAsset(UtilTools.StringBuilder(new object[]{ResourceDefine.UITexPath, "BackGrounds/RedEquipBg"}), new AssetCallBack((VarStore args) => {
                    // The asset is cast with as, so a non-Material result gives null. In that case
                    // nothing is assigned, but the unload below still runs.
                    mat = args[0] as Material;
                    // BgTexture is checked again because the field could be cleared between
                    // starting the load and the callback firing.
                    if (mat != null && BgTexture != null) {
                        BgTexture.material = mat;
                    }
                    ResourceManager.UnloadAsset(args);
                }), null);
            }
            // Soul-infusing sub-view: five stars, then four original and four new add-property
            // labels. Each list is filled in order 1 to 4.
            infuseSoulParent = IView.GetChild("CanCastRedtPart/infuseSoulParent", m_prefab);
            infuseSoulStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/infuseSoulParent/RedItem/Star/star1", m_prefab));
            infuseSoulStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/infuseSoulParent/RedItem/Star/star2", m_prefab));
            infuseSoulStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/infuseSoulParent/RedItem/Star/star3", m_prefab));
            infuseSoulStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/infuseSoulParent/RedItem/Star/star4", m_prefab));
            infuseSoulStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/infuseSoulParent/RedItem/Star/star5", m_prefab));
            infuseOriginalAdd1 = IView.GetChild<UILabel>("CanCastRedtPart/infuseSoulParent/OriginalEquip/AddPropTitle/1_PropLabel", m_prefab);
            infuseOriginalAdd2 = IView.GetChild<UILabel>("CanCastRedtPart/infuseSoulParent/OriginalEquip/AddPropTitle/2_PropLabel", m_prefab);
            infuseOriginalAdd3 = IView.GetChild<UILabel>("CanCastRedtPart/infuseSoulParent/OriginalEquip/AddPropTitle/3_PropLabel", m_prefab);
            infuseOriginalAdd4 = IView.GetChild<UILabel>("CanCastRedtPart/infuseSoulParent/OriginalEquip/AddPropTitle/4_PropLabel", m_prefab);
            infuseOriginalList.Add(infuseOriginalAdd1);
            infuseOriginalList.Add(infuseOriginalAdd2);
            infuseOriginalList.Add(infuseOriginalAdd3);
            infuseOriginalList.Add(infuseOriginalAdd4);
            infuseNewAdd1 = IView.GetChild<UILabel>("CanCastRedtPart/infuseSoulParent/NewEquip/AddPropTitle/1_PropLabel", m_prefab);
            infuseNewAdd2 = IView.GetChild<UILabel>("CanCastRedtPart/infuseSoulParent/NewEquip/AddPropTitle/2_PropLabel", m_prefab);
            infuseNewAdd3 = IView.GetChild<UILabel>("CanCastRedtPart/infuseSoulParent/NewEquip/AddPropTitle/3_PropLabel", m_prefab);
            infuseNewAdd4 = IView.GetChild<UILabel>("CanCastRedtPart/infuseSoulParent/NewEquip/AddPropTitle/4_PropLabel", m_prefab);
            infuseNewList.Add(infuseNewAdd1);
            infuseNewList.Add(infuseNewAdd2);
            infuseNewList.Add(infuseNewAdd3);
            infuseNewList.Add(infuseNewAdd4);
            infuseSoulBtn = IView.GetChild<UISprite>("CanCastRedtPart/infuseSoulParent/infuseSoulBtn", m_prefab);
            // The infusion help button sits under RedCastPart, not under infuseSoulParent like the
            // other infusion widgets.
            mInfuseSoulHelpBtn = IView.GetChild<UIButton>("CanCastRedtPart/RedCastPart/Help", m_prefab);
            // Casting sub-view, laid out the same way as the infusion view: five stars, then four
            // original and four new add-property labels.
            castParent = IView.GetChild("CanCastRedtPart/castParent", m_prefab);
            castStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/castParent/RedItem/Star/star1", m_prefab));
            castStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/castParent/RedItem/Star/star2", m_prefab));
            castStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/castParent/RedItem/Star/star3", m_prefab));
            castStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/castParent/RedItem/Star/star4", m_prefab));
            castStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/castParent/RedItem/Star/star5", m_prefab));
            castOriginalAdd1 = IView.GetChild<UILabel>("CanCastRedtPart/castParent/OriginalEquip/AddPropTitle/1_PropLabel", m_prefab);
            castOriginalAdd2 = IView.GetChild<UILabel>("CanCastRedtPart/castParent/OriginalEquip/AddPropTitle/2_PropLabel", m_prefab);
            castOriginalAdd3 = IView.GetChild<UILabel>("CanCastRedtPart/castParent/OriginalEquip/AddPropTitle/3_PropLabel", m_prefab);
            castOriginalAdd4 = IView.GetChild<UILabel>("CanCastRedtPart/castParent/OriginalEquip/AddPropTitle/4_PropLabel", m_prefab);
            castOriginalList.Add(castOriginalAdd1);
            castOriginalList.Add(castOriginalAdd2);
            castOriginalList.Add(castOriginalAdd3);
            castOriginalList.Add(castOriginalAdd4);
            castNewAdd1 = IView.GetChild<UILabel>("CanCastRedtPart/castParent/NewEquip/AddPropTitle/1_PropLabel", m_prefab);
            castNewAdd2 = IView.GetChild<UILabel>("CanCastRedtPart/castParent/NewEquip/AddPropTitle/2_PropLabel", m_prefab);
            castNewAdd3 = IView.GetChild<UILabel>("CanCastRedtPart/castParent/NewEquip/AddPropTitle/3_PropLabel", m_prefab);
            castNewAdd4 = IView.GetChild<UILabel>("CanCastRedtPart/castParent/NewEquip/AddPropTitle/4_PropLabel", m_prefab);
            castNewList.Add(castNewAdd1);
            castNewList.Add(castNewAdd2);
            castNewList.Add(castNewAdd3);
            castNewList.Add(castNewAdd4);
            // Soul-changing sub-view. parent is the outer node; changeSoulNode holds the stone
            // item, the red item preview, the add-stone slot and the before/after property labels.
            parent = IView.GetChild("CanCastRedtPart/ChangeSoulParent", m_prefab);
            changeSoulParent = IView.GetChild("CanCastRedtPart/ChangeSoulParent/changeSoulNode", m_prefab);
            redEquipmentName = IView.GetChild<UILabel>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedEquipName", m_prefab);
            changeSoulStone = IView.GetChild("CanCastRedtPart/ChangeSoulParent/changeSoulNode/StoneItem", m_prefab);
            changeSoulStoneItemTex = IView.GetChild<UITexture>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/StoneItem/icon", m_prefab);
            changeSoulStoneItemQuality = IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/StoneItem/Quality", m_prefab);
            changeSoulStoneItemNum = IView.GetChild<UILabel>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/StoneItem/num", m_prefab);
            changeSoulRedItemQuality = IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedItem/Quality", m_prefab);
            changeSoulRedItemTex = IView.GetChild<UITexture>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedItem/icon", m_prefab);
            changeSoulSubScript = IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedItem/subScript", m_prefab);
            changeSoulSoulStep = IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedItem/subScript/step", m_prefab);
            changeSoulStarParent = IView.GetChild("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedItem/Star", m_prefab);
            changeSoulStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedItem/Star/star1", m_prefab));
            changeSoulStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedItem/Star/star2", m_prefab));
            changeSoulStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedItem/Star/star3", m_prefab));
            changeSoulStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedItem/Star/star4", m_prefab));
            changeSoulStarsList.Add(IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/RedItem/Star/star5", m_prefab));
            // The add-soul-stone slot shows either the stone icon or a placeholder.
            // GetChangeSoulData picks between them based on isClickStone.
            addSoulStoneParent = IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/AddSoulStoneItem", m_prefab);
            addSoulStoneQuality = IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/AddSoulStoneItem/Quality", m_prefab);
            addSoulStoneTex = IView.GetChild<UITexture>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/AddSoulStoneItem/icon", m_prefab);
            changeOriginalAdd1 = IView.GetChild<UILabel>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/OriginalEquip/AddPropTitle/1_PropLabel", m_prefab);
            changeOriginalAdd2 = IView.GetChild<UILabel>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/OriginalEquip/AddPropTitle/2_PropLabel", m_prefab);
            changeOriginalAdd3 = IView.GetChild<UILabel>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/OriginalEquip/AddPropTitle/3_PropLabel", m_prefab);
            changeOriginalAdd4 = IView.GetChild<UILabel>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/OriginalEquip/AddPropTitle/4_PropLabel", m_prefab);
            changeOriginalList.Add(changeOriginalAdd1);
            changeOriginalList.Add(changeOriginalAdd2);
            changeOriginalList.Add(changeOriginalAdd3);
            changeOriginalList.Add(changeOriginalAdd4);
            changeNewAdd1 = IView.GetChild<UILabel>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/NewEquip/AddPropTitle/1_PropLabel", m_prefab);
            changeNewAdd2 = IView.GetChild<UILabel>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/NewEquip/AddPropTitle/2_PropLabel", m_prefab);
            changeNewAdd3 = IView.GetChild<UILabel>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/NewEquip/AddPropTitle/3_PropLabel", m_prefab);
            changeNewAdd4 = IView.GetChild<UILabel>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/NewEquip/AddPropTitle/4_PropLabel", m_prefab);
            changeNewList.Add(changeNewAdd1);
            changeNewList.Add(changeNewAdd2);
            changeNewList.Add(changeNewAdd3);
            changeNewList.Add(changeNewAdd4);
            // changeBtn and btnParent (Sure/Cancel) form a two-state pair. GetChangeSoulData hides
            // changeBtn and shows btnParent, and the ModifyAddPackage branch of
            // OnUpdateRedEquipData reverses it.
            changeBtn = IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/ChangeBtn", m_prefab);
            btnParent = IView.GetChild("CanCastRedtPart/ChangeSoulParent/changeSoulNode/BtnParent", m_prefab);
            // Hidden at start so the change-soul node opens showing only the change button.
            btnParent.SetActive(false);
            sureBtn = IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/BtnParent/SureBtn", m_prefab);
            cancelBtn = IView.GetChild<UISprite>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/BtnParent/CancelBtn", m_prefab);
            mChangeSoulHelpBtn = IView.GetChild<UIButton>("CanCastRedtPart/ChangeSoulParent/changeSoulNode/Help", m_prefab);
            // CanCastPart widgets are fetched as whole nodes and handed to EquipCastInfo and
            // EquipCastConsume below, which bind their own children.
            originalEquipObj = IView.GetChild("CanCastPart/OriginalEquip", m_prefab);
            outEquioObj = IView.GetChild("CanCastPart/OutEquip", m_prefab);
            castCosumeItem = IView.GetChild("CanCastPart/ItemConsume", m_prefab);
            castCosumeCorpper = IView.GetChild("CanCastPart/CorpperConsume", m_prefab);
            castButton = IView.GetChild("CanCastPart/CastBtn", m_prefab);
            luckyLabel = IView.GetChild<UILabel>("CanCastPart/LuckyLabel", m_prefab);
            halfConsumeSprite = IView.GetChild<UISprite>("HalfConsume", m_prefab);
            // Accessed without a null check, so the prefab must contain a HalfConsume sprite or
            // OnStart throws here. It starts hidden.
            halfConsumeSprite.gameObject.SetActive(false);
            // The original and output equipment panels use the same EquipCastInfo type; only the
            // root node differs.
            originalEquipInfo = new EquipCastInfo(originalEquipObj);
            outEquipInfo = new EquipCastInfo(outEquioObj);
            cosumeItemInfo = new EquipCastConsume(castCosumeItem);
            cosumeCorpperInfo = new EquipCastConsume(castCosumeCorpper);
            // Three separate handlers are registered on the same MoneyData callback list, so each
            // money change calls all three.
            Instance.Get<MoneyData>().RegistCallback(new DelegateFunction<MoneyData.MoneyDataUnit>(OnMoneyDataChanged));
            Instance.Get<MoneyData>().RegistCallback(new DelegateFunction<MoneyData.MoneyDataUnit>(OnSmeltValueChanged));
            Instance.Get<MoneyData>().RegistCallback(new DelegateFunction<MoneyData.MoneyDataUnit>(OnBloodSoulDataChanged));
            // Message 608 is registered twice, here and below for ChangeSoulSuccessCallBack, so
            // both handlers receive every 608 message.
            CustomSystem.RegistCustomCallback(608, new CustomSystem.OnCustom(OnCastMessageCallback));
            // Two package callbacks are added, this one and OnRefreshBloodCastStoneConsume below.
            // The second has an empty body, so only this one has any effect.
            PackageDataManager.Instance.AddPackDataUpdataCallBack(new PackageDataManager.PackDataUpdataCallBack(OnPackDataUpdataCallBack));
            // Equipment add events refresh the equipment data. View changes on equipment are
            // routed to OnUpdateRedEquipData further down.
            Instance.Get<RoleEquipmentInfo>().m_OnAddEquipment += RefreshEquipData;
            PackageDataManager.Instance.AddPackDataUpdataCallBack(new PackageDataManager.PackDataUpdataCallBack(OnRefreshBloodCastStoneConsume));
            CustomSystem.RegistCustomCallback(608, new CustomSystem.OnCustom(ChangeSoulSuccessCallBack));
            Instance.Get<RoleEquipmentInfo>().m_OnViewChange += OnUpdateRedEquipData;
            // Runs last, after every widget field is set, so the tab always opens in the
            // cannot-cast state.
            OnShowSecondPanel();
        }
        private void OnShowSecondPanel() {
            // All three roots must be non-null. If any one is missing, none of them is toggled and
            // the prefab's own active states stay as they were.
            if (canNotCastPart != null && canCastPart != null && canCastRedtPart != null) {
                canNotCastPart.SetActive(true);
                canCastPart.SetActive(false);
                canCastRedtPart.SetActive(false);
            }
        }
        /// <summary>
        /// Filters the shared 608 message down to the change-soul reply; other kinds of 608 replies
        /// fall through the switch and are ignored.
        /// </summary>
        private void ChangeSoulSuccessCallBack(SysUtils.VarList args) {
            if (args == null) {
                return;
            }
            // The message kind is read at slot 2 and index becomes 3. For args [x, y, kind,
            // equipIndex, props], kind is read at 2, then GetChangeSoulData reads equipIndex at 3
            // and props at 4.
            int index = 2;
            StrengthenPanel.CastExecutor.ServerMsgToClient serverMsgToClient = (StrengthenPanel.CastExecutor.ServerMsgToClient)args.GetInt(index++);
            switch (serverMsgToClient) {
            case StrengthenPanel.CastExecutor.ServerMsgToClient.EQUIPT_FORGING_CHANGE_SOUL:
                GetChangeSoulData(args, index);
                break;
            }
        }
        /// <summary>
        /// Reads the equipment index and the saved-properties string from args starting at index,
        /// then updates the change-soul view for that equipment.
        /// </summary>
        private void GetChangeSoulData(SysUtils.VarList args, int index) {
            if (args == null) {
                return;
            }
            // Set before the props check, so even a reply with an empty props string marks the
            // state as OnClickChangeSoul while leaving the view unchanged.
            changeSoulState = StrengthenPanel.CastExecutor.ChangeSoulState.OnClickChangeSoul;
            int id = args.GetInt(index++);
            string savedProps = args.GetString(index++);
            // A null or empty props string stops here. The buttons, labels and stone slot keep
            // whatever they showed before.
            if (!string.IsNullOrEmpty(savedProps)) {
                // The id from the message is used as an equipment index into RoleEquipmentInfo. If
                // no equipment is found there, nothing below runs.
                PackItemInfo equipDataByIndex = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(id);
                if (equipDataByIndex != null) {
                    OnShowChangeSoulSaveProp(savedProps, id, equipDataByIndex.itemId, equipDataByIndex.quality);
                    // Switches to confirm mode: the change button is hidden and the Sure/Cancel
                    // pair is shown. OnUpdateRedEquipData undoes this on ModifyAddPackage.
                    changeBtn.gameObject.SetActive(false);
                    btnParent.SetActive(true);
                    OnRefreshChangeSoulStoneValue(equipDataByIndex);
                    // isClickStone decides the add-stone slot. When set, the slot shows the
                    // current pack count of that stone item id. Otherwise it reverts to the
                    // placeholder sprite with the icon hidden.
                    if (isClickStone) {
                        int itemCountByItemId = PackageDataManager.Instance.GetItemCountByItemId("Item2030003");
                        OnShowAddSoulStone(itemCountByItemId);
                    } else {
                        if (addSoulStoneQuality != null) {
                            addSoulStoneQuality.spriteName = "+ 1";
                        }
                        if (addSoulStoneTex != null) {
                            addSoulStoneTex.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Called for equipment view changes; name identifies the changed property and obj_index
        /// the equipment index. name must be non-null, since Equals is called on it directly.
        /// </summary>
        private void OnUpdateRedEquipData(int view_id, int obj_index, string name) {
            // Stage, star or red-package changes all take the same path: play the upgrade effect
            // on both icons, then re-select the item so the whole cast view is rebuilt.
            if (name.Equals("RedPackage") || name.Equals("StageLevel") || name.Equals("StarLevel")) {
                int index = obj_index;
                PackItemInfo equipDataByIndex = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(index);
                // An index with no equipment data ends the handler before any effect plays.
                if (equipDataByIndex == null) {
                    return;
                }
                if (oldTex != null) {
                    // Both the old and new icon effects use a uniform scale of 300 (Vector3.one *
                    // 300) and no position offset, so they line up on the two icons.
                    Vector3 extra_scale = UnityEngine.Vector3.one * 300f;
                    UtilTools.InstantiateUIEffectLayer(oldTex.transform, "UI_shengji", extra_scale, UnityEngine.Vector3.zero, null, -1, 1);
                }
                if (newTex != null) {
                    Vector3 extra_scale2 = UnityEngine.Vector3.one * 300f;
                    UtilTools.InstantiateUIEffectLayer(newTex.transform, "UI_shengji", extra_scale2, UnityEngine.Vector3.zero, null, -1, 1);
                }
                BlingEffect();
                // Re-selecting with the fresh data is what refreshes the displayed properties
                // after the effect starts.
                OnSelectItem(index, equipDataByIndex);
            } else if (name.Equals("ModifyAddPackage")) {
                int index = obj_index;
                PackItemInfo equipDataByIndex = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(index);
                if (equipDataByIndex == null) {
                    return;
                }
                // Called once with false and once with true on the same item, quality and index,
                // so both variants of the change-soul property display are rebuilt from the new
                // data.
                OnShowChangeSoulProp(equipDataByIndex.itemId, equipDataByIndex.quality, index, false);
                OnShowChangeSoulProp(equipDataByIndex.itemId, equipDataByIndex.quality, index, true);
                // The upgrade effect here plays on the change-soul red item icon, not on the cast
                // view icons.
                if (changeSoulRedItemTex != null) {
                    Vector3 extra_scale3 = UnityEngine.Vector3.one * 300f;
                    UtilTools.InstantiateUIEffectLayer(changeSoulRedItemTex.transform, "UI_shengji", extra_scale3, UnityEngine.Vector3.zero, null, -1, 1);
                }
                // Reverses GetChangeSoulData: the change button returns and Sure/Cancel are
                // hidden, matching the state set up in OnStart.
                changeBtn.gameObject.SetActive(true);
                btnParent.SetActive(false);
            }
        }
        /// <summary>
        /// Registered in OnStart as a package callback, but the body is empty, so package updates
        /// routed here change nothing.
        /// </summary>
        public void OnRefreshBloodCastStoneConsume(int sPackViewID, UpdataType updataType, int obj_index, string name) {
        }
        /// <summary>
        /// The pack view id, index and name are not used, so any add, remove or change in any
        /// package triggers a consumption refresh. Other update types fall through the switch and
        /// are ignored.
        /// </summary>
        public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name) {
            switch (updataType) {
            case UpdataType.ADD:
            case UpdataType.REMOVE:
            case UpdataType.CHANAGE:
                RefreshItemConsume();
                break;
            }
        }
    }
}

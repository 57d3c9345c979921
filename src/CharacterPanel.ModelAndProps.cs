/*
 * Reads the player's properties into the shared mRoleInfo record, writes them to the character
 * panel's labels and bars, and builds the 3D preview of the role. FreshLeftUI and
 * FreshAttributionUI do a full read and redraw. BindAttribution then subscribes per-property
 * handlers, each of which re-reads only its own values and updates only its own widgets. Model
 * building is asynchronous: AssembleModel asks AssemblerControl for a model, and
 * OnAssemblerComplete places, scales and animates the result under mModelParent. The mbAssembleIng
 * flag stops overlapping builds. Appearance handlers check mCurrentMainTag to choose between that
 * path and the fashion-tab path through AssembleModelDic.
 */
using UnityEngine;
using ZenvaLor.Interface;

public partial class CharacterPanel : IView,IDataView,IRecord
{
    void GetRoleDes()
    {
        // Fills the header fields of mRoleInfo in place through ref. FreshLeftUI relies on these
        // values being current before it writes the labels.
        mPlayer.QueryPropStringW("Name", ref mRoleInfo.name);
        mPlayer.QueryPropInt("Level", ref mRoleInfo.level);
        // Class is not a direct property. It is looked up from the model resource, so GetClass
        // must run after mPlayer is available.
        GetClass();
        mPlayer.QueryPropInt("BattleAbility", ref mRoleInfo.power);
        mPlayer.QueryPropInt("Nation", ref mRoleInfo.nation);
    }
    void GetClass()
    {
        string _Model=string.Empty;
        mPlayer.QueryPropString("Resource", ref _Model);
        // If the "Resource" string matches no ModelInfo, mRoleInfo.job keeps whatever value it
        // held before.
        ModelInfo _info=RoleConfigManager.GetModelInfo(_Model);
        if (_info != null)
        {
            mRoleInfo.job=_info.iJob;
        }
    }
    void ClickEquipmentIcon(int equipIndex)
    {
        // Closes any item or equipment tip that is already open, so that at most one tip panel is
        // showing before a new one is opened.
        if (GUIManager.GetView<ItemTipPanel>("ItemTipPanel") != null)
            GUIManager.DestroyView<ItemTipPanel>();

        if (GUIManager.GetView<EquipmentTipsPanel>("EquipmentTipsPanel") != null)
            GUIManager.DestroyView<EquipmentTipsPanel>();

        // The lookup returns null when no equipment occupies the slot at this index.
        PackItemInfo info = Instance.Get<RoleEquipmentInfo>().GetEquipDataByIndex(equipIndex);

        if(info == null)
        {
            // An empty slot normally does nothing. Only index 11 shows a system message, using the
            // localized key "ui_form_02" through OnCallSystemText.
            if(equipIndex == 11)
            {
                // Creates the SystemText view only if it does not exist yet. CallViewFunc can then
                // reach it.
                if (!GUIManager.HasView<SystemText>())
                    GUIManager.ShowView<SystemText>();

                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("ui_form_02"));
            }
            return;
        }

        GUIManager.ShowView<EquipmentTipsPanel>();
        // The arguments are passed as (info, equipIndex). OnCallEquipmentTipsPanel depends on
        // exactly this order and count.
        GUIManager.CallViewFunc<EquipmentTipsPanel>(OnCallEquipmentTipsPanel, info, equipIndex);
    }
    void OnCallEquipmentTipsPanel(IView view, params object[] args)
    {
        // Any call that does not carry exactly the two arguments from ClickEquipmentIcon is
        // ignored rather than cast.
        if (args == null || args.Length != 2)
            return;

        PackItemInfo packInfo = (PackItemInfo)args[0];
        int _index = (int)args[1];
        // The view is cast with "as", so a view of another type is skipped instead of throwing.
        var equipPanelTips = view as EquipmentTipsPanel;
        if (equipPanelTips != null)
        {
            equipPanelTips.InitTipsPanel(packInfo, 2, _index);
        }
    }
    void FreshLeftUI()
    {
       
        // Re-reads name, level, class, power and nation before any widget is touched. Every label
        // below is drawn from mRoleInfo, not from the player object.
        GetRoleDes();
        if (mlblName != null)
        {
            mlblName.text = mRoleInfo.name;
        }
        if (mspClass != null)
        {
            // The class icon's sprite name is built from the "Class" prefix and the job number.
            // The job comes from GetClass, so it can be stale if the model lookup failed.
            mspClass.spriteName = UtilTools.StringBuilder("Class", mRoleInfo.job);
            mspClass.gameObject.SetActive(true);
        }
        if (mlblLevel != null)
        {
            mlblLevel.WriteConstomNumText(mRoleInfo.level.ToString(), "lv", string.Empty);
        }
        // Uses the implicit Unity object truth test rather than a null comparison. A destroyed
        // label also counts as absent.
        if (mlblBattlePower)
        {
            mlblBattlePower.WriteConstomNumText(mRoleInfo.power.ToString(), "zdl", string.Empty);
        }
        if (mspNation != null)
        {
            // The nation sprite is also activated here. OnNationChanged later only swaps the
            // sprite name.
            mspNation.spriteName = UtilTools.StringBuilder("Nation", mRoleInfo.nation);
            mspNation.gameObject.SetActive(true);
        }

        // The model is rebuilt on every left-side refresh. AssembleModel itself decides whether
        // the current tab or an in-flight build blocks this.
        AssembleModel();
    }
    /// <summary>
    /// 拼装人物模型
    /// </summary>
    private void AssembleModel()
    {
        // The FashionCloth and Designation tabs show no default model from here. The change
        // handlers send the FashionCloth case to AssembleModelDic instead.
        if (mCurrentMainTag == CharacterTagType.FashionCloth || mCurrentMainTag == CharacterTagType.Designation)
            return;

        // Only one build may be in flight. Calls that arrive while the flag is set are dropped,
        // and OnAssemblerComplete compares the finished equipment against the current values and
        // starts a new build if they differ.
        if (mbAssembleIng)
            return;
        // Destroys the previous preview before a new one is requested, so that two models never
        // share mModelParent.
        if (moFBX != null)
        {
            AssemblerControl.DestoryAssembleModel(moFBX);
            moFBX = null;
        }

        // This is set before the asynchronous request and cleared only in OnAssemblerComplete once
        // the build reports it has finished.
        mbAssembleIng = true;

        IGameSceneObj dataobj = ObjectManager.mRole.mDataObject;
        string strRole = ObjectManager.mRole.mstrModel;
        string weaponId = string.Empty, strWing = string.Empty, strCloth = string.Empty;
        // The weapon, wing and cloth ids are read from the role's data object, not from mPlayer.
        // The rebuild check in OnAssemblerComplete reads the same source.
        GetModelRes(dataobj, strRole, out weaponId, out strWing, out strCloth);

        AssemblerControl.AssembleRole assemb = new AssemblerControl.AssembleRole();
        assemb.strModel = strRole;
        assemb.weaponId = weaponId;
        assemb.clothId = strCloth;
        assemb.wingId = strWing;
        // OnAssemblerComplete receives this same AssembleRole object back. Its fields are then
        // compared against the live properties.
        assemb.callFunc = OnAssemblerComplete;
        assemb.parent = mModelParent.transform;
        AssemblerControl.AssembleRoleModel(assemb);
    }
    /// <summary>
    /// Every out value starts as an empty string. If dataObj is null or strRes is empty, false is
    /// returned with all three still empty. Both callers here use only the out values.
    /// </summary>
    private bool GetModelRes(IGameSceneObj dataObj, string strRes, out string strWeaponModel, out string strEquiptWing, out string strEquimtCloth)
    {
        strWeaponModel = string.Empty;
        strEquiptWing = string.Empty;
        strEquimtCloth = string.Empty;
        if (dataObj == null || string.IsNullOrEmpty(strRes))
            return false;

        dataObj.QueryPropString(CharacterPanel.EQUIPTYPE_WEAPON, ref strWeaponModel);
        dataObj.QueryPropString("Wing", ref strEquiptWing);
        dataObj.QueryPropString(CharacterPanel.EQUIPTYPE_CLOTH, ref strEquimtCloth);

        return true;
    }
    void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
    {
        // An unfinished result is ignored entirely. No model is stored and the building flag is
        // left as it was.
        if (!assemb.isFinished)
        {
            return;
        }

        // The new model is stored before the rebuild check. A rebuild started below therefore
        // destroys this model through the moFBX branch in AssembleModel.
        moFBX = assemb.fbxObj;

        // Clears the guard before the comparison below. The comparison may call AssembleModel
        // again, which would return early if the flag were still set.
        mbAssembleIng = false;
        {

            string weaponId = string.Empty;
            string strWing = string.Empty;
            string strCloth = string.Empty;
            IGameSceneObj dataobj = ObjectManager.mRole.mDataObject;

            string strRole = ObjectManager.mRole.mstrModel;
            GetModelRes(dataobj, strRole, out weaponId, out strWing, out strCloth);
            // Equipment may have changed while the build was running, and calls made during that
            // time were dropped by the guard. For example, if the weapon changes mid-build, the
            // ids no longer match, so the model is discarded and built again with the current ids.
            if (weaponId != assemb.weaponId || strWing != assemb.wingId || strCloth != assemb.clothId)
            {
                AssembleModel();
                return;
            }


            Transform _parent = assemb.parent;

            // The original local scale is kept for the particle adjustment further down.
            Vector3 oldScale = assemb.fbxObj.transform.localScale;
            float oldScaleX = oldScale.x;
            // A scale x below 0.01 is treated as 1. For example, 0.005 becomes 1, which keeps the
            // later division from producing a huge factor.
            if (oldScaleX < 0.01f)
                oldScaleX = 1f;
            assemb.fbxObj.transform.parent = _parent;
            assemb.fbxObj.name = "Role";
            ModelInfo _info = RoleConfigManager.GetModelInfo(assemb.strModel);
            // 男的115女的121
            int _iscale = 120;
            if (_info != null)
            {
                // For example, an asset with local scale (1,1,1) and iSex 1 ends up at
                // (115,115,115). Any other iSex value gives (121,121,121).
                _iscale = _info.iSex == 1 ? 115 : 121;
            }
            assemb.fbxObj.transform.localScale = oldScale * _iscale;
            //旋转处理
            Vector3 vecPos = Vector3.zero;
            // The model is raised 15 units under its parent and turned 180 degrees about Y. These
            // values are applied only after the shader and light setup below.
            vecPos.y = 15f;
            Vector3 vecEulerAngles = Vector3.zero;
            vecEulerAngles.y = 180f;
            if (mSpinWithMouse != null)
            {
                // Mouse dragging rotates the newly assembled model at speed 1.
                mSpinWithMouse.target = moFBX.transform;
                mSpinWithMouse.speed = 1f;
            }

            UtilTools.ChangeShader(assemb.fbxObj);
            // Selects light constant set 2 for the shaders that ChangeShader has just applied.
            Instance.Get<LightShaderConst>().SetLightConst(2);
            assemb.fbxObj.transform.localRotation = Quaternion.Euler(vecEulerAngles);
            assemb.fbxObj.transform.localPosition = vecPos;
            AnimationProxy _anim = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();
            // ModelIdleLoop is added before the stand action is played on the AnimationProxy.
            assemb.fbxObj.AddComponent<ModelIdleLoop>();
            Instance.Get<ActionControl>().DoAction(_anim, ActionName.AC_STAND3, string.Empty, null);// AC_STAND3
            
            // Moves the model and its children onto the "UIEffect" layer. Render-queue placement
            // at UI level 1 follows.
            UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));// UIEffect
            UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);

            // This is the world-space x scale relative to the original asset scale. Abs is needed
            // because the 180 degree Y rotation set above makes m00 negative. For example, a world
            // scale of 115 with oldScaleX 1 gives a factor of 115 for the particles.
            float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / oldScaleX;
            NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);

            // Inactive children are included, so that effects which are switched on later are also
            // covered.
            ModelLoadEffect[] _mds = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
            if (_mds != null && _mds.Length > 0)
            {
                for (int i = 0; i < _mds.Length; i++)
                {
                    // Effects loaded after this point get the same particle scaling and render
                    // queue through this callback. The lambda captures scaleFactor as computed
                    // above. Assigning with "=" replaces any earlier handler on each component.
                    _mds[i].LoadModelComplete = (effect) =>
                    {
                        if(effect)
                        {
                            NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                            UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                        }
                    };
                }
            }

            // The model is activated only after it has been placed, scaled and layered.
            GameObjectUtils.SetActive(assemb.fbxObj, true);

            // The fashion phantom effect is attached last, with mModelParent as its parent.
            AssemblerControl.AssemFashionPhantomEffect(ObjectManager.mRole, mModelParent, AssemFashionPhantomEffectCompelete);
        }
    }
    /// <summary>
    /// 清除切换按钮
    /// </summary>
    void ClearSwitchBtns()
    {
        if (mCharacterSuitSwitch != null)
        {
            // Only the reference is dropped here. SetSwitchBtns then builds a fresh switch over
            // the same mSwitchBtns.
            mCharacterSuitSwitch = null;
        }
    }
    void SetSwitchBtns()
    {
        ClearSwitchBtns();
        mCharacterSuitSwitch = new CharacterSuitSwitch(mSwitchBtns);
    }
    void OnModelDrag(Vector2 delta)
    {
        // A leftward drag gives the left arrow the "2" sprite and the right arrow the "1" sprite,
        // and a rightward drag swaps them. A drag with delta.x of zero leaves both arrows
        // unchanged.
        if (delta.x < 0)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo2";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
        }
        else if (delta.x > 0)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo2";
        }
    }
    void OnModelPress(bool isDown)
    {
        // On release, both arrows return to the "1" sprite. Pressing down changes nothing.
        if (!isDown)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
        }
    }
    void GetAttribution()
    {
        // The property keys differ from the field names. "Ing" fills INT, "Dex" fills AGL, "Miss"
        // fills DODGE and "Toug" fills CRITR. The bindings in BindAttribution use the same keys.
        mPlayer.QueryPropInt("Str", ref mRoleInfo.STR);
        mPlayer.QueryPropInt("Ing", ref mRoleInfo.INT);
        mPlayer.QueryPropInt("Dex", ref mRoleInfo.AGL);
        mPlayer.QueryPropInt("Sta", ref mRoleInfo.STA);

        mPlayer.QueryPropInt("MinAttack", ref mRoleInfo.minATK);
        mPlayer.QueryPropInt("MaxAttack", ref mRoleInfo.maxATK);
        mPlayer.QueryPropInt("Defend", ref mRoleInfo.DEF);
        mPlayer.QueryPropInt("Hit", ref mRoleInfo.HIT);
        mPlayer.QueryPropInt("Miss", ref mRoleInfo.DODGE);
        mPlayer.QueryPropInt("Crit", ref mRoleInfo.CRIT);
        mPlayer.QueryPropInt("Toug", ref mRoleInfo.CRITR);

        // HP and experience are read as 64-bit values. The other stats are read as int.
        mPlayer.QueryPropInt64("HP", ref mRoleInfo.HP);
        mPlayer.QueryPropInt64("MaxHP", ref mRoleInfo.maxHP);
        mPlayer.QueryPropInt64("PlayerExp", ref mRoleInfo.EXP);
        mPlayer.QueryPropInt64("PlayerUpgradeExp", ref mRoleInfo.upLevelEXP);

        // An upgrade requirement of zero is replaced by the current experience. For example, EXP
        // 500 with upLevelEXP 0 is shown as "500/500".
        if (mRoleInfo.upLevelEXP == 0)
        {
            mRoleInfo.upLevelEXP = mRoleInfo.EXP;
        }

        mPlayer.QueryPropStringW("PlayerSign", ref mRoleInfo.mstrPlayerSign);
    }

    void FreshAttributionUI()
    {
        GetAttribution();

        // These labels assume their widgets are assigned, unlike FreshLeftUI, which null-checks
        // each label.
        mlblHPValue.text = UtilTools.StringBuilder(mRoleInfo.HP.ToString(), "/", mRoleInfo.maxHP.ToString());

        mlblEXPValue.text = UtilTools.StringBuilder(mRoleInfo.EXP.ToString(), "/", mRoleInfo.upLevelEXP.ToString());

        mlblAGL.text = mRoleInfo.AGL.ToString();        
        mlblSTA.text = mRoleInfo.STA.ToString();

        // A strength of zero or less is not printed. Instead the label shows
        // GetPartnerMaxCount(level, 1) when the level is a known key and the result is zero or
        // more, and "0" otherwise. OnSTRChanged repeats this rule.
        if (mRoleInfo.STR <= 0)
        {
            int _level=mRoleInfo.level;
            if(CharacterDataManager.ContainsKey(_level))
            {
                int _icount=CharacterDataManager.GetPartnerMaxCount(_level, 1);
                if(_icount>=0)
                {
                    mlblSTR.text = _icount.ToString();
                }
                else
                {
                    mlblSTR.text = "0";
                }
            }
            else
            {
                mlblSTR.text = "0";
            }
         
        }
        else
        {
            mlblSTR.text = mRoleInfo.STR.ToString();
        }

        if (mRoleInfo.INT <= 0)
        {
            int _level = mRoleInfo.level;
            if (CharacterDataManager.ContainsKey(_level))
            {
                // This is the same fallback as for strength, but with 2 as the second argument to
                // GetPartnerMaxCount. OnINTChanged repeats it.
                int _icount = CharacterDataManager.GetPartnerMaxCount(_level, 2);
                if (_icount >= 0)
                {
                    mlblINT.text = _icount.ToString();
                }
                else
                {
                    mlblINT.text = "0";
                }
            }
            else
            {
                mlblINT.text = "0";
            }

        }
        else
        {
            mlblINT.text = mRoleInfo.INT.ToString();
        }

        // The attack range is printed here as read. OnATKChanged clamps it later.
        mlblATK.text = UtilTools.StringBuilder(mRoleInfo.minATK.ToString(), " ~ ", mRoleInfo.maxATK.ToString());
        mlblDEF.text = mRoleInfo.DEF.ToString();
        mlblHIT.text = UtilTools.StringBuilder(mRoleInfo.HIT.ToString(), "%");
        mlblDODGE.text = UtilTools.StringBuilder(mRoleInfo.DODGE.ToString(), "%");
        mlblCRT.text = UtilTools.StringBuilder(mRoleInfo.CRIT.ToString(), "%");
        mlblCRTR.text = UtilTools.StringBuilder(mRoleInfo.CRITR.ToString(), "%");

        // An empty signature is replaced by the localized text under the key "UI311001".
        // OnPlayerSignChanged applies the same rule.
        if (string.IsNullOrEmpty(mRoleInfo.mstrPlayerSign))
        {
            mInputPlayerSign.value = TextManager.GetUIString("UI311001");
        }
        else
        {
            mInputPlayerSign.value = mRoleInfo.mstrPlayerSign;
        }
    }

    void BindAttribution()
    {
        // If the role object is null, nothing is bound, and the money callback is not registered
        // either.
        CGameObject role = ObjectManager.mRole;
        if (role != null)
        {
            BindPropManager.BindProp(role, "Name", OnNameChanged, true);
            BindPropManager.BindProp(role, "Level", OnLevelChanged, true);
            BindPropManager.BindProp(role, "BattleAbility", OnBattleAbilityChanged, true);
            BindPropManager.BindProp(role, "Nation", OnNationChanged, true);
            BindPropManager.BindProp(role, "Str", OnSTRChanged, true);
            BindPropManager.BindProp(role, "Ing", OnINTChanged, true);
            BindPropManager.BindProp(role, "Dex", OnAGLChanged, true);
            BindPropManager.BindProp(role, "Sta", OnSTAChanged, true);
            // Both ends of the attack range share one handler, because each handler re-reads and
            // redraws the whole label. HP with MaxHP, and PlayerExp with PlayerUpgradeExp, are
            // paired the same way.
            BindPropManager.BindProp(role, "MinAttack", OnATKChanged, true);
            BindPropManager.BindProp(role, "MaxAttack", OnATKChanged, true);
            BindPropManager.BindProp(role, "Defend", OnDEFChanged, true);
            BindPropManager.BindProp(role, "Hit", OnHitChanged, true);
            BindPropManager.BindProp(role, "Miss", OnDODGEChanged, true);
            BindPropManager.BindProp(role, "Crit", OnCritChanged, true);
            BindPropManager.BindProp(role, "Toug", OnCRITRChanged, true);
            BindPropManager.BindProp(role, "HP", OnHPChanged, true);
            BindPropManager.BindProp(role, "MaxHP", OnHPChanged, true);
            BindPropManager.BindProp(role, "PlayerExp", OnExpChanged, true);
            BindPropManager.BindProp(role, "PlayerUpgradeExp", OnExpChanged, true);

            // The weapon, wing and cloth bindings pass false as the last argument, as
            // ClothPhantomEffect does further down. Every other property binding here passes true.
            BindPropManager.BindProp(role, CharacterPanel.EQUIPTYPE_WEAPON, OnWeaponChanged, false);
            BindPropManager.BindProp(role, "Wing", UpdateDefualtView, false);
            BindPropManager.BindProp(role, CharacterPanel.EQUIPTYPE_CLOTH, OnClothChanged, false);

            BindPropManager.BindProp(role, "BreakDefendRate", OnRAChanged, true);
            BindPropManager.BindProp(role, "HealRate", OnRECOVERChanged, true);
            BindPropManager.BindProp(role, "AddHurtRate", OnADDChanged, true);
            BindPropManager.BindProp(role, "DecHurtRate", OnREDUCEChanged, true);
            BindPropManager.BindProp(role, "ResistVertigo", OnRDIZZINESSChanged, true);
            BindPropManager.BindProp(role, "ResistSilent", OnRSILENTChanged, true);
            BindPropManager.BindProp(role, "ResistDecSpeed", OnRRETARDChanged, true);
            BindPropManager.BindProp(role, "ResistRestrict", OnRRESTRICTIONChanged, true);

            BindPropManager.BindProp(role, "DecVertigo", OnTDIZZINESSChanged, true);
            BindPropManager.BindProp(role, "DecSilent", OnTSILENTChanged, true);
            BindPropManager.BindProp(role, "DecDecSpeed", OnTRETARDChanged, true);
            BindPropManager.BindProp(role, "DecRestrict", OnTRESTRICTIONChanged, true);

            BindPropManager.BindProp(role, "PublicOfficeCurrentLevel", RankNameChange, true);

            BindPropManager.BindProp(role, "PlayerSign", OnPlayerSignChanged, true);

            //暴伤承受
            BindPropManager.BindProp(role, "ExtraCritDamage", ExtraCritDamageRateChange, true);
            BindPropManager.BindProp(role, "DecCritDamage", DecCritDamageRateChange, true);

            BindPropManager.BindProp(role, "AddDamageRate", AddDamageRateChange, true);//增加伤害
            BindPropManager.BindProp(role, "DecDamageRate", DecDamageRateChange, true);//减少伤害

            BindPropManager.BindProp(role, "VertigoHit", VertigoHitChange, true);//附加晕眩几率
            BindPropManager.BindProp(role, "SilentHit", SilentHitChange, true);//附加沉默几率
            BindPropManager.BindProp(role, "DecSpeedHit", DecSpeedHitChange, true);//附加减速几率
            BindPropManager.BindProp(role, "RestrictHit", RestrictHitChange, true);//附加定身几率
            BindPropManager.BindProp(role, "BanRestroeHPHit", BanRestroeHPHitChange, true);//附加禁疗几率
            BindPropManager.BindProp(role, "ResistBanRestroeHP", ResistBanRestroeHPChange, true);//抗禁疗
            BindPropManager.BindProp(role, "DecBanRestroeHP", DecBanRestroeHPChange, true);//减禁疗

            BindPropManager.BindProp(role, "Appearance", OnPropAppearanceChanged, true);
            BindPropManager.BindProp(role, "ClothPhantomEffect", OnPropClothPhantomEffectChanged, false);
            // Besides the property bindings, a callback on MoneyData is registered through its
            // RegistCallback method.
            Instance.Get<MoneyData>().RegistCallback(OnUpdateArmyContrib);
        }
    }
    private void OnPropAppearanceChanged(IGameSceneObj sceneObj)
    {
        int appearance = 0;
        // Reads from the role's data object rather than from the sceneObj argument. The marker
        // object is shown only when the value is 4.
        ObjectManager.mRole.mDataObject.QueryPropInt("Appearance", ref appearance);
        m_ObjAppearanceChanged.SetActive(appearance == 4);
    }
    private void OnPropClothPhantomEffectChanged(IGameSceneObj sceneObj)
    {
        // Phantom-effect changes are handled only on the FashionCloth tab. Elsewhere this handler
        // does nothing.
        if (mCurrentMainTag == CharacterTagType.FashionCloth)
        {
            string strWeaponModel = string.Empty;
            string strEquimtCloth = string.Empty;
            GetWeaponAndClothModel(ref strWeaponModel, ref strEquimtCloth);
            AssembleModelDic(strWeaponModel, strEquimtCloth);


            string currentFashionWId = string.Empty;
            string currentFashionCId = string.Empty;
            GetEquipedFashionId(ref currentFashionWId, ref currentFashionCId);
            // Both fashion slot buttons are refreshed from the ids of the equipped fashion items.
            // The appearance data is copied before it is handed to setLeftEquip.
            setLeftEquip(m_ClothWbtn.transform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(currentFashionWId)), false);
            setLeftEquip(m_ClothCbtn.transform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(currentFashionCId)), false);
        }
    }
    void OnWeaponChanged(IGameSceneObj sceneObj)
    {
        // On the fashion tab, the slot buttons are refreshed first and the model is then rebuilt
        // through AssembleModelDic. On any other tab, the default AssembleModel path is used,
        // which returns early on the Designation tab.
        if (mCurrentMainTag == CharacterTagType.FashionCloth)
        {
            string currentFashionWId = string.Empty;
            string currentFashionCId = string.Empty;
            GetEquipedFashionId(ref currentFashionWId, ref currentFashionCId);
            setLeftEquip(m_ClothWbtn.transform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(currentFashionWId)), false);
            setLeftEquip(m_ClothCbtn.transform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(currentFashionCId)), false);

            string stWeaponModel = string.Empty;
            string strEquimtCloth = string.Empty;
            // Here the weapon and cloth ids are read straight from the equipment properties.
            // UpdateDefualtView and the phantom handler get them through GetWeaponAndClothModel
            // instead.
            ObjectManager.mRole.mDataObject.QueryPropString(CharacterPanel.EQUIPTYPE_WEAPON, ref stWeaponModel);
            ObjectManager.mRole.mDataObject.QueryPropString(CharacterPanel.EQUIPTYPE_CLOTH, ref strEquimtCloth);
            AssembleModelDic(stWeaponModel, strEquimtCloth);
        }
        else
        { 
            AssembleModel();

        }
    }
    void OnClothChanged(IGameSceneObj sceneObj)
    {
        // Follows the same order and tab split as OnWeaponChanged, so a cloth change and a weapon
        // change produce the same refresh.
        if (mCurrentMainTag == CharacterTagType.FashionCloth)
        {
            string currentFashionWId = string.Empty;
            string currentFashionCId = string.Empty;
            GetEquipedFashionId(ref currentFashionWId, ref currentFashionCId);
            setLeftEquip(m_ClothWbtn.transform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(currentFashionWId)), false);
            setLeftEquip(m_ClothCbtn.transform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(currentFashionCId)), false);

            string stWeaponModel = string.Empty;
            string strEquimtCloth = string.Empty;
            ObjectManager.mRole.mDataObject.QueryPropString(CharacterPanel.EQUIPTYPE_WEAPON, ref stWeaponModel);
            ObjectManager.mRole.mDataObject.QueryPropString(CharacterPanel.EQUIPTYPE_CLOTH, ref strEquimtCloth);
            AssembleModelDic(stWeaponModel, strEquimtCloth);
        }
        else
        {
            AssembleModel();
        }
    }
    /// <summary>
    /// This is bound to "Wing". Unlike the weapon and cloth handlers, it rebuilds the model before
    /// refreshing the fashion slot buttons.
    /// </summary>
    void UpdateDefualtView(IGameSceneObj sceneObj)
    {
        if (mCurrentMainTag == CharacterTagType.FashionCloth)
        {
            string strWeaponModel = string.Empty;
            string strEquimtCloth = string.Empty;
            GetWeaponAndClothModel(ref strWeaponModel, ref strEquimtCloth);
            AssembleModelDic(strWeaponModel, strEquimtCloth);

            string currentFashionWId = string.Empty;
            string currentFashionCId = string.Empty;
            GetEquipedFashionId(ref currentFashionWId, ref currentFashionCId);
            setLeftEquip(m_ClothWbtn.transform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(currentFashionWId)), false);
            setLeftEquip(m_ClothCbtn.transform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(currentFashionCId)), false);
        }
        else
        {
            AssembleModel();
        }
    }

    void OnNameChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropStringW("Name", ref mRoleInfo.name);
        mlblName.text = mRoleInfo.name;
    }
    void OnLevelChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Level", ref mRoleInfo.level);
        mlblLevel.WriteConstomNumText(mRoleInfo.level.ToString(), "lv", string.Empty);

        // The FeiYin level view is refreshed only when isRecivedFengYin is set.
        if (isRecivedFengYin)
        {
            SetFeiYinLevel();
        }
    }
    void OnBattleAbilityChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("BattleAbility", ref mRoleInfo.power);
        mlblBattlePower.WriteConstomNumText(mRoleInfo.power.ToString(), "zdl", string.Empty);
    }
    void OnNationChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Nation", ref mRoleInfo.nation);
        // Only the sprite name changes here. The widget stays in whatever active state FreshLeftUI
        // left it.
        mspNation.spriteName = UtilTools.StringBuilder("Nation", mRoleInfo.nation);
    }
    void OnSTRChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Str", ref mRoleInfo.STR);
        if (mRoleInfo.STR <= 0)
        {
            int _level = mRoleInfo.level;
            if (CharacterDataManager.ContainsKey(_level))
            {
                int _icount = CharacterDataManager.GetPartnerMaxCount(_level, 1);
                if (_icount >= 0)
                {
                    mlblSTR.text = _icount.ToString();
                }
                else
                {
                    mlblSTR.text = "0";
                }
            }
            else
            {
                mlblSTR.text = "0";
            }

        }
        else
        {
            mlblSTR.text = mRoleInfo.STR.ToString();
        }
    }
    void OnINTChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Ing", ref mRoleInfo.INT);
        if (mRoleInfo.INT <= 0)
        {
            int _level = mRoleInfo.level;
            if (CharacterDataManager.ContainsKey(_level))
            {
                int _icount = CharacterDataManager.GetPartnerMaxCount(_level, 2);
                if (_icount >= 0)
                {
                    mlblINT.text = _icount.ToString();
                }
                else
                {
                    mlblINT.text = "0";
                }
            }
            else
            {
                mlblINT.text = "0";
            }

        }
        else
        {
            mlblINT.text = mRoleInfo.INT.ToString();
        }
    }
    void OnAGLChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Dex", ref mRoleInfo.AGL);

        // A negative agility is shown as "0". Stamina, defence, hit, dodge, crit and CRITR below
        // follow the same clamp. For the percentage stats, the "0" is written without a percent
        // sign.
        if (mRoleInfo.AGL < 0)
        {
            mlblAGL.text = "0";
        }
        else
        {
            mlblAGL.text = mRoleInfo.AGL.ToString();
        }
    }
    void OnSTAChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Sta", ref mRoleInfo.STA);

        if (mRoleInfo.STA < 0)
        {
            mlblSTA.text = "0";
        }
        else
        {
            mlblSTA.text = mRoleInfo.STA.ToString();
        }
    }
    void OnATKChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("MinAttack", ref mRoleInfo.minATK);
        mPlayer.QueryPropInt("MaxAttack", ref mRoleInfo.maxATK);

        // Local copies are clamped so that the stored mRoleInfo values stay as read. The minimum
        // is raised to 0 and the maximum to at least the minimum. For example, -5 and -2 are shown
        // as "0 ~ 0".
        int minATk = mRoleInfo.minATK;
        int maxATk = mRoleInfo.maxATK;
        if(minATk<0)
        {
            minATk= 0;
        }
        if (maxATk < minATk)
        {
            maxATk = minATk;
        }
        mlblATK.text = UtilTools.StringBuilder(minATk.ToString(), " ~ ", maxATk.ToString());
    }
    void OnDEFChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Defend", ref mRoleInfo.DEF);

        if (mRoleInfo.DEF < 0)
        {
            mlblDEF.text = "0";
        }
        else
        {
            mlblDEF.text = mRoleInfo.DEF.ToString();
        }
    }
    void OnHitChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Hit", ref mRoleInfo.HIT);

        if (mRoleInfo.HIT < 0)
        {
            mlblHIT.text = "0";
        }
        else
        {
            mlblHIT.text = UtilTools.StringBuilder(mRoleInfo.HIT.ToString(), "%");
        }
    }
    void OnDODGEChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Miss", ref mRoleInfo.DODGE);

        if (mRoleInfo.DODGE < 0)
        {
            mlblDODGE.text = "0";
        }
        else
        {
            mlblDODGE.text = UtilTools.StringBuilder(mRoleInfo.DODGE.ToString(), "%");
        }
    }
    void OnCritChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Crit", ref mRoleInfo.CRIT);

        if (mRoleInfo.CRIT < 0)
        {
            mlblCRT.text = "0";
        }
        else
        {
            mlblCRT.text = UtilTools.StringBuilder(mRoleInfo.CRIT.ToString(), "%");
        }
    }
    void OnCRITRChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt("Toug", ref mRoleInfo.CRITR);

        if (mRoleInfo.CRITR < 0)
        {
            mlblCRTR.text = "0";
        }
        else
        {
            mlblCRTR.text = UtilTools.StringBuilder(mRoleInfo.CRITR.ToString(), "%");
        }
    }
    void OnHPChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt64("HP", ref mRoleInfo.HP);
        mPlayer.QueryPropInt64("MaxHP", ref mRoleInfo.maxHP);
        mlblHPValue.text = UtilTools.StringBuilder(mRoleInfo.HP.ToString(), "/", mRoleInfo.maxHP.ToString());
        // The bar is 350 pixels wide at full HP and shrinks in proportion. For example, 300 of
        // 1200 HP gives (int)(0.25 × 350) = 87.
        mspHPBar.width = (int)(mRoleInfo.HP / (float)mRoleInfo.maxHP * 350);
    }
    void OnExpChanged(IGameSceneObj sceneObj)
    {
        mPlayer.QueryPropInt64("PlayerExp", ref mRoleInfo.EXP);
        mPlayer.QueryPropInt64("PlayerUpgradeExp", ref mRoleInfo.upLevelEXP);
        // Same zero rule as GetAttribution. With upLevelEXP replaced by EXP, the bar below is
        // drawn at the full 350 width.
        if (mRoleInfo.upLevelEXP == 0)
        {
            mRoleInfo.upLevelEXP = mRoleInfo.EXP;
        }
        mlblEXPValue.text = UtilTools.StringBuilder(mRoleInfo.EXP.ToString(), "/", mRoleInfo.upLevelEXP.ToString());
        mspEXPBar.width = (int)(mRoleInfo.EXP / (float)mRoleInfo.upLevelEXP * 350);

        // Once the sprite is initialized, OnInitSpComplete makes sure that a short bar is not
        // narrower than its borders.
        mspEXPBar.AddInitCallback(OnInitSpComplete);
    }
    void OnInitSpComplete(UISprite sp)
    {
        // These are the left and right border widths of the sliced sprite. For example, borders of
        // 6 and 6 raise a width of 5 to 12, so that both end caps still fit.
        float border = sp.border.x + sp.border.z;
        if (sp.width < border)
        {
            sp.width = (int)border;
        }
    }

    void OnPlayerSignChanged(IGameSceneObj sceneObj)
    {
        // The signature is read into a local variable. mRoleInfo.mstrPlayerSign is not updated by
        // this handler.
        if (mPlayer != null)
        {
            string _signStr = string.Empty;
            mPlayer.QueryPropStringW("PlayerSign", ref _signStr);
            if (string.IsNullOrEmpty(_signStr))
            {
                mInputPlayerSign.value = TextManager.GetUIString("UI311001");
            }
            else
            {
                mInputPlayerSign.value = _signStr;
            }
        }
    }

    void ExtraCritDamageRateChange(IGameSceneObj sceneObj)
    {
        if (mPlayer != null)
        {
            mPlayer.QueryPropInt("ExtraCritDamage", ref mRoleInfo.ExtraCritDamage);

            if (mRoleInfo.ExtraCritDamage < 0)
            {
                mlbExtraCritDamageRate.text = "0";
            }
            else
            {
                // The stored integer is scaled by 0.01. For example, 1550 becomes 15.5, which is
                // passed through UtilTools.GetFloatOneLast before the percent sign is added.
                float _s = (float)(mRoleInfo.ExtraCritDamage * 0.01f );
                float _v = UtilTools.GetFloatOneLast(_s);
                mlbExtraCritDamageRate.text = UtilTools.StringBuilder(_v.ToString(), "%");
            }
        }
    }
}

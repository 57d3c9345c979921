/*
 * Handles the character panel's fashion tab. It decides whether each appearance entry is owned,
 * sorts and filters appearance lists, and applies the positional messages that fill the weapon and
 * cloth fashion lists, the lock and worn slots, and the phantom effect timers. Preview model
 * builds run one at a time: AssembleModelDic sets mbAssembleIng and starts a build, and any
 * request made during a build goes into m_TaskWaitAssemble. OnAssemblerCompleteDic places and
 * scales the finished model, clears the flag and starts the newest queued request. setOrderByLock
 * replaces the bag list fields with reordered lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CharacterPanel : IView, IDataView, IRecord
{
    #region equipType of characterappearance 
    /// <summary>
    /// Sets IsHave on the entry and returns whether ownership was decided. EQUIP, RED_EQUIP and
    /// SOUL_FACADE always return true, even when IsHave ends up false. FASHION returns true only
    /// when the ID is found in the matching bag list. Every other case, including a fashion entry
    /// that is not found, falls through to the end with IsHave false and a false result.
    /// </summary>
    bool CheckIsHaveAppearance(CharacterappearanceDataVo appearanceData)
    {
        var equipClass = (eEquipClass)appearanceData.EquipClass;

        if (equipClass == eEquipClass.FASHION)
        {
            if (appearanceData.EquipType.Equals(EQUIPTYPE_WEAPON))
            {
                FashionInfo tempData = null;
                // Ownership is a plain ID match against the list filled by the FASHIONAVAILABLE
                // message. Until that message arrives the list is empty, so no fashion entry
                // counts as owned.
                for(int i = 0; i < m_bagWeaponList.Count; ++i)
                {
                    tempData = m_bagWeaponList[i] as FashionInfo;
                    if(appearanceData.ID == tempData.ID)
                    {
                        appearanceData.IsHave = true;
                        return true;
                    }
                }
            }
            else if (appearanceData.EquipType.Equals(EQUIPTYPE_CLOTH))
            {
                FashionInfo tempData = null;
                for (int i = 0; i < m_bagClothList.Count; ++i)
                {
                    tempData = m_bagClothList[i] as FashionInfo;
                    if (appearanceData.ID == tempData.ID)
                    {
                        appearanceData.IsHave = true;
                        return true;
                    }
                }
            }
        }
        else if (equipClass == eEquipClass.EQUIP)
        {
            // The comparison is inclusive: a level 30 role with LimitLevel 30 owns the entry.
            appearanceData.IsHave = ObjectManager.mRole.mLevel >= appearanceData.LimitLevel;
            return true;
        }
        else if (equipClass == eEquipClass.RED_EQUIP)
        {
            var equipData = Instance.Get<RoleEquipmentInfo>();
            // The highest red stage reached for this entry's EquipType must reach RedStageLevel.
            // For example, stage 3 against a limit of 3 counts as owned.
            var myStage = equipData.GetRedEquipMaxStageLevel(appearanceData.EquipType);

            appearanceData.IsHave = myStage >= appearanceData.RedStageLevel;
            return true;
        }
        else if (equipClass == eEquipClass.SOUL_FACADE)
        {
            var equipData = Instance.Get<RoleEquipmentInfo>();

            appearanceData.IsHave = equipData.UnifiedSoulClass >= appearanceData.SoulStageLimit;
            return true;
        }

        appearanceData.IsHave = false;
        return false;
    }

    /// <summary>
    /// Comparator for List.Sort. Owned entries sort before unowned ones whatever their class.
    /// Entries of different classes sort by ascending class number. Within one class the key
    /// depends on the class: LimitLevel, ID, RedStageLevel or SoulStageLimit. For example, two
    /// owned EQUIP entries with limits 40 and 20 give 20 first. Same-class entries of any other
    /// class compare as equal (0).
    /// </summary>
    int SortAppearanceDataByEquipClass(CharacterappearanceDataVo lData, CharacterappearanceDataVo rData)
    {
        var ret = 0;
        if (lData.IsHave && !rData.IsHave)
        {
            ret = -1;
        }
        else if (!lData.IsHave && rData.IsHave)
        {
            ret = 1;
        }
        else if(lData.EquipClass == rData.EquipClass)
        {
            if (lData.EquipClass == (int)eEquipClass.EQUIP)
            {
                ret = lData.LimitLevel.CompareTo(rData.LimitLevel);
            }
            else if (lData.EquipClass == (int)eEquipClass.FASHION)
            {
                ret = lData.ID.CompareTo(rData.ID);
            }
            else if (lData.EquipClass == (int)eEquipClass.RED_EQUIP)
            {
                ret = lData.RedStageLevel.CompareTo(rData.RedStageLevel);
            }
            else if (lData.EquipClass == (int)eEquipClass.SOUL_FACADE)
            {
                ret = lData.SoulStageLimit.CompareTo(rData.SoulStageLimit);
            }
        }
        else
        {
            ret = lData.EquipClass.CompareTo(rData.EquipClass);
        }

        return ret;
    }

    /// <summary>
    /// Same owned-first rule, then ascending LimitLevel regardless of class.
    /// </summary>
    int SortAppearanceDataByLimitLevel(CharacterappearanceDataVo lData, CharacterappearanceDataVo rData)
    {
        var ret = 0;

        if (lData.IsHave && !rData.IsHave)
        {
            ret = -1;
        }
        else if (!lData.IsHave && rData.IsHave)
        {
            ret = 1;
        }
        else
        {
            ret = lData.LimitLevel.CompareTo(rData.LimitLevel);
        }

        return ret;
    }

    /// <summary>
    /// Owned first, then ascending ID. The IDs compare with their own CompareTo, so for strings the
    /// order is lexical.
    /// </summary>
    int SortAppearanceDataByID(CharacterappearanceDataVo lData, CharacterappearanceDataVo rData)
    {
        var ret = 0;

        if (lData.IsHave && !rData.IsHave)
        {
            ret = -1;
        }
        else if (!lData.IsHave && rData.IsHave)
        {
            ret = 1;

        }
        else
        {
            ret = lData.ID.CompareTo(rData.ID);
        }

        return ret;
    }

    /// <summary>
    /// Owned first, then ascending SoulStageLimit.
    /// </summary>
    int SortAppearanceDataBySoulStage(CharacterappearanceDataVo lData, CharacterappearanceDataVo rData)
    {
        var ret = 0;

        if (lData.IsHave && !rData.IsHave)
        {
            ret = -1;
        }
        else if (!lData.IsHave && rData.IsHave)
        {
            ret = 1;
        }
        else
        {
            ret = lData.SoulStageLimit.CompareTo(rData.SoulStageLimit);
        }

        return ret;
    }

    /// <summary>
    /// Owned first, then ascending RedStageLevel.
    /// </summary>
    int SortAppearanceDataByRedStage(CharacterappearanceDataVo lData, CharacterappearanceDataVo rData)
    {
        var ret = 0;

        if (lData.IsHave && !rData.IsHave)
        {
            ret = -1;
        }
        else if (!lData.IsHave && rData.IsHave)
        {
            ret = 1;
        }
        else
        {
            ret = lData.RedStageLevel.CompareTo(rData.RedStageLevel);
        }

        return ret;
    }

    List<CharacterappearanceDataVo> ChooseAppearanceDataByEquipClass(List<CharacterappearanceDataVo> listData, eEquipClass eClass)
    {
        // NONE returns the input list object itself, so a caller that changes the result also
        // changes listData. Any other class returns a new filtered list.
        if(eClass == eEquipClass.NONE)
        {
            return listData;
        }

        List<CharacterappearanceDataVo> listRet = new List<CharacterappearanceDataVo>();
        int iEquipClass = (int)eClass;
        for (int i = 0; i < listData.Count;++i )
        {
            if(listData[i].EquipClass == iEquipClass)
            {
                listRet.Add(listData[i]);
            }
        }

        return listRet;
    }
    #endregion

    /// <summary>
    /// Opens the tip panel only if it is not already showing. A click while it is open is ignored,
    /// and the new data is not passed to it.
    /// </summary>
    void ClickClothBox(FashionInfo info, int openType, FashionInfo infoLeft = null)
    {
        ClothTipPanel.ClothTipData menuData = new ClothTipPanel.ClothTipData();
        menuData.info = info;
        menuData.infoleft = infoLeft;
        menuData.openType = openType;

        if (!GUIManager.HasView<ClothTipPanel>())
            GUIManager.ShowView<ClothTipPanel>(menuData);
    }

    void AssembleModelDic(string _weapon, string _cloth)
    {
        // While a build is running the request is only queued. OnAssemblerCompleteDic later starts
        // the most recent queued request.
        if (mbAssembleIng)
        {
            m_TaskWaitAssemble.Add(new stAssemble(_weapon, _cloth));
            return;
        }
        // The previous preview model is destroyed before a new build, so only one model sits under
        // mModelParent at a time.
        if (moFBX != null)
        {
            AssemblerControl.DestoryAssembleModel(moFBX);
            moFBX = null;
        }
        // The flag is set before the build starts and is cleared only in OnAssemblerCompleteDic
        // once param.isFinished is true.
        mbAssembleIng = true;
        ZenvaLor.Interface.IGameSceneObj roleObj = ObjectManager.mRole.mDataObject;
        string strMode = ObjectManager.mRole.mstrModel;
        string strWeapon = _weapon;
        string strWing = string.Empty;
        string strCloth = _cloth;


        // The wing is read from the role's "Wing" property. If the role data object or model name
        // is missing, the helper returns early and strWing stays empty.
        GetModelResDic(roleObj, strMode, ref strWing);
        AssemblerControl.AssembleRole param = new AssemblerControl.AssembleRole();
        param.strModel = strMode;
        param.weaponId = strWeapon;
        param.clothId = strCloth;
        param.wingId = strWing;
        // The completion callback receives this same param object and uses its parent, weaponId
        // and clothId.
        param.callFunc = OnAssemblerCompleteDic;
        param.parent = mModelParent.transform;

        AssemblerControl.AssembleRoleModel(param);
    }
    private bool GetModelResDic(ZenvaLor.Interface.IGameSceneObj dataObj, string strRes, ref string strEquiptWing)
    {
        if (dataObj == null || String.IsNullOrEmpty(strRes))
            return false;
        //装备属性
        dataObj.QueryPropString("Wing", ref strEquiptWing);
        return true;
    }

    /// <summary>
    /// Callbacks with isFinished false are ignored. mbAssembleIng then stays set, and queued
    /// requests keep waiting for a finished callback.
    /// </summary>
    void OnAssemblerCompleteDic(AssemblerControl.AssembleRole param)
    {
        if (!param.isFinished)
            return;

        moFBX = param.fbxObj;
        mbAssembleIng = false;
        string strWeapon = string.Empty;
        string strWing = string.Empty;
        string strCloth = string.Empty;
        // The do/while(false) is a single-pass block. Setup runs once, and the queue handling
        // after it always runs.
        do
        {
            ZenvaLor.Interface.IGameSceneObj roleObj = ObjectManager.mRole.mDataObject;
            string strMode = ObjectManager.mRole.mstrModel;
            GetModelRes(roleObj, strMode, out strWeapon, out strWing, out strCloth);

            //*1. 设置父类，大小等状态
            Transform parent = param.parent;
            Vector3 scale = param.fbxObj.transform.localScale;
            // The original x scale is kept, floored to 1 when nearly zero, so it can serve as a
            // divisor for the particle factor below.
            float oldScale = scale.x;
            if (oldScale < 0.01f)
                oldScale = 1;
            param.fbxObj.transform.parent = parent;

            param.fbxObj.name = "Role";
            ModelInfo modelInfo = RoleConfigManager.GetModelInfo(param.strModel);
            // Scale is a percentage multiplier: 120 when no model info exists, 115 for male models
            // and 121 otherwise. A model imported at scale 1 becomes 115 under the UI parent.
            int iScalePercentage = 120;

            if (modelInfo != null)
            {
                if (modelInfo.iSex == (int)sex.sex_man)//男模型是115
                    iScalePercentage = 115;

                else
                    iScalePercentage = 121;
            }

            param.fbxObj.transform.localScale = scale * iScalePercentage;

            Vector3 posLocal = Vector3.zero;
            posLocal.y = 15;

            Vector3 rotationLocal = Vector3.zero;
            // The model is turned 180 degrees about Y. This is why the particle factor below takes
            // an absolute value.
            rotationLocal.y = 180;

            // Mouse dragging rotates the newly assembled model, because moFBX was set to it above.
            if (mSpinWithMouse != null)
            {
                mSpinWithMouse.target = moFBX.transform;
                mSpinWithMouse.speed = 1.0f;
            }

            UtilTools.ChangeShader(param.fbxObj);

            Instance.Get<LightShaderConst>().SetLightConst(2);
            
            param.fbxObj.transform.localRotation = Quaternion.Euler(rotationLocal);
            param.fbxObj.transform.localPosition = posLocal;

            // The animation proxy is fetched before the idle-loop component is added, and then
            // plays the stand action.
            AnimationProxy proxy = param.fbxObj.gameObject.GetComponent<AnimationProxy>();
            param.fbxObj.AddComponent<ModelIdleLoop>();
            Instance.Get<ActionControl>().DoAction(proxy, ActionName.AC_STAND3);

            //change layer
            UtilTools.SetLayer(param.fbxObj, LayerMask.NameToLayer("UIEffect"));
            //change quene
            UtilTools.SetModelEffectRenderQueneByUI(param.fbxObj, 1);

            // m00 of the world matrix is the world X scale times cos(180°), which is negative, so
            // Abs is taken. For example, a world scale of 1.15 over an original scale of 1 gives a
            // factor of 1.15, and particles are scaled to match the UI-sized model.
            var _unityScaleFactor = Mathf.Abs(param.fbxObj.transform.localToWorldMatrix.m00) / oldScale;
            NGUITools.AdjustParticlesToUI(param.fbxObj, _unityScaleFactor);

            ModelLoadEffect[] modelEffectArr = param.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
            if (modelEffectArr != null && modelEffectArr.Length > 0)
            {
                for (int i=0;i < modelEffectArr.Length;i++)
                {
                    // Effects that load after this point get the same particle factor and render
                    // queue through this callback. Each closure captures the factor computed for
                    // this model.
                    modelEffectArr[i].LoadModelComplete = (GameObject effect) =>
                    {
                        if(effect != null)
                        {
                            NGUITools.AdjustParticlesToUI(effect, _unityScaleFactor);
                            UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                        }
                    };
                }
            }

            // The model is made visible only after layer, queue, scale and pose have all been set.
            GameObjectUtils.SetActive(param.fbxObj, true);

            //*create weapon/fashion phantom effect
            AssemblerControl.AssemFashionPhantomEffect(ObjectManager.mRole, mModelParent, AssemFashionPhantomEffectCompelete);
            
        } while (false);

        //装配下一个;
        for (int i = 0; i < m_TaskWaitAssemble.Count; i++)
        {
            // Removes the first queued request that matches the weapon and cloth just built, so
            // the same build is not started twice.
            var waitingTask = m_TaskWaitAssemble[i];
            if (waitingTask.strWeapon == param.weaponId
                && waitingTask.strCloth == param.clothId)
            {
                m_TaskWaitAssemble.RemoveAt(i);
                break;
            }
        }
        // Only the last queued request is started. The ones before it are dropped from the list.
        if (m_TaskWaitAssemble.Count > 0)
        {
            var job = m_TaskWaitAssemble[m_TaskWaitAssemble.Count - 1];
            // The queue is cleared before the call. Because mbAssembleIng is now false,
            // AssembleModelDic starts the build at once instead of queuing it again.
            m_TaskWaitAssemble.Clear();
            AssembleModelDic(job.strWeapon, job.strCloth);
        }
    }

    /// <summary>
    /// Places the phantom effect on the current preview model. The effect's parent is moved to the
    /// origin and given moFBX's scale. The effect gets a fixed local tilt of (15, 15, 5), unit
    /// scale and the model parent's layer, and an AdaptiveRenderQueue with depth 1 is added if
    /// missing and refreshed.
    /// </summary>
    private void AssemFashionPhantomEffectCompelete(GameObject objEffect)
    {
        if (objEffect != null)
        {
            Vector3 scale = moFBX.transform.localScale;
            float oldScale = scale.x;
            if (oldScale < 0.01f)
                oldScale = 1;

            //set scale
            objEffect.transform.parent.localPosition = Vector3.zero;
            objEffect.transform.parent.localScale = scale;

            Vector3 rot = Vector3.one;
            rot.x = 15;
            rot.y = 15;
            rot.z = 5;
            objEffect.transform.localRotation = Quaternion.Euler(rot);

            objEffect.transform.localScale = Vector3.one;
            NGUITools.SetLayer(objEffect, mModelParent.layer);

            AdaptiveRenderQueue arq = objEffect.GetComponent<AdaptiveRenderQueue>();
            if (arq == null)
                arq = objEffect.AddComponent<AdaptiveRenderQueue>();
            arq.mEffectDepth = 1;

            arq.RefreshRenderer();
        }
    }

    #region get data from C++
    /// <summary>
    /// Reflects the last DRESSFASHION, UNDRESSFASHION or AVAILABLE message. It is true while either
    /// worn slot is non-empty.
    /// </summary>
    public bool checkFashionFlag()
    {
        return m_bEquipFashion;
    }
    #endregion

    #region RECECT DATA from C++
    /// <summary>
    /// Each message carries its mode at position 2. Every branch reads the following fields by
    /// fixed position, so the positions must match what the sender writes.
    /// </summary>
    private void OnEnterFashinonTab(SysUtils.VarList args)
    {
        FacedeDefine.FACEDEMODE enterMode = (FacedeDefine.FACEDEMODE)args.GetInt(2);

        //获取时装信息
        if (enterMode == FacedeDefine.FACEDEMODE.FASHIONAVAILABLE)
        {
            //请求时装界面打开
            m_normalFashion[0] = args.GetString(3);//普通外装武器
            // Slot 0 of each two-element array is the weapon and slot 1 is the cloth. Positions 3
            // through 9 fill the normal, lock and worn pairs.
            m_normalFashion[1] = args.GetString(4);//普通外装布甲
            lockerState = args.GetInt(5);//锁的状态
            m_currentLock[0] = args.GetString(6);
            m_currentLock[1] = args.GetString(7);
            m_currentPuton[0] = args.GetString(8);
            m_currentPuton[1] = args.GetString(9);
            // Position 10 holds the item count, and the IDs follow from position 11. With a count
            // of 3 they are read at 11, 12 and 13. IDs with no fashion data, or of any other type,
            // are skipped.
            int count_num = args.GetInt(10);
            if (m_bagWeaponList != null)
                m_bagWeaponList.Clear();
            if (m_bagClothList != null)
                m_bagClothList.Clear();
            for (int idx = 0; idx < count_num; idx++)
            {
                string id = args.GetString(11 + idx);
                FashionInfo fashionData = ItemManager.GetFashionDataByID(id);
                if (fashionData == null)
                    continue;
                if (fashionData.type.Equals(EQUIPTYPE_WEAPON))
                {
                    m_bagWeaponList.Add(fashionData);
                }
                else if (fashionData.type.Equals(EQUIPTYPE_CLOTH))
                {
                    m_bagClothList.Add(fashionData);
                }
            }

            // Locked items go to the front before the view is built. These calls replace the list
            // fields with new lists.
            setOrderByLock(m_bagWeaponList, 0);
            setOrderByLock(m_bagClothList, 1);

            ShowClothView();

            // The pending callback set by OpenAppearanceWnd runs once and is then cleared, so a
            // later data refresh does not reopen the windows.
            if (m_ReqFashionDataCallback != null)
            {
                m_ReqFashionDataCallback();
                m_ReqFashionDataCallback = null;
            }
        }
        else if (enterMode == FacedeDefine.FACEDEMODE.DRESSFASHION)
        {//穿上时装的状态返回
            // Position 3 flags whether the change applies to the player's own role, and position 4
            // is the fashion ID that was put on.
            int isRole = args.GetInt(3);
            if (isRole == 1)
            {//如果是人物本身则更改左边状态
                Transform parentTransform = null;
                string showEquiptItemID = string.Empty;

                // If the ID is unknown, parentTransform stays null and an empty ID is passed on,
                // and neither worn slot is updated.
                FashionInfo fashionDataInfo = ItemManager.GetFashionDataByID(args.GetString(4));

                if (fashionDataInfo != null)
                {
                    string fashion_weapon = string.Empty;
                    string fashion_cloth = string.Empty;
                    GetEquipedFashionId(ref fashion_weapon, ref fashion_cloth);
                    if (fashionDataInfo.type.Equals(EQUIPTYPE_WEAPON))
                    {
                        m_currentPuton[0] = args.GetString(4);
                        parentTransform = m_ClothWbtn.transform;
                        showEquiptItemID = fashion_weapon;
                    }
                    else if (fashionDataInfo.type.Equals(EQUIPTYPE_CLOTH))
                    {
                        m_currentPuton[1] = args.GetString(4);
                        parentTransform = m_ClothCbtn.transform;
                        showEquiptItemID = fashion_cloth;
                    }
                }

                if (GUIManager.HasView<ClothTipPanel>())
                {
                    GUIManager.DestroyView<ClothTipPanel>();
                }
                OnShowAblity();
                //设置左栏信息
                setLeftEquip(parentTransform, CopyAppearanceData(CharacterDataManager.GetAppearanceDataById(showEquiptItemID)),false);

                // The role's Appearance property is read with a default of 0. Unless it equals 2,
                // the preview model is rebuilt with the new fashion. Missing role data leaves 0,
                // so the model is rebuilt.
                int oearance = 0;
                if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
                {
                    ObjectManager.mRole.mDataObject.QueryPropInt("Appearance", ref oearance);

                }
                if(oearance != 2)
                {
                    AssemModelFashion();
                }

                if (m_currentPuton[0].Equals(string.Empty) && m_currentPuton[1].Equals(string.Empty))
                    m_bEquipFashion = false;
                else
                    m_bEquipFashion = true;

                //刷新右栏信息
                UpdateClothViewdData();
            }
        }
        else if (enterMode == FacedeDefine.FACEDEMODE.UNDRESSFASHION)
        {//脱下时装信息
            int isRole = args.GetInt(3);
            if (isRole == 1)
            {
                // In this message position 4 is the equip type string rather than an item ID. The
                // matching worn slot is cleared, and the left slot is cleared only when the
                // appearance has not been changed.
                if (args.GetString(4).Equals(EQUIPTYPE_WEAPON))
                {
                    m_currentPuton[0] = string.Empty;
                    if (!CharacterDataManager.IsChangedAppearance())
                        setLeftEquip(m_ClothWbtn.transform, null, false);

                }
                else if (args.GetString(4).Equals(EQUIPTYPE_CLOTH))
                {
                    m_currentPuton[1] = string.Empty;
                    if (!CharacterDataManager.IsChangedAppearance())
                        setLeftEquip(m_ClothCbtn.transform, null, false);
                }
                if (GUIManager.HasView<ClothTipPanel>())
                {
                    GUIManager.DestroyView<ClothTipPanel>();
                }
                OnShowAblity();

                int oearance = 0;
                if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
                {
                    ObjectManager.mRole.mDataObject.QueryPropInt("Appearance", ref oearance);

                }
                if(oearance != 2)
                {
                    AssemModelFashion();
                }

                if (m_currentPuton[0].Equals(string.Empty) && m_currentPuton[1].Equals(string.Empty))
                    m_bEquipFashion = false;
                else
                    m_bEquipFashion = true;

                UpdateClothViewdData();
                

            }

        }
        else if (enterMode == FacedeDefine.FACEDEMODE.FASHIONLOCK)
        {//时装锁的状态
            int isRole = args.GetInt(3);
            if (isRole == 1)
            {
                // Position 4 is the lock state. The method returns early if the label is missing,
                // and the list reorder below is then skipped.
                lockerState = args.GetInt(4);
                Transform _transform = m_clothLock.transform.FindChild("Label");
                if (_transform == null)
                    return;
                UILabel _chatLabel = _transform.GetComponent<UILabel>();
                if (_chatLabel == null)
                    return;
                // State 1 locks the pair currently worn and state 0 clears the lock. Any other
                // value changes neither the label nor the locked IDs, but the lists are still
                // reordered.
                if (lockerState == 1)
                {
                    SoundControl.PlayUIAudio(145);
                    _chatLabel.text = _chatLabel.text = TextManager.GetString("UIFashion004");
                    m_currentLock[0] = m_currentPuton[0];
                    m_currentLock[1] = m_currentPuton[1];
                }
                else if (lockerState == 0)
                {
                    SoundControl.PlayUIAudio(144);
                    _chatLabel.text = _chatLabel.text = TextManager.GetString("UIFashion003");
                    m_currentLock[0] = string.Empty;
                    m_currentLock[1] = string.Empty;
                }
                ///订单发生变化
                setOrderByLock(m_bagWeaponList, 0);
                setOrderByLock(m_bagClothList, 1);
                UpdateClothViewdData();
                OnShowAblity();
            }

        }
        else if (enterMode == FacedeDefine.FACEDEMODE.AVAILABLE)
        {
            // Only position 5 is read here, and a value of 1 means a fashion is equipped.
            int isEquip = args.GetInt(5);
            m_bEquipFashion = (isEquip == 1) ? true : false;
        }
        else if (enterMode == FacedeDefine.FACEDEMODE.FASHION_SUB_MSG_PHANTOM_STATE)
        {//fashion bag phantom state
            // Two finish times and a type come first, so the first unlock triple starts at index
            // 6. A message of 12 fields holds two triples, at 6 to 8 and 9 to 11.
            int index = 3;
            m_lPhantomWeaponFinishTime = args.GetInt64(index++);
            m_lPhantomClothFinishTime = args.GetInt64(index++);

            int phantomType = args.GetInt(index++);

            int _iCount = args.GetCount();

            int unlockPhantomIndex = 0;
            string sFashionIdWeapon = string.Empty;
            string sFashionIdCloth = string.Empty;
            while (index < _iCount)
            {
                unlockPhantomIndex = args.GetInt(index++);
                sFashionIdWeapon = args.GetString(index++);
                sFashionIdCloth = args.GetString(index++);

                SetUnlockEffectInfo(unlockPhantomIndex, sFashionIdWeapon, sFashionIdCloth);
            }

            UpdatePhantomLeftTime(EQUIPTYPE_WEAPON, m_lPhantomWeaponFinishTime);
            UpdatePhantomLeftTime(EQUIPTYPE_CLOTH, m_lPhantomClothFinishTime);

            UpdatePhantomWeaponData();
        }
        else if (enterMode == FacedeDefine.FACEDEMODE.FASHION_SUB_MSG_PHANTOM_ENERGIZE)
        {//energize
            // Each time is applied to the equip type named in the message, then the recharge bag
            // and property views are refreshed.
            int index = 3;
            int result = args.GetInt(index++);
            string sEquipType = args.GetString(index++);
            long FinishTime = args.GetInt64(index++);
            UpdatePhantomLeftTime(sEquipType, FinishTime);

            UpdateRechargeBagData();

            UpdatePhantomPropData();
        }
        else if(enterMode == FacedeDefine.FACEDEMODE.FASHION_SUB_MSG_UNLOCK_PHANTOM)
        { //fashion bag phantom unlock a weapon effect
            int index = 3; 
            int result = args.GetInt(index++);
            int unlockPhantomIndex = args.GetInt(index++);
            string sID = args.GetString(index++);
            long FinishTime = args.GetInt64(index++);
            // The phantom entry's EquipType decides which timer the finish time updates. An
            // unknown ID skips both the timer and the unlock record, but the animation and refresh
            // still run.
            if (result == 1)
            {//unlock success
                FashionphantomDataVo fashionphantomDataVo = CharacterDataManager.GetFashionphantomDataById(sID);
                if(fashionphantomDataVo != null)
                {
                    UpdatePhantomLeftTime(fashionphantomDataVo.EquipType, FinishTime);

                    SetUnlockEffectInfo(unlockPhantomIndex, sID, sID);//unlockWeapon not utilize fashionId param
                }

                ////UI anima， show UI anim prefab
                ShowFashionWnd(eFashionWndType.Phantom_Effect_Unlock, false);

                //update view
                if (m_GridPhantomWeapon.gameObject.activeInHierarchy)//weapon
                {
                    UpdatePhantomWeaponData();
                }
                else if (m_GridPhantomCloth.gameObject.activeInHierarchy)//cloth
                {
                    UpdatePhantomClothData();
                }

                //close choose wnd
                ShowEffectChooseWnd(false, null, null);
            }
            else
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UICharacter_Appearance27"), PromptType.Style.OK);
            }
        }
        else if (enterMode == FacedeDefine.FACEDEMODE.FASHION_SUB_MSG_SELECT_PHANTOM_EFFECT)
        {//fashion bag phantom select effect for use
            int index = 3; 
            int result = args.GetInt(index++);
            string sEquipType = args.GetString(index++);
            int choosedUnlockPhantomIndex = args.GetInt(index++);
            string sChoosedId = args.GetString(index++);
            // The server result only confirms the choice. The selected data comes from the local
            // choose grid, not from the ID in the message, and is stored on the node selected in
            // the matching weapon or cloth grid.
            if (result == 1)
            {//choose success
                if (sEquipType == EQUIPTYPE_WEAPON)
                {
                    stFashionPhantomNode fashionphantomWeapon = null;
                    FashionphantomDataVo chooseFashionphantomDataVo = null;
                    chooseFashionphantomDataVo = m_GridPhantomChoose.GetSelected() as FashionphantomDataVo;
                    if (chooseFashionphantomDataVo != null)
                    {
                        fashionphantomWeapon = m_GridPhantomWeapon.GetSelected() as stFashionPhantomNode;
                        if (fashionphantomWeapon != null)
                        {
                            fashionphantomWeapon.m_CurSelectFashionDataVo = chooseFashionphantomDataVo;
                        }
                    }

                    UpdatePhantomEffect(eFashionWndType.Phantom_Weapon);
                }
                else if (sEquipType == EQUIPTYPE_CLOTH)
                {
                    stFashionPhantomNode fashionphantomCloth = null;
                    FashionphantomDataVo chooseFashionphantomDataVo = null;
                    chooseFashionphantomDataVo = m_GridPhantomChoose.GetSelected() as FashionphantomDataVo;
                    if (chooseFashionphantomDataVo != null)
                    {
                        fashionphantomCloth = m_GridPhantomCloth.GetSelected() as stFashionPhantomNode;
                        if (fashionphantomCloth != null)
                        {
                            fashionphantomCloth.m_CurSelectFashionDataVo = chooseFashionphantomDataVo;
                        }                       
                    }

                    UpdatePhantomEffect(eFashionWndType.Phantom_Cloth);
                }

            }
            else
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UICharacter_Appearance28"), PromptType.Style.OK);
            }
        }
    }
    #endregion
    //清除红点
    public void setClothRed(bool show)
    {
        m_clothRed.SetActive(show);
    }

    public void setDesignRed(bool show)
    {
        m_designRed.SetActive(show);
    }

    /// <summary>
    /// Builds a new list with items whose ID equals the locked ID for this type first, followed by
    /// the rest sorted by ability in descending order. The new list is stored in the field chosen
    /// by type, 0 for weapon and 1 for cloth. The list that was passed in is left holding only the
    /// sorted remainder.
    /// </summary>
    private void setOrderByLock(List<object> _list, int type)
    {
        List<object> _tempList = new List<object>();
        _tempList.Clear();
        for (int i = 0; i < _list.Count; ++i)
        {
            FashionInfo _info = _list[i] as FashionInfo;
            // An element that is not a FashionInfo stops the method before the field is replaced.
            if (_info == null)
                return;

            if (_info.ID == m_currentLock[type])
            {
                _tempList.Add(_list[i]);
                _list.RemoveAt(i);
            }
        }
        _list.Sort(orderByAblity);
        _tempList.AddRange(_list);

        if (type == 0)
            m_bagWeaponList = _tempList;
        else if (type == 1)
            m_bagClothList = _tempList;
    }

    /// <summary>
    /// Descending comparator on the parsed ability. Text that does not parse counts as 0, so "300"
    /// sorts before "150" and both sort before "abc". Non-FashionInfo arguments compare as equal.
    /// </summary>
    private int orderByAblity(object a, object b)
    {
        FashionInfo _a = a as FashionInfo;

        if (_a == null)
            return 0;

        FashionInfo _b = b as FashionInfo;

        if (_b == null)
            return 0;

        int _iA = UtilTools.IntParse(_a.ablity, 0);
        int _iB = UtilTools.IntParse(_b.ablity, 0);

        if (_iA > _iB)
            return -1;
        else if (_iA < _iB)
            return 1;
        else
            return 0;
    }

    public void OpenAppearanceWnd()
    {
        // When the cloth list is empty, the fashion data has not arrived yet. The windows are then
        // opened by a stored callback that FASHIONAVAILABLE runs after filling the lists, and
        // switching tabs triggers that data.
        if(m_bagClothList.Count == 0 || m_bagClothList.Count == 0)
        {
            m_ReqFashionDataCallback = () =>
            {
                ShowFashionWnd(eFashionWndType.Fashion, true);
                ShowFashionWnd(eFashionWndType.Appearance, true);
            };

            ClickMainTag(CharacterPanel.CharacterTagType.FashionCloth);
        }
        else
        {
            ClickMainTag(CharacterPanel.CharacterTagType.FashionCloth);
            ShowFashionWnd(eFashionWndType.Fashion, true);
            ShowFashionWnd(eFashionWndType.Appearance, true);
        }
    }
}
